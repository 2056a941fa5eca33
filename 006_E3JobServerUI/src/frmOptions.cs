/*
 * Shows an options dialog for a job server service and moves its settings between the local
 * machine registry and three tabs of controls. The constructor localizes the captions.
 * ReadRegistryOptions then fills the general fields and the call-out database lists, and through
 * LoadCallinSettings it fills the call-in combos. LoadDefaultDLCodes fills the panel-type list.
 * Edits stay in the controls until OK; ValidateSettings must pass before SaveSettings rewrites the
 * registry values. strInterval, strPortNum and bEnableLog keep the loaded values, so the change
 * handlers can mark any field that now differs with a restart warning through errWarning.
 */
using System;
using System.Drawing;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Data;
using System.Windows.Forms;
using System.Data.SqlClient;
using System.ServiceProcess;
using BridaFen.Enterprise.Downloader.Server;
using CommonTools;

namespace E3JobServerUI
{
	/// <summary>
	/// Summary description for frmOptions.
	/// </summary>
	public class frmOptions : System.Windows.Forms.Form
	{
        /// <summary>
        /// Listener created in the constructor over lvPanelDefaultDLCode; its OnScroll event drives
        /// myListnr_OnScroll.
        /// </summary>
        private MyListener myListnr;
        private System.Windows.Forms.Button btnOk;
        private System.Windows.Forms.Button btnCancel;
        private System.Windows.Forms.TabControl tabControl1;
        private System.Windows.Forms.TabPage tabpGeneral;
        private System.Windows.Forms.Label lblJobServerPort;
        private System.Windows.Forms.Label lblJobStatusInterval;
        private System.Windows.Forms.ColumnHeader columnHeader1;
        private System.Windows.Forms.ColumnHeader columnHeader2;
        private System.Windows.Forms.CheckBox chkEnableLogFile;
        private System.Windows.Forms.TabPage tabpCallout;
        private System.Windows.Forms.TextBox txtJobStatusReportInterval;
        private System.Windows.Forms.Button btnRemoveDb;
        private System.Windows.Forms.Button btnAddDb;
        private System.Windows.Forms.ListBox lstCurrentDatabases;
        private System.Windows.Forms.Label lblAvailableDatabases;
        private System.Windows.Forms.Label lblCurrentDatabases;
        private System.Windows.Forms.GroupBox grpCallOutDBs;
        private System.Windows.Forms.RadioButton rdoMultipleDatabases;
        private System.Windows.Forms.RadioButton rdoSingleDatabase;
        private System.Windows.Forms.TabPage tabpCallin;
        private System.Windows.Forms.ListView lvPanelDefaultDLCode;
        private System.Windows.Forms.Label lblNewAcctPanelTemplate;
        private System.Windows.Forms.Label lblCallinJobExistingAcct;
        private System.Windows.Forms.Label lblCallinJobNewAcct;
        private System.Windows.Forms.Label lblCallinFolder;
        private System.Windows.Forms.Label lblCallinDb;
        private System.Windows.Forms.ComboBox cboNewAccountPanelTemplate;
        private System.Windows.Forms.ComboBox cboCallinJobExistingAccount;
        private System.Windows.Forms.ComboBox cboCallinJobNewAccount;
        private System.Windows.Forms.ComboBox cboFolderForCallinJob;
        private System.Windows.Forms.ComboBox cboDbForCallinJob;
        private System.Windows.Forms.Label lblInfo;
        private System.Windows.Forms.ComboBox cboAvailableDatabases;
        private System.Windows.Forms.TextBox txtPort;
        private System.Windows.Forms.ContextMenu contextMenu1;
        private System.Windows.Forms.MenuItem mnuAdd;
        private System.Windows.Forms.MenuItem mnuEdit;
        private System.Windows.Forms.MenuItem mnuDelete;
        /// <summary>
        /// Values read from the Callout subkey, in the order the registry returns them;
        /// ReadRegistryOptions fills both database lists by index from this collection.
        /// </summary>
        StringCollection m_sCalloutDBs = new StringCollection();
        /// <summary>
        /// Port and interval exactly as loaded, kept as text; the TextChanged handlers compare the
        /// boxes against these strings to set or clear the restart warning.
        /// </summary>
        string strPortNum = "";
        string strInterval = "";
        /// <summary>
        /// Shows the restart-needed icon beside changed controls; InitializeComponent replaces this
        /// instance with one attached to components, and that one is used from then on.
        /// </summary>
        private ErrorProvider errWarning = new ErrorProvider();
        /// <summary>
        /// Logging flag as loaded; chkEnableLogFile_CheckedChanged compares the check box against
        /// it.
        /// </summary>
        bool bEnableLog;
        private System.ComponentModel.IContainer components;

        /// <summary>
        /// The order matters: InitializeComponent must create the controls before anything sets
        /// their text, and ReadRegistryOptions stores strInterval, strPortNum and bEnableLog before
        /// it assigns the controls, so the change handlers that fire during loading find equal
        /// values and show no warning.
        /// </summary>
        public frmOptions()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
			
            // Replaces the designer captions with localized strings looked up by resource key.
            SetControlText();
            ReadRegistryOptions();
            // Clears the six sample rows the designer adds and replaces them with the DefaultKeys
            // values.
            LoadDefaultDLCodes();

            // Attached after the list is filled, so scrolling reaches myListnr_OnScroll from the
            // first display on.
            myListnr = new MyListener(this.lvPanelDefaultDLCode);
            myListnr.OnScroll += new EventHandler(myListnr_OnScroll);
		}

        /// <summary>
        /// Refreshes the list view after a scroll, but only when grid lines are on and the OS
        /// version's first three parts read 5.1.2600; in every other case the handler does nothing.
        /// </summary>
        private void myListnr_OnScroll(object sender, EventArgs e)
        {
            // Version.ToString(3) yields major.minor.build, so the comparison ignores the revision
            // part.
            if (Environment.OSVersion.Version.ToString(3) =="5.1.2600" && lvPanelDefaultDLCode.GridLines)
            {
                lvPanelDefaultDLCode.Refresh();
            }
        }

        private void SetControlText()
        {
            // Text for the form itself
            this.Text = E3JobRes.ResourceStrings.LoadString("FRMOPTIONS.CAPTION");

            // OK and Cancel buttons
            this.btnOk.Text = E3JobRes.ResourceStrings.LoadString("BTN_OK");
            this.btnCancel.Text = E3JobRes.ResourceStrings.LoadString("BTN_CANCEL");

            // First static messages across the top of the form
            this.lblInfo.Text = E3JobRes.ResourceStrings.LoadString("FRMOPTIONS.LBLINFO");

            // Tab headers
            this.tabpGeneral.Text = E3JobRes.ResourceStrings.LoadString("FRMOPTIONS.TABPGENERAL");
            this.tabpCallout.Text = E3JobRes.ResourceStrings.LoadString("FRMOPTIONS.TABPCALLOUT");
            this.tabpCallin.Text = E3JobRes.ResourceStrings.LoadString("FRMOPTIONS.TABPCALLIN");

            // Tab page GENERAL SETTINGS
            this.lblJobStatusInterval.Text = E3JobRes.ResourceStrings.LoadString("FRMOPTIONS.LBLJOBSTATUSINTERVAL");
            this.lblJobServerPort.Text = E3JobRes.ResourceStrings.LoadString("FRMOPTIONS.LBLJOBSERVERPORT");
            this.chkEnableLogFile.Text = E3JobRes.ResourceStrings.LoadString("FRMOPTIONS.CHKENABLELOGFILE");

            // Tab page CALL-OUT SETTINGS
            this.grpCallOutDBs.Text = E3JobRes.ResourceStrings.LoadString("FRMOPTIONS.GRPCALLOUTDBS");
            this.rdoSingleDatabase.Text = E3JobRes.ResourceStrings.LoadString("FRMOPTIONS.RDOSINGLEDATABASE");
            this.rdoMultipleDatabases.Text = E3JobRes.ResourceStrings.LoadString("FRMOPTIONS.RDOMULTIPLEDATABASE");
            this.lblCurrentDatabases.Text = E3JobRes.ResourceStrings.LoadString("FRMOPTIONS.LBLCURRENTDATABASES");
            this.lblAvailableDatabases.Text = E3JobRes.ResourceStrings.LoadString("FRMOPTIONS.LBLAVAILABLEDATABASES");
            this.btnAddDb.Text = E3JobRes.ResourceStrings.LoadString("FRMOPTIONS.BTNADDDB");
            this.btnRemoveDb.Text = E3JobRes.ResourceStrings.LoadString("FRMOPTIONS.BTNREMOVEDB");

            // Tab page UNSCHEDULED CALL-IN SETTINGS
            this.lblCallinDb.Text = E3JobRes.ResourceStrings.LoadString("FRMOPTIONS.LBLCALLINDB");
            this.lblCallinFolder.Text = E3JobRes.ResourceStrings.LoadString("FRMOPTIONS.LBLCALLINFOLDER");
            this.lblCallinJobNewAcct.Text = E3JobRes.ResourceStrings.LoadString("FRMOPTIONS.LBLCALLINJOBNEWACCT");
            this.lblCallinJobExistingAcct.Text = E3JobRes.ResourceStrings.LoadString("FRMOPTIONS.LBLCALLINJOBEXISTINGACCT");
            this.lblNewAcctPanelTemplate.Text = E3JobRes.ResourceStrings.LoadString("FRMOPTIONS.LBLNEWACCTPANELTEMPLATE");
            // Columns 0 and 1 are the two headers InitializeComponent adds; the list must keep at
            // least two columns or these indexers throw.
            this.lvPanelDefaultDLCode.Columns[0].Text = E3JobRes.ResourceStrings.LoadString("FRMOPTIONS.LVPANELDEFAULTDLCODE_PANELTYPE");
            this.lvPanelDefaultDLCode.Columns[1].Text = E3JobRes.ResourceStrings.LoadString("FRMOPTIONS.LVPANELDEFAULTDLCODE_DEFAULTDLCODE");
        }

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				// components holds the ErrorProvider created in InitializeComponent, so disposing
				// the container also releases it.
				if ( components != null )
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
            this.components = new System.ComponentModel.Container();
            System.Windows.Forms.ListViewItem listViewItem1 = new System.Windows.Forms.ListViewItem(new string[] {
            "Simon 2",
            "12345"}, -1);
            System.Windows.Forms.ListViewItem listViewItem2 = new System.Windows.Forms.ListViewItem(new string[] {
            "Simon 3",
            "12345"}, -1);
            System.Windows.Forms.ListViewItem listViewItem3 = new System.Windows.Forms.ListViewItem(new string[] {
            "Concord Express",
            "12345"}, -1);
            System.Windows.Forms.ListViewItem listViewItem4 = new System.Windows.Forms.ListViewItem(new string[] {
            "Allegro",
            "12345"}, -1);
            System.Windows.Forms.ListViewItem listViewItem5 = new System.Windows.Forms.ListViewItem(new string[] {
            "Concord 3",
            "12345"}, -1);
            System.Windows.Forms.ListViewItem listViewItem6 = new System.Windows.Forms.ListViewItem(new string[] {
            "Concord 4",
            "12345"}, -1);
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(frmOptions));
            this.btnOk = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            this.tabControl1 = new System.Windows.Forms.TabControl();
            this.tabpGeneral = new System.Windows.Forms.TabPage();
            this.txtPort = new System.Windows.Forms.TextBox();
            this.lblJobServerPort = new System.Windows.Forms.Label();
            this.chkEnableLogFile = new System.Windows.Forms.CheckBox();
            this.txtJobStatusReportInterval = new System.Windows.Forms.TextBox();
            this.lblJobStatusInterval = new System.Windows.Forms.Label();
            this.tabpCallout = new System.Windows.Forms.TabPage();
            this.cboAvailableDatabases = new System.Windows.Forms.ComboBox();
            this.btnRemoveDb = new System.Windows.Forms.Button();
            this.btnAddDb = new System.Windows.Forms.Button();
            this.lblAvailableDatabases = new System.Windows.Forms.Label();
            this.lblCurrentDatabases = new System.Windows.Forms.Label();
            this.lstCurrentDatabases = new System.Windows.Forms.ListBox();
            this.grpCallOutDBs = new System.Windows.Forms.GroupBox();
            this.rdoMultipleDatabases = new System.Windows.Forms.RadioButton();
            this.rdoSingleDatabase = new System.Windows.Forms.RadioButton();
            this.tabpCallin = new System.Windows.Forms.TabPage();
            this.lvPanelDefaultDLCode = new System.Windows.Forms.ListView();
            this.columnHeader1 = new System.Windows.Forms.ColumnHeader();
            this.columnHeader2 = new System.Windows.Forms.ColumnHeader();
            this.contextMenu1 = new System.Windows.Forms.ContextMenu();
            this.mnuAdd = new System.Windows.Forms.MenuItem();
            this.mnuEdit = new System.Windows.Forms.MenuItem();
            this.mnuDelete = new System.Windows.Forms.MenuItem();
            this.cboNewAccountPanelTemplate = new System.Windows.Forms.ComboBox();
            this.cboCallinJobExistingAccount = new System.Windows.Forms.ComboBox();
            this.cboCallinJobNewAccount = new System.Windows.Forms.ComboBox();
            this.cboFolderForCallinJob = new System.Windows.Forms.ComboBox();
            this.cboDbForCallinJob = new System.Windows.Forms.ComboBox();
            this.lblNewAcctPanelTemplate = new System.Windows.Forms.Label();
            this.lblCallinJobExistingAcct = new System.Windows.Forms.Label();
            this.lblCallinJobNewAcct = new System.Windows.Forms.Label();
            this.lblCallinFolder = new System.Windows.Forms.Label();
            this.lblCallinDb = new System.Windows.Forms.Label();
            this.lblInfo = new System.Windows.Forms.Label();
            this.errWarning = new System.Windows.Forms.ErrorProvider(this.components);
            this.tabControl1.SuspendLayout();
            this.tabpGeneral.SuspendLayout();
            this.tabpCallout.SuspendLayout();
            this.grpCallOutDBs.SuspendLayout();
            this.tabpCallin.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.errWarning)).BeginInit();
            this.SuspendLayout();
            // 
            // btnOk
            // 
            this.btnOk.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnOk.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.btnOk.Location = new System.Drawing.Point(242, 338);
            this.btnOk.Name = "btnOk";
            this.btnOk.Size = new System.Drawing.Size(72, 24);
            this.btnOk.TabIndex = 0;
            this.btnOk.Text = "&OK";
            this.btnOk.Click += new System.EventHandler(this.btnOk_Click);
            // 
            // btnCancel
            // 
            this.btnCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnCancel.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.btnCancel.Location = new System.Drawing.Point(330, 338);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(72, 24);
            this.btnCancel.TabIndex = 1;
            this.btnCancel.Text = "&Cancel";
            this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
            // 
            // tabControl1
            // 
            this.tabControl1.Controls.Add(this.tabpGeneral);
            this.tabControl1.Controls.Add(this.tabpCallout);
            this.tabControl1.Controls.Add(this.tabpCallin);
            this.tabControl1.Location = new System.Drawing.Point(8, 48);
            this.tabControl1.Name = "tabControl1";
            this.tabControl1.SelectedIndex = 0;
            this.tabControl1.Size = new System.Drawing.Size(400, 280);
            this.tabControl1.TabIndex = 2;
            // 
            // tabpGeneral
            // 
            this.tabpGeneral.Controls.Add(this.txtPort);
            this.tabpGeneral.Controls.Add(this.lblJobServerPort);
            this.tabpGeneral.Controls.Add(this.chkEnableLogFile);
            this.tabpGeneral.Controls.Add(this.txtJobStatusReportInterval);
            this.tabpGeneral.Controls.Add(this.lblJobStatusInterval);
            this.tabpGeneral.Location = new System.Drawing.Point(4, 22);
            this.tabpGeneral.Name = "tabpGeneral";
            this.tabpGeneral.Size = new System.Drawing.Size(392, 254);
            this.tabpGeneral.TabIndex = 0;
            this.tabpGeneral.Text = "General Settings";
            // 
            // txtPort
            // 
            this.txtPort.Location = new System.Drawing.Point(248, 82);
            this.txtPort.Name = "txtPort";
            this.txtPort.Size = new System.Drawing.Size(56, 21);
            this.txtPort.TabIndex = 6;
            this.txtPort.TextChanged += new System.EventHandler(this.txtPort_TextChanged);
            this.txtPort.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.txtPort_KeyPress);
            // 
            // lblJobServerPort
            // 
            this.lblJobServerPort.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.lblJobServerPort.Location = new System.Drawing.Point(88, 85);
            this.lblJobServerPort.Name = "lblJobServerPort";
            this.lblJobServerPort.Size = new System.Drawing.Size(152, 16);
            this.lblJobServerPort.TabIndex = 5;
            this.lblJobServerPort.Text = "JobServer TCP Port:";
            this.lblJobServerPort.TextAlign = System.Drawing.ContentAlignment.TopRight;
            // 
            // chkEnableLogFile
            // 
            this.chkEnableLogFile.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.chkEnableLogFile.Location = new System.Drawing.Point(16, 160);
            this.chkEnableLogFile.Name = "chkEnableLogFile";
            this.chkEnableLogFile.Size = new System.Drawing.Size(168, 16);
            this.chkEnableLogFile.TabIndex = 4;
            this.chkEnableLogFile.Text = "Enable Log File (US)";
            this.chkEnableLogFile.CheckedChanged += new System.EventHandler(this.chkEnableLogFile_CheckedChanged);
            // 
            // txtJobStatusReportInterval
            // 
            this.txtJobStatusReportInterval.Location = new System.Drawing.Point(248, 40);
            this.txtJobStatusReportInterval.Name = "txtJobStatusReportInterval";
            this.txtJobStatusReportInterval.Size = new System.Drawing.Size(56, 21);
            this.txtJobStatusReportInterval.TabIndex = 3;
            this.txtJobStatusReportInterval.Text = "20";
            this.txtJobStatusReportInterval.TextChanged += new System.EventHandler(this.txtJobStatusReportInterval_TextChanged);
            this.txtJobStatusReportInterval.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.txtJobStatusReportInterval_KeyPress);
            // 
            // lblJobStatusInterval
            // 
            this.lblJobStatusInterval.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.lblJobStatusInterval.Location = new System.Drawing.Point(64, 40);
            this.lblJobStatusInterval.Name = "lblJobStatusInterval";
            this.lblJobStatusInterval.Size = new System.Drawing.Size(176, 16);
            this.lblJobStatusInterval.TabIndex = 0;
            this.lblJobStatusInterval.Text = "Job Status Report Interval (%):";
            this.lblJobStatusInterval.TextAlign = System.Drawing.ContentAlignment.TopRight;
            // 
            // tabpCallout
            // 
            this.tabpCallout.Controls.Add(this.cboAvailableDatabases);
            this.tabpCallout.Controls.Add(this.btnRemoveDb);
            this.tabpCallout.Controls.Add(this.btnAddDb);
            this.tabpCallout.Controls.Add(this.lblAvailableDatabases);
            this.tabpCallout.Controls.Add(this.lblCurrentDatabases);
            this.tabpCallout.Controls.Add(this.lstCurrentDatabases);
            this.tabpCallout.Controls.Add(this.grpCallOutDBs);
            this.tabpCallout.Location = new System.Drawing.Point(4, 22);
            this.tabpCallout.Name = "tabpCallout";
            this.tabpCallout.Size = new System.Drawing.Size(392, 254);
            this.tabpCallout.TabIndex = 1;
            this.tabpCallout.Text = "Call-out Database Settings";
            // 
            // cboAvailableDatabases
            // 
            this.cboAvailableDatabases.FormattingEnabled = true;
            this.cboAvailableDatabases.Location = new System.Drawing.Point(232, 96);
            this.cboAvailableDatabases.Name = "cboAvailableDatabases";
            this.cboAvailableDatabases.Size = new System.Drawing.Size(152, 21);
            this.cboAvailableDatabases.TabIndex = 7;
            // 
            // btnRemoveDb
            // 
            this.btnRemoveDb.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.btnRemoveDb.Location = new System.Drawing.Point(152, 152);
            this.btnRemoveDb.Name = "btnRemoveDb";
            this.btnRemoveDb.Size = new System.Drawing.Size(72, 24);
            this.btnRemoveDb.TabIndex = 6;
            this.btnRemoveDb.Text = "Remove >>";
            this.btnRemoveDb.Click += new System.EventHandler(this.btnRemoveDb_Click);
            // 
            // btnAddDb
            // 
            this.btnAddDb.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.btnAddDb.Location = new System.Drawing.Point(152, 112);
            this.btnAddDb.Name = "btnAddDb";
            this.btnAddDb.Size = new System.Drawing.Size(72, 24);
            this.btnAddDb.TabIndex = 5;
            this.btnAddDb.Text = "<< Add";
            this.btnAddDb.Click += new System.EventHandler(this.btnAddDb_Click);
            // 
            // lblAvailableDatabases
            // 
            this.lblAvailableDatabases.Location = new System.Drawing.Point(232, 80);
            this.lblAvailableDatabases.Name = "lblAvailableDatabases";
            this.lblAvailableDatabases.Size = new System.Drawing.Size(144, 16);
            this.lblAvailableDatabases.TabIndex = 4;
            this.lblAvailableDatabases.Text = "Available Databases:";
            // 
            // lblCurrentDatabases
            // 
            this.lblCurrentDatabases.Location = new System.Drawing.Point(16, 80);
            this.lblCurrentDatabases.Name = "lblCurrentDatabases";
            this.lblCurrentDatabases.Size = new System.Drawing.Size(152, 16);
            this.lblCurrentDatabases.TabIndex = 2;
            this.lblCurrentDatabases.Text = "Current Working Databases:";
            // 
            // lstCurrentDatabases
            // 
            this.lstCurrentDatabases.Location = new System.Drawing.Point(16, 96);
            this.lstCurrentDatabases.Name = "lstCurrentDatabases";
            this.lstCurrentDatabases.Size = new System.Drawing.Size(128, 108);
            this.lstCurrentDatabases.TabIndex = 1;
            // 
            // grpCallOutDBs
            // 
            this.grpCallOutDBs.Controls.Add(this.rdoMultipleDatabases);
            this.grpCallOutDBs.Controls.Add(this.rdoSingleDatabase);
            this.grpCallOutDBs.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.grpCallOutDBs.Location = new System.Drawing.Point(16, 16);
            this.grpCallOutDBs.Name = "grpCallOutDBs";
            this.grpCallOutDBs.Size = new System.Drawing.Size(368, 56);
            this.grpCallOutDBs.TabIndex = 0;
            this.grpCallOutDBs.TabStop = false;
            this.grpCallOutDBs.Text = "Get Jobs From:";
            // 
            // rdoMultipleDatabases
            // 
            this.rdoMultipleDatabases.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.rdoMultipleDatabases.Location = new System.Drawing.Point(192, 24);
            this.rdoMultipleDatabases.Name = "rdoMultipleDatabases";
            this.rdoMultipleDatabases.Size = new System.Drawing.Size(128, 16);
            this.rdoMultipleDatabases.TabIndex = 1;
            this.rdoMultipleDatabases.Text = "Multiple Databases";
            // 
            // rdoSingleDatabase
            // 
            this.rdoSingleDatabase.Checked = true;
            this.rdoSingleDatabase.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.rdoSingleDatabase.Location = new System.Drawing.Point(32, 24);
            this.rdoSingleDatabase.Name = "rdoSingleDatabase";
            this.rdoSingleDatabase.Size = new System.Drawing.Size(120, 16);
            this.rdoSingleDatabase.TabIndex = 0;
            this.rdoSingleDatabase.TabStop = true;
            this.rdoSingleDatabase.Text = "Single Database";
            // 
            // tabpCallin
            // 
            this.tabpCallin.Controls.Add(this.lvPanelDefaultDLCode);
            this.tabpCallin.Controls.Add(this.cboNewAccountPanelTemplate);
            this.tabpCallin.Controls.Add(this.cboCallinJobExistingAccount);
            this.tabpCallin.Controls.Add(this.cboCallinJobNewAccount);
            this.tabpCallin.Controls.Add(this.cboFolderForCallinJob);
            this.tabpCallin.Controls.Add(this.cboDbForCallinJob);
            this.tabpCallin.Controls.Add(this.lblNewAcctPanelTemplate);
            this.tabpCallin.Controls.Add(this.lblCallinJobExistingAcct);
            this.tabpCallin.Controls.Add(this.lblCallinJobNewAcct);
            this.tabpCallin.Controls.Add(this.lblCallinFolder);
            this.tabpCallin.Controls.Add(this.lblCallinDb);
            this.tabpCallin.Location = new System.Drawing.Point(4, 22);
            this.tabpCallin.Name = "tabpCallin";
            this.tabpCallin.Size = new System.Drawing.Size(392, 254);
            this.tabpCallin.TabIndex = 2;
            this.tabpCallin.Text = "Unscheduled Call-in Settings";
            // 
            // lvPanelDefaultDLCode
            // 
            this.lvPanelDefaultDLCode.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.columnHeader1,
            this.columnHeader2});
            this.lvPanelDefaultDLCode.ContextMenu = this.contextMenu1;
            this.lvPanelDefaultDLCode.FullRowSelect = true;
            this.lvPanelDefaultDLCode.GridLines = true;
            this.lvPanelDefaultDLCode.Items.AddRange(new System.Windows.Forms.ListViewItem[] {
            listViewItem1,
            listViewItem2,
            listViewItem3,
            listViewItem4,
            listViewItem5,
            listViewItem6});
            this.lvPanelDefaultDLCode.Location = new System.Drawing.Point(16, 144);
            this.lvPanelDefaultDLCode.MultiSelect = false;
            this.lvPanelDefaultDLCode.Name = "lvPanelDefaultDLCode";
            this.lvPanelDefaultDLCode.Size = new System.Drawing.Size(248, 96);
            this.lvPanelDefaultDLCode.TabIndex = 10;
            this.lvPanelDefaultDLCode.UseCompatibleStateImageBehavior = false;
            this.lvPanelDefaultDLCode.View = System.Windows.Forms.View.Details;
            // 
            // columnHeader1
            // 
            this.columnHeader1.Text = "Panel Type";
            this.columnHeader1.Width = 110;
            // 
            // columnHeader2
            // 
            this.columnHeader2.Text = "Default DL Code";
            this.columnHeader2.Width = 90;
            // 
            // contextMenu1
            // 
            this.contextMenu1.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
            this.mnuAdd,
            this.mnuEdit,
            this.mnuDelete});
            // 
            // mnuAdd
            // 
            this.mnuAdd.Index = 0;
            this.mnuAdd.Text = "Add";
            this.mnuAdd.Click += new System.EventHandler(this.mnuAdd_Click);
            // 
            // mnuEdit
            // 
            this.mnuEdit.Index = 1;
            this.mnuEdit.Text = "Edit";
            this.mnuEdit.Click += new System.EventHandler(this.mnuEdit_Click);
            // 
            // mnuDelete
            // 
            this.mnuDelete.Index = 2;
            this.mnuDelete.Text = "Delete";
            this.mnuDelete.Click += new System.EventHandler(this.mnuDelete_Click);
            // 
            // cboNewAccountPanelTemplate
            // 
            this.cboNewAccountPanelTemplate.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cboNewAccountPanelTemplate.Location = new System.Drawing.Point(232, 112);
            this.cboNewAccountPanelTemplate.Name = "cboNewAccountPanelTemplate";
            this.cboNewAccountPanelTemplate.Size = new System.Drawing.Size(128, 21);
            this.cboNewAccountPanelTemplate.TabIndex = 9;
            // 
            // cboCallinJobExistingAccount
            // 
            this.cboCallinJobExistingAccount.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cboCallinJobExistingAccount.Location = new System.Drawing.Point(232, 88);
            this.cboCallinJobExistingAccount.Name = "cboCallinJobExistingAccount";
            this.cboCallinJobExistingAccount.Size = new System.Drawing.Size(128, 21);
            this.cboCallinJobExistingAccount.TabIndex = 8;
            // 
            // cboCallinJobNewAccount
            // 
            this.cboCallinJobNewAccount.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cboCallinJobNewAccount.Location = new System.Drawing.Point(232, 64);
            this.cboCallinJobNewAccount.Name = "cboCallinJobNewAccount";
            this.cboCallinJobNewAccount.Size = new System.Drawing.Size(128, 21);
            this.cboCallinJobNewAccount.TabIndex = 7;
            // 
            // cboFolderForCallinJob
            // 
            this.cboFolderForCallinJob.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cboFolderForCallinJob.Location = new System.Drawing.Point(232, 40);
            this.cboFolderForCallinJob.Name = "cboFolderForCallinJob";
            this.cboFolderForCallinJob.Size = new System.Drawing.Size(128, 21);
            this.cboFolderForCallinJob.TabIndex = 6;
            // 
            // cboDbForCallinJob
            // 
            this.cboDbForCallinJob.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cboDbForCallinJob.Location = new System.Drawing.Point(232, 16);
            this.cboDbForCallinJob.Name = "cboDbForCallinJob";
            this.cboDbForCallinJob.Size = new System.Drawing.Size(128, 21);
            this.cboDbForCallinJob.TabIndex = 5;
            this.cboDbForCallinJob.SelectedIndexChanged += new System.EventHandler(this.cboDbForCallinJob_SelectedIndexChanged);
            // 
            // lblNewAcctPanelTemplate
            // 
            this.lblNewAcctPanelTemplate.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.lblNewAcctPanelTemplate.Location = new System.Drawing.Point(16, 112);
            this.lblNewAcctPanelTemplate.Name = "lblNewAcctPanelTemplate";
            this.lblNewAcctPanelTemplate.Size = new System.Drawing.Size(200, 16);
            this.lblNewAcctPanelTemplate.TabIndex = 4;
            this.lblNewAcctPanelTemplate.Text = "New Account Panel Template:";
            this.lblNewAcctPanelTemplate.TextAlign = System.Drawing.ContentAlignment.TopRight;
            // 
            // lblCallinJobExistingAcct
            // 
            this.lblCallinJobExistingAcct.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.lblCallinJobExistingAcct.Location = new System.Drawing.Point(16, 88);
            this.lblCallinJobExistingAcct.Name = "lblCallinJobExistingAcct";
            this.lblCallinJobExistingAcct.Size = new System.Drawing.Size(200, 16);
            this.lblCallinJobExistingAcct.TabIndex = 3;
            this.lblCallinJobExistingAcct.Text = "Call-in Job Existing Account:";
            this.lblCallinJobExistingAcct.TextAlign = System.Drawing.ContentAlignment.TopRight;
            // 
            // lblCallinJobNewAcct
            // 
            this.lblCallinJobNewAcct.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.lblCallinJobNewAcct.Location = new System.Drawing.Point(16, 64);
            this.lblCallinJobNewAcct.Name = "lblCallinJobNewAcct";
            this.lblCallinJobNewAcct.Size = new System.Drawing.Size(200, 16);
            this.lblCallinJobNewAcct.TabIndex = 2;
            this.lblCallinJobNewAcct.Text = "Call-in Job New Account:";
            this.lblCallinJobNewAcct.TextAlign = System.Drawing.ContentAlignment.TopRight;
            // 
            // lblCallinFolder
            // 
            this.lblCallinFolder.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.lblCallinFolder.Location = new System.Drawing.Point(16, 40);
            this.lblCallinFolder.Name = "lblCallinFolder";
            this.lblCallinFolder.Size = new System.Drawing.Size(200, 16);
            this.lblCallinFolder.TabIndex = 1;
            this.lblCallinFolder.Text = "Folder for Call-in Job:";
            this.lblCallinFolder.TextAlign = System.Drawing.ContentAlignment.TopRight;
            // 
            // lblCallinDb
            // 
            this.lblCallinDb.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.lblCallinDb.Location = new System.Drawing.Point(16, 16);
            this.lblCallinDb.Name = "lblCallinDb";
            this.lblCallinDb.Size = new System.Drawing.Size(200, 16);
            this.lblCallinDb.TabIndex = 0;
            this.lblCallinDb.Text = "Database for Call-in Job:";
            this.lblCallinDb.TextAlign = System.Drawing.ContentAlignment.TopRight;
            // 
            // lblInfo
            // 
            this.lblInfo.Location = new System.Drawing.Point(16, 8);
            this.lblInfo.Name = "lblInfo";
            this.lblInfo.Size = new System.Drawing.Size(376, 32);
            this.lblInfo.TabIndex = 3;
            this.lblInfo.Text = "Note: New settings will not take effect until the Job Server service is stopped " +
                "and restarted.";
            // 
            // errWarning
            // 
            // BlinkRate keeps its default: NeverBlink does not blink, and Mono's ErrorProvider refuses a rate of 0.
            this.errWarning.BlinkStyle = System.Windows.Forms.ErrorBlinkStyle.NeverBlink;
            this.errWarning.ContainerControl = this;
            this.errWarning.Icon = ((System.Drawing.Icon)(resources.GetObject("errWarning.Icon")));
            // 
            // frmOptions
            // 
            this.AutoScaleBaseSize = new System.Drawing.Size(5, 14);
            this.ClientSize = new System.Drawing.Size(418, 375);
            this.Controls.Add(this.lblInfo);
            this.Controls.Add(this.tabControl1);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.btnOk);
            this.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "frmOptions";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "E3 JobServer Options";
            this.tabControl1.ResumeLayout(false);
            this.tabpGeneral.ResumeLayout(false);
            this.tabpGeneral.PerformLayout();
            this.tabpCallout.ResumeLayout(false);
            this.grpCallOutDBs.ResumeLayout(false);
            this.tabpCallin.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.errWarning)).EndInit();
            this.ResumeLayout(false);

        }
		#endregion

        /// <summary>
        /// Loads the service settings from HKLM under Software\TorriTec\EDJobServer and its Callin,
        /// Callout and DefaultKeys subkeys. Missing values fall back to interval 20, logging off
        /// and port 8855.
        /// </summary>
        private void ReadRegistryOptions()
        {
            // Get registry settings
            LoadCalloutDBs();

            // OpenSubKey opens read-only and returns null when the key is absent, and a null key
            // selects the default branch below.
            string keyName = @"Software\TorriTec\EDJobServer";
            Microsoft.Win32.RegistryKey pKey = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(keyName);
            if (pKey != null)
            {
                // Convert.ToString turns a stored DWORD such as 35 into "35", the same form the
                // text box holds, so txtJobStatusReportInterval_TextChanged sees equal strings
                // after loading.
                strInterval = Convert.ToString(pKey.GetValue("Interval", 20));
                // Any nonzero stored value enables logging; a missing value falls back to 0, which
                // means off.
                bEnableLog = ((Int32) pKey.GetValue("EnableLog",0) != 0);
                strPortNum = Convert.ToString(pKey.GetValue("Port", 8855));
                pKey.Close();
            }
            else
            {
                strInterval = "20";
                bEnableLog = false;
                strPortNum = "8855";
            }

            // Now populate fields and controls
            txtJobStatusReportInterval.Text = strInterval;
            chkEnableLogFile.Checked = bEnableLog;
            txtPort.Text = strPortNum;


            // The saved call-in server is read before the call-out lists are filled; an empty name
            // makes LoadCallinSettings leave the job-type and folder combos empty.
            keyName = @"Software\TorriTec\EDJobServer\Callin";
            pKey = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(keyName);
            string strDBServer = "";
            if (pKey != null)
            {
                strDBServer = Convert.ToString(pKey.GetValue("DBServerName", ""));
                pKey.Close();
            }
            LoadCallinSettings(strDBServer);

            keyName = @"Software\TorriTec\EDJobServer\Callout";
            pKey = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(keyName);
            // The collection has to start empty, because the loop below reads m_sCalloutDBs[ic] as
            // the value it has just added.
            m_sCalloutDBs.Clear();

            if (pKey != null)
            {
                // name in keyNames array list is a unique key. Such keys
                // are maintained by program
                string[] keyNames = pKey.GetValueNames();
                // Every value under Callout becomes a current database and a call-in choice,
                // whatever its name; LoadCalloutDBs, by contrast, accepts only names that start
                // with DATABASE.
                for (int ic=0;ic<keyNames.Length ;ic++) 
                {
                    m_sCalloutDBs.Add(Convert.ToString(pKey.GetValue(keyNames[ic])));
                    lstCurrentDatabases.Items.Add(m_sCalloutDBs[ic]);
                    cboDbForCallinJob.Items.Add(m_sCalloutDBs[ic]);
                }
            }
            // ObjectCollection.Contains compares the strings exactly, so a stored "srv1" does not
            // select a listed "SRV1". Setting SelectedIndex raises
            // cboDbForCallinJob_SelectedIndexChanged, which calls LoadCallinSettings again for the
            // same server.
            if (cboDbForCallinJob.Items.Contains(strDBServer))
            {
                cboDbForCallinJob.SelectedIndex = cboDbForCallinJob.Items.IndexOf(strDBServer);
            }
        }
 
        /// <summary>
        /// Fills the Available Databases combo, first from registry values and then with local
        /// database instances that answer a test connection. Any exception is swallowed, so the
        /// combo keeps whatever entries were added before the failure.
        /// </summary>
        private void LoadCalloutDBs()
        {
            try
            {
                cboAvailableDatabases.Items.Clear();
                Microsoft.Win32.RegistryKey pKey;
                pKey = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(@"SOFTWARE\TorriTec\EDJobServer\Callout");
                if (pKey != null)
                {
                    string[] keyNames = pKey.GetValueNames();
                    for (int i=0;i<keyNames.Length ;i++)
                    {
                        string strValue = Convert.ToString(pKey.GetValue(keyNames[i],""));
                        // ToUpper makes the prefix test case-insensitive: a value "Database1"
                        // holding "SRV1" adds SRV1, while a value "Other" is skipped, and so is an
                        // empty value.
                        if (keyNames[i].ToUpper().StartsWith("DATABASE") && strValue !=null && strValue.Length>0)
                        {
                            cboAvailableDatabases.Items.Add(strValue);
                        }
                    }
                    pKey.Close();
                }
                pKey = null;
                // add current machine if it is running MSDE and
                if (!cboAvailableDatabases.Items.Contains(System.Environment.MachineName))
                {
                    if (DBServerExists("MSSQLSERVER",System.Environment.MachineName,true))
                    {
                        cboAvailableDatabases.Items.Add(System.Environment.MachineName);
                    }
                }
                // also check if MSDE2000 instance is installed and running
                if (!cboAvailableDatabases.Items.Contains(System.Environment.MachineName + "\\EDMSDE2000"))
                {					
                    // A named SQL Server instance is addressed as machine name, backslash and
                    // instance name, both as the data source and as the combo entry.
                    if (DBServerExists("MSSQL$EDMSDE2000",System.Environment.MachineName + "\\EDMSDE2000",true))
                    {
                        cboAvailableDatabases.Items.Add(System.Environment.MachineName + "\\EDMSDE2000");
                    }
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Returns true only when the named local service can be looked up, and started if it is
        /// stopped, and a connection to the master catalog then opens. Any exception from the
        /// lookup or from Start leaves bServiceExists false, so the result is false.
        /// </summary>
        private bool DBServerExists(string serviceName, string serverName, bool useSqlAuthentication)
        {
            System.ServiceProcess.ServiceController myService;
            bool bServiceExists = false;
            bool bCanOpenDbConnection = false;

            // check for existence of named service
            // Note: this only works on the local machine!!
            try
            {
                myService = new ServiceController(serviceName);
                if (myService.Status == ServiceControllerStatus.Stopped)
                {
                    // A stopped service is started here, so opening this dialog can start a local
                    // database service.
                    myService.Start();
                }
                bServiceExists = true;
            }
            catch
            {
                // Do nothing - leave it to be set to false
            }

            // The connection test runs only after the service lookup succeeded; otherwise false is
            // returned without trying to connect.
            if (bServiceExists == true)
            {
                // now that we know the service is running, ensure we can access the master database
               bCanOpenDbConnection = CanOpenDBConnection(serverName, "master", useSqlAuthentication);
            }
            return bCanOpenDbConnection;
        }

        /// <summary>
        /// Returns true when a connection to databaseName on serverName opens. Any exception, such
        /// as an unknown server, a failed login or a timeout, is swallowed and gives false. Pooling
        /// is turned off, so each call opens a new physical connection and does not reuse an
        /// earlier result.
        /// </summary>
        private bool CanOpenDBConnection(string serverName, string databaseName, bool useSqlAuthentication)
        {
            bool bReturn = false;
            SqlConnection sqlCn = new SqlConnection();
            string strConn = "";

            if (useSqlAuthentication)
            {
                // SQL login branch: the password comes from EncryptFile's decryption call. No
                // Connect Timeout is given, so the SqlClient default of 15 seconds applies.
                strConn = @"Persist Security Info=True;Pooling=false;" 
                    + "User ID=E3User;Password=" + EncryptFile.GetDecryptedText(EncryptFile.EncryptedDbPassword) + ";Initial Catalog=" 
                    + databaseName + ";Data Source=" + serverName;
            }
            else
            {
                // Integrated-security branch: this one sets its own 10-second connect timeout.
                strConn = @"Integrated Security=SSPI;Pooling=false;Persist Security"
                    + " Info=False;Connect Timeout=10;Initial Catalog=" + databaseName 
                    + ";Data Source=" + serverName;
            }
            
            try
            {
                sqlCn.ConnectionString = strConn;
                sqlCn.Open();
                // bReturn is set straight after Open, so a failure in Close or Dispose still
                // reports success.
                bReturn = true;
                sqlCn.Close();
                sqlCn.Dispose();
                sqlCn = null;
            }
            catch
            {
            }
            return bReturn;
        }

        /// <summary>
        /// Rebuilds the panel list with one row for each value under DefaultKeys: the value name is
        /// the panel type in column 0 and the value data is the default code in column 1. Any
        /// exception is shown in a message box after the localized unexpected-error text.
        /// </summary>
        private void LoadDefaultDLCodes()
        {
            try
            {
                lvPanelDefaultDLCode.Items.Clear();
                string keyName = @"Software\TorriTec\EDJobServer\DefaultKeys";
                // CreateSubKey opens the key, or creates it when it is missing, and needs write
                // access to the local machine hive.
                Microsoft.Win32.RegistryKey pKey = Microsoft.Win32.Registry.LocalMachine.CreateSubKey(keyName);
                if (pKey != null)
                {
                    // name in keyNames array list is a unique key. Such keys
                    // are maintained by program
                    string[] keyNames = pKey.GetValueNames();
                    for (int i = 0; i < keyNames.Length; i++)
                    {
                        ListViewItem item = new ListViewItem(keyNames[i]);
                        item.SubItems.Add( Convert.ToString(pKey.GetValue(keyNames[i], "")));
                        item = lvPanelDefaultDLCode.Items.Add(item);
                    }
                }
            }
            catch (Exception ex)
            {
                System.Windows.Forms.MessageBox.Show(E3JobRes.ResourceStrings.LoadString("MSG_UNEXPECTEDERROR")
                    + ex.ToString());
            }
        }

        /// <summary>
        /// Reads the saved call-in choices, rebuilds the panel-template combo every time, and
        /// rebuilds the job-type and folder combos from server queries only when a server name is
        /// given. Any exception is shown raw in a message box.
        /// </summary>
        private void LoadCallinSettings(string strDBServer)
        {
            try
            {
                string keyName = @"Software\TorriTec\EDJobServer\Callin";
                // CreateSubKey opens the key, or creates it when it is missing.
                Microsoft.Win32.RegistryKey pKey = Microsoft.Win32.Registry.LocalMachine.CreateSubKey(keyName);

                string strFolder = "";
                string strNewJobTypeValue = "";
                string strExistingJobTypeValue = "";
                string strPanel = "";

                if (pKey != null) 
                {
                    // Each missing value falls back to an empty string.
                    strFolder = (string)pKey.GetValue("Folder", "");
                    strNewJobTypeValue = (string)pKey.GetValue("JobTypeNew", "");
                    strExistingJobTypeValue = (string)pKey.GetValue("JobTypeExist", "");
                    strPanel = (string)pKey.GetValue("NewAcctPnlTemplate", "");
                    pKey.Close();
                }
                cboNewAccountPanelTemplate.Items.Clear();
                // The two entries are fixed, so SelectedIndex 1 always means "Custom".
                cboNewAccountPanelTemplate.Items.Add("Default BRIVIREN");
                cboNewAccountPanelTemplate.Items.Add("Custom");
                // The comparison ignores case. Any other stored value, including an empty one,
                // selects "Default BRIVIREN".
                if (strPanel.ToLower() == "Custom".ToLower())
                {
                    cboNewAccountPanelTemplate.SelectedIndex = 1;
                }
                else
                {
                    cboNewAccountPanelTemplate.SelectedIndex = 0;
                }
                
                // These are cleared even when no server is given, so choosing an empty server
                // leaves all three combos empty.
                cboCallinJobNewAccount.Items.Clear();
                cboCallinJobExistingAccount.Items.Clear();
                cboFolderForCallinJob.Items.Clear();

                if (strDBServer.Length>0)
                {
                    // GetParameters receives an empty argument array for both the job-type and the
                    // folder query.
                    object[] args = new Object[0];
                    BridaFen.Enterprise.Downloader.Server.TransServer objTSer=new BridaFen.Enterprise.Downloader.Server.TransServer();

                    DataSet ds= objTSer.GetParameters(strDBServer, ParamType.tsJobType, args);

                    cboCallinJobNewAccount.Items.Clear();
                    cboCallinJobExistingAccount.Items.Clear();
                    // The leading empty entry lets a stored empty value select a blank choice:
                    // with JobTypeNew "", Contains("") is true and index 0 is selected, and
                    // SaveSettings then writes the empty text back.
                    cboCallinJobNewAccount.Items.Add("");
                    cboCallinJobExistingAccount.Items.Add("");
                    if (ds!=null && ds.Tables.Count>0 && ds.Tables[0].Rows.Count>0)
                    {
                        foreach (System.Data.DataRow dr in ds.Tables[0].Rows)
                        {
                            // Only rows whose first column reads "1", "2" or "10" are offered;
                            // column 1 holds the name that is shown and stored. Both combos
                            // receive the same list.
                            if (dr[0].ToString()=="1" || dr[0].ToString()=="2" || dr[0].ToString()=="10")
                            {
                                cboCallinJobNewAccount.Items.Add(dr[1].ToString());
                                cboCallinJobExistingAccount.Items.Add(dr[1].ToString());
                            }
                        }
                    }
                    // When the saved value is not in the list, the selection stays at -1, the
                    // DropDownList's Text is empty, and saving writes an empty value.
                    if (cboCallinJobNewAccount.Items.Contains(strNewJobTypeValue))
                    {
                        cboCallinJobNewAccount.SelectedIndex = cboCallinJobNewAccount.Items.IndexOf(strNewJobTypeValue);
                    }
                    if (cboCallinJobExistingAccount.Items.Contains(strExistingJobTypeValue))
                    {
                        cboCallinJobExistingAccount.SelectedIndex = cboCallinJobExistingAccount.Items.IndexOf(strExistingJobTypeValue);
                    }
                    ds= objTSer.GetParameters(strDBServer, ParamType.tsFolderName, args);
                    cboFolderForCallinJob.Items.Clear();
                    cboFolderForCallinJob.Items.Add("");
                    if (ds!=null && ds.Tables.Count>0 && ds.Tables[0].Rows.Count>0)
                    {
                        foreach (System.Data.DataRow dr in ds.Tables[0].Rows)
                        {
                            // Folder rows with an empty name are skipped, so the only blank entry
                            // is the one added above.
                            if (dr[1].ToString()!="")
                            {
                                cboFolderForCallinJob.Items.Add(dr[1].ToString());
                            }
                        }
                    }
                    if (cboFolderForCallinJob.Items.Contains(strFolder))
                    {
                        cboFolderForCallinJob.SelectedIndex = cboFolderForCallinJob.Items.IndexOf(strFolder);
                    }
                }
            }
            catch (Exception ex)
            {
                System.Windows.Forms.MessageBox.Show(ex.ToString());
            }
        }
        
        /// <summary>
        /// Writes to four keys in order: the root key, Callin, Callout and DefaultKeys, creating
        /// any key that is missing. It expects ValidateSettings to have passed, since
        /// Convert.ToInt32 throws on non-numeric port or interval text.
        /// </summary>
        private void SaveSettings()
        {
            string keyName;
            keyName = @"Software\TorriTec\EDJobServer";
            Microsoft.Win32.RegistryKey pKey = Microsoft.Win32.Registry.LocalMachine.CreateSubKey(keyName);
            if (pKey !=null)
            {
                // The flag is stored as the integer 1 or 0, the form ReadRegistryOptions reads
                // back.
                pKey.SetValue("EnableLog", (chkEnableLogFile.Checked ? 1 : 0));
                // An Int32 passed to SetValue is stored as a DWORD, which ReadRegistryOptions
                // converts back to text.
                pKey.SetValue("Interval", Convert.ToInt32(txtJobStatusReportInterval.Text));
                pKey.SetValue("Port", Convert.ToInt32(txtPort.Text));
            }

            keyName = @"Software\TorriTec\EDJobServer\Callin";
            pKey = Microsoft.Win32.Registry.LocalMachine.CreateSubKey(keyName);
            if (pKey !=null)
            {
                // Each combo's Text is the selected entry, or empty when nothing is selected.
                pKey.SetValue("DBServerName", cboDbForCallinJob.Text);
                pKey.SetValue("Folder", cboFolderForCallinJob.Text);
                pKey.SetValue("JobTypeExist", cboCallinJobExistingAccount.Text);
                pKey.SetValue("JobTypeNew", cboCallinJobNewAccount.Text);
                pKey.SetValue("NewAcctPnlTemplate", cboNewAccountPanelTemplate.Text);
            }

            keyName = @"Software\TorriTec\EDJobServer\Callout";
            pKey = Microsoft.Win32.Registry.LocalMachine.CreateSubKey(keyName);
            if (pKey != null)
            {
                // Delete all of the current keys
                string[] keyNames = pKey.GetValueNames();
                // All existing values are deleted first, so removed databases do not linger: with
                // three stored and two listed, only Database1 and Database2 remain.
                for (int i=0;i<keyNames.Length ;i++) 
                {
                    pKey.DeleteValue(keyNames[i]);
                }

                // now write out the list of current databases
                for (int i=0;i<lstCurrentDatabases.Items.Count ;i++) 
                {
                    // The names are numbered from 1, for example Database1 and Database2, and they
                    // pass the DATABASE prefix filter in LoadCalloutDBs.
                    pKey.SetValue("Database" + (i+1).ToString(), Convert.ToString(lstCurrentDatabases.Items[i]));
                }
            }
            keyName = @"Software\TorriTec\EDJobServer\DefaultKeys" ;
            pKey = Microsoft.Win32.Registry.LocalMachine.CreateSubKey(keyName);
            if (pKey != null)
            {
                string[] keyNames = pKey.GetValueNames();
                // DefaultKeys uses the same delete-then-write pattern. Value names are panel
                // types, so when two rows share a panel type the later SetValue overwrites the
                // earlier one and the last row wins.
                for (int i=0;i<keyNames.Length ;i++) 
                {
                    pKey.DeleteValue(keyNames[i]);
                }
                for (int i=0;i<lvPanelDefaultDLCode.Items.Count;i++)
                {
                    pKey.SetValue(lvPanelDefaultDLCode.Items[i].Text, 
                        lvPanelDefaultDLCode.Items[i].SubItems[1].Text); 
                }
            }
        }

        private void btnOk_Click(object sender, System.EventArgs e)
        {
            // If validation fails the dialog stays open with focus on the bad field; otherwise the
            // registry is written before DialogResult is set, and setting it closes the modal
            // dialog.
            if (ValidateSettings())
            {
                SaveSettings();
                DialogResult = DialogResult.OK;
            }
        }

        /// <summary>
        /// The port only has to parse as an int. The interval must parse and must not exceed 100,
        /// so "100" passes and "101" fails. An empty box fails TryParse and shows the matching
        /// message.
        /// </summary>
        private bool ValidateSettings()
        {

            int nValue;
            if (!int.TryParse(txtPort.Text, out nValue))
            {
                MessageBox.Show(E3JobRes.ResourceStrings.LoadString("FRMOPTIONS.MSG_INVALIDPORT"), E3JobRes.ResourceStrings.LoadString("MSG_ERROR"), MessageBoxButtons.OK, MessageBoxIcon.Error);
                txtPort.Focus();
                return false;
            }
            if (!int.TryParse(txtJobStatusReportInterval.Text, out nValue) || nValue > 100)
            {
                MessageBox.Show(E3JobRes.ResourceStrings.LoadString("FRMOPTIONS.MSG_INVALIDINTERVAL"), E3JobRes.ResourceStrings.LoadString("MSG_ERROR"), MessageBoxButtons.OK, MessageBoxIcon.Error);
                txtJobStatusReportInterval.Focus();
                return false;
            }
            return true;
        }

        bool IsNumeric(System.Object Expression)
        {
            // Returns true if Expression is a number.
            try
            {
                double result = double.Parse(Convert.ToString(Expression),System.Globalization.NumberStyles.Any,System.Globalization.NumberFormatInfo.InvariantInfo);
                return true;
            }
            catch 
            {
                return false;
            }
            
        }
        
        bool IsInteger(System.Object expression)
        {
            try
            {
                double result = double.Parse(Convert.ToString(expression),System.Globalization.NumberStyles.Integer,System.Globalization.NumberFormatInfo.InvariantInfo);
                return true;
            }
            catch 
            {
                return false;
            }
        }

        private void btnCancel_Click(object sender, System.EventArgs e)
        {
            DialogResult = DialogResult.Cancel;
        }

        private void MoveValue(ListBox source, ListBox destination, string text) 
        {
            // Remove text from source and add it to destination
            if (source.Items.Contains(text)) 
                source.Items.Remove(text);

            if (!destination.Items.Contains(text)) 
                destination.Items.Add(text);
        }

        /// <summary>
        /// Uses the combo's Text, so a name typed by hand works as well as a listed one. The name
        /// is tested against the E3 catalog with the SQL login. When that fails the user is asked,
        /// and answering No leaves both lists unchanged.
        /// </summary>
        private void btnAddDb_Click(object sender, System.EventArgs e)
        {
            if(cboAvailableDatabases.Text.Length >0)
            {
                System.Windows.Forms.Cursor.Current = Cursors.WaitCursor;
                if (!CanOpenDBConnection(cboAvailableDatabases.Text, "E3", true))
                {
                    if (MessageBox.Show(string.Format(E3JobRes.ResourceStrings.LoadString("FRMOPTIONS.MSG_CONNECTION_FAILED"), cboAvailableDatabases.Text), E3JobRes.ResourceStrings.LoadString("FRMOPTIONS.MSG_CN_FAILED_TITLE"), MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.No)
                    return;
                }
                // In single-database mode, every entry in both lists that differs from the chosen
                // name (ignoring case) is removed, leaving at most the chosen one.
                if (rdoSingleDatabase.Checked)
                {
                    // i advances only when an item is kept, because RemoveAt shifts the later
                    // items down: for [A, B, C] with B chosen, A is removed at index 0, B is kept
                    // and i becomes 1, then C is removed, leaving [B].
                    for (int i = 0; i < lstCurrentDatabases.Items.Count;)
                    {
                        if (((string)(lstCurrentDatabases.Items[i])).ToUpper() != cboAvailableDatabases.Text.ToUpper())
                        {
                            lstCurrentDatabases.Items.RemoveAt(i);
                        }
                        else
                        {
                            i++;
                        }
                    }

                    for (int i=0;i<cboDbForCallinJob.Items.Count;)
                    {
                        if (((string)(cboDbForCallinJob.Items[i])).ToUpper() !=  cboAvailableDatabases.Text.ToUpper())
                        {
                            cboDbForCallinJob.Items.RemoveAt(i);
                        }
                        else
                        {
                            i++;
                        }
                    }
                }
                // Names are added uppercased, so "srv1" is listed as "SRV1". The restart warning
                // appears only when a new entry was actually added.
                if (!lstCurrentDatabases.Items.Contains(cboAvailableDatabases.Text.ToUpper()))
                {
                    lstCurrentDatabases.Items.Add(cboAvailableDatabases.Text.ToUpper());
                    errWarning.SetError(lstCurrentDatabases, E3JobRes.ResourceStrings.LoadString("FRMOPTIONS.MSG_NEEDSRESTART"));
                    errWarning.SetIconAlignment(lstCurrentDatabases, ErrorIconAlignment.BottomRight);
                }
                // Each added database also becomes a choice for the call-in job.
                if (!cboDbForCallinJob.Items.Contains(cboAvailableDatabases.Text.ToUpper()))
                {
                    cboDbForCallinJob.Items.Add(cboAvailableDatabases.Text.ToUpper());
                }
                System.Windows.Forms.Cursor.Current = Cursors.Default;
            }
        }

        private void btnRemoveDb_Click(object sender, System.EventArgs e)
        {
            // With nothing selected, SelectedIndex is -1 and nothing happens.
            if (lstCurrentDatabases.SelectedIndex>=0)
            {
                lstCurrentDatabases.Items.RemoveAt(lstCurrentDatabases.SelectedIndex);
                errWarning.SetError(lstCurrentDatabases, E3JobRes.ResourceStrings.LoadString("FRMOPTIONS.MSG_NEEDSRESTART"));
                errWarning.SetIconAlignment(lstCurrentDatabases, ErrorIconAlignment.BottomRight);
            }
        }

        private void txtPort_KeyPress(object sender, System.Windows.Forms.KeyPressEventArgs e)
        {
            // Only digits and backspace (character 8) reach the box; Handled discards every other
            // key. Pasted text is not filtered here, so ValidateSettings still checks the value.
            if (!(Char.IsDigit(e.KeyChar) || e.KeyChar == 8))
            {
                e.Handled = true;
            }
        }

        private void txtJobStatusReportInterval_KeyPress(object sender, System.Windows.Forms.KeyPressEventArgs e)
        {
            if (!(Char.IsDigit(e.KeyChar) || e.KeyChar == 8))
            {
                e.Handled = true;
            }
        }

        /// <summary>
        /// Opens the edit dialog with empty fields and appends a row only on OK; duplicate panel
        /// types are not checked here and collapse to the last row when saved. The dialog is
        /// disposed in both cases.
        /// </summary>
        private void mnuAdd_Click(object sender, System.EventArgs e)
        {
            frmEditDLCode frm =new frmEditDLCode("","");
            if (frm.ShowDialog(this)==DialogResult.OK)
            {
                ListViewItem objItem = new ListViewItem();
                objItem.Text = frm.PanelType;
                objItem.SubItems.Add(frm.DefaultDLCode);
                lvPanelDefaultDLCode.Items.Add(objItem);
            }
            frm.Dispose();
            frm = null;
        }

        private void mnuEdit_Click(object sender, System.EventArgs e)
        {
            if(lvPanelDefaultDLCode.SelectedItems.Count==0)
            {
                MessageBox.Show(E3JobRes.ResourceStrings.LoadString("FRMOPTIONS.MSG_SELECT_AN_ITEM"), E3JobRes.ResourceStrings.LoadString("FRMOPTIONS.MSG_NOTHING_SELECTED"), MessageBoxButtons.OK, MessageBoxIcon.Information);
                return;
            }
            // MultiSelect is off, so the first selected item is the only one, and it is edited in
            // place.
            ListViewItem objItem = lvPanelDefaultDLCode.SelectedItems[0];

            frmEditDLCode frm =new frmEditDLCode(objItem.Text, objItem.SubItems[1].Text);
            if (frm.ShowDialog(this)==DialogResult.OK)
            {
                objItem.Text = frm.PanelType;
                objItem.SubItems[1].Text = frm.DefaultDLCode;
            }
            frm.Dispose();
            frm = null;
        }

        private void mnuDelete_Click(object sender, System.EventArgs e)
        {
            if(lvPanelDefaultDLCode.SelectedItems.Count==0)
            {
                MessageBox.Show(E3JobRes.ResourceStrings.LoadString("FRMOPTIONS.MSG_SELECT_AN_ITEM"), 
                    E3JobRes.ResourceStrings.LoadString("FRMOPTIONS.MSG_NOTHING_SELECTED"), 
                    MessageBoxButtons.OK, MessageBoxIcon.Information);
                return;
            }

            // MessageBoxDefaultButton.Button2 makes No the default, so pressing Enter does not
            // delete.
            if (MessageBox.Show(E3JobRes.ResourceStrings.LoadString("FRMOPTIONS.MSG_DELETE_ITEM_QUESTION"), E3JobRes.ResourceStrings.LoadString("FRMOPTIONS.MSG_DELETE_ITEM_TITLE"), MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button2) == DialogResult.Yes)
            {
                // SelectedIndices[0] is the same single item that was checked above.
                lvPanelDefaultDLCode.Items.RemoveAt(lvPanelDefaultDLCode.SelectedIndices[0]);
            }
        }

        /// <summary>
        /// Reloads the call-in combos for the chosen server. Because LoadCallinSettings rereads the
        /// Callin key, saved selections return wherever they exist in the new server's lists. An
        /// empty Text skips the reload.
        /// </summary>
        private void cboDbForCallinJob_SelectedIndexChanged(object sender, System.EventArgs e)
        {
            if (cboDbForCallinJob.Text.Length>0)
            {
                LoadCallinSettings(cboDbForCallinJob.Text);
            }
        }

        private void chkEnableLogFile_CheckedChanged(object sender, System.EventArgs e)
        {
            // The warning shows only while the box differs from the loaded value; setting it back
            // clears the icon through the empty error string.
            if (bEnableLog != chkEnableLogFile.Checked)
            {
                errWarning.SetError(chkEnableLogFile, E3JobRes.ResourceStrings.LoadString("FRMOPTIONS.MSG_NEEDSRESTART"));
            }
            else
            {
                errWarning.SetError(chkEnableLogFile, "");
            }
        }

        private void txtJobStatusReportInterval_TextChanged(object sender, System.EventArgs e)
        {
            // This is a plain string comparison, so "020" counts as changed from "20" even though
            // both parse to the same number.
            if (strInterval !=txtJobStatusReportInterval.Text)
            {
                errWarning.SetError(txtJobStatusReportInterval, E3JobRes.ResourceStrings.LoadString("FRMOPTIONS.MSG_NEEDSRESTART"));
            }
            else
            {
                errWarning.SetError(txtJobStatusReportInterval, "");
            }
        }

        private void txtPort_TextChanged(object sender, System.EventArgs e)
        {
            // As with the interval, the comparison is on text: a port box holding "08855" shows
            // the warning against a loaded "8855".
            if (strPortNum !=txtPort.Text)
            {
                errWarning.SetError(txtPort, E3JobRes.ResourceStrings.LoadString("FRMOPTIONS.MSG_NEEDSRESTART"));
            }
            else
            {
                errWarning.SetError(txtPort, "");
            }
        }
    }
}
