/*
 * Translates a raw hex event code held in Desc into a database description plus sensor, user and
 * arming-level fields, for a panel variant that adds its own event codes to the ConcordEvent base.
 * CalculateEventDescForDatabase splits the code into two-character fields, picks a branch by the
 * first field, and writes the results back to the inherited properties at the end.
 * CorrectArmingLevelChangeEvent instead works on a numeric Desc and Source, moving a sensor
 * reference carried in Source into SensorNumber for arming-related and two-trip events.
 */
using System;
using BridaFen.Enterprise.Downloader.Jobs;
using VariantTools = RemotingJobServer.VariantTools;
namespace BridaFen.Enterprise.Downloader.Jobs.JobParser
{
    public class EuroConcordEvent : ConcordEvent
    {
        /// <summary>
        /// Two-character hex codes compared with the first field (primary) of the event string in
        /// CalculateEventDescForDatabase.
        /// </summary>
        protected const string EVENT_ECON_SENSOR_ANTENNA_TAMPER = "6A";
        protected const string EVENT_ECON_GROUND_FAULT = "69";
        protected const string EVENT_ECON_TOUCHPAD_TAMPER = "6B";
        protected const string EVENT_ECON_FREEZE = "6C";
        protected const string EVENT_ECON_NO_ACTIVITY = "6D";
        protected const string EVENT_ECON_FIRE_PANIC = "6E";
        protected const string EVENT_ECON_POLICE_PANIC = "6F";
        protected const string EVENT_ECON_AUXILARY_PANIC = "70";

        protected const string EVENT_ECON_OPEN_REPORT = "71";
        protected const string EVENT_ECON_CLOSE_REPORT = "72";
        protected const string EVENT_ECON_LATCHKEY_REPORT = "73";
        protected const string EVENT_ECON_DURESS_ALARM = "74";
        protected const string EVENT_ECON_FORCE_ARM = "75";
        protected const string EVENT_ECON_RECENT_CLOSING = "77";
        protected const string EVENT_ECON_SMOKE_DETECTOR_RESET = "84";

        /// <summary>
        /// Numeric forms of descriptions built in CalculateEventDescForDatabase, used when Desc
        /// holds an int: 113 is 0x71 and 114 is 0x72 (the open and close report codes), 29969 is
        /// 0x7511 (force-arm code followed by secondary "11") and 30481 is 0x7711.
        /// </summary>
        protected const int EVENT_ECON_OPEN_RPT_DECIMAL = 113;
        protected const int EVENT_ECON_CLOSE_RPT_DECIMAL = 114;
        protected const int EVENT_ECON_FORCE_ARM_DECIMAL = 29969;
        protected const int EVENT_ECON_AUTO_FORCE_ARM03_DECIMAL = 29955;
        protected const int EVENT_ECON_AUTO_FORCE_ARM13_DECIMAL = 29971;
        protected const int EVENT_ECON_RECENT_CLOSING_DECIMAL = 30481;
        public EuroConcordEvent()
            : base()
        { }
        /// <summary>
        /// Returns false only for a repeater-jam end event with an out-of-range sensor index; every
        /// other path returns true or throws on malformed input.
        /// </summary>
        protected override Boolean CalculateEventDescForDatabase()
        {
            string EventDescr = "";
            string CurrEvent;
            byte sensorNumber = Convert.ToByte(0);
            int armLevel = 0;
            int prevArmLevel = 0;
            int sensorAction = 0;
            string primaryEvent;
            string secondaryEvent;
            int userNum = 255;

            // Desc must hold at least six characters, read as fields at characters 0-1 (primary),
            // 2-3 (middle) and 4-5 (secondary); a shorter string makes Substring throw
            // ArgumentOutOfRangeException. Matches against the constants are exact string
            // comparisons, so letter case matters.
            CurrEvent = Desc.ToString();
            primaryEvent = CurrEvent.Substring(0, 2);
            secondaryEvent = CurrEvent.Substring(4, 2);

            if (primaryEvent == EVENT_PRIMARY_SYSTEM_TROUBLE)
            {
                EventDescr = EVENT_PRIMARY_SYSTEM_TROUBLE;
                EventDescr += CurrEvent.Substring(2, 2);
                if (EventDescr == EVENT_SYSTEM_TROUBLE_SWINGER_BYPASS)
                {
                    // The secondary field is a zero-based hex sensor index; adding one makes it
                    // one-based, so "04" gives sensor 5.
                    sensorNumber = Convert.ToByte(secondaryEvent, 16);
                    sensorNumber++;
                }
            }
            else if (primaryEvent == EVENT_PRIMARY_INSTALLER_PROG ||
                    primaryEvent == EVENT_PRIMARY_USER_PROG ||
                    primaryEvent == EVENT_PRIMARY_EVENTBUFF_VIEW)
            {
                EventDescr = primaryEvent;
                EventDescr += CurrEvent.Substring(2, 2);
                userNum = Convert.ToInt32(secondaryEvent, 16);
            }
            else if (primaryEvent == EVENT_PRIMARY_DOWNLOADER_PROG)
            {
                EventDescr = EVENT_PRIMARY_DOWNLOADER_PROG;
                EventDescr += CurrEvent.Substring(2, 2);
            }
            else if (primaryEvent == EVENT_PRIMARY_PHONE_RESTORAL)
            {
                EventDescr = EVENT_PRIMARY_PHONE_RESTORAL;
            }
            else if (primaryEvent == EVENT_PRIMARY_ARMING)
            {
                EventDescr = EVENT_PRIMARY_ARMING;
                // Each middle character is read as a single hex digit: a middle field of "13"
                // means the level changed from 1 to 3, and the secondary field gives the user.
                prevArmLevel = Convert.ToInt32(CurrEvent.Substring(2, 1), 16);
                armLevel = Convert.ToInt32(CurrEvent.Substring(3, 1), 16);
                userNum = Convert.ToInt32(secondaryEvent, 16);
            }
            else if (primaryEvent == EVENT_PRIMARY_NULL)
            {
                // This branch sets no fields, so after ChangeToNullEvent returns, the assignments
                // at the end still overwrite Desc with an empty string and reset the other
                // properties to their defaults.
                ChangeToNullEvent();
            }
            else if (primaryEvent == EVENT_PHONE_TEST || primaryEvent == EVENT_ECON_FORCE_ARM
                || primaryEvent == EVENT_ECON_RECENT_CLOSING)
            {
                // Here the user sits in the middle field and the description skips it: "750A11"
                // gives Desc "7511" and user 10.
                EventDescr = primaryEvent;
                EventDescr += secondaryEvent;
                userNum = Convert.ToInt32(CurrEvent.Substring(2, 2), 16);
            }
            else if (primaryEvent == EVENT_ECON_FIRE_PANIC || primaryEvent == EVENT_ECON_POLICE_PANIC ||
                primaryEvent == EVENT_ECON_AUXILARY_PANIC || primaryEvent == EVENT_ECON_DURESS_ALARM ||
                primaryEvent == EVENT_CPU_BATTERY || primaryEvent == EVENT_AUTO_PHONE_TEST ||
                primaryEvent == EVENT_TWO_TRIP_ERROR || primaryEvent == EVENT_ECON_FREEZE ||
                primaryEvent == EVENT_PHONE_FAIL || primaryEvent == EVENT_ECON_SMOKE_DETECTOR_RESET ||
                primaryEvent == EVENT_AC_POWER_FAIL_RESTORE || primaryEvent == EVENT_ECON_NO_ACTIVITY)
            {
                EventDescr = primaryEvent;
                EventDescr += secondaryEvent;
            }
            else if (primaryEvent == EVENT_ECON_TOUCHPAD_TAMPER && secondaryEvent != EVENT_BUS_FAILURE_END
                && secondaryEvent != EVENT_BUS_FAILURE_END_THIRTEEN)
            {
                EventDescr = primaryEvent;
                EventDescr += secondaryEvent;
            }
            else if (primaryEvent == EVENT_REPEATER_JAM &&
                (secondaryEvent == EVENT_REPEATER_JAM_END || secondaryEvent == EVENT_REPEATER_JAM_RESTORAL_END))
            {
                EventDescr = primaryEvent;
                EventDescr += secondaryEvent;
                // An out-of-range sensor index returns false before the final assignments, so no
                // property, Desc included, is changed.
                sensorNumber = Convert.ToByte(CurrEvent.Substring(2, 2), 16);
                if (sensorNumber < SensorCount && sensorNumber >= 0)
                    sensorNumber = (byte)(sensorNumber + 1);
                else
                    return false;
            }
            else if (primaryEvent == EVENT_ECON_OPEN_REPORT || primaryEvent == EVENT_ECON_CLOSE_REPORT ||
                primaryEvent == EVENT_ECON_LATCHKEY_REPORT)
            {
                // Desc keeps only the primary code; the user comes from the middle field and the
                // arm level from the last character, so "710A03" gives Desc "71", user 10, arm
                // level 3.
                EventDescr = primaryEvent;
                userNum = Convert.ToInt32(CurrEvent.Substring(2, 2), 16);
                armLevel = Convert.ToInt32(CurrEvent.Substring(5, 1), 16);
            }
            else
            {
                // Any other primary code is taken as a zero-based hex sensor index; a non-hex
                // primary field makes Convert.ToByte throw FormatException.
                byte sensorReportedEvent = Convert.ToByte(primaryEvent, 16);

                if (sensorReportedEvent < SensorCount && sensorReportedEvent >= 0)
                {
                    sensorNumber = (byte)(sensorReportedEvent + 1);
                    // Desc becomes the one-based sensor number as two uppercase hex digits, so
                    // index 0x09 yields "0A".
                    EventDescr = (sensorNumber).ToString("X2");
                    // The four characters after the sensor index form a bit field tested in a
                    // fixed priority order; the first matching test wins, and a second bit only
                    // chooses between two outcomes within that test. Example: "040041" gives
                    // sensor 5 and action bits 0x41, where 0x1 with 0x40 set yields tamper.
                    sensorAction = Convert.ToInt32(CurrEvent.Substring(2, 4), 16);
                    if ((sensorAction & 0x20) > 0)
                    {
                        if ((sensorAction & 0x8) > 0)
                            sensorAction = EVENT_SENSOR_ACTION_UNBYPASS;
                        else
                            sensorAction = EVENT_SENSOR_ACTION_BYPASS;
                    }
                    else if ((sensorAction & 0x1) > 0)
                    {
                        if ((sensorAction & 0x40) > 0)
                            sensorAction = EVENT_SENSOR_ACTION_TAMPER;
                        else
                            sensorAction = EVENT_SENSOR_ACTION_ALARM;
                    }
                    else if ((sensorAction & 0x4) > 0)
                    {
                        // Bit 0x2 means trouble only together with 0x4; on its own it reaches the
                        // supervisory test below.
                        if ((sensorAction & 0x2) > 0)
                            sensorAction = EVENT_SENSOR_ACTION_TROUBLE;
                        else
                            sensorAction = EVENT_SENSOR_ACTION_LOWBATT;
                    }
                    else if ((sensorAction & 0x2) > 0)
                    {
                        sensorAction = EVENT_SENSOR_ACTION_SUPERVISORY;
                    }
                    else if ((sensorAction & 0x2000) > 0)
                    {
                        sensorAction = EVENT_SENSOR_ACTION_RESTORALS;
                    }
                    else if ((sensorAction & 0x400) > 0)
                    {
                        sensorAction = EVENT_SENSOR_ACTION_CANCEL;
                    }
                    else if ((sensorAction & 0x100) > 0)
                        sensorAction = EVENT_SENSOR_ACTION_LOWBATTRESTORALS;
                    else
                        sensorAction = EVENT_SENSOR_ACTION_TROUBLERESTORALS;
                }
                else
                    EventDescr = CurrEvent.Substring(0, 6);
            }

            // Fields a branch did not parse keep the defaults set above: user 255, arm levels,
            // action and sensor 0.
            Desc = EventDescr;
            CurrArmLevel = armLevel;
            PrevArmLevel = prevArmLevel;
            UserNumber = userNum;
            SensorAction = sensorAction;
            SensorNumber = sensorNumber;
            return true;
        }

        protected override void CorrectArmingLevelChangeEvent()
        {
            // Acts only when Desc holds a boxed int; a string Desc, as used by
            // CalculateEventDescForDatabase, is left untouched.
            if (Desc is int)
            {
                int eventType = Convert.ToInt32(Desc);
                if (eventType == 248 ||
                    eventType == EVENT_ECON_OPEN_RPT_DECIMAL ||
                    eventType == EVENT_ECON_CLOSE_RPT_DECIMAL ||
                    eventType == EVENT_ECON_FORCE_ARM_DECIMAL ||
                    eventType == EVENT_ECON_AUTO_FORCE_ARM03_DECIMAL ||
                    eventType == EVENT_ECON_AUTO_FORCE_ARM13_DECIMAL ||
                    eventType == EVENT_ECON_RECENT_CLOSING_DECIMAL)
                {
                    if (Source is byte)
                    {
                        byte sourceByte = Convert.ToByte(Source);
                        // Source values from 128 to 128 plus SensorCount, both ends included,
                        // carry a zero-based sensor index offset by 128: Source 130 gives
                        // SensorNumber 3. Convert.ToByte throws OverflowException if SensorCount
                        // exceeds 255.
                        if (sourceByte >= 128 &&
                            sourceByte <= 128 + Convert.ToByte(SensorCount))
                        {
                            sourceByte -= 128;
                            SensorNumber = Convert.ToByte(sourceByte + 1);
                            // When the sensor comes from Source, a usable UserNumber is replaced
                            // with 255.
                            if (VariantTools.VariantIsUsable(UserNumber))
                                UserNumber = 255;
                        }
                    }
                }
                else if (eventType == EVENT_CON_TWO_TRIP_ERROR)
                {
                    // For two-trip errors, a zero-based index in Source below SensorCount moves
                    // into SensorNumber as a one-based value and Source is set to 255; this runs
                    // only when SensorNumber already holds a byte.
                    if (Source is byte)
                        if (Convert.ToInt32(Source) < SensorCount)
                            if (SensorNumber is byte)
                            {
                                SensorNumber = Convert.ToByte((byte)Source + 1);
                                Source = (byte)255;
                            }
                }
            }
        }
    }
}
