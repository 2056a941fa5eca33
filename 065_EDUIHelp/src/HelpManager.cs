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
        /// Help file of the panel type given to the constructor.
        /// </summary>
        public string FileName
        {
            get { return Path.Combine(HelpFolder(), m_PanelTypeName + ".chm"); }
        }

        /// <summary>
        /// Help file of the user interface; topics are paths inside it such as
        /// "EDUI\User_Interface_Overview.htm".
        /// </summary>
        public string UIFileName
        {
            get { return Path.Combine(HelpFolder(), UIHelpFile); }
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
