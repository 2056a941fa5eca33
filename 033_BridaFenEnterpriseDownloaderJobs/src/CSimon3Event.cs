/*
 * Holds one raw Simon3 panel event as loosely typed values and rewrites them in place into
 * database form. ConvertEventPanelValuesToDatabaseValues checks the date first, then the channel
 * data, the event description, the user number and the report. Each check either passes or
 * overwrites the fields, after which the chain stops. A field is overwritten either with a null
 * event (0xFF markers and a null date) or with the offending error object copied into every field.
 * On success Date no longer holds the raw day byte but a DateTime worked back from Time and the
 * days since power-up.
 */
using System;
using RemotingJobServer;

namespace BridaFen.Enterprise.Downloader.Jobs.JobParser
{
    public class CSimon3Event
    {// Simon3 specific events 
        /// <summary>
        /// Event-description codes compared against EventDesc; the open and close report through
        /// end-program-mode codes are the ones whose user number CheckIfUserExists keeps.
        /// </summary>
        protected const byte EVENT_SIMON_SENSOR1 = 1;
        protected const byte EVENT_SIMON_SENSOR40 = 40;
        protected const byte EVENT_SIMON_ALARMCANCELLED = 45;

        protected const byte EVENT_SIMON_OPENRPT = 84;
        protected const byte EVENT_SIMON_CLOSERPT = 85;
        protected const byte EVENT_SIMON_DURESSALARM = 86;
        protected const byte EVENT_SIMON_FORCEDARM = 87;

        protected const byte EVENT_SIMON_COMMFAIL = 96;
        protected const byte EVENT_SIMON_EXITERROR = 102;
        protected const byte EVENT_SIMON_RECENTCLOSING = 103;
        protected const byte EVENT_SIMON_WALKTESTBEGIN = 104;
        protected const byte EVENT_SIMON_WALKTESTEND = 105;
        protected const byte EVENT_SIMON_LINECUT = 107;
        protected const byte EVENT_SIMON_STARTPROGRAMMODE = 108;
        protected const byte EVENT_SIMON_ENDPROGRAMMODE = 109;
        protected const byte EVENT_SIMON_NETWORKFAILURERESTORAL = 114;

        protected const byte EVENT_SIMON_FIRE_PANIC = 131;
        protected const byte EVENT_SIMON_POLICE_PANIC = 171;
        protected const byte EVENT_SIMON_EMERGENCY_PANIC = 211;

        // Convent Nulls to FF
        protected const byte SENSOR_NULL0XFF_BYTE = 255;

        // Remap for Simon XT event cancelled
        protected const byte SENSOR_CHANNELDATACANCEL_BYTE = 3;
        /// <summary>
        /// An EventDesc of 25 together with ChannelData 3 is rewritten to 33 by
        /// CheckAndChangeAlarmCancelEvent.
        /// </summary>
        protected const byte SENSOR_EVENTDESCAUXPANIC_BYTE = 25;
        protected const byte SENSOR_EVENTDESCALARMCANCEL_BYTE = 33;

        protected int m_Index;
        /// <summary>
        /// Each value is an Object so it can hold a usable value, a serializable error or nothing,
        /// as tested through VariantTools; the conversion methods replace these values in place.
        /// </summary>
        protected Object m_EventDesc;
        protected Object m_ChannelData;
        protected Object m_CSReport;
        protected Object m_Date;
        protected Object m_DateHighDays;
        protected Object m_Time;
        protected Object m_UserNumber;
        protected Object m_DaysSincePowerUp;

        /// <summary>
        /// Every value starts null, so the panel values must be set through the properties before
        /// converting.
        /// </summary>
        public CSimon3Event()
        {
            m_Index = 0;
            m_EventDesc = null;
            m_ChannelData = null;
            m_CSReport = null;
            m_Date = null;
            m_DateHighDays = null;
            m_Time = null;
            m_UserNumber = null;
            m_DaysSincePowerUp = null;
        }

        public int Index
        {
            get { return m_Index; }
            set { m_Index = value; }
        }

        public Object DaysSincePowerUp
        {
            get { return m_DaysSincePowerUp; }
            set { m_DaysSincePowerUp = value; }
        }

        public Object EventDesc
        {
            get { return m_EventDesc; }
            set { m_EventDesc = value; }
        }

        public Object ChannelData
        {
            get { return m_ChannelData; }
            set { m_ChannelData = value; }
        }

        /// <summary>
        /// Packs the channel byte into a small type code: bit 7 moves down to bit 3 and bits 0 to 2
        /// are kept, so 0x85 gives 0x08 | 0x05 = 13. A non-byte ChannelData yields 0.
        /// </summary>
        public byte ChannelDataEventType
        {
            get
            {
                byte eventchanneltype = 0;
                if (ChannelData is byte)
                {
                    eventchanneltype = Convert.ToByte(ChannelData);
                    eventchanneltype = (byte)(((eventchanneltype & 0x80) >> 4) | (eventchanneltype & 0x7));
                }
                return eventchanneltype;
            }
        }

        public Object CSReport
        {
            get { return m_CSReport; }
            set { m_CSReport = value; }
        }

        public Object Date
        {
            get { return m_Date; }
            set { m_Date = value; }
        }

        public Object DateHighDays
        {
            get { return m_DateHighDays; }
            set { m_DateHighDays = value; }
        }

        public Object Time
        {
            get { return m_Time; }
            set { m_Time = value; }
        }

        public Object UserNumber
        {
            get { return m_UserNumber; }
            set { m_UserNumber = value; }
        }

        /// <summary>
        /// Each step below returns false after it has already nulled or errored the fields, so a
        /// failure skips the later steps. CSReport is only inspected for an error and is otherwise
        /// left as set.
        /// </summary>
        public virtual void ConvertEventPanelValuesToDatabaseValues()
        {
            // All Simon3 events convert the same
            // Calculate the Event Date
            if (CalculateEventDate())
            {
                // Calculate the channel data
                if (CalculateEventChannelData() == true)
                {
                    // Check the event description
                    if (VariantTools.VariantIsUsable(EventDesc))
                    {
                        // The alarm-cancel remap runs before the user check, so the user check
                        // sees the remapped code; 33 is not in its keep list, so the user number
                        // is then reset to 0xFF.
                        if (EventDesc is byte)
                        {
                            CheckAndChangeAlarmCancelEvent();
                            // Check the User Number
                            // Also Reset the User Number to FF if this is not a user number event.
                            // See device map for the complete list of User Number events.
                            if (CheckIfUserExists())
                            {
                                // Report
                                if (VariantTools.VariantIsSerializableError(CSReport))
                                {
                                    ChangeToEventError(CSReport);
                                }
                            }
                        }
                        else
                        {
                            ChangeToNullEvent();
                        }
                    }
                    else if (VariantTools.VariantIsSerializableError(EventDesc))
                    {
                        ChangeToEventError(EventDesc);
                    }
                    else
                    {
                        ChangeToNullEvent();
                    }
                }
            }
        }

        /// <summary>
        /// Empty in this class; being virtual, a derived class may override it.
        /// </summary>
        public virtual void ConvertEventDatbaseValuesToPanelValues()
        {

        }

        /// <summary>
        /// Returns true only when ChannelData is a byte. Otherwise it nulls the event, or spreads a
        /// serializable error, and returns false.
        /// </summary>
        protected Boolean CalculateEventChannelData()
        {
            if (VariantTools.VariantIsUsable(ChannelData))
            {
                if (ChannelData is byte)
                {
                    return true;
                }
                else
                {
                    ChangeToNullEvent();
                }
            }
            else if (VariantTools.VariantIsSerializableError(ChannelData))
            {
                ChangeToEventError(ChannelData);
            }
            else
            {
                ChangeToNullEvent();
            }
            return false;
        }

        /// <summary>
        /// Days are combined as DateHighDays shifted left three bits OR Date. For example, 2 and 5
        /// give 16 | 5 = 21. With DaysSincePowerUp 100 the difference is 79, and Date becomes Time
        /// minus 79 days. If days exceeds DaysSincePowerUp the span is negative and the result
        /// moves later than Time.
        /// </summary>
        protected virtual Boolean CalculateEventDate()
        {
            // Both date parts must be usable; otherwise an error in DateHighDays takes precedence
            // over one in Date.
            if (VariantTools.VariantIsUsable(Date) && VariantTools.VariantIsUsable(DateHighDays))
            {
                if (DateHighDays is byte && Date is byte)
                {
                    Int32 days = Convert.ToInt32(DateHighDays) << 3;
                    // OR rather than add, so any Date bits above the low three merge with the
                    // shifted high part.
                    days |= Convert.ToInt32(Date);

                    if (VariantTools.VariantIsUsable(DaysSincePowerUp))
                    {
                        if (DaysSincePowerUp is Int32)
                        {
                            Int32 daysdiff = Convert.ToInt32(DaysSincePowerUp) - days;
                            TimeSpan elapsedTime = new TimeSpan(daysdiff, 0, 0, 0, 0);

                            if (VariantTools.VariantIsUsable(Time))
                            {
                                // A blank string counts as usable, so it is rejected here before
                                // the DateTime type test.
                                if (VariantTools.VariantIsBlankString(Time))
                                {
                                    ChangeToNullEvent();
                                }
                                else
                                {
                                    if (Time is DateTime)
                                    {
                                        DateTime date = Convert.ToDateTime(Time);
                                        date = date.Subtract(elapsedTime);
                                        // Overwrites the raw day byte with the computed DateTime;
                                        // calling this again would fail the byte test and null the
                                        // event.
                                        Date = date;
                                        return true;
                                    }
                                    else
                                    {
                                        ChangeToNullEvent();
                                    }
                                }
                            }
                            else if (VariantTools.VariantIsSerializableError(Time))
                            {
                                ChangeToEventError(Time);
                            }
                            else
                            {
                                ChangeToNullEvent();
                            }
                        }
                        else
                        {
                            ChangeToNullEvent();
                        }
                    }
                    else if (VariantTools.VariantIsSerializableError(DaysSincePowerUp))
                    {
                        ChangeToEventError(DaysSincePowerUp);
                    }
                    else
                    {
                        ChangeToNullEvent();
                    }
                }
                else
                {
                    ChangeToNullEvent();
                }
            }
            else if (VariantTools.VariantIsSerializableError(DateHighDays))
            {
                ChangeToEventError(DateHighDays);
            }
            else if (VariantTools.VariantIsSerializableError(Date))
            {
                ChangeToEventError(Date);
            }
            else
            {
                ChangeToNullEvent();
            }
            return false;
        }
        
        /// <summary>
        /// The 135 channel value gives ChannelDataEventType 8 | 7 = 15 on a nulled event. Each call
        /// also writes the current stack trace to the trace output.
        /// </summary>
        protected void ChangeToNullEvent()
        {
            Date = DateTools.ConvertToNullDateTime();
            ChannelData = Convert.ToByte(135);
            CSReport = false;
            UserNumber = SENSOR_NULL0XFF_BYTE;
            EventDesc = SENSOR_NULL0XFF_BYTE; 

            //Resets the panel events to 0xFF;
            System.Diagnostics.Trace.WriteLine("Simon3EventParser.ChangeToNullEvent(): " + (new System.Diagnostics.StackTrace()).ToString());
        }

        /// <summary>
        /// Returns true whenever UserNumber is a byte, whether or not it was reset. EventDesc is
        /// assumed to convert to a byte, which holds when called from
        /// ConvertEventPanelValuesToDatabaseValues after its byte test. For example, EventDesc 84
        /// keeps the user number, while EventDesc 1 turns it into 0xFF.
        /// </summary>
        protected virtual Boolean CheckIfUserExists()
        {
            if (VariantTools.VariantIsUsable(UserNumber))
            {
                if (UserNumber is byte)
                {
                    //Resets the non-user events back to 0xFF;
                    if (Convert.ToByte(EventDesc) != EVENT_SIMON_OPENRPT &&
                        Convert.ToByte(EventDesc) != EVENT_SIMON_CLOSERPT &&
                        Convert.ToByte(EventDesc) != EVENT_SIMON_DURESSALARM &&
                        Convert.ToByte(EventDesc) != EVENT_SIMON_FORCEDARM &&
                        Convert.ToByte(EventDesc) != EVENT_SIMON_EXITERROR &&
                        Convert.ToByte(EventDesc) != EVENT_SIMON_RECENTCLOSING &&
                        Convert.ToByte(EventDesc) != EVENT_SIMON_WALKTESTBEGIN &&
                        Convert.ToByte(EventDesc) != EVENT_SIMON_WALKTESTEND &&
                        Convert.ToByte(EventDesc) != EVENT_SIMON_STARTPROGRAMMODE &&
                        Convert.ToByte(EventDesc) != EVENT_SIMON_ENDPROGRAMMODE)
                    {
                        UserNumber = SENSOR_NULL0XFF_BYTE;
                    }
                    return true;
                }
                else
                {
                    ChangeToNullEvent();
                }
            }
            else if (VariantTools.VariantIsSerializableError(UserNumber))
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
        /// The same error object goes into every field, including Date, so downstream code sees the
        /// error wherever it looks.
        /// </summary>
        protected void ChangeToEventError(Object errorobj)
        {
            Date = errorobj;
            ChannelData = errorobj;
            CSReport = errorobj;
            UserNumber = errorobj;
            EventDesc = errorobj;
        }

        /// <summary>
        /// Relies on both EventDesc and ChannelData already being bytes, which the earlier checks
        /// in the conversion chain ensure.
        /// </summary>
        protected virtual void CheckAndChangeAlarmCancelEvent()
        {
            if (SENSOR_EVENTDESCAUXPANIC_BYTE == Convert.ToByte(EventDesc) && SENSOR_CHANNELDATACANCEL_BYTE == Convert.ToByte(ChannelData))
            {
                EventDesc = SENSOR_EVENTDESCALARMCANCEL_BYTE;
            }
        }
    }
}
