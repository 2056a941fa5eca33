/*
 * Converts a panel job's properties in both directions between raw database keys (PanelType.ID
 * followed by numeric paths such as .20240(n).183) and the named display properties the editor
 * uses. On load, ConvertDatabaseValuesToProperties runs the base conversions and drops the OEM
 * attach, detach and tab items when the OEM result is valid. It also turns the 250 raw event slots
 * into Events_250 properties and adds null placeholder daylight-saving keys where they are
 * missing. On save, ConvertPropertiesToDatabaseValues reverses this: it reads the daylight-saving
 * start and end rules into two shared DaylightSavingsInfo fields, converts each event using them,
 * then removes the placeholders and display-only keys before the base conversion builds the
 * JobData. The SimonXTEvents list links the two directions, because save looks each event up by
 * its slot number.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using RemotingJobServer;
using CommonObjects;
using CommonTools.Collections.Interfaces;
using DeviceMap;
using BridaFen.Enterprise.Downloader.Jobs;
using BridaFen.Enterprise.Downloader.Panels.Session;
using BridaFen.Enterprise.Downloader.Panels;

namespace BridaFen.Enterprise.Downloader.Jobs.JobParser
{
    /// <summary>
    /// Holds one daylight-saving transition rule. The parser treats 255 in the month, week or
    /// day-of-week fields, and DateTime.MinValue in TimeOfDay, as meaning that no rule was read.
    /// </summary>
    public struct DaylightSavingsInfo
	{
		public int WeekOfMonth;
		public int Month;
		public int DayOfWeek;
		public DateTime TimeOfDay;
		public Double Offset;

		/// <summary>
		/// A field of this struct type keeps the previous save's values, so
		/// ConvertDaylightSavingsTimeProperties calls this on both rules first; a missing or
		/// mistyped key then leaves the rule unset rather than stale.
		/// </summary>
		public void Initialize()
		{
			TimeOfDay = DateTime.MinValue;
			WeekOfMonth = 255;
			Month = 255;
			DayOfWeek = 255;
			Offset = 0.0;
		}
	}

    /// <summary>
    /// Specialises SimonXTJobParser by overriding the event, timer, GSM and OEM-removal converters
    /// and adding a daylight-saving step; JobProperties, PanelType, SimonXTEvents and the other
    /// converters are used here without being declared in this class.
    /// </summary>
    class SimonXTEMEAJobParser : SimonXTJobParser
    {
		/// <summary>
		/// Start and end rules filled by ConvertDaylightSavingsTimeProperties during a save and
		/// copied into each event by ConvertEvent250SpecificPropertiesToDBValues, so the DST step
		/// must run before the event loop.
		/// </summary>
		protected DaylightSavingsInfo DaylightSavingsTimeStart;
		protected DaylightSavingsInfo DaylightSavingsTimeEnd;
        /// <summary>
        /// Set on load when null placeholder DST keys had to be added; on save it tells
        /// ConvertDaylightSavingsTimeProperties to remove those keys again.
        /// </summary>
        protected bool m_bDaylightSavingsPropsAdded = false;

        #region Constructor

        public SimonXTEMEAJobParser()
            : base()
        {
        }
        #endregion Constructor


        public override void ConvertDatabaseValuesToProperties(JobData safeArray)
        {
            // convert base db values.
            ConvertDatabaseValuesToBaseProperties(safeArray);

            m_ActualPanelVersion = VersionTryParse(PanelType.Revision);
            m_UIPanelVersion = VersionTryParse(UIPanelType.Revision);

            // The protected attach, detach and tab values are removed only when the OEM result
            // setting equals OEMVALID; any other result keeps them.
            if ((OEMRESULT)JobSettings[JOBSETTING_ID.JOBSETTING_OEM_RESULT].Value == OEMRESULT.OEMVALID)
            {
                DeleteOEMCodeProtectedItems();
            }

            AddedPartitionStatusesIfArming();
            AddedZoneStatusIfBypassing();

            // convert system options db values.
            ConvertSystemOptionsDataBaseValuesToBaseProperties();

            // convert ethernet config db values.
            ConvertEthernetConfigDataBaseValuesToBaseProperties();

            // convert Timer db values.
            ConvertTimerDatabaseValuesToProperties();

            // parse sensors and convert db values.
            ConvertSensorDatabaseValuesToBaseProperties();

            // For each slot from 0 to 249, this turns raw event records into Events_250 display
            // properties and may add the DST placeholder keys that the save path removes later.
            ConvertEventDatabaseValuesToBaseProperties();

            AddPremisesConnectKey();
            
            if (JobProperties != null)
            {
                Trace.WriteLine(String.Format("ConvertDatabaseValuesToProperties: After conversion prop count: {0}", JobProperties.Count));
            }
        }

        /// <summary>
        /// This converts our available properties to our db table types (listen list)
        /// </summary>
        public override JobData ConvertPropertiesToDatabaseValues()
        {
            m_JobProperties = null;
            if (JobProperties != null)
            {
                Trace.WriteLine(String.Format("ConvertPropertiesToDatabaseValues:  prop count: {0}", JobProperties.Count));
            }

            // convert system options display properties
            ConvertSystemOptionsPropertiesToDatabaseValues();

            // convert ethernet config display properties
            ConvertEthernetConfigPropertiesToDatabaseValues();

            // convert timer properties
            ConvertTimerPropertiesToDatabaseValues();

            // convert sensor properties
            ConvertSensorBasePropertiesToDatabaseValues();

            // convert event properties
            ConvertEventBasePropertiesToDatabaseValues();

            // convert GSM config properties
            ConvertGSMConfigPropertiesToDatabaseValues();

            // delete the premises connect key and lot number properties
            if (JobProperties != null)
            {
                // Contains is checked first, so an absent key is simply skipped; both removals
                // happen before ConvertBasePropertiesToDatabaseValues runs on the collection.
                if (JobProperties.Contains(PanelType.ID + ".PremisesConnectKey"))
                {
                    JobProperties.Remove(PanelType.ID + ".PremisesConnectKey");
                }

                if (JobProperties.Contains(PanelType.ID + ".LotNumber"))
                {
                    JobProperties.Remove(PanelType.ID + ".LotNumber");
                }
            }

            // The base converter runs last, after every subsystem converter above has rewritten
            // its display properties back to raw keys.
            return ConvertBasePropertiesToDatabaseValues();
        }

        protected void AddPremisesConnectKey()
        {
            if (JobProperties == null)
            {
                return;
            }
            ActualPanelVersion.CompareTo(new Version(5, 1));
        }

        /// <summary>
        /// Extends the base removal with keys .213, .214 and .215 for indices 0 to 3 of group
        /// 20201, which is up to twelve keys; the null check inside the loop stops it when the
        /// collection is absent.
        /// </summary>
        protected override void DeleteOEMCodeProtectedItems()
        {
            base.DeleteOEMCodeProtectedItems();

            for (int i = 0; i < 4; i++)
            {
                if (JobProperties == null)
                {
                    break;
                }

                // for OEM access we need to read in the current attach, detach and tabs.  These are read only and are not acctually
                // to be changed, they are like the firmware revision however we show the OEM who the attach and detach is.  If he changes
                // it we will not let him save it.
                if (JobProperties.Contains(PanelType.ID + ".20201(" + i + ").213"))
                {
                    JobProperties.Remove(PanelType.ID + ".20201(" + i + ").213");
                }
                if (JobProperties.Contains(PanelType.ID + ".20201(" + i + ").214"))
                {
                    JobProperties.Remove(PanelType.ID + ".20201(" + i + ").214");
                }
                if (JobProperties.Contains(PanelType.ID + ".20201(" + i + ").215"))
                {
                    JobProperties.Remove(PanelType.ID + ".20201(" + i + ").215");
                }
            }
        }

        /// <summary>
        /// Normalises raw key .322 before saving: a Byte value above 1 is reset to 0, so 0 and 1
        /// pass unchanged and 2 becomes 0. A missing key or a value of another type is left as it
        /// is.
        /// </summary>
        protected override void ConvertGSMConfigPropertiesToDatabaseValues()
        {
            IJobProperty j = null;
            string keyName = "";

            if (JobProperties == null)
            {
                return;
            }

            keyName = PanelType.ID + ".322";
            if (JobProperties.Contains(keyName))
            {
                j = JobProperties[keyName];
                if (j.Value is Byte)
                {
                    if ((Convert.ToInt32(j.Value) < 0) || (Convert.ToInt32(j.Value) > 1))
                    {
                        j.Value = (Byte)0;
                    }
                }
            }
        }

        /// <summary>
        /// Gathers the DST rules before the event loop, because each event conversion copies
        /// DaylightSavingsTimeStart and DaylightSavingsTimeEnd and so needs them to reflect this
        /// save.
        /// </summary>
        protected override void ConvertEventBasePropertiesToDatabaseValues()
        {
			ConvertDaylightSavingsTimeProperties();

			// Visits slots 0 to 249 in order; the callee skips any slot that has no SensorID_250
			// display property.
			for (int i = 0; i < 250; i++)
            {
                ConvertEvent250SpecificPropertiesToDBValues(i);
            }
        }

        protected override void ConvertEventDatabaseValuesToBaseProperties()
        {
            // Slots are visited in ascending order, and each slot with raw key .183 appends one
            // event to SimonXTEvents, so the list order follows the slot order.
            for (int i = 0; i < 250; i++)
            {
                ConvertEvent250SpecificDBValuesToProperties(i);
            }
        }

		/// <summary>
		/// Reads ten DST keys, five for the start rule at index 0 and five for the end rule at
		/// index 1, into the two shared rules through CSimonXTEvent.GetDstInfo. Both rules are
		/// reset first, so any missing or mistyped value leaves that rule unset. At the end it
		/// deletes the placeholder keys that were added on load.
		/// </summary>
		protected void ConvertDaylightSavingsTimeProperties()
		{
			DaylightSavingsTimeStart.Initialize();
			DaylightSavingsTimeEnd.Initialize();

			List<string> keys = new List<string>();
			keys.Add(PanelType.ID + ".440(0).441");	// DST Month
			keys.Add(PanelType.ID + ".440(0).442");	// DST DayOfWeek
			keys.Add(PanelType.ID + ".440(0).443");	// DST Week
			keys.Add(PanelType.ID + ".440(0).444");	// DST TimeOfDate
			keys.Add(PanelType.ID + ".440(0).445");	// Local Time
			keys.Add(PanelType.ID + ".440(1).441");	// DST Month
			keys.Add(PanelType.ID + ".440(1).442");	// DST DayOfWeek
			keys.Add(PanelType.ID + ".440(1).443");	// DST Week
			keys.Add(PanelType.ID + ".440(1).444");	// DST TimeOfDate
			keys.Add(PanelType.ID + ".440(1).445");	// Local Time
			
			if (JobProperties == null)
			{
				return;
			}

			// All ten keys must be present; if even one is missing, neither rule is read and both
			// stay in their initialised state.
			bool bRegisterPropertiesExist = true;

			for (int i=0; i<keys.Count; i++)
			{
				// JobProperties was checked for null above, as in the other converters.
				if (!JobProperties.Contains(keys[i] ))
				{
					bRegisterPropertiesExist = false;
					break;
				}
			}

			if (bRegisterPropertiesExist)
			{
				// 255 marks a value that has not been read. A property whose value is not a byte,
				// such as a null placeholder added on load, leaves its field at 255, and that rule
				// is then skipped.
				byte bMonth		= 255;
				byte bDayOfWeek = 255;
				byte bWeek		= 255;
				
				object value = JobProperties[keys[0]].Value;
				if (value is byte)
				{ //  start month
					bMonth = Convert.ToByte(value);
				}
				value = JobProperties[keys[1]].Value;
				if (value is byte)
				{ // start dayofweek
					bDayOfWeek = Convert.ToByte(value);
				}
				value = JobProperties[keys[2]].Value;
				if (value is byte)
				{ // start week
					bWeek = Convert.ToByte(value);
				}
				// A rule is built only when month, day of week and week were all bytes, the time
				// is a DateTime and the local-time value is a string. For example, a null month
				// placeholder keeps bMonth at 255, so TimeOfDay stays MinValue and no event
				// receives DST data.
				if ((bMonth != 255) && (bDayOfWeek != 255) && (bWeek != 255))
				{
					value = JobProperties[keys[3]].Value;
					if (value is DateTime)
					{	// start time of day & HH:MM offset
						object value1 = JobProperties[keys[4]].Value;
						if (value1 is string)
						{
							// GetDstInfo takes the week before the day of week, which is the
							// reverse of the key order 442 then 443.
							DaylightSavingsTimeStart = CSimonXTEvent.GetDstInfo(bMonth, bWeek, bDayOfWeek, Convert.ToDateTime(value), Convert.ToString(value1));
						}
					}
				}

				// These are reset to 255 so that values from the start rule cannot satisfy the end
				// rule's check.
				bMonth = 255;
				bDayOfWeek = 255;
				bWeek = 255;

				value = JobProperties[keys[5]].Value;
				if (value is byte)
				{ //  end month
					bMonth = Convert.ToByte(value);
				}
				value = JobProperties[keys[6]].Value;
				if (value is byte)
				{ // end dayofweek
					bDayOfWeek = Convert.ToByte(value);
				}
				value = JobProperties[keys[7]].Value;
				if (value is byte)
				{ // end week
					bWeek = Convert.ToByte(value);
				}
				if ((bMonth != 255) && (bDayOfWeek != 255) && (bWeek != 255))
				{
					value = JobProperties[keys[8]].Value;
					if (value is DateTime)
					{	// end time of day & HH:MM offset
						object value1 = JobProperties[keys[9]].Value;
						if (value1 is string)
						{
							DaylightSavingsTimeEnd = CSimonXTEvent.GetDstInfo(bMonth, bWeek, bDayOfWeek, Convert.ToDateTime(value), Convert.ToString(value1));
						}
					}
				}
			}

			// Once placeholders were added on load, all ten keys are removed, not only the ones
			// that were added, and this happens whether or not the rules were read.
			if (m_bDaylightSavingsPropsAdded)
			{ // if we added these props to the collection remove them.
				for (int i=0; i<keys.Count; i++)
				{
					JobProperties.Remove(keys[i]);
				}
			}
        }

		/// <summary>
		/// Turns raw event slot eventnum into Events_250 display properties, but only when raw key
		/// .183 exists. Each display property takes its value from the matching field of a newly
		/// constructed CSimonXTEvent and is added only if that display key is absent; the matching
		/// raw key is then removed.
		/// </summary>
		protected void ConvertEvent250SpecificDBValuesToProperties(int eventnum)
        {
            if (JobProperties == null)
            {
                return;
            }
            
            IJobProperty j = null;
            // Event props
            if (JobProperties.Contains(PanelType.ID + ".20240(" + eventnum + ").183"))
            {
                CSimonXTEvent e = new CSimonXTEvent();

                // Raw key .183 is removed only inside this branch, so on a repeated call where
                // SensorID_250 already exists, the raw key stays.
                if (!JobProperties.Contains(PanelType.ID + ".Events_250(" + eventnum + ").SensorID_250"))
                {   // sensorid desc
                    j = new JobProperty(PanelType.ID + ".Events_250(" + eventnum + ").SensorID_250", e.EventDesc, PROPERTYACTION.PROPERTYACTION_READ);
                    JobProperties.Add(j);
                    JobProperties.Remove(PanelType.ID + ".20240(" + eventnum + ").183");
                }
                if (JobProperties.Contains(PanelType.ID + ".20240(" + eventnum + ").184") &&
                    !JobProperties.Contains(PanelType.ID + ".Events_250(" + eventnum + ").UserNumber_250"))
                {   // user number
                    j = new JobProperty(PanelType.ID + ".Events_250(" + eventnum + ").UserNumber_250", e.UserNumber, PROPERTYACTION.PROPERTYACTION_READ);
                    JobProperties.Add(j);
                    JobProperties.Remove(PanelType.ID + ".20240(" + eventnum + ").184");
                }
                if (JobProperties.Contains(PanelType.ID + ".20240(" + eventnum + ").186") && 
                    !JobProperties.Contains(PanelType.ID + ".Events_250(" + eventnum + ").Report_250"))
                {   // Report
                    j = new JobProperty(PanelType.ID + ".Events_250(" + eventnum + ").Report_250", e.CSReport, PROPERTYACTION.PROPERTYACTION_READ);
                    JobProperties.Add(j);
                    JobProperties.Remove(PanelType.ID + ".20240(" + eventnum + ").186");
                }
                if (JobProperties.Contains(PanelType.ID + ".20240(" + eventnum + ").185") &&
                    !JobProperties.Contains(PanelType.ID + ".Events_250(" + eventnum + ").ChannelData_250"))
                {   // channel data
                    j = new JobProperty(PanelType.ID + ".Events_250(" + eventnum + ").ChannelData_250", e.ChannelData, PROPERTYACTION.PROPERTYACTION_READ);
                    JobProperties.Add(j);
                    JobProperties.Remove(PanelType.ID + ".20240(" + eventnum + ").185");
                }
                if (JobProperties.Contains(PanelType.ID + ".20240(" + eventnum + ").182") &&
                    !JobProperties.Contains(PanelType.ID + ".Events_250(" + eventnum + ").Date_250"))
                {   // add event date
                    j = new JobProperty(PanelType.ID + ".Events_250(" + eventnum + ").Date_250", e.Date, PROPERTYACTION.PROPERTYACTION_READ);
                    JobProperties.Add(j);
                    JobProperties.Remove(PanelType.ID + ".20240(" + eventnum + ").182");
                }

                // Date_HiBits250 is not tied to any raw key being present, and no raw key is
                // removed for it.
                if (!JobProperties.Contains(PanelType.ID + ".Events_250(" + eventnum + ").Date_HiBits250"))
                {   // event 250
                    j = new JobProperty(PanelType.ID + ".Events_250(" + eventnum + ").Date_HiBits250", e.DateHighDays, PROPERTYACTION.PROPERTYACTION_READ);
                    JobProperties.Add(j);
                }

                // This append is what lets the save path find the event at
                // SimonXTEvents[eventnum]; that lookup lines up only while every lower slot has
                // also appended an event.
                SimonXTEvents.Add(e);

                // get the daylight savings properties from the panel if available
                List<string> keys = new List<string>();
                keys.Add(PanelType.ID + ".440(0).441");	// DST Month
                keys.Add(PanelType.ID + ".440(0).442");	// DST DayOfWeek
                keys.Add(PanelType.ID + ".440(0).443");	// DST Week
                keys.Add(PanelType.ID + ".440(0).444");	// DST TimeOfDate
                keys.Add(PanelType.ID + ".440(0).445");	// Local Time
                keys.Add(PanelType.ID + ".440(1).441");	// DST Month
                keys.Add(PanelType.ID + ".440(1).442");	// DST DayOfWeek
                keys.Add(PanelType.ID + ".440(1).443");	// DST Week
                keys.Add(PanelType.ID + ".440(1).444");	// DST TimeOfDate
                keys.Add(PanelType.ID + ".440(1).445");	// Local Time

                // Missing DST keys are added with null values, and m_bDaylightSavingsPropsAdded
                // records this so that save removes them. After the first slot that adds them,
                // later slots find them present and add nothing.
                for (int i = 0; i < keys.Count; i++)
                {
                    if (!JobProperties.Contains(keys[i]))
                    {
                        j = new JobProperty(keys[i], null, PROPERTYACTION.PROPERTYACTION_READ);
                        JobProperties.Add(j);
                        m_bDaylightSavingsPropsAdded = true;
                    }
                }
            }
        }


        /// <summary>
        /// Reverses the load step for slot eventnum when its SensorID_250 display property exists.
        /// It copies the display values into the stored CSimonXTEvent, lets the event convert them
        /// with ConvertEvent250PanelValuesToDatabaseValues, then writes the converted values under
        /// raw .20240(eventnum) keys and removes the display keys.
        /// </summary>
        protected void ConvertEvent250SpecificPropertiesToDBValues(int eventnum)
        {
            if (JobProperties == null)
            {
                return;
            }


            IJobProperty j = null;

            string key = PanelType.ID + ".Events_250(" + eventnum + ").SensorID_250";
            if (JobProperties.Contains(key))
            {
                // Assumes SimonXTEvents holds an entry at position eventnum, which holds when load
                // appended one event for each slot up to this one.
                CSimonXTEvent e = SimonXTEvents[eventnum];

                // These flags record which optional display keys existed, because the keys are
                // read now but replaced only after the conversion.
                bool bDateExists = false;
                bool bUserNumberExists = false;
                bool bReportExists = false;
                bool bChannelDataExists = false;
            
                j = JobProperties[key];
                e.EventDesc = j.Value;
                
                key = PanelType.ID + ".Events_250(" + eventnum + ").ChannelData_250";
                if (JobProperties.Contains(key))
                {
                    bChannelDataExists = true;
                    j = JobProperties[key];
                    e.ChannelData = j.Value;
                }
                key = PanelType.ID + ".Events_250(" + eventnum + ").Date_250";
                if (JobProperties.Contains(key))
                {
                    bDateExists = true;
                    j = JobProperties[key];
                    e.Date = j.Value;
                }
                key = PanelType.ID + ".Events_250(" + eventnum + ").UserNumber_250";
                if (JobProperties.Contains(key))
                {
                    bUserNumberExists = true;
                    j = JobProperties[key];
                    e.UserNumber = j.Value;
                }
                key = PanelType.ID + ".Events_250(" + eventnum + ").Report_250";
                if (JobProperties.Contains(key))
                {
                    bReportExists = true;
                    j = JobProperties[key];
                    e.CSReport = j.Value;
                }
                key = PanelType.ID + ".Events_250(" + eventnum + ").Date_HiBits250";
                if (JobProperties.Contains(key))
                {
                    j = JobProperties[key];
                    e.DateHighDays = j.Value;
                    // Date_HiBits250 is removed right away because no raw key is written for it;
                    // its value only feeds the event conversion.
                    JobProperties.Remove(j.Key);
                }

				// DST data is attached only when both rules were built; if either TimeOfDay is
				// still MinValue, the event keeps whatever DST values it already had.
				if (DaylightSavingsTimeStart.TimeOfDay != DateTime.MinValue && DaylightSavingsTimeEnd.TimeOfDay != DateTime.MinValue)
				{
					e.DaylightSavingsTimeStart = DaylightSavingsTimeStart;
					e.DaylightSavingsTimeEnd = DaylightSavingsTimeEnd;
				}

                // The conversion must run before the raw keys are written, because the new
                // JobProperty objects take the converted values from e.
                e.ConvertEvent250PanelValuesToDatabaseValues();

                // Key .183 is always written, since SensorID_250 was required to enter this
                // branch; the other raw keys are written only if their display key existed.
                j = new JobProperty(PanelType.ID + ".20240(" + eventnum + ").183", e.EventDesc, PROPERTYACTION.PROPERTYACTION_READ);
                JobProperties.Add(j);
                JobProperties.Remove(PanelType.ID + ".Events_250(" + eventnum + ").SensorID_250");

                if (bChannelDataExists)
                {
                    j = new JobProperty(PanelType.ID + ".20240(" + eventnum + ").185", e.ChannelData, PROPERTYACTION.PROPERTYACTION_READ);
                    JobProperties.Add(j);
                    JobProperties.Remove(PanelType.ID + ".Events_250(" + eventnum + ").ChannelData_250");
                }
                if (bDateExists)
                {
                    j = new JobProperty(PanelType.ID + ".20240(" + eventnum + ").182", e.Date, PROPERTYACTION.PROPERTYACTION_READ);
                    JobProperties.Add(j);
                    JobProperties.Remove(PanelType.ID + ".Events_250(" + eventnum + ").Date_250");
                }
                if (bUserNumberExists)
                {
                    j = new JobProperty(PanelType.ID + ".20240(" + eventnum + ").184", e.UserNumber, PROPERTYACTION.PROPERTYACTION_READ);
                    JobProperties.Add(j);
                    JobProperties.Remove(PanelType.ID + ".Events_250(" + eventnum + ").UserNumber_250");
                }
                if (bReportExists)
                {
                    j = new JobProperty(PanelType.ID + ".20240(" + eventnum + ").186", e.CSReport, PROPERTYACTION.PROPERTYACTION_READ);
                    JobProperties.Add(j);
                    JobProperties.Remove(PanelType.ID + ".Events_250(" + eventnum + ").Report_250");
                }
                // do this to fix the ordering
                SimonXTEvents.RemoveAt(eventnum);
                // Removing and reinserting at the same index keeps the list length unchanged and
                // puts e back at position eventnum.
                SimonXTEvents.Insert(eventnum, e);
            }
        }

        #region Timers
        /// <summary>
        /// On load, reformats timer key .149 from a five-character value into four hex digits with
        /// its halves swapped. For example, 12:34 gives 12 as 0C and 34 as 22, producing 220C. A
        /// non-blank string of any other length is blanked to an empty string, while non-strings
        /// and blank values are left alone.
        /// </summary>
        protected override void ConvertTimerDatabaseValuesToProperties()
        {
            if (JobProperties == null)
            {
                return;
            }

            IJobProperty j = null;

            if (JobProperties.Contains(PanelType.ID + ".149"))
            {   
                j = JobProperties[PanelType.ID + ".149"];  // DER MAC TIMEOUT
                if ((j.Value is string) && !RemotingJobServer.VariantTools.VariantIsBlankString(j.Value))
                {
                    string timeout = j.Value.ToString();
                    if (timeout.Length == 5)
                    {
                        // Characters 0 to 1 and 3 to 4 are read, so whatever sits at position 2 is
                        // skipped. Each part must parse as a decimal byte from 0 to 255.
                        byte first = Convert.ToByte(timeout.Substring(0, 2), 10);
                        timeout = Convert.ToByte(timeout.Substring(3, 2), 10).ToString("X2");
                        timeout += first.ToString("X2");
                        j.Value = timeout;
                        return;
                    }
                    j.Value = "";
                }
            }
        }

        /// <summary>
        /// Reverses the load format: 220C reads hex 22 as 34 and hex 0C as 12, producing 12:34,
        /// with each part padded to two decimal digits. The value needs at least four hex
        /// characters.
        /// </summary>
        protected override void ConvertTimerPropertiesToDatabaseValues()
        {
            if (JobProperties == null)
            {
                return;
            }

            IJobProperty j = null;

            if (JobProperties.Contains(PanelType.ID + ".149"))
            {
                j = JobProperties[PanelType.ID + ".149"];
                if ((j.Value is string) && !RemotingJobServer.VariantTools.VariantIsBlankString(j.Value))
                {
                    string timeout = j.Value.ToString();
                    // mins holds the first hex pair, which becomes the part after the colon.
                    int mins = Convert.ToInt32(timeout.Substring(0, 2), 16);
                    timeout = (Convert.ToInt32(timeout.Substring(2, 2), 16)).ToString("D2");
                    timeout += ":";
                    timeout += mins.ToString("D2");
                    j.Value = timeout;
                }
            }
        }
        #endregion Timers
    }
}
