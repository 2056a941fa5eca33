using System;
using System.Windows.Forms;

namespace EnterpriseInstaller
{
    static class Program
    {
        /// <summary>
        /// This is the Main method that starts the app
        /// </summary>
        /// <param name="args">Command line arguments</param>        
        [STAThread]
        static void Main(string[] args)
        {
 
            Application.EnableVisualStyles();
            // Must run before any window is created, otherwise WinForms throws.
            Application.SetCompatibleTextRenderingDefault(false);

            // main app stuff :)
            if (args != null && args.Length >= 1)
                Common.SourcePath = args[0];// name of the top-level directory we're installing from (based off of version number/name)
            // The second argument is optional. With one argument only SourcePath is set.
            if (args != null && args.Length > 1)
                Common.CommandLineComponents = args[1]; // list of components we're installing, if space inbetween, wrap whole list in quotes

            Application.Run(new frmMain());
        }
    }
}
