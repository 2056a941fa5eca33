/*
 * Lists jobs from a workflow search in a read-only grid and lets the user edit, delete, view the
 * history of, search for, refresh and close them. On Load the control sets captions and row
 * colours, runs the search through CheckSearchCriteria and SearchJobs, fills the grid in
 * PopulateGridwithData, then sets the Edit and Delete buttons from the operator's rights. Each
 * grid row's Tag holds its IJob, which is how a selection is mapped back to jobs. Editing,
 * deleting, history, search and close are not done here; the control raises events for its host
 * and re-queries the grid once the handlers return. m_SearchCriteria is shared by the
 * SearchCriteria property, the account box and CheckSearchCriteria. lblFilterInfo is built in two
 * steps: CheckSearchCriteria writes the criteria text and PopulateGridwithData wraps it with the
 * row count.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using System.Drawing;
using System.Text.RegularExpressions;

using Microsoft.VisualBasic;

using MelraRio;
using EDUIConfig;
using EDUIHelp;
using EDUIWorkflowInterfaces;
using EDUIRes;
using WinAuth;

using CommonTools;
using CommonTools.Collections;

using __UIError;
using __UIWorkFlow;


namespace EDUI
{
    public class JobSummary: System.Windows.Forms.UserControl
    {
        /// <summary>
        /// Logs exceptions caught while searching or filling the grid, then lets the control carry
        /// on.
        /// </summary>
        private CError m_ErrorClassObject;
        private System.ComponentModel.IContainer components;
        /// <summary>
        /// Supplies the help file name that ShowHTMLHelp opens.
        /// </summary>
        private EDUIHelp.HelpManager objUIHelp = new EDUIHelp.HelpManager();
        public bool bDataChanged;

        private bool m_OnTop;
        /// <summary>
        /// Raised by DeleteJobs with a new plain object as sender and every selected job, after any
        /// status warning has been shown.
        /// </summary>
        public delegate void JobDeleteEventHandler(object sender, CJobEventArgs e);
        public event JobDeleteEventHandler JobDelete;
        /// <summary>
        /// Raised with one job from a double-click or the context menu, or with all selected jobs
        /// from the toolbar button; the grid is refreshed after the handlers return.
        /// </summary>
        public delegate void EditJobEventHandler(object sender, CJobEventArgs e);
        public event EditJobEventHandler EditJob;
        public delegate void ViewJobEventHandler(object sender, CJobEventArgs e);
        public event ViewJobEventHandler ViewJob;
        /// <summary>
        /// Raised by both close handlers with the clicked item as sender and an empty string.
        /// </summary>
        public delegate void CloseControlEventHandler(object sender, string e);
        public event CloseControlEventHandler CloseControl;
        public delegate void DisplayJobSearchEventHandler(object sender, string e);
        public event DisplayJobSearchEventHandler DisplayJobSearch;
        /// <summary>
        /// Raised by tsbHistory_Click with an account loaded for the selected job's panel and a
        /// null account list.
        /// </summary>
        public delegate void ViewJobHistoryEventHandler(object sender, CPanelAccountEventArgs e);
        public event ViewJobHistoryEventHandler ViewJobHistory;

        /// <summary>
        /// Result of the most recent search, set through SearchJobs' out parameter in
        /// CheckSearchCriteria. It stays null until the first search, and PopulateGridwithData
        /// reads its Count without a null check.
        /// </summary>
        private IJobs m_oJobSums;
        private bool m_bOpenSpecific;
        private string m_sJobID;
        private string m_sFilterString;
        private string m_sLookFor;
        private string m_sRecords;
        private IPanelAccountWorkflow m_Workflow;
        /// <summary>
        /// Created lazily by the SearchCriteria getter or by CheckSearchCriteria.
        /// tsbFindAccount_Click writes to it directly, so it depends on the Load-time search having
        /// created it already.
        /// </summary>
        private ISearchCriteria m_SearchCriteria;
        protected IOperator m_Operator;

        /// <summary>
        /// Load and Disposed handlers are attached before InitializeComponent.
        /// CreateJobSummaryLookup must run after it, because it needs the eleven grid columns to
        /// exist. The workflow and operator are stored here and used during Load, where
        /// SetSecurityEnabledState reads m_Operator.UserRights.
        /// </summary>
        public JobSummary(IPanelAccountWorkflow wf, IOperator @operator)
        {
            this.HelpRequested += new System.Windows.Forms.HelpEventHandler(this.JobSummary_HelpRequested);

            this.Load += new EventHandler(JobSummary_Load);
            this.Disposed += new EventHandler(JobSummary_Disposed);
            
            InitializeComponent();
            this.ToolStrip1.Location = new Point(16, 0);
            // Right-aligns the second toolbar with a 16-pixel margin: a 800-wide panel and a
            // 200-wide strip give x = 584.
            this.ToolStrip2.Location = new Point(this.Panel1.Width - this.ToolStrip2.Width - 16, 0);
            CreateJobSummaryLookup();
            m_Workflow = wf;
            m_ErrorClassObject = new CError();
            m_Operator = @operator;
        }
                
        /// <summary>
        /// Disposes the designer container; event handlers are detached separately in
        /// JobSummary_Disposed.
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
        /// Designer layout. The grid is read-only with full-row selection. Its columns are added in
        /// the order Column2, Column1, Column3, Column4, Column5, ..., which fixes the cell indexes
        /// used by PopulateGridwithData. tsbHelp.Tag holds the help topic path. The LemonChiffon
        /// alternating style set here is replaced by SetGridColor on Load.
        /// </summary>
        [System.Diagnostics.DebuggerStepThrough()]
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle1 = new System.Windows.Forms.DataGridViewCellStyle();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(JobSummary));
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle2 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle3 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle4 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle5 = new System.Windows.Forms.DataGridViewCellStyle();
            this.dgvJobSummary = new System.Windows.Forms.DataGridView();
            this.Column2 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.Column1 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.Column3 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.Column4 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.Column5 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.Column6 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.Column8 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.Column7 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.Column9 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.Column10 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.Column11 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.ContextMenuStrip1 = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.EditToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.DeleteToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.HistoryToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.Panel1 = new System.Windows.Forms.Panel();
            this.lblFilterInfo = new System.Windows.Forms.Label();
            this.ToolStrip2 = new System.Windows.Forms.ToolStrip();
            this.tsbSearch = new System.Windows.Forms.ToolStripButton();
            this.tsbRefresh = new System.Windows.Forms.ToolStripButton();
            this.tsbClose = new System.Windows.Forms.ToolStripButton();
            this.tsbHelp = new System.Windows.Forms.ToolStripButton();
            this.ToolStrip1 = new System.Windows.Forms.ToolStrip();
            this.tsbEdit = new System.Windows.Forms.ToolStripButton();
            this.tsbDelete = new System.Windows.Forms.ToolStripButton();
            this.tsbHistory = new System.Windows.Forms.ToolStripButton();
            this.ToolStripSeparator3 = new System.Windows.Forms.ToolStripSeparator();
            this.txtAccount = new System.Windows.Forms.ToolStripTextBox();
            this.tsbFindAccount = new System.Windows.Forms.ToolStripButton();
            this.Label1 = new System.Windows.Forms.Label();
            this.DataGridViewTextBoxColumn1 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.DataGridViewTextBoxColumn2 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.DataGridViewTextBoxColumn3 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.DataGridViewTextBoxColumn4 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.DataGridViewTextBoxColumn5 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.DataGridViewTextBoxColumn6 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.DataGridViewTextBoxColumn7 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.DataGridViewTextBoxColumn8 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.DataGridViewTextBoxColumn9 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.DataGridViewTextBoxColumn10 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.DataGridViewTextBoxColumn11 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.SecurityExtender1 = new WinAuth.SecurityExtender();
            ((System.ComponentModel.ISupportInitialize)(this.dgvJobSummary)).BeginInit();
            this.ContextMenuStrip1.SuspendLayout();
            this.Panel1.SuspendLayout();
            this.ToolStrip2.SuspendLayout();
            this.ToolStrip1.SuspendLayout();
            this.SuspendLayout();
            // 
            // dgvJobSummary
            // 
            this.dgvJobSummary.AllowUserToAddRows = false;
            this.dgvJobSummary.AllowUserToDeleteRows = false;
            this.dgvJobSummary.AllowUserToResizeRows = false;
            dataGridViewCellStyle1.BackColor = System.Drawing.Color.LemonChiffon;
            this.dgvJobSummary.AlternatingRowsDefaultCellStyle = dataGridViewCellStyle1;
            resources.ApplyResources(this.dgvJobSummary, "dgvJobSummary");
            dataGridViewCellStyle2.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle2.BackColor = System.Drawing.SystemColors.Control;
            dataGridViewCellStyle2.Font = new System.Drawing.Font("Tahoma", 8.25F);
            dataGridViewCellStyle2.ForeColor = System.Drawing.SystemColors.WindowText;
            dataGridViewCellStyle2.Padding = new System.Windows.Forms.Padding(2);
            dataGridViewCellStyle2.SelectionBackColor = System.Drawing.SystemColors.Highlight;
            dataGridViewCellStyle2.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
            dataGridViewCellStyle2.WrapMode = System.Windows.Forms.DataGridViewTriState.False;
            this.dgvJobSummary.ColumnHeadersDefaultCellStyle = dataGridViewCellStyle2;
            this.dgvJobSummary.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dgvJobSummary.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.Column2,
            this.Column1,
            this.Column3,
            this.Column4,
            this.Column5,
            this.Column6,
            this.Column8,
            this.Column7,
            this.Column9,
            this.Column10,
            this.Column11});
            this.dgvJobSummary.ContextMenuStrip = this.ContextMenuStrip1;
            this.dgvJobSummary.Name = "dgvJobSummary";
            this.dgvJobSummary.ReadOnly = true;
            this.dgvJobSummary.RowHeadersVisible = false;
            this.dgvJobSummary.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            this.dgvJobSummary.CellDoubleClick += new System.Windows.Forms.DataGridViewCellEventHandler(this.dgvJobSummary_DoubleClick);
            this.dgvJobSummary.KeyDown += new System.Windows.Forms.KeyEventHandler(this.dgvJobSummary_KeyDown);
            this.dgvJobSummary.MouseDown += new System.Windows.Forms.MouseEventHandler(this.dgvJobSummary_MouseDown);
            // 
            // Column2
            // 
            resources.ApplyResources(this.Column2, "Column2");
            this.Column2.Name = "Column2";
            this.Column2.ReadOnly = true;
            // 
            // Column1
            // 
            resources.ApplyResources(this.Column1, "Column1");
            this.Column1.Name = "Column1";
            this.Column1.ReadOnly = true;
            // 
            // Column3
            // 
            resources.ApplyResources(this.Column3, "Column3");
            this.Column3.Name = "Column3";
            this.Column3.ReadOnly = true;
            // 
            // Column4
            // 
            resources.ApplyResources(this.Column4, "Column4");
            this.Column4.Name = "Column4";
            this.Column4.ReadOnly = true;
            // 
            // Column5
            // 
            dataGridViewCellStyle3.Format = "G";
            dataGridViewCellStyle3.NullValue = null;
            this.Column5.DefaultCellStyle = dataGridViewCellStyle3;
            resources.ApplyResources(this.Column5, "Column5");
            this.Column5.Name = "Column5";
            this.Column5.ReadOnly = true;
            // 
            // Column6
            // 
            dataGridViewCellStyle4.Format = "G";
            this.Column6.DefaultCellStyle = dataGridViewCellStyle4;
            resources.ApplyResources(this.Column6, "Column6");
            this.Column6.Name = "Column6";
            this.Column6.ReadOnly = true;
            // 
            // Column8
            // 
            resources.ApplyResources(this.Column8, "Column8");
            this.Column8.Name = "Column8";
            this.Column8.ReadOnly = true;
            // 
            // Column7
            // 
            dataGridViewCellStyle5.Format = "G";
            this.Column7.DefaultCellStyle = dataGridViewCellStyle5;
            resources.ApplyResources(this.Column7, "Column7");
            this.Column7.Name = "Column7";
            this.Column7.ReadOnly = true;
            // 
            // Column9
            // 
            resources.ApplyResources(this.Column9, "Column9");
            this.Column9.Name = "Column9";
            this.Column9.ReadOnly = true;
            // 
            // Column10
            // 
            resources.ApplyResources(this.Column10, "Column10");
            this.Column10.Name = "Column10";
            this.Column10.ReadOnly = true;
            // 
            // Column11
            // 
            resources.ApplyResources(this.Column11, "Column11");
            this.Column11.Name = "Column11";
            this.Column11.ReadOnly = true;
            // 
            // ContextMenuStrip1
            // 
            this.ContextMenuStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.EditToolStripMenuItem,
            this.DeleteToolStripMenuItem,
            this.HistoryToolStripMenuItem});
            this.ContextMenuStrip1.Name = "ContextMenuStrip1";
            resources.ApplyResources(this.ContextMenuStrip1, "ContextMenuStrip1");
            // 
            // EditToolStripMenuItem
            // 
            this.EditToolStripMenuItem.Image = global::EDUI.Properties.Resources.EditTable;
            this.EditToolStripMenuItem.Name = "EditToolStripMenuItem";
            resources.ApplyResources(this.EditToolStripMenuItem, "EditToolStripMenuItem");
            this.EditToolStripMenuItem.Click += new System.EventHandler(this.EditToolStripMenuItem_Click);
            // 
            // DeleteToolStripMenuItem
            // 
            this.DeleteToolStripMenuItem.Image = global::EDUI.Properties.Resources.Delete;
            this.DeleteToolStripMenuItem.Name = "DeleteToolStripMenuItem";
            resources.ApplyResources(this.DeleteToolStripMenuItem, "DeleteToolStripMenuItem");
            this.DeleteToolStripMenuItem.Click += new System.EventHandler(this.DeleteToolStripMenuItem_Click);
            // 
            // HistoryToolStripMenuItem
            // 
            this.HistoryToolStripMenuItem.Image = global::EDUI.Properties.Resources.SaveAllHS;
            this.HistoryToolStripMenuItem.Name = "HistoryToolStripMenuItem";
            resources.ApplyResources(this.HistoryToolStripMenuItem, "HistoryToolStripMenuItem");
            this.HistoryToolStripMenuItem.Click += new System.EventHandler(this.HistoryToolStripMenuItem_Click);
            // 
            // Panel1
            // 
            this.Panel1.Controls.Add(this.lblFilterInfo);
            this.Panel1.Controls.Add(this.ToolStrip2);
            this.Panel1.Controls.Add(this.ToolStrip1);
            this.Panel1.Controls.Add(this.Label1);
            resources.ApplyResources(this.Panel1, "Panel1");
            this.Panel1.Name = "Panel1";
            // 
            // lblFilterInfo
            // 
            resources.ApplyResources(this.lblFilterInfo, "lblFilterInfo");
            this.lblFilterInfo.Name = "lblFilterInfo";
            // 
            // ToolStrip2
            // 
            resources.ApplyResources(this.ToolStrip2, "ToolStrip2");
            this.ToolStrip2.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
            this.ToolStrip2.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.tsbSearch,
            this.tsbRefresh,
            this.tsbClose,
            this.tsbHelp});
            this.ToolStrip2.Name = "ToolStrip2";
            // 
            // tsbSearch
            // 
            resources.ApplyResources(this.tsbSearch, "tsbSearch");
            this.tsbSearch.Name = "tsbSearch";
            this.tsbSearch.Click += new System.EventHandler(this.tsbSearch_Click);
            // 
            // tsbRefresh
            // 
            resources.ApplyResources(this.tsbRefresh, "tsbRefresh");
            this.tsbRefresh.Name = "tsbRefresh";
            this.tsbRefresh.Click += new System.EventHandler(this.tsbRefresh_Click);
            // 
            // tsbClose
            // 
            resources.ApplyResources(this.tsbClose, "tsbClose");
            this.tsbClose.Name = "tsbClose";
            this.tsbClose.Click += new System.EventHandler(this.tsbClose_Click);
            // 
            // tsbHelp
            // 
            resources.ApplyResources(this.tsbHelp, "tsbHelp");
            this.tsbHelp.Name = "tsbHelp";
            this.tsbHelp.Tag = "EDUI\\JobSummary.htm";
            this.tsbHelp.Click += new System.EventHandler(this.tsbHelp_Click);
            // 
            // ToolStrip1
            // 
            resources.ApplyResources(this.ToolStrip1, "ToolStrip1");
            this.ToolStrip1.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
            this.ToolStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.tsbEdit,
            this.tsbDelete,
            this.tsbHistory,
            this.ToolStripSeparator3,
            this.txtAccount,
            this.tsbFindAccount});
            this.ToolStrip1.Name = "ToolStrip1";
            // 
            // tsbEdit
            // 
            resources.ApplyResources(this.tsbEdit, "tsbEdit");
            this.tsbEdit.Name = "tsbEdit";
            this.tsbEdit.Click += new System.EventHandler(this.tsbEdit_Click);
            // 
            // tsbDelete
            // 
            resources.ApplyResources(this.tsbDelete, "tsbDelete");
            this.tsbDelete.Name = "tsbDelete";
            this.tsbDelete.Click += new System.EventHandler(this.tsbDelete_Click);
            // 
            // tsbHistory
            // 
            resources.ApplyResources(this.tsbHistory, "tsbHistory");
            this.tsbHistory.Name = "tsbHistory";
            this.tsbHistory.Click += new System.EventHandler(this.tsbHistory_Click);
            // 
            // ToolStripSeparator3
            // 
            this.ToolStripSeparator3.Name = "ToolStripSeparator3";
            resources.ApplyResources(this.ToolStripSeparator3, "ToolStripSeparator3");
            // 
            // txtAccount
            // 
            resources.ApplyResources(this.txtAccount, "txtAccount");
            this.txtAccount.TextBox.MinimumSize = this.txtAccount.TextBox.MaximumSize = new System.Drawing.Size(100, 0);
            this.txtAccount.Name = "txtAccount";
            this.txtAccount.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.txtAccount_KeyPress);
            // 
            // tsbFindAccount
            // 
            resources.ApplyResources(this.tsbFindAccount, "tsbFindAccount");
            this.tsbFindAccount.Name = "tsbFindAccount";
            this.tsbFindAccount.Click += new System.EventHandler(this.tsbFindAccount_Click);
            // 
            // Label1
            // 
            resources.ApplyResources(this.Label1, "Label1");
            this.Label1.Name = "Label1";
            // 
            // DataGridViewTextBoxColumn1
            // 
            resources.ApplyResources(this.DataGridViewTextBoxColumn1, "DataGridViewTextBoxColumn1");
            this.DataGridViewTextBoxColumn1.Name = "DataGridViewTextBoxColumn1";
            // 
            // DataGridViewTextBoxColumn2
            // 
            resources.ApplyResources(this.DataGridViewTextBoxColumn2, "DataGridViewTextBoxColumn2");
            this.DataGridViewTextBoxColumn2.Name = "DataGridViewTextBoxColumn2";
            // 
            // DataGridViewTextBoxColumn3
            // 
            resources.ApplyResources(this.DataGridViewTextBoxColumn3, "DataGridViewTextBoxColumn3");
            this.DataGridViewTextBoxColumn3.Name = "DataGridViewTextBoxColumn3";
            // 
            // DataGridViewTextBoxColumn4
            // 
            resources.ApplyResources(this.DataGridViewTextBoxColumn4, "DataGridViewTextBoxColumn4");
            this.DataGridViewTextBoxColumn4.Name = "DataGridViewTextBoxColumn4";
            // 
            // DataGridViewTextBoxColumn5
            // 
            resources.ApplyResources(this.DataGridViewTextBoxColumn5, "DataGridViewTextBoxColumn5");
            this.DataGridViewTextBoxColumn5.Name = "DataGridViewTextBoxColumn5";
            // 
            // DataGridViewTextBoxColumn6
            // 
            resources.ApplyResources(this.DataGridViewTextBoxColumn6, "DataGridViewTextBoxColumn6");
            this.DataGridViewTextBoxColumn6.Name = "DataGridViewTextBoxColumn6";
            // 
            // DataGridViewTextBoxColumn7
            // 
            resources.ApplyResources(this.DataGridViewTextBoxColumn7, "DataGridViewTextBoxColumn7");
            this.DataGridViewTextBoxColumn7.Name = "DataGridViewTextBoxColumn7";
            // 
            // DataGridViewTextBoxColumn8
            // 
            resources.ApplyResources(this.DataGridViewTextBoxColumn8, "DataGridViewTextBoxColumn8");
            this.DataGridViewTextBoxColumn8.Name = "DataGridViewTextBoxColumn8";
            // 
            // DataGridViewTextBoxColumn9
            // 
            resources.ApplyResources(this.DataGridViewTextBoxColumn9, "DataGridViewTextBoxColumn9");
            this.DataGridViewTextBoxColumn9.Name = "DataGridViewTextBoxColumn9";
            // 
            // DataGridViewTextBoxColumn10
            // 
            resources.ApplyResources(this.DataGridViewTextBoxColumn10, "DataGridViewTextBoxColumn10");
            this.DataGridViewTextBoxColumn10.Name = "DataGridViewTextBoxColumn10";
            // 
            // DataGridViewTextBoxColumn11
            // 
            resources.ApplyResources(this.DataGridViewTextBoxColumn11, "DataGridViewTextBoxColumn11");
            this.DataGridViewTextBoxColumn11.Name = "DataGridViewTextBoxColumn11";
            // 
            // JobSummary
            // 
            this.Controls.Add(this.Panel1);
            this.Controls.Add(this.dgvJobSummary);
            resources.ApplyResources(this, "$this");
            this.Name = "JobSummary";
            ((System.ComponentModel.ISupportInitialize)(this.dgvJobSummary)).EndInit();
            this.ContextMenuStrip1.ResumeLayout(false);
            this.Panel1.ResumeLayout(false);
            this.Panel1.PerformLayout();
            this.ToolStrip2.ResumeLayout(false);
            this.ToolStrip2.PerformLayout();
            this.ToolStrip1.ResumeLayout(false);
            this.ToolStrip1.PerformLayout();
            this.ResumeLayout(false);

        }
        internal WinAuth.SecurityExtender SecurityExtender1;
        internal System.Windows.Forms.DataGridView dgvJobSummary;
        internal System.Windows.Forms.Panel Panel1;
        internal System.Windows.Forms.ToolStrip ToolStrip2;
        internal System.Windows.Forms.ToolStripButton tsbSearch;
        internal System.Windows.Forms.ToolStripButton tsbRefresh;
        internal System.Windows.Forms.ToolStripButton tsbClose;
        internal System.Windows.Forms.ToolStripButton tsbHelp;
        internal System.Windows.Forms.ToolStrip ToolStrip1;
        internal System.Windows.Forms.ToolStripButton tsbEdit;
        internal System.Windows.Forms.ToolStripButton tsbDelete;
        internal System.Windows.Forms.ToolStripButton tsbHistory;
        internal System.Windows.Forms.ToolStripSeparator ToolStripSeparator3;
        internal System.Windows.Forms.ToolStripTextBox txtAccount;
        internal System.Windows.Forms.ToolStripButton tsbFindAccount;
        internal System.Windows.Forms.Label lblFilterInfo;
        internal System.Windows.Forms.DataGridViewTextBoxColumn DataGridViewTextBoxColumn1;
        internal System.Windows.Forms.DataGridViewTextBoxColumn DataGridViewTextBoxColumn2;
        internal System.Windows.Forms.DataGridViewTextBoxColumn DataGridViewTextBoxColumn3;
        internal System.Windows.Forms.DataGridViewTextBoxColumn DataGridViewTextBoxColumn4;
        internal System.Windows.Forms.DataGridViewTextBoxColumn DataGridViewTextBoxColumn5;
        internal System.Windows.Forms.DataGridViewTextBoxColumn DataGridViewTextBoxColumn6;
        internal System.Windows.Forms.DataGridViewTextBoxColumn DataGridViewTextBoxColumn7;
        internal System.Windows.Forms.DataGridViewTextBoxColumn DataGridViewTextBoxColumn8;
        internal System.Windows.Forms.DataGridViewTextBoxColumn DataGridViewTextBoxColumn9;
        internal System.Windows.Forms.DataGridViewTextBoxColumn DataGridViewTextBoxColumn10;
        internal System.Windows.Forms.DataGridViewTextBoxColumn DataGridViewTextBoxColumn11;
        internal System.Windows.Forms.DataGridViewTextBoxColumn Column2;
        internal System.Windows.Forms.DataGridViewTextBoxColumn Column1;
        internal System.Windows.Forms.DataGridViewTextBoxColumn Column3;
        internal System.Windows.Forms.DataGridViewTextBoxColumn Column4;
        internal System.Windows.Forms.DataGridViewTextBoxColumn Column5;
        internal System.Windows.Forms.DataGridViewTextBoxColumn Column6;
        internal System.Windows.Forms.DataGridViewTextBoxColumn Column8;
        internal System.Windows.Forms.DataGridViewTextBoxColumn Column7;
        internal System.Windows.Forms.DataGridViewTextBoxColumn Column9;
        internal System.Windows.Forms.DataGridViewTextBoxColumn Column10;
        internal System.Windows.Forms.DataGridViewTextBoxColumn Column11;
        internal System.Windows.Forms.ContextMenuStrip ContextMenuStrip1;
        internal System.Windows.Forms.ToolStripMenuItem EditToolStripMenuItem;
        internal System.Windows.Forms.ToolStripMenuItem DeleteToolStripMenuItem;
        internal System.Windows.Forms.ToolStripMenuItem HistoryToolStripMenuItem;
        internal System.Windows.Forms.Label Label1;


        /// <summary>
        /// The getter creates an empty criteria object on first use. The setter copies the four
        /// fields into the held object instead of keeping the caller's instance.
        /// </summary>
        public ISearchCriteria SearchCriteria
        {
            get
            {
                if (m_SearchCriteria == null)
                    m_SearchCriteria = new CSearchCriteria();
                return m_SearchCriteria;
            }
            set
            {
                // This first line goes through the getter, so m_SearchCriteria exists before the
                // next three lines write to the field directly.
                SearchCriteria.SearchIDs = value.SearchIDs;
                m_SearchCriteria.MaxRecords = value.MaxRecords;
                m_SearchCriteria.LookFor = value.LookFor;
                m_SearchCriteria.Filter = value.Filter;
            }
        }
        /// <summary>
        /// Write-only; the value is only stored.
        /// </summary>
        public bool bOpenSpecific
        {
            set { m_bOpenSpecific = value; }
        }
        public string sJobID
        {
            set { m_sJobID = value; }
        }

        protected IOperator Operator
        {
            get
            {
                return m_Operator;
            }
            set
            {
                m_Operator = value;
            }
        }

        /// <summary>
        /// Plain stored flag with no effect inside this control.
        /// </summary>
        public bool OnTop
        {
            get
            {
                return m_OnTop;
            }
            set
            {
                m_OnTop = value;
            }
        }

        /// <summary>
        /// The three string properties below only store and return their backing fields; the search
        /// itself uses m_SearchCriteria.
        /// </summary>
        public string Srch_LookFor
        {
            get
            {
                return m_sLookFor;
            }
            set
            {
                m_sLookFor = value;
            }
        }

        public string Srch_MaxRecords
        {
            get
            {
                return m_sRecords;
            }
            set
            {
                m_sRecords = value;
            }
        }

        public string sFilterString
        {
            get
            {
                return m_sFilterString;
            }
            set
            {
                m_sFilterString = value;
            }
        }

        protected IPanelAccountWorkflow Workflow
        {
            get
            {
                return m_Workflow;
            }
        }

        protected IJobs Jobs
        {
            get
            {
                return m_oJobSums;
            }
        }

        /// <summary>
        /// Detaches the host's static handlers so the control does not stay referenced through them
        /// after disposal.
        /// </summary>
        private void JobSummary_Disposed(System.Object sender, System.EventArgs e)
        {
            RemoveAllHandlers();
        }

        /// <summary>
        /// The order matters: captions and colours first, then the search and grid fill, then
        /// security. SetSecurityEnabledState checks the row count, so the grid must be filled
        /// before it runs.
        /// </summary>
        private void JobSummary_Load(System.Object sender, System.EventArgs e)
        {
            SetCaptionText();
            SetGridColor();
            RefreshAccounts();
            SetSecurityEnabledState();
        }

        private void SetCaptionText()
        {
            tsbDelete.Text = ResourceStrings.LoadString("FRMJOBSUMM_DELETE");
            tsbHistory.Text = ResourceStrings.LoadString("FRMJOBSUMM_HIST");
            tsbEdit.Text = ResourceStrings.LoadString("FRMJOBSUMM_VIEWED");
            lblFilterInfo.Text = ResourceStrings.LoadString("FRMJOBSUMM_SRCH");
            tsbHelp.Text = ResourceStrings.LoadString("FRMJOBSUMM_HELP");
            tsbClose.Text = ResourceStrings.LoadString("FRMJOBSUMM_CLOSE");
            tsbRefresh.Text = ResourceStrings.LoadString("FRMJOBSUMM_REF");
            tsbSearch.Text = ResourceStrings.LoadString("FRMJOBSUMM_SRCHB");
            tsbFindAccount.Text = ResourceStrings.LoadString("FRMJOBSUMM_FINDACNT");
        }

        /// <summary>
        /// Removes only the JobSummarymod handlers. Removing a delegate that was never added has no
        /// effect, and any other subscribers stay attached.
        /// </summary>
        private void RemoveAllHandlers()
        {
            this.EditJob -= new EditJobEventHandler(JobSummarymod.ctlJobSummary_EditJob);
            this.CloseControl -= new CloseControlEventHandler(JobSummarymod.ctlJobSummary_CloseControl);
            this.JobDelete -= new JobDeleteEventHandler(JobSummarymod.ctlJobSummary_JobDelete);
            this.ViewJob -= new ViewJobEventHandler(JobSummarymod.ctlJobSummary_ViewJob);
            this.ViewJobHistory -= new ViewJobHistoryEventHandler(JobSummarymod.ctlJobSummary_ViewJobHistory);
            this.DisplayJobSearch -= new DisplayJobSearchEventHandler(JobSummarymod.ctlJobEvents);

        }

        /// <summary>
        /// The configured GridColor is read as an ARGB integer and applied as the alternating-row
        /// background.
        /// </summary>
        private void SetGridColor()
        {
            DataGridViewCellStyle oDefault = new DataGridViewCellStyle();

            oDefault.BackColor = Color.FromArgb(EDUIConfigManager.EDUIConfig.GridColor);
            dgvJobSummary.AlternatingRowsDefaultCellStyle = oDefault;
        }

        /// <summary>
        /// Both buttons start disabled. Each gets a security object keyed by its command name, and
        /// the extender then sets their state from the operator's rights.
        /// </summary>
        protected void SetSecurityEnabledState()
        {
            CSecurityObject oSecurity = null;

            tsbEdit.Enabled = false;
            tsbDelete.Enabled = false;

            oSecurity = new CSecurityObject(false, false, true, false, false, false, true, false, false, "cmdJobEdit");
            SecurityExtender1.SetHasSecurityProperty(tsbEdit, "True");
            SecurityExtender1.SetPropertyVal(tsbEdit, oSecurity);

            oSecurity = new CSecurityObject(false, false, true, false, false, false, false, false, false, "cmdJobDelete");
            SecurityExtender1.SetHasSecurityProperty(tsbDelete, "True");
            SecurityExtender1.SetPropertyVal(tsbDelete, oSecurity);

            SecurityExtender1.DetermineSecurityEnabledState(m_Operator.UserRights);

            // Overrides whatever the extender decided, so Edit and Delete stay disabled while the
            // grid is empty.
            if (dgvJobSummary.Rows.Count == 0)
            {
                tsbEdit.Enabled = false;
                tsbDelete.Enabled = false;
            }
        }

        /// <summary>
        /// Re-runs the search and refills the grid while keeping the user's sort, selected row and
        /// scroll position.
        /// </summary>
        public void RefreshAccounts()
        {
            int iSelectedRowIndex = 0;
            int iFirstDisplayedScrollIndex = 0;
            int sortIndex = -1;
            ListSortDirection sOrder = System.ComponentModel.ListSortDirection.Descending;

            Cursor.Current = Cursors.WaitCursor;

            // These are captured before repopulating, because refilling and sorting change both
            // values.
            iSelectedRowIndex = DataGridViewUtilities.GetSelectedRowIndex(dgvJobSummary);
            iFirstDisplayedScrollIndex = DataGridViewUtilities.GetFirstDisplayedRowIndex(dgvJobSummary);

            PopulateJobSummaryGrid();
            dgvJobSummary.MultiSelect = true;
            dgvJobSummary.SelectionMode = DataGridViewSelectionMode.FullRowSelect;

            // Turns the grid's SortOrder into a ListSortDirection. SortOrder.None, and the case
            // with no sorted column, fall back to Descending.
            if (dgvJobSummary.SortedColumn != null)
            {
                sortIndex = dgvJobSummary.SortedColumn.Index;
                switch (dgvJobSummary.SortOrder)
                {
                    case SortOrder.Ascending:
                        sOrder = System.ComponentModel.ListSortDirection.Ascending;
                        break;
                    case SortOrder.Descending:
                        sOrder = System.ComponentModel.ListSortDirection.Descending;
                        break;
                    default:
                        sOrder = System.ComponentModel.ListSortDirection.Descending;
                        break;
                }
            }
            // Sorting is skipped above 1000 rows: 1000 rows are sorted, 1001 are left in search
            // order.
            if (dgvJobSummary.RowCount < 1001)
            {
                // With no column sorted yet, the grid is sorted on Column5, which sits at cell
                // index 4 and holds StartTime, newest first.
                if (sortIndex > -1)
                    dgvJobSummary.Sort(dgvJobSummary.Columns[sortIndex], sOrder);
                else
                    dgvJobSummary.Sort(dgvJobSummary.Columns["Column5"], sOrder);
            }

            // Restores the selection and scroll position captured before the refill.
            DataGridViewUtilities.SetSelected(dgvJobSummary, iSelectedRowIndex, iFirstDisplayedScrollIndex);
            Cursor.Current = System.Windows.Forms.Cursors.Default;
        }

        /// <summary>
        /// Runs the search and fills the grid. Any exception, including a null job list after a
        /// failed search, is logged and the grid keeps its previous contents.
        /// </summary>
        private void PopulateJobSummaryGrid()
        {
            try
            {
                CheckSearchCriteria();
                // An empty result disables Edit and Delete again before the grid is refilled,
                // which clears all rows.
                if (m_oJobSums.Count < 1)
                {
                    System.Windows.Forms.Application.DoEvents();
                    this.TriggerToggleButton(false);
                }
                PopulateGridwithData();
            }
            catch (Exception ex)
            {
                m_ErrorClassObject.AddErrorToEventLog("NO RESOURCE",ex.TargetSite.Name, ex, ErrorStatus.Continue, ErrorSkip.SkipTwo, DisplayButtons.OK, MessageBoxType.Critical, DefaultButton.Button1, MessageAlignment.Center);

            }
        }

        /// <summary>
        /// Resizes the grid to the job count and overwrites every row in place. The selection is
        /// re-applied and lblFilterInfo is rewritten around the text that CheckSearchCriteria left
        /// in it.
        /// </summary>
        protected void PopulateGridwithData()
        {
            string sAccountNumber = null;
            IJob job = null;
            int iSelectedRowIndex = 0;
            int firstRowIndex = 0;

            iSelectedRowIndex = DataGridViewUtilities.GetSelectedRowIndex(dgvJobSummary);
            firstRowIndex = DataGridViewUtilities.GetFirstDisplayedRowIndex(dgvJobSummary);
            // Setting RowCount adds or removes rows so there is exactly one per job. Existing rows
            // are reused, not recreated.
            dgvJobSummary.RowCount = m_oJobSums.Count;

            int i = 0;
            foreach (IJob j in m_oJobSums)
            {
                job = j;
                DataGridViewRow row = dgvJobSummary.Rows[i];
                // GetSelectedJob, GetSelectedJobs and the delete and history handlers read the job
                // back from this Tag.
                row.Tag = job;

                // The extension and the account number are joined with no separator: extension
                // "12" and number "345" display as "12345".
                sAccountNumber = Convert.ToString(job.Panel.AccountExtension.Extension) + Convert.ToString(job.Panel.AccountNumber);
                row.Cells[0].Value = sAccountNumber;

                row.Cells[1].Value = job.Folder.Name;
                row.Cells[2].Value = job.Panel.Type.Name;
                // The type name is written only when the workflow knows the job's TypeID;
                // otherwise this cell is not assigned in this pass.
                if (m_Workflow.JobToDoTypes.Contains(job.TypeID.ToString()))
                    row.Cells[3].Value = m_Workflow.JobToDoTypes[job.TypeID.ToString()].Name;

                row.Cells[4].Value = job.StartTime;
                row.Cells[5].Value = job.StopTime;

                // A non-empty returned value is wrapped in parentheses and appended to the status
                // name: status "X" and returned value "5" display as "X(5)". With no status the
                // cell shows just "(5)".
                string ReturnedValue;
                ReturnedValue = job.ReturnedValue;
                if (!(ReturnedValue == null) && ReturnedValue.Length > 0)
                    ReturnedValue = "(" + ReturnedValue + ")";
                if (job.Status != null)
                {
                    ReturnedValue = job.Status.Name + ReturnedValue;
                    row.Cells[6].ToolTipText = job.Status.Tooltip;
                }
                row.Cells[6].Value = ReturnedValue;

                row.Cells[7].Value = job.LastPanelContactDate;

                row.Cells[8].Value = job.JOBServerName;
                row.Cells[9].Value = job.CommServerName;
                row.Cells[10].Value = job.Owner;

                i++;
            }

            // Re-applies the grid's current sort to the new rows. With no sorted column nothing is
            // sorted here, and RefreshAccounts applies its default sort afterwards.
            ListSortDirection sOrder = System.ComponentModel.ListSortDirection.Ascending;

            if (dgvJobSummary.SortOrder == SortOrder.Descending)
                sOrder = System.ComponentModel.ListSortDirection.Descending;

            if (dgvJobSummary.SortedColumn != null)
                dgvJobSummary.Sort(dgvJobSummary.SortedColumn, sOrder);

            dgvJobSummary.ClearSelection();
            DataGridViewUtilities.SetSelected(dgvJobSummary, iSelectedRowIndex, firstRowIndex);
            // Uses the criteria text that CheckSearchCriteria just wrote, giving "count label
            // (criteria-label: criteria text)". Called without CheckSearchCriteria first, the
            // previous wrapped text would be wrapped again.
            string tempString = lblFilterInfo.Text.Trim();
            this.lblFilterInfo.Text = string.Format("{0} {1} ({2}: {3})", m_oJobSums.Count, ResourceStrings.LoadString("715"), ResourceStrings.LoadString("FRMACCSUM_SEARCHCRITERIA"), tempString);
        }

        /// <summary>
        /// With true, the buttons are enabled only when the login operator's rights contain "5" and
        /// the grid has no rows. With false, both are disabled. SetSecurityEnabledState runs later
        /// on the Load and refresh paths and resets both buttons.
        /// </summary>
        protected void TriggerToggleButton(bool LockingMode)
        {
            if (LockingMode)
            {
                // When called from CheckSearchCriteria, the row count here is still the grid's
                // previous contents, because the grid has not been refilled yet.
                if (m_Workflow.GetLoginOperator().UserRights.Contains("5") && dgvJobSummary.Rows.Count == 0)
                {
                    tsbDelete.Enabled = true;
                    tsbEdit.Enabled = true;
                }
            }
            else
            {
                tsbDelete.Enabled = false;
                tsbEdit.Enabled = false;
            }
        }

        /// <summary>
        /// Creates the criteria if needed, chooses the filtered or unfiltered branch, runs
        /// SearchJobs into m_oJobSums and writes the criteria text to lblFilterInfo.
        /// </summary>
        private void CheckSearchCriteria()
        {
            if (m_SearchCriteria == null)
                m_SearchCriteria = new CSearchCriteria();
            try
            {
                // The non-short-circuit & evaluates both tests. The filtered branch runs only when
                // both SearchIDs and LookFor are non-empty.
                if (!string.IsNullOrEmpty(m_SearchCriteria.SearchIDs) &
                    !string.IsNullOrEmpty(m_SearchCriteria.LookFor))
                {
                    lblFilterInfo.Text = m_SearchCriteria.Filter + ResourceStrings.LoadString("1151") + FormatSearchString(m_SearchCriteria.LookFor);
                    // MaxRecords is kept within 1 and the configured maximum: with a maximum of
                    // 500, a value of 0 or 900 becomes 500 and 200 is kept.
                    if (m_SearchCriteria.MaxRecords < 1 | m_SearchCriteria.MaxRecords > EDUIConfigManager.EDUIConfig.MaxDisplayAccounts)
                        m_SearchCriteria.MaxRecords = EDUIConfigManager.EDUIConfig.MaxDisplayAccounts;
                    SearchJobs(out m_oJobSums, m_SearchCriteria);
                }
                else
                {
                    // With no filter, the record limit is always the configured maximum, and the
                    // label shows the unfiltered-search text.
                    m_SearchCriteria.MaxRecords = EDUIConfigManager.EDUIConfig.MaxDisplayAccounts;
                    SearchJobs(out m_oJobSums, m_SearchCriteria);
                    lblFilterInfo.Text = ResourceStrings.LoadString("1150");
                }

                // A failure in SearchJobs skips this step and is logged by the catch below, so the
                // toggle only follows a completed search.
                if (m_oJobSums.Count < 1)
                {
                    TriggerToggleButton(false);
                }
                else
                {
                    TriggerToggleButton(true);
                }
            }
            catch (Exception ex)
            {
                m_ErrorClassObject.AddErrorToEventLog("NO RESOURCE",ex.TargetSite.Name, ex, ErrorStatus.Continue, ErrorSkip.SkipTwo, DisplayButtons.OK, MessageBoxType.Critical, DefaultButton.Button1, MessageAlignment.Center);
            }
        }

        /// <summary>
        /// The search behind the grid: every job of the criteria here, the active ones in the comm monitor.
        /// </summary>
        protected virtual int SearchJobs(out IJobs jobs, ISearchCriteria criteria)
        {
            return m_Workflow.SearchJobs(out jobs, criteria);
        }

        /// <summary>
        /// Splits the comma-separated search text and rejoins it. An item of the form A*B, where
        /// '*' is not the first character and both A and B parse as dates, has its '*' replaced by
        /// " to ". Null or empty input is returned unchanged.
        /// </summary>
        private string FormatSearchString(string sSearchFor)
        {
            string[] aSearchFor = null;
            int i;

            if (!string.IsNullOrEmpty(sSearchFor))
            {
                // This is simply a split on ','. The account search sends "123,", which splits
                // into "123" and "", so the rejoined text keeps the trailing comma.
                aSearchFor = sSearchFor.Split(','.ToString().ToCharArray()[0]);
                sSearchFor = "";
                for (i = 0; i <= aSearchFor.Length - 1; i++)
                {
                    string LoopVar_0 = aSearchFor[i];
                    // Replace acts on every '*' in the item, not only the first one found.
                    if (LoopVar_0.IndexOf("*") > 0 && Information.IsDate(LoopVar_0.Substring(0, LoopVar_0.IndexOf("*"))) & Information.IsDate(LoopVar_0.Substring(LoopVar_0.IndexOf("*") + 1, LoopVar_0.Length - LoopVar_0.IndexOf("*") - 1)))
                        LoopVar_0 = LoopVar_0.Replace("*", " to ");
                    if (sSearchFor.Length > 0)
                        sSearchFor += ",";
                    sSearchFor += LoopVar_0;
                }
            }

            return sSearchFor;
        }

        /// <summary>
        /// Sets the header of grid columns 0 to 10 from resource ids 800 to 810. The arithmetic
        /// reduces to 800 + i, so column 0 uses "800" and column 10 uses "810".
        /// </summary>
        private void CreateJobSummaryLookup()
        {
            int i = 0;
            int iGetID = 0;

            for (i = 0; i <= 10; i++)
            {
                iGetID = 800 - 1 + i + 1;
                dgvJobSummary.Columns[i].HeaderText = ResourceStrings.LoadString(iGetID.ToString());
            }
        }

        /// <summary>
        /// Handles a double-click and the context-menu Edit item. Only the first selected job is
        /// passed to EditJob, and the grid and button states are refreshed afterwards.
        /// </summary>
        private void cmdJobEdit_Click(System.Object sender, System.EventArgs e)
        {
            IJob thejob = GetSelectedJob();
            if (thejob == null) { return; }

            Cursor.Current = System.Windows.Forms.Cursors.WaitCursor;
            if (this.EditJob != null)
            {
                this.EditJob(this, new CJobEventArgs(thejob));
            }
            
            RefreshAccounts();
            SetSecurityEnabledState();

            Cursor.Current = Cursors.Default;
        }

        /// <summary>
        /// Routes the Delete key to the same delete path as the toolbar and the menu.
        /// </summary>
        private void cmdJobDelete_Click(System.Object sender, System.EventArgs e)
        {
            DeleteJobs();
        }

        private void cmdHelp_Click(System.Object sender, System.EventArgs e)
        {
            ShowHTMLHelp(this, tsbHelp.Tag.ToString());
        }

        /// <summary>
        /// Opens the help topic in the helper's help file. A failure is shown as a message and not
        /// rethrown.
        /// </summary>
        public void ShowHTMLHelp(System.Windows.Forms.Control Control, string HelpID)
        {
            try
            {
                System.Windows.Forms.Help.ShowHelp(Control, objUIHelp.UIFileName, HelpID);
            }
            catch (Exception ex)
            {
                CError oError = new CError();
                oError.DisplayMessageOnly(ex, ErrorStatus.Stop, ErrorSkip.SkipTwo, DisplayButtons.Help, MessageBoxType.Information, DefaultButton.Button1, MessageAlignment.Center);
            }
        }

        private void cmdClose_Click(System.Object sender, System.EventArgs e)
        {
            if (this.CloseControl != null)
            {
                this.CloseControl(sender, "");
            }
        }

        /// <summary>
        /// Returns null when no row is selected, not an empty collection. Otherwise the jobs are
        /// added in the order of SelectedRows.
        /// </summary>
        public IJobs GetSelectedJobs()
        {
            IJobs theJobs = null;
            theJobs = new CJobs();
            if (dgvJobSummary.SelectedRows.Count <= 0) { return null; }

            for (int i = 0; i <= dgvJobSummary.SelectedRows.Count - 1; i++)
            {
                theJobs.Add((IJob)dgvJobSummary.SelectedRows[i].Tag);
            }

            return theJobs;
        }
        
        /// <summary>
        /// Returns the job in the first entry of SelectedRows, or null when nothing is selected.
        /// </summary>
        public IJob GetSelectedJob()
        {
            if (dgvJobSummary.SelectedRows.Count <= 0) { return null; }
            return (IJob)dgvJobSummary.SelectedRows[0].Tag;
        }

        /// <summary>
        /// A double-click on the column header gives RowIndex -1 and is ignored.
        /// </summary>
        private void dgvJobSummary_DoubleClick(object sender, System.Windows.Forms.DataGridViewCellEventArgs e)
        {
            if (e.RowIndex < 0) { return; }
            cmdJobEdit_Click(sender, null);
        }

        /// <summary>
        /// Delete, F5 and F1 call the same handlers as the delete, refresh and help buttons.
        /// </summary>
        private void dgvJobSummary_KeyDown(System.Object sender, System.Windows.Forms.KeyEventArgs e)
        {
            if (e.KeyCode == System.Windows.Forms.Keys.Delete)
            {
                cmdJobDelete_Click(sender, e);
            }
            else if (e.KeyCode == System.Windows.Forms.Keys.F5)
            {
                tsbRefresh_Click(sender, e);
            }
            else if (e.KeyCode == System.Windows.Forms.Keys.F1)
            {
                tsbHelp_Click(sender, e);
            }
        }

        private void JobSummary_HelpRequested(object sender, System.Windows.Forms.HelpEventArgs hlpevent)
        {
            this.ShowHTMLHelp(this, tsbHelp.Tag.ToString());
        }

        /// <summary>
        /// Unlike the double-click path, this passes every selected row to EditJob. GetSelectedJob
        /// is used only to return early when nothing is selected.
        /// </summary>
        private void tsbEdit_Click(System.Object sender, System.EventArgs e)
        {
            IJobs thejobs = null;
            if (this.GetSelectedJob() == null) { return; }

            Cursor.Current = Cursors.WaitCursor;
            thejobs = this.GetSelectedJobs();
            if (this.EditJob != null)
            {
                this.EditJob(this, new CJobEventArgs(thejobs));
            }
            RefreshAccounts();
            SetSecurityEnabledState();
            Cursor.Current = Cursors.Default;
        }

        private void tsbDelete_Click(System.Object sender, System.EventArgs e)
        {
            DeleteJobs();
        }

        /// <summary>
        /// Shows a single warning if any selected job has status ID 2, 3 or 7, then raises
        /// JobDelete. It re-runs the search and restores the selection near the previous top row.
        /// </summary>
        private void DeleteJobs()
        {
            object thissender = new object();
            int jobStatus = 0;
            IJobs thejobs = this.GetSelectedJobs();
            int RowIndex = 0;
            int firstRowIndex = 0;

            // Both indexes are read before the rows can change. The top selected row is used so
            // the selection returns to about the same place after the refill.
            firstRowIndex = DataGridViewUtilities.GetFirstDisplayedRowIndex(dgvJobSummary);
            RowIndex = DataGridViewUtilities.GetTopSelectedRowIndex(dgvJobSummary);

            if (thejobs == null) { return; }

            // A job with a null Status keeps the jobStatus value of the job before it. The break
            // shows the warning at most once.
            for (int i = 0; i <= thejobs.Count - 1; i++)
            {
                if (thejobs[i].Status != null)
                    jobStatus = thejobs[i].Status.ID;
                if (jobStatus == 2 | jobStatus == 3 | jobStatus == 7)
                {
                    System.Windows.Forms.MessageBox.Show(ResourceStrings.LoadString("JOBSUM_WARNING"), ResourceStrings.LoadString("829"), System.Windows.Forms.MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    break;
                }
            }

            if (this.JobDelete != null)
            {
                this.JobDelete(thissender, new CJobEventArgs(thejobs));
            }

            // CheckSearchCriteria must run first so that PopulateGridwithData wraps fresh criteria
            // text in the label.
            this.CheckSearchCriteria();
            this.PopulateGridwithData();

            dgvJobSummary.ClearSelection();
            DataGridViewUtilities.SetSelected(dgvJobSummary, RowIndex, firstRowIndex);
        }

        /// <summary>
        /// Builds an account from the selected job's panel ID and details and loads it through the
        /// workflow. The panel details are released and cleared before the account is passed to
        /// ViewJobHistory.
        /// </summary>
        private void tsbHistory_Click(System.Object sender, System.EventArgs e)
        {
            IJob job = null;
            CPanelAccount oAccount = new CPanelAccount();
            IPanelAccounts oAccounts = null;

            job = this.GetSelectedJob();
            if (job == null) { return; }

            oAccount.Panel.ID = job.Panel.ID;
            oAccount.Panel.Details = job.Panel.Details;
            m_Workflow.GetAccount(oAccount);
            m_Workflow.ReleasePanelDetails(oAccount.Panel.PanelDetails);
            oAccount.Panel.ClearDetails();

            if (this.ViewJobHistory != null)
                this.ViewJobHistory(this, new CPanelAccountEventArgs(oAccount, oAccounts));
        }

        /// <summary>
        /// A non-empty box turns the search into an account-number search. The trailing comma and
        /// the "3," id follow the comma-separated form that FormatSearchString splits. An empty box
        /// clears the criteria, so the refresh takes the unfiltered branch.
        /// </summary>
        private void tsbFindAccount_Click(System.Object sender, System.EventArgs e)
        {
            if (!string.IsNullOrEmpty(txtAccount.Text.Trim()))
            {
                m_SearchCriteria.Filter = "Account Number";
                m_SearchCriteria.LookFor = txtAccount.Text.Trim() + ",";
                m_SearchCriteria.MaxRecords = EDUIConfigManager.EDUIConfig.MaxDisplayAccounts;
                m_SearchCriteria.SearchIDs = "3,";
            }
            else
                m_SearchCriteria.Clear();

            RefreshAccounts();
        }

        private void tsbSearch_Click(System.Object sender, System.EventArgs e)
        {
            if (this.DisplayJobSearch != null)
                this.DisplayJobSearch(sender, "Search");
        }

        private void tsbRefresh_Click(System.Object sender, System.EventArgs e)
        {
            RefreshAccounts();
            SetSecurityEnabledState();
        }

        private void tsbClose_Click(System.Object sender, System.EventArgs e)
        {
            if (this.CloseControl != null)
            {
                this.CloseControl(sender, "");
            }
        }

        private void tsbHelp_Click(System.Object sender, System.EventArgs e)
        {
            ShowHTMLHelp(this, tsbHelp.Tag.ToString());
        }

        /// <summary>
        /// Only hexadecimal digits and backspace are typed into the box. Enter is already blocked
        /// by the pattern, and it also starts the account search.
        /// </summary>
        private void txtAccount_KeyPress(object sender, System.Windows.Forms.KeyPressEventArgs e)
        {
            if (!Regex.IsMatch(System.Convert.ToString(e.KeyChar), "[0-9A-Fa-f\\b]"))
                e.Handled = true;
            if (e.KeyChar == Strings.Chr(13))
            {
                tsbFindAccount_Click(sender, new EventArgs());
                e.Handled = true;
            }
        }

        /// <summary>
        /// The context-menu Edit item edits the first selected job only, the same as a
        /// double-click.
        /// </summary>
        private void EditToolStripMenuItem_Click(object sender, EventArgs e)
        {
            cmdJobEdit_Click(sender, e);
        }

        /// <summary>
        /// The three context-menu items reuse the toolbar and edit handlers, so they act on the
        /// current grid selection.
        /// </summary>
        private void DeleteToolStripMenuItem_Click(object sender, EventArgs e)
        {
            tsbDelete_Click(sender, e);
        }

        private void HistoryToolStripMenuItem_Click(object sender, EventArgs e)
        {
            tsbHistory_Click(sender, e);
        }

        /// <summary>
        /// Sends right-button presses to the shared grid helper, which handles them before the
        /// context menu acts on the selection.
        /// </summary>
        private void dgvJobSummary_MouseDown(object sender, MouseEventArgs e)
        {
            DataGridViewUtilities.HandleMouseDownRightClick(dgvJobSummary, e);
        }
    }
}
