/*
 * Reshapes an NX panel's job properties in both directions, between database values and the
 * properties read from or written to the panel. When loading, ConvertDatabaseValuesToProperties
 * first lets the base class fill m_deviceJobProperties. It then runs a module parser for each
 * non-panel device and drops module properties whose device-map version range excludes the
 * module's revision. Finally it turns event-log and module-info properties into reads and splits
 * each event date into helper properties. When saving, ConvertPropertiesToDatabaseValues runs the
 * module parsers, then lets ManipulateEvents fold the helpers back into zone, user, device,
 * partition, acknowledged, date and error values, and only then hands off to the base class. Both
 * event methods share the key scheme panelID + ".20240(" + index + ")" + suffix, plus the helper
 * keys ending in Event_DateTime* and Event_Partition2.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using System.Diagnostics;
using CommonTools;
using CommonTools.Collections;
using CommonTools.Collections.Interfaces;
using BridaFen.Enterprise.Downloader.Panels.NX_Panels;
using BridaFen.Enterprise.Downloader.Jobs;
using RemotingJobServer;
using BridaFen.Enterprise.Downloader.Panels;
using DeviceMap;

namespace BridaFen.Enterprise.Downloader.Jobs.JobParser
{
    /// <summary>
    /// Property IDs handled here start with a type or panel segment, optionally followed by
    /// ".5480(n)" and a module part; the three ID helpers below split them at those dots.
    /// </summary>
    public class NXJobParser : JobParser
    {


        /// <summary>
        /// Event-log keys are built as panel ID + strEventGroup + slot index + one of these
        /// suffixes, e.g. "P.20240(3).6010" for slot 3's date; both event methods find their
        /// properties by these exact strings.
        /// </summary>
        protected const string strEventGroup = ".20240(";
        protected const string strEventDate = ").6010";
        protected const string strEventDesc = ").6020";
        protected const string strEventPart = ").6030";
        protected const string strEventZone = ").6040";
        protected const string strEventDevice = ").6050";
        protected const string strEventUser = ").6060";
        protected const string strEventReported = ").6070";
        protected const string strEventError = ").6080";


        /// <summary>
        /// Months numbered 1–12 as DateTime uses them; ValidateDay switches on them and
        /// ManipulateEvents clamps the month to MONTH_DEC.
        /// </summary>
        protected const int MONTH_JAN = 1;
        protected const int MONTH_FEB = 2;
        protected const int MONTH_MARCH = 3;
        protected const int MONTH_APR = 4;
        protected const int MONTH_MAY = 5;
        protected const int MONTH_JUNE = 6;
        protected const int MONTH_JULY=7;
        protected const int MONTH_AUG = 8;
        protected const int MONTH_SEPT = 9;
        protected const int MONTH_OCT = 10;
        protected const int MONTH_NOV = 11;
        protected const int MONTH_DEC = 12;

        /// <summary>
        /// Bit masks tested against an EventDescFlagsNX entry to decide which event fields keep a
        /// value; LOG_RESERVED (0x0200, i.e. 512) also serves as the number of event slots the two
        /// event methods scan.
        /// </summary>
        protected const int LOG_HAS_NAMES = 0x0001;
        protected const int LOG_HAS_LCD_DESC = 0x0002;
        protected const int LOG_HAS_OUTPUT_DESC = 0x0004;
        protected const int LOG_DEVICE_NUMBER = 0x0010;
        protected const int LOG_ZONE_NUMBER = 0x0020;
        protected const int LOG_USER_NUMBER = 0x0040;
        protected const int LOG_PARTITION_NUMBER = 0x0080;
        protected const int LOG_SERVICE = 0x0100;
        protected const int LOG_RESERVED = 0x0200;
        protected const int LOG_OUTPUT_NUMBER = 0x0400;
        protected const int LOG_ID_NUMBER = 0x0800;


        /// <summary>
        /// Indexed by the event ID read from a slot's ".6020" description property, and the entry
        /// is masked with the LOG_* flags; it holds 128 entries, so only IDs 0–127 can be looked
        /// up.
        /// </summary>
        protected static int[] EventDescFlagsNX =
	     { 
			162, 162, 162, 162, 418, 418, 418, 418,
			418, 418, 418, 418, 162, 418, 418, 162,
			162, 2176, 128, 128, 128, 128, 128, 128,
			272, 272, 272, 272, 272, 272, 272, 272,
			272, 272, 272, 272, 272, 272, 256, 0,
			193, 193, 193, 193, 0, 0, 0, 0,
			0, 193, 256, 256, 0, 193, 0, 0,
			0, 0, 193, 128, 256, 256, 418, 418,
			162, 162, 162, 162, 193, 162, 162, 0,
			0, 0, 0, 272, 272, 512, 272, 256,
			0, 64, 64, 0, 0, 64, 64, 0,
			0, 0, 512, 512, 512, 512, 512, 512,
			512, 512, 512, 512, 512, 512, 512, 512,
			512, 512, 512, 512, 512, 512, 512, 512,
			192, 194, 0, 256, 256, 16, 1028, 0,
			193, 193, 193, 0, 0, 128, 1028, 256
            };

		public NXJobParser()
		{
		}
	
		/// <summary>
		/// Returns the device a property belongs to: the text before the first dot, or, for a key
		/// of the form type.5480(n).rest, the prefix up to ".5480(n)" unless rest is exactly 5490,
		/// 5495 or 5500. Example: "P.5480(3).M1.100" gives "P.5480(3)", while "P.5480(3).5490"
		/// gives "P". Null input, input without a dot, or a dot at index 0 yields null.
		/// </summary>
		protected override string GetDeviceID(string propID)
		{
			string _type = null;
			if( propID != null )
			{
				string idToOmit = null;
				string _fullID = null;
				int intPropIDIndex = propID.IndexOf(".");
				if(intPropIDIndex > 0)
				{
					_type = propID.Substring(0, intPropIDIndex);	
					intPropIDIndex = propID.IndexOf(".5480(");
					if(intPropIDIndex > 0)
					{
						// Searching from one past the start of ".5480(" skips that segment's own
						// dot, so this finds the dot after the closing parenthesis.
						intPropIDIndex =  propID.IndexOf(".", intPropIDIndex + 1);
						if(intPropIDIndex > 0)
						{
							_fullID = propID.Substring(0, intPropIDIndex );
							idToOmit = propID.Substring(intPropIDIndex + 1,  (propID.Length - intPropIDIndex -1));
							// For these three module-info suffixes the first segment is kept as
							// the result, matching the keys ConvertModuleInfoToProperties forces
							// to reads on the panel entry.
							if(idToOmit != "5490" && idToOmit != "5495" && idToOmit != "5500")
							{
								_type = _fullID;
							}
						}
					}	
				}
			}

			return _type;
		}

		/// <summary>
		/// Returns a property's device type: by default the segment before the first dot; for a
		/// module key, the segment right after ".5480(n)." when the remainder is not 5490, 5495 or
		/// 5500 and contains a further dot. Example: "P.5480(3).M1.100" gives "M1", while
		/// "P.5480(3).M1" has no second dot and falls back to "P".
		/// </summary>
		protected override string GetDeviceTypeID(string propID)
		{
			string _type = null;
			if( propID != null )
			{
				string test = null;
				int intPropIDIndex = propID.IndexOf(".");
				if(intPropIDIndex > 0)
				{
					_type = propID.Substring(0, intPropIDIndex );	
					intPropIDIndex =  propID.IndexOf(".5480(");
					if(intPropIDIndex > 0)
					{
						intPropIDIndex =  propID.IndexOf(".", intPropIDIndex + 1);
						if(intPropIDIndex > 0)
						{
							propID.Substring(0, intPropIDIndex );
							test = propID.Substring(intPropIDIndex + 1,  (propID.Length - intPropIDIndex -1));
							if(test != "5490" && test != "5495" && test != "5500")
							{
								int intPropIDIndexEnd =  propID.IndexOf(".", intPropIDIndex + 1);
								if(intPropIDIndexEnd > 0)
								{
									_type = propID.Substring(intPropIDIndex + 1,  (intPropIDIndexEnd - (intPropIDIndex + 1)));
								}
							}
						}
					}	
				}
			}
			
			return _type;
		}

        /// <summary>
        /// Returns everything after the dot that follows ".5480(n)", e.g. "M1.100" for
        /// "P.5480(3).M1.100", or null when the key has no such module segment;
        /// ConvertDatabaseValuesToProperties uses it as the lookup key into the device map's
        /// external properties.
        /// </summary>
        private string getModulePropertyId(string propID)
		{
            string result = null;
			if( propID != null )
			{
				int intPropIDIndex = propID.IndexOf(".");
				if (intPropIDIndex > 0)
				{
					propID.Substring(0, intPropIDIndex);	
					intPropIDIndex = propID.IndexOf(".5480(");
					if(intPropIDIndex > 0)
					{
						intPropIDIndex = propID.IndexOf(".", intPropIDIndex + 1);
						if(intPropIDIndex > 0)
						{
							propID.Substring(0, intPropIDIndex);
							result = propID.Substring(intPropIDIndex + 1,  (propID.Length - intPropIDIndex - 1));
						}
					}
				}
			}
			
			return result;
		}

        /// <summary>
        /// Turns a module revision string into a Version, or null for null, empty or unparsable
        /// input, where the exception is only traced. System.Version needs at least major and
        /// minor, so a bare "3" is extended to "3.0" before parsing.
        /// </summary>
        private Version GetVersion(string revision)
        {
            Version version = null;

            if (String.IsNullOrEmpty(revision))
            {
                return null;
            }

            if (revision.IndexOf(".") < 0)
            {
                revision += ".0";
            }
            try
            {
                version = new Version(revision);
            }
            catch (Exception ex)
            {
                version = null;
                Trace.WriteLine(ex.ToString());
            }

            return version;
        }

		/// <summary>
		/// After the base conversion, each module entry (DeviceID differing from DeviceTypeID) is
		/// handed to its type's module parser. When a device map loader, its definitions and the
		/// module list are all present, properties whose map entry sets a MinVersion or MaxVersion
		/// that the module's revision falls outside are removed. Event memory and module-info
		/// rewriting then run on the panel's own entry.
		/// </summary>
		public override void ConvertDatabaseValuesToProperties(JobData safeArray)
		{
			base.ConvertDatabaseValuesToProperties(safeArray);

            DeviceMap.DeviceMap map = null;
            Version revision = null;
            IJobProperties jobProperties = null;

			for(int i = 0; i < m_deviceJobProperties.Count; i++)
			{
               jobProperties = m_deviceJobProperties[i];
			   string deviceId =jobProperties.DeviceID;
               string deviceTypeId = jobProperties.DeviceTypeID;
               // Dont process the panel itself
               if (deviceId != deviceTypeId)
               {
                   // A null parser means the type has no module handling, and the version filter
                   // below is then skipped for that device as well.
                   INXModuleJobParser moduleJobParser = JobParserFactory.CreateModuleJobParser(deviceTypeId);
                   if (moduleJobParser != null)
                   {
                       moduleJobParser.JobProperties = jobProperties;
                       moduleJobParser.ConvertDatabaseValuesToProperties();
                       if (DeviceMapLoader != null && DeviceMapLoader.DeviceMapDefinitions != null && ModuleList != null)
                       {
                           map = DeviceMapLoader.DeviceMapDefinitions[deviceTypeId];
                           // Every module in ModuleList with a matching type ID is checked, so
                           // several matching modules each apply their own revision to the same
                           // property set.
                           foreach (INXModuleInfo info in ModuleList)
                           {
                               if (deviceTypeId == info.DeviceTypeInfo.ID)
                               {
                                   revision = GetVersion(info.DeviceTypeInfo.Revision);
                                   if (revision != null)
                                   {
                                       // Keys are gathered first and removed after the
                                       // enumeration, so jobProperties is not changed while it is
                                       // being iterated.
                                       List<string> removeKeys = new List<string>();
                                       foreach (IJobProperty jobProperty in jobProperties)
                                       {
                                           DeviceMapProperty property = map.ExternalProperties[getModulePropertyId(jobProperty.Key)];
                                           if (property != null)
                                           {
                                               if (!String.IsNullOrEmpty(property.MinVersion) ||
                                                   !String.IsNullOrEmpty(property.MaxVersion))
                                               {
                                                   if (!VersionHelper.IsCompatibleVersion(revision.ToString(), null, property.MinVersion, property.MaxVersion))
                                                   {
                                                       removeKeys.Add(jobProperty.Key);
                                                   }
                                               }
                                           }
                                       }

                                       foreach (String removeKey in removeKeys)
                                       {
                                           Trace.WriteLine("NXJobParser.ConvertDatabaseValuesToProperties(): Removing property due to Incompatible version: " + removeKey);
                                           // The property is dropped from the JobProperties
                                           // collection, when one exists, as well as from this
                                           // device's entry.
                                           if (JobProperties != null)
                                           {
                                               JobProperties.Remove(removeKey);
                                           }
                                           jobProperties.Remove(removeKey);
                                       }
                                   }
                               }
                           }
                       }
                   }
               }
			}
			
			// AddRemoveEventMemory adds the date and partition helper properties that
			// ManipulateEvents later reads and removes during ConvertPropertiesToDatabaseValues.
			AddRemoveEventMemory();
			ConvertModuleInfoToProperties();

		}

		/// <summary>
		/// Each module entry is first passed to its module parser's
		/// ConvertPropertiesToDatabaseValues. ManipulateEvents then rewrites the panel's event
		/// values, and only after that does the base class build the JobData, so it sees the
		/// rewritten values.
		/// </summary>
		public override JobData ConvertPropertiesToDatabaseValues()
		{
            IJobProperties jobProperties = null;

            for (int i = 0; i < m_deviceJobProperties.Count; i++)
			{
                jobProperties = m_deviceJobProperties[i];
			    string deviceId =jobProperties.DeviceID;
                string deviceTypeId = jobProperties.DeviceTypeID;
                // Dont process the panel itself
                if (deviceId != deviceTypeId)
                {
                    INXModuleJobParser moduleJobParser = JobParserFactory.CreateModuleJobParser(deviceTypeId);
                    if (moduleJobParser != null)
                    {
                        moduleJobParser.JobProperties = jobProperties;
                        moduleJobParser.ConvertPropertiesToDatabaseValues();
                    }
                }
			}

			ManipulateEvents();
            
			return base.ConvertPropertiesToDatabaseValues();
		}

		/// <summary>
		/// Writes the device ID, every property key of the given collection and a separator line to
		/// the trace output; values and actions are not traced.
		/// </summary>
		[System.CLSCompliant(false)]
		protected void TraceJobProperties(IJobProperties jobProperties)
		{
			//trace all job properties for this device
			Trace.WriteLine(String.Format("JobProperties.DeviceID: {0} ------------------------------------- ",jobProperties.DeviceID));
			foreach(IJobProperty property in jobProperties)
			{
				Trace.WriteLine(property.Key);
			}
			Trace.WriteLine(String.Format("------------------------------------------------------------------------------------------"));
		}

		/// <summary>
		/// Makes the panel read its module information back. If the panel entry holds ".5475", and
		/// for each key matching type.5480(n).5490, .5495 or .5500 with n from 0 to 31, the action
		/// becomes GET and the value is cleared. Properties already set to GET keep their value,
		/// and nothing happens when the panel has no entry.
		/// </summary>
		protected void ConvertModuleInfoToProperties()
		{
			if(!DeviceJobProperties.Contains(PanelType.ID))
				return;
 
			if(DeviceJobProperties[PanelType.ID].Contains(PanelType.ID + ".5475"))
			{
				IJobProperty jobprop = DeviceJobProperties[PanelType.ID][PanelType.ID + ".5475"];
				if(jobprop.Action != PROPERTYACTION.ACTION_GET)
				{
					jobprop.Action = PROPERTYACTION.ACTION_GET;
					jobprop.Value = null;
				}
			}
			string[] ModuleFrontEndtypeIdsKeys = new string[3];
			// Regex.Escape turns the dots and parentheses into literals while leaving X as is, so
			// the Replace below can swap X for an alternation matching 0–31; the patterns are not
			// anchored, so IsMatch only needs the key to contain such a match.
			ModuleFrontEndtypeIdsKeys[0] = Regex.Escape(PanelType.ID + ".5480(X).5490");
			ModuleFrontEndtypeIdsKeys[1] = Regex.Escape(PanelType.ID + ".5480(X).5495");
			ModuleFrontEndtypeIdsKeys[2] = Regex.Escape(PanelType.ID + ".5480(X).5500");

			ModuleFrontEndtypeIdsKeys[0] = ModuleFrontEndtypeIdsKeys[0].Replace("X", "([0-9]|[1-2][0-9]|[3][0-1])");
			ModuleFrontEndtypeIdsKeys[1] = ModuleFrontEndtypeIdsKeys[1].Replace("X", "([0-9]|[1-2][0-9]|[3][0-1])");
			ModuleFrontEndtypeIdsKeys[2] = ModuleFrontEndtypeIdsKeys[2].Replace("X", "([0-9]|[1-2][0-9]|[3][0-1])");
			
			foreach(IJobProperty jobprop in DeviceJobProperties[PanelType.ID])
			{

				if((Regex.IsMatch(jobprop.Key, ModuleFrontEndtypeIdsKeys[0])) || 
					(Regex.IsMatch(jobprop.Key, ModuleFrontEndtypeIdsKeys[1])) ||
					(Regex.IsMatch(jobprop.Key, ModuleFrontEndtypeIdsKeys[2])))
				{
                    Trace.WriteLine("NXJobParser.ConverModuleInfoToProperties(): " + jobprop.Key);

                    if (jobprop.Action != PROPERTYACTION.ACTION_GET)
                    {
                        Trace.WriteLine("NXJobParser.ConverModuleInfoToProperties(): Changing to GET: " + jobprop.Key);
                        jobprop.Action = PROPERTYACTION.ACTION_GET;
                        jobprop.Value = null;
                    }
				}
			}				
		}

		/// <summary>
		/// Prepares the event log for reading, and only when slot 0's date key exists on the panel
		/// entry. Every event-group property is set to GET with a null value. Then, for each slot,
		/// the date key gains four helpers (MonthLo, MonthHi, Day, Minute) and the partition key
		/// gains Event_Partition2. The device, user and error keys are removed, and
		/// ManipulateEvents recreates them from the zone and description values.
		/// </summary>
		private void AddRemoveEventMemory()
		{
			string panelID = PanelType.ID;
			string Key = panelID + ".20240(0).6010";
			IJobProperties moduleProperty = null;
			moduleProperty = m_deviceJobProperties[panelID];

            if (moduleProperty != null && moduleProperty.Contains(Key))
            {
                // This pass changes only Action and Value; additions and removals wait for the
                // loop below, so the collection is not altered during enumeration.
                foreach (IJobProperty jobproperty in moduleProperty)
                {
                    if (jobproperty.Key.StartsWith(PanelType.ID + strEventGroup))
                    {
                        if (jobproperty.Action != PROPERTYACTION.ACTION_GET)
                        {
                            jobproperty.Action = PROPERTYACTION.ACTION_GET;
                            jobproperty.Value = null;
                        }
                    }
                }

                // Slot indexes 0 to 511 are probed, and a slot whose keys are absent is simply
                // skipped.
                for (int i = 0; i < LOG_RESERVED; i++)
                {

                    Key = panelID + strEventGroup + i.ToString() + strEventDate;
                    if (moduleProperty.Contains(Key))
                    {
                        // After the pass above every event-group property is a GET with a null
                        // value, so the helpers copied here also start as GET with null.
                        object objtemp = moduleProperty[Key].Value;
                        PROPERTYACTION ptemp = moduleProperty[Key].Action;
                        moduleProperty.Add(new JobProperty(panelID + strEventGroup + i.ToString() + ").Event_DateTimeMonthLo", objtemp, ptemp));
                        moduleProperty.Add(new JobProperty(panelID + strEventGroup + i.ToString() + ").Event_DateTimeMonthHi", objtemp, ptemp));
                        moduleProperty.Add(new JobProperty(panelID + strEventGroup + i.ToString() + ").Event_DateTimeDay", objtemp, ptemp));
                        moduleProperty.Add(new JobProperty(panelID + strEventGroup + i.ToString() + ").Event_DateTimeMinute", objtemp, ptemp));
                    }

                    Key = panelID + strEventGroup + i.ToString() + strEventPart;
                    if (moduleProperty.Contains(Key))
                    {
                        object objtemp = moduleProperty[Key].Value;
                        PROPERTYACTION ptemp = moduleProperty[Key].Action;
                        moduleProperty.Add(new JobProperty(panelID + strEventGroup + i.ToString() + ").Event_Partition2", objtemp, ptemp));
                    }
                    Key = panelID + strEventGroup + i.ToString() + strEventDevice;
                    if (moduleProperty.Contains(Key))
                    {
                        moduleProperty.Remove(Key);

                    }

                    Key = panelID + strEventGroup + i.ToString() + strEventUser;
                    if (moduleProperty.Contains(Key))
                    {
                        moduleProperty.Remove(Key);

                    }
                    Key = panelID + strEventGroup + i.ToString() + strEventError;
                    if (moduleProperty.Contains(Key))
                    {
                        moduleProperty.Remove(Key);

                    }


                }
            }
		}
		/// <summary>
		/// Converts the event values read from the panel, and only when slot 0's description key
		/// exists. For each slot with a description, its event ID selects an EventDescFlagsNX entry
		/// whose LOG_* bits decide which fields keep a value; fields whose bit is clear are set to
		/// 0. A description holding a serialization error leaves the flags at 0, so every flagged
		/// field becomes 0.
		/// </summary>
		private void ManipulateEvents()
		{		
			string panelID = PanelType.ID;
			string Key = panelID + ".20240(0).6020";
			IJobProperties moduleProperty = null;
			moduleProperty = m_deviceJobProperties[panelID];

            if (moduleProperty != null && moduleProperty.Contains(Key))
            {

                for (int i = 0; i < LOG_RESERVED; i++)
                {

                    Key = panelID + strEventGroup + i.ToString() + strEventDesc;
                    if (moduleProperty.Contains(Key))
                    {
                        int eventDescInt = 0;
                        int EventIDInt = -1;
                        if (!VariantTools.VariantIsSerializableError(moduleProperty[Key].Value))
                        {
                            // The ID is used directly as a table index, so it must lie within the
                            // 128 entries of EventDescFlagsNX.
                            EventIDInt = System.Convert.ToInt16(moduleProperty[Key].Value);
                            eventDescInt = EventDescFlagsNX[EventIDInt];
                        }

                        Key = panelID + strEventGroup + i.ToString() + strEventZone;
                        if (moduleProperty.Contains(Key))
                        {
                            object objValue;
                            // objValue keeps the raw zone value read before it is rewritten; the
                            // user and device properties below are built from this same raw value
                            // with the zone's action.
                            objValue = moduleProperty[Key].Value; //zone value
                            PROPERTYACTION ptemp = moduleProperty[Key].Action;
                            if (!VariantTools.VariantIsSerializableError(objValue))
                            {

                                // With the zone bit (0x20) set, the stored zone is the raw value
                                // plus one, e.g. raw 4 becomes 5; a raw 255 gives 256, which
                                // Convert.ToByte rejects with an OverflowException.
                                if (((byte)(eventDescInt & LOG_ZONE_NUMBER)) > 0)
                                {
                                    int tempint = System.Convert.ToInt16(objValue);
                                    tempint++;
                                    moduleProperty[Key].Value = System.Convert.ToByte(tempint);
                                }
                                else
                                {
                                    moduleProperty[Key].Value = System.Convert.ToByte(0);
                                }
                            }
                            Key = panelID + strEventGroup + i.ToString() + strEventUser;
                            // The user key was removed in AddRemoveEventMemory, so it is added
                            // again here from the raw zone value.
                            moduleProperty.Add(new JobProperty(Key, objValue, ptemp));
                            if (!VariantTools.VariantIsSerializableError(objValue))
                            {
                                if (moduleProperty.Contains(Key))
                                {
                                    // With LOG_USER_NUMBER set, the user value is the raw zone
                                    // value plus one, e.g. raw 4 gives user 5; otherwise it is 0.
                                    if (((byte)(eventDescInt & LOG_USER_NUMBER)) > 0)
                                    {
                                        byte tempbyte = System.Convert.ToByte(moduleProperty[Key].Value);
                                        tempbyte++;
                                        moduleProperty[Key].Value = System.Convert.ToByte(tempbyte);
                                    }
                                    else
                                    {
                                        moduleProperty[Key].Value = System.Convert.ToByte(0);
                                    }
                                }
                            }
                            Key = panelID + strEventGroup + i.ToString() + strEventDevice;
                            moduleProperty.Add(new JobProperty(Key, objValue, ptemp));
                            if (!VariantTools.VariantIsSerializableError(objValue))
                            {
                                if (moduleProperty.Contains(Key))
                                {
                                    // With LOG_DEVICE_NUMBER set, the raw zone value is stored
                                    // unchanged as a byte; otherwise it is 0.
                                    if (((byte)(eventDescInt & LOG_DEVICE_NUMBER)) > 0)
                                    {
                                        byte tempbyte = System.Convert.ToByte(moduleProperty[Key].Value);
                                        moduleProperty[Key].Value = System.Convert.ToByte(tempbyte);
                                    }
                                    else
                                    {
                                        moduleProperty[Key].Value = System.Convert.ToByte(0);
                                    }
                                }
                            }
                        }
                        // Partition
                        Key = panelID + strEventGroup + i.ToString() + strEventPart;
                        // Both the partition and its Event_Partition2 helper must be present; the
                        // helper is removed afterwards whether or not its value was used.
                        if (moduleProperty.Contains(Key) && (moduleProperty.Contains(panelID + strEventGroup + i.ToString() + ").Event_Partition2")))
                        {
                            if (!VariantTools.VariantIsSerializableError(moduleProperty[Key].Value))
                            {
                                if (((byte)(eventDescInt & LOG_PARTITION_NUMBER)) > 0)
                                {
                                    int tempint = System.Convert.ToByte(moduleProperty[Key].Value);
                                    // The helper is shifted left two bits and added to the
                                    // partition value before adding one, e.g. partition 1 and
                                    // helper 1 give 1 + 4 + 1 = 6.
                                    tempint = tempint + (System.Convert.ToByte(moduleProperty[panelID + strEventGroup + i.ToString() + ").Event_Partition2"].Value) << 2);
                                    tempint++;
                                    moduleProperty[Key].Value = System.Convert.ToByte(tempint);
                                }
                                else
                                {
                                    moduleProperty[Key].Value = System.Convert.ToByte(0);
                                }
                            }
                            moduleProperty.Remove(panelID + strEventGroup + i.ToString() + ").Event_Partition2");
                        }

                        // Acknowledged
                        Key = panelID + strEventGroup + i.ToString() + strEventReported;
                        if (moduleProperty.Contains(Key))
                        {
                            if (!VariantTools.VariantIsSerializableError(moduleProperty[Key].Value))
                            {
                                // The acknowledged flag is stored inverted, so true becomes false
                                // and false becomes true.
                                bool bytemp = System.Convert.ToBoolean(moduleProperty[Key].Value);
                                if (bytemp) bytemp = false; else bytemp = true;
                                moduleProperty[Key].Value = System.Convert.ToBoolean(bytemp);
                            }
                        }
                        // Collects a note for each clamped date field; the text ends up in this
                        // slot's error property and stays empty when nothing was clamped.
                        string m_Error = "";
                        // Date
                        Key = panelID + strEventGroup + i.ToString() + strEventDate;
                        if (moduleProperty.Contains(Key))
                        {
                            if (!VariantTools.VariantIsSerializableError(moduleProperty[Key].Value) && 
                                    !VariantTools.VariantIsSerializableError(moduleProperty[panelID + strEventGroup + i.ToString() + ").Event_DateTimeDay"].Value) &&
                                    !VariantTools.VariantIsSerializableError(moduleProperty[panelID + strEventGroup + i.ToString() + ").Event_DateTimeMonthLo"].Value) &&
                                    !VariantTools.VariantIsSerializableError(moduleProperty[panelID + strEventGroup + i.ToString() + ").Event_DateTimeMonthHi"].Value) &&
                                    !VariantTools.VariantIsSerializableError(moduleProperty[panelID + strEventGroup + i.ToString() + ").Event_DateTimeMinute"].Value))
                            {
                                // The date key's own value is used as the hour, while the day,
                                // month halves and minute come from the helpers added by
                                // AddRemoveEventMemory.
                                int hour = System.Convert.ToInt16(moduleProperty[Key].Value);
                                int day = System.Convert.ToInt16(moduleProperty[panelID + strEventGroup + i.ToString() + ").Event_DateTimeDay"].Value);
                                if (day < 1) day = 1;
                                int low_month = System.Convert.ToInt16(moduleProperty[panelID + strEventGroup + i.ToString() + ").Event_DateTimeMonthLo"].Value);
                                int hi_month = System.Convert.ToInt16(moduleProperty[panelID + strEventGroup + i.ToString() + ").Event_DateTimeMonthHi"].Value);
                                // A non-zero high month adds 8 to the low month, e.g. low 2 with
                                // high 1 gives month 10.
                                if (hi_month > 0)
                                    low_month += 8;
                                if (low_month < 1) low_month = 1;
                                int minutes = System.Convert.ToInt16(moduleProperty[panelID + strEventGroup + i.ToString() + ").Event_DateTimeMinute"].Value);

                                // Out-of-range fields are clamped (minute to 59, hour to 23, month
                                // to 12, an invalid day to 1), and each clamp appends the original
                                // value to m_Error, e.g. "Minute = 75".
                                if (minutes >= 60)
                                {
                                    m_Error = m_Error + "Minute = " + minutes.ToString();
                                    minutes = 59;
                                }
                                if (hour >= 24)
                                {
                                    m_Error = m_Error + "Hour = " + hour.ToString();
                                    hour = 23;
                                }
                                // NX Panels send bizarre time out from time to time?
                                if (low_month > MONTH_DEC)
                                {
                                    m_Error = m_Error + "Month = " + low_month.ToString();
                                    low_month = MONTH_DEC;
                                }
                                if (!ValidateDay(day, low_month))
                                {
                                    m_Error = m_Error + "Day = " + day.ToString();
                                    day = 1;
                                }

                                // The event carries no year, so the current year is used; a result
                                // later than now is moved back one year, so an event stamped in
                                // December and read in March falls in the previous year.
                                DateTime dt = DateTime.Now;
                                DateTime dtMessage = new DateTime(dt.Year, low_month, day, hour, minutes, 0);
                                if (dtMessage > dt)
                                {
                                    dtMessage = dtMessage.AddYears(-1);
                                }

                                moduleProperty[Key].Value = Convert.ToDateTime(dtMessage);

                            }
                            // The four date helpers are removed whenever the date key exists,
                            // whether or not they were combined.
                            moduleProperty.Remove(panelID + strEventGroup + i.ToString() + ").Event_DateTimeDay");
                            moduleProperty.Remove(panelID + strEventGroup + i.ToString() + ").Event_DateTimeMonthLo");
                            moduleProperty.Remove(panelID + strEventGroup + i.ToString() + ").Event_DateTimeMonthHi");
                            moduleProperty.Remove(panelID + strEventGroup + i.ToString() + ").Event_DateTimeMinute");

                        }
                        // Error
                        Key = panelID + strEventGroup + i.ToString() + strEventError;
                        // The error property is recreated from the description value with a GET
                        // action and then overwritten with m_Error; if the description value is a
                        // serialization error, that error stays in place of the text.
                        object objTempErrorString = moduleProperty[panelID + strEventGroup + i.ToString() + strEventDesc].Value;
                        moduleProperty.Add(new JobProperty(Key, objTempErrorString, PROPERTYACTION.ACTION_GET));
                        if (!VariantTools.VariantIsSerializableError(moduleProperty[Key].Value))
                        {
                            if (moduleProperty.Contains(Key))
                            {
                                moduleProperty[Key].Value = System.Convert.ToString(m_Error);
                            }
                        }
                    }

                }
            }
		}
        /// <summary>
        /// Checks that a day does not exceed the month's length; February 29 passes only when the
        /// current year is divisible by 4. Months outside 1–12 fall through and pass, and days
        /// below 1 are not checked here because ManipulateEvents already raises them to 1.
        /// </summary>
        protected bool ValidateDay(int day, int month)
        {
            switch (month)
            {

                case MONTH_JAN:
                case MONTH_MARCH:
                case MONTH_MAY:
                case MONTH_JULY:
                case MONTH_AUG:
                case MONTH_OCT:
                case MONTH_DEC:
                    if (day > 31) return false;
                    break;
                case MONTH_APR:
                case MONTH_JUNE:
                case MONTH_SEPT:
                case MONTH_NOV:
                    if (day > 30) return false;
                    break;
                case MONTH_FEB:
                    if (day > 29) return false;
                    if (day == 29)
                    {
                        if ((DateTime.Now.Year % 4) != 0)
                            return false;

                    }
                    break;
            }
            return true;
        }
	}
}
