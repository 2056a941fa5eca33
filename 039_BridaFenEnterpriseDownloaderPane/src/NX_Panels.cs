/*
 * Turns raw NX panel data into typed descriptions. NX_ModuleConfigStringParser splits an
 * eight-character module config string and maps its type code to a module type ID, which
 * NX_ModuleInfo copies into its device type info. NX_PanelTypeResolver turns named panel values
 * (product code or bus ID, and revision level) into a panel type ID and a normalised revision
 * string. NX_ModuleList builds a fixed number of module entries that all share one parser, so each
 * parse overwrites the previous results and they must be read back at once. The partition and zone
 * lists build default status entries and report a fault when any entry reports one.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;

using CommonTools;
using CommonTools.Collections;
using CommonTools.Collections.Interfaces;

namespace BridaFen.Enterprise.Downloader.Panels.NX_Panels
{
	/// <summary>
	/// Holds the results of the most recent Parse. Three of them live by name in an
	/// NX_ModuleTypeValues store and ModuleTypeID lives in a field; each Parse starts with Clear,
	/// so nothing from an earlier string carries over.
	/// </summary>
	public class NX_ModuleConfigStringParser
	{
		private	string							m_sModuleTypeID;
		/// <summary>
		/// Keys come in two widths that match the Substring lengths in Parse: four characters (some
		/// ending in a space) for strings that start with a digit or "LCD", and three characters
		/// for the rest.
		/// </summary>
		private	CommonTools.Collections.SortedListEx	m_ModuleIDMap = new CommonTools.Collections.SortedListEx();
		private	IDeviceValues					m_ModuleTypeValues = new NX_ModuleTypeValues();

		/// <summary>
		///  Constructor
		/// </summary>
		public NX_ModuleConfigStringParser() { Init(); }

		/// <summary>
		/// MemoryMapVersion resets to an empty string but the other three reset to null, so after a
		/// digit-led string it stays empty rather than null.
		/// </summary>
		public	void	Clear() { MemoryMapVersion = ""; ModuleTypeID = null; ModuleVersion = null; TypeCode = null; }

		public	string	ModuleTypeID { get { return m_sModuleTypeID; } set { m_sModuleTypeID = value; } }
		public	string	MemoryMapVersion { get { return (string)m_ModuleTypeValues["MemoryMapVersion"]; } set { m_ModuleTypeValues["MemoryMapVersion"] = value; } }
		public	string	ModuleVersion { get { return (string)m_ModuleTypeValues["ModuleVersion"]; } set { m_ModuleTypeValues["ModuleVersion"] = value; } }
		public	string	TypeCode { get { return (string)m_ModuleTypeValues["TypeCode"]; } set { m_ModuleTypeValues["TypeCode"] = value; } }


		/// <summary>
		/// Several codes share one ID; for example "508 ", "508E" and "020" through "025" all map
		/// to "210".
		/// </summary>
		protected void Init()
		{
			m_ModuleIDMap.Add("035", "218");
			m_ModuleIDMap.Add("584 ", "218");
			m_ModuleIDMap.Add("534 ", "214");
			m_ModuleIDMap.Add("026", "214");
			m_ModuleIDMap.Add("540 ", "213");
			m_ModuleIDMap.Add("032", "213");
			m_ModuleIDMap.Add("540E", "213");
			m_ModuleIDMap.Add("508 ", "210");
			m_ModuleIDMap.Add("508E", "210");
			m_ModuleIDMap.Add("020", "210");
			m_ModuleIDMap.Add("021", "210");
			m_ModuleIDMap.Add("022", "210");
			m_ModuleIDMap.Add("023", "210");
			m_ModuleIDMap.Add("024", "210");
			m_ModuleIDMap.Add("025", "210");
			m_ModuleIDMap.Add("320 ", "215");
			m_ModuleIDMap.Add("018", "215");
			m_ModuleIDMap.Add("408 ", "201");
			m_ModuleIDMap.Add("000", "201");
			m_ModuleIDMap.Add("004", "201");
			
			m_ModuleIDMap.Add("416 ", "205");
			m_ModuleIDMap.Add("001", "205");
			m_ModuleIDMap.Add("449 ", "206");
			m_ModuleIDMap.Add("002", "206");
			m_ModuleIDMap.Add("590 ", "211");
			m_ModuleIDMap.Add("040", "211");
			m_ModuleIDMap.Add("036", "211");
			m_ModuleIDMap.Add("149 ", "212");
			m_ModuleIDMap.Add("007", "212");
			m_ModuleIDMap.Add("048", "212");
			m_ModuleIDMap.Add("056", "222");
			m_ModuleIDMap.Add("058", "209");
			m_ModuleIDMap.Add("073", "219");
			m_ModuleIDMap.Add("078", "220");
			m_ModuleIDMap.Add("072", "240");

			m_ModuleIDMap.Add("016", "A016");
			m_ModuleIDMap.Add("1700", "A016");
			m_ModuleIDMap.Add("046", "232");
			m_ModuleIDMap.Add("054", "A054");
			m_ModuleIDMap.Add("051", "A051");
		}

		/// <summary>
		/// Succeeds only when the string is exactly eight characters and the lookup leaves
		/// ModuleTypeID non-empty.
		/// </summary>
		public	bool	Parse(string sConfigString)
		{
			Trace.WriteLine(string.Format("NX_ModuleConfigStringParser.Parse(\"{0}\")", sConfigString));

			Clear();
			// Any other length fails with all results already cleared.
			if (sConfigString.Length != 8)
				return false;

			// Example: "508 0102" starts with a digit, so TypeCode is "508 ", ModuleVersion is
			// "0102" and ModuleTypeID is "210", while MemoryMapVersion stays empty.
			if (char.IsDigit(sConfigString[0]) || sConfigString.StartsWith("LCD"))
			{
				TypeCode = sConfigString.Substring(0, 4);
				ModuleVersion  = sConfigString.Substring(4, 4);
				ModuleTypeID = (string)m_ModuleIDMap[TypeCode];
			}
			else
			{
				// Example: "A0350102" gives MemoryMapVersion "A", TypeCode "035", ModuleVersion
				// "0102" and ModuleTypeID "218".
				MemoryMapVersion = sConfigString.Substring(0, 1);
				TypeCode = sConfigString.Substring(1, 3);
				ModuleVersion  = sConfigString.Substring(4, 4);
				ModuleTypeID = (string)m_ModuleIDMap[TypeCode];
			}

			return (!string.IsNullOrEmpty(ModuleTypeID));
		}
	}

	/// <summary>
	/// One module slot. Index and DeviceNumber start at -1 and are set by the owner, and assigning
	/// ConfigString is how this class fills DeviceTypeInfo and MemoryMapVersion.
	/// </summary>
	public class NX_ModuleInfo : INXModuleInfo
	{
		protected	int				 m_Index;
		protected	int				 m_DeviceNumber;
		protected	string			 m_MemoryMapVersion;
		protected	string			 m_ConfigString;
		protected	IDeviceTypeInfo  m_DeviceTypeInfo;

		/// <summary>
		/// This parser is shared with every other module of the same NX_ModuleList, so its
		/// properties must be read straight after Parse.
		/// </summary>
		protected	NX_ModuleConfigStringParser  m_Parser;

		protected	NX_TraceabilityValues	 m_Traceability;

		protected	int				m_ActionResult;

		public NX_ModuleInfo(NX_ModuleConfigStringParser parser)
		{
			m_Index = -1;
			m_DeviceNumber = -1;
			m_MemoryMapVersion = "";
			m_DeviceTypeInfo = new CNX_ModuleTypeInfo();

			m_Parser = parser;
			m_ActionResult = -1;
			m_Traceability = new NX_TraceabilityValues();
		}

		/// <summary>
		/// DeviceNumber must be set before ConfigString because it decides the type check below;
		/// the default of -1 counts as below 192.
		/// </summary>
		protected bool SetConfiguration(string sConfigString)
		{
			m_ConfigString = sConfigString;
			bool bSuccess = m_Parser.Parse(sConfigString);
			if (bSuccess)
			{
				// Types 212, 222, 219 and 220 are rejected below device number 192. Example: "149
				// 0123" maps to 212; at device number 10 the ID becomes "????", at 53 it becomes
				// "149 ", and in both cases Revision holds the whole string and the result is
				// false.
				if (this.DeviceNumber < 192)
				{
					if (m_Parser.ModuleTypeID == "212"
						|| m_Parser.ModuleTypeID == "222"
						|| m_Parser.ModuleTypeID == "219"
						|| m_Parser.ModuleTypeID == "220")
					{
						Trace.WriteLine(string.Format("NX_ModuleInfo() Invalid module type {0} for device number {1}.  [{2}]", 
							m_Parser.ModuleTypeID, this.DeviceNumber, sConfigString));

						if (DeviceNumber >= 52 && DeviceNumber <= 55)
						{
							m_DeviceTypeInfo.ID = sConfigString.Substring(0, 4);
						}
						else
						{
							m_DeviceTypeInfo.ID = "????";
						}

						m_DeviceTypeInfo.Revision = sConfigString;
					
						return false;
					}
				}
				// These values are copied out before another module can reuse the shared parser.
				m_DeviceTypeInfo.ID = m_Parser.ModuleTypeID;
				m_DeviceTypeInfo.Revision = m_Parser.ModuleVersion;
				m_MemoryMapVersion = m_Parser.MemoryMapVersion;
			}
			else
			{
				m_DeviceTypeInfo.ID = "????";
				m_DeviceTypeInfo.Revision = sConfigString;
			}
			return bSuccess;
		}



		public	int ActionResult { get { return m_ActionResult; } set { m_ActionResult = value; } }
		public	int Index { get { return m_Index; } set { m_Index = value; } }
		public	int DeviceNumber { get { return m_DeviceNumber; } set { m_DeviceNumber = value; } }
		public	string MemoryMapVersion { get { return m_MemoryMapVersion; } }

		public	IDeviceTypeInfo DeviceTypeInfo { get { return m_DeviceTypeInfo; } }
		/// <summary>
		/// The setter discards SetConfiguration's result, so success can only be judged afterwards
		/// from DeviceTypeInfo.
		/// </summary>
		public	string ConfigString { get { return m_ConfigString; } set { SetConfiguration(value); } }
		/// <summary>
		/// After any ConfigString assignment, every branch of SetConfiguration stores a non-null ID
		/// (including "????"), so IsValid is true from then on.
		/// </summary>
		public bool IsValid { get { return (this.DeviceTypeInfo.ID != null); } }

        public NX_TraceabilityValues Traceabililty { get { return m_Traceability; } }
	}

	/// <summary>
	/// Six named slots that start as null and are read and written by name through the CPanelValues
	/// indexer; ActionResult starts at -1.
	/// </summary>
	public class NX_TraceabilityValues : CPanelValues, ITraceability
	{
		protected int	m_ActionResult = -1;

		public NX_TraceabilityValues()
		{
			Add("SiteID", null);
			Add("SerialNumber", null);
			Add("ManufacturingDate", null);
			Add("DeviceType", null);
			Add("TesterVersion", null);
			Add("Version", null);
		}


		public int ActionResult { get { return m_ActionResult; } set { m_ActionResult = value; } }
	}

	public class NX_ModuleList : List<INXModuleInfo>, INXModuleList
	{
        protected int	m_ActionResult;
		protected NX_ModuleConfigStringParser	m_Parser = new NX_ModuleConfigStringParser();

		/// <summary>
		/// The byte count limits the list to 255 entries. Each entry gets its position as Index,
		/// keeps DeviceNumber at -1 and shares m_Parser.
		/// </summary>
		public NX_ModuleList(byte nModuleCount)
		{
			for (int i = 0; i < nModuleCount; ++i)
			{
				NX_ModuleInfo	info = new NX_ModuleInfo(m_Parser);

				info.Index = i;
				this.Add(info);
			}

			m_ActionResult = -1;
		}

		public int ActionResult	{ get { return m_ActionResult; } set { m_ActionResult = value; } }

        public	int IndexOf(string moduleTypeId) { return IndexOf(moduleTypeId, 0); }
        /// <summary>
        /// A linear scan that returns the first entry at or after startIndex whose
        /// DeviceTypeInfo.ID equals moduleTypeId by ordinal comparison. Call it again with the
        /// found index plus one to find the next match; for example, with IDs "210", "????", "210"
        /// and startIndex 1, it returns 2.
        /// </summary>
        public int IndexOf(string moduleTypeId, int startIndex) 
        {
            // A start at or past the end returns -1 at once.
            if (startIndex >= this.Count)
                return -1;

            for (int i = startIndex; i < this.Count; i++)
            {
                if (this[i].DeviceTypeInfo.ID == moduleTypeId)
                    		return i;
                }

            return -1;
        }
	}

	/// <summary>
	/// Backing store for the parser's MemoryMapVersion, TypeCode and ModuleVersion, which the
	/// parser reads and writes by these exact names, so renaming a key here needs the same change
	/// in the parser.
	/// </summary>
	internal class NX_ModuleTypeValues : CPanelValues
	{
		public NX_ModuleTypeValues()
		{
			Add("DeviceAddress", null);
			Add("MemoryMapVersion", null);
			Add("TypeCode", null);
			Add("ModuleVersion", null);
		}
	}

	/// <summary>
	/// Panel values are created on first access. PanelTypeInfo is recomputed from them on every
	/// read rather than cached, and when it is not null it is the same m_PanelTypeInfo object each
	/// time.
	/// </summary>
	public class NX_PanelTypeResolver : IPanelTypeResolver
	{
		protected IDeviceValues		 m_PanelValues;
		protected NX_CultureCodeResolver	m_CultureCodeResolver;

		protected bool				m_ValuesChanged;

		protected IPanelTypeInfo	 m_PanelTypeInfo;
		protected NX_TraceabilityValues m_Traceability = new NX_TraceabilityValues();

		public NX_PanelTypeResolver()
		{
			m_PanelTypeInfo = new CPanelTypeInfo();
			m_ValuesChanged = false;
		}

		/// <summary>
		/// Runs the full CalculatePanelType, which can write ProductCode into PanelValues as a side
		/// effect.
		/// </summary>
		public bool IsValid	{ get { return (PanelTypeInfo != null); } }

		public	IPanelTypeInfo	PanelTypeInfo
		{
			get { return CalculatePanelType(this.PanelValues); }
			// Assigning any value clears PanelValues; the assigned info itself is not read.
			set { CalculatePanelValues(value); }
		}

		public	IDeviceValues	PanelValues
		{
			get
			{
				// Creating and subscribing only on first access keeps a single handler on the
				// event.
				if (m_PanelValues == null)
				{
					m_PanelValues = new NX_PanelTypeValues();	//OEM
					m_PanelValues.NamedValueChangedEvent += new NamedValueChangedEventHandler(m_PanelValues_NamedValueChangedEvent);
				}

				return m_PanelValues;
			}
		}

		protected ICultureCodeResolver CultureCodeResolver
		{
			get
			{
				if (m_CultureCodeResolver == null)
				{
					m_CultureCodeResolver = new NX_CultureCodeResolver();
				}
				return m_CultureCodeResolver;
			}
		}

		/// <summary>
		/// Returns null when the values are empty, when the product code is unknown to CalculateID,
		/// or when m_PanelTypeInfo has no Name. The ID is still written to m_PanelTypeInfo in the
		/// last case.
		/// </summary>
		protected IPanelTypeInfo CalculatePanelType(IDeviceValues values)
		{
			IPanelTypeInfo	 info = null;

			if (!values.IsEmpty)
			{
				string	 sID;
				string	 sRevision;
				string	 sRevisionLevel = (string)values["RevisionLevel"];
				// The first digit is the major revision. For example RevisionLevel "1.23" gives 1
				// and ".23", and "123" gives 1 and ".230".
				byte  nRevisionxxx = (byte)(sRevisionLevel[0] - '0');
				string	 sRevisionx = null;

				// Further examples: "5" gives "5.00", "1.2" gives "1.20" and "1234" gives "1.234".
				// A length of five or more leaves the fraction null, so only the major digit
				// remains.
				if (sRevisionLevel.Length == 1)
				{
					sRevisionx = ".00";
				}
				else if (sRevisionLevel.Length == 4)
				{
					if (sRevisionLevel.IndexOf('.') < 0)
						sRevisionx = ".";
					sRevisionx += sRevisionLevel[1];	
					sRevisionx += sRevisionLevel[2];	
					sRevisionx += sRevisionLevel[3];
				}
				if (sRevisionLevel.Length == 3)
				{
					if (sRevisionLevel.IndexOf('.') < 0)
						sRevisionx = ".";
					sRevisionx += sRevisionLevel[1];	
					sRevisionx += sRevisionLevel[2];	
					sRevisionx += "0";
				}
				if (sRevisionLevel.Length == 2)
				{
					// Two characters are read as one decimal number, so "12" gives 12 and the
					// revision "12.00".
					nRevisionxxx = Convert.ToByte(sRevisionLevel, 10);
					sRevisionx = ".00";
				}

				sRevision = nRevisionxxx + sRevisionx;

				// A missing product code is derived from the bus ID and written back into values,
				// so later reads skip this step.
				if (values["ProductBusID"] != null && values["ProductCode"] == null)
				{
					values["ProductCode"] = calculateProductCode(values);
				}

				//	We'll wait until we have a valid ID (product code)
				//
				sID = CalculateID(values);
				// An unknown product code, including one from an unmapped bus ID, leaves the
				// result null.
				if (sID != null)
				{
					m_PanelTypeInfo.ID = sID;

					//	We'll wait until we have a valid name
					//
					if (m_PanelTypeInfo.Name != null)
					{
						m_PanelTypeInfo.Revision = sRevision;
						info = m_PanelTypeInfo;
					}
				}
			}

			return info;
		}

		protected IDeviceValues CalculatePanelValues(IPanelTypeInfo info)
		{
			PanelValues.Reset();
			return PanelValues;
		}

		/// <summary>
		/// Compares only the parts before the first '.' as numbers, so "01" equals "1". Example:
		/// "1.23" against "1.00" is compatible and "2.10" against "1.10" is not. A missing revision
		/// on either side gives false, and an empty major part such as ".5" gives true.
		/// </summary>
		public bool ValuesAreCompatible(IPanelTypeInfo panelType, IDeviceValues values)
		{
			string sTypeCodeRevision = (string)values["RevisionLevel"];
			string sPanelTypeRevision = panelType.Revision;
			if (sTypeCodeRevision != null && sPanelTypeRevision != null)
			{
				string sTypeCodeRevision_xxx;
				string sPanelTypeRevision_xxx;
				int nIndex = sTypeCodeRevision.IndexOf(".");
				if (nIndex >= 0)
				{
					sTypeCodeRevision_xxx = sTypeCodeRevision.Substring(0, nIndex);
				}
				else
				{
					sTypeCodeRevision_xxx = sTypeCodeRevision;
				}
				nIndex = sPanelTypeRevision.IndexOf(".");
				if (nIndex >= 0)
				{
					sPanelTypeRevision_xxx = sPanelTypeRevision.Substring(0, nIndex);
				}
				else
				{
					sPanelTypeRevision_xxx = sPanelTypeRevision;
				}

				if (sTypeCodeRevision_xxx == "" || sPanelTypeRevision_xxx == "")
					return true;

				return (Convert.ToByte(sTypeCodeRevision_xxx) == Convert.ToByte(sPanelTypeRevision_xxx));
			}
			return false;
		}


		/// <remarks>
		/// The "NXA" and "NX10" product codes both resolve to the same ID.
		/// </remarks>
		protected string CalculateID(IDeviceValues values)
		{
			// This is an exact, case-sensitive match; a null product code falls to the default
			// case and yields null.
			switch ((string)values["ProductCode"])
			{
				case "NX8.00":
					return "125";

				case "NX6.00":
					return "130";

				case "NX4.00":
					return "135";

				case "NX9":
					return "103";

				case "NX8.2":
					return "110";

				case "NX6.2":
					return "115";

				case "NX4.2":
					return "120";

				case "NXA":
				case "NX10":
					return "140";

				default:
					return null;
			}
		}

		protected string calculateProductCode(IDeviceValues values)
		{
			// Example: bus ID "15" gives "NX10", which CalculateID resolves to "140".
			switch ((string)values["ProductBusID"])
			{
				case "1": return "NX8.00";
				case "2": return "NX4.00";
				case "3": return "NX6.00";
				case "4": return "NX9";
				case "5": return "NX9F";
				case "10": return "NX4.2";
				case "11": return "NX6.2";
				case "12": return "NX8.2";
				case "15": return "NX10";
				default: return null;
			}
		}


		/// <summary>
		/// Any change to a named panel value sets this flag.
		/// </summary>
		private void m_PanelValues_NamedValueChangedEvent(string name, object oldValue, object newValue)
		{
			m_ValuesChanged = true;
		}


        public NX_TraceabilityValues Traceabililty { get { return m_Traceability; } }
	}

	/// <summary>
	/// CalculatePanelType and ValuesAreCompatible read RevisionLevel, ProductCode and ProductBusID
	/// from these slots, and every slot starts as null.
	/// </summary>
	internal class NX_PanelTypeValues : CPanelValues
	{
		public NX_PanelTypeValues()
		{
			Add("ManufacturersCode", null);
			Add("ProductCode", null);
			Add("RevisionLevel", null);
			Add("BufferSize", null);
			Add("OEMCode", null);
			Add("CountryCode", null);
			Add("ProductBusID", null);
		}
	}

	/// <summary>
	/// The values 0 to 9 follow the order of the INXZoneStatus flags. Each upper-case alias shares
	/// its counterpart's value, so the two compare equal and one switch cannot list both.
	/// </summary>
	public enum ZoneFaultCondition
	{
		Faulted,
		Shunted,
		Inhibited,
		Tamper,
		Trouble,
		LowBattery,
		Lost,
		Missing,
		AlarmMemoryFaulted,
		AlarmMemoryShunted,

		// Names the callers use for the conditions above.
		FAULTED = Faulted,
		SHUNTED = Shunted,
		INHIBITED = Inhibited,
		TAMPER = Tamper,
		TROUBLE = Trouble,
		LOW_BATTERY = LowBattery,
		LOST = Lost,
		MISSING = Missing,
		ALARM_MEMORY_FAULT = AlarmMemoryFaulted,
		ALARM_MEMORY_SHUNTED = AlarmMemoryShunted,
	}

	/// <summary>
	/// Each read of AnyFaultConditions scans the entries, so an empty list reports false.
	/// </summary>
	public class NX_PartitionStatusList : List<INXPartitionStatus>, INXPartitionStatuses
	{
		protected bool	m_AnyFaultConditions;
		protected int	m_ActionResult;

		/// <summary>
		/// Each entry starts with every flag false.
		/// </summary>
		public NX_PartitionStatusList(int nPartitionCount)
		{
			m_AnyFaultConditions = false;
			m_ActionResult = -1;

			for (int i = 0; i < nPartitionCount; ++i)
			{
				this.Add(new NX_PartitionStatusInfo());
			}
		}

		public bool AnyFaultConditions	{ get { return this.Exists(p => p.AnyFaultConditions); } }

		public int ActionResult	{ get { return m_ActionResult; } set { m_ActionResult = value; } }
	}

	public class NX_PartitionStatusInfo : INXPartitionStatus
	{
		protected bool	m_AnyFaultConditions;

		public NX_PartitionStatusInfo()
		{
			m_AnyFaultConditions = false;
		}

		/// <summary>
		/// True when a fire or fire trouble flag is set; the other flags are states, not faults.
		/// </summary>
		public	bool	AnyFaultConditions	{ get { return (this.Fire || this.FireTrouble); } }
		public	bool	Armed { get; set; }
		public	bool	Instant { get; set; }
		public	bool	Ready { get; set; }
		public	bool	ForceReady { get; set; }
		public	bool	KeypadSounder { get; set; }
		public	bool	Fire { get; set; }
		public	bool	FireTrouble { get; set; }
		public	bool	YelpSiren { get; set; }
		public	bool	SteadySiren { get; set; }
		public	bool	EntryGuard { get; set; }
		public	bool	Chime { get; set; }
		public	bool	Night { get; set; }
	}

	public class NX_ZoneStatusList : List<INXZoneStatus>, INXZoneStatuses
	{
		protected bool	m_AnyFaultConditions;
		protected int	m_ActionResult;

		public NX_ZoneStatusList(int nZoneCount) 
		{
			m_AnyFaultConditions = false;
			m_ActionResult = -1;

			for (int i = 0; i < nZoneCount; ++i)
			{
				this.Add(new NX_ZoneStatusInfo());
			}
		}

		/// <summary>
		/// Example: three zones with only the second one's Tamper set report true.
		/// </summary>
		public bool AnyFaultConditions	{ get { return this.Exists(z => z.AnyFaultConditions); } }

		public int ActionResult	{ get { return m_ActionResult; } set { m_ActionResult = value; } }
	}

	public class NX_ZoneStatusInfo: INXZoneStatus
	{

		public NX_ZoneStatusInfo()
		{
		}

		/// <summary>
		/// True when any of the ten flags is set, so, unlike partitions, states such as Shunted or
		/// Inhibited count as faults here.
		/// </summary>
		public	bool AnyFaultConditions				{ get { return (this.Faulted || this.Shunted || this.Inhibited || this.Tamper || this.Trouble || this.LowBattery || this.Lost || this.Missing || this.AlarmMemoryFaulted || this.AlarmMemoryShunted); } }

		public	bool	Faulted { get; set; }
		public	bool	Shunted { get; set; }
		public	bool	Inhibited { get; set; }
		public	bool	Tamper { get; set; }
		public	bool	Trouble { get; set; }
		public	bool	LowBattery { get; set; }
		public	bool	Lost { get; set; }
		public	bool	Missing { get; set; }
		public	bool	AlarmMemoryFaulted { get; set; }
		public	bool	AlarmMemoryShunted { get; set; }
	}
}
