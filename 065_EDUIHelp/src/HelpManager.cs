using System;
using System.IO;
using System.Reflection;

namespace EDUIHelp
{
    /// <summary>
    /// Names the compiled help files, which setup puts in the Help folder beside the programs:
    /// one file for the user interface and one per panel type.
    /// </summary>
    public class HelpManager
    {
        private const string UIHelpFile = "E3Help.chm";
        private string m_PanelTypeName;

        public HelpManager()
            : this("")
        {
        }

        /// <param name="panelTypeName">Panel type whose own help file FileName names, e.g. "Concord 4".</param>
        public HelpManager(string panelTypeName)
        {
            m_PanelTypeName = panelTypeName ?? "";
        }

        /// <summary>
        /// Help file of the panel type given to the constructor. A missing file throws
        /// FileNotFoundException, which the callers that open help report to the user.
        /// </summary>
        public string FileName
        {
            get { return Existing(Path.Combine(HelpFolder(), m_PanelTypeName + ".chm")); }
        }

        /// <summary>
        /// Help file of the user interface; topics are paths inside it such as
        /// "EDUI\User_Interface_Overview.htm". A missing file throws FileNotFoundException.
        /// </summary>
        public string UIFileName
        {
            get { return Existing(Path.Combine(HelpFolder(), UIHelpFile)); }
        }

        private static string Existing(string helpFile)
        {
            if (!File.Exists(helpFile))
                throw new FileNotFoundException("The help file was not found: " + helpFile, helpFile);
            return helpFile;
        }

        internal static string ProgramFolder()
        {
            return Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
        }

        private static string HelpFolder()
        {
            return Path.Combine(ProgramFolder(), "Help");
        }
    }
}
