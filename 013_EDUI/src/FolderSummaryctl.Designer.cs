using System.ComponentModel;
using System.Diagnostics;
using System.Windows.Forms;
using CommonTools.Collections;
using EDUIWorkflowInterfaces;
using MelraRio;
using EDUIConfig;
using EDUIRes;
using EDUIHelp;
using System;
using __UIWorkFlow;
using __UIError;

namespace EDUI
{
    public class FolderSummaryctl : UserControl
    {
        private IPanelAccountWorkflow m_Workflow;
        private IAccountFolders m_Folders;
        public IAccountFolders Folders
        {
            get
            {
                return m_Folders;
            }
            set
            {
                m_Folders = value;
            }
        }
        protected IPanelAccountWorkflow Workflow
        {
            get
            {
                return m_Workflow;
            }
        }

        HelpManager objUIHelp = new HelpManager();

        internal DataGridView dgvFolderSummary;
        internal ToolStrip ToolStrip2;
        internal ToolStripButton tsbRefresh;
        internal ToolStripButton tsbClose;
        internal ToolStripButton tsbHelp;
        internal ToolStrip ToolStrip1;
        internal ToolStripButton tsbAdd;
        internal ToolStripButton tsbEdit;
        internal ToolStripButton tsbDelete;
        IAccountFolders fldFolders;
        private System.ComponentModel.IContainer components;
        
        public event CloseControlEventHandler CloseControl;
        
        public delegate void CloseControlEventHandler(object sender, string e);

        public FolderSummaryctl(IPanelAccountWorkflow workflow)
        {
            this.Disposed += FolderSummaryctl_Disposed;
            base.Load += FolderSummaryctl_Load;

            InitializeComponent();
            ToolStrip1.Location = new System.Drawing.Point(16, 0);
            ToolStrip2.Location = new System.Drawing.Point(Panel1.Width - ToolStrip2.Width - 16, 0);

            m_Workflow = workflow;
            Folders = m_Workflow.Folders;
            PrepareGrid();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        [DebuggerStepThrough()]
        private void InitializeComponent()
        {
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle1 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle2 = new System.Windows.Forms.DataGridViewCellStyle();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FolderSummaryctl));
            this.dgvFolderSummary = new System.Windows.Forms.DataGridView();
            this.Column1 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.Column2 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.ToolStrip2 = new System.Windows.Forms.ToolStrip();
            this.tsbRefresh = new System.Windows.Forms.ToolStripButton();
            this.tsbClose = new System.Windows.Forms.ToolStripButton();
            this.tsbHelp = new System.Windows.Forms.ToolStripButton();
            this.ToolStrip1 = new System.Windows.Forms.ToolStrip();
            this.tsbAdd = new System.Windows.Forms.ToolStripButton();
            this.tsbEdit = new System.Windows.Forms.ToolStripButton();
            this.tsbDelete = new System.Windows.Forms.ToolStripButton();
            this.Panel1 = new System.Windows.Forms.Panel();
            this.DataGridViewTextBoxColumn1 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.DataGridViewTextBoxColumn2 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            ((System.ComponentModel.ISupportInitialize)(this.dgvFolderSummary)).BeginInit();
            this.ToolStrip2.SuspendLayout();
            this.ToolStrip1.SuspendLayout();
            this.Panel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // dgvFolderSummary
            // 
            this.dgvFolderSummary.AllowUserToAddRows = false;
            this.dgvFolderSummary.AllowUserToDeleteRows = false;
            this.dgvFolderSummary.AllowUserToResizeRows = false;
            dataGridViewCellStyle1.BackColor = System.Drawing.Color.LightBlue;
            this.dgvFolderSummary.AlternatingRowsDefaultCellStyle = dataGridViewCellStyle1;
            this.dgvFolderSummary.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            this.dgvFolderSummary.ColumnHeadersBorderStyle = System.Windows.Forms.DataGridViewHeaderBorderStyle.None;
            dataGridViewCellStyle2.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle2.BackColor = System.Drawing.SystemColors.Control;
            dataGridViewCellStyle2.ForeColor = System.Drawing.SystemColors.WindowText;
            dataGridViewCellStyle2.Padding = new System.Windows.Forms.Padding(2);
            dataGridViewCellStyle2.SelectionBackColor = System.Drawing.SystemColors.Highlight;
            dataGridViewCellStyle2.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
            dataGridViewCellStyle2.WrapMode = System.Windows.Forms.DataGridViewTriState.False;
            this.dgvFolderSummary.ColumnHeadersDefaultCellStyle = dataGridViewCellStyle2;
            this.dgvFolderSummary.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dgvFolderSummary.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.Column1,
            this.Column2});
            this.dgvFolderSummary.Location = new System.Drawing.Point(8, 8);
            this.dgvFolderSummary.Name = "dgvFolderSummary";
            this.dgvFolderSummary.ReadOnly = true;
            this.dgvFolderSummary.RowHeadersBorderStyle = System.Windows.Forms.DataGridViewHeaderBorderStyle.None;
            this.dgvFolderSummary.RowHeadersVisible = false;
            this.dgvFolderSummary.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            this.dgvFolderSummary.Size = new System.Drawing.Size(912, 384);
            this.dgvFolderSummary.TabIndex = 19;
            this.dgvFolderSummary.CellDoubleClick += new System.Windows.Forms.DataGridViewCellEventHandler(this.dgvFolderSummary_DoubleClick);
            this.dgvFolderSummary.KeyDown += new System.Windows.Forms.KeyEventHandler(this.dgvFolderSummary_KeyDown);
            // 
            // Column1
            // 
            this.Column1.HeaderText = "Folder Name";
            this.Column1.Name = "Column1";
            this.Column1.ReadOnly = true;
            this.Column1.Width = 200;
            // 
            // Column2
            // 
            this.Column2.HeaderText = "Description";
            this.Column2.Name = "Column2";
            this.Column2.ReadOnly = true;
            this.Column2.Width = 700;
            // 
            // ToolStrip2
            // 
            this.ToolStrip2.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right;
            this.ToolStrip2.Dock = System.Windows.Forms.DockStyle.None;
            this.ToolStrip2.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
            this.ToolStrip2.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.tsbRefresh,
            this.tsbClose,
            this.tsbHelp});
            this.ToolStrip2.Location = new System.Drawing.Point(712, 0);
            this.ToolStrip2.Name = "ToolStrip2";
            this.ToolStrip2.Size = new System.Drawing.Size(200, 25);
            this.ToolStrip2.TabIndex = 21;
            this.ToolStrip2.Text = "ToolStrip2";
            // 
            // tsbRefresh
            // 
            this.tsbRefresh.Image = ((System.Drawing.Image)(resources.GetObject("tsbRefresh.Image")));
            this.tsbRefresh.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.tsbRefresh.Name = "tsbRefresh";
            this.tsbRefresh.Size = new System.Drawing.Size(64, 22);
            this.tsbRefresh.Text = "Refresh";
            this.tsbRefresh.Click += new System.EventHandler(this.tsbRefresh_Click);
            // 
            // tsbClose
            // 
            this.tsbClose.Image = ((System.Drawing.Image)(resources.GetObject("tsbClose.Image")));
            this.tsbClose.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.tsbClose.Name = "tsbClose";
            this.tsbClose.Size = new System.Drawing.Size(53, 22);
            this.tsbClose.Text = "Close";
            this.tsbClose.Click += new System.EventHandler(this.tsbClose_Click);
            // 
            // tsbHelp
            // 
            this.tsbHelp.Image = ((System.Drawing.Image)(resources.GetObject("tsbHelp.Image")));
            this.tsbHelp.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.tsbHelp.Name = "tsbHelp";
            this.tsbHelp.Size = new System.Drawing.Size(49, 22);
            this.tsbHelp.Tag = "EDUI\\FolderSummary.htm";
            this.tsbHelp.Text = "Help";
            this.tsbHelp.Click += new System.EventHandler(this.tsbHelp_Click);
            // 
            // ToolStrip1
            // 
            this.ToolStrip1.Dock = System.Windows.Forms.DockStyle.None;
            this.ToolStrip1.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
            this.ToolStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.tsbAdd,
            this.tsbEdit,
            this.tsbDelete});
            this.ToolStrip1.Location = new System.Drawing.Point(16, 0);
            this.ToolStrip1.Name = "ToolStrip1";
            this.ToolStrip1.Size = new System.Drawing.Size(152, 25);
            this.ToolStrip1.TabIndex = 22;
            this.ToolStrip1.Text = "ToolStrip1";
            // 
            // tsbAdd
            // 
            this.tsbAdd.Image = ((System.Drawing.Image)(resources.GetObject("tsbAdd.Image")));
            this.tsbAdd.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.tsbAdd.Name = "tsbAdd";
            this.tsbAdd.Size = new System.Drawing.Size(46, 22);
            this.tsbAdd.Text = "Add";
            this.tsbAdd.Click += new System.EventHandler(this.tsbAdd_Click);
            // 
            // tsbEdit
            // 
            this.tsbEdit.Image = ((System.Drawing.Image)(resources.GetObject("tsbEdit.Image")));
            this.tsbEdit.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.tsbEdit.Name = "tsbEdit";
            this.tsbEdit.Size = new System.Drawing.Size(45, 22);
            this.tsbEdit.Text = "Edit";
            this.tsbEdit.Click += new System.EventHandler(this.tsbEdit_Click);
            // 
            // tsbDelete
            // 
            this.tsbDelete.Image = ((System.Drawing.Image)(resources.GetObject("tsbDelete.Image")));
            this.tsbDelete.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.tsbDelete.Name = "tsbDelete";
            this.tsbDelete.Size = new System.Drawing.Size(58, 22);
            this.tsbDelete.Text = "Delete";
            this.tsbDelete.Click += new System.EventHandler(this.tsbDelete_Click);
            // 
            // Panel1
            // 
            this.Panel1.Controls.Add(this.ToolStrip2);
            this.Panel1.Controls.Add(this.ToolStrip1);
            this.Panel1.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.Panel1.Location = new System.Drawing.Point(0, 408);
            this.Panel1.Name = "Panel1";
            this.Panel1.Size = new System.Drawing.Size(928, 72);
            this.Panel1.TabIndex = 23;
            // 
            // DataGridViewTextBoxColumn1
            // 
            this.DataGridViewTextBoxColumn1.HeaderText = "Folder Name";
            this.DataGridViewTextBoxColumn1.Name = "DataGridViewTextBoxColumn1";
            this.DataGridViewTextBoxColumn1.Width = 200;
            // 
            // DataGridViewTextBoxColumn2
            // 
            this.DataGridViewTextBoxColumn2.HeaderText = "Description";
            this.DataGridViewTextBoxColumn2.Name = "DataGridViewTextBoxColumn2";
            this.DataGridViewTextBoxColumn2.Width = 700;
            // 
            // FolderSummaryctl
            // 
            this.Controls.Add(this.Panel1);
            this.Controls.Add(this.dgvFolderSummary);
            this.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.Name = "FolderSummaryctl";
            this.Size = new System.Drawing.Size(928, 480);
            ((System.ComponentModel.ISupportInitialize)(this.dgvFolderSummary)).EndInit();
            this.ToolStrip2.ResumeLayout(false);
            this.ToolStrip2.PerformLayout();
            this.ToolStrip1.ResumeLayout(false);
            this.ToolStrip1.PerformLayout();
            this.Panel1.ResumeLayout(false);
            this.Panel1.PerformLayout();
            this.ResumeLayout(false);

        }

        internal DataGridViewTextBoxColumn Column1;
        internal DataGridViewTextBoxColumn Column2;
        internal Panel Panel1;
        internal DataGridViewTextBoxColumn DataGridViewTextBoxColumn1;
        internal DataGridViewTextBoxColumn DataGridViewTextBoxColumn2;
        #region Form Events

        private void FolderSummaryctl_Load(object sender, EventArgs e)
        {
            SetCaptionText();
            SetGridColor();
            RefreshFolders();
        }

        /// <summary> 
        /// Set the Captions to the associated controls
        /// </summary>
        /// <remarks></remarks>
        private void SetCaptionText()
        {
            this.tsbDelete.Text = ResourceStrings.LoadString("FRMFOLDSUMM_DELETE");
            this.tsbEdit.Text = ResourceStrings.LoadString("FRMFOLDSUMM_EDIT");
            this.tsbAdd.Text = ResourceStrings.LoadString("FRMFOLDSUMM_ADD");
            this.tsbClose.Text = ResourceStrings.LoadString("FRMFOLDSUMM_CLOSE");
            this.tsbHelp.Text = ResourceStrings.LoadString("FRMFOLDSUMM_HELP");
            this.tsbRefresh.Text = ResourceStrings.LoadString("956");
        }

        /// <summary> 
        /// Setting the grid color as per the color specified in the EDUIConfiguration
        /// </summary>
        /// <remarks></remarks>
        private void SetGridColor()
        {
            DataGridViewCellStyle dataGridViewCellStyle1 = new DataGridViewCellStyle();
            dataGridViewCellStyle1.BackColor = System.Drawing.Color.FromArgb(EDUIConfigManager.EDUIConfig.GridColor);
            dgvFolderSummary.AlternatingRowsDefaultCellStyle = dataGridViewCellStyle1;
        }

        private void FolderSummaryctl_Disposed(object sender, EventArgs e)
        {
            RemoveAllEventHandler();
        }

        private void RemoveAllEventHandler()
        {
            CloseControl -= FolderSummarymod.ctlFolderSummary_CloseControl;
        }

        #endregion

        #region Public Methods

        protected void SetSecurityEnabledState()
        {
            this.tsbAdd.Enabled = false;
            this.tsbEdit.Enabled = false;
            this.tsbDelete.Enabled = false;
            if (Workflow.GetLoginOperator().UserRights.Contains("1"))
            {
                this.tsbAdd.Enabled = true;
                this.tsbEdit.Enabled = true;
                this.tsbDelete.Enabled = true;
            }
            if (Workflow.GetLoginOperator().UserRights.Contains("11"))
            {
                this.tsbAdd.Enabled = true;
                this.tsbEdit.Enabled = true;
            }
            if (Folders.Count < 2)
            {
                this.tsbEdit.Enabled = false;
                this.tsbDelete.Enabled = false;
            }
        }

        #endregion

        #region Grid Events

        private void PrepareGrid()
        {
            int column = 0;
            int CaptionOffset = 0;

            for (column = 0; column <= 1; column++)
            {
                CaptionOffset = 900 + column;
                dgvFolderSummary.Columns[column].HeaderText = ResourceStrings.LoadString(CaptionOffset.ToString());
            }
        }

        public void RefreshFolders()
        {
            Cursor.Current = Cursors.WaitCursor;
            Workflow.RefreshFolders();
            int intRowIndex = 0;
            int intColumnIndex = 0;

            intRowIndex = DataGridViewUtilities.GetSelectedRowIndex(dgvFolderSummary);
            intColumnIndex = DataGridViewUtilities.GetFirstDisplayedRowIndex(dgvFolderSummary);

            PopulateFolderSummary();
            SetSecurityEnabledState();
            this.dgvFolderSummary.MultiSelect = true;
            this.dgvFolderSummary.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
            DataGridViewUtilities.SetSelected(dgvFolderSummary, intRowIndex, intColumnIndex);
            Cursor.Current = Cursors.Default;

        }

        private void PopulateFolderSummary()
        {
            IAccountFolder objFolder = null;
            Workflow.RefreshFolders();
            m_Folders = Workflow.Folders;
            dgvFolderSummary.RowCount = m_Folders.Count - 1;
            int RowCounter = 0;

            int intRowIndex = 0;
            int intColumnIndex = 0;

            intRowIndex = DataGridViewUtilities.GetSelectedRowIndex(dgvFolderSummary);
            intColumnIndex = DataGridViewUtilities.GetFirstDisplayedRowIndex(dgvFolderSummary);
            foreach (var Folder in m_Folders)
            {
                objFolder = Folder;
                if (objFolder.ID > 0)
                {
                    DataGridViewRow row = dgvFolderSummary.Rows[RowCounter];
                    row.Cells[0].Value = objFolder.Name;
                    row.Cells[1].Value = objFolder.Description;
                    row.Tag = objFolder.ID;
                    RowCounter++;
                }
            }

            ListSortDirection Direction;
            Direction = ListSortDirection.Ascending;
            if (dgvFolderSummary.SortOrder == System.Windows.Forms.SortOrder.Descending)
            {
                Direction = ListSortDirection.Descending;
            }

            if (dgvFolderSummary.SortedColumn != null)
                dgvFolderSummary.Sort(dgvFolderSummary.SortedColumn, Direction);

            dgvFolderSummary.ClearSelection();
            DataGridViewUtilities.SetSelected(dgvFolderSummary, intRowIndex, intColumnIndex);
        }

        private void SettheValuesCorrect(IAccountFolder objEditedFolder)
        {
            IAccountFolder objFolder = null;
            //'Find the right one in the datalist
            objFolder = GetFolderFromFolders(objEditedFolder.ID);

            Workflow.Folders[Folders.IndexOf(objFolder)].Name = objEditedFolder.Name;
            Workflow.Folders[Folders.IndexOf(objFolder)].Description = objEditedFolder.Description;
        }

        private IAccountFolder GetFolderFromFolders(int PKID)
        {
            IAccountFolder objFolder = null;
            objFolder = new CAccountFolder();
            foreach (var Folder in m_Folders)
            {
                objFolder = Folder;
                if (objFolder.ID == PKID)
                {
                    return objFolder;
                }
            }
            return null;
        }

        #endregion

        #region Folder Events

        private void cmdDeleteFolder_Click(object sender, EventArgs e)
        {
            if (dgvFolderSummary.SelectedRows.Count == 0)
                return;

            IAccountFolders Folders = null;
            string FolderNames = "";
            Folders = new CAccountFolders();
            Folders = GetSelectedFolderDetails(ref FolderNames);

            if (Folders.Count == 0)
            {
                MessageBox.Show(ResourceStrings.LoadString("2509"), ResourceStrings.LoadString("2509"), MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }
            if (MessageBox.Show(ResourceStrings.LoadString("FRMFOLDSUMM_SELECFOL") + "\r\n" + FolderNames + ResourceStrings.LoadString("FRMFOLDSUMM_SURE"), ResourceStrings.LoadString("FRMFOLDSUMM_FOLDDEL"), MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
            {
                IAccountFolder Folder = null;

                foreach (var CurrFolder in Folders)
                {
                    Folder = CurrFolder;
                    if (!Workflow.DeleteAccountFolder(Folder.ID))
                        MessageBox.Show(ResourceStrings.LoadString("918") + " '" + Folder.Name + "' ", ResourceStrings.LoadString("915"), MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
                RefreshFolders();
            }
        }

        private IAccountFolders GetSelectedFolderDetails(ref string strFolderNames)
        {
            this.fldFolders = new CAccountFolders();
            int IntSelectedRowcnt = 0;
            for (IntSelectedRowcnt = 0; IntSelectedRowcnt <= dgvFolderSummary.SelectedRows.Count - 1; IntSelectedRowcnt++)
            {
                fldFolders.Add(GetFolderFromFolders(Convert.ToInt32(dgvFolderSummary.SelectedRows[IntSelectedRowcnt].Tag)));
                strFolderNames = strFolderNames + GetFolderFromFolders(Convert.ToInt32(dgvFolderSummary.SelectedRows[IntSelectedRowcnt].Tag)).Name + "\r\n";
            }
            return fldFolders;
        }

        public void ShowHTMLHelp(Control Control, string HelpID)
        {
            try
            {
                Help.ShowHelp(Control, objUIHelp.UIFileName, HelpID);
            }
            catch (Exception ex)
            {
                CError objUIError = new CError();
                objUIError.DisplayMessageOnly(ex, ErrorStatus.Down, ErrorSkip.KeyPressExceptFunctionKeys,
                    DisplayButtons.None, MessageBoxType.OK, DefaultButton.DefButton1, MessageAlignment.Vertical);
            }
        }
        #endregion

        #region Toolstrip Events

        private void lvFolderSummary_HelpRequested(object sender, HelpEventArgs hlpevent)
        {
            ShowHTMLHelp(this, tsbHelp.Tag.ToString());
        }

        private void dgvFolderSummary_DoubleClick(object sender, DataGridViewCellEventArgs e)
        {
            if (e.RowIndex < 0)
                return;
            tsbEdit_Click(null, null);
        }

        private void dgvFolderSummary_KeyDown(object sender, KeyEventArgs e)
        {
            //'handle the key events
            if (e.KeyCode == Keys.Delete)
            {
                cmdDeleteFolder_Click(sender, e);
                return;
            }
            if (e.KeyCode == Keys.F5)
            {
                tsbRefresh_Click(sender, e);
                return;
            }
            if (e.KeyCode == Keys.F1)
            {
                tsbHelp_Click(sender, e);
                return;
            }
        }

        private void tsbAdd_Click(object sender, EventArgs e)
        {
            using (FolderManager objFolderManager = new FolderManager(Workflow, -1))
            {
                objFolderManager.ShowDialog();
                if (!(objFolderManager.AddedFolder == null))
                    RefreshFolders();
            }
        }

        private void tsbEdit_Click(object sender, EventArgs e)
        {
            if (dgvFolderSummary.SelectedRows.Count == 0)
                return;
            using (FolderManager objFolderManager = new FolderManager(Workflow, Convert.ToInt32(dgvFolderSummary.CurrentRow.Tag)))
            {
                objFolderManager.ShowDialog();
                if (!(objFolderManager.AddedFolder == null))
                {
                    SettheValuesCorrect(objFolderManager.AddedFolder);
                    RefreshFolders();
                }
            }
        }

        private void tsbDelete_Click(object sender, EventArgs e)
        {
            if (dgvFolderSummary.SelectedRows.Count == 0)
                return;

            IAccountFolders Folders = null;
            string FolderNames = "";
            Folders = new CAccountFolders();
            Folders = GetSelectedFolderDetails(ref FolderNames);

            if (Folders.Count == 0)
            {
                MessageBox.Show(ResourceStrings.LoadString("2509"), ResourceStrings.LoadString("2509"), MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }
            if (MessageBox.Show(ResourceStrings.LoadString("FRMFOLDSUMM_SELECFOL") + "\r\n" + FolderNames + ResourceStrings.LoadString("FRMFOLDSUMM_SURE"), ResourceStrings.LoadString("FRMFOLDSUMM_FOLDDEL"), MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
            {
                IAccountFolder Folder = null;

                foreach (var CurrFolder in Folders)
                {
                    Folder = CurrFolder;
                    if (!Workflow.DeleteAccountFolder(Folder.ID))
                        MessageBox.Show(ResourceStrings.LoadString("918") + " '" + Folder.Name + "' ", ResourceStrings.LoadString("915"), MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
                RefreshFolders();
            }
        }

        private void tsbRefresh_Click(object sender, EventArgs e)
        {
            RefreshFolders();
        }

        private void tsbClose_Click(object sender, EventArgs e)
        {
            if (CloseControl != null)
                CloseControl(sender, "ctlFolderSummary");
        }

        private void tsbHelp_Click(object sender, EventArgs e)
        {
            ShowHTMLHelp(this, tsbHelp.Tag.ToString());
        }

        #endregion
}
}
