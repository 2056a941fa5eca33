/*
 * Loads the list of upgradeable control panels from an XML file whose folder is read from a
 * registry value. The three data classes keep public fields so that XmlSerializer can map the file
 * onto them. ReadSettings fills the static Panels array and returns true only when the file was
 * found and parsed. On a missing file or any exception, Panels is set to null and the user is
 * shown a message, so callers should check the result or null before reading Panels.
 */
namespace EDUI
{
    using System;
    using System.Windows.Forms;
    using System.Xml.Serialization;
    using CommonObjects;
    using __UIError;
    using EDUIWorkflowInterfaces;
    using Microsoft.Win32;
    using EDUIRes;
    using System.IO;

    /// <summary>
    /// Serialized panel entry; UpgradeablePanels nests further panel entries of the same shape.
    /// </summary>
    public class ControlPanel
    {
        public string Name;
        public string Version;
        public string Description;
        public string PanelTypeID;
        public ControlPanel[] UpgradeablePanels;
    }

    public class ControlPanelProperty
    {
        public string Name;
        public string IsArray;
        public string PropID;
        public PropArray[] ArrayInfo;
    }

    public class PropArray
    {
        public int Number;
        public int Size;
    }

    public class PanelUpgradeSettings
    {
        public static ControlPanel[] Panels;

        /// <summary>
        /// Each construction rereads the file and overwrites the shared static Panels.
        /// </summary>
        public PanelUpgradeSettings()
        {
            ReadSettings();
        }

        public static bool ReadSettings()
        {
            // This one-element array only supplies the type ControlPanel[] to the serializer; the
            // file's contents replace it below.
            Panels = new ControlPanel[0x1];
            XmlSerializer serializer = new XmlSerializer(Panels.GetType());
            string _filename = null;
            try
            {
                RegistryKey key = Registry64Bit.LocalMachine.OpenSubKey(@"SOFTWARE\BRIVIREN Enterprise", false);
                // The value names a folder; if it is absent, the empty default leaves a path of
                // just "\PanelUpgradeSettings.xml", and if the key itself is missing the call
                // throws and is caught below.
                _filename = Convert.ToString(key.GetValue("Panels", ""));
                key.Close();
                if (System.IO.File.Exists(_filename + @"\" + "PanelUpgradeSettings.xml"))
                {
                    System.IO.StreamReader _StreamReader = new System.IO.StreamReader(_filename + @"\" + "PanelUpgradeSettings.xml");
                    Panels = (ControlPanel[])serializer.Deserialize(_StreamReader);
                    _StreamReader.Close();
                    return true;
                }
                // Clears the placeholder array so callers cannot mistake it for loaded data.
                Panels = null;
                MessageBox.Show(string.Format(ResourceStrings.LoadString("PANELCHANGE_LOCATEAPICONFIGXML1"), "PanelUpgradeSettings.xml") + _filename, ResourceStrings.LoadString("BATCHJOBS_FILENOTFOUND"), MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                return false;
            }
            catch (Exception exc)
            {
                Panels = null;
                new __UIError.CError().DisplayMessageOnly(exc, ErrorStatus.CriticalError, ErrorSkip.SkipRollback, DisplayButtons.btnShowDetails | DisplayButtons.btnOK | DisplayButtons.btnShowInstructions, MessageBoxType.msgOK, DefaultButton.btnDefaultOk, MessageAlignment.AlignCenter);
            }
            // Reached only after the catch block has reported the exception.
            return false;
        }
    }
}
