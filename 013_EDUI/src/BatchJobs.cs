/*
 * A partial WinForms user control declares the grid, toolbars and status bar of a screen for
 * picking panel accounts and running batch jobs on them, along with the state behind that screen.
 * There are two constructors: one takes only a workflow, and the other also takes import columns,
 * a path, a log and a valid-accounts dictionary, and marks the control as a batch import. The job,
 * search-criteria and account-collection properties create their objects on first read, so a read
 * never returns null. The CallType setter goes through every account row, locks or unlocks its
 * check box from the panel phone, and then calls UpdateJobStatus.
 */
using System;
using System.Collections.Generic;

namespace EDUI
{
public partial class BatchJobs : System.Windows.Forms.UserControl
{
    public event CloseControlEventHandler CloseControl;


    public event OpenSearchEventHandler OpenSearch;


    #region "Declarations"

    internal System.Windows.Forms.SplitContainer SplitContainer;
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
    /// <summary>
    /// Both constructors set this from their workflow argument.
    /// </summary>
    private EDUIWorkflowInterfaces.IPanelAccountWorkflow m_Workflow = null;
    private EDUIWorkflowInterfaces.ISearchCriteria m_SearchCriteria = null;
    private EDUIWorkflowInterfaces.IPanelAccounts objAccounts;
    private EDUIWorkflowInterfaces.IPanelAccounts objTempAccounts;
    /// <summary>
    /// Only the import constructor sets this to true.
    /// </summary>
    private bool m_blnIsBatchImport = false;
    private int m_intPanelType;
    private EDUIWorkflowInterfaces.IAccountFolder m_AccountFolder;
    /// <summary>
    /// Only the import constructor sets this, from its selected-columns table. The SearchCriteria
    /// setter checks whether it is null to pick the record limit.
    /// </summary>
    private System.Data.DataTable m_ImportFields = null;
    private string m_ImportPath;
    /// <summary>
    /// The workflow-only constructor always creates a fresh log here, because the field starts
    /// null. The import constructor instead stores the caller's log, which may be null.
    /// </summary>
    private ImportBatchLog m_LogImportData = null;
    /// <summary>
    /// The dictionary is passed by ref, but only its reference is copied here. Objects added to or
    /// removed from that dictionary show up here, but pointing the caller's variable at another
    /// dictionary after construction does not.
    /// </summary>
    private IDictionary<string, EDUIWorkflowInterfaces.IPanelAccount> m_objValidAcnts = null;

    private PanelDefinition.IPanelInstance iPanelDetails = null;

    private bool m_CancelFlag;
    private System.Threading.Thread JobThread = null;
    private EDUIWorkflowInterfaces.IJob m_Job;
    private ICollection<string> m_InvalidValueAcnts;
    private ICollection<string> m_AllSelectedAccounts;

    /// <summary>
    /// Creates a CJob on first read and keeps it afterwards. IsNewJob reads through this property,
    /// so even testing whether the job is new creates one.
    /// </summary>
    protected EDUIWorkflowInterfaces.IJob CurrentJob
    {
        get
        {
            if (m_Job == null)
                m_Job = new __UIWorkFlow.CJob();
            return m_Job;
        }
    }

    /// <summary>
    /// Creates a CSearchCriteria on first read, so the getter always returns an object.
    /// </summary>
    public EDUIWorkflowInterfaces.ISearchCriteria SearchCriteria
    {
        get
        {
            if (m_SearchCriteria == null)
                m_SearchCriteria = new __UIWorkFlow.CSearchCriteria();
            return m_SearchCriteria;
        }

        set
        {
            // The left side goes through the getter, which creates m_SearchCriteria if needed. The
            // later lines then write to the field directly and rely on this step having run first.
            SearchCriteria.SearchIDs = value.SearchIDs;
            // In import mode the caller's MaxRecords is ignored and the limit is fixed. For
            // example, a caller passing 500 gets 500 in normal mode but 20000 when import columns
            // exist.
            if (m_ImportFields == null)
                m_SearchCriteria.MaxRecords = value.MaxRecords;
            else
                m_SearchCriteria.MaxRecords = System.Convert.ToInt32(20000);
            m_SearchCriteria.LookFor = value.LookFor;
            m_SearchCriteria.Filter = value.Filter;
        }
    }

    /// <summary>
    /// A job counts as new while its ID is zero or negative, so it becomes existing only once a
    /// positive ID is set.
    /// </summary>
    protected bool IsNewJob
    {
        get
        {
            return CurrentJob.ID <= 0;
        }
    }

    /// <summary>
    /// Creates an empty CPanelAccounts on first read. The setter stores the value unchanged, so
    /// assigning null makes the next read create a fresh empty collection.
    /// </summary>
    public EDUIWorkflowInterfaces.IPanelAccounts Accounts
    {
        get
        {
            if (objAccounts == null)
                objAccounts = new __UIWorkFlow.CPanelAccounts();
            return objAccounts;
        }

        set
        {
            objAccounts = value;
        }
    }

    internal System.Windows.Forms.ToolStripButton tsbUpdateOnly;
    internal System.Windows.Forms.ToolStripLabel ToolStripLabel4;
    internal System.Windows.Forms.ToolStripLabel ToolStripLabel7;
    internal System.Windows.Forms.ToolStripSeparator ToolStripSeparator8;
    internal System.Windows.Forms.ToolStripButton btnJobOptions;
    internal System.Windows.Forms.ToolStripLabel ToolStripLabel9;
    internal System.Windows.Forms.ToolStripLabel ToolStripLabel5;
    internal System.Windows.Forms.ToolStripDropDownButton tsbRingHangRing;
    internal System.Windows.Forms.ToolStripLabel ToolStripLabel8;
    internal System.Windows.Forms.ErrorProvider ErrorProvider1;
    private __UIWorkFlow.CAccountExtension CurrentExt;

    private ChangeExtensionAction CurAcntExtAction;
    private bool m_blnInvokedImport = false;

    private int iAccessCodePropSelection = 0;
    private const string CONST_NOTEPAD = "NOTEPAD.EXE";
    private const string CONST_UPLOAD = "<UPLOAD>";

    private const string CONST_CSPHONE1 = "CS Phone 1";
    private const string CONST_DISPLAYITEM_NAME = "Name";

    private const string CONST_IMP_ACCOUNT = "ACCOUNT";
    private const string CONST_IMP_EXT = "EXT";
    private const string CONST_IMP_PANELTYPE = "PANEL TYPE";
    private const string CONST_IMP_FOLDER = "FOLDER";

    private const string CONST_JOBSTATUS_ALL = "All";
    private const string CONST_JOBSTATUS_COMPLETED = "Completed";
    private const string CONST_JOBSTATUS_INCOMPLETE = "Incomplete";

    private string m_PanelType = "";
    /// <summary>
    /// Like the other instance field initialisers, this is evaluated once when the object is built,
    /// before the constructor body runs.
    /// </summary>
    private System.DateTime m_dtStart = System.DateTime.Now;

    /// <summary>
    /// Uset to showing a status message Processing Jobs.
    /// </summary>
    /// <remarks></remarks>
    private string CONST_ProcessJobStatus = EDUIRes.ResourceStrings.LoadString("BATCH_IMPORT_PROCESSINGJOBS");

    /// <summary>
    /// Used to display a status message during the import process 
    /// </summary>
    /// <remarks></remarks>
    private string CONST_InvalidValueForProp = EDUIRes.ResourceStrings.LoadString("BATCH_IMPORT_INVALIDVALUE_FORPROPERTY");

    /// <summary>
    /// Used to display a status message during the import process 
    /// </summary>
    /// <remarks></remarks>
    private string CONST_InvalidValue = EDUIRes.ResourceStrings.LoadString("BATCH_IMPORT_INVALIDVALUE_VALUE");

    /// <summary>
    /// Used to display a message during the import process 
    /// </summary>
    /// <remarks></remarks>
    private string CONST_SelectedFile = EDUIRes.ResourceStrings.LoadString("BATCH_IMPORT_SELECTEDFILE");

    /// <summary>
    /// Used to display a message during the import process 
    /// </summary>
    /// <remarks></remarks>
    private string CONST_PropertyValue = EDUIRes.ResourceStrings.LoadString("BATCH_IMPORT_PROP_VALUE");

    private int m_RHRValue = 1;
    private bool m_UseUnassigned = true;
    /// <summary>
    /// The job window defaults to a start ten minutes before construction and a stop JobExpiryDays
    /// after construction. For example, if the configured expiry is 7, the stop time is a week
    /// after the control is created.
    /// </summary>
    private System.DateTime m_Start = System.DateTime.Now.AddMinutes(-10);
    private System.DateTime m_Stop = System.DateTime.Now.AddDays(EDUIConfig.EDUIConfigManager.EDUIConfig.JobExpiryDays);

    #endregion

    private List<JobOptionsData> m_JobOptionsData = new List<JobOptionsData>();
    private List<AccountsData> m_AccountsData = new List<AccountsData>();
    public bool m_blnLoadFromAcntSum = false;
    public int m_DefaultPanelTypeIDFromAcntSum = 0;
    private bool m_blnLoadJobInprogress = false;
    private bool m_blnCancelCurrentLoad = false;
    private int m_CallType;
    private bool m_EnableDiffTracking;
    private bool m_SetPanelTime;
    private int m_TimeOfDayOffset;
    private int m_JobType;
    private bool m_blnLogIndicator = false;
    private PanelDefinition.IPanelDefinition tempOldPanelDef;
    private bool blnPanelTypeChanged;
    private bool blnSaveOnlySelected = false;
    private int lintCurrentJobNumber = 0;
    private EDUIWorkflowInterfaces.IJobs objJobs;

    /// <summary>
    /// Setting the call type re-checks which accounts can be selected. Reading it just returns the
    /// stored value.
    /// </summary>
    protected int CallType
    {
        get
        {
            return m_CallType;
        }

        set
        {
            // The new value is stored before the rows are changed, so anything reading CallType
            // during or after the loop sees it.
            m_CallType = value;
            EDUIWorkflowInterfaces.IPanelAccount acct1 = null;
            // Each row's first cell must carry its IPanelAccount in Tag. The branches other than
            // call type 1 read PanelPhone from it.
            foreach (System.Windows.Forms.DataGridViewRow acctrow in dgvAccounts.Rows)
            {
                acct1 = (EDUIWorkflowInterfaces.IPanelAccount)acctrow.Cells[0].Tag;
                // Call type 1 unlocks every row and clears the status cell, whatever the phone
                // holds. Cell 5's background is copied from cell 1 to undo any earlier red
                // marking.
                if (value == 1) // Default
                {
                    acctrow.Cells[0].ReadOnly = false;
                    acctrow.Cells[0].Style.ForeColor = System.Drawing.Color.Black;
                    acctrow.Cells[5].Value = null;
                    acctrow.Cells[5].Style.BackColor = acctrow.Cells[1].Style.BackColor;
                    acctrow.DefaultCellStyle.ForeColor = System.Drawing.Color.Black;
                }
                else if (string.IsNullOrEmpty(acct1.PanelPhone.Trim()))
                {
                    acctrow.Cells[0].ReadOnly = true;
                    acctrow.Cells[0].Style.ForeColor = System.Drawing.Color.Red;
                    acctrow.Cells[0].Value = false;
                    acctrow.Cells[5].Value = EDUIRes.ResourceStrings.LoadString("BATCHJOB_MISSINGPHONENO");
                    acctrow.DefaultCellStyle.ForeColor = System.Drawing.Color.Gray;
                    acctrow.Cells[5].Style.BackColor = System.Drawing.Color.Red;
                }
                else if ((acct1.PanelPhone.LastIndexOf(":") > 0 | acct1.PanelPhone.LastIndexOf(".") > 0)) // IP Address Panel
                {
                    // An address that ValidateIPAddress rejects gets the same locked, red
                    // treatment, but with the TCP port message instead.
                    if (!ValidateIPAddress(acct1.PanelPhone))
                    {
                        acctrow.Cells[0].ReadOnly = true;
                        acctrow.Cells[0].Style.ForeColor = System.Drawing.Color.Red;
                        acctrow.Cells[0].Value = false;
                        acctrow.Cells[5].Value = EDUIRes.ResourceStrings.LoadString("FRMJOBSETTING_TCP_PORT_MISSING");
                        acctrow.DefaultCellStyle.ForeColor = System.Drawing.Color.Gray;
                        acctrow.Cells[5].Style.BackColor = System.Drawing.Color.Red;
                    }
                    else
                    {
                        // An address that passes is unlocked and its status cleared, exactly as in
                        // the call type 1 branch.
                        acctrow.Cells[0].ReadOnly = false;
                        acctrow.Cells[0].Style.ForeColor = System.Drawing.Color.Black;
                        acctrow.Cells[5].Value = null;
                        acctrow.Cells[5].Style.BackColor = acctrow.Cells[1].Style.BackColor;
                        acctrow.DefaultCellStyle.ForeColor = System.Drawing.Color.Black;
                    }
                }
                else
                {
                    // Any other non-blank phone is treated as a dial-up number and left
                    // selectable.
                    acctrow.Cells[0].ReadOnly = false;
                    acctrow.Cells[0].Style.ForeColor = System.Drawing.Color.Black;
                    acctrow.Cells[5].Value = null;
                    acctrow.Cells[5].Style.BackColor = acctrow.Cells[1].Style.BackColor;
                    acctrow.DefaultCellStyle.ForeColor = System.Drawing.Color.Black;
                }
            }
            // Runs once, after every row has been restyled.
            UpdateJobStatus();
        }
    }

    internal System.Windows.Forms.StatusBar stbStatus;
    internal System.Windows.Forms.StatusBarPanel sb1;
    internal System.Windows.Forms.Timer tmDelay;
    internal System.Windows.Forms.Label lblFilterInfo;
    internal System.Windows.Forms.GroupBox GroupBox1;
    internal System.Windows.Forms.StatusBarPanel StatusBarPanelCancel;
    internal System.Windows.Forms.ToolStripProgressBar tspbProgress;
    internal System.Windows.Forms.ToolStripLabel tslblProgressInfo;

    #region CustomizeJobGrid

    private System.Windows.Forms.DataGridViewCheckBoxColumn dojobs;
    private System.Windows.Forms.DataGridViewTextBoxColumn AccountNumber;
    private System.Windows.Forms.DataGridViewTextBoxColumn AccountExtension;
    private System.Windows.Forms.DataGridViewTextBoxColumn PanelType;
    private System.Windows.Forms.DataGridViewTextBoxColumn PhoneNumber;
    private System.Windows.Forms.DataGridViewTextBoxColumn StatusOfJob;
    private System.Windows.Forms.DataGridViewTextBoxColumn Folder;

    #endregion

    private System.Windows.Forms.DataGridViewCheckBoxColumn DataGridViewTextBoxColumn1;

    private System.Windows.Forms.DataGridViewTextBoxColumn DataGridViewTextBoxColumn2;
    private System.Windows.Forms.DataGridViewTextBoxColumn DataGridViewTextBoxColumn3;
    internal System.Windows.Forms.ToolStripSeparator ToolStripSeparator6;
    internal System.Windows.Forms.ToolStripLabel ToolStripLabel2;
    private System.ComponentModel.IContainer components;

    /// <summary>
    /// Disposes the designer component container, if one was created, before the base control
    /// cleans up.
    /// </summary>
    protected override void Dispose(bool disposing)
    {
        if (disposing && components != null)
        {
            components.Dispose();
        }
        base.Dispose(disposing);
    }

    /// <summary>
    /// The Disposed and Load handlers are attached before InitializeComponent builds the child
    /// controls. frmAccounts_Load therefore runs when the control first loads, not here.
    /// </summary>
    public BatchJobs(EDUIWorkflowInterfaces.IPanelAccountWorkflow workflow)

    {
        this.Disposed += new System.EventHandler(this.BatchJobs_Disposed);
        this.Load += new System.EventHandler(this.frmAccounts_Load);
        InitializeComponent();
        m_Workflow = workflow;
        if (m_LogImportData == null)
        {
            m_LogImportData = new ImportBatchLog();
        }
    }

    /// <summary>
    /// Builds the control for batch import. It records the panel type, target folder, chosen import
    /// columns, import path, caller's log and valid accounts. It also sets both import flags, so
    /// later code can tell this mode from a plain batch job.
    /// </summary>
    public BatchJobs(EDUIWorkflowInterfaces.IPanelAccountWorkflow workflow, int PanelType, EDUIWorkflowInterfaces.IAccountFolder oAccountFolder, System.Data.DataTable dtSelectedColumns, string strImportPath, ImportBatchLog objLogData, string strImportFile, ref IDictionary<string, EDUIWorkflowInterfaces.IPanelAccount> objValidAcnts, ref bool blnLogExists)
    {
        this.Disposed += new System.EventHandler(this.BatchJobs_Disposed);
        this.Load += new System.EventHandler(this.frmAccounts_Load);
        InitializeComponent();
        m_Workflow = workflow;
        m_blnIsBatchImport = true;
        m_intPanelType = PanelType;
        m_AccountFolder = oAccountFolder;
        m_ImportFields = dtSelectedColumns;
        m_ImportPath = strImportPath;
        m_LogImportData = objLogData;
        m_blnInvokedImport = true;

        // Only import mode shows the path box and its button, and fills the box with the import
        // file name.
        tstxtPath.Visible = true;
        tsbtnSelectedPath.Visible = true;
        tstxtPath.Text = strImportFile;
        m_objValidAcnts = objValidAcnts;
        // When the caller reports an existing log and supplied a log object, the log indicator is
        // set and the tmDelay timer is started. If either condition is missing, the timer stays as
        // the designer left it.
        if ((blnLogExists) && (m_LogImportData != null))
        {
            m_blnLogIndicator = true;
            tmDelay.Enabled = true;
            tmDelay.Start();
        }
    }
}

}
