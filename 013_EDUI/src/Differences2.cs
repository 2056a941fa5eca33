/*
 * Shows a grid of the properties whose saved value for a panel account differs from the value read
 * from the panel, and lets the user copy chosen panel values into the saved details. On load the
 * form resets its differences collection, loads the panel details itself when it owns them, asks
 * the workflow for the differences and adds one row per difference it can resolve and show. Each
 * row's name cell is tagged with the property's full object ID, and the checkbox, select-all and
 * update handlers use that tag to find the difference again. Checking a row sets Marked on the
 * difference objects, spreading to every simple member of the row's array, complex object or
 * component, and the grid boxes are then redrawn from those flags. Update writes the marked panel
 * values into the saved details, submits the account through the workflow singleton and reloads
 * the grid.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using __UIWorkFlow;
using EDUIWorkflowInterfaces;
using System.Collections.Generic;
using PanelDefinition2;
using CommonTools;
using EDUIConfig;
using MelraRio;
using Microsoft.VisualBasic;
using EDUIRes;

namespace EDUI
{
    /// <summary>
    /// Dialog that owns the differences grid; all state lives in the private fields declared after
    /// InitializeComponent.
    /// </summary>
    public class Differences2 : Form
    {
		
        /// <summary>
        /// Parameterless constructor: Workflow and PanelAccount stay null, so Differences_Load will
        /// show the no-panel warning and close the form. Load and Closing are hooked before the
        /// controls are built, and the font is set after InitializeComponent so the system
        /// message-box font replaces the designer font.
        /// </summary>
        public Differences2() 
        {
            this.Closing += new System.ComponentModel.CancelEventHandler(Differences_Closing);
            this.Load += new System.EventHandler(Differences_Load);

            //This call is required by the Windows Form Designer.
            InitializeComponent();
            
            //Add any initialization after the InitializeComponent() call

            this.Font = SystemFonts.MessageBoxFont;
        }

        //Form overrides dispose to clean up the component list.
        protected override void Dispose(bool disposing)
        {
            // disposing is true only on an explicit Dispose call, so the designer components are
            // released only then and never from a finalizer.
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }
	
        //Required by the Windows Form Designer
        private System.ComponentModel.IContainer components;
	
        //NOTE: The following procedure is required by the Windows Form Designer
        //It can be modified using the Windows Form Designer.  
        //Do not modify it using the code editor.
        internal System.Windows.Forms.Button cmdUpdate;
        internal System.Windows.Forms.Button cmdClose;
        internal System.Windows.Forms.Label lblDifferencesCount;
        internal System.Windows.Forms.DataGridView dgvDifferences;
        internal MelraRio.ImageButton cmdSelectAllRows;
        internal MelraRio.ImageButton cmdUnSelectAllRows;
        internal System.Windows.Forms.DataGridViewTextBoxColumn Column1;
        internal System.Windows.Forms.DataGridViewTextBoxColumn Column2;
        internal System.Windows.Forms.DataGridViewTextBoxColumn Column3;
        internal System.Windows.Forms.DataGridViewCheckBoxColumn Column4;
        internal System.Windows.Forms.ContextMenuStrip ContextMnuUpdate;
        internal System.Windows.Forms.ToolStripMenuItem UpdateToolStripMenuItem;
        /// <summary>
        /// Builds the four grid columns in the fixed order name, saved value, panel value and mark
        /// checkbox; code elsewhere reaches them by index 0 to 3. cmdUpdate starts disabled, and
        /// the designer captions are replaced by resource strings in SetCaptionText and
        /// InitializeGrid.
        /// </summary>
        [System.Diagnostics.DebuggerStepThrough()]private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.Windows.Forms.DataGridViewCellStyle DataGridViewCellStyle3 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle DataGridViewCellStyle4 = new System.Windows.Forms.DataGridViewCellStyle();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(Differences));
            this.cmdClose = new System.Windows.Forms.Button();
            this.cmdUpdate = new System.Windows.Forms.Button();
            this.lblDifferencesCount = new System.Windows.Forms.Label();
            this.dgvDifferences = new System.Windows.Forms.DataGridView();
            this.Column1 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.Column2 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.Column3 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.Column4 = new System.Windows.Forms.DataGridViewCheckBoxColumn();
            this.ContextMnuUpdate = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.UpdateToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.cmdSelectAllRows = new MelraRio.ImageButton();
            this.cmdUnSelectAllRows = new MelraRio.ImageButton();
            ((System.ComponentModel.ISupportInitialize)(this.dgvDifferences)).BeginInit();
            this.ContextMnuUpdate.SuspendLayout();
            this.SuspendLayout();
            // 
            // cmdClose
            // 
            this.cmdClose.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.cmdClose.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.cmdClose.Location = new System.Drawing.Point(656, 384);
            this.cmdClose.Name = "cmdClose";
            this.cmdClose.Size = new System.Drawing.Size(88, 24);
            this.cmdClose.TabIndex = 1;
            this.cmdClose.Text = "Close";
            this.cmdClose.Click += new System.EventHandler(this.cmdClose_Click);
            // 
            // cmdUpdate
            // 
            this.cmdUpdate.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.cmdUpdate.Enabled = false;
            this.cmdUpdate.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.cmdUpdate.Location = new System.Drawing.Point(560, 384);
            this.cmdUpdate.Name = "cmdUpdate";
            this.cmdUpdate.Size = new System.Drawing.Size(88, 24);
            this.cmdUpdate.TabIndex = 2;
            this.cmdUpdate.Text = "Update";
            this.cmdUpdate.Click += new System.EventHandler(this.cmdUpdate_Click);
            // 
            // lblDifferencesCount
            // 
            this.lblDifferencesCount.Anchor = (AnchorStyles)(AnchorStyles.Left | AnchorStyles.Right | AnchorStyles.Bottom);
            this.lblDifferencesCount.Location = new System.Drawing.Point(8, 384);
            this.lblDifferencesCount.Name = "lblDifferencesCount";
            this.lblDifferencesCount.Size = new System.Drawing.Size(328, 35);
            this.lblDifferencesCount.TabIndex = 4;
            // 
            // dgvDifferences
            // 
            this.dgvDifferences.AllowUserToAddRows = false;
            this.dgvDifferences.AllowUserToDeleteRows = false;
            this.dgvDifferences.AllowUserToResizeRows = false;
            DataGridViewCellStyle3.BackColor = System.Drawing.Color.LemonChiffon;
            this.dgvDifferences.AlternatingRowsDefaultCellStyle = DataGridViewCellStyle3;
            this.dgvDifferences.Anchor = (AnchorStyles)(AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right | AnchorStyles.Bottom);
            DataGridViewCellStyle4.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            DataGridViewCellStyle4.BackColor = System.Drawing.SystemColors.Control;
            DataGridViewCellStyle4.Font = new System.Drawing.Font("Segoe UI", 9.0f, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            DataGridViewCellStyle4.ForeColor = System.Drawing.SystemColors.WindowText;
            DataGridViewCellStyle4.Padding = new System.Windows.Forms.Padding(2);
            DataGridViewCellStyle4.SelectionBackColor = System.Drawing.SystemColors.Highlight;
            DataGridViewCellStyle4.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
            DataGridViewCellStyle4.WrapMode = System.Windows.Forms.DataGridViewTriState.False;
            this.dgvDifferences.ColumnHeadersDefaultCellStyle = DataGridViewCellStyle4;
            this.dgvDifferences.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dgvDifferences.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {this.Column1, this.Column2, this.Column3, this.Column4});
            this.dgvDifferences.ContextMenuStrip = this.ContextMnuUpdate;
            this.dgvDifferences.Location = new System.Drawing.Point(8, 8);
            this.dgvDifferences.Name = "dgvDifferences";
            this.dgvDifferences.RowHeadersVisible = false;
            this.dgvDifferences.RowTemplate.Height = 24;
            this.dgvDifferences.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            this.dgvDifferences.Size = new System.Drawing.Size(736, 360);
            this.dgvDifferences.TabIndex = 9;
            this.dgvDifferences.CellValueChanged += new DataGridViewCellEventHandler(dgvDifferences_CellValueChanged);
            this.dgvDifferences.CurrentCellDirtyStateChanged += new System.EventHandler(dgvDifferences_CurrentCellDirtyStateChanged);
            // 
            // Column1
            // 
            this.Column1.HeaderText = "Property Name";
            this.Column1.Name = "Column1";
            this.Column1.ReadOnly = true;
            this.Column1.Width = 283;
            // 
            // Column2
            // 
            this.Column2.HeaderText = "Saved Value";
            this.Column2.Name = "Column2";
            this.Column2.ReadOnly = true;
            this.Column2.Width = 175;
            // 
            // Column3
            // 
            this.Column3.HeaderText = "Panel Value";
            this.Column3.Name = "Column3";
            this.Column3.ReadOnly = true;
            this.Column3.Width = 175;
            // 
            // Column4
            // 
            this.Column4.HeaderText = "Mark to Update";
            this.Column4.Name = "Column4";
            this.Column4.Resizable = System.Windows.Forms.DataGridViewTriState.True;
            // 
            // ContextMnuUpdate
            // 
            this.ContextMnuUpdate.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {this.UpdateToolStripMenuItem});
            this.ContextMnuUpdate.Name = "ContextMnuUpdate";
            this.ContextMnuUpdate.Size = new System.Drawing.Size(113, 26);
            // 
            // UpdateToolStripMenuItem
            // 
            this.UpdateToolStripMenuItem.Name = "UpdateToolStripMenuItem";
            this.UpdateToolStripMenuItem.Size = new System.Drawing.Size(112, 22);
            this.UpdateToolStripMenuItem.Text = "&Update";
            this.UpdateToolStripMenuItem.Click += new EventHandler(UpdateToolStripMenuItem_Click);
            // 
            // cmdSelectAllRows
            // 
            this.cmdSelectAllRows.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.cmdSelectAllRows.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.cmdSelectAllRows.Image = (System.Drawing.Image)resources.GetObject("cmdSelectAllRows.Image");
            this.cmdSelectAllRows.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.cmdSelectAllRows.Location = new System.Drawing.Point(344, 384);
            this.cmdSelectAllRows.Name = "cmdSelectAllRows";
            this.cmdSelectAllRows.Size = new System.Drawing.Size(96, 24);
            this.cmdSelectAllRows.TabIndex = 4;
            this.cmdSelectAllRows.Text = "Select All";
            this.cmdSelectAllRows.Click += new System.EventHandler(this.cmdSelectAllRows_Click);
            // 
            // cmdUnSelectAllRows
            // 
            this.cmdUnSelectAllRows.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.cmdUnSelectAllRows.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.cmdUnSelectAllRows.Image = (System.Drawing.Image)resources.GetObject("cmdUnSelectAllRows.Image");
            this.cmdUnSelectAllRows.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.cmdUnSelectAllRows.Location = new System.Drawing.Point(448, 384);
            this.cmdUnSelectAllRows.Name = "cmdUnSelectAllRows";
            this.cmdUnSelectAllRows.Size = new System.Drawing.Size(104, 24);
            this.cmdUnSelectAllRows.TabIndex = 3;
            this.cmdUnSelectAllRows.Text = "Select None";
            this.cmdUnSelectAllRows.Click += new System.EventHandler(this.cmdUnSelectAllRows_Click);
            // 
            // Differences
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(7.0f, 15.0f);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(752, 430);
            this.Controls.Add(this.cmdUnSelectAllRows);
            this.Controls.Add(this.cmdSelectAllRows);
            this.Controls.Add(this.dgvDifferences);
            this.Controls.Add(this.lblDifferencesCount);
            this.Controls.Add(this.cmdUpdate);
            this.Controls.Add(this.cmdClose);
            this.Font = new System.Drawing.Font("Segoe UI", 9.0f, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.Icon = (System.Drawing.Icon)resources.GetObject("$this.Icon");
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "Differences";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Differences";
            ((System.ComponentModel.ISupportInitialize)(this.dgvDifferences)).EndInit();
            this.ContextMnuUpdate.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        /// <summary>
        /// Error logger used only by cmdUpdate_Click to record failures of the update.
        /// </summary>
        private __UIError.CError m_UIError = new __UIError.CError();
        /// <summary>
        /// True when the form loaded the panel details itself; Differences_Closing clears the
        /// details only in that case.
        /// </summary>
        private bool m_bOwnsPanelDetails;
        private object[,] strArray;

        private IPanelDifferences m_PanelDifferences;
        private IPanelAccount m_PanelAccount;
        private IPanelAccountWorkflow m_Workflow;
        /// <summary>
        /// Set while RefreshUpdateCheckBoxes writes checkbox values, so
        /// dgvDifferences_CellValueChanged ignores those writes instead of calling
        /// SetDifferenceUpdateState again for every row.
        /// </summary>
        private bool bRecursiveFunctionInProgress;

        /// <summary>
        /// Workflow that computes the differences, reloads the account and reports the login
        /// operator's rights.
        /// </summary>
        protected IPanelAccountWorkflow Workflow
        {
            get
            {
                return m_Workflow;
            }
			
            set
            {
                m_Workflow = value;
            }
        }
		
        /// <summary>
        /// Lazy getter: assigning null makes the next read create a new empty CPanelDifferences,
        /// which is how the constructor and LoadPanelDifferences reset the collection.
        /// </summary>
        protected IPanelDifferences PanelDifferences
        {
            get
            {
                if (m_PanelDifferences == null)
                {
                    m_PanelDifferences = new CPanelDifferences();
                }
				
                return m_PanelDifferences;
            }
			
            set
            {
                m_PanelDifferences = value;
            }
        }
		
        protected IPanelAccount PanelAccount
        {
            get
            {
                return m_PanelAccount;
            }
			
            set
            {
                m_PanelAccount = value;
            }
        }
		
        /// <summary>
        /// Main constructor. Any exception while storing the arguments is swallowed, so the form
        /// still opens and Differences_Load decides what to do from whatever PanelAccount holds.
        /// </summary>
        public Differences2(IPanelAccountWorkflow wf, IPanelAccount pnlAccount)
        {
            this.Closing += new System.ComponentModel.CancelEventHandler(Differences_Closing);
            this.Load += new System.EventHandler(Differences_Load);

            //This call is required by the Windows Form Designer.
            InitializeComponent();
            
            //Add any initialization after the InitializeComponent() call
            try
            {
                Workflow = wf;
                // Dropping the collection here makes the first read in LoadPanelDifferences build
                // a fresh one.
                PanelDifferences = null;
                PanelAccount = pnlAccount;
                
                //if the account panel details object is empty, we need to
                //load it here, and delete it when the form closes
                if ((PanelAccount != null) && (PanelAccount.Panel != null) && (PanelAccount.Panel.PanelDetails == null))
                {
                    // Only this case sets ownership; details the caller already loaded are not
                    // cleared by Differences_Closing.
                    m_bOwnsPanelDetails = true;
                }
            }
            catch(Exception)
            {}
        }

        /// <summary>
        /// Captions and the grid colour are set first because they do not depend on the account;
        /// without an account the user is warned and the form closes, otherwise a wait cursor is
        /// shown while headers are set and the differences are loaded.
        /// </summary>
        private void Differences_Load(object sender, System.EventArgs e)
        {
            this.SetCaptionText();
            this.SetGridColor();

            if (PanelAccount == null)
            {
                MessageBox.Show(ResourceStrings.LoadString("FRMDIFFERENCES_NOPAN"), ResourceStrings.LoadString("FRMDIFFERENCES_CAPTION"), MessageBoxButtons.OK, MessageBoxIcon.Warning);
                this.Close();
            }
            else
            {
                // The wait cursor covers the workflow calls in LoadPanelDifferences, which go
                // through the panel details and may take a while.
                Cursor.Current = Cursors.WaitCursor;
                this.InitializeGrid();
                this.LoadPanelDifferences();
                UpdateToolStripMenuItem.Image = EDUI.Properties.Resources.Paste;
                Cursor.Current = Cursors.Default;
            }
        }

        private void SetCaptionText()
        {
            this.cmdClose.Text = ResourceStrings.LoadString("FRMDIFFERENCES_CLOSE");
            this.cmdUpdate.Text = ResourceStrings.LoadString("FRMDIFFERENCES_UPDATE");
            this.cmdSelectAllRows.Text = ResourceStrings.LoadString("FRMDIFFERENCES_SELALL");
            this.cmdUnSelectAllRows.Text = ResourceStrings.LoadString("FRMDIFFERENCES_UNSELALL");
            this.Text = ResourceStrings.LoadString("FRMDIFFERENCES_CAPTION");
        }

        /// <summary>
        /// Set the alternating row color based on the configuration setting.
        /// </summary>
        /// <remarks></remarks>
        private void SetGridColor()
        {
            DataGridViewCellStyle DataGridViewCellStyle2 = new DataGridViewCellStyle();
            // GridColor is read from configuration as an ARGB integer and replaces the alternating
            // row colour set by the designer.
            DataGridViewCellStyle2.BackColor = Color.FromArgb(EDUIConfigManager.EDUIConfig.GridColor);
            this.dgvDifferences.AlternatingRowsDefaultCellStyle = DataGridViewCellStyle2;
        }

        /// <summary>
        /// Called on load and again after each update. It resets the collection, stamps it with the
        /// panel ID, makes sure the panel details exist, lets the workflow fill the collection,
        /// rebuilds the grid and finally enables Update only for operators whose rights pass the
        /// check below. It needs PanelAccount.Panel to be non-null.
        /// </summary>
        protected void LoadPanelDifferences()
        {
            this.PanelDifferences = null; //volevo essere sicuro che fosse nuova e vuota la colllection
            this.PanelDifferences.PanelID = this.PanelAccount.Panel.ID;

            //get the panel details object
            this.LoadPanelDetails();

            // Now find the differences
            this.Workflow.GetPanelDifferences2(this.PanelAccount.Panel, this.PanelDifferences);

            this.FillGrid(this.PanelDifferences);
            this.cmdUpdate.Enabled = false;
            // Update stays disabled unless the operator's UserRights contains "4", so every reload
            // re-applies this check.
            if (this.Workflow.GetLoginOperator().UserRights.Contains("4") == true)
            {
                //enable download button only if current user has download rights
                this.cmdUpdate.Enabled = true;
            }
        }

        /// <summary>
        /// Does nothing unless the form owns the details. The device definition is found by the
        /// panel type ID as a string; if it is missing the details stay as they are. Otherwise the
        /// old details are cleared, new ones are created from the definition's FullObjectID, and
        /// GetAccount fills them with the account's saved values.
        /// </summary>
        private void LoadPanelDetails()
        {
            if (this.m_bOwnsPanelDetails)
            {
                CDeviceDefinition deviceDef = __UIWorkFlow.__UIWorkFlow.Instance.PanelDefinitions2[this.PanelAccount.Panel.Type.ID.ToString()];
                if (deviceDef != null)
                {
                    if (this.PanelAccount.Panel.PanelDetails != null)
                    {
                        this.PanelAccount.Panel.PanelDetails2 = null;
                    }
                    //need to clear the details first
                    this.PanelAccount.Panel.ClearDetails();
                    this.PanelAccount.Panel.PanelDetails2 = __UIWorkFlow.__UIWorkFlow.Instance.CreatePanelDetails2(deviceDef.FullObjectID);
                    this.Workflow.GetAccount(this.PanelAccount);
                }
            }
        }

        /// <summary>
        /// Rebuilds the grid from the collection. Sub-module properties are found by searching the
        /// panel's sub-devices for the suffix returned by ReturnModPropertySuffix, and a difference
        /// is skipped when no sub-device has it; other differences are looked up directly in the
        /// panel details. Any exception stops the loop and shows the no-details message, and rows
        /// already added remain.
        /// </summary>
        private void FillGrid(IPanelDifferences objPanelDifferences)
        {
            CObjectInstance current = null;
            CDeviceInstance panelDetails = null;
            CDeviceInstance controllerDetails = null;

            panelDetails = this.PanelAccount.Panel.PanelDetails2;

		    try{
                // Clearing first keeps a reload after Update from adding the same rows twice.
                this.dgvDifferences.Rows.Clear();

                foreach (IPanelDifference diff in objPanelDifferences)
                {
                    if (diff.IsSubModProp == true)
                    {
                        current = null;
                        // The first sub-device that holds the suffix wins, so later sub-devices
                        // with the same property are not looked at.
                        foreach (CObjectInstance child in panelDetails.SubDevices)
                        {
                            controllerDetails = (CDeviceInstance)child;
                            if (controllerDetails[StringHelper.ReturnModPropertySuffix(diff.ID)] != null)
                            {
                                current = controllerDetails[StringHelper.ReturnModPropertySuffix(diff.ID)];
                                break;
                            }
                        }

                        if (current == null)
                        {
                            continue;
                        }
                    }
                    else
                    {
                        current = panelDetails[diff.ID];
                    }

                    if (current.Security.Viewable != 0)
                    {
                        // Two DateTime values that format the same with "g" (short date and short
                        // time, without seconds) are not shown. For example 10:15:20 and 10:15:50
                        // on the same day give the same text, so no row is added.
                        if ((diff.SavedValue is DateTime) && (diff.UploadValue is DateTime) && (Strings.Format(diff.SavedValue, "g") == Strings.Format(diff.UploadValue, "g")))
                        {
                            continue;
                        }
                        else
                        {
                            DataGridViewRow row = new System.Windows.Forms.DataGridViewRow();
                            DataGridViewTextBoxCell dgvCell0 = new System.Windows.Forms.DataGridViewTextBoxCell();
                            DataGridViewTextBoxCell dgvCell1 = new System.Windows.Forms.DataGridViewTextBoxCell();
                            DataGridViewTextBoxCell dgvCell2 = new System.Windows.Forms.DataGridViewTextBoxCell();
                            DataGridViewCheckBoxCell dgvCell3 = new System.Windows.Forms.DataGridViewCheckBoxCell();
                            string state = null;

                            //add name cell
                            row.Cells.Add(dgvCell0);
                            // A leading asterisk on the name flags a critical difference.
                            if (diff.IsCritical == true)
                            {
                                dgvCell0.Value = "*" + current.FullName;
                            }
                            else
                            {
                                dgvCell0.Value = current.FullName;
                            }

                            // The tag holds the full object ID, which the checkbox, select-all and
                            // update handlers use as the key into PanelDifferences and the panel
                            // details.
                            dgvCell0.Tag = current.FullObjectID;

                            // "Off" is what a value cell shows when that side has no value or a
                            // null date.
                            state = Convert.ToString("Off");

                            // Values that are not bool, and values whose restriction type is
                            // unknown, get text cells; a bool with a known restriction goes to the
                            // checkbox-cell branch further down.
                            if (!(current.Value is bool) || current.Restriction.Type == RESTRICTION_TYPE.RESTRICTION_UNKNOWN)
                            {
                                //add saved and panel value cells
                                row.Cells.Add(dgvCell1);
                                row.Cells.Add(dgvCell2);

                                if ((diff.SavedValue == null) || DateTools.IsNullDateTime(diff.SavedValue))
                                {
                                    dgvCell1.Value = state;
                                }
                                else
                                {
                                    dgvCell1.Value = this.GetFormattedData(current, diff, true);
                                }

                                if ((diff.UploadValue == null) || DateTools.IsNullDateTime(diff.UploadValue))
                                {
                                    dgvCell2.Value = state;
                                }
                                else
                                {
                                    dgvCell2.Value = this.GetFormattedData(current, diff, false);
                                }
                            }
                            else if (current.Security.Viewable == 0)
                            {
                                row.Cells.Add(dgvCell1);
                                row.Cells.Add(dgvCell2);
                            }
                            else
                            {
                                // Bool values with a known restriction are placed in checkbox
                                // cells, which are given the display strings returned by
                                // GetFormattedData.
                                DataGridViewCheckBoxCell dgvCell00 = new System.Windows.Forms.DataGridViewCheckBoxCell();
                                DataGridViewCheckBoxCell dgvCell22 = new System.Windows.Forms.DataGridViewCheckBoxCell();

                                row.Cells.Add(dgvCell00);
                                row.Cells.Add(dgvCell22);

                                dgvCell00.Value = this.GetFormattedData(current, diff, true);
                                dgvCell22.Value = this.GetFormattedData(current, diff, false);
                            }

                            // Every row starts unmarked in column 3, which AnyDifferencesToUpdate
                            // and PreparePropertyArray read.
                            dgvCell3.Value = false;
                            row.Cells.Add(dgvCell3);

                            this.dgvDifferences.Rows.Add(row);

                            if (current.Security.Viewable == 0)
                            {
                                row.Cells[1].Style.BackColor = Color.LightGray;
                                row.Cells[2].Style.BackColor = Color.LightGray;
                                row.Cells[1].Value = string.Format(ResourceStrings.LoadString("FRMDIFFERENCES_PROPRESTRICTION"), modMain.gbl_Log.UserName);
                                row.Cells[2].Value = string.Format(ResourceStrings.LoadString("FRMDIFFERENCES_PROPRESTRICTION"), modMain.gbl_Log.UserName);
                                dgvCell3.ReadOnly = true;
                            }
                        }
                    }
                }
                // The count is taken from the grid rows, so skipped differences, such as
                // unresolved sub-module properties and equal dates, are not counted.
                this.lblDifferencesCount.Text = string.Format("{0}  " + ResourceStrings.LoadString("FRMDIFFERENCES_SAVPAN"), dgvDifferences.Rows.Count);
            } 
            catch
            {
                MessageBox.Show(ResourceStrings.LoadString("FRMDIFFERENCES_NODET"), ResourceStrings.LoadString("FRMDIFFERENCES_CAPTION"), MessageBoxButtons.OK);
            }
        }

        /// <summary>
        /// Returns the restriction's display text for the saved or the panel value, chosen by
        /// blnSavedValue; an object that is not simple, or one without a restriction, gives an
        /// empty string.
        /// </summary>
        private string GetFormattedData(CObjectInstance iObj, IPanelDifference panelDiff, bool blnSavedValue)
        {
            string result = "";
            if (iObj.IsSimple)
            {
                if (iObj.Restriction != null)
                {
                    if (blnSavedValue == true)
                    {
                        result = iObj.Restriction.DisplayValue(panelDiff.SavedValue);
                    }
                    else
                    {
                        result = iObj.Restriction.DisplayValue(panelDiff.UploadValue);
                    }

                }
            }
            return result;
        }

        /// <summary>
        /// Headers are set by column index, so the column order built in InitializeComponent must
        /// stay the same.
        /// </summary>
        private void InitializeGrid()
        {
            this.dgvDifferences.Columns[0].HeaderText = ResourceStrings.LoadString("FRMDIFFERENCES_PROPNAME");
            this.dgvDifferences.Columns[1].HeaderText = ResourceStrings.LoadString("FRMDIFFERENCES_SAVEDVAL");
            this.dgvDifferences.Columns[2].HeaderText = ResourceStrings.LoadString("FRMDIFFERENCES_PANVAL");
            this.dgvDifferences.Columns[3].HeaderText = ResourceStrings.LoadString("FRMDIFFERENCES_MRKUPD");
        }

        /// <summary>
        /// Before closing, empties every collection of the loaded panel details, drops the
        /// reference and forces a full garbage collection; Close then raises Closing, which also
        /// clears details the form owns.
        /// </summary>
        private void cmdClose_Click(System.Object sender, System.EventArgs e)
        {
            if ((PanelAccount != null) && (PanelAccount.Panel != null) && (PanelAccount.Panel.PanelDetails2 != null))
            {
                //Clear the memory for the old panel details object.
                this.PanelAccount.Panel.PanelDetails2.Children.Clear();
                this.PanelAccount.Panel.PanelDetails2.ObjectGroups.Clear();
                this.PanelAccount.Panel.PanelDetails2.Descendents.Clear();
                this.PanelAccount.Panel.PanelDetails2.SimpleDescendents.Clear();
                this.PanelAccount.Panel.PanelDetails2.ComplexDescendents.Clear();
                this.PanelAccount.Panel.PanelDetails2.DynamicChildren.Clear();
                (this.PanelAccount.Panel.PanelDetails2.SubDevices).Clear();
                this.PanelAccount.Panel.PanelDetails2 = null;
                System.GC.Collect();
			}

            this.Close();
        }
		
        /// <summary>
        /// Nothing happens unless at least one mark box is checked. After the saved values are
        /// copied, the account is submitted and reloaded only when the collection reports marked
        /// entries; if rows remain after the reload, their count is shown. Any exception is written
        /// to the event log instead of reaching the caller.
        /// </summary>
        private void cmdUpdate_Click(System.Object sender, System.EventArgs e)
        {
		    try
			{
                if (this.AnyDifferencesToUpdate())
                {
                    this.PreparePropertyArray();

                    // AnyMarked reads the Marked flags that the checkbox handlers set on the
                    // difference objects, not the grid cells themselves.
                    if (this.PanelDifferences.AnyMarked)
                    {
                        __UIWorkFlow.__UIWorkFlow.Instance.ChangeAccount(PanelAccount);
                        // Reloading recomputes the differences, so properties whose saved value
                        // now equals the panel value drop out of the grid.
                        LoadPanelDifferences();
                        if (this.dgvDifferences.Rows.Count != 0)
                        {
                            MessageBox.Show(string.Format("{0} " + ResourceStrings.LoadString("FRMDIFFERENCES_SAVPAN"), dgvDifferences.Rows.Count), "", MessageBoxButtons.OK);
                        }
                    }
                }
            }
			catch(Exception exc)
			{
                m_UIError.AddErrorToEventLog("UNEXPECTEDERR_DIFFUPDATE", " cmdUpdate_Click ", exc, ErrorStatus.fATAL | ErrorStatus.SERIOUS, ErrorSkip.SKIP_LOAD | ErrorSkip.SKIP_LOAD_EVENT, DisplayButtons.MNU_OK | DisplayButtons.MNU_CANCEL, MessageBoxType.ICON_ERROR, DefaultButton.BUTTON1, MessageAlignment.ALIGN_DEFAULT);
			}
		}
		
        /// <summary>
        /// For each checked row, the difference is found by the name cell's tag, and its panel
        /// value becomes the SavedValue of the property with the same ID in the panel details. For
        /// example, a checked row with saved value 5 and panel value 7 leaves that property's
        /// SavedValue at 7.
        /// </summary>
        private void PreparePropertyArray()
        {
            int RowIncr = 0;
            for (RowIncr = 0; RowIncr <= this.dgvDifferences.Rows.Count - 1; RowIncr++)
            {
                if (Convert.ToBoolean(dgvDifferences.Rows[RowIncr].Cells[3].Value))
                {
                    IPanelDifference updatedProperty = this.PanelDifferences[Convert.ToString(dgvDifferences.Rows[RowIncr].Cells[0].Tag)];
                    this.PanelAccount.Panel.PanelDetails2[updatedProperty.ID].SavedValue = updatedProperty.UploadValue;
                }
            }
        }
        /// <summary>
        /// Resolves a row's ID first in the panel details, then, when ReturnModuleTypeID gives a
        /// value above zero, in the first sub-device whose Details contains it. A component member
        /// expands to its component root and the grid is redrawn so sibling rows show the new
        /// marks; any other object marks only its own difference, whose box already shows the
        /// change.
        /// </summary>
        private void SetDifferenceUpdateState(string diffID, bool update)
        {
            var panelDetails = this.PanelAccount.Panel.PanelDetails2; 
            CObjectInstance current = null;
            CObjectInstance compRoot = null;

            if (diffID != null)
            {
                current = panelDetails[diffID];
            
                if (current != null)
                {
                    if (current.IsComponentMember)
                    {
                        compRoot = current.ComponentRoot;
                        SetObjectDifferenceUpdateState(compRoot, update);
                        // The redraw is needed because marking the component root also changes
                        // rows other than the one that was clicked.
                        RefreshUpdateCheckBoxes();
                    }
                    else
                    {
                        SetObjectDifferenceUpdateState(current, update);
                    }
                }
                else if (StringHelper.ReturnModuleTypeID(diffID) > 0)
                {
                    //find the module
                    foreach (IDevice subDevice in this.PanelAccount.Panel.SubDevices)
                    {
                        if (subDevice.Details.Contains(diffID))
                        {
                            current = subDevice.Details2[diffID];
                            break;
                        }
                    }
                    if (current != null)
                    {
                        if (current.IsComponentMember)
                        {
                            compRoot = current.ComponentRoot;
                            SetObjectDifferenceUpdateState(compRoot, update);
                            RefreshUpdateCheckBoxes();
                        }
                        else
                        {
                            SetObjectDifferenceUpdateState(current, update);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Arrays and complex objects mark each simple descendant that has an entry in
        /// PanelDifferences, skipping descendants without one; any other object marks only its own
        /// difference. For example, an array of three elements where two differ gets two
        /// differences marked.
        /// </summary>
        private void SetObjectDifferenceUpdateState(CObjectInstance obj, bool update)
        {
            IPanelDifference diff = null;

            if (obj.IsArray)
            {
                foreach (CObjectInstance child in obj.SimpleDescendents)
                {
                    if (child.IsSimple)
                    {
                        diff = this.PanelDifferences[child.FullObjectID];
                        if (diff != null)
                        {
                            diff.Marked = update;
                        }
                    }
                }
            }
            else if (obj.IsComplex)
            {
                foreach (CObjectInstance child in obj.SimpleDescendents)
                {
                    if (child.IsSimple)
                    {
                        diff = this.PanelDifferences[child.FullObjectID];
                        if (diff != null)
                        {
                            diff.Marked = update;
                        }
                    }
                }
            }
            else
            {
                diff = this.PanelDifferences[obj.FullObjectID];
                if (diff != null)
                {
                    diff.Marked = update;
                }
            }
        }

        /// <summary>
        /// Copies each difference's Marked flag into its row's checkbox, skipping read-only boxes.
        /// The flag is held during the loop so the resulting CellValueChanged events do not
        /// re-enter SetDifferenceUpdateState.
        /// </summary>
        private void RefreshUpdateCheckBoxes()
        {
            bRecursiveFunctionInProgress = true;
            int RowIncr = 0;
            IPanelDifference diff = null;
            for (RowIncr = 0; RowIncr <= this.dgvDifferences.Rows.Count - 1; RowIncr++)
            {
                if (!(dgvDifferences.Rows[RowIncr].Cells[3].ReadOnly))
                {
                    // The lookup uses the name cell's tag, so every editable row needs a matching
                    // entry in the collection.
                    diff = this.PanelDifferences[Convert.ToString(dgvDifferences.Rows[RowIncr].Cells[0].Tag)];
                    dgvDifferences.Rows[RowIncr].Cells[3].Value = diff.Marked;
                }
            }
            bRecursiveFunctionInProgress = false;
        }

        /// <summary>
        /// Returns true at the first checked mark cell; an empty grid returns false.
        /// </summary>
        private bool AnyDifferencesToUpdate()
        {
            int RowIncr = 0;
            for (RowIncr = 0; RowIncr <= this.dgvDifferences.Rows.Count - 1; RowIncr++)
            {
                if (Convert.ToBoolean(dgvDifferences.Rows[RowIncr].Cells[3].Value))
                {
                    return true;
                }
            }
            return false;
        }


        /// <summary>
        /// Runs for any way the form closes, so details the form loaded itself are always cleared
        /// once it goes away.
        /// </summary>
        private void Differences_Closing(System.Object sender, System.ComponentModel.CancelEventArgs e)
        {
            if (m_bOwnsPanelDetails)
            {
                // need to clear the details
                (this.PanelAccount.Panel).ClearDetails();
            }
        }

        #region Datagrid events handling
        /// <summary>
        /// Committing a checkbox edit at once makes CellValueChanged fire on the click, rather than
        /// only when the user leaves the cell.
        /// </summary>
        private void dgvDifferences_CurrentCellDirtyStateChanged(object sender, EventArgs e)
        {
            if (dgvDifferences.CurrentCell is DataGridViewCheckBoxCell == true)
            {
                dgvDifferences.CommitEdit(System.Windows.Forms.DataGridViewDataErrorContexts.Commit);
            }
        }

        private void dgvDifferences_CellValueChanged(object sender, DataGridViewCellEventArgs e)
        {
            // An index of -1 means a header cell, which has no difference behind it.
            if (e.RowIndex == -1 | e.ColumnIndex == -1) return;

            // Reacts only to the mark column while the current cell is a checkbox, so value writes
            // made elsewhere in the grid are not treated as user marks.
            if ((dgvDifferences.CurrentCell is DataGridViewCheckBoxCell == true) && e.ColumnIndex == 3)
            {
                if (bRecursiveFunctionInProgress == false)
                {
                    SetDifferenceUpdateState(Convert.ToString(dgvDifferences.Rows[e.RowIndex].Cells[0].Tag), Convert.ToBoolean(dgvDifferences.Rows[e.RowIndex].Cells[3].Value));
                }
            }
        }

        /// <summary>
        /// Marks every row's object, resolving IDs the same way as SetDifferenceUpdateState but
        /// without expanding component members, then redraws all boxes once at the end.
        /// </summary>
        private void cmdSelectAllRows_Click(object sender, EventArgs e)
        {
            string strDiffID = null;
            var panelDetails = this.PanelAccount.Panel.PanelDetails2;
            CObjectInstance current = null;

            for (int i = 0; i <= this.dgvDifferences.Rows.Count - 1; i++)
            {
                strDiffID = Convert.ToString(dgvDifferences.Rows[i].Cells[0].Tag);
                if (strDiffID != null)
                {
                    current = panelDetails[strDiffID];
                    if ((current == null) && StringHelper.ReturnModuleTypeID(strDiffID) > 0)
                    {
                        //find the module
                        foreach (IDevice subDevice in this.PanelAccount.Panel.SubDevices)
                        {
                            if (subDevice.Details.Contains(strDiffID))
                            {
                                current = subDevice.Details2[strDiffID];
                                break;
                            }
                        }
                    }

                    if (current != null)
                    {
                        SetObjectDifferenceUpdateState(current, true);
                    }
                    // Both are reset each pass so a row whose lookup fails cannot reuse the
                    // previous row's object.
                    strDiffID = null;
                    current = null;
                }
            }
            RefreshUpdateCheckBoxes();
        }

        /// <summary>
        /// Mirror of select all: objects are cleared instead of marked, and the sub-devices are
        /// searched only when the direct lookup finds nothing.
        /// </summary>
        private void cmdUnSelectAllRows_Click(object sender, EventArgs e)
        {
            string strDiffID = null;
            var panelDetails = this.PanelAccount.Panel.PanelDetails2;
            CObjectInstance current = null;

            for (int i = 0; i <= this.dgvDifferences.Rows.Count - 1; i++)
            {
                strDiffID = Convert.ToString(dgvDifferences.Rows[i].Cells[0].Tag);
                if (strDiffID != null)
                {
                    current = panelDetails[strDiffID];
                    if (current != null)
                    {
                        SetObjectDifferenceUpdateState(current, false);
                    }
                    else if (StringHelper.ReturnModuleTypeID(strDiffID) > 0)
                    {
                        //find the module
                        foreach (IDevice subDevice in this.PanelAccount.Panel.SubDevices)
                        {
                            if (subDevice.Details.Contains(strDiffID))
                            {
                                current = subDevice.Details2[strDiffID];
                                break;
                            }
                        }
                        if (current != null)
                        {
                            SetObjectDifferenceUpdateState(current, false);
                        }
                    }
                    strDiffID = null;
                    current = null;
                }
            }
            RefreshUpdateCheckBoxes();
        }
        #endregion

        /// <summary>
        /// Checks the mark box of every selected row and then runs the same update path as the
        /// Update button.
        /// </summary>
        private void UpdateToolStripMenuItem_Click(object sender, EventArgs e)
        {
            foreach (DataGridViewRow dr in dgvDifferences.SelectedRows)
            {
                dr.Cells[3].Value = true;
            }
            cmdUpdate_Click(sender, e);
        }
    }
}
