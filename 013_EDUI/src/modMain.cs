/*
 * Starts and supports the desktop client. Main handles the exception hooks, the /register and
 * /savesettings command-line switches, the JIT profile, the thread culture, the update check, the
 * workflow setup, the main form and the login dialog, in that order. Static fields hold the shared
 * state: the main tab control, the summary controls and their tab pages, the workflow and operator
 * objects, the search criteria and the device-map loader. The remaining helpers do tab lookups,
 * event wiring, help display, file import and background loading of panels and device maps; the
 * other forms and modules call them.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Windows.Forms;
using System.Drawing;
using Microsoft.Win32;
using System.IO;
using System.Diagnostics;
using System.Threading;
using System.Globalization;
using System.Runtime.CompilerServices;
using Microsoft.CSharp.RuntimeBinder;


namespace EDUI
{
    /// <summary>
    /// All members are static, so every field below is process-wide state that any form or module
    /// can read or reassign; nothing here limits access to a single thread except the lock in
    /// LoadDeviceMaps.
    /// </summary>
    static class modMain
    {
        #region ThreadLoad class
        /// <summary>
        /// Runs the panel load on a dedicated background thread so that Main can show the main form
        /// without waiting for it.
        /// </summary>
        public class ThreadLoad
        {
            /// <summary>
            /// Returns as soon as the thread starts; nothing here signals when loading has
            /// finished, so callers must not assume panels are ready right after this call.
            /// </summary>
            public static void LoadPanelsAsync()
            {
                System.Threading.Thread t = new Thread(new System.Threading.ThreadStart(LoadAllPanels));
                t.Priority = System.Threading.ThreadPriority.Lowest;
                t.Name = "modMain.LoadAllPanels";
                // A background thread does not keep the process alive, so closing the main form
                // ends the application even if the panel load is still running.
                t.IsBackground = true;
                t.Start();
            }

            private static void LoadAllPanels()
            {
                // CurrentCulture and CurrentUICulture are per-thread, so a new thread does not get
                // the culture Main applied to the UI thread; it is read from the registry again
                // here so that culture-dependent text and formatting in the panel load match the
                // UI.
                modMain.SetThreadCultureInfo();
                __UIWorkFlow.__UIWorkFlow.Instance.LoadAllPanels();
            }
        }
        #endregion

        /// <summary>
        /// Search types of the search dialog (frmSearch2.SearchAcct), the IDs of tblSearchTypes.
        /// </summary>
        public enum SUMMARY
        {
            SUMMARY_ACCOUNT = 1,
            SUMMARY_CUSTOMER = 2,
            SUMMARY_JOB = 3,
            SUMMARY_ACTIVE_JOBS = 4,
            SUMMARY_ARCHIVE_ACCT = 5,
            SUMMARY_ACCTXTN = 6
        }

        #region Const/Variables Declaration

        //enhancement for job in progress displaying
        public const string Const_BatchJob = "B";
        public const string Const_PropertyUpdation = "P";

        public static System.Windows.Forms.TabControl gbl_MainTabControl; //This is where all the tabpages are directly added to
        public static ctlJobHistory g_ctlJobHistory;
        public static AccountSummary ctlAccountSum;
        public static ArchivedAccountSummary ctlArchivedAccountSum;
        public static ctlOperator g_ctlOperator;
        public static ctlCustomer g_ctlCustomer;
        public static CommMonitor ctlCommMonitor;
        public static JobSummary ctlJobSummary;
        public static FolderSummaryctl ctlFolderSummary;
        public static AccountExtnCtl ctlAccountExtension;
        public static BatchJobs ctlBatchJob;
        public static BatchJobs2 ctlBatchJob2;
        public static FirmwareUpgradeSummary ctlUpgradeSummary; 

        /// <summary>
        /// Each page pairs with one of the summary control fields above; the control is shown
        /// inside its page, and the page is added to gbl_MainTabControl.
        /// </summary>
        public static TabPage tabPageAcctSum;
        public static TabPage tabPageArchivedAcctSum;
        public static TabPage tabPageOperator;
        public static TabPage tabPageJobHist;
        public static TabPage tabPageJobSummary;
        public static TabPage tabPageCommMonitor;
        public static TabPage tabPageCustomer; 
        public static TabPage tabPageFolderSummary;
        public static TabPage tabPageAccountExtension;
        public static TabPage tabPageBatchJobs;
        public static TabPage tabPageUpgradeSummary; 
        public static TabPage tabPageBatchJobsProperty;

        /// <summary>
        /// Shared log instance created once when the class is first used; it is available before
        /// Main runs its own setup.
        /// </summary>
        public static __UIWorkFlow.CLog gbl_Log = new __UIWorkFlow.CLog();

        public static frmMain fMainForm;
        /// <summary>
        /// Assigned by LoadWorkflow to the workflow singleton; Main calls LoadWorkflow before it
        /// creates the main form, so forms built after that can rely on this being set.
        /// </summary>
        public static EDUIWorkflowInterfaces.IPanelAccountWorkflow gbl_Workflow;
        public static EDUIWorkflowInterfaces.IOperator gbl_Operator;
        public static string gbl_ActiveLogin_DBServerName;
        public static string gbl_ActiveLogin_UserName;
        public static bool gbl_bLoggedOff;
        public static bool gbl_bLoggedIn;
        /// <summary>
        /// Main assigns a fresh search-criteria object to each of these six fields before the main
        /// form is built, so each search type keeps its own criteria.
        /// </summary>
        public static EDUIWorkflowInterfaces.ISearchCriteria gbl_CustSearchCriteria;
        public static EDUIWorkflowInterfaces.ISearchCriteria gbl_AcctSearchCriteria;
        public static EDUIWorkflowInterfaces.ISearchCriteria gbl_JobSearchCriteria;
        public static EDUIWorkflowInterfaces.ISearchCriteria gbl_ActiveJobsSearchCriteria;
        public static EDUIWorkflowInterfaces.ISearchCriteria gbl_ArchivedAccSearchCriteria;
        public static EDUIWorkflowInterfaces.ISearchCriteria gbl_AcctExtensionCriteria;
        public static E4CommServer.EDUICommunicator gbl_Communicator;
        /// <summary>
        /// Created at most once, by LoadDeviceMaps under syncRoot; it stays null until that call
        /// has completed.
        /// </summary>
        public static DeviceMap.Loader.CDeviceMapLoader gbl_MapLoader;
        public static System.Drawing.Color gbl_DataGridViewAlternateBackColor = System.Drawing.Color.LemonChiffon;
        public static EDUIHelp.HelpManager objUIHelp = new EDUIHelp.HelpManager();
        public static bool m_LiteVersion = false;
        /// <summary>
        /// Private lock object used only to serialize creation of gbl_MapLoader.
        /// </summary>
        private static object syncRoot = new object();


        /// <summary>
        /// Dynamic wrapper that invokes the public static methods of a type
        /// </summary>
        class DynamicStaticWrapper : System.Dynamic.DynamicObject
        {
            /// <summary>
            /// The type whose public static methods are exposed as dynamic calls; it is set once by
            /// the constructor.
            /// </summary>
            Type type;

            public DynamicStaticWrapper(Type type)
            {
                this.type = type;
            }

            /// <summary>
            /// Called by the dynamic binder for any method call made on a variable declared dynamic
            /// that holds this wrapper; the member name comes from binder.Name, and the call
            /// arguments arrive in args.
            /// </summary>
            public override bool TryInvokeMember(
                System.Dynamic.InvokeMemberBinder binder,
                object[] args,
                out object result)
            {
                // The method is looked up by name only, as public and static; FlattenHierarchy
                // also finds public static methods declared on base classes.
                var method = type.GetMethod(
                    binder.Name,
                    System.Reflection.BindingFlags.Public |
                    System.Reflection.BindingFlags.Static |
                    System.Reflection.BindingFlags.FlattenHierarchy);
                if (method != null)
                {
                    // A null target is passed because the method is static; its return value, or
                    // null for a void method, becomes the result of the dynamic call.
                    result = method.Invoke(null, args);
                    return true;
                }

                // If no such method exists, the base implementation returns false, and the runtime
                // binder then throws at the call site.
                return base.TryInvokeMember(binder, args, out result);
            }
        }

        #endregion

        #region Set Thread culture Info
        /// <summary>
        /// Reads the Language value from the product's key under HKLM\SOFTWARE, using the 64-bit
        /// view helper, and applies it to both culture properties of the calling thread. A missing
        /// key or an empty value leaves the thread's culture unchanged.
        /// </summary>
        public static void SetThreadCultureInfo()
        {
            try
            {
                RegistryKey rk = CommonObjects.Registry64Bit.LocalMachine.OpenSubKey(@"SOFTWARE\BRIVIREN Enterprise");
                if (rk != null)
                {
                    string sLang = Convert.ToString(rk.GetValue("Language", ""));
                    if (sLang != null && sLang.Length > 0)
                    {
                        // CreateSpecificCulture turns a neutral name into a specific culture, so a
                        // value such as "fr" gives fr-FR, which has formatting data. An unknown
                        // name throws, and the catch below handles it.
                        CultureInfo new_culture = CultureInfo.CreateSpecificCulture(sLang);
                        Thread.CurrentThread.CurrentUICulture = new_culture;
                        Thread.CurrentThread.CurrentCulture = new_culture;
                    }
                }
            }
            catch (Exception) 
            {
                Thread.CurrentThread.CurrentUICulture = CultureInfo.CurrentUICulture;
            }
        }
        #endregion

        #region DoRegistration
        private static void DoRegistration(string[] args)
        {
            if (args != null)
            {
                if (args.Length == 2)
                {
                    string licensePath = args[1];
                    if (System.IO.File.Exists(licensePath))
                    {
                        // The target is a fixed file name under the common application-data
                        // folder, so it is shared by all users of the machine; File.Copy throws if
                        // the folder does not exist, and Main's catch shows that error.
                        string regFileLocation = System.IO.Path.Combine(Environment.GetFolderPath(System.Environment.SpecialFolder.CommonApplicationData), "BRIVIREN Enterprise\\edslicense");

                        // File.Copy without the overwrite flag throws when the target exists, so
                        // any old license file is deleted first.
                        if (System.IO.File.Exists(regFileLocation))
                            System.IO.File.Delete(regFileLocation);

                        System.IO.File.Copy(licensePath, regFileLocation);

                        MessageBox.Show(EDUIRes.ResourceStrings.LoadString("REGISTER_RESTART_MESSAGE"), Application.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Information);

                    }
                    else
                    {
                        // Reuses the default text of a FileNotFoundException so the message is
                        // localized by the framework, then appends the quoted path that was not
                        // found.
                        MessageBox.Show(new System.IO.FileNotFoundException().Message + Environment.NewLine + "'" + licensePath + "'", Application.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Error);
                    }
                }
            }


        }
        #endregion

        #region SaveSettings
        private static void SaveSettingsFile(string[] args)
        {
            if (args != null)
            {
                if (args.Length == 2)
                {
                    try
                    {
                        string savePath = args[1];
                        if (System.IO.File.Exists(savePath))
                        {
                            string sUIConfigPath = System.IO.Path.Combine(Environment.GetFolderPath(System.Environment.SpecialFolder.CommonApplicationData), "TorriTec\\EDUI");
                            sUIConfigPath = System.IO.Path.Combine(sUIConfigPath, System.IO.Path.GetFileName(savePath));

                            if (System.IO.File.Exists(sUIConfigPath))
                                System.IO.File.Delete(sUIConfigPath);

                            System.IO.File.Copy(savePath, sUIConfigPath);
                        }
                    }
                    catch (Exception ex)
                    {
                        MessageBox.Show(ex.Message, Application.ProductName , MessageBoxButtons.OK, MessageBoxIcon.Error);
                    }
                }
            }
        }
        #endregion

        #region Enable multi core JIT
        /// <summary>
        /// Turns on multicore background JIT through System.Runtime.ProfileOptimization when that
        /// type exists in the running framework. The type is found by name and called through
        /// DynamicStaticWrapper, so nothing here references it at compile time.
        /// </summary>
        private static void EnableMultiCoreJIT()
        {
            // Passing false to throwOnError makes GetType return null instead of throwing, so on a
            // framework without this type the method does nothing.
            Type profOptType = Type.GetType("System.Runtime.ProfileOptimization", false);
            if (profOptType != null)
            {
                // Declared dynamic so that the two calls below are resolved at run time by
                // DynamicStaticWrapper.TryInvokeMember.
                dynamic profileOptimization = new DynamicStaticWrapper(profOptType);
                //Set path to common location
                var jitFolder = Environment.GetFolderPath(System.Environment.SpecialFolder.LocalApplicationData);
                jitFolder = System.IO.Path.Combine(jitFolder, "BRIVIREN Enterprise\\EDUI\\ProfileOptimization");

                try
                {
                    // The profile folder is created under the per-user local application-data
                    // folder; SetProfileRoot must come before StartProfile, because StartProfile
                    // records nothing until a root is set. Any failure is swallowed, because the
                    // profile only speeds up startup.
                    System.IO.Directory.CreateDirectory(jitFolder);

                    // Profile Optimization
                    profileOptimization.SetProfileRoot(jitFolder);

                    // Profile Optimization
                    profileOptimization.StartProfile("Startup.profile");
                }
                catch (Exception)
                {
                }
            }
        }
        #endregion

        #region Main_Startup
        /// <summary>
        /// Runs startup in a fixed order. The command-line switches return before any UI setup; the
        /// culture is set before any localized text is shown; the update check can end the process
        /// before the workflow loads; the workflow exists before frmMain is built; the modal login
        /// runs before the message loop starts.
        /// </summary>
        [STAThread]
        public static void Main(string[] args)
        {
            // CatchException sends exceptions raised on the UI thread to
            // Application.ThreadException instead of ending the process, so the user sees
            // ShowAndLogError's message and the application keeps running.
            Application.SetUnhandledExceptionMode(System.Windows.Forms.UnhandledExceptionMode.CatchException);
            Application.ThreadException += new ThreadExceptionEventHandler(Application_ThreadException);
            // This handler covers exceptions on other threads, such as the panel-loading thread;
            // it shows and logs the error, but the runtime still ends the process after this
            // event.
            AppDomain.CurrentDomain.UnhandledException += new UnhandledExceptionEventHandler(AppDomain_UnhandledException);
            Application.EnableVisualStyles();
            Application.DoEvents();
            
            #region Check for arguments
            if (args != null)
            {
                // A switch is only recognized with exactly two arguments: the switch itself and a
                // file path. Any other argument count skips this block, and the application starts
                // normally.
                if (args.Length == 2)
                {
                    if (args[0] == "/register")
                    {
                        try
                        {
                            DoRegistration(args);
                        }
                        catch (Exception exception)
                        {
                            MessageBox.Show(exception.Message, Application.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Error);
                        }
                        // Registration always ends the process after reporting, even after an
                        // error, so the user has to start the application again for the new
                        // license to be read.
                        return;
                    }
                    else if (args[0] == "/savesettings")
                    {
                        SaveSettingsFile(args);
                        return;
                    }
                }
            }
            #endregion
            
            ToolStripManager.RenderMode = ToolStripManagerRenderMode.Professional;
            ToolStripManager.VisualStylesEnabled = false;

            //JIT
            EnableMultiCoreJIT();

            __UIError.CError g = new __UIError.CError();

            //set the culture of the current thread to the one set in the registry ...
            SetThreadCultureInfo();


            #region Check for updates

            // A true result means an installer was launched or attempted, so this instance exits
            // at once and leaves the update free to run.
            if (CheckForUpdates())
                return;
            #endregion

           
            #region Check config files exist
            // Only an administrator rewrites the configuration settings; for other users, and on
            // any failure, startup goes on with the existing files.
            try
            {
                //UIConfigManager need not be run locally on each user
                //it is now set up to be run by the install routine
                //but we should trap administrator replacements or changes
                //on the network as these can break things
                if (CommonObjects.EnvironmentEx.IsAdministrator())
                    EDUIConfig.EDUIConfigManager.EDUIConfig.SaveSettings();
            }
            catch (Exception) { }
            #endregion 
           
            gbl_CustSearchCriteria = new __UIWorkFlow.CSearchCriteria();
            gbl_AcctSearchCriteria = new __UIWorkFlow.CSearchCriteria();
            gbl_JobSearchCriteria = new __UIWorkFlow.CSearchCriteria();
            gbl_ActiveJobsSearchCriteria = new __UIWorkFlow.CSearchCriteria();
            gbl_ArchivedAccSearchCriteria = new __UIWorkFlow.CSearchCriteria();
            gbl_AcctExtensionCriteria = new __UIWorkFlow.CSearchCriteria(); 
            
            // The workflow is created with an empty connection string and the culture name chosen
            // above, e.g. "de-DE"; both are plain properties that a later LoadWorkflow call can
            // replace.
            LoadWorkflow("", Thread.CurrentThread.CurrentUICulture.Name);
            Thread.Sleep(20);
          
            fMainForm = new frmMain();

            #region PanelDefinitionPath
            try
            {
                // The value is discarded; reading the property only tests that the
                // panel-definition folder can be resolved, since the getter throws when it cannot.
                _ = PanelDefinition2.CDefinitionLoader.DefinitionDirectory;
            }
            catch (Exception ex)
            {
                // The exception text is put in front of the prompt so the user sees why the folder
                // is being requested.
                FolderBrowserDialog folderBrowserDialog1 = new FolderBrowserDialog();
                folderBrowserDialog1.Description = ex.Message + "Please select the folder which contains the Panel definition files.";
                if (folderBrowserDialog1.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                {
                    // Opens HKLM in the 64-bit registry view; CreateSubKey opens the product key
                    // or creates it, and the chosen folder is stored as the Panels value for later
                    // runs. If the dialog is cancelled, nothing is stored.
                    RegistryKey subKey = Microsoft.Win32.RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry64);
                    
                    subKey = subKey.CreateSubKey("SOFTWARE\\BRIVIREN Enterprise");

                    if (subKey != null)
                       subKey.SetValue("Panels", folderBrowserDialog1.SelectedPath);
                }
            }
            #endregion
       
            // Panel loading starts before the main form is shown and runs at the same time as the
            // login dialog, on the low-priority background thread.
            ThreadLoad.LoadPanelsAsync();

            //--- Load MainForm ---
            fMainForm.Show();

            //-- Load Login Form
            frmLogin LoginForm = new frmLogin();
            // Making the login form owned by frmMain keeps it above the main form and ties it to
            // the main form's minimize and close.
            fMainForm.AddOwnedForm(LoginForm);

            System.Threading.Thread.Sleep(500);
            
            // ShowDialog blocks here until the login form closes; only after that does
            // Application.Run start the main message loop.
            LoginForm.ShowDialog(fMainForm);
            LoginForm.Close();
            LoginForm.Dispose();

            // Runs the message loop until fMainForm closes, which ends the application.
            Application.Run(fMainForm);
        }
        #endregion

        #region Unhandled Exceptions
        /// <summary>
        /// Receives UI-thread exceptions routed by the CatchException mode that Main set.
        /// </summary>
        private static void Application_ThreadException(object sender, ThreadExceptionEventArgs t)
        {
            ShowAndLogError(t.Exception);
        }

        /// <summary>
        /// ExceptionObject is cast to Exception before it is passed on for display and logging.
        /// </summary>
        private static void AppDomain_UnhandledException(object sender, UnhandledExceptionEventArgs e)
        {
            ShowAndLogError((Exception)e.ExceptionObject);
        }

        /// <summary>
        /// Shows the exception text under a localized heading, then writes the same exception to
        /// the event log with Fatal status. The user sees the message before the log call runs.
        /// </summary>
        private static void ShowAndLogError(Exception ex)
        {
            //Show message box to user
            MessageBox.Show(EDUIRes.ResourceStrings.LoadString("MAIN_UNHANDLEDEXP") + Environment.NewLine + ex.Message, Application.ProductName + " - Unhandled error", MessageBoxButtons.OK, MessageBoxIcon.Error);

            //Also log error
            __UIError.CError g = new __UIError.CError();
            g.AddErrorToEventLog("", ex.Source, ex, EDUIWorkflowInterfaces.ErrorStatus.Fatal,
                EDUIWorkflowInterfaces.ErrorSkip.SkipContinueFinalize, EDUIWorkflowInterfaces.DisplayButtons.OK, EDUIWorkflowInterfaces.MessageBoxType.Error,
                EDUIWorkflowInterfaces.DefaultButton.Button1, EDUIWorkflowInterfaces.MessageAlignment.MiddleCenter);
        }
        #endregion

        #region Check For Updates
        /// <summary>
        /// Compares the version in a version file against this program's ProductVersion and, if it
        /// is newer, offers to run or forces running an installer. Returns true only when an
        /// installer start was attempted; in every other case, including a missing registry key, it
        /// returns false.
        /// </summary>
        public static bool CheckForUpdates()
        {
            RegistryKey rk = null;

            //Read the update settings
            rk = CommonObjects.Registry64Bit.LocalMachine.OpenSubKey(@"SOFTWARE\BRIVIREN Enterprise");
            if (rk != null)
            {
                //Try to get the version path
                string PR_UpdateCheckPath = null;
                PR_UpdateCheckPath = System.Convert.ToString(rk.GetValue("UpdateCheck", ""));

                //Try to get the update path (local machine) path
                string PR_UpdatePath = null;
                // UpdatePath is the installer to start; Process.Start also accepts a document path
                // and opens it with its associated program.
                PR_UpdatePath = System.Convert.ToString(rk.GetValue("UpdatePath", ""));

                //Try to get the forced update flag
                bool PR_ForceUpdate = false;
                // Only the integer 1 forces the update; 0, a missing value or any other number
                // gives the optional Yes/No prompt.
                PR_ForceUpdate = System.Convert.ToInt32(rk.GetValue("ForceUpdate", 0)) == 1;

                bool bInstallUpdate = false;

                // Both paths must be non-empty for any check to happen; with either one blank, the
                // method returns false.
                if (PR_UpdateCheckPath.Length > 0 & PR_UpdatePath.Length > 0)
                {
                    Version versionAvailable = null;
                    try
                    {
                        // A missing or unreadable file, or a first line that is not a valid
                        // version, leaves versionAvailable null, and the update is skipped without
                        // a message.
                        versionAvailable = new Version(new System.IO.StreamReader(PR_UpdateCheckPath).ReadLine());
                    }
                    catch (Exception)
                    {
                    }

                    //Here we compare the product version to get build & revision numbers 
                    Version versionInstalled = new Version(System.Windows.Forms.Application.ProductVersion);

                    if (versionAvailable != null && versionAvailable.CompareTo(versionInstalled) > 0)
                    {
                        //There is an environment update
                        if (PR_ForceUpdate)
                        {
                            //Do forced update
                            MessageBox.Show(EDUIRes.ResourceStrings.LoadString("MAIN_NEWVERSIONAVAILABLE"), EDUIRes.ResourceStrings.LoadString("MAIN_UPDATEAVAILABLE"), MessageBoxButtons.OK, MessageBoxIcon.Information);
                            bInstallUpdate = true;
                        }
                        else
                        {
                            //Do optional update
                            if (MessageBox.Show(EDUIRes.ResourceStrings.LoadString("MAIN_UPDATEAVAILABLE_INSTALLNOW"), EDUIRes.ResourceStrings.LoadString("MAIN_UPDATEAVAILABLE"), MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button1) == DialogResult.Yes)
                            {
                                bInstallUpdate = true;
                            }
                        }
                        
                        // Before the installer starts, the user is warned about any of the three
                        // related processes that are still running.
                        if (bInstallUpdate)
                        {
                            //Check Running Processes
                            CheckForRunningProcesses();
                            
                            //Start the installer
                            try
                            {
                                Process.Start(PR_UpdatePath);
                            }
                            catch (Exception ex)
                            {
                                MessageBox.Show(ex.Message + Environment.NewLine + "'" + PR_UpdatePath + "'", ex.Source, MessageBoxButtons.OK, MessageBoxIcon.Error);
                            }

                            // Reached whether or not Process.Start succeeded, so once the user
                            // agreed to the update this instance always exits.
                            return true;
                        }
                    }
                }
            }
            return false;
        }
       
        /// <summary>
        /// For each of three process names in turn, it checks whether the process is running and,
        /// if so, shows a warning asking the user to close it. Each name is checked at most twice:
        /// the loop counter stops after the second warning, and the method returns even if the
        /// process is still running.
        /// </summary>
        public static void CheckForRunningProcesses()
        {
            int i = 0;
            Process[] processArray = null;

            // Trace: the first pass sets i to 1, finds the process and warns; the loop repeats
            // because i != 2; the second pass sets i to 2, checks again and warns again, then the
            // loop ends. If the process is gone on either pass, break leaves at once.
            do
            {
                i ++;
                processArray = Process.GetProcessesByName("EDCommServer");

                if ((processArray == null) || (processArray.Length <= 0))
                {
                    break;
                }

                MessageBox.Show(EDUIRes.ResourceStrings.LoadString("MAIN_CLOSECOMSERVER"), EDUIRes.ResourceStrings.LoadString("MAIN_COMMSERVERRUNNING"), MessageBoxButtons.OK, MessageBoxIcon.Warning);

            } while (i != 2);

            // The counter is reset so the next process name also gets up to two checks.
            i = 0;
            do
            {
                i ++;
                processArray = Process.GetProcessesByName("E3JobService");

                if ((processArray == null) || (processArray.Length <= 0))
                {
                    break;
                }

                MessageBox.Show(EDUIRes.ResourceStrings.LoadString("MAIN_CLOSEJOBSERVER"), EDUIRes.ResourceStrings.LoadString("MAIN_JOBSERVERRUNNING"), MessageBoxButtons.OK, MessageBoxIcon.Warning);
            } while (i != 2);

            i = 0;

            do
            {
                i += 1;
                processArray = Process.GetProcessesByName("E3JobServerUI");
                if ((processArray == null) || (processArray.Length <= 0))
                {
                    break;
                }

                MessageBox.Show(EDUIRes.ResourceStrings.LoadString("MAIN_CLOSEJOBSERVERUI"), EDUIRes.ResourceStrings.LoadString("MAIN_JOBSERVERUIRUNNING"), MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }while (i != 2);
        }
        #endregion

        #region ShowHTMLHelp
        //FUNCTION:       ShowHTMLHelp
        //
        //DESCRIPTION:    This is used to retrieve the requested help file
        //      
        //PARAMETERS:     Control = 
        //                      A standard .NET control
        //                HelpID   
        //                      The requested topic
        //       
        /////////////////////////////////////////////////////////////////////////

        public static void ShowHTMLHelp(Control Control, string HelpID)
        {
            try
            {
                // Opens the help file named by the help manager at the topic given by HelpID, with
                // Control as the parent; any failure is shown as a non-fatal message, and no
                // exception reaches the caller.
                Help.ShowHelp(Control, objUIHelp.UIFileName, HelpID);
            }
            catch (Exception ex)
            {
                __UIError.CError g = new __UIError.CError();
                g.DisplayMessageOnly(ex, EDUIWorkflowInterfaces.ErrorStatus.NonFatal, EDUIWorkflowInterfaces.ErrorSkip.SkipCancel, EDUIWorkflowInterfaces.DisplayButtons.OK, EDUIWorkflowInterfaces.MessageBoxType.Error, EDUIWorkflowInterfaces.DefaultButton.Button1, EDUIWorkflowInterfaces.MessageAlignment.MiddleCenter);
            }
        } 
        #endregion

        #region View and Print Archived Properties
        /// <summary>
        /// Lets the user pick a saved HTML file and opens it through the shell with its associated
        /// program. Nothing opens if the dialog is cancelled or the name is blank, and errors are
        /// shown as non-fatal messages.
        /// </summary>
        public static void ViewAndPrintArchivedProperties()
        {
            try
            {
                OpenFileDialog openFileDialog1 = new OpenFileDialog();
                string sViewFile = null;
                ProcessStartInfo PSI = null;
                openFileDialog1.Filter = "HTML files(*.html)|*.htm";
                openFileDialog1.FilterIndex = 1;

                if (openFileDialog1.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                {
                    sViewFile = openFileDialog1.FileName;
                    openFileDialog1.RestoreDirectory = true;
                    openFileDialog1.Dispose();
                    openFileDialog1 = null;

                    if (string.IsNullOrEmpty(sViewFile.Trim()) == false)
                    {
                        Process PropFile = new Process();
                        PSI = new ProcessStartInfo();
                        // Only FileName is set, so the file is started through the shell's file
                        // association, which lets a document path be opened and not only an
                        // executable.
                        PSI.FileName = sViewFile;
                        PropFile.StartInfo = PSI;
                        PropFile.Start();
                    }
                }
            }
            catch (Exception ex)
            {
                __UIError.CError g = new __UIError.CError();
                g.DisplayMessageOnly(ex, EDUIWorkflowInterfaces.ErrorStatus.NonFatal, EDUIWorkflowInterfaces.ErrorSkip.SkipCancel, EDUIWorkflowInterfaces.DisplayButtons.OK, EDUIWorkflowInterfaces.MessageBoxType.Error, EDUIWorkflowInterfaces.DefaultButton.Button1, EDUIWorkflowInterfaces.MessageAlignment.MiddleCenter);
            }
        } 
        #endregion

       
        #region Import And Export

        /// <summary>
        /// Imports one or more chosen XML account files through a single AccountImportExport
        /// instance. The account, account-extension, customer and folder summaries are refreshed
        /// once, after all files have been imported.
        /// </summary>
        public static void ImportAccountfromXML()
        {
            OpenFileDialog openFileDialog1 = new OpenFileDialog();

            AccountImportExport AccountImportExport = null;
            try
            {
                openFileDialog1.Filter = "Account Files(*.xml)|*.xml";
                openFileDialog1.FilterIndex = 1;
                // Multiselect lets several files be imported in one pass; FileNames then holds
                // each chosen path.
                openFileDialog1.Multiselect = true;
                openFileDialog1.Title = "Import Account";

                if (openFileDialog1.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                {
                    System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.WaitCursor;
                    AccountImportExport = new AccountImportExport(gbl_Workflow);
                    // The loop runs inside the try, so an exception on one file stops the
                    // remaining files and the refresh calls, and the catch shows the error.
                    foreach (string FileName in openFileDialog1.FileNames)
                    {
                        if (string.IsNullOrEmpty(FileName) == false)
                            AccountImportExport.ImportAccountFromXML(FileName);
                    }

                    // The refresh calls come after the loop so that each summary reloads once,
                    // however many files were imported.
                    AccountSumMod.AccountSummary_Refresh();
                    AccountExtensionmod.AccountExtension_Refresh();
                    CustomerMod.Customer_Refresh();
                    FolderSummarymod.FolderSummary_Refresh();



                }

                System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.Default;
            }
            catch (Exception ex)
            {
                __UIError.CError g = new __UIError.CError();
                g.DisplayMessageOnly(ex, EDUIWorkflowInterfaces.ErrorStatus.NonFatal, EDUIWorkflowInterfaces.ErrorSkip.SkipCancel, EDUIWorkflowInterfaces.DisplayButtons.OK,
                    EDUIWorkflowInterfaces.MessageBoxType.Error, EDUIWorkflowInterfaces.DefaultButton.Button1, EDUIWorkflowInterfaces.MessageAlignment.MiddleCenter);
            }
            finally
            {
                // The dialog is disposed in finally, so it is released on success, on cancel and
                // on error.
                openFileDialog1.RestoreDirectory = false;
                openFileDialog1.Dispose();
                openFileDialog1 = null;
            }
        }
        #endregion



        #region ImportBatchAccounts
        public static void ImportBatchAccounts()
        {
            SelectImportFields SIF = new SelectImportFields();
        }

        /// <summary>
        /// Asks the user for an .xls batch-import file and passes its path back through
        /// strSelectedFile. Returns true only when the dialog returned OK and the name is not
        /// blank; on cancel the path is set to an empty string; on an exception the error is shown,
        /// the path is left as it was, and false is returned.
        /// </summary>
        public static bool SelectDataFile(ref string strSelectedFile)
        {
            try
            {
                OpenFileDialog OpenFileDialog1 = new OpenFileDialog();

                OpenFileDialog1.Filter = "Account Files(*.xls)|*.xls";
                OpenFileDialog1.FilterIndex = 1;
                OpenFileDialog1.Title = EDUIRes.ResourceStrings.LoadString("BATCH_IMPORT_SELECTBATCHIMPORTFILE");

                if (OpenFileDialog1.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                {
                    strSelectedFile = OpenFileDialog1.FileName;
                    OpenFileDialog1.RestoreDirectory = true;
                    OpenFileDialog1.Dispose();
                    OpenFileDialog1 = null;

                    // A name made only of spaces is still passed back in strSelectedFile, but the
                    // method returns false for it.
                    if (string.IsNullOrEmpty(strSelectedFile.Trim()) == false)
                    {
                        return true;
                    }
                    else
                    {
                        return false;
                    }
                }
                else
                {
                    strSelectedFile = "";
                    return false;
                }

            }
            catch (Exception ex)
            {
                __UIError.CError g = new __UIError.CError();
                g.DisplayMessageOnly(ex, EDUIWorkflowInterfaces.ErrorStatus.NonFatal, EDUIWorkflowInterfaces.ErrorSkip.SkipCancel, EDUIWorkflowInterfaces.DisplayButtons.OK, EDUIWorkflowInterfaces.MessageBoxType.Error, EDUIWorkflowInterfaces.DefaultButton.Button1,
                    EDUIWorkflowInterfaces.MessageAlignment.MiddleCenter);
            }

            return false;

        }
        #endregion

        /// <summary>
        /// Removes the shared tab control from the container panel once its last page has been
        /// closed. The control itself is kept in gbl_MainTabControl, so LoadMainTabControl can put
        /// it back later.
        /// </summary>
        public static void CheckMainTabControl()
        {
            if ((gbl_MainTabControl.TabPages.Count == 0) && fMainForm.pnlContainer.Contains(gbl_MainTabControl))
            {
                fMainForm.pnlContainer.Controls.Remove(gbl_MainTabControl);
            }
        }

        /// <summary>
        /// Creates the shared tab control on the first call only, then makes sure it sits in the
        /// main form's container panel. Calling it again is harmless, because both steps check
        /// first.
        /// </summary>
        public static void LoadMainTabControl()
        {
            if (gbl_MainTabControl == null)
            {
                gbl_MainTabControl = new System.Windows.Forms.TabControl();
                gbl_MainTabControl.Name = "tabControlContainer";
                gbl_MainTabControl.Dock = System.Windows.Forms.DockStyle.Fill;

                // The Click handler is attached only when the control is created; since the
                // control is never replaced, re-adding it to the panel never subscribes the
                // handler a second time.
                gbl_MainTabControl.Click += new EventHandler(GlobalTabControl_Click);
            }
            if (!fMainForm.pnlContainer.Contains(gbl_MainTabControl))
            {
                fMainForm.pnlContainer.Controls.Add(gbl_MainTabControl);
            }
        }

        /// <summary>
        /// Selects the page whose Name equals tabPageName; if no such page exists, or the tab
        /// control is not on the panel, the selection stays as it was.
        /// </summary>
        public static void ShowTabPage(string tabPageName)
        {
            int iIndex = FindTabIndex(tabPageName);
            if (iIndex > -1)
            {
                gbl_MainTabControl.SelectedIndex = iIndex;
                gbl_MainTabControl.SelectedTab = gbl_MainTabControl.TabPages[iIndex];
            }
        }

        #region Workflow Code
        /// <summary>
        /// Gets the workflow singleton on the first call, then sets its connection string and
        /// culture code; every later call replaces just these two values on the same instance.
        /// </summary>
        public static void LoadWorkflow(string sDBConnect, string sCultureCode)
        {
            if (gbl_Workflow == null)
            {
                gbl_Workflow = __UIWorkFlow.__UIWorkFlow.Instance;
                gbl_Workflow.DBConnect = sDBConnect;
                gbl_Workflow.CultureCode = sCultureCode;
            }
            else
            {
                gbl_Workflow.DBConnect = sDBConnect;
                gbl_Workflow.CultureCode = sCultureCode;
            }
        }
        #endregion

        #region Event handler
        /// <summary>
        /// Subscribes the event handlers of the summary module that belongs to the control named by
        /// str. The matching global control field must already be assigned. An unknown name does
        /// nothing. Each call adds handlers again, so calling it twice for the same control makes
        /// every handler run twice per event.
        /// </summary>
        public static void InitEventHandlers(string str)
        {

            switch (str)
            {
                case "ctlAccountSummary":
                    ctlAccountSum.ViewJobHistory += new AccountSummary.ViewJobHistoryEventHandler(AccountSumMod.AccountSummary_ViewJobHistoryEventHandler);
                    ctlAccountSum.CloseControl += new AccountSummary.CloseControlEventHandler(AccountSumMod.ctlAccountSumEvents);
                    ctlAccountSum.EditAccount += new AccountSummary.EditAccountEventHandler(AccountSumMod.AccountSummary_EditAccountEventHandler);
                    ctlAccountSum.DisplayAcctSearch += new AccountSummary.DisplayAcctSearchEventHandler(AccountSumMod.ctlAccountSumEvents);
                    ctlAccountSum.ChangePanelType += new AccountSummary.ChangePanelTypeEventHandler(AccountSumMod.ctlAccountSumEvents);
                    ctlAccountSum.PrintAccount += new AccountSummary.PrintAccountEventHandler(AccountSumMod.AccountSummary_PrintAccountEventHandler);
                    ctlAccountSum.OpenAccountsInBatchJobs += new AccountSummary.OpenAccountsInBatchJobsEventHandler(BatchJobsMod.AccountSummary_OpenAccountsInBatchJobs);
                    ctlAccountSum.ExportSelectedAccount += new AccountSummary.ExportSelectedAccountEventHandler(AccountSumMod.AccountSummary_ExportAccountEventHandler);
                    ctlAccountSum.ArchiveSelectedAccount += new AccountSummary.ArchiveSelectedAccountEventHandler(ArchiveAccountSumMod.ArchiveAccountSummary_ArchiveAccountEventHandler);
                    break;
                case "ctlArchivedAccountSummary":
                    ctlArchivedAccountSum.CloseControl += new ArchivedAccountSummary.CloseControlEventHandler(ArchiveAccountSumMod.ctlArchivedAccountSumEvents);
                    ctlArchivedAccountSum.ViewArchivedAccount += new ArchivedAccountSummary.ViewArchivedAccountEventHandler(ArchiveAccountSumMod.ArchivedAccountSummary_ViewAccountEventHandler);
                    ctlArchivedAccountSum.DisplayAcctSearch += new ArchivedAccountSummary.DisplayAcctSearchEventHandler(ArchiveAccountSumMod.ctlArchivedAccountSumEvents);
                    ctlArchivedAccountSum.RestoreSelectedAccount += new ArchivedAccountSummary.RestoreSelectedAccountEventHandler(ArchiveAccountSumMod.ArchiveAccountSummary_RestoreAccountEventHandler);
                    break;
                case "ctlJobHistory":
                    g_ctlJobHistory.CloseControl += new ctlJobHistory.CloseControlEventHandler(JobHistoryMod.ctlJobHistoryEvents);
                    break;
                case "ctlOperator":
                    g_ctlOperator.CloseControl += new ctlOperator.CloseControlEventHandler(OperatorMod.ctlOperatorEvents);
                    break;
                case "ctlCustomer":
                    g_ctlCustomer.CloseControl += new ctlCustomer.CloseControlEventHandler(CustomerMod.ctlCustomerEvents);
                    g_ctlCustomer.DisplayCustSearch += new ctlCustomer.DisplayCustSearchEventHandler(CustomerMod.ctlCustomerEvents);
                    g_ctlCustomer.CustomerChanged += new ctlCustomer.CustomerChangedEventHandler(CustomerMod.ctlCustomerEvents);
                    break;
                case "ctlJobSummary":
                    ctlJobSummary.EditJob += new JobSummary.EditJobEventHandler(JobSummarymod.ctlJobSummary_EditJob);
                    ctlJobSummary.CloseControl += new JobSummary.CloseControlEventHandler(JobSummarymod.ctlJobSummary_CloseControl);
                    ctlJobSummary.JobDelete += new JobSummary.JobDeleteEventHandler(JobSummarymod.ctlJobSummary_JobDelete);
                    ctlJobSummary.ViewJob += new JobSummary.ViewJobEventHandler(JobSummarymod.ctlJobSummary_ViewJob);
                    
                    ctlJobSummary.ViewJobHistory += new JobSummary.ViewJobHistoryEventHandler(JobSummarymod.ctlJobSummary_ViewJobHistory);
                    ctlJobSummary.DisplayJobSearch += new JobSummary.DisplayJobSearchEventHandler(JobSummarymod.ctlJobEvents);
                    break;
                case "ctlFolderSummary":
                    ctlFolderSummary.CloseControl += new FolderSummaryctl.CloseControlEventHandler(FolderSummarymod.ctlFolderSummary_CloseControl);
                    break;
                case "ctlAccountExtension":
                    ctlAccountExtension.CloseControl += new AccountExtnCtl.CloseControlEventHandler(AccountExtensionmod.ctlAccountExtension_CloseControl);
                    break;
                case "ctlBatchJob":
                    ctlBatchJob.CloseControl += new BatchJobs.CloseControlEventHandler(BatchJobsMod.ctlBatchJobsEvents);
                    ctlBatchJob.OpenSearch += new BatchJobs.OpenSearchEventHandler(BatchJobsMod.ctlBatchJobsEvents);
                    break;
                case "ctlBatchJob2":
                    ctlBatchJob2.CloseControl += new BatchJobs2.CloseControlEventHandler(BatchJobsMod.ctlBatchJobs2Events);
                    ctlBatchJob2.OpenSearch += new BatchJobs2.OpenSearchEventHandler(BatchJobsMod.ctlBatchJobs2Events);
                    break;
                case "ctlCommMonitor":
                    ctlCommMonitor.CloseControl += new CommMonitor.CloseControlEventHandler(CommMonitormod.ctlCommMonitor_CloseControl);
                    ctlCommMonitor.DisplayJobSearch += new CommMonitor.DisplayJobSearchEventHandler(CommMonitormod.ctlActiveJobEvents);
                    break;
                case "ctlUpgradeSummary":
                    ctlUpgradeSummary.CloseControl += new FirmwareUpgradeSummary.CloseControlEventHandler(FirmwareUpgradeMod.ctlFirmwareUpgradeEvents);
                    break;
            }
        }
        #endregion

        #region GlobalTabControl_Click
        /// <summary>
        /// On a click on the shared tab control, it reloads the accounts list when the selected
        /// page is named AccountSummary or JobSummary; clicks on any other page do nothing.
        /// </summary>
        public static void GlobalTabControl_Click(object sender, System.EventArgs e)
        {
            if (gbl_MainTabControl != null)
            {
                string sSelectedTab = gbl_MainTabControl.SelectedTab.Name;

                if (sSelectedTab == "AccountSummary")
                {
                    ctlAccountSum.RefreshAccounts();
                }
                else if (sSelectedTab == "JobSummary")
                {
                    ctlJobSummary.RefreshAccounts();
                }
            }
        }
        #endregion

        #region FindTabIndex
        //
        //FUNCTION:       FindTabIndex
        //
        //DESCRIPTION:    Finds if the control exists in the main tabstrip page
        //      
        //PARAMETERS:     Required:
        //                  ControlName = Name of the tab page to find
        //
        //RETURNS:        Index of the tab page, or -1 if not found

        public static int FindTabIndex(string ControlName)
        {
            int iRet = 0;
            int iCnt = 0;

            iRet = -1;

            // Returns -1 while the tab control is detached from the container panel, for example
            // after CheckMainTabControl removed it, so callers treat its leftover pages as not
            // shown.
            if (!fMainForm.pnlContainer.Contains(gbl_MainTabControl))
                return -1;

            // Returns the zero-based position of the first page with a matching Name; e.g. for
            // pages AccountSummary and JobSummary, a search for "JobSummary" returns 1, and a
            // search for any other name returns -1.
            foreach (TabPage objCtl in gbl_MainTabControl.TabPages)
            {
                if (objCtl.Name == ControlName)
                {
                    iRet = iCnt;
                    break;
                }
                iCnt += 1;
            }

            return iRet;
        }
        #endregion

        #region ControlExists
        /// <summary>
        /// Checks only the direct child controls of MyControl, not nested ones, and compares names
        /// case-sensitively. A null control gives false.
        /// </summary>
        public static bool ControlExists(Control MyControl, string ControlName)
        {

            if (MyControl != null)
            {
                foreach (Control objCtl in MyControl.Controls)
                {
                    if (objCtl.Name == ControlName)
                        return true;
                }
            }
            return false;

        }

        #endregion

        #region ReturnControlByName
        //
        //FUNCTION:       ReturnControlByName
        //
        //DESCRIPTION:    Searches the top-level controls of the main form for the requested control
        //                
        //PARAMETERS:     Required:
        //                  ControlName - String - The Name property of the control we are after
        //                  
        //                
        //RETURNS:        Returns the control or nothing
        public static Control ReturnControlByName(string ControlName)
        {
            // Searches only the direct children of the main form, so a control nested inside a
            // panel such as pnlContainer is not found; the first control with a matching Name is
            // returned, and null when there is none.
            Control objCnt = null;

            foreach (Control objFormCtl in fMainForm.Controls)
            {
                objCnt = objFormCtl;
                if (objCnt.Name == ControlName)
                {
                    return objCnt;
                }
            }

            return null;

        }
        #endregion

     

        #region LoadDeviceMap
        /// <summary>
        /// Creates the device-map loader once; later calls do nothing.
        /// </summary>
        public static void LoadDeviceMaps()
        {
            // The lock makes the null check and the assignment one step, so a synchronous call
            // racing with LoadDeviceMapsAsync cannot create two loaders; the second caller waits
            // until the first construction finishes, then finds the field set.
            lock (syncRoot)
            {
                if (gbl_MapLoader == null)
                    gbl_MapLoader = new DeviceMap.Loader.CDeviceMapLoader();
            }
        }

        public static void LoadDeviceMapsAsync()
        {
            // Queues the load to the thread pool and returns at once, so gbl_MapLoader may still
            // be null right after this call.
            ThreadPool.QueueUserWorkItem(o => { LoadDeviceMaps(); });
        }
        #endregion
    }
}
