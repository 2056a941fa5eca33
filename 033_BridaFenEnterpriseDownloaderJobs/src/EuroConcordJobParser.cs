/*
 * Converts a EuroConcord panel's job properties between database values and panel values in both
 * directions, building on Concord3JobParser. On download, ConvertDatabaseValuesToProperties runs
 * the base conversion first. It then deletes or marks items the panel revision or UI revision does
 * not have, and strips OEM-protected items when the OEM code is unlocked. After converting each
 * area, it may add registry-gated patch properties. On upload, ConvertPropertiesToDatabaseValues
 * reverses each area conversion, strips those patch keys and returns the JobData built by
 * ConvertBasePropertiesToDatabaseValues. Both directions edit the shared JobProperties collection,
 * whose keys join PanelType.ID, group and item IDs and slot indices; the event list filled on
 * download is read by slot index on upload, so a download conversion must run first on the same
 * instance.
 */
using System;
using System.Collections.Generic;
using CommonObjects;
using RemotingJobServer;
using BridaFen.Enterprise.Downloader.Panels.Session;
using CommonTools.Collections.Interfaces;

namespace BridaFen.Enterprise.Downloader.Jobs.JobParser
{
    /// <summary>
    /// Inherits the Concord3JobParser conversion steps and overrides those whose slot counts, key
    /// names or value scaling belong to this panel. Every key it builds is PanelType.ID + "." +
    /// group, optionally "(" + index + ")", then "." + item. For example, partition 1's security
    /// account becomes ID.20039(1).20040.
    /// </summary>
    public class EuroConcordJobParser : Concord3JobParser
    {
        #region Constants
        // Panel Limits
        protected const int EUROCONCORD_SENSORCOUNT = 96;
        /// <summary>
        /// Number of event slots walked in both directions for panels at revision 1.7 or later. The
        /// older download path also walks this many slots, so slots from EUROCONCORD_EVENTCOUNT
        /// upward reach the converter and have their event keys stripped.
        /// </summary>
        protected const int EUROCONCORD_EVENTCOUNT250 = 250;
        /// <summary>
        /// Older panels keep an event object only for slots 0 to 99. The older download converter
        /// strips the keys of any slot at or above this value, and the older upload path walks only
        /// this many slots.
        /// </summary>
        protected const int EUROCONCORD_EVENTCOUNT = 100;
        /// <summary>
        /// Central station phone slots 0 to 2. DeleteOEMCodeProtectedItems removes seven report
        /// fields from each of them.
        /// </summary>
        protected const int EUROCONCORD_CSPHONECOUNT = 3;
        /// <summary>
        /// User code slots 0 to 42 are converted in each direction. Slot 42, the last one, also has
        /// its partition moved to or from the DBID_EUROCONCORD_USERCODE42PARTITION key.
        /// </summary>
        protected const int EUROCONCORD_ACCESSCODECOUNT = 43;
        /// <summary>
        /// Number of encrypted sensor variants looped over in both sensor converters, and only
        /// while EncryptedSensorsCreated is true.
        /// </summary>
        protected const int EUROCONCORD_ENCRYPTEDSENSORCOUNT = 16;
        /// <summary>
        /// Partitions 0 and 1 are iterated for partition conversion, the OEM-protected account
        /// fields and the report confirm item. Only index 1 has its phone line test item dropped on
        /// download.
        /// </summary>
        protected const int EUROCONCORD_PARTITIONCOUNT = 2;
        protected const int EUROCONCORD_PARTATTACHEDSCHEDULES = 20;
        protected const int EUROCONCORD_ATTACHEDSCHEDULEACTIONS = 16;
        protected const int EUROCONCORD_ATTACHEDSCHEDULEACTIONSHALF = 8;
        /// <summary>
        /// Selector for the RemoveOrChange methods. 0 deletes the property from JobProperties
        /// outright, and 1 keeps the key but sets Action to PROPERTY_ACTION_REMOVE and Value to
        /// null. Any other value leaves every property untouched.
        /// </summary>
        protected const int EUROCONCORD_REMOVEPROPACTION = 0;
        protected const int EUROCONCORD_UPLOADPROPACTION = 1;
        // Database Removal ID's
        protected const string EUROCONCORD_DLPHONE = "20061";
        /// <summary>
        /// A two-level key that already contains its group; it equals
        /// DBID_EUROCONCORD_GLOBALSECURITY + ".20035".
        /// </summary>
        protected const string EUROCONCORD_DLCODE = "20200.20035";
        /// <summary>
        /// Joined as group.item this equals DBID_EUROCONCORD_GLOBALSECURITY + "." +
        /// DBID_EUROCONCORD_DEALERCODE. The OEM deletion and the global code prefix conversion
        /// therefore address the same property, and whichever runs first decides what the other
        /// sees.
        /// </summary>
        protected const string EUROCONCORD_DEALERCODE = "20200.20037";
        /// <summary>
        /// Group ID for the central station phone slots. Each item below is addressed as
        /// ID.20048(n).item for n from 0 to EUROCONCORD_CSPHONECOUNT - 1, e.g. ID.20048(2).20055.
        /// </summary>
        protected const string EUROCONCORD_CSPHONES = "20048";
        protected const string EUROCONCORD_CS_PHONENUMBER = "20049";
        protected const string EUROCONCORD_CS_HILEVELRPT = "20050";
        protected const string EUROCONCORD_CS_LOWLEVELRPT = "20051";
        protected const string EUROCONCORD_CS_EXCEPTIONRPT = "20052";
        protected const string EUROCONCORD_CS_OPENCLOSERPT = "20053";
        protected const string EUROCONCORD_CS_BACKUPRPT = "20054";
        protected const string EUROCONCORD_CS_REPORTFORMATID = "20055";
        // DataBaseID's
        protected const string DBID_EUROCONCORD_GLOBALSECURITY = "20200";
        /// <summary>
        /// Item of the global security group. It is one of the four items handled by
        /// RemoveOrChangeVER17MiscItems.
        /// </summary>
        protected const string DBID_EUROCONCORD_AUTOFORCEARM = "20038";
        // 1.5 MISC ITEMS
        protected const string DBID_EUROCONCORD_GLOBALTPOPTIONS = "20304";
        // 1.7 MISC ITEMS
        protected const string DBID_EUROCONCORD_LATCHFAULTS = "20401";
        /// <summary>
        /// EN50131 and latch faults both sit under the DBID_EUROCONCORD_GLOBALTPOPTIONS group.
        /// Together with auto force arm and exit fault alarm they are the four items handled by
        /// RemoveOrChangeVER17MiscItems.
        /// </summary>
        protected const string DBID_EUROCONCORD_EN50131 = "20402";
        protected const string DBID_EUROCONCORD_GLOBALREPORTING = "20205";
        protected const string DBID_EUROCONCORD_EXITFAULTALARM = "20403";
        /// <summary>
        /// Program report, high gain, OPT02010, domestic dialer and the per-partition report
        /// confirm item form the set handled by RemoveOrChangeVER15MiscItems.
        /// </summary>
        protected const string DBID_EUROCONCORD_PROGRAMRPT = "20124";
        protected const string DBID_EUROCONCORD_OTHERPHONES = "20302";
        protected const string DBID_EUROCONCORD_DOMESTICDIALER = "20060";
        protected const string DBID_EUROCONCORD_GLOBALPHONEOPTS = "20201";
        protected const string DBID_EUROCONCORD_OPT02010 = "20077";
        protected const string DBID_EUROCONCORD_HIGAIN = "20078";

        /// <summary>
        /// Indexed per partition as ID.20305(p).20134; it is the only indexed item in the 1.5 set.
        /// </summary>
        protected const string DBID_EUROCONCORD_PARTREPORTING = "20305";
        protected const string DBID_EUROCONCORD_PARTREPORTING_REPORTCONFIRM = "20134";

        /// <summary>
        /// User code group, indexed 0 to 42. Each slot's code item gets the six-character prefix
        /// conversion, and its partition item gets the partition conversion.
        /// </summary>
        protected const string DBID_EUROCONCORD_USERCODES = "20209";
        protected const string DBID_EUROCONCORD_USERCODES_CODE = "20003";
        protected const string DBID_EUROCONCORD_USERCODEPARTITION = "20002";
        /// <summary>
        /// Non-numeric key joined directly under PanelType.ID with no group. It holds user 42's
        /// partition on the panel side between download and upload.
        /// </summary>
        protected const string DBID_EUROCONCORD_USERCODE42PARTITION = "UserCode42ActualPartition";

        /// <summary>
        /// Partition master codes are indexed per partition, while the system master code group is
        /// used without an index. Both use item 20251.
        /// </summary>
        protected const string DBID_EUROCONCORD_PARTMASTERCODES = "20211";
        protected const string DBID_EUROCONCORD_PARTMASTERCODES_CODE = "20251";
        protected const string DBID_EUROCONCORD_SYSMASTERCODES = "20210";
        protected const string DBID_EUROCONCORD_SYSMASTERCODES_CODE = "20251";
        /// <summary>
        /// Installer and dealer codes are items of DBID_EUROCONCORD_GLOBALSECURITY and go through
        /// the six-character prefix conversion in both directions.
        /// </summary>
        protected const string DBID_EUROCONCORD_INSTALLERCODE = "20036";
        protected const string DBID_EUROCONCORD_DEALERCODE = "20037";

        /// <summary>
        /// Audio verification group, used without an index; its access code item gets the
        /// six-character prefix conversion.
        /// </summary>
        protected const string DBID_EUROCONCORD_PARTAV = "20150";
        protected const string DBID_EUROCONCORD_PARTAV_ACCESSCODE = "20157";
        /// <summary>
        /// Partition timer group, indexed per partition. Entry and exit delays are scaled by 8, and
        /// the extended delay by 60 and 8, between database and panel values.
        /// </summary>
        protected const string DBID_EUROCONCORD_PARTTIMERS = "20092";
        protected const string DBID_EUROCONCORD_PARTTIMERS_ENTRYDELAY = "20093";
        protected const string DBID_EUROCONCORD_PARTTIMERS_EXITDELAY = "20094";
        protected const string DBID_EUROCONCORD_PARTTIMERS_EXTENDEDDELAY = "20095";

        /// <summary>
        /// Partition security group. Its duress code item takes the prefix conversion, and its
        /// account and account length items are removed when the OEM code is unlocked.
        /// </summary>
        protected const string DBID_EUROCONCORD_PARTSECURITY = "20039";
        protected const string DBID_EUROCONCORD_DURESSCODES_CODE = "20047";
        protected const string DBID_EUROCONCORD_PARTSEC_KEYSWITCHZONENUM = "20045";
        protected const string DBID_EUROCONCORD_PARTSEC_ACCOUNT = "20040";
        /// <summary>
        /// Non-numeric item name under the partition security group, removed together with the
        /// account item.
        /// </summary>
        protected const string DBID_EUROCONCORD_PARTSEC_ACCOUNTLENGTHSTRING = "PanelAccountDigitCount";

        /// <summary>
        /// Indexed per partition. Only partition 1's phone line test item is handled, and it is
        /// deleted on download.
        /// </summary>
        protected const string DBID_EUROCONCORD_PART_PHONEOPTIONS = "20078";
        protected const string DBID_EUROCONCORD_PART_PHONEOPT_PHONELINETEST = "20500";
        /// <summary>
        /// Database-side event group for every revision, addressed as ID.20240(n).item for slot n.
        /// Panels at 1.7 or later use DBID_EUROCONCORD_EVENTS_250 on the panel side instead.
        /// </summary>
        protected const string DBID_EUROCONCORD_EVENTS = "20240";
        protected const string DBID_EUROCONCORD_EVENT_DATE = "20210";
        protected const string DBID_EUROCONCORD_EVENT_DESC = "20211";
        protected const string DBID_EUROCONCORD_EVENT_SENSORNUMBER = "20212";
        protected const string DBID_EUROCONCORD_EVENT_SENSORACTION = "20213";
        protected const string DBID_EUROCONCORD_EVENT_USERNUMBER = "20214";
        protected const string DBID_EUROCONCORD_EVENT_PREVARMLEVEL = "20215";
        protected const string DBID_EUROCONCORD_EVENT_CURRARMLEVEL = "20216";
        protected const string DBID_EUROCONCORD_EVENT_SOURCE = "20217";
        protected const string DBID_EUROCONCORD_EVENT_PARTITION = "20241";
        /// <summary>
        /// Time item name. On download it is added with the event object's Time value when missing,
        /// and on upload it is read into the event and then deleted.
        /// </summary>
        protected const string DBID_EUROCONCORD_EVENT_TIMESTRING = "Time";

        /// <summary>
        /// Panel-side event group for revision 1.7 or later. Download renames
        /// DBID_EUROCONCORD_EVENTS keys into this group, and upload renames them back.
        /// </summary>
        protected const string DBID_EUROCONCORD_EVENTS_250 = "Events_250";
        #endregion

        #region Data Members
        /// <summary>
        /// The download event converters fill this list, appending one EuroConcordEvent per visited
        /// slot that has a description, in slot order. The upload converters read it by slot
        /// number. An upload conversion therefore relies on a prior download on the same instance
        /// having put an entry at each indexed position; otherwise the List indexer throws
        /// ArgumentOutOfRangeException.
        /// </summary>
        protected List<EuroConcordEvent> m_EuroConcordEvents = new List<EuroConcordEvent>();
        #endregion

        // Holds the panel version number. This is not
        // returned by calling base.ConvertDatabaseValuesToBaseProperties()
        // because the base method already converted panel version's value
        // to string (e.g. "1.5")
        protected Version m_ActualPanelVersion = new Version();
        /// <summary>
        /// Set from UIPanelType.Revision together with m_ActualPanelVersion in
        /// CheckAndChangeDownloadItemsToUpload. Until that call it holds the default Version(),
        /// which is 0.0.
        /// </summary>
        protected Version m_UIPanelVersion = new Version();

        #region Constructors
        // DO NOT ERASE: Used by the Job Parser Factory
        //--------------------------------------------------------------
        public EuroConcordJobParser()
        {
        }
        #endregion

        #region Properties
        protected List<EuroConcordEvent> EuroConcordEvents
        {
            get { return m_EuroConcordEvents; }
        }
        /// <summary>
        /// Read-only accessors over the version fields. They keep their 0.0 defaults unless
        /// CheckAndChangeDownloadItemsToUpload has run on this instance.
        /// </summary>
        protected Version ActualPanelVersion
        {
            get { return m_ActualPanelVersion; }
        }
        protected Version UIPanelVersion
        {
            get { return m_UIPanelVersion; }
        }
        #endregion

        #region Methods
        // The member conversion routines need values to be put
        // in the SafeArray properly, defined in JobDataDescriptions
        #region Database to Properties Conversion
        // Overrides
        //--------------------------------------------------------------
        public override void ConvertDatabaseValuesToProperties(JobData safeArray)
        {
            // Convert the Base Values
            ConvertDatabaseValuesToBaseProperties(safeArray);
            // Runs straight after the base conversion, so that version-specific items are deleted
            // or marked before any area converter below reads them.
            DeletePropertiesDueToVersion();
            // Remove those items that need remove due to the OEM Code (this is only available on downloads)
            if ((OEMRESULT)this.JobSettings[JOBSETTING_ID.OEMCODE].Value == OEMRESULT.OEMRESULT_UNLOCKED)
            {
                // Reached only when the OEMCODE job setting equals OEMRESULT_UNLOCKED; otherwise
                // the protected items stay in the property set.
                DeleteOEMCodeProtectedItems();
            }
            // Convert the Database Items to the Panel Properties
            ConvertBaseDatabaseValuesToPropertyValues();
            // Partition Data Map
            ConvertPartitionDataBaseValuesToBaseProperties();
            // Event Data Map
            ConvertEventDatabaseValuesToBaseProperties();
            // Sensor Data Map
            ConvertSensorDatabaseValuesToBaseProperties();
            // Bus Device Data Map
            ConvertBusDevicesDatabaseValuesToBaseProperties();
            // OnBoardOuput Data Map
            ConvertOnBoardOutputDatabaseValuesToBaseProperties();
            // Snap Card Data Map
            ConvertSnapCardDatabaseValuesToBaseProperties();
            // Global Access Codes
            ConvertGlobalSecurityCodesDataBaseValuesToBaseProperties();
            // Attached Schedules Data Map
            ConvertAttachedSchedulesDatabaseValuesToBaseProperties();
            // Access Code Data Map
            ConvertUserCodesDataBaseValuesToBaseProperties();
            // Audio Verification
            ConvertAudioVerificationDataBaseValuesToBaseProperties();

            // Runs after every conversion, so the patch properties it adds are not altered by any
            // converter. The upload path strips the same keys again before database values are
            // built.
            AddEventBufferDateTimePatch();

            if (JobProperties != null)
            {
                // Diagnostic trace only; it reports how many properties remain for the panel after
                // all the steps above.
                System.Diagnostics.Trace.WriteLine("After ConvertDatabaseValuesToProperties: prop count to panel: " + JobProperties.Count);
            }
        }
        #endregion

        #region Properties to Database Conversion
        // Overrides
        //--------------------------------------------------------------
        public override JobData ConvertPropertiesToDatabaseValues()
        {
            // Clear the JobProperties collection
            m_JobProperties = null;

            // Update derived class panel version
            UpdatePanelVersion();

            // Convert Base Panel Values
            ConvertBasePropertyValuesToDatabaseValues();
            // Convert Panel Partition Item Values
            ConvertPartitionBasePropertiesToDataBaseValues();
            // Convert Bus Device Values
            ConvertBusDevicesBasePropertiesToDatabaseValues();
            // Convert OnBoardOuput Values
            ConvertOnBoardOutputBasePropertiesToDatabaseValues();
            // Convert SnapCard Values
            ConvertSnapCardBasePropertiesToDatabaseValues();
            // Convert Attached Schedules
            ConvertAttachedSchedulesBasePropertiesToDatabaseValues();
            // Convert Sensor Values
            ConvertSensorBasePropertiesToDatabaseValues();
            // Convert Event Values
            ConvertEventBasePropertiesToDatabaseValues();
            // Convert UserCode Codes
            ConvertUserCodesBasePropertiesToDataBaseValues();
            // Convert Audio Verification
            ConvertAudioVerificationBasePropertiesToDataBaseValues();
            // Convert Global Access Codes
            ConvertGlobalSecurityCodesBasePropertiesToDataBaseValues();


            // Removes the patch keys that AddEventBufferDateTimePatch may have added on download,
            // so they are not carried into the database values built below. Each Remove is guarded
            // by Contains, so absent keys are simply skipped.
            if (JobProperties != null)
            {
                if (JobProperties.Contains(PanelType.ID + ".EventBufferDatePatch1"))
                    JobProperties.Remove(PanelType.ID + ".EventBufferDatePatch1");

                if (JobProperties.Contains(PanelType.ID + ".EventBufferDatePatch2"))
                    JobProperties.Remove(PanelType.ID + ".EventBufferDatePatch2");

                if (JobProperties.Contains(PanelType.ID + ".EventBuffer_JamPatch"))
                    JobProperties.Remove(PanelType.ID + ".EventBuffer_JamPatch");

                // 20227, 20228 and RFJamTime are the byte-valued properties that the 1.7 patch
                // branch adds.
                if (JobProperties.Contains(PanelType.ID + ".20227"))
                    JobProperties.Remove(PanelType.ID + ".20227");
                if (JobProperties.Contains(PanelType.ID + ".20228"))
                    JobProperties.Remove(PanelType.ID + ".20228");
                if (JobProperties.Contains(PanelType.ID + ".RFJamTime"))
                    JobProperties.Remove(PanelType.ID + ".RFJamTime");
            }

            // The returned JobData is built from the property set after every conversion and key
            // removal above.
            return ConvertBasePropertiesToDatabaseValues();
        }
        //--------------------------------------------------------------
        private void AddEventBufferDateTimePatch()
        {
            // Without a property set there is nothing to add the patch to.
            if (JobProperties == null) return;

            // Opens the server's settings key under HKEY_LOCAL_MACHINE through the Registry64Bit
            // helper. A missing key yields null, and the whole patch is skipped.
            Microsoft.Win32.RegistryKey rk = Registry64Bit.LocalMachine.OpenSubKey("SOFTWARE\\BRIVIREN Enterprise\\E4CommServer");

            // The patch is applied only when SendConcExpDialToneFix reads as 1. A missing value
            // defaults to 0, and a value that Convert.ToInt32 cannot convert throws.
            if ((rk != null) && (Convert.ToInt32(rk.GetValue("SendConcExpDialToneFix", 0)) == 1))
            {
                // Only the major.minor part of the panel revision chooses the patch: "1.5" and
                // "1.7" each get their own set of properties, and any other revision gets none.
                Version version = VersionTryParse(PanelType.Revision);

                // If the SendConcExpDialToneFix=1 was configured, meaning that we need to enable the patch
                // for sending the Exception Dial Tone, then do this:
                if (version.ToString(2) == "1.5")
                {
                    string js = "44 1D 0F 00 19";
                    // The spaces only separate the byte pairs for reading; removing them leaves
                    // one contiguous string of digits as the property value.
                    js = js.Replace(" ", "");
                    // Added with PROPERTY_ACTION_INC under a non-numeric key directly below
                    // PanelType.ID, one of the keys stripped again on upload.
                    IJobProperty newProp = new JobProperty(PanelType.ID + ".EventBufferDatePatch1", js, RemotingJobServer.PROPERTYACTION.PROPERTY_ACTION_INC);
                    JobProperties.Add(newProp);

                    js = "EF FF 72 02 E8 92 76 52 02 72 20 B3 FD 89 4C 0F 72 02 77 53 01 00 FC 48 1D 0F";
                    js = js.Replace(" ", "");
                    newProp = new JobProperty(PanelType.ID + ".EventBufferDatePatch2", js, RemotingJobServer.PROPERTYACTION.PROPERTY_ACTION_INC);
                    JobProperties.Add(newProp);
                }
                else if (version.ToString(2) == "1.7")
                {
                    string js = "85 1F 0F 00 19";
                    js += " FF FF FF FF FF EF FF 72 02 E8 92";
                    js += " 76 52 02 72 20 B3 FD FF 4F 0F 72 02 77 53 01 00";
                    js += " FC 89 1F 0F";
                    js = js.Replace(" ", "");
                    // The 1.7 branch joins its four string pieces into a single value stored under
                    // EventBuffer_JamPatch.
                    IJobProperty newProp = new JobProperty(PanelType.ID + ".EventBuffer_JamPatch", js, RemotingJobServer.PROPERTYACTION.PROPERTY_ACTION_INC);
                    JobProperties.Add(newProp);

                    // Three byte-valued properties follow, each added with PROPERTY_ACTION_INC.
                    newProp = new JobProperty(PanelType.ID + ".20227", (byte)15, RemotingJobServer.PROPERTYACTION.PROPERTY_ACTION_INC);
                    JobProperties.Add(newProp);
                    newProp = new JobProperty(PanelType.ID + ".20228", (byte)9, RemotingJobServer.PROPERTYACTION.PROPERTY_ACTION_INC);
                    JobProperties.Add(newProp);
                    newProp = new JobProperty(PanelType.ID + ".RFJamTime", (byte)44, RemotingJobServer.PROPERTYACTION.PROPERTY_ACTION_INC);
                    JobProperties.Add(newProp);

                    // A boolean set to true under item 20120 of the
                    // DBID_EUROCONCORD_GLOBALREPORTING group.
                    newProp = new JobProperty(PanelType.ID + ".20205.20120", true, RemotingJobServer.PROPERTYACTION.PROPERTY_ACTION_INC);
                    JobProperties.Add(newProp);
                }
            }
        }
        //--------------------------------------------------------------
        #endregion
        #region Member Processing
        // Panel Specifics
        //--------------------------------------------------------------
        // Captures the panel version properly on download from the panel.
        // Otherwise, panel version will change from "1.0" to "1.7" for example,
        // and the JobTypeLibrary won't be used to compare version
        // because of missing group for "1.0" version.
        protected void UpdatePanelVersion()
        {
            // Create version object
            Version version = VersionTryParse(PanelType.Revision);
            // VersionToDouble turns the revision into a number. Only an exact result of 3.2
            // triggers the change.
            if (VersionToDouble(version) == 3.2)
            {
                object[] ss = m_jobSettings.RawData;
                // Overwrites the element at the CallsBackStatus index with the string "1.5", then
                // assigns the whole array back through the RawData setter.
                ss[(int)JOBSETTING_ID.CallsBackStatus] = "1.5";
                m_jobSettings.RawData = ss;
            }
        }
        //--------------------------------------------------------------
        private void DeletePropertiesDueToVersion()
        {
            if (JobProperties == null) return;

            // Example: revision "1.1" is below 1.7 and below 1.5, so both the 1.7 and the 1.5 item
            // sets are deleted. "1.5" deletes only the 1.7 set and then checks the UI version, and
            // "1.7" or above deletes nothing and only checks the UI version.
            Version version = VersionTryParse(PanelType.Revision);
            if (version.CompareTo(new Version(1, 7)) < 0)
            {
                // The 1.7 set is deleted for every revision under 1.7, before the 1.5 decision is
                // made.
                RemoveOrChangeVER17MiscItems(EUROCONCORD_REMOVEPROPACTION);

                // Below 1.5 the 1.5 set is deleted as well. From 1.5 up to, but not including, 1.7
                // those items stay, and the UI version decides what gets marked.
                if (version.CompareTo(new Version(1, 5)) < 0)
                {
                    RemoveOrChangeVER15MiscItems(EUROCONCORD_REMOVEPROPACTION);
                }
                else
                {
                    //	VER 1.5 or new
                    //--------------------------------------------------------------
                    CheckAndChangeDownloadItemsToUpload();
                }
            }
            else
            {
                //	VER 1.7
                //--------------------------------------------------------------
                CheckAndChangeDownloadItemsToUpload();
            }
        }
        //--------------------------------------------------------------
        protected override void DeleteOEMCodeProtectedItems()
        {
            if (JobProperties == null) return;

            //	Getting the Partition Data
            //--------------------------------------------------------------
            if (JobProperties.Contains(PanelType.ID + "." + EUROCONCORD_DLPHONE))
                JobProperties.Remove(PanelType.ID + "." + EUROCONCORD_DLPHONE);

            // Together with the DL phone key above, these two-level keys are removed only if
            // present.
            if (JobProperties.Contains(PanelType.ID + "." + EUROCONCORD_DLCODE))
                JobProperties.Remove(PanelType.ID + "." + EUROCONCORD_DLCODE);

            if (JobProperties.Contains(PanelType.ID + "." + EUROCONCORD_DEALERCODE))
                JobProperties.Remove(PanelType.ID + "." + EUROCONCORD_DEALERCODE);

            uint dwPart;
            // For each of the two partitions, removes the account item and its length item, e.g.
            // ID.20039(0).20040 and ID.20039(0).PanelAccountDigitCount.
            for (dwPart = 0; dwPart < EUROCONCORD_PARTITIONCOUNT; ++dwPart)
            {
                if (JobProperties.Contains(PanelType.ID + "." + DBID_EUROCONCORD_PARTSECURITY + "(" + dwPart.ToString() + ")" + "." + DBID_EUROCONCORD_PARTSEC_ACCOUNT))
                    JobProperties.Remove(PanelType.ID + "." + DBID_EUROCONCORD_PARTSECURITY + "(" + dwPart.ToString() + ")" + "." + DBID_EUROCONCORD_PARTSEC_ACCOUNT);
                if (JobProperties.Contains(PanelType.ID + "." + DBID_EUROCONCORD_PARTSECURITY + "(" + dwPart.ToString() + ")" + "." + DBID_EUROCONCORD_PARTSEC_ACCOUNTLENGTHSTRING))
                    JobProperties.Remove(PanelType.ID + "." + DBID_EUROCONCORD_PARTSECURITY + "(" + dwPart.ToString() + ")" + "." + DBID_EUROCONCORD_PARTSEC_ACCOUNTLENGTHSTRING);
            }

            uint nCnt;
            // For each central station phone slot 0 to 2, removes all seven report fields, e.g.
            // ID.20048(2).20055 for the third slot's report format.
            for (nCnt = 0; nCnt < EUROCONCORD_CSPHONECOUNT; ++nCnt)
            {
                if (JobProperties.Contains(PanelType.ID + "." + EUROCONCORD_CSPHONES + "(" + nCnt.ToString() + ")" + "." + EUROCONCORD_CS_PHONENUMBER))
                    JobProperties.Remove(PanelType.ID + "." + EUROCONCORD_CSPHONES + "(" + nCnt.ToString() + ")" + "." + EUROCONCORD_CS_PHONENUMBER);
                if (JobProperties.Contains(PanelType.ID + "." + EUROCONCORD_CSPHONES + "(" + nCnt.ToString() + ")" + "." + EUROCONCORD_CS_HILEVELRPT))
                    JobProperties.Remove(PanelType.ID + "." + EUROCONCORD_CSPHONES + "(" + nCnt.ToString() + ")" + "." + EUROCONCORD_CS_HILEVELRPT);
                if (JobProperties.Contains(PanelType.ID + "." + EUROCONCORD_CSPHONES + "(" + nCnt.ToString() + ")" + "." + EUROCONCORD_CS_LOWLEVELRPT))
                    JobProperties.Remove(PanelType.ID + "." + EUROCONCORD_CSPHONES + "(" + nCnt.ToString() + ")" + "." + EUROCONCORD_CS_LOWLEVELRPT);
                if (JobProperties.Contains(PanelType.ID + "." + EUROCONCORD_CSPHONES + "(" + nCnt.ToString() + ")" + "." + EUROCONCORD_CS_EXCEPTIONRPT))
                    JobProperties.Remove(PanelType.ID + "." + EUROCONCORD_CSPHONES + "(" + nCnt.ToString() + ")" + "." + EUROCONCORD_CS_EXCEPTIONRPT);
                if (JobProperties.Contains(PanelType.ID + "." + EUROCONCORD_CSPHONES + "(" + nCnt.ToString() + ")" + "." + EUROCONCORD_CS_OPENCLOSERPT))
                    JobProperties.Remove(PanelType.ID + "." + EUROCONCORD_CSPHONES + "(" + nCnt.ToString() + ")" + "." + EUROCONCORD_CS_OPENCLOSERPT);
                if (JobProperties.Contains(PanelType.ID + "." + EUROCONCORD_CSPHONES + "(" + nCnt.ToString() + ")" + "." + EUROCONCORD_CS_BACKUPRPT))
                    JobProperties.Remove(PanelType.ID + "." + EUROCONCORD_CSPHONES + "(" + nCnt.ToString() + ")" + "." + EUROCONCORD_CS_BACKUPRPT);
                if (JobProperties.Contains(PanelType.ID + "." + EUROCONCORD_CSPHONES + "(" + nCnt.ToString() + ")" + "." + EUROCONCORD_CS_REPORTFORMATID))
                    JobProperties.Remove(PanelType.ID + "." + EUROCONCORD_CSPHONES + "(" + nCnt.ToString() + ")" + "." + EUROCONCORD_CS_REPORTFORMATID);
            }
        }
        //--------------------------------------------------------------
        private void CheckAndChangeDownloadItemsToUpload()
        {
            if (JobProperties == null) return;

            // Reads both versions here and stores them in the fields, so ActualPanelVersion and
            // UIPanelVersion reflect the most recent call.
            m_ActualPanelVersion = VersionTryParse(PanelType.Revision);
            m_UIPanelVersion = VersionTryParse(UIPanelType.Revision);
            // Acts only when the UI panel revision is older than the actual panel revision,
            // compared on major and minor. UI 1.5 against panel 1.7 gives a negative result and
            // enters the switch; UI 1.7 against panel 1.7 does nothing.
            if (VersionCompare(UIPanelVersion, ActualPanelVersion, 2) < 0)
            {
                // UI 1.1 gets both older sets marked, UI 1.5 gets only the 1.7 set, and any other
                // UI revision falls to default with nothing marked.
                switch (UIPanelVersion.ToString(2))
                {
                    case "1.1":
                        // Marks rather than deletes: the keys stay in the set with Action
                        // PROPERTY_ACTION_REMOVE and a null Value.
                        RemoveOrChangeVER15MiscItems(EUROCONCORD_UPLOADPROPACTION);
                        RemoveOrChangeVER17MiscItems(EUROCONCORD_UPLOADPROPACTION);
                        break;
                    case "1.5":
                        RemoveOrChangeVER17MiscItems(EUROCONCORD_UPLOADPROPACTION);
                        break;
                    default:
                        break;
                }
            }
        }
        //---------------------------------------------------------------
        //	VERSION 1.7 CHANGES
        private void RemoveOrChangeVER17MiscItems(int actionToProp)
        {
            // Each of the four items is handled on its own, and only if its key is present. With
            // action 0 it is removed; with action 1 it is kept but marked for removal with a null
            // value.
            if (JobProperties == null) return;

            if (JobProperties.Contains(PanelType.ID + "." + DBID_EUROCONCORD_GLOBALSECURITY + "." + DBID_EUROCONCORD_AUTOFORCEARM))
            {
                if (actionToProp == EUROCONCORD_REMOVEPROPACTION)
                {
                    JobProperties.Remove(PanelType.ID + "." + DBID_EUROCONCORD_GLOBALSECURITY + "." + DBID_EUROCONCORD_AUTOFORCEARM);
                }
                else if (actionToProp == EUROCONCORD_UPLOADPROPACTION)
                {
                    // Two separate indexer writes on the same key, first the action and then the
                    // value.
                    JobProperties[PanelType.ID + "." + DBID_EUROCONCORD_GLOBALSECURITY + "." + DBID_EUROCONCORD_AUTOFORCEARM].Action = RemotingJobServer.PROPERTYACTION.PROPERTY_ACTION_REMOVE;
                    JobProperties[PanelType.ID + "." + DBID_EUROCONCORD_GLOBALSECURITY + "." + DBID_EUROCONCORD_AUTOFORCEARM].Value = null;
                }
            }

            if (JobProperties.Contains(PanelType.ID + "." + DBID_EUROCONCORD_GLOBALREPORTING + "." + DBID_EUROCONCORD_EXITFAULTALARM))
            {
                if (actionToProp == EUROCONCORD_REMOVEPROPACTION)
                {
                    JobProperties.Remove(PanelType.ID + "." + DBID_EUROCONCORD_GLOBALREPORTING + "." + DBID_EUROCONCORD_EXITFAULTALARM);
                }
                else if (actionToProp == EUROCONCORD_UPLOADPROPACTION)
                {
                    JobProperties[PanelType.ID + "." + DBID_EUROCONCORD_GLOBALREPORTING + "." + DBID_EUROCONCORD_EXITFAULTALARM].Action = RemotingJobServer.PROPERTYACTION.PROPERTY_ACTION_REMOVE;
                    JobProperties[PanelType.ID + "." + DBID_EUROCONCORD_GLOBALREPORTING + "." + DBID_EUROCONCORD_EXITFAULTALARM].Value = null;
                }
            }

            if (JobProperties.Contains(PanelType.ID + "." + DBID_EUROCONCORD_GLOBALTPOPTIONS + "." + DBID_EUROCONCORD_LATCHFAULTS))
            {
                if (actionToProp == EUROCONCORD_REMOVEPROPACTION)
                {
                    JobProperties.Remove(PanelType.ID + "." + DBID_EUROCONCORD_GLOBALTPOPTIONS + "." + DBID_EUROCONCORD_LATCHFAULTS);
                }
                else if (actionToProp == EUROCONCORD_UPLOADPROPACTION)
                {
                    JobProperties[PanelType.ID + "." + DBID_EUROCONCORD_GLOBALTPOPTIONS + "." + DBID_EUROCONCORD_LATCHFAULTS].Action = RemotingJobServer.PROPERTYACTION.PROPERTY_ACTION_REMOVE;
                    JobProperties[PanelType.ID + "." + DBID_EUROCONCORD_GLOBALTPOPTIONS + "." + DBID_EUROCONCORD_LATCHFAULTS].Value = null;
                }
            }

            if (JobProperties.Contains(PanelType.ID + "." + DBID_EUROCONCORD_GLOBALTPOPTIONS + "." + DBID_EUROCONCORD_EN50131))
            {
                if (actionToProp == EUROCONCORD_REMOVEPROPACTION)
                {
                    JobProperties.Remove(PanelType.ID + "." + DBID_EUROCONCORD_GLOBALTPOPTIONS + "." + DBID_EUROCONCORD_EN50131);
                    // This return follows the last item of the method, so it ends the method at
                    // the same point the closing brace would.
                    return;
                }
                else if (actionToProp == EUROCONCORD_UPLOADPROPACTION)
                {
                    JobProperties[PanelType.ID + "." + DBID_EUROCONCORD_GLOBALTPOPTIONS + "." + DBID_EUROCONCORD_EN50131].Action = RemotingJobServer.PROPERTYACTION.PROPERTY_ACTION_REMOVE;
                    JobProperties[PanelType.ID + "." + DBID_EUROCONCORD_GLOBALTPOPTIONS + "." + DBID_EUROCONCORD_EN50131].Value = null;
                }
            }
        }
        //---------------------------------------------------------------
        //	VERSION 1.5 CHANGES
        private void RemoveOrChangeVER15MiscItems(int actionToProp)
        {
            if (JobProperties == null) return;

            // Covers four global items and, further down, one report confirm item per partition.
            // Absent keys are skipped, and the action selector works as in the 1.7 method.
            if (JobProperties.Contains(PanelType.ID + "." + DBID_EUROCONCORD_GLOBALREPORTING + "." + DBID_EUROCONCORD_PROGRAMRPT))
            {
                if (actionToProp == EUROCONCORD_REMOVEPROPACTION)
                {
                    JobProperties.Remove(PanelType.ID + "." + DBID_EUROCONCORD_GLOBALREPORTING + "." + DBID_EUROCONCORD_PROGRAMRPT);
                }
                else if (actionToProp == EUROCONCORD_UPLOADPROPACTION)
                {
                    JobProperties[PanelType.ID + "." + DBID_EUROCONCORD_GLOBALREPORTING + "." + DBID_EUROCONCORD_PROGRAMRPT].Action = RemotingJobServer.PROPERTYACTION.PROPERTY_ACTION_REMOVE;
                    JobProperties[PanelType.ID + "." + DBID_EUROCONCORD_GLOBALREPORTING + "." + DBID_EUROCONCORD_PROGRAMRPT].Value = null;
                }
            }

            // High gain and OPT02010 are both items of the global phone options group.
            if (JobProperties.Contains(PanelType.ID + "." + DBID_EUROCONCORD_GLOBALPHONEOPTS + "." + DBID_EUROCONCORD_HIGAIN))
            {
                if (actionToProp == EUROCONCORD_REMOVEPROPACTION)
                {
                    JobProperties.Remove(PanelType.ID + "." + DBID_EUROCONCORD_GLOBALPHONEOPTS + "." + DBID_EUROCONCORD_HIGAIN);
                }
                else if (actionToProp == EUROCONCORD_UPLOADPROPACTION)
                {
                    JobProperties[PanelType.ID + "." + DBID_EUROCONCORD_GLOBALPHONEOPTS + "." + DBID_EUROCONCORD_HIGAIN].Action = RemotingJobServer.PROPERTYACTION.PROPERTY_ACTION_REMOVE;
                    JobProperties[PanelType.ID + "." + DBID_EUROCONCORD_GLOBALPHONEOPTS + "." + DBID_EUROCONCORD_HIGAIN].Value = null;
                }
            }

            if (JobProperties.Contains(PanelType.ID + "." + DBID_EUROCONCORD_GLOBALPHONEOPTS + "." + DBID_EUROCONCORD_OPT02010))
            {
                if (actionToProp == EUROCONCORD_REMOVEPROPACTION)
                {
                    JobProperties.Remove(PanelType.ID + "." + DBID_EUROCONCORD_GLOBALPHONEOPTS + "." + DBID_EUROCONCORD_OPT02010);
                }
                else if (actionToProp == EUROCONCORD_UPLOADPROPACTION)
                {
                    JobProperties[PanelType.ID + "." + DBID_EUROCONCORD_GLOBALPHONEOPTS + "." + DBID_EUROCONCORD_OPT02010].Action = RemotingJobServer.PROPERTYACTION.PROPERTY_ACTION_REMOVE;
                    JobProperties[PanelType.ID + "." + DBID_EUROCONCORD_GLOBALPHONEOPTS + "." + DBID_EUROCONCORD_OPT02010].Value = null;
                }
            }

            // Domestic dialer sits under the other phones group.
            if (JobProperties.Contains(PanelType.ID + "." + DBID_EUROCONCORD_OTHERPHONES + "." + DBID_EUROCONCORD_DOMESTICDIALER))
            {
                if (actionToProp == EUROCONCORD_REMOVEPROPACTION)
                {
                    JobProperties.Remove(PanelType.ID + "." + DBID_EUROCONCORD_OTHERPHONES + "." + DBID_EUROCONCORD_DOMESTICDIALER);
                }
                else if (actionToProp == EUROCONCORD_UPLOADPROPACTION)
                {
                    JobProperties[PanelType.ID + "." + DBID_EUROCONCORD_OTHERPHONES + "." + DBID_EUROCONCORD_DOMESTICDIALER].Action = RemotingJobServer.PROPERTYACTION.PROPERTY_ACTION_REMOVE;
                    JobProperties[PanelType.ID + "." + DBID_EUROCONCORD_OTHERPHONES + "." + DBID_EUROCONCORD_DOMESTICDIALER].Value = null;
                }
            }

            // Per-partition item, e.g. ID.20305(1).20134 for partition 1, handled with the same
            // remove-or-mark choice.
            for (uint dwPart = 0; dwPart < EUROCONCORD_PARTITIONCOUNT; dwPart++)
            {
                if (JobProperties.Contains(PanelType.ID + "." + DBID_EUROCONCORD_PARTREPORTING + "(" + dwPart.ToString() + ")" + "." + DBID_EUROCONCORD_PARTREPORTING_REPORTCONFIRM))
                {
                    if (actionToProp == EUROCONCORD_REMOVEPROPACTION)
                    {
                        JobProperties.Remove(PanelType.ID + "." + DBID_EUROCONCORD_PARTREPORTING + "(" + dwPart.ToString() + ")" + "." + DBID_EUROCONCORD_PARTREPORTING_REPORTCONFIRM);
                    }
                    else if (actionToProp == EUROCONCORD_UPLOADPROPACTION)
                    {
                        JobProperties[PanelType.ID + "." + DBID_EUROCONCORD_PARTREPORTING + "(" + dwPart.ToString() + ")" + "." + DBID_EUROCONCORD_PARTREPORTING_REPORTCONFIRM].Action = RemotingJobServer.PROPERTYACTION.PROPERTY_ACTION_REMOVE;
                        JobProperties[PanelType.ID + "." + DBID_EUROCONCORD_PARTREPORTING + "(" + dwPart.ToString() + ")" + "." + DBID_EUROCONCORD_PARTREPORTING_REPORTCONFIRM].Value = null;
                    }
                }
            }
        }
        //---------------------------------------------------------------
        // Data Maps to Base Members
        //--------------------------------------------------------------
        #region UI Transversal Properties Conversion (Sensor, Sensor/Event Encryption)
        //--------------------------------------------------------------
        /// <summary>
        /// Converts Base Sensor Values to Database Values
        /// </summary>
        protected override void ConvertSensorBasePropertiesToDatabaseValues()
        {
            // Do Encryption Sensors
            // Reset Encrpyted Sensor Index
            EncryptedSensorIndex = 0;

            // Encrypted sensors are only converted on upload when the download created encrypted
            // sensor variants. Regular sensors are always converted.
            if (EncryptedSensorsCreated)
            {
                // Encrypted variants are converted before the regular sensors, starting from the
                // EncryptedSensorIndex reset above. Each call receives the regular sensor count of
                // 96.
                for (int dwCnt = 0; dwCnt < EUROCONCORD_ENCRYPTEDSENSORCOUNT; dwCnt++)
                {
                    // Convert Encrypted Sensor properties
                    ConvertEncryptedSensorSpecificPropertiesToDBValues(dwCnt, EUROCONCORD_SENSORCOUNT);
                }
            }
            // Each regular sensor is passed the partition count, 2.
            for (int dwCnt = 0; dwCnt < EUROCONCORD_SENSORCOUNT; dwCnt++)
            {
                // Convert regular sensor
                ConvertSensorSpecificPropertiesToDBValues(dwCnt, EUROCONCORD_PARTITIONCOUNT);
            }
        }
        //--------------------------------------------------------------
        /// <summary>
        /// Converts Database Sensor Values to Base Values
        /// </summary>
        protected override void ConvertSensorDatabaseValuesToBaseProperties()
        {
            // Do Encryption Event Sensors
            // Reset Encrpyted Sensor Index
            EncryptedSensorIndex = 0;

            // Assume No Encrypted Sensors Were Created in the
            // Main Part to Start
            EncryptedSensorsCreated = false;

            // Convert Regular Sensor
            for (int dwCnt = 0; dwCnt < EUROCONCORD_SENSORCOUNT; dwCnt++)
            {
                // The regular pass must come first. EncryptedSensorsCreated is cleared above and
                // tested only after this loop, so within this method only this loop can set it.
                ConvertSensorSpecificDBValuesToProperties(dwCnt, EUROCONCORD_PARTITIONCOUNT, EUROCONCORD_SENSORCOUNT);
            }

            // Convert Encryption Event values ONLY if we created encrypted 
            // Sensor versions
            if (EncryptedSensorsCreated)
            {
                // The 16 encrypted variants are converted only when the regular pass has set the
                // flag.
                for (int dwCnt = 0; dwCnt < EUROCONCORD_ENCRYPTEDSENSORCOUNT; dwCnt++)
                {
                    // Convert Encrypted Sensor properties
                    ConvertEncryptedSensorSpecificDBValuesToProperties(dwCnt);
                }
            }
        }
        //--------------------------------------------------------------
        /// <summary>
        /// Converts Base Event Values to Database Values
        /// </summary>
        protected override void ConvertEventBasePropertiesToDatabaseValues()
        {
            // Revision 1.7 or later walks 250 slots with the 250-slot converter, and anything
            // older walks 100 slots with the older converter. Example: "1.5" compares below 1.7
            // and takes the 100-slot branch.
            if (VersionTryParse(PanelType.Revision).CompareTo(new Version(1, 7)) >= 0)
            {
                for (int dwCnt = 0; dwCnt < EUROCONCORD_EVENTCOUNT250; dwCnt++)
                {
                    ConvertEvent250SpecificPropertiesToDBValues(dwCnt, EUROCONCORD_SENSORCOUNT);
                }
            }
            else
            {
                for (int dwCnt = 0; dwCnt < EUROCONCORD_EVENTCOUNT; dwCnt++)
                {
                    ConvertEventSpecificPropertiesToDBValues(dwCnt, EUROCONCORD_SENSORCOUNT);
                }
            }
        }
        //--------------------------------------------------------------
        /// <summary>
        /// Converts Database Event Values to Base Values
        /// </summary>
        protected override void ConvertEventDatabaseValuesToBaseProperties()
        {
            // The download side also splits at 1.7, but both branches walk 250 slots. The older
            // converter itself discards slots from 100 upward.
            if (VersionTryParse(PanelType.Revision).CompareTo(new Version(1, 7)) >= 0)
            {
                for (int dwCnt = 0; dwCnt < EUROCONCORD_EVENTCOUNT250; dwCnt++)
                {
                    ConvertEvent250SpecificDBValuesToProperties(dwCnt);
                }
            }
            else	// VERSION 1.5 or older
            {
                for (int dwCnt = 0; dwCnt < EUROCONCORD_EVENTCOUNT250; dwCnt++)
                {
                    ConvertEventSpecificDBValuesToProperties(dwCnt);
                }
            }
        }
        #endregion
        //--------------------------------------------------------------
        #region Database Values to Base Conversion (Events)
        //--------------------------------------------------------------
        /// <summary>
        /// Converts Event Specific Base Values to Database Values
        /// </summary>
        /// <param name="eventnum">Event Number</param>
        /// <param name="sensorcount">Sensor Count</param>
        protected override void ConvertEventSpecificPropertiesToDBValues(int eventnum, int sensorcount)
        {
            if (JobProperties == null) return;

            IJobProperty prop = null;

            // Do only the required items (ones that won't be in default panel)
            // Event Desc checked because it is 2nd
            if (JobProperties.Contains(PanelType.ID + "." + DBID_EUROCONCORD_EVENTS +
                                                      "(" + eventnum.ToString() + ")" + "." + DBID_EUROCONCORD_EVENT_DESC))
            {
                // Reuses the event object the download pass stored at this slot; the list must
                // hold an entry at position eventnum.
                EuroConcordEvent ev = EuroConcordEvents[eventnum];
                // The sensor count is stored on the event before
                // ConvertEventPanelValuesToDatabaseValues runs on it.
                ev.SensorCount = sensorcount;
                // These flags record which optional items were present, so that only those items
                // are written back after conversion.
                bool dateExists = false;
                bool sourceExists = false;
                bool partitionExists = false;

                prop = JobProperties[PanelType.ID + "." + DBID_EUROCONCORD_EVENTS +
                                                    "(" + eventnum.ToString() + ")" + "." + DBID_EUROCONCORD_EVENT_DESC];
                // The description is always present here, because its key was the condition for
                // entering this block.
                ev.Desc = prop.Value;
                if (JobProperties.Contains(PanelType.ID + "." + DBID_EUROCONCORD_EVENTS +
                                                      "(" + eventnum.ToString() + ")" + "." + DBID_EUROCONCORD_EVENT_DATE))
                {
                    dateExists = true;
                    prop = JobProperties[PanelType.ID + "." + DBID_EUROCONCORD_EVENTS +
                                                            "(" + eventnum.ToString() + ")" + "." + DBID_EUROCONCORD_EVENT_DATE];
                    ev.Date = prop.Value;
                }
                if (JobProperties.Contains(PanelType.ID + "." + DBID_EUROCONCORD_EVENTS +
                                                      "(" + eventnum.ToString() + ")" + "." + DBID_EUROCONCORD_EVENT_SOURCE))
                {
                    sourceExists = true;
                    prop = JobProperties[PanelType.ID + "." + DBID_EUROCONCORD_EVENTS +
                                                            "(" + eventnum.ToString() + ")" + "." + DBID_EUROCONCORD_EVENT_SOURCE];
                    ev.Source = prop.Value;
                }
                if (JobProperties.Contains(PanelType.ID + "." + DBID_EUROCONCORD_EVENTS +
                                                      "(" + eventnum.ToString() + ")" + "." + DBID_EUROCONCORD_EVENT_PARTITION))
                {
                    partitionExists = true;
                    prop = JobProperties[PanelType.ID + "." + DBID_EUROCONCORD_EVENTS +
                                                            "(" + eventnum.ToString() + ")" + "." + DBID_EUROCONCORD_EVENT_PARTITION];
                    ev.Partition = prop.Value;
                }
                if (JobProperties.Contains(PanelType.ID + "." + DBID_EUROCONCORD_EVENTS +
                                                        "(" + eventnum.ToString() + ")" + "." + DBID_EUROCONCORD_EVENT_TIMESTRING))
                {
                    prop = JobProperties[PanelType.ID + "." + DBID_EUROCONCORD_EVENTS +
                                                            "(" + eventnum.ToString() + ")" + "." + DBID_EUROCONCORD_EVENT_TIMESTRING];
                    ev.Time = prop.Value;
                    // Time is read into the event and then dropped from the property set, so no
                    // Time item is left for the database values.
                    JobProperties.Remove(prop.Key);
                }

                // Converts the collected values on the event; the results are then written back
                // into the same keys they were read from.
                ev.ConvertEventPanelValuesToDatabaseValues();
                JobProperties[PanelType.ID + "." + DBID_EUROCONCORD_EVENTS + "(" + eventnum.ToString() + ")"
                                    + "." + DBID_EUROCONCORD_EVENT_DESC].Value = ev.Desc;
                if (dateExists)
                {
                    JobProperties[PanelType.ID + "." + DBID_EUROCONCORD_EVENTS + "(" + eventnum.ToString() + ")"
                                        + "." + DBID_EUROCONCORD_EVENT_DATE].Value = ev.Date;
                }
                if (sourceExists)
                {
                    JobProperties[PanelType.ID + "." + DBID_EUROCONCORD_EVENTS + "(" + eventnum.ToString() + ")"
                                        + "." + DBID_EUROCONCORD_EVENT_SOURCE].Value = ev.Source;
                }
                if (partitionExists)
                {
                    JobProperties[PanelType.ID + "." + DBID_EUROCONCORD_EVENTS + "(" + eventnum.ToString() + ")"
                                        + "." + DBID_EUROCONCORD_EVENT_PARTITION].Value = ev.Partition;
                }
                // Any of the five number and arm-level items missing from the set is added from
                // the event's value with PROPERTY_ACTION_REMOVE. This restores the items the
                // download converter deleted for this slot.
                if (!JobProperties.Contains(PanelType.ID + "." + DBID_EUROCONCORD_EVENTS +
                                                      "(" + eventnum.ToString() + ")" + "." + DBID_EUROCONCORD_EVENT_SENSORNUMBER))
                {
                    prop = new JobProperty(PanelType.ID + "." + DBID_EUROCONCORD_EVENTS + "(" + eventnum.ToString() + ")"
                                                + "." + DBID_EUROCONCORD_EVENT_SENSORNUMBER, ev.SensorNumber,
                                                RemotingJobServer.PROPERTYACTION.PROPERTY_ACTION_REMOVE);
                    JobProperties.Add(prop);
                }
                if (!JobProperties.Contains(PanelType.ID + "." + DBID_EUROCONCORD_EVENTS +
                                                      "(" + eventnum.ToString() + ")" + "." + DBID_EUROCONCORD_EVENT_USERNUMBER))
                {
                    prop = new JobProperty(PanelType.ID + "." + DBID_EUROCONCORD_EVENTS + "(" + eventnum.ToString() + ")"
                                                + "." + DBID_EUROCONCORD_EVENT_USERNUMBER, ev.UserNumber,
                                                RemotingJobServer.PROPERTYACTION.PROPERTY_ACTION_REMOVE);
                    JobProperties.Add(prop);
                }
                if (!JobProperties.Contains(PanelType.ID + "." + DBID_EUROCONCORD_EVENTS +
                                                      "(" + eventnum.ToString() + ")" + "." + DBID_EUROCONCORD_EVENT_SENSORACTION))
                {
                    prop = new JobProperty(PanelType.ID + "." + DBID_EUROCONCORD_EVENTS + "(" + eventnum.ToString() + ")"
                                                + "." + DBID_EUROCONCORD_EVENT_SENSORACTION, ev.SensorAction,
                                                RemotingJobServer.PROPERTYACTION.PROPERTY_ACTION_REMOVE);
                    JobProperties.Add(prop);
                }
                if (!JobProperties.Contains(PanelType.ID + "." + DBID_EUROCONCORD_EVENTS +
                                                      "(" + eventnum.ToString() + ")" + "." + DBID_EUROCONCORD_EVENT_PREVARMLEVEL))
                {
                    prop = new JobProperty(PanelType.ID + "." + DBID_EUROCONCORD_EVENTS + "(" + eventnum.ToString() + ")"
                                                + "." + DBID_EUROCONCORD_EVENT_PREVARMLEVEL, ev.PrevArmLevel,
                                                RemotingJobServer.PROPERTYACTION.PROPERTY_ACTION_REMOVE);
                    JobProperties.Add(prop);
                }
                if (!JobProperties.Contains(PanelType.ID + "." + DBID_EUROCONCORD_EVENTS +
                                                      "(" + eventnum.ToString() + ")" + "." + DBID_EUROCONCORD_EVENT_CURRARMLEVEL))
                {
                    prop = new JobProperty(PanelType.ID + "." + DBID_EUROCONCORD_EVENTS + "(" + eventnum.ToString() + ")"
                                                + "." + DBID_EUROCONCORD_EVENT_CURRARMLEVEL, ev.CurrArmLevel,
                                                RemotingJobServer.PROPERTYACTION.PROPERTY_ACTION_REMOVE);
                    JobProperties.Add(prop);
                }

                // Convert Value and Store
                EuroConcordEvents[(int)eventnum] = ev;
            }
        }
        //--------------------------------------------------------------
        /// <summary>
        /// Converts Database Event Specific Values to Base Values
        /// </summary>
        /// <param name="eventnum">Event Number</param>
        protected override void ConvertEventSpecificDBValuesToProperties(int eventnum)
        {
            if (JobProperties == null) return;

            IJobProperty prop = null;

            // Do only the required items (ones that won't be in default panel)
            // Event Dec must be first in case we are testing for an event.
            if (JobProperties.Contains(PanelType.ID + "." + DBID_EUROCONCORD_EVENTS +
                                                  "(" + eventnum.ToString() + ")" + "." + DBID_EUROCONCORD_EVENT_DESC))
            {
                // Slots 0 to 99 get a fresh event object appended to EuroConcordEvents, one for
                // each slot with a description, in the order the slots are visited.
                if (eventnum < EUROCONCORD_EVENTCOUNT)
                {
                    EuroConcordEvent ev = new EuroConcordEvent();

                    if (!JobProperties.Contains(PanelType.ID + "." + DBID_EUROCONCORD_EVENTS +
                                                          "(" + eventnum.ToString() + ")" + "." + DBID_EUROCONCORD_EVENT_TIMESTRING))
                    {
                        // If no Time item exists, one is added carrying the new event's Time value
                        // with PROPERTY_ACTION_REMOVE. The upload converter then finds one to read
                        // and delete.
                        prop = new JobProperty(PanelType.ID + "." + DBID_EUROCONCORD_EVENTS + "(" + eventnum.ToString() + ")"
                                                    + "." + DBID_EUROCONCORD_EVENT_TIMESTRING, ev.Time, RemotingJobServer.PROPERTYACTION.PROPERTY_ACTION_REMOVE);
                        JobProperties.Add(prop);
                    }

                    EuroConcordEvents.Add(ev);
                }
                else
                {
                    // Slots 100 and up are reached because the caller walks 250 slots. They lose
                    // their date, description, source and partition items and get no event object.
                    if (JobProperties.Contains(PanelType.ID + "." + DBID_EUROCONCORD_EVENTS +
                                              "(" + eventnum.ToString() + ")" + "." + DBID_EUROCONCORD_EVENT_DATE))
                    {
                        JobProperties.Remove(PanelType.ID + "." + DBID_EUROCONCORD_EVENTS +
                                                  "(" + eventnum.ToString() + ")" + "." + DBID_EUROCONCORD_EVENT_DATE);
                    }
                    if (JobProperties.Contains(PanelType.ID + "." + DBID_EUROCONCORD_EVENTS +
                                              "(" + eventnum.ToString() + ")" + "." + DBID_EUROCONCORD_EVENT_DESC))
                    {
                        JobProperties.Remove(PanelType.ID + "." + DBID_EUROCONCORD_EVENTS +
                                                  "(" + eventnum.ToString() + ")" + "." + DBID_EUROCONCORD_EVENT_DESC);
                    }
                    if (JobProperties.Contains(PanelType.ID + "." + DBID_EUROCONCORD_EVENTS +
                                              "(" + eventnum.ToString() + ")" + "." + DBID_EUROCONCORD_EVENT_SOURCE))
                    {
                        JobProperties.Remove(PanelType.ID + "." + DBID_EUROCONCORD_EVENTS +
                                                  "(" + eventnum.ToString() + ")" + "." + DBID_EUROCONCORD_EVENT_SOURCE);
                    }
                    if (JobProperties.Contains(PanelType.ID + "." + DBID_EUROCONCORD_EVENTS +
                                              "(" + eventnum.ToString() + ")" + "." + DBID_EUROCONCORD_EVENT_PARTITION))
                    {
                        JobProperties.Remove(PanelType.ID + "." + DBID_EUROCONCORD_EVENTS +
                                                  "(" + eventnum.ToString() + ")" + "." + DBID_EUROCONCORD_EVENT_PARTITION);
                    }
                }
                // For every slot with a description, below 100 or not, the five number and
                // arm-level items are removed. The upload side re-adds any that are missing for
                // slots it walks.
                if (JobProperties.Contains(PanelType.ID + "." + DBID_EUROCONCORD_EVENTS +
                                                "(" + eventnum.ToString() + ")" + "." + DBID_EUROCONCORD_EVENT_SENSORNUMBER))
                {
                    JobProperties.Remove(PanelType.ID + "." + DBID_EUROCONCORD_EVENTS +
                                            "(" + eventnum.ToString() + ")" + "." + DBID_EUROCONCORD_EVENT_SENSORNUMBER);
                }
                if (JobProperties.Contains(PanelType.ID + "." + DBID_EUROCONCORD_EVENTS +
                                                "(" + eventnum.ToString() + ")" + "." + DBID_EUROCONCORD_EVENT_USERNUMBER))
                {
                    JobProperties.Remove(PanelType.ID + "." + DBID_EUROCONCORD_EVENTS +
                                            "(" + eventnum.ToString() + ")" + "." + DBID_EUROCONCORD_EVENT_USERNUMBER);
                }
                if (JobProperties.Contains(PanelType.ID + "." + DBID_EUROCONCORD_EVENTS +
                                                "(" + eventnum.ToString() + ")" + "." + DBID_EUROCONCORD_EVENT_SENSORACTION))
                {
                    JobProperties.Remove(PanelType.ID + "." + DBID_EUROCONCORD_EVENTS +
                                            "(" + eventnum.ToString() + ")" + "." + DBID_EUROCONCORD_EVENT_SENSORACTION);
                }
                if (JobProperties.Contains(PanelType.ID + "." + DBID_EUROCONCORD_EVENTS +
                                                "(" + eventnum.ToString() + ")" + "." + DBID_EUROCONCORD_EVENT_PREVARMLEVEL))
                {
                    JobProperties.Remove(PanelType.ID + "." + DBID_EUROCONCORD_EVENTS +
                                            "(" + eventnum.ToString() + ")" + "." + DBID_EUROCONCORD_EVENT_PREVARMLEVEL);
                }
                if (JobProperties.Contains(PanelType.ID + "." + DBID_EUROCONCORD_EVENTS +
                                                "(" + eventnum.ToString() + ")" + "." + DBID_EUROCONCORD_EVENT_CURRARMLEVEL))
                {
                    JobProperties.Remove(PanelType.ID + "." + DBID_EUROCONCORD_EVENTS +
                                            "(" + eventnum.ToString() + ")" + "." + DBID_EUROCONCORD_EVENT_CURRARMLEVEL);
                }
            }
        }
        //--------------------------------------------------------------
        protected virtual void ConvertEvent250SpecificPropertiesToDBValues(int eventnum, int sensorcount)
        {
            if (JobProperties == null) return;

            IJobProperty prop = null;

            // Do only the required items (ones that won't be in default panel) - EVENT DESC
            // MUST BE FIRST
            if (JobProperties.Contains(PanelType.ID + "." + DBID_EUROCONCORD_EVENTS_250 +
                                                  "(" + eventnum.ToString() + ")" + "." + DBID_EUROCONCORD_EVENT_DESC))
            {
                // Follows the same steps as the older upload converter, but reads from the
                // Events_250 keys and writes the results under the DBID_EUROCONCORD_EVENTS keys,
                // moving each item back.
                EuroConcordEvent ev = EuroConcordEvents[eventnum];
                ev.SensorCount = sensorcount;
                bool dateExists = false;
                bool sourceExists = false;
                bool partitionExists = false;

                // Handle event description
                // -------------------------------------------------------------------
                prop = JobProperties[PanelType.ID + "." + DBID_EUROCONCORD_EVENTS_250 +
                                     "(" + eventnum.ToString() + ")" + "." + DBID_EUROCONCORD_EVENT_DESC];
                ev.Desc = prop.Value;

                // Handle event date
                // -------------------------------------------------------------------
                if (JobProperties.Contains(PanelType.ID + "." + DBID_EUROCONCORD_EVENTS_250 +
                                           "(" + eventnum.ToString() + ")" + "." + DBID_EUROCONCORD_EVENT_DATE))
                {
                    dateExists = true;
                    prop = JobProperties[PanelType.ID + "." + DBID_EUROCONCORD_EVENTS_250 +
                                         "(" + eventnum.ToString() + ")" + "." + DBID_EUROCONCORD_EVENT_DATE];
                    ev.Date = prop.Value;
                }

                // Handle event source
                // -------------------------------------------------------------------
                if (JobProperties.Contains(PanelType.ID + "." + DBID_EUROCONCORD_EVENTS_250 +
                                           "(" + eventnum.ToString() + ")" + "." + DBID_EUROCONCORD_EVENT_SOURCE))
                {
                    sourceExists = true;
                    prop = JobProperties[PanelType.ID + "." + DBID_EUROCONCORD_EVENTS_250 +
                                         "(" + eventnum.ToString() + ")" + "." + DBID_EUROCONCORD_EVENT_SOURCE];
                    ev.Source = prop.Value;
                }

                // Handle event partition
                // -------------------------------------------------------------------
                if (JobProperties.Contains(PanelType.ID + "." + DBID_EUROCONCORD_EVENTS_250 +
                                           "(" + eventnum.ToString() + ")" + "." + DBID_EUROCONCORD_EVENT_PARTITION))
                {
                    partitionExists = true;
                    prop = JobProperties[PanelType.ID + "." + DBID_EUROCONCORD_EVENTS_250 +
                                         "(" + eventnum.ToString() + ")" + "." + DBID_EUROCONCORD_EVENT_PARTITION];
                    ev.Partition = prop.Value;
                }

                if (JobProperties.Contains(PanelType.ID + "." + DBID_EUROCONCORD_EVENTS_250 +
                                           "(" + eventnum.ToString() + ")" + "." + DBID_EUROCONCORD_EVENT_TIMESTRING))
                {
                    prop = JobProperties[PanelType.ID + "." + DBID_EUROCONCORD_EVENTS_250 +
                                         "(" + eventnum.ToString() + ")" + "." + DBID_EUROCONCORD_EVENT_TIMESTRING];
                    ev.Time = prop.Value;
                    JobProperties.Remove(prop.Key);
                }

                ev.ConvertEventPanelValuesToDatabaseValues();

                // Set Event Description
                prop = new JobProperty(PanelType.ID + "." + DBID_EUROCONCORD_EVENTS + "(" + eventnum.ToString() + ")"
                                            + "." + DBID_EUROCONCORD_EVENT_DESC, ev.Desc,
                                            RemotingJobServer.PROPERTYACTION.PROPERTY_ACTION_REMOVE);
                // Each converted item is added under the database-side key with
                // PROPERTY_ACTION_REMOVE, and then the Events_250 key it came from is removed.
                JobProperties.Add(prop);
                // Remove Old Property
                JobProperties.Remove(PanelType.ID + "." + DBID_EUROCONCORD_EVENTS_250 + "(" + eventnum.ToString() + ")"
                                            + "." + DBID_EUROCONCORD_EVENT_DESC);

                // Set Event Date
                if (dateExists)
                {
                    prop = new JobProperty(PanelType.ID + "." + DBID_EUROCONCORD_EVENTS + "(" + eventnum.ToString() + ")"
                                                + "." + DBID_EUROCONCORD_EVENT_DATE, ev.Date,
                                                RemotingJobServer.PROPERTYACTION.PROPERTY_ACTION_REMOVE);
                    JobProperties.Add(prop);
                    // Remove Old Property
                    JobProperties.Remove(PanelType.ID + "." + DBID_EUROCONCORD_EVENTS_250 + "(" + eventnum.ToString() + ")"
                                            + "." + DBID_EUROCONCORD_EVENT_DATE);
                }

                // Set Event Source
                if (sourceExists)
                {
                    prop = new JobProperty(PanelType.ID + "." + DBID_EUROCONCORD_EVENTS + "(" + eventnum.ToString() + ")"
                                                + "." + DBID_EUROCONCORD_EVENT_SOURCE, ev.Source,
                                                RemotingJobServer.PROPERTYACTION.PROPERTY_ACTION_REMOVE);
                    JobProperties.Add(prop);
                    // Remove Old Property
                    JobProperties.Remove(PanelType.ID + "." + DBID_EUROCONCORD_EVENTS_250 + "(" + eventnum.ToString() + ")"
                                            + "." + DBID_EUROCONCORD_EVENT_SOURCE);
                }

                // Set Event Partition
                if (partitionExists)
                {
                    prop = new JobProperty(PanelType.ID + "." + DBID_EUROCONCORD_EVENTS + "(" + eventnum.ToString() + ")"
                                                + "." + DBID_EUROCONCORD_EVENT_PARTITION, ev.Partition,
                                                RemotingJobServer.PROPERTYACTION.PROPERTY_ACTION_REMOVE);
                    JobProperties.Add(prop);
                    // Remove Old Property
                    JobProperties.Remove(PanelType.ID + "." + DBID_EUROCONCORD_EVENTS_250 + "(" + eventnum.ToString() + ")"
                                            + "." + DBID_EUROCONCORD_EVENT_PARTITION);
                }

                // After the move, any of the five number and arm-level items missing under the
                // database-side keys are added from the event object, as in the older converter.
                if (!JobProperties.Contains(PanelType.ID + "." + DBID_EUROCONCORD_EVENTS +
                                                      "(" + eventnum.ToString() + ")" + "." + DBID_EUROCONCORD_EVENT_SENSORNUMBER))
                {
                    prop = new JobProperty(PanelType.ID + "." + DBID_EUROCONCORD_EVENTS + "(" + eventnum.ToString() + ")"
                        + "." + DBID_EUROCONCORD_EVENT_SENSORNUMBER, ev.SensorNumber, RemotingJobServer.PROPERTYACTION.PROPERTY_ACTION_REMOVE);
                    JobProperties.Add(prop);
                }
                if (!JobProperties.Contains(PanelType.ID + "." + DBID_EUROCONCORD_EVENTS +
                                                      "(" + eventnum.ToString() + ")" + "." + DBID_EUROCONCORD_EVENT_USERNUMBER))
                {
                    prop = new JobProperty(PanelType.ID + "." + DBID_EUROCONCORD_EVENTS + "(" + eventnum.ToString() + ")"
                                                + "." + DBID_EUROCONCORD_EVENT_USERNUMBER, ev.UserNumber,
                                                RemotingJobServer.PROPERTYACTION.PROPERTY_ACTION_REMOVE);
                    JobProperties.Add(prop);
                }
                if (!JobProperties.Contains(PanelType.ID + "." + DBID_EUROCONCORD_EVENTS +
                                                      "(" + eventnum.ToString() + ")" + "." + DBID_EUROCONCORD_EVENT_SENSORACTION))
                {
                    prop = new JobProperty(PanelType.ID + "." + DBID_EUROCONCORD_EVENTS + "(" + eventnum.ToString() + ")"
                                                + "." + DBID_EUROCONCORD_EVENT_SENSORACTION, ev.SensorAction,
                                                RemotingJobServer.PROPERTYACTION.PROPERTY_ACTION_REMOVE);
                    JobProperties.Add(prop);
                }
                if (!JobProperties.Contains(PanelType.ID + "." + DBID_EUROCONCORD_EVENTS +
                                                      "(" + eventnum.ToString() + ")" + "." + DBID_EUROCONCORD_EVENT_PREVARMLEVEL))
                {
                    prop = new JobProperty(PanelType.ID + "." + DBID_EUROCONCORD_EVENTS + "(" + eventnum.ToString() + ")"
                                                + "." + DBID_EUROCONCORD_EVENT_PREVARMLEVEL, ev.PrevArmLevel,
                                                RemotingJobServer.PROPERTYACTION.PROPERTY_ACTION_REMOVE);
                    JobProperties.Add(prop);
                }
                if (!JobProperties.Contains(PanelType.ID + "." + DBID_EUROCONCORD_EVENTS +
                                                      "(" + eventnum.ToString() + ")" + "." + DBID_EUROCONCORD_EVENT_CURRARMLEVEL))
                {
                    prop = new JobProperty(PanelType.ID + "." + DBID_EUROCONCORD_EVENTS + "(" + eventnum.ToString() + ")"
                                                + "." + DBID_EUROCONCORD_EVENT_CURRARMLEVEL, ev.CurrArmLevel,
                                                RemotingJobServer.PROPERTYACTION.PROPERTY_ACTION_REMOVE);
                    JobProperties.Add(prop);
                }

                // Convert Value and Store
                EuroConcordEvents[(int)eventnum] = ev;
            }
        }
        //--------------------------------------------------------------
        /// <summary>
        /// Converts Database Event Specific Values to Base Values
        /// </summary>
        /// <param name="eventnum">Event Number</param>
        protected virtual void ConvertEvent250SpecificDBValuesToProperties(int eventnum)
        {
            if (JobProperties == null) return;

            IJobProperty prop = null;

            // Do only the required items (ones that won't be in default panel)
            // Event Dec must be first since 0 == false.
            if (JobProperties.Contains(PanelType.ID + "." + DBID_EUROCONCORD_EVENTS +
                                                  "(" + eventnum.ToString() + ")" + "." + DBID_EUROCONCORD_EVENT_DESC))
            {
                // Add Time if it doesn't exist before it is removed below
                EuroConcordEvent ev = new EuroConcordEvent();
                // Only slots with a database-side description get here. A Time item is added under
                // the Events_250 key, holding the fresh event's Time value, if none exists yet.
                if (!JobProperties.Contains(PanelType.ID + "." + DBID_EUROCONCORD_EVENTS_250 +
                                                      "(" + eventnum.ToString() + ")" + "." + DBID_EUROCONCORD_EVENT_TIMESTRING))
                {
                    prop = new JobProperty(PanelType.ID + "." + DBID_EUROCONCORD_EVENTS_250 + "(" + eventnum.ToString() + ")" + "."
                                                + DBID_EUROCONCORD_EVENT_TIMESTRING, ev.Time, RemotingJobServer.PROPERTYACTION.PROPERTY_ACTION_REMOVE);
                    JobProperties.Add(prop);
                }

                // Remove old properties
                if (JobProperties.Contains(PanelType.ID + "." + DBID_EUROCONCORD_EVENTS +
                                                      "(" + eventnum.ToString() + ")" + "." + DBID_EUROCONCORD_EVENT_SENSORNUMBER))
                {
                    // The five number and arm-level items are removed from the database-side keys.
                    // The 250-slot upload converter re-adds any that are missing.
                    JobProperties.Remove(PanelType.ID + "." + DBID_EUROCONCORD_EVENTS +
                                            "(" + eventnum.ToString() + ")" + "." + DBID_EUROCONCORD_EVENT_SENSORNUMBER);
                }
                if (JobProperties.Contains(PanelType.ID + "." + DBID_EUROCONCORD_EVENTS +
                                                      "(" + eventnum.ToString() + ")" + "." + DBID_EUROCONCORD_EVENT_USERNUMBER))
                {
                    JobProperties.Remove(PanelType.ID + "." + DBID_EUROCONCORD_EVENTS +
                                            "(" + eventnum.ToString() + ")" + "." + DBID_EUROCONCORD_EVENT_USERNUMBER);
                }
                if (JobProperties.Contains(PanelType.ID + "." + DBID_EUROCONCORD_EVENTS +
                                                      "(" + eventnum.ToString() + ")" + "." + DBID_EUROCONCORD_EVENT_SENSORACTION))
                {
                    JobProperties.Remove(PanelType.ID + "." + DBID_EUROCONCORD_EVENTS +
                                            "(" + eventnum.ToString() + ")" + "." + DBID_EUROCONCORD_EVENT_SENSORACTION);
                }
                if (JobProperties.Contains(PanelType.ID + "." + DBID_EUROCONCORD_EVENTS +
                                                      "(" + eventnum.ToString() + ")" + "." + DBID_EUROCONCORD_EVENT_PREVARMLEVEL))
                {
                    JobProperties.Remove(PanelType.ID + "." + DBID_EUROCONCORD_EVENTS +
                                            "(" + eventnum.ToString() + ")" + "." + DBID_EUROCONCORD_EVENT_PREVARMLEVEL);
                }
                if (JobProperties.Contains(PanelType.ID + "." + DBID_EUROCONCORD_EVENTS +
                                                      "(" + eventnum.ToString() + ")" + "." + DBID_EUROCONCORD_EVENT_CURRARMLEVEL))
                {
                    JobProperties.Remove(PanelType.ID + "." + DBID_EUROCONCORD_EVENTS +
                                            "(" + eventnum.ToString() + ")" + "." + DBID_EUROCONCORD_EVENT_CURRARMLEVEL);
                }

                // Handle event date
                // -------------------------------------------------------------------
                if (JobProperties.Contains(PanelType.ID + "." + DBID_EUROCONCORD_EVENTS +
                                                      "(" + eventnum.ToString() + ")" + "." + DBID_EUROCONCORD_EVENT_DATE))
                {
                    // Date, source and partition are each moved into the Events_250 group. The
                    // database-side key is removed and, if the Events_250 key is absent, a new one
                    // is added holding the matching value of ev, with PROPERTY_ACTION_REMOVE.
                    JobProperties.Remove(PanelType.ID + "." + DBID_EUROCONCORD_EVENTS +
                                              "(" + eventnum.ToString() + ")" + "." + DBID_EUROCONCORD_EVENT_DATE);
                    if (!JobProperties.Contains(PanelType.ID + "." + DBID_EUROCONCORD_EVENTS_250 +
                                                          "(" + eventnum.ToString() + ")" + "." + DBID_EUROCONCORD_EVENT_DATE))
                    {
                        prop = new JobProperty(PanelType.ID + "." + DBID_EUROCONCORD_EVENTS_250 + "(" + eventnum.ToString() + ")"
                                                    + "." + DBID_EUROCONCORD_EVENT_DATE, ev.Date, RemotingJobServer.PROPERTYACTION.PROPERTY_ACTION_REMOVE);
                        JobProperties.Add(prop);
                    }
                }

                // Handle event source
                // -------------------------------------------------------------------
                if (JobProperties.Contains(PanelType.ID + "." + DBID_EUROCONCORD_EVENTS +
                                                      "(" + eventnum.ToString() + ")" + "." + DBID_EUROCONCORD_EVENT_SOURCE))
                {
                    JobProperties.Remove(PanelType.ID + "." + DBID_EUROCONCORD_EVENTS +
                                              "(" + eventnum.ToString() + ")" + "." + DBID_EUROCONCORD_EVENT_SOURCE);
                    if (!JobProperties.Contains(PanelType.ID + "." + DBID_EUROCONCORD_EVENTS_250 +
                                                          "(" + eventnum.ToString() + ")" + "." + DBID_EUROCONCORD_EVENT_SOURCE))
                    {
                        prop = new JobProperty(PanelType.ID + "." + DBID_EUROCONCORD_EVENTS_250 + "(" + eventnum.ToString() + ")"
                                                    + "." + DBID_EUROCONCORD_EVENT_SOURCE, ev.Source, RemotingJobServer.PROPERTYACTION.PROPERTY_ACTION_REMOVE);
                        JobProperties.Add(prop);
                    }
                }

                // Handle event partition
                // -------------------------------------------------------------------
                if (JobProperties.Contains(PanelType.ID + "." + DBID_EUROCONCORD_EVENTS +
                                                      "(" + eventnum.ToString() + ")" + "." + DBID_EUROCONCORD_EVENT_PARTITION))
                {
                    JobProperties.Remove(PanelType.ID + "." + DBID_EUROCONCORD_EVENTS +
                                              "(" + eventnum.ToString() + ")" + "." + DBID_EUROCONCORD_EVENT_PARTITION);
                    if (!JobProperties.Contains(PanelType.ID + "." + DBID_EUROCONCORD_EVENTS_250 +
                                                          "(" + eventnum.ToString() + ")" + "." + DBID_EUROCONCORD_EVENT_PARTITION))
                    {
                        prop = new JobProperty(PanelType.ID + "." + DBID_EUROCONCORD_EVENTS_250 + "(" + eventnum.ToString() + ")"
                                                    + "." + DBID_EUROCONCORD_EVENT_PARTITION, ev.Partition, RemotingJobServer.PROPERTYACTION.PROPERTY_ACTION_REMOVE);
                        JobProperties.Add(prop);
                    }
                }
                // Handle event description
                // -------------------------------------------------------------------
                JobProperties.Remove(PanelType.ID + "." + DBID_EUROCONCORD_EVENTS +
                                          "(" + eventnum.ToString() + ")" + "." + DBID_EUROCONCORD_EVENT_DESC);
                // The description is handled last and removed without a check, since its presence
                // was the entry condition. Its Events_250 counterpart is added in the same way as
                // the other items.
                if (!JobProperties.Contains(PanelType.ID + "." + DBID_EUROCONCORD_EVENTS_250 +
                                                      "(" + eventnum.ToString() + ")" + "." + DBID_EUROCONCORD_EVENT_DESC))
                {
                    prop = new JobProperty(PanelType.ID + "." + DBID_EUROCONCORD_EVENTS_250 + "(" + eventnum.ToString() + ")" + "."
                                                + DBID_EUROCONCORD_EVENT_DESC, ev.Desc, RemotingJobServer.PROPERTYACTION.PROPERTY_ACTION_REMOVE);
                    JobProperties.Add(prop);
                }

                // Appended in slot order, as in the older download converter.
                EuroConcordEvents.Add(ev);
            }
        }
        #endregion
        //--------------------------------------------------------------
        #region Protocol Accounts Conversion (UserCodes, Partition Codes, Global Codes, Schedules)
        //--------------------------------------------------------------
        /// <summary>
        /// Converts Base Values to Database Values
        /// </summary>
        protected virtual void ConvertAudioVerificationBasePropertiesToDataBaseValues()
        {
            if (JobProperties == null) return;

            IJobProperty prop = null;
            // AudioVerification remove passcode prefix string
            if (JobProperties.Contains(PanelType.ID + "." + DBID_EUROCONCORD_PARTAV +
                                                 "." + DBID_EUROCONCORD_PARTAV_ACCESSCODE))
            {
                prop = JobProperties[PanelType.ID + "." + DBID_EUROCONCORD_PARTAV +
                                    "." + DBID_EUROCONCORD_PARTAV_ACCESSCODE];
                // On upload, a six-character audio verification access code loses its first
                // character, e.g. "012345" becomes "12345".
                ConvertPanelCodeToDBCode(prop);
            }
        }
        //--------------------------------------------------------------
        /// <summary>
        /// Converts Database Values to Base Values
        /// </summary>
        protected virtual void ConvertAudioVerificationDataBaseValuesToBaseProperties()
        {
            if (JobProperties == null) return;

            IJobProperty prop = null;
            // AudioVerification add passcode prefix string
            if (JobProperties.Contains(PanelType.ID + "." + DBID_EUROCONCORD_PARTAV +
                                               "." + DBID_EUROCONCORD_PARTAV_ACCESSCODE))
            {
                prop = JobProperties[PanelType.ID + "." + DBID_EUROCONCORD_PARTAV + "." + DBID_EUROCONCORD_PARTAV_ACCESSCODE];
                // On download, a code shorter than six characters gains a leading "0", e.g.
                // "12345" becomes "012345".
                ConvertDBCodeToPanelCode(prop);
            }
        }
        //--------------------------------------------------------------
        /// <summary>
        /// Converts Base Values to Database Values
        /// </summary>
        protected override void ConvertUserCodesBasePropertiesToDataBaseValues()
        {
            if (JobProperties == null) return;

            // Do All UserCode Codes
            for (int dwCnt = 0; dwCnt < EUROCONCORD_ACCESSCODECOUNT; ++dwCnt)
            {
                // Converts each of the 43 user slots first, then the system master code, which
                // sits outside the indexed group.
                ConvertUserCodesSpecificValuesToDBValues(dwCnt);
            }

            IJobProperty prop = null;
            // Convert SystemMaster Code Prefix
            if (JobProperties.Contains(PanelType.ID + "." + DBID_EUROCONCORD_SYSMASTERCODES +
                                                "." + DBID_EUROCONCORD_SYSMASTERCODES_CODE))
            {
                // The system master code has no slot index and gets the same six-character drop as
                // the user codes.
                prop = JobProperties[PanelType.ID + "." + DBID_EUROCONCORD_SYSMASTERCODES + "." + DBID_EUROCONCORD_SYSMASTERCODES_CODE];
                ConvertPanelCodeToDBCode(prop);
            }
        }
        //--------------------------------------------------------------
        /// <summary>
        /// Converts Database Values to Base Values
        /// </summary>
        protected override void ConvertUserCodesDataBaseValuesToBaseProperties()
        {
            int dwCnt;
            // Do All UserCodes
            for (dwCnt = 0; dwCnt < EUROCONCORD_ACCESSCODECOUNT; ++dwCnt)
            {
                // The per-user loop runs before the null check below; each per-user call has its
                // own guard.
                ConvertUserCodesSpecificDBValuesToValues(dwCnt);
            }

            if (JobProperties == null) return;

            IJobProperty prop = null;
            // Convert SystemMaster Code Prefix
            if (JobProperties.Contains(PanelType.ID + "." + DBID_EUROCONCORD_SYSMASTERCODES +
                                             "." + DBID_EUROCONCORD_SYSMASTERCODES_CODE))
            {
                prop = JobProperties[PanelType.ID + "." + DBID_EUROCONCORD_SYSMASTERCODES + "." +
                                     DBID_EUROCONCORD_SYSMASTERCODES_CODE];
                // The system master code gets the leading "0" once all user slots are done.
                ConvertDBCodeToPanelCode(prop);
            }
        }
        //--------------------------------------------------------------
        protected override void ConvertUserCodesSpecificDBValuesToValues(int user)
        {
            if (JobProperties == null) return;

            IJobProperty prop = null;
            IJobProperty prop2 = null;

            if (JobProperties.Contains(PanelType.ID + "." + DBID_EUROCONCORD_USERCODES + "(" + user.ToString() + ")" + "." +
                // Convert UserCode Code Prefix
                                                DBID_EUROCONCORD_USERCODES_CODE))
            {
                prop = JobProperties[PanelType.ID + "." + DBID_EUROCONCORD_USERCODES + "(" + user.ToString() + ")" + "." +
                                                                        DBID_EUROCONCORD_USERCODES_CODE];
                // Adds the leading "0" to this user's code when it is shorter than six characters.
                ConvertDBCodeToPanelCode(prop);
            }

            if (JobProperties.Contains(PanelType.ID + "." + DBID_EUROCONCORD_USERCODES + "(" + user.ToString() + ")" + "." +
                // Convert UserCode Partition
                                                DBID_EUROCONCORD_USERCODEPARTITION))
            {
                prop = JobProperties[PanelType.ID + "." + DBID_EUROCONCORD_USERCODES + "(" + user.ToString() + ")" + "." +
                                                                        DBID_EUROCONCORD_USERCODEPARTITION];
                // Converts the partition value on the fetched property, then writes it back
                // through the collection indexer under the same key.
                ConvertDBCodePartitionToPanelPartition(prop);
                // Replace Value
                JobProperties[prop.Key].Value = prop.Value;
                // For user 42, the converted partition is moved to the
                // DBID_EUROCONCORD_USERCODE42PARTITION key, keeping its value and action, and the
                // indexed key is then removed. The add comes before the remove.
                if (user == 42)
                {
                    prop2 = new JobProperty(PanelType.ID + "." + DBID_EUROCONCORD_USERCODE42PARTITION, prop.Value, prop.Action);
                    JobProperties.Add(prop2);
                    JobProperties.Remove(prop.Key);
                }
            }

            if (JobProperties.Contains(PanelType.ID + "." + DBID_EUROCONCORD_USERCODES + "(" + user.ToString() + ")" + "." +
                // Convert UserCode Code Prefix
                                                DBID_EUROCONCORD_USERCODES_CODE))
            {
                prop = JobProperties[PanelType.ID + "." + DBID_EUROCONCORD_USERCODES + "(" + user.ToString() + ")" + "." +
                                                                        DBID_EUROCONCORD_USERCODES_CODE];
                ConvertDBCodeToPanelCode(prop);
            }
        }
        //--------------------------------------------------------------
        /// <summary>
        /// Converts Base Value / Properties MultiMap To Database Key / Value
        /// </summary>
        /// <param name="user">User Index</param>
        protected override void ConvertUserCodesSpecificValuesToDBValues(int user)
        {
            if (JobProperties == null) return;

            IJobProperty prop = null;
            IJobProperty prop2 = null;

            if (JobProperties.Contains(PanelType.ID + "." + DBID_EUROCONCORD_USERCODES + "(" + user.ToString() + ")" + "." +
                // Convert UserCode Code Prefix
                                                DBID_EUROCONCORD_USERCODES_CODE))
            {
                prop = JobProperties[PanelType.ID + "." + DBID_EUROCONCORD_USERCODES + "(" + user.ToString() + ")" + "." +
                                                                        DBID_EUROCONCORD_USERCODES_CODE];
                // Drops the leading character of this user's code when it is exactly six
                // characters long.
                ConvertPanelCodeToDBCode(prop);
            }

            if (JobProperties.Contains(PanelType.ID + "." + DBID_EUROCONCORD_USERCODES + "(" + user.ToString() + ")" + "." +
                // Convert UserCode Partition
                                                DBID_EUROCONCORD_USERCODEPARTITION))
            {
                prop = JobProperties[PanelType.ID + "." + DBID_EUROCONCORD_USERCODES + "(" + user.ToString() + ")" + "." +
                                                                        DBID_EUROCONCORD_USERCODEPARTITION];
                // Reverse partition conversion, written back under the same indexed key.
                ConvertPanelCodePartitionToDBPartition(prop);
                // Replace Value
                JobProperties[prop.Key].Value = prop.Value;
            }

            // Convert UserCode 42 Partition
            if (user == 42 && JobProperties.Contains(PanelType.ID + "." + DBID_EUROCONCORD_USERCODE42PARTITION))
            {
                // When user 42's partition is under the separate key left by download, it is
                // converted and re-added under the indexed user code key with the same action. The
                // separate key is then removed.
                prop = JobProperties[PanelType.ID + "." + DBID_EUROCONCORD_USERCODE42PARTITION];
                ConvertPanelCodePartitionToDBPartition(prop);
                prop2 = new JobProperty(PanelType.ID + "." + DBID_EUROCONCORD_USERCODES + "(" + user.ToString() + ")" + "." +
                                                                        DBID_EUROCONCORD_USERCODEPARTITION, prop.Value, prop.Action);
                JobProperties.Add(prop2);
                JobProperties.Remove(prop.Key);
            }

            if (JobProperties.Contains(PanelType.ID + "." + DBID_EUROCONCORD_USERCODES + "(" + user.ToString() + ")" + "." +
                // Convert UserCode Code Prefix
                                                DBID_EUROCONCORD_USERCODES_CODE))
            {
                prop = JobProperties[PanelType.ID + "." + DBID_EUROCONCORD_USERCODES + "(" + user.ToString() + ")" + "." +
                                                                        DBID_EUROCONCORD_USERCODES_CODE];
                ConvertPanelCodeToDBCode(prop);
            }
        }
        //--------------------------------------------------------------
        // Drops the leading prefix digit of a six digit code
        private void ConvertPanelCodeToDBCode(IJobProperty prop)
        {
            // Only non-blank strings are touched; other types and blank strings pass through
            // unchanged. A string of exactly six characters loses its first one: "012345" becomes
            // "12345", while five- or seven-character strings stay as they are.
            if (prop.Value is string && !VariantTools.VariantIsBlankString(prop.Value))
            {
                string code = prop.Value.ToString();
                if (code.Length == 6)
                    prop.Value = code.Substring(1);
            }
        }
        //--------------------------------------------------------------
        // Adds a leading 0 prefix to a code shorter than six digits
        private void ConvertDBCodeToPanelCode(IJobProperty prop)
        {
            // Only non-blank strings shorter than six characters change, and they gain just one
            // leading "0": "1234" becomes "01234", and "123456" stays.
            if (prop.Value is string && !VariantTools.VariantIsBlankString(prop.Value))
            {
                string code = prop.Value.ToString();
                if (code.Length < 6)
                    prop.Value = "0" + code;
            }
        }
        //--------------------------------------------------------------
        protected virtual void ConvertGlobalSecurityCodesBasePropertiesToDataBaseValues()
        {
            if (JobProperties == null) return;

            IJobProperty prop = null;
            // Convert Global Installer Code Prefix
            if (JobProperties.Contains(PanelType.ID + "." + DBID_EUROCONCORD_GLOBALSECURITY +
                                                 "." + DBID_EUROCONCORD_INSTALLERCODE))
            {
                prop = JobProperties[PanelType.ID + "." + DBID_EUROCONCORD_GLOBALSECURITY + "." + DBID_EUROCONCORD_INSTALLERCODE];
                // The installer and dealer codes of the global security group get the
                // six-character drop on upload.
                ConvertPanelCodeToDBCode(prop);
            }
            // Convert Global Dealer Code Prefix
            if (JobProperties.Contains(PanelType.ID + "." + DBID_EUROCONCORD_GLOBALSECURITY +
                                                 "." + DBID_EUROCONCORD_DEALERCODE))
            {
                prop = JobProperties[PanelType.ID + "." + DBID_EUROCONCORD_GLOBALSECURITY + "." + DBID_EUROCONCORD_DEALERCODE];
                ConvertPanelCodeToDBCode(prop);
            }
        }
        //--------------------------------------------------------------
        protected virtual void ConvertGlobalSecurityCodesDataBaseValuesToBaseProperties()
        {
            if (JobProperties == null) return;

            IJobProperty prop = null;
            // Convert Global Installer Code Prefix
            if (JobProperties.Contains(PanelType.ID + "." + DBID_EUROCONCORD_GLOBALSECURITY +
                                                 "." + DBID_EUROCONCORD_INSTALLERCODE))
            {
                prop = JobProperties[PanelType.ID + "." + DBID_EUROCONCORD_GLOBALSECURITY + "." + DBID_EUROCONCORD_INSTALLERCODE];
                // The same two codes get the leading "0" on download.
                ConvertDBCodeToPanelCode(prop);
            }
            // Convert Global Dealer Code Prefix
            if (JobProperties.Contains(PanelType.ID + "." + DBID_EUROCONCORD_GLOBALSECURITY +
                                                 "." + DBID_EUROCONCORD_DEALERCODE))
            {
                prop = JobProperties[PanelType.ID + "." + DBID_EUROCONCORD_GLOBALSECURITY + "." + DBID_EUROCONCORD_DEALERCODE];
                ConvertDBCodeToPanelCode(prop);
            }
        }
        //--------------------------------------------------------------
        #endregion
        //--------------------------------------------------------------
        #region Partitions Conversion (PartitionTimers, PartitionCodes, PartitionTimerServices, GlobalSecurityCodes)
        //--------------------------------------------------------------
        /// <summary>
        /// Converts Base Partition Values to Databse Values
        /// </summary>
        protected override void ConvertPartitionBasePropertiesToDataBaseValues()
        {
            // For each partition, the inherited specific conversion runs first, then timers, codes
            // and security with the 96-sensor count. This order differs from the download side.
            for (int dwPart = 0; dwPart < EUROCONCORD_PARTITIONCOUNT; ++dwPart)
            {
                ConvertPartitionSpecificValuesToDBValues(dwPart);

                // Do Individual Items
                ConvertPartitionTimersPropertiesToDatabaseValues(dwPart);
                ConvertPartitionCodesPropertiesToDatabaseValues(dwPart);
                ConvertPartitionSecurityPropertiesToDatabaseValues(dwPart, EUROCONCORD_SENSORCOUNT);
            }
        }
        //--------------------------------------------------------------
        /// <summary>
        /// Converts Database Partition Values to Base Values
        /// </summary>
        protected override void ConvertPartitionDataBaseValuesToBaseProperties()
        {
            for (int dwPart = 0; dwPart < EUROCONCORD_PARTITIONCOUNT; ++dwPart)
            {
                // Both the base and this class's partition-specific conversions run for each
                // partition, the base one first.
                base.ConvertPartitionSpecificDBValuesToValues(dwPart);
                ConvertPartitionSpecificDBValuesToValues(dwPart);

                ConvertPartitionCodesDatabaseValuesToProperties(dwPart);
                ConvertPartitionTimersDatabaseValuesToProperties(dwPart);
                ConvertPartitionSecurityDatabaseValuesToProperties(dwPart);
            }
        }
        //--------------------------------------------------------------
        /// <summary>
        /// Converts Database Partition Values That Are Specific to this Panel to
        /// Base Values
        /// </summary>
        /// <param name="partition">The Index of the Partition</param>
        protected override void ConvertPartitionSpecificDBValuesToValues(int partition)
        {
            if (JobProperties == null) return;

            IJobProperty prop = null;
            // Not Required Items
            if ((partition == 1) && JobProperties.Contains(PanelType.ID + "." + DBID_EUROCONCORD_PART_PHONEOPTIONS +
                                    "(" + partition.ToString() + ")" + "." + DBID_EUROCONCORD_PART_PHONEOPT_PHONELINETEST))
            {
                // Partition 1's phone line test item is dropped from the set entirely; partition
                // 0's is left in place.
                prop = JobProperties[PanelType.ID + "." + DBID_EUROCONCORD_PART_PHONEOPTIONS + "(" + partition.ToString() + ")" +
                                                            "." + DBID_EUROCONCORD_PART_PHONEOPT_PHONELINETEST];
                JobProperties.Remove(prop.Key);
            }
        }
        //--------------------------------------------------------------
        protected virtual void ConvertPartitionCodesPropertiesToDatabaseValues(int partition)
        {
            if (JobProperties == null) return;

            IJobProperty prop = null;
            // Convert Duress Code Prefix
            if (JobProperties.Contains(PanelType.ID + "." + DBID_EUROCONCORD_PARTSECURITY +
                    "(" + partition.ToString() + ")" + "." + DBID_EUROCONCORD_DURESSCODES_CODE))
            {
                prop = JobProperties[PanelType.ID + "." + DBID_EUROCONCORD_PARTSECURITY + "(" + partition.ToString() + ")" + "." +
                                        DBID_EUROCONCORD_DURESSCODES_CODE];
                // The duress code and partition master code of this partition get the
                // six-character drop.
                ConvertPanelCodeToDBCode(prop);
            }
            // Convert Partition Special Code Prefix
            if (JobProperties.Contains(PanelType.ID + "." + DBID_EUROCONCORD_PARTMASTERCODES +
                    "(" + partition.ToString() + ")" + "." + DBID_EUROCONCORD_PARTMASTERCODES_CODE))
            {
                prop = JobProperties[PanelType.ID + "." + DBID_EUROCONCORD_PARTMASTERCODES + "(" + partition.ToString() + ")" + "." +
                                        DBID_EUROCONCORD_PARTMASTERCODES_CODE];
                ConvertPanelCodeToDBCode(prop);
            }
        }
        //--------------------------------------------------------------
        protected virtual void ConvertPartitionCodesDatabaseValuesToProperties(int partition)
        {
            if (JobProperties == null) return;

            IJobProperty prop = null;
            // Convert Duress Code Prefix 0
            if (JobProperties.Contains(PanelType.ID + "." + DBID_EUROCONCORD_PARTSECURITY +
                                                   "(" + partition.ToString() + ")" + "." + DBID_EUROCONCORD_DURESSCODES_CODE))
            {
                prop = JobProperties[PanelType.ID + "." + DBID_EUROCONCORD_PARTSECURITY + "(" + partition.ToString() + ")" + "." +
                                        DBID_EUROCONCORD_DURESSCODES_CODE];
                // The same two codes get the leading "0".
                ConvertDBCodeToPanelCode(prop);
            }
            // Convert Partition Special Codes Prefix 0
            if (JobProperties.Contains(PanelType.ID + "." + DBID_EUROCONCORD_PARTMASTERCODES +
                                                   "(" + partition.ToString() + ")" + "." + DBID_EUROCONCORD_PARTMASTERCODES_CODE))
            {
                prop = JobProperties[PanelType.ID + "." + DBID_EUROCONCORD_PARTMASTERCODES + "(" + partition.ToString() + ")" + "." +
                                        DBID_EUROCONCORD_PARTMASTERCODES_CODE];
                ConvertDBCodeToPanelCode(prop);
            }
        }
        //--------------------------------------------------------------
        protected override void ConvertPartitionTimersDatabaseValuesToProperties(int partition)
        {
            if (JobProperties == null) return;

            IJobProperty prop = null;
            // Convert Entry
            if (JobProperties.Contains(PanelType.ID + "." + DBID_EUROCONCORD_PARTTIMERS +
                        "(" + partition.ToString() + ")" + "." + DBID_EUROCONCORD_PARTTIMERS_ENTRYDELAY))
            {
                prop = JobProperties[PanelType.ID + "." + DBID_EUROCONCORD_PARTTIMERS + "(" + partition.ToString() + ")" + "." +
                                DBID_EUROCONCORD_PARTTIMERS_ENTRYDELAY];
                // Only byte values are scaled; values of any other type are left alone.
                if (prop.Value is byte)
                {
                    byte nVal = Convert.ToByte(prop.Value);
                    // Entry delay: 30 is first raised to 32 and then divided by 8, so 30 becomes 4
                    // and 16 becomes 2. Integer division drops remainders, so 31 becomes 3.
                    if (nVal == 30)
                        nVal = 32;
                    nVal /= 8;
                    prop.Value = nVal;
                }
            }

            // Convert Exit
            if (JobProperties.Contains(PanelType.ID + "." + DBID_EUROCONCORD_PARTTIMERS +
                        "(" + partition.ToString() + ")" + "." + DBID_EUROCONCORD_PARTTIMERS_EXITDELAY))
            {
                prop = JobProperties[PanelType.ID + "." + DBID_EUROCONCORD_PARTTIMERS + "(" + partition.ToString() + ")" + "." +
                                DBID_EUROCONCORD_PARTTIMERS_EXITDELAY];
                if (prop.Value is byte)
                {
                    byte nVal = Convert.ToByte(prop.Value);
                    // Exit delay: 60 becomes 64 and 45 becomes 48 before dividing by 8, giving 8
                    // and 6; 30 gives 3.
                    if (nVal == 60)
                        nVal = 64;
                    else if (nVal == 45)
                        nVal = 48;
                    nVal /= 8;
                    prop.Value = nVal;
                }
            }

            // Convert Extended Delay
            if (JobProperties.Contains(PanelType.ID + "." + DBID_EUROCONCORD_PARTTIMERS +
                        "(" + partition.ToString() + ")" + "." + DBID_EUROCONCORD_PARTTIMERS_EXTENDEDDELAY))
            {
                prop = JobProperties[PanelType.ID + "." + DBID_EUROCONCORD_PARTTIMERS + "(" + partition.ToString() + ")" + "." +
                                    DBID_EUROCONCORD_PARTTIMERS_EXTENDEDDELAY];
                if (prop.Value is byte)
                {
                    // Extended delay is multiplied by 60 and then divided by 8, rounding up: 5
                    // gives 300, and 300 / 8 = 37 remainder 4, so the result is 38. Convert.ToByte
                    // throws OverflowException once the result passes 255, which happens from a
                    // stored value of 35 (2100 / 8 rounds up to 263).
                    short nVal = Convert.ToInt16(prop.Value);
                    nVal = (short)(nVal * 60);
                    short remainder = (short)(nVal % 8);
                    nVal = (short)(nVal / 8);
                    if (remainder > 0)
                        nVal = (short)(nVal + 1);
                    prop.Value = Convert.ToByte(nVal);
                }
            }
        }
        //--------------------------------------------------------------
        protected override void ConvertPartitionTimersPropertiesToDatabaseValues(int partition)
        {
            if (JobProperties == null) return;

            IJobProperty prop = null;
            // Convert Entry
            if (JobProperties.Contains(PanelType.ID + "." + DBID_EUROCONCORD_PARTTIMERS +
                "(" + partition.ToString() + ")" + "." + DBID_EUROCONCORD_PARTTIMERS_ENTRYDELAY))
            {
                prop = JobProperties[PanelType.ID + "." + DBID_EUROCONCORD_PARTTIMERS + "(" + partition.ToString() + ")" +
                    "." + DBID_EUROCONCORD_PARTTIMERS_ENTRYDELAY];
                if (prop.Value is byte)
                {
                    // Entry and exit delays are multiplied by 8 under a byte cast, so 4 becomes
                    // 32; a database value of 30, read on download as 4, returns as 32. In the
                    // default unchecked context a panel value of 32 or more wraps, e.g. 32 * 8 =
                    // 256 becomes 0.
                    byte nVal = Convert.ToByte(prop.Value);
                    nVal = (byte)(nVal * 8);
                    prop.Value = nVal;
                }
            }

            // Convert Exit
            if (JobProperties.Contains(PanelType.ID + "." + DBID_EUROCONCORD_PARTTIMERS +
                "(" + partition.ToString() + ")" + "." + DBID_EUROCONCORD_PARTTIMERS_EXITDELAY))
            {
                prop = JobProperties[PanelType.ID + "." + DBID_EUROCONCORD_PARTTIMERS + "(" + partition.ToString() + ")" +
                    "." + DBID_EUROCONCORD_PARTTIMERS_EXITDELAY];
                if (prop.Value is byte)
                {
                    byte nVal = Convert.ToByte(prop.Value);
                    nVal = (byte)(nVal * 8);
                    prop.Value = nVal;
                }
            }

            // Convert Extended Delay
            if (JobProperties.Contains(PanelType.ID + "." + DBID_EUROCONCORD_PARTTIMERS +
                "(" + partition.ToString() + ")" + "." + DBID_EUROCONCORD_PARTTIMERS_EXTENDEDDELAY))
            {
                prop = JobProperties[PanelType.ID + "." + DBID_EUROCONCORD_PARTTIMERS + "(" + partition.ToString() + ")" +
                    "." + DBID_EUROCONCORD_PARTTIMERS_EXTENDEDDELAY];
                if (prop.Value is byte)
                {
                    // Extended delay is multiplied by 8 and then divided by 60 without rounding.
                    // 38 gives 304 / 60 = 5, which undoes the download example, and 7 gives 56 /
                    // 60 = 0.
                    short nVal = Convert.ToInt16(prop.Value);
                    nVal = (short)(nVal * 8);
                    nVal = (short)(nVal / 60);
                    prop.Value = Convert.ToByte(nVal);
                }
            }
        }
        //--------------------------------------------------------------
        #endregion
        //--------------------------------------------------------------
        #endregion
        //--------------------------------------------------------------
        #endregion
    }
}
