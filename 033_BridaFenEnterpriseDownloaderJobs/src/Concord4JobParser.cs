/*
 * Converts one job's panel data in both directions between database values and job properties.
 * Each direction drives inherited per-section converters over fixed sizes: 6 partitions, 96
 * sensors, 250 events and an attached-schedule grid. The read pass runs the section converters,
 * then an optional installer-code step and a version clean-up. The write pass runs its converters
 * in its own order, checks sensor error flags and finishes with the inherited conversion that
 * returns the JobData. The per-sensor error flag array links the two: the version clean-up sets
 * flags and CheckIfAddingError reads them.
 */
using System;
using System.Collections.Generic;

using CommonObjects;
using CommonTools;
using CommonTools.Collections;
using CommonTools.Collections.Interfaces;

using RemotingJobServer;
using VariantUtils = RemotingJobServer.VariantTools;

using BridaFen.Enterprise.Downloader.Jobs.JobParser;
using BridaFen.Enterprise.Downloader.Panels;
using BridaFen.Enterprise.Downloader.Panels.Session;

using devData = BridaFen.Enterprise.Downloader.DeviceData;
using SerializableErrorWrapper = RemotingJobServer.SerializableErrorWrapper;

namespace BridaFen.Enterprise.Downloader.Jobs.JobParser
{
    /// <summary>
    /// Supplies this model's loop bounds to converters inherited from Concord4ExpJobParser. The
    /// sensor count of 96 is written as a literal in the loops rather than taken from a constant.
    /// </summary>
    public class Concord4JobParser : Concord4ExpJobParser
    {
        /// <summary>
        /// Upper bound for both event loops, so event indexes run 0..249.
        /// </summary>
        protected const int CONCORD4_EVENTCOUNT                 = 250;
        protected const int CONCORD4_PAGERPHONECOUNT            = 5;
        protected const int CONCORD4_CSPHONECOUNT               = 3;
        protected const int CONCORD4_ACCESSCODECOUNT            = 230;
        protected const int CONCORD4_BUSDEVICECOUNT             = 16;
        protected const int CONCORD4_SCHEDULECOUNT              = 16;
        protected const int CONCORD4_MACROKEYSCOUNT             = 4;
        protected const int CONCORD4_MACROKEYCOUNT              = 14;
        protected const int CONCORD4_DBTYPEID                   = 70;
        protected const int CONCORD4_CAPABILITIESCOUNT          = 24;
        protected const int CONCORD4_OUTPUTCOUNT                = 2;
        protected const int CONCORD4_SNAPCARDCOUNT              = 4;
        /// <summary>
        /// Outer bound of every partition loop, and also the partition count passed to each
        /// per-sensor converter.
        /// </summary>
        protected const int CONCORD4_PARTITIONCOUNT             = 6;
        protected const int CONCORD4_PARTLIGHTCONTROLS          = 7;
        protected const int CONCORD4_PARTLIGHTTOSENSOR          = 9;
        /// <summary>
        /// The write pass splits the 16 actions per partition schedule into 2 halves of 8 (2 × 8 =
        /// 16), while the read pass walks all 16 directly.
        /// </summary>
        protected const int CONCORD4_ATTACHEDSCHEDULESDIVIDED   = 2;
        protected const int CONCORD4_PARTATTACHEDSCHEDULES      = 20;
        protected const int CONCORD4_ATTACHEDSCHEDULEACTIONS    = 16;
        protected const int CONCORD4_ATTACHEDSCHEDULEACTIONSHALF = 8;
        protected const int CONCORD4_SINGLEARRAY                = 1;
        protected const int CONCORD4_IDLETEXTCOUNT              = 32;
        protected const int CONCORD4_TEXTCOUNT                  = 16;

        /// <summary>
        /// Joined into sensor keys of the form '&lt;panel id&gt;.20142(&lt;index&gt;).20146'.
        /// </summary>
        protected const string DBID_CONCORD4_SENSORS            = "20142";
        protected const string DBID_CONCORD4_SENSORGROUP        = "20146";
        /// <summary>
        /// Action selectors for RemoveOrChangeMiscItems; only the upload value makes it do any
        /// work.
        /// </summary>
        protected const int    CONCORD4_REMOVEPROPACTION         = 0;
        protected const int    CONCORD4_UPLOADPROPACTION         = 1;

        /// <summary>
        /// Class Constructor
        /// </summary>
        public Concord4JobParser()
        {
        }

        /// <summary>
        /// Initialize the sensor array for Concord 4.
        /// </summary>
        /// <remarks>
        /// (Non-Panel to Server Transfer) Call this method prior to
        /// conversion of sensor data from the Panel to the Database.
        /// </remarks>
        protected override void InitSensorArray()
        {
            // Appends one new sensor object per index 0..95;
            // ConvertSensorDatabaseValuesToBaseProperties calls this just before its own 96-step
            // loop.
            for(int sensorIndex = 0;sensorIndex < 96;sensorIndex++)
                m_Concord4Sensors.Add(new Concord4Sensor());
        }

        /// <summary>
        /// Sensor Count specific for Concord 4.
        /// </summary>
        protected int SensorCount
        {
            // Matches the literal 96 used in the sensor loops; CheckIfAddingError is the only
            // member shown here that reads it.
            get { return 96; }
        }

        /// <summary>
        /// Implemented to set up values from database to panel specifically for Concord 4.
        /// </summary>
        /// <param name="safeArray">Converted SQL Server data.</param>
        public override void ConvertDatabaseValuesToProperties(JobData safeArray)
        {
            //Convert Database Values to Database Properties Specific to Concord 4.
            ConvertDatabaseValuesToBaseProperties(safeArray);

            //Check the OEM setting info here because the 2164 value can be derived here
            if((OEMRESULT)JobSettings[JOBSETTING_ID.ID_OEMRESULT].Value == OEMRESULT.OEMProtected)
                DeleteOEMCodeProtectedItems(CONCORD4_PARTITIONCOUNT, 3);

            // The explicit base call runs the parent's version, not the override defined further
            // down. The sections then convert in this order: base values, partitions, sensors, bus
            // devices, on-board outputs, snap cards, events, attached schedules.
            base.ConvertBaseDatabaseValuesToPropertyValues();
            ConvertPartitionDataBaseValuesToBaseProperties();
            ConvertSensorDatabaseValuesToBaseProperties();
            ConvertBusDevicesDatabaseValuesToBaseProperties();
            ConvertOnBoardOutputDatabaseValuesToBaseProperties();
            ConvertSnapCardDatabaseValuesToBaseProperties();
            ConvertEventDatabaseValuesToBaseProperties();
            ConvertAttachedSchedulesDatabaseValuesToBaseProperties();

            // Runs only when the inherited installer-code update flag is set. Even then, the
            // method below acts only for call-in jobs.
            if(BRARANIXInstallerCodeUpdate)
            {
                UpdateBRARANIXInstallerCode();
            }

            //Delete properties based on version
            DeletePropertiesDueToVersion();
        }

        /// <summary>
        /// The write pass converts partitions before sensors and attached schedules before events,
        /// unlike the read order. The sensor error check comes after every converter and before the
        /// final inherited conversion builds the returned JobData.
        /// </summary>
        public override JobData ConvertPropertiesToDatabaseValues()
        {
            m_JobProperties = null; //this is for reuploads.

            ConvertBasePropertyValuesToDatabaseValues();
            ConvertPartitionBasePropertiesToDataBaseValues();
            ConvertBusDevicesBasePropertiesToDatabaseValues();
            ConvertOnBoardOutputBasePropertiesToDatabaseValues();
            ConvertSnapCardBasePropertiesToDatabaseValues();
            ConvertSensorBasePropertiesToDatabaseValues();
            ConvertAttachedSchedulesBasePropertiesToDatabaseValues();
            ConvertEventBasePropertiesToDatabaseValues();

            // Can switch the job status to Error, but it does not stop the conversion, so the
            // return below still runs.
            CheckIfAddingError();

            return ConvertBasePropertiesToDatabaseValues();
        }

        /// <summary>
        /// Add Concord4 SPASMPatch based on a registry setting.
        /// </summary>
        private void AddConcord4_SPASMPatch()
        {
            var patch1 = "";
            var patch2 = "";

            if (JobProperties == null)
                return;

            var key = Registry64Bit.LocalMachine.OpenSubKey("SOFTWARE\\BRIVIREN Enterprise\\E4CommServer");
            if (key != null && Convert.ToInt32(key.GetValue("SendConcord4SPASMPatch", 0)) == 1)
            {
                var concordPatch1 = "23 CC 0E 00 40";
                var concordPatch2 = "D9 04 B4 FD 53 CF 0E 6C 29 72 40 EF F6 91 F0 54";
                concordPatch2 += "13 6A 07 D8 0C E0 28 FE 19 D0 5C E0 28 68 13 C8";
                concordPatch2 += "1C E0 28 D0 5C E0 28 68 09 72 40 EF F6 99 0F 54";
                concordPatch2 += "13 B2 77 84 10 00 6C CB C1 AF B5 54 13 FC 28 CC";
                concordPatch2 += "0E";
                JobProperty property;

                var trimmedPanelVersion = VersionTryParse(PanelType.Revision).ToString(2);
                switch (trimmedPanelVersion)
                {
                    case "4.5":
                        return;
                    case "4.6":
                        patch1 = concordPatch1;
                        patch2 = concordPatch2;
                        break;
                    case "4.7":
                        return;
                    default:
                        return;
                }

                patch1 = patch1.Replace(" ", "");
                patch2 = patch2.Replace(" ", "");

                property = new JobProperty(PanelType.ID + "." + "Concord4_DialoutPatch_4_Part1", patch1, PROPERTYACTION.Upload);
                JobProperties.Add(property);

                property = new JobProperty(PanelType.ID + "." + "Concord4_DialoutPatch_4_Part2", patch2, PROPERTYACTION.Upload);
                JobProperties.Add(property);
            }
        }

        /// <summary>
        /// Implements Concord 4 specific conversions to database.
        /// </summary>
        protected override void ConvertBasePropertyValuesToDatabaseValues()
        {
            // Hands the sensor count 96 to the shared base conversion.
            ConvertBaseSpecificValuesToDBValues(96);
        }

        /// <summary>
        /// Implements Concord 4 specific conversion from database to properties.
        /// </summary>
        protected override void ConvertBaseDatabaseValuesToPropertyValues()
        {
            ConvertBaseSpecificDBValuesToPropertyValues();
        }

        /// <summary>
        /// Implements Concord 4 specific partition conversions to database. 
        /// </summary>
        protected override void ConvertPartitionBasePropertiesToDataBaseValues()
        {
            // For each of the 6 partitions, converts five groups in a fixed order; the security
            // group also receives the sensor count 96.
            for(int index = 0;index < CONCORD4_PARTITIONCOUNT;index++)
            {
                ConvertPartitionSpecificValuesToDBValues(index);
                ConvertEnergySaverPropertiesToDatabaseValues(index);
                ConvertPartitionTimersPropertiesToDatabaseValues(index);
                ConvertPartitionSecurityPropertiesToDatabaseValues(index,96);
                // Removes only the RAM arm/disarm entry that the read pass created; nothing is
                // written back in its place.
                ConvertArmDisarmPropertiesToDBValues(index);
            }
        }

        /// <summary>
        /// Implements Concord 4 specific conversion for partitions from database to properties.
        /// </summary>
        protected override void ConvertPartitionDataBaseValuesToBaseProperties()
        {
            for(int index = 0;index < CONCORD4_PARTITIONCOUNT;index++)
            {
                ConvertPartitionSpecificDBValuesToValues(index);
                ConvertEnergySaverDatabaseValuesToProperties(index);
                ConvertPartitionTimersDatabaseValuesToProperties(index);
                ConvertPartitionSecurityDatabaseValuesToProperties(index);
                ConvertArmDisarmDBValuesToProperties(index);
            }
        }

        /// <summary>
        /// Convert the DB values to tasking format
        /// </summary>
        /// <param name="partition">The partition value</param>
        private void ConvertArmDisarmDBValuesToProperties(int partition)
        {
            // Returns at once when no properties exist, so the lookups below never run against
            // null.
            if(JobProperties == null)
                return;

            IJobProperty jobProp = null;
            // Key shape '<panel id>.100000(<partition>).100001'; for partition 2 this is
            // '<id>.100000(2).100001'.
            if(JobProperties.Contains(PanelType.ID + ".100000(" + partition.ToString() + ").100001"))
            {
                jobProp = JobProperties[PanelType.ID + ".100000(" + partition.ToString() + ").100001"];
                // A value that is not a byte, or a byte equal to 0, removes the entry and creates
                // no command.
                if(jobProp.Value is byte)
                {
                    if(Convert.ToByte(jobProp.Value) == 0)
                    {
                        JobProperties.Remove(jobProp.Key);
                        return;
                    }
                }
                else
                {
                    JobProperties.Remove(jobProp.Key);
                    return;
                }

                // Copies the value and action into a second key
                // '<id>.ArmDisarmRAM(<partition>).ArmDisarmCommand'. The original entry stays, so
                // a byte 3 for partition 2 leaves both keys holding 3.
                IJobProperty prop = new JobProperty(PanelType.ID.ToString() + ".ArmDisarmRAM(" + partition.ToString() + ").ArmDisarmCommand", jobProp.Value, jobProp.Action);
                JobProperties.Add(prop);
            }
        }

        /// <summary>
        /// Convert the properties to DB
        /// </summary>
        /// <param name="partition">The partition value</param>
        private void ConvertArmDisarmPropertiesToDBValues(int partition)
        {
            if(JobProperties == null)
                return;

            IJobProperty jobProp = null;
            if(JobProperties.Contains(PanelType.ID.ToString() + ".ArmDisarmRAM(" + partition.ToString() + ").ArmDisarmCommand"))
            {
                jobProp = JobProperties[PanelType.ID.ToString() + ".ArmDisarmRAM(" + partition.ToString() + ").ArmDisarmCommand"];
                // If the RAM key is absent, nothing changes; the fetched property is not used
                // after removal.
                JobProperties.Remove(jobProp.Key);
            }
        }

        /// <summary>
        /// Implements Concord 4 sensor conversions to database.
        /// </summary>
        protected override void ConvertSensorBasePropertiesToDatabaseValues()
        {
            // Covers sensors 0..95, passing the partition count 6 to each.
            for (int index = 0; index < 96; index++)
                ConvertSensorSpecificPropertiesToDBValues(index, CONCORD4_PARTITIONCOUNT);
        }

        /// <summary>
        /// Implements Concord 4 sensor conversions from database to properties.
        /// </summary>
        protected override void ConvertSensorDatabaseValuesToBaseProperties()
        {
            // Builds the 96 sensor objects first; the loop then converts each index 0..95 against
            // them.
            InitSensorArray();
            for(int index = 0;index < 96;index++)
                ConvertSensorSpecificDBValuesToProperties(index,CONCORD4_PARTITIONCOUNT);
        }

        /// <summary>
        /// Delete Properties due to panel version. This method is specific to Concord 4
        /// </summary>
        private void DeletePropertiesDueToVersion()
        {
            //if no properties were uploaded, dont attempt to parse.
            if(JobProperties == null)
                return;

            // need to support properties for less then 4.7 but don't want to send back
            if(ActualPanelVersion.CompareTo(new Version(4, 7)) < 0)
            {
                // A panel reporting 4.6 compares below 4.7 and gets this clean-up; 4.7 or later
                // skips it entirely.
                RemoveOrChangeMiscItems(CONCORD4_UPLOADPROPACTION);
            }
        }

        /// <summary>
        /// Method will check to see if any sensor is flagged with an error. If so, the add error property will
        /// be set.
        /// </summary>
        protected void CheckIfAddingError()
        {
            // Only the first flagged sensor matters; the break at the end of the if body stops the
            // loop whether or not the status changes.
            for(int i=0; i<SensorCount; i++)
            {
                if(m_ErrorSensorProps[i])
                {
                    SerializableErrorWrapper serWrapper;
                    serWrapper = new SerializableErrorWrapper(61);
                    new JobProperty("Test", serWrapper, RemotingJobServer.PROPERTYACTION.Upload);

                    // The status moves to Error (code 61) only when it is currently PendingComLoss
                    // or Canceled; any other status is left as it was.
                    if((JOBSTATUS)JobSettings[JOBSETTING_ID.ID_JOBSTATUS].Value ==
                         JOBSTATUS.PendingComLoss ||
                        (JOBSTATUS)JobSettings[JOBSETTING_ID.ID_JOBSTATUS].Value ==
                         JOBSTATUS.Canceled)
                    {
                        JobSettings.SetJobStatus(
                            RemotingJobServer.JOBSTATUS.Error,
                            61);

                        // Sets the display return value from the sensor verify resource string.
                        JobSettings.UpdateReturnValForDisplay(E4CSRes.ResourceStrings.LoadString("WrongVerifyVal_SENSORS"));
                    }
                    break;
                }
            }
        }

        /// <summary>
        /// Acts only for the upload action. For each of the 96 sensors whose group field converts
        /// to byte 43, it sets that group property to Remove with a null value. It then does the
        /// same for every property under the sensor's key prefix and sets the sensor's error flag
        /// for CheckIfAddingError.
        /// </summary>
        private void RemoveOrChangeMiscItems(int actionToProp)
        {
            string sensorGroupKey = "";
            string sensorPrefix = "";

            // if we are TO properties
            if (actionToProp == CONCORD4_UPLOADPROPACTION)
            {
                for (int index = 0; index < 96; index++)
                {
                    // check to see if BRARANIXReservedSensorsLogical sensors exists
                    sensorGroupKey = PanelType.ID + "." + DBID_CONCORD4_SENSORS + "(" + index.ToString() + ")" + "." + DBID_CONCORD4_SENSORGROUP;

                    // Contains is checked first so the indexer only touches an existing key.
                    if (JobProperties.Contains(sensorGroupKey) && Convert.ToByte(JobProperties[sensorGroupKey].Value) == 43)
                    {
                        JobProperties[sensorGroupKey].Action = PROPERTYACTION.Remove;
                        JobProperties[sensorGroupKey].Value = null;
                        m_ErrorSensorProps[index] = true;

                        //Remove all other sensor info
                        for (int secondindex = 0; secondindex < JobProperties.Count; secondindex++)
                        {
                            // The prefix ends in '.', so sensor 1's prefix '<id>.20142(1).'
                            // matches '<id>.20142(1).x' but not '<id>.20142(10).x'.
                            sensorPrefix = PanelType.ID + "." + DBID_CONCORD4_SENSORS + "(" + index.ToString() + ")" + ".";

                            // Entries are marked in place rather than removed, so the count used
                            // by the index loop does not change; the group key also matches and is
                            // simply marked again.
                            if (JobProperties[secondindex].Key.StartsWith(sensorPrefix))
                            {
                                JobProperties[secondindex].Action = PROPERTYACTION.Remove;
                                JobProperties[secondindex].Value = null;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// For call-in jobs only, builds a four-character installer code and places it on
        /// '&lt;id&gt;.20200.20036'. The source is the uploaded non-null value of
        /// '&lt;id&gt;.20039(0).20040', otherwise the installer-code job setting.
        /// </summary>
        public void UpdateBRARANIXInstallerCode()
        {
            if (IsCallin)
            {
                const int ACCESS_LENGTH = 4;
                string sInstallerCode = "";
                string prop = "";
                IJobProperty jobProp;
                JobProperty newProp;
                object value = null;

                //DBProperty - Installer Code Section 20039(n) 20040(Text)
                prop = PanelType.ID + "." + "20039(0)" + "." + "20040";

                if (JobProperties.Contains(prop))
                {
                    jobProp = JobProperties[prop];
                    if (jobProp.Action == PROPERTYACTION.Upload && jobProp.Value != null)
                        sInstallerCode = jobProp.Value.ToString();
                }

                //DBProperty Didn't Contain
                if (sInstallerCode == "")
                    sInstallerCode = JobSettings[JOBSETTING_ID.ID_INSTALLERCODE].Value.ToString();

                // Forces exactly 4 characters: shorter codes get leading zeros and longer ones
                // keep their first 4, so '12' becomes '0012' and '123456' becomes '1234'.
                int accessLength = sInstallerCode.Length;

                if (accessLength < ACCESS_LENGTH)
                {
                    int requiredEntries = (ACCESS_LENGTH - accessLength);
                    if (requiredEntries > 0)
                    {
                        for (int index = 0; index < requiredEntries; index++)
                        {
                            sInstallerCode = "0" + sInstallerCode;
                        }
                    }
                }
                else if (accessLength > ACCESS_LENGTH)
                    sInstallerCode = sInstallerCode.Substring(0, ACCESS_LENGTH);

                //change letters to numbers..2144               
                sInstallerCode = sInstallerCode.Replace("A", "0");
                // With the A replacement above, uppercase A–F map in order to digits 0–5, so
                // '1A2F' becomes '1025'; lowercase letters pass through unchanged.
                sInstallerCode = sInstallerCode.Replace("B", "1");
                sInstallerCode = sInstallerCode.Replace("C", "2");
                sInstallerCode = sInstallerCode.Replace("D", "3");
                sInstallerCode = sInstallerCode.Replace("E", "4");
                sInstallerCode = sInstallerCode.Replace("F", "5");

                prop = PanelType.ID + "." + "20200.20036";   //Get installer code

                // An existing target already marked Upload is left untouched. One with any other
                // action is overwritten and switched to Upload, and a missing one is added as
                // Upload.
                if (JobProperties.Contains(prop))
                {
                    jobProp = JobProperties[prop];
                    if (jobProp.Action != PROPERTYACTION.Upload)
                    {
                        jobProp.Value = sInstallerCode; //Set the code
                        jobProp.Action = PROPERTYACTION.Upload; //Must Set Upload Prop.
                        return;
                    }
                }
                else
                {
                    //Didn't contain...Add Installer Code Now
                    value = sInstallerCode;
                    newProp = new JobProperty(prop, value, PROPERTYACTION.Upload);
                    JobProperties.Add(newProp);
                }

            }
        }

        /// <summary>
        /// Covers events 0..249, passing the sensor count 96 to each.
        /// </summary>
        protected override void ConvertEventBasePropertiesToDatabaseValues()
        {
            for(int i = 0; i < CONCORD4_EVENTCOUNT; i++)
                ConvertEventSpecificPropertiesToDBValues(i,96);
        }

        protected override void ConvertEventDatabaseValuesToBaseProperties()
        {
            for(int i = 0; i < CONCORD4_EVENTCOUNT; i++)
                ConvertEventSpecificDBValuesToProperties(i);
        }

        /// <summary>
        /// Makes 2 halves × 6 partitions × 20 schedules × 8 actions = 1920 calls, the same total as
        /// the 6 × 20 × 16 walk in the read pass.
        /// </summary>
        protected override void ConvertAttachedSchedulesBasePropertiesToDatabaseValues()
        {
            for(int scheduleidx = 0; scheduleidx < CONCORD4_ATTACHEDSCHEDULESDIVIDED; scheduleidx++)
            {
                for(int partitionidx = 0; partitionidx < CONCORD4_PARTITIONCOUNT; partitionidx++)
                {
                    for(int actionidx = 0; actionidx < CONCORD4_PARTATTACHEDSCHEDULES; actionidx++)
                    {
                        for(int dayidx = 0; dayidx<CONCORD4_ATTACHEDSCHEDULEACTIONSHALF; dayidx++)
                        {
                            ConvertAttachedSchedulesSpecificPropertiesToDBValues(scheduleidx,
                                                                                 partitionidx,
                                                                                 actionidx,
                                                                                 dayidx);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// This direction has no half index, so each action index runs the full 0..15.
        /// </summary>
        protected override void ConvertAttachedSchedulesDatabaseValuesToBaseProperties()
        {
            for(int partitionidx = 0; partitionidx < CONCORD4_PARTITIONCOUNT; partitionidx++)
            {
                for(int actionidx = 0; actionidx < CONCORD4_PARTATTACHEDSCHEDULES; actionidx++)
                {
                    for(int dayidx = 0; dayidx<CONCORD4_ATTACHEDSCHEDULEACTIONS; dayidx++)
                    {
                            ConvertAttachedSchedulesSpecificDBValuesToProperties(partitionidx,
                                                                                 actionidx,
                                                                                 dayidx);
                    }
                }
            }
        }
    }
}
