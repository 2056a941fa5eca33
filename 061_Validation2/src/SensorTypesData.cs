/*
 * Builds sensor-type tables by parsing a text stream line by line. A line containing CONST picks,
 * from the actions map, the reader for the table it names, and each later row goes to that reader
 * until the next CONST line. Readers turn the first value of a row, or every value of a bit-option
 * row, into strings or booleans and append them to the matching list, so an entry's index is its
 * row's position within the table. All parsing happens in the constructor, and an unknown symbolic
 * value throws and aborts construction.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;

namespace Validation2
{
    public class SensorTypesData : ISensorData
    {
        /// <summary>
        /// Maps a table name to its row reader; FindAction looks header tokens up here, so a table
        /// whose name is not a key has its rows ignored.
        /// </summary>
        private readonly Dictionary<string, Action<string>> actions;

        /// <summary>
        /// Every list is created before ReadData runs because the readers only append to them. The
        /// stream is read to its end and disposed along with the StreamReader, so the caller's
        /// stream is closed afterwards.
        /// </summary>
        public SensorTypesData(Stream stream)
        {
            BinaryOptionsValue = new List<bool[]>();
            StayModeTable = new List<string>();
            NightModeTable = new List<string>();
            DisplayCategory = new List<string>();
            ChimeMode = new List<string>();
            EntryDelay = new List<string>();
            AlarmType = new List<string>();
            TechnicalMode = new List<string>();
            KswMode = new List<string>();
            ShortSupervision = new List<string>();
            LongSupervision = new List<string>();
            BinaryOptionsEnabled = new List<bool[]>();
            ChimeModeEnabled = new List<bool>();
            KswModeEnabled = new List<bool>();
            TechnicalEnabled = new List<bool>();
            DisplayCatEnabled = new List<bool>();
            EntryDelayEnabled = new List<bool>();
            AlarmTypeEnabled = new List<bool>();
            StayModeEnabled = new List<bool>();
            NightModeEnabled = new List<bool>();

            // Keys must stay distinct, since Dictionary.Add throws on a duplicate.
            actions = new Dictionary<string, Action<string>>();
            actions.Add("snBinOptsTblByType", ReadBinOptsTable);
            actions.Add("snStayModeTableByType", ReadStayModeTable);
            actions.Add("snNightModeTableByType", ReadNightModeTable);

            actions.Add("snDispCatTblByType", ReadDisplayCategory);
            actions.Add("snChimeModeTblByType", ReadChimeModeTable);
            actions.Add("snEntDelTblByType", ReadEntryDelayTable);

            actions.Add("snAlTypeTblByType", ReadAlarmTypeTable);
            actions.Add("snTechModeTblByType", ReadTechnicalModeTable);
            actions.Add("snKswTblByType", ReadKswModeTable);

            actions.Add("snSprvShortTblByType", ReadShortSupervisionTable);
            actions.Add("snSprvLongTblByType", ReadLongSupervisionTable);

            actions.Add("snBinOptsEditAtrTableByType", ReadBinOptionsEnabled);
            actions.Add("snChiModEditAtrTblByType", ReadChimeModeEnabled);
            actions.Add("snKswEditAtrTblByType", ReadKswModeEnabled);

            actions.Add("snTechModeEditAtrTblByType", ReadTechnicalModeEnabled);
            actions.Add("snDispCatEditAtrTblByType", ReadDisplayCategoryEnabled);
            actions.Add("snEntDelEditAtrTblByType", ReadEntryDelayEnabled);

            actions.Add("snAlTypeEditAtrTblByType", ReadAlarmTypeEnabled);
            actions.Add("snEditStayModeTableByType", ReadStayModeEnabled);
            actions.Add("snEditNightModeTableByType", ReadNightModeEnabled);

            ReadData(stream);
        }

        public List<string> SensorType { get { throw new ArgumentException(); } }

        public List<bool[]> BinaryOptionsValue { get; private set; }

        public List<string> StayModeTable { get; private set; }

        public List<string> NightModeTable { get; private set; }

        public List<string> DisplayCategory { get; private set; }

        public List<string> ChimeMode { get; private set; }

        public List<string> EntryDelay { get; private set; }

        public List<string> AlarmType { get; private set; }

        public List<string> TechnicalMode { get; private set; }

        public List<string> KswMode { get; private set; }

        public List<string> ShortSupervision { get; private set; }

        public List<string> LongSupervision { get; private set; }

        public List<bool[]> BinaryOptionsEnabled { get; private set; }

        public List<bool> ChimeModeEnabled { get; private set; }

        public List<bool> KswModeEnabled { get; private set; }

        public List<bool> TechnicalEnabled { get; private set; }

        public List<bool> DisplayCatEnabled { get; private set; }

        public List<bool> EntryDelayEnabled { get; private set; }

        public List<bool> AlarmTypeEnabled { get; private set; }

        public List<bool> StayModeEnabled { get; private set; }

        public List<bool> NightModeEnabled { get; private set; }

        private void ReadData(Stream stream)
        {
            // Holds the current table's reader across lines; it starts null, so rows before the
            // first CONST header are dropped.
            Action<string> action = null;
            using (var reader = new StreamReader(stream))
            {
                string line;

                while ((line = reader.ReadLine()) != null)
                {
                    line = line.Trim();

                    if (string.IsNullOrEmpty(line)) continue;
                    // Lines shorter than two characters, such as a lone brace, are skipped, which
                    // also keeps the line[1] check below in range.
                    if (line.Length < 2) continue;
                    if ((line[0] == '/') && (line[1] == '/')) continue;
                    // A CONST line only switches the reader and is never parsed as a row. If
                    // FindAction finds no known name, action becomes null and the following rows
                    // are ignored until the next CONST line.
                    if (line.Contains("CONST")) action = FindAction(line);
                    else if (action != null) action(line);
                }
            }
        }

        private Action<string> FindAction(string line)
        {
            // Splitting on spaces and brackets separates the table name from neighbouring text
            // such as a following [size], so the name can match a key exactly; the first matching
            // token wins.
            var strings = line.Split(new[] { ' ', '[', ']' });

            foreach (var s in strings)
            {
                if (actions.ContainsKey(s))
                    return actions[s];
            }
            return null;
        }

        #region Reader functions

        /// <summary>
        /// Cuts the line at its first // and trims what remains; a line without // is returned
        /// unchanged.
        /// </summary>
        private string RemoveComments(string line)
        {
            if (!line.Contains("//")) return line;

            string trim = line.Substring(0, line.IndexOf("//", 0));
            return trim.Trim();
        }

        /// <summary>
        /// Empty pieces are dropped, so a closing }; line yields no values and the callers return
        /// without adding anything. Pieces are not trimmed here.
        /// </summary>
        private string[] SplitLine(string line, params string[] separator)
        {
            var trimmed = RemoveComments(line);
            return trimmed.Split(separator, StringSplitOptions.RemoveEmptyEntries);
        }

        /// <summary>
        /// Only rows carrying a // comment count. The text before it is split on commas, and each
        /// piece that trims to T becomes true, anything else false: T, F, T, // x gives [true,
        /// false, true], with the trailing comma adding nothing.
        /// </summary>
        private void ReadBinOptsTable(string line)
        {
            if (line.Contains("//"))
            {
                var strings = SplitLine(line, ",");
                bool[] data = new bool[strings.Length];

                for (int i = 0; i < strings.Length; i++)
                {
                    data[i] = (strings[i].Trim() == "T" ? true : false);
                }

                BinaryOptionsValue.Add(data);
            }
        }

        /// <summary>
        /// values[0] is compared untrimmed, so the value must start the row. SWITCH_ON adds 1,
        /// SWITCH_OFF adds 0, and any other first value adds nothing to the list.
        /// </summary>
        private void ReadStayModeTable(string line)
        {
            var values = SplitLine(line, "/*", "*/", ",", "};");
            if (values.Length == 0) return;

            switch (values[0])
            {
                case "SWITCH_ON":
                    StayModeTable.Add("1");
                    break;

                case "SWITCH_OFF":
                    StayModeTable.Add("0");
                    break;
            }
        }

        /// <summary>
        /// Same rules as ReadStayModeTable, filling NightModeTable instead.
        /// </summary>
        private void ReadNightModeTable(string line)
        {
            var values = SplitLine(line, "/*", "*/", ",", "};");
            if (values.Length == 0) return;

            switch (values[0])
            {
                case "SWITCH_ON":
                    NightModeTable.Add("1");
                    break;

                case "SWITCH_OFF":
                    NightModeTable.Add("0");
                    break;
            }
        }

        private void ReadDisplayCategory(string line)
        {
            string[] track = new[] { "/*", "*/", ",", "};" };
            // Same splitting as SplitLine, written out inline.
            var values = RemoveComments(line).Split(track, StringSplitOptions.RemoveEmptyEntries);
            if (values.Length == 0) return;

            DisplayCategory.Add(GetDisplayCategory(values[0]));
        }

        /// <summary>
        /// Maps each symbolic display category to its numeric string. An unknown value throws, and
        /// because this runs inside the constructor the object is never built.
        /// </summary>
        private string GetDisplayCategory(string displayType)
        {
            switch (displayType)
            {
                case "SN_DISP_CAT_NONE": return "1";
                case "SN_DISP_CAT_DOOR": return "2";
                case "SN_DISP_CAT_WIND": return "3";
                case "SN_DISP_CAT_MOTION": return "4";
                case "SN_DISP_CAT_PROP": return "5";
                case "SN_DISP_CAT_ASSE": return "6";
                default: throw new Exception(string.Format("Unsupported value {0} GetDisplayCategory", displayType));
            }
        }

        private void ReadChimeModeTable(string line)
        {
            var values = SplitLine(line, "/*", "*/", ",", "};");
            if (values.Length == 0) return;

            ChimeMode.Add(GetChimeMode(values[0]));
        }

        /// <summary>
        /// Unlisted chime names throw rather than being skipped.
        /// </summary>
        private string GetChimeMode(string chimeMode)
        {
            switch (chimeMode)
            {
                case "SNO_CHIME_OFF": return "0";
                case "SNO_CHIME_BEL": return "1";
                case "SNO_CHIME_2BP": return "5";
                case "SNO_CHIME_1BP": return "4";
                case "SNO_CHIME_TEXT": return "3";
                default: throw new Exception(string.Format("Unsupported value {0} GetChimeMode", chimeMode));
            }
        }

        private void ReadEntryDelayTable(string line)
        {
            var values = SplitLine(line, "/*", "*/", ",", "};");
            if (values.Length == 0) return;

            EntryDelay.Add(GetEntryDelay(values[0]));
        }

        /// <summary>
        /// Only three entry-delay names are accepted; any other throws.
        /// </summary>
        private string GetEntryDelay(string entry)
        {
            switch (entry)
            {
                case "SNO_ENTDELAY_STAND": return "0";
                case "SNO_ENTDELAY_TWI": return "1";
                case "SNO_ENTDELAY_EXT": return "2";
                default: throw new Exception(string.Format("Unsupported value {0} GetEntryDelay", entry));
            }
        }

        private void ReadAlarmTypeTable(string line)
        {
            var values = SplitLine(line, "/*", "*/", ",", "};");
            if (values.Length == 0) return;

            AlarmType.Add(GetAlarmType(values[0]));
        }

        /// <summary>
        /// Unlisted alarm names throw, which aborts construction.
        /// </summary>
        private string GetAlarmType(string alarmType)
        {
            switch (alarmType)
            {
                case "SNO_ALTYPE_PANIC": return "2";
                case "AT_MED": return "3";
                case "SNO_ALTYPE_BURGLARY": return "0";
                case "AT_FRE": return "6";
                case "SNO_ALTYPE_TECHNICAL": return "15";
                case "AT_SMK": return "8";
                case "AT_CO": return "9";
                case "AT_DOOR": return "13";
                case "AT_WAT": return "5";
                case "SNO_ALTYPE_AUX": return "14";
                case "SNO_ALTYPE_FIRE": return "1";
                default: throw new Exception(string.Format("Unsupported value {0} GetAlarmType", alarmType));
            }
        }

        private void ReadTechnicalModeTable(string line)
        {
            var values = SplitLine(line, "/*", "*/", ",", "};");
            if (values.Length == 0) return;

            TechnicalMode.Add(GetTechnicalMode(values[0]));
        }

        /// <summary>
        /// Only two technical-mode names are accepted; any other throws.
        /// </summary>
        private string GetTechnicalMode(string technicalMode)
        {
            switch (technicalMode)
            {
                case "SNO_TECH_MODE_DISARM": return "0";
                case "SNO_TECH_MODE_ALWAYS": return "3";
                default: throw new Exception(string.Format("Unsupported value {0} GetTechnicalMode", technicalMode));
            }
        }

        private void ReadKswModeTable(string line)
        {
            var values = SplitLine(line, "/*", "*/", ",", "};");
            if (values.Length == 0) return;

            KswMode.Add(GetKswMode(values[0]));
        }

        /// <summary>
        /// Only two KSW names are accepted; any other throws.
        /// </summary>
        private string GetKswMode(string kswMode)
        {
            switch (kswMode)
            {
                case "SNO_KSW_DISARM": return "0";
                case "SNO_KSW_DISARM_AWAY": return "6";
                default: throw new Exception(string.Format("Unsupported value {0} GetKswMode", kswMode));
            }
        }

        /// <summary>
        /// Stores the first value as written, with no translation or check, unlike the long
        /// supervision table.
        /// </summary>
        private void ReadShortSupervisionTable(string line)
        {
            var values = SplitLine(line, "/*", "*/", ",", "};");
            if (values.Length == 0) return;

            ShortSupervision.Add(values[0]);
        }

        private void ReadLongSupervisionTable(string line)
        {
            var values = SplitLine(line, "/*", "*/", ",", "};");
            if (values.Length == 0) return;

            LongSupervision.Add(GetLongSupervision(values[0]));
        }

        /// <summary>
        /// Spaces are removed first, so 12 * 60 * 60 matches the literal case and yields 43200.
        /// Other text is evaluated as an arithmetic expression by DataTable.Compute, so 24*60*60
        /// gives 86400, and text that is not a valid expression makes Compute throw.
        /// </summary>
        private string GetLongSupervision(string longSpr)
        {
            longSpr = longSpr.Replace(" ", ""); //Remove spaces
            switch (longSpr)
            {
                case "0": return "0";
                case "12*60*60": return (12 * 60 * 60).ToString();
                default: return new DataTable().Compute(longSpr, null).ToString();
            }
        }

        private void ReadBinOptionsEnabled(string line)
        {
            if (line.Contains("/*") && line.Contains("*/"))
            {
                var values = RemoveComments(line).Split(new[] { "/*", "*/", "," }, StringSplitOptions.RemoveEmptyEntries);
                bool[] data = new bool[values.Length];

                for (int i = 0; i < values.Length; i++)
                {
                    bool isEnabled = values[i].Trim() == "E";
                    data[i] = isEnabled;
                }

                BinaryOptionsEnabled.Add(data);
            }
        }

        /// <summary>
        /// Shared by every single-value enable table: the trimmed first value gives true when it is
        /// E and false otherwise, and an empty row adds nothing.
        /// </summary>
        private void ReadSingleEnabledDisabled(List<bool> list, string line)
        {
            var values = SplitLine(line, "/*", "*/", ",", "};");
            if (values.Length == 0) return;

            list.Add(values[0].Trim() == "E");
        }

        /// <summary>
        /// Each of these wrappers binds ReadSingleEnabledDisabled to one list so it fits the
        /// Action&lt;string&gt; signature stored in the actions map.
        /// </summary>
        private void ReadChimeModeEnabled(string line)
        {
            ReadSingleEnabledDisabled(ChimeModeEnabled, line);
        }

        private void ReadKswModeEnabled(string line)
        {
            ReadSingleEnabledDisabled(KswModeEnabled, line);
        }

        private void ReadTechnicalModeEnabled(string line)
        {
            ReadSingleEnabledDisabled(TechnicalEnabled, line);
        }

        private void ReadDisplayCategoryEnabled(string line)
        {
            ReadSingleEnabledDisabled(DisplayCatEnabled, line);
        }

        private void ReadEntryDelayEnabled(string line)
        {
            ReadSingleEnabledDisabled(EntryDelayEnabled, line);
        }

        private void ReadAlarmTypeEnabled(string line)
        {
            ReadSingleEnabledDisabled(AlarmTypeEnabled, line);
        }

        private void ReadStayModeEnabled(string line)
        {
            ReadSingleEnabledDisabled(StayModeEnabled, line);
        }

        private void ReadNightModeEnabled(string line)
        {
            ReadSingleEnabledDisabled(NightModeEnabled, line);
        }

        #endregion
    }
}
