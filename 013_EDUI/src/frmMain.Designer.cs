using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using Microsoft.VisualBasic;

namespace EDUI
{
    partial class frmMain : System.Windows.Forms.Form
    {
        #region Constructors

        public frmMain()
        {
            InitializeComponent();
            this.Font = SystemFonts.MessageBoxFont;
            SecurityExtender1 = new WinAuth.SecurityExtender();

            this.Text = EDUIRes.ResourceStrings.LoadString(Convert.ToString(this.Tag));
            LoadMenuText();

            tsbNewAccount.ToolTipText = EDUIRes.ResourceStrings.LoadString("FRMMAIN_CREATENEWACCOUNT");
            tsbAccountSummary.ToolTipText = EDUIRes.ResourceStrings.LoadString("FRMMAIN_ACCSUMM");
            tsbJobSummary.ToolTipText = EDUIRes.ResourceStrings.LoadString("FRMMAIN_JOBSUMM");
            tsbFolderSummary.ToolTipText = EDUIRes.ResourceStrings.LoadString("FRMMAIN_FOLDSUMM");
            tsbSearch.ToolTipText = EDUIRes.ResourceStrings.LoadString("FRMMAIN_SEARCH");
            tsbExit.ToolTipText = EDUIRes.ResourceStrings.LoadString("FRMMAIN_EXIT");
            tsbCustomerSummary.ToolTipText = EDUIRes.ResourceStrings.LoadString("FRMMAIN_CUSTSUMM");
            tsbBatchJobs.ToolTipText = EDUIRes.ResourceStrings.LoadString("FRMMAIN_BATCHJOB");
            tsbCommMonitor.ToolTipText = EDUIRes.ResourceStrings.LoadString("1921");

            if (Convert.ToInt32(Convert.ToSingle(Interaction.GetSetting(System.Reflection.Assembly.GetExecutingAssembly().GetName().Name, "Settings", "MainLeft", Convert.ToString(65)))) < (900))
            {
                this.Left = Convert.ToInt32(Convert.ToSingle(Interaction.GetSetting(System.Reflection.Assembly.GetExecutingAssembly().GetName().Name, "Settings", "MainLeft", Convert.ToString(65))));
                this.Top = Convert.ToInt32(Convert.ToSingle(Interaction.GetSetting(System.Reflection.Assembly.GetExecutingAssembly().GetName().Name, "Settings", "MainTop", Convert.ToString(65))));
                this.Width = Convert.ToInt32(Convert.ToSingle(Interaction.GetSetting(System.Reflection.Assembly.GetExecutingAssembly().GetName().Name, "Settings", "MainWidth", Convert.ToString(430))));
                this.Height = Convert.ToInt32(Convert.ToSingle(Interaction.GetSetting(System.Reflection.Assembly.GetExecutingAssembly().GetName().Name, "Settings", "MainHeight", Convert.ToString(430))));
            }
            // Mono does not hold a form to its MinimumSize when Width and Height are set.
            this.Size = new Size(Math.Max(this.Width, this.MinimumSize.Width), Math.Max(this.Height, this.MinimumSize.Height));

            this.mnuAccountNew.Enabled = false;
            this.mnuFileSearch.Enabled = false;
            this.mnuViewAccountSummary.Enabled = false;
            this.mnuViewCustomerSummary.Enabled = false;
            this.mnuViewFolderSummary.Enabled = false;
            this.mnuViewJobSummary.Enabled = false;
            this.mnuAccountCreator.Enabled = false;
            this.mnuManageAccounts.Enabled = false;
            this.mnuArchiveAccounts.Enabled = false;
            this.mnuAssignToFolder.Enabled = false;
            this.mnuChangePanelType.Enabled = false;
            this.mnuImportAccount.Enabled = false;
            this.mnuExportAccount.Enabled = false;
            this.mnuCompare.Enabled = false;
            this.mnuSetupExtension.Enabled = false;
            this.mnuSetupTemplateJob.Enabled = false;
            this.mnuSetupTemplatePanel.Enabled = false;
            this.mnuSetupOperator.Enabled = false;
            this.mnuSysPref.Enabled = false;
            this.mnuModemSettings.Enabled = false;
            this.mnuBatchJobs.Enabled = false;
            this.mnuBatchImport.Enabled = false;
            this.mnuCommMonitor.Enabled = false;
            this.mnuArchiveAccountSummary.Enabled = false;
            this.tsbNewAccount.Enabled = false;
            this.tsbAccountSummary.Enabled = false;
            this.tsbJobSummary.Enabled = false;
            this.tsbFolderSummary.Enabled = false;
            this.tsbSearch.Enabled = false;
            this.tsbCustomerSummary.Enabled = false;
            this.tsbBatchJobs.Enabled = false;
            this.tsbCommMonitor.Enabled = false;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }

            base.Dispose(disposing);
        }

        #endregion

        #region LoadMenuText

        private void LoadMenuText()
        {
            mnuFile.Text = EDUIRes.ResourceStrings.LoadString("FRMMAIN_FILE");
            mnuAccountNew.Text = EDUIRes.ResourceStrings.LoadString("FRMMAIN_NEWACCOUNT");
            mnuFileBar0.Text = "-";
            mnuFileSearch.Text = EDUIRes.ResourceStrings.LoadString("FRMMAIN_SEARCH");
            mnuFileLogin.Text = EDUIRes.ResourceStrings.LoadString("FRMMAIN_LOGIN");
            mnuFileBar2.Text = "-";
            mnuFileExit.Text = EDUIRes.ResourceStrings.LoadString("FRMMAIN_EXIT");
            mnuSetup.Text = EDUIRes.ResourceStrings.LoadString("FRMMAIN_SETUP");
            mnuSetupOperator.Text = EDUIRes.ResourceStrings.LoadString("FRMMAIN_OPERATOR");
            mnuSetupTemplatePanel.Text = EDUIRes.ResourceStrings.LoadString("FRMMAIN_PANELTEMP");
            mnuSetupTemplateJob.Text = EDUIRes.ResourceStrings.LoadString("FRMMAIN_JOBTEMP");
            mnuSetupBar1.Text = "-";
            mnuSetupExtension.Text = EDUIRes.ResourceStrings.LoadString("FRMMAIN_ACCNTEXTN");
            mnuSetupBar2.Text = "-";
            mnuSysPref.Text = EDUIRes.ResourceStrings.LoadString("FRMMAIN_SYSPREF");
            mnuAccountCreator.Text = EDUIRes.ResourceStrings.LoadString("FRMMAIN_ACCNTCRET");
            mnuView.Text = EDUIRes.ResourceStrings.LoadString("FRMMAIN_VIEW");
            mnuViewCustomerSummary.Text = EDUIRes.ResourceStrings.LoadString("FRMMAIN_CUSTSUMM");
            mnuViewAccountSummary.Text = EDUIRes.ResourceStrings.LoadString("FRMMAIN_ACCSUMM");
            mnuViewFolderSummary.Text = EDUIRes.ResourceStrings.LoadString("FRMMAIN_FOLDSUMM");
            mnuViewJobSummary.Text = EDUIRes.ResourceStrings.LoadString("FRMMAIN_JOBSUMM");
            mnuHelp.Text = EDUIRes.ResourceStrings.LoadString("FRMMAIN_HLP");
            mnuHelpContents.Text = EDUIRes.ResourceStrings.LoadString("FRMMAIN_CONTENT");
            mnuHelpBar0.Text = "-";
            mnuHelpAbout.Text = EDUIRes.ResourceStrings.LoadString("2115");
            mnuBatchJobs.Text = EDUIRes.ResourceStrings.LoadString("FRMMAIN_BATCHJOB");
            mnuChangePanelType.Text = "Change Panel Type";
            mnuCommMonitor.Text = EDUIRes.ResourceStrings.LoadString("1921");
            mnuTools.Text = EDUIRes.ResourceStrings.LoadString("FRMMAIN_TOOLS");
            mnuManageAccounts.Text = EDUIRes.ResourceStrings.LoadString("FRMMAIN_MANAGEACCOUNT");
            mnuImportAccount.Text = EDUIRes.ResourceStrings.LoadString("FRMMAIN_IMPORTACCOUNT");
            mnuExportAccount.Text = EDUIRes.ResourceStrings.LoadString("FRMMAIN_EXPORTACCOUNT");
            mnuBatchImport.Text = EDUIRes.ResourceStrings.LoadString("FRMMAIN_BATCHIMPORT");
            BatchProcessToolStripMenuItem.Text = EDUIRes.ResourceStrings.LoadString("BATCHJOB_MNUPROCESSING");
            mnuModemSettings.Text = EDUIRes.ResourceStrings.LoadString("FRMMAIN_MODEMSETTINGS");
            mnuChangePanelType.Text = EDUIRes.ResourceStrings.LoadString("FRMMAIN_CHANGEPANELTYPE");
            mnuArchiveAccounts.Text = EDUIRes.ResourceStrings.LoadString("ARCHIVE_MNU_ACCOUNTS");
            mnuArchiveAccountSummary.Text = EDUIRes.ResourceStrings.LoadString("ARCHIVE_MNU_ACCTSSUM");
        }

        #endregion

        #region Events

        #region Load

        private void frmMain_Load(System.Object eventSender, System.EventArgs eventArgs)
        {
			
			var appData = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData);
            appData = System.IO.Path.Combine(appData, @"TorriTec\EDUI");

            try {
                if (!System.IO.Directory.Exists(appData))
                {
                    System.IO.Directory.CreateDirectory(appData);
                }

                string fileNameWithoutExtension = System.IO.Path.GetFileNameWithoutExtension(AppDomain.CurrentDomain.FriendlyName);
                CommonObjects.LogManager.Add(new global::CommonObjects.FileLogTarget(appData, fileNameWithoutExtension, global::CommonObjects.LogLevel.Error));
				}
            catch (Exception e) {
                MessageBox.Show("frmMain_Load: " + e.Message);
					 
			}
		}

        #endregion

        #region FormClosing

        private void frmMain_FormClosing(System.Object sender, System.Windows.Forms.FormClosingEventArgs e)
        {
            try
            {
                if (WindowState == FormWindowState.Normal)
                {
                    Interaction.SaveSetting(System.Reflection.Assembly.GetExecutingAssembly().GetName().Name, "Settings", "MainLeft", Convert.ToString(this.Left));
                    Interaction.SaveSetting(System.Reflection.Assembly.GetExecutingAssembly().GetName().Name, "Settings", "MainTop", Convert.ToString(this.Top));
                    Interaction.SaveSetting(System.Reflection.Assembly.GetExecutingAssembly().GetName().Name, "Settings", "MainWidth", Convert.ToString(this.Width));
                    Interaction.SaveSetting(System.Reflection.Assembly.GetExecutingAssembly().GetName().Name, "Settings", "MainHeight", Convert.ToString(this.Height));
                }

                if (modMain.gbl_bLoggedIn)
                {
                    Cursor.Current = Cursors.WaitCursor;
                    if (!modMain.gbl_Workflow.SetLogoutTime(Convert.ToInt32(modMain.gbl_Log.PKID), DateTime.Now))
                    {
                        Interaction.MsgBox(EDUIRes.ResourceStrings.LoadString("2317") + Strings.Chr(13) + EDUIRes.ResourceStrings.LoadString("2331"), MsgBoxStyle.OkOnly);
                    }
                }
            }
            catch (Exception exc)
            {

                modMain.gbl_bLoggedIn = false;
                this.Close();
            }

        }
        #endregion

        #region Communication servers

        private static void StartCommunicationServers()
        {
            usbDeviceMonitor = new UsbDeviceMonitor();
            usbDeviceMonitor.Arrived += ConnectionArrived;
            usbDeviceMonitor.DetectDevice += usbDeviceMonitor_DetectDevice;
            usbDeviceMonitor.Removed += ConnectionRemoved;
        }

        private static void usbDeviceMonitor_DetectDevice(object sender, UsbDeviceMonitor.DetectEventArgs e)
        {
            try
            {
                e.Info = Ace.CA.CAPanel.EndDiscover(Ace.CA.CAPanel.BeginDiscover((Ace.ICommunicationChannel)e.Channel, 10000, 0, null, null));
                System.Diagnostics.Trace.WriteLine("");
            }
            catch (Exception ex)
            {
                System.Diagnostics.Trace.WriteLine(ex.Message);
                e.Info = null;
            }
        }

        private static void StopCommunicationServers()
        {
        }

        private static void ConnectionArrived(object sender, UsbDeviceMonitor.DetectEventArgs args)
        {
            try
            {
                if (args.Info != null)
                {
                    frmDiscovery frm = new frmDiscovery(args, args.Info);
                    frm.ShowDialog();
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show("Error in frmMain.ConnectionArrived: " + ex.Message);
            }
        }

        private static void ConnectionRemoved(object sender, EventArgs args)
        {
        }

        #endregion

        #region mnuFileLogin_Click

        public void mnuFileLogin_Click(System.Object eventSender, System.EventArgs eventArgs)
        {
            frmLogin frm = new frmLogin();

            if (!((frm.ShowDialog(this) == DialogResult.OK) | (modMain.gbl_bLoggedOff)))
            {
                WindowState = FormWindowState.Minimized;
            }
            frm.Close();
            frm.Dispose();

        }

        #endregion

        #region mnuFileNewFolder_Click

        public void mnuFileNewFolder_Click(System.Object eventSender, System.EventArgs eventArgs)
        {
            FolderSummarymod.DisplayFolderAdd();
        }

        #endregion

        #region mnuFileSearch_Click

        public void mnuFileSearch_Click(System.Object eventSender, System.EventArgs eventArgs)
        {
            var frm = new frmSearch2(modMain.gbl_Workflow);
            frm.ShowDialog();

            if (frm.SearchAcct > 0)
            {
                switch (frm.SearchAcct)
                {
                    case ((int)modMain.SUMMARY.SUMMARY_ACCOUNT):
                        modMain.gbl_AcctSearchCriteria = frm.SearchCriteria;
                        break;
                    case ((int)modMain.SUMMARY.SUMMARY_CUSTOMER):
                        modMain.gbl_CustSearchCriteria = frm.SearchCriteria;
                        break;
                    case ((int)modMain.SUMMARY.SUMMARY_JOB):
                        modMain.gbl_JobSearchCriteria = frm.SearchCriteria;
                        break;

                    case ((int)modMain.SUMMARY.SUMMARY_ACTIVE_JOBS):
                        modMain.gbl_ActiveJobsSearchCriteria = frm.SearchCriteria;
                        break;
                    
                    case ((int)modMain.SUMMARY.SUMMARY_ARCHIVE_ACCT):
                        modMain.gbl_ArchivedAccSearchCriteria = frm.SearchCriteria;
                        break;
                    
                    case ((int)modMain.SUMMARY.SUMMARY_ACCTXTN):
                        modMain.gbl_AcctExtensionCriteria = frm.SearchCriteria;
                        break;
                }

                ExecuteSearch(frm.SearchAcct);
            }
        }

        #endregion

        #region mnuSetupExtension_Click

        public void mnuSetupExtension_Click(System.Object eventSender, System.EventArgs eventArgs)
        {
            AccountExtensionmod.LoadAccountExtension();

        }
        #endregion

        #region mnuSetupOperator_CLick

        public void mnuSetupOperator_Click(System.Object eventSender, System.EventArgs eventArgs)
        {
            OperatorMod.LoadOperatorControl();
        }
        #endregion

        #region mnuViewAccountSummary_CLick

        public void mnuViewAccountSummary_Click(System.Object eventSender, System.EventArgs eventArgs)
        {
            AccountSumMod.LoadAccountSummary();
        }
        #endregion

        #region mnuViewUpgradeSummary_CLick

        public void mnuViewUpgradeSummary_Click(System.Object eventSender, System.EventArgs eventArgs)
        {
            FirmwareUpgradeMod.LoadFirmwareUpgradeSummary();
        }
        #endregion

        #region mnuViewCustomerSummary_CLick

        public void mnuViewCustomerSummary_Click(System.Object eventSender, System.EventArgs eventArgs)
        {
            CustomerMod.LoadCustomer();
        }
        #endregion

        #region mnuViewFolderSummary_Click

        public void mnuViewFolderSummary_Click(System.Object eventSender, System.EventArgs eventArgs)
        {
            FolderSummarymod.LoadFolderSummary(false);
        }
        #endregion

        #region mnuViewJobSummary_Click

        public void mnuViewJobSummary_Click(System.Object eventSender, System.EventArgs eventArgs)
        {
            JobSummarymod.LoadJobSummary();
        }
        #endregion

        #region mnuHelpAbout_Click

        public void mnuHelpAbout_Click(System.Object eventSender, System.EventArgs eventArgs)
        {
            frmAbout frm = new frmAbout(modMain.gbl_Workflow);
            frm.ShowDialog(this);
        }

        #endregion

        #region ExecuteSearch

        public void ExecuteSearch(int AccountType)
        {
            Cursor.Current = Cursors.WaitCursor;
            switch (AccountType)
            {
                case ((int)modMain.SUMMARY.SUMMARY_ACCOUNT):
                    mnuViewAccountSummary_Click(this.mnuViewAccountSummary, new EventArgs());
                    break;
                case ((int)modMain.SUMMARY.SUMMARY_CUSTOMER):
                    mnuViewCustomerSummary_Click(this.mnuViewCustomerSummary, new EventArgs());
                    break;
                case ((int)modMain.SUMMARY.SUMMARY_JOB):
                    mnuViewJobSummary_Click(this.mnuViewJobSummary, new EventArgs());
                    break;
                case ((int)modMain.SUMMARY.SUMMARY_ACTIVE_JOBS):
                    mnuCommMonitor_Click(this.mnuCommMonitor, new EventArgs());
                    break;
                case ((int)modMain.SUMMARY.SUMMARY_ARCHIVE_ACCT):
                    mnuArchiveAccountSummary_Click(this.mnuArchiveAccountSummary, new System.EventArgs());
                    break;
                case ((int)modMain.SUMMARY.SUMMARY_ACCTXTN):
                    mnuSetupExtension_Click(this.mnuSetupExtension, new EventArgs());
                    break;
            }
            Cursor.Current = Cursors.Default;
        }

        #endregion

        #region HTML HELP - Help file menus

        private void mnuHelpSearchForHelpOn_Click()
        {

        }

        public void mnuHelpContents_Click(System.Object eventSender, System.EventArgs eventArgs)
        {
            modMain.ShowHTMLHelp(this, "EDUI\\User_Interface_Overview.htm");

        }
        #endregion

        #region mnuFileExit_Click

        public void mnuFileExit_Click(System.Object eventSender, System.EventArgs eventArgs)
        {
            if (MessageBox.Show(this, "      " + EDUIRes.ResourceStrings.LoadString("2320") + "            ", EDUIRes.ResourceStrings.LoadString("2321"), MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button2) == DialogResult.Yes)
            {
                if (!bCancelExit)
                {
                    this.Close();
                }
                bCancelExit = false;
            }

        }
        #endregion

        #region MAKELANGID

        public int MAKELANGID(short usPrimaryLanguage, short usSubLanguage)
        {

            return Convert.ToInt32((usSubLanguage * 1024) | usPrimaryLanguage);
        }
        #endregion

        #endregion // EVENTS

        private void tsbAccountSummary_Click(object sender, EventArgs e)
        {
            mnuViewAccountSummary_Click(this.mnuViewAccountSummary, new EventArgs());
        }

        private void tsbFirmwareUpgrade_Click(object sender, EventArgs e)
        {
            mnuViewUpgradeSummary_Click(this.mnuViewUpgradeSummary, new EventArgs());
        }

        private void tsbJobSummary_Click(object sender, EventArgs e)
        {
            mnuViewJobSummary_Click(this.mnuViewJobSummary, new EventArgs());
        }

        private void tsbCustomerSummary_Click(object sender, EventArgs e)
        {
            mnuViewCustomerSummary_Click(this.mnuViewCustomerSummary, new EventArgs());
        }

        private void tsbFolderSummary_Click(object sender, EventArgs e)
        {
            mnuViewFolderSummary_Click(this.mnuViewFolderSummary, new EventArgs());
        }
        private void tsbExit_Click(object sender, EventArgs e)
        {
            mnuFileExit_Click(this.mnuFileExit, new EventArgs());
        }

        private void tsbSearch_Click(object sender, EventArgs e)
        {
            mnuFileSearch_Click(this.mnuFileSearch, new EventArgs());
        }

        private void tsbNewAccount_Click(object sender, EventArgs e)
        {
            mnuAccountNew_Click(this.mnuAccountNew, new EventArgs());
        }

        private void tsbBatchJobs_Click(object sender, EventArgs e)
        {
            mnuBatchJobs_Click(this.mnuBatchJobs, new EventArgs());
        }

        private void tsbCommMonitor_Click(object sender, EventArgs e)
        {
            mnuCommMonitor_Click(this.mnuCommMonitor, new EventArgs());
        }

        private void mnuPanelEditScreen_Click(object sender, EventArgs e)
        {
        }

        #region Panel and job templates

        internal void CreatePanelMenus(PanelDefinition.IPanelDefinitions iPanelDefs)
        {
            SortedDictionary<string, string> panelNames = new SortedDictionary<string, string>();

            foreach (PanelDefinition.IPanelDefinition panelDef in iPanelDefs)
            {
                panelNames.Add(panelDef.Name, panelDef.ObjectID);
            }

            foreach (string panelName in panelNames.Keys)
            {
                PanelDefinition.IPanelDefinition panelDef = (PanelDefinition.IPanelDefinition)iPanelDefs[panelNames[panelName]];
                mnuSetupTemplatePanel.DropDownItems.Add(new PDOUI.CPanelDefToolStripItem(panelDef, PanelTemplates_Click));
                mnuSetupTemplateJob.DropDownItems.Add(new PDOUI.CPanelDefToolStripItem(panelDef, JobTemplates_Click));
                mnuSetupTemplateJob.DropDownItems[mnuSetupTemplateJob.DropDownItems.Count - 1].Enabled = false;
            }
        }

        internal void CreatePanelMenus(PanelDefinition2.CDeviceDefinitions panelDefs)
        {
            foreach (PanelDefinition2.CDeviceDefinition deviceDef in panelDefs)
            {
                mnuSetupTemplatePanel.DropDownItems.Add(new PDOUI2.CPanelDefToolStripItem(deviceDef, PanelTemplates_Click));
                mnuSetupTemplateJob.DropDownItems.Add(new PDOUI2.CPanelDefToolStripItem(deviceDef, JobTemplates_Click));
            }
        }

        private void PanelTemplates_Click(object sender, EventArgs e)
        {
            if (sender is PDOUI.CPanelDefToolStripItem)
            {
                PDOUI.CPanelDefToolStripItem item = (PDOUI.CPanelDefToolStripItem)sender;
                PanelTemplateMod.LoadPanelTemplateControl(modMain.gbl_Workflow, item.PanelDefinition);
                return;
            }

            if (sender is PDOUI2.CPanelDefToolStripItem)
            {
                PanelTemplateMod.LoadPanelTemplateControl((sender as PDOUI2.CPanelDefToolStripItem).DeviceDefinition);
            }
        }

        private void JobTemplates_Click(object sender, EventArgs e)
        {
            if (sender is PDOUI.CPanelDefToolStripItem)
            {
                PDOUI.CPanelDefToolStripItem item = (PDOUI.CPanelDefToolStripItem)sender;
                JobTemplateMod.LoadJobTemplateControl(modMain.gbl_Workflow, item.PanelDefinition);
                return;
            }

            if (sender is PDOUI2.CPanelDefToolStripItem)
            {
                PDOUI2.CPanelDefToolStripItem item2 = (PDOUI2.CPanelDefToolStripItem)sender;
                JobTemplateMod.LoadJobTemplateControl2(modMain.gbl_Workflow, item2.DeviceDefinition);
            }
        }

        #endregion

        #region Menu handlers

        private void mnuSysPrefs_Click(object sender, EventArgs e)
        {
            using (frmPreferences frm = new frmPreferences())
            {
                frm.ShowDialog(this);
            }
        }

        private void mnuAccountNew_Click(object sender, EventArgs e)
        {
            frmAccountNew2 frm = new frmAccountNew2(modMain.gbl_Workflow);
            frm.ShowDialog();
            AccountSumMod.AccountSummary_Refresh();
        }

        private void mnuAccountCreator_Click(object sender, EventArgs e)
        {
            AccountSheet sheet = new AccountSheet(modMain.gbl_Workflow);
            sheet.ShowDialog();
        }

        private void mnuCommMonitor_Click(object sender, EventArgs e)
        {
            CommMonitormod.LoadCommMonitorSummary();
        }

        private void mnuViewArchivedEvents_Click(object sender, EventArgs e)
        {
            modMain.ViewAndPrintArchivedProperties();
        }

        private void mnuExportAccount_Click(object sender, EventArgs e)
        {
            AccountSumMod.ExportSelectedAccount();
        }

        private void mnuImportAccount_Click(object sender, EventArgs e)
        {
            modMain.ImportAccountfromXML();
        }

        private void mnuModemSettings_Click(object sender, EventArgs e)
        {
            DetectFifoSettings();

            try
            {
                CommonObjects.CommunicatorSetting communicatorSetting = new CommonObjects.CommunicatorSetting();
                communicatorSetting.SessionSettings = global::EDUIConfig.EDUIConfigManager.EDUIConfig.CommunicatorSetting;

                using (E4CommServer.frmCommunicationSettings frm = new E4CommServer.frmCommunicationSettings(communicatorSetting, (CommonObjects.CommServerSettings)null, (E4CommServer.Communicator)modMain.gbl_Communicator, true))
                {
                    if (frm.ShowDialog(this) == DialogResult.OK)
                    {
                        global::EDUIConfig.EDUIConfigManager.EDUIConfig.CommunicatorSetting = frm.CommunicatorSetting.SessionSettings;
                        global::EDUIConfig.EDUIConfigManager.EDUIConfig.SaveSettings();
                    }
                }
            }
            catch (Exception ex)
            {
                new __UIError.CError().AddErrorToEventLog(ex.Source, ex,
                    EDUIWorkflowInterfaces.ErrorStatus.Error,
                    EDUIWorkflowInterfaces.ErrorSkip.NoSkip,
                    EDUIWorkflowInterfaces.DisplayButtons.OKOnly,
                    EDUIWorkflowInterfaces.MessageBoxType.Critical,
                    EDUIWorkflowInterfaces.DefaultButton.Button1,
                    EDUIWorkflowInterfaces.MessageAlignment.Left);
            }
        }

        public static void DetectFifoSettings()
        {
            try
            {
                System.Management.ManagementClass serialPorts = new System.Management.ManagementClass("/root/cimv2:Win32_SerialPort");

                foreach (System.Management.ManagementObject port in serialPorts.GetInstances())
                {
                    string deviceId = port.Properties["DeviceID"].Value.ToString();
                    Microsoft.Win32.RegistryKey enumKey = Microsoft.Win32.Registry.LocalMachine.OpenSubKey("SYSTEM\\CurrentControlSet\\Enum\\" + port.Properties["PNPDeviceID"].Value.ToString());

                    if (enumKey != null)
                    {
                        bool bFifoDisabled = false;
                        string serviceName = enumKey.GetValue("Service", "").ToString();

                        Microsoft.Win32.RegistryKey parametersKey = enumKey.OpenSubKey("Device Parameters");
                        if (parametersKey != null && Convert.ToInt32(parametersKey.GetValue("ForceFifoEnable", 1)) == 0)
                        {
                            bFifoDisabled = true;
                        }

                        Microsoft.Win32.RegistryKey serviceKey = Microsoft.Win32.Registry.LocalMachine.OpenSubKey("SYSTEM\\CurrentControlSet\\Services\\" + serviceName);
                        if (serviceKey != null && Convert.ToInt32(serviceKey.GetValue("ForceFifoEnable", 1)) == 0)
                        {
                            bFifoDisabled = true;
                        }

                        if (bFifoDisabled)
                        {
                            MessageBox.Show(string.Format("Warning:  FIFO is not enabled for {0}.   FIFO must be enabled for best results.", deviceId), "FIFO", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show("Error detecting COM port FIFO settings." + Environment.NewLine + ex.Message, Application.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Hand);
            }
        }

        #endregion

        #region Import sensors

        private void ImportSensorsToolStripMenuItem_Click(object sender, EventArgs e)
        {
            OpenFileDialog dlgOpen = new OpenFileDialog();
            EDUIWorkflowInterfaces.IPanelAccount account;
            bool bInvalidSensorId = false;

            if (modMain.gbl_MainTabControl == null
                || modMain.gbl_MainTabControl.SelectedTab == null
                || modMain.gbl_MainTabControl.SelectedTab.Name != "AccountSummary")
            {
                MessageBox.Show(EDUIRes.ResourceStrings.LoadString("SENSOR_IMPORT_2"), EDUIRes.ResourceStrings.LoadString("SENSOR_IMPORT_1"), MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                return;
            }

            if (modMain.ctlAccountSum.lvAccountSummary.SelectedRows.Count != 1)
            {
                MessageBox.Show(EDUIRes.ResourceStrings.LoadString("SENSOR_IMPORT_3"), EDUIRes.ResourceStrings.LoadString("SENSOR_IMPORT_1"), MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                return;
            }

            account = modMain.ctlAccountSum.GetSelectedAccount();
            int panelType = ((EDUIWorkflowInterfaces.IDeviceType)account.Panel.Type).ID;

            if (panelType != 50 && panelType != 51 && panelType != 90)
            {
                MessageBox.Show(EDUIRes.ResourceStrings.LoadString("SENSOR_IMPORT_4"), EDUIRes.ResourceStrings.LoadString("SENSOR_IMPORT_1"), MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                return;
            }

            try
            {
                dlgOpen.InitialDirectory = System.IO.Directory.GetCurrentDirectory();
                dlgOpen.Filter = "xml files (*.xml)|Sensors*.xml";
                dlgOpen.FilterIndex = 1;

                if (dlgOpen.ShowDialog() != DialogResult.OK)
                {
                    return;
                }

                Cursor.Current = Cursors.WaitCursor;
                System.IO.Stream stream = dlgOpen.OpenFile();
                if (stream == null)
                {
                    return;
                }

                Sensors sensors;
                System.Xml.XmlReaderSettings readerSettings = new System.Xml.XmlReaderSettings();
                readerSettings.DtdProcessing = System.Xml.DtdProcessing.Prohibit;
                readerSettings.XmlResolver = null;
                using (System.Xml.XmlReader reader = System.Xml.XmlReader.Create(stream, readerSettings))
                {
                    System.Xml.Serialization.XmlSerializer serializer = new System.Xml.Serialization.XmlSerializer(typeof(Sensors));
                    sensors = (Sensors)serializer.Deserialize(reader);
                }
                stream.Close();

                if (account.Panel.PanelDetails != null)
                {
                    modMain.gbl_Workflow.ReleasePanelDetails(account.Panel.PanelDetails);
                    account.Panel.PanelDetails = null;
                    account.Panel.ClearDetails();
                }

                account.Panel.PanelDetails = modMain.gbl_Workflow.CreatePanelDetails(panelType.ToString());
                modMain.gbl_Workflow.GetAccount(account);

                PanelDefinition.IObjectInstanceArray sensorArray = (PanelDefinition.IObjectInstanceArray)account.Panel.PanelDetails[account.Panel.FullObjectID + ".36()"];
                PanelDefinition.IObjectInstanceArray tokenArray = (PanelDefinition.IObjectInstanceArray)account.Panel.PanelDetails[account.Panel.FullObjectID + ".37()"];
                PanelDefinition.IObjectInstances fields;
                object enumValue;
                int index = 0;

                // Sensor settings
                foreach (Sensor sensor in sensors.Items)
                {
                    if (index > sensorArray.UpperBound)
                    {
                        break;
                    }

                    fields = sensorArray[index].SimpleDescendents;
                    if (fields != null && sensor.SensorProgrammed.ToLower() == "true")
                    {
                        fields[0].Value = true;

                        if (fields[1].Restrictions.Restriction.Type == PanelDefinition.RESTRICTION_TYPE.RESTRICTION_ENUMERATION)
                        {
                            enumValue = ((PanelDefinition.IEnumeratedType)fields[1].Restrictions.Restriction).GetValueFromName(sensor.SensorGroup);
                            if (enumValue == null)
                            {
                                fields[1].Value = 255;
                            }
                            else
                            {
                                fields[1].Value = GetByteValue(enumValue, "SensorGroup");
                            }
                        }

                        switch (panelType)
                        {
                            case 51:
                                if (fields[4].Restrictions.Restriction.Type == PanelDefinition.RESTRICTION_TYPE.RESTRICTION_ENUMERATION)
                                {
                                    enumValue = ((PanelDefinition.IEnumeratedType)fields[4].Restrictions.Restriction).GetValueFromName(sensor.AlarmInput);
                                    if (enumValue == null)
                                    {
                                        fields[4].Value = 0;
                                    }
                                    else
                                    {
                                        fields[4].Value = GetByteValue(enumValue, "AlarmInput");
                                    }
                                }
                                if (fields[3].Restrictions.Restriction.Type == PanelDefinition.RESTRICTION_TYPE.RESTRICTION_ENUMERATION)
                                {
                                    enumValue = ((PanelDefinition.IEnumeratedType)fields[3].Restrictions.Restriction).GetValueFromName(sensor.X10Unit);
                                    if (enumValue == null)
                                    {
                                        fields[3].Value = 255;
                                    }
                                    else
                                    {
                                        fields[3].Value = GetByteValue(enumValue, "X10Unit");
                                    }
                                }
                                break;

                            case 65:
                            case 90:
                                if (fields[3].Restrictions.Restriction.Type == PanelDefinition.RESTRICTION_TYPE.RESTRICTION_ENUMERATION)
                                {
                                    enumValue = ((PanelDefinition.IEnumeratedType)fields[3].Restrictions.Restriction).GetValueFromName(sensor.X10Unit);
                                    if (enumValue == null)
                                    {
                                        fields[3].Value = 0;
                                    }
                                    else
                                    {
                                        fields[3].Value = GetByteValue(enumValue, "X10Unit");
                                    }
                                }
                                break;
                        }

                        if (fields[2].Validate(sensor.SensorID))
                        {
                            fields[2].Value = sensor.SensorID;
                        }
                        else
                        {
                            bInvalidSensorId = true;
                        }
                    }

                    index++;
                }

                // Sensor text tokens
                index = 0;
                PanelDefinition.IEnumeratedType tokenEnum = null;
                PanelDefinition.IEnumeratedType token1Enum = null;
                PanelDefinition.IEnumeratedType token2Enum = null;
                PanelDefinition.IEnumeratedType token3Enum = null;
                PanelDefinition.IEnumeratedType token4Enum = null;

                switch (panelType)
                {
                    case 50:
                    case 51:
                        tokenEnum = (PanelDefinition.IEnumeratedType)tokenArray[0].SimpleDescendents[0].Restrictions.Restriction;
                        break;

                    case 65:
                    case 90:
                        token1Enum = (PanelDefinition.IEnumeratedType)tokenArray[0].SimpleDescendents[0].Restrictions.Restriction;
                        token2Enum = (PanelDefinition.IEnumeratedType)tokenArray[0].SimpleDescendents[1].Restrictions.Restriction;
                        token3Enum = (PanelDefinition.IEnumeratedType)tokenArray[0].SimpleDescendents[2].Restrictions.Restriction;
                        token4Enum = (PanelDefinition.IEnumeratedType)tokenArray[0].SimpleDescendents[3].Restrictions.Restriction;
                        break;
                }

                foreach (Sensor sensor in sensors.Items)
                {
                    if (index > sensorArray.UpperBound)
                    {
                        break;
                    }

                    fields = tokenArray[index].SimpleDescendents;
                    if (fields != null)
                    {
                        switch (panelType)
                        {
                            case 50:
                            case 51:
                                fields[0].Value = GetSensorTextValue(tokenEnum, sensor.Token_1, panelType);
                                fields[1].Value = GetSensorTextValue(tokenEnum, sensor.Token_2, panelType);
                                fields[2].Value = GetSensorTextValue(tokenEnum, sensor.Token_11, panelType);
                                fields[3].Value = GetSensorTextValue(tokenEnum, sensor.Token_12, panelType);
                                fields[4].Value = GetSensorTextValue(tokenEnum, sensor.Token_13, panelType);
                                fields[5].Value = GetSensorTextValue(tokenEnum, sensor.Token_14, panelType);
                                fields[6].Value = GetSensorTextValue(tokenEnum, sensor.Token_15, panelType);
                                fields[7].Value = GetSensorTextValue(tokenEnum, sensor.Token_16, panelType);
                                fields[8].Value = GetSensorTextValue(tokenEnum, sensor.Token_3, panelType);
                                fields[9].Value = GetSensorTextValue(tokenEnum, sensor.Token_4, panelType);
                                fields[10].Value = GetSensorTextValue(tokenEnum, sensor.Token_5, panelType);
                                fields[11].Value = GetSensorTextValue(tokenEnum, sensor.Token_6, panelType);
                                fields[12].Value = GetSensorTextValue(tokenEnum, sensor.Token_7, panelType);
                                fields[13].Value = GetSensorTextValue(tokenEnum, sensor.Token_8, panelType);
                                fields[14].Value = GetSensorTextValue(tokenEnum, sensor.Token_9, panelType);
                                fields[15].Value = GetSensorTextValue(tokenEnum, sensor.Token_10, panelType);
                                break;

                            case 65:
                            case 90:
                                fields[0].Value = GetSensorTextValue(token1Enum, sensor.Token_1, panelType);
                                fields[1].Value = GetSensorTextValue(token2Enum, sensor.Token_2, panelType);
                                fields[2].Value = GetSensorTextValue(token3Enum, sensor.Token_3, panelType);
                                fields[3].Value = GetSensorTextValue(token4Enum, sensor.Token_4, panelType);
                                break;
                        }

                        index++;
                    }
                }

                // Clear the remaining sensors
                for (; index <= sensorArray.UpperBound; index++)
                {
                    PanelDefinition.IObjectInstance sensorEntry = sensorArray[index];

                    switch (panelType)
                    {
                        case 50:
                        case 51:
                            sensorEntry.SimpleDescendents[0].Value = false;
                            sensorEntry.SimpleDescendents[1].Value = (byte)255;
                            sensorEntry.SimpleDescendents[2].Value = "";
                            sensorEntry.SimpleDescendents[3].Value = (byte)255;
                            sensorEntry.SimpleDescendents[4].Value = (byte)0;
                            break;

                        case 65:
                        case 90:
                            sensorEntry.SimpleDescendents[0].Value = false;
                            sensorEntry.SimpleDescendents[1].Value = (byte)255;
                            sensorEntry.SimpleDescendents[2].Value = "";
                            sensorEntry.SimpleDescendents[3].Value = (byte)255;
                            break;
                    }

                    PanelDefinition.IObjectInstance tokenEntry = tokenArray[index];
                    for (int token = 0; token <= tokenEntry.SimpleDescendents.ObjectCount - 1; token++)
                    {
                        switch (panelType)
                        {
                            case 50:
                            case 51:
                                tokenEntry.SimpleDescendents[token].Value = (byte)255;
                                break;

                            case 65:
                            case 90:
                                tokenEntry.SimpleDescendents[token].Value = (byte)0;
                                break;
                        }
                    }
                }

                if (bInvalidSensorId)
                {
                    MessageBox.Show(EDUIRes.ResourceStrings.LoadString("SENSOR_IMPORT_11"), EDUIRes.ResourceStrings.LoadString("SENSOR_IMPORT_1"), MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                }
                else if (account.Panel.PanelDetails.Properties.IsDirty)
                {
                    if (modMain.gbl_Workflow.ChangeAccount(account))
                    {
                        MessageBox.Show(EDUIRes.ResourceStrings.LoadString("SENSOR_IMPORT_8"), EDUIRes.ResourceStrings.LoadString("SENSOR_IMPORT_1"), MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                    }
                    else
                    {
                        MessageBox.Show(EDUIRes.ResourceStrings.LoadString("SENSOR_IMPORT_7"), EDUIRes.ResourceStrings.LoadString("SENSOR_IMPORT_1"), MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                    }
                }
                else
                {
                    MessageBox.Show(EDUIRes.ResourceStrings.LoadString("SENSOR_IMPORT_9"), EDUIRes.ResourceStrings.LoadString("SENSOR_IMPORT_1"), MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                }

                if (account.Panel.PanelDetails != null)
                {
                    modMain.gbl_Workflow.ReleasePanelDetails(account.Panel.PanelDetails);
                    account.Panel.PanelDetails = null;
                    account.Panel.ClearDetails();
                }

                Cursor.Current = Cursors.Default;
            }
            catch (Exception ex)
            {
                MessageBox.Show(EDUIRes.ResourceStrings.LoadString("SENSOR_IMPORT_10") + ex.Message, EDUIRes.ResourceStrings.LoadString("SENSOR_IMPORT_1"), MessageBoxButtons.OK, MessageBoxIcon.Exclamation);

                if (account.Panel.PanelDetails != null)
                {
                    modMain.gbl_Workflow.ReleasePanelDetails(account.Panel.PanelDetails);
                    account.Panel.ClearDetails();
                }

                Cursor.Current = Cursors.Default;
            }
        }

        private byte GetByteValue(object o, string prop)
        {
            try
            {
                return Convert.ToByte(o);
            }
            catch (Exception)
            {
                switch (prop)
                {
                    case "SensorGroup":
                        return 255;
                    case "X10Unit":
                        return 255;
                    case "AlarmInput":
                        return 0;
                    default:
                        return 0;
                }
            }
        }

        private byte GetSensorTextValue(PanelDefinition.IEnumeratedType iEnum, string str, int iPanelType)
        {
            byte result = 0;
            object value = iEnum.GetValueFromName(str);

            if (value == null)
            {
                switch (iPanelType)
                {
                    case 50:
                    case 51:
                        result = 255;
                        break;
                    default:
                        result = 0;
                        break;
                }
            }
            else
            {
                result = Convert.ToByte(value);
            }

            return result;
        }

        #endregion

        #region Batch and archive

        private void mnuBatchJobs_Click(object sender, EventArgs e)
        {
            if (modMain.ControlExists(modMain.gbl_MainTabControl, "AccountSummary"))
            {
                if (modMain.gbl_MainTabControl.Controls.Contains(modMain.tabPageBatchJobs))
                {
                    MessageBox.Show(EDUIRes.ResourceStrings.LoadString("DLG_BATCHJOBSALREADYOPEN"), EDUIRes.ResourceStrings.LoadString("FRMACCSUM_OPENBATCHJOBS"), MessageBoxButtons.OK, MessageBoxIcon.Hand);
                    return;
                }
                modMain.ctlAccountSum.tsmBatchJobs_Click(this, e);
                return;
            }

            MessageBox.Show(EDUIRes.ResourceStrings.LoadString("DLG_BATCHJOBS_SELECTACCOUNTS"), EDUIRes.ResourceStrings.LoadString("FRMACCSUM_OPENBATCHJOBS"), MessageBoxButtons.OK, MessageBoxIcon.Hand);
        }

        private void mnuBatchImport_Click(object sender, EventArgs e)
        {
            modMain.LoadMainTabControl();
            if (modMain.gbl_MainTabControl.Controls.Contains(modMain.tabPageBatchJobs))
            {
                MessageBox.Show(EDUIRes.ResourceStrings.LoadString("DLG_BATCHJOBSALREADYOPEN"), EDUIRes.ResourceStrings.LoadString("FRMACCSUM_OPENBATCHJOBS"), MessageBoxButtons.OK, MessageBoxIcon.Hand);
                return;
            }
            modMain.ImportBatchAccounts();
        }

        private void mnuArchiveAccountSummary_Click(object sender, EventArgs e)
        {
            ArchiveAccountSumMod.LoadArchivedAccountSummary();
        }

        private void mnuRestore_Click(object sender, EventArgs e)
        {
            ArchiveAccountSumMod.RestoreSelectedArchivedAccount();
        }

        private void mnuChangePanelType_Click(object sender, EventArgs e)
        {
            AccountSumMod.LoadPanelType();
        }

        private void mnuArchiveAccounts_Click(object sender, EventArgs e)
        {
            ArchiveAccountSumMod.ArchiveSelectedAccount();
        }

        private void mnuAssignToFolder_Click(object sender, EventArgs e)
        {
            AccountSumMod.AssignToFolder(sender, e);
        }

        private void CompareToolStripMenuItem_Click(object sender, EventArgs e)
        {
            AccountSumMod.CompareAccounts();
        }

        #endregion

        private void cloudRegistrationToolStripMenuItem_Click(object sender, EventArgs e)
        {
            if (!__UIWorkFlow.__UIWorkFlow.Instance.GetLoginOperator().UserRights.Contains("1"))
            {
                MessageBox.Show(this, EDUIRes.ResourceStrings.LoadString("FRM_MAIN_NOT_AUTHORIZED"), Application.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                return;
            }

            using (frmCloudRegistration frm = new frmCloudRegistration())
            {
                frm.ShowDialog(this);
            }
        }

        private void remoteUpgradeToolStripMenuItem_Click(object sender, EventArgs e)
        {
            if (modMain.ControlExists(modMain.gbl_MainTabControl, "AccountSummary"))
            {
                modMain.ctlAccountSum.remoteUpgradeToolStripMenuItem_Click(sender, e);
            }
        }

        #region variables

        private bool bCancelExit = false;
        #endregion
    }
}
