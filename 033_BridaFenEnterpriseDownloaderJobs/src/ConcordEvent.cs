/*
 * Holds one panel event as loosely typed fields and rewrites the values read from the panel into
 * the forms the database expects. ConvertEventPanelValuesToDatabaseValues is the entry point: it
 * checks Desc, Source, Partition, Time and Date in that order. From what it finds, it either turns
 * the record into a null event, copies an error object across it, or runs the conversion helpers
 * in a fixed sequence. Subclasses join in through the virtual hooks CalculateEventDescForDatabase
 * and CorrectArmingLevelChangeEvent, which here accept every event and change nothing. All the
 * helpers read and write the same fields, so each step sees what the earlier ones left.
 */
using System;
using Microsoft.Win32;
using RemotingJobServer;


namespace BridaFen.Enterprise.Downloader.Jobs.JobParser
{
    public class ConcordEvent
    {
        protected const string EVENT_PRIMARY_SYSTEM_TROUBLE					= "F0";
        protected const string EVENT_PRIMARY_INSTALLER_PROG					= "F1";
        protected const string EVENT_PRIMARY_USER_PROG						= "F2";
        protected const string EVENT_PRIMARY_DOWNLOADER_PROG				= "F3";
        protected const string EVENT_PRIMARY_PHONE_RESTORAL					= "F4";
        protected const string EVENT_PRIMARY_EVENTBUFF_VIEW					= "F5";
        protected const string EVENT_PRIMARY_ARMING							= "F8";
        protected const string EVENT_PRIMARY_NULL							= "FF";

        protected const string EVENT_SYSTEM_TROUBLE_SWINGER_BYPASS			= "F003";
        protected const string EVENT_PHONE_TEST								= "60";
        protected const string EVENT_AC_POWER_FAIL_RESTORE					= "61";
        protected const string EVENT_CPU_BATTERY							= "62";
        protected const string EVENT_AUTO_PHONE_TEST						= "63";
        protected const string EVENT_REPEATER_JAM							= "64";
        protected const string EVENT_REPEATER_JAM_END						= "51";
        protected const string EVENT_REPEATER_JAM_RESTORAL_END				= "50";
        protected const string EVENT_PHONE_FAIL                             = "66";
        protected const string EVENT_TWO_TRIP_ERROR							= "68";
        protected const string EVENT_ANTENNA_TAMPER							= "6A";
        protected const string EVENT_BUS_FAILURE_END						= "12";
        protected const string EVENT_BUS_FAILURE_END_THIRTEEN				= "13";


        protected const int EVENT_SENSOR_ACTION_RESTORALS					= 16;
        protected const int EVENT_SENSOR_ACTION_TROUBLERESTORALS			= 96;
        protected const int EVENT_SENSOR_ACTION_LOWBATTRESTORALS			= 112;
        protected const int EVENT_SENSOR_ACTION_BYPASS						= 48;
        protected const int EVENT_SENSOR_ACTION_UNBYPASS					= 56;
        protected const int EVENT_SENSOR_ACTION_ALARM						= 17;
        protected const int EVENT_SENSOR_ACTION_CANCEL						= 24;
        protected const int EVENT_SENSOR_ACTION_LOWBATT						= 20;
        protected const int EVENT_SENSOR_ACTION_TAMPER0						= 80;
        protected const int EVENT_SENSOR_ACTION_TAMPER						= 81;
        protected const int EVENT_SENSOR_ACTION_SUPERVISORY					= 18;
        protected const int EVENT_SENSOR_ACTION_TROUBLE						= 22;

        protected const byte EVENT_CON_SOURCE_WIRELESS_SENSOR_START			= 128;
        protected const int EVENT_PRIMARY_ARMING_DECIMAL					= 248;
        protected const int EVENT_CONEXP_USER_KEYSWITCH						= 98;
        protected const int EVENT_CON_TWO_TRIP_ERROR						= 26641;
        /// <summary>
        /// ChangeToNullEvent uses these boxed as byte or as int, so after a null event Partition,
        /// SensorNumber and Source hold bytes while Desc, CurrArmLevel and UserNumber hold ints.
        /// </summary>
        protected const byte EVENT_NULLZERO_BYTE							= 0;
        protected const int EVENT_NULLZERO_INT								= 0;
        protected const byte EVENT_NULL0XFF_BYTE							= 0xFF;
        protected const int EVENT_NULL0XFF_INT								= 0xFF;

        /// <summary>
        /// These fields are typed object so each can hold a raw panel value, a converted database
        /// value, or an error object, which the conversion tells apart through VariantTools.
        /// </summary>
        protected object m_Index;
        protected object m_Date;
        protected object m_Time;
        protected object m_SensorNumber;
        protected object m_SensorAction;
        protected object m_UserNumber;
        protected object m_Source;
        protected object m_PrevArmLevel;
        protected object m_CurrArmLevel;
        protected object m_Desc;
        protected object m_Partition;
        /// <summary>
        /// Zero here means the count was never set, and the SensorCount getter relies on that.
        /// </summary>
        protected int m_SensorCount;

        public ConcordEvent()
        {
            m_Index = null;
            m_Date = null;
            m_Time = null;
            m_SensorNumber = null;
            m_SensorAction = null;
            m_UserNumber = null;
            m_Source = null;
            m_PrevArmLevel = null;
            m_CurrArmLevel = null;
            m_Desc = null;
            m_Partition = null;
            m_SensorCount = 0;
        }

        /// <summary>
        /// Reading throws while the stored count is 0, so a caller must set a nonzero count first;
        /// setting 0 puts it back into the unset state.
        /// </summary>
        public int SensorCount
        {
            get
            {
                if (m_SensorCount == 0)
                {
                    throw new ArgumentException("ConcordEventParser::GetSensorCount Count never Set");
                }
                return m_SensorCount;
            }
            set
            {
                m_SensorCount = value;
            }
        }
        public object Index
        {
            get { return this.m_Index; }
            set { this.m_Index = value; }
        }
        public object Date
        {
            get { return this.m_Date; }
            set { this.m_Date = value; }
        }
        public object Time
        {
            get { return this.m_Time; }
            set { this.m_Time = value; }
        }
        public object Desc
        {
            get { return this.m_Desc; }
            set { this.m_Desc = value; }
        }
        public object SensorNumber
        {
            get { return this.m_SensorNumber; }
            set { this.m_SensorNumber = value; }
        }
        public object SensorAction
        {
            get { return this.m_SensorAction; }
            set { this.m_SensorAction = value; }
        }
        public object UserNumber
        {
            get { return this.m_UserNumber; }
            set { this.m_UserNumber = value; }
        }
        public object Source
        {
            get { return this.m_Source; }
            set { this.m_Source = value; }
        }
        public object CurrArmLevel
        {
            get { return this.m_CurrArmLevel; }
            set { this.m_CurrArmLevel = value; }
        }
        public object PrevArmLevel
        {
            get { return this.m_PrevArmLevel; }
            set { this.m_PrevArmLevel = value; }
        }
        public object Partition
        {
            get { return this.m_Partition; }
            set { this.m_Partition = value; }
        }
        /// <summary>
        /// Change the panel value of the events to the correct value for the database.
        /// </summary>
        public virtual void ConvertEventPanelValuesToDatabaseValues()
        {
            // A Desc that is not a string leaves the record unchanged, unless
            // VariantIsSerializableError accepts it.
            if (Desc is string)
            {
                // A blank Desc turns the event into a null event before Source or Partition are
                // looked at.
                if (VariantTools.VariantIsBlankString(Desc)) //Event has no code and therefore, no description.
                {
                    ChangeToNullEvent();
                }
                else if (VariantTools.VariantIsUsable(Source))
                {
                    {
                        if (VariantTools.VariantIsUsable(Partition))
                        {
                            // Only a Partition boxed as byte is recalculated; any other usable
                            // value passes through as it is.
                            if (Partition is byte)
                            {
                                byte partition = Convert.ToByte(Partition);
                                // The ref parameter updates the local copy, so the result must be
                                // stored back into Partition on the next line.
                                ConcordBytePartition.CalculatePartitionForDB(ref partition);
                                Partition = partition;
                            }
                            // Both stamps must be usable before conversion. Otherwise an error in
                            // Time wins over one in Date, and if neither is an error the record is
                            // left as it stands.
                            if (VariantTools.VariantIsUsable(Time) && VariantTools.VariantIsUsable(Date))
                            {
                                // The hook lets a subclass reject an event; a false result makes
                                // it a null event instead of converting it.
                                if (CalculateEventDescForDatabase()) //only convert numerical events.
                                {
                                    // Date is merged first because ConcatenateDateAndTime may null
                                    // the event, which sets Desc to the int 0xFF. The string check
                                    // below then skips the hex parse.
                                    ConcatenateDateAndTime();
                                    if (Desc is string)
                                    {
                                        ConvertDescFromHexToInt();
                                    }
                                    // This runs after the hex step, so an override sees Desc as an
                                    // int whenever that step ran.
                                    CorrectArmingLevelChangeEvent();
                                    ChangeUserNumToInt();
                                }
                                else
                                {
                                    ChangeToNullEvent();
                                }
                            }
                            else if (VariantTools.VariantIsSerializableError(Time))
                            {
                                ChangeToEventError(Time);
                            }
                            else if (VariantTools.VariantIsSerializableError(Date))
                            {
                                ChangeToEventError(Date);
                            }
                        }
                        else if (VariantTools.VariantIsSerializableError(Partition))
                        {
                            ChangeToEventError(Partition);
                        }
                    }    
                }
                else if (VariantTools.VariantIsSerializableError(Source))
                {
                    // A Source error is spread over the record only when Desc was a non-blank
                    // string.
                    ChangeToEventError(Source);
                }    
            }
            else if (VariantTools.VariantIsSerializableError(Desc))
            {
                ChangeToEventError(Desc);
            }
        }
        /// <summary>
        /// Change the database values of the events to the correct value for the panel.
        /// </summary>
        protected virtual void ConvertEventDatbaseValuesToPanelValues()
        {
        }
        /// <summary>
        /// The base version accepts every event, so it never sends the conversion down the
        /// null-event branch.
        /// </summary>
        protected virtual bool CalculateEventDescForDatabase()
        {
            return true;
        }
        protected virtual void CorrectArmingLevelChangeEvent()
        {
        }
        /// <summary>
        /// Parses Desc's text as base 16, so "6A" becomes 106 and "F8" becomes 248, the value of
        /// EVENT_PRIMARY_ARMING_DECIMAL. Text that is not hex makes Convert.ToInt32 throw a
        /// FormatException.
        /// </summary>
        protected void ConvertDescFromHexToInt()
        {
            int temp = Convert.ToInt32(Desc.ToString(), 16);
            Desc = temp;
        }
        /// <summary>
        /// Resets the event to fixed empty values: Desc and UserNumber become int 255, Source byte
        /// 255, Partition and SensorNumber byte 0, and the arming levels and SensorAction int 0.
        /// Index and Time are not touched.
        /// </summary>
        protected void ChangeToNullEvent()
        {
            Date = DateTools.ConvertToNullDateTime();
            Desc = EVENT_NULL0XFF_INT;
            CurrArmLevel = EVENT_NULLZERO_INT;
            UserNumber = EVENT_NULL0XFF_INT;
            Partition = EVENT_NULLZERO_BYTE;
            PrevArmLevel = 0;
            SensorAction = 0;
            SensorNumber = EVENT_NULLZERO_BYTE;
            Source = EVENT_NULL0XFF_BYTE;
        }
        /// <summary>
        /// Puts the same error object into every field except Index and Time, so the error shows
        /// whichever of those fields is read later.
        /// </summary>
        protected void ChangeToEventError(object errorobj)
        {
            Date = errorobj;
            Desc = errorobj;
            CurrArmLevel = errorobj;
            UserNumber = errorobj;
            Partition = errorobj;
            PrevArmLevel = errorobj;
            SensorAction = errorobj;
            SensorNumber = errorobj;
            Source = errorobj;
        }

        /// <summary>
        /// Acts only when both Time and Date are boxed DateTime values; otherwise both are left
        /// untouched. Time's hour and minute are added to whatever time Date already holds, and the
        /// seconds are dropped. For example, Date at midnight plus Time 14:35:20 gives 14:35 that
        /// day.
        /// </summary>
        protected void ConcatenateDateAndTime()
        {
            if (Time is DateTime && Date is DateTime)
            {
                if (!DateTools.IsNullDateTime(Time) && !DateTools.IsNullDateTime(Date))
                {
                    DateTime date = Convert.ToDateTime(Date);
                    DateTime time = Convert.ToDateTime(Time);
                    date = date.AddHours(time.Hour);
                    date = date.AddMinutes(time.Minute);
                    Date = date;
                }
                else
                {
                    // A null date in either stamp turns the whole event into a null event, not
                    // just the date.
                    ChangeToNullEvent();
                }
            }
        }
        /// <summary>
        /// Converts a usable, non-null UserNumber that is not already an int, so a byte 5 becomes
        /// int 5. A string is parsed as decimal and throws if it does not parse.
        /// </summary>
        protected void ChangeUserNumToInt()
        {
            if (VariantTools.VariantIsUsable(UserNumber) && !VariantTools.VariantIsNull(UserNumber) && !(UserNumber is int))
            {
                UserNumber = Convert.ToInt32(UserNumber);
            }
        }
    }
}
