/*
 * Windows Forms dialog that creates panel accounts in bulk with sequential numbers. On load it
 * fills the account-extension and panel-type lists. Choosing a panel type narrows the template
 * list. Choosing a template reads version choices and the downloader and dealer codes from panel
 * details built for that template. Every input change reruns ValidateUI, which enables or disables
 * Create. Create loops over the requested count and builds each number in decimal or hexadecimal,
 * with any typed leading zeros. It checks each number against a panel property restriction, calls
 * AddAccount, and lists failed numbers in the grid. IsPDO2, the runtime type of the selected
 * panel-type item, decides between the PanelDefinition and PanelDefinition2 models.
 */
using System;
using System.Text.RegularExpressions;
using System.Collections.Generic;
using System.Windows.Forms;
using Microsoft.VisualBasic;
using Microsoft.CSharp.RuntimeBinder;
using Microsoft.VisualBasic.CompilerServices;
using System.Runtime.CompilerServices;
using System.Linq;
using System.Collections.ObjectModel;
namespace EDUI
{
	/// <summary>
	/// The handlers share state through fields. cmbPanelTemplates_SelectedIndexChanged writes
	/// intPanelID, intPanelTypeID, strDownloaderCode and strDealerCode, and btnCreate_Click copies
	/// them into every account. A template must therefore be chosen before Create, and ValidateUI
	/// enforces that by requiring template text.
	/// </summary>
	public class AccountSheet : System.Windows.Forms.Form
	{
		/// <summary>
		/// Runs an initial account search with SearchIDs "1", an empty LookFor and the configured
		/// maximum as the record limit, and stores the result in gblAccounts. The Load handler is
		/// attached here, so captions and lists are filled when the form is first shown rather than
		/// during construction.
		/// </summary>
		public AccountSheet(EDUIWorkflowInterfaces.IPanelAccountWorkflow workFlow)
		{
			Load += new System.EventHandler(AccountSheet_Load);
			InitializeComponent();
			// Replaces the Segoe UI font that InitializeComponent gives the form, so it must come
			// after that call. Controls given an explicit Tahoma font in the designer keep it.
			this.Font = System.Drawing.SystemFonts.MessageBoxFont;
			gblWorkFlow = workFlow;
			gblAccounts = new __UIWorkFlow.CPanelAccounts();
			SearchCriteria = new __UIWorkFlow.CSearchCriteria();
			SearchCriteria.Clear();
			SearchCriteria.SearchIDs = "1";
			SearchCriteria.LookFor = "";
			SearchCriteria.MaxRecords = EDUIConfig.EDUIConfigManager.EDUIConfig.MaxCreateAccounts;
			gblWorkFlow.SearchAccounts(out gblAccounts, SearchCriteria);
		}
		// Collection of objects
		private EDUIWorkflowInterfaces.IPanelAccountWorkflow gblWorkFlow;
		/// <summary>
		/// Holds the result of the constructor's search. CheckAccountNumber declares a local with
		/// the same name, so that method never writes to this field.
		/// </summary>
		private EDUIWorkflowInterfaces.IPanelAccounts gblAccounts;
		/// <summary>
		/// One account object is created per Create click and reused for every number in the loop.
		/// Each pass reassigns its fields before AddAccount.
		/// </summary>
		private EDUIWorkflowInterfaces.IPanelAccount m_Account;
		private EDUIWorkflowInterfaces.ISearchCriteria SearchCriteria;
		private int intPanelID;
		private int intPanelTypeID;
		/// <summary>
		/// Set from the template's downloader-path property each time a template is chosen, then
		/// trimmed onto every new account.
		/// </summary>
		private string strDownloaderCode;
		/// <summary>
		/// Overwritten only when the panel type has a dealer-path alias with a non-empty PropID, so
		/// otherwise it keeps the value from an earlier template.
		/// </summary>
		private string strDealerCode;

		internal System.Windows.Forms.ComboBox cboVersion;
		internal System.Windows.Forms.Label lblVersion;
		internal System.Windows.Forms.ComboBox cboPanelTypes;
		internal System.Windows.Forms.Label lblPanelTypes;
		internal System.Windows.Forms.DataGridViewTextBoxColumn DataGridViewTextBoxColumn1;
		internal System.Windows.Forms.DataGridViewTextBoxColumn DataGridViewTextBoxColumn2;
		internal System.Windows.Forms.DataGridViewTextBoxColumn DataGridViewTextBoxColumn3;
		internal System.Windows.Forms.DataGridViewTextBoxColumn Column1;
		internal System.Windows.Forms.DataGridViewTextBoxColumn Column3;
		/// <summary>
		/// Built fresh on each Create click for the older model and released through
		/// ReleasePanelDetails before it is rebuilt and after the run. Only one of this and
		/// m_PanelDetails2 is filled per run, depending on IsPDO2.
		/// </summary>
		protected PanelDefinition.IPanelInstance m_PanelDetails;
		protected PanelDefinition2.CDeviceInstance m_PanelDetails2;
		private System.ComponentModel.IContainer components;
		internal System.Windows.Forms.Button BtnClose;
		internal System.Windows.Forms.Button btnCreate;
		internal System.Windows.Forms.ProgressBar pgbAccount;
		internal System.Windows.Forms.NumericUpDown txtAccountCount;
		internal System.Windows.Forms.CheckBox chkShouldCreateInHex;
		internal System.Windows.Forms.ComboBox cmbPanelTemplates;
		internal System.Windows.Forms.Label Label3;
		internal System.Windows.Forms.ComboBox cmbAccountExtn;
		internal System.Windows.Forms.Label Label5;
		internal System.Windows.Forms.TextBox txtStartAccountNumber;
		internal System.Windows.Forms.Label Label4;
		internal System.Windows.Forms.Label Label2;
		internal System.Windows.Forms.GroupBox grpCreator;
		internal System.Windows.Forms.CheckBox chkLeadingZeros;
		internal System.Windows.Forms.DataGridView dgvAccounts;

		/// <summary>
		/// The create loop reads the default-password property through this accessor to validate
		/// each generated number.
		/// </summary>
		protected PanelDefinition.IPanelInstance PanelDetails
		{
			get { return m_PanelDetails; }
		}

		protected PanelDefinition2.CDeviceInstance PanelDetails2
		{
			get { return m_PanelDetails2; }
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// Designer layout. Create starts disabled, the account count starts at 1, and the start
		/// number accepts at most 10 characters. chkLeadingZeros starts checked and is placed at
		/// y=456, below the 400-pixel client height, so leading zeros are kept unless code changes
		/// the box. The grid is read-only with two columns, number and result.
		/// </summary>
		[System.Diagnostics.DebuggerStepThrough]
		private void InitializeComponent()
		{
			System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle1 = new System.Windows.Forms.DataGridViewCellStyle();
			System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle2 = new System.Windows.Forms.DataGridViewCellStyle();
			this.BtnClose = new System.Windows.Forms.Button();
			this.btnCreate = new System.Windows.Forms.Button();
			this.pgbAccount = new System.Windows.Forms.ProgressBar();
			this.grpCreator = new System.Windows.Forms.GroupBox();
			this.cboPanelTypes = new System.Windows.Forms.ComboBox();
			this.lblPanelTypes = new System.Windows.Forms.Label();
			this.cboVersion = new System.Windows.Forms.ComboBox();
			this.lblVersion = new System.Windows.Forms.Label();
			this.txtAccountCount = new System.Windows.Forms.NumericUpDown();
			this.chkShouldCreateInHex = new System.Windows.Forms.CheckBox();
			this.cmbPanelTemplates = new System.Windows.Forms.ComboBox();
			this.Label3 = new System.Windows.Forms.Label();
			this.cmbAccountExtn = new System.Windows.Forms.ComboBox();
			this.Label5 = new System.Windows.Forms.Label();
			this.txtStartAccountNumber = new System.Windows.Forms.TextBox();
			this.Label4 = new System.Windows.Forms.Label();
			this.Label2 = new System.Windows.Forms.Label();
			this.chkLeadingZeros = new System.Windows.Forms.CheckBox();
			this.dgvAccounts = new System.Windows.Forms.DataGridView();
			this.Column1 = new System.Windows.Forms.DataGridViewTextBoxColumn();
			this.Column3 = new System.Windows.Forms.DataGridViewTextBoxColumn();
			this.DataGridViewTextBoxColumn1 = new System.Windows.Forms.DataGridViewTextBoxColumn();
			this.DataGridViewTextBoxColumn2 = new System.Windows.Forms.DataGridViewTextBoxColumn();
			this.DataGridViewTextBoxColumn3 = new System.Windows.Forms.DataGridViewTextBoxColumn();
			this.grpCreator.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.txtAccountCount)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.dgvAccounts)).BeginInit();
			this.SuspendLayout();
			// 
			// BtnClose
			// 
			this.BtnClose.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right;
			this.BtnClose.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.BtnClose.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.BtnClose.Location = new System.Drawing.Point(568, 360);
			this.BtnClose.Name = "BtnClose";
			this.BtnClose.Size = new System.Drawing.Size(88, 24);
			this.BtnClose.TabIndex = 7;
			this.BtnClose.Click += new System.EventHandler(this.BtnClose_Click);
			// 
			// btnCreate
			// 
			this.btnCreate.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right;
			this.btnCreate.Enabled = false;
			this.btnCreate.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.btnCreate.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.btnCreate.Location = new System.Drawing.Point(456, 360);
			this.btnCreate.Name = "btnCreate";
			this.btnCreate.Size = new System.Drawing.Size(88, 24);
			this.btnCreate.TabIndex = 6;
			this.btnCreate.Click += new System.EventHandler(this.btnCreate_Click);
			// 
			// pgbAccount
			// 
			this.pgbAccount.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left;
			this.pgbAccount.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.pgbAccount.Location = new System.Drawing.Point(16, 360);
			this.pgbAccount.Name = "pgbAccount";
			this.pgbAccount.Size = new System.Drawing.Size(376, 24);
			this.pgbAccount.TabIndex = 23;
			// 
			// grpCreator
			// 
			this.grpCreator.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
			this.grpCreator.Controls.Add(this.cboPanelTypes);
			this.grpCreator.Controls.Add(this.lblPanelTypes);
			this.grpCreator.Controls.Add(this.cboVersion);
			this.grpCreator.Controls.Add(this.lblVersion);
			this.grpCreator.Controls.Add(this.txtAccountCount);
			this.grpCreator.Controls.Add(this.chkShouldCreateInHex);
			this.grpCreator.Controls.Add(this.cmbPanelTemplates);
			this.grpCreator.Controls.Add(this.Label3);
			this.grpCreator.Controls.Add(this.cmbAccountExtn);
			this.grpCreator.Controls.Add(this.Label5);
			this.grpCreator.Controls.Add(this.txtStartAccountNumber);
			this.grpCreator.Controls.Add(this.Label4);
			this.grpCreator.Controls.Add(this.Label2);
			this.grpCreator.Location = new System.Drawing.Point(12, 8);
			this.grpCreator.Name = "grpCreator";
			this.grpCreator.Size = new System.Drawing.Size(647, 144);
			this.grpCreator.TabIndex = 33;
			this.grpCreator.TabStop = false;
			// 
			// cboPanelTypes
			// 
			this.cboPanelTypes.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right;
			this.cboPanelTypes.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cboPanelTypes.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.cboPanelTypes.ItemHeight = 13;
			this.cboPanelTypes.Location = new System.Drawing.Point(471, 21);
			this.cboPanelTypes.Name = "cboPanelTypes";
			this.cboPanelTypes.Size = new System.Drawing.Size(120, 21);
			this.cboPanelTypes.Sorted = true;
			this.cboPanelTypes.TabIndex = 43;
			this.cboPanelTypes.SelectedIndexChanged += new System.EventHandler(this.cboPanelTypes_SelectedIndexChanged);
			// 
			// lblPanelTypes
			// 
			this.lblPanelTypes.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right;
			this.lblPanelTypes.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.lblPanelTypes.Location = new System.Drawing.Point(324, 21);
			this.lblPanelTypes.Name = "lblPanelTypes";
			this.lblPanelTypes.Size = new System.Drawing.Size(126, 20);
			this.lblPanelTypes.TabIndex = 44;
			// 
			// cboVersion
			// 
			this.cboVersion.FormattingEnabled = true;
			this.cboVersion.Location = new System.Drawing.Point(471, 85);
			this.cboVersion.Name = "cboVersion";
			this.cboVersion.Size = new System.Drawing.Size(120, 23);
			this.cboVersion.TabIndex = 42;
			// 
			// lblVersion
			// 
			this.lblVersion.Location = new System.Drawing.Point(324, 85);
			this.lblVersion.Name = "lblVersion";
			this.lblVersion.Size = new System.Drawing.Size(126, 20);
			this.lblVersion.TabIndex = 41;
			// 
			// txtAccountCount
			// 
			this.txtAccountCount.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right;
			this.txtAccountCount.Location = new System.Drawing.Point(177, 54);
			this.txtAccountCount.Name = "txtAccountCount";
			this.txtAccountCount.Size = new System.Drawing.Size(120, 23);
			this.txtAccountCount.TabIndex = 3;
			this.txtAccountCount.Value = new decimal(new int[] { 1, 0, 0, 0 });
			this.txtAccountCount.TextChanged += new System.EventHandler(this.txtAccountCount_TextChanged);
			this.txtAccountCount.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.txtAccountCount_KeyPress);
			// 
			// chkShouldCreateInHex
			// 
			this.chkShouldCreateInHex.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right;
			this.chkShouldCreateInHex.Location = new System.Drawing.Point(471, 120);
			this.chkShouldCreateInHex.Name = "chkShouldCreateInHex";
			this.chkShouldCreateInHex.Size = new System.Drawing.Size(144, 16);
			this.chkShouldCreateInHex.TabIndex = 5;
			this.chkShouldCreateInHex.CheckedChanged += new System.EventHandler(this.chkShouldCreateInHex_CheckedChanged);
			// 
			// cmbPanelTemplates
			// 
			this.cmbPanelTemplates.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right;
			this.cmbPanelTemplates.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cmbPanelTemplates.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.cmbPanelTemplates.ItemHeight = 13;
			this.cmbPanelTemplates.Location = new System.Drawing.Point(471, 54);
			this.cmbPanelTemplates.Name = "cmbPanelTemplates";
			this.cmbPanelTemplates.Size = new System.Drawing.Size(120, 21);
			this.cmbPanelTemplates.Sorted = true;
			this.cmbPanelTemplates.TabIndex = 2;
			this.cmbPanelTemplates.SelectedIndexChanged += new System.EventHandler(this.cmbPanelTemplates_SelectedIndexChanged);
			// 
			// Label3
			// 
			this.Label3.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right;
			this.Label3.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.Label3.Location = new System.Drawing.Point(324, 54);
			this.Label3.Name = "Label3";
			this.Label3.Size = new System.Drawing.Size(126, 20);
			this.Label3.TabIndex = 40;
			// 
			// cmbAccountExtn
			// 
			this.cmbAccountExtn.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right;
			this.cmbAccountExtn.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cmbAccountExtn.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.cmbAccountExtn.ItemHeight = 13;
			this.cmbAccountExtn.Location = new System.Drawing.Point(177, 21);
			this.cmbAccountExtn.Name = "cmbAccountExtn";
			this.cmbAccountExtn.Size = new System.Drawing.Size(120, 21);
			this.cmbAccountExtn.Sorted = true;
			this.cmbAccountExtn.TabIndex = 1;
			this.cmbAccountExtn.SelectedIndexChanged += new System.EventHandler(this.cmbAccountExtn_SelectedIndexChanged);
			// 
			// Label5
			// 
			this.Label5.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right;
			this.Label5.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.Label5.Location = new System.Drawing.Point(22, 21);
			this.Label5.Name = "Label5";
			this.Label5.Size = new System.Drawing.Size(126, 33);
			this.Label5.TabIndex = 38;
			// 
			// txtStartAccountNumber
			// 
			this.txtStartAccountNumber.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right;
			this.txtStartAccountNumber.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.txtStartAccountNumber.Location = new System.Drawing.Point(177, 85);
			this.txtStartAccountNumber.MaxLength = 10;
			this.txtStartAccountNumber.Name = "txtStartAccountNumber";
			this.txtStartAccountNumber.Size = new System.Drawing.Size(120, 21);
			this.txtStartAccountNumber.TabIndex = 4;
			this.txtStartAccountNumber.TextChanged += new System.EventHandler(this.txtStartAccountNumber_TextChanged);
			// 
			// Label4
			// 
			this.Label4.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right;
			this.Label4.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.Label4.Location = new System.Drawing.Point(22, 85);
			this.Label4.Name = "Label4";
			this.Label4.Size = new System.Drawing.Size(126, 32);
			this.Label4.TabIndex = 36;
			// 
			// Label2
			// 
			this.Label2.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right;
			this.Label2.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.Label2.Location = new System.Drawing.Point(22, 54);
			this.Label2.Name = "Label2";
			this.Label2.Size = new System.Drawing.Size(126, 31);
			this.Label2.TabIndex = 35;
			// 
			// chkLeadingZeros
			// 
			this.chkLeadingZeros.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right;
			this.chkLeadingZeros.Checked = true;
			this.chkLeadingZeros.CheckState = System.Windows.Forms.CheckState.Checked;
			this.chkLeadingZeros.Location = new System.Drawing.Point(487, 456);
			this.chkLeadingZeros.Name = "chkLeadingZeros";
			this.chkLeadingZeros.Size = new System.Drawing.Size(144, 24);
			this.chkLeadingZeros.TabIndex = 44;
			// 
			// dgvAccounts
			// 
			this.dgvAccounts.AllowUserToAddRows = false;
			this.dgvAccounts.AllowUserToDeleteRows = false;
			this.dgvAccounts.AllowUserToResizeRows = false;
			dataGridViewCellStyle1.BackColor = System.Drawing.Color.LemonChiffon;
			this.dgvAccounts.AlternatingRowsDefaultCellStyle = dataGridViewCellStyle1;
			this.dgvAccounts.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
			dataGridViewCellStyle2.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
			dataGridViewCellStyle2.BackColor = System.Drawing.SystemColors.Control;
			dataGridViewCellStyle2.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			dataGridViewCellStyle2.ForeColor = System.Drawing.SystemColors.WindowText;
			dataGridViewCellStyle2.Padding = new System.Windows.Forms.Padding(2);
			dataGridViewCellStyle2.SelectionBackColor = System.Drawing.SystemColors.Highlight;
			dataGridViewCellStyle2.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
			dataGridViewCellStyle2.WrapMode = System.Windows.Forms.DataGridViewTriState.False;
			this.dgvAccounts.ColumnHeadersDefaultCellStyle = dataGridViewCellStyle2;
			this.dgvAccounts.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
			this.dgvAccounts.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
				this.Column1,
				this.Column3});
			this.dgvAccounts.Location = new System.Drawing.Point(12, 160);
			this.dgvAccounts.Name = "dgvAccounts";
			this.dgvAccounts.ReadOnly = true;
			this.dgvAccounts.RowHeadersVisible = false;
			this.dgvAccounts.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
			this.dgvAccounts.Size = new System.Drawing.Size(647, 192);
			this.dgvAccounts.TabIndex = 45;
			this.dgvAccounts.KeyDown += new System.Windows.Forms.KeyEventHandler(this.dgvAccounts_KeyDown);
			// 
			// Column1
			// 
			this.Column1.HeaderText = "Account Number";
			this.Column1.Name = "Column1";
			this.Column1.ReadOnly = true;
			this.Column1.Width = 160;
			// 
			// Column3
			// 
			this.Column3.HeaderText = "Result";
			this.Column3.Name = "Column3";
			this.Column3.ReadOnly = true;
			this.Column3.Width = 240;
			// 
			// DataGridViewTextBoxColumn1
			// 
			this.DataGridViewTextBoxColumn1.HeaderText = "Account Number";
			this.DataGridViewTextBoxColumn1.Name = "DataGridViewTextBoxColumn1";
			this.DataGridViewTextBoxColumn1.Width = 160;
			// 
			// DataGridViewTextBoxColumn2
			// 
			this.DataGridViewTextBoxColumn2.HeaderText = "Account Extension";
			this.DataGridViewTextBoxColumn2.Name = "DataGridViewTextBoxColumn2";
			this.DataGridViewTextBoxColumn2.Width = 160;
			// 
			// DataGridViewTextBoxColumn3
			// 
			this.DataGridViewTextBoxColumn3.HeaderText = "Database Result";
			this.DataGridViewTextBoxColumn3.Name = "DataGridViewTextBoxColumn3";
			this.DataGridViewTextBoxColumn3.Width = 240;
			// 
			// AccountSheet
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 15F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.ClientSize = new System.Drawing.Size(671, 400);
			this.Controls.Add(this.dgvAccounts);
			this.Controls.Add(this.grpCreator);
			this.Controls.Add(this.BtnClose);
			this.Controls.Add(this.btnCreate);
			this.Controls.Add(this.pgbAccount);
			this.Controls.Add(this.chkLeadingZeros);
			this.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "AccountSheet";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.grpCreator.ResumeLayout(false);
			this.grpCreator.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this.txtAccountCount)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.dgvAccounts)).EndInit();
			this.ResumeLayout(false);
		}

		/// <summary>
		/// Every visible caption, including the form title, comes from the resource table by key;
		/// the designer assigns no text. Version and panel-type labels use numeric keys.
		/// </summary>
		private void SetCaptionText()
		{
			chkLeadingZeros.Text = EDUIRes.ResourceStrings.LoadString("FRMACCCREATOR_LEADZRS");
			BtnClose.Text = EDUIRes.ResourceStrings.LoadString("FRMACCCREATOR_CLOSE");
			btnCreate.Text = EDUIRes.ResourceStrings.LoadString("FRMACCCREATOR_RUN");
			chkShouldCreateInHex.Text = EDUIRes.ResourceStrings.LoadString("FRMACCCREATOR_CREHEX");
			Label3.Text = EDUIRes.ResourceStrings.LoadString("FRMACCCREATOR_PANTEM");
			Label5.Text = EDUIRes.ResourceStrings.LoadString("FRMACCCREATOR_ACCEXTN");
			Label4.Text = EDUIRes.ResourceStrings.LoadString("FRMACCCREATOR_STARTACC");
			Label2.Text = EDUIRes.ResourceStrings.LoadString("FRMACCCREATOR_NUMACC");
			lblVersion.Text = EDUIRes.ResourceStrings.LoadString("1401");
			lblPanelTypes.Text = EDUIRes.ResourceStrings.LoadString("603");
			this.Text = EDUIRes.ResourceStrings.LoadString("FRMACCCREATOR_ACCCREAT");
		}

		/// <summary>
		/// Replaces the designer's LemonChiffon alternating-row colour with the configured
		/// GridColor, which Color.FromArgb reads as a packed ARGB integer.
		/// </summary>
		private void SetGridColor()
		{
			System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle1 = new System.Windows.Forms.DataGridViewCellStyle();


			dataGridViewCellStyle1.BackColor = System.Drawing.Color.FromArgb(EDUIConfig.EDUIConfigManager.EDUIConfig.GridColor);
			dgvAccounts.AlternatingRowsDefaultCellStyle = dataGridViewCellStyle1;
		}

		/// <summary>
		/// Runs in this order: captions and grid colour, then the count ceiling and grid headers,
		/// then extensions, then panel types. No panel type is selected here, so the template list
		/// stays empty and Create stays disabled until the user picks one.
		/// </summary>
		private void AccountSheet_Load(object sender, System.EventArgs e)
		{
			SetCaptionText();
			SetGridColor();
			txtAccountCount.Maximum = EDUIConfig.EDUIConfigManager.EDUIConfig.MaxCreateAccounts;
			dgvAccounts.Columns[0].HeaderText = EDUIRes.ResourceStrings.LoadString("FRMACCCREATOR_ACCNUM");
			dgvAccounts.Columns[1].HeaderText = EDUIRes.ResourceStrings.LoadString("FRMACCCREATOR_DBRES");
			MakeAccountExtension();
			LoadPanelTypes();
		}
		/// <summary>
		/// Adds newer-model definitions from the workflow singleton first, then older-model ones
		/// from gblWorkFlow. Both kinds share one combo, and IsPDO2 later tells them apart by
		/// runtime type.
		/// </summary>
		private void LoadPanelTypes()
		{
			PanelDefinition.IPanelDefinition oPanelDef = null;
			cboPanelTypes.Items.Clear();

			foreach (var triggerDef in __UIWorkFlow.__UIWorkFlow.Instance.PanelDefinitions2)
				cboPanelTypes.Items.Add(triggerDef);


			object oPanelDef2;
			foreach (object oPanelDef2_loopVariable in gblWorkFlow.PanelDefinitions)
			{
				oPanelDef2 = oPanelDef2_loopVariable;
				// An item that is not an IPanelDefinition makes this cast throw, and nothing here
				// catches it, so the exception leaves the Load handler.
				oPanelDef = (PanelDefinition.IPanelDefinition)oPanelDef2;
				cboPanelTypes.Items.Add(oPanelDef);
			}
			cboPanelTypes.DisplayMember = "Name";
		}
		/// <summary>
		/// Clears the list, then keeps only templates whose PanelTypeID equals the chosen type's
		/// BaseObjectID. For example, BaseObjectID 5 lists only templates with PanelTypeID 5.
		/// Clearing empties the template text, so the following EnableDiableButtons call disables
		/// Create until a template is picked again.
		/// </summary>
		private void LoadPanelTemplates(int BaseObjectID)
		{
			EDUIWorkflowInterfaces.IPanelTemplate oPanelTemplate = null;
			cmbPanelTemplates.Items.Clear();
			cmbPanelTemplates.DisplayMember = "Name";

			foreach (var oPanelTemplate_loopVariable in gblWorkFlow.PanelTemplates)
			{
				oPanelTemplate = oPanelTemplate_loopVariable;
				if (oPanelTemplate.PanelTypeID == BaseObjectID)
				{
					cmbPanelTemplates.Items.Add(oPanelTemplate);
				}
			}
		}
		/// <summary>
		/// Adds items without clearing first, so each call appends a full copy of the list; Load
		/// calls it once. Items show DisplayValue, while ID and Extension are read in
		/// btnCreate_Click.
		/// </summary>
		private void MakeAccountExtension()
		{
			EDUIWorkflowInterfaces.IAccountExtension oAccExtn = null;

			foreach (EDUIWorkflowInterfaces.IAccountExtension oAccExtn_loopVariable in gblWorkFlow.AccountExtensions)
			{
				oAccExtn = oAccExtn_loopVariable;
				cmbAccountExtn.Items.Add(oAccExtn);
			}
			cmbAccountExtn.Sorted = true;
			cmbAccountExtn.DisplayMember = "DisplayValue";
		}

		/// <summary>
		/// The extension is put directly in front of the number with no separator, so extension
		/// "AB" and number "1F" show as "AB1F". The result column always gets the
		/// FRMACCCREATOR_DBEXIST text, because the only caller reaches this after AddAccount
		/// returns -1.
		/// </summary>
		private void UpdateGrid(string AccountNumber, string AccountExtn)
		{ 
			//Add the new row
			var intRowIdx = dgvAccounts.Rows.Add();
			
			if ((Strings.Len(AccountExtn) > 0))
			{
				dgvAccounts.Rows[intRowIdx].Cells[0].Value = AccountExtn + AccountNumber;
			}
			else
			{
				dgvAccounts.Rows[intRowIdx].Cells[0].Value = AccountNumber;
			}
			dgvAccounts.Rows[intRowIdx].Cells[1].Value = EDUIRes.ResourceStrings.LoadString("FRMACCCREATOR_DBEXIST");
		}
		/// <summary>
		/// Searches on the Account Number filter; both LookFor and Filter end in a comma. Returns
		/// true when SearchAccounts reports more than zero matches and false for zero or a negative
		/// count.
		/// </summary>
		private bool CheckAccountNumber(string AccNum)
		{
			bool CheckAccountNumber = false;
			EDUIWorkflowInterfaces.ISearchCriteria oSearchCriteria = null;
			EDUIWorkflowInterfaces.IPanelAccounts gblAccounts = null;
			gblAccounts = new __UIWorkFlow.CPanelAccounts();
			oSearchCriteria = new __UIWorkFlow.CSearchCriteria();
			oSearchCriteria.SearchIDs = "";
			oSearchCriteria.LookFor = AccNum + ",";
			oSearchCriteria.Filter = "Account Number,";
			oSearchCriteria.MaxRecords = EDUIConfig.EDUIConfigManager.EDUIConfig.MaxCreateAccounts;

			if ((gblWorkFlow.SearchAccounts(out gblAccounts, oSearchCriteria) > 0))
			{
				CheckAccountNumber = true;
			}
			else
			{
				CheckAccountNumber = false;
			}
			return CheckAccountNumber;
		}
		/// <summary>
		/// Every input-change handler calls this, so Create's enabled state always reflects the
		/// latest ValidateUI result.
		/// </summary>
		private void EnableDiableButtons()
		{
			btnCreate.Enabled = ValidateUI();
		}
		/// <summary>
		/// The &amp;&amp; chain short-circuits left to right. Both branches of CheckForExtension
		/// yield true, so the extension is optional, and the other three checks decide the result.
		/// </summary>
		private bool ValidateUI()
		{
			bool ValidateUI = false;
			if (CheckForExtension() && CheckForPanelTemplate() && CheckForNumberofAccounts() && CheckForStartAccountNumber())
			{
				ValidateUI = true;
			}
			else
			{
				ValidateUI = false;
			}
			return ValidateUI;
		}
		private bool CheckForExtension()
		{
			var CheckForExtension = default(bool);
			if (!string.IsNullOrEmpty(Strings.Trim(cmbAccountExtn.Text)))
			{
				CheckForExtension = true;
			}
			else
			{
				CheckForExtension = true;
			}

			return CheckForExtension;
		}
		private bool CheckForPanelTemplate()
		{
			bool CheckForPanelTemplate = false;
			if (!string.IsNullOrEmpty(Strings.Trim(cmbPanelTemplates.Text)))
			{
				CheckForPanelTemplate = true;
			}
			else
			{
				CheckForPanelTemplate = false;
			}

			return CheckForPanelTemplate;
		}
		/// <summary>
		/// VisualBasic IsNumeric accepts more than plain digits, for example "1.5". The upper limit
		/// comes from the NumericUpDown Maximum and from a second check in btnCreate_Click.
		/// </summary>
		private bool CheckForNumberofAccounts()
		{
			bool CheckForNumberofAccounts = false;
			if (Information.IsNumeric(Strings.Trim(txtAccountCount.Text)))
			{
				CheckForNumberofAccounts = true;
			}
			else
			{
				CheckForNumberofAccounts = false;
			}

			return CheckForNumberofAccounts;
		}
		/// <summary>
		/// The anchors require one or more digits and nothing else, so "", " 12" and "-3" all fail.
		/// In .NET, \d also matches Unicode decimal digits outside ASCII.
		/// </summary>
		private bool IsNumericValue(string strValue)
		{
			bool IsNumericValue = false;
			string strPattern = null;
			strPattern = "^\\d+$";
			if (Regex.IsMatch(strValue, strPattern))
			{
				IsNumericValue = true;
			}
			else
			{
				IsNumericValue = false;
			}
			return IsNumericValue;
		}
		/// <summary>
		/// True only when the hex box is checked and the trimmed text parses as a base-16 Int64;
		/// both inner branches set true, so any value that parses passes. A parse failure lands in
		/// the catch and gives false. With the box unchecked the result is false without parsing.
		/// </summary>
		private bool CheckHex()
		{
			bool CheckHex = false;
			try
			{
				if (chkShouldCreateInHex.Checked)
				{
					if (System.Convert.ToInt64(Strings.Trim(txtStartAccountNumber.Text), 16) >= 0)
					{
						CheckHex = true;
					}
					else
					{
						CheckHex = true;
					}
				}
				else
				{
					CheckHex = false;
				}
			}
			catch (System.Exception)
			{
				CheckHex = false;
			}

			return CheckHex;
		}
		/// <summary>
		/// Digits only and hex unchecked. For example, "0042" passes and "1A" fails.
		/// </summary>
		private bool CheckDecimal()
		{
			bool CheckDecimal = false;
			if ((IsNumericValue(Strings.Trim(txtStartAccountNumber.Text)) && (chkShouldCreateInHex.Checked == false)))
			{
				CheckDecimal = true;
			}
			else
			{
				CheckDecimal = false;
			}

			return CheckDecimal;
		}
		/// <summary>
		/// Traces: "42" in decimal mode passes CheckDecimal, matches the digit pattern, and Val 42
		/// &gt;= 0 returns true early. "1A" in hex mode passes CheckHex, is not digits-only, and
		/// takes the else branch, so true. "1A" in decimal mode fails both CheckHex and
		/// CheckDecimal, so false. An empty string also gives false.
		/// </summary>
		private bool CheckForStartAccountNumber()
		{
			bool CheckForStartAccountNumber = false;
			if ((!string.IsNullOrEmpty(Strings.Trim(txtStartAccountNumber.Text)) && (CheckHex() || CheckDecimal())))
			{
				if ((IsNumericValue(Strings.Trim(txtStartAccountNumber.Text))))
				{
					if ((Conversion.Val(Strings.Trim(txtStartAccountNumber.Text)) >= 0))
					{
						CheckForStartAccountNumber = true;
						return CheckForStartAccountNumber;
					}
				}
				else
				{
					CheckForStartAccountNumber = true;
				}
			}
			else
			{
				CheckForStartAccountNumber = false;
			}

			return CheckForStartAccountNumber;
		}
		/// <summary>
		/// Typing in the count box revalidates immediately instead of waiting for focus to leave.
		/// </summary>
		private void txtAccountCount_TextChanged(System.Object sender, System.EventArgs e)
		{
			EnableDiableButtons();
		}
		private void txtAccountCount_LostFocus(System.Object eventSender, System.EventArgs eventArgs)
		{
			EnableDiableButtons();
		}

		private void txtStartAccountNumber_TextChanged(System.Object sender, System.EventArgs e)
		{
			EnableDiableButtons();
		}

		private void txtStartAccountNumber_LostFocus(System.Object eventSender, System.EventArgs eventArgs)
		{
			EnableDiableButtons();
		}
		/// <summary>
		/// Loads the chosen template into a temporary account object so the version list and the
		/// downloader and dealer codes can be read from its panel details. None of this is written
		/// back to the template.
		/// </summary>
		private void cmbPanelTemplates_SelectedIndexChanged(System.Object eventSender, System.EventArgs eventArgs)
		{
			EDUIWorkflowInterfaces.IPanelAccount oAccount = new __UIWorkFlow.CPanelAccount();
			EDUIWorkflowInterfaces.IPanelTemplate oPanelTemplate = null;
			EDUIWorkflowInterfaces.IPropertyAlias prAlias = null;

			PanelDefinition.IObjectInstance oObj = null;
			PanelDefinition2.CObjectInstance oObj2 = null;

			string defaultVersion = "";

			try
			{
				Cursor.Current = System.Windows.Forms.Cursors.WaitCursor;
				EnableDiableButtons();

				// With no item selected this cast yields null and the next line throws; the catch
				// reports the error in a message box.
				oPanelTemplate = ((EDUIWorkflowInterfaces.IPanelTemplate)cmbPanelTemplates.SelectedItem);
				intPanelID = oPanelTemplate.PanelID;
				intPanelTypeID = oPanelTemplate.PanelTypeID;

				// Panel type 1 forces decimal numbering by unchecking and disabling the hex box.
				// Other types only re-enable the box and leave its checked state as it was.
				if ((intPanelTypeID == 1))
				{
					chkShouldCreateInHex.Enabled = false;
					chkShouldCreateInHex.Checked = false;
				}
				else
				{
					chkShouldCreateInHex.Enabled = true;
				}

				// Type ID, panel details for the active model and panel ID are all set before
				// GetPanelTemplate reads the template into this panel.
				oAccount.Panel.Type.ID = intPanelTypeID;
				if (IsPDO2)
					oAccount.Panel.PanelDetails2 = __UIWorkFlow.__UIWorkFlow.Instance.CreatePanelDetails2(intPanelTypeID.ToString());
				else
					oAccount.Panel.PanelDetails = gblWorkFlow.CreatePanelDetails(intPanelTypeID.ToString());

				oAccount.Panel.ID = oPanelTemplate.PanelID;

				gblWorkFlow.GetPanelTemplate(oAccount.Panel);

				// When the panel type has no version alias, oObj and oObj2 stay null and the
				// version falls back to the panel type's Revision below.
				prAlias = gblWorkFlow.PropertyAliases[EDUIWorkflowInterfaces.PROPERTY_ALIAS.ALIAS_VERSION, gblWorkFlow.PanelTypes[oPanelTemplate.PanelTypeID.ToString()]];

				if ((prAlias != null))
				{
					if (IsPDO2)
						oObj2 = oAccount.Panel.PanelDetails2[prAlias.PropID];
					else
						oObj = oAccount.Panel.PanelDetails[prAlias.PropID];
				}

				// The version list is cleared on every template change and refilled only when the
				// version property carries an enum restriction. In that case the restriction's
				// default value becomes the text.
				cboVersion.Items.Clear();
				if ((oObj != null) && oObj.Restrictions != null)
				{
					PanelDefinition.IRestriction restriction = oObj.Restrictions.Restriction;
					if (restriction != null && restriction.Type == PanelDefinition.RESTRICTION_TYPE.RESTR_ENUM)
					{
						PanelDefinition.IEnumeratedType oEnumText = null;
						oEnumText = (PanelDefinition.IEnumeratedType)oObj.Restrictions.Restriction;
						cboVersion.Items.AddRange(oEnumText.GetNames());

						cboVersion.Enabled = true;
						defaultVersion = oEnumText.DefaultValue.ToString();
					}
				}
				else if (oObj2 != null && oObj2.Restriction != null)
				{
					PanelDefinition2.CRestriction restriction = oObj2.Restriction;
					if (restriction != null && restriction.Type == PanelDefinition2.RESTRICTION_TYPE.RESTR_ENUM)
					{
						var oEnumText = oObj2.Restriction as PanelDefinition2.CRestrictionEnum;
						cboVersion.Items.AddRange(oEnumText.GetNames());

						cboVersion.Enabled = true;
						defaultVersion = oEnumText.DefaultValue.ToString();
					}
				}

				if (!string.IsNullOrEmpty(defaultVersion))
				{
					cboVersion.Text = defaultVersion;
				}
				else
				{
					// Retrieve panel version from database
					cboVersion.Text = modMain.gbl_Workflow.PanelTypes[oPanelTemplate.PanelTypeID.ToString()].Revision;
				}


				// Reads the value of the property that the downloader-path alias points to, from
				// the model IsPDO2 selects.
				if (IsPDO2)
					strDownloaderCode = System.Convert.ToString(oAccount.Panel.PanelDetails2[gblWorkFlow.PropertyAliases[EDUIWorkflowInterfaces.PROPERTY_ALIAS.ALIAS_DW_PATH, oAccount.Panel.Type].PropID].Value);
				else
					strDownloaderCode = System.Convert.ToString(oAccount.Panel.PanelDetails[gblWorkFlow.PropertyAliases[EDUIWorkflowInterfaces.PROPERTY_ALIAS.ALIAS_DW_PATH, oAccount.Panel.Type].PropID].Value);

				string propID = null;
				if (gblWorkFlow.PropertyAliases[EDUIWorkflowInterfaces.PROPERTY_ALIAS.ALIAS_DLR_PATH, oAccount.Panel.Type] != null)
				{
					propID = gblWorkFlow.PropertyAliases[EDUIWorkflowInterfaces.PROPERTY_ALIAS.ALIAS_DLR_PATH, oAccount.Panel.Type].PropID;
				}

				if (((propID != null) && propID.Length > 0))
				{
					if (IsPDO2)
					{
						strDealerCode = System.Convert.ToString(oAccount.Panel.PanelDetails2[propID].Value);
					}
					else
					{
						strDealerCode = System.Convert.ToString(oAccount.Panel.PanelDetails[propID].Value);
					}
				}

				// Only the older-model details go through ReleasePanelDetails here.
				if (oAccount.Panel.PanelDetails != null)
				{
					gblWorkFlow.ReleasePanelDetails(oAccount.Panel.PanelDetails);
					oAccount.Panel.PanelDetails = null;
				}

				Cursor.Current = System.Windows.Forms.Cursors.Default;

			}
			catch (System.Exception excep)
			{
				// Fields already assigned before the exception, such as intPanelID, keep their new
				// values.
				System.Windows.Forms.MessageBox.Show(excep.Message, "", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Asterisk);
				Cursor.Current = System.Windows.Forms.Cursors.Default;
			}
		}
		private void BtnClose_Click(System.Object eventSender, System.EventArgs eventArgs)
		{
			Close();
		}

		private void btnRefresh_Click(System.Object eventSender, System.EventArgs eventArgs)
		{
		}

		/// <summary>
		/// Returns one "0" for each leading zero character. For example, "000A1" gives "000",
		/// "0042" gives "00", "00" gives "00", and "" gives "".
		/// </summary>
		private string GetLeadingZerosInHex(string strHexString)
		{
			int i = 0;
			string sTmpStr = "";
			for (i = 0; i <= strHexString.Length - 1; i++)
			{
				if (strHexString[i] != '0')
				{
					break;
				}
				sTmpStr += "0";
			}
			return sTmpStr;
		}
		/// <summary>
		/// For numeric text, parses it as Int64, finds that number's decimal text inside the
		/// original, and returns the prefix before it. For example, "00123" gives 123, which is
		/// found at position 3, so the result is "00"; "123" and "000" give "". Non-numeric text
		/// falls back to GetLeadingZerosInHex.
		/// </summary>
		private string TrimZeros(string strAccount)
		{
			string TrimZeros = null;
			int intPos = 0;
			long lngHexSize = 0;

			if (!Information.IsNumeric(strAccount))
			{
				return GetLeadingZerosInHex(strAccount);
			}

			// make sure the number is a valid number and leading zeros are trimmed
			lngHexSize = Convert.ToInt64(strAccount);
			intPos = Strings.InStr(strAccount, Convert.ToString(lngHexSize), CompareMethod.Text);
			if (intPos > 1)
			{
				TrimZeros = Strings.Mid(strAccount, 1, intPos - 1);
			}
			else
			{
				TrimZeros = "";
			}
			return TrimZeros;
		}
		/// <summary>
		/// Creates the accounts one at a time. A validation failure stops the run, but accounts
		/// created in earlier passes are not removed, and the success and failure totals are shown
		/// only when the loop finishes.
		/// </summary>
		private void btnCreate_Click(System.Object eventSender, System.EventArgs eventArgs)
		{
			m_Account = new __UIWorkFlow.CPanelAccount();

			// Text that Convert.ToInt64 cannot parse throws into the catch at the end of the
			// method.
			var lngNoOfAcc = Convert.ToInt64(txtAccountCount.Text);
			long lngCount = 1;
			long lngStartAccount = 0;
			string strAccNum = null;
			int Panel_Template = 1;
			bool blnHex = false;

			int extensionId = 0;
			string extension = "";
			long lngTotAccountSuccess = 0;
			long lngTotAccountFails = 0;

			EDUIWorkflowInterfaces.IPanelTemplate oPanelTemplate = null;
			PanelDefinition.IObjectInstance oObj = null;
			PanelDefinition2.CObjectInstance oObj2 = null;
			PanelDefinition.IValueRestrictions oTemp = null;

			char chrTemp = default(char);

			string strLeadZerosHex = null;

			try
			{
				Cursor.Current = System.Windows.Forms.Cursors.WaitCursor;
				oPanelTemplate = ((EDUIWorkflowInterfaces.IPanelTemplate)cmbPanelTemplates.SelectedItem);

				// Rechecks the configured ceiling here, even though the NumericUpDown already
				// carries it as its Maximum.
				if (lngNoOfAcc > EDUIConfig.EDUIConfigManager.EDUIConfig.MaxCreateAccounts)
				{
					txtAccountCount.Focus();
					System.Windows.Forms.MessageBox.Show(EDUIRes.ResourceStrings.LoadString("FRMACCCREATOR_SYSFLD") + " " + EDUIConfig.EDUIConfigManager.EDUIConfig.MaxCreateAccounts, EDUIRes.ResourceStrings.LoadString("FRMACCCREATOR_MAXACC"), System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error);
					Cursor.Current = System.Windows.Forms.Cursors.Default;
					return;
				}

				// The prefix is the typed leading zeros and keeps a fixed count, not a fixed
				// width. For example, "0099" in decimal with 3 accounts gives "0099", "00100",
				// "00101", and "00" gives "000". When the box is unchecked the prefix stays null,
				// and concatenation treats it as empty.
				if ((chkLeadingZeros.Checked))
				{
					strLeadZerosHex = GetLeadingZerosInHex(Strings.Trim(txtStartAccountNumber.Text));
				}

				if (chkShouldCreateInHex.Checked == false)
				{
					lngStartAccount = Convert.ToInt64(Strings.Trim(txtStartAccountNumber.Text));
					blnHex = false;
				}
				else
				{
					lngStartAccount = Convert.ToInt64(Strings.Trim(txtStartAccountNumber.Text), 16);
					blnHex = true;
				}

				pgbAccount.ForeColor = System.Drawing.Color.Crimson;

				// The grid is cleared first so it lists only this run's failures.
				dgvAccounts.Rows.Clear();

				if (m_PanelDetails != null)
				{
					gblWorkFlow.ReleasePanelDetails(m_PanelDetails);
					m_PanelDetails = null;
				}
				if (IsPDO2)
					m_PanelDetails2 = __UIWorkFlow.__UIWorkFlow.Instance.CreatePanelDetails2(oPanelTemplate.PanelTypeID.ToString());
				else
					m_PanelDetails = gblWorkFlow.CreatePanelDetails(oPanelTemplate.PanelTypeID.ToString());

				// Progress is lngCount*100/lngNoOfAcc with integer division. With 4 accounts it
				// shows 0, 25, 50 and 75, so the bar never reaches 100 inside the loop.
				for (lngCount = 0; lngCount <= lngNoOfAcc - 1; lngCount++)
				{
					pgbAccount.Value = Convert.ToInt32(lngCount * 100 / lngNoOfAcc);
					pgbAccount.Visible = true;

					if ((blnHex))
					{
						// Conversion.Hex gives uppercase digits with no prefix. Conversion.Str
						// puts a space in front of non-negative numbers, which Trim removes.
						strAccNum = Strings.Trim(Conversion.Hex(lngStartAccount + lngCount));
					}
					else
					{
						strAccNum = Strings.Trim(Conversion.Str(lngStartAccount + lngCount));
					}
					m_Account.Panel.AccountNumber = Strings.Trim(strLeadZerosHex + strAccNum);
					this.Text = pgbAccount.Value + EDUIRes.ResourceStrings.LoadString("FRMACCCREATOR_PERC") + "  " + EDUIRes.ResourceStrings.LoadString("FRMACCCREATOR_COMPLT") + EDUIRes.ResourceStrings.LoadString("FRMACCCREATOR_CURRACC") + strAccNum;

					// The extension ID is taken from the selected item only when the combo shows
					// text; otherwise it is 0, and 0 later means no extension in the grid.
					if ((!string.IsNullOrEmpty(Strings.Trim(cmbAccountExtn.Text))))
					{
						extensionId = ((EDUIWorkflowInterfaces.IAccountExtension)cmbAccountExtn.SelectedItem).ID;
					}
					else
					{
						extensionId = 0;
					}
					m_Account.Panel.AccountExtension.ID = extensionId;
					m_Account.Comment = "";
					m_Account.CreatedBy = gblWorkFlow.GetLoginOperator().UserName;
					m_Account.CreationDate = DateAndTime.Now;
					m_Account.Folder.ID = 0;
					m_Account.DownloaderCode = Strings.Trim(strDownloaderCode);
					m_Account.DealerCode = Strings.Trim(strDealerCode);
					m_Account.LastModifiedDate = m_Account.CreationDate;
					m_Account.PanelPhone = "";
					m_Account.PanelStatusID = 0;
					m_Account.Panel.Type.ID = intPanelTypeID;

					// The version typed or chosen in cboVersion wins. An empty box falls back to
					// the panel type's Revision.
					if ((!string.IsNullOrEmpty(cboVersion.Text)))
					{
						m_Account.Panel.Type.Revision = cboVersion.Text;
					}
					else
					{
						m_Account.Panel.Type.Revision = modMain.gbl_Workflow.PanelTypes[intPanelTypeID.ToString()].Revision;
					}

					m_Account.Panel.ID = intPanelID;

					// The property that the default-password alias points to is used to validate
					// each generated account number. This lookup has no null check on the alias.
					if (IsPDO2)
					{
						oObj2 = PanelDetails2[gblWorkFlow.PropertyAliases[EDUIWorkflowInterfaces.PROPERTY_ALIAS.ALIAS_DEFAULT_PASSWORD, m_Account.Panel.Type].PropID];
					}
					else
					{
						oObj = PanelDetails[gblWorkFlow.PropertyAliases[EDUIWorkflowInterfaces.PROPERTY_ALIAS.ALIAS_DEFAULT_PASSWORD, m_Account.Panel.Type].PropID];
					}

					// Older model: for a Unicode-string restriction, every character is first
					// checked with ValidateChar, then the whole string goes through Validate.
					// Either failure resets the progress bar, focuses the start box, shows a
					// message, releases the details and ends the run.
					if ((oObj != null))
					{
						oTemp = oObj.Restrictions;
						if (oTemp.Restriction.Type == PanelDefinition.RESTRICTION_TYPE.RESTR_UNICODESTRING)
						{
							for (int iTemp = 1; iTemp <= Strings.Trim(strLeadZerosHex + strAccNum).Length; iTemp++)
							{
								chrTemp = Convert.ToChar(Strings.Mid(Strings.Trim(strLeadZerosHex + strAccNum), iTemp, 1));
								if (!((PanelDefinition.IStringPattern)oTemp.Restriction).ValidateChar(chrTemp))
								{
									pgbAccount.Value = 0;
									txtStartAccountNumber.Focus();
									System.Windows.Forms.MessageBox.Show(string.Format(EDUIRes.ResourceStrings.LoadString("NEWACCNT_PANRESTRICT_HEX"), Strings.Trim(strLeadZerosHex + strAccNum)), EDUIRes.ResourceStrings.LoadString("NEWACCNT_CREATENEWACC"), System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error);
									btnRefresh_Click(this, new System.EventArgs());

									if (m_PanelDetails != null)
									{
										gblWorkFlow.ReleasePanelDetails(m_PanelDetails);
										m_PanelDetails = null;
									}
									Cursor.Current = System.Windows.Forms.Cursors.Default;
									return;
								}
							}
						}

						if (!oObj.Validate(Strings.Trim(strLeadZerosHex + strAccNum)))
						{
							pgbAccount.Value = 0;
							txtStartAccountNumber.Focus();
							PanelDefinition.IStringPattern oTemp1 = null;
							oTemp1 = ((PanelDefinition.IStringPattern)oTemp.Restriction);
							System.Windows.Forms.MessageBox.Show(string.Format(EDUIRes.ResourceStrings.LoadString("NEWACCNT_PANRESTRICT_LENGTH"), Strings.Trim(strLeadZerosHex + strAccNum), oTemp1.maxLength.ToString()), EDUIRes.ResourceStrings.LoadString("NEWACCNT_CREATENEWACC"), System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error);

							btnRefresh_Click(this, new System.EventArgs());

							if (m_PanelDetails != null)
							{
								gblWorkFlow.ReleasePanelDetails(m_PanelDetails);
								m_PanelDetails = null;
							}
							Cursor.Current = System.Windows.Forms.Cursors.Default;
							return;
						}
					}

					// The new model's property is checked the same way, by its own restriction.
					if (oObj2 != null && !oObj2.Validate(Strings.Trim(strLeadZerosHex + strAccNum)))
					{
						pgbAccount.Value = 0;
						txtStartAccountNumber.Focus();
						System.Windows.Forms.MessageBox.Show(string.Format(EDUIRes.ResourceStrings.LoadString("NEWACCNT_PANRESTRICT_LENGTH"), Strings.Trim(strLeadZerosHex + strAccNum), (oObj2.Restriction as PanelDefinition2.CRestrictionPattern).maxLength.ToString()), EDUIRes.ResourceStrings.LoadString("NEWACCNT_CREATENEWACC"), System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error);
						btnRefresh_Click(this, new System.EventArgs());
						Cursor.Current = System.Windows.Forms.Cursors.Default;
						return;
					}

					// Customer fields are blanked on every pass because m_Account is reused.
					m_Account.Customer.CustomerAccount = "";
					m_Account.Customer.FirstName = "";
					m_Account.Customer.MiddleInitial = "";
					m_Account.Customer.LastName = "";
					m_Account.Customer.Street = "";
					m_Account.Customer.City = "";
					m_Account.Customer.State = "";
					m_Account.Customer.Country = "";
					m_Account.Customer.ZipCode = "";
					m_Account.Customer.Phone = "";
					m_Account.Customer.Fax = "";
					m_Account.Customer.CustomerClass = "";
					m_Account.Customer.UserDefined = "";

					// The text tests follow blanking these same fields just above, so the outcome
					// depends on Customer.ID. An ID of -1 becomes 0; any other ID stays as it is.
					if (string.IsNullOrEmpty(m_Account.Customer.City.Trim())
					   && string.IsNullOrEmpty(m_Account.Customer.Country.Trim())
					   && string.IsNullOrEmpty(m_Account.Customer.CustomerAccount.Trim())
					   && string.IsNullOrEmpty(m_Account.Customer.CustomerClass.Trim())
					   && string.IsNullOrEmpty(m_Account.Customer.Fax.Trim())
					   && string.IsNullOrEmpty(m_Account.Customer.FirstName.Trim())
					   && string.IsNullOrEmpty(m_Account.Customer.LastName.Trim())
					   && string.IsNullOrEmpty(m_Account.Customer.MiddleInitial.Trim())
					   && string.IsNullOrEmpty(m_Account.Customer.Phone.Trim())
					   && string.IsNullOrEmpty(m_Account.Customer.State.Trim())
					   && string.IsNullOrEmpty(m_Account.Customer.Street.Trim())
					   && string.IsNullOrEmpty(m_Account.Customer.UserDefined.Trim())
					   && string.IsNullOrEmpty(m_Account.Customer.ZipCode.Trim())
					   && m_Account.Customer.ID == -1)
					{
						m_Account.Customer.ID = 0;
					}

					Panel_Template = oPanelTemplate.ID;

					// A return of -1 counts as a failure and adds a grid row; any other value
					// counts as a success.
					if (gblWorkFlow.AddAccount(Panel_Template, m_Account) == -1)
					{
						System.Windows.Forms.Application.DoEvents();
						if (extensionId == 0)
						{
							extension = "";
						}
						else
						{
							extension = ((__UIWorkFlow.CAccountExtension)cmbAccountExtn.SelectedItem).Extension;
						}
						UpdateGrid(strAccNum, extension);
						lngTotAccountFails += 1;
					}
					else
					{
						lngTotAccountSuccess += 1;
					}
					// DoEvents on each pass lets the grid, progress bar and title repaint during a
					// long run. It also lets other queued UI events run inside the loop.
					System.Windows.Forms.Application.DoEvents();
				}


				if (m_PanelDetails != null)
				{
					gblWorkFlow.ReleasePanelDetails(m_PanelDetails);
					m_PanelDetails = null;
				}

				pgbAccount.Value = 0;
				// The second assignment overwrites the first, so the title ends by showing the
				// failure and success totals.
				this.Text = EDUIRes.ResourceStrings.LoadString("FRMACCCREATOR_HNDRED") + EDUIRes.ResourceStrings.LoadString("FRMACCCREATOR_PERC") + "  " + EDUIRes.ResourceStrings.LoadString("FRMACCCREATOR_COMPLT");
				this.Text = EDUIRes.ResourceStrings.LoadString("FRMACCCREATOR_TOTFAIL") + "     " + lngTotAccountFails + EDUIRes.ResourceStrings.LoadString("FRMACCCREATOR_TOTSUCC") + "    " + lngTotAccountSuccess;
				btnRefresh_Click(this, new System.EventArgs());

				Cursor.Current = System.Windows.Forms.Cursors.Default;
			}
			catch (System.Exception excep)
			{
				System.Windows.Forms.MessageBox.Show(excep.Message, "", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Asterisk);
				Cursor.Current = System.Windows.Forms.Cursors.Default;
			}
		}

		/// <summary>
		/// False when nothing is selected, because null is not a CDeviceDefinition. Every model
		/// branch reads this live, so it follows the current panel-type selection.
		/// </summary>
		private bool IsPDO2 => cboPanelTypes.SelectedItem is PanelDefinition2.CDeviceDefinition;

		private void chkShouldCreateInHex_CheckedChanged(System.Object eventSender, System.EventArgs eventArgs)
		{
			EnableDiableButtons();
		}

		private void cmbAccountExtn_SelectedIndexChanged(System.Object eventSender, System.EventArgs eventArgs)
		{
			EnableDiableButtons();
		}

		/// <summary>
		/// Any key other than backspace (char 8) is swallowed once the text is already longer than
		/// ten characters.
		/// </summary>
		private void txtAccountCount_KeyPress(System.Object eventSender, System.Windows.Forms.KeyPressEventArgs eventArgs)
		{
			if ((eventArgs.KeyChar != Strings.ChrW(8)))
			{
				if (Strings.Len(txtAccountCount.Text) > 10)
				{
					eventArgs.Handled = true;
				}
			}
		}

		/// <summary>
		/// F5 in the grid calls btnRefresh_Click.
		/// </summary>
		private void dgvAccounts_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
		{
			if (e.KeyCode == System.Windows.Forms.Keys.F5)
			{
				btnRefresh_Click(sender, e);

			}
		}
		/// <summary>
		/// Sets the title from the definition's Name and reloads templates by BaseObjectID, casting
		/// to whichever model IsPDO2 reports. It then revalidates, because reloading clears the
		/// template choice.
		/// </summary>
		private void cboPanelTypes_SelectedIndexChanged(System.Object sender, System.EventArgs e)
		{
			int intBaseObjID;
			if (IsPDO2)
			{
				var oCurrPanelDef = ((PanelDefinition2.CDeviceDefinition)cboPanelTypes.SelectedItem);
				this.Text = EDUIRes.ResourceStrings.LoadString("NEWACCNT_CREATE") + " " + oCurrPanelDef.Name + " " + EDUIRes.ResourceStrings.LoadString("NEWACCNT_ACCNT");
				intBaseObjID = oCurrPanelDef.BaseObjectID;
			}
			else
			{
				PanelDefinition.IPanelDefinition oCurrPanelDef = null;
				oCurrPanelDef = ((PanelDefinition.IPanelDefinition)cboPanelTypes.SelectedItem);
				this.Text = EDUIRes.ResourceStrings.LoadString("NEWACCNT_CREATE") + " " + oCurrPanelDef.Name + " " + EDUIRes.ResourceStrings.LoadString("NEWACCNT_ACCNT");
				intBaseObjID = oCurrPanelDef.BaseObjectID;
			}
			LoadPanelTemplates(intBaseObjID);
			EnableDiableButtons();
		}
	}
}
