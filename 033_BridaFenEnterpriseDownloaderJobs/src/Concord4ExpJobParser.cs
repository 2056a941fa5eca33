/*
 * Translates a job's flat property table for a panel with 32 sensors and 2 partitions in both
 * directions, on top of the shared ConcordJobParser passes. Keys join PanelType.ID, a group id, an
 * optional "(index)" and a sub-id, so one sensor field is PanelType.ID + ".20142(3).20147".
 * Reading runs the base conversion, may purge protected codes, then converts partitions, events,
 * sensors, outputs and schedules, filling Concord4Sensors and Concord4Events and trading raw keys
 * for derived word keys. Writing trades them back and builds the JobData. Its sensor pass only
 * uses list entries the reading pass made, so reading must come first on the same instance.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using RemotingJobServer;
using BridaFen.Enterprise.Downloader.Panels;
using BridaFen.Enterprise.Downloader.DeviceData;
using Session = BridaFen.Enterprise.Downloader.Panels.Session;

namespace BridaFen.Enterprise.Downloader.Jobs.JobParser
{
    /// <summary>
    /// Each count constant below bounds a loop in this class or is handed to a base pass. Changing
    /// one changes how many indexed keys are visited, not how many keys exist in the property
    /// table.
    /// </summary>
    public class Concord4ExpJobParser : ConcordJobParser
    {
        //use the Actual received Panel and UI defined verison to compare
        protected Version m_ActualPanelVersion;
        /// <summary>
        /// Cache behind UIPanelVersion. Null means either not yet parsed or the last parse gave
        /// null, and in both cases the getter parses again.
        /// </summary>
        protected Version m_UIPanelVersion;

        /// <summary>
        /// Sensor slots 0 to 31. InitSensorArray appends this many entries, both sensor passes loop
        /// this far, and the event write pass and partition security write step receive it as their
        /// sensor count.
        /// </summary>
        protected const int CONCORD4EXPRESS2_SENSORCOUNT = 32;
        /// <summary>
        /// Event slots 0 to 249 are probed in both event passes. An index only takes part when its
        /// description key exists.
        /// </summary>
        protected const int CONCORD4EXPRESS2_EVENTCOUNT = 250;
        protected const int CONCORD4EXPRESS2_PAGERPHONECOUNT = 5;
        /// <summary>
        /// Passed to DeleteOEMCodeProtectedItems as csCount, so the protected-item purge checks
        /// central-station indexes 0, 1 and 2.
        /// </summary>
        protected const int CONCORD4EXPRESS2_CSPHONECOUNT = 3;

        protected const int CONCORD4EXPRESS2_ACCESSCODECOUNT = 16;
        protected const int CONCORD4EXPRESS2_BUSDEVICECOUNT = 16;
        protected const int CONCORD4EXPRESS2_SCHEDULECOUNT = 16;
        protected const int CONCORD4EXPRESS2_MACROKEYSCOUNT = 4;
        protected const int CONCORD4EXPRESS2_MACROKEYCOUNT = 14;

        //database key id
        protected const int CONCORD4EXPRESS2_DBTYPEID = 80;

        protected const int CONCORD4EXPRESS2_CAPABILITIESCOUNT = 24;
        protected const int CONCORD4EXPRESS2_OUTPUTCOUNT = 2;
        protected const int CONCORD4EXPRESS2_SNAPCARDCOUNT = 4;

        /// <summary>
        /// Two partitions. The partition passes, the protected-item purge, each sensor's
        /// PartitionCount and the attached-schedule loops all run over indexes 0 and 1.
        /// </summary>
        protected const int CONCORD4EXPRESS2_PARTITIONCOUNT = 2;

        protected const int CONCORD4EXPRESS2_PARTLIGHTCONTROLS = 7;
        protected const int CONCORD4EXPRESS2_PARTLIGHTTOSENSOR = 9;
        /// <summary>
        /// The write loop splits each partition's 16 attached-schedule actions into 2 divided
        /// halves of 8. As a result the write loop and the read loop both make 2 × 20 × 16 = 640
        /// base calls over the two partitions.
        /// </summary>
        protected const int CONCORD4EXPRESS2_ATTACHEDSCHEDULESDIVIDED = 2;
        protected const int CONCORD4EXPRESS2_PARTATTACHEDSCHEDULES = 20;
        protected const int CONCORD4EXPRESS2_ATTACHEDSCHEDULEACTIONS = 16;
        protected const int CONCORD4EXPRESS2_ATTACHEDSCHEDULEACTIONSHALF = 8;
        protected const int CONCORD4EXPRESS2_SINGLEARRAY = 1;
        protected const int CONCORD4EXPRESS2_IDLETEXTCOUNT = 32;
        protected const int CONCORD4EXPRESS2_TEXTCOUNT = 16;
        
        //following are the constant identifiers for the data we are interested in
        protected const string CONCORD4EXPRESS2_DLPHONE = "20066";
        /// <summary>
        /// The DL code and dealer code ids are sub-ids nested under
        /// DBID_CONCORD4EXPRESS2_GLOBALSECURITY ("20200"). Their full keys carry no index, e.g.
        /// PanelType.ID + ".20200.20035".
        /// </summary>
        protected const string CONCORD4EXPRESS2_DLCODE = "20200.20035";
        protected const string CONCORD4EXPRESS2_INSTALLERCODE = "20200.20036";
        protected const string CONCORD4EXPRESS2_DEALERCODE = "20200.20037";

        /// <summary>
        /// Already the indexed form for partition 0. It matches the key DeleteOEMCodeProtectedItems
        /// builds from DBID_CONCORD4EXPRESS2_PARTSECURITY and DBID_CONCORD4EXPRESS2_PARTSEC_ACCOUNT
        /// when i is 0.
        /// </summary>
        protected const string CONCORD4EXPRESS2_ACCOUNTNUMBER = "20039(0).20040";
        /// <summary>
        /// Group id for central-station phone entries. Each sub-id below is appended after
        /// "(index)." to form keys such as PanelType.ID + ".20048(2).20055".
        /// </summary>
        protected const string CONCORD4EXPRESS2_CSPHONES = "20048";
        protected const string CONCORD4EXPRESS2_CS_PHONENUMBER = "20049";
        protected const string CONCORD4EXPRESS2_CS_HILEVELRPT = "20050";
        protected const string CONCORD4EXPRESS2_CS_LOWLEVELRPT = "20051";
        protected const string CONCORD4EXPRESS2_CS_EXCEPTIONRPT = "20052";
        protected const string CONCORD4EXPRESS2_CS_OPENCLOSERPT = "20053";
        protected const string CONCORD4EXPRESS2_CS_BACKUPRPT = "20054";
        protected const string CONCORD4EXPRESS2_CS_REPORTFORMATID = "20055";
        protected const string CONCORD4EXPRESS2_CS_CELLBACKUP = "20056";
        /// <summary>
        /// Word-valued ids like this one and the other *STRING constants fill the same slot in a
        /// key as the numeric ids. Several of the sensor and event ones name keys this parser adds
        /// during the read pass and removes during the write pass.
        /// </summary>
        protected const string DBID_CONCORD4EXPRESS2_TEXTSTRING = "Text";
        protected const string DBID_CONCORD4EXPRESS2_PARTITIONSTRING = "Partition";

        //DB id for identifying the time between A/C losses
        protected const string DBID_CONCORD4EXPRESS2_FDTPAGETIME = "20234";

        //DB id idenitfing the time in which it takes to detect A/C losses
        protected const string DBID_CONCORD4EXPRESS2_MICROBURSTACKTIME = "20235";

        protected const string DBID_CONCORD4EXPRESS2_FACTORYCODE = "20032";
        protected const string DBID_CONCORD4EXPRESS2_SYSTEMNUMBER = "20033";
        protected const string DBID_CONCORD4EXPRESS2_SYSTEMLEVEL = "20034";
        protected const string DBID_CONCORD4EXPRESS2_SWREVISION = "20311";

        protected const string DBID_CONCORD4EXPRESS2_GLOBALTIMERS = "20202";
        protected const string DBID_CONCORD4EXPRESS2_GLOBALTIMER_NOACTIVITYTIMEOUT = "20090";

        protected const string DBID_CONCORD4EXPRESS2_GLOBALTPOPTIONS = "20203";
        protected const string DBID_CONCORD4EXPRESS2_GLOBALTPOPTIONS_LATCHKEYZONES = "20101";

        protected const string DBID_CONCORD4EXPRESS2_PARTAV = "20150";
        protected const string DBID_CONCORD4EXPRESS2_PARTAV_ACCESSTIMEOUT = "20155";
        protected const string DBID_CONCORD4EXPRESS2_PARTAV_BEEPDELAY = "20156";

        protected const string DBID_CONCORD4EXPRESS2_PARTTIMERS = "20092";
        protected const string DBID_CONCORD4EXPRESS2_PARTTIMERS_SLEEPTIME = "20097";

        protected const string DBID_CONCORD4EXPRESS2_PARTENERGYSAVER = "20027";
        protected const string DBID_CONCORD4EXPRESS2_PARTENERGYSAV_LOWSETPOINT = "20028";
        protected const string DBID_CONCORD4EXPRESS2_PARTENERGYSAV_HISETPOINT = "20029";
        protected const string DBID_CONCORD4EXPRESS2_PARTENERGYSAV_FREEZETEMP = "20167";
        protected const string DBID_CONCORD4EXPRESS2_PARTENERGYSAV_TEMP = "20183";

        protected const string DBID_CONCORD4EXPRESS2_PARTSECURITY = "20039";
        protected const string DBID_CONCORD4EXPRESS2_PARTSEC_KEYSWITCHZONENUM = "20045";
        protected const string DBID_CONCORD4EXPRESS2_PARTSEC_ACCOUNT = "20040";
        protected const string DBID_CONCORD4EXPRESS2_PARTSEC_ACCOUNTLENGTHSTRING = "PanelAccountDigitCount";

        /// <summary>
        /// Sensor group id. Each sensor's keys are PanelType.ID + ".20142(n)." plus a sub-id, for n
        /// from 0 to 31.
        /// </summary>
        protected const string DBID_CONCORD4EXPRESS2_SENSORS = "20142";
        protected const string DBID_CONCORD4EXPRESS2_SENSORS_PROGRAMMED = "20143";
        protected const string DBID_CONCORD4EXPRESS2_SENSORS_PARTITION = "20144";
        protected const string DBID_CONCORD4EXPRESS2_SENSORS_TYPEID = "20145";
        protected const string DBID_CONCORD4EXPRESS2_SENSORS_GROUPID = "20146";
        protected const string DBID_CONCORD4EXPRESS2_SENSORS_NORMALOPEN = "20148";
        protected const string DBID_CONCORD4EXPRESS2_SENSORS_ID = "20147";
        protected const string DBID_CONCORD4EXPRESS2_SENSORS_QuickSupervision = "20149";
        protected const string DBID_CONCORD4EXPRESS2_SENSORS_HWTYPEID = "20236";
        protected const string DBID_CONCORD4EXPRESS2_SENSORS_HWLOOP = "20237";
        protected const string DBID_CONCORD4EXPRESS2_SENSORS_BYPASSED = "20315";
        protected const string DBID_CONCORD4EXPRESS2_SENSORS_KEYFOB = "20316";
        /// <summary>
        /// Keypad partition assignment keys nest one level deeper, with the index on the last part.
        /// For partition i the key is PanelType.ID + ".20142(n).20302.20317(i)".
        /// </summary>
        protected const string DBID_CONCORD4EXPRESS2_SENSORS_KEYPADTPPART = "20302";
        protected const string DBID_CONCORD4EXPRESS2_SENSORS_KEYPADTPPARTASSIGN = "20317";

        /// <summary>
        /// These six word ids are the derived sensor keys. The read pass adds any missing ones from
        /// the Concord4Sensor values. The write pass removes all six, and copies five of them back
        /// into the sensor first; TriggerValue is dropped without being copied.
        /// </summary>
        protected const string DBID_CONCORD4EXPRESS2_SENSORS_TRIGGERVALSTRING = "TriggerValue";
        protected const string DBID_CONCORD4EXPRESS2_SENSORS_ENCRYPTKEYSTRING = "EncryptedKey1";
        protected const string DBID_CONCORD4EXPRESS2_SENSORS_ENCRYPTKEYENDSTRING = "EncryptedKey2";
        protected const string DBID_CONCORD4EXPRESS2_SENSORS_DEVICETYPESTRING = "DeviceType";
        protected const string DBID_CONCORD4EXPRESS2_SENSORS_EXTENDEDDEVICESTRING = "ExtendedDevice";
        protected const string DBID_CONCORD4EXPRESS2_SENSORS_RFORHWZONESTRING = "RForHWZone";

        protected const string DBID_CONCORD4EXPRESS2_PART_PHONEOPTIONS = "20078";
        protected const string DBID_CONCORD4EXPRESS2_PART_PHONEOPT_LINEFAILDELAY = "20082";
        protected const string DBID_CONCORD4EXPRESS2_PART_PHONEOPT_LINEFAILDELAYSTRING = "PartitionPhoneOptionsLineFailDelay";
        protected const string DBID_CONCORD4EXPRESS2_PART_ATTACHEDSCHEDULEEVENTS = "20219";
        protected const string DBID_CONCORD4EXPRESS2_PART_ATTSCHED_EVENT = "20025";
        protected const string DBID_CONCORD4EXPRESS2_PART_ATTSCHED_ACTION = "20026";
        protected const string DBID_CONCORD4EXPRESS2_PART_ATTSCHED_DIVIDEDSCHEDSTRING = "DividedSchedule";
        protected const string DBID_CONCORD4EXPRESS2_PART_ATTSCHED_ACTIONSTRING = "Action";
        protected const string DBID_CONCORD4EXPRESS2_PART_ATTSCHED_SCHEDULESTRING = "Schedule";

        protected const string DBID_CONCORD4EXPRESS2_SCHEDULES = "20015";
        protected const string DBID_CONCORD4EXPRESS2_SCHEDULES_STARTTIME = "20016";
        protected const string DBID_CONCORD4EXPRESS2_SCHEDULES_STARTTIMEMINUTESTRING = "ScheduleStartTimeMinute";
        protected const string DBID_CONCORD4EXPRESS2_SCHEDULES_STOPTIME = "20017";
        protected const string DBID_CONCORD4EXPRESS2_SCHEDULES_STOPTIMEMINUTESTRING = "ScheduleStopTimeMinute";

        protected const string DBID_CONCORD4EXPRESS2_ONBOARDOUTPUTOPTIONS = "20166";
        protected const string DBID_CONCORD4EXPRESS2_OUTPUTPROGRAMMING = "20168";
        protected const string DBID_CONCORD4EXPRESS2_OUTPUTPARTITION = "20171";
        protected const string DBID_CONCORD4EXPRESS2_OUTPUTCONFIG = "20172";
        protected const string DBID_CONCORD4EXPRESS2_OUTPUTCONFIG_TRIGGER = "20173";
        protected const string DBID_CONCORD4EXPRESS2_OUTPUTCONFIG_ZONETRIGGERSTRING = "ZoneOpenTrigger";

        protected const string DBID_CONCORD4EXPRESS2_TIMEZONE = "185";
        protected const string DBID_CONCORD4EXPRESS2_SUP_PHONTEST_FREQUENCY = "20087";
        protected const string DBID_CONCORD4EXPRESS2_SUP_PHONTEST_NEXTDATE = "20088";
        protected const string DBID_CONCORD4EXPRESS2_SUP_PHONTEST_SUPERVISORYTIME = "20085";

        protected const string DBID_CONCORD4EXPRESS2_BUSDEVICES_RELAYPARTSTRING = "RelayPartition";
        protected const string DBID_CONCORD4EXPRESS2_BUSDEVICES = "20158";
        protected const string DBID_CONCORD4EXPRESS2_BUSDEVICES_BUSDEVICEID = "20160";
        protected const string DBID_CONCORD4EXPRESS2_BUSDEVICES_BUSPARTITION = "20161";
        protected const string DBID_CONCORD4EXPRESS2_BUSDEVICES_OUTPUTPROGRAMMING = "20170";
        protected const string DBID_CONCORD4EXPRESS2_BUSDEVICES_PROGRAMMED = "20180";
        protected const string DBID_CONCORD4EXPRESS2_SNAPCARDOUTPUT = "20178";
        protected const string DBID_CONCORD4EXPRESS2_SNAPCARD = "20179";

        /// <summary>
        /// Global security group id. The multi-partition arming id and its partition assignment
        /// sub-id are listed with it.
        /// </summary>
        protected const string DBID_CONCORD4EXPRESS2_GLOBALSECURITY = "20200";
        protected const string DBID_CONCORD4EXPRESS2_GLOBSEC_MULTIPARTARMING = "20308";
        protected const string DBID_CONCORD4EXPRESS2_GLOBSEC_MULTIPARTARMING_PARTASSIGN = "20313";
        /// <summary>
        /// Event group id. An event index n takes part in either event pass only if PanelType.ID +
        /// ".20240(n).20211", the description key, exists.
        /// </summary>
        protected const string DBID_CONCORD4EXPRESS2_EVENTS = "20240";
        protected const string DBID_CONCORD4EXPRESS2_EVENT_DATE = "20210";
        protected const string DBID_CONCORD4EXPRESS2_EVENT_DESC = "20211";
        protected const string DBID_CONCORD4EXPRESS2_EVENT_SENSORNUMBER = "20212";
        protected const string DBID_CONCORD4EXPRESS2_EVENT_SENSORACTION = "20213";
        protected const string DBID_CONCORD4EXPRESS2_EVENT_USERNUMBER = "20214";
        protected const string DBID_CONCORD4EXPRESS2_EVENT_PREVARMLEVEL = "20215";
        protected const string DBID_CONCORD4EXPRESS2_EVENT_CURRARMLEVEL = "20216";
        protected const string DBID_CONCORD4EXPRESS2_EVENT_SOURCE = "20217";
        protected const string DBID_CONCORD4EXPRESS2_EVENT_PARTITION = "20241";
        /// <summary>
        /// Derived event key. The read pass adds it with JOB_PARSER_UNDO, and the write pass copies
        /// it into the event and then removes it.
        /// </summary>
        protected const string DBID_CONCORD4EXPRESS2_EVENT_TIMESTRING = "Time";

        /// <summary>
        /// Per-index sensor models shared by the two sensor passes. The read pass creates and fills
        /// them, and the write pass returns early for any index the list does not reach.
        /// </summary>
        protected List<Concord4Sensor> m_Concord4Sensors = new List<Concord4Sensor>();
        /// <summary>
        /// Per-index event models. Both event passes grow this list on demand, so once either pass
        /// has touched event n, position n holds that event.
        /// </summary>
        protected List<Concord4Event> m_Concord4Events = new List<Concord4Event>();
        
        public Concord4ExpJobParser()
           :base()
        {
        }
        /// <summary>
        /// Appends CONCORD4EXPRESS2_SENSORCOUNT default sensors to the list as it stands and does
        /// not clear it. The sensor read pass calls it first, so on a fresh parser indexes 0 to 31
        /// exist before the per-sensor Count check runs.
        /// </summary>
        protected virtual void InitSensorArray()
        {
            for ( int sensorNum = 0; sensorNum < CONCORD4EXPRESS2_SENSORCOUNT; sensorNum++ )
            {
                Concord4Sensors.Add(new Concord4Sensor());
            }
        }

        /// <summary>
        /// Lazily parsed from PanelType.Revision through VersionTryParse and then cached. If the
        /// parse yields null, the next get parses again.
        /// </summary>
        protected Version ActualPanelVersion
        {
            get
            {
                if (m_ActualPanelVersion == null)
                {
                    m_ActualPanelVersion = VersionTryParse(PanelType.Revision);
                    return m_ActualPanelVersion;
                }
                return m_ActualPanelVersion;
            }
        }

        /// <summary>
        /// Same lazy pattern as ActualPanelVersion, but sourced from UIPanelType.Revision. The two
        /// caches fill independently of each other.
        /// </summary>
        protected Version UIPanelVersion
        {
            get
            {
                if (m_UIPanelVersion == null)
                {
                    m_UIPanelVersion = VersionTryParse(UIPanelType.Revision);
                    return m_UIPanelVersion;
                }
                return m_UIPanelVersion;
            }
        }

        /// <summary>
        /// Returns the live list rather than a copy. Adding or removing entries through it shifts
        /// which sensor each index refers to in both sensor passes.
        /// </summary>
        protected List<Concord4Sensor> Concord4Sensors
        {
            get { return m_Concord4Sensors; }
        }

        /// <summary>
        /// Returns the live event list, in the same way as Concord4Sensors.
        /// </summary>
        protected List<Concord4Event> Concord4Events
        {
            get { return m_Concord4Events; }
        }
        

        /// <summary>
        /// Read direction. The base conversion runs first, and the OEM check and every later pass
        /// work on the JobProperties it leaves. A protected OEM result strips the keys listed in
        /// DeleteOEMCodeProtectedItems before any later pass can convert them. After that,
        /// partitions, events, sensors, bus devices, on-board outputs, snap cards and attached
        /// schedules are converted in a fixed order.
        /// </summary>
        public override void ConvertDatabaseValuesToProperties(JobData safeArray)
        {
            ConvertDatabaseValuesToBaseProperties(safeArray);

            // The setting value is unboxed straight to Session.OEMRESULT, so it must hold that
            // enum or its underlying integer type. Only OEMCODE_SUCCESS_PROTECTED triggers the
            // purge; every other result leaves the table as it is.
            if ((Session.OEMRESULT)this.JobSettings[JOBSETTING_ID.JOBPROPERTY_OEMCODERESPONSE].Value == Session.OEMRESULT.OEMCODE_SUCCESS_PROTECTED)
            {
                DeleteOEMCodeProtectedItems(CONCORD4EXPRESS2_PARTITIONCOUNT, CONCORD4EXPRESS2_CSPHONECOUNT);
            }

            ConvertBaseDatabaseValuesToPropertyValues();
            ConvertPartitionDataBaseValuesToBaseProperties();
            ConvertEventDatabaseValuesToBaseProperties();
            ConvertSensorDatabaseValuesToBaseProperties();
            this.ConvertBusDevicesDatabaseValuesToBaseProperties();
            this.ConvertOnBoardOutputDatabaseValuesToBaseProperties();
            this.ConvertSnapCardDatabaseValuesToBaseProperties();
            this.ConvertAttachedSchedulesDatabaseValuesToBaseProperties();
        }
        /// <summary>
        /// Write direction. m_JobProperties is nulled before anything else. The passes then run in
        /// this order: base values, partitions, bus devices, on-board outputs, snap cards, attached
        /// schedules, sensors and events. ConvertBasePropertiesToDatabaseValues turns the result
        /// into the returned JobData. The sensor and event passes shown here return at once if
        /// JobProperties is null.
        /// </summary>
        public override JobData ConvertPropertiesToDatabaseValues()
        {
            m_JobProperties = null;
            ConvertBasePropertyValuesToDatabaseValues();
            ConvertPartitionBasePropertiesToDataBaseValues();
            this.ConvertBusDevicesBasePropertiesToDatabaseValues();
            this.ConvertOnBoardOutputBasePropertiesToDatabaseValues();
            this.ConvertSnapCardBasePropertiesToDatabaseValues();
            this.ConvertAttachedSchedulesBasePropertiesToDatabaseValues();
            this.ConvertSensorBasePropertiesToDatabaseValues();
            this.ConvertEventBasePropertiesToDatabaseValues();
            return ConvertBasePropertiesToDatabaseValues();
        }

        /// <summary>
        /// Routes to the base class's ConvertPropertiesToDatabaseValues. Calling it through base is
        /// what keeps this from re-entering the override above.
        /// </summary>
        protected virtual JobData ConvertBasePropertiesToDatabaseValues()
        {
            return base.ConvertPropertiesToDatabaseValues();
        }

        /// <summary>
        /// Runs the base read conversion, then traces the property count so a log shows how many
        /// keys the later passes start with. The trace is skipped when JobProperties is null.
        /// </summary>
        protected virtual void ConvertDatabaseValuesToBaseProperties(JobData safeArray)
        {
            base.ConvertDatabaseValuesToProperties(safeArray);

            if (null != JobProperties)
            {
                Trace.WriteLine(String.Format("ConvertDatabaseValuesToProperties: Starting conversion prop count: {0}", JobProperties.Count));
            }
        }

        /// <summary>
        /// Hands the base value conversion this panel's sensor count of 32.
        /// </summary>
        protected override void ConvertBasePropertyValuesToDatabaseValues()
        {
            base.ConvertBaseSpecificValuesToDBValues(CONCORD4EXPRESS2_SENSORCOUNT);
        }

        protected override void ConvertBaseDatabaseValuesToPropertyValues()
        {
            base.ConvertBaseSpecificDBValuesToPropertyValues();
        }

        /// <summary>
        /// Removes protected keys only where they are present, so a table without them, or a second
        /// call, simply removes nothing. It covers three fixed keys, two keys per partition and
        /// eight keys per central-station entry. With iPart 2 and csCount 3 it checks up to 3 + 2×2
        /// + 3×8 = 31 keys. A null table returns at once.
        /// </summary>
        protected virtual void DeleteOEMCodeProtectedItems(int iPart, int csCount)
        {
            if (null == JobProperties)
                return;

            //panel id
            if (JobProperties.Contains((PanelType.ID) + "." + CONCORD4EXPRESS2_DLPHONE))  //DL Phone number
                JobProperties.Remove((PanelType.ID) + "." + CONCORD4EXPRESS2_DLPHONE);

            if (JobProperties.Contains((PanelType.ID) + "." + CONCORD4EXPRESS2_DLCODE))  //DL Code
                JobProperties.Remove((PanelType.ID) + "." + CONCORD4EXPRESS2_DLCODE);

            if (JobProperties.Contains((PanelType.ID) + "." + CONCORD4EXPRESS2_DEALERCODE))  //Dealer Code
                JobProperties.Remove((PanelType.ID) + "." + CONCORD4EXPRESS2_DEALERCODE);

            // Keys for partition i are PanelType.ID + ".20039(i).20040" and the same prefix ending
            // in "PanelAccountDigitCount". i runs from 0 to iPart - 1.
            for (int i = 0; i < iPart; i++)
            {
                if (JobProperties.Contains((PanelType.ID) + "." + DBID_CONCORD4EXPRESS2_PARTSECURITY + "(" + i.ToString() + ")." + DBID_CONCORD4EXPRESS2_PARTSEC_ACCOUNT))  //Account Number
                    JobProperties.Remove((PanelType.ID) + "." + DBID_CONCORD4EXPRESS2_PARTSECURITY + "(" + i.ToString() + ")." + DBID_CONCORD4EXPRESS2_PARTSEC_ACCOUNT);  //Account Number

                if (JobProperties.Contains((PanelType.ID) + "." + DBID_CONCORD4EXPRESS2_PARTSECURITY + "(" + i.ToString() + ")." + DBID_CONCORD4EXPRESS2_PARTSEC_ACCOUNTLENGTHSTRING))  //Account Number String
                    JobProperties.Remove((PanelType.ID) + "." + DBID_CONCORD4EXPRESS2_PARTSECURITY + "(" + i.ToString() + ")." + DBID_CONCORD4EXPRESS2_PARTSEC_ACCOUNTLENGTHSTRING); //Account Number String

            }


            // For each central-station index i, the eight sub-ids from phone number to cell backup
            // are removed under PanelType.ID + ".20048(i).". For example, index 0 gives
            // ".20048(0).20049" for the phone number.
            for (int i = 0; i < csCount; i++)
            {
                if (JobProperties.Contains((PanelType.ID) + "." + CONCORD4EXPRESS2_CSPHONES + "(" + i.ToString() + ")." + CONCORD4EXPRESS2_CS_PHONENUMBER))
                    JobProperties.Remove((PanelType.ID) + "." + CONCORD4EXPRESS2_CSPHONES + "(" + i.ToString() + ")." + CONCORD4EXPRESS2_CS_PHONENUMBER);

                if (JobProperties.Contains((PanelType.ID) + "." + CONCORD4EXPRESS2_CSPHONES + "(" + i.ToString() + ")." + CONCORD4EXPRESS2_CS_HILEVELRPT))
                    JobProperties.Remove((PanelType.ID) + "." + CONCORD4EXPRESS2_CSPHONES + "(" + i.ToString() + ")." + CONCORD4EXPRESS2_CS_HILEVELRPT);

                if (JobProperties.Contains((PanelType.ID) + "." + CONCORD4EXPRESS2_CSPHONES + "(" + i.ToString() + ")." + CONCORD4EXPRESS2_CS_LOWLEVELRPT))
                    JobProperties.Remove((PanelType.ID) + "." + CONCORD4EXPRESS2_CSPHONES + "(" + i.ToString() + ")." + CONCORD4EXPRESS2_CS_LOWLEVELRPT);

                if (JobProperties.Contains((PanelType.ID) + "." + CONCORD4EXPRESS2_CSPHONES + "(" + i.ToString() + ")." + CONCORD4EXPRESS2_CS_EXCEPTIONRPT))
                    JobProperties.Remove((PanelType.ID) + "." + CONCORD4EXPRESS2_CSPHONES + "(" + i.ToString() + ")." + CONCORD4EXPRESS2_CS_EXCEPTIONRPT);

                if (JobProperties.Contains((PanelType.ID) + "." + CONCORD4EXPRESS2_CSPHONES + "(" + i.ToString() + ")." + CONCORD4EXPRESS2_CS_OPENCLOSERPT))
                    JobProperties.Remove((PanelType.ID) + "." + CONCORD4EXPRESS2_CSPHONES + "(" + i.ToString() + ")." + CONCORD4EXPRESS2_CS_OPENCLOSERPT);

                if (JobProperties.Contains((PanelType.ID) + "." + CONCORD4EXPRESS2_CSPHONES + "(" + i.ToString() + ")." + CONCORD4EXPRESS2_CS_BACKUPRPT))
                    JobProperties.Remove((PanelType.ID) + "." + CONCORD4EXPRESS2_CSPHONES + "(" + i.ToString() + ")." + CONCORD4EXPRESS2_CS_BACKUPRPT);

                if (JobProperties.Contains((PanelType.ID) + "." + CONCORD4EXPRESS2_CSPHONES + "(" + i.ToString() + ")." + CONCORD4EXPRESS2_CS_REPORTFORMATID))
                    JobProperties.Remove((PanelType.ID) + "." + CONCORD4EXPRESS2_CSPHONES + "(" + i.ToString() + ")." + CONCORD4EXPRESS2_CS_REPORTFORMATID);

                if (JobProperties.Contains((PanelType.ID) + "." + CONCORD4EXPRESS2_CSPHONES + "(" + i.ToString() + ")." + CONCORD4EXPRESS2_CS_CELLBACKUP))
                    JobProperties.Remove((PanelType.ID) + "." + CONCORD4EXPRESS2_CSPHONES + "(" + i.ToString() + ")." + CONCORD4EXPRESS2_CS_CELLBACKUP);
            }
        }


        /// <summary>
        /// Write pass over sensor slots 0 to 31, with two partitions each. Slots past the end of
        /// Concord4Sensors are skipped inside the per-sensor method.
        /// </summary>
        protected virtual void ConvertSensorBasePropertiesToDatabaseValues()
        {
            for (int sensorNum = 0; sensorNum < CONCORD4EXPRESS2_SENSORCOUNT; sensorNum++)
            {
                ConvertSensorSpecificPropertiesToDBValues(sensorNum, CONCORD4EXPRESS2_PARTITIONCOUNT);
            }
        }

        /// <summary>
        /// Read pass. It seeds the sensor list first and then converts each slot. Without
        /// InitSensorArray, the per-sensor Count check would skip every sensor on a fresh parser.
        /// </summary>
        protected virtual void ConvertSensorDatabaseValuesToBaseProperties()
        {
            InitSensorArray();
            for (int sensorNum = 0; sensorNum < CONCORD4EXPRESS2_SENSORCOUNT; sensorNum++)
            {
                ConvertSensorSpecificDBValuesToProperties(sensorNum, CONCORD4EXPRESS2_PARTITIONCOUNT);
            }
        }
        /// <summary>
        /// Read conversion for one sensor slot, keyed on the sensor id key; a slot without that key
        /// is left at its default. The id key's Action decides the path. For ADD_UPDATE, the raw
        /// fields are copied into the Concord4Sensor, converted by
        /// ConvertSensorDatabaseValuesToPanelValues and written back. Any other action only copies
        /// the id and the hardware fields. Except on the error exit, missing derived keys are then
        /// added and the sensor is put back at its index.
        /// </summary>
        protected virtual void ConvertSensorSpecificDBValuesToProperties(int sensorNum, int partitioncount)
        {
            if (null == JobProperties)
                return;
            IJobProperty jp = null;

            // Requires InitSensorArray, or earlier entries, to have made index sensorNum exist.
            // Otherwise the slot is ignored.
            if ((Concord4Sensors == null) || (Concord4Sensors.Count <= sensorNum))
                return;

            Concord4Sensor s = Concord4Sensors[sensorNum];
            // PartitionCount bounds the keypad partition assignment loop below; here it is 2.
            s.PartitionCount = partitioncount;

            if (JobProperties.Contains((PanelType.ID) + "." + DBID_CONCORD4EXPRESS2_SENSORS + "(" + sensorNum.ToString() + ")." + DBID_CONCORD4EXPRESS2_SENSORS_ID))
            {
                // JOB_PARSER_UNDO is only an initial value; it is replaced by the id key's Action
                // before any test. Each b flag records that a raw key was present, so that only
                // those keys are written back after conversion.
                PROPERTYACTION propertyAction = PROPERTYACTION.JOB_PARSER_UNDO;
                bool bgroup = false;
                bool bkeyfob = false;
                bool bpartitions = false;
                bool bbypassed = false;
                bool btype = false;
                bool Quickb = false;
                bool bnormopen = false;
                bool bprogrammed = false;

                jp = JobProperties[(PanelType.ID) + "." + DBID_CONCORD4EXPRESS2_SENSORS + "(" + sensorNum.ToString() + ")." + DBID_CONCORD4EXPRESS2_SENSORS_ID];

                //this data is always sent, even when it does not exist, don't delete it
                s.SensorID = jp.Value;

                propertyAction = jp.Action;

                // ViperXRplus is set when a type-2 sensor marked ADD_UPDATE lacks its hardware
                // loop key or its hardware type key. Such a sensor is not converted. Every field
                // key met afterwards is removed, the id key is removed too, and
                // m_ErrorSensorProps[sensorNum] is set.
                bool ViperXRplus = false;
                bool bSensorTypeRFHW = false;

                if (JobProperties.Contains((PanelType.ID) + "." + DBID_CONCORD4EXPRESS2_SENSORS + "(" + sensorNum.ToString() + ")." + DBID_CONCORD4EXPRESS2_SENSORS_TYPEID))
                {
                    jp = JobProperties[(PanelType.ID) + "." + DBID_CONCORD4EXPRESS2_SENSORS + "(" + sensorNum.ToString() + ")." + DBID_CONCORD4EXPRESS2_SENSORS_TYPEID];
                    // Only a boxed byte equal to 2 counts. Because of the is-check, an int 2 or
                    // any other type leaves bSensorTypeRFHW false. This lookup comes before the
                    // hardware keys because both missing-key branches depend on it.
                    if ((jp.Value is byte) && (Convert.ToByte(jp.Value) == 2))
                        bSensorTypeRFHW = true;
                }

                // The hardware loop value moves from the table into the sensor and its key is
                // removed, whatever the action; the write pass re-adds it from s.HWLoop. If the
                // key is missing on an ADD_UPDATE sensor of type 2, the sensor is flagged.
                if (JobProperties.Contains((PanelType.ID) + "." + DBID_CONCORD4EXPRESS2_SENSORS + "(" + sensorNum.ToString() + ")." + DBID_CONCORD4EXPRESS2_SENSORS_HWLOOP))
                {
                    jp = JobProperties[(PanelType.ID) + "." + DBID_CONCORD4EXPRESS2_SENSORS + "(" + sensorNum.ToString() + ")." + DBID_CONCORD4EXPRESS2_SENSORS_HWLOOP];
                    s.HWLoop = jp.Value;
                    JobProperties.Remove(jp.Key);
                }
                else if ((propertyAction == PROPERTYACTION.ADD_UPDATE) &&
                         (bSensorTypeRFHW))
                {
                    //the expected field is missing
                    ViperXRplus = true;
                }

                // The hardware type key is handled the same way as the loop key: it is consumed
                // here and re-created by the write pass. Either key missing is enough to set
                // ViperXRplus.
                if (JobProperties.Contains((PanelType.ID) + "." + DBID_CONCORD4EXPRESS2_SENSORS + "(" + sensorNum.ToString() + ")." + DBID_CONCORD4EXPRESS2_SENSORS_HWTYPEID))
                {
                    jp = JobProperties[(PanelType.ID) + "." + DBID_CONCORD4EXPRESS2_SENSORS + "(" + sensorNum.ToString() + ")." + DBID_CONCORD4EXPRESS2_SENSORS_HWTYPEID];
                    s.HWType = jp.Value;
                    JobProperties.Remove(jp.Key);
                }
                else if ((propertyAction == PROPERTYACTION.ADD_UPDATE) &&
                         (bSensorTypeRFHW))
                {
                    //the expected field is missing
                    ViperXRplus = true;
                }

                // Only ADD_UPDATE sensors have their field keys read. For other actions the flags
                // stay false, so nothing is written back below. Each key found sets its flag, then
                // either feeds the sensor or, when ViperXRplus is set, is deleted.
                if (propertyAction == PROPERTYACTION.ADD_UPDATE)
                {
                    if (JobProperties.Contains((PanelType.ID) + "." + DBID_CONCORD4EXPRESS2_SENSORS + "(" + sensorNum.ToString() + ")." + DBID_CONCORD4EXPRESS2_SENSORS_PROGRAMMED))
                    {
                        bprogrammed = true;
                        jp = JobProperties[(PanelType.ID) + "." + DBID_CONCORD4EXPRESS2_SENSORS + "(" + sensorNum.ToString() + ")." + DBID_CONCORD4EXPRESS2_SENSORS_PROGRAMMED];
                        if (!ViperXRplus)
                            s.Programmed = jp.Value;
                        else
                            JobProperties.Remove(jp.Key);
                    }
                    if (JobProperties.Contains((PanelType.ID) + "." + DBID_CONCORD4EXPRESS2_SENSORS + "(" + sensorNum.ToString() + ")." + DBID_CONCORD4EXPRESS2_SENSORS_PARTITION))
                    {
                        bpartitions = true;
                        jp = JobProperties[(PanelType.ID) + "." + DBID_CONCORD4EXPRESS2_SENSORS + "(" + sensorNum.ToString() + ")." + DBID_CONCORD4EXPRESS2_SENSORS_PARTITION];
                        if (!ViperXRplus)
                            s.Partition = jp.Value;
                        else
                            JobProperties.Remove(jp.Key);
                    }
                    if (JobProperties.Contains((PanelType.ID) + "." + DBID_CONCORD4EXPRESS2_SENSORS + "(" + sensorNum.ToString() + ")." + DBID_CONCORD4EXPRESS2_SENSORS_TYPEID))
                    {
                        btype = true;
                        jp = JobProperties[(PanelType.ID) + "." + DBID_CONCORD4EXPRESS2_SENSORS + "(" + sensorNum.ToString() + ")." + DBID_CONCORD4EXPRESS2_SENSORS_TYPEID];
                        if (!ViperXRplus)
                            s.SensorType = jp.Value;
                        else
                            JobProperties.Remove(jp.Key);
                    }
                    if (JobProperties.Contains((PanelType.ID) + "." + DBID_CONCORD4EXPRESS2_SENSORS + "(" + sensorNum.ToString() + ")." + DBID_CONCORD4EXPRESS2_SENSORS_QuickSupervision))
                    {
                        Quickb = true;
                        jp = JobProperties[(PanelType.ID) + "." + DBID_CONCORD4EXPRESS2_SENSORS + "(" + sensorNum.ToString() + ")." + DBID_CONCORD4EXPRESS2_SENSORS_QuickSupervision];
                        if (!ViperXRplus)
                            s.QuickSupervision = jp.Value;
                        else
                            JobProperties.Remove(jp.Key);
                    }

                    if (JobProperties.Contains((PanelType.ID) + "." + DBID_CONCORD4EXPRESS2_SENSORS + "(" + sensorNum.ToString() + ")." + DBID_CONCORD4EXPRESS2_SENSORS_GROUPID))
                    {
                        bgroup = true;
                        jp = JobProperties[(PanelType.ID) + "." + DBID_CONCORD4EXPRESS2_SENSORS + "(" + sensorNum.ToString() + ")." + DBID_CONCORD4EXPRESS2_SENSORS_GROUPID];
                        if (!ViperXRplus)
                            s.Group = jp.Value;
                        else
                            JobProperties.Remove(jp.Key);
                    }
                    if (JobProperties.Contains((PanelType.ID) + "." + DBID_CONCORD4EXPRESS2_SENSORS + "(" + sensorNum.ToString() + ")." + DBID_CONCORD4EXPRESS2_SENSORS_BYPASSED))
                    {
                        bbypassed = true;
                        jp = JobProperties[(PanelType.ID) + "." + DBID_CONCORD4EXPRESS2_SENSORS + "(" + sensorNum.ToString() + ")." + DBID_CONCORD4EXPRESS2_SENSORS_BYPASSED];
                        if (!ViperXRplus)
                            s.Bypassed = jp.Value;
                        else
                            JobProperties.Remove(jp.Key);
                    }
                    if (JobProperties.Contains((PanelType.ID) + "." + DBID_CONCORD4EXPRESS2_SENSORS + "(" + sensorNum.ToString() + ")." + DBID_CONCORD4EXPRESS2_SENSORS_NORMALOPEN))
                    {
                        bnormopen = true;
                        jp = JobProperties[(PanelType.ID) + "." + DBID_CONCORD4EXPRESS2_SENSORS + "(" + sensorNum.ToString() + ")." + DBID_CONCORD4EXPRESS2_SENSORS_NORMALOPEN];
                        if (!ViperXRplus)
                            s.NormalOpen = jp.Value;
                        else
                            JobProperties.Remove(jp.Key);
                    }
                    if (JobProperties.Contains((PanelType.ID) + "." + DBID_CONCORD4EXPRESS2_SENSORS + "(" + sensorNum.ToString() + ")." + DBID_CONCORD4EXPRESS2_SENSORS_KEYFOB))
                    {
                        bkeyfob = true;
                        jp = JobProperties[(PanelType.ID) + "." + DBID_CONCORD4EXPRESS2_SENSORS + "(" + sensorNum.ToString() + ")." + DBID_CONCORD4EXPRESS2_SENSORS_KEYFOB];
                        if (!ViperXRplus)
                            s.KeyFob = jp.Value;
                        else
                            JobProperties.Remove(jp.Key);
                    }

                    // Assignment keys for partitions 0 and 1. A found key also sets bkeyfob, so
                    // the key fob value is written back later even when only assignments were
                    // present.
                    for (int i = 0; i < s.PartitionCount; i++)
                    {
                        if (JobProperties.Contains((PanelType.ID) + "." + DBID_CONCORD4EXPRESS2_SENSORS + "(" + sensorNum.ToString() + ")." + DBID_CONCORD4EXPRESS2_SENSORS_KEYPADTPPART + "." + DBID_CONCORD4EXPRESS2_SENSORS_KEYPADTPPARTASSIGN + "(" + i.ToString() + ")"))
                        {
                            jp = JobProperties[(PanelType.ID) + "." + DBID_CONCORD4EXPRESS2_SENSORS + "(" + sensorNum.ToString() + ")." + DBID_CONCORD4EXPRESS2_SENSORS_KEYPADTPPART + "." + DBID_CONCORD4EXPRESS2_SENSORS_KEYPADTPPARTASSIGN + "(" + i.ToString() + ")"];
                            if (!ViperXRplus)
                            {
                                s.KeychainTPPartitions[i] = jp.Value;
                                bkeyfob = true;
                            }
                            else
                                JobProperties.Remove(jp.Key);

                        }
                    }

                    // Error exit. The id key is removed last, and the method returns before any
                    // derived key is added or the list entry is replaced. The write pass, finding
                    // no id key, then skips this slot. Otherwise the sensor converts its copied
                    // raw values before the write-back below.
                    if (ViperXRplus)
                    {
                        jp = JobProperties[(PanelType.ID) + "." + DBID_CONCORD4EXPRESS2_SENSORS + "(" + sensorNum.ToString() + ")." + DBID_CONCORD4EXPRESS2_SENSORS_ID];
                        JobProperties.Remove(jp.Key);
                        m_ErrorSensorProps[sensorNum] = true;
                        return;
                    }
                    else
                        s.ConvertSensorDatabaseValuesToPanelValues();
                }

                // Derived keys are added only if absent, so a second read pass over the same table
                // keeps the first values. TriggerValue is always added as ADD_UPDATE; the five
                // keys below take the id key's action.
                if (!JobProperties.Contains((PanelType.ID) + "." + DBID_CONCORD4EXPRESS2_SENSORS + "(" + sensorNum.ToString() + ")." + DBID_CONCORD4EXPRESS2_SENSORS_TRIGGERVALSTRING))
                {
                    jp = new JobProperty((PanelType.ID) + "." + DBID_CONCORD4EXPRESS2_SENSORS + "(" + sensorNum.ToString() + ")." + DBID_CONCORD4EXPRESS2_SENSORS_TRIGGERVALSTRING, s.TriggerValue, PROPERTYACTION.ADD_UPDATE);
                    JobProperties.Add(jp);
                }

                if (!JobProperties.Contains((PanelType.ID) + "." + DBID_CONCORD4EXPRESS2_SENSORS + "(" + sensorNum.ToString() + ")." + DBID_CONCORD4EXPRESS2_SENSORS_RFORHWZONESTRING))
                {
                    jp = new JobProperty((PanelType.ID) + "." + DBID_CONCORD4EXPRESS2_SENSORS + "(" + sensorNum.ToString() + ")." + DBID_CONCORD4EXPRESS2_SENSORS_RFORHWZONESTRING, s.SensorRForHWZone, propertyAction);
                    JobProperties.Add(jp);
                }

                if (!JobProperties.Contains((PanelType.ID) + "." + DBID_CONCORD4EXPRESS2_SENSORS + "(" + sensorNum.ToString() + ")." + DBID_CONCORD4EXPRESS2_SENSORS_DEVICETYPESTRING))
                {
                    jp = new JobProperty((PanelType.ID) + "." + DBID_CONCORD4EXPRESS2_SENSORS + "(" + sensorNum.ToString() + ")." + DBID_CONCORD4EXPRESS2_SENSORS_DEVICETYPESTRING, s.DeviceType, propertyAction);
                    JobProperties.Add(jp);
                }

                if (!JobProperties.Contains((PanelType.ID) + "." + DBID_CONCORD4EXPRESS2_SENSORS + "(" + sensorNum.ToString() + ")." + DBID_CONCORD4EXPRESS2_SENSORS_EXTENDEDDEVICESTRING))
                {
                    jp = new JobProperty((PanelType.ID) + "." + DBID_CONCORD4EXPRESS2_SENSORS + "(" + sensorNum.ToString() + ")." + DBID_CONCORD4EXPRESS2_SENSORS_EXTENDEDDEVICESTRING, s.ExtendedDevice, propertyAction);
                    JobProperties.Add(jp);
                }

                // The two encryption-key halves travel as separate derived keys. The write pass
                // copies each one back into the sensor before removing it.
                if (!JobProperties.Contains((PanelType.ID) + "." + DBID_CONCORD4EXPRESS2_SENSORS + "(" + sensorNum.ToString() + ")." + DBID_CONCORD4EXPRESS2_SENSORS_ENCRYPTKEYSTRING))
                {
                    jp = new JobProperty((PanelType.ID) + "." + DBID_CONCORD4EXPRESS2_SENSORS + "(" + sensorNum.ToString() + ")." + DBID_CONCORD4EXPRESS2_SENSORS_ENCRYPTKEYSTRING, s.RFEncryptionKey, propertyAction);
                    JobProperties.Add(jp);
                }

                if (!JobProperties.Contains((PanelType.ID) + "." + DBID_CONCORD4EXPRESS2_SENSORS + "(" + sensorNum.ToString() + ")." + DBID_CONCORD4EXPRESS2_SENSORS_ENCRYPTKEYENDSTRING))
                {
                    jp = new JobProperty((PanelType.ID) + "." + DBID_CONCORD4EXPRESS2_SENSORS + "(" + sensorNum.ToString() + ")." + DBID_CONCORD4EXPRESS2_SENSORS_ENCRYPTKEYENDSTRING, s.RFEncryptionKeyEnd, propertyAction);
                    JobProperties.Add(jp);
                }

                // Writes the converted values back only into raw keys that were found above.
                // ADD_UPDATE is required because the flags are set only on that path. The id key
                // is rewritten unconditionally, since its existence was checked at the top.
                if (propertyAction == PROPERTYACTION.ADD_UPDATE)
                {
                    JobProperties[(PanelType.ID) + "." + DBID_CONCORD4EXPRESS2_SENSORS + "(" + sensorNum.ToString() + ")." + DBID_CONCORD4EXPRESS2_SENSORS_ID].Value = s.SensorID;

                    if (bgroup)
                        JobProperties[(PanelType.ID) + "." + DBID_CONCORD4EXPRESS2_SENSORS + "(" + sensorNum.ToString() + ")." + DBID_CONCORD4EXPRESS2_SENSORS_GROUPID].Value = s.Group;
                    if (bprogrammed)
                        JobProperties[(PanelType.ID) + "." + DBID_CONCORD4EXPRESS2_SENSORS + "(" + sensorNum.ToString() + ")." + DBID_CONCORD4EXPRESS2_SENSORS_PROGRAMMED].Value = s.Programmed;
                    if (bbypassed)
                        JobProperties[(PanelType.ID) + "." + DBID_CONCORD4EXPRESS2_SENSORS + "(" + sensorNum.ToString() + ")." + DBID_CONCORD4EXPRESS2_SENSORS_BYPASSED].Value = s.Bypassed;
                    if (bnormopen)
                        JobProperties[(PanelType.ID) + "." + DBID_CONCORD4EXPRESS2_SENSORS + "(" + sensorNum.ToString() + ")." + DBID_CONCORD4EXPRESS2_SENSORS_NORMALOPEN].Value = s.NormalOpen;
                    if (bkeyfob)
                        JobProperties[(PanelType.ID) + "." + DBID_CONCORD4EXPRESS2_SENSORS + "(" + sensorNum.ToString() + ")." + DBID_CONCORD4EXPRESS2_SENSORS_KEYFOB].Value = s.KeyFob;
                    if (bpartitions)
                        JobProperties[(PanelType.ID) + "." + DBID_CONCORD4EXPRESS2_SENSORS + "(" + sensorNum.ToString() + ")." + DBID_CONCORD4EXPRESS2_SENSORS_PARTITION].Value = s.Partition;
                    if (Quickb)
                        JobProperties[(PanelType.ID) + "." + DBID_CONCORD4EXPRESS2_SENSORS + "(" + sensorNum.ToString() + ")." + DBID_CONCORD4EXPRESS2_SENSORS_QuickSupervision].Value = false;
                    if (btype)
                        JobProperties[(PanelType.ID) + "." + DBID_CONCORD4EXPRESS2_SENSORS + "(" + sensorNum.ToString() + ")." + DBID_CONCORD4EXPRESS2_SENSORS_TYPEID].Value = s.SensorType;
                }

                // Puts s back at its own index. RemoveAt followed by Insert keeps the list length
                // and the order of the other sensors unchanged.
                Concord4Sensors.RemoveAt(sensorNum);
                Concord4Sensors.Insert(sensorNum, s);
            }
        }


        /// <summary>
        /// Write conversion for one sensor slot, mirroring the read pass. Raw field keys that exist
        /// are copied into the sensor. The derived word keys are copied in and removed, and
        /// ConvertSensorPanelValuesToDatabaseValues runs. The hardware loop and type keys are
        /// re-added if missing, and the found raw keys receive the converted values. Unlike the
        /// read pass, it does not look at the id key's action before copying fields, and it has no
        /// error path.
        /// </summary>
        protected virtual void ConvertSensorSpecificPropertiesToDBValues(int sensorNum, int partitioncount)
        {
            
            if ( null == JobProperties )
                return;
            IJobProperty jp = null;

            // An index the read pass never created is skipped. On a parser that has not run the
            // read direction, no sensor is written.
            if ((Concord4Sensors == null) || (Concord4Sensors.Count <= sensorNum))
                return;

            // The sensor object comes from the list the read pass filled, so values it gained
            // there, such as HWLoop and HWType, carry over into this pass.
            Concord4Sensor s = Concord4Sensors[sensorNum];
            s.PartitionCount = partitioncount;

            if (JobProperties.Contains((PanelType.ID) + "." + DBID_CONCORD4EXPRESS2_SENSORS + "(" + sensorNum.ToString() + ")." + DBID_CONCORD4EXPRESS2_SENSORS_ID))
            {
                PROPERTYACTION propertyAction = PROPERTYACTION.JOB_PARSER_UNDO;
                bool bgroup = false;
                bool bkeyfob = false;
                bool bpartitions = false;
                bool bbypassed = false;
                bool btype = false;
                bool bnormopen = false;
                bool bprogrammed = false;
                // bkeyfobsw tracks keypad partition assignments separately from bkeyfob. As a
                // result, the assignment keys and the key fob key are written back independently
                // here.
                bool bkeyfobsw = false;

                jp = JobProperties[(PanelType.ID) + "." + DBID_CONCORD4EXPRESS2_SENSORS + "(" + sensorNum.ToString() + ")." + DBID_CONCORD4EXPRESS2_SENSORS_ID];

                //this data is always sent, even when it does not exist, don't delete it
                s.SensorID = jp.Value;

                // The id key's action is kept only to tag the hardware keys re-created after
                // conversion.
                propertyAction = jp.Action;

                if (JobProperties.Contains((PanelType.ID) + "." + DBID_CONCORD4EXPRESS2_SENSORS + "(" + sensorNum.ToString() + ")." + DBID_CONCORD4EXPRESS2_SENSORS_GROUPID))
                {
                    bgroup = true;
                    jp = JobProperties[(PanelType.ID) + "." + DBID_CONCORD4EXPRESS2_SENSORS + "(" + sensorNum.ToString() + ")." + DBID_CONCORD4EXPRESS2_SENSORS_GROUPID];
                    s.Group = jp.Value;
                }
                if (JobProperties.Contains((PanelType.ID) + "." + DBID_CONCORD4EXPRESS2_SENSORS + "(" + sensorNum.ToString() + ")." + DBID_CONCORD4EXPRESS2_SENSORS_PARTITION))
                {
                    bpartitions = true;
                    jp = JobProperties[(PanelType.ID) + "." + DBID_CONCORD4EXPRESS2_SENSORS + "(" + sensorNum.ToString() + ")." + DBID_CONCORD4EXPRESS2_SENSORS_PARTITION];
                    s.Partition = jp.Value;
                }
                if (JobProperties.Contains((PanelType.ID) + "." + DBID_CONCORD4EXPRESS2_SENSORS + "(" + sensorNum.ToString() + ")." + DBID_CONCORD4EXPRESS2_SENSORS_TYPEID))
                {
                    btype = true;
                    jp = JobProperties[(PanelType.ID) + "." + DBID_CONCORD4EXPRESS2_SENSORS + "(" + sensorNum.ToString() + ")." + DBID_CONCORD4EXPRESS2_SENSORS_TYPEID];
                    s.SensorType = jp.Value;
                }
                if (JobProperties.Contains((PanelType.ID) + "." + DBID_CONCORD4EXPRESS2_SENSORS + "(" + sensorNum.ToString() + ")." + DBID_CONCORD4EXPRESS2_SENSORS_PROGRAMMED))
                {
                    bprogrammed = true;
                    jp = JobProperties[(PanelType.ID) + "." + DBID_CONCORD4EXPRESS2_SENSORS + "(" + sensorNum.ToString() + ")." + DBID_CONCORD4EXPRESS2_SENSORS_PROGRAMMED];
                    s.Programmed = jp.Value;
                }
                if (JobProperties.Contains((PanelType.ID) + "." + DBID_CONCORD4EXPRESS2_SENSORS + "(" + sensorNum.ToString() + ")." + DBID_CONCORD4EXPRESS2_SENSORS_BYPASSED))
                {
                    bbypassed = true;
                    jp = JobProperties[(PanelType.ID) + "." + DBID_CONCORD4EXPRESS2_SENSORS + "(" + sensorNum.ToString() + ")." + DBID_CONCORD4EXPRESS2_SENSORS_BYPASSED];
                    s.Bypassed = jp.Value;
                }
                if (JobProperties.Contains((PanelType.ID) + "." + DBID_CONCORD4EXPRESS2_SENSORS + "(" + sensorNum.ToString() + ")." + DBID_CONCORD4EXPRESS2_SENSORS_NORMALOPEN))
                {
                    bnormopen = true;
                    jp = JobProperties[(PanelType.ID) + "." + DBID_CONCORD4EXPRESS2_SENSORS + "(" + sensorNum.ToString() + ")." + DBID_CONCORD4EXPRESS2_SENSORS_NORMALOPEN];
                    s.NormalOpen = jp.Value;
                }
                if (JobProperties.Contains((PanelType.ID) + "." + DBID_CONCORD4EXPRESS2_SENSORS + "(" + sensorNum.ToString() + ")." + DBID_CONCORD4EXPRESS2_SENSORS_KEYFOB))
                {
                    bkeyfob = true;
                    jp = JobProperties[(PanelType.ID) + "." + DBID_CONCORD4EXPRESS2_SENSORS + "(" + sensorNum.ToString() + ")." + DBID_CONCORD4EXPRESS2_SENSORS_KEYFOB];
                    s.KeyFob = jp.Value;
                }

                // Indexes 0 and 1. Each found assignment goes into KeychainTPPartitions[i] before
                // conversion.
                for ( int i=0; i<s.PartitionCount; i++ )
                {
                    if (JobProperties.Contains((PanelType.ID) + "." + DBID_CONCORD4EXPRESS2_SENSORS + "(" + sensorNum.ToString() + ")." + DBID_CONCORD4EXPRESS2_SENSORS_KEYPADTPPART + "." + DBID_CONCORD4EXPRESS2_SENSORS_KEYPADTPPARTASSIGN + "(" + i.ToString() + ")"))
                        {
                            bkeyfobsw=true;
                            jp = JobProperties[(PanelType.ID) + "." + DBID_CONCORD4EXPRESS2_SENSORS + "(" + sensorNum.ToString() + ")." + DBID_CONCORD4EXPRESS2_SENSORS_KEYPADTPPART + "." + DBID_CONCORD4EXPRESS2_SENSORS_KEYPADTPPARTASSIGN + "(" + i.ToString() + ")"];
                            s.KeychainTPPartitions[i] = jp.Value;
                        }
                }

                // TriggerValue is only removed, never copied into the sensor, so an edit made to
                // that key does not reach the sensor.
                if (JobProperties.Contains((PanelType.ID) + "." + DBID_CONCORD4EXPRESS2_SENSORS + "(" + sensorNum.ToString() + ")." + DBID_CONCORD4EXPRESS2_SENSORS_TRIGGERVALSTRING))
                {
                    jp = JobProperties[(PanelType.ID) + "." + DBID_CONCORD4EXPRESS2_SENSORS + "(" + sensorNum.ToString() + ")." + DBID_CONCORD4EXPRESS2_SENSORS_TRIGGERVALSTRING];
                    JobProperties.Remove(jp.Key);
                }

                // The remaining derived keys go into the sensor before conversion and are then
                // removed. None of the six derived keys stays in the table for this slot.
                if (JobProperties.Contains((PanelType.ID) + "." + DBID_CONCORD4EXPRESS2_SENSORS + "(" + sensorNum.ToString() + ")." + DBID_CONCORD4EXPRESS2_SENSORS_RFORHWZONESTRING))
                {
                    jp = JobProperties[(PanelType.ID) + "." + DBID_CONCORD4EXPRESS2_SENSORS + "(" + sensorNum.ToString() + ")." + DBID_CONCORD4EXPRESS2_SENSORS_RFORHWZONESTRING];
                    s.SensorRForHWZone = jp.Value;
                    JobProperties.Remove(jp.Key);
                }

                if (JobProperties.Contains((PanelType.ID) + "." + DBID_CONCORD4EXPRESS2_SENSORS + "(" + sensorNum.ToString() + ")." + DBID_CONCORD4EXPRESS2_SENSORS_DEVICETYPESTRING))
                {
                    jp = JobProperties[(PanelType.ID) + "." + DBID_CONCORD4EXPRESS2_SENSORS + "(" + sensorNum.ToString() + ")." + DBID_CONCORD4EXPRESS2_SENSORS_DEVICETYPESTRING];
                    s.DeviceType = jp.Value;
                    JobProperties.Remove(jp.Key);
                }

                if (JobProperties.Contains((PanelType.ID) + "." + DBID_CONCORD4EXPRESS2_SENSORS + "(" + sensorNum.ToString() + ")." + DBID_CONCORD4EXPRESS2_SENSORS_EXTENDEDDEVICESTRING))
                {
                    jp = JobProperties[(PanelType.ID) + "." + DBID_CONCORD4EXPRESS2_SENSORS + "(" + sensorNum.ToString() + ")." + DBID_CONCORD4EXPRESS2_SENSORS_EXTENDEDDEVICESTRING];
                    s.ExtendedDevice = jp.Value;
                    JobProperties.Remove(jp.Key);
                }

                if (JobProperties.Contains((PanelType.ID) + "." + DBID_CONCORD4EXPRESS2_SENSORS + "(" + sensorNum.ToString() + ")." + DBID_CONCORD4EXPRESS2_SENSORS_ENCRYPTKEYSTRING))
                {
                    jp = JobProperties[(PanelType.ID) + "." + DBID_CONCORD4EXPRESS2_SENSORS + "(" + sensorNum.ToString() + ")." + DBID_CONCORD4EXPRESS2_SENSORS_ENCRYPTKEYSTRING];
                    s.RFEncryptionKey = jp.Value;
                    JobProperties.Remove(jp.Key);
                }

                if (JobProperties.Contains((PanelType.ID) + "." + DBID_CONCORD4EXPRESS2_SENSORS + "(" + sensorNum.ToString() + ")." + DBID_CONCORD4EXPRESS2_SENSORS_ENCRYPTKEYENDSTRING))
                {
                    jp = JobProperties[(PanelType.ID) + "." + DBID_CONCORD4EXPRESS2_SENSORS + "(" + sensorNum.ToString() + ")." + DBID_CONCORD4EXPRESS2_SENSORS_ENCRYPTKEYENDSTRING];
                    s.RFEncryptionKeyEnd = jp.Value;
                    JobProperties.Remove(jp.Key);
                }

                // Conversion must follow all the copies above and precede the write-back below,
                // since the written values are read from s afterwards.
                s.ConvertSensorPanelValuesToDatabaseValues();

                // Re-creates the hardware keys the read pass consumed, tagged with the id key's
                // action. A key that already exists is left as it is.
                if (!JobProperties.Contains((PanelType.ID) + "." + DBID_CONCORD4EXPRESS2_SENSORS + "(" + sensorNum.ToString() + ")." + DBID_CONCORD4EXPRESS2_SENSORS_HWLOOP))
                {
                    jp = new JobProperty((PanelType.ID) + "." + DBID_CONCORD4EXPRESS2_SENSORS + "(" + sensorNum.ToString() + ")." + DBID_CONCORD4EXPRESS2_SENSORS_HWLOOP, s.HWLoop, propertyAction);
                    JobProperties.Add(jp);
                }

                if (!JobProperties.Contains((PanelType.ID) + "." + DBID_CONCORD4EXPRESS2_SENSORS + "(" + sensorNum.ToString() + ")." + DBID_CONCORD4EXPRESS2_SENSORS_HWTYPEID))
                {
                    jp = new JobProperty((PanelType.ID) + "." + DBID_CONCORD4EXPRESS2_SENSORS + "(" + sensorNum.ToString() + ")." + DBID_CONCORD4EXPRESS2_SENSORS_HWTYPEID, s.HWType, propertyAction);
                    JobProperties.Add(jp);
                }

                // Only flagged raw keys are updated, the same gating the read pass uses.
                JobProperties[(PanelType.ID) + "." + DBID_CONCORD4EXPRESS2_SENSORS + "(" + sensorNum.ToString() + ")." + DBID_CONCORD4EXPRESS2_SENSORS_ID].Value = s.SensorID;

                if (bgroup)
                    JobProperties[(PanelType.ID) + "." + DBID_CONCORD4EXPRESS2_SENSORS + "(" + sensorNum.ToString() + ")." + DBID_CONCORD4EXPRESS2_SENSORS_GROUPID].Value = s.Group;
                if (bprogrammed)
                    JobProperties[(PanelType.ID) + "." + DBID_CONCORD4EXPRESS2_SENSORS + "(" + sensorNum.ToString() + ")." + DBID_CONCORD4EXPRESS2_SENSORS_PROGRAMMED].Value = s.Programmed;
                if (bbypassed)
                    JobProperties[(PanelType.ID) + "." + DBID_CONCORD4EXPRESS2_SENSORS + "(" + sensorNum.ToString() + ")." + DBID_CONCORD4EXPRESS2_SENSORS_BYPASSED].Value = s.Bypassed;
                if (bnormopen)
                    JobProperties[(PanelType.ID) + "." + DBID_CONCORD4EXPRESS2_SENSORS + "(" + sensorNum.ToString() + ")." + DBID_CONCORD4EXPRESS2_SENSORS_NORMALOPEN].Value = s.NormalOpen;
                if (bkeyfob)
                    JobProperties[(PanelType.ID) + "." + DBID_CONCORD4EXPRESS2_SENSORS + "(" + sensorNum.ToString() + ")." + DBID_CONCORD4EXPRESS2_SENSORS_KEYFOB].Value = s.KeyFob;
                if (bpartitions)
                    JobProperties[(PanelType.ID) + "." + DBID_CONCORD4EXPRESS2_SENSORS + "(" + sensorNum.ToString() + ")." + DBID_CONCORD4EXPRESS2_SENSORS_PARTITION].Value = s.Partition;
                if (btype)
                    JobProperties[(PanelType.ID) + "." + DBID_CONCORD4EXPRESS2_SENSORS + "(" + sensorNum.ToString() + ")." + DBID_CONCORD4EXPRESS2_SENSORS_TYPEID].Value = s.SensorType;
                               
                // Assignment keys are written back only when at least one was found. Each index is
                // rechecked, because a slot may hold an assignment key for only one partition.
                for ( int i=0; i<s.PartitionCount; i++ )
                {
                    if (bkeyfobsw && JobProperties.Contains((PanelType.ID) + "." + DBID_CONCORD4EXPRESS2_SENSORS + "(" + sensorNum.ToString() + ")." + DBID_CONCORD4EXPRESS2_SENSORS_KEYPADTPPART + "." + DBID_CONCORD4EXPRESS2_SENSORS_KEYPADTPPARTASSIGN + "(" + i.ToString() + ")"))
                        JobProperties[(PanelType.ID) + "." + DBID_CONCORD4EXPRESS2_SENSORS + "(" + sensorNum.ToString() + ")." + DBID_CONCORD4EXPRESS2_SENSORS_KEYPADTPPART + "." + DBID_CONCORD4EXPRESS2_SENSORS_KEYPADTPPARTASSIGN + "(" + i.ToString() + ")"].Value = s.KeychainTPPartitions[i];
                }
                Concord4Sensors.RemoveAt(sensorNum);
                Concord4Sensors.Insert(sensorNum, s);
            }
        }

        /// <summary>
        /// Write pass over event slots 0 to 249, each converted with the sensor count of 32.
        /// </summary>
        protected virtual void ConvertEventBasePropertiesToDatabaseValues()
        {
            for (int eventnum = 0; eventnum < CONCORD4EXPRESS2_EVENTCOUNT; eventnum++)
            {
                ConvertEventSpecificPropertiesToDBValues(eventnum, CONCORD4EXPRESS2_SENSORCOUNT);
            }
        }

        /// <summary>
        /// Read pass over event slots 0 to 249. Only slots with a description key are touched.
        /// </summary>
        protected virtual void ConvertEventDatabaseValuesToBaseProperties()
        {
            for (int eventnum = 0; eventnum < CONCORD4EXPRESS2_EVENTCOUNT; eventnum++)
            {
                ConvertEventSpecificDBValuesToProperties(eventnum);
            }
        }

        /// <summary>
        /// Write pass for one event, keyed on the description. The event list is indexed by event
        /// number. The read pass stores each described event at the index of its event number.
        /// </summary>
        protected virtual void ConvertEventSpecificPropertiesToDBValues(int eventnum, int sensorcount)
        {
            if ( null == JobProperties )
                return;
            IJobProperty jp = null;

            if (JobProperties.Contains((PanelType.ID) + "." + DBID_CONCORD4EXPRESS2_EVENTS + "(" + eventnum.ToString() + ")." + DBID_CONCORD4EXPRESS2_EVENT_DESC))
            {
                // Grows the list with default events so that index eventnum exists even if the
                // read pass never ran. For example, a first call for event 5 on an empty list adds
                // six entries, 0 to 5.
                while (Concord4Events.Count <= eventnum)
                    Concord4Events.Add(new Concord4Event());
                Concord4Event s = Concord4Events[eventnum];
                // SensorCount is set before any value is copied in, ahead of the conversion call
                // below.
                s.SensorCount = sensorcount;
                // Flags for the four optional raw fields; only keys found here are overwritten
                // after conversion. Desc needs no flag because its presence is the entry
                // condition.
                bool dateb = false;
                bool bsource = false;
                bool pb = false;
                bool ub = false;

                jp = JobProperties[(PanelType.ID) + "." + DBID_CONCORD4EXPRESS2_EVENTS + "(" + eventnum.ToString() + ")." + DBID_CONCORD4EXPRESS2_EVENT_DESC];
                s.Desc = jp.Value;

                if (JobProperties.Contains((PanelType.ID) + "." + DBID_CONCORD4EXPRESS2_EVENTS + "(" + eventnum.ToString() + ")." + DBID_CONCORD4EXPRESS2_EVENT_DATE))
                {
                    dateb = true;
                    jp = JobProperties[(PanelType.ID) + "." + DBID_CONCORD4EXPRESS2_EVENTS + "(" + eventnum.ToString() + ")." + DBID_CONCORD4EXPRESS2_EVENT_DATE];
                    s.Date = jp.Value;
                }
                if (JobProperties.Contains((PanelType.ID) + "." + DBID_CONCORD4EXPRESS2_EVENTS + "(" + eventnum.ToString() + ")." + DBID_CONCORD4EXPRESS2_EVENT_SOURCE))
                {
                    bsource = true;
                    jp = JobProperties[(PanelType.ID) + "." + DBID_CONCORD4EXPRESS2_EVENTS + "(" + eventnum.ToString() + ")." + DBID_CONCORD4EXPRESS2_EVENT_SOURCE];
                    s.Source = jp.Value;
                }
                if (JobProperties.Contains((PanelType.ID) + "." + DBID_CONCORD4EXPRESS2_EVENTS + "(" + eventnum.ToString() + ")." + DBID_CONCORD4EXPRESS2_EVENT_PARTITION))
                {
                    pb = true;
                    jp = JobProperties[(PanelType.ID) + "." + DBID_CONCORD4EXPRESS2_EVENTS + "(" + eventnum.ToString() + ")." + DBID_CONCORD4EXPRESS2_EVENT_PARTITION];
                    s.Partition = jp.Value;
                }
                if (JobProperties.Contains((PanelType.ID) + "." + DBID_CONCORD4EXPRESS2_EVENTS + "(" + eventnum.ToString() + ")." + DBID_CONCORD4EXPRESS2_EVENT_USERNUMBER))
                {
                    ub = true;
                    jp = JobProperties[(PanelType.ID) + "." + DBID_CONCORD4EXPRESS2_EVENTS + "(" + eventnum.ToString() + ")." + DBID_CONCORD4EXPRESS2_EVENT_USERNUMBER];
                    s.UserNumber = jp.Value;
                }

                // Time is the derived key the read pass added. It is copied into the event and
                // removed so it does not stay among the database values.
                if (JobProperties.Contains((PanelType.ID) + "." + DBID_CONCORD4EXPRESS2_EVENTS + "(" + eventnum.ToString() + ")." + DBID_CONCORD4EXPRESS2_EVENT_TIMESTRING))
                {
                    jp = JobProperties[(PanelType.ID) + "." + DBID_CONCORD4EXPRESS2_EVENTS + "(" + eventnum.ToString() + ")." + DBID_CONCORD4EXPRESS2_EVENT_TIMESTRING];
                    s.Time = jp.Value;
                    JobProperties.Remove(jp.Key);
                }

                // Conversion sits between the copies above and the write-back below.
                s.ConvertEventPanelValuesToDatabaseValues();

                JobProperties[(PanelType.ID) + "." + DBID_CONCORD4EXPRESS2_EVENTS + "(" + eventnum.ToString() + ")." + DBID_CONCORD4EXPRESS2_EVENT_DESC].Value = s.Desc;

                if (dateb)
                    JobProperties[(PanelType.ID) + "." + DBID_CONCORD4EXPRESS2_EVENTS + "(" + eventnum.ToString() + ")." + DBID_CONCORD4EXPRESS2_EVENT_DATE].Value = s.Date;
                if (bsource)
                    JobProperties[(PanelType.ID) + "." + DBID_CONCORD4EXPRESS2_EVENTS + "(" + eventnum.ToString() + ")." + DBID_CONCORD4EXPRESS2_EVENT_SOURCE].Value = s.Source;
                if (pb)
                    JobProperties[(PanelType.ID) + "." + DBID_CONCORD4EXPRESS2_EVENTS + "(" + eventnum.ToString() + ")." + DBID_CONCORD4EXPRESS2_EVENT_PARTITION].Value = s.Partition;
                if (ub)
                    JobProperties[(PanelType.ID) + "." + DBID_CONCORD4EXPRESS2_EVENTS + "(" + eventnum.ToString() + ")." + DBID_CONCORD4EXPRESS2_EVENT_USERNUMBER].Value = s.UserNumber;

                // Re-adds, as JOB_PARSER_UNDO, the raw keys the read pass removed: sensor number,
                // sensor action, and previous and current arm level. It also adds the user number
                // when that key was never present. All use the event's converted values, and
                // existing keys are not replaced.
                if (!JobProperties.Contains((PanelType.ID) + "." + DBID_CONCORD4EXPRESS2_EVENTS + "(" + eventnum.ToString() + ")." + DBID_CONCORD4EXPRESS2_EVENT_SENSORNUMBER))
                {
                    jp = new JobProperty((PanelType.ID) + "." + DBID_CONCORD4EXPRESS2_EVENTS + "(" + eventnum.ToString() + ")." + DBID_CONCORD4EXPRESS2_EVENT_SENSORNUMBER, s.SensorNumber, PROPERTYACTION.JOB_PARSER_UNDO);
                    JobProperties.Add(jp);
                }

                if (!JobProperties.Contains((PanelType.ID) + "." + DBID_CONCORD4EXPRESS2_EVENTS + "(" + eventnum.ToString() + ")." + DBID_CONCORD4EXPRESS2_EVENT_USERNUMBER))
                {
                    jp = new JobProperty((PanelType.ID) + "." + DBID_CONCORD4EXPRESS2_EVENTS + "(" + eventnum.ToString() + ")." + DBID_CONCORD4EXPRESS2_EVENT_USERNUMBER, s.UserNumber, PROPERTYACTION.JOB_PARSER_UNDO);
                    JobProperties.Add(jp);
                }
                if (!JobProperties.Contains((PanelType.ID) + "." + DBID_CONCORD4EXPRESS2_EVENTS + "(" + eventnum.ToString() + ")." + DBID_CONCORD4EXPRESS2_EVENT_SENSORACTION))
                {
                    jp = new JobProperty((PanelType.ID) + "." + DBID_CONCORD4EXPRESS2_EVENTS + "(" + eventnum.ToString() + ")." + DBID_CONCORD4EXPRESS2_EVENT_SENSORACTION, s.SensorAction, PROPERTYACTION.JOB_PARSER_UNDO);
                    JobProperties.Add(jp);
                }
                if (!JobProperties.Contains((PanelType.ID) + "." + DBID_CONCORD4EXPRESS2_EVENTS + "(" + eventnum.ToString() + ")." + DBID_CONCORD4EXPRESS2_EVENT_PREVARMLEVEL))
                {
                    jp = new JobProperty((PanelType.ID) + "." + DBID_CONCORD4EXPRESS2_EVENTS + "(" + eventnum.ToString() + ")." + DBID_CONCORD4EXPRESS2_EVENT_PREVARMLEVEL, s.PrevArmLevel, PROPERTYACTION.JOB_PARSER_UNDO);
                    JobProperties.Add(jp);
                }
                if (!JobProperties.Contains((PanelType.ID) + "." + DBID_CONCORD4EXPRESS2_EVENTS + "(" + eventnum.ToString() + ")." + DBID_CONCORD4EXPRESS2_EVENT_CURRARMLEVEL))
                {
                    jp = new JobProperty((PanelType.ID) + "." + DBID_CONCORD4EXPRESS2_EVENTS + "(" + eventnum.ToString() + ")." + DBID_CONCORD4EXPRESS2_EVENT_CURRARMLEVEL, s.CurrArmLevel, PROPERTYACTION.JOB_PARSER_UNDO);
                    JobProperties.Add(jp);
                }

                // Puts the event back at its own index without changing the list length.
                Concord4Events.RemoveAt(eventnum);
                Concord4Events.Insert(eventnum, s);
            }
        }
        /// <summary>
        /// Read conversion for one event slot. The event stored is a new Concord4Event, and the
        /// pass only reshapes keys. It adds a Time key from that event if absent, and removes the
        /// sensor number, sensor action and both arm level keys. The write pass later restores the
        /// removed keys from the event's values.
        /// </summary>
        protected virtual void ConvertEventSpecificDBValuesToProperties(int eventnum)
        {
            if ( null == JobProperties )
                return;
            IJobProperty jp = null;

            if (JobProperties.Contains((PanelType.ID) + "." + DBID_CONCORD4EXPRESS2_EVENTS + "(" + eventnum.ToString() + ")." + DBID_CONCORD4EXPRESS2_EVENT_DESC))
            {
                Concord4Event s = new Concord4Event();

                // Added with JOB_PARSER_UNDO and only if absent, so an existing Time key keeps its
                // value.
                if (!JobProperties.Contains((PanelType.ID) + "." + DBID_CONCORD4EXPRESS2_EVENTS + "(" + eventnum.ToString() + ")." + DBID_CONCORD4EXPRESS2_EVENT_TIMESTRING))
                {
                    jp = new JobProperty((PanelType.ID) + "." + DBID_CONCORD4EXPRESS2_EVENTS + "(" + eventnum.ToString() + ")." + DBID_CONCORD4EXPRESS2_EVENT_TIMESTRING, s.Time, PROPERTYACTION.JOB_PARSER_UNDO);
                    JobProperties.Add(jp);
                }

                if (JobProperties.Contains((PanelType.ID) + "." + DBID_CONCORD4EXPRESS2_EVENTS + "(" + eventnum.ToString() + ")." + DBID_CONCORD4EXPRESS2_EVENT_SENSORNUMBER))
                {
                    JobProperties.Remove((PanelType.ID) + "." + DBID_CONCORD4EXPRESS2_EVENTS + "(" + eventnum.ToString() + ")." + DBID_CONCORD4EXPRESS2_EVENT_SENSORNUMBER);
                }
                if (JobProperties.Contains((PanelType.ID) + "." + DBID_CONCORD4EXPRESS2_EVENTS + "(" + eventnum.ToString() + ")." + DBID_CONCORD4EXPRESS2_EVENT_SENSORACTION))
                {
                    JobProperties.Remove((PanelType.ID) + "." + DBID_CONCORD4EXPRESS2_EVENTS + "(" + eventnum.ToString() + ")." + DBID_CONCORD4EXPRESS2_EVENT_SENSORACTION);
                }
                if (JobProperties.Contains((PanelType.ID) + "." + DBID_CONCORD4EXPRESS2_EVENTS + "(" + eventnum.ToString() + ")." + DBID_CONCORD4EXPRESS2_EVENT_PREVARMLEVEL))
                {
                    JobProperties.Remove((PanelType.ID) + "." + DBID_CONCORD4EXPRESS2_EVENTS + "(" + eventnum.ToString() + ")." + DBID_CONCORD4EXPRESS2_EVENT_PREVARMLEVEL);
                }
                if (JobProperties.Contains((PanelType.ID) + "." + DBID_CONCORD4EXPRESS2_EVENTS + "(" + eventnum.ToString() + ")." + DBID_CONCORD4EXPRESS2_EVENT_CURRARMLEVEL))
                {
                    JobProperties.Remove((PanelType.ID) + "." + DBID_CONCORD4EXPRESS2_EVENTS + "(" + eventnum.ToString() + ")." + DBID_CONCORD4EXPRESS2_EVENT_CURRARMLEVEL);
                }
                // Stores one fresh event for each described event. The list position is the event
                // number.
                while (Concord4Events.Count <= eventnum)
                    Concord4Events.Add(new Concord4Event());
                // Overwrites any earlier entry at this index, such as one left by a previous pass.
                Concord4Events[eventnum] = s;
            }
        }
        /// <summary>
        /// Each of the two partitions runs four base write steps in order: general values, energy
        /// saver, timers and security. The security step also receives the sensor count of 32.
        /// </summary>
        protected override void ConvertPartitionBasePropertiesToDataBaseValues()
        {
            for (int i = 0; i < CONCORD4EXPRESS2_PARTITIONCOUNT; i++)
            {
                base.ConvertPartitionSpecificValuesToDBValues(i);
                base.ConvertEnergySaverPropertiesToDatabaseValues(i);
                base.ConvertPartitionTimersPropertiesToDatabaseValues(i);
                base.ConvertPartitionSecurityPropertiesToDatabaseValues(i, CONCORD4EXPRESS2_SENSORCOUNT);
            }
        }
        /// <summary>
        /// The read steps mirror the write steps, in the same order, for each partition. Here the
        /// security step takes no sensor count.
        /// </summary>
        protected override void ConvertPartitionDataBaseValuesToBaseProperties()
        {

            for (int i = 0; i < CONCORD4EXPRESS2_PARTITIONCOUNT; i++)
            {
                base.ConvertPartitionSpecificDBValuesToValues(i);
                base.ConvertEnergySaverDatabaseValuesToProperties(i);
                base.ConvertPartitionTimersDatabaseValuesToProperties(i);
                base.ConvertPartitionSecurityDatabaseValuesToProperties(i);
            }
        }

        /// <summary>
        /// The write loop walks partition, divided half, schedule, and action within the half: 2 ×
        /// 2 × 20 × 8 = 640 base calls. This matches the 2 × 20 × 16 = 640 calls of the read loop,
        /// which addresses the 16 actions directly.
        /// </summary>
        protected override void ConvertAttachedSchedulesBasePropertiesToDatabaseValues()
        {
            for (int part = 0; part < CONCORD4EXPRESS2_PARTITIONCOUNT; part++)
            {
                for (int divsched = 0; divsched < CONCORD4EXPRESS2_ATTACHEDSCHEDULESDIVIDED; divsched++)
                {
                    for (int sched = 0; sched < CONCORD4EXPRESS2_PARTATTACHEDSCHEDULES; sched++)
                    {
                        for (int act = 0; act < CONCORD4EXPRESS2_ATTACHEDSCHEDULEACTIONSHALF; act++)
                        {
                            base.ConvertAttachedSchedulesSpecificPropertiesToDBValues(part, divsched, sched, act);
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Read loop over 2 partitions, 20 attached schedules and 16 actions each. eventnum runs 0
        /// to 19 and d runs 0 to 15 as the second and third arguments to the base.
        /// </summary>
        protected override void ConvertAttachedSchedulesDatabaseValuesToBaseProperties()
        {
            for (int p = 0; p < CONCORD4EXPRESS2_PARTITIONCOUNT; p++)
            {
                for (int eventnum = 0; eventnum < CONCORD4EXPRESS2_PARTATTACHEDSCHEDULES; eventnum++)
                {
                    for (int d = 0; d < CONCORD4EXPRESS2_ATTACHEDSCHEDULEACTIONS; d++)
                    {
                        base.ConvertAttachedSchedulesSpecificDBValuesToProperties(p, eventnum, d);
                    }
                }
            }
        }
    }
}
