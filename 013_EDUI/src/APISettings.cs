/*
 * Reads the panel list from an XML file in a folder whose path comes from the 64-bit local machine
 * registry, and stores it in the static Panels array that all callers share. Constructing an
 * instance only runs the static load, so each new instance reloads and replaces the array. A
 * missing file is reported in an information box, and any exception is passed to the shared error
 * display, so the method never throws to its caller.
 */
using System;
using System.IO;
using System.Xml.Serialization;
using System.Windows.Forms;

using Microsoft.Win32;
using CommonObjects;

namespace EDUI
{
    /// <summary>
    /// Loads the panel API settings from APIConfig.xml, in the folder named by the "Panels" value
    /// under the BRIVIREN Enterprise registry key.
    /// </summary>
    public class APISettings
    {
        public static Panel[] Panels;

        public APISettings()
        {
            ReadSettings();
        }

        public static void ReadSettings()
        {
            // Panels must be assigned before the serializer is built, because its type comes from
            // Panels.GetType(). If the file is missing or loading fails, Panels stays a
            // one-element array whose only entry is null.
            Panels = new Panel[1];
            XmlSerializer mySerializer = new XmlSerializer(Panels.GetType());
            string registryPanelsPath = null;
            string configFile = null;

            try
            {
                // Open the desired registry key
                RegistryKey rk = Registry64Bit.LocalMachine.OpenSubKey("SOFTWARE\\BRIVIREN Enterprise", false);

                //Get an specific value
                registryPanelsPath = Convert.ToString(rk.GetValue("Panels", ""));

                //Close the handle of the key
                rk.Close();

                // The file name is appended to the registry folder path with a backslash
                // separator.
                configFile = registryPanelsPath + "\\" + "APIConfig.xml";

                if (System.IO.File.Exists(configFile))
                {
                    TextReader myFileStream = new StreamReader(configFile);
                    // The whole array is replaced only when deserialization succeeds, so a failed
                    // read keeps the one-element default.
                    Panels = (Panel[])mySerializer.Deserialize(myFileStream);
                    myFileStream.Close();
                }
                else
                {
                    MessageBox.Show(EDUIRes.ResourceStrings.LoadString("BATCHJOBS_LOCATEAPICONFIGXML") + registryPanelsPath, EDUIRes.ResourceStrings.LoadString("BATCHJOBS_FILENOTFOUND"), MessageBoxButtons.OK, MessageBoxIcon.Information);
                }
            }

            catch (Exception ex)
            {
                // Errors from the registry read, the file access or the XML parsing are logged and
                // shown. The method then returns normally with Panels as it stood.
                new __UIError.CError().DisplayMessageOnly(ex, EDUIWorkflowInterfaces.ErrorStatus.ContinueOperation, EDUIWorkflowInterfaces.ErrorSkip.LogError | EDUIWorkflowInterfaces.ErrorSkip.ShowMessage, EDUIWorkflowInterfaces.DisplayButtons.OK, EDUIWorkflowInterfaces.MessageBoxType.ErrorMessage, EDUIWorkflowInterfaces.DefaultButton.Button1, EDUIWorkflowInterfaces.MessageAlignment.Middle);
            }
        }
    }
}
