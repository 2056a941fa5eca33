/*
 * Dialog where the operator picks one-off actions for a connected panel account: a new account
 * number, dealer code, DL code or encryption key, setting the panel time with an offset, switching
 * dealer lock, and setting or clearing OEM codes. The constructor decides which controls are
 * usable from the OEM comparison result, the panel type, the workflow's property aliases, a user
 * right and the connection type. It also binds each text box to a property definition kept in its
 * Tag, and typing and focus changes are checked against that definition. On OK, text entries
 * become JobDetail items exposed through JobDetails. Time, dealer lock and OEM choices go straight
 * into the session settings, which the caller reads back through PanelSessionSettings.
 */
#pragma warning disable 0108

using PanelDefinition2;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Windows.Forms;
using Microsoft.VisualBasic;
using EDUIWorkflowInterfaces;
using PROPERTY_ALIAS = EDUIWorkflowInterfaces.PROPERTY_ALIAS;
using __UIWorkFlow;
using CommonTools;
using EDUIRes;
using DeviceMap;
using RemotingJobServer;
using E4CommServer;
using BridaFen.Enterprise.Downloader.Communications;
using CommonObjects;
using Validation2;
using BridaFen.Enterprise.Downloader.Panels.Session;
using IWFSystem = EDUIWorkflowInterfaces.IWFSystem;
using PROPERTYACTION = RemotingJobServer.PROPERTYACTION;

namespace EDUI
{

	[Microsoft.VisualBasic.CompilerServices.DesignerGenerated]
	public class frmInteractiveAdvanced2 : System.Windows.Forms.Form
	{
		/// <summary>
		/// Account whose panel supplies the device type, property definitions and sub-devices used
		/// for every validation lookup below.
		/// </summary>
		private IPanelAccount m_Account;
		private __UIWorkFlow.__UIWorkFlow m_Workflow;
		/// <summary>
		/// Session settings received from the caller; btnOK_Click writes the chosen actions into
		/// them and PanelSessionSettings hands them back.
		/// </summary>
		private CPanelSessionSettings m_SessionSettings;
		/// <summary>
		/// Set once in the constructor when the OEM comparison failed; while set, every account,
		/// code and OEM control stays disabled.
		/// </summary>
		protected bool m_OEMMismatch;

		private System.ComponentModel.IContainer components;
		internal System.Windows.Forms.GroupBox grpActions;
		internal System.Windows.Forms.NumericUpDown numTimeOfDayOffset;
		internal System.Windows.Forms.Label lblTimeOfDayOffset;
		internal System.Windows.Forms.CheckBox chkClearOEM;
		internal System.Windows.Forms.CheckBox chkSetOEM;
		internal System.Windows.Forms.TextBox txtChangeDealerCode;
		internal System.Windows.Forms.TextBox txtChangeDLCode;
		internal System.Windows.Forms.TextBox txtChangeAccount;
		internal System.Windows.Forms.CheckBox chkChangeDealerCode;
		internal System.Windows.Forms.CheckBox chkChangeDLCode;
		internal System.Windows.Forms.CheckBox chkChangeAccount;
		internal System.Windows.Forms.CheckBox chkSetPanelTime;
		internal System.Windows.Forms.Button btnOK;
		internal System.Windows.Forms.Button btnCancel;
		internal System.Windows.Forms.TextBox txtEncryptionKey;
		internal System.Windows.Forms.CheckBox chkChangeEncryptionKey;
		private System.Windows.Forms.CheckBox chkDealerLockOff;
		private System.Windows.Forms.CheckBox chkDealerLockOn;

		public frmInteractiveAdvanced2(IPanelAccount panelAccount, ref CPanelSessionSettings pss)
		{

			// Subscribed before InitializeComponent so that closing the form always detaches the
			// validation handlers that SetCellValidation adds.
			FormClosing += frmInteractiveAdvanced_FormClosing;

			//This call is required by the Windows Form Designer.
			InitializeComponent();
			// Runs after InitializeComponent, so the system message-box font replaces the font set
			// there.
			this.Font = System.Drawing.SystemFonts.MessageBoxFont;

			m_Account = panelAccount;
			m_SessionSettings = pss;

			// we have to set this first, because we advise all that OEM mismatch means unable to prevent BREECH, etc, so we disable them
			if (m_Account != null && m_Account.OemResult == OemComparisonResult.Failed) {
				m_OEMMismatch = true;
			}

			//Set captions
			chkSetPanelTime.Text = ResourceStrings.LoadString("FRMJOBSETTING_SETPTIME");
			chkChangeAccount.Text = ResourceStrings.LoadString("FRMJOBSETTING_CHNGPANACC");
			// Both branches disable the text box; only the check box differs. Each text box is
			// enabled later by its check box's CheckedChanged handler.
			if (!m_OEMMismatch) {
				txtChangeAccount.Enabled = false;
			} else {
				chkChangeAccount.Enabled = false;
				txtChangeAccount.Enabled = false;
			}
			chkChangeDealerCode.Text = ResourceStrings.LoadString("FRMJOBSETTING_CHNGDEALCODE");
			
			if (!m_OEMMismatch) {
				txtChangeDealerCode.Enabled = false;
			} else {
				chkChangeDealerCode.Enabled = false;
				txtChangeDealerCode.Enabled = false;
			}

			chkChangeDLCode.Text = ResourceStrings.LoadString("FRMJOBSETTING_CHNGDLCODE");

			if (!m_OEMMismatch) {
				txtChangeDLCode.Enabled = false;
			} else {
				chkChangeDLCode.Enabled = false;
				txtChangeDLCode.Enabled = false;
			}
			
			lblTimeOfDayOffset.Text = ResourceStrings.LoadString("FRMJOBSETTING_DAYOFFSET");
            if (!m_OEMMismatch)
            {
                if (m_Account.Panel.Type.ID == 1){
                    // Moving forward, we have a hard check on the Firmware and GUI, so we can not let a FW1 panel apply the OEM codes.
                    // Instead of just hiding them, we ghost them so they know, and realize they need to upgrade their FW accordingly
                    // The way the system works is it applies the codes (only for FW 1.5).  The problem is that it NEVER uses the OEM codes
                    // and from the FW's perspective, once the codes are "applied", the FW thinks it's clear to communicate.  The console
                    // uses the OEM codes like when it's dealing with a fresh panel, then the FW is never supplied with the proper
                    // (system appropriate) #'s.
                    chkSetOEM.Enabled = false;
                    chkClearOEM.Enabled = false;
                }
                else
                {
                    chkSetOEM.Text = ResourceStrings.LoadString("FRMJOBSETTING_SETOEMCODE");
                    chkClearOEM.Text = ResourceStrings.LoadString("FRMJOBSETTING_CLROEMCODE");
                }
            }
            else
            {
				chkSetOEM.Enabled = false;
				chkClearOEM.Enabled = false;
			}
			
			// Get the workflow instance
			m_Workflow = __UIWorkFlow.__UIWorkFlow.Instance;

			// disable these controls if the dealer code can't be changed for the device
			if (m_Workflow.PropertyAliases[PROPERTY_ALIAS.DEALER_CODE, m_Account.Panel.Type] == null) {
				chkChangeDealerCode.Enabled = false;
				txtChangeDealerCode.Enabled = false;
				chkSetOEM.Enabled = false;
				chkClearOEM.Enabled = false;
			}

			// Setup the encryption key mask field validation
			CObjectInstance enckey = m_Account.Panel.PanelDetails2[string.Format("{0}.30100", m_Account.Panel.Type.ID)];
			
			if (enckey != null){
				SetCellValidation(txtEncryptionKey, enckey.FullObjectID);
			}else{
				chkChangeEncryptionKey.Enabled = false;
			}

			// Starts disabled whatever the lookup found; chkChangeEncryptionKey_CheckedChanged
			// enables it.
			txtEncryptionKey.Enabled = false;

			// Setup the account change, disable for Lexis II
			string propID = null;
			// When there is no OEM mismatch and the logged-in operator holds user right "71", all
			// account, code and OEM controls are disabled.
			if (!m_OEMMismatch && ((CommonTools.Collections.IDictionaryList<string, IUserRight>)(m_Workflow.GetLoginOperator().UserRights)).Contains("71")) {
				chkChangeAccount.Enabled = false;
				txtChangeAccount.Enabled = false;
				chkChangeDealerCode.Enabled = false;
				txtChangeDealerCode.Enabled = false;
				chkChangeDLCode.Enabled = false;
				txtChangeDLCode.Enabled = false;
				chkSetOEM.Enabled = false;
				chkClearOEM.Enabled = false;
			}
			
			bool isLexIIConnection = false;

			if (modMain.gbl_Communicator != null && modMain.gbl_Communicator.ConnectionType == CONNECTION_TYPE.DIRECT) {
				isLexIIConnection = true;
			}

			// The account alias PropID is read without a null check, so the panel type must define
			// PANEL_ACCOUNT_NUM.
			propID = m_Workflow.PropertyAliases[PROPERTY_ALIAS.PANEL_ACCOUNT_NUM, m_Account.Panel.Type].PropID;
			SetCellValidation(txtChangeAccount, propID);

			// On a direct connection, the first sub-device of type 211 replaces the account
			// binding. Its property ID is the sub-device's FullObjectID followed by ".4090.4080".
			// The second SetCellValidation call overwrites the Tag and adds another subscription
			// of the three handlers.
			if (isLexIIConnection && m_Account.Panel.SubDevices != null) {
				//search through subdevices for E4Comm
				for (int i = 0; i <= m_Account.Panel.SubDevices.Count - 1; i++) {
					EDUIWorkflowInterfaces.IDevice subDev = m_Account.Panel.SubDevices[i];
					if (subDev.Type.ID == 211) {
						propID = string.Format("{0}.4090.4080", subDev.FullObjectID);
						SetCellValidation(txtChangeAccount, propID);
						break;
					}
				}
			}

			propID = m_Workflow.PropertyAliases[PROPERTY_ALIAS.PANEL_ACCESS_CODE, m_Account.Panel.Type].PropID;
			SetCellValidation(txtChangeDLCode, propID);

			if (m_OEMMismatch) {
				chkChangeDLCode.Enabled = false;
				txtChangeDLCode.Enabled = false;
			}

			// Unlike the account and access code aliases, the dealer code alias may be missing, so
			// it is checked before PropID is read.
			if (m_Workflow.PropertyAliases[PROPERTY_ALIAS.DEALER_CODE, m_Account.Panel.Type] != null) {
				propID = m_Workflow.PropertyAliases[PROPERTY_ALIAS.DEALER_CODE, m_Account.Panel.Type].PropID;
				SetCellValidation(txtChangeDealerCode, propID);
			}

			if (m_OEMMismatch) {
				chkChangeDealerCode.Enabled = false;
				txtChangeDealerCode.Enabled = false;
			}

			// Disable the time of day offset if Time Zone exists on the panel.
			DeviceMap.DeviceMaps dms = modMain.gbl_MapLoader.DeviceMapDefinitions;
			// The device map is keyed by the panel type ID as a string. A "TimeZone" alias on that
			// map disables the offset, and btnOK_Click then reads its unchanged value.
			DeviceMap.DeviceMap oPanelMap = dms[m_Account.Panel.Type.ID.ToString()];
			if (oPanelMap != null && oPanelMap.Aliases["TimeZone"]!= null) {
				numTimeOfDayOffset.Enabled = false;
				lblTimeOfDayOffset.Enabled = false;
			}
		}


		/// <summary>
		/// Read by the caller after OK. Until btnOK_Click succeeds it holds the empty array from
		/// its initializer, so a cancelled dialog yields zero items.
		/// </summary>
		public JobDetail[] JobDetails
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
		
		public CPanelSessionSettings PanelSessionSettings {
			get { return m_SessionSettings; }
		}

		/// <summary>
		/// Finds the property definition for propId, first on the panel and then on each sub-device
		/// whose FullObjectID is a prefix of propId. It stores the result, possibly null, in the
		/// control's Tag. The handlers are attached even when nothing is found; they then do
		/// nothing, because they test the Tag first.
		/// </summary>
		private void SetCellValidation(System.Windows.Forms.Control c, string propId)
		{
			CObjectInstance obj = null;

			obj = m_Account.Panel.PanelDetails2[propId];
			if (obj == null)
			{
				//check the subdevices for the property, if not found
				foreach (EDUIWorkflowInterfaces.IDevice subDevice in m_Account.Panel.SubDevices) {
					if (propId.StartsWith(subDevice.FullObjectID)) {
						obj = subDevice.Details2[propId];
						if (obj != null) {
							break;
						}
					}
				}
			}

			c.Tag = obj;
			// A pattern restriction limits text box length to the pattern's maxLength. Other
			// restriction types leave MaxLength as it is.
			if (obj != null && obj.Restriction != null && obj.Restriction.Type == RESTRICTION_TYPE.PATTERN) {
				CRestrictionPattern r = obj.Restriction as CRestrictionPattern;
				if (c is System.Windows.Forms.TextBox) {
					((System.Windows.Forms.TextBox)c).MaxLength = r.maxLength;
				}
			}
			c.Validating += control_Validating;
			c.Validated += control_Validated;
			c.KeyPress += control_KeyPress;
		}		// SetCellValidation

		/// <summary>
		/// Detaches the handlers from the four bound text boxes. Removing a handler that was never
		/// added, as on txtEncryptionKey when no key definition exists, is a no-op in C#.
		/// </summary>
		private void RemoveAllHandlers()
		{
			this.txtChangeAccount.Validating -= control_Validating;
			this.txtChangeAccount.Validated -= control_Validated;
			this.txtChangeAccount.KeyPress -= control_KeyPress;

			this.txtChangeDLCode.Validating -= control_Validating;
			this.txtChangeDLCode.Validated -= control_Validated;
			this.txtChangeDLCode.KeyPress -= control_KeyPress;

			this.txtChangeDealerCode.Validating -= control_Validating;
			this.txtChangeDealerCode.Validated -= control_Validated;
			this.txtChangeDealerCode.KeyPress -= control_KeyPress;

			this.txtEncryptionKey.Validating -= control_Validating;
			this.txtEncryptionKey.Validated -= control_Validated;
			this.txtEncryptionKey.KeyPress -= control_KeyPress;
		}

		private void control_Validating(object sender, System.ComponentModel.CancelEventArgs e)
		{
			Control c = (Control)sender;
			CObjectInstance obj = c.Tag as CObjectInstance;

			// Only simple definitions are checked. Invalid non-blank text cancels the focus change
			// and keeps the user in the box, but blank text may always leave.
			if (obj != null && obj.IsSimple) {
				if (!ValidateJobAction(c)) {
					//not valid, cancel if not empty
					if (c.Text.Trim().Length > 0) {
						e.Cancel = true;
					}
				}
			}
		}

		private void control_Validated(object sender, System.EventArgs e)
		{
		}

		private void control_KeyPress(object sender, System.Windows.Forms.KeyPressEventArgs e)
		{

			Control c = (Control)sender;

			if (c.Tag != null) {
				CObjectInstance obj = c.Tag as CObjectInstance;
				// Control characters such as backspace always pass. Any other character the
				// restriction rejects is swallowed by setting Handled.
				if (!(char.IsControl(e.KeyChar))) {
					if (!ValidateObjectKeyChar(obj, e.KeyChar)) {
						e.Handled = true;
					}
				}
			}
		}

		/// <summary>
		/// Casts the text to the definition's data type and runs the definition's own check, then
		/// the panel-level check. Both must pass for a true result. Any failure selects the text,
		/// and a failed first check also shows an error message.
		/// </summary>
		private bool ValidateJobAction(Control c)
		{

			CObjectInstance definition = c.Tag as CObjectInstance;
			object value = null;
			object panelValue = null;
			CDeviceInstance panel = null;
			bool valid = false;

			// The definition's Root must be a CDeviceInstance; PanelValidation.Validate checks the
			// value against that device.
			panel = (CDeviceInstance)(definition.Root);


			value = c.Text;

			if (definition.Validate(CSimpleDataType.CastValue(value, definition.DataType))) {
				// The current value is saved so the panel-level check can see the typed text
				// through StringValue. The saved value is restored right after, and the definition
				// keeps no typed value.
				panelValue = definition.Value;
				//  Panel value may not be set yet
				//  Setting value so regex validation has a db2Value
				
				definition.StringValue = value.ToString();
				if (Validation2.PanelValidation.Validate(definition, panel, true)) {
					valid = true;
				} else if (c is TextBox) {
					((TextBox)c).SelectAll();
				}
				definition.Value = panelValue;
			} else {
				// show message
				if (definition != null) {
					// Empty text is shown as "<Nothing>" in the message so the user can still see
					// which value failed.
					if (value == null || string.IsNullOrEmpty(value.ToString())) {
						value = "<Nothing>";
					}
					MessageBox.Show(string.Format(ResourceStrings.LoadString("FRMJOBSETTING_INVVAL") + " {0} : {1}", definition.FullName, value.ToString()), "", MessageBoxButtons.OK, MessageBoxIcon.Error);
				}
				if (c is TextBox) {
					((TextBox)c).SelectAll();
				}
			}
			return valid;
		}

		/// <summary>
		/// Returns true when there is no definition, no restriction, or a restriction that is not a
		/// pattern; only pattern restrictions test single characters.
		/// </summary>
		protected bool ValidateObjectKeyChar(CObjectInstance obj, char keyChar)
		{
			if (obj != null && obj.Restriction != null) {
				RESTRICTION_TYPE restrictionType = obj.Restriction.Type;
				return restrictionType != RESTRICTION_TYPE.PATTERN || (obj.Restriction as CRestrictionPattern).ValidateChar(keyChar);
			}
			return true;
		}

		/// <summary>
		/// Unchecking clears the text. btnOK_Click acts on any non-empty account, dealer code or DL
		/// code text, so clearing it is what drops the request.
		/// </summary>
		private void chkChangeAccount_CheckedChanged(object sender, System.EventArgs e)
		{
			this.txtChangeAccount.Enabled = this.chkChangeAccount.Checked;
			if (!this.txtChangeAccount.Enabled) {
				this.txtChangeAccount.Text = "";
			}
		}

		private void chkChangeDLCode_CheckedChanged(object sender, System.EventArgs e)
		{
			this.txtChangeDLCode.Enabled = this.chkChangeDLCode.Checked;
			if (!this.txtChangeDLCode.Enabled) {
				this.txtChangeDLCode.Text = "";
			}
		}

		private void chkChangeDealerCode_CheckedChanged(object sender, System.EventArgs e)
		{
			this.txtChangeDealerCode.Enabled = this.chkChangeDealerCode.Checked;
			if (!this.txtChangeDealerCode.Enabled) {
				this.txtChangeDealerCode.Text = "";
			}
		}

		private void chkChangeEncryptionKey_CheckedChanged(object sender, System.EventArgs e)
		{
			this.txtEncryptionKey.Enabled = this.chkChangeEncryptionKey.Checked;
			if (!this.txtEncryptionKey.Enabled) {
				this.txtEncryptionKey.Text = "";
			}
		}

		/// <summary>
		/// Checking one OEM option unchecks the other. The other handler then runs with its box
		/// unchecked and does nothing, so the pair cannot loop.
		/// </summary>
		private void chkSetOEM_CheckedChanged(object sender, System.EventArgs e)
		{
			if (chkSetOEM.Checked) {
				chkClearOEM.Checked = false;
			}
		}

		private void chkClearOEM_CheckedChanged(object sender, System.EventArgs e)
		{
			if (chkClearOEM.Checked) {
				chkSetOEM.Checked = false;
			}
		}

		private void frmInteractiveAdvanced_FormClosing(object sender, FormClosingEventArgs e)
		{
			RemoveAllHandlers();
		}

		/// <summary>
		/// Gathers the chosen actions and closes with OK only when a communicator is connected and
		/// waiting for commands. Each text entry becomes one dictionary item keyed by the text box
		/// name, so each action appears at most once.
		/// </summary>
		private void btnOK_Click(object sender, System.EventArgs e)
		{

			Dictionary<string, tempJobDetail> tmpJobDetails = new Dictionary<string, tempJobDetail>();
			tempJobDetail tmpItem = new tempJobDetail();
			bool changesSpecified = false;

			if (!string.IsNullOrEmpty(txtChangeAccount.Text)) {
				// check to see if account is a duplicate first
				if (!AccountNumIsUnique(txtChangeAccount.Text, m_Account.AccountExtension.Extension, m_Account)) {
					MessageBox.Show(ResourceStrings.LoadString("PANELEDTCTRL_ACCTALREADYEXISTS"), "EDUI", MessageBoxButtons.OK, MessageBoxIcon.Warning);
					return;
				}

				tmpItem = new tempJobDetail();
				
				CObjectInstance obj = txtChangeAccount.Tag as CObjectInstance;
				// The alias PropID is the default, and a definition bound in the Tag, such as the
				// sub-device property, takes its place.
				tmpItem.FullObjectID = m_Workflow.PropertyAliases[PROPERTY_ALIAS.PANEL_ACCOUNT_NUM, m_Account.Panel.Type].PropID;
				if (obj != null) {
					tmpItem.FullObjectID = obj.FullObjectID;
				}
				tmpItem.Action = PROPERTYACTION.PROPERTY_SET_ACCOUNT;
				tmpItem.Value = txtChangeAccount.Text;
				if (!(tmpJobDetails.ContainsKey("txtChangeAccount"))) {
					tmpJobDetails.Add("txtChangeAccount", tmpItem);
				} else {
					tmpJobDetails["txtChangeAccount"] = tmpItem;
				}
				// Text changes also copy the new values into the session settings, besides
				// producing job items.
				m_SessionSettings.NewPanelAccount = txtChangeAccount.Text;
			}

			if (!string.IsNullOrEmpty(txtChangeDealerCode.Text)) {
				tmpItem = new tempJobDetail();
				tmpItem.FullObjectID = m_Workflow.PropertyAliases[PROPERTY_ALIAS.DEALER_CODE , m_Account.Panel.Type].PropID;

				tmpItem.Action = PROPERTYACTION.PROPERTY_SET_VALUE;
				tmpItem.Value = txtChangeDealerCode.Text;
				if (!(tmpJobDetails.ContainsKey("txtChangeDealerCode"))) {
					tmpJobDetails.Add("txtChangeDealerCode", tmpItem);
				} else {
					tmpJobDetails["txtChangeDealerCode"] = tmpItem;
				}
				m_SessionSettings.NewDealerCode = txtChangeDealerCode.Text;
			}

			if (!string.IsNullOrEmpty(txtChangeDLCode.Text)) {
				tmpItem = new tempJobDetail();
				tmpItem.FullObjectID = m_Workflow.PropertyAliases[PROPERTY_ALIAS.PANEL_ACCESS_CODE, m_Account.Panel.Type].PropID;

				tmpItem.Action = PROPERTYACTION.PROPERTY_SET_VALUE;
				tmpItem.Value = txtChangeDLCode.Text;
				if (!(tmpJobDetails.ContainsKey("txtChangeDLCode"))) {
					tmpJobDetails.Add("txtChangeDLCode", tmpItem);
				} else {
					tmpJobDetails["txtChangeDLCode"] = tmpItem;
				}
				m_SessionSettings.NewPanelAccessCode = txtChangeDLCode.Text;
			}

			// The encryption key needs its check box ticked as well as non-empty text. The Tag
			// definition must exist, which the constructor ensures by disabling the check box
			// otherwise.
			if (chkChangeEncryptionKey.Checked && !string.IsNullOrEmpty(txtEncryptionKey.Text)) {
				tmpItem = new tempJobDetail();
				tmpItem.FullObjectID = (txtEncryptionKey.Tag as CObjectInstance).FullObjectID;

				tmpItem.Action = PROPERTYACTION.PROPERTY_SET_VALUE;
				tmpItem.Value = txtEncryptionKey.Text;
				if (!(tmpJobDetails.ContainsKey("txtEncryptionKey"))) {
					tmpJobDetails.Add("txtEncryptionKey", tmpItem);
				} else {
					tmpJobDetails["txtEncryptionKey"] = tmpItem;
				}
			}

			// Time, dealer lock and OEM choices produce no job items. They only set
			// changesSpecified and write the session settings.
			if (chkSetPanelTime.Checked) {
				changesSpecified = true;
				m_SessionSettings.SetCurrentTime = chkSetPanelTime.Checked;
				m_SessionSettings.TimeZone = Convert.ToInt32(numTimeOfDayOffset.Value);
			}

			if (chkDealerLockOn.Checked) {
				changesSpecified = true;
				m_SessionSettings.SetDealerLock = true;
				m_SessionSettings.DealerLockSetting = true;
			}
			// The two handlers keep the dealer lock boxes exclusive. If both were checked anyway,
			// Off runs last and wins.
			if (chkDealerLockOff.Checked) {
				changesSpecified = true;
				m_SessionSettings.SetDealerLock = true;
				m_SessionSettings.DealerLockSetting = false;
			}

			// Set wins over Clear, and NOTSET is written when neither is checked, so an earlier
			// OEM choice never carries over.
			if (chkSetOEM.Checked) {
				changesSpecified = true;
				m_SessionSettings.SetClearOEMCode = OEMSETCLEAR.SET_OEM;
			} else if (chkClearOEM.Checked) {
				changesSpecified = true;
				m_SessionSettings.SetClearOEMCode = OEMSETCLEAR.CLEAR_OEM;
			} else {
				m_SessionSettings.SetClearOEMCode = OEMSETCLEAR.NOTSET;
			}

			// The extra item is needed only when time, dealer lock or OEM settings were chosen and
			// no text entry produced an item. It reads the account number property with
			// PROPERTY_GET_VALUE.
			if (changesSpecified && tmpJobDetails.Count == 0) {
				// make an entry so the job will not die
				tmpItem = new tempJobDetail();
				tmpItem.FullObjectID = m_Workflow.PropertyAliases[PROPERTY_ALIAS.PANEL_ACCOUNT_NUM, m_Account.Panel.Type].PropID;
				tmpItem.Action = PROPERTYACTION.PROPERTY_GET_VALUE;
				if (!(tmpJobDetails.ContainsKey("txtChangeAccount"))) {
					tmpJobDetails.Add("txtChangeAccount", tmpItem);
				} else {
					tmpJobDetails["txtChangeAccount"] = tmpItem;
				}
			}

			// When there is no communicator, or it is not in WAITING_FOR_COMMANDS, the dialog
			// stays open. The session settings written above keep their new values.
			if (modMain.gbl_Communicator == null || !(modMain.gbl_Communicator.CommunicatorInfo.State == COMMUNICATOR_STATE.WAITING_FOR_COMMANDS)) {
				MessageBox.Show(ResourceStrings.LoadString("PANELEDTCTRL_CONNECTTOPANEL"), "EDUI", MessageBoxButtons.OK, MessageBoxIcon.Information);
				return;
			}

			m_jobDetails = GetSafeArrayFromDetails(tmpJobDetails);
			this.DialogResult = DialogResult.OK;
			this.Close();
		}

		/// <summary>
		/// Copies each item into a JobDetail array of exactly the dictionary's size, in the
		/// dictionary's enumeration order. Convert.ToByte throws OverflowException for an action
		/// value above 255.
		/// </summary>
		private JobDetail[] GetSafeArrayFromDetails(Dictionary<string, tempJobDetail> details)
		{
			JobDetail[] tmpSafeArray = null;
			int index = 0;
			tmpSafeArray = new JobDetail[details.Count];
			foreach (KeyValuePair<string, tempJobDetail> kvp in details) {
				tmpSafeArray[index] = new JobDetail();
				tmpSafeArray[index].id = kvp.Value.FullObjectID;
				tmpSafeArray[index].action = Convert.ToByte(kvp.Value.Action);
				tmpSafeArray[index].value = kvp.Value.Value;
				index++;
			}
			return tmpSafeArray;
		}

		/// <summary>
		/// Searches for accounts matching the extension, account number and panel type. It reports
		/// a duplicate only when a match has the same account number, ignoring case, on a different
		/// panel ID. A panel's own record therefore never counts against it, and an empty result
		/// returns true.
		/// </summary>
		private bool AccountNumIsUnique(string strAcnt, string strExt, IPanelAccount oAccount)
		{
			IPanelAccounts tmpPanelAccounts = null;
			CSearchCriteria tmpCriteria = new CSearchCriteria();
			tmpPanelAccounts = new CPanelAccounts();

			
			// Filter, LookFor and SearchIDs are comma-separated lists that line up by position.
			// With extension "x1", account "ab12" and type name "T", LookFor is "X1,AB12,T,"; the
			// type name is not upper-cased.
			tmpCriteria.Filter = "Account Extension,Account Number,Panel Type,";
			tmpCriteria.LookFor = (strExt.ToUpper() + "," + strAcnt.ToUpper() + "," + oAccount.Panel.Type.Name + ",");
			tmpCriteria.MaxRecords = 20000;
			tmpCriteria.SearchIDs = "2,3,6,";
			modMain.gbl_Workflow.SearchAccounts(out tmpPanelAccounts, tmpCriteria);
			if (tmpPanelAccounts.Count > 0) {
				foreach (CPanelAccount tmpAcnt in tmpPanelAccounts) {
					if (tmpAcnt.AccountNumber.ToUpper() == strAcnt.ToUpper() && tmpAcnt.Panel.ID != oAccount.Panel.ID) {
						return false;
					}
				}
			}

			return true;
		}		// AccountNumIsUnique

		
		private void btnCancel_Click(object sender, System.EventArgs e)
		{
			this.Close();
		}

		/// <summary>
		/// Mirrors the OEM pair: checking one dealer lock option unchecks the other.
		/// </summary>
		private void chkDealerLockOff_CheckedChanged(object sender, System.EventArgs e)
		{
			if (chkDealerLockOff.Checked) {
				chkDealerLockOn.Checked = false;
			}
		}

		private void chkDealerLockOn_CheckedChanged(object sender, System.EventArgs e)
		{
			if (chkDealerLockOn.Checked) {
				chkDealerLockOff.Checked = false;
			}
		}

		/// <summary>
		/// Disposes the designer component container when present, and always calls the base
		/// Dispose through the finally block.
		/// </summary>
		[System.Diagnostics.DebuggerNonUserCode]
		protected override void Dispose(bool disposing)
		{
			try {
				if (disposing && components != null) {
					components.Dispose();
				}
			} finally {
				base.Dispose(disposing);
			}
		}

		/// <summary>
		/// Creates the controls, places most of them in grpActions, and wires the CheckedChanged
		/// and Click handlers. chkSetPanelTime and the text boxes get no handlers here. The offset
		/// box ranges from -3 to 3, and the DL code check box and text box are added to the form
		/// itself and start hidden.
		/// </summary>
		[System.Diagnostics.DebuggerStepThrough()]
		private void InitializeComponent()
		{
			this.grpActions = new System.Windows.Forms.GroupBox();
			this.chkDealerLockOff = new System.Windows.Forms.CheckBox();
			this.chkDealerLockOn = new System.Windows.Forms.CheckBox();
			this.txtEncryptionKey = new System.Windows.Forms.TextBox();
			this.chkChangeEncryptionKey = new System.Windows.Forms.CheckBox();
			this.numTimeOfDayOffset = new System.Windows.Forms.NumericUpDown();
			this.lblTimeOfDayOffset = new System.Windows.Forms.Label();
			this.chkClearOEM = new System.Windows.Forms.CheckBox();
			this.chkSetOEM = new System.Windows.Forms.CheckBox();
			this.txtChangeDealerCode = new System.Windows.Forms.TextBox();
			this.txtChangeAccount = new System.Windows.Forms.TextBox();
			this.chkChangeDealerCode = new System.Windows.Forms.CheckBox();
			this.chkChangeAccount = new System.Windows.Forms.CheckBox();
			this.chkSetPanelTime = new System.Windows.Forms.CheckBox();
			this.txtChangeDLCode = new System.Windows.Forms.TextBox();
			this.chkChangeDLCode = new System.Windows.Forms.CheckBox();
			this.btnOK = new System.Windows.Forms.Button();
			this.btnCancel = new System.Windows.Forms.Button();
			this.grpActions.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)this.numTimeOfDayOffset).BeginInit();
			this.SuspendLayout();
			// 
			// grpActions
			// 
			this.grpActions.Anchor = (System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right);
			this.grpActions.Controls.Add(this.chkDealerLockOff);
			this.grpActions.Controls.Add(this.chkDealerLockOn);
			this.grpActions.Controls.Add(this.txtEncryptionKey);
			this.grpActions.Controls.Add(this.chkChangeEncryptionKey);
			this.grpActions.Controls.Add(this.numTimeOfDayOffset);
			this.grpActions.Controls.Add(this.lblTimeOfDayOffset);
			this.grpActions.Controls.Add(this.chkClearOEM);
			this.grpActions.Controls.Add(this.chkSetOEM);
			this.grpActions.Controls.Add(this.txtChangeDealerCode);
			this.grpActions.Controls.Add(this.txtChangeAccount);
			this.grpActions.Controls.Add(this.chkChangeDealerCode);
			this.grpActions.Controls.Add(this.chkChangeAccount);
			this.grpActions.Controls.Add(this.chkSetPanelTime);
			this.grpActions.Location = new System.Drawing.Point(8, 8);
			this.grpActions.Name = "grpActions";
			this.grpActions.Size = new System.Drawing.Size(398, 279);
			this.grpActions.TabIndex = 5;
			this.grpActions.TabStop = false;
			this.grpActions.Text = "Actions";
			// 
			// chkDealerLockOff
			// 
			this.chkDealerLockOff.AutoSize = true;
			this.chkDealerLockOff.Location = new System.Drawing.Point(212, 132);
			this.chkDealerLockOff.Name = "chkDealerLockOff";
			this.chkDealerLockOff.Size = new System.Drawing.Size(159, 24);
			this.chkDealerLockOff.TabIndex = 26;
			this.chkDealerLockOff.Text = "Set Dealer Lock Off";
			this.chkDealerLockOff.UseVisualStyleBackColor = true;
			this.chkDealerLockOff.CheckedChanged += new System.EventHandler(this.chkDealerLockOff_CheckedChanged);
			// 
			// chkDealerLockOn
			// 
			this.chkDealerLockOn.AutoSize = true;
			this.chkDealerLockOn.Location = new System.Drawing.Point(16, 132);
			this.chkDealerLockOn.Name = "chkDealerLockOn";
			this.chkDealerLockOn.Size = new System.Drawing.Size(157, 24);
			this.chkDealerLockOn.TabIndex = 25;
			this.chkDealerLockOn.Text = "Set Dealer Lock On";
			this.chkDealerLockOn.UseVisualStyleBackColor = true;
			this.chkDealerLockOn.CheckedChanged += new System.EventHandler(this.chkDealerLockOn_CheckedChanged);
			// 
			// txtEncryptionKey
			// 
			this.txtEncryptionKey.Location = new System.Drawing.Point(212, 93);
			this.txtEncryptionKey.Name = "txtEncryptionKey";
			this.txtEncryptionKey.Size = new System.Drawing.Size(160, 27);
			this.txtEncryptionKey.TabIndex = 22;
			// 
			// chkChangeEncryptionKey
			// 
			this.chkChangeEncryptionKey.AutoSize = true;
			this.chkChangeEncryptionKey.Location = new System.Drawing.Point(16, 96);
			this.chkChangeEncryptionKey.Name = "chkChangeEncryptionKey";
			this.chkChangeEncryptionKey.Size = new System.Drawing.Size(183, 24);
			this.chkChangeEncryptionKey.TabIndex = 21;
			this.chkChangeEncryptionKey.Text = "Change Encryption Key";
			this.chkChangeEncryptionKey.UseVisualStyleBackColor = true;
			this.chkChangeEncryptionKey.CheckedChanged += new System.EventHandler(this.chkChangeEncryptionKey_CheckedChanged);
			// 
			// numTimeOfDayOffset
			// 
			this.numTimeOfDayOffset.Location = new System.Drawing.Point(212, 194);
			this.numTimeOfDayOffset.Maximum = new decimal(new int[] {
            3,
            0,
            0,
            0});
			this.numTimeOfDayOffset.Minimum = new decimal(new int[] {
            3,
            0,
            0,
            -2147483648});
			this.numTimeOfDayOffset.Name = "numTimeOfDayOffset";
			this.numTimeOfDayOffset.Size = new System.Drawing.Size(72, 27);
			this.numTimeOfDayOffset.TabIndex = 20;
			// 
			// lblTimeOfDayOffset
			// 
			this.lblTimeOfDayOffset.AutoSize = true;
			this.lblTimeOfDayOffset.Location = new System.Drawing.Point(16, 200);
			this.lblTimeOfDayOffset.Name = "lblTimeOfDayOffset";
			this.lblTimeOfDayOffset.Size = new System.Drawing.Size(134, 20);
			this.lblTimeOfDayOffset.TabIndex = 19;
			this.lblTimeOfDayOffset.Text = "Time of Day Offset";
			// 
			// chkClearOEM
			// 
			this.chkClearOEM.AutoSize = true;
			this.chkClearOEM.Location = new System.Drawing.Point(212, 234);
			this.chkClearOEM.Name = "chkClearOEM";
			this.chkClearOEM.Size = new System.Drawing.Size(140, 24);
			this.chkClearOEM.TabIndex = 18;
			this.chkClearOEM.Text = "Clear OEM Code";
			this.chkClearOEM.UseVisualStyleBackColor = true;
			this.chkClearOEM.CheckedChanged += new System.EventHandler(this.chkClearOEM_CheckedChanged);
			// 
			// chkSetOEM
			// 
			this.chkSetOEM.AutoSize = true;
			this.chkSetOEM.Location = new System.Drawing.Point(16, 232);
			this.chkSetOEM.Name = "chkSetOEM";
			this.chkSetOEM.Size = new System.Drawing.Size(127, 24);
			this.chkSetOEM.TabIndex = 17;
			this.chkSetOEM.Text = "Set OEM Code";
			this.chkSetOEM.UseVisualStyleBackColor = true;
			this.chkSetOEM.CheckedChanged += new System.EventHandler(this.chkSetOEM_CheckedChanged);
			// 
			// txtChangeDealerCode
			// 
			this.txtChangeDealerCode.Location = new System.Drawing.Point(212, 57);
			this.txtChangeDealerCode.Name = "txtChangeDealerCode";
			this.txtChangeDealerCode.Size = new System.Drawing.Size(160, 27);
			this.txtChangeDealerCode.TabIndex = 16;
			// 
			// txtChangeAccount
			// 
			this.txtChangeAccount.Location = new System.Drawing.Point(212, 21);
			this.txtChangeAccount.Name = "txtChangeAccount";
			this.txtChangeAccount.Size = new System.Drawing.Size(160, 27);
			this.txtChangeAccount.TabIndex = 13;
			// 
			// chkChangeDealerCode
			// 
			this.chkChangeDealerCode.AutoSize = true;
			this.chkChangeDealerCode.Location = new System.Drawing.Point(16, 60);
			this.chkChangeDealerCode.Name = "chkChangeDealerCode";
			this.chkChangeDealerCode.Size = new System.Drawing.Size(168, 24);
			this.chkChangeDealerCode.TabIndex = 12;
			this.chkChangeDealerCode.Text = "Change Dealer Code";
			this.chkChangeDealerCode.UseVisualStyleBackColor = true;
			this.chkChangeDealerCode.CheckedChanged += new System.EventHandler(this.chkChangeDealerCode_CheckedChanged);
			// 
			// chkChangeAccount
			// 
			this.chkChangeAccount.AutoSize = true;
			this.chkChangeAccount.Location = new System.Drawing.Point(16, 24);
			this.chkChangeAccount.Name = "chkChangeAccount";
			this.chkChangeAccount.Size = new System.Drawing.Size(179, 24);
			this.chkChangeAccount.TabIndex = 9;
			this.chkChangeAccount.Text = "Change Panel Account";
			this.chkChangeAccount.UseVisualStyleBackColor = true;
			this.chkChangeAccount.CheckedChanged += new System.EventHandler(this.chkChangeAccount_CheckedChanged);
			// 
			// chkSetPanelTime
			// 
			this.chkSetPanelTime.CheckAlign = System.Drawing.ContentAlignment.MiddleRight;
			this.chkSetPanelTime.Location = new System.Drawing.Point(16, 168);
			this.chkSetPanelTime.Name = "chkSetPanelTime";
			this.chkSetPanelTime.Size = new System.Drawing.Size(216, 20);
			this.chkSetPanelTime.TabIndex = 8;
			this.chkSetPanelTime.Text = "Set Panel Time";
			this.chkSetPanelTime.UseVisualStyleBackColor = true;
			// 
			// txtChangeDLCode
			// 
			this.txtChangeDLCode.Location = new System.Drawing.Point(188, 247);
			this.txtChangeDLCode.Name = "txtChangeDLCode";
			this.txtChangeDLCode.Size = new System.Drawing.Size(160, 27);
			this.txtChangeDLCode.TabIndex = 15;
			this.txtChangeDLCode.Visible = false;
			// 
			// chkChangeDLCode
			// 
			this.chkChangeDLCode.AutoSize = true;
			this.chkChangeDLCode.Location = new System.Drawing.Point(28, 247);
			this.chkChangeDLCode.Name = "chkChangeDLCode";
			this.chkChangeDLCode.Size = new System.Drawing.Size(142, 24);
			this.chkChangeDLCode.TabIndex = 11;
			this.chkChangeDLCode.Text = "Change DL Code";
			this.chkChangeDLCode.UseVisualStyleBackColor = true;
			this.chkChangeDLCode.Visible = false;
			this.chkChangeDLCode.CheckedChanged += new System.EventHandler(this.chkChangeDLCode_CheckedChanged);
			// 
			// btnOK
			// 
			this.btnOK.Anchor = (System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right));
			this.btnOK.Location = new System.Drawing.Point(214, 303);
			this.btnOK.Name = "btnOK";
			this.btnOK.Size = new System.Drawing.Size(88, 24);
			this.btnOK.TabIndex = 6;
			this.btnOK.Text = "OK";
			this.btnOK.UseVisualStyleBackColor = true;
			this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
			// 
			// btnCancel
			// 
			this.btnCancel.Anchor = (System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right));
			this.btnCancel.Location = new System.Drawing.Point(318, 303);
			this.btnCancel.Name = "btnCancel";
			this.btnCancel.Size = new System.Drawing.Size(88, 24);
			this.btnCancel.TabIndex = 7;
			this.btnCancel.Text = "Cancel";
			this.btnCancel.UseVisualStyleBackColor = true;
			this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
			// 
			// frmInteractiveAdvanced2
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(8F, 20F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.ClientSize = new System.Drawing.Size(422, 350);
			this.Controls.Add(this.btnCancel);
			this.Controls.Add(this.btnOK);
			this.Controls.Add(this.grpActions);
			this.Controls.Add(this.chkChangeDLCode);
			this.Controls.Add(this.txtChangeDLCode);
			this.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "frmInteractiveAdvanced2";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "Advanced Options";
			this.grpActions.ResumeLayout(false);
			this.grpActions.PerformLayout();
			((System.ComponentModel.ISupportInitialize)this.numTimeOfDayOffset).EndInit();
			this.ResumeLayout(false);
			this.PerformLayout();

		}

		#region WindowsLine

		/// <summary>
		/// Working form of one job item. Being a struct, it is copied into the dictionary, so
		/// assigning a new instance to tmpItem never changes an item already added.
		/// </summary>
		private struct tempJobDetail
		{
			public string FullObjectID;
			public PROPERTYACTION Action;
			public object Value;
		}
		/// <summary>
		/// Starts as an empty array rather than null, so JobDetails can be read safely before OK
		/// succeeds.
		/// </summary>
		private RemotingJobServer.JobDetail[] m_jobDetails = new JobDetail[0];

		#endregion //WindowsLine

	}
}
