/*
 * Converts the job property set for one panel model in both directions, between a database form
 * and a property form. Each property key joins the panel type's ID, a section number, a slot index
 * in parentheses and a field number; for example, ID.21(3).24 is the ID of sensor slot 3. When
 * loading, the base class runs first and the sensor, event, access-code and phone steps then
 * rewrite its properties in place. When saving, those steps run before the base call, whose
 * JobData is returned. Two nested classes hold the values for one sensor or one event and do the
 * field checks. The parser keeps a fixed list of 24 sensors and a growing event list, and both
 * persist across calls.
 */
namespace BridaFen.Enterprise.Downloader.Jobs.JobParser
{
using System;
using System.Collections.Generic;
using CommonTools;
using CommonTools.Collections.Interfaces;
using DeviceMap;
using RemotingJobServer;

/// <summary>
/// Every conversion step is protected virtual, so a derived parser can replace any one of them and
/// keep the others.
/// </summary>
public class Simon2JobParser : JobParser	
{
	#region internal constant definitions
	// Simon 2 definitions
	protected const int SIMON2_EVENTCOUNT				= 45;
	/// <summary>
	/// The four counts bound the slot loops, so indexes run from 0 to count-1 (for example, sensors
	/// 0 to 23).
	/// </summary>
	protected const int SIMON2_CSPHONECOUNT				= 2;
	protected const int SIMON2_CODECOUNT				= 5;
	protected const int SIMON2_SENSORCOUNT				= 24;
	protected const int SIMON2_LIGHTUNITCOUNT			= 8;
	/// <summary>
	/// These are the section and field numbers spliced into keys. Code and phone entries use
	/// ID.20049(i) or ID.105(i) in database form and gain the named suffix in property form.
	/// </summary>
	protected const string DBID_SIMON2_SENSORS				= "21";
	protected const string DBID_SIMON2_SENSOR_PROGRAMMED	= "22";
	protected const string DBID_SIMON2_SENSOR_DEVICEGROUP	= "23";
	protected const string DBID_SIMON2_SENSOR_ID			= "24";
	protected const string DBID_SIMON2_SENSOR_X10UNIT		= "25";
	protected const string DBID_SIMON2_EVENTS			= "20240";
	protected const string DBID_SIMON2_EVENT_DAYOFWEEK	= "182";
	protected const string DBID_SIMON2_EVENT_TIME		= "183";
	protected const string DBID_SIMON2_EVENT_TIMEHOURS	= "189";
	protected const string DBID_SIMON2_EVENT_CS_REPORTED	= "187";
	protected const string DBID_SIMON2_EVENT_DESC		= "184";
	protected const string DBID_SIMON2_EVENT_SENSORACTION	= "186";
	protected const string DBID_SIMON2_EVENT_SENSORACTION2	= "188";
	protected const string DBID_SIMON2_EVENT_USERNUMBER	= "185";
	protected const string DBID_SIMON2_CODES				= "20049";
	protected const string DBID_SIMON2_CODESSTRING		= "UserAccessCode";
	protected const string DBID_SIMON2_CSPHONES			= "105";
	protected const string DBID_SIMON2_CSPHONESSTRING		= "Phone";
	#endregion

	#region internal data storage
	/// <summary>
	/// Holds one CSimon2Sensor per slot. The sensor converters reuse these instances, so a field
	/// whose key is missing keeps the value it held after an earlier call.
	/// </summary>
	protected List<CSimon2Sensor> m_SimonSensors = new List<CSimon2Sensor>();
	/// <summary>
	/// Starts empty and gains entries per event found. List positions match event indexes only
	/// after ConvertEventPropertiesToDatabaseValues has padded the list.
	/// </summary>
	protected List<CSimon2Event> m_SimonEvents = new List<CSimon2Event>();
	#endregion

	#region constructors
  
	public Simon2JobParser()
	{
		// Must run before any conversion: both sensor converters index slots 0–23 directly, and an
		// empty list would throw ArgumentOutOfRangeException.
		InitSensorArray();
	}
	#endregion

	#region initialization
	
	/// <summary>
	/// An override must still produce at least SIMON2_SENSORCOUNT entries, because the converters
	/// index the list without checking Count.
	/// </summary>
	protected virtual void InitSensorArray()
	{
		for(int s = 0; s < SIMON2_SENSORCOUNT; s++)
		{
			m_SimonSensors.Add(new CSimon2Sensor());
		}
	}

	#endregion

	#region public interface

	protected List<CSimon2Sensor> SimonSensors
	{
		get
		{
			return m_SimonSensors ;
		}
	}

	protected List<CSimon2Event> SimonEvents
	{
		get
		{
			return m_SimonEvents ;
		}
	}

	/// <summary>
	/// The base call comes first so that JobProperties holds the loaded values before the four
	/// Simon 2 steps read and rewrite them.
	/// </summary>
	public override void ConvertDatabaseValuesToProperties(RemotingJobServer.JobData safeArray)
	{
		base.ConvertDatabaseValuesToProperties(safeArray);

		ConvertSensorDatabaseValuesToProperties();
		ConvertEventDatabaseValuesToProperties();
		ConvertAccessCodeDatabaseValuesToProperties();
		ConvertCSPhoneDatabaseValuesToProperties();
	}

	/// <summary>
	/// The sensor, event, phone and code rewrites finish before the base conversion runs, and its
	/// JobData is the result.
	/// </summary>
	public override JobData ConvertPropertiesToDatabaseValues()
	{
		m_JobProperties = null;

		ConvertSensorPropertiesToDatabaseValues();
		ConvertEventPropertiesToDatabaseValues();
		ConvertCSPhonePropertiesToDatabaseValues();
		ConvertAccessCodePropertiesToDatabaseValues();

		return base.ConvertPropertiesToDatabaseValues();
	}
	#endregion

	#region property conversion routines (IJob)
	
	/// <summary>
	/// For each slot whose ID key exists, this loads the slot's sensor from the properties. For
	/// create actions only, it converts the values to panel form and writes them back into the same
	/// keys.
	/// </summary>
	protected virtual void ConvertSensorDatabaseValuesToProperties()
	{
		// make sure we have some Prop2ertyValues to work with
		if(null == JobProperties)
		{
			return;
		}

		IJobProperty pv_Tester = null;

		for(int i = 0; i < SIMON2_SENSORCOUNT; i++)
		{
			CSimon2Sensor an_Obj = SimonSensors[i];

			// With panel ID P and slot 3, this key is "P.21(3).24". The ID key must exist, or the
			// slot is skipped entirely.
			if(true == JobProperties.Contains(PanelType.ID.ToString()+"."+DBID_SIMON2_SENSORS+"("+i+")."+DBID_SIMON2_SENSOR_ID))
			{
				pv_Tester = JobProperties[PanelType.ID.ToString()+"."+DBID_SIMON2_SENSORS+"("+i+")."+DBID_SIMON2_SENSOR_ID];
				an_Obj.SensorID = pv_Tester.Value;
				// The action of the ID property alone decides, further down, whether this slot is
				// converted.
				PROPERTYACTION act = pv_Tester.Action;

				if(true == JobProperties.Contains(PanelType.ID.ToString()+"."+DBID_SIMON2_SENSORS+"("+i+")."+DBID_SIMON2_SENSOR_PROGRAMMED))
				{
					pv_Tester = JobProperties[PanelType.ID.ToString()+"."+DBID_SIMON2_SENSORS+"("+i+")."+DBID_SIMON2_SENSOR_PROGRAMMED];
					an_Obj.Programmed = pv_Tester.Value;
					// The programmed flag is consumed and removed here for every action, so it is
					// not left among the properties sent on.
					JobProperties.Remove(pv_Tester.Key);
				}
				// Only create actions are converted. For any other action, the sensor keeps the
				// raw values it was given and the ID property is left as it was.
				if(PROPERTYACTION.PA_CREATE == act)
				{
					bool bHaveGroup = false;
					bool bHaveDM = false;
					if(true == JobProperties.Contains(PanelType.ID.ToString()+"."+DBID_SIMON2_SENSORS+"("+i+")."+DBID_SIMON2_SENSOR_DEVICEGROUP))
					{
						bHaveDM = true;
						pv_Tester = JobProperties[PanelType.ID.ToString()+"."+DBID_SIMON2_SENSORS+"("+i+")."+DBID_SIMON2_SENSOR_DEVICEGROUP];
						an_Obj.DBGroup = pv_Tester.Value;
					}
					if(true == JobProperties.Contains(PanelType.ID.ToString()+"."+DBID_SIMON2_SENSORS+"("+i+")."+DBID_SIMON2_SENSOR_X10UNIT))
					{
						bHaveGroup = true;
						pv_Tester = JobProperties[PanelType.ID.ToString()+"."+DBID_SIMON2_SENSORS+"("+i+")."+DBID_SIMON2_SENSOR_X10UNIT];
						an_Obj.X10Unit = pv_Tester.Value;
					}

					// This replaces SensorID, and may replace PanelGroupMask or reset every field,
					// before the write-back below. A device-group key receives the mask and an X10
					// key receives the unit.
					an_Obj.ConvertSensorDatabaseValuesToPanelValues();
					IKeyValuePair cpv = JobProperties[PanelType.ID.ToString()+"."+DBID_SIMON2_SENSORS+"("+i+")."+DBID_SIMON2_SENSOR_ID];
					cpv.Value = an_Obj.SensorID;

					if(true == bHaveDM)
					{
						cpv = JobProperties[PanelType.ID.ToString()+"."+DBID_SIMON2_SENSORS+"("+i+")."+DBID_SIMON2_SENSOR_DEVICEGROUP];
						cpv.Value = an_Obj.PanelGroupMask;
					}
					if(true == bHaveGroup)
					{
						cpv = JobProperties[PanelType.ID.ToString()+"."+DBID_SIMON2_SENSORS+"("+i+")."+DBID_SIMON2_SENSOR_X10UNIT];
						cpv.Value = an_Obj.X10Unit;
					}
				}

				// Puts the same instance back at slot i, so the list keeps exactly 24 entries in
				// slot order.
				SimonSensors.RemoveAt(i);
				SimonSensors.Insert(i, an_Obj);
			}
		}
	}

	/// <summary>
	/// This is the reverse of the sensor load. For each slot with an ID key, it reads the ID,
	/// device-group mask and X10 unit and converts them to database form. It then writes them back
	/// and adds a programmed property if one is missing.
	/// </summary>
	protected virtual void ConvertSensorPropertiesToDatabaseValues()
	{
		if(null == JobProperties)
		{
			return;
		}

		IJobProperty pv_Tester = null;

		for(int i = 0; i < SIMON2_SENSORCOUNT; i++)
		{
			CSimon2Sensor an_Obj = SimonSensors[i];

			PROPERTYACTION act = PROPERTYACTION.PA_READ;

			if(true == JobProperties.Contains(PanelType.ID.ToString()+"."+DBID_SIMON2_SENSORS+"("+i+")."+DBID_SIMON2_SENSOR_ID))
			{
				bool bHaveGroup = false;
				bool bHaveDM = false;

				pv_Tester = JobProperties[PanelType.ID.ToString()+"."+DBID_SIMON2_SENSORS+"("+i+")."+DBID_SIMON2_SENSOR_ID];
				an_Obj.SensorID = pv_Tester.Value;
				act = pv_Tester.Action;
				// In this direction, the device-group key holds the panel bit mask, which the
				// sensor maps back to a group number.
				if(true == JobProperties.Contains(PanelType.ID.ToString()+"."+DBID_SIMON2_SENSORS+"("+i+")."+DBID_SIMON2_SENSOR_DEVICEGROUP))
				{
					bHaveDM = true;
					pv_Tester = JobProperties[PanelType.ID.ToString()+"."+DBID_SIMON2_SENSORS+"("+i+")."+DBID_SIMON2_SENSOR_DEVICEGROUP];
					an_Obj.PanelGroupMask = pv_Tester.Value;
				}
				if(true == JobProperties.Contains(PanelType.ID.ToString()+"."+DBID_SIMON2_SENSORS+"("+i+")."+DBID_SIMON2_SENSOR_X10UNIT))
				{
					bHaveGroup = true;
					pv_Tester = JobProperties[PanelType.ID.ToString()+"."+DBID_SIMON2_SENSORS+"("+i+")."+DBID_SIMON2_SENSOR_X10UNIT];
					an_Obj.X10Unit = pv_Tester.Value;
				}

				// On success this sets Programmed to true and derives DBGroup. On failure it
				// blanks the sensor (Programmed false, ID "", group 0xff) or copies an error value
				// into its fields.
				an_Obj.ConvertSensorPanelValuesToDatabaseValues();

				// The new programmed property carries the action taken from the ID property, so it
				// is created, updated or read together with the sensor.
				if(false == JobProperties.Contains(PanelType.ID.ToString()+"."+DBID_SIMON2_SENSORS+"("+i+")."+DBID_SIMON2_SENSOR_PROGRAMMED))
				{
					pv_Tester = new JobProperty(PanelType.ID.ToString()+"."+DBID_SIMON2_SENSORS+"("+i+")."+DBID_SIMON2_SENSOR_PROGRAMMED, an_Obj.Programmed, act);
					JobProperties.Add(pv_Tester);
				}

				// The ID key is written for every slot that reached here. The group and X10 keys
				// are written only when they existed before, so no new keys appear.
				IKeyValuePair cpv = JobProperties[PanelType.ID.ToString()+"."+DBID_SIMON2_SENSORS+"("+i+")."+DBID_SIMON2_SENSOR_ID];
				cpv.Value = an_Obj.SensorID;
				if(true == bHaveDM)
				{
					cpv = JobProperties[PanelType.ID.ToString()+"."+DBID_SIMON2_SENSORS+"("+i+")."+DBID_SIMON2_SENSOR_DEVICEGROUP];
					cpv.Value = an_Obj.DBGroup;
				}
				if(true == bHaveGroup)
				{
					cpv = JobProperties[PanelType.ID.ToString()+"."+DBID_SIMON2_SENSORS+"("+i+")."+DBID_SIMON2_SENSOR_X10UNIT];
					cpv.Value = an_Obj.X10Unit;
				}

				SimonSensors.RemoveAt(i);
				SimonSensors.Insert(i, an_Obj);
			}
		}
	}

	/// <summary>
	/// Appends one empty event for each index that has a description key. With descriptions at
	/// indexes 0 and 5, the list holds two events, at positions 0 and 1.
	/// </summary>
	protected virtual void ConvertEventDatabaseValuesToProperties()
	{
		if(null == JobProperties)
		{
			return;
		}

		for(int i = 0; i < SIMON2_EVENTCOUNT; i++)
		{
			if(true == JobProperties.Contains(PanelType.ID.ToString()+"."+DBID_SIMON2_EVENTS+"("+i+")."+DBID_SIMON2_EVENT_DESC))
			{
				CSimon2Event an_Evt = new CSimon2Event();
				SimonEvents.Add(an_Evt);
			}
		}
	}

	/// <summary>
	/// Each event index with a description key is rebuilt through CSimon2Event, and only the fields
	/// that were present are written back. The event is then stored in the list at its own index.
	/// </summary>
	protected virtual void ConvertEventPropertiesToDatabaseValues()
	{
		if(null == JobProperties)
		{
			return;
		}

		IJobProperty pv_Prop = null;

		for(int i = 0; i < SIMON2_EVENTCOUNT; i++)
		{
			if(true == JobProperties.Contains(PanelType.ID.ToString()+"."+DBID_SIMON2_EVENTS+"("+i+")."+DBID_SIMON2_EVENT_DESC))
			{
				// Each event is rebuilt from its properties, so gaps in the event indexes or a
				// missing prior load do not matter.
				CSimon2Event an_Evt = new CSimon2Event();

				bool bHaveSensorAction = false;
				bool bHaveDayOfWeek = false;
				bool bHaveUserNumber = false;
				bool bHaveCSReported = false;
				bool bHaveTime = false;

				// The description key is known to exist here. Every other field is optional and is
				// tracked by its flag.
				pv_Prop = JobProperties[PanelType.ID.ToString()+"."+DBID_SIMON2_EVENTS+"("+i+")."+DBID_SIMON2_EVENT_DESC];
				an_Evt.EventDesc = pv_Prop.Value;
				if(true == JobProperties.Contains(PanelType.ID.ToString()+"."+DBID_SIMON2_EVENTS+"("+i+")."+DBID_SIMON2_EVENT_SENSORACTION))
				{
					bHaveSensorAction = true;
					pv_Prop = JobProperties[PanelType.ID.ToString()+"."+DBID_SIMON2_EVENTS+"("+i+")."+DBID_SIMON2_EVENT_SENSORACTION];
					an_Evt.SensorAction = pv_Prop.Value;
				}
				if(true == JobProperties.Contains(PanelType.ID.ToString()+"."+DBID_SIMON2_EVENTS+"("+i+")."+DBID_SIMON2_EVENT_DAYOFWEEK))
				{
					bHaveDayOfWeek = true;
					pv_Prop = JobProperties[PanelType.ID.ToString()+"."+DBID_SIMON2_EVENTS+"("+i+")."+DBID_SIMON2_EVENT_DAYOFWEEK];
					an_Evt.DayOfWeek = pv_Prop.Value;
				}
				if(true == JobProperties.Contains(PanelType.ID.ToString()+"."+DBID_SIMON2_EVENTS+"("+i+")."+DBID_SIMON2_EVENT_USERNUMBER))
				{
					bHaveUserNumber = true;
					pv_Prop = JobProperties[PanelType.ID.ToString()+"."+DBID_SIMON2_EVENTS+"("+i+")."+DBID_SIMON2_EVENT_USERNUMBER];
					an_Evt.UserNumber = pv_Prop.Value;
				}
				if(true == JobProperties.Contains(PanelType.ID.ToString()+"."+DBID_SIMON2_EVENTS+"("+i+")."+DBID_SIMON2_EVENT_CS_REPORTED))
				{
					bHaveCSReported = true;
					pv_Prop = JobProperties[PanelType.ID.ToString()+"."+DBID_SIMON2_EVENTS+"("+i+")."+DBID_SIMON2_EVENT_CS_REPORTED];
					an_Evt.CSReport = pv_Prop.Value;
				}
				if(true == JobProperties.Contains(PanelType.ID.ToString()+"."+DBID_SIMON2_EVENTS+"("+i+")."+DBID_SIMON2_EVENT_TIME))
				{
					bHaveTime = true;
					pv_Prop = JobProperties[PanelType.ID.ToString()+"."+DBID_SIMON2_EVENTS+"("+i+")."+DBID_SIMON2_EVENT_TIME];
					an_Evt.Time = pv_Prop.Value;
				}

				// This may replace every field with null-event values or with an error value,
				// which is why all present keys are rewritten below.
				an_Evt.ConvertEventPanelValuesToDatabaseValues();

				// The description is always written, because its key is what selected this index.
				JobProperties[PanelType.ID.ToString()+"."+DBID_SIMON2_EVENTS+"("+i+")."+DBID_SIMON2_EVENT_DESC].Value = an_Evt.EventDesc;
				if(true == bHaveSensorAction)
				{
					JobProperties[PanelType.ID.ToString()+"."+DBID_SIMON2_EVENTS+"("+i+")."+DBID_SIMON2_EVENT_SENSORACTION].Value = an_Evt.SensorAction;
				}
				if(true == bHaveDayOfWeek)
				{
					JobProperties[PanelType.ID.ToString()+"."+DBID_SIMON2_EVENTS+"("+i+")."+DBID_SIMON2_EVENT_DAYOFWEEK].Value = an_Evt.DayOfWeek;
				}
				if(true == bHaveUserNumber)
				{
					JobProperties[PanelType.ID.ToString()+"."+DBID_SIMON2_EVENTS+"("+i+")."+DBID_SIMON2_EVENT_USERNUMBER].Value = an_Evt.UserNumber;
				}
				if(true == bHaveCSReported)
				{
					JobProperties[PanelType.ID.ToString()+"."+DBID_SIMON2_EVENTS+"("+i+")."+DBID_SIMON2_EVENT_CS_REPORTED].Value = an_Evt.CSReport;
				}
				if(true == bHaveTime)
				{
					JobProperties[PanelType.ID.ToString()+"."+DBID_SIMON2_EVENTS+"("+i+")."+DBID_SIMON2_EVENT_TIME].Value = an_Evt.Time;
				}


				// Pads the list so that index i exists. For i = 5 with Count = 2, four blank
				// events are added (Count becomes 6) before slot 5 is replaced.
				while(SimonEvents.Count <= i)
				{
					SimonEvents.Add(new CSimon2Event());
				}
				SimonEvents.RemoveAt(i);
				SimonEvents.Insert(i, an_Evt);
			}
		}
	}

	/// <summary>
	/// Renames each access-code property from ID.20049(i) to ID.20049(i).UserAccessCode. The value
	/// and action stay the same, and slots 0–4 are checked.
	/// </summary>
	protected virtual void ConvertAccessCodeDatabaseValuesToProperties()
	{
		if(null == JobProperties)
		{
			return;
		}

		for(int i = 0; i < SIMON2_CODECOUNT; i++)
		{
			IJobProperty pv_Prop = null;
			if(true == JobProperties.Contains(PanelType.ID.ToString()+"."+DBID_SIMON2_CODES+"("+i+")"))
			{
				pv_Prop = JobProperties[PanelType.ID.ToString()+"."+DBID_SIMON2_CODES+"("+i+")"];
				// The new key differs from the old one, so the add happens before the removal and
				// both keys exist briefly.
				IJobProperty cpv = new JobProperty(PanelType.ID.ToString()+"."+DBID_SIMON2_CODES+"("+i+")."+DBID_SIMON2_CODESSTRING, pv_Prop.Value, pv_Prop.Action);
				JobProperties.Add(cpv);
				JobProperties.Remove(pv_Prop.Key);
			}
		}
	}

	/// <summary>
	/// This is the reverse rename: ID.20049(i).UserAccessCode goes back to ID.20049(i), with the
	/// value and action carried over.
	/// </summary>
	protected virtual void ConvertAccessCodePropertiesToDatabaseValues()
	{
		if(null == JobProperties)
		{
			return;
		}

		for(int i = 0; i < SIMON2_CODECOUNT; i++)
		{
			IJobProperty pv_Prop = null;
			if(true == JobProperties.Contains(PanelType.ID.ToString()+"."+DBID_SIMON2_CODES+"("+i+")."+DBID_SIMON2_CODESSTRING))
			{
				pv_Prop = JobProperties[PanelType.ID.ToString()+"."+DBID_SIMON2_CODES+"("+i+")."+DBID_SIMON2_CODESSTRING];
				IJobProperty cpv = new JobProperty(PanelType.ID.ToString()+"."+DBID_SIMON2_CODES+"("+i+")", pv_Prop.Value, pv_Prop.Action);
				JobProperties.Add(cpv);
				JobProperties.Remove(pv_Prop.Key);
			}
		}
	}

	/// <summary>
	/// Renames phone properties from ID.105(i) to ID.105(i).Phone for slots 0 and 1, keeping the
	/// value and action.
	/// </summary>
	protected virtual void ConvertCSPhoneDatabaseValuesToProperties()
	{
		if(null == JobProperties)
		{
			return;
		}

		for(int i = 0; i < SIMON2_CSPHONECOUNT; i++)
		{
			IJobProperty pv_Prop = null;
			if(true == JobProperties.Contains(PanelType.ID.ToString()+"."+DBID_SIMON2_CSPHONES+"("+i+")"))
			{
				pv_Prop = JobProperties[PanelType.ID.ToString()+"."+DBID_SIMON2_CSPHONES+"("+i+")"];
				IJobProperty cpv = new JobProperty(PanelType.ID.ToString()+"."+DBID_SIMON2_CSPHONES+"("+i+")."+DBID_SIMON2_CSPHONESSTRING, pv_Prop.Value, pv_Prop.Action);
				JobProperties.Add(cpv);
				JobProperties.Remove(pv_Prop.Key);
			}
		}
	}

	/// <summary>
	/// This is the reverse of the phone rename: ID.105(i).Phone goes back to ID.105(i).
	/// </summary>
	protected virtual void ConvertCSPhonePropertiesToDatabaseValues()
	{
		if(null == JobProperties)
		{
			return;
		}

		for(int i = 0; i < SIMON2_CSPHONECOUNT; i++)
		{
			IJobProperty pv_Prop = null;
			if(true == JobProperties.Contains(PanelType.ID.ToString()+"."+DBID_SIMON2_CSPHONES+"("+i+")."+DBID_SIMON2_CSPHONESSTRING))
			{
				pv_Prop = JobProperties[PanelType.ID.ToString()+"."+DBID_SIMON2_CSPHONES+"("+i+")."+DBID_SIMON2_CSPHONESSTRING];
				IJobProperty cpv = new JobProperty(PanelType.ID.ToString()+"."+DBID_SIMON2_CSPHONES+"("+i+")", pv_Prop.Value, pv_Prop.Action);
				JobProperties.Add(cpv);
				JobProperties.Remove(pv_Prop.Key);
			}
		}
	}
	#endregion

	#region helper class definitions ////////////////////////////////////////////////////////////
	
	#region CSimon2Sensor
	/// <summary>
	/// Holds one sensor's fields as untyped values and converts them between database form and
	/// panel form. The ID is reordered, and the group number is turned into a bit mask or back.
	/// </summary>
	protected class CSimon2Sensor
	{
		#region CSimon2Sensor class constants
		/// <summary>
		/// A database-form ID is 8 characters, while a panel-form ID is 6. The value 0xff marks an
		/// unassigned group or X10 unit.
		/// </summary>
		protected const int SENSOR_DEVICETYPE_LENGTH		= 2;
		protected const int SENSOR_DEFAULTLENGTH			= 6;
		protected const int SENSOR_LENGTH_8					= 8;
		protected const string SENSOR_63BIT_UNENCRYPTED_PREFIX	= "*";
		protected const string SENSOR_FILLER_ZERO				= "0";
		protected const int SENSOR_NULLZERO_INT				= 0;
		protected const byte SENSOR_NULL0XFF_BYTE			= 0xff;
		protected const int SENSOR_NULL0XFF_INT				= 0xff;
		#endregion
		#region CSimon2Sensor class members
		/// <summary>
		/// The fields are typed object because they may hold real values, blank markers or an error
		/// value copied from the property. The conversions test their runtime type with is.
		/// </summary>
		protected object m_Programmed = null;
		protected object m_SensorID = null;
		protected object m_DBGroup = null;
		protected object m_PanelGroupMask = null;
		protected object m_X10Unit = null;
		
		/// <summary>
		/// Maps each database group number to a panel group mask. All values in the table are
		/// distinct, so a reverse lookup by mask finds at most one key.
		/// </summary>
		protected Dictionary<int,int> m_GroupTranslator = new Dictionary<int,int>();
		#endregion
		
		public CSimon2Sensor()
		{
			InitSensor();
			// Each sensor gets its own translator table.
			InitGroups();
		}

		protected virtual void InitSensor()
		{
			m_Programmed	= null;
			m_SensorID		= null;
			m_X10Unit		= null;
			m_DBGroup		= null;
			m_PanelGroupMask= null;
		}

		/// <summary>
		/// Uses Dictionary.Add, so a second call on the same instance would throw ArgumentException
		/// for the duplicate keys.
		/// </summary>
		public virtual void InitGroups()
		{
			m_GroupTranslator.Add(0, 6899);
			m_GroupTranslator.Add(1, 2803);
			m_GroupTranslator.Add(2, 4848);
			m_GroupTranslator.Add(3, 752);
			m_GroupTranslator.Add(4, 6897);
			m_GroupTranslator.Add(5, 6901);
			m_GroupTranslator.Add(6, 2801);
			m_GroupTranslator.Add(7, 2805);
			m_GroupTranslator.Add(8, 7155);
			m_GroupTranslator.Add(9, 39923);
			m_GroupTranslator.Add(10, 47955);
			m_GroupTranslator.Add(13, 15187);
			m_GroupTranslator.Add(14, 23411);
			m_GroupTranslator.Add(15, 23155);
			m_GroupTranslator.Add(16, 23347);
			m_GroupTranslator.Add(17, 23091);
			m_GroupTranslator.Add(19, 39731);
			m_GroupTranslator.Add(20, 39475);
			m_GroupTranslator.Add(21, 6643);
			m_GroupTranslator.Add(22, 39411);
			m_GroupTranslator.Add(23, 6641);
			// SIMON2_SENSORCOUNT is 24, so this entry is group 24. Groups 11, 12, 18, 30 and 31
			// have no entry, and converting them fails.
			m_GroupTranslator.Add(SIMON2_SENSORCOUNT, 6649);
			m_GroupTranslator.Add(25, 5120);
			m_GroupTranslator.Add(26, 7154);
			m_GroupTranslator.Add(27, 4592);
			m_GroupTranslator.Add(28, 4336);
			m_GroupTranslator.Add(29, 7152);
			m_GroupTranslator.Add(32, 240);
			m_GroupTranslator.Add(33, 6384);
			m_GroupTranslator.Add(34, 7153);
			// The unassigned group 0xff maps to an empty mask, so a mask of 0 maps back to 0xff.
			m_GroupTranslator.Add(SENSOR_NULL0XFF_INT, 0);
		}

		protected Dictionary<int,int> GroupTranslator
		{
			get
			{
				return m_GroupTranslator ;
			}
		}

		public object SensorID
		{
			set 
			{
				m_SensorID = value;
			}
			get
			{
				return m_SensorID;
			}
		}

		public object X10Unit
		{
			set
			{
				m_X10Unit = value;
			}
			get
			{
				return m_X10Unit;
			}
		}

		public object Programmed
		{
			set
			{
				m_Programmed = value;
			}
			get
			{
				return m_Programmed;
			}
		}

		public object DBGroup
		{
			set
			{
				m_DBGroup = value;
			}
			get
			{
				return m_DBGroup;
			}
		}

		public object PanelGroupMask
		{
			set
			{
				m_PanelGroupMask = value;
			}
			get
			{
				return m_PanelGroupMask;
			}
		}

		/// <summary>
		/// Turns a 6-character panel ID into database form. It then derives DBGroup from
		/// PanelGroupMask or falls back to a blank or error state.
		/// </summary>
		public virtual void ConvertSensorPanelValuesToDatabaseValues()
		{
			// AssignErrorCode also copies the error into SensorID, so the SensorID check below
			// then returns early with every field marked.
			if(VariantTools.VariantIsSerializableError(X10Unit))
			{
				AssignErrorCode(X10Unit);
			}

			// The checks run in order: an error ID, then a missing, non-string or blank ID, then a
			// well-formed ID. Only the well-formed case sets Programmed.
			if(VariantTools.VariantIsSerializableError(SensorID))
			{
				AssignErrorCode(SensorID);
				return;
			}
			else if((false == (SensorID is string)) || VariantTools.VariantIsBlankString(SensorID))
			{
				SetToBlankSensor();
				return;
			}
			else if(CalculateSensorIDForDatabase())
			{
				Programmed = true;
				ConvertToDBGroupFromPanelGroupMask();
			}
			else
			{
				SetToBlankSensor();
				return;
			}

			return;
		}

		/// <summary>
		/// Acts only when Programmed holds a bool. If Programmed is true but SensorID is not a
		/// string, or if Programmed is not a bool at all, every field is left as it was.
		/// </summary>
		public virtual void ConvertSensorDatabaseValuesToPanelValues()
		{
			if(Programmed is bool)
			{
				if(Convert.ToBoolean(Programmed))
				{
					if(SensorID is string)
					{
						if(VariantTools.VariantIsBlankString(SensorID))
						{
							SetToBlankSensor();
							return;
						}
						else if(ParseSensorIDFromDatabase())
						{
							// An unknown or non-int group clears every field to null through
							// InitSensor, rather than blanking the sensor.
							if(false == ConvertToPanelGroupMaskFromDBGroup())
							{
								InitSensor();
								return;
							}
						}
						else
						{
							// An ID without the "*" prefix, or of a length other than 8, is also
							// cleared to null.
							InitSensor();
							return;
						}
					}
				}
				else
				{
					SetToBlankSensor();
				}
			}
		}
		#region Sensor data conversion implementation routines
		/// <summary>
		/// Reverses CalculateSensorIDForDatabase. The caller has already checked that SensorID is a
		/// non-blank string, so ToString cannot fail on null here.
		/// </summary>
		protected bool ParseSensorIDFromDatabase()
		{
			int fsize = SensorID.ToString().Length;
			if(fsize <= 0)
			{
				return false;
			}

			string ch = SensorID.ToString().Substring(0,1);
			string SensorStr = SensorID.ToString();
			
			if(ch == SENSOR_63BIT_UNENCRYPTED_PREFIX)
			{
				// Pairs are taken from positions 6, 4 and 2. "*0C3B2A1" becomes "A1B2C3", and the
				// prefix and filler at positions 0 and 1 are dropped.
				if(SENSOR_LENGTH_8 == fsize)
				{
					// remove arbitrary leading "0" starting at position #2
					SensorID = SensorStr.Substring(6,2);
					SensorID = SensorID.ToString()+SensorStr.Substring(4,2);
					SensorID = SensorID.ToString()+SensorStr.Substring(2,2);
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
		/// Builds "*0" followed by the three 2-character pairs in reverse order. "A1B2C3" becomes
		/// "*0C3B2A1". Any length other than 6 returns false and leaves SensorID unchanged.
		/// </summary>
		protected bool CalculateSensorIDForDatabase()
		{
			string tstr = "";

			if(SENSOR_DEFAULTLENGTH != SensorID.ToString().Length)
			{
				return false;
			}

			string SensorStr = SensorID.ToString();

			tstr = "";

			tstr = tstr + SENSOR_63BIT_UNENCRYPTED_PREFIX;
			tstr = tstr + SENSOR_FILLER_ZERO;
			tstr = tstr + SensorStr.Substring(4,2);
			tstr = tstr + SensorStr.Substring(2,2);
			tstr = tstr + SensorStr.Substring(0,2);

			SensorID = tstr;

			return true;
		}

		/// <summary>
		/// PanelGroupMask is not overwritten, so it keeps whatever value it held.
		/// </summary>
		protected void AssignErrorCode(object error)
		{
			SensorID = error;
			Programmed = error;
			X10Unit = error;
			DBGroup = error;
		}

		/// <summary>
		/// The boxed types matter here. X10Unit becomes a byte, while DBGroup becomes an int so
		/// that ConvertToPanelGroupMaskFromDBGroup's is-int test accepts it.
		/// </summary>
		protected void SetToBlankSensor()
		{
			SensorID = "";
			Programmed		= false;
			X10Unit			= (byte)SENSOR_NULL0XFF_INT;
			DBGroup			= (int)SENSOR_NULL0XFF_INT;
			PanelGroupMask	= 0;
		}

		// Convert Database group # from form editor to panel group bit mask
		protected bool ConvertToPanelGroupMaskFromDBGroup()
		{
			// Returns false, leaving the mask unchanged, when DBGroup is not a boxed int; a byte
			// or long value fails this test.
			if(DBGroup is int)
			{
				// 0xff marks an unassigned group, which maps to an empty mask.
				if(Convert.ToInt32(DBGroup) == SENSOR_NULL0XFF_INT)
				{
					PanelGroupMask = 0;
					return true;
				}

				PanelGroupMask = 0;
				// The mask is reset first, so a missing key leaves it at 0 and returns false. For
				// example, group 3 gives mask 752.
				bool result = m_GroupTranslator.ContainsKey(Convert.ToInt32(DBGroup));
				if(result)
				{
					PanelGroupMask = m_GroupTranslator[Convert.ToInt32(DBGroup)];
					return true;
				}
			}
			return false;
		}

		// Convert panel group bit mask to Database group # for form editor
		protected void ConvertToDBGroupFromPanelGroupMask()
		{
			// The mask is checked for an error value first, so that an error spreads to the other
			// fields instead of reaching the type test.
			if(false == VariantTools.VariantIsSerializableError(PanelGroupMask))
			{
				if(PanelGroupMask is int)
				{
					// If the search below finds no match, the group stays 0xff, the unassigned
					// value.
					DBGroup = (int)SENSOR_NULL0XFF_INT;
					int GroupTest = Convert.ToInt32(PanelGroupMask);
					
					// This is a linear search by value. Mask 752 gives group 3, and mask 0 gives
					// 0xff.
					foreach(var U in m_GroupTranslator)
					{
						if(U.Value == GroupTest)
						{
							DBGroup = U.Key;
							break;
						}
					}
				}
				else
				{
					// A mask that is not an int blanks the whole sensor, which also sets
					// Programmed back to false after the caller set it to true.
					SetToBlankSensor();
					return;
				}
			}
			else
			{
				AssignErrorCode(PanelGroupMask);
			}
			return;
		}
		#endregion
	}
	#endregion

	#region CSimon2Event
	/// <summary>
	/// Holds one schedule event's fields as untyped values. It checks them in a fixed order and
	/// either keeps them, resets all of them to a null event, or copies an error value into every
	/// field.
	/// </summary>
	public class CSimon2Event
	{
		#region CSimon2Event class constants
		/// <summary>
		/// These are event-description codes. For the ten codes from OPENRPT onward,
		/// CheckIfUserExists keeps the user number.
		/// </summary>
		protected byte EVENT_NULLZERO_BYTE					= 0x00;
		protected byte EVENT_SIMON_OPENRPT					= 0x54;
		protected byte EVENT_SIMON_CLOSERPT					= 0x55;
		protected byte EVENT_SIMON_DURESSALARM				= 0x56;
		protected byte EVENT_SIMON_FORCEDARM					= 0x57;
		protected byte EVENT_SIMON_EXITERROR					= 0x66;
		protected byte EVENT_SIMON_RECENTCLOSING				= 0x67;
		protected byte EVENT_SIMON_WALKTESTBEGIN				= 0x68;
		protected byte EVENT_SIMON_WALKTESTEND				= 0x69;
		protected byte EVENT_SIMON_STARTPROGRAMMODE			= 0x6c;
		protected byte EVENT_SIMON_ENDPROGRAMMODE			= 0x6d;
		protected const byte SENSOR_CHANNELDATACANCEL_BYTE			= 0x03;
		protected const byte SENSOR_EVENTDESCAUXPANIC_BYTE			= 0x19;
		protected const byte SENSOR_EVENTDESCALARMCANCEL_BYTE		= 0x21;
		#endregion
		#region CSimon2Event class members
		/// <summary>
		/// All six fields start as null, and each starts null again for every new event built by
		/// the parser.
		/// </summary>
		protected object m_EventDesc		= null;
		protected object m_SensorAction		= null;
		protected object m_CSReport		= null;
		protected object m_DayOfWeek		= null;
		protected object m_Time			= null;
		protected object m_UserNumber		= null;
		#endregion

		public CSimon2Event()
		{
			m_EventDesc=null;
			m_SensorAction=null;
			m_CSReport=null;
			m_DayOfWeek=null;
			m_Time=null;
			m_UserNumber=null;
		}

		public object EventDesc
		{
			set
			{
				m_EventDesc = value;
			}
			get
			{
				return m_EventDesc;
			}
		}

		public object SensorAction
		{
			set
			{
				m_SensorAction = value;
			}
			get
			{
				return m_SensorAction;
			}
		}

		public object CSReport
		{
			set
			{
				m_CSReport = value;
			}
			get
			{
				return m_CSReport;
			}
		}

		public object DayOfWeek
		{
			set
			{
				m_DayOfWeek = value;
			}
			get
			{
				return m_DayOfWeek;
			}
		}

		public object Time
		{
			set
			{
				m_Time = value;
			}
			get
			{
				return m_Time;
			}
		}

		public object UserNumber
		{
			set
			{
				m_UserNumber = value;
			}
			get
			{
				return m_UserNumber;
			}
		}

		/// <summary>
		/// The checks run in order: Time, then EventDesc, then SensorAction, then UserNumber, then
		/// CSReport and DayOfWeek. A failed Time or EventDesc check stops the chain after it sets
		/// the null or error state.
		/// </summary>
		public void ConvertEventPanelValuesToDatabaseValues()
		{
			if(CalculateEventTime())
			{
				if(VariantTools.VariantIsUsable(EventDesc))
				{
					if((EventDesc is byte) && CalculateEventSensorAction())
					{
						// Runs only after CalculateEventSensorAction has confirmed that
						// SensorAction is a byte, so both Convert.ToByte calls below see bytes.
						CheckAndChangeAlarmCancelEvent();
						if(CheckIfUserExists())
						{
							// The CSReport and DayOfWeek checks both run. If CSReport is not a
							// bool, the event is nulled, and that sets DayOfWeek to byte 0, so the
							// DayOfWeek check then passes unchanged.
							if(VariantTools.VariantIsSerializableError(CSReport))
							{
								ChangeToEventError(CSReport);
							}
							else if(false == VariantTools.VariantIsBool(CSReport))
							{
								ChangeToNullEvent();
							}

							if(VariantTools.VariantIsSerializableError(DayOfWeek))
							{
								ChangeToEventError(DayOfWeek);
							}
							else if(false == VariantTools.VariantIsByte(DayOfWeek))
							{
								ChangeToNullEvent();
							}
						}
					}
				}
				else if(VariantTools.VariantIsSerializableError(EventDesc))
				{
					ChangeToEventError(EventDesc);
				}
				else
				{
					ChangeToNullEvent();
				}
			}
		}

		public void ConvertEventDatbaseValuesToPanelValues()
		{
		}
		#region CSimon2Event class implementation methods
		/// <summary>
		/// Returns true only for a usable byte. Any other value nulls the event or spreads an
		/// error, and returns false.
		/// </summary>
		private bool CalculateEventSensorAction()
		{
			if(VariantTools.VariantIsUsable(SensorAction))
			{
				if(SensorAction is byte)
				{
					return true;
				}
				else
				{
					ChangeToNullEvent();
				}
			}
			else if(VariantTools.VariantIsSerializableError(SensorAction))
			{
				ChangeToEventError(SensorAction);
			}
			else
			{
				ChangeToNullEvent();
			}
			return false;
		}

		/// <summary>
		/// A usable, non-blank Time passes. A blank string or an unusable value nulls the event,
		/// and an error value spreads to every field.
		/// </summary>
		private bool CalculateEventTime()
		{
			if(VariantTools.VariantIsUsable(Time))
			{
				if(VariantTools.VariantIsBlankString(Time))
				{
					ChangeToNullEvent();
				}
				else
				{
					return true;
				}
			}
			else if(VariantTools.VariantIsSerializableError(Time))
			{
				ChangeToEventError(Time);
			}
			else
			{
				ChangeToNullEvent();
			}
			return false;
		}

		/// <summary>
		/// Every field is reset to a typed null: zero bytes, false for CSReport and the null date
		/// from DateTools for Time.
		/// </summary>
		private void ChangeToNullEvent()
		{
			Time			= DateTools.ConvertToNullDateTime();
			SensorAction	= EVENT_NULLZERO_BYTE;
			CSReport		= false;
			UserNumber		= EVENT_NULLZERO_BYTE;
			EventDesc		= EVENT_NULLZERO_BYTE;
			DayOfWeek		= EVENT_NULLZERO_BYTE;
		}

		/// <summary>
		/// A byte user number passes, but it is zeroed unless the event code is one of the ten
		/// listed codes. For example, code 0x54 keeps its user number, while code 0x19 sets it to
		/// 0.
		/// </summary>
		private bool CheckIfUserExists()
		{
			if(VariantTools.VariantIsUsable(UserNumber))
			{
				if(UserNumber is byte)
				{
					if((Convert.ToByte(EventDesc) != EVENT_SIMON_OPENRPT)			&&		// 0x54
						(Convert.ToByte(EventDesc) != EVENT_SIMON_CLOSERPT)			&&		// 0x55
						(Convert.ToByte(EventDesc) != EVENT_SIMON_DURESSALARM)			&& 	// 0x56
						(Convert.ToByte(EventDesc) != EVENT_SIMON_FORCEDARM)			&& 	// 0x57
						(Convert.ToByte(EventDesc) != EVENT_SIMON_EXITERROR)			&&		// 0x66
						(Convert.ToByte(EventDesc) != EVENT_SIMON_RECENTCLOSING)		&&		// 0x67
						(Convert.ToByte(EventDesc) != EVENT_SIMON_WALKTESTBEGIN)		&&		// 0x68
						(Convert.ToByte(EventDesc) != EVENT_SIMON_WALKTESTEND)			&&		// 0x69
						(Convert.ToByte(EventDesc) != EVENT_SIMON_STARTPROGRAMMODE)	&&		// 0x6c
						(Convert.ToByte(EventDesc) != EVENT_SIMON_ENDPROGRAMMODE))				// 0x6d
					{
						UserNumber = EVENT_NULLZERO_BYTE;
					}
					return true;
				}
				else
				{
					ChangeToNullEvent();
				}
			}
			else if(VariantTools.VariantIsSerializableError(UserNumber))
			{
				ChangeToEventError(UserNumber);
			}
			else
			{
				ChangeToNullEvent();
			}
			return false;
		}

		/// <summary>
		/// The same error object goes into all six fields, so later write-back sends that error to
		/// every key present.
		/// </summary>
		private void ChangeToEventError(object errorobj)
		{
			DayOfWeek			= errorobj;
			SensorAction = errorobj;
			CSReport		= errorobj;
			UserNumber		= errorobj;
			EventDesc	= errorobj;
			Time			= errorobj;
		}

		private void CheckAndChangeAlarmCancelEvent()
		{
			// An event described as an aux panic whose sensor action is the cancel value becomes
			// an alarm-cancel event. Any other pair stays as it is.
			if((SENSOR_EVENTDESCAUXPANIC_BYTE == Convert.ToByte(EventDesc)) && (SENSOR_CHANNELDATACANCEL_BYTE == Convert.ToByte(SensorAction)))
			{
				EventDesc = SENSOR_EVENTDESCALARMCANCEL_BYTE;
			}
		}
		#endregion
	}
	#endregion
	#endregion ////////////////////////////////////////////////////////////////////////////////////
}
}
