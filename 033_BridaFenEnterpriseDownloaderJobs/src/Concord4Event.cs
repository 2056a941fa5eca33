/*
 * Turns a raw event description string into a normalized event code and fills in the sensor
 * number, user number, arming levels and sensor action that go with it. It also separately remaps
 * sensor and user numbers on events whose Desc already holds an Int32 code. In
 * CalculateEventDescForDatabase, the first two characters of Desc pick the branch, and the
 * remaining hex pairs are read according to that branch. All results are written to the event's
 * properties together at the end. SensorCount bounds the sensor indexes taken from repeater-jam
 * events, plain sensor events and Source.
 */
using System;
using RemotingJobServer;

namespace BridaFen.Enterprise.Downloader.Jobs.JobParser
{
    public class Concord4Event : ConcordEvent
    {
        /// <summary>
        /// Two-character hex codes, compared with the first two characters of Desc in
        /// CalculateEventDescForDatabase.
        /// </summary>
        protected const String EVENT_CON4_GROUND_FAULT = "69";
        protected const String EVENT_CON4_TOUCHPAD_TAMPER = "6C";
        protected const String EVENT_CON4_FREEZE = "6D";
        protected const String EVENT_CON4_NO_ACTIVITY = "6E";
        protected const String EVENT_CON4_FIRE_PANIC = "6F";
        protected const String EVENT_CON4_POLICE_PANIC = "70";
        protected const String EVENT_CON4_AUXILARY_PANIC = "71";
        protected const String EVENT_CON4_OPEN_REPORT = "72";
        protected const String EVENT_CON4_CLOSE_REPORT = "73";
        protected const String EVENT_CON4_LATCHKEY_REPORT = "74";
        protected const String EVENT_CON4_DURESS_ALARM = "75";
        protected const String EVENT_CON4_FORCE_ARM = "76";
        protected const String EVENT_CON4_RECENT_CLOSING = "78";
        protected const String EVENT_CON4_EXIT_ERROR = "79";
        protected const String EVENT_CON4_NO_USAGE = "87";
        protected const String EVENT_CON4_SMOKE_DETECTOR_RESET = "86";

        /// <summary>
        /// Decimal codes, compared once Desc holds an Int32. 114 and 115 equal hex 72 and 73, the
        /// open and close report codes above.
        /// </summary>
        protected const Int32 EVENT_CON4_OPEN_RPT_DECIMAL = 114;
        protected const Int32 EVENT_CON4_CLOSE_RPT_DECIMAL = 115;
        protected const Int32 EVENT_CON4_FORCE_ARM_DECIMAL = 30225;
        protected const Int32 EVENT_CON4_AUTO_FORCE_ARM03_DECIMAL = 30211;
        protected const Int32 EVENT_CON4_AUTO_FORCE_ARM13_DECIMAL = 30227;
        protected const Int32 EVENT_CON4_RECENT_CLOSING_DECIMAL = 30737;
        protected const Int32 EVENT_CON4_EXIT_ERROR_DECIMAL = 30993;


        public Concord4Event() : base () 
        { 
        }

       /// <summary>
       /// Desc must hold at least six characters, read as hex pairs at offsets 0, 2 and 4. Any
       /// value a branch does not parse keeps its default: 0, or 255 for the user number.
       /// </summary>
       protected override Boolean CalculateEventDescForDatabase()
        {

            System.String newEventStr = "";
            System.String tempStr;
            System.Byte sensorNumber = Convert.ToByte(0);
            Int32 currArmLevel = 0;
            Int32 prevArmLevel = 0;
            Int32 sensorAction = 0;

            System.String sixToSevenStr;
            System.String sevenToEightStr;
            Int32 usrNum = 255;

            tempStr = Desc.ToString();
            sixToSevenStr = tempStr.Substring(0, 2);
            sevenToEightStr = tempStr.Substring(4, 2);

            if (sixToSevenStr == EVENT_PRIMARY_SYSTEM_TROUBLE)
            {
                newEventStr = EVENT_PRIMARY_SYSTEM_TROUBLE;
                newEventStr += tempStr.Substring(2, 2);
                // Only the swinger-bypass trouble code carries a sensor, taken from the third pair
                // and made one-based without a SensorCount check. For example, "0A" gives sensor
                // 11.
                if (newEventStr == EVENT_SYSTEM_TROUBLE_SWINGER_BYPASS)
                {
                    sensorNumber = Convert.ToByte(sevenToEightStr, 16);
                    sensorNumber++;
                }
            }
            else if(sixToSevenStr == EVENT_PRIMARY_INSTALLER_PROG ||
                sixToSevenStr == EVENT_PRIMARY_USER_PROG ||
                sixToSevenStr == EVENT_PRIMARY_EVENTBUFF_VIEW)
            {
                newEventStr = sixToSevenStr;
                newEventStr += tempStr.Substring(2, 2);
                usrNum = Convert.ToInt32(sevenToEightStr, 16);
            }
            else if (sixToSevenStr == EVENT_PRIMARY_DOWNLOADER_PROG)
            {
                newEventStr = EVENT_PRIMARY_DOWNLOADER_PROG;
                newEventStr += tempStr.Substring(2, 2);
            }
            else if (sixToSevenStr == EVENT_PRIMARY_PHONE_RESTORAL)
            {
                newEventStr = EVENT_PRIMARY_PHONE_RESTORAL;
                newEventStr += tempStr.Substring(2, 2);
            }
            else if (sixToSevenStr == EVENT_PRIMARY_ARMING)
            {
                newEventStr = EVENT_PRIMARY_ARMING;
                // Arming keeps only the primary code and splits the second pair into single hex
                // digits. A second pair "12" with third pair "05" gives previous level 1, current
                // level 2 and user 5.
                prevArmLevel = Convert.ToInt32(tempStr.Substring(2, 1), 16);
                currArmLevel = Convert.ToInt32(tempStr.Substring(3, 1), 16);
                usrNum = Convert.ToInt32(sevenToEightStr, 16);  
            }
            else if (sixToSevenStr == EVENT_PRIMARY_NULL)
            {
                this.ChangeToNullEvent();
                
            }
            else if (sixToSevenStr == EVENT_PHONE_TEST |
                     sixToSevenStr == EVENT_CON4_FORCE_ARM |
                     sixToSevenStr == EVENT_CON4_RECENT_CLOSING |
                     sixToSevenStr == EVENT_CON4_EXIT_ERROR)
            {
                // These codes keep the first and third pairs and take the user from the middle
                // pair. The programming events above do the opposite: they keep the first two
                // pairs and take the user from the third.
                newEventStr = sixToSevenStr;
                newEventStr += sevenToEightStr;
                usrNum = Convert.ToInt32(tempStr.Substring(2, 2), 16);
            }
            else if (sixToSevenStr == EVENT_CON4_FIRE_PANIC |
                sixToSevenStr == EVENT_CON4_POLICE_PANIC |
                sixToSevenStr == EVENT_CON4_AUXILARY_PANIC |
                sixToSevenStr == EVENT_CON4_DURESS_ALARM |
                sixToSevenStr == EVENT_CPU_BATTERY |
                sixToSevenStr == EVENT_AUTO_PHONE_TEST |
                sixToSevenStr == EVENT_TWO_TRIP_ERROR |
                sixToSevenStr == EVENT_CON4_FREEZE |
                sixToSevenStr == EVENT_PHONE_FAIL |
                sixToSevenStr == EVENT_CON4_SMOKE_DETECTOR_RESET |
                sixToSevenStr == EVENT_CON4_NO_USAGE |
                sixToSevenStr == EVENT_AC_POWER_FAIL_RESTORE |
                sixToSevenStr == EVENT_CON4_NO_ACTIVITY)
            {
                // These codes keep the first and third pairs and parse no numbers.
                newEventStr = sixToSevenStr;
                newEventStr += sevenToEightStr;
            }
            else if (sixToSevenStr == EVENT_CON4_GROUND_FAULT)
            {
                newEventStr = sixToSevenStr;
            }
            else if (sixToSevenStr == EVENT_CON4_TOUCHPAD_TAMPER &&
                sevenToEightStr != EVENT_BUS_FAILURE_END && sevenToEightStr != EVENT_BUS_FAILURE_END_THIRTEEN)
            {
                // Reached only when the third pair is neither bus-failure ending; touchpad-tamper
                // records with those endings fall on to the later branches.
                newEventStr = sixToSevenStr;
                newEventStr += sevenToEightStr;
            }
            else if (sixToSevenStr == EVENT_REPEATER_JAM &&
                (sevenToEightStr == EVENT_REPEATER_JAM_END |
                 sevenToEightStr == EVENT_REPEATER_JAM_RESTORAL_END))
            {
                newEventStr = sixToSevenStr;
                newEventStr += sevenToEightStr;
                // The sensor comes from the middle pair and must be below SensorCount; "05" with
                // SensorCount 8 gives sensor 6. Otherwise the method returns false before writing
                // any property, its only false result.
                sensorNumber = Convert.ToByte(tempStr.Substring(2, 2), 16);
                if ((sensorNumber < this.SensorCount) & (sensorNumber >= 0))
                    sensorNumber++;
                else
                    return (false);
            }
            else if (sixToSevenStr == EVENT_ANTENNA_TAMPER)
            {
                newEventStr = sixToSevenStr;
                newEventStr += tempStr.Substring(2, 2);
            }
            else if (sixToSevenStr == EVENT_CON4_OPEN_REPORT |
                sixToSevenStr == EVENT_CON4_CLOSE_REPORT |
                sixToSevenStr == EVENT_CON4_LATCHKEY_REPORT)
            {
                newEventStr = sixToSevenStr;
                // Open, close and latchkey reports keep only the code, take the user from the
                // middle pair, and take the current arm level from the sixth character.
                usrNum = Convert.ToInt32(tempStr.Substring(2, 2), 16);
                currArmLevel = Convert.ToInt32(tempStr.Substring(5, 1), 16);
               
            }
            else
            {
                // Any other leading pair is treated as a zero-based sensor index. When it is below
                // SensorCount, the code becomes the one-based sensor in two hex digits, so "03"
                // becomes "04".
                Byte tmpNum = Convert.ToByte(sixToSevenStr, 16);
                if ((tmpNum < this.SensorCount) & (tmpNum >= 0))
                {
                    sensorNumber = (byte) (tmpNum + 1);
                    newEventStr = sensorNumber.ToString("X2");

                    // The next four characters form a 16-bit flag word tested in fixed priority:
                    // 0x20 (bypass, or unbypass with 0x08), 0x01 (alarm, or tamper with 0x40),
                    // 0x40, 0x04 (low battery, or trouble with 0x02), 0x02, 0x2000, 0x0400,
                    // 0x0100, and otherwise trouble restoral. So "0021" yields bypass and "0041"
                    // yields tamper.
                    sensorAction = Convert.ToInt32(tempStr.Substring(2, 4), 16);
                    if ((sensorAction & 0x0020) > 0)
                    {
                        if ((sensorAction & 0x0008) > 0)
                            sensorAction = EVENT_SENSOR_ACTION_UNBYPASS;
                        else
                            sensorAction = EVENT_SENSOR_ACTION_BYPASS;
                    }
                    else if ((sensorAction & 0x0001) > 0)
                    {
                        if ((sensorAction & 0x0040) > 0)
                            sensorAction = EVENT_SENSOR_ACTION_TAMPER;
                        else
                            sensorAction = EVENT_SENSOR_ACTION_ALARM;
                    }
                    else if ((sensorAction & 0x0040) > 0)
                    {
                        sensorAction = EVENT_SENSOR_ACTION_TAMPER;
                    }
                    else if ((sensorAction & 0x0004) > 0)
                    {
                        if ((sensorAction & 0x0002) > 0)
                            sensorAction = EVENT_SENSOR_ACTION_TROUBLE;
                        else
                            sensorAction = EVENT_SENSOR_ACTION_LOWBATT;
                    }
                    else if ((sensorAction & 0x0002) > 0)
                    {
                        sensorAction = EVENT_SENSOR_ACTION_SUPERVISORY;
                    }
                    else if ((sensorAction & 0x2000) > 0)
                    {
                        sensorAction = EVENT_SENSOR_ACTION_RESTORALS;
                    }
                    else if ((sensorAction & 0x0400) > 0)
                    {
                        sensorAction = EVENT_SENSOR_ACTION_CANCEL;
                    }
                    else if ((sensorAction & 0x0100) > 0)
                    {
                        sensorAction = EVENT_SENSOR_ACTION_LOWBATTRESTORALS;
                    }
                    else
                    {
                        sensorAction = EVENT_SENSOR_ACTION_TROUBLERESTORALS;
                    }
                }
                else
                {
                    // An out-of-range index keeps the first six characters as the code and still
                    // returns true.
                    newEventStr = tempStr.Substring(0, 6);      //event str not processed and set to origional
                    //This could just be an error...so fall through
                }
            }
            // Properties are written only here, so the repeater-jam false return leaves the event
            // exactly as it was.
            Desc = newEventStr;
            this.CurrArmLevel = currArmLevel;
            this.PrevArmLevel = prevArmLevel;
            this.UserNumber = usrNum;
            this.SensorAction = sensorAction;
            this.SensorNumber = sensorNumber;
            return (true);
        }

        /// <summary>
        /// Acts only when Desc already holds an Int32. For 248 and the decimal codes listed above,
        /// a Source from 0x80 to 0x80 plus SensorCount, inclusive, becomes a one-based sensor
        /// number, so Source 0x83 gives SensorNumber 4. A usable UserNumber is then replaced with
        /// 255.
        /// </summary>
        protected override void CorrectArmingLevelChangeEvent()
        {
            if (this.Desc is Int32)
            {
                Int32 eventNum = Convert.ToInt32(this.Desc);

                if ((eventNum == 248) |
                    (eventNum == EVENT_CON4_OPEN_RPT_DECIMAL) |
                    (eventNum == EVENT_CON4_CLOSE_RPT_DECIMAL) |
                    (eventNum == EVENT_CON4_FORCE_ARM_DECIMAL) |
                    (eventNum == EVENT_CON4_AUTO_FORCE_ARM03_DECIMAL) |
                    (eventNum == EVENT_CON4_AUTO_FORCE_ARM13_DECIMAL) |
                    (eventNum == EVENT_CON4_RECENT_CLOSING_DECIMAL) |
                    (eventNum == EVENT_CON4_EXIT_ERROR_DECIMAL))
                {
                    if (this.Source is System.Byte)
                    {
                        Byte sourceByte = Convert.ToByte(this.Source);
                        if ((sourceByte >= (Byte)0x80) &
                            (sourceByte <= ((Byte)0x80 +
                                    Convert.ToByte(this.SensorCount))))
                        {

                            sourceByte -= (Byte)0x80;
                            this.SensorNumber = Convert.ToByte(sourceByte + 1);
                            if (VariantTools.VariantIsUsable(this.UserNumber))
                            {
                                this.UserNumber = 255;
                            }
                        }
                    }
                }
                else if (eventNum == EVENT_CON_TWO_TRIP_ERROR &&
                        Source is System.Byte &&
                        Convert.ToInt32(Source) < this.SensorCount &&
                        SensorNumber is System.Byte)
                {
                    // For the two-trip error, a Source below SensorCount moves into SensorNumber
                    // as a one-based value and Source is reset to 255. SensorNumber must already
                    // hold a byte for this to happen.
                    SensorNumber = Convert.ToByte(((Byte)Source) + 1);
                    Source = (Byte)255;
                }
            }
        }
    }
}
