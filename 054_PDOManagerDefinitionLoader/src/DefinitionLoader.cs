using System;

namespace PDOManager.DefinitionLoader
{
	#region MessageChanged Event Handler
	/// <summary>
	/// The delegate for handling the message changed events
	/// </summary>
	public delegate void MessageChangedEventHandler (object sender, MessageChangedEventArgs e);

	/// <summary>
	/// Message Changed Event Args
	/// </summary>
	public class MessageChangedEventArgs : System.EventArgs
	{
		protected string m_Message;
		/// <summary>
		/// Constructor takes the message that changed. This object is sent with events.
		/// </summary>
		public MessageChangedEventArgs(string msg)
		{
			m_Message = msg;
		}
		/// <summary>
		/// Message returns the message that changed.
		/// </summary>
		public string Message
		{
			get
			{
				return m_Message;
			}
		}
	}
	#endregion

	#region CDefinitionLoader
	/// <summary>
	/// Loads device defintions from the definition directory.
	/// </summary>
	public class CDefinitionLoader
	{
		#region Constructors
		/// <summary>
		/// Default Constructor
		/// </summary>
		public CDefinitionLoader()
		{
			Init(null);
		}
		/// <summary>
		/// Init with <see cref="System.Globalization.CultureInfo.Name"/> globalization string
		/// </summary>
		public CDefinitionLoader(string sCultureCode)
		{
			Init(sCultureCode);
		}
		#endregion

		/// <summary>
		/// Central Initialization Routine
		/// </summary>
		protected void Init(string sCultureCode)
		{
			// Init runs inside both constructors, so the directory override is always null here
			// and loading always uses the registered directory. Setting DefinitionDirectory
			// afterwards does not trigger a reload.
			this.m_CultureCode = sCultureCode;
			this.m_DefinitionDirectory = null;
			this.m_DeviceDefinitions = null;
			this.m_PanelDefinitions = null;

			// load all device definitions
			this.LoadDeviceDefintions();

			// fill panel definition set
			this.GetPanelDefinitions(this.PanelDefinitions);
		}

		#region Property SupportedAttributes
		private PanelDefinition.CDDAttributes m_SupportedAttributes;
		public PanelDefinition.ICDDAttributes SupportedAttributes
		{
			get 
			{ 
				if (this.m_SupportedAttributes == null)
					this.m_SupportedAttributes = new PanelDefinition.CDDAttributes();
				return this.m_SupportedAttributes; 
			}
		}
		#endregion

		#region Property CultureCode
		private string m_CultureCode;
		/// <summary>
		/// The code corresponding to <see cref="System.Globalization.CultureInfo"/>.
		/// </summary>
		public string CultureCode
		{
			get
			{
				return this.m_CultureCode;
			}
			set
			{
				this.m_CultureCode = value;
			}
		}
		#endregion

		#region Property DefinitionDirectory
		private string m_DefinitionDirectory;
		/// <summary>
		/// The CD device definition directory path.  This overrides the registered directory in the registry.
		/// </summary>
		public string DefinitionDirectory
		{
			get
			{
				// Null means no override has been set, so each read falls back to the registry and
				// can throw DefinitionDirNotRegistered.
				if (this.m_DefinitionDirectory == null)
					return RegisteredDefinitionDirectory;
				else
					return this.m_DefinitionDirectory;
			}
			set
			{
				this.m_DefinitionDirectory = value;
			}
		}
		public static string RegisteredDefinitionDirectory
		{
			get
			{
				String regDirString = null;
				// The 64-bit registry view is forced so a 32-bit process still reads the native
				// key rather than the redirected one.
				Microsoft.Win32.RegistryKey lookInKey = Microsoft.Win32.RegistryKey.OpenBaseKey(Microsoft.Win32.RegistryHive.LocalMachine, Microsoft.Win32.RegistryView.Registry64);
				Microsoft.Win32.RegistryKey regKey = lookInKey.OpenSubKey("SOFTWARE\\BRIVIREN Enterprise");
				if (regKey != null)
					regDirString = regKey.GetValue("Panels") as string;
				// A missing key and a missing or non-string "Panels" value both end here and raise
				// DefinitionDirNotRegistered.
				if (regDirString == null)
					throw new DefinitionDirNotRegistered();
				return regDirString;
			}
		}
		#endregion

		#region Property DeviceDefinitions
		private PanelDefinition.IDeviceDefinitions m_DeviceDefinitions;
		/// <summary>
		/// Device Definitions Collection
		/// </summary>
		public PanelDefinition.IDeviceDefinitions DeviceDefinitions
		{
			get
			{
				// The collection is created on first access with the culture code current at that
				// moment; a later CultureCode change does not rebuild it.
				if (this.m_DeviceDefinitions == null)
					this.m_DeviceDefinitions = new PanelDefinition.CDeviceDefinitions(this.CultureCode);
				return this.m_DeviceDefinitions;
			}
		}
		#endregion

		#region Property PanelDefinitions
		private PanelDefinition.IPanelDefinitions m_PanelDefinitions;
		/// <summary>
		/// Panel Definitions Collection 
		/// </summary>
		public PanelDefinition.IPanelDefinitions PanelDefinitions
		{
			get
			{
				if (this.m_PanelDefinitions == null)
					this.m_PanelDefinitions = new PanelDefinition.CPanelDefinitions(this.CultureCode);
				return this.m_PanelDefinitions;
			}
		}
		#endregion

		#region MessageChanged Event
		public event MessageChangedEventHandler MessageChangedEvent;
		protected void OnMessageChanged(string msg)
		{
			if (this.MessageChangedEvent != null)
				this.MessageChangedEvent(this, new MessageChangedEventArgs(msg));
		}
		#endregion

		#region Device Definition Loader
		/// <summary>
		/// Links all of the supported subdevices (IE. capabilities) to the parent devices. 
		/// For example, NCM Capabilitys to the NCM Master.
		/// </summary>
		protected void LinkExternalSubDevices()
		{
			System.Diagnostics.Trace.WriteLine(string.Format("[START LINK DEVICE TYPES]"));
			System.Diagnostics.Trace.Indent();
			// for each device definition loaded
			foreach (PanelDefinition.IDeviceDefinition panel in this.DeviceDefinitions)
			{
				System.Diagnostics.Trace.WriteLine(string.Format("[START LINK SUBDEVICE TYPES] : {0}", panel.ObjectName));
				System.Diagnostics.Trace.Indent();
				// look for all other device definitions to compare
				foreach (PanelDefinition.IDeviceDefinition comp_panel in this.DeviceDefinitions)
				{
					// for each attribute that this parent definition supports on child objects
					foreach (PanelDefinition.ICDDAttribute attr in panel.SupportedSubDevices.Attributes)
					{
						// if the comparison definition has the associated attribute
						if (comp_panel.Attributes.Contains(attr.Name))
						{
							System.Diagnostics.Trace.WriteLine(string.Format("linking subdevice type {0} to {1}", comp_panel.ObjectName, panel.ObjectName));
							// link this definition as a supported capability
							((PanelDefinition.CDeviceDefinitions)panel.SupportedSubDevices).Add(comp_panel.Keys.PrimaryKey, comp_panel);
						}
					}
				}

				// special case for resolving addresses to enumerated definitions
				this.BindEnumeratedDefinitions(panel);

				// special case for resolving choice lists to definitions
				this.BindChoiceDefinitions(panel);

				System.Diagnostics.Trace.Unindent();
				System.Diagnostics.Trace.WriteLine(string.Format("[END LINK DEVICE TYPES] : {0} linked to {1} subdevice types", panel.ObjectName, panel.SupportedSubDevices.Count));
			}
			System.Diagnostics.Trace.Unindent();
			System.Diagnostics.Trace.WriteLine(string.Format("[END LINK SUBDEVICE TYPES]"));
		}

		/// <summary>
		/// Resolves all object defintions that have an enumerated type
		/// </summary>
		/// <param name="device"></param>
		protected void BindEnumeratedDefinitions(PanelDefinition.IDeviceDefinition device)
		{
			PanelDefinition.IEnumeratedDefinitions enumTypes;
			// for each object definition in this device def
			foreach (PanelDefinition.IObjectDefinition objectDef in device.SimpleDescendents)
			{
				// if this object def enumerates a certain type
				if (objectDef.Restrictions.Restriction.IsEnumerated
					// and the enumerated type is actually enumerable..
					&& objectDef.Restrictions.Restriction is PanelDefinition.IEnumeratedDefinitions)
				{
					enumTypes = (objectDef.Restrictions.Restriction as PanelDefinition.IEnumeratedDefinitions);
					// build an object definition for each enumerated type
					device.SupportedSubDevices.Enumerate(enumTypes);
				}
			}
		}
		/// <summary>
		/// Resolves all dynamic object definitions that have a choice list
		/// </summary>
		/// <param name="device"></param>
		protected void BindChoiceDefinitions(PanelDefinition.IDeviceDefinition device)
		{
			PanelDefinition.IDynamicObjectDefs generators = null;
			// cycle through list of object definitions
			foreach (PanelDefinition.IObjectDefinition objectDef in device.Descendents)
			{
				generators = null;
				// For arrays the generators come from the element definition, not from the array
				// object itself.
				if (objectDef.IsArray)
				{
					generators = ((PanelDefinition.IObjectDefinitionArray)objectDef).ElementDefinition.DynamicObjectGenerators;
				}
				else
				{
					generators = objectDef.DynamicObjectGenerators;
				}
				if (generators != null)
				{
					foreach (PanelDefinition.IDynamicObjectDef dynamicObj in generators)
					{
						// if it's a choice object definition (IE. a definition that has a choice list)
						if (dynamicObj is PanelDefinition.IObjectDefChoice)
						{
							// add each choice object to the device supported subdevice list
							(dynamicObj as PanelDefinition.IObjectDefChoice).FillChoices(device.SupportedSubDevices);
						}
					}
				}
			}
			foreach (PanelDefinition.IObjectType objType in device.ObjectTypes)
			{
				generators = null;
				if (objType is PanelDefinition.IComplexType)
				{
					PanelDefinition.IComplexType complexType = (PanelDefinition.IComplexType)objType;
					generators = complexType.DynamicObjectGenerators;
				}
				else if (objType is PanelDefinition.IArrayType && (objType as PanelDefinition.IArrayType).ElementType is PanelDefinition.IComplexType)
				{
					PanelDefinition.IComplexType complexType = (PanelDefinition.IComplexType)(objType as PanelDefinition.IArrayType).ElementType;
					generators = complexType.DynamicObjectGenerators;
				}

				if (generators != null)
				{
					foreach (PanelDefinition.IDynamicObjectDef dynamicObj in generators)
					{
						// if it's a choice object definition (IE. a definition that has a choice list)
						if (dynamicObj is PanelDefinition.IObjectDefChoice)
						{
							// add each choice object to the device supported subdevice list
							(dynamicObj as PanelDefinition.IObjectDefChoice).FillChoices(device.SupportedSubDevices);
						}
					}
				}
			}
		}
		
		protected int LoadDeviceDefintions()
		{
			int iPanelCount = 0;
			DateTime startTime = DateTime.Now;
			DateTime endTime = DateTime.Now;
			if (DefinitionDirectory != null)
			{
				System.IO.DirectoryInfo diDefDir = new System.IO.DirectoryInfo(DefinitionDirectory);
				if (diDefDir.Exists)
				{
					// Only immediate subfolders are loaded; files sitting directly in the
					// definition directory are not read.
					foreach (System.IO.DirectoryInfo deviceDirInfo in diDefDir.GetDirectories())
					{
						this.OnMessageChanged(string.Format(" Loading device definitions from {0}...", deviceDirInfo.FullName));
						// A subfolder that fails to load adds zero to the count and does not stop
						// the remaining folders.
						iPanelCount += LoadDefinitionFromDirectory(deviceDirInfo.FullName);
					}
				}
				else
				{
					throw new DefinitionDirDoesNotExist(DefinitionDirectory);
				}
			}
			else
			{
				throw new NullReferenceException("Definition Directory");
			}

			// Linking needs every definition present first, since any definition can be a
			// sub-device of any other.
			LinkExternalSubDevices();

			LoadSupportedAttributes();
			endTime = DateTime.Now;

			TimeSpan timeElapsed = endTime - startTime;
			// Memory is reported in whole megabytes by integer division, e.g. 5,767,168 bytes
			// gives 5 MB.
			System.Diagnostics.Trace.WriteLine(string.Format("Loaded {0} panels [Total time: {1} sec] [Memory usage: {2} MB] ", iPanelCount, timeElapsed.TotalSeconds, GC.GetTotalMemory(false) / 1024 / 1024));

			return iPanelCount;
		}

		/// <summary>
		/// Loads all device definitions listed in the given directory (Wraps DeviceDefinitions.LoadFromDirectory to catch exceptions)
		/// </summary>
		/// <param name="path"></param>
		/// <returns></returns>
		private int LoadDefinitionFromDirectory(string path)
		{
			try
			{
				// Any exception from the parser is swallowed and the folder counts as zero
				// definitions, so a malformed folder is skipped without a message.
				return this.DeviceDefinitions.LoadFromDirectory(path);
			}
			catch (Exception)
			{
				// parser failed to load definition from directory
			}
			return 0;
		}

		protected int LoadSupportedAttributes()
		{
			foreach (object obj in this.DeviceDefinitions)
			{
				PanelDefinition.IDeviceDefinition deviceDef = (PanelDefinition.IDeviceDefinition)obj;
				foreach (PanelDefinition.ICDDAttribute attribute in deviceDef.Attributes)
				{
					// The first read through the property creates the set, which makes the direct
					// field access on the next line non-null.
					if (!this.SupportedAttributes.Contains(attribute))
					{
						this.m_SupportedAttributes.Add(attribute);
					}
				}
			}
			return this.SupportedAttributes.Count;
		}
		#endregion

		#region Subdevice Tools
		/// <summary>
		/// Fill the given <see cref="PanelDefinition.IDeviceDefinitions"/> with devices from <see cref="DeviceDefinitions"/> 
		/// that doesn't contain a declared attribute name of "Panel". 
		/// </summary>
		/// <param name="deviceDefs"></param>
		/// <returns></returns>
		public int GetSubDeviceDefinitions(PanelDefinition.IDeviceDefinitions deviceDefs)
		{
			return this.GetDefinitions(deviceDefs, "Panel", false);
		}
		protected int GetDefinitions(PanelDefinition.IDeviceDefinitions deviceDefs, string sAttrName, bool bMatch)
		{
			foreach (object obj in this.DeviceDefinitions)
			{
				PanelDefinition.IDeviceDefinition deviceDef = (PanelDefinition.IDeviceDefinition)obj;
				// bMatch picks the side of the filter: true keeps definitions that have the
				// attribute, false keeps those that lack it.
				if ((deviceDef.Attributes.Contains(sAttrName) && bMatch)
					|| (!deviceDef.Attributes.Contains(sAttrName) && !bMatch))
				{
					((PanelDefinition.CDeviceDefinitions)deviceDefs).Add(deviceDef.Keys.PrimaryKey, deviceDef);
				}
			}
			// The returned count covers everything in the target collection, including entries
			// that were in it before this call.
			return deviceDefs.Count;
		}
		/// <summary>
		/// Find and retrive all device definitions that have a "Panel" attribute.
		/// </summary>
		/// <param name="panelDefs"></param>
		/// <returns></returns>
		public int GetPanelDefinitions(PanelDefinition.IPanelDefinitions panelDefs)
		{
			// The panel collection is passed on as a device collection, so it must be an object
			// that also implements that interface.
			return this.GetDefinitions(panelDefs, "Panel", true);
		}
		/// <summary>
		/// Find and retrieve all device definitions that have the given attribute.
		/// </summary>
		public int GetDefinitions(PanelDefinition.IDeviceDefinitions deviceDefs, string sAttrName)
		{
			return this.GetDefinitions(deviceDefs, sAttrName, true);
		}
		#endregion
	}
	#endregion
}
