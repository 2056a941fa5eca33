/*
 * Edits the panel templates that belong to one device definition. The constructor lists the
 * templates whose type matches the definition. Picking a template frees the panel details it held,
 * builds a new account and fills it through the workflow singleton. It then shows the template's
 * name, description and custom flag in a one-row grid and hands the panel details to the tree
 * editor. Apply copies the grid back into the template, saves it, refreshes the workflow's
 * template cache and reselects it. CurrentAccount and PanelTemplate are shared by every handler,
 * and the account's panel details are released before they are replaced, on Close and on Dispose.
 */
using System;
using Microsoft.VisualBasic;
using System.Drawing;
using System.Windows.Forms;
using EDUIWorkflowInterfaces;
using PanelDefinition;
using PDOUI2;

namespace EDUI
{
	public class frmPanelTemplateEditor2 : System.Windows.Forms.Form
	{ 
		#region Variable and property declaration
		/// <summary>
		/// Reports exceptions caught in the edit, save, panel type and help paths.
		/// </summary>
		__UIError.CError m_UIError = new __UIError.CError();
		/// <summary>
		/// Replaced with a new account each time a template is loaded, so nothing should hold a
		/// reference to it across a template change.
		/// </summary>
		protected IPanelAccount CurrentAccount = new __UIWorkFlow.CPanelAccount();
		
		/// <summary>
		/// When null, no panel types are listed, PopulatePanelTemplates adds no templates and
		/// LoadAccount does nothing.
		/// </summary>
		protected PanelDefinition2.CDeviceDefinition SelectedPanelDefinition { get; set; }
		protected System.Windows.Forms.DataGridView TemplateInfoControl { get; set; }
		/// <summary>
		/// The selected template that Delete and Apply act on; until a template is selected it is a
		/// new, empty CPanelTemplate.
		/// </summary>
		protected IPanelTemplate PanelTemplate = new __UIWorkFlow.CPanelTemplate();
		
		protected __UIWorkFlow.__UIWorkFlow Workflow {
			get { return __UIWorkFlow.__UIWorkFlow.Instance; }
		}

		/// <summary>
		/// Supplies the rights that the security extender uses in SetSecurityEnabledState.
		/// </summary>
		protected IOperator Operator {
			get {
				return modMain.gbl_Operator; }
		}
		#endregion

		#region User interface events
		/// <summary>
		/// InitializeComponent must run first because every later step touches designer controls.
		/// The grid must exist before PopulatePanelTemplates, because selecting a combo item fires
		/// cboTemplates_SelectedIndexChanged, and LoadAccount then writes into the grid.
		/// </summary>
		public frmPanelTemplateEditor2(PanelDefinition2.CDeviceDefinition panelDef)
		{
			//Initializations - This call is required by the Windows Form Designer.
			InitializeComponent();

            //Initialize an account
            CurrentAccount = new __UIWorkFlow.CPanelAccount();

			SelectedPanelDefinition = panelDef;
			
			//Load string resources
			this.Text = EDUIRes.ResourceStrings.LoadString("FRMPANTEM_CAPTION");
			
			// Initialize captions
			SetCaptionText();
			
            // sets the states enabled for btnCancel, btn Add etc
            SetSecurityEnabledState();
			
			CreateTemplateInfoControl();
			
            if (SelectedPanelDefinition != null)
            {
				PopulatePanelTypeList();
            }

            // Null selects the default template for this definition, or the first listed one if
            // there is no default.
            PopulatePanelTemplates(null);
		}

		private void btnCancel_Click(object sender, System.EventArgs e)
		{
			// Releases the held panel details through the workflow before the reference is
			// dropped.
			if (CurrentAccount.Panel.PanelDetails != null) {
				Workflow.ReleasePanelDetails(CurrentAccount.Panel.PanelDetails);
			}

			CurrentAccount.Panel.PanelDetails = null;
			
			//Close.
            this.Close();
		}
		
		private void btnDelete_Click(object sender, System.EventArgs e)
		{
			try {
				// Custom and default templates are refused with a warning; only other templates
				// get the Yes/No prompt naming the template.
				if (PanelTemplate.IsCustom) {
					System.Windows.Forms.MessageBox.Show(EDUIRes.ResourceStrings.LoadString("1736"), EDUIRes.ResourceStrings.LoadString("FRMDELPANTEMP_DELTEMPL"), MessageBoxButtons.OK, MessageBoxIcon.Warning);
				} else if (PanelTemplate.IsDefault) {
					System.Windows.Forms.MessageBox.Show(EDUIRes.ResourceStrings.LoadString("FRMDELPANTEMP_DEFTEMP"), EDUIRes.ResourceStrings.LoadString("FRMDELPANTEMP_DELTEMPL"), MessageBoxButtons.OK, MessageBoxIcon.Warning);
				}	else if (System.Windows.Forms.MessageBox.Show(EDUIRes.ResourceStrings.LoadString("FRMDELPANTEMP_DELPANTEMP") + " '" + PanelTemplate.Name + "' ?", EDUIRes.ResourceStrings.LoadString("FRMDELPANTEMP_DEL"), MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes) {
					// On success the workflow cache is refreshed before the combo is rebuilt, so
					// the deleted template is no longer listed and the default is selected again.
					if (Workflow.DeletePanelTemplate(PanelTemplate.PanelID)) {
						System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.WaitCursor;
                        Workflow.RefreshPanelTemplates();
                        PopulatePanelTemplates(null);
						
                        System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.Default;
                    }	else {
						System.Windows.Forms.MessageBox.Show(EDUIRes.ResourceStrings.LoadString("FRMDELPANTEMP_FAILED"), EDUIRes.ResourceStrings.LoadString("FRMDELPANTEMP_DELTEMPL"), MessageBoxButtons.OK, MessageBoxIcon.Hand);
					}
				}
			} catch (Exception ex) {
				// Restores the cursor, which may still be the wait cursor if the refresh or
				// repopulate threw.
				System.Windows.Forms.MessageBox.Show("btnDelete_CLick(): " + ex.Message);
				System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.Default;
			}
		}

		private void cboPanelType_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.WaitCursor;

			System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.Default;
		}

		private void cboTemplates_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			// Index -1 means nothing is selected, for example while the list is empty; returning
			// keeps the current template and account loaded.
			if (cboTemplates.SelectedIndex == -1)
				return;

			System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.WaitCursor;

			// Items come only from PopulatePanelTemplates, which adds IPanelTemplate objects, so
			// the cast yields the listed template.
			PanelTemplate = cboTemplates.SelectedItem as IPanelTemplate;
			LoadAccount(PanelTemplate);
			
			System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.Default;
		}

		private void btnEdit_Click(object sender, System.EventArgs e)
		{
			try {

				// Default templates cannot be changed; the Hand message is shown instead. After a
				// save, the old details are released and cleared, the cache is refreshed and the
				// list is rebuilt with the same template selected, which reloads it.
				if (PanelTemplate.IsDefault == false) {
					int intPanelID = PanelTemplate.ID;

					//Now we have to save the panel template
					if (SaveAccount()) {
						//We need to release the old panel details so the recorder is released
						if (CurrentAccount.Panel.PanelDetails != null) {
							Workflow.ReleasePanelDetails(CurrentAccount.Panel.PanelDetails);
							CurrentAccount.Panel.ClearDetails();
						}

						//Now we have to re-load all the templates so the new name shows up
						Workflow.RefreshPanelTemplates();

            //Reload the template list
						this.PopulatePanelTemplates(this.PanelTemplate);
					}
				} else {
					System.Windows.Forms.MessageBox.Show(EDUIRes.ResourceStrings.LoadString("FRMPANELTEMPCTL_DEF"), EDUIRes.ResourceStrings.LoadString("FRMPANELTEMPCTL_EDITTEMP"), MessageBoxButtons.OK, MessageBoxIcon.Hand);
				}
			} catch (System.Exception ex) {
        // Also catches errors from GetTemplateInfo, such as an empty name or description cell.
        m_UIError.DisplayMessageOnly(ex, ErrorStatus.NoMessage, ErrorSkip.RaiseOriginal, DisplayButtons.OK, MessageBoxType.Critical, DefaultButton.Button1, MessageAlignment.Center);
			}
		}

		private void btnAdd_Click(object sender, System.EventArgs e)
		{
			// Takes its type ID from the loaded account, which LoadAccount copies from the
			// selected template. The dialog gets the template by ref, and the list is rebuilt with
			// it selected only when the dialog reports TemplateAdded.
			IPanelTemplate template = new __UIWorkFlow.CPanelTemplate();

			template.PanelTypeID = CurrentAccount.Panel.Type.ID;

			using (PanelTemplateCtl.frmTemplates templateDlg = new PanelTemplateCtl.frmTemplates(ref template, Workflow)) {
				templateDlg.ShowDialog(this);

				if (templateDlg.TemplateAdded)
					PopulatePanelTemplates(template);
			}
		}

        /// <summary>
        /// The help topic is the path stored in btnHelp.Tag by InitializeComponent.
        /// </summary>
        private void btnHelp_Click(object sender, System.EventArgs e)
		{
            //Show html help:
            ShowHTMLHelp(this, btnHelp.Tag.ToString());
		}

		private void treeView_DeviceEditor1_InvalidValueEvent(object sender, InvalidPDOValueEventArgs ive)
		{
			// No message is shown when the grid object has no instance; a null invalid value is
			// shown as "<Nothing>".
			if (ive.GridObject.ObjectInstance != null) {
				string strValue = (ive.InvalidValue == null) ? "<Nothing>" : ive.InvalidValue.ToString();
				System.Windows.Forms.MessageBox.Show(string.Format(EDUIRes.ResourceStrings.LoadString("FRMPANELTEMPCTL_INVALID"), ive.GridObject.ObjectInstance.FullName, strValue), System.Windows.Forms.Application.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Hand);
			}
		}


		private void treeView_DeviceEditor1_ValueChangedEvent(object sender, PDOUI2.ValueChangedEventArgs e)
		{
			// Uses the workflow's login operator rather than the Operator property. This handler
			// only ever enables Apply; it never disables it.
			if (Workflow.GetLoginOperator().UserRights.Contains("6")) {
				btnEdit.Enabled = true;
			}
		}
		#endregion
		
		#region New methods
		/// <summary>
		/// Builds the single-row grid (name, description and custom check box) that the tree editor
		/// shows as its extra control. The name and description cells are read-only, so only the
		/// custom flag can be edited. AllowUserToAddRows is false, so row 0 stays the only row.
		/// </summary>
		protected void CreateTemplateInfoControl() {
			TemplateInfoControl = new DataGridView();
			
            TemplateInfoControl.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
			TemplateInfoControl.Name = "Template Info Spread";
            TemplateInfoControl.SelectionMode = DataGridViewSelectionMode.CellSelect;
            TemplateInfoControl.Size = new System.Drawing.Size(800, 450);
			TemplateInfoControl.TabIndex = 0;
			
            //Formatting and styling
            TemplateInfoControl.AllowUserToAddRows = false;
            TemplateInfoControl.AllowUserToDeleteRows = false;
            TemplateInfoControl.AllowUserToOrderColumns = false;
            TemplateInfoControl.AllowUserToResizeRows = false;
            TemplateInfoControl.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            TemplateInfoControl.RowHeadersVisible = false;

            TemplateInfoControl.Columns.Add(new DataGridViewTextBoxColumn());
            TemplateInfoControl.Columns.Add(new DataGridViewTextBoxColumn());
            TemplateInfoControl.Columns.Add(new DataGridViewCheckBoxColumn());

            // The row must exist before the cell-level ReadOnly settings below; the indexer is
            // [column, row], so [0, 0] is the name cell.
            TemplateInfoControl.Rows.Add(1);

			TemplateInfoControl.Columns[0].HeaderText = EDUIRes.ResourceStrings.LoadString("FRMTEMPLATES_NAME");
			TemplateInfoControl.Columns[1].HeaderText = EDUIRes.ResourceStrings.LoadString("FRMTEMPLATES_DESC");
			TemplateInfoControl.Columns[2].HeaderText = EDUIRes.ResourceStrings.LoadString("FRMTEMPLATES_CUSTOM");
			
            TemplateInfoControl[0, 0].ReadOnly = true;
            TemplateInfoControl[1, 0].ReadOnly = true;

            TemplateInfoControl.Columns[2].CellTemplate.Style.Alignment = DataGridViewContentAlignment.MiddleCenter;

			TemplateInfoControl.Columns[0].SortMode = DataGridViewColumnSortMode.NotSortable;
			TemplateInfoControl.Columns[1].SortMode = DataGridViewColumnSortMode.NotSortable;
			TemplateInfoControl.Columns[2].SortMode = DataGridViewColumnSortMode.NotSortable;
			
			TemplateInfoControl.Columns[0].AutoSizeMode = DataGridViewAutoSizeColumnMode.AllCells;
			TemplateInfoControl.Columns[1].AutoSizeMode = DataGridViewAutoSizeColumnMode.AllCells;
			TemplateInfoControl.Columns[2].AutoSizeMode = DataGridViewAutoSizeColumnMode.AllCells;
			
			// Hands the grid to the tree editor, which shows it under the name "Template".
			treeView_DeviceEditor1.Control1 = TemplateInfoControl;
			treeView_DeviceEditor1.Control1Name = "Template";
		}
		
		/// <summary>
		/// Reverse of PopulateTemplateInfo. A null name or description value throws on ToString,
		/// while Convert.ToBoolean turns a null check box value into false.
		/// </summary>
		protected void GetTemplateInfo() {
			PanelTemplate.Name = TemplateInfoControl[0, 0].Value.ToString();
			PanelTemplate.Description = TemplateInfoControl[1, 0].Value.ToString();
			PanelTemplate.IsCustom = System.Convert.ToBoolean(TemplateInfoControl[2, 0].Value);
		}
		
		/// <summary>
		/// Called from LoadAccount after the workflow fills the account, so the row shows the
		/// selected template.
		/// </summary>
		protected void PopulateTemplateInfo() {
			TemplateInfoControl[0, 0].Value = PanelTemplate.Name;
			TemplateInfoControl[1, 0].Value = PanelTemplate.Description;
			TemplateInfoControl[2, 0].Value = PanelTemplate.IsCustom;
			
		}

		private void SetCaptionText()
		{
			// Set the text for all GroupBoxes			
            GroupBox2.Text = EDUIRes.ResourceStrings.LoadString("FRMPANELTEMPCTL_TEMPLATES");
            btnHelp.Text = EDUIRes.ResourceStrings.LoadString("FRMPANELTEMPCTL_HELP");
			btnEdit.Text = EDUIRes.ResourceStrings.LoadString("FRMPANELTEMPCTL_APPLY");
            btnAdd.Text = EDUIRes.ResourceStrings.LoadString("FRMPANELTEMPCTL_NEW");
            btnCancel.Text = EDUIRes.ResourceStrings.LoadString("FRMPANELTEMPCTL_CLOSE");
            btnDelete.Text = EDUIRes.ResourceStrings.LoadString("FRMPANELTEMPCTL_DEL");

            lblTemplates.Text = EDUIRes.ResourceStrings.LoadString("FRMPANELTEMPCTL_TEMPLATES");
            lblPanelType.Text = EDUIRes.ResourceStrings.LoadString("FRMPANELTEMPCTL_PANELTY");
		}

		/// <summary>
		/// All three buttons start disabled and are registered with identical security objects.
		/// DetermineSecurityEnabledState then re-enables them according to the operator's rights,
		/// so this must run after InitializeComponent.
		/// </summary>
		private void SetSecurityEnabledState()
		{
			// security code
            WinAuth.CSecurityObject obj = null;
			
			// disable the buttons first
            this.btnAdd.Enabled = false;
            this.btnEdit.Enabled = false;
            this.btnDelete.Enabled = false;
			
			// set up security for each of the buttons
			obj = new WinAuth.CSecurityObject(false, false, false, true, false, false, false, false, false, "btnAdd");
			securityExtender1.SetHasSecurityProperty(btnAdd, "True");
			securityExtender1.SetPropertyVal(btnAdd, obj);

			obj = new WinAuth.CSecurityObject(false, false, false, true, false, false, false, false, false, "btnEdit");
			securityExtender1.SetHasSecurityProperty(btnEdit, "True");
			securityExtender1.SetPropertyVal(btnEdit, obj);

			obj = new WinAuth.CSecurityObject(false, false, false, true, false, false, false, false, false, "btnDelete");
			securityExtender1.SetHasSecurityProperty(btnDelete, "True");
			securityExtender1.SetPropertyVal(btnDelete, obj);
			
			securityExtender1.DetermineSecurityEnabledState(Operator.UserRights);
		}
		
		
		/// <summary>
		/// Clearing the tree editor's details comes first, so the editor no longer shows details
		/// that are about to be released. The new account gets fresh PanelDetails2 built from the
		/// definition's ObjectID, plus the template's type and panel IDs, before the workflow fills
		/// it.
		/// </summary>
		protected void LoadAccount(IPanelTemplate panelTemplate) {
            if (SelectedPanelDefinition != null)
            {
                treeView_DeviceEditor1.DeviceDetails = null;
				
				//Rlease the old recorder
				if (CurrentAccount.Panel.PanelDetails != null) {
					Workflow.ReleasePanelDetails(CurrentAccount.Panel.PanelDetails);
				}
				
				CurrentAccount = new __UIWorkFlow.CPanelAccount();

				CurrentAccount.Panel.PanelDetails2 = Workflow.CreatePanelDetails2(SelectedPanelDefinition.ObjectID.ToString());

				CurrentAccount.Panel.Type.ID = panelTemplate.PanelTypeID;
				CurrentAccount.Panel.ID = panelTemplate.PanelID;
				// Receives the panel only after its type and ID are set from the template.
				Workflow.GetPanelTemplate(CurrentAccount.Panel);
				// Reads the PanelTemplate field rather than the parameter; from
				// cboTemplates_SelectedIndexChanged both are the same object.
				CurrentAccount.AccountNumber = PanelTemplate.Name;
				PopulateTemplateInfo();
				LoadPanelDetails();
			}
		}
		
		/// <summary>
		/// Shows the account's PanelDetails2 in the tree and selects its first node.
		/// </summary>
		protected void LoadPanelDetails() {
			treeView_DeviceEditor1.DeviceDetails = CurrentAccount.Panel.PanelDetails2;
			treeView_DeviceEditor1.SelectFirstNode();
		}
		
		/// <summary>
		/// Adds only templates whose PanelTypeID equals the definition's BaseObjectID. A given
		/// template wins by ID; with null, a default wins, and if several are defaults the last one
		/// listed stays selected. Example: with A (default) and B, null selects A, B selects B, and
		/// an ID not in the list falls back to index 0. Each selection fires the handler that loads
		/// the account.
		/// </summary>
		protected void PopulatePanelTemplates(IPanelTemplate oTemplate) {
			cboTemplates.Items.Clear();
			
			foreach (IPanelTemplate item in Workflow.PanelTemplates) {
				if (SelectedPanelDefinition != null && item.PanelTypeID == SelectedPanelDefinition.BaseObjectID) {
					cboTemplates.Items.Add(item);
					
					//If we have a panel template then we want to select it
					if ((oTemplate != null) && (oTemplate.ID == item.ID)) {
						cboTemplates.SelectedItem = item;
					} else if ((oTemplate == null) && (item.IsDefault)) {
						cboTemplates.SelectedItem = item;
					}
				}
			}
			
			cboTemplates.DisplayMember = "Name";
			
			if (cboTemplates.SelectedIndex == -1 && cboTemplates.Items.Count > 0) {
                cboTemplates.SelectedIndex = 0;
			}
		}

		/// <summary>
		/// Binds all definitions from the workflow, then selects the constructor's definition and
		/// disables the combo, so the panel type cannot change in this form.
		/// </summary>
		protected void PopulatePanelTypeList()
		{
            System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.WaitCursor;

			try {
                cboPanelType.DataSource = null;
                cboPanelType.BeginUpdate();
                cboPanelType.DataSource = Workflow.PanelDefinitions2;
                cboPanelType.DisplayMember = "Name";
                cboPanelType.EndUpdate();

                cboPanelType.SelectedItem = SelectedPanelDefinition;
                cboPanelType.Enabled = false;
			} catch (System.Exception ex) {
				m_UIError.DisplayMessageOnly(ex, ErrorStatus.NoMessage, ErrorSkip.RaiseOriginal, DisplayButtons.OK, MessageBoxType.Critical, DefaultButton.Button1, MessageAlignment.Center);
			}
			
			// Runs after the catch too, so the cursor is restored on failure.
			System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.Default;
		}

		protected bool IsDirty() {
			return CurrentAccount.Panel.PanelDetails2.IsDirty;
		}

		/// <summary>
		/// Returns true only when ChangePanelTemplate succeeds. A false result shows the
		/// save-failed message, and an exception is displayed; both return false. The cursor is
		/// restored in every case.
		/// </summary>
		protected bool SaveAccount() {
			System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.WaitCursor;
			bool functionReturnValue = false;
			try {
                GetTemplateInfo();

				if (Workflow.ChangePanelTemplate(CurrentAccount, PanelTemplate) == false) {
                    System.Windows.Forms.MessageBox.Show(EDUIRes.ResourceStrings.LoadString("FRMPANELTEMPCTL_SVFLD"), System.Windows.Forms.Application.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Hand);
					functionReturnValue = false;
				} else {
					functionReturnValue = true;
				}
			} catch (System.Exception ex) {
				m_UIError.DisplayMessageOnly(ex, ErrorStatus.NoMessage, ErrorSkip.RaiseOriginal, DisplayButtons.OK, MessageBoxType.Critical, DefaultButton.Button1, MessageAlignment.Center);
			}
			
			System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.Default;
			return functionReturnValue;
		}

        protected void ShowHTMLHelp(Control control, string helpID)
		{
			try {
				__UIWorkFlow.__UIWorkFlow workflow = __UIWorkFlow.__UIWorkFlow.Instance;

				EDUIHelp.HelpManager hlpMan = new EDUIHelp.HelpManager();

				// The help file name comes from HelpManager, and helpID selects the topic inside
				// it.
				System.Windows.Forms.Help.ShowHelp(control, hlpMan.UIFileName, helpID);
			} catch (System.Exception ex) {
				// The error is shown only when m_UIError is set; otherwise it is swallowed.
				if (m_UIError != null) {
					m_UIError.DisplayMessageOnly(ex, ErrorStatus.NoMessage, ErrorSkip.RaiseOriginal, DisplayButtons.OK, MessageBoxType.Critical, DefaultButton.Button1, MessageAlignment.Center);
				}
			}
		}

        protected override void Dispose(bool disposing)
		{
            // Releases panel details still held when the form closes without the Close button;
            // btnCancel_Click nulls them first, so they are not released twice.
            if (disposing && CurrentAccount.Panel.PanelDetails != null) {
                Workflow.ReleasePanelDetails(CurrentAccount.Panel.PanelDetails);
                CurrentAccount.Panel.PanelDetails = null;
            }
            if (disposing && components != null) {
                components.Dispose();
            }
            base.Dispose(disposing);
		}

        private System.ComponentModel.IContainer components;
        internal System.Windows.Forms.GroupBox GroupBox1;
        internal System.Windows.Forms.Label lblTemplates;
        internal System.Windows.Forms.ComboBox cboTemplates;
        internal System.Windows.Forms.Label lblPanelType;
        internal System.Windows.Forms.ComboBox cboPanelType;
        internal System.Windows.Forms.GroupBox GroupBox2;
        internal System.Windows.Forms.Button btnHelp;
        internal System.Windows.Forms.Button btnEdit;
        internal System.Windows.Forms.Button btnAdd;
        internal System.Windows.Forms.Button btnCancel;
        internal System.Windows.Forms.Button btnDelete;
        /// <summary>
        /// Hosts the template info grid and the loaded panel details; its value events drive the
        /// invalid-value message and the Apply button state.
        /// </summary>
        private TreeView_DeviceEditor treeView_DeviceEditor1;
        private WinAuth.SecurityExtender securityExtender1;
        /// <summary>
        /// Creates and lays out the controls and wires every event handler used above, including
        /// the template combo and tree editor events that load and validate templates.
        /// </summary>
        private void InitializeComponent()
		{
            this.GroupBox1 = new System.Windows.Forms.GroupBox();
            this.lblTemplates = new System.Windows.Forms.Label();
            this.cboTemplates = new System.Windows.Forms.ComboBox();
            this.lblPanelType = new System.Windows.Forms.Label();
            this.cboPanelType = new System.Windows.Forms.ComboBox();
            this.GroupBox2 = new System.Windows.Forms.GroupBox();
            this.btnHelp = new System.Windows.Forms.Button();
            this.btnEdit = new System.Windows.Forms.Button();
            this.btnAdd = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            this.btnDelete = new System.Windows.Forms.Button();
            this.treeView_DeviceEditor1 = new PDOUI2.TreeView_DeviceEditor();
            this.securityExtender1 = new WinAuth.SecurityExtender();
            this.GroupBox1.SuspendLayout();
            this.GroupBox2.SuspendLayout();
            this.SuspendLayout();
            // 
            // GroupBox1
            // 
            this.GroupBox1.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
            this.GroupBox1.Controls.Add(this.lblTemplates);
            this.GroupBox1.Controls.Add(this.cboTemplates);
            this.GroupBox1.Controls.Add(this.lblPanelType);
            this.GroupBox1.Controls.Add(this.cboPanelType);
            this.GroupBox1.Location = new System.Drawing.Point(8, 8);
            this.GroupBox1.Name = "GroupBox1";
            this.GroupBox1.Size = new System.Drawing.Size(808, 56);
            this.GroupBox1.TabIndex = 7;
            this.GroupBox1.TabStop = false;
            // 
            // lblTemplates
            // 
            this.lblTemplates.Location = new System.Drawing.Point(296, 24);
            this.lblTemplates.Name = "lblTemplates";
            this.lblTemplates.Size = new System.Drawing.Size(112, 21);
            this.lblTemplates.TabIndex = 3;
            this.lblTemplates.Text = "Templates";
            // 
            // cboTemplates
            // 
            this.cboTemplates.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cboTemplates.Location = new System.Drawing.Point(408, 24);
            this.cboTemplates.Name = "cboTemplates";
            this.cboTemplates.Size = new System.Drawing.Size(184, 21);
            this.cboTemplates.TabIndex = 1;
            this.cboTemplates.SelectedIndexChanged += new System.EventHandler(this.cboTemplates_SelectedIndexChanged);
            // 
            // lblPanelType
            // 
            this.lblPanelType.Location = new System.Drawing.Point(16, 24);
            this.lblPanelType.Name = "lblPanelType";
            this.lblPanelType.Size = new System.Drawing.Size(112, 21);
            this.lblPanelType.TabIndex = 1;
            this.lblPanelType.Text = "Panel Type";
            // 
            // cboPanelType
            // 
            this.cboPanelType.Location = new System.Drawing.Point(128, 24);
            this.cboPanelType.Name = "cboPanelType";
            this.cboPanelType.Size = new System.Drawing.Size(160, 21);
            this.cboPanelType.TabIndex = 0;
            this.cboPanelType.SelectedIndexChanged += new System.EventHandler(this.cboPanelType_SelectedIndexChanged);
            // 
            // GroupBox2
            // 
            this.GroupBox2.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.GroupBox2.Controls.Add(this.btnHelp);
            this.GroupBox2.Controls.Add(this.btnEdit);
            this.GroupBox2.Controls.Add(this.btnAdd);
            this.GroupBox2.Controls.Add(this.btnCancel);
            this.GroupBox2.Controls.Add(this.btnDelete);
            this.GroupBox2.Location = new System.Drawing.Point(8, 435);
            this.GroupBox2.Name = "GroupBox2";
            this.GroupBox2.Size = new System.Drawing.Size(808, 64);
            this.GroupBox2.TabIndex = 8;
            this.GroupBox2.TabStop = false;
            // 
            // btnHelp
            // 
            this.btnHelp.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.btnHelp.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.btnHelp.Location = new System.Drawing.Point(640, 24);
            this.btnHelp.Name = "btnHelp";
            this.btnHelp.Size = new System.Drawing.Size(80, 24);
            this.btnHelp.TabIndex = 7;
            this.btnHelp.Tag = "EDUI\\PanelTemplates.htm";
            this.btnHelp.Text = "Help";
            this.btnHelp.Click += new System.EventHandler(this.btnHelp_Click);
            // 
            // btnEdit
            // 
            this.btnEdit.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.btnEdit.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.btnEdit.Location = new System.Drawing.Point(144, 24);
            this.btnEdit.Name = "btnEdit";
            this.btnEdit.Size = new System.Drawing.Size(104, 24);
            this.btnEdit.TabIndex = 3;
            this.btnEdit.Text = "Apply changes";
            this.btnEdit.Click += new System.EventHandler(this.btnEdit_Click);
            // 
            // btnAdd
            // 
            this.btnAdd.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.btnAdd.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.btnAdd.Location = new System.Drawing.Point(24, 24);
            this.btnAdd.Name = "btnAdd";
            this.btnAdd.Size = new System.Drawing.Size(88, 24);
            this.btnAdd.TabIndex = 2;
            this.btnAdd.Text = "New";
            this.btnAdd.Click += new System.EventHandler(this.btnAdd_Click);
            // 
            // btnCancel
            // 
            this.btnCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.btnCancel.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.btnCancel.Location = new System.Drawing.Point(512, 24);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(88, 24);
            this.btnCancel.TabIndex = 5;
            this.btnCancel.Text = "Close";
            this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
            // 
            // btnDelete
            // 
            this.btnDelete.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.btnDelete.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.btnDelete.Location = new System.Drawing.Point(280, 24);
            this.btnDelete.Name = "btnDelete";
            this.btnDelete.Size = new System.Drawing.Size(88, 24);
            this.btnDelete.TabIndex = 4;
            this.btnDelete.Text = "Delete";
            this.btnDelete.Click += new System.EventHandler(this.btnDelete_Click);
            // 
            // treeView_DeviceEditor1
            // 
            this.treeView_DeviceEditor1.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                        | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.treeView_DeviceEditor1.DeviceDetails = null;
            this.treeView_DeviceEditor1.Location = new System.Drawing.Point(8, 72);
            this.treeView_DeviceEditor1.Name = "treeView_DeviceEditor1";
            this.treeView_DeviceEditor1.Size = new System.Drawing.Size(808, 360);
            this.treeView_DeviceEditor1.TabIndex = 9;
            this.treeView_DeviceEditor1.InvalidValueEvent += new PDOUI2.InvalidPDOValueEventHandler(this.treeView_DeviceEditor1_InvalidValueEvent);
            this.treeView_DeviceEditor1.ValueChangedEvent += new PDOUI2.ValueChangedEventHandler(this.treeView_DeviceEditor1_ValueChangedEvent);
            // 
            // frmPanelTemplateEditor2
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(825, 507);
            this.Controls.Add(this.treeView_DeviceEditor1);
            this.Controls.Add(this.GroupBox2);
            this.Controls.Add(this.GroupBox1);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.MinimumSize = new System.Drawing.Size(600, 500);
            this.Name = "frmPanelTemplateEditor2";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "frmPanelTemplateEditor";
            this.GroupBox1.ResumeLayout(false);
            this.GroupBox2.ResumeLayout(false);
            this.ResumeLayout(false);

        }
        #endregion
	}
}
