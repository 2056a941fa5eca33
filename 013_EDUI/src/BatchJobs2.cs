/*
 * A WinForms user control for batch panel jobs: a grid of accounts and a grid of properties,
 * driven by tool strips, with a second constructor that preloads batch-import data. Lazy getters
 * create the current job, search criteria, account collection and default template on first read,
 * and the object they create is reused on every later read. The CallType setter walks every
 * account row and decides, from the call type and the account's panel phone, whether the row can
 * be selected and what status text it shows. After that pass it calls UpdateJobStatus once.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.Data;
using System.Threading;
using EDUIHelp;
using EDUIWorkflowInterfaces;
using EDUIConfig;

namespace EDUI
{
	public partial class BatchJobs2 : System.Windows.Forms.UserControl
	{		
        #region " Designer Controls "

        internal System.Windows.Forms.SplitContainer SplitContainer;
        /// <summary>
        /// CallType reads each row's cell 0 Tag as an IPanelAccount, writes status text to cell 5
        /// and copies the back colour of cell 1, so the column order of this grid must keep those
        /// positions.
        /// </summary>
        internal System.Windows.Forms.DataGridView dgvAccounts;
        internal System.Windows.Forms.DataGridViewTextBoxColumn DataGridViewTextBoxColumn4;
        internal System.Windows.Forms.DataGridViewTextBoxColumn DataGridViewTextBoxColumn5;
        internal System.Windows.Forms.DataGridViewTextBoxColumn DataGridViewTextBoxColumn6;
        internal System.Windows.Forms.DataGridViewTextBoxColumn DataGridViewTextBoxColumn7;
        internal System.Windows.Forms.DataGridViewTextBoxColumn DataGridViewTextBoxColumn8;
        internal System.Windows.Forms.DataGridViewTextBoxColumn DataGridViewTextBoxColumn9;
        internal System.Windows.Forms.DataGridView dgvPropOptions;
        internal System.Windows.Forms.ToolStrip ToolStrip2;
        internal System.Windows.Forms.ToolStripButton tsbRun;
        internal System.Windows.Forms.ToolStripButton tsbCancel;
        internal System.Windows.Forms.ToolStripButton tsbClose;
        internal System.Windows.Forms.ToolStripButton tsbHelp;
        internal System.Windows.Forms.ToolStrip ToolStrip1;
        internal System.Windows.Forms.ToolStripButton tsbSelectAllAcc;
        internal System.Windows.Forms.ToolStripButton tsbSelectNoneAcc;
        internal System.Windows.Forms.ToolStrip ToolStrip3;
        internal System.Windows.Forms.ToolStripButton tsbSelectAllProp;
        internal System.Windows.Forms.ToolStripButton tsbSelectNoneProp;
        internal System.Windows.Forms.ToolStrip ToolStrip4;
        internal System.Windows.Forms.ToolStripButton tsbSearch;
        internal System.Windows.Forms.ToolStripButton tsbRefresh;
        internal System.Windows.Forms.ToolTip ToolTip1;
        internal System.Windows.Forms.ToolStrip ToolStrip5;
        internal System.Windows.Forms.ToolStripSeparator ToolStripSeparator1;
        internal System.Windows.Forms.ToolStripLabel tsblblselectpaneltemplate;
        internal System.Windows.Forms.ToolStripComboBox tscboPanelTemplate;
        internal System.Windows.Forms.ToolStrip ToolStrip6;
        internal System.Windows.Forms.ToolStripLabel tslblselectfolder;
        internal System.Windows.Forms.ToolStripComboBox tsCboPanelType;
        internal System.Windows.Forms.ToolStripLabel tslblJobStatus;
        internal System.Windows.Forms.ToolStripComboBox tsJobStatus;
        internal System.Windows.Forms.ToolStripComboBox tsCboSelectFolder;
        internal System.Windows.Forms.ToolStripLabel tslbljobtemplate;
        internal System.Windows.Forms.ToolStripComboBox tsCboJobTemplate;
        internal System.Windows.Forms.ToolStripSeparator ToolStripSeparator4;
        internal System.Windows.Forms.ToolStripLabel ToolStripLabel1;
        internal System.Windows.Forms.ToolStripLabel tslblpaneltype;
        internal System.Windows.Forms.ToolStripSeparator ToolStripSeparator2;
        internal System.Windows.Forms.ToolStripLabel ToolStripLabel3;
        internal System.Windows.Forms.ToolStripLabel ToolStripLabel6;
        internal System.Windows.Forms.ToolStripSeparator ToolStripSeparator5;
        internal System.Windows.Forms.ToolStripButton tsbViewLog;
        internal System.Windows.Forms.ToolStripButton tsbtnSelectedPath;
        internal System.Windows.Forms.ToolStripTextBox tstxtPath;
        internal System.Windows.Forms.DataGridViewCheckBoxColumn DataGridViewCheckBoxColumn1;
        internal System.Windows.Forms.DataGridViewCheckBoxColumn DataGridViewCheckBoxColumn2;
        internal System.Windows.Forms.ToolStripSeparator ToolStripSeparator6;
        internal System.Windows.Forms.ToolStripLabel ToolStripLabel2;
        internal System.Windows.Forms.ToolStripDropDownButton tsbRingHangRing;
        internal System.Windows.Forms.ToolStripLabel ToolStripLabel8;
        internal System.Windows.Forms.ErrorProvider ErrorProvider1;
        internal System.Windows.Forms.ToolStripButton tsbUpdateOnly;
        internal System.Windows.Forms.ToolStripLabel ToolStripLabel4;
        internal System.Windows.Forms.ToolStripLabel ToolStripLabel7;
        internal System.Windows.Forms.ToolStripSeparator ToolStripSeparator8;
        internal System.Windows.Forms.ToolStripButton btnJobOptions;
        internal System.Windows.Forms.ToolStripLabel ToolStripLabel9;
        internal System.Windows.Forms.ToolStripLabel ToolStripLabel5;
        internal System.Windows.Forms.ToolStripProgressBar tspbProgress;
        internal System.Windows.Forms.ToolStripLabel tslblProgressInfo;
        private System.Windows.Forms.DataGridViewCheckBoxColumn DataGridViewTextBoxColumn1;
        private System.Windows.Forms.DataGridViewTextBoxColumn DataGridViewTextBoxColumn2;
        private System.Windows.Forms.DataGridViewTextBoxColumn DataGridViewTextBoxColumn3;
        private System.ComponentModel.IContainer components;
        internal System.Windows.Forms.StatusBar stbStatus;
        internal System.Windows.Forms.StatusBarPanel sb1;
        internal System.Windows.Forms.Timer tmDelay;
        internal System.Windows.Forms.Label lblFilterInfo;
        internal System.Windows.Forms.GroupBox GroupBox1;
        internal System.Windows.Forms.StatusBarPanel StatusBarPanelCancel;

        #endregion

        #region " Private Variables "

        private string m_PanelType = "";
		private IPanelAccountWorkflow m_Workflow;
		private ISearchCriteria m_SearchCriteria = null;
		private DateTime m_dtStart = DateTime.Now;
		private IJobTemplates objJobTemplates;
		/// <summary>
		/// These resource strings are loaded by field initializers, so they load once per instance,
		/// before either constructor body runs.
		/// </summary>
		private string CONST_ProcessJobStatus = EDUIRes.ResourceStrings.LoadString("BATCH_IMPORT_PROCESSINGJOBS");
		private string CONST_InvalidValueForProp = EDUIRes.ResourceStrings.LoadString("BATCH_IMPORT_INVALIDVALUE_FORPROPERTY");
		private string CONST_InvalidValue = EDUIRes.ResourceStrings.LoadString("BATCH_IMPORT_INVALIDVALUE_VALUE");
		private string CONST_SelectedFile = EDUIRes.ResourceStrings.LoadString("BATCH_IMPORT_SELECTEDFILE");
		private string CONST_PropertyValue = EDUIRes.ResourceStrings.LoadString("BATCH_IMPORT_PROP_VALUE");
		private IPanelAccounts objAccounts = null;
		private IPanelAccounts objTempAccounts = null;

		int m_RHRValue = 1;
		bool m_UseUnassigned = true;
		/// <summary>
		/// Both bounds are taken when the instance is created: the start is ten minutes before that
		/// moment, and the stop is that moment plus the configured JobExpiryDays.
		/// </summary>
		DateTime m_Start = DateTime.Now.AddMinutes(-10);
		DateTime m_Stop = DateTime.Now.AddDays(EDUIConfigManager.EDUIConfig.JobExpiryDays);
		
		#region " public variables "
		private bool m_blnIsBatchImport;
		private int m_intPanelType;
		private IAccountFolder m_AccountFolder;
		private DataTable m_ImportFields;
		private string m_ImportPath;
		private ImportBatchLog m_LogImportData;
		private IDictionary<string, IPanelAccount> m_objValidAcnts;
		private PanelDefinition2.CDeviceInstance iPanelDetails;
		private PanelDefinition2.CDeviceInstance iPanelTemplateDetails;
		private PanelDefinition2.CDeviceInstance m_DefaultPanelTemplateDetails;
		private bool m_CancelFlag;
		private Thread JobThread;
		private IJob m_Job;
		private string m_strAccountNumID = "";
		private ICollection<string> m_InvalidValueAcnts;
		private ICollection<string> m_AllSelectedAccounts;
		private __UIWorkFlow.CAccountExtension CurrentExt;
		private ChangeExtensionAction CurAcntExtAction;
        #endregion

        private bool m_EnableDiffTracking;
        private bool m_SetPanelTime;
        private int m_TimeOfDayOffset;
        private int m_JobType;
        private bool blnSaveOnlySelected;
        private int lintCurrentJobNumber;
        private IJobs objJobs;
        private string[] strJobDescription;

        #endregion

        #region " Protected Variables "
        /// <summary>
        /// The getter creates a CJob on first read, so it never returns null. IsNewJob reads
        /// through it, so checking IsNewJob also creates a job if none exists yet.
        /// </summary>
        protected IJob CurrentJob
		{
			get
			{
				if (m_Job == null) {
					m_Job = new __UIWorkFlow.CJob();
				}
				
				return m_Job;
			}
		}
        #endregion

        /// <summary>
        /// The getter creates the criteria object on first read. The setter copies fields into that
        /// object instead of replacing the reference, so any holder of the old reference sees the
        /// new values.
        /// </summary>
        public ISearchCriteria SearchCriteria
		{
			get
			{
				if (m_SearchCriteria == null) {
					m_SearchCriteria = new __UIWorkFlow.CSearchCriteria();
				}
				
				return m_SearchCriteria;
			}
			
			set
			{
				// Going through the getter here makes sure m_SearchCriteria exists before the
				// lines below use the field directly. A null value throws at this line.
				SearchCriteria.SearchIDs = value.SearchIDs;
				
				// When import fields are present, as the batch-import constructor sets them, the
				// incoming limit is ignored. For example, a value with MaxRecords 500 still ends
				// up with 20000.
				if (m_ImportFields == null) {
					m_SearchCriteria.MaxRecords = value.MaxRecords;
				} else {
					m_SearchCriteria.MaxRecords = 20000;
				}
				
				m_SearchCriteria.LookFor = value.LookFor;
				m_SearchCriteria.Filter = value.Filter;
			}
		}
		
		protected bool IsNewJob
		{
			// Any ID of zero or below counts as a job that has not been saved yet.
			get { return (CurrentJob.ID <= 0); }
		}
		
		private PanelDefinition2.CDeviceDefinition tempOldPanelDef;
		private bool blnPanelTypeChanged = false;
		private bool m_blnLogIndicator;

        #region " Constructor Functions "

        /// <summary>
        /// The Disposed and Load handlers are attached before InitializeComponent. This constructor
        /// leaves the control outside batch-import mode and gives it an empty import log.
        /// </summary>
        public BatchJobs2(IPanelAccountWorkflow workflow)
        {
            
			this.Disposed += this.BatchJobs_Disposed;
			this.Load += this.frmAccounts_Load;
			
			this.InitializeComponent();
			m_Workflow = workflow;
			if (m_LogImportData == null) {
				m_LogImportData = new ImportBatchLog();
			}
		}
		
		/// <summary>
		/// Sets up batch-import mode by storing the folder, the selected columns, the paths and the
		/// log, and by showing the path box filled with the import file name. Both ref parameters
		/// are only read; the dictionary reference is stored, so the control and the caller share
		/// the same dictionary contents.
		/// </summary>
		public BatchJobs2(IPanelAccountWorkflow workflow, int PanelType, IAccountFolder oAccountFolder, DataTable dtSelectedColumns, string strImportPath, ImportBatchLog objLogData, string strImportFile, ref IDictionary<string, IPanelAccount> objValidAcnts, ref bool blnLogExists)
		{
            
			this.Disposed += this.BatchJobs_Disposed;
			this.Load += this.frmAccounts_Load;
			
			this.InitializeComponent();
			m_Workflow = workflow;
			
			m_blnIsBatchImport = true;
			m_intPanelType = PanelType;
			m_AccountFolder = oAccountFolder;
			m_ImportFields = dtSelectedColumns;
			m_ImportPath = strImportPath;
			m_LogImportData = objLogData;
			// m_blnInvokedImport is set only by this constructor, so the plain constructor leaves
			// it false.
			m_blnInvokedImport = true;
			
			tstxtPath.Visible = true;
			tsbtnSelectedPath.Visible = true;
			tstxtPath.Text = strImportFile;
			
			m_objValidAcnts = objValidAcnts;
			
			// The delay timer starts only when the caller reports an existing log and actually
			// passed a log object. m_blnLogIndicator records that this happened.
			if (blnLogExists && m_LogImportData != null) {
				m_blnLogIndicator = true;
				
				tmDelay.Enabled = true;
				tmDelay.Start();
			}
		}

        protected override void Dispose(bool disposing)
        {
            // Designer components are released only on an explicit Dispose, not from finalization.
            if (disposing && components != null) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
        #endregion

        #region " Public Events "


        public event CloseControlEventHandler CloseControl;


		public event OpenSearchEventHandler OpenSearch;

		#endregion

		IPanelAccount m_defTemplate;
		/// <summary>
		/// On first read, this asks the workflow for the default panel template of
		/// tempOldPanelDef's base object and loads the account with that template's PanelID. If
		/// there is no template, it loads account ID 0 instead. tempOldPanelDef must be set before
		/// the first read. Once a non-null result is cached, later reads skip the lookup; a null
		/// result from LoadAccount is retried on the next read.
		/// </summary>
		public IPanelAccount DefaultTemplate
		{
			get
			{
				if (m_defTemplate == null) {
					IPanelTemplate defTemplate = m_Workflow.GetDefaultPanelTemplate(tempOldPanelDef.BaseObjectID);
					int AcntID = defTemplate != null ? defTemplate.PanelID : 0;
					m_defTemplate = LoadAccount(AcntID);
				}
				
				return m_defTemplate;
			}
		}

        public IPanelAccounts Accounts
        {
            get
            {
                // Setting the property to null is allowed, and the next read then creates a new,
                // empty collection.
                if (objAccounts == null) {
                    objAccounts = new __UIWorkFlow.CPanelAccounts();
                }

                return objAccounts;
            }
            set
            {
                objAccounts = value;
            }
        }
		
		#region " Controls Events "

		#region " ToolStrip2 "

		System.Collections.Generic.List<JobOptionsData> m_JobOptionsData = new System.Collections.Generic.List<JobOptionsData>();
		System.Collections.Generic.List<AccountsData> m_AccountsData = new System.Collections.Generic.List<AccountsData>();
		const string CONST_NOTEPAD = "NOTEPAD.EXE";
        const string CONST_UPLOAD = "<UPLOAD>";

        int iAccessCodePropSelection = 0;
		
		#region " Getters "
		
		private bool m_blnInvokedImport = false;
		#endregion

		#endregion
        #region " ListView Events "

        private DataGridViewCheckBoxColumn dojobs;
        private DataGridViewTextBoxColumn AccountNumber;
        private DataGridViewTextBoxColumn AccountExtension;
        private DataGridViewTextBoxColumn PanelType;
        private DataGridViewTextBoxColumn PhoneNumber;
        private DataGridViewTextBoxColumn StatusOfJob;
        private DataGridViewTextBoxColumn Folder;

		#endregion
		
		#endregion

		#region " Common Functions "

		const string CONST_CSPHONE1 = "CS Phone 1";
        readonly string CONST_DISPLAYITEM_NAME = "Name";
        const string CONST_IMP_ACCOUNT = "ACCOUNT";
        const string CONST_IMP_EXT = "EXT";
        const string CONST_IMP_PANELTYPE = "PANEL TYPE";
        const string CONST_IMP_FOLDER = "FOLDER";
        const string CONST_JOBSTATUS_ALL = "All";
        const string CONST_JOBSTATUS_COMPLETED = "Completed";
        const string CONST_JOBSTATUS_INCOMPLETE = "Incomplete";

        #region " Public member Variables "

        public bool m_blnLoadFromAcntSum;

		public int m_DefaultPanelTypeIDFromAcntSum;

        #endregion
        #region " Public properties "

		private bool m_blnCancelCurrentLoad;
		private bool m_blnLoadJobInprogress;
		
		int m_CallType;
		/// <summary>
		/// CallType's getter only returns the stored value; the setter also refreshes every row of
		/// dgvAccounts.
		/// </summary>
		protected int CallType
		{
			get
			{
				return m_CallType;
			}
			set
			{
				// The value is stored before the row loop, so code run from UpdateJobStatus at the
				// end sees the new call type.
				m_CallType = value;
				IPanelAccount objAcc = null;
				foreach (DataGridViewRow val in dgvAccounts.Rows) {
					// Each row's Tag must hold an IPanelAccount. When the value is not 1, a null
					// Tag or a null PanelPhone throws at the phone check below.
					objAcc = (IPanelAccount)(val.Cells[0].Tag);
					// Call type 1 enables every row and clears its status, whatever the phone
					// number is. Enabled rows keep their current check state.
					if (value == 1) {
						val.Cells[0].ReadOnly = false;
						val.Cells[0].Style.ForeColor = System.Drawing.Color.Black;
						val.Cells[5].Value = null;
						val.Cells[5].Style.BackColor = val.Cells[1].Style.BackColor;
						val.DefaultCellStyle.ForeColor = System.Drawing.Color.Black;
					} else if (string.IsNullOrEmpty(objAcc.PanelPhone.Trim())) {
						val.Cells[0].ReadOnly = true;
						val.Cells[0].Style.ForeColor = System.Drawing.Color.Red;
						val.Cells[0].Value = false;
						val.Cells[5].Value = EDUIRes.ResourceStrings.LoadString("BATCHJOB_MISSINGPHONENO");
						val.DefaultCellStyle.ForeColor = System.Drawing.Color.Gray;
						val.Cells[5].Style.BackColor = System.Drawing.Color.Red;
					} else if (objAcc.PanelPhone.LastIndexOf(":") > 0 | objAcc.PanelPhone.LastIndexOf(".") > 0) {
						if (!ValidateIPAddress(objAcc.PanelPhone)) {
							val.Cells[0].ReadOnly = true;
							val.Cells[0].Style.ForeColor = System.Drawing.Color.Red;
							val.Cells[0].Value = false;
							// A failed address check disables the row in the same way as a missing
							// phone, but shows the missing TCP port message.
							val.Cells[5].Value = EDUIRes.ResourceStrings.LoadString("FRMJOBSETTING_TCP_PORT_MISSING");
							val.DefaultCellStyle.ForeColor = System.Drawing.Color.Gray;
							val.Cells[5].Style.BackColor = System.Drawing.Color.Red;
						} else {
							val.Cells[0].ReadOnly = false;
							val.Cells[0].Style.ForeColor = System.Drawing.Color.Black;
							val.Cells[5].Value = null;
							// Copying the back colour of cell 1 undoes any earlier red marking, so
							// a row that becomes valid after the call type changes loses its error
							// colour.
							val.Cells[5].Style.BackColor = val.Cells[1].Style.BackColor;
							val.DefaultCellStyle.ForeColor = System.Drawing.Color.Black;
						}
					} else {
						val.Cells[0].ReadOnly = false;
						val.Cells[0].Style.ForeColor = System.Drawing.Color.Black;
						val.Cells[5].Value = null;
						val.Cells[5].Style.BackColor = val.Cells[1].Style.BackColor;
						val.DefaultCellStyle.ForeColor = System.Drawing.Color.Black;
					}
				}
				// UpdateJobStatus runs once, after every row has been re-evaluated, not once per
				// row.
				UpdateJobStatus();
			}
		}
        #endregion

        #endregion

	}
	
}
