/*
 * Runs a product installer as a Windows Forms wizard. Six wizard pages share one panel, and only
 * the page at Common.CurrentPage is visible; Next and Back step between pages and skip any page
 * whose ShouldShowPage is false. Pressing Next on the last page calls RunInstallations. It runs
 * the packaged setup executables one after another, attaches or upgrades SQL Server databases
 * through SqlClient, osql and BULK INSERT, and writes registry values. Results are reported to the
 * summary page, and state is shared through the static Common class, whose InstallComplete flag
 * decides whether closing the form asks for confirmation.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Data;
using System.Data.SqlClient;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Reflection;
using System.Security.Principal;
using System.Text;
using System.Windows.Forms;
using System.Xml;
using Microsoft.Win32;

namespace EnterpriseInstaller
{
    public class frmMain : System.Windows.Forms.Form
    {
        /// <summary>
        /// Exit codes compared with installer results. 3010 and 1641 both mean the installer
        /// succeeded but a reboot is pending or already started; either one ends the run after a
        /// summary message, and any other non-zero code is treated as failure.
        /// </summary>
        private const int ERROR_SUCCESS = 0;
        private const int ERROR_SUCCESS_REBOOT_REQUIRED = 3010;
        private const int ERROR_SUCCESS_REBOOT_INITIATED = 1641;
        /// <summary>
        /// Disposed in Dispose when it is non-null.
        /// </summary>
        private System.ComponentModel.IContainer components;
        private PictureBox pictureBox1;
        private Button btnCancel;
        private Button btnBack;
        private Button btnNext;
        private Panel panel1;
        
        /// <summary>
        /// Order matters. Index 0 is the first page shown. The last index is assumed to be the
        /// SummaryPage: several methods cast wizardPages[Count - 1] to SummaryPage, so that page
        /// must stay last in the constructor's Add sequence.
        /// </summary>
        private List<WizardPageControl> wizardPages = new List<WizardPageControl>();
        /// <summary>
        /// Static cache of the osql.exe location found by ExecSqlWithOsql. Later calls reuse it and
        /// search again only when it is empty or the file no longer exists.
        /// </summary>
        private static string osqlPath = "";

        /// <summary>
        /// Builds and docks the pages, shows the form and checks requirements. It then either waits
        /// on page 0 for the user, or, in UI_CS command-line mode, jumps straight to the
        /// installation.
        /// </summary>
        public frmMain()
        {
            // init
            this.InitializeComponent();
            
            // set pages
            this.wizardPages.Add(new DatabasePage());
            this.wizardPages.Add(new NamedInstancePage());
            this.wizardPages.Add(new UpgradePage());
            this.wizardPages.Add(new ComponentsPage());
            this.wizardPages.Add(new PanelsPage());
            this.wizardPages.Add(new SummaryPage());
            // Each page fills the panel and starts hidden, so the first call to ShowPage controls
            // visibility from then on.
            for (int i = 0; i < this.wizardPages.Count; i++)
            {
                this.panel1.Controls.Add(this.wizardPages[i]);

                this.wizardPages[i].Size = this.panel1.Size;
                this.wizardPages[i].Location = new Point(0, 0);
                this.wizardPages[i].Dock = DockStyle.Fill;
                this.wizardPages[i].Visible = false;
            }
            this.wizardPages[0].Visible = true;
            // All three buttons stay disabled during CheckRequirements. Only the branch that
            // finishes startup turns them back on.
            this.btnBack.Enabled = false;
            this.btnNext.Enabled = false;
            this.btnCancel.Enabled = false;
            this.SetCaptionText();
            
            // Showing and refreshing first means the window is painted before CheckRequirements
            // runs, and that method can open message boxes owned by this form.
            this.Show();
            this.Refresh();
            
            // On failure the first page is disabled and Cancel becomes Close. InstallComplete is
            // set so that btnCancel_Click and FormClosing exit without the confirmation prompt.
            if (!this.CheckRequirements())
            {
                this.wizardPages[0].Enabled = false;
                this.btnCancel.Text = ResourceStrings.LoadString("EI_BTN_CLOSE");
                this.btnCancel.Enabled = true;
                Common.InstallComplete = true;
                return;
            }

            // UI_CS presets the component choices (UI and comm server only, no database work) and
            // skips the wizard. With 6 pages, CurrentPage becomes 5 and ShowPage(5) runs;
            // ShowNextPage then increments to 6, which is not below Count, so it takes the
            // installation branch.
            if (Common.CommandLineComponents == "UI_CS")
            {
                Common.InstallComponentDatabase = DatabaseAction.DoNothing;
                Common.InstallComponentDatabaseEngine = false;
                Common.InstallComponentUI = true;
                Common.InstallComponentCommServer = true;
                Common.InstallComponentJobServer = false;

                // Get ServerName from registry
                RegistryKey rk = Microsoft.Win32.Registry.LocalMachine.OpenSubKey("SOFTWARE\\BRIVIREN Enterprise");
                // If the key is absent, DestinationServer keeps whatever state it already had.
                if (rk != null)
                {
                    string serverName = System.Convert.ToString(rk.GetValue("DBServerName", ""));
                    Common.DestinationServer.SetServerInfo(serverName);
                }

                Common.CurrentPage = this.wizardPages.Count - 1;
                ShowPage(Common.CurrentPage);
                ShowNextPage();
            }
            else
            {
                // The wait cursor covers only the first page's ShowPage call. Next and Cancel are
                // enabled afterwards so the user cannot leave before the page is ready.
                Cursor.Current = Cursors.WaitCursor;
                this.wizardPages[0].ShowPage();
                this.btnNext.Enabled = true;
                this.btnCancel.Enabled = true;
                Cursor.Current = Cursors.Default;
            }
        }
        
        /// <summary>
        /// Asks for confirmation unless InstallComplete is set; the default button is No. Both
        /// paths that continue delete the XML folder under the application path and then exit.
        /// </summary>
        private void btnCancel_Click(object sender, System.EventArgs e)
        {
            // Exit Dialog
            if (!Common.InstallComplete)
            {
                // Answering No, or closing the dialog, keeps the wizard open without deleting
                // anything.
                if(MessageBox.Show(
                    this,
                    ResourceStrings.LoadString("EI_MSG_INSTALLATION_ISNOTCOMPLETE"),
                    ResourceStrings.LoadString("EI_MSG_INSTALLATION_EXIT"),
                    MessageBoxButtons.YesNo,
                    MessageBoxIcon.Question,
                    MessageBoxDefaultButton.Button2) == DialogResult.No)
                {
                    return;
                }
            }
            // Application.Exit closes the form with CloseReason.ApplicationExitCall, so
            // frmMain_FormClosing does not ask the same question a second time.
            CommonUtils.DeleteTree(Path.Combine(Common.CurrentApplicationPath, "XML\\"));
            Application.Exit();
        }
        
        /// <summary>
        /// Navigation moves forward only when the current page accepts its input.
        /// </summary>
        private void btnNext_Click(object sender, System.EventArgs e)
        {
            // ValidatePage
            if (this.ValidatePage())
            {
                this.ShowNextPage();
            }
        }
        
        private void btnBack_Click(object sender, System.EventArgs e)
        {
            this.ShowPrevPage();
        }
        
        /// <summary>
        /// Sets visibility so that only pageNumber is shown, disables Back on page 0 only, and lets
        /// the page refresh itself. On the last index Next is relabeled Install, which is the cue
        /// that the next click starts RunInstallations.
        /// </summary>
        private void ShowPage(int pageNumber)
        {
            // Show the current page
            for (int i = 0; i < this.wizardPages.Count; i++)
            {
                if (i == pageNumber)
                {
                    this.wizardPages[i].Visible = true;
                }
                else
                {
                    this.wizardPages[i].Visible = false;
                }
            }

            if (pageNumber == 0)
            {
                this.btnBack.Enabled = false;
            }
            else
            {
                this.btnBack.Enabled = true;
            }
           
            // The page's own ShowPage runs after visibility is set, so the page is on screen when
            // it loads its state.
            this.wizardPages[pageNumber].ShowPage();
            
            if (pageNumber == (this.wizardPages.Count - 1))
            {
                this.btnNext.Text = ResourceStrings.LoadString("EI_BTN_INSTALL");
            }
            else
            {
                this.btnNext.Text = ResourceStrings.LoadString("EI_BTN_NEXT");
            }
        }

        /// <summary>
        /// Advances Common.CurrentPage past every page whose ShouldShowPage is false. For example,
        /// from page 0 with pages 1 and 2 hidden, it lands on 3. When the index reaches Count,
        /// meaning Next was pressed on the last page, it runs the installation instead of showing a
        /// page.
        /// </summary>
        private void ShowNextPage()
        {
            // Show the next page
            Common.CurrentPage++;
            // Index Count is the signal for the installation branch below, so the loop stops
            // before reading past the list.
            while (Common.CurrentPage < this.wizardPages.Count &&
                this.wizardPages[Common.CurrentPage] != null &&
                this.wizardPages[Common.CurrentPage].ShouldShowPage == false)
            {
                if (this.wizardPages[Common.CurrentPage + 1] == null)
                {
                    break;
                }
                Common.CurrentPage++;
            }

            // Any index below Count is a real page; Count itself means the install was requested.
            if (Common.CurrentPage < this.wizardPages.Count)
            {
                this.ShowPage(Common.CurrentPage);
            }
            else
            {
                // Summary Page
                this.btnBack.Enabled = false;
                // All buttons are disabled while installing, and Cancel is relabeled Close for
                // when it is re-enabled afterwards.
                this.btnNext.Enabled = false;
                this.btnCancel.Enabled = false;
                this.btnCancel.Text = ResourceStrings.LoadString("EI_BTN_CLOSE");

                // Start Installation
                (this.wizardPages[wizardPages.Count - 1] as SummaryPage).StartInstallation();

                // Install now
                try
                {
                    // Exceptions from the installation, including FileNotFoundException from
                    // RunProcAndWaitForExit, are shown in a message box rather than rethrown.
                    // FinishInstallation and the re-enabled Close button still follow.
                    this.RunInstallations();
                }
                catch (Exception ex)
                {
                    MessageBox.Show(
                        ResourceStrings.LoadString("EI_MSG_UNEXPECTEDERROR") + ex.ToString(),
                        Application.ProductName,
                        MessageBoxButtons.OK,
                        MessageBoxIcon.Error);
                }

                (this.wizardPages[wizardPages.Count - 1] as SummaryPage).FinishInstallation();
                this.btnCancel.Enabled = true;
            }
        }
        
        /// <summary>
        /// Mirror of ShowNextPage: it steps back past hidden pages but stops at index 0 even if
        /// that page is hidden. It then restores the Cancel label and enables the button.
        /// </summary>
        private void ShowPrevPage()
        {
            // Show the Prev page
            Common.CurrentPage--;
            while (this.wizardPages[Common.CurrentPage].ShouldShowPage == false)
            {
                if (Common.CurrentPage <= 0 ||
                    this.wizardPages[Common.CurrentPage - 1] == null)
                {
                    break;
                }
                Common.CurrentPage--;
            }
            this.ShowPage(Common.CurrentPage);
            this.btnCancel.Text = ResourceStrings.LoadString("EI_BTN_CANCEL");
            this.btnCancel.Enabled = true;
        }
        
        /// <summary>
        /// Delegates to the current page's validation, then resets the cursor to the default
        /// whatever the page left it as.
        /// </summary>
        private bool ValidatePage()
        {
            bool success = this.wizardPages[Common.CurrentPage].ValidatePage();
            Cursor.Current = Cursors.Default;
            return success;
        }
       
        /// <summary>
        /// Only the OS check and the admin check can fail. The Internet Explorer and MDAC probes
        /// only fill Common.InternetExplorerVersion and Common.MdacVersion for later decisions, and
        /// they leave them unset when nothing is found.
        /// </summary>
        private bool CheckRequirements()
        {
            // Check for OS (min. Windows 2000)
            if (System.Environment.OSVersion.Version.Major < 5)
            {
                // The OS failure is written to the setup log; the admin failure below is only
                // shown in a message box.
                string msg = ResourceStrings.LoadString("EI_MSG_OS_NOTSUPPORTED");
                CommonUtils.LogSetupMessage(msg);
                MessageBox.Show(
                    this,
                    msg,
                    Application.ProductName,
                    MessageBoxButtons.OK,
                    MessageBoxIcon.Error);
                return false;
            }

          
            // Check for admin role
            WindowsIdentity identity = WindowsIdentity.GetCurrent();
            WindowsPrincipal principal = new WindowsPrincipal(identity);
            // Membership is tested against the token of the current process, so a user in the
            // Administrators group can still fail here when the process is not elevated.
            if (!principal.IsInRole(WindowsBuiltInRole.Administrator))
            {
                System.Windows.Forms.MessageBox.Show(
                    this,
                    ResourceStrings.LoadString("EI_MSG_ADMIN_TO_INSTALL"),
                    System.Windows.Forms.Application.ProductName,
                    System.Windows.Forms.MessageBoxButtons.OK,
                    System.Windows.Forms.MessageBoxIcon.Error);
                return false;
            }
            
            // Get the internet explorer info; we'll display these values with SQLExpress install
            string explorerversion;
            // The registry value may be missing, in which case the empty default skips the parse.
            explorerversion = Convert.ToString(CommonUtils.GetRegistryValue(
                Microsoft.Win32.Registry.LocalMachine,
                "SOFTWARE\\Microsoft\\Internet Explorer",
                "Version",
                ""));
            if (!string.IsNullOrEmpty(explorerversion))
            {
                try
                {
                    // The Version constructor throws on malformed strings. That case is caught and
                    // stored as null, so null means "unknown" later.
                    Common.InternetExplorerVersion = new Version(explorerversion);
                }
                catch
                {
                    Common.InternetExplorerVersion = null;
                }
            }

            // Get the MDAC info; we'll use this later to decide on install MDAC2.8
            string fileName = Convert.ToString(CommonUtils.GetRegistryValue(
                Microsoft.Win32.Registry.ClassesRoot,
                "CLSID\\{00000514-0000-0010-8000-00AA006D2EA4}\\InprocServer32",
                "",
                ""));
            // The path comes from the default value of the InprocServer32 key for that class ID.
            // If it is empty or the file is missing, MdacVersion stays null, which RunMdacInstall
            // treats as needing an install.
            if (!string.IsNullOrEmpty(fileName) && File.Exists(fileName))
            {
                FileVersionInfo fvi = FileVersionInfo.GetVersionInfo(fileName);
                // Builds a four-part Version from the file's version resource, so the CompareTo
                // checks in RunInstallations and RunMdacInstall compare all four parts.
                Common.MdacVersion = new Version(fvi.FileMajorPart, fvi.FileMinorPart, fvi.FileBuildPart, fvi.FilePrivatePart);
            }
            return true;
        }
        
        /// <summary>
        /// Returns true when msi.dll in the system directory has a version above 3.0. For example,
        /// 3.1 gives true through the second test, 3.0 gives false, 4.5 gives true through the
        /// first test, and a missing file gives false.
        /// </summary>
        private bool CheckForWindowsInstaller31()
        {
            string systemDir = Environment.SystemDirectory;
            string msiFile = Path.Combine(systemDir, "msi.dll");
            if (File.Exists(msiFile))
            {
                FileVersionInfo fileVersionInfo = FileVersionInfo.GetVersionInfo(msiFile);
                if (fileVersionInfo.FileMajorPart > 3)
                    return true;
                // Reached only when the major part is 3 or less, so this accepts 3.x with a minor
                // part of 1 or more.
                if (fileVersionInfo.FileMajorPart >= 3 &&
                    fileVersionInfo.FileMinorPart > 0)
                    return true;
                return false;
            }
            return false;
        }

        /// <summary>
        /// Loads the button and window captions from resources. ShowPage and ShowPrevPage later
        /// overwrite individual labels.
        /// </summary>
        private void SetCaptionText()
        {
            this.btnBack.Text = ResourceStrings.LoadString("EI_BTN_BACK");
            this.btnNext.Text = ResourceStrings.LoadString("EI_BTN_NEXT");
            this.btnCancel.Text = ResourceStrings.LoadString("EI_BTN_CANCEL");
            this.Text = ResourceStrings.LoadString("EI_FRMMAIN_CAP");
        }

        /// <summary>
        /// Prompts only for user-initiated closes while the install is incomplete. Closes caused by
        /// Application.Exit (the Cancel button) or by Windows shutting down pass through without a
        /// prompt.
        /// </summary>
        private void frmMain_FormClosing(object sender, FormClosingEventArgs e)
        {
            // Exit Dialog
            if (!Common.InstallComplete &&
                e.CloseReason == CloseReason.UserClosing)
            {
                if (MessageBox.Show(
                    this,
                    ResourceStrings.LoadString("EI_MSG_INSTALLATION_ISNOTCOMPLETE"),
                    ResourceStrings.LoadString("EI_MSG_INSTALLATION_EXIT"),
                    MessageBoxButtons.YesNo,
                    MessageBoxIcon.Question,
                    MessageBoxDefaultButton.Button2) == DialogResult.No)
                {
                    e.Cancel = true;
                }
            }
        }

        /// <summary>
        /// Linear search by Control.Name, returning null when no page matches. Callers cast the
        /// result with "as" and call into it directly, so page names must match the strings they
        /// pass.
        /// </summary>
        private WizardPageControl FindWizardPage(string name)
        {
            for (int i = 0; i < this.wizardPages.Count; i++)
            {
                if (this.wizardPages[i].Name == name)
                {
                    return this.wizardPages[i];
                }
            }
            return null;
        }

        /// <summary>
        /// Writes to the setup log and appends to the last page's summary. Every outcome reported
        /// through this method therefore also ends up in the log.
        /// </summary>
        private void DisplaySummary(string message)
        {
            CommonUtils.LogSetupMessage(message);
            (this.wizardPages[wizardPages.Count - 1] as SummaryPage).DisplaySummary(message);
        }

        /// <summary>
        /// Updates the summary page's status line only. Unlike DisplaySummary it does not log, and
        /// it finds the page by name rather than by position.
        /// </summary>
        private void DisplayStatus(string message)
        {
            (this.FindWizardPage("SummaryPage") as SummaryPage).DisplayStatus(message);
        }

        /// <summary>
        /// Stages run in a fixed order: database engine, UI client, job server, comm server,
        /// databases, MDAC, help, reference files, conversion utility. Only the engine stage can
        /// end the run early; the other stages report a missing setup file and move on.
        /// InstallComplete is set on every exit from the engine stage and at the end.
        /// </summary>
        private void RunInstallations()
        {
            (this.wizardPages[wizardPages.Count - 1] as SummaryPage).ClearSummary();

            // Reused by each stage. Its value only decides anything in the database engine stage;
            // later stages overwrite it without checking.
            int exitCode = 0;

            //
            // Install SQL Database Engine; try first to detect, but may need to force
            //
            if (Common.InstallComponentDatabaseEngine)
            {
                if (!string.IsNullOrEmpty(Common.DatabaseEngineInstallerExe))
                {
                    // SQL Express needs Windows Installer above 3.0 and MDAC at or above
                    // 2.81.1117.0 first. A false result from either prerequisite step aborts the
                    // whole run, because those methods have already reported the reason and set
                    // InstallComplete where needed.
                    if (Common.DatabaseEngineType == "SQLEXPRESS")
                    {
                        // Force install of MDAC; Office pack cannot detect it appropriately
                        if (this.CheckForWindowsInstaller31() == false)
                        {
                            // Wait for answer on next step
                            if (this.RunWindowsInstaller31() == false)
                            {
                                return;
                            }
                        }

                        // A null MdacVersion means CheckRequirements found no MDAC file, so the
                        // forced install is attempted. forceInstall=true makes RunMdacInstall run
                        // even when the version is at or above 2.60.
                        if ((Common.MdacVersion == null || Common.MdacVersion.CompareTo(new Version("2.81.1117.0")) < 0))
                        {
                            if (this.RunMdacInstall(true) == false)
                            {
                                return;
                            }
                        }
                    }
                    else if (Common.DatabaseEngineType == "MSDE")
                    {
                        // For MSDE the result is ignored; RunMdacInstall decides from the detected
                        // version whether anything runs.
                        this.RunMdacInstall(false);
                    }

                    // The engine installer gets /SILENT and the destination directory. The quotes
                    // around the path keep directories with spaces as a single argument.
                    exitCode = this.RunProcAndWaitForExit(
                        Common.DatabaseEngineInstallerExe,
                        "/SILENT " +
                        "/DIR=\"" + Common.DestinationPath + "\"");

                    // MSDE doesn't return a valid exit code so we must do some gumshoeing / extra comprehension here
                    if (Common.DatabaseEngineType == "MSDE")
                    {
                        // MSDE install log located in DestPath
                        string msdeLogPath = Path.Combine(Common.DestinationPath, "EDMSDE2000Install.log");
                        // If the log is missing, the exit code returned by the process is kept and
                        // judged by the common checks below.
                        if (File.Exists(msdeLogPath))
                        {
                            // 1641 in the log ends the run with the MSDE reboot message, and any
                            // other non-zero value ends it with the failure message. Only 0
                            // reaches the assignment below.
                            int msdeExitCode = CommonUtils.ParseMsdeExitCode(msdeLogPath);
                            if (msdeExitCode == ERROR_SUCCESS_REBOOT_INITIATED)
                            {
                                this.DisplaySummary(ResourceStrings.LoadString("EI_SUMMARY_REBOOT_MSDE"));
                                Common.InstallComplete = true;
                                return;
                            }
                            else if (msdeExitCode != 0)
                            {
                                this.DisplaySummary(ResourceStrings.LoadString("EI_SUMMARY_FAILED_MSDE"));
                                Common.InstallComplete = true;
                                return;
                            }
                            exitCode = msdeExitCode;
                        }
                    }

                    // Also covers SQL Express and any other engine type. The type string becomes
                    // the suffix of the resource key, for example
                    // EI_SUMMARY_NEEDSREBOOT_SQLEXPRESS.
                    if (exitCode == ERROR_SUCCESS_REBOOT_REQUIRED ||
                        exitCode == ERROR_SUCCESS_REBOOT_INITIATED)
                    {
                        // The resource key is built from the engine type, so each supported type
                        // needs its own NEEDSREBOOT, FAILED, SUCCESS and SUCCESS_NOTSTARTED strings.
                        this.DisplaySummary(ResourceStrings.LoadString("EI_SUMMARY_NEEDSREBOOT_" + Common.DatabaseEngineType));
                        Common.InstallComplete = true;
                        return;
                    }
                    else if (exitCode != ERROR_SUCCESS)
                    {
                        this.DisplaySummary(ResourceStrings.LoadString("EI_SUMMARY_FAILED_" + Common.DatabaseEngineType));
                        Common.InstallComplete = true;
                        return;
                    }
                    else if (Common.DestinationServer.IsLocal && Common.DestinationServer.IsNamedInstance)
                    {
                        if (!CommonUtils.StartService("MSSQL$" + Common.DestinationServer.InstanceName))
                        {
                            this.DisplaySummary(ResourceStrings.LoadString("EI_SUMMARY_SUCCESS_NOTSTARTED_" + Common.DatabaseEngineType));
                            Common.InstallComplete = true;
                            return;
                        }
                    }

                    this.DisplaySummary(ResourceStrings.LoadString("EI_SUMMARY_SUCCESS_" + Common.DatabaseEngineType));
                }
                else
                {
                    // can't find the setup file
                    string msg = "?";
                    // Picks the file name shown in the error. It is also reached when
                    // DatabaseEngineInstallerExe is empty, and the run continues to the next stage
                    // afterwards.
                    if (Common.IsVista || Common.DatabaseEngineType == "SQLEXPRESS")
                    {
                        msg = "SQLExpressSetup.exe";
                    }
                    else
                    {
                        msg = "MsdeSetup.exe";
                    }

                    MessageBox.Show(
                        string.Format(ResourceStrings.LoadString("EI_MSG_SETUP_CANNOT_FIND_FILE"), msg),
                        Application.ProductName,
                        MessageBoxButtons.OK,
                        MessageBoxIcon.Error);
                    this.DisplaySummary(string.Format(ResourceStrings.LoadString("EI_MSG_FILENOTFOUND"), msg));
                }
            }

            //
            // Install UI Client
            //
            if (Common.InstallComponentUI)
            {
                // The UI setup's exit code is not examined. Once the process returns, unused panel
                // files are pruned and the registry is written unconditionally.
                if (File.Exists(Path.Combine(Common.CurrentApplicationPath, "E3UISetup.exe")))
                {
                    exitCode = this.RunProcAndWaitForExit(
                        Path.Combine(Common.CurrentApplicationPath, "E3UISetup.exe"),
                        "/silent " +
                        "/DIR=\"" + Common.DestinationPath + "\\E3UI\"");

                    (this.FindWizardPage("PanelsPage") as PanelsPage).DeleteUnusedPanelFiles();

                    // Mode 1 is written into the SQLAuthentication value; the constructor's UI_CS
                    // branch reads DBServerName back from this same key.
                    this.WriteRegValues(Common.DestinationServer.FullName, 1);

                    this.DisplaySummary(ResourceStrings.LoadString("EI_SUMMARY_UISUCCESS"));
                }
                else
                {
                    MessageBox.Show(
                        this,
                        string.Format(ResourceStrings.LoadString("EI_MSG_SETUP_CANNOT_FIND_FILE"), "E3UISetup.exe"),
                        Application.ProductName,
                        MessageBoxButtons.OK,
                        MessageBoxIcon.Error);
                    this.DisplaySummary(string.Format(ResourceStrings.LoadString("EI_MSG_FILENOTFOUND"), "E3UISetup.exe"));
                }
            }

            //
            // Install Job Server
            //
            if (Common.InstallComponentJobServer)
            {
                if (File.Exists(Path.Combine(Common.CurrentApplicationPath, "E3JobSvr.exe")))
                {
                    // if we're upgrading, best to stop the service. Otherwise, spawn dialog boxes
                    // that need to be clicked away.
                    bool exists = false, stopped = false;
                    // StopService is called only when the stopped out value comes back true,
                    // before the job server setup runs over the installed files.
                    CommonUtils.ServiceExists("E3JobServer", out exists, out stopped);
                    if (stopped)
                    {
                        CommonUtils.StopService("E3JobServer");
                    }

                    // Like the UI stage, the job server setup's exit code is not examined before
                    // the registry writes that follow.
                    exitCode = this.RunProcAndWaitForExit(
                        Path.Combine(Common.CurrentApplicationPath, "E3JobSvr.exe"),
                        "/silent " +
                        "/DIR=\"" + Common.DestinationPath + "\\E3JobServer\"");

                    // The order is the main key, then the job server keys and the ODBC check, then
                    // the service is started and success reported.
                    this.WriteRegValues(Common.DestinationServer.FullName, 1);
                    this.SetJobServerRegistry(Common.DestinationServer.FullName);
                    CommonUtils.StartService("E3JobServer");
                    this.DisplaySummary(ResourceStrings.LoadString("EI_SUMMARY_JOBSUCCESS"));
                }
                else
                {
                    MessageBox.Show(
                        this,
                        string.Format(ResourceStrings.LoadString("EI_MSG_SETUP_CANNOT_FIND_FILE"), "E3JobSvr.exe"),
                        Application.ProductName,
                        MessageBoxButtons.OK,
                        MessageBoxIcon.Error);
                    this.DisplaySummary(string.Format(ResourceStrings.LoadString("EI_MSG_FILENOTFOUND"), "E3JobSvr.exe"));
                }
            }

            //
            // Install Comm Server
            //
            if (Common.InstallComponentCommServer)
            {
                if (File.Exists(Path.Combine(Common.CurrentApplicationPath, "E4CommSvr.exe")) == true)
                {
                    // The comm server installs into its own subfolder of the destination path;
                    // unused DMAP files are pruned afterwards.
                    exitCode = this.RunProcAndWaitForExit(
                        Path.Combine(Common.CurrentApplicationPath, "E4CommSvr.exe"),
                        "/silent " +
                        "/DIR=\"" + Common.DestinationPath + "\\E4CommServer\"");

                    (this.FindWizardPage("PanelsPage") as PanelsPage).DeleteUnusedDMAPFiles();

                    this.DisplaySummary(ResourceStrings.LoadString("EI_SUMMARY_COMMSUCCESS"));
                }
                else
                {
                    MessageBox.Show(
                        this,
                        string.Format(ResourceStrings.LoadString("EI_MSG_SETUP_CANNOT_FIND_FILE"), "E4CommSvr.exe"),
                        Application.ProductName,
                        MessageBoxButtons.OK,
                        MessageBoxIcon.Error);
                    this.DisplaySummary(string.Format(ResourceStrings.LoadString("EI_MSG_FILENOTFOUND"), "E4CommSvr.exe"));
                }
            }

            //
            // Install Databases and upgrade
            //
            if (Common.InstallComponentDatabase != DatabaseAction.DoNothing)
            {
                bool shouldInstall = true;

                // Cases: only ITIED exists and Overwrite is chosen, so ITIED is detached; only
                // ITIED exists and Upgrade is chosen, so ITIED is renamed to ITIED22 for the
                // conversion utility. If that step fails, shouldInstall becomes false and the
                // later database work is skipped.
                if (Common.DatabaseITIEDExists && !Common.DatabaseE3Exists)
                {
                    // Drop/Rename ITIED
                    if (Common.InstallComponentDatabase == DatabaseAction.OverwriteDatabase)
                    {
                        // DetachDatabase's result decides whether the new databases are installed,
                        // so a failed detach leaves the existing database untouched.
                        shouldInstall = CommonUtils.DetachDatabase(
                            Common.DestinationServer.FullName,
                            "ITIED");
                    }
                    else if (Common.InstallComponentDatabase == DatabaseAction.UpgradeDatabase)
                    {
                        shouldInstall = this.RenameDatabase(
                            Common.DestinationServer.FullName,
                            "ITIED",
                            "ITIED22");
                    }
                }

                // Only E3 exists and Overwrite is chosen, so E3 is detached. When both databases
                // exist, neither detach block runs.
                if (Common.DatabaseE3Exists && shouldInstall && !Common.DatabaseITIEDExists)
                {
                    // Very rare scenario - user selected a set menu data in previous install and
                    // now demands an overwrite of its own database
                    if (Common.InstallComponentDatabase == DatabaseAction.OverwriteDatabase)
                    {
                        shouldInstall = CommonUtils.DetachDatabase(
                            Common.DestinationServer.FullName,
                            "E3");
                    }
                }

                // With E3 absent, the database files are installed and attached and the user
                // script is run. With E3 present and Upgrade chosen, only the upgrade scripts run.
                if (shouldInstall)
                {
                    // No E3Database
                    if (Common.DatabaseE3Exists == false &&
                        Common.InstallComponentDatabase != DatabaseAction.DoNothing)
                    {
                        if (File.Exists(Path.Combine(Common.SourcePath, "E4DatabaseSetup.exe")))
                        {
                            this.DisplaySummary(ResourceStrings.LoadString("EI_SUMMARY_DBBEGIN"));

                            // The database setup only places the .mdf and .ldf files under
                            // Database; RunDbInstall then attaches them from that folder.
                            exitCode = this.RunProcAndWaitForExit(
                                Path.Combine(Common.SourcePath, "E4DatabaseSetup.exe"),
                                "/silent " +
                                "/DIR=\"" + Common.DestinationPath + "\\Database\"");

                            // Run the MSI install script code
                            this.RunDbInstall();
                            // Runs after the attach because the script is executed against the
                            // ITIED database, which must exist by then.
                            this.RunDbUserScript();
                            this.DisplaySummary(ResourceStrings.LoadString("EI_SUMMARY_DBSUCCESS"));
                        }
                        else
                        {
                            MessageBox.Show(
                                this,
                                string.Format(ResourceStrings.LoadString("EI_MSG_SETUP_CANNOT_FIND_FILE"), "E4DatabaseSetup.exe"),
                                Application.ProductName,
                                MessageBoxButtons.OK,
                                MessageBoxIcon.Error);
                            this.DisplaySummary(string.Format(ResourceStrings.LoadString("EI_MSG_FILENOTFOUND"), "E4DatabaseSetup.exe"));
                        }

                        // ITIED Database already exist, try migration utility
                        if (Common.DatabaseITIEDExists == true &&
                            Common.InstallComponentDatabase == DatabaseAction.UpgradeDatabase)
                        {
                            // ITIED was renamed to ITIED22 above and a fresh ITIED has just been
                            // attached, so the conversion step near the end migrates data from
                            // ITIED22 into ITIED.
                            Common.ShouldRunConversionUtility = true;
                        }
                    }
                    else if (Common.DatabaseE3Exists == true &&
                        Common.InstallComponentDatabase == DatabaseAction.UpgradeDatabase)
                    {
                        //  Run Script for Database Upgrade ( do Not Install Databases )
                        this.DisplaySummary(ResourceStrings.LoadString("EI_SUMMARY_DBBEGIN"));
                        this.RunDbUpgradeScripts();
                        this.DisplaySummary(ResourceStrings.LoadString("EI_SUMMARY_DBUPGRADED"));
                    }
                }
            }

            // Make sure we have the latest version of MDAC
            if (Common.InstallComponentUI ||
                Common.InstallComponentJobServer)
            {
                // A non-forced pass: it runs only when MDAC is undetected or below 2.60.
                this.RunMdacInstall(false);
            }

            // Copy the help file
            if (File.Exists(Path.Combine(Common.SourcePath, "E3Help.exe")) == true)
            {
                // The help setup runs whenever its executable is present, independent of the
                // chosen components, and its exit code is not checked.
                exitCode = this.RunProcAndWaitForExit(
                    Path.Combine(Common.SourcePath, "E3Help.exe"),
                    "/silent " +
                    "/DIR=\"" + Common.DestinationPath + "\\Help\"");
            }

            // Copy any small reference files
            // Files can live in the current directory, or down in a custom directory
            string sourcePath = Directory.GetParent(Common.SourcePath) != null ?
                Directory.GetParent(Common.SourcePath).FullName :
                Common.SourcePath;
            // Reference files are taken from the parent of SourcePath, or from SourcePath itself
            // when it has no parent (a drive root). For example, C:\Setup\Files gives C:\Setup.
            CommonUtils.CopyFiles(sourcePath, Common.DestinationPath, "*.pdf", true);
            CommonUtils.CopyFiles(sourcePath, Common.DestinationPath, "*.xls", true);

            // Run the upgrade tool only when the conversion utility is required
            if (Common.ShouldRunConversionUtility == true)
            {
                // When E3Upgrade.exe is missing, only a summary line is written; the run still
                // finishes and is marked complete.
                if (File.Exists(Path.Combine(Common.CurrentApplicationPath, "E3Upgrade.exe")))
                {
                    string commandArgs = "";
                    // Arguments are source server, source database, target server, target
                    // database, separated by spaces. Both servers are the destination server, so
                    // this copies from ITIED22 to ITIED on the same instance.
                    commandArgs = Common.DestinationServer.FullName + " ITIED22 " + Common.DestinationServer.FullName + " ITIED";
                    this.RunProcAndWaitForExit(
                        Path.Combine(Common.CurrentApplicationPath, "E3Upgrade.exe"),
                        commandArgs);
                }
                else
                {
                    this.DisplaySummary(ResourceStrings.LoadString("EI_SUMMARY_UPGRADEUTILITY_NOTFOUND"));
                }
            }
            // Reached only when the engine stage did not return early. It marks the run complete
            // so closing no longer prompts.
            this.DisplayStatus(ResourceStrings.LoadString("EI_SUMMARY_INSTALL_COMPLETE"));
            Common.InstallComplete = true;
        }

        /// <summary>
        /// Starts the executable and blocks until it exits, pumping window messages every 100 ms so
        /// the wizard keeps repainting. Returns the process exit code. A missing file throws
        /// FileNotFoundException, which is caught by the handler in ShowNextPage.
        /// </summary>
        private int RunProcAndWaitForExit(string fileName, string arguments)
        {
            // Checked up front so a missing executable fails with the path in the exception
            // instead of an error from Process.Start.
            if (File.Exists(fileName) == false)
                throw new FileNotFoundException("The system cannot find the file specified.", fileName);

            CommonUtils.LogSetupMessage(string.Format("Running process... ['{0}' {1}]", fileName, arguments));
            Process p = new Process();
            p.StartInfo.FileName = fileName;
            // Arguments are left unset for a null or empty string.
            if (arguments != null &&
                arguments.Length > 0)
            {
                p.StartInfo.Arguments = arguments;
            }

            // VISTA cannot run through CreateProcess with elevated security, need to use shell to force the UAC dialog
            if (Common.IsVista)
            {
                p.StartInfo.Verb = "runas";
            }
            p.Start();
            // WaitForExit(100) returns false while the process still runs, so the loop alternates
            // short waits with DoEvents.
            while (!p.WaitForExit(100))
            {
                Application.DoEvents();
            }
            // Callers decide what the code means; RunMdacInstall and the help stage discard it.
            return p.ExitCode;
        }

        /// <summary>
        /// Returns true only when the Windows Installer 3.1 package was found, the user agreed, it
        /// returned 0, and CheckForWindowsInstaller31 then passes. Every other path sets
        /// InstallComplete, writes a summary message and returns false, which makes
        /// RunInstallations stop.
        /// </summary>
        private bool RunWindowsInstaller31()
        {
            // Record expected path to Windows Installer 3.1
            string wi31Path = "";
            // Searches SourcePath and all its subfolders and takes the first match.
            // Directory.GetFiles throws if SourcePath does not exist, and that exception
            // propagates to ShowNextPage.
            string[] findFiles = System.IO.Directory.GetFiles(
                Common.SourcePath,
                "WindowsInstaller-KB893803-v2-x86.exe",
                System.IO.SearchOption.AllDirectories);
            if (findFiles != null &&
                findFiles.Length > 0)
            {
                wi31Path = findFiles[0];
            }

            // With no match wi31Path stays empty, File.Exists returns false, and the web download
            // branch runs.
            if (File.Exists(wi31Path) == true)
            {
                DialogResult dr;
                dr = MessageBox.Show(
                    this,
                    ResourceStrings.LoadString("EI_SUMMARY_MSI31_REQUIRED"),
                    ResourceStrings.LoadString("EI_FRMMAIN_CAP"),
                    MessageBoxButtons.YesNo,
                    MessageBoxIcon.Question,
                    MessageBoxDefaultButton.Button2);
                // The dialog defaults to No, so pressing Enter declines the install and ends the
                // SQL Express path with a failure message.
                if (dr == DialogResult.Yes)
                {
                    Cursor.Current = Cursors.WaitCursor;
                    int exitCode = this.RunProcAndWaitForExit(wi31Path, "/quiet /norestart");
                    Cursor.Current = Cursors.Default;

                    // A reboot-pending result stops the run: the installer is only usable after
                    // restarting.
                    if (exitCode == ERROR_SUCCESS_REBOOT_REQUIRED ||
                        exitCode == ERROR_SUCCESS_REBOOT_INITIATED)
                    {
                        Common.InstallComplete = true;
                        this.DisplaySummary(ResourceStrings.LoadString("EI_SUMMARY_MSI31_NEEDSREBOOT"));
                        return false;
                    }
                    else if (exitCode != ERROR_SUCCESS ||
                        this.CheckForWindowsInstaller31() == false)
                    {
                        // A zero exit code is not enough; msi.dll must also report a version above
                        // 3.0 after the install.
                        Common.InstallComplete = true;
                        this.DisplaySummary(string.Format(ResourceStrings.LoadString("EI_SUMMARY_MSI31_FAILED"), exitCode));
                        return false;
                    }
                    else
                    {
                        // Success
                        return true;
                    }
                }
                else
                {
                    // Declining is reported with the SQL Express failure message, since this
                    // method is only reached from the SQL Express branch.
                    Common.InstallComplete = true;
                    this.DisplaySummary(ResourceStrings.LoadString("EI_SUMMARY_FAILED_SQLEXPRESS"));
                    return false;
                }
            }
            else
            {
                DialogResult dr;
                dr = MessageBox.Show(
                    this,
                    ResourceStrings.LoadString("EI_SUMMARY_MSI31_REQUIRED_WEBINSTALL"),
                    ResourceStrings.LoadString("EI_FRMMAIN_CAP"),
                    MessageBoxButtons.OKCancel,
                    MessageBoxIcon.Question,
                    MessageBoxDefaultButton.Button2);
                // OK opens the download through the shell and tells the user to reboot after
                // installing; both choices still return false.
                if (dr == DialogResult.OK)
                {
                    Common.InstallComplete = true;
                    Process.Start("http://download.microsoft.com/download/1/4/7/147ded26-931c-4daf-9095-ec7baf996f46/WindowsInstaller-KB893803-v2-x86.exe");
                    this.DisplaySummary(ResourceStrings.LoadString("EI_SUMMARY_MSI31_NEEDSREBOOT"));
                }
                else
                {
                    Common.InstallComplete = true;
                    this.DisplaySummary(ResourceStrings.LoadString("EI_SUMMARY_FAILED_SQLEXPRESS"));
                }
                return false;
            }
        }

        /// <summary>
        /// Decides whether Mdac_typ.exe should run: MDAC undetected, or detected below 2.60, or
        /// forceInstall set. Returns true only when the executable was found and run; the
        /// installer's exit code is ignored. Example: 2.81 with forceInstall false returns false
        /// without running anything; 2.50 runs it.
        /// </summary>
        private bool RunMdacInstall(bool forceInstall)
        {
            bool runMdacInstall = true;
            // runMdacInstall starts as true, so a null MdacVersion keeps it true.
            if (Common.MdacVersion != null)
            {
                if (Common.MdacVersion.CompareTo(new Version(2, 60, 0, 0)) < 0)
                {
                    runMdacInstall = true;
                }
                else
                {
                    runMdacInstall = false;
                }
            }

            // When an install is wanted but the file is missing, a summary line is written and
            // false is returned. In the SQL Express path that false aborts the run.
            if ((runMdacInstall || forceInstall) && 
                File.Exists(Path.Combine(Common.SourcePath, "Mdac_typ.exe")))
            {
                this.DisplaySummary(ResourceStrings.LoadString("EI_SUMMARY_MDACINSTALL"));
                // The outer package runs quietly with /q, and /c: passes the inner command,
                // dasetup.exe with its own quiet flags.
                this.RunProcAndWaitForExit(
                    Path.Combine(Common.SourcePath, "Mdac_typ.exe"),
                    "/q /c:\"dasetup.exe /q /n\"");
                return true;
            }
            else if (runMdacInstall || forceInstall)
            {
                this.DisplaySummary(ResourceStrings.LoadString("EI_SUMMARY_MDACFILENOTFOUND"));
            }

            return false;
        }

        /// <summary>
        /// Attaches the databases through the master catalog using Windows authentication. Nothing
        /// happens when the server name is null or empty, and the attach failure count is not
        /// passed on to the caller.
        /// </summary>
        private void RunDbInstall()
        {
            string strLocalMachineName = Common.DestinationServer.FullName;
            if (strLocalMachineName != null && strLocalMachineName.Length > 0)
            {
                this.DisplayStatus(ResourceStrings.LoadString("EI_SUMMARY_CONNECTINGTO") + strLocalMachineName + "...");
                // The server name is concatenated directly into the connection string, so a name
                // containing a semicolon would change its meaning.
                string strConn = "Data Source=" + strLocalMachineName + ";Initial Catalog=MASTER;Integrated Security=SSPI";
                this.AttachDatabase(strConn);
                this.DisplayStatus(ResourceStrings.LoadString("EI_SUMMARY_DBINSTALLCOMPLETE"));
            }
        }

        /// <summary>
        /// Runs ITIEDCreateUser.sql, located next to the executing assembly, against ITIED.
        /// showErrors=false drops osql's -b switch, so errors inside the script do not turn into a
        /// non-zero exit code.
        /// </summary>
        private void RunDbUserScript()
        {
            string DBServerName = Common.DestinationServer.FullName;
            string exePath = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
            string filePath = Path.Combine(exePath, "ITIEDCreateUser.sql");

            this.ExecSqlWithOsql(DBServerName, "ITIED", filePath, false);
        }

        /// <summary>
        /// sqlFiles holds triples of database name, data file and log file, read by stepping i in
        /// threes: i=0 handles E3 and i=3 handles ITIED. A missing file returns 1 at once, without
        /// trying the remaining databases. An sp_attach_db error is counted and the loop continues.
        /// Returns the number of failures.
        /// </summary>
        private int AttachDatabase(string strConn)
        {
            int returnValue = 0;
            
            StringCollection sqlFiles = new StringCollection();
            string pFiles = Environment.GetFolderPath(Environment.SpecialFolder.ProgramFiles);
            sqlFiles.Add("E3");
            sqlFiles.Add(Path.Combine(Common.DestinationPath, "Database\\E3_Data.mdf"));
            sqlFiles.Add(Path.Combine(Common.DestinationPath, "Database\\E3_Log.ldf"));
            sqlFiles.Add("ITIED");
            sqlFiles.Add(Path.Combine(Common.DestinationPath, "Database\\ITIED_Data.mdf"));
            sqlFiles.Add(Path.Combine(Common.DestinationPath, "Database\\ITIED_Log.ldf"));

            using (SqlConnection sqlConn = new SqlConnection(strConn))
            {
                sqlConn.Open();
                // The step of 3 relies on every entry being added as a complete triple; an extra
                // or missing Add would shift every later name and path.
                for (int i = 0; i < sqlFiles.Count; i += 3) 
                {
                    SqlCommand cmd = new SqlCommand("sp_attach_db", sqlConn);
                    cmd.CommandType = CommandType.StoredProcedure;
                    cmd.Parameters.AddWithValue("@dbname", sqlFiles[i]);
                    this.DisplayStatus(ResourceStrings.LoadString("EI_STATUS_ATTACHDB") + sqlFiles[i]);
                    // Missing-file checks happen before the command runs, so a database is never
                    // attached with only one of its files.
                    if (File.Exists(sqlFiles[i + 1]))
                    {
                        cmd.Parameters.AddWithValue("@filename1", sqlFiles[i + 1]);
                    }
                    else
                    {
                        this.DisplaySummary(string.Format(ResourceStrings.LoadString("EI_SUMMARY_FILE_MISSING"), sqlFiles[i + 1]));
                        this.DisplaySummary(ResourceStrings.LoadString("EI_SUMMARY_FAILED"));
                        this.DisplayStatus(string.Format(ResourceStrings.LoadString("EI_SUMMARY_FILE_MISSING"), sqlFiles[i + 1]));
                        // This early return skips the final summary message below and leaves the
                        // connection to be closed by the using block.
                        returnValue++;
                        return returnValue;
                    }
                    
                    if (File.Exists(sqlFiles[i + 2]))
                    {
                        cmd.Parameters.AddWithValue("@filename2", sqlFiles[i + 2]);
                    }
                    else
                    {
                        this.DisplaySummary(string.Format(ResourceStrings.LoadString("EI_SUMMARY_FILE_MISSING"), sqlFiles[i + 2]));
                        this.DisplaySummary(ResourceStrings.LoadString("EI_SUMMARY_FAILED"));
                        this.DisplayStatus(string.Format(ResourceStrings.LoadString("EI_SUMMARY_FILE_MISSING"), sqlFiles[i + 2]));
                        returnValue++;
                        return returnValue;
                    }

                    // ExecuteReader is used and closed at once because sp_attach_db returns no
                    // rows that are needed.
                    try
                    {
                        cmd.ExecuteReader().Close();
                    }
                    catch (Exception ex)
                    {
                        returnValue++;
                        this.DisplaySummary(ResourceStrings.LoadString("EI_SUMMARY_ERR_ATTACHDB") + ex.Message);
                    }
                }
                sqlConn.Close();
            }
            
            // Zero failures gives the completed message; any count above zero gives the error
            // message.
            if (returnValue == 0)
            {
                this.DisplaySummary(ResourceStrings.LoadString("EI_SUMMARY_DBINSTALL_COMPLETED"));
            }
            else
            {
                this.DisplaySummary(ResourceStrings.LoadString("EI_SUMMARY_ERR_DBINSTALL_COMPLETE"));
            }
            return returnValue;
        }

        /// <summary>
        /// Pairs a database name with a script or XML file path. RunDbUpgradeScripts picks the
        /// handler by the file name's suffix.
        /// </summary>
        private class SqlScript
        {
            public string Database;
            public string Filename;

            public SqlScript(string database, string file)
            {
                this.Database = database;
                this.Filename = file;
            }
        }

        /// <summary>
        /// Builds the ordered list of upgrade files, with three blocks gated on
        /// Common.E3VersionInfo, and executes them in list order. Each file is dispatched by its
        /// name's suffix to BULK INSERT, the XML default inserter, or osql. A failure is reported
        /// and the loop goes on with the next file.
        /// </summary>
        private void RunDbUpgradeScripts()
        {
            string serverName = Common.DestinationServer.FullName;
            string exePath = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
            // Example of the version gates: a version at least 4.1 but below 4.2 skips the block
            // for versions below 4.1 but gets the blocks for versions below 4.2 and below 4.3.
            // Version 4.3 or above gets none of the three.
            List<SqlScript> sqlScripts = new List<SqlScript>();
            sqlScripts.Add(new SqlScript("ITIED", Path.Combine(exePath, "ITIEDCreateUser.sql")));
            sqlScripts.Add(new SqlScript("ITIED", Path.Combine(exePath, "ITIED_TableChanges.sql")));
            sqlScripts.Add(new SqlScript("E3", Path.Combine(exePath, "E3_TableChanges.sql")));
            sqlScripts.Add(new SqlScript("ITIED", Path.Combine(exePath, "ITIED_StoredProcedures.sql")));
            sqlScripts.Add(new SqlScript("E3", Path.Combine(exePath, "E3_StoredProcedures.sql")));

            // Common.E3VersionInfo versions prior to 4.1
            if (Common.E3VersionInfo.CompareTo(new Version(4, 1)) < 0)
            {
                sqlScripts.Add(new SqlScript("ITIED", Path.Combine(exePath, "ITIED_Upgrade32to34.sql")));
                sqlScripts.Add(new SqlScript("E3", Path.Combine(exePath, "E3_Upgrade32to34.sql")));
            }

            sqlScripts.Add(new SqlScript("E3", Path.Combine(exePath, "SimonXTDefaultValues.sql")));
            sqlScripts.Add(new SqlScript("E3", Path.Combine(exePath, "SimonXTHierarchyTbl.sql")));
            sqlScripts.Add(new SqlScript("E3", Path.Combine(exePath, "Concord4ExpressUpdate.sql")));
            sqlScripts.Add(new SqlScript("E3", Path.Combine(exePath, "Concord4ExpressDefaultValues.sql")));
            sqlScripts.Add(new SqlScript("E3", Path.Combine(exePath, "Concord4ExpressHierarchyTbl.sql")));

            // Common.E3VersionInfo versions prior to 4.2
            if (Common.E3VersionInfo.CompareTo(new Version(4, 2)) < 0)
            {
                sqlScripts.Add(new SqlScript("ITIED", Path.Combine(exePath, "ITIED_Upgrade34to41.sql")));
                sqlScripts.Add(new SqlScript("E3", Path.Combine(exePath, "E3_Upgrade34to41.sql")));
            }

            sqlScripts.Add(new SqlScript("ITIED", Path.Combine(exePath, "ITIED_Upgrade41to42.sql")));
            sqlScripts.Add(new SqlScript("E3", Path.Combine(exePath, "E3_Upgrade41to42.sql")));
            sqlScripts.Add(new SqlScript("E3", Path.Combine(exePath, "EuroConcordDefaultValues.sql")));
            sqlScripts.Add(new SqlScript("E3", Path.Combine(exePath, "EuroConcordHierarchyTbl.sql")));
            sqlScripts.Add(new SqlScript("E3", Path.Combine(exePath, "SimonXTEMEADefaultValues.sql")));
            sqlScripts.Add(new SqlScript("E3", Path.Combine(exePath, "SimonXTEMEAHierarchyTbl.sql")));
            sqlScripts.Add(new SqlScript("E3", Path.Combine(exePath, "CareGardDefaultValues.sql")));
            sqlScripts.Add(new SqlScript("E3", Path.Combine(exePath, "CareGardHierarchyTbl.sql")));
            sqlScripts.Add(new SqlScript("E3", Path.Combine(exePath, "Simon3xUpdate.sql")));
            sqlScripts.Add(new SqlScript("E3", Path.Combine(exePath, "Simon3xDefaultValues.sql")));
            sqlScripts.Add(new SqlScript("E3", Path.Combine(exePath, "Simon3xHierarchyTbl.sql")));
            sqlScripts.Add(new SqlScript("E3", Path.Combine(exePath, "ConcordExpressDefaultValues.sql")));
            sqlScripts.Add(new SqlScript("E3", Path.Combine(exePath, "Concord4DefaultValues.sql")));
            sqlScripts.Add(new SqlScript("E3", Path.Combine(exePath, "Concord4HierarchyTbl.sql")));

            // Common.E3VersionInfo versions prior to 4.3
            if (Common.E3VersionInfo.CompareTo(new Version(4, 3)) < 0)
            {
                sqlScripts.Add(new SqlScript("E3", Path.Combine(exePath, "E3_NX_Upgrade34to40.sql")));
                sqlScripts.Add(new SqlScript("E3", Path.Combine(exePath, "E3_NX_PanelsData_34to40.sql")));
            }

            sqlScripts.Add(new SqlScript("E3", Path.Combine(exePath, "NX-10DefaultValues.sql")));
            sqlScripts.Add(new SqlScript("E3", Path.Combine(exePath, "NX-10HierarchyTbl.sql")));
            sqlScripts.Add(new SqlScript("E3", Path.Combine(exePath, "NX-8V2DefaultValues.sql")));
            sqlScripts.Add(new SqlScript("E3", Path.Combine(exePath, "NX-8V2HierarchyTbl.sql")));
            sqlScripts.Add(new SqlScript("E3", Path.Combine(exePath, "NX-6V2DefaultValues.sql")));
            sqlScripts.Add(new SqlScript("E3", Path.Combine(exePath, "NX-6V2HierarchyTbl.sql")));
            sqlScripts.Add(new SqlScript("E3", Path.Combine(exePath, "NX-4V2DefaultValues.sql")));
            sqlScripts.Add(new SqlScript("E3", Path.Combine(exePath, "NX-4V2HierarchyTbl.sql")));
            sqlScripts.Add(new SqlScript("E3", Path.Combine(exePath, "NX-1048DefaultValues.sql")));
            sqlScripts.Add(new SqlScript("E3", Path.Combine(exePath, "NX-1048HierarchyTbl.sql")));
            sqlScripts.Add(new SqlScript("E3", Path.Combine(exePath, "NX-1048-R-WDefaultValues.sql")));
            sqlScripts.Add(new SqlScript("E3", Path.Combine(exePath, "NX-1048-R-WHierarchyTbl.sql")));
            sqlScripts.Add(new SqlScript("E3", Path.Combine(exePath, "NX-848DefaultValues.sql")));
            sqlScripts.Add(new SqlScript("E3", Path.Combine(exePath, "NX-848HierarchyTbl.sql")));
            sqlScripts.Add(new SqlScript("E3", Path.Combine(exePath, "NX-148EDefaultValues.sql")));
            sqlScripts.Add(new SqlScript("E3", Path.Combine(exePath, "NX-148EHierarchyTbl.sql")));
            sqlScripts.Add(new SqlScript("E3", Path.Combine(exePath, "NX-148E-RFDefaultValues.sql")));
            sqlScripts.Add(new SqlScript("E3", Path.Combine(exePath, "NX-148E-RFHierarchyTbl.sql")));
            sqlScripts.Add(new SqlScript("E3", Path.Combine(exePath, "NX-320DefaultValues.sql")));
            sqlScripts.Add(new SqlScript("E3", Path.Combine(exePath, "NX-320HierarchyTbl.sql")));
            sqlScripts.Add(new SqlScript("E3", Path.Combine(exePath, "NX-408EDefaultValues.sql")));
            sqlScripts.Add(new SqlScript("E3", Path.Combine(exePath, "NX-408EHierarchyTbl.sql")));
            sqlScripts.Add(new SqlScript("E3", Path.Combine(exePath, "NX-416EDefaultValues.sql")));
            sqlScripts.Add(new SqlScript("E3", Path.Combine(exePath, "NX-416EHierarchyTbl.sql")));
            sqlScripts.Add(new SqlScript("E3", Path.Combine(exePath, "NX-448EDefaultValues.sql")));
            sqlScripts.Add(new SqlScript("E3", Path.Combine(exePath, "NX-448EHierarchyTbl.sql")));
            sqlScripts.Add(new SqlScript("E3", Path.Combine(exePath, "NX-507508DefaultValues.sql")));
            sqlScripts.Add(new SqlScript("E3", Path.Combine(exePath, "NX-507508HierarchyTbl.sql")));
            sqlScripts.Add(new SqlScript("E3", Path.Combine(exePath, "NX-534EDefaultValues.sql")));
            sqlScripts.Add(new SqlScript("E3", Path.Combine(exePath, "NX-534EHierarchyTbl.sql")));
            sqlScripts.Add(new SqlScript("E3", Path.Combine(exePath, "NX-535DefaultValues.sql")));
            sqlScripts.Add(new SqlScript("E3", Path.Combine(exePath, "NX-535HierarchyTbl.sql")));
            sqlScripts.Add(new SqlScript("E3", Path.Combine(exePath, "NX-540EDefaultValues.sql")));
            sqlScripts.Add(new SqlScript("E3", Path.Combine(exePath, "NX-540EHierarchyTbl.sql")));
            sqlScripts.Add(new SqlScript("E3", Path.Combine(exePath, "NX-584DefaultValues.sql")));
            sqlScripts.Add(new SqlScript("E3", Path.Combine(exePath, "NX-584HierarchyTbl.sql")));
            sqlScripts.Add(new SqlScript("E3", Path.Combine(exePath, "NX-590EDefaultValues.sql")));
            sqlScripts.Add(new SqlScript("E3", Path.Combine(exePath, "NX-590EHierarchyTbl.sql")));
            sqlScripts.Add(new SqlScript("E3", Path.Combine(exePath, "NX-7002DefaultValues.sql")));
            sqlScripts.Add(new SqlScript("E3", Path.Combine(exePath, "NX-7002HierarchyTbl.sql")));

            sqlScripts.Add(new SqlScript("ITIED", Path.Combine(exePath, "ITIED_Upgrade42to43.sql")));
            sqlScripts.Add(new SqlScript("E3", Path.Combine(exePath, "E3_Upgrade42to43.sql")));

            sqlScripts.Add(new SqlScript("E3", Path.Combine(exePath, "E3_Upgrade43to44.sql")));
          
            sqlScripts.Add(new SqlScript("E3", Path.Combine(exePath, "E3_Upgrade44to50.sql")));
            sqlScripts.Add(new SqlScript("E3", Path.Combine(exePath, "AdvisorOneDefaultValues.sql")));
            sqlScripts.Add(new SqlScript("E3", Path.Combine(exePath, "AdvisorOneHierarchyTbl.sql")));
            sqlScripts.Add(new SqlScript("E3", Path.Combine(exePath, "AdvisorOneJobDetailsOnTemplates.sql")));
            // These XML entries are not run by osql; the suffix checks in the loop send each one
            // to ExecDefaultValuesInsert with the matching DefaultValueType.
            sqlScripts.Add(new SqlScript("E3", Path.Combine(exePath, "XML\\Panels\\AdvisorOne\\AdvisorOneDefaultValues.xml")));
            sqlScripts.Add(new SqlScript("E3", Path.Combine(exePath, "XML\\Panels\\AdvisorOne\\AdvisorOneDownload.xml")));
            sqlScripts.Add(new SqlScript("E3", Path.Combine(exePath, "XML\\Panels\\AdvisorOne\\AdvisorOneUpload.xml")));
            sqlScripts.Add(new SqlScript("E3", Path.Combine(exePath, "XML\\Panels\\AdvisorOne\\AdvisorOneCustom.xml")));

            (this.FindWizardPage("SummaryPage") as SummaryPage).ProgressChangeToBlocks(sqlScripts.Count);

            // Execute the scripts
            for (int i = 0; i < sqlScripts.Count; i++)
            {
                // The progress bar was switched to blocks sized to the list's length, and each
                // entry advances it one step whether it succeeded or failed.
                CommonUtils.LogSetupMessage(string.Format("Running sql script [{0}]...", Path.GetFileName(sqlScripts[i].Filename)));

                // Check for special file handling
                if (Common.DestinationServer.IsLocal == true &&
                    sqlScripts[i].Filename.EndsWith("HierarchyTbl.sql", StringComparison.InvariantCultureIgnoreCase))
                {
                    // Taken only for a local server and file names ending in HierarchyTbl.sql.
                    // BULK INSERT resolves the FROM path on the SQL Server machine, so remote
                    // servers run the same file through the osql branch instead.
                    if (this.ConvertAndExecBcp("tblPropHierarchyLU",
                        serverName,
                        sqlScripts[i].Database,
                        sqlScripts[i].Filename) == false)
                    {
                        this.DisplaySummary(ResourceStrings.LoadString("EI_SUMMARY_FAILED") + " " + Path.GetFileName(sqlScripts[i].Filename));
                    }
                }
                else if (sqlScripts[i].Filename.EndsWith("DefaultValues.xml", StringComparison.InvariantCultureIgnoreCase))
                {
                    // Matches only names ending in DefaultValues.xml. A name such as
                    // AdvisorOneDefaultValues.sql ends in .sql, so it reaches the osql branch.
                    if (this.ExecDefaultValuesInsert(sqlScripts[i], DefaultValueType.Panel) == false)
                    {
                        this.DisplaySummary(ResourceStrings.LoadString("EI_SUMMARY_FAILED") + " " + Path.GetFileName(sqlScripts[i].Filename));
                    }
                }
                else if (sqlScripts[i].Filename.EndsWith("AdvisorOneUpload.xml", StringComparison.InvariantCultureIgnoreCase))
                {
                    if (this.ExecDefaultValuesInsert(sqlScripts[i], DefaultValueType.UploadTemplate) == false)
                    {
                        this.DisplaySummary(ResourceStrings.LoadString("EI_SUMMARY_FAILED") + " " + Path.GetFileName(sqlScripts[i].Filename));
                    }
                }
                else if (sqlScripts[i].Filename.EndsWith("AdvisorOneDownload.xml", StringComparison.InvariantCultureIgnoreCase))
                {
                    if (this.ExecDefaultValuesInsert(sqlScripts[i], DefaultValueType.DownloadTemplate) == false)
                    {
                        this.DisplaySummary(ResourceStrings.LoadString("EI_SUMMARY_FAILED") + " " + Path.GetFileName(sqlScripts[i].Filename));
                    }
                }
                else if (sqlScripts[i].Filename.EndsWith("AdvisorOneCustom.xml", StringComparison.InvariantCultureIgnoreCase))
                {
                    if (this.ExecDefaultValuesInsert(sqlScripts[i], DefaultValueType.CustomTemplate) == false)
                    {
                        this.DisplaySummary(ResourceStrings.LoadString("EI_SUMMARY_FAILED") + " " + Path.GetFileName(sqlScripts[i].Filename));
                    }
                }
                else if (this.ExecSqlWithOsql(serverName, sqlScripts[i].Database, sqlScripts[i].Filename) == false)
                {
                    // Everything not matched above is treated as a SQL script for osql with
                    // showErrors=true, so script errors yield a non-zero exit code.
                    this.DisplaySummary(ResourceStrings.LoadString("EI_SUMMARY_FAILED") + " " + Path.GetFileName(sqlScripts[i].Filename));
                }
                (this.FindWizardPage("SummaryPage") as SummaryPage).ProgressPerformStep();
            }
            // Afterwards the progress bar returns to marquee style for the rest of the run.
            CommonUtils.LogSetupMessage(string.Format("Finished DbUpgrade scripts"));
            (this.FindWizardPage("SummaryPage") as SummaryPage).ProgressChangeToMarquee();
        }

        private bool ExecDefaultValuesInsert(SqlScript script, DefaultValueType defaultType)
        {
            string connStr = "Integrated Security=SSPI;"
                           + "Pooling=false;"
                           + "Persist Security Info=False;"
                           + "Initial Catalog={0};Data Source={1}";

            // {0} receives the database and {1} the server. Pooling=false makes closing the
            // connection release it to the server.
            connStr = string.Format(connStr, script.Database, Common.DestinationServer.FullName);

            string sqlStr = GetCommandText(defaultType);

            try
            {
                XmlDocument xml = new XmlDocument();
                // With XmlResolver set to null, Load does not fetch external DTDs or entities
                // referenced by the file.
                xml.XmlResolver = null;
                xml.Load(script.Filename);
                // The same panel type ID is sent as @PanelTypeID for every file and every
                // DefaultValueType.
                int panelTypeID = Convert.ToInt32("310");
                using (SqlConnection conn = new SqlConnection(connStr))
                {
                    conn.Open();

                    using (SqlCommand cmd = new SqlCommand())
                    {
                        // Save writes through the stream and leaves its position at the end, so
                        // the Seek back to 0 lets ZipHelper.Compress read from the start.
                        MemoryStream ms = new MemoryStream();
                        xml.Save(ms);
                        ms.Seek(0, SeekOrigin.Begin);
                        ms = ZipHelper.Compress(ms);
                        cmd.Connection = conn;
                        cmd.CommandType = CommandType.Text;
                        cmd.CommandText = sqlStr;
                        cmd.Parameters.Add("@PanelOrJobDetails", SqlDbType.Image);
                        cmd.Parameters.Add("@PanelTypeID", SqlDbType.Int);
                        // Parameters are read by position: 0 is @PanelOrJobDetails and 1 is
                        // @PanelTypeID, matching the Add order above.
                        cmd.Parameters[0].Value = ms.ToArray();
                        cmd.Parameters[1].Value = panelTypeID;
                        cmd.ExecuteNonQuery();
                        conn.Close();

                        return true;
                    }
                }
            }
            catch (Exception ex)
            {
                this.DisplaySummary(ResourceStrings.LoadString("EI_MSG_UNEXPECTEDERROR") + ex.Message);
            }
            return false;
        }

        /// <summary>
        /// Builds the SQL for one DefaultValueType. Job templates update tblJob.JobDetails only
        /// when exactly one job whose details are NULL matches the template title. Panel defaults
        /// always update the default panel and fill the custom panel only while its details are
        /// NULL. A value outside the four branches yields null.
        /// </summary>
        private string GetCommandText(DefaultValueType defaultType)
        {
            StringBuilder sbSqlStr = new StringBuilder();
            string strCmd = null;
            // The template holds {0} and {1} placeholders for the job title; only the three
            // template branches pass it through string.Format.
            sbSqlStr.Append("IF (SELECT COUNT(*) FROM tblJob WHERE jobDetails is NULL and PKID=");
            sbSqlStr.Append("(SELECT JobID from tblJobTemplate WHERE PanelTypeID =  @PanelTypeID AND JobTitle='{0}')) = 1");
            sbSqlStr.Append(" BEGIN ");
            sbSqlStr.Append("UPDATE tblJob SET JobDetails = @PanelOrJobDetails WHERE PKID = ");
            sbSqlStr.Append("(SELECT JobID from tblJobTemplate WHERE PanelTypeID = @PanelTypeID AND JobTitle='{1}')");
            sbSqlStr.Append(" END ");

            //set the query for panel default values
            if (defaultType == DefaultValueType.Panel)
            {
                // The panel SQL replaces the job template entirely and has no placeholders. Its
                // braceless text is used as is, without string.Format.
                sbSqlStr.Clear();
                sbSqlStr.Append("UPDATE tblPanels SET PanelDetails = @PanelOrJobDetails WHERE PanelID = ");
                sbSqlStr.Append("(SELECT PanelID from tblPanelTemplates WHERE PanelTypeID = @PanelTypeID AND IsDefault = 1 )");
                sbSqlStr.Append("IF (SELECT COUNT(*) FROM tblPanels WHERE PanelDetails is NULL and PanelID = ");
                sbSqlStr.Append("(SELECT PanelID from tblPanelTemplates WHERE PanelTypeID = @PanelTypeID AND IsCustom = 1)) = 1");
                sbSqlStr.Append(" BEGIN ");
                sbSqlStr.Append("UPDATE tblPanels SET PanelDetails = @PanelOrJobDetails WHERE PanelID = ");
                sbSqlStr.Append("(SELECT PanelID from tblPanelTemplates WHERE PanelTypeID = @PanelTypeID AND IsCustom = 1)");
                sbSqlStr.Append(" END ");

                strCmd = sbSqlStr.ToString();
            }
            else if (defaultType == DefaultValueType.UploadTemplate)
            {
                // Both placeholders receive the attribute text, so UploadTemplate produces
                // JobTitle='Full Upload' in the count test and in the UPDATE.
                strCmd = string.Format(sbSqlStr.ToString(),
                    StringEnum.GetStringValue(DefaultValueType.UploadTemplate), 
                    StringEnum.GetStringValue(DefaultValueType.UploadTemplate));
            }
            else if (defaultType == DefaultValueType.DownloadTemplate)
            {
                strCmd = string.Format(sbSqlStr.ToString(),
                    StringEnum.GetStringValue(DefaultValueType.DownloadTemplate),
                    StringEnum.GetStringValue(DefaultValueType.DownloadTemplate));
            }
            else if (defaultType == DefaultValueType.CustomTemplate)
            {
                strCmd = string.Format(sbSqlStr.ToString(),
                    StringEnum.GetStringValue(DefaultValueType.CustomTemplate),
                    StringEnum.GetStringValue(DefaultValueType.CustomTemplate));
            }
            // The same text is used by every call with the same type; only the parameters change
            // between files.
            return strCmd;
        }

        /// <summary>
        /// Defaults showErrors to true, which adds osql's -b switch so an error in the script ends
        /// osql with a non-zero exit code.
        /// </summary>
        private bool ExecSqlWithOsql(string sServer, string sDbName, string sqlFile)
        {
            return this.ExecSqlWithOsql(sServer, sDbName, sqlFile, true);
        }

        /// <summary>
        /// Locates osql.exe, runs it against the file with Windows authentication, and returns true
        /// only for exit code 0. On failure the captured standard output is written to the summary.
        /// A missing SQL file returns false before anything runs.
        /// </summary>
        private bool ExecSqlWithOsql(string sServer, string sDbName, string sqlFile, bool showErrors)
        {
            bool success = false;

            // Initialize variables
            string exePath = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
            // Start time for the duration logged at the end.
            DateTime startTime = DateTime.Now;
            Process p = new Process();

            // Get OSQL path
            if (string.IsNullOrEmpty(osqlPath) ||
                File.Exists(osqlPath) == false)
            {	// Look on disk
                // A 64-bit process searches the 32-bit Program Files folder, while a 32-bit
                // process searches the regular one.
                if (EnvironmentEx.Is64BitProcess())
                {
                    osqlPath = EnvironmentEx.GetFolderPath(EnvironmentEx.SpecialFolderEx.ProgramFilesX86);
                }
                else
                {
                    osqlPath = EnvironmentEx.GetFolderPath(EnvironmentEx.SpecialFolderEx.ProgramFiles);
                }
                osqlPath = Path.Combine(osqlPath, "Microsoft SQL Server");
                // A recursive search under the Microsoft SQL Server folder; it stops here only if
                // the result is empty or no longer exists.
                osqlPath = CommonUtils.SearchForFile(osqlPath, "osql.exe", true);
            }
            
            if (string.IsNullOrEmpty(osqlPath) ||
                File.Exists(osqlPath) == false)
            {	// Check path
                // Second attempt: each PATH entry is searched non-recursively, and the first hit
                // ends the loop.
                string[] env = Environment.GetEnvironmentVariable("PATH").Split(new[] { ";" }, StringSplitOptions.RemoveEmptyEntries);
                foreach (string envPath in env)
                {
                    osqlPath = CommonUtils.SearchForFile(envPath, "osql.exe", false);
                    if (string.IsNullOrEmpty(osqlPath) == false)
                        break;
                }
            } 
            
            if (string.IsNullOrEmpty(osqlPath) ||
                File.Exists(osqlPath) == false)
            {	// Last ditch effort: use whatever is temporarily packed
                // Last resort: a copy placed next to the executing assembly. Its existence is
                // tested only after the SQL file check below.
                osqlPath = Path.Combine(exePath, "osql.exe");
            }

            // A missing script is reported and returns false without the timing log entry.
            if (File.Exists(sqlFile) == false)
            {	// File not found
                this.DisplaySummary(ResourceStrings.LoadString("EI_SUMMARY_FILENOTFOUND") + Path.GetFileName(sqlFile));
                return false;
            }
            else if (File.Exists(osqlPath))
            {	// Run
                p.StartInfo.FileName = osqlPath;
                // -E uses Windows authentication, -S names the server, -b makes errors set the
                // exit code, -n drops line numbering from the output, -d selects the database and
                // -i names the input file.
                p.StartInfo.Arguments = "-E -S \"" + sServer + "\" -b -n -d " + sDbName + " -i \"" + sqlFile + "\"";
                if (showErrors == false)
                {
                    // The same command line without -b, so errors in the script do not change the
                    // exit code.
                    p.StartInfo.Arguments = "-E -S \"" + sServer + "\" -n -d " + sDbName + " -i \"" + sqlFile + "\"";
                }
                p.StartInfo.CreateNoWindow = true;
                p.StartInfo.UseShellExecute = false;
                
                // VISTA cannot run through CreateProcess with elevated security, need to use shell to force the UAC dialog
                if (Common.IsVista)
                {
                    p.StartInfo.Verb = "runas";
                }

                // Output is collected asynchronously through osql_OutputDataRecieved into the
                // osql_StdOut field. It is reset before the start so each run reports only its own
                // output.
                p.StartInfo.RedirectStandardOutput = true;
                osql_StdOut = "";
                p.OutputDataReceived += new System.Diagnostics.DataReceivedEventHandler(this.osql_OutputDataRecieved);
                p.Start();
                string StdOut = "";
                p.BeginOutputReadLine();
                // The same 100 ms polling with DoEvents as RunProcAndWaitForExit keeps the window
                // responsive while osql runs.
                while (!p.WaitForExit(100))
                {
                    Application.DoEvents();
                }
                StdOut = osql_StdOut;
                // Only exit code 0 counts as success. With -b omitted, a script containing errors
                // can still return 0.
                if (p.ExitCode == 0)
                {
                    success = true;
                }
                else
                {
                    this.DisplaySummary(ResourceStrings.LoadString("EI_SUMMARY_FAILED") + ": "
                        + Path.GetFileName(sqlFile));
                    // The whole captured output goes into the summary so the user sees osql's
                    // error text.
                    this.DisplaySummary(StdOut);
                }
            }
            else
            {	// Couldn't find even the packed version? Possibly too heavy-handed
                // Reached only when even the copy next to the assembly is missing. The path shown
                // is that last candidate.
                MessageBox.Show(
                    this,
                    ResourceStrings.LoadString("EI_MSG_ERR_FILENOTFOUND") + "'" + osqlPath + "'",
                    Application.ProductName,
                    MessageBoxButtons.OK,
                    MessageBoxIcon.Error);
                this.DisplaySummary(ResourceStrings.LoadString("EI_SUMMARY_FILENOTFOUND") + osqlPath);
            }

            // Logged for every run that reached this point, successful or not.
            TimeSpan execTime = DateTime.Now.Subtract(startTime);
            CommonUtils.LogSetupMessage(string.Format("Finished exec sql script: '{0}' [time {1:0.00} sec]", 
                Path.GetFileName(sqlFile), 
                execTime.TotalSeconds));

            return success;
        }

        /// <summary>
        /// Shared between ExecSqlWithOsql and the output handler; each osql run clears it before
        /// starting.
        /// </summary>
        string osql_StdOut = "";
        /// <summary>
        /// Appends each line of osql's standard output followed by a newline. The final event
        /// carries null data, which adds one more empty line.
        /// </summary>
        private void osql_OutputDataRecieved(Object sender, System.Diagnostics.DataReceivedEventArgs e)
        {
            osql_StdOut += e.Data + Environment.NewLine;
        }

        private bool ExecTextWithOsql(string sServer, string sDbName, string text, bool showErrors)
        {
            // GetTempFileName creates an empty uniquely named file that the writer then
            // overwrites.
            string queryFile = Path.GetTempFileName();
            try
            {
                using (StreamWriter sw = new StreamWriter(queryFile, false, Encoding.ASCII))
                {
                    sw.WriteLine(text);
                    sw.Close();
                }
                // The SQL is written in ASCII and run through the three-argument overload, which
                // passes showErrors as true.
                return this.ExecSqlWithOsql(sServer, sDbName, queryFile);
            }
            finally
            {
                // The finally block deletes the temp file whether osql succeeded, failed or threw.
                File.Delete(queryFile);
            }
        }

        /// <summary>
        /// Turns an INSERT-statement script into a comma-separated data file beside it, with a .bcp
        /// extension, then loads it with BULK INSERT. The last DELETE FROM line found is run first
        /// to clear the table.
        /// </summary>
        private bool ConvertAndExecBcp(string tableName, string sServer, string sDbName, string filename)
        {
            // Create output file
            string outputFilename = Path.ChangeExtension(filename, "bcp");
            // Any earlier .bcp file is removed so the writer starts empty.
            if (File.Exists(outputFilename))
            {
                File.Delete(outputFilename);
            }
            // Stays empty when the script has no DELETE FROM line, and ExecWithBcp then skips the
            // delete.
            string deleteSql = "";

            // Open and parse input file
            using (StreamWriter writer = new StreamWriter(outputFilename, false, Encoding.ASCII))
            using (StreamReader reader = File.OpenText(filename))
            {
                string line = reader.ReadLine();

                while (line != null)
                {	// Save the DELETE FROM command
                    // DELETE detection trims the line first, so indented DELETE statements are
                    // found; a later match replaces an earlier one.
                    if (line.Trim().StartsWith("DELETE FROM ", StringComparison.InvariantCultureIgnoreCase))
                    {
                        deleteSql = line;
                    }

                    // INSERT detection does not trim, so only lines starting with "insert into" at
                    // the first column are converted.
                    if (line.StartsWith("insert into ", StringComparison.InvariantCultureIgnoreCase))
                    {
                        // Keeps the text after "values (". For example, insert into T (a, b)
                        // values ('x', 'y') becomes 'x', 'y') and then 'x', 'y' once the closing
                        // parenthesis is removed.
                        line = line.Substring(line.IndexOf("values (") + 8);

                        if (line.EndsWith(")"))
                        {
                            line = line.Substring(0, line.Length - 1);
                        }

                        // Continuing the example, 'x', 'y' becomes 'x,y' and then x,y. A quote or
                        // comma inside a value would also be rewritten, which shifts its fields.
                        line = line.Replace("', '", ",");
                        line = line.Replace("'", "");

                        writer.WriteLine(line);
                    }

                    line = reader.ReadLine();
                }
            }

            // The .bcp file stays on disk after the import; only the osql temp files are removed.
            return this.ExecWithBcp(
                deleteSql,
                tableName,
                sDbName,
                sServer,
                outputFilename);
        }

        /// <summary>
        /// Builds a USE/GO/BULK INSERT batch for osql: comma field terminator, character data,
        /// NULLs kept for empty fields, and a table lock. The delete statement runs first through a
        /// separate osql call whose result is ignored; the return value is the import's result.
        /// </summary>
        private bool ExecWithBcp(string deleteSql, string tableName, string databaseName, string serverName, string filename)
        {
            string sql = "";
            // GO separates the batches, so USE takes effect before the BULK INSERT batch is
            // compiled.
            sql += "USE {0}" + Environment.NewLine;
            sql += "GO" + Environment.NewLine; 
            sql += "BULK INSERT {1} ";
            sql += "FROM '{2}' ";
            sql += "WITH ( ";
            sql += "    BATCHSIZE=1000, ";
            sql += "    DATAFILETYPE='char', ";
            sql += "    FIELDTERMINATOR=',', ";
            sql += "    KEEPNULLS, ";
            sql += "    TABLOCK ";
            sql += "    ) ";
            // Single quotes in the path are doubled so it stays valid inside the quoted FROM
            // literal.
            sql = string.Format(sql, 
                databaseName, 
                tableName, 
                filename.Replace("'", "''"));

            // Delete existing data
            if (string.IsNullOrEmpty(deleteSql) == false)
            {
                ExecTextWithOsql(serverName, databaseName, deleteSql, true);
            }

            // Import the data
            return ExecTextWithOsql(serverName, databaseName, sql, true);
        }

        /// <summary>
        /// Creates or opens the key under HKLM and writes DBServerName as a string and
        /// SQLAuthentication as a DWORD, since SetValue stores an int as REG_DWORD.
        /// </summary>
        private void WriteRegValues(string sDBServerName, int iSqlAuthMode)
        {
            // CreateSubKey opens the key when it already exists, so reinstalling overwrites the
            // values instead of failing.
            RegistryKey rk = Microsoft.Win32.Registry.LocalMachine.CreateSubKey("SOFTWARE\\BRIVIREN Enterprise");
            rk.SetValue("DBServerName", sDBServerName);
            rk.SetValue("SQLAuthentication", iSqlAuthMode);
            rk.Close();
        }

        /// <summary>
        /// Writes the server name into three job server keys, under Database1 for the Callout key.
        /// It then tests a connection to ITIED and writes a success line only when the connection
        /// works.
        /// </summary>
        private void SetJobServerRegistry(string sServerName)
        {
            RegistryKey rk = Microsoft.Win32.Registry.LocalMachine.CreateSubKey("SOFTWARE\\TorriTec\\EDJobServer");
            if (rk != null)
                rk.SetValue("DBServerName", sServerName);

            // Each CreateSubKey result is checked for null before writing.
            rk = Microsoft.Win32.Registry.LocalMachine.CreateSubKey("SOFTWARE\\TorriTec\\EDJobServer\\Callin");
            if (rk != null)
                rk.SetValue("DBServerName", sServerName);

            rk = Microsoft.Win32.Registry.LocalMachine.CreateSubKey("SOFTWARE\\TorriTec\\EDJobServer\\Callout");
            if (rk != null)
                rk.SetValue("Database1", sServerName);

            // A failed connection test adds nothing to the summary.
            if (CommonUtils.CanOpenDBConnection(sServerName, "ITIED", true))
                this.DisplaySummary(ResourceStrings.LoadString("EI_SUMMARY_ODBC_SUCCESS"));
        }

        /// <summary>
        /// Renames a database by detaching it, renaming its physical files, and reattaching them
        /// under newDbName. Refuses master. Any exception is reported, with the login found on the
        /// database if there was one, and false is returned; steps already done, such as the detach
        /// or file moves, stay done.
        /// </summary>
        private bool RenameDatabase(string serverName, string dbName, string newDbName)
        {
            string loggedInUser = "";

            try
            {
                // A name differing only in case or surrounding spaces from master is refused
                // before any connection is made.
                if (dbName.ToLower().Trim() == "master")
                    return false;

                // {0} is the catalog; both connections below use master.
                string ConnBase = "Integrated Security=SSPI;Pooling=false;Persist Security Info=False;Initial Catalog={0};Data Source=" + serverName;

                // Get file information
                NameValueCollection sqlFiles = new NameValueCollection();
                using (SqlConnection sqlConn = new SqlConnection())
                {
                    sqlConn.ConnectionString = string.Format(ConnBase, "master");
                    sqlConn.Open();
                    // Reads logical and physical file names from the database's sysfiles. The ]
                    // characters in the name are doubled so it stays a single bracketed
                    // identifier.
                    using (SqlCommand cmd = new SqlCommand("SELECT * FROM [" + dbName.Replace("]", "]]") + "].dbo.sysfiles", sqlConn))
                    {
                        cmd.CommandType = System.Data.CommandType.Text;
                        using (SqlDataReader dr = cmd.ExecuteReader())
                        {
                            while (dr.Read())
                            {
                                // Rows with a NULL filename are skipped, so only files with a path
                                // are moved and reattached.
                                if (!dr.IsDBNull(dr.GetOrdinal("filename")))
                                {
                                    sqlFiles.Add(Convert.ToString(dr["name"]).Trim(), Convert.ToString(dr["filename"]).Trim());
                                }
                            }
                            dr.Close();
                        }
                    }
                    sqlConn.Close();
                }

                // Release ADO connection pool so that sp_who doesn't list a connection on the database we want to delete
                GC.Collect();
                // The collections and OleDb pool release run before the sp_who check, per the
                // comment above, so no leftover connection is listed on the database.
                System.Threading.Thread.Sleep(100);
                GC.Collect();
                System.Data.OleDb.OleDbConnection.ReleaseObjectPool();
                GC.Collect();
                System.Threading.Thread.Sleep(100);
                GC.Collect();

                SqlConnection conn = new SqlConnection();
                conn.ConnectionString = string.Format(ConnBase, "MASTER");

                // Check for login connection on database
                conn.Open();
                // sp_who lists current sessions. The first one on dbName is remembered so the
                // catch block can name the login if detaching fails.
                SqlCommand cmdWho = new SqlCommand("sp_who", conn);
                cmdWho.CommandType = System.Data.CommandType.StoredProcedure;
                SqlDataReader reader = cmdWho.ExecuteReader();
                while (reader.Read())
                {
                    // Compared case-insensitively; the loop stops at the first match.
                    if (Convert.ToString(reader["dbname"]).ToLower() == dbName.ToLower())
                    {
                        loggedInUser = Convert.ToString(reader["loginame"]);
                        break;
                    }
                }
                reader.Close();
                reader = null;
                cmdWho.Dispose();

                // Detach the database
                CommonUtils.DetachDatabase(dbName, conn);

                // Compute filenames
                NameValueCollection newSqlFiles = new NameValueCollection();
                // Files are renamed only when their name contains dbName in the same case, because
                // Replace is case-sensitive. For example, ITIED_Data.mdf becomes ITIED22_Data.mdf,
                // while a lowercase itied_data.mdf keeps its name.
                for (int i = 0; i < sqlFiles.Count; i++)
                {
                    string newFilename = Path.GetFileName(sqlFiles[i]);
                    // Only the file name is replaced, so directory names that contain dbName are
                    // left as they are.
                    newFilename = newFilename.Replace(dbName, newDbName);
                    if (newFilename.ToLower() != Path.GetFileName(sqlFiles[i]).ToLower())
                    {
                        string newPath = Path.GetDirectoryName(sqlFiles[i]);
                        newPath = Path.Combine(newPath, newFilename);
                        File.Move(sqlFiles[i], newPath);
                        // Logical names get the same replacement and, together with the new path,
                        // are kept in sysfiles order.
                        newSqlFiles.Add(sqlFiles.GetKey(i).Replace(dbName, newDbName), newPath);
                    }
                    else
                    {
                        newSqlFiles.Add(sqlFiles.GetKey(i).Replace(dbName, newDbName), sqlFiles[i]);
                    }
                }

                // Reattach the database
                SqlCommand cmdAttach = new SqlCommand("sp_attach_db", conn);
                cmdAttach.CommandType = System.Data.CommandType.StoredProcedure;
                // The database is reattached under newDbName on the same connection that performed
                // the detach.
                cmdAttach.Parameters.AddWithValue("@dbname", newDbName);
                for (int i = 0; i < newSqlFiles.Count; i++)
                {
                    // Parameters are numbered from @filename1 in sysfiles order, so the primary
                    // data file listed first becomes @filename1.
                    cmdAttach.Parameters.AddWithValue("@filename" + Convert.ToString(i + 1), newSqlFiles[i]);
                }
                reader = cmdAttach.ExecuteReader();
                reader.Close();
                cmdAttach.Dispose();
                conn.Close();

                this.DisplaySummary(string.Format(ResourceStrings.LoadString("EI_SUMMARY_DBRENAMED"), dbName, newDbName));

                return true;
            }
            catch (Exception ex)
            {
                // A user is logged in this database
                if (loggedInUser.Length > 0)
                {
                    this.DisplaySummary(string.Format(ResourceStrings.LoadString("EI_SUMMARY_USER_LOGGED_IN"), loggedInUser, dbName));
                }

                // Always reported, with the exception message, after the optional logged-in-user
                // line.
                this.DisplaySummary(string.Format(ResourceStrings.LoadString("EI_SUMMARY_ERR_RENAME_DB"), dbName, ex.Message));
                return false;
            }
        }

        /// <summary>
        /// Returns the text of the StringValueAttribute on an enum member, looked up by reflection
        /// on the member's field. Returns null when the member has no attribute.
        /// </summary>
        public static class StringEnum
        {
            /// <summary>
            /// value.ToString() must name a declared field; a combined or undefined value gives a
            /// null FieldInfo.
            /// </summary>
            public static string GetStringValue(Enum value)
            {
                string output = null;
                Type type = value.GetType();
                //Look for our 'StringValueAttribute'  
                //in the field's custom attributes 
                FieldInfo fi = type.GetField(value.ToString());
                // Only the first attribute is used; inheritance is not searched, since the second
                // argument is false.
                StringValueAttribute[] attrs = fi.GetCustomAttributes(typeof(StringValueAttribute),false) as StringValueAttribute[];
                if (attrs.Length > 0)
                {
                    output = attrs[0].Value;
                }
                return output;
            }
        }

        /// <summary>
        /// Attaches a fixed string to an enum member for StringEnum.GetStringValue to read.
        /// </summary>
        public class StringValueAttribute : System.Attribute
        {
            private string _value;
            public StringValueAttribute(string value)
            {
                _value = value;
            }
            public string Value
            {
                get { return _value; }
            }
        }

        /// <summary>
        /// Selects the SQL built by GetCommandText. The three template members' strings become the
        /// JobTitle matched in tblJobTemplate; the Panel branch never reads its string.
        /// </summary>
        private enum DefaultValueType
        {
            [StringValue("")]
            Panel,
            [StringValue("Full Upload")]
            UploadTemplate,
            [StringValue("Full Download")]
            DownloadTemplate,
            [StringValue("Custom")]
            CustomTemplate
        }

        /// <summary>
        /// Standard Windows Forms dispose pattern: the components container is released only on
        /// explicit disposal, then the base form is disposed.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (this.components != null)
                {
                    this.components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Designer layout. The picture sits on the left, the page panel at 168,8 is anchored on
        /// all sides so docked pages resize with the form, and the buttons are anchored
        /// bottom-right. Tab order runs Back, Next, Cancel, and FormClosing is wired here to
        /// frmMain_FormClosing.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(frmMain));
            this.pictureBox1 = new System.Windows.Forms.PictureBox();
            this.btnCancel = new System.Windows.Forms.Button();
            this.btnBack = new System.Windows.Forms.Button();
            this.btnNext = new System.Windows.Forms.Button();
            this.panel1 = new System.Windows.Forms.Panel();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).BeginInit();
            this.SuspendLayout();
            // 
            // pictureBox1
            // 
            this.pictureBox1.Image = ((System.Drawing.Image)(resources.GetObject("pictureBox1.Image")));
            this.pictureBox1.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.pictureBox1.Location = new System.Drawing.Point(0, 0);
            this.pictureBox1.Name = "pictureBox1";
            this.pictureBox1.Size = new System.Drawing.Size(164, 314);
            this.pictureBox1.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
            this.pictureBox1.TabIndex = 1;
            this.pictureBox1.TabStop = false;
            // 
            // btnCancel
            // 
            this.btnCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnCancel.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.btnCancel.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.btnCancel.Location = new System.Drawing.Point(432, 320);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(90, 24);
            this.btnCancel.TabIndex = 6;
            this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
            // 
            // btnBack
            // 
            this.btnBack.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnBack.Enabled = false;
            this.btnBack.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.btnBack.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.btnBack.Location = new System.Drawing.Point(240, 320);
            this.btnBack.Name = "btnBack";
            this.btnBack.Size = new System.Drawing.Size(90, 24);
            this.btnBack.TabIndex = 4;
            this.btnBack.Click += new System.EventHandler(this.btnBack_Click);
            // 
            // btnNext
            // 
            this.btnNext.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnNext.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.btnNext.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.btnNext.Location = new System.Drawing.Point(336, 320);
            this.btnNext.Name = "btnNext";
            this.btnNext.Size = new System.Drawing.Size(90, 24);
            this.btnNext.TabIndex = 5;
            this.btnNext.Click += new System.EventHandler(this.btnNext_Click);
            // 
            // panel1
            // 
            this.panel1.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.panel1.Location = new System.Drawing.Point(168, 8);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(368, 304);
            this.panel1.TabIndex = 7;
            // 
            // frmMain
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.ClientSize = new System.Drawing.Size(537, 366);
            this.Controls.Add(this.panel1);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.btnBack);
            this.Controls.Add(this.btnNext);
            this.Controls.Add(this.pictureBox1);
            this.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.MinimumSize = new System.Drawing.Size(540, 400);
            this.Name = "frmMain";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.frmMain_FormClosing);
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
            this.ResumeLayout(false);
        }
    }
}
