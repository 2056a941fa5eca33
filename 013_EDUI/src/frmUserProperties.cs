/*
 * A form that edits one operator's account: user name, full name, description, password pair,
 * account flags and group membership. The constructor copies the operator's values into the
 * controls and splits the system's group list into a member list and an available list by matching
 * group IDs. Load then enables controls according to the logged-in operator's rights. Add and
 * Remove, or a double-click on a list, move a group object from one list to the other. OK
 * validates the inputs and writes them back onto the operator object, rebuilding its groups from
 * the member list; Cancel writes nothing back.
 */
namespace EDUI
{
	using CommonTools.Collections;
	using EDUIWorkflowInterfaces;
	using Microsoft.VisualBasic;
	using System;
	using System.Collections.Generic;
	using System.ComponentModel;
	using System.Drawing;
	using System.Windows.Forms;
	using __UIError;
	using __UIWorkFlow;

	public class frmUserProperties : Form
	{
		private IOperator m_Operator;
		/// <summary>
		/// Used both as the account workflow and, through its IWFSystem side, for localized
		/// strings, the group catalogue and the logged-in operator.
		/// </summary>
		private IPanelAccountWorkflow m_Workflow;
		internal Button btnHelp;
		/// <summary>
		/// Starts as the operator's own group collection; OK replaces it with a new collection
		/// built from the member list and assigns that back to the operator.
		/// </summary>
		private IUserGroups m_MemberOfGroups;
		private IContainer components;
		internal Label lblUserName;
		internal Label lblFullName;
		internal Label lblDescription;
		internal TextBox txtUserName;
		internal TextBox txtFullName;
		internal TextBox txtDescription;
		internal TextBox txtConfirmPassword;
		internal TextBox txtPassword;
		internal CheckBox chkCannotChange;
		internal CheckBox chkAccountDisabled;
		internal ListBox lstMemberOf;
		internal ListBox lstAvailableGroups;
		internal Button btnOk;
		internal Button btnCancel;
		internal Label lblConfirmPassword;
		internal Label lblPassword;
		internal Label lblMemberOf;
		internal Label lblAvailableGroups;
		internal Button btnRemove;
		internal Button btnAdd;

		public frmUserProperties(ref IOperator operatorItem, ref IPanelAccountWorkflow objWorkFlow)
		{
			this.Load += this.frmUserProperties_Load;
			this.InitializeComponent();
			this.m_Operator = operatorItem;
			this.m_Workflow = objWorkFlow;
			// Both checkboxes show the inverse of the stored flags, and OK inverts them again when
			// saving.
			this.chkAccountDisabled.Checked = !this.m_Operator.Active;
			this.chkCannotChange.Checked = !this.m_Operator.ChangePassword;
			this.txtUserName.Text = this.m_Operator.UserName;
			this.txtFullName.Text = this.m_Operator.OperatorName;
			this.txtDescription.Text = this.m_Operator.Description;
			// The stored password fills both boxes, so an untouched form passes OK's match check.
			this.txtPassword.Text = this.m_Operator.Password;
			this.txtConfirmPassword.Text = this.m_Operator.Password;
			IUserGroup group = null;
			this.m_MemberOfGroups = this.m_Operator.UserGroups;
			this.lstMemberOf.DisplayMember = "Name";
			this.lstAvailableGroups.DisplayMember = "Name";
			IWFSystem wfSystem = this.m_Workflow;
			if (wfSystem.UserGroups != null)
			{
				// Only groups in the system catalogue appear in either list. A group the operator
				// holds that is not in the catalogue is not shown, so OK drops it from the
				// operator. If the catalogue is null, both lists stay empty and OK refuses to
				// save.
				foreach (IUserGroup userGroup in (IEnumerable<IUserGroup>)wfSystem.UserGroups)
				{
					group = userGroup;
					bool isMember = false;
					if (this.m_MemberOfGroups != null)
					{
						foreach (IUserGroup memberGroup in (IEnumerable<IUserGroup>)this.m_MemberOfGroups)
						{
							// Matching is by ID, not by reference. If the operator's collection
							// holds the same ID twice, that group is added to the member list
							// twice.
							if (memberGroup.ID == group.ID)
							{
								isMember = true;
								this.lstMemberOf.Items.Add(group);
							}
						}
					}
					if (!isMember)
					{
						this.lstAvailableGroups.Items.Add(group);
					}
				}
			}
			this.lblUserName.Text = wfSystem.LoadString("2551");
			this.lblFullName.Text = wfSystem.LoadString("2552");
			this.lblDescription.Text = wfSystem.LoadString("2553");
			this.lblPassword.Text = wfSystem.LoadString("2562");
			this.lblConfirmPassword.Text = wfSystem.LoadString("2563");
			this.chkCannotChange.Text = wfSystem.LoadString("2564");
			this.chkAccountDisabled.Text = wfSystem.LoadString("2565");
			this.lblMemberOf.Text = wfSystem.LoadString("2566");
			this.lblAvailableGroups.Text = wfSystem.LoadString("2567");
			// The arrows point toward the target list: Add moves a group left into the member
			// list, and Remove moves it right into the available list. The ampersand sets the
			// keyboard accelerator.
			this.btnAdd.Text = "<< &" + wfSystem.LoadString("615");
			this.btnRemove.Text = "&" + wfSystem.LoadString("2557") + " >>";
			this.btnOk.Text = wfSystem.LoadString("1325");
			this.btnCancel.Text = wfSystem.LoadString("1327");
			// An ID of zero picks a different title, and ShowHTMLHelp picks the New Operator page
			// in the same case.
			if (this.m_Operator.ID == 0)
			{
				this.Text = wfSystem.LoadString("2526");
				return;
			}
			this.Text = wfSystem.LoadString("2527");
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && (this.components != null))
			{
				this.components.Dispose();
			}
			base.Dispose(disposing);
		}

		[System.Diagnostics.DebuggerStepThrough]
		private void InitializeComponent()
		{
			this.lblUserName = new System.Windows.Forms.Label();
			this.lblFullName = new System.Windows.Forms.Label();
			this.lblDescription = new System.Windows.Forms.Label();
			this.txtUserName = new System.Windows.Forms.TextBox();
			this.txtFullName = new System.Windows.Forms.TextBox();
			this.txtDescription = new System.Windows.Forms.TextBox();
			this.btnOk = new System.Windows.Forms.Button();
			this.btnCancel = new System.Windows.Forms.Button();
			this.txtConfirmPassword = new System.Windows.Forms.TextBox();
			this.txtPassword = new System.Windows.Forms.TextBox();
			this.lblConfirmPassword = new System.Windows.Forms.Label();
			this.lblPassword = new System.Windows.Forms.Label();
			this.chkCannotChange = new System.Windows.Forms.CheckBox();
			this.chkAccountDisabled = new System.Windows.Forms.CheckBox();
			this.lblMemberOf = new System.Windows.Forms.Label();
			this.lstMemberOf = new System.Windows.Forms.ListBox();
			this.lblAvailableGroups = new System.Windows.Forms.Label();
			this.lstAvailableGroups = new System.Windows.Forms.ListBox();
			this.btnRemove = new System.Windows.Forms.Button();
			this.btnAdd = new System.Windows.Forms.Button();
			this.btnHelp = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// lblUserName
			// 
			this.lblUserName.Location = new System.Drawing.Point(16, 16);
			this.lblUserName.Name = "lblUserName";
			this.lblUserName.Size = new System.Drawing.Size(144, 16);
			this.lblUserName.TabIndex = 0;
			this.lblUserName.Text = "Username:";
			// 
			// lblFullName
			// 
			this.lblFullName.Location = new System.Drawing.Point(16, 40);
			this.lblFullName.Name = "lblFullName";
			this.lblFullName.Size = new System.Drawing.Size(144, 16);
			this.lblFullName.TabIndex = 2;
			this.lblFullName.Text = "Full Name:";
			// 
			// lblDescription
			// 
			this.lblDescription.Location = new System.Drawing.Point(16, 64);
			this.lblDescription.Name = "lblDescription";
			this.lblDescription.Size = new System.Drawing.Size(144, 16);
			this.lblDescription.TabIndex = 4;
			this.lblDescription.Text = "Description:";
			// 
			// txtUserName
			// 
			this.txtUserName.Location = new System.Drawing.Point(168, 16);
			this.txtUserName.Name = "txtUserName";
			this.txtUserName.Size = new System.Drawing.Size(192, 21);
			this.txtUserName.TabIndex = 1;
			this.txtUserName.GotFocus += new System.EventHandler(this.txtUserName_GotFocus);
			this.txtUserName.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.txtUserName_KeyPress);
			// 
			// txtFullName
			// 
			this.txtFullName.Location = new System.Drawing.Point(168, 40);
			this.txtFullName.Name = "txtFullName";
			this.txtFullName.Size = new System.Drawing.Size(192, 21);
			this.txtFullName.TabIndex = 3;
			this.txtFullName.GotFocus += new System.EventHandler(this.txtFullName_GotFocus);
			// 
			// txtDescription
			// 
			this.txtDescription.Location = new System.Drawing.Point(168, 64);
			this.txtDescription.Multiline = true;
			this.txtDescription.Name = "txtDescription";
			this.txtDescription.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
			this.txtDescription.Size = new System.Drawing.Size(192, 48);
			this.txtDescription.TabIndex = 5;
			this.txtDescription.GotFocus += new System.EventHandler(this.txtDescription_GotFocus);
			// 
			// btnOk
			// 
			this.btnOk.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.btnOk.Location = new System.Drawing.Point(392, 16);
			this.btnOk.Name = "btnOk";
			this.btnOk.Size = new System.Drawing.Size(80, 24);
			this.btnOk.TabIndex = 18;
			this.btnOk.Text = "&OK";
			this.btnOk.Click += new System.EventHandler(this.btnOk_Click);
			// 
			// btnCancel
			// 
			this.btnCancel.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.btnCancel.Location = new System.Drawing.Point(392, 46);
			this.btnCancel.Name = "btnCancel";
			this.btnCancel.Size = new System.Drawing.Size(80, 24);
			this.btnCancel.TabIndex = 19;
			this.btnCancel.Text = "&Cancel";
			this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
			// 
			// txtConfirmPassword
			// 
			this.txtConfirmPassword.Location = new System.Drawing.Point(168, 144);
			this.txtConfirmPassword.Name = "txtConfirmPassword";
			this.txtConfirmPassword.PasswordChar = '*';
			this.txtConfirmPassword.Size = new System.Drawing.Size(192, 21);
			this.txtConfirmPassword.TabIndex = 9;
			this.txtConfirmPassword.UseSystemPasswordChar = true;
			this.txtConfirmPassword.GotFocus += new System.EventHandler(this.txtConfirmPassword_GotFocus);
			// 
			// txtPassword
			// 
			this.txtPassword.Location = new System.Drawing.Point(168, 120);
			this.txtPassword.Name = "txtPassword";
			this.txtPassword.PasswordChar = '*';
			this.txtPassword.Size = new System.Drawing.Size(192, 21);
			this.txtPassword.TabIndex = 7;
			this.txtPassword.UseSystemPasswordChar = true;
			this.txtPassword.GotFocus += new System.EventHandler(this.txtPassword_GotFocus);
			this.txtPassword.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.txtPassword_KeyPress);
			// 
			// lblConfirmPassword
			// 
			this.lblConfirmPassword.Location = new System.Drawing.Point(16, 144);
			this.lblConfirmPassword.Name = "lblConfirmPassword";
			this.lblConfirmPassword.Size = new System.Drawing.Size(144, 16);
			this.lblConfirmPassword.TabIndex = 8;
			this.lblConfirmPassword.Text = "Confirm Password:";
			// 
			// lblPassword
			// 
			this.lblPassword.Location = new System.Drawing.Point(16, 120);
			this.lblPassword.Name = "lblPassword";
			this.lblPassword.Size = new System.Drawing.Size(144, 16);
			this.lblPassword.TabIndex = 6;
			this.lblPassword.Text = "Password:";
			// 
			// chkCannotChange
			// 
			this.chkCannotChange.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.chkCannotChange.Location = new System.Drawing.Point(16, 176);
			this.chkCannotChange.Name = "chkCannotChange";
			this.chkCannotChange.Size = new System.Drawing.Size(344, 16);
			this.chkCannotChange.TabIndex = 10;
			this.chkCannotChange.Text = "User cannot change password";
			this.chkCannotChange.Visible = false;
			// 
			// chkAccountDisabled
			// 
			this.chkAccountDisabled.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.chkAccountDisabled.Location = new System.Drawing.Point(16, 200);
			this.chkAccountDisabled.Name = "chkAccountDisabled";
			this.chkAccountDisabled.Size = new System.Drawing.Size(344, 16);
			this.chkAccountDisabled.TabIndex = 11;
			this.chkAccountDisabled.Text = "Account Disabled";
			// 
			// lblMemberOf
			// 
			this.lblMemberOf.Location = new System.Drawing.Point(16, 232);
			this.lblMemberOf.Name = "lblMemberOf";
			this.lblMemberOf.Size = new System.Drawing.Size(168, 16);
			this.lblMemberOf.TabIndex = 12;
			this.lblMemberOf.Text = "User is a member of:";
			// 
			// lstMemberOf
			// 
			this.lstMemberOf.Location = new System.Drawing.Point(16, 256);
			this.lstMemberOf.Name = "lstMemberOf";
			this.lstMemberOf.Size = new System.Drawing.Size(168, 147);
			this.lstMemberOf.TabIndex = 13;
			this.lstMemberOf.DoubleClick += new System.EventHandler(this.lstMemberOf_DoubleClick);
			// 
			// lblAvailableGroups
			// 
			this.lblAvailableGroups.Location = new System.Drawing.Point(304, 232);
			this.lblAvailableGroups.Name = "lblAvailableGroups";
			this.lblAvailableGroups.Size = new System.Drawing.Size(168, 16);
			this.lblAvailableGroups.TabIndex = 16;
			this.lblAvailableGroups.Text = "Available Groups:";
			// 
			// lstAvailableGroups
			// 
			this.lstAvailableGroups.Location = new System.Drawing.Point(304, 256);
			this.lstAvailableGroups.Name = "lstAvailableGroups";
			this.lstAvailableGroups.Size = new System.Drawing.Size(168, 147);
			this.lstAvailableGroups.TabIndex = 17;
			this.lstAvailableGroups.DoubleClick += new System.EventHandler(this.lstAvailableGroups_DoubleClick);
			// 
			// btnRemove
			// 
			this.btnRemove.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.btnRemove.Location = new System.Drawing.Point(200, 320);
			this.btnRemove.Name = "btnRemove";
			this.btnRemove.Size = new System.Drawing.Size(88, 24);
			this.btnRemove.TabIndex = 15;
			this.btnRemove.Text = "&Remove >>";
			this.btnRemove.Click += new System.EventHandler(this.btnRemove_Click);
			// 
			// btnAdd
			// 
			this.btnAdd.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.btnAdd.Location = new System.Drawing.Point(200, 280);
			this.btnAdd.Name = "btnAdd";
			this.btnAdd.Size = new System.Drawing.Size(88, 24);
			this.btnAdd.TabIndex = 14;
			this.btnAdd.Text = "<< &Add";
			this.btnAdd.Click += new System.EventHandler(this.btnAdd_Click);
			// 
			// btnHelp
			// 
			this.btnHelp.Location = new System.Drawing.Point(392, 76);
			this.btnHelp.Name = "btnHelp";
			this.btnHelp.Size = new System.Drawing.Size(80, 24);
			this.btnHelp.TabIndex = 20;
			this.btnHelp.Tag = "EDUI\\Ancillary Items\\Edit Operator.htm";
			this.btnHelp.Text = "Help";
			this.btnHelp.UseVisualStyleBackColor = true;
			this.btnHelp.Click += new System.EventHandler(this.btnHelp_Click);
			// 
			// frmUserProperties
			// 
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
			this.ClientSize = new System.Drawing.Size(498, 423);
			this.Controls.Add(this.btnHelp);
			this.Controls.Add(this.btnRemove);
			this.Controls.Add(this.btnAdd);
			this.Controls.Add(this.lstAvailableGroups);
			this.Controls.Add(this.lblAvailableGroups);
			this.Controls.Add(this.lstMemberOf);
			this.Controls.Add(this.lblMemberOf);
			this.Controls.Add(this.chkAccountDisabled);
			this.Controls.Add(this.chkCannotChange);
			this.Controls.Add(this.txtConfirmPassword);
			this.Controls.Add(this.txtPassword);
			this.Controls.Add(this.lblConfirmPassword);
			this.Controls.Add(this.lblPassword);
			this.Controls.Add(this.btnCancel);
			this.Controls.Add(this.btnOk);
			this.Controls.Add(this.txtDescription);
			this.Controls.Add(this.txtFullName);
			this.Controls.Add(this.txtUserName);
			this.Controls.Add(this.lblDescription);
			this.Controls.Add(this.lblFullName);
			this.Controls.Add(this.lblUserName);
			this.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "frmUserProperties";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "User Properties";
			this.ResumeLayout(false);
			this.PerformLayout();
		}

		private void btnCancel_Click(object sender, EventArgs e)
		{
			this.DialogResult = DialogResult.Cancel;
		}

		/// <summary>
		/// Checks run in this order and stop at the first failure: user name, full name, password
		/// match, then at least one group. Operator fields are written only after every check
		/// passes, so a rejected OK leaves the operator as it was.
		/// </summary>
		private void btnOk_Click(object sender, EventArgs e)
		{
			IWFSystem wfSystem = this.m_Workflow;
			if (string.IsNullOrEmpty(this.txtUserName.Text.Trim()))
			{
				MessageBox.Show(wfSystem.LoadString("2530"), this.Text, MessageBoxButtons.OK, MessageBoxIcon.Hand);
				this.txtUserName.Focus();
				return;
			}
			if (string.IsNullOrEmpty(this.txtFullName.Text.Trim()))
			{
				MessageBox.Show(wfSystem.LoadString("2531"), this.Text, MessageBoxButtons.OK, MessageBoxIcon.Hand);
				this.txtFullName.Focus();
				return;
			}
			// The passwords are compared exactly and stored untrimmed, unlike the name and
			// description fields.
			if (this.txtPassword.Text != this.txtConfirmPassword.Text)
			{
				MessageBox.Show(wfSystem.LoadString("2524"), wfSystem.LoadString("2525"), MessageBoxButtons.OK, MessageBoxIcon.Hand);
				this.txtPassword.Focus();
				return;
			}
			if (this.lstMemberOf.Items.Count < 1)
			{
				MessageBox.Show(wfSystem.LoadString("2529"), this.Text, MessageBoxButtons.OK, MessageBoxIcon.Hand);
				return;
			}
			this.m_Operator.Active = !this.chkAccountDisabled.Checked;
			this.m_Operator.ChangePassword = !this.chkCannotChange.Checked;
			this.m_Operator.Description = this.txtDescription.Text.Trim();
			this.m_Operator.OperatorName = this.txtFullName.Text.Trim();
			this.m_Operator.Password = this.txtPassword.Text;
			this.m_Operator.UserName = this.txtUserName.Text.Trim();
			this.m_MemberOfGroups = new CUserGroups();
			IUserGroup group = null;
			for (int index = 0; index <= this.lstMemberOf.Items.Count - 1; index++)
			{
				group = (IUserGroup)this.lstMemberOf.Items[index];
				this.m_MemberOfGroups.Add(group);
			}
			this.m_Operator.UserGroups = this.m_MemberOfGroups;
			// Setting DialogResult is what ends the dialog when it is shown with ShowDialog.
			this.DialogResult = DialogResult.OK;
		}

		private void txtUserName_GotFocus(object sender, EventArgs e)
		{
			this.txtUserName.SelectAll();
		}

		private void txtFullName_GotFocus(object sender, EventArgs e)
		{
			this.txtFullName.SelectAll();
		}

		private void txtDescription_GotFocus(object sender, EventArgs e)
		{
			this.txtDescription.SelectAll();
		}

		private void txtPassword_GotFocus(object sender, EventArgs e)
		{
			this.txtPassword.SelectAll();
		}

		private void txtConfirmPassword_GotFocus(object sender, EventArgs e)
		{
			this.txtConfirmPassword.SelectAll();
		}

		/// <summary>
		/// Moves the single selected group to the member list. Removing it from the available list
		/// keeps each group in exactly one list. The empty-selection message appears even when Load
		/// left the button disabled.
		/// </summary>
		private void btnAdd_Click(object sender, EventArgs e)
		{
			if (this.lstAvailableGroups.SelectedItems.Count <= 0)
			{
				MessageBox.Show(this.m_Workflow.LoadString("2522"), this.Text, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
				return;
			}
			// Also guards the double-click path, which calls this handler directly without going
			// through the button.
			if (this.btnAdd.Enabled)
			{
				this.lstMemberOf.Items.Add(this.lstAvailableGroups.SelectedItem);
				this.lstAvailableGroups.Items.RemoveAt(this.lstAvailableGroups.SelectedIndex);
			}
		}

		private void btnRemove_Click(object sender, EventArgs e)
		{
			if (this.lstMemberOf.SelectedItems.Count <= 0)
			{
				MessageBox.Show(this.m_Workflow.LoadString("2519"), this.Text, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
				return;
			}
			if (this.btnRemove.Enabled)
			{
				this.lstAvailableGroups.Items.Add(this.lstMemberOf.SelectedItem);
				this.lstMemberOf.Items.RemoveAt(this.lstMemberOf.SelectedIndex);
			}
		}

		private void lstAvailableGroups_DoubleClick(object sender, EventArgs e)
		{
			this.btnAdd_Click(sender, e);
		}

		private void lstMemberOf_DoubleClick(object sender, EventArgs e)
		{
			this.btnRemove_Click(sender, e);
		}

		/// <summary>
		/// Rejects a keystroke whose character code is 39 or 22 by setting Handled, so the box
		/// never receives it. A character with code zero is rejected too. Every other key passes
		/// through.
		/// </summary>
		private void txtUserName_KeyPress(object sender, KeyPressEventArgs e)
		{
			int keyCode = Strings.Asc(e.KeyChar);
			if (keyCode == 39 | keyCode == 22)
			{
				keyCode = 0;
			}
			if (keyCode == 0)
			{
				e.Handled = true;
			}
		}

		/// <summary>
		/// Same filter as the user-name box, but only code 39 is rejected here.
		/// </summary>
		private void txtPassword_KeyPress(object sender, KeyPressEventArgs e)
		{
			int keyCode = Strings.Asc(e.KeyChar);
			if (keyCode == 39)
			{
				keyCode = 0;
			}
			if (keyCode == 0)
			{
				e.Handled = true;
			}
		}

		/// <summary>
		/// Every control listed first starts disabled and is re-enabled by rights. When editing
		/// oneself, right "1" opens all of them. With only "11", user name and full name open, and
		/// the password pair opens only if the account may change its password. Editing another
		/// operator needs "1". Description is not disabled by the first block, so it keeps its
		/// designer state unless a branch sets it.
		/// </summary>
		private void frmUserProperties_Load(object sender, EventArgs e)
		{
			IWFSystem wfSystem = this.m_Workflow;
			this.txtUserName.Enabled = false;
			this.txtFullName.Enabled = false;
			this.lstMemberOf.Enabled = false;
			this.lstAvailableGroups.Enabled = false;
			this.btnAdd.Enabled = false;
			this.btnRemove.Enabled = false;
			this.chkAccountDisabled.Enabled = false;
			this.chkCannotChange.Enabled = false;
			this.txtPassword.Enabled = false;
			this.txtConfirmPassword.Enabled = false;
			// The operator's rights are looked up again for each test. Self-edit is detected by
			// ID, so a new operator with ID zero counts as self only if the logged-in operator
			// also has ID zero.
			if (wfSystem.GetLoginOperator().ID == this.m_Operator.ID)
			{
				if (wfSystem.GetLoginOperator().UserRights.Contains("1"))
				{
					this.txtUserName.Enabled = true;
					this.txtFullName.Enabled = true;
					this.lstMemberOf.Enabled = true;
					this.lstAvailableGroups.Enabled = true;
					this.btnAdd.Enabled = true;
					this.btnRemove.Enabled = true;
					this.chkAccountDisabled.Enabled = true;
					this.chkCannotChange.Enabled = true;
					this.txtPassword.Enabled = true;
					this.txtConfirmPassword.Enabled = true;
					return;
				}
				if (wfSystem.GetLoginOperator().UserRights.Contains("11"))
				{
					this.txtUserName.Enabled = true;
					this.txtFullName.Enabled = true;
					// Load runs after the constructor, so this checkbox still holds the stored
					// "cannot change" flag and the user cannot have edited it yet.
					if (!this.chkCannotChange.Checked)
					{
						this.txtPassword.Enabled = true;
						this.txtConfirmPassword.Enabled = true;
						return;
					}
				}
			}
			else if (wfSystem.GetLoginOperator().UserRights.Contains("1"))
			{
				this.txtUserName.Enabled = true;
				this.txtDescription.Enabled = true;
				this.txtFullName.Enabled = true;
				this.lstMemberOf.Enabled = true;
				this.lstAvailableGroups.Enabled = true;
				this.btnAdd.Enabled = true;
				this.btnRemove.Enabled = true;
				this.chkAccountDisabled.Enabled = true;
				this.chkCannotChange.Enabled = true;
				this.txtPassword.Enabled = true;
				this.txtConfirmPassword.Enabled = true;
			}
		}

		private void btnHelp_Click(object sender, EventArgs e)
		{
			this.ShowHTMLHelp(this, ((Button)sender).Tag.ToString());
		}

		/// <summary>
		/// Any exception raised while showing help is reported as a recoverable message and is not
		/// rethrown.
		/// </summary>
		public void ShowHTMLHelp(Control Control, string HelpID)
		{
			try
			{
				// A new operator, with ID zero, always gets the New Operator page, whatever HelpID
				// the caller passes.
				if (this.m_Operator.ID == 0)
				{
					HelpID = "EDUI\\Ancillary Items\\New Operator.htm";
				}
				Help.ShowHelp(Control, modMain.objUIHelp.UIFileName, HelpID);
			}
			catch (Exception exception)
			{
				new CError().DisplayMessageOnly(exception, ErrorStatus.Recoverable, ErrorSkip.Skip, DisplayButtons.IgnoreRetry,
				    MessageBoxType.Exclamation, DefaultButton.Button1, MessageAlignment.Right);
			}
		}
	}
}
