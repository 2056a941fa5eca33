using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Runtime.Serialization;
using System.Windows.Forms;
using EnterpriseInstaller;
using Microsoft.Win32;
using Xunit;

namespace Enterprise.Tests
{
    // Writes HKLM values for a moment (restored after); tests that read them belong in this collection.
    [Collection("Registry")]
    public class InstallerTests
    {
        private static object Call(object o, string name, params object[] args)
        {
            return o.GetType().GetMethod(name, BindingFlags.Instance | BindingFlags.NonPublic).Invoke(o, args);
        }

        private static T Field<T>(object o, string name)
        {
            return (T)o.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(o);
        }

        [DllImport("libX11")] private static extern IntPtr XOpenDisplay(string name);

        public InstallerTests()
        {
            // WinForms needs an X display; without one, start a private Xvfb and wait until it
            // answers. The probe stays connected: the server ends when its last client (this
            // process) goes.
            if (string.IsNullOrEmpty(Environment.GetEnvironmentVariable("DISPLAY")))
            {
                string display = ":" + (100 + Process.GetCurrentProcess().Id % 400);
                Process.Start("Xvfb", display + " -nolisten tcp -terminate");
                Environment.SetEnvironmentVariable("DISPLAY", display);
                for (int i = 0; i < 50 && XOpenDisplay(null) == IntPtr.Zero; i++)
                    System.Threading.Thread.Sleep(100);
            }
        }

        [Fact]
        public void WizardSkipsHiddenPagesAndStoresTheComponentsChoice()
        {
            using (frmMain form = new frmMain())
            {
                List<WizardPageControl> pages = Field<List<WizardPageControl>>(form, "wizardPages");
                Assert.Equal(new[] { "DatabasePage", "NamedInstancePage", "UpgradePage", "ComponentsPage", "PanelsPage", "SummaryPage" },
                    pages.Select(p => p.Name));

                // Local server, no databases, no named instance: Named instance and Upgrade are skipped.
                Common.DestinationServer.SetServerInfo("(local)", "");
                Common.AllowNamedInstance = false;
                Common.DatabaseE3Exists = Common.DatabaseITIEDExists = false;
                Common.CurrentPage = 0;
                Call(form, "ShowNextPage");
                Assert.Equal(3, Common.CurrentPage);

                // Comm server only, no database: Panels is shown, then Summary.
                Field<CheckBox>(pages[3], "chkInstallUI").Checked = false;
                Field<CheckBox>(pages[3], "chkInstallJobServer").Checked = false;
                Field<CheckBox>(pages[3], "chkInstallEnterpriseDatabase").Checked = false;
                Call(form, "btnNext_Click", null, EventArgs.Empty);
                Assert.Equal(4, Common.CurrentPage);
                Assert.True(Common.InstallComponentCommServer);
                Assert.False(Common.InstallComponentUI || Common.InstallComponentJobServer);
                Assert.Equal(DatabaseAction.DoNothing, Common.InstallComponentDatabase);
                Call(form, "btnNext_Click", null, EventArgs.Empty);
                Assert.Equal(5, Common.CurrentPage);
                Application.DoEvents();
            }
        }

        [Fact]
        public void UiAndJobServerWriteTheKeysTheClientAndJobServiceRead()
        {
            // Values as the client (frmLogin, E3TransServer) and the job service (CallOut list) read them.
            string[][] read =
            {
                new[] { @"SOFTWARE\BRIVIREN Enterprise", "DBServerName" },
                new[] { @"SOFTWARE\BRIVIREN Enterprise", "SQLAuthentication" },
                new[] { @"Software\TorriTec\EDJobServer\CallOut", "Database1" },
                new[] { @"Software\TorriTec\EDJobServer\Callin", "DBServerName" },
                new[] { @"Software\TorriTec\EDJobServer", "DBServerName" },
            };
            object[] saved = read.Select(r => Registry.GetValue(@"HKEY_LOCAL_MACHINE\" + r[0], r[1], null)).ToArray();
            try
            {
                object form = FormatterServices.GetUninitializedObject(typeof(frmMain));
                Call(form, "WriteRegValues", "INSTTEST", 1);
                Call(form, "SetJobServerRegistry", "INSTTEST");
                Assert.Equal(new object[] { "INSTTEST", 1, "INSTTEST", "INSTTEST", "INSTTEST" },
                    read.Select(r => Registry.GetValue(@"HKEY_LOCAL_MACHINE\" + r[0], r[1], null)));
            }
            finally
            {
                for (int i = 0; i < read.Length; i++)
                {
                    using (RegistryKey k = Registry.LocalMachine.CreateSubKey(read[i][0]))
                    {
                        if (saved[i] == null) k.DeleteValue(read[i][1], false);
                        else k.SetValue(read[i][1], saved[i]);
                    }
                }
            }
        }
    }
}
