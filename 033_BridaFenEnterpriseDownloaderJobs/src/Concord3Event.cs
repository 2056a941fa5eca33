/*
 * Turns a raw hex event string held in Desc into a display code, arm levels, user number, sensor
 * number and sensor action, and writes each back to the inherited properties.
 * CalculateEventDescForDatabase routes on the first two hex characters, checking fixed group codes
 * first and otherwise treating them as a zero-based sensor index. CorrectArmingLevelChangeEvent
 * works on an integer form of Desc and moves a sensor index carried in Source into SensorNumber.
 * Both use the inherited SensorCount as the bound for sensor indexes.
 */
using System;
using RemotingJobServer;

namespace BridaFen.Enterprise.Downloader.Jobs.JobParser
{
    /// <summary>
    /// Adds Concord 3 group codes to those of ConcordEvent and overrides its two parsing hooks; it
    /// keeps no state beyond constants.
    /// </summary>
    public class Concord3Event : ConcordEvent
    {
        /// <summary>
        /// Two-character uppercase hex group codes compared with the first two characters of the
        /// event string; string equality is ordinal and case-sensitive, so a lowercase "6a" would
        /// not match.
        /// </summary>
        protected const string EVENT_CON3_SENSOR_ANTENNA_TAMPER = "6A";
        protected const string EVENT_CON3_GROUND_FAULT = "69";
        protected const string EVENT_CON3_TOUCHPAD_TAMPER = "6B";
        protected const string EVENT_CON3_FREEZE = "6C";
        protected const string EVENT_CON3_NO_ACTIVITY = "6D";
        protected const string EVENT_CON3_FIRE_PANIC = "6E";
        protected const string EVENT_CON3_POLICE_PANIC = "6F";
        protected const string EVENT_CON3_AUXILARY_PANIC = "70";
        protected const string EVENT_CON3_OPEN_REPORT = "71";
        protected const string EVENT_CON3_CLOSE_REPORT = "72";
        protected const string EVENT_CON3_LATCHKEY_REPORT = "73";
        protected const string EVENT_CON3_DURESS_ALARM = "74";
        protected const string EVENT_CON3_FORCE_ARM = "75";
        protected const string EVENT_CON3_RECENT_CLOSING = "77";
        protected const string EVENT_CON3_SMOKE_DETECTOR_RESET = "84";

        /// <summary>
        /// Integer event codes checked by CorrectArmingLevelChangeEvent. The shifted ones put the
        /// group in the high byte and the event number in the low byte: 0x75 * 256 + 17 is 29969, +
        /// 3 is 29955, + 19 is 29971, and 0x77 * 256 + 17 is 30481; the open and close report
        /// values are just 113 and 114.
        /// </summary>
        protected const int EVENT_CON3_OPEN_RPT_DECIMAL = 0x0071;
        protected const int EVENT_CON3_CLOSE_RPT_DECIMAL = 0x0072;
        protected const int EVENT_CON3_FORCE_ARM_DECIMAL = 0x75 * 256 + 17;
        protected const int EVENT_CON3_AUTO_FORCE_ARM03_DECIMAL = 0x75 * 256 + 3;
        protected const int EVENT_CON3_AUTO_FORCE_ARM13_DECIMAL = 0x75 * 256 + 19;
        protected const int EVENT_CON3_RECENT_CLOSING_DECIMAL = 0x0077 * 256 + 17;

        public Concord3Event() :
            base()
        {
        }

        protected override bool CalculateEventDescForDatabase()
        {
            string newEventToDisplay = "";
            string cleanEventString;

            // Defaults written back for any field a branch does not set: sensor 0, both arm levels
            // 0, action 0 and user 255.
            Byte sensorNumberByte = Convert.ToByte(0);
            Int32 armLevel = 0;
            Int32 previousArmLevel = 0;
            Int32 sensorAction = 0;
            string codeGroup = "00";
            string eventNumber;
            Int32 userNumber = 255;

            cleanEventString = this.Desc.ToString(); // BA 27 A130

            // The string needs at least six characters: the group in chars 0-1, a middle byte in
            // 2-3 and the event number in 4-5; a shorter value makes Substring throw
            // ArgumentOutOfRangeException.
            codeGroup = cleanEventString.Substring(0, 2);
            eventNumber = cleanEventString.Substring(4, 2);

            if (codeGroup == ConcordEvent.EVENT_PRIMARY_SYSTEM_TROUBLE)
            {
                newEventToDisplay = ConcordEvent.EVENT_PRIMARY_SYSTEM_TROUBLE;
                newEventToDisplay = newEventToDisplay + cleanEventString.Substring(2, 2);

                if (newEventToDisplay == ConcordEvent.EVENT_SYSTEM_TROUBLE_SWINGER_BYPASS)
                {
                    // For the swinger bypass code the sensor is the event-number byte read as hex
                    // and made one-based, so "0A" gives sensor 11.
                    sensorNumberByte = Convert.ToByte(eventNumber, 16);
                    sensorNumberByte++;
                }
            }
            else if (codeGroup == ConcordEvent.EVENT_PRIMARY_INSTALLER_PROG ||
                        codeGroup == ConcordEvent.EVENT_PRIMARY_USER_PROG ||
                        codeGroup == ConcordEvent.EVENT_PRIMARY_EVENTBUFF_VIEW)
            {
                newEventToDisplay = codeGroup;
                newEventToDisplay += cleanEventString.Substring(2, 2);
                // These events carry the user in the last byte, so "1F" gives user 31; the display
                // code is the group plus the middle byte.
                userNumber = Convert.ToInt32(eventNumber, 16);
            }
            else if (codeGroup == ConcordEvent.EVENT_PRIMARY_DOWNLOADER_PROG)
            {
                newEventToDisplay = ConcordEvent.EVENT_PRIMARY_DOWNLOADER_PROG;
                newEventToDisplay += cleanEventString.Substring(2, 2);
            }
            else if (codeGroup == ConcordEvent.EVENT_PRIMARY_PHONE_RESTORAL)
            {
                newEventToDisplay = ConcordEvent.EVENT_PRIMARY_PHONE_RESTORAL;
                newEventToDisplay += cleanEventString.Substring(2, 2);
            }
            else if (codeGroup == ConcordEvent.EVENT_PRIMARY_ARMING)
            {
                newEventToDisplay = ConcordEvent.EVENT_PRIMARY_ARMING;

                // Each arm level is one hex digit of the middle byte, previous level first, so
                // "23" gives previous 2 and current 3; the display code is just the group.
                previousArmLevel = Convert.ToInt32(cleanEventString.Substring(2, 1), 16);
                armLevel = Convert.ToInt32(cleanEventString.Substring(3, 1), 16);

                userNumber = Convert.ToInt32(eventNumber, 16);
            }
            else if (codeGroup == ConcordEvent.EVENT_PRIMARY_NULL)
            {
                // The fields below are still written after this call, with their defaults.
                ChangeToNullEvent();
            }
            else if (codeGroup == ConcordEvent.EVENT_PHONE_TEST ||
                        codeGroup == EVENT_CON3_FORCE_ARM ||
                        codeGroup == EVENT_CON3_RECENT_CLOSING)
            {
                newEventToDisplay = codeGroup;
                newEventToDisplay += eventNumber;
                // For these groups the user sits in the middle byte, while the display code is the
                // group plus the last byte.
                userNumber = Convert.ToInt32(cleanEventString.Substring(2, 2), 16);
            }
            else if (codeGroup == EVENT_CON3_FIRE_PANIC ||
                        codeGroup == EVENT_CON3_POLICE_PANIC ||
                        codeGroup == EVENT_CON3_AUXILARY_PANIC ||
                        codeGroup == EVENT_CON3_DURESS_ALARM ||
                        codeGroup == EVENT_CPU_BATTERY ||
                        codeGroup == EVENT_AUTO_PHONE_TEST ||
                        codeGroup == EVENT_TWO_TRIP_ERROR ||
                        codeGroup == EVENT_CON3_FREEZE ||
                        codeGroup == EVENT_PHONE_FAIL ||
                        codeGroup == EVENT_CON3_SMOKE_DETECTOR_RESET ||
                        codeGroup == EVENT_AC_POWER_FAIL_RESTORE ||
                        codeGroup == EVENT_CON3_NO_ACTIVITY)
            {
                // Only the display code is set; user stays 255 and sensor and action stay 0.
                newEventToDisplay = codeGroup;
                newEventToDisplay += eventNumber;
            }
            else if (codeGroup == EVENT_CON3_TOUCHPAD_TAMPER &&
                        eventNumber != EVENT_BUS_FAILURE_END &&
                        eventNumber != EVENT_BUS_FAILURE_END_THIRTEEN)
            {
                // A touchpad tamper with either bus-failure-end event number skips this branch and
                // falls through to the later ones, and if none match, to the sensor fallback.
                newEventToDisplay = codeGroup;
                newEventToDisplay += eventNumber;
            }
            else if (codeGroup == ConcordEvent.EVENT_REPEATER_JAM &&
                        (eventNumber == ConcordEvent.EVENT_REPEATER_JAM_END ||
                        eventNumber == ConcordEvent.EVENT_REPEATER_JAM_RESTORAL_END))
            {
                newEventToDisplay = codeGroup;
                newEventToDisplay += eventNumber;
                // The sensor index is in the middle byte; an index at or beyond SensorCount
                // returns false before anything is written back, leaving Desc and the other
                // properties unchanged.
                sensorNumberByte = Convert.ToByte(cleanEventString.Substring(2, 2), 16);

                if (sensorNumberByte < SensorCount && sensorNumberByte >= 0)
                {
                    sensorNumberByte++;
                }
                else
                {
                    return false;
                }
            }
            else if (codeGroup == EVENT_CON3_OPEN_REPORT ||
                        codeGroup == EVENT_CON3_CLOSE_REPORT ||
                        codeGroup == EVENT_CON3_LATCHKEY_REPORT)
            {
                newEventToDisplay = codeGroup;
                // User in the middle byte and the current arm level in the last hex digit, so "03"
                // with a last digit of 2 gives user 3 at level 2; the previous level stays 0.
                userNumber = Convert.ToInt32(cleanEventString.Substring(2, 2), 16);
                armLevel = Convert.ToInt32(cleanEventString.Substring(5, 1), 16);
            }
            else
            {
                // Any other group is taken as a zero-based sensor index; non-hex characters make
                // Convert.ToByte throw FormatException.
                Byte tempSensorNumberByte = Convert.ToByte(codeGroup, 16);
                if (tempSensorNumberByte < SensorCount && tempSensorNumberByte >= 0)
                {
                    sensorNumberByte = (Byte)(tempSensorNumberByte + 1);
                    // The display code is the one-based sensor number in two uppercase hex digits,
                    // so a group of "05" reaching here becomes "06" when SensorCount is above 5.
                    newEventToDisplay = sensorNumberByte.ToString("X2");

                    // The four hex characters after the group form a bit field tested in fixed
                    // priority: 0x20 (bypass, or unbypass with 0x08), 0x01 (alarm, or tamper with
                    // 0x40), 0x40, 0x04 (low battery, or trouble with 0x02), 0x02, 0x2000, 0x0400,
                    // 0x0100, then trouble restoral when none is set. For "0011", 0x20 is clear
                    // and 0x01 is set without 0x40, giving alarm.
                    sensorAction = Convert.ToInt32(cleanEventString.Substring(2, 4), 16);
                    if ((sensorAction & 0x0020) > 0)
                    {
                        if ((sensorAction & 0x0008) > 0)
                        {
                            // 11 1000
                            sensorAction = EVENT_SENSOR_ACTION_UNBYPASS;
                        }
                        else
                        {
                            // 11 0000
                            sensorAction = EVENT_SENSOR_ACTION_BYPASS;
                        }
                    }
                    else if ((sensorAction & 0x0001) > 0)
                    {
                        if ((sensorAction & 0x40) > 0)
                        {
                            // 101 0001
                            sensorAction = EVENT_SENSOR_ACTION_TAMPER;
                        }
                        else
                        {
                            // 1 0001
                            sensorAction = EVENT_SENSOR_ACTION_ALARM;
                        }
                    }
                    else if ((sensorAction & 0x0040) > 0)
                    {
                        // 101 0001
                        sensorAction = EVENT_SENSOR_ACTION_TAMPER;
                    }
                    else if ((sensorAction & 0x0004) > 0)
                    {
                        // 1 0100
                        if ((sensorAction & 0x0002) > 0)
                        {
                            // 1 0110
                            sensorAction = EVENT_SENSOR_ACTION_TROUBLE;
                        }
                        else
                        {
                            // 1 0100
                            sensorAction = EVENT_SENSOR_ACTION_LOWBATT;
                        }
                    }
                    else if ((sensorAction & 0x0002) > 0)
                    {
                        // 1 0010
                        sensorAction = EVENT_SENSOR_ACTION_SUPERVISORY;
                    }
                    else if ((sensorAction & 0x2000) > 0)
                    {
                        // 1 0000
                        sensorAction = EVENT_SENSOR_ACTION_RESTORALS;
                    }
                    else if ((sensorAction & 0x0400) > 0)
                    {
                        // 1 1000
                        sensorAction = EVENT_SENSOR_ACTION_CANCEL;
                    }
                    else if ((sensorAction & 0x0100) > 0)
                    {
                        // 111 0000
                        sensorAction = EVENT_SENSOR_ACTION_LOWBATTRESTORALS;
                    }
                    else
                    {
                        sensorAction = EVENT_SENSOR_ACTION_TROUBLERESTORALS;
                    }
                }
                else
                {
                    // With an out-of-range index the first six characters are kept as the display
                    // code, and sensor and action stay 0.
                    newEventToDisplay = cleanEventString.Substring(0, 6);
                }
            }

            // All results are written back in one place, replacing the raw string in Desc with the
            // display code.
            Desc = newEventToDisplay;
            CurrArmLevel = armLevel;
            PrevArmLevel = previousArmLevel;
            UserNumber = userNumber;
            SensorAction = sensorAction;
            SensorNumber = sensorNumberByte;

            return true;
        }

        /// <summary>
        /// Runs only when Desc holds a boxed int; a string Desc, like the one
        /// CalculateEventDescForDatabase writes, leaves every property unchanged.
        /// </summary>
        protected override void CorrectArmingLevelChangeEvent()
        {
            if (this.Desc is int)
            {
                int eventAsInt = Convert.ToInt32(this.Desc);

                if ((eventAsInt == 248 ||
                    eventAsInt == EVENT_CON3_OPEN_RPT_DECIMAL ||
                    eventAsInt == EVENT_CON3_CLOSE_RPT_DECIMAL ||
                    eventAsInt == EVENT_CON3_FORCE_ARM_DECIMAL ||
                    eventAsInt == EVENT_CON3_AUTO_FORCE_ARM03_DECIMAL ||
                    eventAsInt == EVENT_CON3_AUTO_FORCE_ARM13_DECIMAL ||
                    eventAsInt == EVENT_CON3_RECENT_CLOSING_DECIMAL))
                {
                    // For these events Source may carry 128 plus a zero-based sensor index,
                    // inclusive at both ends, so with SensorCount 16 the values 128 to 144 qualify
                    // and Source 130 gives SensorNumber 3. Convert.ToByte(SensorCount) throws
                    // OverflowException above 255.
                    if (this.Source is Byte)
                    {
                        Byte sourceAsByte = Convert.ToByte(Source);
                        if ((sourceAsByte >= 128) && (sourceAsByte <= (128 + Convert.ToByte(SensorCount))))
                        {
                            sourceAsByte -= 128;
                            SensorNumber = Convert.ToByte(sourceAsByte + 1);
                            // A usable UserNumber is reset to 255, the same value the parser
                            // writes when it finds no user.
                            if (VariantTools.VariantIsUsable(UserNumber))
                            {
                                UserNumber = 255;
                            }
                        }
                    }
                }
                else if (eventAsInt == EVENT_CON_TWO_TRIP_ERROR)
                {
                    // For a two-trip error with a byte Source below SensorCount and a byte already
                    // in SensorNumber, Source is moved into SensorNumber as a one-based number and
                    // Source becomes 255, so Source 4 gives SensorNumber 5.
                    if (Source is Byte &&
                        Convert.ToInt32(Source) < SensorCount &&
                        SensorNumber is Byte)
                    {
                        SensorNumber = Convert.ToByte((Byte)Source + 1);
                        Source = Convert.ToByte(255);
                    }
                }
            }
        }
    }
}
