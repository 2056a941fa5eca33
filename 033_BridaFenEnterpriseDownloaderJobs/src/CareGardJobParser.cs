/*
 * Converts the job properties of a CareGard panel between their database form and their panel
 * form, in both directions. ConvertDatabaseValuesToProperties runs the base conversion first. It
 * then drops or re-flags properties according to the panel and UI revisions, removes protected
 * items when the OEM code check failed, and rewrites the sensor, pill timer and reporting channel
 * properties. ConvertPropertiesToDatabaseValues reverses those three rewrites before handing off
 * to the base class. The reverse path needs the sensor list and the actual panel version that the
 * first path fills in, so the first path must run on the same instance beforehand. Each sensor is
 * held in a nested helper object that does the per-sensor ID, type and group conversions.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using RemotingJobServer;
using CommonTools.Collections.Interfaces;
using CommonObjects;
using BridaFen.Enterprise.Downloader.Panels;
using DeviceMap;


namespace BridaFen.Enterprise.Downloader.Jobs.JobParser
{
    /// <summary>
    /// Job parser for CareGard panels. It keeps 24 sensor helpers and the parsed panel and UI
    /// versions as state shared between the two conversion directions.
    /// </summary>
    class CareGardJobParser : JobParser
    {

        /// <summary>
        /// Per-sensor conversion state. The job parser loads the raw property values into the
        /// object properties, calls one of the two Convert methods, and reads the results back.
        /// Each field holds an untyped object because it may carry a string, byte, int, bool or an
        /// error value taken straight from a property.
        /// </summary>
        protected class CCareGardSensor
        {

            protected const int SENSOR_DEFAULTLENGTH = 6;
            protected const int SENSOR_STRONGLY_80BIT_ENCRYPTED_TWOWAY_LENGTH = 16;
            protected const int SENSOR_LENGTH_8 = 8;
            protected const int SENSOR_ENCRYPTIONKEY_LENGTH = 8;
            protected const int SENSOR_DEVICETYPE_LENGTH = 2;
            protected const int SENSOR_STRONGLY_80BIT_ENCRYPTED_ONEWAY_LENGTH = 13;
            protected const string SENSOR_WEAKLYENCRYPTEDKEY = "77456B48";
            protected const string SENSOR_STRONGLY_ENCRYPTED_ONEWAY = "0000";
            protected const string SENSOR_STRONGLY_ENCRYPTED_ONEWAY_EMEA = "000";
            protected const string SENSOR_STRONGLY_80BIT_ENCRYPTED_ONEWAY_PREFIX = "*";
            protected const string SENSOR_STRONGLY_80BIT_ENCRYPTED_TWOWAY_PREFIX = "K";
            protected const string SENSOR_WEAKLY_80BIT_ENCRYPTED_PREFIX = "H";
            protected const string SENSOR_80BIT_UNENCRYPTED_PREFIX = "J";
            protected const string SENSOR_63BIT_UNENCRYPTED_PREFIX = "*";
            protected const string SENSOR_FILLER_ZERO = "0";
            protected const string SESNOR_NULL_ENCRYPTION_KEY = "00000000";
            protected const string SENSOR_NULL_DEVICETYPE = "00";
            protected const int SENSOR_NULLZERO_INT = 0x0;
            protected const byte SENSOR_NULL0XFF_BYTE = 0xff;
            protected const byte SENSOR_NULL0X00_BYTE = 0x00;
            protected const byte SENSORTYPE_SMOKE = (byte)2;
            protected const byte SENSORTYPE_EMERGENCY = (byte)3;
            protected const byte SENSORTYPE_ACTIVITY = (byte)4;
            protected const byte SENSORTYPE_REPEATER = (byte)7;
            protected const byte SENSORTYPE_KEYFOB = (byte)15;
            protected const byte SENSORTYPE_PANEL10 = (byte)10;
            protected const byte SENSORTYPE_DBACTIVTY = (byte)20;
            protected const byte SENSORTYPE_DBCARBON = (byte)21;
            protected const byte SENSORTYPE_DBEMERGENCY = (byte)22;
            protected const byte SENSORTYPE_DBFREEZE = (byte)23;
            protected const byte SENSORTYPE_DBWATER = (byte)24;
            protected const byte SENSORTYPE_DBCHIME = (byte)25;
            protected const byte SENSORGROUP_ACTSUP = (byte)0;
            protected const byte SENSORGROUP_ACTUNSUP = (byte)1;
            protected const byte SENSORGROUP_EMERGENCYSUP = (byte)2;
            protected const byte SENSORGROUP_EMERGENCYUNSUP = (byte)3;
            protected const byte SENSORGROUP_WATER = (byte)4;
            protected const byte SENSORGROUP_CARBON = (byte)5;
            protected const byte SENSORGROUP_FREEZE = (byte)6;
            protected const byte SENSORGROUP_CHIME = (byte)7;

            /// <summary>
            /// All five values start as null and stay null until the parser copies a property value
            /// in. Code that checks for a specific type, such as "is byte" or "is bool", treats
            /// null as not matching.
            /// </summary>
            protected object m_Programmed;
            protected object m_SensorID;
            protected object m_DeviceType;
            protected object m_DBGroup;
            protected object m_PanelGroupMask;
            /// <summary>
            /// Maps a database group byte to a panel group mask. Every mask in the table differs
            /// from the others, so the reverse lookup by value finds at most one key. A mask of 0
            /// maps back to key 0xFF.
            /// </summary>
            protected Dictionary<byte, int> m_GroupTranslator = new Dictionary<byte, int>();

            public CCareGardSensor()
            {
                m_Programmed = null;
                m_SensorID = null;
                m_DeviceType = null;
                m_DBGroup = null;
                m_PanelGroupMask = null;
            }

            /// <summary>
            /// Fills the translator table. Dictionary.Add throws on a duplicate key, so this must
            /// run exactly once per instance, as InitSensorArray does.
            /// </summary>
            public virtual void InitGroups()
            {
                m_GroupTranslator.Add(0x0, 0x11F0);// ACTVSURV
                m_GroupTranslator.Add(0x1, 0x1F0);// ACTVONLY
                m_GroupTranslator.Add(0x2, 0x101AF0);// EMERGSURV
                m_GroupTranslator.Add(0x3, 0x100AF0);// EMERGONLY
                m_GroupTranslator.Add(0x4, 0x81BF0);// WATERDETNT
                m_GroupTranslator.Add(0x5, 0x1BF1);// CARBONDETNT
                m_GroupTranslator.Add(0x6, 0x1BF0);// FREEZE
                m_GroupTranslator.Add(0x7, 0xBB53);// AUXCHIME
                m_GroupTranslator.Add(0x8, 0x1AF1);
                m_GroupTranslator.Add(0x9, 0x1BF2);
                m_GroupTranslator.Add(0xff, 0x0);// BLANK
            }

            protected Dictionary<byte, int> GroupTranslator
            {
                get
                {
                    return m_GroupTranslator;
                }
            }

            public object SensorID
            {
                get
                {
                    return m_SensorID;
                }

                set
                {
                    m_SensorID = value;
                }
            }

            public object DeviceType
            {
                get
                {
                    return m_DeviceType;
                }

                set
                {
                    m_DeviceType = value;
                }
            }

            public object Programmed
            {
                get
                {
                    return m_Programmed;
                }

                set
                {
                    m_Programmed = value;
                }
            }

            public object DBGroup
            {
                get
                {
                    return m_DBGroup;
                }

                set
                {
                    m_DBGroup = value;
                }
            }

            public object PanelGroupMask
            {
                get
                {
                    return m_PanelGroupMask;
                }

                set
                {
                    m_PanelGroupMask = value;
                }
            }
            /// <summary>
            /// Panel-to-database path. The group mask is converted first, because that step can
            /// blank the sensor or copy an error into every field, and the checks on SensorID below
            /// then see that result. For example, a mask that is not an int blanks the sensor, so
            /// SensorID becomes "" and the blank branch runs.
            /// </summary>
            public virtual void ConvertSensorPanelValuesToDatabaseValues()
            {
                ConvertToDBGroupFromPanelGroupMask();

                // An error value in SensorID is copied into the other fields rather than being
                // converted.
                if (!VariantTools.VariantIsSerializableError(SensorID))
                {
                    if (VariantTools.VariantIsBlankString(SensorID))
                    {
                        SetToBlankSensor();
                    }
                    else if (SensorID is string)
                    {
                        if (!VariantTools.VariantIsSerializableError(DeviceType))
                        {
                            if (DeviceType is byte)
                            {
                                // A 6-character ID is rewritten into the stored 8-character form.
                                // Any other length fails, and the sensor is blanked.
                                if (!CalculateSensorIDForDatabase())
                                {
                                    SetToBlankSensor();
                                }
                                else
                                {
                                    // The type conversion runs only after the ID and group
                                    // conversions, because it reads DBGroup, which the group-mask
                                    // step at the top set.
                                    Programmed = Convert.ToBoolean(true);
                                    ConvertToDBTypeFromPanelType();
                                }
                            }
                            else
                            {
                                SetToBlankSensor();
                                Debug.WriteLine("Device type should be a byte.  Type is " + DeviceType.GetType().ToString() + " " + VariantTools.VariantToDebugString(DeviceType));
                            }
                        }
                        else
                        {
                            // An error value in DeviceType replaces the ID, group, Programmed and
                            // type values with that error.
                            AssignErrorCode(DeviceType);
                            Debug.WriteLine("Error while attempting to convert Device Type from the raw-properties. " + DeviceType.GetType().ToString() + " " + VariantTools.VariantToDebugString(DeviceType));

                        }
                    }
                    else
                    {
                        SetToBlankSensor();
                        Debug.WriteLine(String.Format("Unexpected Sensor ID was sent. Sensor ID Should be a String or Blank - Type is {0}", SensorID.GetType().ToString()));
                    }
                }
                else
                {
                    
                    AssignErrorCode(SensorID);
                    
                    Debug.WriteLine("Error while attempting to convert Sensor ID from the raw-properties. " + SensorID.GetType().ToString() + " " + VariantTools.VariantToDebugString(SensorID));
                }
            }

            /// <summary>
            /// Database-to-panel path. Only a sensor flagged as programmed with a non-blank string
            /// ID is parsed; every other case with a bool flag blanks the sensor. When the flag is
            /// not a bool at all, no field is changed.
            /// </summary>
            public virtual void ConvertSensorDatabaseValuesToPanelValues()
            {
                if (Programmed is bool)
                {
                    if (Convert.ToBoolean(Programmed))
                    {
                        if (VariantTools.VariantIsBlankString(SensorID))
                        {
                            SetToBlankSensor();
                        }
                        else if (VariantTools.VariantIsString(SensorID))
                        {
                            // On success, the parse sets both SensorID and DeviceType from the
                            // stored ID. Any DeviceType read in from the type property is
                            // therefore replaced.
                            if (ParseSensorIDFromDatabase())
                            {
                                // The mask is derived only after a successful parse, from the
                                // DBGroup value the caller copied in.
                                ConvertToPanelGroupMaskFromDBGroup();

                            }
                            else
                            {
                                SetToBlankSensor();
                            }
                        }
                        else
                        {
                            SetToBlankSensor();
                            Debug.WriteLine(String.Format("Unexpected Sensor ID was sent. Sensor ID Should be a String or Blank - Type is {0}", SensorID.GetType().ToString()));
                        }
                    }
                    else
                    {
                        SetToBlankSensor();
                    }
                }
                else
                {
                    Debug.WriteLine(String.Format("Unexpected Programmed was sent. Programmed Should be a bool - Type is {0}",Programmed.GetType().ToString()));
                }
            }


            /// <summary>
            /// Turns a stored ID back into the 6-character panel ID. Only an 8-character value
            /// beginning with "*" is accepted. Example: "*0C3B2A1" gives DeviceType = hex "C" = 12
            /// and SensorID "A1B2C3". The filler character at index 1 is not read.
            /// </summary>
            protected virtual bool ParseSensorIDFromDatabase()
            {
                int strLen = SensorID.ToString().Length;

                if(strLen <= 0)
                {
                    return false;
                }

                string firstChar = SensorID.ToString().Substring(0, 1);
                string Copy;
                Copy = SensorID.ToString();

                if (firstChar == SENSOR_STRONGLY_80BIT_ENCRYPTED_ONEWAY_PREFIX)
                {
                    if (strLen == SENSOR_LENGTH_8)
                    {
                        // DeviceType is the single character at index 2 read in base 16. That
                        // character is the first digit of the last byte pair of the panel ID. A
                        // non-hex character there makes Convert.ToByte throw.
                        DeviceType = Convert.ToByte(Copy.Substring(2, 1), SENSOR_STRONGLY_80BIT_ENCRYPTED_TWOWAY_LENGTH);
                        // Byte pairs are taken in reverse order (6-7, 4-5, 2-3), undoing the
                        // reversal done by CalculateSensorIDForDatabase.
                        SensorID = Copy.Substring(6, 2);
                        SensorID += Copy.Substring(4, 2);
                        SensorID += Copy.Substring(2, 2);
                    }
                    else
                    {
                        return false;
                    }
                }
                else
                {
                    return false;
                }
                return true;
            }

            /// <summary>
            /// Builds the stored ID as "*" plus "0" plus the three 2-character pairs of the panel
            /// ID in reverse order. Example: "A1B2C3" becomes "*0C3B2A1", which
            /// ParseSensorIDFromDatabase turns back into "A1B2C3".
            /// </summary>
            protected virtual bool CalculateSensorIDForDatabase()
            {
                string buffValue = "";
                // Only a 6-character ID is accepted; on any other length SensorID is left
                // unchanged and false is returned.
                if (SENSOR_DEFAULTLENGTH != SensorID.ToString().Length)
                {
                    Debug.WriteLine(String.Format("48 Bit encoding was incorrect. length should be 6 - Type is {0}", SensorID.GetType().ToString()));
                    return false;
                }

                string TempSensorID;
                TempSensorID = SensorID.ToString();

                buffValue = SENSOR_STRONGLY_80BIT_ENCRYPTED_ONEWAY_PREFIX;
                buffValue += SENSOR_FILLER_ZERO;
                buffValue += TempSensorID.Substring(4, 2);
                buffValue += TempSensorID.Substring(2, 2);
                buffValue += TempSensorID.Substring(0, 2);

                SensorID = buffValue;


                return true;
            }
            
            /// <summary>
            /// Puts the same error value into Programmed, DBGroup, SensorID and DeviceType, so the
            /// caller writes the error back into each property. PanelGroupMask is not changed.
            /// </summary>
            protected void AssignErrorCode(object error)
            {
                Programmed = error;
                DBGroup = error;
                SensorID = error;
                DeviceType = error;
            }

            /// <summary>
            /// Blank sensor values: empty ID, not programmed, device type 0x00, database group 0xFF
            /// and panel mask 0. Group 0xFF and mask 0 form a pair in the translator table, so both
            /// directions agree on a blank slot.
            /// </summary>
            protected void SetToBlankSensor()
            {
                SensorID = "";
                Programmed = false;
                DeviceType = SENSOR_NULL0X00_BYTE;
                DBGroup = SENSOR_NULL0XFF_BYTE;
                PanelGroupMask = SENSOR_NULLZERO_INT;
            }

            // Must be called after conversion of ID
            protected void ConvertToDBTypeFromPanelType()
            {
                // Only device type 10 is remapped, and the database group chooses the new type.
                // For example, group 2 or 3 gives 22 and group 4 gives 24. Groups 8, 9, 0xFF or
                // any other value leave the type at 10, and every other device type passes through
                // unchanged.
                byte b = Convert.ToByte(DeviceType);
                switch (b)
                {
                    case SENSORTYPE_PANEL10:
                        // DBGroup must already be a byte-convertible value here; on this path it
                        // was just set from the mask lookup.
                        switch (Convert.ToByte(DBGroup))
                        {
                            case 0x0:
                            case 0x1:
                                DeviceType = SENSORTYPE_DBACTIVTY;// Device State
                                break;
                            case 0x2:
                            case 0x3:
                                DeviceType = SENSORTYPE_DBEMERGENCY;//Emergency
                                break;
                            case 0x4:
                                DeviceType = SENSORTYPE_DBWATER;//Water
                                break;
                            case 0x5:
                                DeviceType = SENSORTYPE_DBCARBON;//Carbon
                                break;
                            case 0x6:
                                DeviceType = SENSORTYPE_DBFREEZE;//Freeze
                                break;
                            case 0x7:
                                DeviceType = SENSORTYPE_DBCHIME;//Chime

                                break;
                        }
                        break;
                }

            }

            /// <summary>
            /// Database group to panel mask. A byte group not found in the table gives a mask of 0.
            /// A group that is not a byte leaves PanelGroupMask untouched.
            /// </summary>
            protected void ConvertToPanelGroupMaskFromDBGroup()
            {
                if (DBGroup is byte)
                {
                    PanelGroupMask = SENSOR_NULLZERO_INT;
                    DBGroup.ToString();

                    // Example: group 5 gives 0x1BF1, and group 0xFF gives 0.
                    if (this.m_GroupTranslator.ContainsKey(Convert.ToByte(DBGroup)))
                    {
                        PanelGroupMask = this.m_GroupTranslator[Convert.ToByte(DBGroup)];
                    }
                    return;
                }
            }

            /// <summary>
            /// Panel mask to database group, found by a reverse search over the translator values.
            /// A mask that matches no entry leaves the group at 0xFF. A non-int mask blanks the
            /// whole sensor, and an error mask is copied into the other fields.
            /// </summary>
            protected void ConvertToDBGroupFromPanelGroupMask()
            {
                if (!VariantTools.VariantIsSerializableError(PanelGroupMask))
                {
                    if (PanelGroupMask is int)
                    {
                        DBGroup = SENSOR_NULL0XFF_BYTE;
                        int Value = Convert.ToInt32(PanelGroupMask);

                        // The search is linear over the 11 entries. Because every value is
                        // distinct, the order of enumeration does not change the result. Example:
                        // 0x101AF0 gives group 2.
                        foreach (KeyValuePair<byte, int> pair in this.m_GroupTranslator)
                        {
                            if (pair.Value == Value)
                            {
                                DBGroup = pair.Key;
                                break;
                            }
                        }
                    }
                    else
                    {
                        SetToBlankSensor();
                    }
                }
                else
                {
                    AssignErrorCode(PanelGroupMask);
                    Debug.WriteLine("Error while attempting to convert Panel Group from the raw-properties. " + PanelGroupMask.GetType().ToString() + " " + VariantTools.VariantToDebugString(PanelGroupMask));
                }
            }
        }
        /// <summary>
        /// Both versions are set by DeletePropertiesDueToVersion.
        /// ConvertRPTChannelPropertiesToDatabaseValues reads the actual version later, so the
        /// database-to-properties path must run first.
        /// </summary>
        protected System.Version m_ActualPanelVersion;
        protected System.Version m_UIPanelVersion;

        /// <summary>
        /// Sensor properties are indexed 0 to 23 and pill timer properties 0 to 7.
        /// </summary>
        protected const int CAREGARD_SENSORCOUNT = 24;
        protected const int CAREGARD_PILLTIMERCOUNT = 8;
        /// <summary>
        /// Action codes passed to the RemoveOrChange methods: 0 deletes the property, and 1
        /// switches it to upload with a null value.
        /// </summary>
        protected const int CAREGARD_REMOVEPROPACTION = 0;
        protected const int CAREGARD_UPLOADPROPACTION = 1;

        /// <summary>
        /// Property IDs. A full property key is PanelType.ID, a dot, then one of these IDs. Indexed
        /// items add "(n)" and then a dot and a sub-ID, for example ID.20021(3).25 for the ID of
        /// sensor 3.
        /// </summary>
        protected const string DBID_CAREGARD_DLCODE = "70";
        protected const string DBID_CAREGARD_DEALERCODE = "71";
        protected const string DBID_CAREGARD_PANELACCOUNT = "2";
        protected const string DBID_CAREGARD_PHONELOCK = "73";

        protected const string DBID_CAREGARD_CSPHONE1 = "51";
        protected const string DBID_CAREGARD_CSPHONE2 = "52";

        /// <summary>
        /// Sensor list ID and the sub-IDs of the four per-sensor fields.
        /// </summary>
        protected const string DBID_CAREGARD_SENSORS = "20021";
        protected const string DBID_CAREGARD_SENSOR_PROGRAMMED = "22";
        protected const string DBID_CAREGARD_SENSOR_TYPE = "23";
        protected const string DBID_CAREGARD_SENSOR_DEVICEGROUP = "24";
        protected const string DBID_CAREGARD_SENSOR_ID = "25";

        /// <summary>
        /// The pill timer is stored under "20091(n)". In property form it is renamed to
        /// "20091(n).PillTimer".
        /// </summary>
        protected const string DBID_CAREGARD_PILLTIMER = "20091";
        protected const string DBID_CAREGARD_PILLTIMERSTRING = "PillTimer";

        /// <summary>
        /// Reporting channel keys for panels older than 2.0. Database form is 20011.100 to
        /// 20011.102, and property form is ReportingChannelsVER13 with the matching named format.
        /// The RPTMAIN sub-IDs are the items dropped or re-flagged by panel version.
        /// </summary>
        protected const string DBID_CAREGARD_RPTCHANNEL = "20011";
        protected const string DBID_CAREGARD_RPTCHANNELSTRING = "ReportingChannelsVER13";
        protected const string DBID_CAREGARD_RPTCHANNELMOD1 = "100";
        protected const string DBID_CAREGARD_RPTCHANNELMOD1STRING = "PhoneFormat1VER13";
        protected const string DBID_CAREGARD_RPTCHANNELMOD2 = "101";
        protected const string DBID_CAREGARD_RPTCHANNELMOD2STRING = "PhoneFormat2VER13";
        protected const string DBID_CAREGARD_RPTCHANNELMOD3 = "102";
        protected const string DBID_CAREGARD_RPTCHANNELMOD3STRING = "PagerFormat3VER13";
        protected const string DBID_CAREGARD_RPTMAIN = "20010";
        protected const string DBID_CAREGARD_RPTOPENCLOSE = "110";
        protected const string DBID_CAREGARD_RPTALARMCLEAR = "113";
        
        protected const string DBID_CAREGARD_PHONEOPTCPCENABLE = "66";

        /// <summary>
        /// One helper per sensor index, filled by InitSensorArray and reused by the reverse
        /// conversion at the same index.
        /// </summary>
        protected List<CCareGardSensor> m_CareGardSensors = new List<CCareGardSensor>();

        public CareGardJobParser()
            : base()
        {
        }

        /// <summary>
        /// Appends 24 new sensors, each with its own translator table. The list is not cleared
        /// first.
        /// </summary>
        protected virtual void InitSensorArray()
        {
            
            for(int SensorNum = 0; SensorNum < CAREGARD_SENSORCOUNT; SensorNum++)
            {
                CCareGardSensor aCareGardSensorEntry = new CCareGardSensor();
                
                aCareGardSensorEntry.InitGroups();
                
                m_CareGardSensors.Add(aCareGardSensorEntry);
            }
        }

        protected List<CCareGardSensor> CareGardSensors
        {
            get
            {
                return m_CareGardSensors;
            }
        }

        protected Version ActualPanelVersion
        {
            get
            {
                return m_ActualPanelVersion;
            }
        }

        protected Version UIPanelVersion
        {
            get
            {
                return m_UIPanelVersion;
            }
        }

        /// <summary>
        /// The order matters. The base conversion fills JobProperties, and the version step sets
        /// the versions that the reporting channel step reads. The OEM deletion removes the
        /// 20011.100 and .101 channel properties before the channel step could rename them.
        /// </summary>
        public override void ConvertDatabaseValuesToProperties(JobData safeArray)
        {
            base.ConvertDatabaseValuesToProperties(safeArray);
            DeletePropertiesDueToVersion();
            // When the OEM code check failed, the dealer, account, phone lock, CS phone and two
            // reporting channel properties are removed, so this job does not carry them.
            if ((Panels.Session.OEMRESULT)JobSettings[JOBSETTING_ID.JOBSETTING_OEMCODERESULT].Value == Panels.Session.OEMRESULT.OEKCODE_ERROR)
            {
                DeleteOEMCodeProtectedItems();
            }          
            // Also builds the sensor list that ConvertPropertiesToDatabaseValues later depends on.
            ConvertSensorDatabaseValuesToBaseProperties();
            ConvertPillTimerDatabaseValuesToProperties();
            ConvertRPTChannelDatabaseValuesToProperties();            
            if (JobProperties != null)
            {
                Trace.WriteLine(String.Format("ConvertDatabaseValuesToProperties: After conversion prop count: {0}", JobProperties.Count));
            }
        }

        /// <summary>
        /// Mirrors the three rewrites of ConvertDatabaseValuesToProperties, turning property-form
        /// keys and values back into database form before the base class builds the returned
        /// JobData.
        /// </summary>
        public override JobData ConvertPropertiesToDatabaseValues()
        {
            // This clears the base members cache.
            // We do this to ensure that JobProperties gets regenerated with the SensorBase.
            // SensorBase contains extra items we will need.
            m_JobProperties = null;
            if (JobProperties != null)
            {
                Trace.WriteLine(String.Format("ConvertPropertiesToDatabaseValues:  prop count: {0}", JobProperties.Count));
            }
            // Works on the sensor helpers created during the earlier database-to-properties pass.
            // Without that pass, every index is skipped.
            ConvertSensorBasePropertiesToDatabaseValues();
            ConvertRPTChannelPropertiesToDatabaseValues();
            ConvertPillTimerPropertiesToDatabaseValues();

            return base.ConvertPropertiesToDatabaseValues();
        }
        
        /// <summary>
        /// Reads both revisions, then either deletes properties the real panel lacks or switches
        /// them to upload when only the UI revision is older. Example: panel 1.5 deletes the 2.0
        /// item and keeps the 1.3 items, and with UI 1.0 it then re-flags the 1.3 items for upload.
        /// Panel 1.0 deletes both sets.
        /// </summary>
        private void DeletePropertiesDueToVersion()
        {     
            if (JobProperties == null)
            {
                return;
            }
            
            // Stored in fields because the reporting channel conversions compare against the
            // actual panel version later.
            m_ActualPanelVersion = VersionTryParse(PanelType.Revision);
            m_UIPanelVersion = VersionTryParse(UIPanelType.Revision);

            if (ActualPanelVersion.CompareTo(new Version(2, 0)) < 0)
            {
                RemoveOrChangeVER20MiscItems(CAREGARD_REMOVEPROPACTION);
                if (ActualPanelVersion.CompareTo(new Version(1, 3)) < 0)
                {
                    RemoveOrChangeVER13MiscItems(CAREGARD_REMOVEPROPACTION);
                }
                else
                {
                    CheckAndChangeDownloadItemsToUpload();
                }
            }
            else
            {
                // A panel at 2.0 or later keeps every item, but the UI version may still call for
                // some to be re-flagged.
                CheckAndChangeDownloadItemsToUpload();
            }            
        }
        
        /// <summary>
        /// Applies only when the UI revision is below 2.0. Each item group whose version the panel
        /// reaches but the UI lacks is set to upload. Example: panel 2.1 with UI 1.2 re-flags both
        /// the 2.0 item and the 1.3 items.
        /// </summary>
        private void CheckAndChangeDownloadItemsToUpload()
        {
            if (UIPanelVersion.CompareTo(new Version(2, 0)) < 0)
            {
                if (ActualPanelVersion.CompareTo(new Version(2, 0)) >= 0)
                {
                    RemoveOrChangeVER20MiscItems(CAREGARD_UPLOADPROPACTION);
                }
                
                // The 1.3 items are re-flagged only when the UI is below 1.3 and the panel is at
                // 1.3 or later. A UI between 1.3 and 2.0 leaves them as they are.
                if (UIPanelVersion.CompareTo(new Version(1, 3)) < 0 && ActualPanelVersion.CompareTo(new Version(1, 3)) >= 0)
                {
                    RemoveOrChangeVER13MiscItems(CAREGARD_UPLOADPROPACTION);
                }
            } 
        }
        
        /// <summary>
        /// Handles the phone option item 66 and the alarm clear report item 20010.113. Each is
        /// deleted or set to upload with a cleared value according to actionToProp, and any other
        /// action code leaves them untouched. A missing key is skipped.
        /// </summary>
        private void RemoveOrChangeVER13MiscItems(int actionToProp)
        {
            if (JobProperties == null)
            {
                return;
            }
            // The PIM FAnswercall is irrelevant now and should only be uploaded
            if (JobProperties.Contains(PanelType.ID + "." + DBID_CAREGARD_PHONEOPTCPCENABLE))
            {       
                if(actionToProp == CAREGARD_REMOVEPROPACTION)
                {
                    JobProperties.Remove(PanelType.ID + "." + DBID_CAREGARD_PHONEOPTCPCENABLE);
                }
                else if(actionToProp == CAREGARD_UPLOADPROPACTION)
                {
                    // The Value is cleared so that an upload starts with no value set.
                    JobProperties[PanelType.ID + "." + DBID_CAREGARD_PHONEOPTCPCENABLE].Action = PROPERTYACTION.PROPERTYACTION_UPLOAD;
                    JobProperties[PanelType.ID + "." + DBID_CAREGARD_PHONEOPTCPCENABLE].Value = null; 
                }
            }

            if (JobProperties.Contains(PanelType.ID + "." + DBID_CAREGARD_RPTMAIN + "." +  DBID_CAREGARD_RPTALARMCLEAR))
            {
                if(actionToProp == CAREGARD_REMOVEPROPACTION)
                {
                    JobProperties.Remove(PanelType.ID + "." + DBID_CAREGARD_RPTMAIN + "." + DBID_CAREGARD_RPTALARMCLEAR);
                }
                else if(actionToProp == CAREGARD_UPLOADPROPACTION)
                {
                    JobProperties[PanelType.ID + "." + DBID_CAREGARD_RPTMAIN + "." + DBID_CAREGARD_RPTALARMCLEAR].Action = PROPERTYACTION.PROPERTYACTION_UPLOAD;
                    JobProperties[PanelType.ID + "." + DBID_CAREGARD_RPTMAIN + "." + DBID_CAREGARD_RPTALARMCLEAR].Value = null; 
                }
            }            
        }
        
        /// <summary>
        /// Same pattern as RemoveOrChangeVER13MiscItems, applied to the single open/close report
        /// item 20010.110.
        /// </summary>
        private void RemoveOrChangeVER20MiscItems(int actionToProp)
        {
            if (JobProperties == null)
            {
                return;
            }
            if (JobProperties.Contains(PanelType.ID + "." + DBID_CAREGARD_RPTMAIN + "." +  DBID_CAREGARD_RPTOPENCLOSE))
            {  
                if(actionToProp == CAREGARD_REMOVEPROPACTION)
                {
                    JobProperties.Remove(PanelType.ID + "." + DBID_CAREGARD_RPTMAIN + "." + DBID_CAREGARD_RPTOPENCLOSE);
                }
                else if(actionToProp == CAREGARD_UPLOADPROPACTION)
                {
                    JobProperties[PanelType.ID + "." + DBID_CAREGARD_RPTMAIN + "." + DBID_CAREGARD_RPTOPENCLOSE].Action = PROPERTYACTION.PROPERTYACTION_UPLOAD;
                    JobProperties[PanelType.ID + "." + DBID_CAREGARD_RPTMAIN + "." + DBID_CAREGARD_RPTOPENCLOSE].Value = null; 
                }
            }            
        }
        
        /// <summary>
        /// Removes each listed property only if present, so calling it on a job without them is
        /// harmless. Reporting channel 102 is not in this list.
        /// </summary>
        protected virtual void DeleteOEMCodeProtectedItems()
        {
            if (JobProperties == null)
            {
                return;
            }
            if (JobProperties.Contains(PanelType.ID + "." + DBID_CAREGARD_DLCODE))
            {
                JobProperties.Remove(PanelType.ID + "." + DBID_CAREGARD_DLCODE);
            }
            if (JobProperties.Contains(PanelType.ID + "." + DBID_CAREGARD_DEALERCODE))
            {
                JobProperties.Remove(PanelType.ID + "." + DBID_CAREGARD_DEALERCODE);
            }            
            if (JobProperties.Contains(PanelType.ID + "." + DBID_CAREGARD_PANELACCOUNT))
            {
                JobProperties.Remove(PanelType.ID + "." + DBID_CAREGARD_PANELACCOUNT);
            }

            if (JobProperties.Contains(PanelType.ID + "." + DBID_CAREGARD_PHONELOCK))
            {
                JobProperties.Remove(PanelType.ID + "." + DBID_CAREGARD_PHONELOCK);
            }
            if (JobProperties.Contains(PanelType.ID + "." + DBID_CAREGARD_CSPHONE1))
            {
                JobProperties.Remove(PanelType.ID + "." + DBID_CAREGARD_CSPHONE1);
            }
            if (JobProperties.Contains(PanelType.ID + "." + DBID_CAREGARD_CSPHONE2))
            {
                JobProperties.Remove(PanelType.ID + "." + DBID_CAREGARD_CSPHONE2);
            }
            if (JobProperties.Contains(PanelType.ID + "." + DBID_CAREGARD_RPTCHANNEL + "." + DBID_CAREGARD_RPTCHANNELMOD1))
            {
                JobProperties.Remove(PanelType.ID + "." + DBID_CAREGARD_RPTCHANNEL + "." + DBID_CAREGARD_RPTCHANNELMOD1);
            }
            if (JobProperties.Contains(PanelType.ID + "." + DBID_CAREGARD_RPTCHANNEL + "." + DBID_CAREGARD_RPTCHANNELMOD2))
            {
                JobProperties.Remove(PanelType.ID + "." + DBID_CAREGARD_RPTCHANNEL + "." + DBID_CAREGARD_RPTCHANNELMOD2);
            }
        }

        /// <summary>
        /// Renames each pill timer property to its ".PillTimer" key. A DateTime value is packed
        /// into an int that holds hour and minute as two-digit hex bytes, a null date becomes
        /// DBNull, and any other value is kept as it is. The action is carried over to the new
        /// property.
        /// </summary>
        protected virtual void ConvertPillTimerDatabaseValuesToProperties()
        {
            if (JobProperties == null)
            {
                return;
            }
            for (int pillNum = 0; pillNum < CAREGARD_PILLTIMERCOUNT; pillNum++)
            {
                IJobProperty jobProperty = null;
                if (JobProperties.Contains(PanelType.ID + "." + DBID_CAREGARD_PILLTIMER + "(" + pillNum.ToString() + ")"))
                {
                    jobProperty = JobProperties[PanelType.ID + "." + DBID_CAREGARD_PILLTIMER + "(" + pillNum.ToString() + ")"];
                    if (jobProperty.Value is DateTime)
                    {
                        // DateTools decides what counts as a null date. Such a slot becomes
                        // DBNull, which the reverse conversion turns back into a null date.
                        if (DateTools.IsNullDateTime(jobProperty.Value))
                        {
                            jobProperty.Value = Convert.DBNull;
                        }
                        else
                        {
                            DateTime dateValue = Convert.ToDateTime(jobProperty.Value);
                            // The decimal digits are reused as hex digits. Example: 14:30 gives
                            // hour 0x14 and minute 0x30, packed as 0x1430 = 5168.
                            ushort hourVal = Convert.ToUInt16(dateValue.Hour.ToString("D2"), 16);
                            int finalValue = Convert.ToUInt16(dateValue.Minute.ToString("D2"), 16);
                            finalValue = (hourVal << 8) | finalValue;
                            jobProperty.Value = finalValue;
                        }
                    }
                    
                    // The new key differs from the old one, so adding before removing does not
                    // collide. The old key is then removed.
                    IJobProperty pillProp = new JobProperty(PanelType.ID + "." + DBID_CAREGARD_PILLTIMER + "(" + pillNum.ToString() + ")" + "." + DBID_CAREGARD_PILLTIMERSTRING, jobProperty.Value, jobProperty.Action);
                    JobProperties.Add(pillProp);
                    JobProperties.Remove(jobProperty.Key);
                }
            }
        }

        /// <summary>
        /// Reverse of the pill timer rename. A short or int packed value becomes a DateTime on
        /// today's date, DBNull becomes a null date, and other values pass through. The property
        /// goes back under "20091(n)".
        /// </summary>
        protected virtual void ConvertPillTimerPropertiesToDatabaseValues()
        {
            if (JobProperties == null)
            {
                return;
            }
            for (int pillNum = 0; pillNum < CAREGARD_PILLTIMERCOUNT; pillNum++)
            {
                IJobProperty jobProperty = null;
                if (JobProperties.Contains(PanelType.ID + "." + DBID_CAREGARD_PILLTIMER + "(" + pillNum.ToString() + ")" + "." + DBID_CAREGARD_PILLTIMERSTRING))
                {
                    jobProperty = JobProperties[PanelType.ID + "." + DBID_CAREGARD_PILLTIMER + "(" + pillNum.ToString() + ")" + "." + DBID_CAREGARD_PILLTIMERSTRING];
                    if (jobProperty.Value is short || jobProperty.Value is int)
                    {
                        // The value is narrowed to 16 bits before formatting. This keeps the hex
                        // text at four characters for any 16-bit value.
                        int tempValue = unchecked((ushort)Convert.ToInt32(jobProperty.Value));
                        string hexString = tempValue.ToString("X4");
                        // Each byte is first read as hex only to detect 0xFF, which means unset
                        // and becomes 0. Otherwise the same two characters are read as decimal.
                        // Example: 0x1430 gives hour 14, minute 30, and 0xFF30 gives 00:30. A byte
                        // holding a hex letter other than FF makes the decimal parse throw
                        // FormatException.
                        int hour = Convert.ToInt32(hexString.Substring(0, 2), 16);
                        if (hour == 0xFF)
                        {
                            hour = 0;
                        }
                        else
                        {
                            hour = System.Convert.ToInt32(hexString.Substring(0, 2), 10);
                        }
                        int min = Convert.ToInt32(hexString.Substring(2, 2), 16);
                        if (min == 0xFF)
                        {
                            min = 0;
                        }
                        else
                        {
                            min = System.Convert.ToInt32(hexString.Substring(2, 2), 10);
                        }
                        
                        // The date part is today's date and seconds are 0. An hour above 23 or a
                        // minute above 59 from the packed value makes the DateTime constructor
                        // throw.
                        DateTime value = new DateTime(DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day, hour, min, 0);
                        jobProperty.Value = value;
                    }
                    else if (jobProperty.Value is System.DBNull)
                    {
                        // The null-date value comes from DateTools, so the database-to-properties
                        // pass recognises it again.
                        DateTime nullValue = DateTools.ConvertToNullDateTime();
                        jobProperty.Value = nullValue;
                    }
                    
                    // The action stays the same as on the property-form entry.
                    IJobProperty pillProp = new JobProperty(PanelType.ID + "." + DBID_CAREGARD_PILLTIMER + "(" + pillNum.ToString() + ")", jobProperty.Value, jobProperty.Action);
                    JobProperties.Add(pillProp);
                    JobProperties.Remove(jobProperty.Key);
                }
            }
        }

        // For Reporting channels.
        // Version 1.3 has the different CS reporting channels, which have been removed in 2.0, and replaced with ch 1/2 & a different phone format.
        // We convert to ch1 & 2 - we transfer in both directions.
        protected virtual void ConvertRPTChannelDatabaseValuesToProperties()
        {
            if (JobProperties == null)
            {
                return;
            }
            // Only panels below 2.0 are renamed. Each of channels 100 to 102 that exists is
            // renamed separately, keeping its value and action.
            if(ActualPanelVersion.CompareTo(new Version(2, 0)) < 0)
            {
                IJobProperty jobProperty = null;
                if (JobProperties.Contains(PanelType.ID + "." + DBID_CAREGARD_RPTCHANNEL + "." + DBID_CAREGARD_RPTCHANNELMOD1))
                {
                    jobProperty = JobProperties[PanelType.ID + "." + DBID_CAREGARD_RPTCHANNEL + "." + DBID_CAREGARD_RPTCHANNELMOD1];
                    IJobProperty objProp = new JobProperty(PanelType.ID + "." + DBID_CAREGARD_RPTCHANNELSTRING + "." + DBID_CAREGARD_RPTCHANNELMOD1STRING, jobProperty.Value, jobProperty.Action);
                    JobProperties.Add(objProp);
                    JobProperties.Remove(jobProperty.Key);
                }
                if (JobProperties.Contains(PanelType.ID + "." + DBID_CAREGARD_RPTCHANNEL + "." + DBID_CAREGARD_RPTCHANNELMOD2))
                {
                    jobProperty = JobProperties[PanelType.ID + "." + DBID_CAREGARD_RPTCHANNEL + "." + DBID_CAREGARD_RPTCHANNELMOD2];
                    IJobProperty objProp = new JobProperty(PanelType.ID + "." + DBID_CAREGARD_RPTCHANNELSTRING + "." + DBID_CAREGARD_RPTCHANNELMOD2STRING, jobProperty.Value, jobProperty.Action);
                    JobProperties.Add(objProp);
                    JobProperties.Remove(jobProperty.Key);
                }
                if (JobProperties.Contains(PanelType.ID + "." + DBID_CAREGARD_RPTCHANNEL + "." + DBID_CAREGARD_RPTCHANNELMOD3))
                {
                    jobProperty = JobProperties[PanelType.ID + "." + DBID_CAREGARD_RPTCHANNEL + "." + DBID_CAREGARD_RPTCHANNELMOD3];
                    IJobProperty objProp = new JobProperty(PanelType.ID + "." + DBID_CAREGARD_RPTCHANNELSTRING + "." + DBID_CAREGARD_RPTCHANNELMOD3STRING, jobProperty.Value, jobProperty.Action);
                    JobProperties.Add(objProp);
                    JobProperties.Remove(jobProperty.Key);
                }
            }
        }

        /// <summary>
        /// Reverse rename for panels below 2.0, based on the version stored by the earlier
        /// database-to-properties pass.
        /// </summary>
        protected virtual void ConvertRPTChannelPropertiesToDatabaseValues()
        {
            if (JobProperties == null)
            {
                return;
            }
            if(ActualPanelVersion.CompareTo(new Version(2, 0)) < 0)
            {
                IJobProperty jobProperty = null;
                if (JobProperties.Contains(PanelType.ID + "." + DBID_CAREGARD_RPTCHANNELSTRING + "." + DBID_CAREGARD_RPTCHANNELMOD1STRING))
                {
                    jobProperty = JobProperties[PanelType.ID + "." + DBID_CAREGARD_RPTCHANNELSTRING + "." + DBID_CAREGARD_RPTCHANNELMOD1STRING];
                    IJobProperty objProp = new JobProperty(PanelType.ID + "." + DBID_CAREGARD_RPTCHANNEL + "." + DBID_CAREGARD_RPTCHANNELMOD1, jobProperty.Value, jobProperty.Action);
                    JobProperties.Add(objProp);
                    JobProperties.Remove(jobProperty.Key);
                }
                if (JobProperties.Contains(PanelType.ID + "." + DBID_CAREGARD_RPTCHANNELSTRING + "." + DBID_CAREGARD_RPTCHANNELMOD2STRING))
                {
                    jobProperty = JobProperties[PanelType.ID + "." + DBID_CAREGARD_RPTCHANNELSTRING + "." + DBID_CAREGARD_RPTCHANNELMOD2STRING];
                    IJobProperty objProp = new JobProperty(PanelType.ID + "." + DBID_CAREGARD_RPTCHANNEL + "." + DBID_CAREGARD_RPTCHANNELMOD2, jobProperty.Value, jobProperty.Action);
                    JobProperties.Add(objProp);
                    JobProperties.Remove(jobProperty.Key);
                }
                if (JobProperties.Contains(PanelType.ID + "." + DBID_CAREGARD_RPTCHANNELSTRING + "." + DBID_CAREGARD_RPTCHANNELMOD3STRING))
                {
                    jobProperty = JobProperties[PanelType.ID + "." + DBID_CAREGARD_RPTCHANNELSTRING + "." + DBID_CAREGARD_RPTCHANNELMOD3STRING];
                    IJobProperty objProp = new JobProperty(PanelType.ID + "." + DBID_CAREGARD_RPTCHANNEL + "." + DBID_CAREGARD_RPTCHANNELMOD3, jobProperty.Value, jobProperty.Action);
                    JobProperties.Add(objProp);
                    JobProperties.Remove(jobProperty.Key);
                }
            }
        }

        /// <summary>
        /// Converts each of the 24 sensor indexes. An index with no cached helper, or with no ID
        /// property, is skipped.
        /// </summary>
        protected virtual void ConvertSensorBasePropertiesToDatabaseValues()
        {
            for (int sensorNum = 0; sensorNum < CAREGARD_SENSORCOUNT; sensorNum++)
            {
                ConvertSensorSpecificPropertiesToDBValues(sensorNum);
            }
        }

        /// <summary>
        /// Creates the sensor helpers here, so the reverse conversion can find them later.
        /// </summary>
        protected virtual void ConvertSensorDatabaseValuesToBaseProperties()
        {
            InitSensorArray();
            for (int sensorNum = 0; sensorNum < CAREGARD_SENSORCOUNT; sensorNum++)
            {
                ConvertSensorSpecificDBValuesToProperties(sensorNum);
            }
        }

        /// <summary>
        /// Database-to-panel conversion for one sensor. Nothing happens unless the sensor ID
        /// property exists. The Programmed property is always read and removed. Type, group and ID
        /// values are converted only when the ID property's action is download.
        /// </summary>
        protected virtual void ConvertSensorSpecificDBValuesToProperties(int senIndex)
        {
            IJobProperty jobProperty = null;

            // A list shorter than the index means the helper was never created, so the sensor is
            // left alone.
            if (CareGardSensors == null || CareGardSensors.Count <= senIndex)
            {
                return;
            }

            // SensorData(SensorIndex).25.SensorID
            CCareGardSensor Sensor = CareGardSensors[senIndex];
            if (JobProperties.Contains(PanelType.ID + "." + DBID_CAREGARD_SENSORS + "(" + senIndex.ToString() + ")" + "." + DBID_CAREGARD_SENSOR_ID))
            {
                bool bSaveGroupMask = false;
                bool bSavDeviceType = false;
                jobProperty = JobProperties[PanelType.ID + "." + DBID_CAREGARD_SENSORS + "(" + senIndex.ToString() + ")" + "." + DBID_CAREGARD_SENSOR_ID];
                Sensor.SensorID = jobProperty.Value;
                PROPERTYACTION propAction = jobProperty.Action;
                
                // SensorData(SensorIndex).22.Programmed
                if (JobProperties.Contains(PanelType.ID + "." + DBID_CAREGARD_SENSORS + "(" + senIndex.ToString() + ")" + "." + DBID_CAREGARD_SENSOR_PROGRAMMED))
                {

                    jobProperty = JobProperties[PanelType.ID + "." + DBID_CAREGARD_SENSORS + "(" + senIndex.ToString() + ")" + "." + DBID_CAREGARD_SENSOR_PROGRAMMED];
                    // The Programmed property is removed in both branches. The reverse conversion
                    // adds it again only when it is absent.
                    Sensor.Programmed = jobProperty.Value;
                    JobProperties.Remove(jobProperty.Key);
                }
                
                // For other actions the ID, group and type properties keep their database values.
                if (propAction == PROPERTYACTION.PROPERTYACTION_DOWNLOAD)
                {
                    if (JobProperties.Contains(PanelType.ID + "." + DBID_CAREGARD_SENSORS + "(" + senIndex.ToString() + ")" + "." + DBID_CAREGARD_SENSOR_DEVICEGROUP))
                    {
                        bSaveGroupMask = true;
                        jobProperty = JobProperties[PanelType.ID + "." + DBID_CAREGARD_SENSORS + "(" + senIndex.ToString() + ")" + "." + DBID_CAREGARD_SENSOR_DEVICEGROUP];
                        Sensor.DBGroup = jobProperty.Value;
                    }
                    if (JobProperties.Contains(PanelType.ID + "." + DBID_CAREGARD_SENSORS + "(" + senIndex.ToString() + ")" + "." + DBID_CAREGARD_SENSOR_TYPE))
                    {
                        bSavDeviceType = true;
                        jobProperty = JobProperties[PanelType.ID + "." + DBID_CAREGARD_SENSORS + "(" + senIndex.ToString() + ")" + "." + DBID_CAREGARD_SENSOR_TYPE];
                        Sensor.DeviceType = jobProperty.Value;
                    }
                    
                    // After this call SensorID, DeviceType and PanelGroupMask hold panel values,
                    // or blank values if the parse failed.
                    Sensor.ConvertSensorDatabaseValuesToPanelValues();

                    // Put the ID back in the properties after converting type and ID (re-insertion of Suffix etc..)
                    JobProperties[PanelType.ID + "." + DBID_CAREGARD_SENSORS + "(" + senIndex.ToString() + ")" + "." + DBID_CAREGARD_SENSOR_ID].Value = Sensor.SensorID;

                    // Put back the mask and type if we gathered it earlier
                    if (bSaveGroupMask)
                    {
                        JobProperties[PanelType.ID + "." + DBID_CAREGARD_SENSORS + "(" + senIndex.ToString() + ")" + "." + DBID_CAREGARD_SENSOR_DEVICEGROUP].Value = Sensor.PanelGroupMask;
                    }
                    if (bSavDeviceType)
                    {
                        JobProperties[PanelType.ID + "." + DBID_CAREGARD_SENSORS + "(" + senIndex.ToString() + ")" + "." + DBID_CAREGARD_SENSOR_TYPE].Value = Sensor.DeviceType; 
                    }
                }

                // Clear old and add new cached items
                CareGardSensors.RemoveAt(senIndex);
                // The list keeps the same object at the same index, so its length and order do not
                // change.
                CareGardSensors.Insert(senIndex, Sensor);
            }

        }

        /// <summary>
        /// Panel-to-database conversion for one sensor. It reads the ID, mask and type properties
        /// into the helper, converts them, and writes the ID, group and type back. A Programmed
        /// property is added only when none exists.
        /// </summary>
        protected virtual void ConvertSensorSpecificPropertiesToDBValues(int senIndex)
        {
            IJobProperty jobProperty = null;

            // Depends on the sensor list built by ConvertSensorDatabaseValuesToBaseProperties;
            // without it the sensor is skipped.
            if (CareGardSensors == null || CareGardSensors.Count <= senIndex)
            {
                return;
            }

            // SensorData(SensorIndex).25.SensorID
            CCareGardSensor Sensor = CareGardSensors[senIndex];
            // When the ID property exists, this is replaced by that property's action, which the
            // added Programmed property then inherits.
            PROPERTYACTION propAction = PROPERTYACTION.PROPERTYACTION_UPLOAD;
            
            if (JobProperties.Contains(PanelType.ID + "." + DBID_CAREGARD_SENSORS + "(" + senIndex.ToString() + ")" + "." + DBID_CAREGARD_SENSOR_ID))
            {
                bool bSaveGroupMask = false;
                bool bSavDeviceType = false;
                jobProperty = JobProperties[PanelType.ID + "." + DBID_CAREGARD_SENSORS + "(" + senIndex.ToString() + ")" + "." + DBID_CAREGARD_SENSOR_ID];
                Sensor.SensorID = jobProperty.Value;
                propAction = jobProperty.Action;

                if (JobProperties.Contains(PanelType.ID + "." + DBID_CAREGARD_SENSORS + "(" + senIndex.ToString() + ")" + "." + DBID_CAREGARD_SENSOR_DEVICEGROUP))
                {
                    bSaveGroupMask = true;
                    jobProperty = JobProperties[PanelType.ID + "." + DBID_CAREGARD_SENSORS + "(" + senIndex.ToString() + ")" + "." + DBID_CAREGARD_SENSOR_DEVICEGROUP];
                    Sensor.PanelGroupMask = jobProperty.Value;
                }
                if (JobProperties.Contains(PanelType.ID + "." + DBID_CAREGARD_SENSORS + "(" + senIndex.ToString() + ")" + "." + DBID_CAREGARD_SENSOR_TYPE))
                {
                    bSavDeviceType = true;
                    jobProperty = JobProperties[PanelType.ID + "." + DBID_CAREGARD_SENSORS + "(" + senIndex.ToString() + ")" + "." + DBID_CAREGARD_SENSOR_TYPE];
                    Sensor.DeviceType = jobProperty.Value;
                }

                // Unlike the database-to-panel path, this conversion runs whatever the action is.
                Sensor.ConvertSensorPanelValuesToDatabaseValues();

                // The flag comes from the conversion: true after a successful ID rewrite, false
                // for a blank sensor, or the error value after a failure.
                if (!JobProperties.Contains(PanelType.ID + "." + DBID_CAREGARD_SENSORS + "(" + senIndex.ToString() + ")" + "." + DBID_CAREGARD_SENSOR_PROGRAMMED))
                {
                    // Add the programmed element

                    jobProperty = new JobProperty(PanelType.ID + "." + DBID_CAREGARD_SENSORS + "(" + senIndex.ToString() + ")" + "." + DBID_CAREGARD_SENSOR_PROGRAMMED, Sensor.Programmed, propAction);
                    JobProperties.Add(jobProperty);
                }

                // Put the ID back in the properties after converting type and ID (re-insertion of Suffix etc..)
                JobProperties[PanelType.ID + "." + DBID_CAREGARD_SENSORS + "(" + senIndex.ToString() + ")" + "." + DBID_CAREGARD_SENSOR_ID].Value = Sensor.SensorID;
                if (bSaveGroupMask)
                {
                    // The group property now holds the database group byte found from the mask,
                    // for example 2 for mask 0x101AF0.
                    JobProperties[PanelType.ID + "." + DBID_CAREGARD_SENSORS + "(" + senIndex.ToString() + ")" + "." + DBID_CAREGARD_SENSOR_DEVICEGROUP].Value = Sensor.DBGroup;
                }
                if (bSavDeviceType)
                {
                    JobProperties[PanelType.ID + "." + DBID_CAREGARD_SENSORS + "(" + senIndex.ToString() + ")" + "." + DBID_CAREGARD_SENSOR_TYPE].Value = Sensor.DeviceType;
                }
                
                // Clear old and add new cached items
                CareGardSensors.RemoveAt(senIndex);
                CareGardSensors.Insert(senIndex, Sensor);
            }
        }
    }
}
