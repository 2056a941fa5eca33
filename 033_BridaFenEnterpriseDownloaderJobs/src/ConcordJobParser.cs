/*
 * Converts job property values between two forms, one held in the property collection and one
 * written to the database, using mirrored pairs of methods. In each pair, one method scales,
 * offsets, packs or renames a value and its partner reverses the change. Every method reads and
 * rewrites the inherited JobProperties collection in place, finding entries by dotted keys built
 * from PanelType.ID, a section id, an optional "(index)" and a field id. Several from-database
 * conversions move a value to another key or add a helper property, such as an account digit
 * count, a zone-open trigger flag, a flat line-fail-delay key or divided schedule keys. The
 * to-database partner reads that helper back and removes it, so a to-database pass relies on the
 * keys its partner produced. Looping wrappers apply the per-item conversions over fixed counts of
 * partitions, bus devices, outputs, snap card outputs and schedules.
 */
using System;
using System.Collections.Generic;
using RemotingJobServer;

using E4CSRes;
using DeviceMap;

using BridaFen.Enterprise.Downloader.Panels;

namespace BridaFen.Enterprise.Downloader.Jobs.JobParser
{
	/// <summary>
	/// Shares three things with its base parser: the JobProperties collection, the PanelType whose
	/// ID starts every key, and the job settings that hold the account number and job status. All
	/// conversions here change that shared collection in place.
	/// </summary>
	public class ConcordJobParser : JobParser
	{
		/// <summary>
		/// Holds one flag per sensor, indexed 0 to 95. CheckIfAddingErr stops at the first flag
		/// that is true and reports an invalid-data result for the job.
		/// </summary>
		protected bool[] m_ErrorSensorProps = new bool[CONCORD4_SENSORCOUNT];

		/// <summary>
		/// Sets both the length of the error flag array and the bound of the loop in
		/// CheckIfAddingErr, so those two stay in step.
		/// </summary>
		protected const int	CONCORD4_SENSORCOUNT			=	96;

		/// <summary>
		/// Is the sensor limit passed to the zone-number conversions. A zero-based zone up to 23
		/// becomes one-based, and any higher value is written as 0.
		/// </summary>
		protected const int CONCORD_SENSORCOUNT				= 24;
		protected const int CONCORD_EVENTCOUNT				= 50;
		protected const int CONCORD_PAGERPHONECOUNT			= 3;
		protected const int CONCORD_ACCESSCODECOUNT			= 16;
		protected const int CONCORD_CAPABILITIESCOUNT		= 24;
		protected const int CONCORD_OUTPUTCOUNT				= 2;
		protected const int CONCORD_SNAPCARDCOUNT			= 4;
		protected const int CONCORD_PARTITIONCOUNT			= 1;
		protected const int CONCORD_SINGLEARRAY				= 1;
		protected const int CONCORD_IDLETEXTCOUNT			= 16;
		protected const int CONCORD_TEXTCOUNT				= 16;
		protected const int CONCORD_ENCRYPTEDSENSORCOUNT	= 16;
		/// <summary>
		/// Is used as the account digit limit and the base offset for trimming account strings. It
		/// is also the factor 10 in the time scalings and the radix when bus device ids are parsed,
		/// so changing it changes all of these.
		/// </summary>
		protected const int CONCORD_MAXACCTLENGTH			= 10;
		protected const int CONCORD_BUSDEVICECOUNT			= 16;
		protected const int CONCORD_SCHEDULECOUNT			= 16;
		/// <summary>
		/// Is the number of schedules per partition that both attached-schedule loops visit.
		/// </summary>
		protected const int CONCORD_PARTATTACHEDSCHEDULES	= 20;
		protected const int CONCORD_ATTACHEDSCHEDULEACTIONS	= 16;
		/// <summary>
		/// Splits the 16 action slots of a schedule into two halves of 8. Actions 0-7 go to
		/// DividedSchedule(0) and actions 8-15 go to DividedSchedule(1) with 8 subtracted.
		/// </summary>
		protected const int CONCORD_ATTACHEDSCHEDULEACTIONSHALF	= 8;

		/// <summary>
		/// "Partition" is used as a key segment in the divided-schedule keys built below, next to
		/// the Schedule and Action segments.
		/// </summary>
		protected const string DBID_CONCORD_TEXTSTRING				= "Text";
		protected const string DBID_CONCORD_PARTITIONSTRING			= "Partition";

		/// <summary>
		/// Numeric ids are joined into keys as PanelType.ID + "." + section + "(" + index + ")." +
		/// field. The word-valued ids name helper properties or key segments that exist only on the
		/// property side.
		/// </summary>
		protected const string DBID_CONCORD_FDTPAGETIME				= "20234"; //+
		protected const string DBID_CONCORD_MICROBURSTACKTIME		= "20235"; //+

		protected const string DBID_CONCORD_FACTORYCODE				= "20032";
		protected const string DBID_CONCORD_SYSTEMNUMBER			= "20033";
		protected const string DBID_CONCORD_SYSTEMLEVEL				= "20034";
		protected const string DBID_CONCORD_SWREVISION				= "20311";

		protected const string DBID_CONCORD_GLOBALTIMERS			= "20202";
		protected const string DBID_CONCORD_GLOBALTIMER_NOACTIVITYTIMEOUT	=	"20090"; //+

		protected const string DBID_CONCORD_GLOBALTPOPTIONS					= "20203";
		protected const string DBID_CONCORD_GLOBALTPOPTIONS_LATCHKEYZONES	= "20101"; //+

		protected const string DBID_CONCORD_PARTAV					= "20150";
		protected const string DBID_CONCORD_PARTAV_ACCESSTIMEOUT	= "20155"; //+
		protected const string DBID_CONCORD_PARTAV_BEEPDELAY		= "20156"; //+

		protected const string DBID_CONCORD_PARTTIMERS				= "20092";
		protected const string DBID_CONCORD_PARTTIMERS_ENTRYDELAY	= "20093"; //+
		protected const string DBID_CONCORD_PARTTIMERS_EXITDELAY	= "20094"; //+
		protected const string DBID_CONCORD_PARTTIMERS_EXTENDEDDELAY	= "20095"; //+
		protected const string DBID_CONCORD_PARTTIMERS_SLEEPTIME	= "20097"; //+

		protected const string DBID_CONCORD_PARTENERGYSAVER						= "20027";
		protected const string DBID_CONCORD_PARTENERGYSAV_LOWSETPOINT			= "20028"; //+
		protected const string DBID_CONCORD_PARTENERGYSAV_HISETPOINT			= "20029"; //+
		protected const string DBID_CONCORD_PARTENERGYSAV_FREEZETEMP			= "20167"; //+
		protected const string DBID_CONCORD_PARTENERGYSAV_TEMP					= "20183"; //+

		protected const string DBID_CONCORD_PARTSECURITY				= "20039";
		protected const string DBID_CONCORD_PARTSEC_KEYSWITCHZONENUM	= "20045"; //+
		protected const string DBID_CONCORD_PARTSEC_ACCOUNT				= "20040"; //+
		/// <summary>
		/// Names the helper property that carries the account's digit count. Its key is the account
		/// key with this name in place of the account field id.
		/// </summary>
		protected const string DBID_CONCORD_PARTSEC_ACCOUNTLENGTHSTRING	= "PanelAccountDigitCount";

		protected const string DBID_CONCORD_SENSORS					= "20142";
		protected const string DBID_CONCORD_SENSORS_ENCRYPTED		= "20196"; //+
		protected const string DBID_CONCORD_SENSORS_PROGRAMMED		= "20143"; //+
		protected const string DBID_CONCORD_SENSORS_PARTITION		= "20144"; //+
		protected const string DBID_CONCORD_SENSORS_TYPEID			= "20145"; //+
		protected const string DBID_CONCORD_SENSORS_GROUPID			= "20146"; //+
		protected const string DBID_CONCORD_SENSORS_NORMALOPEN		= "20148"; //+
		protected const string DBID_CONCORD_SENSORS_ID				= "20147"; //+
		protected const string DBID_CONCORD_SENSORS_HWTYPEID		= "20236"; //+
		protected const string DBID_CONCORD_SENSORS_HWLOOP			= "20237"; //+
		protected const string DBID_CONCORD_SENSORS_BYPASSED		= "20315";
		protected const string DBID_CONCORD_SENSORS_KEYFOB			= "20316";
		protected const string DBID_CONCORD_SENSORS_KEYPADTPPART	= "20302";
		protected const string DBID_CONCORD_SENSORS_KEYPADTPPARTASSIGN	= "20317";
		protected const string DBID_CONCORD_SENSORS_TRIGGERVALSTRING	= "TriggerValue";
		protected const string DBID_CONCORD_SENSORS_ENCRYPTKEYSTRING	= "EncryptedKey1Part1";
		protected const string DBID_CONCORD_SENSORS_ENCRYPTKEYP2STRING	= "EncryptedKey1Part2";
		protected const string DBID_CONCORD_SENSORS_ENCRYPTKEYENDSTRING	= "EncryptedKey2Part1";
		protected const string DBID_CONCORD_SENSORS_ENCRYPTKEYENDP2STRING=	"EncryptedKey2Part2";
		protected const string DBID_CONCORD_SENSORS_DEVICETYPESTRING	= "DeviceType";
		protected const string DBID_CONCORD_SENSORS_EXTENDEDDEVICESTRING=	"ExtendedDevice";
		protected const string DBID_CONCORD_SENSORS_RFORHWZONESTRING	= "RForHWZone";

		protected const string DBID_CONCORD_SENSORS_TEXT			= "20159";
		protected const string DBID_CONCORD_SENSORTEXT				= "20149"; //+

		protected const string DBID_CONCORD4_ARMDISARM				= "100000"; //+
		protected const string DBID_CONCORD4_ARMDISARMCOMMAND		= "100001"; //+

		protected const string DBID_CONCORD_PART_PHONEOPTIONS				=	"20078";
		protected const string DBID_CONCORD_PART_PHONEOPT_LINEFAILDELAY		= "20082"; //+
		/// <summary>
		/// Partition 0's line-fail delay is kept under this flat key on the property side, and
		/// under the indexed phone-options key on the database side.
		/// </summary>
		protected const string DBID_CONCORD_PART_PHONEOPT_LINEFAILDELAYSTRING	=	"PartitionPhoneOptionsLineFailDelay";

		protected const string DBID_CONCORD_PART_ATTACHEDSCHEDULEEVENTS			=	"20219";
		protected const string DBID_CONCORD_PART_ATTSCHED_EVENT					=	"20025"; //+
		protected const string DBID_CONCORD_PART_ATTSCHED_ACTION				=	"20026"; //+
		/// <summary>
		/// Together with the Action and Schedule segments below, it forms keys shaped like
		/// DividedSchedule(h).Partition(p).Schedule(s).Action(a).
		/// </summary>
		protected const string DBID_CONCORD_PART_ATTSCHED_DIVIDEDSCHEDSTRING	=	"DividedSchedule";
		protected const string DBID_CONCORD_PART_ATTSCHED_ACTIONSTRING			=	"Action";
		protected const string DBID_CONCORD_PART_ATTSCHED_SCHEDULESTRING		=	"Schedule";

		protected const string DBID_CONCORD_SCHEDULES				=	"20015";
		protected const string DBID_CONCORD_SCHEDULES_STARTTIME		=	"20016"; //+
		protected const string DBID_CONCORD_SCHEDULES_STARTTIMEMINUTESTRING	=	"ScheduleStartTimeMinute";
		protected const string DBID_CONCORD_SCHEDULES_STOPTIME		=	"20017"; //+
		protected const string DBID_CONCORD_SCHEDULES_STOPTIMEMINUTESTRING	=	"ScheduleStopTimeMinute";

		protected const string DBID_CONCORD_ONBOARDOUTPUTOPTIONS	=	"20166";
		protected const string DBID_CONCORD_OUTPUTPROGRAMMING		=	"20168";
		protected const string DBID_CONCORD_OUTPUTPARTITION			=	"20171"; //+
		protected const string DBID_CONCORD_OUTPUTCONFIG			=	"20172";
		protected const string DBID_CONCORD_OUTPUTCONFIG_TRIGGER	=	"20173"; //+
		/// <summary>
		/// Names the helper property that holds the zone-open flag split off an output trigger. It
		/// exists only between a from-database pass and the next to-database pass.
		/// </summary>
		protected const string DBID_CONCORD_OUTPUTCONFIG_ZONETRIGGERSTRING	= "ZoneOpenTrigger";

		protected const string DBID_CONCORD_TIMEZONE				= "185"; //+

		protected const string DBID_CONCORD_SUP_PHONTEST_FREQUENCY	=	"20087";
		protected const string DBID_CONCORD_SUP_PHONTEST_NEXTDATE	=	"20088";
		protected const string DBID_CONCORD_SUP_PHONTEST_SUPERVISORYTIME = "20085";

		/// <summary>
		/// Takes the place of the OUTPUTPROGRAMMING segment in the key for a bus device's relay
		/// partition on the property side.
		/// </summary>
		protected const string DBID_CONCORD_BUSDEVICES_RELAYPARTSTRING	= "RelayPartition";
		protected const string DBID_CONCORD_BUSDEVICES				=	"20158";
		protected const string DBID_CONCORD_BUSDEVICES_BUSDEVICEID	=	"20160"; // +
		protected const string DBID_CONCORD_BUSDEVICES_BUSPARTITION	=	"20161"; // +
		protected const string DBID_CONCORD_BUSDEVICES_OUTPUTPROGRAMMING= "20170"; // +
		protected const string DBID_CONCORD_BUSDEVICES_PROGRAMMED	=	"20180"; // +

		protected const string DBID_CONCORD_SNAPCARDOUTPUT			=	"20178";
		protected const string DBID_CONCORD_SNAPCARD				=	"20179";

		protected const string DBID_CONCORD_GLOBALSECURITY			=	"20200";
		protected const string DBID_CONCORD_GLOBSEC_MULTIPARTARMING	=	"20308";
		protected const string DBID_CONCORD_GLOBSEC_MULTIPARTARMING_PARTASSIGN = "20313";

		protected const string DBID_CONCORD_EVENTS					= "20240";
		protected const string DBID_CONCORD_EVENT_DATE				= "20210";
		protected const string DBID_CONCORD_EVENT_DESC				= "20211"; //+
		protected const string DBID_CONCORD_EVENT_SENSORNUMBER		= "20212"; //+
		protected const string DBID_CONCORD_EVENT_SENSORACTION		= "20213";
		protected const string DBID_CONCORD_EVENT_USERNUMBER		= "20214"; //+
		protected const string DBID_CONCORD_EVENT_PREVARMLEVEL		= "20215"; //+
		protected const string DBID_CONCORD_EVENT_CURRARMLEVEL		= "20216"; //+
		protected const string DBID_CONCORD_EVENT_SOURCE			= "20217"; //+
		protected const string DBID_CONCORD_EVENT_PARTITION			= "20241"; //+
		protected const string DBID_CONCORD_EVENT_TIMESTRING		= "Time";
					
		/// <summary>
		/// The parser starts with no sensor flagged as an error.
		/// </summary>
		public ConcordJobParser()
		{
			InitErrorSensorprops();
		}

		/// <summary>
		/// Clears every sensor error flag, so no sensor is reported by CheckIfAddingErr until a
		/// flag is set again.
		/// </summary>
		protected void InitErrorSensorprops()
		{
			for ( int i=0; i< CONCORD4_SENSORCOUNT; i++)
			{
				m_ErrorSensorProps[i] = false;
			}
		}

		/// <summary>
		/// Runs the base conversion first, then traces how many properties the collection holds.
		/// Nothing is traced when JobProperties is null.
		/// </summary>
		public override void ConvertDatabaseValuesToProperties(RemotingJobServer.JobData safeArray)
		{
			base.ConvertDatabaseValuesToProperties(safeArray);

			if (JobProperties != null)
			{
				System.Diagnostics.Trace.WriteLine(string.Format("ConvertDatabaseValuesToProperties: Starting conversion prop count: {0}", JobProperties.Count));	
			}
		}

		/// <summary>
		/// Makes the account number from the job settings the value written to the panel, and keeps
		/// a matching digit-count property beside it. Both are marked PROP_ACTION_WRITE when this
		/// method sets them.
		/// </summary>
		public override void OverwriteDefaultAccountNumber(DeviceMap.Loader.CDeviceMapLoader DeviceMapLoader)
		{
			string accoutNumberLengthProperty	= "";

			IJobProperty accountProperty;
			IJobProperty accountLengthProperty;

			// The account key comes from the device map's ACCOUNTNUMBER external property for this
			// panel type. The lookup throws if the panel type or the alias is missing from the
			// map.
			string accountNumberProperty		= DeviceMapLoader.DeviceMapDefinitions[PanelType.ID].ExternalProperties[DeviceMap.PROPERTY_ALIAS.ACCOUNTNUMBER].FullID;

			object accountval = m_jobSettings[JOBSETTING_ID.JOBSETTING_ACCOUNT].Value;
			// The digit count is the length of the setting's string form stored as a byte; for
			// example, 1234 gives 4. ToString is called on the setting's value, so that value must
			// not be null.
			object accountlength = (byte)m_jobSettings[JOBSETTING_ID.JOBSETTING_ACCOUNT].Value.ToString().Length;

			RemotingJobServer.PROPERTYACTION action = RemotingJobServer.PROPERTYACTION.PROP_ACTION_WRITE;

			// Swaps the account field id for the helper name, keeping the prefix; for example, a
			// key ending ".20040" ends ".PanelAccountDigitCount". If the key lacks that segment,
			// both keys come out equal.
			accoutNumberLengthProperty = accountNumberProperty.Replace("." + DBID_CONCORD_PARTSEC_ACCOUNT, "." + DBID_CONCORD_PARTSEC_ACCOUNTLENGTHSTRING);

			accountProperty = new JobProperty(accountNumberProperty, accountval);
			accountLengthProperty = new JobProperty(accoutNumberLengthProperty, accountlength);

			// Handles three cases: the account is present and marked read, present with another
			// action, or absent.
			if (JobProperties.Contains(accountProperty.Key))
			{ //account number in the properties
				// A property still marked read is taken over. It gets the job setting's value and
				// a write action, and its digit count is updated in place or added.
				if (JobProperties[accountProperty.Key].Action == RemotingJobServer.PROPERTYACTION.PROP_ACTION_READ)
				{ //cannot read properties set to write
					accountProperty = JobProperties[accountProperty.Key];
					accountProperty.Value = accountval;
					accountProperty.Action = action;

					if (JobProperties.Contains(accountLengthProperty.Key))
					{
						accountLengthProperty = JobProperties[accountLengthProperty.Key];
						accountLengthProperty.Value = accountlength;
						accountLengthProperty.Action = action;
					}
					else
					{
						accountLengthProperty.Action = action;
						JobProperties.Add(accountLengthProperty);
					}
				}
				else
				{
					// A property already set to another action keeps its value. Only a missing
					// digit count is added, and it is computed from that existing value rather
					// than from the job setting.
					if (!JobProperties.Contains(accountLengthProperty.Key))
					{
						accountLengthProperty.Value = ((byte)(JobProperties[accountProperty.Key].Value.ToString().Length));
						accountLengthProperty.Action = action;
						JobProperties.Add(accountLengthProperty);
					}
				}
			}
			else
			{
				// With no account property at all, both the account and its digit count are added
				// as writes, carrying the job setting's value.
				accountProperty.Action = action;
				JobProperties.Add(accountProperty);

				accountLengthProperty.Action = action;
				JobProperties.Add(accountLengthProperty);
			}
		}

		public override RemotingJobServer.JobData ConvertPropertiesToDatabaseValues()
		{
			// Checks the sensor error flags before the base conversion builds the outgoing data,
			// so any status change is already made by then.
			CheckIfAddingErr();
			return base.ConvertPropertiesToDatabaseValues();
		}

		/// <summary>
		/// Does nothing when JobProperties is null. The first flagged sensor updates the job's
		/// display result, and may also change the job status.
		/// </summary>
		private void CheckIfAddingErr()
		{
			if (JobProperties == null)
				return;
			
			for (int i=0;i < CONCORD4_SENSORCOUNT; i++)
			{
				if (m_ErrorSensorProps[i])
				{
					// The status becomes INVALIDDATA with error severity only when the job is
					// completed or finishing up, or when the collection is empty. Otherwise only
					// the display text changes.
					if (((JOBSTATUS)JobSettings[JOBSETTING_ID.JOBSETTING_JOBSTATUS].Value) == JOBSTATUS.JOBSTATUS_COMPLETED || 
						((JOBSTATUS)JobSettings[JOBSETTING_ID.JOBSETTING_JOBSTATUS].Value) == JOBSTATUS.JOBSTATUS_FINISHINGUP || JobProperties.Count == 0
						)
					{
						JobSettings.SetJobStatus (JOBSTATUS.JOBSTATUS_INVALIDDATA, (int)SEVERITY.SEV_ERROR);
					}

					JobSettings.UpdateReturnValForDisplay (E4CSRes.ResourceStrings.LoadString ("WrongVerifyVal_SENSORS"));

					// Stops after the first flagged sensor, so the message is set once however
					// many sensors are flagged.
					break;
				}
			}
		}

		protected virtual void ConvertBasePropertyValuesToDatabaseValues()
		{
			// Passes the 24-sensor limit, which bounds the latchkey zone conversion.
			ConvertBaseSpecificValuesToDBValues(CONCORD_SENSORCOUNT);
		}

		protected virtual void ConvertBaseDatabaseValuesToPropertyValues()
		{
			ConvertBaseSpecificDBValuesToPropertyValues();
		}

		/// <summary>
		/// Reverses ConvertBaseSpecificDBValuesToPropertyValues block by block. Each block acts
		/// only if its key is present and the value has the expected boxed type; other types, such
		/// as DBNull or error values, pass through unchanged.
		/// </summary>
		protected virtual void ConvertBaseSpecificValuesToDBValues(int sensornum)
		{
			if (JobProperties == null)
				return;

			IJobProperty prop = null;

			if (JobProperties.Contains(PanelType.ID + "." + DBID_CONCORD_FDTPAGETIME))
			{ //FDTPAGETIME
				prop = JobProperties[PanelType.ID + "." + DBID_CONCORD_FDTPAGETIME];

				if (prop.Value is byte)
				{
					byte temp = Convert.ToByte(prop.Value);

					// Divides by 10 with integer division; for example, 120 becomes 12 and 125
					// also becomes 12.
					temp /= CONCORD_MAXACCTLENGTH;

					prop.Value = temp;
				}
			}

			if (JobProperties.Contains(PanelType.ID + "." + DBID_CONCORD_MICROBURSTACKTIME))
			{ //MICROBURSTACKTIME
				prop = JobProperties[PanelType.ID + "." + DBID_CONCORD_MICROBURSTACKTIME];

				if (prop.Value is byte)
				{
					byte temp = Convert.ToByte(prop.Value);

					// Doubles the value; for example, 7 becomes 14. A byte above 127 exceeds the
					// byte range when doubled.
					temp *= 2;

					prop.Value = temp;
				}
			}

			if (JobProperties.Contains(PanelType.ID + "." + DBID_CONCORD_PARTAV + "." + DBID_CONCORD_PARTAV_BEEPDELAY))
			{ //Access Control Vestibule Beep Delay
				prop = JobProperties[PanelType.ID + "." + DBID_CONCORD_PARTAV + "." + DBID_CONCORD_PARTAV_BEEPDELAY];

				// Acts only on a boxed int and stores the result as a uint. Convert.ToUInt16
				// throws OverflowException for a negative value or one above 65535.
				if (prop.Value is int)
				{
					uint temp = Convert.ToUInt16(prop.Value);

					temp *= 2;

					prop.Value = temp;
				}
			}

			if (JobProperties.Contains(PanelType.ID + "." + DBID_CONCORD_PARTAV + "." + DBID_CONCORD_PARTAV_ACCESSTIMEOUT))
			{ //Access Control Vestibule Access Timeout
				prop = JobProperties[PanelType.ID + "." + DBID_CONCORD_PARTAV + "." + DBID_CONCORD_PARTAV_ACCESSTIMEOUT];

				if (prop.Value is int)
				{
					uint temp = Convert.ToUInt16(prop.Value);

					temp *= 2;

					prop.Value = temp;
				}
			}

			if (JobProperties.Contains(PanelType.ID + "." + DBID_CONCORD_GLOBALTPOPTIONS + "." + DBID_CONCORD_GLOBALTPOPTIONS_LATCHKEYZONES))
			{ //Latchkey Zone Number
				prop = JobProperties[PanelType.ID + "." + DBID_CONCORD_GLOBALTPOPTIONS + "." + DBID_CONCORD_GLOBALTPOPTIONS_LATCHKEYZONES];

				if (prop.Value is byte)
				{
					byte temp = Convert.ToByte(prop.Value);

					// Turns a zero-based zone into a one-based one, with 0 meaning none. For
					// example, 0 becomes 1 and 23 becomes 24, while 24 or 255 become 0; DBNull
					// also becomes 0.
					if (temp <= Convert.ToByte(sensornum-1))
						temp ++;
					else
						temp = 0;

					prop.Value = temp;
				}
				else if (prop.Value is DBNull)
				{
					prop.Value = Convert.ToByte(0);
				}
			}

			if (JobProperties.Contains(PanelType.ID + "." + DBID_CONCORD_GLOBALTIMERS + "." + DBID_CONCORD_GLOBALTIMER_NOACTIVITYTIMEOUT))
			{ //No Activity Test Timeout
				prop = JobProperties[PanelType.ID + "." + DBID_CONCORD_GLOBALTIMERS + "." + DBID_CONCORD_GLOBALTIMER_NOACTIVITYTIMEOUT];

				if (prop.Value is byte)
				{
					byte temp = Convert.ToByte(prop.Value);

					// Scales by 10/60 with integer division; for example, 30 becomes 5 and 35 also
					// becomes 5.
					temp = Convert.ToByte(Convert.ToInt32(temp) * CONCORD_MAXACCTLENGTH / 60);

					prop.Value = temp;
				}
			}

			// The factory code, system number, system level and software revision all go through
			// the same string substitution.
			if (JobProperties.Contains(PanelType.ID + "." + DBID_CONCORD_FACTORYCODE))
			{ //Systemversion Types
				prop = JobProperties[PanelType.ID + "." + DBID_CONCORD_FACTORYCODE];

				ConvertSystemVersionDBValues(prop);
			}

			if (JobProperties.Contains(PanelType.ID + "." + DBID_CONCORD_SYSTEMNUMBER))
			{ //Systemversion Types
				prop = JobProperties[PanelType.ID + "." + DBID_CONCORD_SYSTEMNUMBER];

				ConvertSystemVersionDBValues(prop);
			}

			if (JobProperties.Contains(PanelType.ID + "." + DBID_CONCORD_SYSTEMLEVEL))
			{ //Systemversion Types
				prop = JobProperties[PanelType.ID + "." + DBID_CONCORD_SYSTEMLEVEL];

				ConvertSystemVersionDBValues(prop);
			}

			if (JobProperties.Contains(PanelType.ID + "." + DBID_CONCORD_SWREVISION))
			{ //Software Revision
				prop = JobProperties[PanelType.ID + "." + DBID_CONCORD_SWREVISION];

				ConvertSystemVersionDBValues(prop);
			}
		}

		/// <summary>
		/// Applies the from-database scalings that ConvertBaseSpecificValuesToDBValues reverses.
		/// Each block is skipped when its key is absent or its value is of another type.
		/// </summary>
		protected virtual void ConvertBaseSpecificDBValuesToPropertyValues()
		{
			if (JobProperties == null)
				return;

			IJobProperty prop = null;

			if (JobProperties.Contains(PanelType.ID + "." + DBID_CONCORD_FDTPAGETIME))
			{ //FDTPAGETIME
				prop = JobProperties[PanelType.ID + "." + DBID_CONCORD_FDTPAGETIME];

				if (prop.Value is byte)
				{
					byte temp = Convert.ToByte(prop.Value);

					// Multiplies by 10; for example, 12 becomes 120. A value above 25 exceeds the
					// byte range.
					temp *= CONCORD_MAXACCTLENGTH;

					prop.Value = temp;
				}
			}

			if (JobProperties.Contains(PanelType.ID + "." + DBID_CONCORD_MICROBURSTACKTIME))
			{ //MICROBURSTACKTIME
				prop = JobProperties[PanelType.ID + "." + DBID_CONCORD_MICROBURSTACKTIME];

				if (prop.Value is byte)
				{
					byte temp = Convert.ToByte(prop.Value);

					// Halves with integer division, so an odd value loses its low bit; for
					// example, 7 becomes 3 and writes back as 6.
					temp /= 2;

					prop.Value = temp;
				}
			}

			if (JobProperties.Contains(PanelType.ID + "." + DBID_CONCORD_PARTAV + "." + DBID_CONCORD_PARTAV_BEEPDELAY))
			{ //Access Control Vestibule Beep Delay
				prop = JobProperties[PanelType.ID + "." + DBID_CONCORD_PARTAV + "." + DBID_CONCORD_PARTAV_BEEPDELAY];

				if (prop.Value is int)
				{
					uint temp = Convert.ToUInt16(prop.Value);

					temp /= 2;

					prop.Value = temp;
				}
			}

			if (JobProperties.Contains(PanelType.ID + "." + DBID_CONCORD_PARTAV + "." + DBID_CONCORD_PARTAV_ACCESSTIMEOUT))
			{ //Access Control Vestibule Access Timeout
				prop = JobProperties[PanelType.ID + "." + DBID_CONCORD_PARTAV + "." + DBID_CONCORD_PARTAV_ACCESSTIMEOUT];

				if (prop.Value is int)
				{
					uint temp = Convert.ToUInt16(prop.Value);

					temp /= 2;

					prop.Value = temp;
				}
			}

			if (JobProperties.Contains(PanelType.ID + "." + DBID_CONCORD_GLOBALTPOPTIONS + "." + DBID_CONCORD_GLOBALTPOPTIONS_LATCHKEYZONES))
			{ //Latchkey Zone Number
				prop = JobProperties[PanelType.ID + "." + DBID_CONCORD_GLOBALTPOPTIONS + "." + DBID_CONCORD_GLOBALTPOPTIONS_LATCHKEYZONES];

				if (prop.Value is byte)
				{
					byte temp = Convert.ToByte(prop.Value);
					
					// The database is one-based with 0 meaning no zone. For example, 1 becomes 0
					// and 24 becomes 23, while 0 becomes DBNull, which the reverse conversion
					// writes back as 0.
					if (temp > 0)
					{
						temp --;
						prop.Value = temp;
					}
					else
					{
						prop.Value = DBNull.Value;
					}
				}
			}

			if (JobProperties.Contains(PanelType.ID + "." + DBID_CONCORD_GLOBALTIMERS + "." + DBID_CONCORD_GLOBALTIMER_NOACTIVITYTIMEOUT))
			{ //No Activity Test Timeout
				prop = JobProperties[PanelType.ID + "." + DBID_CONCORD_GLOBALTIMERS + "." + DBID_CONCORD_GLOBALTIMER_NOACTIVITYTIMEOUT];

				if (prop.Value is byte)
				{
					byte temp = Convert.ToByte(prop.Value);

					// Scales by 60/10; for example, 5 becomes 30. Any value above 42 gives more
					// than 255, and Convert.ToByte then throws OverflowException.
					temp = Convert.ToByte(Convert.ToInt16(temp) * 60 / CONCORD_MAXACCTLENGTH);

					prop.Value = temp;
				}
			}
		}

		/// <summary>
		/// Only string values change: every "F" becomes "*"; for example, "3F1" becomes "3*1".
		/// Values of any other type are left as they are.
		/// </summary>
		[CLSCompliant(false)]
		protected void ConvertSystemVersionDBValues(IJobProperty prop)
		{
			if (prop.Value is string)
			{
				string temp = prop.Value.ToString();

				temp = temp.Replace("F", "*");

				prop.Value = temp;
			}
		}

		//
		// base properties: partition number
		//
		protected virtual void ConvertPartitionBasePropertiesToDataBaseValues()
		{
			// The partition count is 1, so only partition 0 is visited. It runs four conversions
			// in turn: phone options, energy saver, timers and security.
			for (int index = 0; index < CONCORD_PARTITIONCOUNT; index ++)
			{
				ConvertPartitionSpecificValuesToDBValues(index);
				ConvertEnergySaverPropertiesToDatabaseValues(index);
				ConvertPartitionTimersPropertiesToDatabaseValues(index);
				// Passes the 24-sensor limit used to shift the keyswitch zone number.
				ConvertPartitionSecurityPropertiesToDatabaseValues(index, CONCORD_SENSORCOUNT);
			}
		}

		protected virtual void ConvertPartitionDataBaseValuesToBaseProperties()
		{
			for (int index = 0; index < CONCORD_PARTITIONCOUNT; index ++)
			{
				ConvertPartitionSpecificDBValuesToValues(index);
				ConvertEnergySaverDatabaseValuesToProperties(index);
				ConvertPartitionTimersDatabaseValuesToProperties(index);
				ConvertPartitionSecurityDatabaseValuesToProperties(index);
			}
		}

		/// <summary>
		/// Moves partition 0's line-fail delay from the flat property-side key to the indexed
		/// database key; other partitions are untouched.
		/// </summary>
		protected virtual void ConvertPartitionSpecificValuesToDBValues(int partition)
		{
			if (JobProperties == null)
				return;

			IJobProperty prop = null;

			if (partition == 0 && JobProperties.Contains(PanelType.ID + "." + DBID_CONCORD_PART_PHONEOPT_LINEFAILDELAYSTRING))
			{  //Phone Option line fault delay
				prop = JobProperties[PanelType.ID + "." + DBID_CONCORD_PART_PHONEOPT_LINEFAILDELAYSTRING];
				
				// DBNull is written as 0, matching the from-database side, which turns a 0 into
				// DBNull.
				if (prop.Value is DBNull)
				{
					prop.Value = Convert.ToByte(0);
				}

				// The flat key is removed before the indexed copy is added, so only the database
				// key remains. The value and action carry over unchanged.
				JobProperties.Remove(prop.Key);
				
				IJobProperty replprop = new JobProperty(PanelType.ID + "." 
					+ DBID_CONCORD_PART_PHONEOPTIONS + "("
					+ partition.ToString() + ")."
					+ DBID_CONCORD_PART_PHONEOPT_LINEFAILDELAY,
					prop.Value, prop.Action);

				JobProperties.Add(replprop);
			}
		}

		/// <summary>
		/// Reverses ConvertPartitionSpecificValuesToDBValues. Partition 0's indexed value moves to
		/// the flat key, and any other partition's value is dropped.
		/// </summary>
		protected virtual void ConvertPartitionSpecificDBValuesToValues(int partition)
		{
			if (JobProperties == null)
				return;

			IJobProperty prop = null;

			if (JobProperties.Contains(PanelType.ID + "." + DBID_CONCORD_PART_PHONEOPTIONS + "(" + partition.ToString() + ")." + DBID_CONCORD_PART_PHONEOPT_LINEFAILDELAY))
			{ //Phone Option line fault delay
				prop = JobProperties[PanelType.ID + "." + DBID_CONCORD_PART_PHONEOPTIONS + "(" + partition.ToString() + ")." + DBID_CONCORD_PART_PHONEOPT_LINEFAILDELAY];

				if (partition == 0)
				{
					if (prop.Value is byte)
					{
						// A stored 0 becomes DBNull on the property side.
						if (Convert.ToByte(prop.Value) == 0)
						{
							prop.Value = DBNull.Value;
						}
					}

					JobProperties.Remove(prop.Key);
					
					IJobProperty replprop = new JobProperty(PanelType.ID + "." + DBID_CONCORD_PART_PHONEOPT_LINEFAILDELAYSTRING
						, prop.Value, prop.Action);

					JobProperties.Add(replprop);
				}
				else
				{
					// For partitions other than 0 the value is removed and not replaced.
					JobProperties.Remove(prop.Key);
				}
			}
		}

		/// <summary>
		/// Doubles the three setpoint temperatures and the display temperature read from the
		/// database; for example, 35 becomes 70.
		/// </summary>
		protected virtual void ConvertEnergySaverDatabaseValuesToProperties(int partition)
		{
			if (JobProperties == null)
				return;

			IJobProperty prop = null;

			if (JobProperties.Contains(PanelType.ID + "." + DBID_CONCORD_PARTENERGYSAVER + "(" + partition.ToString() + ")." + DBID_CONCORD_PARTENERGYSAV_LOWSETPOINT))
			{ //Minimum Temp
				prop = JobProperties[PanelType.ID + "." + DBID_CONCORD_PARTENERGYSAVER + "(" + partition.ToString() + ")." + DBID_CONCORD_PARTENERGYSAV_LOWSETPOINT];

				MultiplyEnergySaverPropVal(prop);
			}

			if (JobProperties.Contains(PanelType.ID + "." + DBID_CONCORD_PARTENERGYSAVER + "(" + partition.ToString() + ")." + DBID_CONCORD_PARTENERGYSAV_HISETPOINT))
			{ //Maximum Temp
				prop = JobProperties[PanelType.ID + "." + DBID_CONCORD_PARTENERGYSAVER + "(" + partition.ToString() + ")." + DBID_CONCORD_PARTENERGYSAV_HISETPOINT];

				MultiplyEnergySaverPropVal(prop);
			}

			if (JobProperties.Contains(PanelType.ID + "." + DBID_CONCORD_PARTENERGYSAVER + "(" + partition.ToString() + ")." + DBID_CONCORD_PARTENERGYSAV_FREEZETEMP))
			{ //Freezing Temp
				prop = JobProperties[PanelType.ID + "." + DBID_CONCORD_PARTENERGYSAVER + "(" + partition.ToString() + ")." + DBID_CONCORD_PARTENERGYSAV_FREEZETEMP];

				MultiplyEnergySaverPropVal(prop);
			}

			if (JobProperties.Contains(PanelType.ID + "." + DBID_CONCORD_PARTENERGYSAVER + "(" + partition.ToString() + ")." + DBID_CONCORD_PARTENERGYSAV_TEMP))
			{ //Temperature Display
				prop = JobProperties[PanelType.ID + "." + DBID_CONCORD_PARTENERGYSAVER + "(" + partition.ToString() + ")." + DBID_CONCORD_PARTENERGYSAV_TEMP];

				if (prop.Value is byte)
				{
					byte temp = Convert.ToByte(prop.Value);

					// A display temperature of 0 becomes DBNull. The return ends the method, which
					// has nothing left to do after this last block.
					if (temp == 0)
					{
						prop.Value = DBNull.Value;
						return;
					}

					temp *= 2;

					prop.Value = temp;
				}
			}
		}

		/// <summary>
		/// Halves each energy saver temperature for the database and writes DBNull as 0, reversing
		/// the from-database doubling.
		/// </summary>
		protected virtual void ConvertEnergySaverPropertiesToDatabaseValues(int partition)
		{
			if (JobProperties == null)
				return;

			IJobProperty prop = null;

			if (JobProperties.Contains(PanelType.ID + "." + DBID_CONCORD_PARTENERGYSAVER + "(" + partition.ToString() + ")." + DBID_CONCORD_PARTENERGYSAV_LOWSETPOINT))
			{ //Minimum Temp
				prop = JobProperties[PanelType.ID + "." + DBID_CONCORD_PARTENERGYSAVER + "(" + partition.ToString() + ")." + DBID_CONCORD_PARTENERGYSAV_LOWSETPOINT];

			DivideEnergySaverPropVal(prop);
			}

			if (JobProperties.Contains(PanelType.ID + "." + DBID_CONCORD_PARTENERGYSAVER + "(" + partition.ToString() + ")." + DBID_CONCORD_PARTENERGYSAV_HISETPOINT))
			{ //Maximum Temp
				prop = JobProperties[PanelType.ID + "." + DBID_CONCORD_PARTENERGYSAVER + "(" + partition.ToString() + ")." + DBID_CONCORD_PARTENERGYSAV_HISETPOINT];

			DivideEnergySaverPropVal(prop);
			}

			if (JobProperties.Contains(PanelType.ID + "." + DBID_CONCORD_PARTENERGYSAVER + "(" + partition.ToString() + ")." + DBID_CONCORD_PARTENERGYSAV_FREEZETEMP))
			{ //Freezing Temp
				prop = JobProperties[PanelType.ID + "." + DBID_CONCORD_PARTENERGYSAVER + "(" + partition.ToString() + ")." + DBID_CONCORD_PARTENERGYSAV_FREEZETEMP];

			DivideEnergySaverPropVal(prop);
			}

			if (JobProperties.Contains(PanelType.ID + "." + DBID_CONCORD_PARTENERGYSAVER + "(" + partition.ToString() + ")." + DBID_CONCORD_PARTENERGYSAV_TEMP))
			{ //Temperature Display
				prop = JobProperties[PanelType.ID + "." + DBID_CONCORD_PARTENERGYSAVER + "(" + partition.ToString() + ")." + DBID_CONCORD_PARTENERGYSAV_TEMP];

			DivideEnergySaverPropVal(prop);
		}
		}

		/// <summary>
		/// Uses integer division, so 70 and 71 both give 35. DBNull becomes 0, matching the
		/// zero-to-DBNull rule on the display temperature.
		/// </summary>
		private void DivideEnergySaverPropVal(IJobProperty prop)
		{
			if (prop.Value is byte)
			{
				byte temp = Convert.ToByte(prop.Value);

				temp /= 2;

				prop.Value = temp;
			}
			else if (prop.Value is DBNull)
			{
				prop.Value = Convert.ToByte(0);
			}
		}

		/// <summary>
		/// Has no DBNull case, so DBNull and other types pass through. A byte above 127 exceeds the
		/// byte range when doubled.
		/// </summary>
		private void MultiplyEnergySaverPropVal(IJobProperty prop)
		{
			if (prop.Value is byte)
			{
				byte temp = Convert.ToByte(prop.Value);

				temp *= 2;

				prop.Value = temp;
			}
		}

		/// <summary>
		/// Packs a time of day into one byte: the hour goes in the low 5 bits and the minutes, in
		/// tens, go in the top 3 bits. For example, 22:30 gives 3&lt;&lt;5 | 22 = 118.
		/// </summary>
		protected virtual void ConvertPartitionTimersDatabaseValuesToProperties(int partition)
		{
			if (JobProperties == null)
				return;

			IJobProperty prop = null;

			if (JobProperties.Contains(PanelType.ID + "." + DBID_CONCORD_PARTTIMERS + "(" + partition.ToString() + ")." + DBID_CONCORD_PARTTIMERS_SLEEPTIME))
			{ //Sleep Time
				prop = JobProperties[PanelType.ID + "." + DBID_CONCORD_PARTTIMERS + "(" + partition.ToString() + ")." + DBID_CONCORD_PARTTIMERS_SLEEPTIME];

				if (prop.Value is DateTime)
				{
					// The null-date value becomes DBNull instead of being packed.
					if (RemotingJobServer.DateTools.IsNullDateTime(prop.Value))
					{
						prop.Value = DBNull.Value;
						return;
					}

					DateTime timeValue = Convert.ToDateTime(prop.Value);

					byte hour_w = Convert.ToByte(timeValue.Hour);
					byte minute_w = Convert.ToByte(timeValue.Minute);

					// Minutes are floored to tens; for example, 22:37 packs like 22:30.
					minute_w /= CONCORD_MAXACCTLENGTH;
					minute_w <<= 5;

					hour_w |= minute_w;

					prop.Value = hour_w;
				}
			}
		}

		/// <summary>
		/// Unpacks the byte into today's date at the stored hour and tens of minutes; for example,
		/// 118 gives hour 22 and minute 30. Bit patterns with an hour above 23 or a tens digit
		/// above 5 make the DateTime constructor throw.
		/// </summary>
		protected virtual void ConvertPartitionTimersPropertiesToDatabaseValues(int partition)
		{
			if (JobProperties == null)
				return;

			IJobProperty prop = null;

			if (JobProperties.Contains(PanelType.ID + "." + DBID_CONCORD_PARTTIMERS + "(" + partition.ToString() + ")." + DBID_CONCORD_PARTTIMERS_SLEEPTIME))
			{ //Sleep Time
				prop = JobProperties[PanelType.ID + "." + DBID_CONCORD_PARTTIMERS + "(" + partition.ToString() + ")." + DBID_CONCORD_PARTTIMERS_SLEEPTIME];

				if (prop.Value is byte)
				{
					byte temp = Convert.ToByte(prop.Value);

					byte hour = (byte)(temp & 31);
					byte minute = (byte)(temp >> 5);

					minute *= CONCORD_MAXACCTLENGTH;

					DateTime time = new DateTime(DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day, Convert.ToInt32(hour), Convert.ToInt32(minute), 0);

					prop.Value = time;
				}
				else if (prop.Value is DBNull)
				{
					// DBNull becomes the library's null-date value, reversing the DBNull step of
					// the other direction.
					DateTime time = RemotingJobServer.DateTools.ConvertToNullDateTime();
					prop.Value = time;
				}
			}
		}

		/// <summary>
		/// Makes the keyswitch zone zero-based and adds an account digit-count helper for the
		/// partition.
		/// </summary>
		protected virtual void ConvertPartitionSecurityDatabaseValuesToProperties(int partition)
		{
			if (JobProperties == null)
				return;

			IJobProperty prop = null;

			if (JobProperties.Contains(PanelType.ID + "." + DBID_CONCORD_PARTSECURITY + "(" + partition.ToString() + ")." + DBID_CONCORD_PARTSEC_KEYSWITCHZONENUM))
			{ //Keyswitch Zonenumber
				prop = JobProperties[PanelType.ID + "." + DBID_CONCORD_PARTSECURITY + "(" + partition.ToString() + ")." + DBID_CONCORD_PARTSEC_KEYSWITCHZONENUM];

				if (prop.Value is byte)
				{
					byte temp = Convert.ToByte(prop.Value);

					// For example, 5 becomes 4, while 0, meaning no zone, becomes 255.
					// ConvertPartitionSecurityPropertiesToDatabaseValues turns 255 back into 0.
					if (temp > 0)
						temp --;
					else 
						temp = 255;

					prop.Value = temp;
				}
			}

		

			// Adds the helper with the account string's length; for example, "1234567" gives 7 and
			// a blank string gives 0. A non-string value leaves the helper's value null.
			if (JobProperties.Contains(PanelType.ID + "." + DBID_CONCORD_PARTSECURITY + "(" + partition.ToString() + ")." + DBID_CONCORD_PARTSEC_ACCOUNT))
			{ //Partition Account Length
				prop = JobProperties[PanelType.ID + "." + DBID_CONCORD_PARTSECURITY + "(" + partition.ToString() + ")." + DBID_CONCORD_PARTSEC_ACCOUNT];

				object prop2 = null;

				if (prop.Value is string)
				{
					prop2 = Convert.ToByte(0);
					string structure = prop.Value.ToString();

					if (!VariantTools.VariantIsBlankString(structure))
					{
						prop2 = Convert.ToByte(structure.Length);
					}
				}

				IJobProperty prop3 = new JobProperty(PanelType.ID + "." + DBID_CONCORD_PARTSECURITY + "(" + partition.ToString() + ").PanelAccountDigitCount", prop2, prop.Action);

				JobProperties.Add(prop3);
			}
		}

		/// <summary>
		/// Restores the one-based keyswitch zone and trims the account string to the helper's digit
		/// count, then removes the helper.
		/// </summary>
		protected virtual void ConvertPartitionSecurityPropertiesToDatabaseValues(int partition, int sensornum)
		{
			if (JobProperties == null)
				return;

			IJobProperty prop = null;

			if (JobProperties.Contains(PanelType.ID + "." + DBID_CONCORD_PARTSECURITY + "(" + partition.ToString() + ")." + DBID_CONCORD_PARTSEC_KEYSWITCHZONENUM))
			{ //Keyswitch Zonenumber
				prop = JobProperties[PanelType.ID + "." + DBID_CONCORD_PARTSECURITY + "(" + partition.ToString() + ")." + DBID_CONCORD_PARTSEC_KEYSWITCHZONENUM];

				if (prop.Value is byte)
				{
					byte temp = Convert.ToByte(prop.Value);

					// For example, 4 becomes 5 and 23 becomes 24, while 255 or anything above 23
					// becomes 0. The limit comes from sensornum, which is 24 from the partition
					// wrapper.
					if (temp <= Convert.ToByte(sensornum-1))
						temp ++;
					else
						temp = 0;

					prop.Value = temp;
				}
			}

		

			if (JobProperties.Contains(PanelType.ID + "." + DBID_CONCORD_PARTSECURITY + "(" + partition.ToString() + ")." + DBID_CONCORD_PARTSEC_ACCOUNT))
			{ //Partition Account Length
				prop = JobProperties[PanelType.ID + "." + DBID_CONCORD_PARTSECURITY + "(" + partition.ToString() + ")." + DBID_CONCORD_PARTSEC_ACCOUNT];

				// Without the digit-count helper the account string is left untouched and nothing
				// is removed.
				if (JobProperties.Contains(PanelType.ID + "." + DBID_CONCORD_PARTSECURITY + "(" + partition.ToString() + ").PanelAccountDigitCount"))
				{
					IJobProperty prop0 = JobProperties[PanelType.ID + "." + DBID_CONCORD_PARTSECURITY + "(" + partition.ToString() + ").PanelAccountDigitCount"];

					byte structure = 0;

					if (prop0.Value is byte)
					{
						structure = Convert.ToByte(prop0.Value);

						// A count above 10 is treated as 0, which empties the account string
						// further down.
						if (structure > CONCORD_MAXACCTLENGTH)
						{
							structure = 0;
						}
					}
					else
					{
						// An error value in the helper is copied onto the account, so the error
						// reaches the database value.
						if (VariantTools.VariantIsSerializableError(prop0.Value))
						{
							prop.Value = prop0.Value;
						}
					}

					if (prop.Value is string)
					{
						if (!VariantTools.VariantIsBlankString(prop.Value))
						{
							string structure2 = prop.Value.ToString();
					
							if (structure == 0)
							{
								structure2 = "";
							}
							else
							{
								int int_structure = Convert.ToInt32(structure);
								// Keeps the last n characters of a 10-character string; for
								// example, "0001234567" with n = 7 gives "1234567". Substring
								// throws if the stored string is shorter than 10 characters.
								structure2 = structure2.Substring(CONCORD_MAXACCTLENGTH - int_structure, int_structure);
							}

							prop.Value = structure2;
						}
					}
				
					// The helper exists only on the property side, so it is removed before the
					// data is written.
					JobProperties.Remove(prop0.Key);
				}

			}
		}

		/// <summary>
		/// Runs the bus device conversion for each of the 16 bus devices, indexes 0 to 15.
		/// </summary>
		protected virtual void ConvertBusDevicesBasePropertiesToDatabaseValues()
		{
			for (int index = 0; index < CONCORD_BUSDEVICECOUNT; index ++)
			{
				ConvertBusDevicesSpecificPropertiesToDBValues(index);
			}
		}

		protected virtual void ConvertBusDevicesDatabaseValuesToBaseProperties()
		{
			for (int index = 0; index < CONCORD_BUSDEVICECOUNT; index ++)
			{
				ConvertBusDevicesSpecificDBValuesToProperties(index);
			}
		}

		/// <summary>
		/// Converts one bus device: its id becomes hex, the partitions go through the byte
		/// partition conversion, and each output's trigger is split into trigger and zone-open
		/// flag.
		/// </summary>
		protected virtual void ConvertBusDevicesSpecificDBValuesToProperties(int iDeviceNum)
		{
			if (JobProperties == null)
				return;

			IJobProperty prop = null;

			if (JobProperties.Contains(PanelType.ID + "." + DBID_CONCORD_BUSDEVICES + "(" + iDeviceNum.ToString() + ")." + DBID_CONCORD_BUSDEVICES_BUSDEVICEID))
			{
				prop = JobProperties[PanelType.ID + "." + DBID_CONCORD_BUSDEVICES + "(" + iDeviceNum.ToString() + ")." + DBID_CONCORD_BUSDEVICES_BUSDEVICEID];

				if (prop.Value is string && !VariantTools.VariantIsBlankString(prop.Value))
				{
					string busDeviceId = prop.Value.ToString();

					// Parses the stored id as decimal, using CONCORD_MAXACCTLENGTH as the radix,
					// and formats it as six upper-case hex digits; for example, "00000255" becomes
					// "0000FF". Non-decimal text throws FormatException.
					busDeviceId = Convert.ToUInt32(busDeviceId, CONCORD_MAXACCTLENGTH).ToString("X6");

					prop.Value = busDeviceId;
				}
			}
			
			if (JobProperties.Contains(PanelType.ID + "." + DBID_CONCORD_BUSDEVICES + "(" + iDeviceNum.ToString() + ")." + DBID_CONCORD_BUSDEVICES_BUSPARTITION))
			{
				prop = JobProperties[PanelType.ID + "." + DBID_CONCORD_BUSDEVICES + "(" + iDeviceNum.ToString() + ")." + DBID_CONCORD_BUSDEVICES_BUSPARTITION];

				if (prop.Value is byte)
				{
					byte temp = Convert.ToByte(prop.Value);

					// ConcordBytePartition changes the byte through the ref argument, and the
					// result is stored back.
					ConcordBytePartition.CalculatePartitionForPanel(ref temp);

					prop.Value = temp;
				}
			}

			// Visits output indexes 0 to 3 of the device, converting and renaming each relay
			// partition and splitting each trigger.
			for (int index2 = 0; index2 < CONCORD_SNAPCARDCOUNT; index2 ++)
			{
				if (JobProperties.Contains(PanelType.ID + "." + DBID_CONCORD_BUSDEVICES + "(" + iDeviceNum.ToString() + ")." + DBID_CONCORD_BUSDEVICES_OUTPUTPROGRAMMING + "(" + index2.ToString() + ")." + DBID_CONCORD_OUTPUTPARTITION))
				{
					prop = JobProperties[PanelType.ID + "." + DBID_CONCORD_BUSDEVICES + "(" + iDeviceNum.ToString() + ")." + DBID_CONCORD_BUSDEVICES_OUTPUTPROGRAMMING + "(" + index2.ToString() + ")." + DBID_CONCORD_OUTPUTPARTITION];

					if (prop.Value is byte)
					{
						byte temp = Convert.ToByte(prop.Value);

						ConcordBytePartition.CalculatePartitionForPanel(ref temp);

						prop.Value = temp;
					}

					// The partition moves from the OUTPUTPROGRAMMING key to the RelayPartition
					// key, keeping its action. The value is moved even when it is not a byte.
					JobProperties.Remove(prop.Key);

					IJobProperty replprop = new JobProperty(PanelType.ID + "." 
						+ DBID_CONCORD_BUSDEVICES + "("
						+ iDeviceNum.ToString() + ")." 
						+ DBID_CONCORD_BUSDEVICES_RELAYPARTSTRING + "(" 
						+ index2.ToString() + ")."
						+ DBID_CONCORD_OUTPUTPARTITION,
						prop.Value, prop.Action);

					JobProperties.Add(replprop);
				}

				if (JobProperties.Contains(PanelType.ID + "." + DBID_CONCORD_BUSDEVICES + "(" + iDeviceNum.ToString() + ")." + DBID_CONCORD_BUSDEVICES_OUTPUTPROGRAMMING + "(" + index2.ToString() + ")." + DBID_CONCORD_OUTPUTCONFIG + "." + DBID_CONCORD_OUTPUTCONFIG_TRIGGER))
				{
					prop = JobProperties[PanelType.ID + "." + DBID_CONCORD_BUSDEVICES + "(" + iDeviceNum.ToString() + ")." + DBID_CONCORD_BUSDEVICES_OUTPUTPROGRAMMING + "(" + index2.ToString() + ")." + DBID_CONCORD_OUTPUTCONFIG + "." + DBID_CONCORD_OUTPUTCONFIG_TRIGGER];

					// Both start as the raw value, so for a non-int trigger the new
					// ZoneOpenTrigger helper receives that same raw value.
					object zonetrigger = prop.Value;
					object trigger = prop.Value;

					CalculateTriggersForPanel(ref trigger, ref zonetrigger);

					prop.Value = trigger;

					// Adds the helper with the same action as the trigger;
					// ConvertBusDevicesSpecificPropertiesToDBValues consumes and removes it.
					IJobProperty prop2 = new JobProperty(PanelType.ID + "." 
						+ DBID_CONCORD_BUSDEVICES + "(" 
						+ iDeviceNum.ToString() + ")." 
						+ DBID_CONCORD_BUSDEVICES_OUTPUTPROGRAMMING + "(" 
						+ index2.ToString() + ")."
						+ DBID_CONCORD_OUTPUTCONFIG + "."
						+ DBID_CONCORD_OUTPUTCONFIG_ZONETRIGGERSTRING,
						zonetrigger, prop.Action);

					JobProperties.Add(prop2);
				}
			}
		}

		/// <summary>
		/// Reverses ConvertBusDevicesSpecificDBValuesToProperties. The id is encoded according to
		/// the programmed flag, relay partitions go back to their database keys, and triggers are
		/// recombined with their zone-open flags.
		/// </summary>
		protected virtual void ConvertBusDevicesSpecificPropertiesToDBValues(int iDeviceNum)
		{
			if (JobProperties == null)
				return;

			IJobProperty prop = null;

			if (JobProperties.Contains(PanelType.ID + "." + DBID_CONCORD_BUSDEVICES + "(" + iDeviceNum.ToString() + ")." + DBID_CONCORD_BUSDEVICES_BUSDEVICEID))
			{
				bool isprogrammed = false;
				bool hiderr=false;
				IJobProperty prop2 = null;

				// The programmed flag is read first because it decides how the id is written. An
				// error value in it is remembered so it can replace the id.
				if (JobProperties.Contains(PanelType.ID + "." + DBID_CONCORD_BUSDEVICES + "(" + iDeviceNum.ToString() + ")." + DBID_CONCORD_BUSDEVICES_PROGRAMMED))
				{
					prop2 = JobProperties[PanelType.ID + "." + DBID_CONCORD_BUSDEVICES + "(" + iDeviceNum.ToString() + ")." + DBID_CONCORD_BUSDEVICES_PROGRAMMED];

					if (prop2.Value is bool)
					{
						isprogrammed = Convert.ToBoolean(prop2.Value);
					}
					else if (VariantTools.VariantIsSerializableError(prop2.Value))
					{
						hiderr = true;
					}
				}

				prop = JobProperties[PanelType.ID + "." + DBID_CONCORD_BUSDEVICES + "(" + iDeviceNum.ToString() + ")." + DBID_CONCORD_BUSDEVICES_BUSDEVICEID];

				if (prop.Value is string)
				{
					if (!VariantTools.VariantIsBlankString(prop.Value))
					{
						if (isprogrammed)
						{
							// A programmed device's hex id becomes an 8-digit decimal string; for
							// example, "0000FF" becomes "00000255". Non-hex text throws
							// FormatException.
							uint busDeviceId = Convert.ToUInt32(prop.Value.ToString(), 16);

							prop.Value = busDeviceId.ToString("D8");
						}
						else if (hiderr)
						{
							// An error value in the programmed flag replaces the id.
							prop.Value = prop2.Value;
						}
						else
						{
							// A non-blank id on a device not flagged as programmed is written as
							// an empty string.
							prop.Value = "";
						}
					}
				}
				else
				{
					// An error value in the id is copied to the programmed flag, when that flag
					// exists.
					if (VariantTools.VariantIsSerializableError(prop.Value) && prop2 != null)
					{
						prop2.Value = prop.Value;
					}
				}
			}

			if (JobProperties.Contains(PanelType.ID + "." + DBID_CONCORD_BUSDEVICES + "(" + iDeviceNum.ToString() + ")." + DBID_CONCORD_BUSDEVICES_BUSPARTITION))
			{
				prop = JobProperties[PanelType.ID + "." + DBID_CONCORD_BUSDEVICES + "(" + iDeviceNum.ToString() + ")." + DBID_CONCORD_BUSDEVICES_BUSPARTITION];

				if (prop.Value is byte)
				{
					byte temp = Convert.ToByte(prop.Value);

					ConcordBytePartition.CalculatePartitionForDB(ref temp);

					prop.Value = temp;
				}
			}

			for (int index2 = 0; index2 < CONCORD_SNAPCARDCOUNT; index2 ++)
			{
				// Moves each relay partition back from the RelayPartition key to the
				// OUTPUTPROGRAMMING key, after the byte partition conversion.
				if (JobProperties.Contains(PanelType.ID + "." + DBID_CONCORD_BUSDEVICES + "(" + iDeviceNum.ToString() + ")." + DBID_CONCORD_BUSDEVICES_RELAYPARTSTRING + "(" + index2.ToString() + ")." + DBID_CONCORD_OUTPUTPARTITION))
				{
					prop = JobProperties[PanelType.ID + "." + DBID_CONCORD_BUSDEVICES + "(" + iDeviceNum.ToString() + ")." + DBID_CONCORD_BUSDEVICES_RELAYPARTSTRING + "(" + index2.ToString() + ")." + DBID_CONCORD_OUTPUTPARTITION];

					if (prop.Value is byte)
					{
						byte temp = Convert.ToByte(prop.Value);

						ConcordBytePartition.CalculatePartitionForDB(ref temp);

						prop.Value = temp;
					}

					JobProperties.Remove(prop.Key);

					IJobProperty replprop = new JobProperty(PanelType.ID + "." 
						+ DBID_CONCORD_BUSDEVICES + "("
						+ iDeviceNum.ToString() + ")." 
						+ DBID_CONCORD_BUSDEVICES_OUTPUTPROGRAMMING + "("
						+ index2.ToString() + ")."
						+ DBID_CONCORD_OUTPUTPARTITION,
						prop.Value, prop.Action);

					JobProperties.Add(replprop);
				}

				// The ZoneOpenTrigger helper is read and removed before the trigger is rewritten.
				// It is removed even when no trigger property exists.
				if (JobProperties.Contains(PanelType.ID + "." + DBID_CONCORD_BUSDEVICES + "(" + iDeviceNum.ToString() + ")." + DBID_CONCORD_BUSDEVICES_OUTPUTPROGRAMMING + "(" + index2.ToString() + ")." + DBID_CONCORD_OUTPUTCONFIG + "." + DBID_CONCORD_OUTPUTCONFIG_ZONETRIGGERSTRING))
				{
					prop = JobProperties[PanelType.ID + "." + DBID_CONCORD_BUSDEVICES + "(" + iDeviceNum.ToString() + ")." + DBID_CONCORD_BUSDEVICES_OUTPUTPROGRAMMING + "(" + index2.ToString() + ")." + DBID_CONCORD_OUTPUTCONFIG + "." + DBID_CONCORD_OUTPUTCONFIG_ZONETRIGGERSTRING];

					object zonetrigger = prop.Value;

					JobProperties.Remove(prop.Key);

					if (JobProperties.Contains(PanelType.ID + "." + DBID_CONCORD_BUSDEVICES + "(" + iDeviceNum.ToString() + ")." + DBID_CONCORD_BUSDEVICES_OUTPUTPROGRAMMING + "(" + index2.ToString() + ")." + DBID_CONCORD_OUTPUTCONFIG + "." + DBID_CONCORD_OUTPUTCONFIG_TRIGGER))
					{
						prop = JobProperties[PanelType.ID + "." + DBID_CONCORD_BUSDEVICES + "(" + iDeviceNum.ToString() + ")." + DBID_CONCORD_BUSDEVICES_OUTPUTPROGRAMMING + "(" + index2.ToString() + ")." + DBID_CONCORD_OUTPUTCONFIG + "." + DBID_CONCORD_OUTPUTCONFIG_TRIGGER];

						object trigger = prop.Value;

						CalculateOutputTriggerForDB(ref trigger, zonetrigger);

						prop.Value = trigger;
					}

				}
			}
		}

		/// <summary>
		/// Runs the on-board output conversion for outputs 0 and 1.
		/// </summary>
		protected virtual void ConvertOnBoardOutputBasePropertiesToDatabaseValues()
		{
			for (int index = 0; index < CONCORD_OUTPUTCOUNT; index ++)
			{
				ConvertOnBoardSpecificPropertiesToDBValues(index);
			}
		}

		protected virtual void ConvertOnBoardOutputDatabaseValuesToBaseProperties()
		{
			for (int index = 0; index < CONCORD_OUTPUTCOUNT; index ++)
			{
				ConvertOnBoardSpecificDBValuesToProperties(index);
			}
		}

		/// <summary>
		/// Uses the same partition and trigger handling as bus device outputs, but keys stay under
		/// the on-board output section with no renaming.
		/// </summary>
		protected virtual void ConvertOnBoardSpecificDBValuesToProperties(int ioutput)
		{
			if (JobProperties == null)
				return;

			IJobProperty prop = null;

			if (JobProperties.Contains(PanelType.ID + "." + DBID_CONCORD_ONBOARDOUTPUTOPTIONS + "(" + ioutput.ToString() + ")." + DBID_CONCORD_OUTPUTPROGRAMMING + "." + DBID_CONCORD_OUTPUTPARTITION))
			{
				prop = JobProperties[PanelType.ID + "." + DBID_CONCORD_ONBOARDOUTPUTOPTIONS + "(" + ioutput.ToString() + ")." + DBID_CONCORD_OUTPUTPROGRAMMING + "." + DBID_CONCORD_OUTPUTPARTITION];

				if (prop.Value is byte)
				{
					byte temp = Convert.ToByte(prop.Value);

					ConcordBytePartition.CalculatePartitionForPanel(ref temp);

					prop.Value = temp;
				}
			}

			if (JobProperties.Contains(PanelType.ID + "." + DBID_CONCORD_ONBOARDOUTPUTOPTIONS + "(" + ioutput.ToString() + ")." + DBID_CONCORD_OUTPUTPROGRAMMING + "." + DBID_CONCORD_OUTPUTCONFIG + "." + DBID_CONCORD_OUTPUTCONFIG_TRIGGER))
			{
				prop = JobProperties[PanelType.ID + "." + DBID_CONCORD_ONBOARDOUTPUTOPTIONS + "(" + ioutput.ToString() + ")." + DBID_CONCORD_OUTPUTPROGRAMMING + "." + DBID_CONCORD_OUTPUTCONFIG + "." + DBID_CONCORD_OUTPUTCONFIG_TRIGGER];

				object zonetrigger = prop.Value;
				object trigger = prop.Value;

				CalculateTriggersForPanel(ref trigger, ref zonetrigger);

				prop.Value = trigger;

				IJobProperty prop2 = new JobProperty(PanelType.ID + "." 
					+ DBID_CONCORD_ONBOARDOUTPUTOPTIONS + "(" 
					+ ioutput.ToString() + ")."
					+ DBID_CONCORD_OUTPUTPROGRAMMING + "."
					+ DBID_CONCORD_OUTPUTCONFIG + "."
					+ DBID_CONCORD_OUTPUTCONFIG_ZONETRIGGERSTRING,
					zonetrigger, prop.Action);

				JobProperties.Add(prop2);
			}
		}

		/// <summary>
		/// Reverses ConvertOnBoardSpecificDBValuesToProperties: the partition goes through the
		/// to-database byte conversion, and the helper flag is merged back into the trigger.
		/// </summary>
		protected virtual void ConvertOnBoardSpecificPropertiesToDBValues(int ioutput)
		{
			if (JobProperties == null)
				return;

			IJobProperty prop = null;

			if (JobProperties.Contains(PanelType.ID + "." + DBID_CONCORD_ONBOARDOUTPUTOPTIONS + "(" + ioutput.ToString() + ")." + DBID_CONCORD_OUTPUTPROGRAMMING + "." + DBID_CONCORD_OUTPUTPARTITION))
			{
				prop = JobProperties[PanelType.ID + "." + DBID_CONCORD_ONBOARDOUTPUTOPTIONS + "(" + ioutput.ToString() + ")." + DBID_CONCORD_OUTPUTPROGRAMMING + "." + DBID_CONCORD_OUTPUTPARTITION];

				if (prop.Value is byte)
				{
					byte temp = Convert.ToByte(prop.Value);

					ConcordBytePartition.CalculatePartitionForDB(ref temp);

					prop.Value = temp;
				}
			}

			if (JobProperties.Contains(PanelType.ID + "." + DBID_CONCORD_ONBOARDOUTPUTOPTIONS + "(" + ioutput.ToString() + ")." + DBID_CONCORD_OUTPUTPROGRAMMING + "." + DBID_CONCORD_OUTPUTCONFIG + "." + DBID_CONCORD_OUTPUTCONFIG_ZONETRIGGERSTRING))
			{
				prop = JobProperties[PanelType.ID + "." + DBID_CONCORD_ONBOARDOUTPUTOPTIONS + "(" + ioutput.ToString() + ")." + DBID_CONCORD_OUTPUTPROGRAMMING + "." + DBID_CONCORD_OUTPUTCONFIG + "." + DBID_CONCORD_OUTPUTCONFIG_ZONETRIGGERSTRING];

				object zonetrigger = prop.Value;

				JobProperties.Remove(prop.Key);

				if (JobProperties.Contains(PanelType.ID + "." + DBID_CONCORD_ONBOARDOUTPUTOPTIONS + "(" + ioutput.ToString() + ")." + DBID_CONCORD_OUTPUTPROGRAMMING + "." + DBID_CONCORD_OUTPUTCONFIG + "." + DBID_CONCORD_OUTPUTCONFIG_TRIGGER))
				{
					prop = JobProperties[PanelType.ID + "." + DBID_CONCORD_ONBOARDOUTPUTOPTIONS + "(" + ioutput.ToString() + ")." + DBID_CONCORD_OUTPUTPROGRAMMING + "." + DBID_CONCORD_OUTPUTCONFIG + "." + DBID_CONCORD_OUTPUTCONFIG_TRIGGER];

					object trigger = prop.Value;

					CalculateOutputTriggerForDB(ref trigger, zonetrigger);

					prop.Value = trigger;
				}
			}
		}

		/// <summary>
		/// Runs the snap card output conversion for outputs 0 to 3.
		/// </summary>
		protected virtual void ConvertSnapCardBasePropertiesToDatabaseValues()
		{
			for (int index = 0; index < CONCORD_SNAPCARDCOUNT; index ++)
			{
				ConvertSnapCardSpecificPropertiesToDBValues(index);
			}
		}

		protected virtual void ConvertSnapCardDatabaseValuesToBaseProperties()
		{
			for (int index = 0; index < CONCORD_SNAPCARDCOUNT; index ++)
			{
				ConvertSnapCardSpecificDBValuesToProperties(index);
			}
		}

		/// <summary>
		/// Uses the same partition and trigger handling as the on-board outputs, with keys under
		/// the snap card output section.
		/// </summary>
		protected virtual void ConvertSnapCardSpecificDBValuesToProperties(int ioutput)
		{
			if (JobProperties == null)
				return;

			IJobProperty prop = null;

			if (JobProperties.Contains(PanelType.ID + "." + DBID_CONCORD_SNAPCARD + "." + DBID_CONCORD_SNAPCARDOUTPUT + "(" + ioutput.ToString() + ")." + DBID_CONCORD_OUTPUTPROGRAMMING + "." + DBID_CONCORD_OUTPUTPARTITION))
			{
				prop = JobProperties[PanelType.ID + "." + DBID_CONCORD_SNAPCARD + "." + DBID_CONCORD_SNAPCARDOUTPUT + "(" + ioutput.ToString() + ")." + DBID_CONCORD_OUTPUTPROGRAMMING + "." + DBID_CONCORD_OUTPUTPARTITION];

				if (prop.Value is byte)
				{
					byte temp = Convert.ToByte(prop.Value);

					ConcordBytePartition.CalculatePartitionForPanel(ref temp);

					prop.Value = temp;
				}
			}

			if (JobProperties.Contains(PanelType.ID + "." + DBID_CONCORD_SNAPCARD + "." + DBID_CONCORD_SNAPCARDOUTPUT + "(" + ioutput.ToString() + ")." + DBID_CONCORD_OUTPUTPROGRAMMING + "." + DBID_CONCORD_OUTPUTCONFIG + "." + DBID_CONCORD_OUTPUTCONFIG_TRIGGER))
			{
				prop = JobProperties[PanelType.ID + "." + DBID_CONCORD_SNAPCARD + "." + DBID_CONCORD_SNAPCARDOUTPUT + "(" + ioutput.ToString() + ")." + DBID_CONCORD_OUTPUTPROGRAMMING + "." + DBID_CONCORD_OUTPUTCONFIG + "." + DBID_CONCORD_OUTPUTCONFIG_TRIGGER];

				object zonetrigger = prop.Value;
				object trigger = prop.Value;

				CalculateTriggersForPanel(ref trigger, ref zonetrigger);

				prop.Value = trigger;

				IJobProperty prop2 = new JobProperty(PanelType.ID + "." 
					+ DBID_CONCORD_SNAPCARD + "." 
					+ DBID_CONCORD_SNAPCARDOUTPUT + "(" 
					+ ioutput.ToString() + ")."
					+ DBID_CONCORD_OUTPUTPROGRAMMING + "."
					+ DBID_CONCORD_OUTPUTCONFIG + "."
					+ DBID_CONCORD_OUTPUTCONFIG_ZONETRIGGERSTRING,
					zonetrigger, prop.Action);

				JobProperties.Add(prop2);
			}
		}

		/// <summary>
		/// Reverses ConvertSnapCardSpecificDBValuesToProperties, removing the ZoneOpenTrigger
		/// helper as it merges it back into the trigger.
		/// </summary>
		protected virtual void ConvertSnapCardSpecificPropertiesToDBValues(int ioutput)
		{
			if (JobProperties == null)
				return;

			IJobProperty prop = null;

			if (JobProperties.Contains(PanelType.ID + "." + DBID_CONCORD_SNAPCARD + "." + DBID_CONCORD_SNAPCARDOUTPUT + "(" + ioutput.ToString() + ")." + DBID_CONCORD_OUTPUTPROGRAMMING + "." + DBID_CONCORD_OUTPUTPARTITION))
			{
				prop = JobProperties[PanelType.ID + "." + DBID_CONCORD_SNAPCARD + "." + DBID_CONCORD_SNAPCARDOUTPUT + "(" + ioutput.ToString() + ")." + DBID_CONCORD_OUTPUTPROGRAMMING + "." + DBID_CONCORD_OUTPUTPARTITION];

				if (prop.Value is byte)
				{
					byte temp = Convert.ToByte(prop.Value);

					ConcordBytePartition.CalculatePartitionForDB(ref temp);

					prop.Value = temp;
				}
			}

			if (JobProperties.Contains(PanelType.ID + "." + DBID_CONCORD_SNAPCARD + "." + DBID_CONCORD_SNAPCARDOUTPUT + "(" + ioutput.ToString() + ")." + DBID_CONCORD_OUTPUTPROGRAMMING + "." + DBID_CONCORD_OUTPUTCONFIG + "." + DBID_CONCORD_OUTPUTCONFIG_ZONETRIGGERSTRING))
			{
				prop = JobProperties[PanelType.ID + "." + DBID_CONCORD_SNAPCARD + "." + DBID_CONCORD_SNAPCARDOUTPUT + "(" + ioutput.ToString() + ")." + DBID_CONCORD_OUTPUTPROGRAMMING + "." + DBID_CONCORD_OUTPUTCONFIG + "." + DBID_CONCORD_OUTPUTCONFIG_ZONETRIGGERSTRING];

				object zonetrigger = prop.Value;

				JobProperties.Remove(prop.Key);

				if (JobProperties.Contains(PanelType.ID + "." + DBID_CONCORD_SNAPCARD + "." + DBID_CONCORD_SNAPCARDOUTPUT + "(" + ioutput.ToString() + ")." + DBID_CONCORD_OUTPUTPROGRAMMING + "." + DBID_CONCORD_OUTPUTCONFIG + "." + DBID_CONCORD_OUTPUTCONFIG_TRIGGER))
				{
					prop = JobProperties[PanelType.ID + "." + DBID_CONCORD_SNAPCARD + "." + DBID_CONCORD_SNAPCARDOUTPUT + "(" + ioutput.ToString() + ")." + DBID_CONCORD_OUTPUTPROGRAMMING + "." + DBID_CONCORD_OUTPUTCONFIG + "." + DBID_CONCORD_OUTPUTCONFIG_TRIGGER];

					object trigger = prop.Value;

					CalculateOutputTriggerForDB(ref trigger, zonetrigger);

					prop.Value = trigger;
				}
			}
		}

		/// <summary>
		/// Recombines a trigger with its zone-open flag. The trigger changes only when it is a
		/// boxed int, and the result is stored as a uint.
		/// </summary>
		protected void CalculateOutputTriggerForDB(ref object OutputTrigger, object ZoneOpenTrigger)
		{
			if (OutputTrigger is int)
			{
				if (ZoneOpenTrigger is byte)
				{
					uint triggerValue = Convert.ToUInt16(OutputTrigger);
					byte zoneOpenFlag = Convert.ToByte(ZoneOpenTrigger);

					// A flag of 1 adds 128 unless the trigger is 255; for example, 172 with flag 1
					// gives 300. A trigger of 255 with flag 15 stays 255.
					if (triggerValue != 255 && zoneOpenFlag == 1)
					{
						triggerValue += 128;
					}

					OutputTrigger = triggerValue;
				}
				else
				{
					// A non-byte flag, such as DBNull or an error value, replaces the trigger
					// itself.
					OutputTrigger = ZoneOpenTrigger;
				}
			}
		}

		/// <summary>
		/// Splits a stored trigger into a trigger and a zone-open flag; a non-int trigger leaves
		/// both arguments unchanged.
		/// </summary>
		protected void CalculateTriggersForPanel(ref object OutputTrigger, ref object ZoneOpenTrigger)
		{
			if (OutputTrigger is int)
			{
				uint int_structure = Convert.ToUInt16(OutputTrigger);

				byte zonetrigger = 0;

				// Above 255 the value loses 128 and the flag is 1; for example, 300 gives 172 and
				// 1. Exactly 255 keeps its value and gets flag 15, and a value below 255 gets flag
				// 0.
				if (int_structure >= 255)
				{
					if (int_structure > 255)
					{
						int_structure -= 128;
						zonetrigger = Convert.ToByte(1);
					}
					else
					{
						zonetrigger = Convert.ToByte(15);
					}
				}

				// Both results are written back through ref; the trigger is now a boxed uint
				// rather than an int.
				OutputTrigger = int_structure;
				ZoneOpenTrigger = zonetrigger;
			}
		}

		/// <summary>
		/// The outer loop picks the half (0 or 1) and the next loop the partition (only 0). Then
		/// come schedules 0-19 and actions 0-7, giving 2 × 1 × 20 × 8 = 320 calls.
		/// </summary>
		protected virtual void ConvertAttachedSchedulesBasePropertiesToDatabaseValues()
		{
			for (int index = 0; index < CONCORD_ATTACHEDSCHEDULEACTIONS / CONCORD_ATTACHEDSCHEDULEACTIONSHALF; index ++)
			{
				for (int index3 = 0; index3 < CONCORD_SINGLEARRAY; index3 ++)
				{
					for (int index2 = 0; index2 < CONCORD_PARTATTACHEDSCHEDULES; index2 ++)
					{
						for (int index4 = 0; index4 < CONCORD_ATTACHEDSCHEDULEACTIONSHALF; index4 ++)
						{
							ConvertAttachedSchedulesSpecificPropertiesToDBValues(index, index3, index2, index4);
						}
					}
				}
			}
		}

		/// <summary>
		/// Visits partition 0, schedules 0-19 and actions 0-15, giving 320 calls that mirror those
		/// of the to-database wrapper.
		/// </summary>
		protected virtual void ConvertAttachedSchedulesDatabaseValuesToBaseProperties()
		{
			for (int index = 0; index < CONCORD_PARTITIONCOUNT; index ++)
			{
				for (int index2 = 0; index2 < CONCORD_PARTATTACHEDSCHEDULES; index2 ++)
				{
					for (int index4 = 0; index4 < CONCORD_ATTACHEDSCHEDULEACTIONS; index4 ++)
					{
						ConvertAttachedSchedulesSpecificDBValuesToProperties(index, index2, index4);
					}
				}
			}
		}

		/// <summary>
		/// Moves one action from its database key to a divided-schedule key; the value and action
		/// are kept.
		/// </summary>
		protected virtual void ConvertAttachedSchedulesSpecificDBValuesToProperties(int partition, int schedule, int iaction)
		{
			if (JobProperties == null)
				return;

			IJobProperty prop = null;

			if (JobProperties.Contains(PanelType.ID + "." + DBID_CONCORD_PART_ATTACHEDSCHEDULEEVENTS + "(" + partition.ToString() + ")." + DBID_CONCORD_PART_ATTSCHED_EVENT + "(" + schedule.ToString() + ")." + DBID_CONCORD_PART_ATTSCHED_ACTION + "(" + iaction.ToString() + ")"))
			{
				prop = JobProperties[PanelType.ID + "." + DBID_CONCORD_PART_ATTACHEDSCHEDULEEVENTS + "(" + partition.ToString() + ")." + DBID_CONCORD_PART_ATTSCHED_EVENT + "(" + schedule.ToString() + ")." + DBID_CONCORD_PART_ATTSCHED_ACTION + "(" + iaction.ToString() + ")"];

				JobProperties.Remove(prop.Key);
				
				IJobProperty replprop = null;

				// Action slots below 8 go to half 0 unchanged. For example, action 11 of schedule
				// 2 goes to DividedSchedule(1).Partition(0).Schedule(2).Action(3).
				if (iaction < CONCORD_ATTACHEDSCHEDULEACTIONSHALF)
				{
					replprop = new JobProperty(PanelType.ID + "." 
						+ DBID_CONCORD_PART_ATTACHEDSCHEDULEEVENTS + ".DividedSchedule(0).Partition("
						+ partition.ToString() + ").Schedule("
						+ schedule.ToString() + ").Action("
						+ iaction.ToString() +")",
						prop.Value, prop.Action);
				}
				else
				{
					int iaction2 = iaction - CONCORD_ATTACHEDSCHEDULEACTIONSHALF;

					replprop = new JobProperty(PanelType.ID + "." 
						+ DBID_CONCORD_PART_ATTACHEDSCHEDULEEVENTS + ".DividedSchedule(1).Partition("
						+ partition.ToString() + ").Schedule("
						+ schedule.ToString() + ").Action("
						+ iaction2.ToString() +")",
						prop.Value, prop.Action);
				}

				JobProperties.Add(replprop);
			}
		}

		/// <summary>
		/// Reverses ConvertAttachedSchedulesSpecificDBValuesToProperties, moving one
		/// divided-schedule action back to its database key.
		/// </summary>
		protected virtual void ConvertAttachedSchedulesSpecificPropertiesToDBValues(int dividedsched, int partition, int schedule, int iaction)
		{
			if (JobProperties == null)
				return;

			IJobProperty prop = null;

			if (JobProperties.Contains(PanelType.ID + "." + DBID_CONCORD_PART_ATTACHEDSCHEDULEEVENTS + "." + DBID_CONCORD_PART_ATTSCHED_DIVIDEDSCHEDSTRING + "(" + dividedsched + ")." + DBID_CONCORD_PARTITIONSTRING + "(" + partition.ToString() + ")." + DBID_CONCORD_PART_ATTSCHED_SCHEDULESTRING + "(" + schedule.ToString() + ")." + DBID_CONCORD_PART_ATTSCHED_ACTIONSTRING + "(" + iaction.ToString() + ")"))
			{
				prop = JobProperties[PanelType.ID + "." + DBID_CONCORD_PART_ATTACHEDSCHEDULEEVENTS + "." + DBID_CONCORD_PART_ATTSCHED_DIVIDEDSCHEDSTRING + "(" + dividedsched + ")." + DBID_CONCORD_PARTITIONSTRING + "(" + partition.ToString() + ")." + DBID_CONCORD_PART_ATTSCHED_SCHEDULESTRING + "(" + schedule.ToString() + ")." + DBID_CONCORD_PART_ATTSCHED_ACTIONSTRING + "(" + iaction.ToString() + ")"];

				JobProperties.Remove(prop.Key);
				
				IJobProperty replprop = null;

				if (dividedsched == 0)
				{
					replprop = new JobProperty(PanelType.ID + "." 
						+ DBID_CONCORD_PART_ATTACHEDSCHEDULEEVENTS + "("
						+ partition.ToString() + ")."
						+ DBID_CONCORD_PART_ATTSCHED_EVENT + "("
						+ schedule.ToString() + ")."
						+ DBID_CONCORD_PART_ATTSCHED_ACTION + "("
						+ iaction.ToString() + ")",
						prop.Value, prop.Action);
				}
				else
				{
					// Half 1 adds 8 back; for example, Action(3) in DividedSchedule(1) returns to
					// action slot 11.
					int iaction2 = iaction + CONCORD_ATTACHEDSCHEDULEACTIONSHALF;

					replprop = new JobProperty(PanelType.ID + "." 
						+ DBID_CONCORD_PART_ATTACHEDSCHEDULEEVENTS + "("
						+ partition.ToString() + ")."
						+ DBID_CONCORD_PART_ATTSCHED_EVENT + "("
						+ schedule.ToString() + ")."
						+ DBID_CONCORD_PART_ATTSCHED_ACTION + "("
						+ iaction2.ToString() + ")",
						prop.Value, prop.Action);
				}

				JobProperties.Add(replprop);
			}
		}
		
		/// <summary>
		/// Turns a zero-based byte into a one-based one, so 0 becomes 1. DBNull becomes 0, and a
		/// null property is ignored.
		/// </summary>
		protected void ConvertPanelCodePartitionToDBPartition(IJobProperty prop)
		{
			if (prop != null)
			{
				if (prop.Value is byte)
				{
					byte temp = Convert.ToByte(prop.Value);
					temp++;
					prop.Value = temp;
				}
				else if (prop.Value is DBNull)
				{
					prop.Value = Convert.ToByte(0);
				}
			}
		}
		
		/// <summary>
		/// Reverses ConvertPanelCodePartitionToDBPartition: 0 becomes DBNull and any other byte is
		/// decremented, so 1 becomes 0. Values of other types are left unchanged.
		/// </summary>
		protected void ConvertDBCodePartitionToPanelPartition(IJobProperty prop)
		{
			if (prop != null && prop.Value is byte) 
			{
				byte temp = Convert.ToByte(prop.Value);
				if (temp == 0)
				{
					prop.Value = DBNull.Value;
					return;
				}
				temp--;
				prop.Value = temp;
			}
		}
	}
}
