/*
 * Translates a job's property set for one panel family between database form and panel form,
 * working in place on the keyed JobProperties collection inherited from ConcordJobParser. Keys are
 * built from PanelType.ID, a dot, a group descriptor, an index in parentheses, a dot and a field
 * descriptor. Reading converts base values, partitions, history, sensors, bus devices, outputs,
 * snap cards, attached schedules and user codes in that order, and fills the sensor and event
 * lists by index. Writing walks the groups again and depends on those lists having been filled by
 * an earlier read on the same parser. Encrypted sensors are kept in a nested class that points
 * back to the parser and moves device type, key and slot index between each slot and the sensor it
 * is linked to.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using BridaFen.Enterprise.Downloader.Panels;
using Session = BridaFen.Enterprise.Downloader.Panels.Session;

namespace BridaFen.Enterprise.Downloader.Jobs.JobParser
{
	/*****************************************************************************
		*   Base class for the Concord3 JobParser
		*   provides property/database conversions for basic items
*****************************************************************************/
	/// <summary>
	/// <pre>
	/// Concord3 job file parsing class.            
	/// </pre>
	/// </summary>
	public class Concord3JobParser : ConcordJobParser
	{

		#region Constants
		/// <summary>
		/// Slot counts used as loop bounds. Sensors (96), history events (250), user codes (230)
		/// and partitions (2) are each walked by index from zero, and that index becomes the number
		/// in parentheses in every key of the group.
		/// </summary>
		protected const int CONCORD3_SENSORCOUNT = 96;
		protected const int CONCORD3_EVENTCOUNT = 250;
		protected const int CONCORD3_SCHEDULECOUNT = 16;
		protected const int CONCORD3_PHONECOUNT = 8;
		protected const int CONCORD3_CSPHONECOUNT = 3;
		protected const int CONCORD3_ACCESSCODECOUNT = 230;
		protected const int CONCORD3_BUSDEVICECOUNT = 16;
		/// <summary>
		/// Number of encrypted sensor slots. LinkEncryptedSensor fills at most this many, in the
		/// order encrypted sensors are met during a read, and any encrypted sensor met after that
		/// gets no slot.
		/// </summary>
		protected const int CONCORD3_ENCRYPTEDSENSORCOUNT = 16;
		protected const int CONCORD3_DBTYPEID = 6;
		protected const int CONCORD3_CAPABILITIESCOUNT = 24;
		protected const int CONCORD3_OUTPUTCOUNT = 2;
		protected const int CONCORD3_SNAPCARDCOUNT = 4;
		protected const int CONCORD3_PARTITIONCOUNT = 2;
		protected const int CONCORD3_PARTLIGHTCONTROLS = 7;
		protected const int CONCORD3_PARTLIGHTTOSENSOR = 9;
		protected const int CONCORD3_PARTATTACHEDSCHEDULES = 20;
		protected const int CONCORD3_ATTACHEDSCHEDULEACTIONS = 16;
		/// <summary>
		/// Half of the sixteen actions per attached schedule. The write pass walks two halves of
		/// eight, so 2 × 8 covers the same 16 actions that the read pass walks in one loop.
		/// </summary>
		protected const int CONCORD3_ATTACHEDSCHEDULEACTIONSHALF = 8;
		protected const int CONCORD3_SINGLEARRAY = 1;
		/// <summary>
		/// Apart from its name, its value 32 is used by the entry delay write conversion: 4 steps ×
		/// 8 = 32 seconds is turned back into 30 seconds.
		/// </summary>
		protected const int CONCORD3_IDLETEXTCOUNT = 32;

		//misc constants
		protected const string CONCORD3_DLPHONE = "20066";
		/// <summary>
		/// These download, dealer and central station descriptors are the items
		/// DeleteOEMCodeProtectedItems strips from the set when an OEM account opened the panel.
		/// </summary>
		protected const string CONCORD3_DLCODE = "20200.20035";
		protected const string CONCORD3_DEALERCODE = "20200.20037";
		/// <summary>
		/// Central station phone group. Its fields are indexed per phone, from 0 to
		/// CONCORD3_CSPHONECOUNT - 1.
		/// </summary>
		protected const string CONCORD3_CSPHONES = "20048";
		protected const string CONCORD3_CS_PHONENUMBER = "20049";
		protected const string CONCORD3_CS_HILEVELRPT = "20050";
		protected const string CONCORD3_CS_LOWLEVELRPT = "20051";
		protected const string CONCORD3_CS_EXCEPTIONRPT = "20052";
		protected const string CONCORD3_CS_OPENCLOSERPT = "20053";
		protected const string CONCORD3_CS_BACKUPRPT = "20054";
		protected const string CONCORD3_CS_REPORTFORMATID = "20055";
		protected const string CONCORD3_CS_CELLBACKUP = "20056";

		//System Database descriptors
		protected const string DBID_CONCORD3_FDTPAGETIME = "20234";
		protected const string DBID_CONCORD3_MICROBURSTACKTIME = "20235";

		//System Key values
		protected const string DBID_CONCORD3_FACTORYCODE = "20032";
		protected const string DBID_CONCORD3_SYSTEMNUMBER = "20033";
		protected const string DBID_CONCORD3_SYSTEMLEVEL = "20034";
		
		//UserCode Database Descriptors
        protected const string DBID_CONCORD3_USERCODES = "20209";
		protected const string DBID_CONCORD3_USERCODEPARTITION = "20002";

		//Global TimerSetting descriptors
		protected const string DBID_CONCORD3_GLOBALTIMERS = "20202";
		protected const string DBID_CONCORD3_GLOBALTIMER_NOACTIVITYTIMEOUT = "20090";

		//Global TroublePointOption Settings
		protected const string DBID_CONCORD3_GLOBALTPOPTIONS = "20203";
		protected const string DBID_CONCORD3_GLOBALTPOPTIONS_LATCHKEYZONES = "20101";
		
		//Partition attributes
		protected const string DBID_CONCORD3_PARTAV = "20150";
		protected const string DBID_CONCORD3_PARTAV_ACCESSTIMEOUT = "20155";
		protected const string DBID_CONCORD3_PARTAV_BEEPDELAY = "20156";

		protected const string DBID_CONCORD3_PARTTIMERS = "20092";
        protected const string DBID_CONCORD3_PARTTIMERS_SLEEPTIME = "20097";
		protected const string DBID_CONCORD3_PARTTIMERS_ENTRYDELAY = "20093";
		protected const string DBID_CONCORD3_PARTTIMERS_EXITDELAY = "20094";
		protected const string DBID_CONCORD3_PARTTIMERS_EXTENDEDDELAY = "20095";

		protected const string DBID_CONCORD3_PARTENERGYSAVER = "20027";
		protected const string DBID_CONCORD3_PARTENERGYSAV_LOWSETPOINT = "20028";
		protected const string DBID_CONCORD3_PARTENERGYSAV_HISETPOINT = "20029";
		protected const string DBID_CONCORD3_PARTENERGYSAV_FREEZETEMP = "20167";
		protected const string DBID_CONCORD3_PARTENERGYSAV_TEMP= "20183";

		protected const string DBID_CONCORD3_PARTSECURITY = "20039";
		protected const string DBID_CONCORD3_PARTSEC_KEYSWITCHZONENUM = "20045";
		protected const string DBID_CONCORD3_PARTSEC_ACCOUNT = "20040";
		/// <summary>
		/// Word-named field under the partition security group. It is removed together with the
		/// account number when an OEM account opened the panel.
		/// </summary>
		protected const string DBID_CONCORD3_PARTSEC_ACCOUNTLENGTHSTRING = "PanelAccountDigitCount";
		protected const string DBID_CONCORD3_PARTSEC_DURESSCODE = "20047";


		//Sensor and Encrypted Sensor Database Descriptors
		protected const string DBID_CONCORD3_SENSORS = "20142";
		protected const string DBID_CONCORD3_SENSORS_PROGRAMMED = "20143";
		protected const string DBID_CONCORD3_SENSORS_PARTITION = "20144";
		protected const string DBID_CONCORD3_SENSORS_TYPEID = "20145";
		protected const string DBID_CONCORD3_SENSORS_GROUPID = "20146";
		protected const string DBID_CONCORD3_SENSORS_NORMALOPEN = "20148";
		protected const string DBID_CONCORD3_SENSORS_ID = "20147";
		protected const string DBID_CONCORD3_SENSORS_ENCRYPTED = "20196";
		protected const string DBID_CONCORD3_SENSORS_HWTYPEID = "20236";
		protected const string DBID_CONCORD3_SENSORS_HWLOOP = "20237";
		/// <summary>
		/// These word-named sensor fields have no digit descriptor. RForHWZone and ExtendedDevice
		/// are added by the read pass and consumed and removed again by the write pass.
		/// </summary>
		protected const string DBID_CONCORD3_SENSORS_EXTENDEDDEVICESTRING = "ExtendedDevice";
		protected const string DBID_CONCORD3_SENSORS_RFORHWZONESTRING = "RForHWZone";
		/// <summary>
		/// Group name for the encrypted sensor slots, keyed as EncryptedSensors(n).field with n
		/// from 0 to 15. The four fields named below are added on read and removed on write.
		/// </summary>
		protected const string DBID_CONCORD3_SENSORS_ENCRYPTEDSTRING = "EncryptedSensors";
		protected const string DBID_CONCORD3_SENSORS_TRIGGERVALSTRING = "TriggerValue";
		protected const string DBID_CONCORD3_SENSORS_ENCRYPTNUMSTRING = "RFSensorNum";
		protected const string DBID_CONCORD3_SENSORS_ENCRYPTKEYSTRING = "RFSensorEncryptionKey";
		protected const string DBID_CONCORD3_SENSORS_DEVICETYPESTRING = "DeviceType";

		//PhoneOptions Database Descriptors
		protected const string DBID_CONCORD3_PART_PHONEOPTIONS = "20078";
		protected const string DBID_CONCORD3_PART_PHONEOPT_LINEFAILDELAY = "20082";
		protected const string DBID_CONCORD3_PART_PHONEOPT_LINEFAILDELAYSTRING = "PartitionPhoneOptionsLineFailDelay";

		//Attached Schedules Database Descriptors
		protected const string DBID_CONCORD3_PART_ATTACHEDSCHEDULEEVENTS = "20219";
		protected const string DBID_CONCORD3_PART_ATTSCHED_EVENT = "20025";
		protected const string DBID_CONCORD3_PART_ATTSCHED_ACTION = "20026";
		protected const string DBID_CONCORD3_PART_ATTSCHED_DIVIDEDSCHEDSTRING = "DividedSchedule";
		protected const string DBID_CONCORD3_PART_ATTSCHED_ACTIONSTRING = "Action";
		protected const string DBID_CONCORD3_PART_ATTSCHED_SCHEDULESTRING = "Schedule";
		protected const string DBID_CONCORD3_PARTITIONSTRING = "Partition";

		protected const string DBID_CONCORD3_PART_SCHEDULES = "20015";
		protected const string DBID_CONCORD3_PART_SCHEDULES_STARTTIME = "20016";
		protected const string DBID_CONCORD3_PART_SCHEDULES_STOPTIME = "20017";

		//OnBoardOutput Database Descriptors
		protected const string DBID_CONCORD3_ONBOARDOUTPUTOPTIONS = "20166";
		protected const string DBID_CONCORD3_OUTPUTPROGRAMMING = "20168";
		protected const string DBID_CONCORD3_OUTPUTTEXT = "20169";
		protected const string DBID_CONCORD3_OUTPUTPARTITION = "20171";
		protected const string DBID_CONCORD3_OUTPUTCONFIG = "20172";
		protected const string DBID_CONCORD3_OUTPUTCONFIG_TRIGGER = "20173";
		protected const string DBID_CONCORD3_OUTPUTCONFIG_RESPONSE = "20174";
		protected const string DBID_CONCORD3_OUTPUTCONFIG_RESPONSESIREN = "20175";
		protected const string DBID_CONCORD3_OUTPUTCONFIG_RESPONSETRIPDELAY = "20176";
		protected const string DBID_CONCORD3_OUTPUTCONFIG_RESPONSETIME = "20177";
		protected const string DBID_CONCORD3_OUTPUTCONFIG_ZONETRIGGERSTRING = "ZoneOpenTrigger";

		//Timezone Datbase Descriptor
		protected const string DBID_CONCORD3_TIMEZONE = "185";

		//Supervisory Phone Test Database Descriptors 
		protected const string DBID_CONCORD3_SUP_PHONTEST_FREQUENCY = "20087";
		protected const string DBID_CONCORD3_SUP_PHONTEST_NEXTDATE = "20088";
        protected const string DBID_CONCORD3_SUP_PHONTEST_SUPERVISORYTIME = "20085";

		//BUS Device Database Descriptors
		protected const string DBID_CONCORD3_BUSDEVICES = "20158";
		protected const string DBID_CONCORD3_BUSDEVICES_RELAYPARTSTRING = "RelayPartition";
		protected const string DBID_CONCORD3_BUSDEVICES_BUSDEVICEID = "20160";
		protected const string DBID_CONCORD3_BUSDEVICES_BUSPARTITION = "20161";
        protected const string DBID_CONCORD3_BUSDEVICES_OUTPUTPROGRAMMING = "20170";
		protected const string DBID_CONCORD3_BUSDEVICES_PROGRAMMED = "20180";

		//SnapCardOutput Database Descriptors
		protected const string DBID_CONCORD3_SNAPCARDOUTPUT = "20178";
		protected const string DBID_CONCORD3_SNAPCARD = "20179";
		protected const string DBID_CONCORD3_SNAPCARD_MODTYPEID = "20184";

		//Schedules Database Descriptors
		protected const string DBID_CONCORD3_SCHEDULES = "20015";
		protected const string DBID_CONCORD3_SCHEDULES_STARTTIME = "20016";
		protected const string DBID_CONCORD3_SCHEDULES_STARTTIMEMINUTESTRING = "ScheduleStartTimeMinute";
		protected const string DBID_CONCORD3_SCHEDULES_STOPTIME = "20017";
		protected const string DBID_CONCORD3_SCHEDULES_STOPTIMEMINUTESTRING = "ScheduleStopTimeMinute";

		//History Dataase Descriptors
		protected const string DBID_CONCORD3_EVENTS = "20240";
		protected const string DBID_CONCORD3_EVENT_INDEX = "301";
		protected const string DBID_CONCORD3_EVENT_DATE = "20210";
		protected const string DBID_CONCORD3_EVENT_DESC = "20211";
		protected const string DBID_CONCORD3_EVENT_SENSORNUMBER = "20212";
		protected const string DBID_CONCORD3_EVENT_SENSORACTION = "20213";
		protected const string DBID_CONCORD3_EVENT_USERNUMBER = "20214";
		protected const string DBID_CONCORD3_EVENT_PREVARMLEVEL = "20215";
		protected const string DBID_CONCORD3_EVENT_CURRARMLEVEL = "20216";
		protected const string DBID_CONCORD3_EVENT_SOURCE = "20217";
		protected const string DBID_CONCORD3_EVENT_PARTITION = "20241";
		/// <summary>
		/// Word-named event field. The read pass adds it with a fresh event's time, and the write
		/// pass copies it into the event and removes it.
		/// </summary>
		protected const string DBID_CONCORD3_EVENT_TIMESTRING = "Time";
		#endregion

		#region Data Members
		/// <summary>
		/// Filled in sensor-number order by the read pass, with one entry per sensor slot even when
		/// the slot has no ID key. This lets the write pass and the encrypted slots index it
		/// directly by sensor number.
		/// </summary>
		protected List<Concord3Sensor> m_Concord3Sensors = new List<Concord3Sensor>();
		/// <summary>
		/// Encrypted slots, created as a batch of CONCORD3_ENCRYPTEDSENSORCOUNT the first time a
		/// read meets a sensor that carries an encrypted field.
		/// </summary>
		protected List<ConcordEncryptedSensor> m_ConcordEncryptedSensors = new List<ConcordEncryptedSensor>();
		/// <summary>
		/// Filled in event-number order by the read pass, one entry per history slot. The write
		/// pass indexes it by event number.
		/// </summary>
		protected List<Concord3Event> m_Concord3Events = new List<Concord3Event>();

		/// <summary>
		/// Set during a sensor read when slots are created. The write pass converts encrypted slots
		/// only while it is true, so a write with no prior read that created slots skips them
		/// entirely.
		/// </summary>
		protected bool m_EncryptedSensorsCreated;
		/// <summary>
		/// Next free encrypted slot. It is reset to 0 at the start of each sensor pass and advanced
		/// only by LinkEncryptedSensor.
		/// </summary>
		protected int m_EncryptedSensorIndex;
		#endregion
		#region Constructors
		public Concord3JobParser() {
			m_EncryptedSensorsCreated = false;
			m_EncryptedSensorIndex = 0;
		}

		/// <summary>
		/// Appends a full set of slots on every call; the EncryptedSensorsCreated guard limits it
		/// to one call per read. Each slot receives this parser so its conversions can reach
		/// Concord3Sensors.
		/// </summary>
		protected virtual void InitEncryptedSensorArray() {
			for (int encryptedSensorNum = 0; encryptedSensorNum < CONCORD3_ENCRYPTEDSENSORCOUNT; encryptedSensorNum++) {
				m_ConcordEncryptedSensors.Add(new ConcordEncryptedSensor(this));
			}
		}
		#endregion
		#region Public Properties
		public List<Concord3Sensor> Concord3Sensors {
			get { return m_Concord3Sensors; }
		}

		protected List<ConcordEncryptedSensor> ConcordEncryptedSensors {
			get { return m_ConcordEncryptedSensors; }
		}

		protected List<Concord3Event> Concord3Events {
			get { return m_Concord3Events; }
		}

		protected bool EncryptedSensorsCreated {
			get { return m_EncryptedSensorsCreated; }
			set { m_EncryptedSensorsCreated = value; }
		}

		protected int EncryptedSensorIndex {
			get { return m_EncryptedSensorIndex; }
			set { m_EncryptedSensorIndex = value; }
		}
		#endregion
		#region Public Methods		
		/// <summary>
		/// Reads a job. The base class loads the incoming data first, and every later step works on
		/// the property set it produced. The OEM check runs before any group conversion, so
		/// protected keys are gone before derived keys are added. Within the sensor step, encrypted
		/// slots are handled after all sensors.
		/// </summary>
		public override void ConvertDatabaseValuesToProperties(RemotingJobServer.JobData safeArray)
		{
			//convert the base database values first
			ConvertDatabaseValuesToBaseProperties(safeArray);

			//convert the pertinant properties
			//If the oemresult is 2 then an OEM account with more limited options
			//has opened the panel.
            if ((Session.OEMRESULT)JobSettings[JOBSETTING_ID.OEM_RESULT].Value == Session.OEMRESULT.OEM_ACCOUNT)
            {
                // Removes the download, dealer, account and central station keys. Later steps
                // convert only keys that exist, so none of these items is converted.
                DeleteOEMCodeProtectedItems();
            }

			ConvertBaseDatabaseValuesToPropertyValues();

			//PARTITION
			ConvertPartitionDataBaseValuesToBaseProperties();

			//HISTORY
			ConvertEventDatabaseValuesToBaseProperties();

			//SENSORS
			ConvertSensorDatabaseValuesToBaseProperties();
			
			//BUSDEVICE
			base.ConvertBusDevicesDatabaseValuesToBaseProperties();

			//ONBOARDOUTPUT
			base.ConvertOnBoardOutputDatabaseValuesToBaseProperties();

			//SNAPCARDS
			base.ConvertSnapCardDatabaseValuesToBaseProperties();

			//ATTACHED SCHEDULES
			ConvertAttachedSchedulesDatabaseValuesToBaseProperties();

			//USERCODES
			ConvertUserCodesDataBaseValuesToBaseProperties();

			if (this.JobProperties != null)
				Trace.WriteLine(string.Format("After ConvertDatabaseValuesToProperties: prop count to panel: {0}", this.JobProperties.Count));
		}

		/// <summary>
		/// Writes a job back. Each group turns its panel-form keys back into descriptor keys in
		/// place, then the base class builds the outgoing JobData from the set. Encrypted slots,
		/// sensors and events take their values from lists built by the read, so a prior
		/// ConvertDatabaseValuesToProperties on the same parser is required.
		/// </summary>
		public override RemotingJobServer.JobData ConvertPropertiesToDatabaseValues()
		{
			m_JobProperties = null;

			ConvertBasePropertyValuesToDatabaseValues();
			
			//PARTITIONS
			ConvertPartitionBasePropertiesToDataBaseValues();
			
			//BUSDEVICES
			base.ConvertBusDevicesBasePropertiesToDatabaseValues();
			
			//ONBOARDOUTPUTS
			base.ConvertOnBoardOutputBasePropertiesToDatabaseValues();
			
			//SNAPCARDS
			base.ConvertSnapCardBasePropertiesToDatabaseValues();
			
			//ATTACHEDSCHEDULES
			ConvertAttachedSchedulesBasePropertiesToDatabaseValues();
			
			//SENSORS
			ConvertSensorBasePropertiesToDatabaseValues();
			
			//EVENTS
			ConvertEventBasePropertiesToDatabaseValues();
			
			//USERCODES
			ConvertUserCodesBasePropertiesToDataBaseValues();

			// The outgoing JobData is produced by the base implementation, reached through this
			// virtual hook so a subclass can replace the final step.
			return ConvertBasePropertiesToDatabaseValues();
		}
		#endregion
		#region Protected Methods
		/// <summary>
		/// Virtual hook over the base write, called as the last step of
		/// ConvertPropertiesToDatabaseValues.
		/// </summary>
		protected virtual RemotingJobServer.JobData ConvertBasePropertiesToDatabaseValues()
		{
			return base.ConvertPropertiesToDatabaseValues();
		}

		/// <summary>
		/// Virtual hook over the base read, called as the first step of
		/// ConvertDatabaseValuesToProperties.
		/// </summary>
		protected virtual void ConvertDatabaseValuesToBaseProperties(RemotingJobServer.JobData safeArray)
		{
			base.ConvertDatabaseValuesToProperties(safeArray);
		}

		/// <summary>
		/// Removes each protected key only when it is present; a missing key is skipped, so a
		/// partial set is accepted. For example, partition 1's account key is PanelType.ID followed
		/// by ".20039(1).20040", and its digit-count key uses PanelAccountDigitCount as the field.
		/// </summary>
		protected virtual void DeleteOEMCodeProtectedItems()
		{
			if (this.JobProperties == null) return;


			string key;

			// Download phone, download code and dealer code are single keys with no index in
			// parentheses.
			key = PanelType.ID + "." + CONCORD3_DLPHONE;

			if (this.JobProperties.Contains(key)) this.JobProperties.Remove(key);

			key = PanelType.ID + "." + CONCORD3_DLCODE;
			
			if (this.JobProperties.Contains(key)) this.JobProperties.Remove(key);

			key = PanelType.ID + "." + CONCORD3_DEALERCODE;

			if (this.JobProperties.Contains(key)) this.JobProperties.Remove(key);

			// Two partitions, each losing its account number and account digit count.
			for (int partCtr = 0; partCtr < CONCORD3_PARTITIONCOUNT; partCtr++) {
				key = PanelType.ID + "." + DBID_CONCORD3_PARTSECURITY + "(" + partCtr.ToString() + ")." + DBID_CONCORD3_PARTSEC_ACCOUNT;

				if (this.JobProperties.Contains(key)) this.JobProperties.Remove(key);

				key = PanelType.ID + "." + DBID_CONCORD3_PARTSECURITY + "(" + partCtr.ToString() + ")." + DBID_CONCORD3_PARTSEC_ACCOUNTLENGTHSTRING;

				if (this.JobProperties.Contains(key)) this.JobProperties.Remove(key);
			}

			// Three central station phones, each losing up to eight fields (number, the five
			// report levels, report format and cell backup), so at most 24 keys.
			for (int phoneCtr = 0; phoneCtr < CONCORD3_CSPHONECOUNT; phoneCtr++) {
				key = PanelType.ID + "." + CONCORD3_CSPHONES + "(" + phoneCtr.ToString() + ")." + CONCORD3_CS_PHONENUMBER;

				if (this.JobProperties.Contains(key)) this.JobProperties.Remove(key);

				key = PanelType.ID + "." + CONCORD3_CSPHONES + "(" + phoneCtr.ToString() + ")." + CONCORD3_CS_HILEVELRPT;

				if (this.JobProperties.Contains(key)) this.JobProperties.Remove(key);

				key = PanelType.ID + "." + CONCORD3_CSPHONES + "(" + phoneCtr.ToString() + ")." + CONCORD3_CS_LOWLEVELRPT;

				if (this.JobProperties.Contains(key)) this.JobProperties.Remove(key);

				key = PanelType.ID + "." + CONCORD3_CSPHONES + "(" + phoneCtr.ToString() + ")." + CONCORD3_CS_EXCEPTIONRPT;

				if (this.JobProperties.Contains(key)) this.JobProperties.Remove(key);

				key = PanelType.ID + "." + CONCORD3_CSPHONES + "(" + phoneCtr.ToString() + ")." + CONCORD3_CS_OPENCLOSERPT;

				if (this.JobProperties.Contains(key)) this.JobProperties.Remove(key);

				key = PanelType.ID + "." + CONCORD3_CSPHONES + "(" + phoneCtr.ToString() + ")." + CONCORD3_CS_BACKUPRPT;

				if (this.JobProperties.Contains(key)) this.JobProperties.Remove(key);

				key = PanelType.ID + "." + CONCORD3_CSPHONES + "(" + phoneCtr.ToString() + ")." + CONCORD3_CS_REPORTFORMATID;

				if (this.JobProperties.Contains(key)) this.JobProperties.Remove(key);

				key = PanelType.ID + "." + CONCORD3_CSPHONES + "(" + phoneCtr.ToString() + ")." + CONCORD3_CS_CELLBACKUP;

				if (this.JobProperties.Contains(key)) this.JobProperties.Remove(key);
			}

		}

		#region Base Conversions
		/// <summary>
		/// Passes this panel's sensor count, 96, to the shared base conversion.
		/// </summary>
		protected override void ConvertBasePropertyValuesToDatabaseValues()
		{
			base.ConvertBaseSpecificValuesToDBValues(CONCORD3_SENSORCOUNT);
		}

		protected override void ConvertBaseDatabaseValuesToPropertyValues()
		{
			base.ConvertBaseSpecificDBValuesToPropertyValues();
		}
		#endregion

		#region Sensor Conversions
		/// <summary>
		/// Write order: encrypted slots first, then sensors. Slot 0 resets or flags every sensor,
		/// and each slot sets the fields of the sensor it points to. The sensor pass that follows
		/// then adds any missing HW loop, HW type and encrypted keys from sensors that already
		/// carry the slot data.
		/// </summary>
		protected virtual void ConvertSensorBasePropertiesToDatabaseValues()
		{
			EncryptedSensorIndex = 0;

			// Encrypted slots are converted only when a prior read created them.
			if (EncryptedSensorsCreated) {
				for (int enCtr = 0; enCtr < CONCORD3_ENCRYPTEDSENSORCOUNT; enCtr++) {
					ConvertEncryptedSensorSpecificPropertiesToDBValues(enCtr, CONCORD3_SENSORCOUNT);
				}
			}

			for (int sensorctr = 0; sensorctr < CONCORD3_SENSORCOUNT; sensorctr++) {
				ConvertSensorSpecificPropertiesToDBValues(sensorctr, CONCORD3_PARTITIONCOUNT);
			}
		}

		/// <summary>
		/// Read order: every sensor first, because each sensor with an encrypted key claims a slot
		/// as it is met. The slots come after, since they look up the sensor they were linked to.
		/// Both state values are cleared first, so a read that meets no encrypted key converts no
		/// slots.
		/// </summary>
		protected virtual void ConvertSensorDatabaseValuesToBaseProperties()
		{
			EncryptedSensorIndex = 0;
			EncryptedSensorsCreated = false;

			for (int sensorctr = 0; sensorctr < CONCORD3_SENSORCOUNT; sensorctr++) {
				ConvertSensorSpecificDBValuesToProperties(sensorctr, CONCORD3_PARTITIONCOUNT, CONCORD3_SENSORCOUNT);
			}

			if (EncryptedSensorsCreated) {
				for (int enCtr = 0; enCtr < CONCORD3_ENCRYPTEDSENSORCOUNT; enCtr++) {
					ConvertEncryptedSensorSpecificDBValuesToProperties(enCtr);
				}
			}
		}

		/// <summary>
		/// Builds one sensor from its stored values and adds its derived panel keys. A sensor
		/// without an ID key gets a blank entry, so that the list index stays the sensor number.
		/// </summary>
		protected virtual void ConvertSensorSpecificDBValuesToProperties(int sensorNum, int partitioncount, int sensorCount)
		{
			if (this.JobProperties == null) return;

			IJobProperty prop = null;

			if (this.JobProperties.Contains(PanelType.ID + "." + DBID_CONCORD3_SENSORS + "(" + sensorNum.ToString() + ")." + DBID_CONCORD3_SENSORS_ID))
			{
				Concord3Sensor sensor = new Concord3Sensor();
				sensor.PartitionCount = partitioncount;

				RemotingJobServer.PROPERTYACTION rdaction = RemotingJobServer.PROPERTYACTION.READ;
				bool groupExists = false;
				bool partitionExists = false;
				bool sensorTypeExists = false;
				bool programmedExists = false;
				bool normalOpenExists = false;

				prop = this.JobProperties[PanelType.ID + "." + DBID_CONCORD3_SENSORS + "(" + sensorNum.ToString() + ")." + DBID_CONCORD3_SENSORS_ID];
				sensor.SensorID = prop.Value;
				rdaction = prop.Action;

				bool removeBadItem = false;
				// Validation applies only to UPDATE sensors: an encrypted one that lacks its HW
				// loop or HW type key is marked bad below. READ sensors are never dropped.
				bool removeItemOnlyRules = (rdaction == RemotingJobServer.PROPERTYACTION.UPDATE);

				bool isEncryptedSensor = false;
				// A byte type value of 2 sets isEncryptedSensor. Any other value, or a value that
				// is not a byte, leaves it false, so the missing-key rules below do not apply.
				if (this.JobProperties.Contains(PanelType.ID + "." + DBID_CONCORD3_SENSORS + "(" + sensorNum.ToString() + ")." + DBID_CONCORD3_SENSORS_TYPEID))
				{
					prop = this.JobProperties[PanelType.ID + "." + DBID_CONCORD3_SENSORS + "(" + sensorNum.ToString() + ")." + DBID_CONCORD3_SENSORS_TYPEID];
					if (prop.Value is byte)
					{
						if (Convert.ToByte(prop.Value) == 2)

							isEncryptedSensor = true;
					}
				}

				if (this.JobProperties.Contains(PanelType.ID + "." + DBID_CONCORD3_SENSORS + "(" + sensorNum.ToString() + ")." + DBID_CONCORD3_SENSORS_HWLOOP))
				{
					prop = this.JobProperties[PanelType.ID + "." + DBID_CONCORD3_SENSORS + "(" + sensorNum.ToString() + ")." + DBID_CONCORD3_SENSORS_HWLOOP];
					// The HW loop is held only inside the sensor object on the panel side, so its
					// key is removed here. The write pass adds it back from the sensor.
					sensor.HWLoop = prop.Value;

					this.JobProperties.Remove(prop.Key);
				}
				else if (removeItemOnlyRules && isEncryptedSensor)
				{
					removeBadItem = true;
				}

				if (this.JobProperties.Contains(PanelType.ID + "." + DBID_CONCORD3_SENSORS + "(" + sensorNum.ToString() + ")." + DBID_CONCORD3_SENSORS_HWTYPEID))
				{
					prop = this.JobProperties[PanelType.ID + "." + DBID_CONCORD3_SENSORS + "(" + sensorNum.ToString() + ")." + DBID_CONCORD3_SENSORS_HWTYPEID];
					// Moved into the sensor and removed from the set in the same way as the HW
					// loop key.
					sensor.HWType = prop.Value;

					this.JobProperties.Remove(prop.Key);
				}
				else if (removeItemOnlyRules && isEncryptedSensor)
				{
					removeBadItem = true;
				}

				if (this.JobProperties.Contains(PanelType.ID + "." + DBID_CONCORD3_SENSORS + "(" + sensorNum.ToString() + ")." + DBID_CONCORD3_SENSORS_ENCRYPTED))
				{
					prop = this.JobProperties[PanelType.ID + "." + DBID_CONCORD3_SENSORS + "(" + sensorNum.ToString() + ")." + DBID_CONCORD3_SENSORS_ENCRYPTED];
					// The encrypted flag is also taken off the set. A bad sensor loses it.
					// Otherwise the slots are created on the first encrypted key met in this read,
					// and the sensor may claim one of them.
					sensor.Encrypted = prop.Value;

					this.JobProperties.Remove(prop.Key);
					if (removeBadItem)
					{
						sensor.Encrypted = null;
					}
					else
					{
						if (!EncryptedSensorsCreated)
						{
							EncryptedSensorsCreated = true;
							InitEncryptedSensorArray();
						}

						//the encrypted sensors are converted after the sensors...
						LinkEncryptedSensor(prop, sensorNum, sensorCount);
					}
				}

				// For UPDATE sensors, each stored field is copied into the sensor or, for a bad
				// sensor, deleted from the set. The Exists flags record which keys were present,
				// so only those keys are written back after conversion.
				if (rdaction == RemotingJobServer.PROPERTYACTION.UPDATE)
				{
					if (this.JobProperties.Contains(PanelType.ID + "." + DBID_CONCORD3_SENSORS + "(" + sensorNum.ToString() + ")." + DBID_CONCORD3_SENSORS_PROGRAMMED))
					{
						programmedExists = true;
						prop = this.JobProperties[PanelType.ID + "." + DBID_CONCORD3_SENSORS + "(" + sensorNum.ToString() + ")." + DBID_CONCORD3_SENSORS_PROGRAMMED];
						if (removeBadItem) {
							this.JobProperties.Remove(prop.Key);
						} else {
							sensor.Programmed = prop.Value;
						}
					}

					if (this.JobProperties.Contains(PanelType.ID + "." + DBID_CONCORD3_SENSORS + "(" + sensorNum.ToString() + ")." + DBID_CONCORD3_SENSORS_PARTITION))
					{
						partitionExists = true;
						prop = this.JobProperties[PanelType.ID + "." + DBID_CONCORD3_SENSORS + "(" + sensorNum.ToString() + ")." + DBID_CONCORD3_SENSORS_PARTITION];
						if (removeBadItem)
						{
							this.JobProperties.Remove(prop.Key);
						}
						else
						{
							sensor.Partition = prop.Value;
						}
					}

					if (this.JobProperties.Contains(PanelType.ID + "." + DBID_CONCORD3_SENSORS + "(" + sensorNum.ToString() + ")." + DBID_CONCORD3_SENSORS_TYPEID))
					{
						sensorTypeExists = true;
						prop = this.JobProperties[PanelType.ID + "." + DBID_CONCORD3_SENSORS + "(" + sensorNum.ToString() + ")." + DBID_CONCORD3_SENSORS_TYPEID];
						if (removeBadItem)
						{
							this.JobProperties.Remove(prop.Key);
						}
						else
						{
							sensor.SensorType = prop.Value;
						}
					}

					if (this.JobProperties.Contains(PanelType.ID + "." + DBID_CONCORD3_SENSORS + "(" + sensorNum.ToString() + ")." + DBID_CONCORD3_SENSORS_GROUPID))
					{
						groupExists = true;
						prop = this.JobProperties[PanelType.ID + "." + DBID_CONCORD3_SENSORS + "(" + sensorNum.ToString() + ")." + DBID_CONCORD3_SENSORS_GROUPID];
						if (removeBadItem)
						{
							this.JobProperties.Remove(prop.Key);
						}
						else
						{
							sensor.Group = prop.Value;
						}
					}

					if (this.JobProperties.Contains(PanelType.ID + "." + DBID_CONCORD3_SENSORS + "(" + sensorNum.ToString() + ")." + DBID_CONCORD3_SENSORS_NORMALOPEN))
					{
						normalOpenExists = true;
						prop = this.JobProperties[PanelType.ID + "." + DBID_CONCORD3_SENSORS + "(" + sensorNum.ToString() + ")." + DBID_CONCORD3_SENSORS_NORMALOPEN];
						if (removeBadItem)
						{
							this.JobProperties.Remove(prop.Key);
						}
						else
						{
							sensor.NormalOpen = prop.Value;
						}
					}

					// An invalid updated sensor is dropped entirely: its ID and the fields removed
					// above leave the set, its error flag is set, and it stays in the sensor list
					// only to keep later sensors at their index.
					if (removeBadItem)
					{
						prop = this.JobProperties[PanelType.ID + "." + DBID_CONCORD3_SENSORS + "(" + sensorNum.ToString() + ")." + DBID_CONCORD3_SENSORS_ID];
						this.JobProperties.Remove(prop.Key);

						m_ErrorSensorProps[sensorNum] = true;

						Concord3Sensors.Add(sensor);
						return;
					}
					else
					{
						// Turns the copied database values into panel values on the sensor. READ
						// sensors skip this, so their derived keys below come from a sensor that
						// was not converted.
						sensor.ConvertSensorDatabaseValuesToPanelValues();
					}
				}

				// RForHWZone and ExtendedDevice are panel-side keys derived from the sensor, and
				// an existing key is kept as it is. They take the ID key's action.
				if (!this.JobProperties.Contains(PanelType.ID + "." + DBID_CONCORD3_SENSORS + "(" + sensorNum.ToString() + ")." + DBID_CONCORD3_SENSORS_RFORHWZONESTRING))
				{
					prop = new JobProperty(PanelType.ID + "." + DBID_CONCORD3_SENSORS + "(" + sensorNum.ToString() + ")." + DBID_CONCORD3_SENSORS_RFORHWZONESTRING, sensor.SensorRForHWZone, rdaction);
					this.JobProperties.Add(prop);
				}

				if (!this.JobProperties.Contains(PanelType.ID + "." + DBID_CONCORD3_SENSORS + "(" + sensorNum.ToString() + ")." + DBID_CONCORD3_SENSORS_EXTENDEDDEVICESTRING))
				{
					prop = new JobProperty(PanelType.ID + "." + DBID_CONCORD3_SENSORS + "(" + sensorNum.ToString() + ")." + DBID_CONCORD3_SENSORS_EXTENDEDDEVICESTRING, sensor.ExtendedDevice, rdaction);
					this.JobProperties.Add(prop);
				}

				if (rdaction == RemotingJobServer.PROPERTYACTION.UPDATE)
				{
					// Writes the converted values back over the same keys. Fields that were absent
					// are not created here.
					this.JobProperties[PanelType.ID + "." + DBID_CONCORD3_SENSORS + "(" + sensorNum.ToString() + ")." + DBID_CONCORD3_SENSORS_ID].Value = sensor.SensorID;

					if (groupExists)
					{
						this.JobProperties[PanelType.ID + "." + DBID_CONCORD3_SENSORS + "(" + sensorNum.ToString() + ")." + DBID_CONCORD3_SENSORS_GROUPID].Value = sensor.Group;
					}

					if (programmedExists)
					{
						this.JobProperties[PanelType.ID + "." + DBID_CONCORD3_SENSORS + "(" + sensorNum.ToString() + ")." + DBID_CONCORD3_SENSORS_PROGRAMMED].Value = sensor.Programmed;
					}

					if (normalOpenExists)
					{
						this.JobProperties[PanelType.ID + "." + DBID_CONCORD3_SENSORS + "(" + sensorNum.ToString() + ")." + DBID_CONCORD3_SENSORS_NORMALOPEN].Value = sensor.NormalOpen;
					}

					if (partitionExists)
					{
						this.JobProperties[PanelType.ID + "." + DBID_CONCORD3_SENSORS + "(" + sensorNum.ToString() + ")." + DBID_CONCORD3_SENSORS_PARTITION].Value = sensor.Partition;
					}

					if (sensorTypeExists)
					{
						this.JobProperties[PanelType.ID + "." + DBID_CONCORD3_SENSORS + "(" + sensorNum.ToString() + ")." + DBID_CONCORD3_SENSORS_TYPEID].Value = sensor.SensorType;
					}
				}

				// Appended in sensor order, so the list index equals sensorNum as long as the pass
				// starts from an empty list.
				Concord3Sensors.Add(sensor);
			}
			else
			{
				Concord3Sensors.Add(new Concord3Sensor());
			}
		}

		/// <summary>
		/// Reverses the read for one sensor. It needs an entry at sensorNum in Concord3Sensors from
		/// the read pass, and it reuses that object, so HW, encryption and slot values set during
		/// the read or by the encrypted slots are kept. Sensors with no ID key are left untouched.
		/// </summary>
		protected virtual void ConvertSensorSpecificPropertiesToDBValues(int sensorNum, int partitioncount)
		{
			if (this.JobProperties == null) return;

			IJobProperty prop = null;

			if (this.JobProperties.Contains(PanelType.ID + "." + DBID_CONCORD3_SENSORS + "(" + sensorNum.ToString() + ")." + DBID_CONCORD3_SENSORS_ID))
			{
				Concord3Sensor sensor = Concord3Sensors[sensorNum];

				sensor.PartitionCount = partitioncount;

				RemotingJobServer.PROPERTYACTION action = RemotingJobServer.PROPERTYACTION.READ;

				bool groupExists = false;
				bool partitionExists = false;
				bool sensorTypeExists = false;
				bool programmedExists = false;
				bool normalOpenExists = false;

				prop = this.JobProperties[PanelType.ID + "." + DBID_CONCORD3_SENSORS + "(" + sensorNum.ToString() + ")." + DBID_CONCORD3_SENSORS_ID];
				sensor.SensorID = prop.Value;
				// Unlike the read, every present field is copied whatever the action. The ID key's
				// action is used only for the keys added below.
				action = prop.Action;

				if (this.JobProperties.Contains(PanelType.ID + "." + DBID_CONCORD3_SENSORS + "(" + sensorNum.ToString() + ")." + DBID_CONCORD3_SENSORS_GROUPID))
				{
					groupExists = true;
					prop = this.JobProperties[PanelType.ID + "." + DBID_CONCORD3_SENSORS + "(" + sensorNum.ToString() + ")." + DBID_CONCORD3_SENSORS_GROUPID];
					sensor.Group = prop.Value;
				}

				if (this.JobProperties.Contains(PanelType.ID + "." + DBID_CONCORD3_SENSORS + "(" + sensorNum.ToString() + ")." + DBID_CONCORD3_SENSORS_PARTITION))
				{
					partitionExists = true;
					prop = this.JobProperties[PanelType.ID + "." + DBID_CONCORD3_SENSORS + "(" + sensorNum.ToString() + ")." + DBID_CONCORD3_SENSORS_PARTITION];
					sensor.Partition = prop.Value;
				}

				if (this.JobProperties.Contains(PanelType.ID + "." + DBID_CONCORD3_SENSORS + "(" + sensorNum.ToString() + ")." + DBID_CONCORD3_SENSORS_TYPEID))
				{
					sensorTypeExists = true;
					prop = this.JobProperties[PanelType.ID + "." + DBID_CONCORD3_SENSORS + "(" + sensorNum.ToString() + ")." + DBID_CONCORD3_SENSORS_TYPEID];
					sensor.SensorType = prop.Value;
				}

				if (this.JobProperties.Contains(PanelType.ID + "." + DBID_CONCORD3_SENSORS + "(" + sensorNum.ToString() + ")." + DBID_CONCORD3_SENSORS_PROGRAMMED))
				{
					programmedExists = true;
					prop = this.JobProperties[PanelType.ID + "." + DBID_CONCORD3_SENSORS + "(" + sensorNum.ToString() + ")." + DBID_CONCORD3_SENSORS_PROGRAMMED];
					sensor.Programmed = prop.Value;
				}

				if (this.JobProperties.Contains(PanelType.ID + "." + DBID_CONCORD3_SENSORS + "(" + sensorNum.ToString() + ")." + DBID_CONCORD3_SENSORS_NORMALOPEN))
				{
					normalOpenExists = true;
					prop = this.JobProperties[PanelType.ID + "." + DBID_CONCORD3_SENSORS + "(" + sensorNum.ToString() + ")." + DBID_CONCORD3_SENSORS_NORMALOPEN];
					sensor.NormalOpen = prop.Value;
				}

				// The panel-side keys added by the read are consumed here and removed from the
				// set.
				if (this.JobProperties.Contains(PanelType.ID + "." + DBID_CONCORD3_SENSORS + "(" + sensorNum.ToString() + ")." + DBID_CONCORD3_SENSORS_RFORHWZONESTRING))
				{
					prop = this.JobProperties[PanelType.ID + "." + DBID_CONCORD3_SENSORS + "(" + sensorNum.ToString() + ")." + DBID_CONCORD3_SENSORS_RFORHWZONESTRING];
					sensor.SensorRForHWZone = prop.Value;

					this.JobProperties.Remove(prop.Key);
				}

				if (this.JobProperties.Contains(PanelType.ID + "." + DBID_CONCORD3_SENSORS + "(" + sensorNum.ToString() + ")." + DBID_CONCORD3_SENSORS_EXTENDEDDEVICESTRING))
				{
					prop = this.JobProperties[PanelType.ID + "." + DBID_CONCORD3_SENSORS + "(" + sensorNum.ToString() + ")." + DBID_CONCORD3_SENSORS_EXTENDEDDEVICESTRING];
					sensor.ExtendedDevice = prop.Value;

					this.JobProperties.Remove(prop.Key);
				}

				// Converts the panel values back. The HW and encrypted values it yields are then
				// written out as keys.
				sensor.ConvertSensorPanelValuesToDatabaseValues();

				// Adds back, when absent, the keys the read removed, using the ID key's action.
				if (!this.JobProperties.Contains(PanelType.ID + "." + DBID_CONCORD3_SENSORS + "(" + sensorNum.ToString() + ")." + DBID_CONCORD3_SENSORS_HWLOOP))
				{
					prop = new JobProperty(PanelType.ID + "." + DBID_CONCORD3_SENSORS + "(" + sensorNum.ToString() + ")." + DBID_CONCORD3_SENSORS_HWLOOP, sensor.HWLoop, action);
					this.JobProperties.Add(prop);
				}

				if (!this.JobProperties.Contains(PanelType.ID + "." + DBID_CONCORD3_SENSORS + "(" + sensorNum.ToString() + ")." + DBID_CONCORD3_SENSORS_HWTYPEID))
				{
					prop = new JobProperty(PanelType.ID + "." + DBID_CONCORD3_SENSORS + "(" + sensorNum.ToString() + ")." + DBID_CONCORD3_SENSORS_HWTYPEID, sensor.HWType, action);
					this.JobProperties.Add(prop);
				}

				if (!this.JobProperties.Contains(PanelType.ID + "." + DBID_CONCORD3_SENSORS + "(" + sensorNum.ToString() + ")." + DBID_CONCORD3_SENSORS_ENCRYPTED))
				{
					prop = new JobProperty(PanelType.ID + "." + DBID_CONCORD3_SENSORS + "(" + sensorNum.ToString() + ")." + DBID_CONCORD3_SENSORS_ENCRYPTED, sensor.Encrypted, action);
					this.JobProperties.Add(prop);
				}

				this.JobProperties[PanelType.ID + "." + DBID_CONCORD3_SENSORS + "(" + sensorNum.ToString() + ")." + DBID_CONCORD3_SENSORS_ID].Value = sensor.SensorID;

				if (groupExists)
				{
					this.JobProperties[PanelType.ID + "." + DBID_CONCORD3_SENSORS + "(" + sensorNum.ToString() + ")." + DBID_CONCORD3_SENSORS_GROUPID].Value = sensor.Group;
				}

				if (programmedExists)
				{
					this.JobProperties[PanelType.ID + "." + DBID_CONCORD3_SENSORS + "(" + sensorNum.ToString() + ")." + DBID_CONCORD3_SENSORS_PROGRAMMED].Value = sensor.Programmed;
				}

				if (normalOpenExists)
				{
					this.JobProperties[PanelType.ID + "." + DBID_CONCORD3_SENSORS + "(" + sensorNum.ToString() + ")." + DBID_CONCORD3_SENSORS_NORMALOPEN].Value = sensor.NormalOpen;
				}

				if (partitionExists)
				{
					this.JobProperties[PanelType.ID + "." + DBID_CONCORD3_SENSORS + "(" + sensorNum.ToString() + ")." + DBID_CONCORD3_SENSORS_PARTITION].Value = sensor.Partition;
				}

				if (sensorTypeExists)
				{
					this.JobProperties[PanelType.ID + "." + DBID_CONCORD3_SENSORS + "(" + sensorNum.ToString() + ")." + DBID_CONCORD3_SENSORS_TYPEID].Value = sensor.SensorType;
				}

				// Puts the same sensor object back at its index, so the list length does not
				// change.
				Concord3Sensors.RemoveAt(sensorNum);
				Concord3Sensors.Insert(sensorNum, sensor);
			}
		}

		/// <summary>
		/// Claims the next encrypted slot for sensor isensor when its encrypted property is an
		/// UPDATE holding true. For example, with sensors 3 and 17 encrypted, slot 0 gets index 3
		/// and slot 1 gets 17, while slots 2 to 15 keep a null index. Once all 16 slots are used,
		/// later encrypted sensors are not linked.
		/// </summary>
		[CLSCompliant(false)]
		protected void LinkEncryptedSensor(IJobProperty prop, int isensor, int sensorCount)
		{
			if (prop.Action == RemotingJobServer.PROPERTYACTION.UPDATE)
			{
				if (prop.Value is bool)
				{
					//if the encrypted property is True, link together the encrypted sensor to the normal sensor...
					if (Convert.ToBoolean(prop.Value))
					{
						if (EncryptedSensorIndex < CONCORD3_ENCRYPTEDSENSORCOUNT)
						{
							ConcordEncryptedSensor encryptedSensor = ConcordEncryptedSensors[EncryptedSensorIndex];

							// Stored as a byte. The slot's read conversion later turns a byte
							// index into that sensor's values and a two-digit hex string, so 17
							// becomes "11".
							encryptedSensor.RFEncryptionIndex = Convert.ToByte(isensor);
							encryptedSensor.Action = RemotingJobServer.PROPERTYACTION.UPDATE;
							EncryptedSensorIndex++;
						}
					}

					// When the last sensor (95) carries an UPDATE encrypted key, every slot is
					// marked UPDATE, unclaimed ones included, so unclaimed slots get empty strings
					// in the slot conversion. The check runs only on that last sensor's call.
					if (isensor == sensorCount - 1)
					{
						for (int enSensorCtr = 0; enSensorCtr < CONCORD3_ENCRYPTEDSENSORCOUNT; enSensorCtr++)
						{
							ConcordEncryptedSensors[enSensorCtr].Action = RemotingJobServer.PROPERTYACTION.UPDATE;
						}
					}
				}
			}
		}

		/// <summary>
		/// Fills one slot's panel-side keys from its linked sensor. A slot with a byte index copies
		/// device type and key from that sensor, unclaimed UPDATE slots get empty strings, and
		/// unclaimed READ slots keep their nulls.
		/// </summary>
		protected virtual void ConvertEncryptedSensorSpecificDBValuesToProperties(int encryptedsensorNum)
		{
			if (this.JobProperties == null)
				return;

			ConcordEncryptedSensor encryptedSensor = ConcordEncryptedSensors[encryptedsensorNum];

			encryptedSensor.ConvertEncryptedSensorDatabaseValuesToPanelValues();

			IJobProperty prop = null;

			//the triggervalue may already exist before conversion and this condition needs to be checked for.
			if (!this.JobProperties.Contains(PanelType.ID + "." + DBID_CONCORD3_SENSORS_ENCRYPTEDSTRING + "(" + encryptedsensorNum.ToString() + ")." + DBID_CONCORD3_SENSORS_TRIGGERVALSTRING))
			{
				// A trigger value key is added only for UPDATE slots. It always carries the slot's
				// fixed "0000", since the value has no setter.
				if (encryptedSensor.Action == RemotingJobServer.PROPERTYACTION.UPDATE)
				{
					prop = new JobProperty(PanelType.ID + "." + DBID_CONCORD3_SENSORS_ENCRYPTEDSTRING + "(" + encryptedsensorNum.ToString() + ")." + DBID_CONCORD3_SENSORS_TRIGGERVALSTRING, encryptedSensor.TriggerValue, RemotingJobServer.PROPERTYACTION.UPDATE);
					this.JobProperties.Add(prop);
				}
			}

			// The remaining three keys are added for every slot, each with the slot's own action.
			if (!this.JobProperties.Contains(PanelType.ID + "." + DBID_CONCORD3_SENSORS_ENCRYPTEDSTRING + "(" + encryptedsensorNum.ToString() + ")." + DBID_CONCORD3_SENSORS_DEVICETYPESTRING))
			{
				prop = new JobProperty(PanelType.ID + "." + DBID_CONCORD3_SENSORS_ENCRYPTEDSTRING + "(" + encryptedsensorNum.ToString() + ")." + DBID_CONCORD3_SENSORS_DEVICETYPESTRING, encryptedSensor.DeviceType, encryptedSensor.Action);
				this.JobProperties.Add(prop);
			}


			if (!this.JobProperties.Contains(PanelType.ID + "." + DBID_CONCORD3_SENSORS_ENCRYPTEDSTRING + "(" + encryptedsensorNum.ToString() + ")." + DBID_CONCORD3_SENSORS_ENCRYPTKEYSTRING))
			{
				prop = new JobProperty(PanelType.ID + "." + DBID_CONCORD3_SENSORS_ENCRYPTEDSTRING + "(" + encryptedsensorNum.ToString() + ")." + DBID_CONCORD3_SENSORS_ENCRYPTKEYSTRING, encryptedSensor.EncryptionKey, encryptedSensor.Action);
				this.JobProperties.Add(prop);
			}

			if (!this.JobProperties.Contains(PanelType.ID + "." + DBID_CONCORD3_SENSORS_ENCRYPTEDSTRING + "(" + encryptedsensorNum.ToString() + ")." + DBID_CONCORD3_SENSORS_ENCRYPTNUMSTRING))
			{
				prop = new JobProperty(PanelType.ID + "." + DBID_CONCORD3_SENSORS_ENCRYPTEDSTRING + "(" + encryptedsensorNum.ToString() + ")." + DBID_CONCORD3_SENSORS_ENCRYPTNUMSTRING, encryptedSensor.RFEncryptionIndex, encryptedSensor.Action);
				this.JobProperties.Add(prop);
			}
		}

		/// <summary>
		/// Reads one slot's panel-side keys back into the slot and removes them, then lets the slot
		/// update the sensor list. The trigger value key is removed without being read, because the
		/// slot cannot take a new value.
		/// </summary>
		protected virtual void ConvertEncryptedSensorSpecificPropertiesToDBValues(int encryptedsensorNum, int sensorCount)
		{
			if (this.JobProperties == null)
				return;

			ConcordEncryptedSensor encryptedSensor = ConcordEncryptedSensors[encryptedsensorNum];

			// The slot's sensor loop and its index range check both use this count. If it stays 0,
			// no sensor is touched.
			encryptedSensor.SensorCount = sensorCount;
			
			IJobProperty prop = null;

			if (this.JobProperties.Contains(PanelType.ID + "." + DBID_CONCORD3_SENSORS_ENCRYPTEDSTRING + "(" + encryptedsensorNum.ToString() + ")." + DBID_CONCORD3_SENSORS_TRIGGERVALSTRING))
			{
				prop = this.JobProperties[PanelType.ID + "." + DBID_CONCORD3_SENSORS_ENCRYPTEDSTRING + "(" + encryptedsensorNum.ToString() + ")." + DBID_CONCORD3_SENSORS_TRIGGERVALSTRING];
				this.JobProperties.Remove(prop.Key);
			}

			if (this.JobProperties.Contains(PanelType.ID + "." + DBID_CONCORD3_SENSORS_ENCRYPTEDSTRING + "(" + encryptedsensorNum.ToString() + ")." + DBID_CONCORD3_SENSORS_DEVICETYPESTRING))
			{
				prop = this.JobProperties[PanelType.ID + "." + DBID_CONCORD3_SENSORS_ENCRYPTEDSTRING + "(" + encryptedsensorNum.ToString() + ")." + DBID_CONCORD3_SENSORS_DEVICETYPESTRING];
				encryptedSensor.DeviceType = prop.Value;

				this.JobProperties.Remove(prop.Key);
			}

			if (this.JobProperties.Contains(PanelType.ID + "." + DBID_CONCORD3_SENSORS_ENCRYPTEDSTRING + "(" + encryptedsensorNum.ToString() + ")." + DBID_CONCORD3_SENSORS_ENCRYPTKEYSTRING))
			{
				prop = prop = this.JobProperties[PanelType.ID + "." + DBID_CONCORD3_SENSORS_ENCRYPTEDSTRING + "(" + encryptedsensorNum.ToString() + ")." + DBID_CONCORD3_SENSORS_ENCRYPTKEYSTRING];
				encryptedSensor.EncryptionKey = prop.Value;

				this.JobProperties.Remove(prop.Key);
			}

			if (this.JobProperties.Contains(PanelType.ID + "." + DBID_CONCORD3_SENSORS_ENCRYPTEDSTRING + "(" + encryptedsensorNum.ToString() + ")." + DBID_CONCORD3_SENSORS_ENCRYPTNUMSTRING))
			{
				prop = prop = this.JobProperties[PanelType.ID + "." + DBID_CONCORD3_SENSORS_ENCRYPTEDSTRING + "(" + encryptedsensorNum.ToString() + ")." + DBID_CONCORD3_SENSORS_ENCRYPTNUMSTRING];
				encryptedSensor.RFEncryptionIndex = prop.Value;

				this.JobProperties.Remove(prop.Key);
			}

			// The slot number matters here: slot 0 also resets every sensor before any linking is
			// done.
			encryptedSensor.ConvertEncryptedSensorPanelValuesToDatabaseValues(encryptedsensorNum);
		}

		#endregion

		#region Event Conversions
		/// <summary>
		/// Writes back all 250 history slots. Each slot with a description key needs its entry in
		/// Concord3Events from the read pass.
		/// </summary>
		protected virtual void ConvertEventBasePropertiesToDatabaseValues()
		{
			for (int encCtr = 0; encCtr < CONCORD3_EVENTCOUNT; encCtr++)
			{
				ConvertEventSpecificPropertiesToDBValues(encCtr, CONCORD3_SENSORCOUNT);
			}
		}

		/// <summary>
		/// Reads all 250 history slots in order, appending exactly one event per slot.
		/// </summary>
		protected virtual void ConvertEventDatabaseValuesToBaseProperties()
		{
			for (int encCtr = 0; encCtr < CONCORD3_EVENTCOUNT; encCtr++)
			{
				ConvertEventSpecificDBValuesToProperties(encCtr);
			}
		}

		/// <summary>
		/// An event is written only when its description key exists. Description, date, source,
		/// partition, user number and time are copied in, converted, and written back to the keys
		/// that existed. Sensor number, user number, sensor action and both arm levels are added as
		/// READ keys when absent, putting back what the read removed.
		/// </summary>
		protected virtual void ConvertEventSpecificPropertiesToDBValues(int eventnum, int sensorcount)
		{
			if (this.JobProperties == null) return;

			IJobProperty prop;
			if (this.JobProperties.Contains(PanelType.ID + "." + DBID_CONCORD3_EVENTS + "(" + eventnum.ToString() + ")." + DBID_CONCORD3_EVENT_DESC))
			{
				Concord3Event theEvent = Concord3Events[eventnum];

				theEvent.SensorCount = sensorcount;

				bool dateExists = false, sourceExists = false, partitionExists = false, userNumberExists = false;

				prop = this.JobProperties[PanelType.ID + "." + DBID_CONCORD3_EVENTS
								+ "(" + eventnum.ToString() + ")."
								+ DBID_CONCORD3_EVENT_DESC];
				theEvent.Desc = prop.Value;

				if (this.JobProperties.Contains(PanelType.ID + "." + DBID_CONCORD3_EVENTS
								+ "(" + eventnum.ToString() + ")."
								+ DBID_CONCORD3_EVENT_DATE))
				{
					dateExists = true;
					prop = this.JobProperties[PanelType.ID + "." + DBID_CONCORD3_EVENTS
									+ "(" + eventnum.ToString() + ")."
									+ DBID_CONCORD3_EVENT_DATE];
					theEvent.Date = prop.Value;
				}

				if (this.JobProperties.Contains(PanelType.ID + "." + DBID_CONCORD3_EVENTS
								+ "(" + eventnum.ToString() + ")."
								+ DBID_CONCORD3_EVENT_SOURCE))
				{
					sourceExists = true;
					prop = this.JobProperties[PanelType.ID + "." + DBID_CONCORD3_EVENTS
									+ "(" + eventnum.ToString() + ")."
									+ DBID_CONCORD3_EVENT_SOURCE];
					theEvent.Source = prop.Value;
				}


				if (this.JobProperties.Contains(PanelType.ID + "." + DBID_CONCORD3_EVENTS
								+ "(" + eventnum.ToString() + ")."
								+ DBID_CONCORD3_EVENT_PARTITION))
				{
					partitionExists = true;
					prop = this.JobProperties[PanelType.ID + "." + DBID_CONCORD3_EVENTS
								 + "(" + eventnum.ToString() + ")."
								 + DBID_CONCORD3_EVENT_PARTITION];
					theEvent.Partition = prop.Value;
				}

				if (this.JobProperties.Contains(PanelType.ID + "." + DBID_CONCORD3_EVENTS
								+ "(" + eventnum.ToString() + ")."
								+ DBID_CONCORD3_EVENT_USERNUMBER))
				{
					userNumberExists = true;
					prop = this.JobProperties[PanelType.ID + "." + DBID_CONCORD3_EVENTS
									+ "(" + eventnum.ToString() + ")."
									+ DBID_CONCORD3_EVENT_USERNUMBER];
					theEvent.UserNumber = prop.Value;
				}

				if (this.JobProperties.Contains(PanelType.ID + "." + DBID_CONCORD3_EVENTS
								+ "(" + eventnum.ToString() + ")."
								+ DBID_CONCORD3_EVENT_TIMESTRING))
				{
					prop = this.JobProperties[PanelType.ID + "." + DBID_CONCORD3_EVENTS
									+ "(" + eventnum.ToString() + ")."
									+ DBID_CONCORD3_EVENT_TIMESTRING];
					theEvent.Time = prop.Value;

					// Time is a panel-side key and is not sent back to the database.
					this.JobProperties.Remove(prop.Key);
				}

				theEvent.ConvertEventPanelValuesToDatabaseValues();

				this.JobProperties[PanelType.ID + "." + DBID_CONCORD3_EVENTS
								+ "(" + eventnum.ToString() + ")."
								+ DBID_CONCORD3_EVENT_DESC].Value = theEvent.Desc;

				if (dateExists)
				{
					this.JobProperties[PanelType.ID + "." + DBID_CONCORD3_EVENTS
									+ "(" + eventnum.ToString() + ")."
									+ DBID_CONCORD3_EVENT_DATE].Value = theEvent.Date;
				}

				if (sourceExists)
				{
					this.JobProperties[PanelType.ID + "." + DBID_CONCORD3_EVENTS
									+ "(" + eventnum.ToString() + ")."
									+ DBID_CONCORD3_EVENT_SOURCE].Value = theEvent.Source;
				}

				if (partitionExists)
				{
					this.JobProperties[PanelType.ID + "." + DBID_CONCORD3_EVENTS
							 + "(" + eventnum.ToString() + ")."
							 + DBID_CONCORD3_EVENT_PARTITION].Value = theEvent.Partition;
				}

				if (userNumberExists)
				{
					this.JobProperties[PanelType.ID + "." + DBID_CONCORD3_EVENTS
									+ "(" + eventnum.ToString() + ")."
									+ DBID_CONCORD3_EVENT_USERNUMBER].Value = theEvent.UserNumber;
				}


				if (!this.JobProperties.Contains(PanelType.ID + "." + DBID_CONCORD3_EVENTS
								+ "(" + eventnum.ToString() + ")."
								+ DBID_CONCORD3_EVENT_SENSORNUMBER))
				{
					prop = new JobProperty(PanelType.ID + "." + DBID_CONCORD3_EVENTS
									   + "(" + eventnum.ToString() + ")."
									   + DBID_CONCORD3_EVENT_SENSORNUMBER, theEvent.SensorNumber,
									   RemotingJobServer.PROPERTYACTION.READ);
					this.JobProperties.Add(prop);
				}

				if (!this.JobProperties.Contains(PanelType.ID + "." + DBID_CONCORD3_EVENTS + "(" + eventnum.ToString() + ")." + DBID_CONCORD3_EVENT_USERNUMBER))
				{
					prop = new JobProperty(PanelType.ID + "." + DBID_CONCORD3_EVENTS
									   + "(" + eventnum.ToString() + ")."
									   + DBID_CONCORD3_EVENT_USERNUMBER, theEvent.UserNumber,
									   RemotingJobServer.PROPERTYACTION.READ);
					this.JobProperties.Add(prop);
				}

				if (!this.JobProperties.Contains(PanelType.ID + "." + DBID_CONCORD3_EVENTS + "(" + eventnum.ToString() + ")." + DBID_CONCORD3_EVENT_SENSORACTION))
				{
					prop = new JobProperty(PanelType.ID + "." + DBID_CONCORD3_EVENTS
									   + "(" + eventnum.ToString() + ")."
									   + DBID_CONCORD3_EVENT_SENSORACTION, theEvent.SensorAction,
									   RemotingJobServer.PROPERTYACTION.READ);
					this.JobProperties.Add(prop);
				}

				if (!this.JobProperties.Contains(PanelType.ID + "." + DBID_CONCORD3_EVENTS + "(" + eventnum.ToString() + ")." + DBID_CONCORD3_EVENT_PREVARMLEVEL))
				{
					prop = new JobProperty(PanelType.ID + "." + DBID_CONCORD3_EVENTS
									   + "(" + eventnum.ToString() + ")."
									   + DBID_CONCORD3_EVENT_PREVARMLEVEL, theEvent.PrevArmLevel,
									   RemotingJobServer.PROPERTYACTION.READ);
					this.JobProperties.Add(prop);
				}

				if (!this.JobProperties.Contains(PanelType.ID + "." + DBID_CONCORD3_EVENTS + "(" + eventnum.ToString() + ")." + DBID_CONCORD3_EVENT_CURRARMLEVEL))
				{
					prop = new JobProperty(PanelType.ID + "." + DBID_CONCORD3_EVENTS
									   + "(" + eventnum.ToString() + ")."
									   + DBID_CONCORD3_EVENT_CURRARMLEVEL, theEvent.CurrArmLevel,
									   RemotingJobServer.PROPERTYACTION.READ);
					this.JobProperties.Add(prop);
				}

				Concord3Events.RemoveAt(eventnum);
				Concord3Events.Insert(eventnum, theEvent);
			}
		}

		/// <summary>
		/// For each described event, adds a Time key holding a fresh event's time and removes the
		/// sensor number, sensor action and both arm level keys, which the write pass rebuilds from
		/// the event. No stored values are copied into the event here.
		/// </summary>
		protected virtual void ConvertEventSpecificDBValuesToProperties(int eventnum)
		{
			if (this.JobProperties == null) return;

			IJobProperty prop = null;

			if (this.JobProperties.Contains(PanelType.ID + "." + DBID_CONCORD3_EVENTS
								+ "(" + eventnum.ToString() + ")."
								+ DBID_CONCORD3_EVENT_DESC))
			{
				Concord3Event theEvent = new Concord3Event();

				if (!this.JobProperties.Contains(PanelType.ID + "." + DBID_CONCORD3_EVENTS
								+ "(" + eventnum.ToString() + ")."
								+ DBID_CONCORD3_EVENT_TIMESTRING))
				{
					prop = new JobProperty(PanelType.ID + "." + DBID_CONCORD3_EVENTS
									   + "(" + eventnum.ToString() + ")."
									   + DBID_CONCORD3_EVENT_TIMESTRING, theEvent.Time,
									   RemotingJobServer.PROPERTYACTION.READ);
					this.JobProperties.Add(prop);
				}

				if (this.JobProperties.Contains(PanelType.ID + "." + DBID_CONCORD3_EVENTS
								+ "(" + eventnum.ToString() + ")."
								+ DBID_CONCORD3_EVENT_SENSORNUMBER))
				{
					this.JobProperties.Remove(PanelType.ID + "." + DBID_CONCORD3_EVENTS
								+ "(" + eventnum.ToString() + ")."
								+ DBID_CONCORD3_EVENT_SENSORNUMBER);
				}

				if (this.JobProperties.Contains(PanelType.ID + "." + DBID_CONCORD3_EVENTS
								+ "(" + eventnum.ToString() + ")."
								+ DBID_CONCORD3_EVENT_SENSORACTION))
				{
					this.JobProperties.Remove(PanelType.ID + "." + DBID_CONCORD3_EVENTS
								+ "(" + eventnum.ToString() + ")."
								+ DBID_CONCORD3_EVENT_SENSORACTION);
				}

				if (this.JobProperties.Contains(PanelType.ID + "." + DBID_CONCORD3_EVENTS
								+ "(" + eventnum.ToString() + ")."
								+ DBID_CONCORD3_EVENT_PREVARMLEVEL))
				{
					this.JobProperties.Remove(PanelType.ID + "." + DBID_CONCORD3_EVENTS
								+ "(" + eventnum.ToString() + ")."
								+ DBID_CONCORD3_EVENT_PREVARMLEVEL);
				}

				if (this.JobProperties.Contains(PanelType.ID + "." + DBID_CONCORD3_EVENTS
								+ "(" + eventnum.ToString() + ")."
								+ DBID_CONCORD3_EVENT_CURRARMLEVEL))
				{
					this.JobProperties.Remove(PanelType.ID + "." + DBID_CONCORD3_EVENTS
								+ "(" + eventnum.ToString() + ")."
								+ DBID_CONCORD3_EVENT_CURRARMLEVEL);
				}

				// Events are appended in order. An entry without a description gets a blank list
				// entry, so every event keeps its number as its index.
				Concord3Events.Add(theEvent);
			}
			else
			{
				Concord3Events.Add(new Concord3Event());
			}
		}
		#endregion

		#region Usercode Conversions
		/// <summary>
		/// Walks all 230 user codes. Each one is converted only when its partition key exists.
		/// </summary>
		protected virtual void ConvertUserCodesBasePropertiesToDataBaseValues()
		{
			for (int userCtr = 0; userCtr < CONCORD3_ACCESSCODECOUNT; userCtr++)
			{
				ConvertUserCodesSpecificValuesToDBValues(userCtr);
			}
		}

		protected virtual void ConvertUserCodesDataBaseValuesToBaseProperties()
		{
			for (int userCtr = 0; userCtr < CONCORD3_ACCESSCODECOUNT; userCtr++)
			{
				ConvertUserCodesSpecificDBValuesToValues(userCtr);
			}
		}

        /// <summary>
        /// Converts one user code's partition value in place through the base helper, then assigns
        /// the result back under the same key.
        /// </summary>
        protected virtual void ConvertUserCodesSpecificDBValuesToValues(int user)
        {
            if (this.JobProperties == null)
                return;

            IJobProperty prop = null;

            if (this.JobProperties.Contains(PanelType.ID + "." + DBID_CONCORD3_USERCODES
                + "(" + user.ToString() + ")." + DBID_CONCORD3_USERCODEPARTITION))
            {
                prop = this.JobProperties[PanelType.ID + "." + DBID_CONCORD3_USERCODES
                + "(" + user.ToString() + ")." + DBID_CONCORD3_USERCODEPARTITION];

                ConvertDBCodePartitionToPanelPartition(prop);

                this.JobProperties[prop.Key].Value = prop.Value;
            }
        }

		/// <summary>
		/// Reverse of the user code read: the partition value goes back to database form through
		/// the other base helper.
		/// </summary>
		protected virtual void ConvertUserCodesSpecificValuesToDBValues(int user)
		{
			if (this.JobProperties == null) return;

			IJobProperty prop = null;

            if (this.JobProperties.Contains(PanelType.ID + "." + DBID_CONCORD3_USERCODES 
                + "(" + user.ToString() + ")." + DBID_CONCORD3_USERCODEPARTITION))
            {
                prop = this.JobProperties[PanelType.ID + "." + DBID_CONCORD3_USERCODES 
                    + "(" + user.ToString() + ")." + DBID_CONCORD3_USERCODEPARTITION];

                ConvertPanelCodePartitionToDBPartition(prop);

                this.JobProperties[prop.Key].Value = prop.Value;
			}
		}
		#endregion

		#region Partition Conversions
		/// <summary>
		/// Handles each of the two partitions in this order: general values, energy saver, timers
		/// (using this class's own encoding) and security. Security also receives the sensor count.
		/// </summary>
		protected override void ConvertPartitionBasePropertiesToDataBaseValues()
		{
			for (int partCtr = 0; partCtr < CONCORD3_PARTITIONCOUNT; partCtr++)
			{
				base.ConvertPartitionSpecificValuesToDBValues(partCtr);

				base.ConvertEnergySaverPropertiesToDatabaseValues(partCtr);

				ConvertPartitionTimersPropertiesToDatabaseValues(partCtr);

                base.ConvertPartitionSecurityPropertiesToDatabaseValues(partCtr, CONCORD3_SENSORCOUNT);
			}
		}

		/// <summary>
		/// Read counterpart, in the same per-partition order. Timers use this class's override
		/// below.
		/// </summary>
		protected override void ConvertPartitionDataBaseValuesToBaseProperties()
		{
			for (int partCtr = 0; partCtr < CONCORD3_PARTITIONCOUNT; partCtr++)
			{
				base.ConvertPartitionSpecificDBValuesToValues(partCtr);

				base.ConvertEnergySaverDatabaseValuesToProperties(partCtr);

				ConvertPartitionTimersDatabaseValuesToProperties(partCtr);

                base.ConvertPartitionSecurityDatabaseValuesToProperties(partCtr);
			}
		}

		/// <summary>
		/// Turns stored timer values into the panel's byte encodings. Each timer changes only when
		/// its key exists and holds the expected type; any other value passes through unchanged.
		/// </summary>
		protected override void ConvertPartitionTimersDatabaseValuesToProperties(int partition)
		{
			if (this.JobProperties == null) return;

			IJobProperty prop = null;

			//SLEEP
			//The time is encoded in one byte.  The lower five bits hold the hour
			//and the upper three bits hold the minutes in tens.
			//A blank DateTime object is translated to a null value
			if (this.JobProperties.Contains(PanelType.ID + "." + DBID_CONCORD3_PARTTIMERS + "(" + partition.ToString() + ")." + DBID_CONCORD3_PARTTIMERS_SLEEPTIME))
			{
				prop = this.JobProperties[PanelType.ID + "." + DBID_CONCORD3_PARTTIMERS + "(" + partition.ToString() + ")." + DBID_CONCORD3_PARTTIMERS_SLEEPTIME];

				if (prop.Value is DateTime)
				{
					// A null DateTime becomes DBNull, which the write direction turns back into a
					// null DateTime.
					if (RemotingJobServer.DateTools.IsNullDateTime(prop.Value))
					{
						prop.Value = System.Convert.DBNull;
					}
					else
					{
						//get hours and minutes of the date time object that is returned.
						DateTime sleepTime = Convert.ToDateTime(prop.Value);

						// The clock hour goes into the low five bits and the minute's tens digit
						// into the top three bits. Example: 21:30 gives 21 | (3 << 5) = 21 | 96 =
						// 117. Single minutes are dropped, so 21:37 also gives 117.
						byte panelMinutes = System.Convert.ToByte(sleepTime.Hour);
						byte panelHours = System.Convert.ToByte(sleepTime.Minute);

						//inset data into the object...
						panelHours /= 10;
						panelHours <<= 5;

						panelMinutes |= panelHours;

						prop.Value = panelMinutes;
					}
				}
			}

			//ENTRY DELAY
			//The time is encoded as the number of eight second pieces
			if (this.JobProperties.Contains(PanelType.ID + "." + DBID_CONCORD3_PARTTIMERS + "(" + partition.ToString() + ")." + DBID_CONCORD3_PARTTIMERS_ENTRYDELAY))
			{
				prop = this.JobProperties[PanelType.ID + "." + DBID_CONCORD3_PARTTIMERS + "(" + partition.ToString() + ")." + DBID_CONCORD3_PARTTIMERS_ENTRYDELAY];

				if (prop.Value is byte)
				{
					byte currentvalue = System.Convert.ToByte(prop.Value);

					// Seconds become eight-second steps, truncated. A result of 3 steps or fewer
					// (under 32 seconds) is raised to 4. Example: 30 s gives 3, then 4; 60 s gives
					// 7.
					currentvalue /= 8;

					if (currentvalue <= 3)
					{
						currentvalue = 4;
					}

					prop.Value = currentvalue;
				}
			}

			//EXIT DELAY
			//The time is encoded as the number of eight second pieces
			if (this.JobProperties.Contains(PanelType.ID + "." + DBID_CONCORD3_PARTTIMERS + "(" + partition.ToString() + ")." + DBID_CONCORD3_PARTTIMERS_EXITDELAY))
			{
				prop = this.JobProperties[PanelType.ID + "." + DBID_CONCORD3_PARTTIMERS + "(" + partition.ToString() + ")." + DBID_CONCORD3_PARTTIMERS_EXITDELAY];

				if (prop.Value is byte)
				{
					byte currentvalue = System.Convert.ToByte(prop.Value);

					// 45 and 60 seconds are first raised to the next multiple of eight, so they
					// give 6 and 8 steps rather than the truncated 5 and 7. Other values truncate;
					// for example, 90 gives 11.
					if (currentvalue == 60)
					{
						currentvalue = 64;
					}
					else if (currentvalue == 45)
					{
						currentvalue = 48;
					}
					
					currentvalue /= 8;

					prop.Value = currentvalue;
				}
			}

			//EXTENDED DELAY
			//The delay is stored in minutes and encoded as the number of eight second pieces
			if (this.JobProperties.Contains(PanelType.ID + "." + DBID_CONCORD3_PARTTIMERS + "(" + partition.ToString() + ")." + DBID_CONCORD3_PARTTIMERS_EXTENDEDDELAY))
			{
				prop = this.JobProperties[PanelType.ID + "." + DBID_CONCORD3_PARTTIMERS + "(" + partition.ToString() + ")." + DBID_CONCORD3_PARTTIMERS_EXTENDEDDELAY];

				if (prop.Value is byte)
				{

					Int16 currentvalue = System.Convert.ToInt16(prop.Value);

					// Minutes become eight-second steps, rounded up. Example: 3 minutes is 180 s,
					// which is 22 steps with 4 left over, so 23.
					currentvalue *= 60;
					Int16 remainder = (Int16)(currentvalue % 8);
					currentvalue /= 8;

					if (remainder > 0)
					{
						currentvalue++;
					}

					// More than 34 minutes gives over 255 steps, for example 35 minutes gives 263.
					// Such a delay is lowered to 255 steps, the panel's largest value.
					if (currentvalue > 255)
					{
						currentvalue = 255;
					}

					prop.Value = System.Convert.ToByte(currentvalue);
				}
			}
		}

		/// <summary>
		/// Reverses the timer encodings: steps go back to seconds or minutes, and the sleep byte
		/// goes back to a time of day.
		/// </summary>
		protected override void ConvertPartitionTimersPropertiesToDatabaseValues(int partition)
		{
			if (this.JobProperties == null) return;

			IJobProperty prop = null;

			//SLEEP
			//The time is encoded in one byte.  The lower five bits hold the hour
			//and the upper three bits hold the minutes in tens.
			//A null value will need to be translated to a blank DateTime object
			if (this.JobProperties.Contains(PanelType.ID + "." + DBID_CONCORD3_PARTTIMERS + "(" + partition.ToString() + ")." + DBID_CONCORD3_PARTTIMERS_SLEEPTIME ))
			{
				prop = this.JobProperties[PanelType.ID + "." + DBID_CONCORD3_PARTTIMERS + "(" + partition.ToString() + ")." + DBID_CONCORD3_PARTTIMERS_SLEEPTIME];

				if (prop.Value is byte)
				{
					//get hours and minutes out of the object

					byte panelMinutes = System.Convert.ToByte(prop.Value);
					// Example: 117 gives 117 & 31 = 21 as the hour and 117 >> 5 = 3, times ten, as
					// 30 minutes.
					byte minutes = (byte)(panelMinutes & (byte)31);
					byte hours = (byte)(panelMinutes >> 5);

					hours *= 10;

					
					// The date part is the current date; only the time of day carries data.
					DateTime sleepTime = new DateTime(DateTime.Now.Year,DateTime.Now.Month,DateTime.Now.Day, Convert.ToInt32(minutes), Convert.ToInt32(hours), 0);

					prop.Value = sleepTime;
				}
				else if (prop.Value is System.DBNull)
				{
					//create blank date time
					DateTime sleepTime = RemotingJobServer.DateTools.ConvertToNullDateTime();

					prop.Value = sleepTime;
				}

			}

			//ENTRY DELAY
			//The time is encoded as the number of eight second pieces
			if (this.JobProperties.Contains(PanelType.ID + "." + DBID_CONCORD3_PARTTIMERS + "(" + partition.ToString() + ")." + DBID_CONCORD3_PARTTIMERS_ENTRYDELAY))
			{
				prop = this.JobProperties[PanelType.ID + "." + DBID_CONCORD3_PARTTIMERS + "(" + partition.ToString() + ")." + DBID_CONCORD3_PARTTIMERS_ENTRYDELAY];

				if (prop.Value is byte)
				{
					byte currentvalue = System.Convert.ToByte(prop.Value);

					// Steps are multiplied by eight. A result of 32 (4 steps), the lowest the read
					// direction produces, becomes 30 seconds, so a 30 s entry delay survives a
					// read and a write. Other results stay multiples of eight; for example, 7
					// steps give 56.
					currentvalue = (byte)(currentvalue * 8);

					if (currentvalue == CONCORD3_IDLETEXTCOUNT)
					{
						currentvalue = 30;
					}

					prop.Value = currentvalue;
				}
			}

			//EXIT DELAY
			//The time is encoded as the number of eight second pieces
			if (this.JobProperties.Contains(PanelType.ID + "." + DBID_CONCORD3_PARTTIMERS + "(" + partition.ToString() + ")." + DBID_CONCORD3_PARTTIMERS_EXITDELAY))
			{
				prop = this.JobProperties[PanelType.ID + "." + DBID_CONCORD3_PARTTIMERS + "(" + partition.ToString() + ")." + DBID_CONCORD3_PARTTIMERS_EXITDELAY];

				if (prop.Value is byte)
				{
					byte currentvalue = System.Convert.ToByte(prop.Value);

					currentvalue = (byte)(currentvalue * 8);

					// Undoes the exit delay raise: 8 steps give 60 and 6 steps give 45. Truncation
					// is not undone, so 11 steps give 88 rather than the original 90.
					if (currentvalue == 64)
					{
						currentvalue = 60;
					}
					else if (currentvalue == 48)
					{
						currentvalue = 45;
					}

					prop.Value = currentvalue;
				}
			}


			//EXTENDED DELAY
			//The delay is stored in minutes and encoded as the number of eight second pieces
			if (this.JobProperties.Contains(PanelType.ID + "." + DBID_CONCORD3_PARTTIMERS + "(" + partition.ToString() + ")." + DBID_CONCORD3_PARTTIMERS_EXTENDEDDELAY))
			{
				prop = this.JobProperties[PanelType.ID + "." + DBID_CONCORD3_PARTTIMERS + "(" + partition.ToString() + ")." + DBID_CONCORD3_PARTTIMERS_EXTENDEDDELAY];

				if (prop.Value is byte)
				{
					Int16 currentvalue = System.Convert.ToInt16(prop.Value);

					// Steps go back to whole minutes, truncated. For example, 23 steps is 184 s,
					// giving 3, and the 255-step cap gives 2040 s, which is 34 minutes.
					currentvalue = (Int16)(currentvalue * 8);

					currentvalue/= 60;

					prop.Value = System.Convert.ToByte(currentvalue);
				}
			}
		}
		#endregion

		#region Attached Schedule Conversions
		/// <summary>
		/// Makes 2 partitions × 2 halves × 20 schedules × 8 actions = 640 calls, and the base
		/// helper receives the half and the action within it. The literal bounds equal
		/// CONCORD3_PARTITIONCOUNT and CONCORD3_PARTATTACHEDSCHEDULES.
		/// </summary>
		protected override void ConvertAttachedSchedulesBasePropertiesToDatabaseValues()
		{
			for (int partCtr = 0; partCtr < 2; partCtr++)
			{
				for (int partialCtr = 0; partialCtr < 2; partialCtr++)
				{
					for (int attachedScheduleCtr = 0; attachedScheduleCtr < 20; attachedScheduleCtr++)
					{
						for (int actionCtr = 0; actionCtr < CONCORD3_ATTACHEDSCHEDULEACTIONSHALF; actionCtr++)
						{
							base.ConvertAttachedSchedulesSpecificPropertiesToDBValues(partCtr, partialCtr, attachedScheduleCtr, actionCtr);
						}
					}
				}
			}
		}

		/// <summary>
		/// Reads 2 partitions × 20 schedules × 16 actions, the same 640 action slots that the write
		/// visits as two halves of eight.
		/// </summary>
		protected override void ConvertAttachedSchedulesDatabaseValuesToBaseProperties()
		{
			for (int partCtr = 0; partCtr < CONCORD3_PARTITIONCOUNT; partCtr++)
			{
				for (int attachedScheduleCtr = 0; attachedScheduleCtr < CONCORD3_PARTATTACHEDSCHEDULES; attachedScheduleCtr++)
				{
					for (int actionCtr = 0; actionCtr < CONCORD3_ATTACHEDSCHEDULEACTIONS; actionCtr++)
					{
						base.ConvertAttachedSchedulesSpecificDBValuesToProperties(partCtr,attachedScheduleCtr,actionCtr);
					}
				}
			}
		}
		#endregion

		#endregion
		#region Conversion classes

		//Represents an encrypted sensor entry, linked to a Concord3 sensor through its RF sensor index.
		//The encrypted sensors are converted after the sensors, so the sensor list of the
		//owning parser must already be filled when these conversions run.
		public class ConcordEncryptedSensor
		{
			/// <summary>
			/// Slot values are typed object because, at different stages, they hold a raw database
			/// value, a panel string or an error variant.
			/// </summary>
			protected object m_DeviceType;
			/// <summary>
			/// Starts as "0000" and has no setter, so every slot reports the same trigger value.
			/// </summary>
			protected object m_TriggerValue;
			/// <summary>
			/// Index of the linked sensor: a byte after LinkEncryptedSensor, a two-digit hex string
			/// on the panel side, and null while the slot is unclaimed.
			/// </summary>
			protected object m_RFEncryptionIndex;
			protected object m_EncryptionKey;
			/// <summary>
			/// READ until the slot is claimed or the last sensor marks all slots. It decides which
			/// panel keys are added and whether an unclaimed slot is blanked.
			/// </summary>
			[CLSCompliant(false)]
			protected RemotingJobServer.PROPERTYACTION m_Action;
			/// <summary>
			/// Set by the write pass before conversion. It bounds the sensor loop and the index
			/// range check.
			/// </summary>
			protected int m_SensorCount;

			/// <summary>
			/// Owning parser; both conversions index into its Concord3Sensors.
			/// </summary>
			private Concord3JobParser m_ConJobParser;

			public ConcordEncryptedSensor(Concord3JobParser Con3JobParser)
			{
				m_ConJobParser = Con3JobParser;
				InitEncryptedSensor();
			}

			/// <summary>
			/// Leaves no owning parser. Because both conversions index the parser's sensor list,
			/// they need an instance made with the other constructor.
			/// </summary>
			public ConcordEncryptedSensor()
			{
				InitEncryptedSensor();
				m_ConJobParser = null;
			}

			private void InitEncryptedSensor()
			{
				m_TriggerValue = "0000";
				m_DeviceType = null;
				m_RFEncryptionIndex = null;
				m_EncryptionKey = null;
				m_Action = RemotingJobServer.PROPERTYACTION.READ;
				m_SensorCount = 0;
			}

			public object DeviceType
			{
				get { return m_DeviceType; }
				set { m_DeviceType = value; }
			}

			public int SensorCount
			{
				get { return m_SensorCount; }
				set { m_SensorCount = value; }
			}

			[CLSCompliant(false)]
			public RemotingJobServer.PROPERTYACTION Action
			{
				get { return m_Action; }
				set { m_Action = value; }
			}

			public object RFEncryptionIndex
			{
				get { return m_RFEncryptionIndex; }
				set { m_RFEncryptionIndex = value; }
			}

			public object TriggerValue
			{
				get { return m_TriggerValue; }
			}

			public object EncryptionKey
			{
				get { return m_EncryptionKey; }
				set { m_EncryptionKey = value; }
			}

			/// <summary>
			/// Write direction for one slot. If any of the three values is a serializable error,
			/// all three take that error and every sensor is given the index error. Otherwise slot
			/// 0 calls SetToBlankPanelSensor on every sensor. Finally, a non-blank hex index within
			/// 0 to SensorCount - 1 copies device type and key into that sensor and marks it
			/// encrypted.
			/// </summary>
			public void ConvertEncryptedSensorPanelValuesToDatabaseValues(int encryptedSensorNum)
			{
				bool hasError = false;

				if (RemotingJobServer.VariantTools.VariantIsSerializableError(DeviceType))
				{
					hasError = true;
					// Once one value is an error, all three hold it, so the later checks in this
					// method see that same error.
					AssignErrorCode(DeviceType);
				}
			
				if (RemotingJobServer.VariantTools.VariantIsSerializableError(EncryptionKey))
				{
					hasError = true;
					AssignErrorCode(EncryptionKey);
				}
				
				if (RemotingJobServer.VariantTools.VariantIsSerializableError(RFEncryptionIndex))
				{
					hasError = true;
					AssignErrorCode(RFEncryptionIndex);
				}

				Concord3Sensor sensor = null;

				// Slot 0 does the reset because the write pass converts slots 0 to 15 in order,
				// before any sensor.
				if (encryptedSensorNum == 0 || hasError)
				{
					for (int sensorNum = 0; sensorNum < SensorCount; sensorNum++)
					{
						sensor = m_ConJobParser.Concord3Sensors[sensorNum];

						if (hasError)
						{
							sensor.AssignErrorCode(RFEncryptionIndex);
						}
						else
						{
							sensor.SetToBlankPanelSensor();
						}
					}
				}

				if (RFEncryptionIndex is string)
				{
					if (!RemotingJobServer.VariantTools.VariantIsBlankString(RFEncryptionIndex))
					{
						// The index is read as hex, so "5F" gives 95, the last sensor. A value
						// outside the sensor range is ignored.
						int sensorloc = Convert.ToInt32(RFEncryptionIndex.ToString(), 16);

						if (sensorloc >= 0 && sensorloc < SensorCount)
						{
							sensor = m_ConJobParser.Concord3Sensors[sensorloc];

							sensor.DeviceType = DeviceType;
							sensor.RFEncryptionKey = EncryptionKey;
							sensor.Encrypted = true;
						}
					}
				}
			}

			/// <summary>
			/// Read direction for one slot. A byte index means the slot was claimed, so device type
			/// and key are copied from that sensor and the index becomes two hex digits, for
			/// example 17 becomes "11". Unclaimed UPDATE slots are set to empty strings, and
			/// unclaimed READ slots keep their values.
			/// </summary>
			public void ConvertEncryptedSensorDatabaseValuesToPanelValues()
			{
				Concord3Sensor sensor = null;
					
				if (RFEncryptionIndex is byte)
				{
					int sensorIndex = Convert.ToInt32(RFEncryptionIndex);
					sensor = m_ConJobParser.Concord3Sensors[sensorIndex];

					DeviceType = sensor.DeviceType;
					EncryptionKey = sensor.RFEncryptionKey;
					RFEncryptionIndex = sensorIndex.ToString("X2");
				}
				else
				{
					if (Action == RemotingJobServer.PROPERTYACTION.UPDATE)
					{
						DeviceType = "";
						EncryptionKey = "";
						RFEncryptionIndex = "";
					}
				}
			}

			/// <summary>
			/// Puts the same error into all three values, so the slot is written out as a single
			/// error.
			/// </summary>
			private void AssignErrorCode(object error)
			{
				DeviceType = error;
				EncryptionKey = error;
				RFEncryptionIndex = error;
			}

		}
		#endregion
	}
}
