/*
 * Declares the main window's controls and builds them. InitializeComponent creates the menu bar,
 * toolbar, status bar and container panel, nests the menu items, and wires each Click to a handler
 * in the form's other part. The constructor calls it first. It then replaces most placeholder
 * texts set here with resource strings, disables most commands, and restores the saved window
 * bounds.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.IO.Ports;
using System.Windows.Forms;
using System.Xml.Serialization;
using Microsoft.VisualBasic;
using EDUIWorkflowInterfaces;
using PanelDefinition;
using PanelDefinition2;
using EDUIConfig;
using Microsoft.Win32;
using CommonObjects;

namespace EDUI
{
    public partial class frmMain : System.Windows.Forms.Form
    {
    

        #region TOOLBAR

        internal ToolStripSeparator ToolStripSeparator5;

        internal ToolStripButton tsbExit;

        internal ToolStripButton tsbCommMonitor;

        internal ToolStripButton tsbBatchJobs;

        internal ToolStripSeparator ToolStripSeparator4;

        internal ToolStripButton tsbSearch;

        internal ToolStripSeparator ToolStripSeparator3;

        internal ToolStripButton tsbCustomerSummary;

        internal ToolStripButton tsbFolderSummary;

        internal ToolStripButton tsbJobSummary;

        internal ToolStripButton tsbAccountSummary;

        internal ToolStripSeparator ToolStripSeparator1;

        internal ToolStripButton tsbNewAccount;

        internal ToolStrip tsToolBar;
        #endregion // TOOLBAR

        internal StatusBar sbStatusBar;
        internal StatusBarPanel StatusBarPanel1;
        internal StatusBarPanel StatusBarPanel2;
        internal StatusBarPanel StatusBarPanel3;
        internal StatusBarPanel StatusBarPanel4;
        internal StatusBarPanel StatusBarPanel5;
        /// <summary>
        /// InitializeComponent does not create this; the constructor assigns it right after that
        /// call.
        /// </summary>
        internal WinAuth.SecurityExtender SecurityExtender1;
       
        /// <summary>
        /// Docked Fill, so it takes whatever area the menu, toolbar and status bar leave free.
        /// </summary>
        internal Panel pnlContainer;
        private ToolTip toolTip1;
        /// <summary>
        /// Owns toolTip1 and imageList1, which are created with it; Dispose releases them through
        /// this container.
        /// </summary>
        private System.ComponentModel.IContainer components;
        /// <summary>
        /// Static, so every frmMain shares one monitor; StartCommunicationServers creates it and
        /// hooks the static Arrived, DetectDevice and Removed handlers.
        /// </summary>
        private static UsbDeviceMonitor usbDeviceMonitor;
       
        #region MENUS

        #region FILE

        /// <summary>
        /// Set as the form's MainMenuStrip, so its item shortcuts (F2, F3, F4, Ctrl+E) are
        /// processed from anywhere in the window.
        /// </summary>
        public MenuStrip mainMenu1;

        public ToolStripMenuItem mnuFile;

        public ToolStripMenuItem mnuAccountNew;

        internal ToolStripSeparator mnuFileBar0;

        public ToolStripMenuItem mnuFileSearch;

        internal ToolStripSeparator mnuFileBar2;

        public ToolStripMenuItem mnuFileLogin;

        internal ToolStripSeparator mnuFileBar3;

       

        public ToolStripMenuItem mnuFileExit;
        #endregion // FILE

        #region SETUP

        public ToolStripMenuItem mnuSetup;

        internal ToolStripMenuItem mnuSetupOperator;

        internal ToolStripSeparator mnuSetupBar0;

        /// <summary>
        /// Starts with no items; CreatePanelMenus adds one entry per panel or device definition at
        /// run time, here and in mnuSetupTemplateJob.
        /// </summary>
        public ToolStripMenuItem mnuSetupTemplatePanel;

        public ToolStripMenuItem mnuSetupTemplateJob;

        internal ToolStripSeparator mnuSetupBar1;

        
        public ToolStripMenuItem mnuSetupExtension;

        internal ToolStripSeparator mnuSetupBar2;
        
        internal ToolStripMenuItem mnuAccountCreator;

        internal ToolStripSeparator mnuSetupBar3;
        
        private ToolStripMenuItem cloudRegistrationToolStripMenuItem;
        private ToolStripSeparator toolStripMenuItem1;

        internal ToolStripMenuItem mnuModemSettings;

        internal ToolStripMenuItem mnuSysPref;

        #endregion // SETUP

        #region VIEW

        public ToolStripMenuItem mnuView;

        public ToolStripMenuItem mnuViewCustomerSummary;

        public ToolStripMenuItem mnuViewAccountSummary;

        public ToolStripMenuItem mnuViewJobSummary;

        public ToolStripMenuItem mnuViewUpgradeSummary;

        internal ToolStripMenuItem mnuCommMonitor;

        public ToolStripMenuItem mnuViewFolderSummary;

        internal ToolStripMenuItem mnuArchiveAccountSummary;
        #endregion // VIEW

        #region Tools

        internal ToolStripMenuItem mnuTools;

        internal ToolStripMenuItem mnuManageAccounts;

        internal ToolStripMenuItem mnuArchiveAccounts;

        internal ToolStripMenuItem mnuAssignToFolder;

        internal ToolStripMenuItem mnuChangePanelType;

        internal ToolStripMenuItem mnuImportAccount;

        internal ToolStripMenuItem mnuExportAccount;

        internal ToolStripMenuItem mnuCompare;

        internal ToolStripSeparator ToolStripSeparator2;

        internal ToolStripMenuItem BatchProcessToolStripMenuItem;

        internal ToolStripMenuItem mnuBatchImport;

        internal ToolStripMenuItem mnuBatchJobs;

        /// <summary>
        /// Created hidden.
        /// </summary>
        internal ToolStripSeparator tsmSeparator3;


        #endregion

        #region Help

        public ToolStripMenuItem mnuHelp;

        public ToolStripMenuItem mnuHelpContents;

        public ToolStripSeparator mnuHelpBar0;

        public ToolStripMenuItem mnuHelpAbout;
        #endregion // HELP
        #endregion // MENUS

        #region variables

        private ImageList imageList1;
        #endregion

        private HelpProvider helpProvider1;
        private ToolStripMenuItem remoteUpgradeToolStripMenuItem;
        /// <summary>
        /// Its click goes through mnuViewUpgradeSummary_Click, so the toolbar button and the menu
        /// item share one handler.
        /// </summary>
        internal ToolStripButton tsbFirmwareUpgrade;

        public delegate void AddPanelTemplateEventHandler(string ControlName);

        #region InitializeComponent

        /// <summary>
        /// The SuspendLayout and BeginInit calls at the top pair with ResumeLayout and EndInit at
        /// the end, so layout runs once after every property is set. pnlContainer is added first so
        /// it docks last and fills the leftover space. The Tag value is looked up by the
        /// constructor as the title's resource key. MinimumSize is reapplied there after the saved
        /// size is restored.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(frmMain));
            this.mainMenu1 = new System.Windows.Forms.MenuStrip();
            this.mnuFile = new System.Windows.Forms.ToolStripMenuItem();
            this.mnuFileBar0 = new System.Windows.Forms.ToolStripSeparator();
            this.mnuFileBar2 = new System.Windows.Forms.ToolStripSeparator();
            this.mnuFileLogin = new System.Windows.Forms.ToolStripMenuItem();
            this.mnuFileBar3 = new System.Windows.Forms.ToolStripSeparator();
            this.mnuFileExit = new System.Windows.Forms.ToolStripMenuItem();
            this.mnuSetup = new System.Windows.Forms.ToolStripMenuItem();
            this.mnuSetupOperator = new System.Windows.Forms.ToolStripMenuItem();
            this.mnuSetupBar0 = new System.Windows.Forms.ToolStripSeparator();
            this.mnuSetupTemplatePanel = new System.Windows.Forms.ToolStripMenuItem();
            this.mnuSetupTemplateJob = new System.Windows.Forms.ToolStripMenuItem();
            this.mnuSetupBar1 = new System.Windows.Forms.ToolStripSeparator();
            this.mnuSetupExtension = new System.Windows.Forms.ToolStripMenuItem();
            this.mnuSetupBar2 = new System.Windows.Forms.ToolStripSeparator();
            this.mnuAccountCreator = new System.Windows.Forms.ToolStripMenuItem();
            this.mnuSetupBar3 = new System.Windows.Forms.ToolStripSeparator();
            this.cloudRegistrationToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItem1 = new System.Windows.Forms.ToolStripSeparator();
            this.mnuView = new System.Windows.Forms.ToolStripMenuItem();
            this.mnuTools = new System.Windows.Forms.ToolStripMenuItem();
            this.mnuManageAccounts = new System.Windows.Forms.ToolStripMenuItem();
            this.mnuChangePanelType = new System.Windows.Forms.ToolStripMenuItem();
            this.mnuImportAccount = new System.Windows.Forms.ToolStripMenuItem();
            this.mnuExportAccount = new System.Windows.Forms.ToolStripMenuItem();
            this.mnuCompare = new System.Windows.Forms.ToolStripMenuItem();
            this.remoteUpgradeToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.ToolStripSeparator2 = new System.Windows.Forms.ToolStripSeparator();
            this.tsmSeparator3 = new System.Windows.Forms.ToolStripSeparator();
            this.mnuHelp = new System.Windows.Forms.ToolStripMenuItem();
            this.mnuHelpBar0 = new System.Windows.Forms.ToolStripSeparator();
            this.mnuHelpAbout = new System.Windows.Forms.ToolStripMenuItem();
            this.tsToolBar = new System.Windows.Forms.ToolStrip();
            this.ToolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
            this.ToolStripSeparator3 = new System.Windows.Forms.ToolStripSeparator();
            this.ToolStripSeparator4 = new System.Windows.Forms.ToolStripSeparator();
            this.ToolStripSeparator5 = new System.Windows.Forms.ToolStripSeparator();
            this.sbStatusBar = new System.Windows.Forms.StatusBar();
            this.StatusBarPanel1 = new System.Windows.Forms.StatusBarPanel();
            this.StatusBarPanel2 = new System.Windows.Forms.StatusBarPanel();
            this.StatusBarPanel3 = new System.Windows.Forms.StatusBarPanel();
            this.StatusBarPanel4 = new System.Windows.Forms.StatusBarPanel();
            this.StatusBarPanel5 = new System.Windows.Forms.StatusBarPanel();
            this.pnlContainer = new System.Windows.Forms.Panel();
            this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
            this.imageList1 = new System.Windows.Forms.ImageList(this.components);
            this.helpProvider1 = new System.Windows.Forms.HelpProvider();
            this.tsbNewAccount = new System.Windows.Forms.ToolStripButton();
            this.tsbAccountSummary = new System.Windows.Forms.ToolStripButton();
            this.tsbJobSummary = new System.Windows.Forms.ToolStripButton();
            this.tsbFirmwareUpgrade = new System.Windows.Forms.ToolStripButton();
            this.tsbFolderSummary = new System.Windows.Forms.ToolStripButton();
            this.tsbCustomerSummary = new System.Windows.Forms.ToolStripButton();
            this.tsbSearch = new System.Windows.Forms.ToolStripButton();
            this.tsbBatchJobs = new System.Windows.Forms.ToolStripButton();
            this.tsbCommMonitor = new System.Windows.Forms.ToolStripButton();
            this.tsbExit = new System.Windows.Forms.ToolStripButton();
            this.mnuAccountNew = new System.Windows.Forms.ToolStripMenuItem();
            this.mnuFileSearch = new System.Windows.Forms.ToolStripMenuItem();
            this.mnuModemSettings = new System.Windows.Forms.ToolStripMenuItem();
            this.mnuSysPref = new System.Windows.Forms.ToolStripMenuItem();
            this.mnuViewCustomerSummary = new System.Windows.Forms.ToolStripMenuItem();
            this.mnuViewAccountSummary = new System.Windows.Forms.ToolStripMenuItem();
            this.mnuViewJobSummary = new System.Windows.Forms.ToolStripMenuItem();
            this.mnuViewUpgradeSummary = new System.Windows.Forms.ToolStripMenuItem();
            this.mnuCommMonitor = new System.Windows.Forms.ToolStripMenuItem();
            this.mnuViewFolderSummary = new System.Windows.Forms.ToolStripMenuItem();
            this.mnuArchiveAccountSummary = new System.Windows.Forms.ToolStripMenuItem();
            this.mnuArchiveAccounts = new System.Windows.Forms.ToolStripMenuItem();
            this.mnuAssignToFolder = new System.Windows.Forms.ToolStripMenuItem();
            this.BatchProcessToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.mnuBatchImport = new System.Windows.Forms.ToolStripMenuItem();
            this.mnuBatchJobs = new System.Windows.Forms.ToolStripMenuItem();
            this.mnuHelpContents = new System.Windows.Forms.ToolStripMenuItem();
            this.mainMenu1.SuspendLayout();
            this.tsToolBar.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.StatusBarPanel1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.StatusBarPanel2)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.StatusBarPanel3)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.StatusBarPanel4)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.StatusBarPanel5)).BeginInit();
            this.SuspendLayout();
            // 
            // mainMenu1
            // 
            this.mainMenu1.GripStyle = System.Windows.Forms.ToolStripGripStyle.Visible;
            this.mainMenu1.ImageScalingSize = new System.Drawing.Size(20, 20);
            this.mainMenu1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.mnuFile,
            this.mnuSetup,
            this.mnuView,
            this.mnuTools,
            this.mnuHelp});
            this.mainMenu1.Location = new System.Drawing.Point(0, 0);
            this.mainMenu1.Name = "mainMenu1";
            this.mainMenu1.Size = new System.Drawing.Size(914, 28);
            this.mainMenu1.TabIndex = 1;
            this.mainMenu1.Text = "MainMenu1";
            // 
            // mnuFile
            // 
            this.mnuFile.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.mnuAccountNew,
            this.mnuFileBar0,
            this.mnuFileSearch,
            this.mnuFileBar2,
            this.mnuFileLogin,
            this.mnuFileBar3,
            this.mnuFileExit});
            this.mnuFile.Name = "mnuFile";
            this.mnuFile.Size = new System.Drawing.Size(44, 24);
            this.mnuFile.Text = "File";
            // 
            // mnuFileBar0
            // 
            this.mnuFileBar0.Name = "mnuFileBar0";
            this.mnuFileBar0.Size = new System.Drawing.Size(191, 6);
            // 
            // mnuFileBar2
            // 
            this.mnuFileBar2.Name = "mnuFileBar2";
            this.mnuFileBar2.Size = new System.Drawing.Size(191, 6);
            // 
            // mnuFileLogin
            // 
            this.mnuFileLogin.Name = "mnuFileLogin";
            this.mnuFileLogin.Size = new System.Drawing.Size(194, 26);
            this.mnuFileLogin.Text = "Login";
            this.mnuFileLogin.Click += new System.EventHandler(this.mnuFileLogin_Click);
            // 
            // mnuFileBar3
            // 
            this.mnuFileBar3.Name = "mnuFileBar3";
            this.mnuFileBar3.Size = new System.Drawing.Size(191, 6);
            // 
            // mnuFileExit
            // 
            this.mnuFileExit.Name = "mnuFileExit";
            this.mnuFileExit.Size = new System.Drawing.Size(194, 26);
            this.mnuFileExit.Text = "Exit";
            this.mnuFileExit.Click += new System.EventHandler(this.mnuFileExit_Click);
            // 
            // mnuSetup
            // 
            this.mnuSetup.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.mnuSetupOperator,
            this.mnuSetupBar0,
            this.mnuSetupTemplatePanel,
            this.mnuSetupTemplateJob,
            this.mnuSetupBar1,
            this.mnuSetupExtension,
            this.mnuSetupBar2,
            this.mnuAccountCreator,
            this.mnuSetupBar3,
            this.cloudRegistrationToolStripMenuItem,
            this.toolStripMenuItem1,
            this.mnuModemSettings,
            this.mnuSysPref});
            this.mnuSetup.Name = "mnuSetup";
            this.mnuSetup.Size = new System.Drawing.Size(59, 24);
            this.mnuSetup.Text = "Setup";
            // 
            // mnuSetupOperator
            // 
            this.mnuSetupOperator.Name = "mnuSetupOperator";
            this.mnuSetupOperator.Size = new System.Drawing.Size(253, 26);
            this.mnuSetupOperator.Text = "Operator";
            this.mnuSetupOperator.Click += new System.EventHandler(this.mnuSetupOperator_Click);
            // 
            // mnuSetupBar0
            // 
            this.mnuSetupBar0.Name = "mnuSetupBar0";
            this.mnuSetupBar0.Size = new System.Drawing.Size(250, 6);
            // 
            // mnuSetupTemplatePanel
            // 
            this.mnuSetupTemplatePanel.Name = "mnuSetupTemplatePanel";
            this.mnuSetupTemplatePanel.Size = new System.Drawing.Size(253, 26);
            this.mnuSetupTemplatePanel.Text = "Panel Templates";
            // 
            // mnuSetupTemplateJob
            // 
            this.mnuSetupTemplateJob.Name = "mnuSetupTemplateJob";
            this.mnuSetupTemplateJob.Size = new System.Drawing.Size(253, 26);
            this.mnuSetupTemplateJob.Text = "Job Templates";
            // 
            // mnuSetupBar1
            // 
            this.mnuSetupBar1.Name = "mnuSetupBar1";
            this.mnuSetupBar1.Size = new System.Drawing.Size(250, 6);
            // 
            // mnuSetupExtension
            // 
            this.mnuSetupExtension.Name = "mnuSetupExtension";
            this.mnuSetupExtension.ShortcutKeys = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.E)));
            this.mnuSetupExtension.Size = new System.Drawing.Size(253, 26);
            this.mnuSetupExtension.Text = "Account Extension";
            this.mnuSetupExtension.Click += new System.EventHandler(this.mnuSetupExtension_Click);
            // 
            // mnuSetupBar2
            // 
            this.mnuSetupBar2.Name = "mnuSetupBar2";
            this.mnuSetupBar2.Size = new System.Drawing.Size(250, 6);
            // 
            // mnuAccountCreator
            // 
            this.mnuAccountCreator.Name = "mnuAccountCreator";
            this.mnuAccountCreator.Size = new System.Drawing.Size(253, 26);
            this.mnuAccountCreator.Text = "Account Creator";
            this.mnuAccountCreator.Click += new System.EventHandler(this.mnuAccountCreator_Click);
            // 
            // mnuSetupBar3
            // 
            this.mnuSetupBar3.Name = "mnuSetupBar3";
            this.mnuSetupBar3.Size = new System.Drawing.Size(250, 6);
            // 
            // cloudRegistrationToolStripMenuItem
            // 
            this.cloudRegistrationToolStripMenuItem.Name = "cloudRegistrationToolStripMenuItem";
            this.cloudRegistrationToolStripMenuItem.Size = new System.Drawing.Size(253, 26);
            this.cloudRegistrationToolStripMenuItem.Text = "Cloud Registration";
            this.cloudRegistrationToolStripMenuItem.Click += new System.EventHandler(this.cloudRegistrationToolStripMenuItem_Click);
            // 
            // toolStripMenuItem1
            // 
            this.toolStripMenuItem1.Name = "toolStripMenuItem1";
            this.toolStripMenuItem1.Size = new System.Drawing.Size(250, 6);
            // 
            // mnuView
            // 
            this.mnuView.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.mnuViewCustomerSummary,
            this.mnuViewAccountSummary,
            this.mnuViewJobSummary,
            this.mnuViewUpgradeSummary,
            this.mnuCommMonitor,
            this.mnuViewFolderSummary,
            this.mnuArchiveAccountSummary});
            this.mnuView.Name = "mnuView";
            this.mnuView.Size = new System.Drawing.Size(53, 24);
            this.mnuView.Text = "View";
            // 
            // mnuTools
            // 
            this.mnuTools.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.mnuManageAccounts,
            this.ToolStripSeparator2,
            this.BatchProcessToolStripMenuItem,
            this.tsmSeparator3});
            this.mnuTools.Name = "mnuTools";
            this.mnuTools.Size = new System.Drawing.Size(57, 24);
            this.mnuTools.Text = "Tools";
            // 
            // mnuManageAccounts
            // 
            this.mnuManageAccounts.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.mnuArchiveAccounts,
            this.mnuAssignToFolder,
            this.mnuChangePanelType,
            this.mnuImportAccount,
            this.mnuExportAccount,
            this.mnuCompare,
            this.remoteUpgradeToolStripMenuItem});
            this.mnuManageAccounts.Name = "mnuManageAccounts";
            this.mnuManageAccounts.Size = new System.Drawing.Size(251, 26);
            this.mnuManageAccounts.Text = "Manage Accounts";
            // 
            // mnuChangePanelType
            // 
            this.mnuChangePanelType.Name = "mnuChangePanelType";
            this.mnuChangePanelType.Size = new System.Drawing.Size(263, 26);
            this.mnuChangePanelType.Text = "Change Panel Type";
            this.mnuChangePanelType.Click += new System.EventHandler(this.mnuChangePanelType_Click);
            // 
            // mnuImportAccount
            // 
            this.mnuImportAccount.Name = "mnuImportAccount";
            this.mnuImportAccount.Size = new System.Drawing.Size(263, 26);
            this.mnuImportAccount.Text = "Import Account from XML...";
            this.mnuImportAccount.Click += new System.EventHandler(this.mnuImportAccount_Click);
            // 
            // mnuExportAccount
            // 
            this.mnuExportAccount.Name = "mnuExportAccount";
            this.mnuExportAccount.Size = new System.Drawing.Size(263, 26);
            this.mnuExportAccount.Text = "Export Account to XML...";
            this.mnuExportAccount.Click += new System.EventHandler(this.mnuExportAccount_Click);
            // 
            // mnuCompare
            // 
            this.mnuCompare.Name = "mnuCompare";
            this.mnuCompare.Size = new System.Drawing.Size(263, 26);
            this.mnuCompare.Text = "Compare";
            this.mnuCompare.Click += new System.EventHandler(this.CompareToolStripMenuItem_Click);
            // 
            // remoteUpgradeToolStripMenuItem
            // 
            this.remoteUpgradeToolStripMenuItem.Name = "remoteUpgradeToolStripMenuItem";
            this.remoteUpgradeToolStripMenuItem.Size = new System.Drawing.Size(263, 26);
            this.remoteUpgradeToolStripMenuItem.Text = "Remote Upgrade";
            this.remoteUpgradeToolStripMenuItem.Click += new System.EventHandler(this.remoteUpgradeToolStripMenuItem_Click);
            // 
            // ToolStripSeparator2
            // 
            this.ToolStripSeparator2.Name = "ToolStripSeparator2";
            this.ToolStripSeparator2.Size = new System.Drawing.Size(248, 6);
            // 
            // tsmSeparator3
            // 
            this.tsmSeparator3.Name = "tsmSeparator3";
            this.tsmSeparator3.Size = new System.Drawing.Size(248, 6);
            this.tsmSeparator3.Visible = false;
            // 
            // mnuHelp
            // 
            this.mnuHelp.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.mnuHelpContents,
            this.mnuHelpBar0,
            this.mnuHelpAbout});
            this.mnuHelp.Name = "mnuHelp";
            this.mnuHelp.Size = new System.Drawing.Size(53, 24);
            this.mnuHelp.Text = "Help";
            // 
            // mnuHelpBar0
            // 
            this.mnuHelpBar0.Name = "mnuHelpBar0";
            this.mnuHelpBar0.Size = new System.Drawing.Size(131, 6);
            // 
            // mnuHelpAbout
            // 
            this.mnuHelpAbout.Name = "mnuHelpAbout";
            this.mnuHelpAbout.Size = new System.Drawing.Size(134, 26);
            this.mnuHelpAbout.Text = "About";
            this.mnuHelpAbout.Click += new System.EventHandler(this.mnuHelpAbout_Click);
            // 
            // tsToolBar
            // 
            this.tsToolBar.ImageScalingSize = new System.Drawing.Size(32, 32);
            this.tsToolBar.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.tsbNewAccount,
            this.ToolStripSeparator1,
            this.tsbAccountSummary,
            this.tsbJobSummary,
            this.tsbFirmwareUpgrade,
            this.tsbFolderSummary,
            this.tsbCustomerSummary,
            this.ToolStripSeparator3,
            this.tsbSearch,
            this.ToolStripSeparator4,
            this.tsbBatchJobs,
            this.tsbCommMonitor,
            this.ToolStripSeparator5,
            this.tsbExit});
            this.tsToolBar.Location = new System.Drawing.Point(0, 28);
            this.tsToolBar.Name = "tsToolBar";
            this.tsToolBar.Size = new System.Drawing.Size(914, 59);
            this.tsToolBar.TabIndex = 13;
            this.tsToolBar.Text = "ToolStrip1";
            // 
            // ToolStripSeparator1
            // 
            this.ToolStripSeparator1.Name = "ToolStripSeparator1";
            this.ToolStripSeparator1.Size = new System.Drawing.Size(6, 59);
            // 
            // ToolStripSeparator3
            // 
            this.ToolStripSeparator3.Name = "ToolStripSeparator3";
            this.ToolStripSeparator3.Size = new System.Drawing.Size(6, 59);
            // 
            // ToolStripSeparator4
            // 
            this.ToolStripSeparator4.Name = "ToolStripSeparator4";
            this.ToolStripSeparator4.Size = new System.Drawing.Size(6, 59);
            // 
            // ToolStripSeparator5
            // 
            this.ToolStripSeparator5.Name = "ToolStripSeparator5";
            this.ToolStripSeparator5.Size = new System.Drawing.Size(6, 59);
            // 
            // sbStatusBar
            // 
            this.sbStatusBar.Location = new System.Drawing.Point(0, 572);
            this.sbStatusBar.Name = "sbStatusBar";
            this.sbStatusBar.Panels.AddRange(new System.Windows.Forms.StatusBarPanel[] {
            this.StatusBarPanel1,
            this.StatusBarPanel2,
            this.StatusBarPanel3,
            this.StatusBarPanel4,
            this.StatusBarPanel5});
            this.sbStatusBar.ShowPanels = true;
            this.sbStatusBar.Size = new System.Drawing.Size(914, 25);
            this.sbStatusBar.SizingGrip = false;
            this.sbStatusBar.TabIndex = 14;
            // 
            // StatusBarPanel1
            // 
            this.StatusBarPanel1.Name = "StatusBarPanel1";
            // 
            // StatusBarPanel2
            // 
            this.StatusBarPanel2.AutoSize = System.Windows.Forms.StatusBarPanelAutoSize.Contents;
            this.StatusBarPanel2.MinWidth = 100;
            this.StatusBarPanel2.Name = "StatusBarPanel2";
            // 
            // StatusBarPanel3
            // 
            this.StatusBarPanel3.AutoSize = System.Windows.Forms.StatusBarPanelAutoSize.Contents;
            this.StatusBarPanel3.MinWidth = 100;
            this.StatusBarPanel3.Name = "StatusBarPanel3";
            // 
            // StatusBarPanel4
            // 
            this.StatusBarPanel4.Name = "StatusBarPanel4";
            // 
            // StatusBarPanel5
            // 
            this.StatusBarPanel5.Name = "StatusBarPanel5";
            // 
            // pnlContainer
            // 
            this.pnlContainer.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pnlContainer.Location = new System.Drawing.Point(0, 87);
            this.pnlContainer.Name = "pnlContainer";
            this.pnlContainer.Size = new System.Drawing.Size(914, 485);
            this.pnlContainer.TabIndex = 15;
            // 
            // imageList1
            // 
            this.imageList1.ColorDepth = System.Windows.Forms.ColorDepth.Depth8Bit;
            this.imageList1.ImageSize = new System.Drawing.Size(16, 16);
            this.imageList1.TransparentColor = System.Drawing.Color.Transparent;
            // 
            // tsbNewAccount
            // 
            this.tsbNewAccount.Image = global::EDUI.Properties.Resources.NewDocument_32x32;
            this.tsbNewAccount.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.tsbNewAccount.Name = "tsbNewAccount";
            this.tsbNewAccount.Size = new System.Drawing.Size(101, 56);
            this.tsbNewAccount.Text = "New Account";
            this.tsbNewAccount.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageAboveText;
            this.tsbNewAccount.Click += new System.EventHandler(this.tsbNewAccount_Click);
            // 
            // tsbAccountSummary
            // 
            this.tsbAccountSummary.Image = global::EDUI.Properties.Resources.filecabinet;
            this.tsbAccountSummary.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.tsbAccountSummary.Name = "tsbAccountSummary";
            this.tsbAccountSummary.Size = new System.Drawing.Size(73, 56);
            this.tsbAccountSummary.Text = "Accounts";
            this.tsbAccountSummary.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageAboveText;
            this.tsbAccountSummary.Click += new System.EventHandler(this.tsbAccountSummary_Click);
            // 
            // tsbJobSummary
            // 
            this.tsbJobSummary.Image = global::EDUI.Properties.Resources.Tools32;
            this.tsbJobSummary.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.tsbJobSummary.Name = "tsbJobSummary";
            this.tsbJobSummary.Size = new System.Drawing.Size(42, 56);
            this.tsbJobSummary.Text = "Jobs";
            this.tsbJobSummary.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageAboveText;
            this.tsbJobSummary.Click += new System.EventHandler(this.tsbJobSummary_Click);
            // 
            // tsbFirmwareUpgrade
            // 
            this.tsbFirmwareUpgrade.Image = global::EDUI.Properties.Resources.FirmwareUpgrade;
            this.tsbFirmwareUpgrade.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.tsbFirmwareUpgrade.Name = "tsbFirmwareUpgrade";
            this.tsbFirmwareUpgrade.Size = new System.Drawing.Size(71, 56);
            this.tsbFirmwareUpgrade.Text = "Upgrade";
            this.tsbFirmwareUpgrade.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageAboveText;
            this.tsbFirmwareUpgrade.Click += new System.EventHandler(this.tsbFirmwareUpgrade_Click);
            // 
            // tsbFolderSummary
            // 
            this.tsbFolderSummary.Image = global::EDUI.Properties.Resources.Folder;
            this.tsbFolderSummary.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.tsbFolderSummary.Name = "tsbFolderSummary";
            this.tsbFolderSummary.Size = new System.Drawing.Size(61, 56);
            this.tsbFolderSummary.Text = "Folders";
            this.tsbFolderSummary.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageAboveText;
            this.tsbFolderSummary.Click += new System.EventHandler(this.tsbFolderSummary_Click);
            // 
            // tsbCustomerSummary
            // 
            this.tsbCustomerSummary.Image = global::EDUI.Properties.Resources.system_users;
            this.tsbCustomerSummary.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.tsbCustomerSummary.Name = "tsbCustomerSummary";
            this.tsbCustomerSummary.Size = new System.Drawing.Size(82, 56);
            this.tsbCustomerSummary.Text = "Customers";
            this.tsbCustomerSummary.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageAboveText;
            this.tsbCustomerSummary.Click += new System.EventHandler(this.tsbCustomerSummary_Click);
            // 
            // tsbSearch
            // 
            this.tsbSearch.Image = global::EDUI.Properties.Resources.MagnifyingGlass32;
            this.tsbSearch.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.tsbSearch.Name = "tsbSearch";
            this.tsbSearch.Size = new System.Drawing.Size(57, 56);
            this.tsbSearch.Text = "Search";
            this.tsbSearch.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageAboveText;
            this.tsbSearch.Click += new System.EventHandler(this.tsbSearch_Click);
            // 
            // tsbBatchJobs
            // 
            this.tsbBatchJobs.Image = global::EDUI.Properties.Resources.BatchJobs32;
            this.tsbBatchJobs.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.tsbBatchJobs.Name = "tsbBatchJobs";
            this.tsbBatchJobs.Size = new System.Drawing.Size(83, 56);
            this.tsbBatchJobs.Text = "Batch Jobs";
            this.tsbBatchJobs.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageAboveText;
            this.tsbBatchJobs.Click += new System.EventHandler(this.tsbBatchJobs_Click);
            // 
            // tsbCommMonitor
            // 
            this.tsbCommMonitor.Image = global::EDUI.Properties.Resources.CommMonitor32;
            this.tsbCommMonitor.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.tsbCommMonitor.Name = "tsbCommMonitor";
            this.tsbCommMonitor.Size = new System.Drawing.Size(114, 56);
            this.tsbCommMonitor.Text = "Comm Monitor";
            this.tsbCommMonitor.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageAboveText;
            this.tsbCommMonitor.Click += new System.EventHandler(this.tsbCommMonitor_Click);
            // 
            // tsbExit
            // 
            this.tsbExit.Image = global::EDUI.Properties.Resources.Close32;
            this.tsbExit.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.tsbExit.Name = "tsbExit";
            this.tsbExit.Size = new System.Drawing.Size(37, 56);
            this.tsbExit.Text = "Exit";
            this.tsbExit.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageAboveText;
            this.tsbExit.Click += new System.EventHandler(this.tsbExit_Click);
            // 
            // mnuAccountNew
            // 
            this.mnuAccountNew.Image = global::EDUI.Properties.Resources.NewDocument16;
            this.mnuAccountNew.Name = "mnuAccountNew";
            this.mnuAccountNew.ShortcutKeys = System.Windows.Forms.Keys.F2;
            this.mnuAccountNew.Size = new System.Drawing.Size(194, 26);
            this.mnuAccountNew.Text = "New Account";
            this.mnuAccountNew.Click += new System.EventHandler(this.mnuAccountNew_Click);
            // 
            // mnuFileSearch
            // 
            this.mnuFileSearch.Image = global::EDUI.Properties.Resources.MagnifyingGlass32;
            this.mnuFileSearch.Name = "mnuFileSearch";
            this.mnuFileSearch.ShortcutKeys = System.Windows.Forms.Keys.F3;
            this.mnuFileSearch.Size = new System.Drawing.Size(194, 26);
            this.mnuFileSearch.Text = "Search";
            this.mnuFileSearch.Click += new System.EventHandler(this.mnuFileSearch_Click);
            // 
            // mnuModemSettings
            // 
            this.mnuModemSettings.Image = global::EDUI.Properties.Resources.EDMODEM;
            this.mnuModemSettings.Name = "mnuModemSettings";
            this.mnuModemSettings.Size = new System.Drawing.Size(253, 26);
            this.mnuModemSettings.Text = "Modem Settings";
            this.mnuModemSettings.Click += new System.EventHandler(this.mnuModemSettings_Click);
            // 
            // mnuSysPref
            // 
            this.mnuSysPref.Image = global::EDUI.Properties.Resources.Properties;
            this.mnuSysPref.Name = "mnuSysPref";
            this.mnuSysPref.Size = new System.Drawing.Size(253, 26);
            this.mnuSysPref.Text = "System Preferences";
            this.mnuSysPref.Click += new System.EventHandler(this.mnuSysPrefs_Click);
            // 
            // mnuViewCustomerSummary
            // 
            this.mnuViewCustomerSummary.Image = global::EDUI.Properties.Resources.system_users;
            this.mnuViewCustomerSummary.Name = "mnuViewCustomerSummary";
            this.mnuViewCustomerSummary.Size = new System.Drawing.Size(270, 26);
            this.mnuViewCustomerSummary.Text = "Customer Summary";
            this.mnuViewCustomerSummary.Click += new System.EventHandler(this.mnuViewCustomerSummary_Click);
            // 
            // mnuViewAccountSummary
            // 
            this.mnuViewAccountSummary.Image = global::EDUI.Properties.Resources.filecabinet16;
            this.mnuViewAccountSummary.Name = "mnuViewAccountSummary";
            this.mnuViewAccountSummary.ShortcutKeys = System.Windows.Forms.Keys.F4;
            this.mnuViewAccountSummary.Size = new System.Drawing.Size(270, 26);
            this.mnuViewAccountSummary.Text = "Account Summary";
            this.mnuViewAccountSummary.Click += new System.EventHandler(this.mnuViewAccountSummary_Click);
            // 
            // mnuViewJobSummary
            // 
            this.mnuViewJobSummary.Image = global::EDUI.Properties.Resources.Tools16;
            this.mnuViewJobSummary.Name = "mnuViewJobSummary";
            this.mnuViewJobSummary.Size = new System.Drawing.Size(270, 26);
            this.mnuViewJobSummary.Text = "Job Summary";
            this.mnuViewJobSummary.Click += new System.EventHandler(this.mnuViewJobSummary_Click);
            // 
            // mnuViewUpgradeSummary
            // 
            this.mnuViewUpgradeSummary.Image = global::EDUI.Properties.Resources.filecabinet16;
            this.mnuViewUpgradeSummary.Name = "mnuViewUpgradeSummary";
            this.mnuViewUpgradeSummary.Size = new System.Drawing.Size(270, 26);
            this.mnuViewUpgradeSummary.Text = "Upgrade Summary";
            this.mnuViewUpgradeSummary.Click += new System.EventHandler(this.mnuViewUpgradeSummary_Click);
            // 
            // mnuCommMonitor
            // 
            this.mnuCommMonitor.Image = global::EDUI.Properties.Resources.CommMonitor16;
            this.mnuCommMonitor.Name = "mnuCommMonitor";
            this.mnuCommMonitor.Size = new System.Drawing.Size(270, 26);
            this.mnuCommMonitor.Text = "Comm Monitor";
            this.mnuCommMonitor.Click += new System.EventHandler(this.mnuCommMonitor_Click);
            // 
            // mnuViewFolderSummary
            // 
            this.mnuViewFolderSummary.Image = global::EDUI.Properties.Resources.Folder16;
            this.mnuViewFolderSummary.Name = "mnuViewFolderSummary";
            this.mnuViewFolderSummary.Size = new System.Drawing.Size(270, 26);
            this.mnuViewFolderSummary.Text = "Folder Summary";
            this.mnuViewFolderSummary.Click += new System.EventHandler(this.mnuViewFolderSummary_Click);
            // 
            // mnuArchiveAccountSummary
            // 
            this.mnuArchiveAccountSummary.Image = global::EDUI.Properties.Resources.save_archive;
            this.mnuArchiveAccountSummary.Name = "mnuArchiveAccountSummary";
            this.mnuArchiveAccountSummary.Size = new System.Drawing.Size(270, 26);
            this.mnuArchiveAccountSummary.Text = "Archived Accounts Summary";
            this.mnuArchiveAccountSummary.Click += new System.EventHandler(this.mnuArchiveAccountSummary_Click);
            // 
            // mnuArchiveAccounts
            // 
            this.mnuArchiveAccounts.Image = global::EDUI.Properties.Resources.save_archive;
            this.mnuArchiveAccounts.Name = "mnuArchiveAccounts";
            this.mnuArchiveAccounts.Size = new System.Drawing.Size(263, 26);
            this.mnuArchiveAccounts.Text = "Archive Accounts";
            this.mnuArchiveAccounts.Click += new System.EventHandler(this.mnuArchiveAccounts_Click);
            // 
            // mnuAssignToFolder
            // 
            this.mnuAssignToFolder.Image = global::EDUI.Properties.Resources.openfolderHS;
            this.mnuAssignToFolder.Name = "mnuAssignToFolder";
            this.mnuAssignToFolder.Size = new System.Drawing.Size(263, 26);
            this.mnuAssignToFolder.Text = "Assign to Folder";
            this.mnuAssignToFolder.Click += new System.EventHandler(this.mnuAssignToFolder_Click);
            // 
            // BatchProcessToolStripMenuItem
            // 
            this.BatchProcessToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.mnuBatchImport,
            this.mnuBatchJobs});
            this.BatchProcessToolStripMenuItem.Image = global::EDUI.Properties.Resources.AccountSummary;
            this.BatchProcessToolStripMenuItem.Name = "BatchProcessToolStripMenuItem";
            this.BatchProcessToolStripMenuItem.Size = new System.Drawing.Size(251, 26);
            this.BatchProcessToolStripMenuItem.Text = "Batch Account Processing";
            // 
            // mnuBatchImport
            // 
            this.mnuBatchImport.Image = global::EDUI.Properties.Resources.FolderSummary;
            this.mnuBatchImport.Name = "mnuBatchImport";
            this.mnuBatchImport.Size = new System.Drawing.Size(168, 26);
            this.mnuBatchImport.Text = "Batch Import";
            this.mnuBatchImport.Click += new System.EventHandler(this.mnuBatchImport_Click);
            // 
            // mnuBatchJobs
            // 
            this.mnuBatchJobs.Image = global::EDUI.Properties.Resources.BatchJobs32;
            this.mnuBatchJobs.Name = "mnuBatchJobs";
            this.mnuBatchJobs.Size = new System.Drawing.Size(168, 26);
            this.mnuBatchJobs.Text = "Batch Jobs";
            this.mnuBatchJobs.Click += new System.EventHandler(this.mnuBatchJobs_Click);
            // 
            // mnuHelpContents
            // 
            this.mnuHelpContents.Image = global::EDUI.Properties.Resources.Help;
            this.mnuHelpContents.Name = "mnuHelpContents";
            this.mnuHelpContents.Size = new System.Drawing.Size(134, 26);
            this.mnuHelpContents.Text = "Content";
            this.mnuHelpContents.Click += new System.EventHandler(this.mnuHelpContents_Click);
            // 
            // frmMain
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(8F, 20F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(914, 597);
            this.Controls.Add(this.pnlContainer);
            this.Controls.Add(this.sbStatusBar);
            this.Controls.Add(this.tsToolBar);
            this.Controls.Add(this.mainMenu1);
            this.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MainMenuStrip = this.mainMenu1;
            this.MinimumSize = new System.Drawing.Size(930, 630);
            this.Name = "frmMain";
            this.StartPosition = System.Windows.Forms.FormStartPosition.Manual;
            this.Tag = "1910";
            this.WindowState = System.Windows.Forms.FormWindowState.Maximized;
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.frmMain_FormClosing);
            this.Load += new System.EventHandler(this.frmMain_Load);
            this.mainMenu1.ResumeLayout(false);
            this.mainMenu1.PerformLayout();
            this.tsToolBar.ResumeLayout(false);
            this.tsToolBar.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.StatusBarPanel1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.StatusBarPanel2)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.StatusBarPanel3)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.StatusBarPanel4)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.StatusBarPanel5)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

    }
}
