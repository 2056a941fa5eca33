/*
 * Loads two lists of modem definitions from XML: a built-in list from Modems.xml beside the
 * executing assembly, and a user-defined list in the machine-wide common application data folder.
 * The static constructor works out both paths and reads both files once, on first use of the
 * class, and ReadSettings repeats the two reads to pick up changes. Adding, editing or removing a
 * user-defined modem rewrites the whole user-defined file through SerializationHelper with the
 * root element Modems, the same root the readers expect. Read failures are logged at Fatal and
 * shown in a message box instead of being thrown.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using System.IO;
using System.Windows.Forms;
using System.Globalization;
using System.Reflection;

namespace CommonObjects
{
    public static class AllModems
    {
        static AllModems()
        {
            // The paths must be set before the reads below, because both readers do nothing when
            // their path is null or empty.
            s_SettingsFile = GetDefaultFileName();
            s_UserDefSettingsFile = GetUserDefinedFileName();
            GetSettings();
            GetUserDefinedSettings();
        }

        private static string GetDefaultFileName()
        {
            // Resolves against the folder of the assembly holding this class rather than the
            // working directory, so the file is found wherever the program is started from.
            return Path.Combine(Path.GetDirectoryName(System.Reflection.Assembly.GetExecutingAssembly().Location), "Modems.xml");
        }

        private static string GetUserDefinedFileName()
        {
            // User "ProgramData" (computer level) storage
            string path = System.Environment.GetFolderPath(System.Environment.SpecialFolder.CommonApplicationData);
            // The folder is machine-level, so every user of the machine shares one user-defined
            // list.
            return (path + @"\BRIVIREN Enterprise\E4CommServer\UserDefinedModems.xml");
        }

        public static void ReadSettings()
        {
            GetSettings();
            GetUserDefinedSettings();
        }

        static void GetSettings()
        {
            try
            {
                // Note this will always start with the default name from installation
                if (!String.IsNullOrEmpty(s_SettingsFile))
                {
                    // The root name Modems must match the one used when the file was written; a
                    // file with another root fails to deserialize and ends in the catch below.
                    XmlSerializer ser = new XmlSerializer(typeof(Modem[]), new XmlRootAttribute("Modems"));
                    // A missing file leaves Modems as it was, which is null on the first load, and
                    // shows no error.
                    if (File.Exists(s_SettingsFile))
                    {
                        StreamReader sr = new StreamReader(s_SettingsFile);
                        Modems = (Modem[])ser.Deserialize(sr);
                        sr.Close();
                    }
                }
            }
            catch (Exception x)
            {
                // Failures are reported, not rethrown, so callers carry on with whatever Modems
                // held before.
                LogManager.Write(LogLevel.Fatal, "AllModems.GetSettings(): Failure - " + x.ToString());
                MessageBox.Show(String.Format(CultureInfo.CurrentCulture, "AllModems.GetSettings(): [FAILURE: '{0}':  {1}]", s_SettingsFile, x.ToString()),
                    System.Windows.Forms.Application.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        static void GetUserDefinedSettings()
        {
            try
            {
                if (!String.IsNullOrEmpty(s_UserDefSettingsFile))
                {
                    XmlSerializer ser = new XmlSerializer(typeof(Modem[]), new XmlRootAttribute("Modems"));
                    if (File.Exists(s_UserDefSettingsFile))
                    {
                        StreamReader sr = new StreamReader(s_UserDefSettingsFile);
                        UserDefinedModems = (Modem[])ser.Deserialize(sr);
                        sr.Close();
                    }
                    else
                    {
                        // When the file is missing, an empty list is used and written out,
                        // creating the folder first, so later reads and saves find a valid file
                        // with a Modems root.
                        UserDefinedModems = new Modem[0];
                        string path = Path.GetDirectoryName(s_UserDefSettingsFile);
                        if (!Directory.Exists(path))
                        {
                            Directory.CreateDirectory(path);
                        }

                        SerializationHelper.Serialize(s_UserDefSettingsFile, UserDefinedModems, "Modems");
                    }
                }
            }
            catch (Exception x)
            {
                LogManager.Write(LogLevel.Fatal, "AllModems.GetUserDefinedFile(): Failure - " + x.ToString());
                MessageBox.Show(String.Format(CultureInfo.CurrentCulture, "AllModems.GetUserDefinedFile(): [FAILURE: '{0}':  {1}]", s_UserDefSettingsFile, x.ToString()),
                    System.Windows.Forms.Application.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// Appends by copying into an array one element longer and writing that array to the file;
        /// for example, 3 stored modems give a 4-element array with NewModem at index 3. Any
        /// exception, including a null UserDefinedModems, returns false with its message in
        /// errormsg.
        /// </summary>
        public static bool SaveUserDefinedModems(Modem NewModem, out string errormsg)
        {
            errormsg = null;
            try
            {
                Modem[] newUserDefinedModems = new Modem[UserDefinedModems.Length + 1];

                for (int i = 0; i < UserDefinedModems.Length; i++)
                {
                    newUserDefinedModems[i] = UserDefinedModems[i];
                }

                newUserDefinedModems[UserDefinedModems.Length] = NewModem;

                SerializationHelper.Serialize(s_UserDefSettingsFile, newUserDefinedModems, "Modems");
                return true;
            }
            catch (Exception x)
            {
                errormsg = x.Message;
            }
            return false;
        }

        /// <summary>
        /// Names match ignoring case, so a new "Fast" replaces a stored "FAST", and every matching
        /// entry is overwritten in the in-memory array. The array is saved even when nothing
        /// matched, so true means the write succeeded, not that a modem was found.
        /// </summary>
        public static bool EditUserDefinedModems(Modem NewModem, out string errormsg)
        {
            errormsg = null;
            try
            {
                for (int i = 0; i < UserDefinedModems.Length; i++)
                {
                    if (NewModem.Name.ToUpper() == UserDefinedModems[i].Name.ToUpper())
                    {
                        UserDefinedModems[i] = NewModem;
                    }
                }

                SerializationHelper.Serialize(s_UserDefSettingsFile, UserDefinedModems, "Modems");
                return true;
            }
            catch (Exception x)
            {
                errormsg = x.Message;
            }
            return false;
        }

        /// <summary>
        /// Here the name match is exact and case-sensitive, and only the first match is removed. An
        /// unmatched name returns false with errormsg still null, which tells it apart from a
        /// failure that sets errormsg.
        /// </summary>
        public static bool DeleteUserDefinedModem(string modemName, out string errormsg)
        {
            errormsg = null;
            bool ret = false;
            try
            {
                List<Modem> modemList = new List<Modem>();
                modemList.AddRange(UserDefinedModems);

                foreach (Modem modem in modemList)
                {
                    if (modemName == modem.Name)
                    {
                        modemList.Remove(modem);
                        ret = true;
                        // Leaving the loop at once is required: after a removal, the next step of
                        // the foreach over the same list would throw.
                        break;
                    }
                }

                if (ret)
                {
                    SerializationHelper.Serialize(s_UserDefSettingsFile, modemList, "Modems");
                    return true;
                }
                else
                    return false;
            }
            catch (Exception x)
            {
                errormsg = x.Message;
            }
            return false;
        }


        /// <summary>
        /// Modems stays null until Modems.xml has been read successfully; UserDefinedModems becomes
        /// an empty array when its file is missing.
        /// </summary>
        public static Modem[] Modems;
        public static Modem[] UserDefinedModems;


        private static string s_SettingsFile;
        private static string s_UserDefSettingsFile;

    }
}
