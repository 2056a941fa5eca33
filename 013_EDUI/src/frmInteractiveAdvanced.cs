using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Windows.Forms;
using EDUIWorkflowInterfaces;

namespace EDUI
{
	[DesignerGenerated()]
	public class frmInteractiveAdvanced : Form
	{
		private EDUIWorkflowInterfaces.IPanelAccount m_Account;
		private EDUIWorkflowInterfaces.IPanelAccountWorkflow m_Workflow;
		private BridaFen.Enterprise.Downloader.Panels.Session.CPanelSessionSettings m_SessionSettings;
		protected bool m_OEMMismatch;
		private RemotingJobServer.JobDetail[] m_jobDetails = new RemotingJobServer.JobDetail[0];

		public frmInteractiveAdvanced(EDUIWorkflowInterfaces.IPanelAccount panelAccount, ref BridaFen.Enterprise.Downloader.Panels.Session.CPanelSessionSettings pss)
		{
			
			FormClosing += frmInteractiveAdvanced_FormClosing;
			
			InitializeComponent();

			
			Font = SystemFonts.MessageBoxFont;
			

			m_Account = panelAccount;
			m_SessionSettings = pss;

			// An OEM mismatch turns off every account, code and OEM action, leaving only the panel
			// time.
			if (((m_Account != null) && (m_Account.OemResult) == EDUIWorkflowInterfaces.PANEL_OEM_RESULT._OEM_MISMATCH))
			{
				m_OEMMismatch = true;
			}

			chkSetPanelTime.Text = EDUIRes.ResourceStrings.LoadString("FRMJOBSETTING_SETPTIME");
			chkChangeAccount.Text = EDUIRes.ResourceStrings.LoadString("FRMJOBSETTING_CHNGPANACC");

			// Each text box starts disabled and is enabled only by ticking its check box.
			if (!m_OEMMismatch)
			{
				txtChangeAccount.Enabled = false;
			}
			else
			{
				chkChangeAccount.Enabled = false;
				txtChangeAccount.Enabled = false;
			}
			chkChangeDealerCode.Text = EDUIRes.ResourceStrings.LoadString("FRMJOBSETTING_CHNGDEALCODE");

			if (!m_OEMMismatch)
			{
				txtChangeDealerCode.Enabled = false;
			}
			else
			{
				chkChangeDealerCode.Enabled = false;
				txtChangeDealerCode.Enabled = false;
			}
			chkChangeDLCode.Text = EDUIRes.ResourceStrings.LoadString("FRMJOBSETTING_CHNGDLCODE");

			if (!m_OEMMismatch)
				txtChangeDLCode.Enabled = false;
			else
			{
				chkChangeDLCode.Enabled = false;
				txtChangeDLCode.Enabled = false;
			}

			lblTimeOfDayOffset.Text = EDUIRes.ResourceStrings.LoadString("FRMJOBSETTING_DAYOFFSET");

			if (!m_OEMMismatch)
			{
				// The XR150 ATS panel type does not offer setting or clearing the OEM code.
				if (m_Account.Panel.Type.ID == modPanelDefinitions.PANELID.XR150_ATS)
				{
					chkSetOEM.Enabled = false;
					chkClearOEM.Enabled = false;
				}
				else
				{
					chkSetOEM.Text = EDUIRes.ResourceStrings.LoadString("FRMJOBSETTING_SETOEMCODE");
					chkClearOEM.Text = EDUIRes.ResourceStrings.LoadString("FRMJOBSETTING_CLROEMCODE");
				}

			}
			else
			{
				chkSetOEM.Enabled = false;
				chkClearOEM.Enabled = false;
			}

			m_Workflow = __UIWorkFlow.__UIWorkFlow.Instance;
			// Panel types with no dealer code alias can neither change the dealer code nor set or
			// clear the OEM code.
			if (m_Workflow.PropertyAliases[EDUIWorkflowInterfaces.PROPERTY_ALIAS.DEALER_CODE, m_Account.Panel.Type] == null)
			{
				chkChangeDealerCode.Enabled = false;
				txtChangeDealerCode.Enabled = false;
				chkSetOEM.Enabled = false;
				chkClearOEM.Enabled = false;
			}
			
			string strPropId = null;
			// Users with the Install right may only set the panel time; every code and OEM change
			// is turned off for them. With an OEM mismatch these controls are already off.
			if (m_OEMMismatch == false && m_Workflow.GetLoginOperator().UserRights.Contains(((int) UserRole.Install).ToString()))
			{
				chkChangeAccount.Enabled = false;
				txtChangeAccount.Enabled = false;
				chkChangeDealerCode.Enabled = false;
				txtChangeDealerCode.Enabled = false;
				chkChangeDLCode.Enabled = false;
				txtChangeDLCode.Enabled = false;
				chkSetOEM.Enabled = false;
				chkClearOEM.Enabled = false;
			}
			
			bool blDynaDecide = false;
			if (modMain.gbl_Communicator != null && modMain.gbl_Communicator.ConnectionType == BridaFen.Enterprise.Downloader.Communications.CONNECTION_TYPE.ATS)
			{
				blDynaDecide = true;
			}
			strPropId = m_Workflow.PropertyAliases[EDUIWorkflowInterfaces.PROPERTY_ALIAS.PANEL_ACCOUNT, m_Account.Panel.Type].PropID;
			SetCellValidation(txtChangeAccount, strPropId);
			// On an ATS connection the account number lives on the first XRG ATS module, so its
			// property replaces the panel property set just above; SetCellValidation then has run
			// twice on the box and its handlers are attached twice.
			if (blDynaDecide && m_Account.Panel.SubDevices != null)
			{
				for (int i = 0; i <= m_Account.Panel.SubDevices.Count - 1; i++)
				{
					EDUIWorkflowInterfaces.IDevice subDevice = m_Account.Panel.SubDevices[i];
					if (subDevice.Type.ID == modPanelDefinitions.PANELID.XRG_ATS_MODULE)
					{
						strPropId = string.Format("{0}.4090.4080", subDevice.FullObjectID);
						SetCellValidation(txtChangeAccount, strPropId);
						break;
					}
				}
			}
			strPropId = m_Workflow.PropertyAliases[EDUIWorkflowInterfaces.PROPERTY_ALIAS.PANELDLCODE_ACCESSCODE, m_Account.Panel.Type].PropID;
			SetCellValidation(txtChangeDLCode, strPropId);

			if (m_OEMMismatch)
			{
				chkChangeDLCode.Enabled = false;
				txtChangeDLCode.Enabled = false;
			}

			if (m_Workflow.PropertyAliases[EDUIWorkflowInterfaces.PROPERTY_ALIAS.DEALER_CODE, m_Account.Panel.Type] != null)
			{
				strPropId = m_Workflow.PropertyAliases[EDUIWorkflowInterfaces.PROPERTY_ALIAS.DEALER_CODE, m_Account.Panel.Type].PropID;
				SetCellValidation(txtChangeDealerCode, strPropId);
			}

			if (m_OEMMismatch)
			{
				chkChangeDealerCode.Enabled = false;
				txtChangeDealerCode.Enabled = false;
			}
		}

		public RemotingJobServer.JobDetail[] JobDetails
		{
			get
			{
				return m_jobDetails;
			}
			set
			{
				m_jobDetails = value;
			}
		}

		public BridaFen.Enterprise.Downloader.Panels.Session.CPanelSessionSettings PanelSessionSettings
		{
			get
			{
				return m_SessionSettings;
			}
		}

		private void SetCellValidation(Control c, string propId)
		{
			PanelDefinition.IRestriction restrictions = null;
			PanelDefinition.IStringPattern stringRestr = null;
			
			PanelDefinition.IObjectInstance obj = null;
			
			obj = m_Account.Panel.PanelDetails[propId];
			if (obj == null)
			{
				// Properties of a sub-device are stored under that device, whose full object ID
				// prefixes the property ID, so only matching devices are searched.
				foreach (EDUIWorkflowInterfaces.IDevice subDevice in m_Account.Panel.SubDevices)
				{
					if (propId.StartsWith(subDevice.FullObjectID))
					{
						obj = subDevice.Details[propId];
						if (obj != null)
						{
							break;
						}
					}
				}
			}
			
			// The found object is kept in Tag so the Validating and KeyPress handlers can reach
			// its restrictions and type without looking it up again.
			c.Tag = obj;
			
			// Assumes a property was found for propId; if neither the panel nor a sub-device has
			// it, obj is null here and this line throws.
			restrictions = obj.Restrictions.Restriction;
			if (restrictions != null && restrictions.Type == PanelDefinition.RESTRICTION_TYPE.RESTRICTION_PATTERN)
			{
				stringRestr = (PanelDefinition.IStringPattern) restrictions;
				if (c is TextBox)
				{
					TextBox txt = (TextBox) c;
					// A string pattern's maximum length becomes the text box limit, so longer
					// input cannot be typed.
					txt.MaxLength = stringRestr.maxLength;
				}
			}
			
			c.Validating += control_Validating;
			
			c.Validated += control_Validated;
			c.KeyPress += control_KeyPress;
		}

		/// <summary>
		/// Called on closing so the handlers added in SetCellValidation stop holding this form.
		/// </summary>
		private void RemoveAllHandlers()
		{
			txtChangeAccount.Validating -= control_Validating;
			txtChangeAccount.Validated -= control_Validated;
			txtChangeAccount.KeyPress -= control_KeyPress;
			
			txtChangeDLCode.Validating -= control_Validating;
			txtChangeDLCode.Validated -= control_Validated;
			txtChangeDLCode.KeyPress -= control_KeyPress;
			
			txtChangeDealerCode.Validating -= control_Validating;
			txtChangeDealerCode.Validated -= control_Validated;
			txtChangeDealerCode.KeyPress -= control_KeyPress;
		}

		private void control_Validating(object sender, CancelEventArgs e)
		{
			Control c = (Control) sender;
			
			PanelDefinition.IObjectInstance obj = (PanelDefinition.IObjectInstance) c.Tag;
			// Focus is held only when the text fails validation and is not blank; an empty box may
			// always be left, and btnOK treats empty text as "no change".
			if (obj != null && obj.IsSimple && ValidateJobAction(c) == false)
			{
				if (c.Text.Trim().Length > 0)
				{
					e.Cancel = true;
				}
			}
		}

		private void control_Validated(object sender, EventArgs e)
		{
		}

		private void control_KeyPress(object sender, KeyPressEventArgs e)
		{
			Control c = (Control) sender;
			if (c.Tag != null)
			{
				PanelDefinition.IObjectInstance obj = (PanelDefinition.IObjectInstance) c.Tag;
				
				// Control characters such as backspace are always let through; other keys are
				// dropped when the string pattern rejects them.
				if (!char.IsControl(e.KeyChar) && !ValidateObjectKeyChar(obj, e.KeyChar))
				{
					e.Handled = true;
				}
			}
		}

		private bool ValidateJobAction(Control c)
		{
			PanelDefinition.IObjectInstance obj = null;
			object value = null;
			object point = null;
			
			PanelDefinition.IPanelInstance pnl = null;
			
			bool isvalid = false;
			
			obj = (PanelDefinition.IObjectInstance) c.Tag;
			pnl = (PanelDefinition.IPanelInstance) obj.Root;
			value = c.Text;
			
			if (obj.Validate(PanelDefinition.CSimpleDataType.CastValue(value, obj.DataType)))
			{
				
				// Must perform data type specific validation e.g. min and max range checks for integers.
				
				point = obj.Value;
				obj.StringValue = value.ToString();
				
				if (Validation.PanelValidation.Validate(obj, pnl, true))
				{
					isvalid = true;
				}
				else
				{
					if (c is TextBox)
					{
						((TextBox) c).SelectAll();
					}
				}
				
				// Restored whether or not PanelValidation passed, so a rejected entry leaves the
				// object exactly as it was.
				obj.Value = point;
			}
			else
			{
				if (obj != null)
				{
					if (value == null || string.IsNullOrEmpty(value.ToString()))
					{
						value = "<Nothing>";
					}
					MessageBox.Show(string.Format(EDUIRes.ResourceStrings.LoadString("FRMJOBSETTING_INVVAL") + " {0} : {1}", obj.FullName, value.ToString()), "", MessageBoxButtons.OK, MessageBoxIcon.Error);
				}
				if (c is TextBox)
				{
					((TextBox) c).SelectAll();
				}
			}
			
			return isvalid;
		}

		/// <summary>
		/// Only string patterns restrict single keys; any other restriction type, or none, accepts
		/// every character.
		/// </summary>
		protected bool ValidateObjectKeyChar(PanelDefinition.IObjectInstance obj, char keyChar)
		{
			PanelDefinition.IValueRestrictions restrictions = null;
			
			
			if (obj.Restrictions != null)
			{
				restrictions = obj.Restrictions;
				switch (restrictions.Restriction.Type)
				{
					case PanelDefinition.RESTRICTION_TYPE.RESTRICTION_PATTERN:
						PanelDefinition.IStringPattern pattern = (PanelDefinition.IStringPattern) restrictions.Restriction;
						return pattern.ValidateChar(keyChar);
						
					default:
						break;
				}
				return true;
			}
			return true;
		}

		/// <summary>
		/// Unticking clears the box, and because btnOK acts on every non-empty box, that cancels
		/// the change.
		/// </summary>
		private void chkChangeAccount_CheckedChanged(object sender, EventArgs e)
		{
			txtChangeAccount.Enabled = chkChangeAccount.Checked;
			if (!txtChangeAccount.Enabled)
			{
				txtChangeAccount.Text = "";
			}
		}

		private void chkChangeDLCode_CheckedChanged(object sender, EventArgs e)
		{
			txtChangeDLCode.Enabled = chkChangeDLCode.Checked;
			if (!txtChangeDLCode.Enabled)
			{
				txtChangeDLCode.Text = "";
			}
		}

		private void chkChangeDealerCode_CheckedChanged(object sender, EventArgs e)
		{
			txtChangeDealerCode.Enabled = chkChangeDealerCode.Checked;
			if (!txtChangeDealerCode.Enabled)
			{
				txtChangeDealerCode.Text = "";
			}
		}

		/// <summary>
		/// Setting and clearing the OEM code exclude each other; ticking one unticks the other.
		/// </summary>
		private void chkSetOEM_CheckedChanged(object sender, EventArgs e)
		{
			if (chkSetOEM.Checked)
			{
				chkClearOEM.Checked = false;
			}
		}

		private void chkClearOEM_CheckedChanged(object sender, EventArgs e)
		{
			if (chkClearOEM.Checked)
			{
				chkSetOEM.Checked = false;
			}
		}

		private void frmInteractiveAdvanced_FormClosing(object sender, FormClosingEventArgs e)
		{
			RemoveAllHandlers();
		}

		/// <summary>
		/// Builds one job detail per non-empty entry, keyed by text box name so each action occurs
		/// at most once, and writes the matching values into the shared session settings.
		/// </summary>
		private void btnOK_Click(object sender, EventArgs e)
		{
			Dictionary<string, tempJobDetail> details = new Dictionary<string, tempJobDetail>();
			tempJobDetail d = new tempJobDetail();
			
			bool blOEM = false;
			
			if (!string.IsNullOrEmpty(txtChangeAccount.Text))
			{
				// A duplicate account number stops the whole OK before anything is recorded.
				if (!AccountNumIsUnique(txtChangeAccount.Text, m_Account.AccountExtension.Extension, m_Account))
				{
					MessageBox.Show(EDUIRes.ResourceStrings.LoadString("PANELEDTCTRL_ACCTALREADYEXISTS"), "EDUI", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
					return;
				}
				
				d = new tempJobDetail();
				PanelDefinition.IObjectInstance obj = txtChangeAccount.Tag as PanelDefinition.IObjectInstance;
				d.FullObjectID = m_Workflow.PropertyAliases[EDUIWorkflowInterfaces.PROPERTY_ALIAS.PANEL_ACCOUNT, m_Account.Panel.Type].PropID;
				
				if (obj != null)
				{
					d.FullObjectID = obj.FullObjectID;
				}
				// The new account number is only written to the database, while the dealer and
				// download codes are also sent to the panel.
				d.Action = RemotingJobServer.PROPERTYACTION.DATABASE_ONLY;
				d.Value = txtChangeAccount.Text;
				
				if (!details.ContainsKey("txtChangeAccount"))
				{
					details.Add("txtChangeAccount", d);
				}
				else
				{
					details["txtChangeAccount"] = d;
				}
				m_SessionSettings.NewPanelAccount = txtChangeAccount.Text;
			}
			
			if (!string.IsNullOrEmpty(txtChangeDealerCode.Text))
			{
				d = new tempJobDetail();
				d.FullObjectID = m_Workflow.PropertyAliases[EDUIWorkflowInterfaces.PROPERTY_ALIAS.DEALER_CODE, m_Account.Panel.Type].PropID;
				d.Action = RemotingJobServer.PROPERTYACTION.DOWNLOAD_THIS_DB;
				d.Value = txtChangeDealerCode.Text;
				
				if (!details.ContainsKey("txtChangeDealerCode"))
				{
					details.Add("txtChangeDealerCode", d);
				}
				else
				{
					details["txtChangeDealerCode"] = d;
				}
				m_SessionSettings.NewDealerCode = txtChangeDealerCode.Text;
			}
			
			if (!string.IsNullOrEmpty(txtChangeDLCode.Text))
			{
				d = new tempJobDetail();
				d.FullObjectID = m_Workflow.PropertyAliases[EDUIWorkflowInterfaces.PROPERTY_ALIAS.PANELDLCODE_ACCESSCODE, m_Account.Panel.Type].PropID;
				d.Action = RemotingJobServer.PROPERTYACTION.DOWNLOAD_THIS_DB;
				d.Value = txtChangeDLCode.Text;
				
				if (!details.ContainsKey("txtChangeDLCode"))
				{
					details.Add("txtChangeDLCode", d);
				}
				else
				{
					details["txtChangeDLCode"] = d;
				}
				m_SessionSettings.NewPanelAccessCode = txtChangeDLCode.Text;
			}
			if (chkSetPanelTime.Checked)
			{
				blOEM = true;
				m_SessionSettings.SetCurrentTime = chkSetPanelTime.Checked;
				// The offset box is limited to -3 through 3, so for example -2 is stored as
				// TimeZone -2.
				m_SessionSettings.TimeZone = Convert.ToInt32(numTimeOfDayOffset.Value);
			}
			
			if (chkSetOEM.Checked)
			{
				blOEM = true;
				m_SessionSettings.SetClearOEMCode = BridaFen.Enterprise.Downloader.Panels.Session.OEMSETCLEAR.SETOEMCODE;
				// Setting uses the installed OEM codes, while clearing sends 0.
				m_SessionSettings.DownloadableOEMCode = PanelEditControl.GetInstalledOEMCodes();
			}
			else if (chkClearOEM.Checked)
			{
				blOEM = true;
				m_SessionSettings.SetClearOEMCode = BridaFen.Enterprise.Downloader.Panels.Session.OEMSETCLEAR.CLEAROEMCODE;
				m_SessionSettings.DownloadableOEMCode = 0;
			}
			else
			{
				m_SessionSettings.SetClearOEMCode = BridaFen.Enterprise.Downloader.Panels.Session.OEMSETCLEAR.NEITHER;
			}
			// Setting the time or the OEM code alone yields no property entries, so one read-only
			// account entry is added so that the job still carries at least one detail and is run
			// against this panel.
			if (blOEM && details.Count == 0)
			{
				d = new tempJobDetail();
				d.FullObjectID = m_Workflow.PropertyAliases[EDUIWorkflowInterfaces.PROPERTY_ALIAS.PANEL_ACCOUNT, m_Account.Panel.Type].PropID;
				d.Action = RemotingJobServer.PROPERTYACTION.READONLY;
				
				if (!details.ContainsKey("txtChangeAccount"))
				{
					details.Add("txtChangeAccount", d);
				}
				else
				{
					details["txtChangeAccount"] = d;
				}
			}
			
			// Checked after the session settings have already been updated, so cancelling here
			// still leaves those new values in the shared settings.
			if (modMain.gbl_Communicator == null || modMain.gbl_Communicator.CommunicatorInfo.State != E4CommServer.COMMUNICATOR_STATE.CONNECTED)
			{
				MessageBox.Show(EDUIRes.ResourceStrings.LoadString("PANELEDTCTRL_CONNECTTOPANEL"), "EDUI", MessageBoxButtons.OK, MessageBoxIcon.Information);
				return;
			}
			
			m_jobDetails = GetSafeArrayFromDetails(details);
			
			DialogResult = System.Windows.Forms.DialogResult.OK;
			Close();
		}

		/// <summary>
		/// Copies the entries into the array the job server takes; the order follows the
		/// dictionary's enumeration.
		/// </summary>
		private RemotingJobServer.JobDetail[] GetSafeArrayFromDetails(Dictionary<string, tempJobDetail> details)
		{
			RemotingJobServer.JobDetail[] jd = null;
			int i = 0;
			
			jd = new RemotingJobServer.JobDetail[details.Count];
			
			foreach (KeyValuePair<string, tempJobDetail> kvp in details)
			{
				jd[i] = new RemotingJobServer.JobDetail();
				jd[i].id = kvp.Value.FullObjectID;
				jd[i].action = Convert.ToByte(kvp.Value.Action);
				jd[i].value = kvp.Value.Value;
				i += 1;
			}
			return jd;
		}

		/// <summary>
		/// Returns false when another panel already uses this account number with the same
		/// extension and panel type; a match on the account's own panel does not count. The
		/// comparison ignores case.
		/// </summary>
		private bool AccountNumIsUnique(string strAcnt, string strExt, EDUIWorkflowInterfaces.IPanelAccount oAccount)
		{
			EDUIWorkflowInterfaces.IPanelAccounts accounts = null;
			__UIWorkFlow.CSearchCriteria searchCriteria = new __UIWorkFlow.CSearchCriteria();
			
			accounts = new __UIWorkFlow.CPanelAccounts();
			
			// Filter, LookFor and SearchIDs are parallel comma lists and must keep the same field
			// order: extension, account number, panel type.
			searchCriteria.Filter = "Account Extension,Account Number,Panel Type,";
			searchCriteria.LookFor = strExt.ToUpper() + "," + strAcnt.ToUpper() + "," + oAccount.Panel.Type.Name + ",";
			searchCriteria.MaxRecords = 20000;
			searchCriteria.SearchIDs = ((int) EDUIWorkflowInterfaces.ACCOUNT_FIELD.EXTENSION) + "," + ((int) EDUIWorkflowInterfaces.ACCOUNT_FIELD.ACCOUNT_NUMBER) + "," + ((int) EDUIWorkflowInterfaces.ACCOUNT_FIELD.PANEL_TYPE) + ",";
			
			modMain.gbl_Workflow.SearchAccounts(out accounts, searchCriteria);
			
			if (accounts.Count > 0)
			{
				foreach (__UIWorkFlow.CPanelAccount a in accounts)
				{
					if (a.AccountNumber.ToUpper() == strAcnt.ToUpper() && a.Panel.ID != oAccount.Panel.ID)
					{
						// an account with num exists
						return false;
					}
				}
			}
			return true;
		}

		private void btnCancel_Click(object sender, EventArgs e)
		{
			Close();
		}
		
		//Form overrides dispose to clean up the component list.
		[DebuggerNonUserCode()]
		protected override void Dispose(bool disposing)
		{
			try
			{
				if (disposing && components != null)
				{
					components.Dispose();
				}
			}
			finally
			{
				base.Dispose(disposing);
			}
		}

		[DebuggerStepThrough()]
		private void InitializeComponent()
		{
			grpActions = new GroupBox();
			numTimeOfDayOffset = new NumericUpDown();
			lblTimeOfDayOffset = new Label();
			chkClearOEM = new CheckBox();
			chkSetOEM = new CheckBox();
			txtChangeDealerCode = new TextBox();
			txtChangeDLCode = new TextBox();
			cboChangeAccountExt = new ComboBox();
			txtChangeAccount = new TextBox();
			chkChangeDealerCode = new CheckBox();
			chkChangeDLCode = new CheckBox();
			chkChangeAccountExt = new CheckBox();
			chkChangeAccount = new CheckBox();
			chkSetPanelTime = new CheckBox();
			btnOK = new Button();
			btnCancel = new Button();
			grpActions.SuspendLayout();
			((ISupportInitialize) numTimeOfDayOffset).BeginInit();
			SuspendLayout();
			//
			// grpActions
			//
			grpActions.Controls.Add(numTimeOfDayOffset);
			grpActions.Controls.Add(lblTimeOfDayOffset);
			grpActions.Controls.Add(chkClearOEM);
			grpActions.Controls.Add(chkSetOEM);
			grpActions.Controls.Add(txtChangeDealerCode);
			grpActions.Controls.Add(txtChangeDLCode);
			grpActions.Controls.Add(cboChangeAccountExt);
			grpActions.Controls.Add(txtChangeAccount);
			grpActions.Controls.Add(chkChangeDealerCode);
			grpActions.Controls.Add(chkChangeDLCode);
			grpActions.Controls.Add(chkChangeAccountExt);
			grpActions.Controls.Add(chkChangeAccount);
			grpActions.Controls.Add(chkSetPanelTime);
			grpActions.Location = new Point(8, 8);
			grpActions.Name = "grpActions";
			grpActions.Size = new Size(344, 180);
			grpActions.TabIndex = 5;
			grpActions.TabStop = false;
			grpActions.Text = "Actions";
			//
			// numTimeOfDayOffset
			//
			numTimeOfDayOffset.Location = new Point(152, 127);
			numTimeOfDayOffset.Maximum = new decimal(new int[] { 3, 0, 0, 0 });
			numTimeOfDayOffset.Minimum = new decimal(new int[] { 3, 0, 0, int.MinValue });
			numTimeOfDayOffset.Name = "numTimeOfDayOffset";
			numTimeOfDayOffset.Size = new Size(72, 23);
			numTimeOfDayOffset.TabIndex = 20;
			//
			// lblTimeOfDayOffset
			//
			lblTimeOfDayOffset.AutoSize = true;
			lblTimeOfDayOffset.Location = new Point(16, 127);
			lblTimeOfDayOffset.Name = "lblTimeOfDayOffset";
			lblTimeOfDayOffset.Size = new Size(106, 15);
			lblTimeOfDayOffset.TabIndex = 19;
			lblTimeOfDayOffset.Text = "Time of Day Offset";
			//
			// chkClearOEM
			//
			chkClearOEM.AutoSize = true;
			chkClearOEM.Location = new Point(152, 151);
			chkClearOEM.Name = "chkClearOEM";
			chkClearOEM.Size = new Size(113, 19);
			chkClearOEM.TabIndex = 18;
			chkClearOEM.Text = "Clear OEM Code";
			chkClearOEM.UseVisualStyleBackColor = true;
			chkClearOEM.CheckedChanged += chkClearOEM_CheckedChanged;
			//
			// chkSetOEM
			//
			chkSetOEM.AutoSize = true;
			chkSetOEM.Location = new Point(16, 150);
			chkSetOEM.Name = "chkSetOEM";
			chkSetOEM.Size = new Size(102, 19);
			chkSetOEM.TabIndex = 17;
			chkSetOEM.Text = "Set OEM Code";
			chkSetOEM.UseVisualStyleBackColor = true;
			chkSetOEM.CheckedChanged += chkSetOEM_CheckedChanged;
			//
			// txtChangeDealerCode
			//
			txtChangeDealerCode.Location = new Point(176, 72);
			txtChangeDealerCode.Name = "txtChangeDealerCode";
			txtChangeDealerCode.Size = new Size(160, 23);
			txtChangeDealerCode.TabIndex = 16;
			//
			// txtChangeDLCode
			//
			txtChangeDLCode.Location = new Point(176, 48);
			txtChangeDLCode.Name = "txtChangeDLCode";
			txtChangeDLCode.Size = new Size(160, 23);
			txtChangeDLCode.TabIndex = 15;
			//
			// cboChangeAccountExt
			//
			cboChangeAccountExt.DropDownStyle = ComboBoxStyle.DropDownList;
			cboChangeAccountExt.FormattingEnabled = true;
			cboChangeAccountExt.Location = new Point(254, 154);
			cboChangeAccountExt.Name = "cboChangeAccountExt";
			cboChangeAccountExt.Size = new Size(160, 23);
			cboChangeAccountExt.TabIndex = 14;
			cboChangeAccountExt.Visible = false;
			//
			// txtChangeAccount
			//
			txtChangeAccount.Location = new Point(176, 24);
			txtChangeAccount.Name = "txtChangeAccount";
			txtChangeAccount.Size = new Size(160, 23);
			txtChangeAccount.TabIndex = 13;
			//
			// chkChangeDealerCode
			//
			chkChangeDealerCode.AutoSize = true;
			chkChangeDealerCode.Location = new Point(16, 76);
			chkChangeDealerCode.Name = "chkChangeDealerCode";
			chkChangeDealerCode.Size = new Size(134, 19);
			chkChangeDealerCode.TabIndex = 12;
			chkChangeDealerCode.Text = "Change Dealer Code";
			chkChangeDealerCode.UseVisualStyleBackColor = true;
			chkChangeDealerCode.CheckedChanged += chkChangeDealerCode_CheckedChanged;
			//
			// chkChangeDLCode
			//
			chkChangeDLCode.AutoSize = true;
			chkChangeDLCode.Location = new Point(16, 50);
			chkChangeDLCode.Name = "chkChangeDLCode";
			chkChangeDLCode.Size = new Size(115, 19);
			chkChangeDLCode.TabIndex = 11;
			chkChangeDLCode.Text = "Change DL Code";
			chkChangeDLCode.UseVisualStyleBackColor = true;
			chkChangeDLCode.CheckedChanged += chkChangeDLCode_CheckedChanged;
			//
			// chkChangeAccountExt
			//
			chkChangeAccountExt.AutoSize = true;
			chkChangeAccountExt.Location = new Point(235, 154);
			chkChangeAccountExt.Name = "chkChangeAccountExt";
			chkChangeAccountExt.Size = new Size(168, 19);
			chkChangeAccountExt.TabIndex = 10;
			chkChangeAccountExt.Text = "Change Account Extension";
			chkChangeAccountExt.UseVisualStyleBackColor = true;
			chkChangeAccountExt.Visible = false;
			//
			// chkChangeAccount
			//
			chkChangeAccount.AutoSize = true;
			chkChangeAccount.Location = new Point(16, 24);
			chkChangeAccount.Name = "chkChangeAccount";
			chkChangeAccount.Size = new Size(147, 19);
			chkChangeAccount.TabIndex = 9;
			chkChangeAccount.Text = "Change Panel Account";
			chkChangeAccount.UseVisualStyleBackColor = true;
			chkChangeAccount.CheckedChanged += chkChangeAccount_CheckedChanged;
			//
			// chkSetPanelTime
			//
			chkSetPanelTime.CheckAlign = ContentAlignment.MiddleRight;
			chkSetPanelTime.Location = new Point(16, 102);
			chkSetPanelTime.Name = "chkSetPanelTime";
			chkSetPanelTime.Size = new Size(216, 16);
			chkSetPanelTime.TabIndex = 8;
			chkSetPanelTime.Text = "Set Panel Time";
			chkSetPanelTime.UseVisualStyleBackColor = true;
			//
			// btnOK
			//
			btnOK.Location = new Point(152, 200);
			btnOK.Name = "btnOK";
			btnOK.Size = new Size(88, 24);
			btnOK.TabIndex = 6;
			btnOK.Text = "OK";
			btnOK.UseVisualStyleBackColor = true;
			btnOK.Click += btnOK_Click;
			//
			// btnCancel
			//
			btnCancel.Location = new Point(256, 200);
			btnCancel.Name = "btnCancel";
			btnCancel.Size = new Size(88, 24);
			btnCancel.TabIndex = 7;
			btnCancel.Text = "Cancel";
			btnCancel.UseVisualStyleBackColor = true;
			btnCancel.Click += btnCancel_Click;
			//
			// frmInteractiveAdvanced
			//
			AutoScaleDimensions = new SizeF(7F, 15F);
			AutoScaleMode = AutoScaleMode.Font;
			ClientSize = new Size(360, 238);
			Controls.Add(btnCancel);
			Controls.Add(btnOK);
			Controls.Add(grpActions);
			Font = new Font("Segoe UI", 9F, FontStyle.Regular, GraphicsUnit.Point, (byte) 0);
			FormBorderStyle = FormBorderStyle.FixedSingle;
			MaximizeBox = false;
			MinimizeBox = false;
			Name = "frmInteractiveAdvanced";
			ShowInTaskbar = false;
			StartPosition = FormStartPosition.CenterScreen;
			Text = "Advanced Options";
			grpActions.ResumeLayout(false);
			grpActions.PerformLayout();
			((ISupportInitialize) numTimeOfDayOffset).EndInit();
			ResumeLayout(false);
		}

		/// <summary>
		/// Holds one pending property change until it is turned into a job detail.
		/// </summary>
		private struct tempJobDetail
		{
			public string FullObjectID;
			public RemotingJobServer.PROPERTYACTION Action;
			public object Value;
		}
        private IContainer components;
        internal GroupBox grpActions;
        internal NumericUpDown numTimeOfDayOffset;
        internal Label lblTimeOfDayOffset;
        internal CheckBox chkClearOEM;
        internal CheckBox chkSetOEM;
        internal TextBox txtChangeDealerCode;
        internal TextBox txtChangeDLCode;
        internal ComboBox cboChangeAccountExt;
        internal TextBox txtChangeAccount;
        internal CheckBox chkChangeDealerCode;
        internal CheckBox chkChangeDLCode;
        internal CheckBox chkChangeAccountExt;
        internal CheckBox chkChangeAccount;
        internal CheckBox chkSetPanelTime;
        internal Button btnOK;
        internal Button btnCancel;
    }
}
