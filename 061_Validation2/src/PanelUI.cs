/*
 * Loads sensor-group lookup tables from a text resource embedded in the assembly, and routes panel
 * validation by panel id. ResourceStream.Open turns a resource name into a manifest stream, which
 * is passed to the SensorGroupsData constructor. The constructor registers one line handler per
 * table name, then ReadData scans the stream, switching the current handler on every line
 * containing CONST and feeding every other line to it. Each handler splits its line, maps codes to
 * numeric strings or E/T flags to bools, and appends them to its own list, so list order is file
 * order.
 */
using System.IO;
using System.Reflection;
using EDUIWorkflowInterfaces;
using PanelDefinition2;
using System.Collections.Generic;
using System;
using System.Data;

namespace Validation2
{
    /// <summary>
    /// Връща потока на зададения в параметъра ресурс
    /// </summary>
    public static class ResourceStream
    {
        /// <summary>
        /// Resolves a resource from this assembly by prefixing the class namespace and turning
        /// backslashes into dots, so "Data\\x.txt" becomes "Validation2.Data.x.txt".
        /// </summary>
        public static Stream Open(string name)
        {
            string ns = typeof(ResourceStream).Namespace;
            // GetManifestResourceStream returns null when no resource has that exact name, and the
            // StreamReader in SensorGroupsData then throws on that null stream.
            return typeof(ResourceStream).Assembly.GetManifestResourceStream(string.Format("{0}.{1}", ns, name.Replace("\\", ".")));
        }
    }

    /// <summary>
    /// Static dispatcher that sends validation to AdvisorOneValidation for one panel type; every
    /// other type passes without checks.
    /// </summary>
    public class PanelValidation
    {
       
        /// <summary>
        /// Matches the panel by its FullObjectID string, so "310" must match exactly. Any other
        /// panel returns true without looking at obj, and showErrors is only passed on to the
        /// matching validator.
        /// </summary>
        public static bool Validate(CObjectInstance obj, CDeviceInstance panel, bool showErrors)
        {
            if (panel.FullObjectID == "310")
                return AdvisorOneValidation.Validate(obj, panel, showErrors);
            else
                return true;
        }

      
        public static void ValidateAccount(IPanelAccount panelAccount)
        {
            // Matches on the numeric Panel.Type.ID, not on FullObjectID as Validate does. For any
            // other type the method does nothing.
            if (panelAccount.Panel.Type.ID == 310)
                 AdvisorOneValidation.ValidateAccount(panelAccount);
            
        }

        public static void LimitPropertyAccess(PanelDefinition2.CDeviceInstance panelDetails, EDUIWorkflowInterfaces.IUserRights globalEDUIWorkflowInterfacesIUserRights)
        {

        }
    }

    /// <summary>
    /// Фабрика и анализатор на данни за групи сензори
    /// </summary>
    public class SensorGroupsData : ISensorData
    {
        /// <summary>
        /// One bool array per row of the binary-options table, in file order; an element is true
        /// where that column held "T".
        /// </summary>
        readonly List<bool[]> binaryOptionsValue;
        // Constans with values
        readonly List<string> sensorType;
        /// <summary>
        /// Each list below holds values in the order they appear under their CONST header. Coded
        /// entries have already been mapped to numeric strings by their Get... method.
        /// </summary>
        readonly List<string> displayType;
        readonly List<string> chimeMode;
        readonly List<string> kswMode;
        readonly List<string> technicalMode;
        readonly List<string> entryDelay;
        readonly List<string> alarmType;
        readonly List<string> shortSupervision;
        readonly List<string> longSupervision;

        /// <summary>
        /// Receives "1" for each SWITCH_ON line and "0" for each SWITCH_OFF line.
        /// </summary>
        readonly List<string> stayModeTable;
        readonly List<string> nightModeTable;

        //Constans with ENABLE and DISABLE values
        readonly List<bool[]> binaryOptionsEnabled;
        /// <summary>
        /// Each list below gets true for each piece written as "E" and false for any other piece.
        /// </summary>
        readonly List<bool> chimeModeEnabled;
        readonly List<bool> displayCatEnabled;
        readonly List<bool> kswModeEnabled;
        readonly List<bool> entryDelayEnabled;
        readonly List<bool> technicalEnabled;
        readonly List<bool> alarmTypeEnabled;

        //Edit Scren values
        readonly List<bool> stayModeEnabled;
        readonly List<bool> nightModeEnabled;

        readonly Dictionary<string, List<object>> objects;
        /// <summary>
        /// Maps a table name found on a CONST line to the handler that parses that table's data
        /// lines.
        /// </summary>
        readonly Dictionary<string, Action<string>> actions;

        /// <summary>
        /// Parses the whole stream inside the constructor. An unsupported code or a bad expression
        /// throws from here, so no half-filled instance is ever returned.
        /// </summary>
        public SensorGroupsData(Stream stream)
        {
            binaryOptionsValue = new List<bool[]>();
            sensorType = new List<string>();
            displayType = new List<string>();
            chimeMode = new List<string>();
            kswMode = new List<string>();
            technicalMode = new List<string>();
            entryDelay = new List<string>();
            alarmType = new List<string>();
            shortSupervision = new List<string>();
            longSupervision = new List<string>();
            stayModeTable = new List<string>();
            nightModeTable = new List<string>();
            binaryOptionsEnabled = new List<bool[]>();
            chimeModeEnabled = new List<bool>();
            displayCatEnabled = new List<bool>();
            kswModeEnabled = new List<bool>();
            entryDelayEnabled = new List<bool>();
            technicalEnabled = new List<bool>();
            alarmTypeEnabled = new List<bool>();
            stayModeEnabled = new List<bool>();
            nightModeEnabled = new List<bool>();

            objects = new Dictionary<string, List<object>>();
            //Have to exist all CONST constants, otherwise the method ReadData(...) can't work
            actions = new Dictionary<string, Action<string>>();

            // Dictionary.Add throws on a duplicate key, so each table name can be registered once.
            // FindAction matches these keys exactly and case-sensitively.
            actions.Add("snEditStayModeTable", ReadEditStayModeTable);
            actions.Add("snEditNightModeTable", ReadEditNightModeTable);
            actions.Add("snStayModeTable", ReadStayModeTable);
            actions.Add("snNightModeTable", ReadNightModeTable);
            actions.Add("snBinOptsTbl", ReadBinOptionTbl);
            actions.Add("snTypeTbl", ReadSensorType);
            actions.Add("snDispCatTbl", ReadDisplayCategory);
            actions.Add("snChimeModeTbl", ReadChime);
            actions.Add("snKswTbl", ReadKsw);
            actions.Add("snTechModeTbl", ReadTechMode);
            actions.Add("snEntDelTbl", ReadEntryDelay);
            actions.Add("snAlTypeTbl", ReadAlarmType);
            actions.Add("snSprvShortTbl", ReadShortSupervision);
            actions.Add("snSprvLongTbl", ReadLongSupervision);
            actions.Add("snBinOptsEditAtrTable", ReadBinOptionsEnabled);
            actions.Add("snChiModEditAtrTbl", ReadChimeEnabled);
            actions.Add("snDispCatEditAtrTbl", ReadDisplayCatEnabled);
            actions.Add("snKswEditAtrTbl", ReadKswEnabled);
            actions.Add("snEntDelEditAtrTbl", ReadEntryEnabled);
            actions.Add("snTechModeEditAtrTbl", ReadTechnicalEnabled);
            actions.Add("snAlTypeEditAtrTbl", ReadAlarmTypeEnabled);

            // Must run after every list and handler above exists, because ReadData calls the
            // handlers directly.
            ReadData(stream);
        }

        /// <summary>
        /// This property and the others below return the stored list itself, not a copy, so a
        /// caller's changes are seen by every other user of this instance.
        /// </summary>
        public List<bool[]> BinaryOptionsValue
        {
            get { return binaryOptionsValue; }
        }

        public List<string> StayModeTable
        {
            get { return stayModeTable; }
        }

        public List<string> NightModeTable
        {
            get { return nightModeTable; }
        }

        public List<string> SensorType
        {
            get { return sensorType; }
        }

        public List<string> DisplayCategory
        {
            get { return displayType; }
        }

        public List<string> ChimeMode
        {
            get { return chimeMode; }
        }

        public List<string> KswMode
        {
            get { return kswMode; }
        }

        public List<string> TechnicalMode
        {
            get { return technicalMode; }
        }

        public List<string> EntryDelay
        {
            get { return entryDelay; }
        }

        public List<string> AlarmType
        {
            get { return alarmType; }
        }

        public List<string> ShortSupervision
        {
            get { return shortSupervision; }
        }

        public List<string> LongSupervision
        {
            get { return longSupervision; }
        }

        public List<bool[]> BinaryOptionsEnabled
        {
            get { return binaryOptionsEnabled; }
        }

        public List<bool> ChimeModeEnabled
        {
            get { return chimeModeEnabled; }
        }

        public List<bool> DisplayCatEnabled
        {
            get { return displayCatEnabled; }
        }

        public List<bool> KswModeEnabled
        {
            get { return kswModeEnabled; }
        }

        public List<bool> EntryDelayEnabled
        {
            get { return entryDelayEnabled; }
        }

        public List<bool> TechnicalEnabled
        {
            get { return technicalEnabled; }
        }

        public List<bool> AlarmTypeEnabled
        {
            get { return alarmTypeEnabled; }
        }

        public List<bool> StayModeEnabled
        {
            get { return stayModeEnabled; }
        }

        public List<bool> NightModeEnabled
        {
            get { return nightModeEnabled; }
        }

        /// <summary>
        /// Чете резурсен файл и изчислява стойностите в него
        /// </summary>
        /// <param name="stream">Резурсен файл</param>
        private void ReadData(Stream stream)
        {
            // Kept across loop iterations: the handler picked at a CONST line keeps receiving
            // lines until the next CONST line replaces it.
            Action<string> action = null;

            // Disposing the StreamReader also closes the stream it wraps, so the caller's stream
            // can't be reused after construction.
            using (StreamReader sr = new StreamReader(stream))
            {
                string line;
                while ((line = sr.ReadLine()) != null)
                {
                    // The line is trimmed first, so an indented "//" line is still recognised and
                    // skipped below.
                    line = line.Trim();

                    if (string.IsNullOrEmpty(line))
                        continue;

                    // Skips one-character lines; this also keeps the line[1] check below within
                    // the string.
                    if (line.Length < 2)
                        continue;

                    if (line[0] == '/' && line[1] == '/')
                        continue;

                    // The test is a case-sensitive substring match anywhere in the line, so any
                    // line containing CONST starts a new table, even one holding data.
                    if (line.Contains("CONST"))
                    {
                        // A header with no registered name sets action to null, so that table's
                        // lines are dropped until the next header.
                        action = FindAction(line);
                    }
                    else
                    {
                        // Lines before the first recognised header are ignored.
                        if (action != null)
                            action(line);
                    }
                }
                sr.Close();
            }
        }

        private Action<string> FindAction(string line)
        {
            // For a header such as "CONST char snTypeTbl[] = {", the split gives tokens like
            // "CONST", "char" and "snTypeTbl", and the last of these matches a key.
            string[] temp = line.Split(new char[] { ' ', '[', ']' });

            foreach (string s in temp)
            {
                // Returns the handler for the first token, scanning left to right, that is a
                // registered table name.
                if (actions.ContainsKey(s))
                    return actions[s];
            }
            return null;
        }

        /// <summary>
        /// Връща реда без коментара в него
        /// </summary>
        /// <param name="line">Текущият ред</param>
        /// <returns>Редът без коментара</returns>
        private string RemoveComments(string line)
        {
            if (!line.Contains("//"))
                return line;

            // Cuts at the first "//", so "SWITCH_ON, // zone" becomes "SWITCH_ON,".
            string s = line.Substring(0, line.IndexOf("//", 0));
            return s.Trim();

        }

        private void ReadStayModeTable(string line)
        {
            string[] temp = RemoveComments(line).Split(
                          new string[] { @"/*", @"*/", ",", "};" },
                          StringSplitOptions.RemoveEmptyEntries);

            if (temp.Length == 0)
                return;

            // A first piece other than the two switch codes adds nothing, so this list can have
            // fewer entries than the table has lines.
            switch (temp[0])
            {
                case "SWITCH_ON":
                    stayModeTable.Add("1");
                    break;
                case "SWITCH_OFF":
                    stayModeTable.Add("0");
                    break;
            }
            return;
        }

        private void ReadNightModeTable(string line)
        {
            string[] temp = RemoveComments(line).Split(
                          new string[] { @"/*", @"*/", ",", "};" },
                          StringSplitOptions.RemoveEmptyEntries);

            if (temp.Length == 0)
                return;

            switch (temp[0])
            {
                case "SWITCH_ON":
                    nightModeTable.Add("1");
                    break;
                case "SWITCH_OFF":
                    nightModeTable.Add("0");
                    break;
            }
            return;
        }

        /// <summary>
        /// Чете стойности за binary options
        /// </summary>
        /// <param name="line">Ред от файла за четене</param>
        private void ReadBinOptionTbl(string line)
        {
            if (line.Contains(@"/*") && line.Contains(@"*/"))
            {
                string[] arr = RemoveComments(line).Split(
                          new string[] { @"/*", @"*/", "," },
                          StringSplitOptions.RemoveEmptyEntries);

                // The first piece is treated as the row label and skipped, so the label comment
                // must come before the values.
                string tableName = arr[0];
                bool[] binOptsArray = new bool[arr.Length - 1];

                for (int i = 1; i < arr.Length; i++)
                {
                    // Only an exact "T" after trimming is true. "t" or any other text is false, so
                    // {true, false} in the example above.
                    bool value = arr[i].Trim() == "T";
                    binOptsArray[i - 1] = value;
                }

                binaryOptionsValue.Add(binOptsArray);
            }

            return;
        }

        private void ReadSensorType(string line)
        {
            string[] temp = RemoveComments(line).Split(
                            new string[] { @"/*", @"*/", ",", "};" },
                            StringSplitOptions.RemoveEmptyEntries);

            if (temp.Length == 0)
                return;

            // Stores the first piece unmapped and ignores the rest of the line.
            SensorType.Add(temp[0]);

            return;
        }

        private void ReadDisplayCategory(string line)
        {
            string[] temp = RemoveComments(line).Split(
                           new string[] { @"/*", @"*/", ",", "};" },
                           StringSplitOptions.RemoveEmptyEntries);

            if (temp.Length == 0)
                return;

            foreach (string item in temp)
                displayType.Add(GetDisplayCategory(item.Trim()));
        }

        private string GetDisplayCategory(string displayType)
        {
            // Maps the category codes to the strings "1" to "6" in the order listed; any other
            // code throws.
            switch (displayType)
            {
                case "NONE":
                    return "1";
                case "DOOR":
                    return "2";
                case "WIND":
                    return "3";
                case "MOTN":
                    return "4";
                case "PROP":
                    return "5";
                case "ASSE":
                    return "6";
                default:
                    throw new System.Exception(
                        string.Format("Unsupported value {0} GetDisplayCategory", displayType));
            }
        }

        private void ReadChime(string line)
        {
            string[] temp = RemoveComments(line).Split(
                          new string[] { @"/*", @"*/", ",", "};" },
                          StringSplitOptions.RemoveEmptyEntries);

            if (temp.Length == 0)
                return;

            foreach (string item in temp)
                chimeMode.Add(GetChimeMode(item.Trim()));
        }

        private string GetChimeMode(string chimeMode)
        {
            // The numbers follow no code order: CHM_2BP gives "5" while CHM_1BP gives "4", so keep
            // each pairing when adding codes.
            switch (chimeMode)
            {
                case "CHM_OFF":
                    return "0";
                case "CHM_BEL":
                    return "1";
                case "CHM_2BP":
                    return "5";
                case "CHM_1BP":
                    return "4";
                case "CHM_TXT":
                    return "3";
                default:
                    throw new System.Exception(
                        string.Format("Unsupported value {0} GetChimeMode", chimeMode));
            }
        }

        private void ReadKsw(string line)
        {
            string[] temp = RemoveComments(line).Split(
                            new string[] { @"/*", @"*/", ",", "};" },
                            StringSplitOptions.RemoveEmptyEntries);

            if (temp.Length == 0)
                return;

            // Only the first piece is mapped, so extra pieces on the line can't make this throw.
            kswMode.Add(GetKswMode(temp[0]));

            return;
        }

        private string GetKswMode(string kswMode)
        {
            // Accepts a single code; any other value in this table stops parsing with an
            // exception.
            switch (kswMode)
            {
                case "SNO_KSW_DISARM":
                    return "0";
                default:
                    throw new System.Exception(
                        string.Format("Unsupported value {0} GetKswMode", kswMode));
            }
        }

        private void ReadTechMode(string line)
        {
            string[] temp = RemoveComments(line).Split(
                          new string[] { @"/*", @"*/", ",", "};" },
                          StringSplitOptions.RemoveEmptyEntries);

            if (temp.Length == 0)
                return;

            technicalMode.Add(GetTechnicalMode(temp[0]));
            return;
        }

        private string GetTechnicalMode(string technicalMode)
        {
            // Only these two codes are accepted, giving "0" and "3"; anything else throws.
            switch (technicalMode)
            {
                case "SNO_TECH_MODE_DISARM":
                    return "0";
                case "SNO_TECH_MODE_ALWAYS":
                    return "3";
                default:
                    throw new System.Exception(
                        string.Format("Unsupported value {0} GetTechnicalMode", technicalMode));
            }
        }

        private void ReadEntryDelay(string line)
        {
            string[] temp = RemoveComments(line).Split(
                          new string[] { @"/*", @"*/", ",", "};" },
                          StringSplitOptions.RemoveEmptyEntries);

            if (temp.Length == 0)
                return;

            foreach (string item in temp)
                entryDelay.Add(GetEntryDelay(item.Trim()));
        }

        private string GetEntryDelay(string entry)
        {
            switch (entry)
            {
                case "ED_STD":
                    return "0";
                case "ED_TWI":
                    return "1";
                case "ED_EXT":
                    return "2";
                default:
                    throw new System.Exception(
                        string.Format("Unsupported value {0} GetEntryDelay", entry));
            }
        }

        private void ReadAlarmType(string line)
        {
            string[] temp = RemoveComments(line).Split(
                        new string[] { @"/*", @"*/", ",", "};" },
                        StringSplitOptions.RemoveEmptyEntries);

            if (temp.Length == 0)
                return;

            foreach (string item in temp)
                alarmType.Add(GetAlarmType(item.Trim()));
        }

        private string GetAlarmType(string alarmType)
        {
            // The AT_ codes map to numbers that don't follow their listed order; AT_BUR is "0" and
            // AT_TEC is "15". An unknown code throws.
            switch (alarmType)
            {
                case "AT_PAN":
                    return "2";
                case "AT_MED":
                    return "3";
                case "AT_BUR":
                    return "0";
                case "AT_FRE":
                    return "6";
                case "AT_TEC":
                    return "15";
                case "AT_SMK":
                    return "8";
                case "AT_CO":
                    return "9";
                case "AT_DOOR":
                    return "13";
                case "AT_WAT":
                    return "5";
                case "AT_AUX":
                    return "14";
                case "AT_FIR":
                    return "1";
                default:
                    throw new System.Exception(
                        string.Format("Unsupported value {0} GetAlarmType", alarmType));
            }
        }

        private void ReadShortSupervision(string line)
        {
            string[] temp = RemoveComments(line).Split(
                         new string[] { @"/*", @"*/", ",", "};" },
                         StringSplitOptions.RemoveEmptyEntries);

            if (temp.Length == 0)
                return;

            // Stored as written, with no mapping or evaluation, unlike the long supervision table
            // below.
            shortSupervision.Add(temp[0]);
        }

        private void ReadLongSupervision(string line)
        {
            string[] temp = RemoveComments(line).Split(
                        new string[] { @"/*", @"*/", ",", "};" },
                        StringSplitOptions.RemoveEmptyEntries);

            if (temp.Length == 0)
                return;

            // Only the first piece is converted, by GetLongSupervision.
            longSupervision.Add(GetLongSupervision(temp[0]));
        }

        private string GetLongSupervision(string longSpr)
        {
            // Two common values are returned directly: "0", and "12*60*60", which is 12 × 60 × 60
            // = 43200.
            switch (longSpr)
            {
                case "0":
                    return "0";
                case "12*60*60":
                    return "43200";
                default:
                    // Any other text is evaluated as an arithmetic expression by
                    // DataTable.Compute, so "2*60" gives "120". Text that isn't a valid expression
                    // makes Compute throw and aborts parsing.
                    return new DataTable().Compute(longSpr, null).ToString();
            }
        }

        /// <summary>
        /// Чете стойности за binary options
        /// </summary>
        /// <param name="line">Ред от файла за четене</param>
        private void ReadBinOptionsEnabled(string line)
        {
            // Same row parsing as ReadBinOptionTbl, but the flag is true for "E" instead of "T",
            // giving the editable mask for each option row.
            if (line.Contains(@"/*") && line.Contains(@"*/"))
            {
                string[] arr = RemoveComments(line).Split(
                          new string[] { @"/*", @"*/", "," },
                          StringSplitOptions.RemoveEmptyEntries);

                string tableName = arr[0];
                bool[] binOptsArray = new bool[arr.Length - 1];

                for (int i = 1; i < arr.Length; i++)
                {
                    bool value = arr[i].Trim() == "E";
                    binOptsArray[i - 1] = value;
                }

                binaryOptionsEnabled.Add(binOptsArray);
            }
            return;
        }

        private bool EnabledValue(string value)
        {
            // Trims, then matches exactly, so " E" is true while "e" and any comment text are
            // false.
            return value.Trim() == "E";
        }

        private void ReadChimeEnabled(string line)
        {
            string[] temp = RemoveComments(line).Split(
                         new string[] { @"/*", @"*/", ",", "};" },
                         StringSplitOptions.RemoveEmptyEntries);

            if (temp.Length == 0)
                return;

            foreach (string item in temp)
                chimeModeEnabled.Add(EnabledValue(item));
        }

        private void ReadDisplayCatEnabled(string line)
        {
            string[] temp = RemoveComments(line).Split(
                        new string[] { @"/*", @"*/", ",", "};" },
                        StringSplitOptions.RemoveEmptyEntries);

            if (temp.Length == 0)
                return;

            foreach (string item in temp)
                displayCatEnabled.Add(EnabledValue(item));
        }

        private void ReadKswEnabled(string line)
        {
            string[] temp = RemoveComments(line).Split(
                          new string[] { @"/*", @"*/", ",", "};" },
                          StringSplitOptions.RemoveEmptyEntries);

            if (temp.Length == 0)
                return;

            foreach (string item in temp)
                kswModeEnabled.Add(EnabledValue(item));
        }

        private void ReadEntryEnabled(string line)
        {
            string[] temp = RemoveComments(line).Split(
                            new string[] { @"/*", @"*/", ",", "};" },
                            StringSplitOptions.RemoveEmptyEntries);

            if (temp.Length == 0)
                return;

            foreach (string item in temp)
                entryDelayEnabled.Add(EnabledValue(item));
        }

        private void ReadTechnicalEnabled(string line)
        {
            string[] temp = RemoveComments(line).Split(
                        new string[] { @"/*", @"*/", ",", "};" },
                        StringSplitOptions.RemoveEmptyEntries);

            if (temp.Length == 0)
                return;

            foreach (string item in temp)
                technicalEnabled.Add(EnabledValue(item));
        }

        private void ReadAlarmTypeEnabled(string line)
        {
            string[] temp = RemoveComments(line).Split(
                          new string[] { @"/*", @"*/", ",", "};" },
                          StringSplitOptions.RemoveEmptyEntries);

            if (temp.Length == 0)
                return;

            foreach (string item in temp)
                alarmTypeEnabled.Add(EnabledValue(item));
        }

        private void ReadEditStayModeTable(string line)
        {
            string[] temp = RemoveComments(line).Split(
                          new string[] { @"/*", @"*/", ",", "};" },
                          StringSplitOptions.RemoveEmptyEntries);

            if (temp.Length == 0)
                return;

            // Only the first piece is read, giving one flag per line of the edit table.
            stayModeEnabled.Add(EnabledValue(temp[0]));
        }

        private void ReadEditNightModeTable(string line)
        {
            string[] temp = RemoveComments(line).Split(
                        new string[] { @"/*", @"*/", ",", "};" },
                        StringSplitOptions.RemoveEmptyEntries);

            if (temp.Length == 0)
                return;

            // Mirrors ReadEditStayModeTable for the night-mode edit table.
            nightModeEnabled.Add(EnabledValue(temp[0]));
        }
    }
}
