/*
 * Converts RF keypad and RF siren device IDs between one combined property and two per-panel
 * properties. After the base inbound conversion, each combined key for indices 0 to 3 is replaced
 * by keys ending .2101 and .2102, with its value split at the first "-". Before the base outbound
 * conversion, each pair is joined back with "-" under the combined key. The base conversion runs
 * before the split and after the join, so in both directions it handles the combined key.
 */
namespace BridaFen.Enterprise.Downloader.Jobs.JobParser
{
    using System;
    using System.Collections.Generic;
    using BridaFen.Enterprise.Downloader.Panels.NX_Panels;
    using CommonTools.Collections.Interfaces;
    using RemotingJobServer;


    public class NX848JobParser : NXModuleJobParser
    {
        #region DBID RF Device message numbers
        protected const string DBID_NX848_RFKEYPAD_DEVICEID_PART1 = "240.1160("; //Split up the old one panel plus one module
        protected const string DBID_NX848_RFKEYPAD_DEVICEID_PART2 = ").210";
        protected const string DBID_NX848_RFKEYPAD_DEVICEID_PANEL1 = "2101"; //Create 2 new ones with panel pointer of .1 and .2
        protected const string DBID_NX848_RFKEYPAD_DEVICEID_PANEL2 = "2102";

        protected const string DBID_NX848_RFSIREN_DEVICEID_PART1 = "240.1161(";
        protected const string DBID_NX848_RFSIREN_DEVICEID_PART2 = ").220";
        protected const string DBID_NX848_RFSIREN_DEVICEID_PANEL1 = "2201";
        protected const string DBID_NX848_RFSIREN_DEVICEID_PANEL2 = "2202";
        #endregion DBID RF Device message numbers

        /// <summary>
        /// Serves as the loop bound for both device kinds; the index i, from 0 to 3, is written
        /// inside the brackets of the key.
        /// </summary>
        protected const int DEVICEID_COUNT = 4; //RF Keypad #1 - RF Keypad #4, RF Siren #1 - RF Siren #4

        public NX848JobParser()
        {
        }

        public override void ConvertDatabaseValuesToProperties()
        {
            // Runs first so that the combined properties exist before they are split.
            base.ConvertDatabaseValuesToProperties();

            // Without properties there is nothing to split, and the base conversion has already
            // run by this point.
            if (this.JobProperties == null)
                return;

            string sKeypad = null;
            string sSiren = null;
            IJobProperty loProperty = null;
            IJobProperty loNewProperty = null;
            for (int i = 0; i < DEVICEID_COUNT; i++)
            {
                // For device ID D and index 0 this builds "D.240.1160(0).210".
                sKeypad = this.JobProperties.DeviceID + "." + DBID_NX848_RFKEYPAD_DEVICEID_PART1 + i.ToString() + DBID_NX848_RFKEYPAD_DEVICEID_PART2;
                loProperty = this.JobProperties[sKeypad];
                if (loProperty != null)
                {
                    // The combined key is removed so that only the two panel-specific keys remain.
                    // Each copy gets its own part of the value, split at the first "-".
                    this.JobProperties.Remove(loProperty.Key);

                    // Cutting after the last "." keeps "D.240.1160(0)." and appends 2101, giving
                    // "D.240.1160(0).2101". The original Action is carried to both copies. A value
                    // of "A-B" gives "A" here and "B" on the next copy.
                    loNewProperty = new JobProperty(loProperty.Key.Substring(0, loProperty.Key.LastIndexOf(".") + 1) + DBID_NX848_RFKEYPAD_DEVICEID_PANEL1, GetDeviceIdPart(loProperty.Value, 0), loProperty.Action);
                    this.JobProperties.Add(loNewProperty);

                    loNewProperty = new JobProperty(loProperty.Key.Substring(0, loProperty.Key.LastIndexOf(".") + 1) + DBID_NX848_RFKEYPAD_DEVICEID_PANEL2, GetDeviceIdPart(loProperty.Value, 1), loProperty.Action);
                    this.JobProperties.Add(loNewProperty);
                }

                // Sirens are split the same way, with 1161 and 220 in place of 1160 and 210.
                sSiren = this.JobProperties.DeviceID + "." + DBID_NX848_RFSIREN_DEVICEID_PART1 + i.ToString() + DBID_NX848_RFSIREN_DEVICEID_PART2;
                loProperty = this.JobProperties[sSiren];
                if (loProperty != null)
                {
                    this.JobProperties.Remove(loProperty.Key);

                    loNewProperty = new JobProperty(loProperty.Key.Substring(0, loProperty.Key.LastIndexOf(".") + 1) + DBID_NX848_RFSIREN_DEVICEID_PANEL1, GetDeviceIdPart(loProperty.Value, 0), loProperty.Action);
                    this.JobProperties.Add(loNewProperty);

                    loNewProperty = new JobProperty(loProperty.Key.Substring(0, loProperty.Key.LastIndexOf(".") + 1) + DBID_NX848_RFSIREN_DEVICEID_PANEL2, GetDeviceIdPart(loProperty.Value, 1), loProperty.Action);
                    this.JobProperties.Add(loNewProperty);
                }
            }
        }

        /// <summary>
        /// Returns the part of a combined identifier before (part 0) or after (part 1) the first "-".
        /// </summary>
        private static object GetDeviceIdPart(object value, int part)
        {
            string s = value as string;
            // A value that is not a string, including null, is returned unchanged, so both panel
            // copies get the same value.
            if (s == null)
                return value;
            int idx = s.IndexOf('-');
            // Without a "-", the first panel keeps the whole string and the second gets an empty
            // string: "ABC" gives "ABC" and "".
            if (idx < 0)
                return (part == 0) ? s : "";
            // Splits at the first "-" only, so "A-B-C" gives "A" and "B-C".
            return (part == 0) ? s.Substring(0, idx) : s.Substring(idx + 1);
        }

        public override void ConvertPropertiesToDatabaseValues()
        {
            // Returns before the base call, so when there are no properties the base outbound
            // conversion does not run either.
            if (this.JobProperties == null)
                return;

            string sKeypad = null;
            string sSiren = null;
            IJobProperty loProperty = null;
            IJobProperty loFoundProperty = null;
            IJobProperty loNewProperty = null;
            string sValue = "";
            bool bFound = false;

            for (int i = 0; i < DEVICEID_COUNT; i++)
            {
                bFound = false;
                sValue = "";
                // Looks for the per-panel keys in the same form the inbound split creates: ")."
                // followed by 2101 or 2102.
                sKeypad = this.JobProperties.DeviceID + "." + DBID_NX848_RFKEYPAD_DEVICEID_PART1 + i.ToString() + ")." + DBID_NX848_RFKEYPAD_DEVICEID_PANEL1;
                loProperty = this.JobProperties[sKeypad];
                if (loProperty != null)
                {
                    sValue = loProperty.Value.ToString();
                    this.JobProperties.Remove(loProperty.Key);
                    loFoundProperty = loProperty;
                    bFound = true;
                }

                sKeypad = this.JobProperties.DeviceID + "." + DBID_NX848_RFKEYPAD_DEVICEID_PART1 + i.ToString() + ")." + DBID_NX848_RFKEYPAD_DEVICEID_PANEL2;
                loProperty = this.JobProperties[sKeypad];
                if (loProperty != null)
                {
                    // Appends the panel 2 part after a "-". If only panel 2 is present the result
                    // starts with "-", as in "-B"; if only panel 1 is present no "-" is added.
                    sValue = sValue + "-" + loProperty.Value.ToString();
                    this.JobProperties.Remove(loProperty.Key);
                    // The last property found supplies the Action for the combined property, so
                    // panel 2's Action is used when both exist.
                    loFoundProperty = loProperty;
                    bFound = true;
                }

                // Nothing is added when neither per-panel key exists, so an index with no keypad
                // leaves no combined key behind.
                if (bFound)
                {
                    loNewProperty = new JobProperty(this.JobProperties.DeviceID + "." + DBID_NX848_RFKEYPAD_DEVICEID_PART1 + i.ToString() + DBID_NX848_RFKEYPAD_DEVICEID_PART2, sValue, loFoundProperty.Action);
                    this.JobProperties.Add(loNewProperty);
                }
            }

            // Sirens are joined in a second pass, following the same rules as keypads.
            for (int i = 0; i < DEVICEID_COUNT; i++)
            {
                bFound = false;
                sValue = "";
                sSiren = this.JobProperties.DeviceID + "." + DBID_NX848_RFSIREN_DEVICEID_PART1 + i.ToString() + ")." + DBID_NX848_RFSIREN_DEVICEID_PANEL1;
                loProperty = this.JobProperties[sSiren];
                if (loProperty != null)
                {
                    sValue = loProperty.Value.ToString();
                    this.JobProperties.Remove(loProperty.Key);
                    loFoundProperty = loProperty;
                    bFound = true;
                }

                sSiren = this.JobProperties.DeviceID + "." + DBID_NX848_RFSIREN_DEVICEID_PART1 + i.ToString() + ")." + DBID_NX848_RFSIREN_DEVICEID_PANEL2;
                loProperty = this.JobProperties[sSiren];
                if (loProperty != null)
                {
                    sValue = sValue + "-" + loProperty.Value.ToString();
                    this.JobProperties.Remove(loProperty.Key);
                    loFoundProperty = loProperty;
                    bFound = true;
                }

                if (bFound)
                {
                    loNewProperty = new JobProperty(this.JobProperties.DeviceID + "." + DBID_NX848_RFSIREN_DEVICEID_PART1 + i.ToString() + DBID_NX848_RFSIREN_DEVICEID_PART2, sValue, loFoundProperty.Action);
                    this.JobProperties.Add(loNewProperty);
                }
            }
            // Runs last so that the base conversion sees the rejoined combined keys rather than
            // the per-panel pairs. For example, "A" and "B" have become "A-B" again by this point.
            base.ConvertPropertiesToDatabaseValues();
        }
    }
}
