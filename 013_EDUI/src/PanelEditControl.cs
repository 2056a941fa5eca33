/*
 * Runs the account-editing screen for one panel. The user picks a panel type and then an account;
 * selecting an account releases the previous panel details, creates and fills new ones through the
 * workflow singleton, and binds them to the m_PanelTabs tab control. Saving goes through
 * SaveAccount, which stores customer changes and then the account. Connect starts ConnectProc on a
 * worker thread against the process-wide communicator in modMain; read and write jobs are built by
 * GetJobDetails and AddDetails and sent with DoJob, and results come back in
 * g_Communicator_CompletedJob, which writes values into the details and persists them. Code that
 * may run off the UI thread reaches controls only through UpdateStatus, UpdateControls,
 * SetConnectionState and SetText, which marshal with BeginInvoke and do nothing once the parent
 * form is closing.
 */
using Microsoft.VisualBasic;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Diagnostics;
using System.Drawing;
using System.Threading;
using System.Windows.Forms;
using CommonObjects;
using CommonTools;
using CommonTools.Collections;
using DeviceLib;
using DeviceMap;
using EDUIConfig;
using MelraRio;
using EDUIHelp;
using EDUIRes;
using EDUIWorkflowInterfaces;
using PROPERTY_ALIAS = EDUIWorkflowInterfaces.PROPERTY_ALIAS;
using E4CommServer;
using PanelDefinition;
using PDOUI;
using __UIError;
using EDUI;
using System.Runtime.InteropServices;

namespace EDUI
{
	[Microsoft.VisualBasic.CompilerServices.DesignerGenerated()]
	public partial class PanelEditControl : UserControl
	{
		/// <summary>
		/// Stores the given account and account list. The workflow argument is not kept, because
		/// the Workflow property always returns the singleton. SetConnectionState(false) runs here
		/// before any account is loaded; it is safe only because it skips the account-info controls
		/// while m_PanelTabs.AccountInfoCtl is still null, as the designer leaves it. UpdateStatus
		/// returns at once because the control has no window handle yet.
		/// </summary>
		public PanelEditControl(IPanelAccountWorkflow workflow, IPanelAccount account, IPanelAccounts Accounts)
		{

			//This call is required by the Windows Form Designer.
			InitializeComponent();

			m_CurrentAccount = account;
			m_Accounts = Accounts;

			SetConnectionState(false);
			UpdateStatus("", 0);
		}

		/// <summary>
		/// Definition of the selected account's panel type. It is looked up in
		/// Workflow.PanelDefinitions by the type ID as a string, and its FullObjectID is used to
		/// create the panel details.
		/// </summary>
		protected PanelDefinition.IPanelDefinition m_SelectedPanelDefinition;

		/// <summary>
		/// Account being edited, replaced whenever cmbAccountID changes selection. Many methods
		/// read this field directly instead of the lazy CurrentAccount property, so they need it to
		/// be non-null.
		/// </summary>
		protected IPanelAccount m_CurrentAccount;
		/// <summary>
		/// Full account list; PopulatePanelAccountList keeps only the accounts whose panel type
		/// matches the selected definition.
		/// </summary>
		protected IPanelAccounts m_Accounts;
		/// <summary>
		/// Shared error reporter used by the button handlers and SaveAccount to log and show
		/// exceptions.
		/// </summary>
		protected __UIError.CError m_UIError = new __UIError.CError();

		#region Public_Event_HANDLERS

		/// <summary>
		/// Canceled is raised by Cancel after the details are released. Saved is raised by OK when
		/// SaveAccount reported success, and Close by OK when nothing was saved. LinkCustomer is
		/// relayed from the tab control.
		/// </summary>
		public delegate void CanceledEventHandler();
		public event CanceledEventHandler Canceled;
		public delegate void SavedEventHandler();
		public event SavedEventHandler Saved;
		public delegate void CloseEventHandler();
		public event CloseEventHandler Close;
		public event LinkCustomerEventHandler LinkCustomer;
		#endregion

		#region Properties
		/// <summary>
		/// Archived mode. It must be set before Load, because SetCaptionText and
		/// SetSecurityEnabledState read it there. While it is true, selecting an account neither
		/// releases nor loads details, Save and New Job stay disabled, and both combo boxes are
		/// locked.
		/// </summary>
		public bool IsArchivedAccount
		{
			get
			{
				return m_blnIsArchivedAccount;
			}
			set
			{
				m_blnIsArchivedAccount = value;
			}
		}
		#endregion

		#region "Private/Protected Properties"
		/// <summary>
		/// Always the process-wide workflow singleton, whatever workflow the constructor was given.
		/// </summary>
		protected __UIWorkFlow.__UIWorkFlow Workflow
		{
			get
			{
				return __UIWorkFlow.__UIWorkFlow.Instance;
			}
		}
		/// <summary>
		/// Creates an empty CPanelAccount on first read when no account was supplied, so callers
		/// going through the property never get null. The setter still accepts null.
		/// </summary>
		protected IPanelAccount CurrentAccount
		{
			get
			{
				if (m_CurrentAccount == null)
				{
					m_CurrentAccount = new __UIWorkFlow.CPanelAccount();
					return m_CurrentAccount;
				}
				else
				{
					return m_CurrentAccount;
				}
			}
			set
			{
				m_CurrentAccount = value;
			}
		}
		/// <summary>
		/// Same lazy pattern as CurrentAccount, creating an empty account list when none was
		/// supplied.
		/// </summary>
		protected IPanelAccounts Accounts
		{
			get
			{
				if (m_Accounts == null)
				{
					m_Accounts = new __UIWorkFlow.CPanelAccounts();
					return m_Accounts;
				}
				else
				{
					return m_Accounts;
				}
			}
		}
		/// <summary>
		/// Supplies UIFileName for ShowHTMLHelp.
		/// </summary>
		private HelpManager m_HelpManager = new HelpManager();
		#endregion

		#region "Private/Protected Methods"

		/// <summary>
		/// Teardown, hooked to the host form's FormClosing in Load. If the user answers No to
		/// disconnecting, closing is cancelled and nothing is torn down. Otherwise it releases the
		/// panel details, stops the connect thread, unhooks and disposes the shared communicator,
		/// and unhooks the menu items and itself. The question is skipped when OK or Cancel already
		/// asked it, through m_bAskedToDisconnect.
		/// </summary>
		private void ParentFormClosing(object sender, FormClosingEventArgs e)
		{
			if (!this.m_bAskedToDisconnect && modMain.gbl_Communicator != null && modMain.gbl_Communicator.IsConnected)
			{
				if (MessageBox.Show(this, EDUIRes.ResourceStrings.LoadString("PANELEDIT_MSG_DO_YOU_WANT_TO_DISCONNECT"), EDUIRes.ResourceStrings.LoadString("PANELEDIT_DISCONNECT"), MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.No)
				{
					e.Cancel = true;
					return;
				}
			}

			// Set before any teardown so that status and button updates queued by worker threads
			// return without touching controls that are being destroyed.
			this.m_bParentFormClosing = true;

			if (this.CurrentAccount.Panel.PanelDetails != null)
			{
				// Puts the saved account number back into the account object so an unsaved edit
				// does not linger in it. The finally block makes ClearDetails run even when
				// ReleasePanelDetails throws.
				this.ResetAccountNumber(this.CurrentAccount);
				try
				{
					this.Workflow.ReleasePanelDetails(this.CurrentAccount.Panel.PanelDetails);
					this.CurrentAccount.Panel.PanelDetails = null;
				}
				finally
				{
					this.CurrentAccount.Panel.ClearDetails();
				}
			}

			// AbortJob asks the communicator to stop the running job. Join(15000) caps the wait at
			// 15 seconds, so the thread may still be alive when teardown goes on.
			if (m_tConnectThread != null)
			{
				if (modMain.gbl_Communicator != null)
				{
					modMain.gbl_Communicator.AbortJob();
				}

				if (m_tConnectThread.IsAlive)
				{
					m_tConnectThread.Join(15000);
				}
			}

			// Removes the same seven handlers that CreateCommunicator attached, then disconnects
			// and disposes. Nulling the global makes the next connection create a fresh
			// communicator.
			if (modMain.gbl_Communicator != null)
			{
				modMain.gbl_Communicator.CompletedJob -= new RemotingJobServer.OnCompletedJobDelegate(g_Communicator_CompletedJob);
				modMain.gbl_Communicator.CallinJob -= new RemotingJobServer.OnCallinJobDelegate(g_Communicator_CallinJob);
				modMain.gbl_Communicator.GetSecurityKeys -= new RemotingJobServer.OnGetSecurityKeysDelegate(g_Communicator_GetSecurityKeys);
				modMain.gbl_Communicator.JobStatusReport -= new RemotingJobServer.OnJobStatusReportDelegate(g_Communicator_JobStatusReport);
				modMain.gbl_Communicator.OnCommunicatorInfoChanged -= new OnCommunicatorInfoChangedDelegate(g_Communicator_OnCommunicatorInfoChanged);
				modMain.gbl_Communicator.GetDBOptionData -= new RemotingJobServer.OnGetDBOptionDelegate(g_Communicator_OnGetDBOption);
				modMain.gbl_Communicator.GetEncryptionKeyData -= new RemotingJobServer.OnGetEncryptionKeyDelegate(g_Communicator_OnGetEncryptionKey);

				modMain.gbl_Communicator.Disconnect();
				modMain.gbl_Communicator.Dispose();
				modMain.gbl_Communicator = null;
			}

			// Items added by tsdbOptions_DropDownOpening carry click handlers back to this
			// control; they are detached here.
			foreach (object oItem in this.tsmRingHangRing.DropDownItems)
			{
				((ToolStripMenuItem)oItem).Click -= this.tsmRingHangRingItems_OnClick;
			}

			// Unhooked so a later closing of the same form does not run this teardown again.
			this.FindForm().FormClosing -= ParentFormClosing;
		}

		/// <summary>
		/// The order matters. SetCaptionText and SetSecurityEnabledState read the archived flag.
		/// PopulatePanelTypeList selects the account's type, which through
		/// cmbPanelType_SelectedIndexChanged and PopulateAccountData selects the account and so
		/// loads its details. FindForm only finds the host form once the control has been placed on
		/// it, which is why the closing hook is attached here rather than in the constructor.
		/// </summary>
		protected virtual void PanelEditControl_Load(object sender, EventArgs e)
		{
			Cursor.Current = Cursors.WaitCursor;
			this.SetCaptionText();
			this.PopulatePanelTypeList();
			this.SetSecurityEnabledState();
			this.FindForm().FormClosing += ParentFormClosing;

			Cursor.Current = Cursors.Default;
		}
		/// <summary>
		/// Asks about disconnecting if a connection is live, then flags it so ParentFormClosing
		/// does not ask again. Saves, and stops with the details still loaded when m_bSaveFailed
		/// shows the save threw, so the user can retry. Otherwise it releases the details and
		/// raises Saved or Close.
		/// </summary>
		private void btnOK_Click(object sender, System.EventArgs e)
		{
			try
			{
				if (modMain.gbl_Communicator != null && modMain.gbl_Communicator.IsConnected)
				{
					if (MessageBox.Show(this, EDUIRes.ResourceStrings.LoadString("PANELEDIT_MSG_DO_YOU_WANT_TO_DISCONNECT"), EDUIRes.ResourceStrings.LoadString("PANELEDIT_DISCONNECT"), MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.No)
					{
						return;
					}
				}
				m_bAskedToDisconnect = true;
				switch (this.m_PanelTabs.AccountInfoCtl.CustomerInfoState)
				{
					case CUSTOMER_STATE.ATTACH:
					case CUSTOMER_STATE.EDIT:
					case CUSTOMER_STATE.EDIT_AND_ATTACH:
						// CheckNull trims, so a last name made only of spaces counts as missing
						// and asks the user to confirm continuing.
						if (string.IsNullOrEmpty(this.CheckNull(this.m_PanelTabs.AccountInfoCtl.Customer.LastName)))
						{
							if (Interaction.MsgBox(EDUIRes.ResourceStrings.LoadString("FRMPANEDITCTL_LASTN_CONTINUE"), MsgBoxStyle.OkCancel, EDUIRes.ResourceStrings.LoadString("NEWACNT_CUSTOMER")) == Microsoft.VisualBasic.MsgBoxResult.Cancel)
							{
								return;
							}
						}

						break;
				}
				// The details are released whether or not the save succeeded, unless the save threw.
				bool bSaved = this.SaveAccount();
				if (m_bSaveFailed)
				{
					return;
				}
				if (this.CurrentAccount.Panel.PanelDetails != null)
				{
					// The dynamic-object handler is detached before the details are released, so
					// this control stops receiving their events.
					m_CurrentAccount.Panel.PanelDetails.DyanmicObjectsChanged -= PanelDetails_DynamicObjectsChanged;
					this.Workflow.ReleasePanelDetails(this.CurrentAccount.Panel.PanelDetails);
					this.CurrentAccount.Panel.PanelDetails = null;
					this.CurrentAccount.Panel.ClearDetails();
				}

				// bSaved is false when nothing was dirty and no customer change was stored, or
				// when a save failed without an exception; in that case Close is raised instead of
				// Saved.
				if (bSaved)
				{
					if (this.Saved != null)
					{
						this.Saved();
					}
				}
				else
				{
					if (this.Close != null)
					{
						this.Close();
					}
				}
			}
			catch (Exception ex)
			{
				this.m_UIError.DisplayMessageOnly(ex, ErrorStatus.CONTINUE, ErrorSkip.SHOW_NOTHING, DisplayButtons.OK, MessageBoxType.HAND, DefaultButton.BUTTON1, MessageAlignment.DEFAULT);
			}

		}

		/// <summary>
		/// Discards the edits. The account number is restored from its saved value, the details are
		/// released, and Canceled is raised. If the release throws, the error is shown, but
		/// PanelDetails is still set to null and ClearDetails still runs, so the account is left
		/// without details either way.
		/// </summary>
		private void cmdCancel_Click(System.Object sender, System.EventArgs e)
		{
			try
			{
				if (modMain.gbl_Communicator != null && modMain.gbl_Communicator.IsConnected)
				{
					if (MessageBox.Show(this, EDUIRes.ResourceStrings.LoadString("PANELEDIT_MSG_DO_YOU_WANT_TO_DISCONNECT"), EDUIRes.ResourceStrings.LoadString("PANELEDIT_DISCONNECT"), MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.No)
					{
						return;
					}
				}

				m_bAskedToDisconnect = true;

				if (this.CurrentAccount.Panel.PanelDetails != null)
				{
					this.ResetAccountNumber(this.m_CurrentAccount);
					m_CurrentAccount.Panel.PanelDetails.DyanmicObjectsChanged -= PanelDetails_DynamicObjectsChanged;
					try
					{
						this.Workflow.ReleasePanelDetails(this.CurrentAccount.Panel.PanelDetails);
						this.CurrentAccount.Panel.PanelDetails = null;
					}
					catch (Exception ex)
					{
						this.CurrentAccount.Panel.PanelDetails = null;
						this.m_UIError.DisplayMessageOnly(ex, ErrorStatus.CONTINUE, ErrorSkip.SHOW_NOTHING, DisplayButtons.OK, MessageBoxType.HAND, DefaultButton.BUTTON1, MessageAlignment.DEFAULT);
					}
					this.CurrentAccount.Panel.ClearDetails();
				}

				if (this.Canceled != null)
				{
					this.Canceled();
				}
			}
			catch (Exception ex)
			{
				this.m_UIError.DisplayMessageOnly(ex, ErrorStatus.CONTINUE, ErrorSkip.SHOW_NOTHING, DisplayButtons.OK, MessageBoxType.HAND, DefaultButton.BUTTON1, MessageAlignment.DEFAULT);
			}

		}


		/// <summary>
		/// Shows the template dialog. On OK, and only when the panel has sub-devices, each
		/// sub-device is registered on the chosen template under the module index parsed from its
		/// FullObjectID. Its data is copied only when SetSubModule returns true. The dialog is
		/// disposed whatever the result.
		/// </summary>
		private void cmdPanelTemplate_Click(object sender, System.EventArgs e)
		{
			var oPanel = this.CurrentAccount.Panel;
			PanelTemplateCtl.frmTemplates objTemplate = new PanelTemplateCtl.frmTemplates(oPanel, this.Workflow);
			if (objTemplate.ShowDialog(this.FindForm()) == DialogResult.OK && oPanel.SubDevices.Count > 0)
			{
				var oTemplate = objTemplate.PanelTemplate;
				int iSubmoduleIndex = 0;
				foreach (IDevice oModule in oPanel.SubDevices)
				{
					iSubmoduleIndex = CommonTools.StringHelper.GetModuleIndex(oModule.FullObjectID);
					if (__UIWorkFlow.__UIWorkFlow.Instance.SetSubModule(oTemplate.PanelID, oModule.Type.ID, oModule.FullObjectID, oModule.Type.Revision, oModule.Type.CultureCode, iSubmoduleIndex))
					{
						__UIWorkFlow.__UIWorkFlow.Instance.SetSubModuleData(oTemplate.PanelID, oPanel.ID, oModule, iSubmoduleIndex);
					}
				}
			}
			objTemplate.Dispose();
			objTemplate = null;
		}

		/// <summary>
		/// Looks up the account-number property for the panel type through
		/// PROPERTY_ALIAS.ACCOUNTNUMBER. If that property is dirty and the account holds a
		/// different number, the saved value is written back. For example, with saved value "1234"
		/// and an edited "9999", AccountNumber becomes "1234" again.
		/// </summary>
		private void ResetAccountNumber(IPanelAccount oAccount)
		{
			if (oAccount != null && oAccount.Panel.Details != null)
			{
				IPropertyAlias propertyAlias = null;
				propertyAlias = this.Workflow.PropertyAliases[PROPERTY_ALIAS.ACCOUNTNUMBER, oAccount.Panel.Type];
				PanelDefinition.IObjectInstance instanceAcctNum = oAccount.Panel.Details[propertyAlias.PropID];
				if (instanceAcctNum != null && instanceAcctNum.IsDirty && (oAccount.AccountNumber != instanceAcctNum.SavedValue.ToString()))
				{
					oAccount.AccountNumber = instanceAcctNum.SavedValue.ToString();
				}
			}
		}
		/// <summary>
		/// Lets through one key press per selection change. The first press sets the flag, and
		/// later presses are suppressed until cmbAccountID_SelectedIndexChanged clears it after the
		/// new account has loaded.
		/// </summary>
		private void cmbAccountID_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
		{

			if (!this.bRepeatKeyRestrict)
			{
				bRepeatKeyRestrict = true;
			}
			else
			{
				e.SuppressKeyPress = true;
			}

		}
		/// <summary>
		/// Skipped while SetText refreshes DisplayMember, because that refresh can raise this event
		/// and would otherwise reload the account it is only relabelling.
		/// </summary>
		private void cmbAccountID_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			if (m_bRefreshingDisplayMember)
			{
				return;
			}

			IPanelAccount oSelectedAccount = null;

			// With an item selected, every action button is disabled while the switch runs and is
			// re-enabled below according to the operator's rights.
			if (this.cmbAccountID.SelectedIndex > -1)
			{
				Cursor.Current = Cursors.WaitCursor;
				cmdNewJob.Enabled = false;
				btnOK.Enabled = false;
				cmdApply.Enabled = false;
				cmdCancel.Enabled = false;
				cmdChanges.Enabled = false;
				// Archived mode keeps the account passed to the constructor and only rebuilds the
				// tabs for it.
				if (!m_blnIsArchivedAccount)
				{
					//Release the Old Panel Account
					if (this.CurrentAccount.Panel.PanelDetails != null)
					{
						this.ResetAccountNumber(this.CurrentAccount);
						m_CurrentAccount.Panel.PanelDetails.DyanmicObjectsChanged -= PanelDetails_DynamicObjectsChanged;
						this.Workflow.ReleasePanelDetails(this.CurrentAccount.Panel.PanelDetails);
						this.CurrentAccount.Panel.PanelDetails = null;
						this.CurrentAccount.Panel.ClearDetails();
					}

					//Lets Load in the new Panel Account
					oSelectedAccount = (IPanelAccount)this.cmbAccountID.SelectedItem;
					// Switching follows a fixed order: the old details are released first, then
					// the new account, its definition, fresh details from CreatePanelDetails and
					// its values from GetAccount, and then the dynamic-object handler is attached.
					this.CurrentAccount = oSelectedAccount;
					m_SelectedPanelDefinition = (PanelDefinition.IPanelDefinition)Workflow.PanelDefinitions[this.CurrentAccount.Panel.Type.ID.ToString()];
					this.cmbPanelType.SelectedItem = this.m_SelectedPanelDefinition;

					// Details are created only for a known type with an ID above zero; otherwise
					// the account keeps whatever PanelDetails it already had.
					if (CurrentAccount != null && CurrentAccount.Panel.Type.ID > 0 && m_SelectedPanelDefinition != null)
					{
						this.m_PanelTabs.Clear();

						//Get the details of the Panel
						this.CurrentAccount.Panel.PanelDetails = this.Workflow.CreatePanelDetails(this.m_SelectedPanelDefinition.FullObjectID);
						this.Workflow.GetAccount(this.CurrentAccount);
						m_CurrentAccount.Panel.PanelDetails.DyanmicObjectsChanged += PanelDetails_DynamicObjectsChanged;
					}
				}
				//Now lets load the Account Info Tab
				this.LoadAccountInfoTab();
				//Now lets load the Panel Information
				this.LoadPanelTabs(this.m_CurrentAccount.Panel.PanelDetails);
				// After the later reassignments, OK and Apply end up enabled exactly when the
				// operator's rights contain "4". New Job needs "5" and a non-lite version, and
				// Template is enabled for any account that is not archived.
				if (!m_blnIsArchivedAccount)
				{
					if (Workflow.GetLoginOperator().UserRights.Contains("4"))
					{
						cmdApply.Enabled = true;
						btnOK.Enabled = true;
					}
					if (!__UIWorkFlow.__UIWorkFlow.Instance.IsLiteVersion && Workflow.GetLoginOperator().UserRights.Contains("5"))
					{
						cmdNewJob.Enabled = true;
					}
					this.btnOK.Enabled = Workflow.GetLoginOperator().UserRights.Contains("4");
					cmdApply.Enabled = Workflow.GetLoginOperator().UserRights.Contains("4");
					cmdPanelTemplate.Enabled = true;
				}
				cmdCancel.Enabled = true;
			}
			// Clears the key guard so the next key press in the combo box is accepted.
			bRepeatKeyRestrict = false;
		}

		/// <summary>
		/// Disables the buttons that depend on an account and refills the account list; if the
		/// current account is in the new list, reselecting it enables them again.
		/// </summary>
		protected void cmbPanelType_SelectedIndexChanged(object sender, EventArgs e)
		{

			cmdPanelTemplate.Enabled = false;
			cmdNewJob.Enabled = false;
			btnOK.Enabled = false;
			cmdApply.Enabled = false;
			PopulatePanelAccountList();
		}

		/// <summary>
		/// Saves in place; the details stay loaded and no event is raised, whatever SaveAccount
		/// returns.
		/// </summary>
		private void cmdApply_Click(System.Object sender, System.EventArgs e)
		{
			this.SaveAccount();
		}

		private void cmdChanges_Click(System.Object sender, System.EventArgs e)
		{
			frmChanging objChangesForm = new frmChanging(this.CurrentAccount.Panel);
			objChangesForm.ShowDialog();
			objChangesForm.Dispose();
		}

		/// <summary>
		/// Wraps the current details in a new panel and account with the same ID for the
		/// Differences dialog. The tabs are refreshed afterwards so any values the dialog changed
		/// in the shared details are shown.
		/// </summary>
		private void cmdDifferences_Click(System.Object sender, System.EventArgs e)
		{
			IPanelAccount PanelAccount = new __UIWorkFlow.CPanelAccount(new __UIWorkFlow.CPanel(this.CurrentAccount.Panel.PanelDetails));
			PanelAccount.ID = this.CurrentAccount.Panel.ID;
			Differences prdDifferences = new Differences(Workflow, PanelAccount);
			prdDifferences.ShowDialog();
			prdDifferences.Dispose();
			this.RefreshUIValues();
		}

		private void cmdHelp_Click(System.Object sender, System.EventArgs e)
		{
			// The Tag holds the help topic path set in the designer.
			this.ShowHTMLHelp(this, cmdHelp.Tag.ToString());
		}

		/// <summary>
		/// Unsaved changes must be saved before a job can be opened; choosing Cancel leaves without
		/// opening the job form. The local Accounts is null, so the job form receives no account
		/// list.
		/// </summary>
		private void cmdNewJob_Click(System.Object sender, System.EventArgs e)
		{
			IPanelAccounts Accounts = null;
			if (IsDirty())
			{
				if (MessageBox.Show(this, EDUIRes.ResourceStrings.LoadString("PANELEDIT_SAVECHANGES"), EDUIRes.ResourceStrings.LoadString("1509"), MessageBoxButtons.OKCancel, MessageBoxIcon.Question, MessageBoxDefaultButton.Button2) == DialogResult.OK)
				{
					this.SaveAccount();
				}
				else
				{
					return;
				}
			}


			JobEdit.frmJobEdit frmNewJob = new JobEdit.frmJobEdit(this.Workflow, this.CurrentAccount, Accounts);
			frmNewJob.EvJobChanged += JobEdit_EvJobChangedHandler;
			// The job-changed handler is attached only while the modal form is open, and DoEvents
			// afterwards lets queued messages run.
			frmNewJob.ShowDialog();
			frmNewJob.EvJobChanged -= JobEdit_EvJobChangedHandler;
			frmNewJob.Dispose();
			Application.DoEvents();
		}
		#endregion

		#region AcctInfo Tab Events
		/// <summary>
		/// Re-applies the rules for enabling buttons after any edit on the account-info tab.
		/// </summary>
		private void AcctInfo_ValueChanged()
		{
			UpdateControls();
		}
		/// <summary>
		/// Records the job the job form created or changed, so HasJob and the phone update in
		/// SaveAccount use it.
		/// </summary>
		private void JobEdit_EvJobChangedHandler(object sender, __UIWorkFlow.CJobEventArgs e)
		{
			this.CurrentAccount.JobID = e.Job.ID;
			UpdateControls();
		}
		#endregion

		#region "Panel Properties Control Events"
		/// <summary>
		/// Only a missing help file is caught and shown; other exceptions propagate.
		/// </summary>
		private void PanelTabs_HelpRequestedEvent(object sender, HelpDataSend HelpDataSend)
		{
			try
			{
				ShowPanelHelp(HelpDataSend);
			}
			catch (System.IO.FileNotFoundException exHH)
			{
				CError uiError = new CError();
				uiError.DisplayMessageOnly(exHH, ErrorStatus.STANDARD, ErrorSkip.SHOW_NOTHING, DisplayButtons.OK, MessageBoxType.INFORMATION, DefaultButton.BUTTON1, MessageAlignment.DEFAULT);
			}
		}
		/// <summary>
		/// For panel type ID 70 the help file is named after the panel type and the HelpID is used
		/// as the topic. For other types the first dot-separated part of the HelpID is replaced
		/// with the fixed prefix in the code and the parts are joined again. For example "A.B.C"
		/// gives "&lt;prefix&gt;.B.C." from the loop, and the Mid call then drops the last dot.
		/// </summary>
		private void ShowPanelHelp(HelpDataSend HelpDataSend)
		{
			string sHelpID = null;
			string[] sTmp = null;
			int i = 0;
			sHelpID = HelpDataSend.GridObject.ObjectInstance.HelpID;
			if (this.CurrentAccount.Panel.Type.ID == 70)
			{
				HelpManager oPanelHelpManager = new HelpManager(this.CurrentAccount.Panel.Type.Name);
				Help.ShowHelp(this, oPanelHelpManager.FileName, sHelpID + ".htm");
				return;
			}
			sTmp = sHelpID.Split('.');
			sTmp[0] = "Concord4";
			string sNewHelpID = "";
			for (i = Information.LBound(sTmp, 1); i <= Information.UBound(sTmp, 1); i++)
			{
				sNewHelpID = sNewHelpID + sTmp[i] + ".";
			}

			sNewHelpID = Strings.Trim(Strings.Mid(sNewHelpID, 1, Strings.Len(sNewHelpID) - 1));
			sHelpID = sNewHelpID;
			HelpManager oHelpManager = new HelpManager("Concord 4");
			Help.ShowHelp(this, oHelpManager.FileName, sHelpID + ".htm");
		}
		/// <summary>
		/// Shows the object's full name with the rejected value, or the literal "&lt;Nothing&gt;"
		/// when the value is null.
		/// </summary>
		private void PanelTabs_InvalidUIValueEvent(object sender, InvalidPDOValueEventArgs ive)
		{
			if (ive.InvalidValue != null)
			{
				MessageBox.Show(string.Format(EDUIRes.ResourceStrings.LoadString("FRMPANEDITCTL_INVAL"), ive.GridObject.ObjectInstance.FullName, ive.InvalidValue.ToString()), EDUIRes.ResourceStrings.LoadString("FRMMAIN_CAPTION"), MessageBoxButtons.OK, MessageBoxIcon.Error);
			}
			else
			{
				MessageBox.Show(string.Format(EDUIRes.ResourceStrings.LoadString("FRMPANEDITCTL_INVAL"), ive.GridObject.ObjectInstance.FullName, "<Nothing>"), EDUIRes.ResourceStrings.LoadString("FRMMAIN_CAPTION"), MessageBoxButtons.OK, MessageBoxIcon.Error);
			}
		}
		/// <summary>
		/// Enables Changes unless the account is archived, and passes the changed object instance
		/// on to the account-info control.
		/// </summary>
		private void PanelTabs_ValueChangedEvent(object sender, ValueChangedEventArgs e)
		{
			if (!m_blnIsArchivedAccount)
			{
				cmdChanges.Enabled = true;
			}

			this.m_PanelTabs.AccountInfoCtl.PanelValueChanged(e.GridObject.ObjectInstance);
		}
		#endregion
		/// <summary>
		/// Builds a new account-info control for each account. Handlers are detached from the old
		/// instance first, so it stops calling back into this control. Both buttons start disabled
		/// and arm/disarm hidden, and the group box is shown only if either button is visible.
		/// Always returns true.
		/// </summary>
		private bool LoadAccountInfoTab()
		{
			if (m_PanelTabs.AccountInfoCtl != null)
			{
				m_PanelTabs.AccountInfoCtl.btnAdvanced.Click -= this.AcctInfoCtl_btnAdvanced_OnClick;
				m_PanelTabs.AccountInfoCtl.btnArmDisarm.Click -= this.AcctInfoCtl_btnArmDisarm_OnClick;
			}

			m_PanelTabs.AccountInfoCtl = new AccountInfoControl(Workflow, this.m_CurrentAccount);
			m_PanelTabs.AccountInfoCtl.btnAdvanced.Click += this.AcctInfoCtl_btnAdvanced_OnClick;
			m_PanelTabs.AccountInfoCtl.btnArmDisarm.Click += this.AcctInfoCtl_btnArmDisarm_OnClick;
			m_PanelTabs.AccountInfoCtl.btnArmDisarm.Enabled = false;
			m_PanelTabs.AccountInfoCtl.btnAdvanced.Enabled = false;
			this.SetArmDisarmFeatures(false);
			// The non-short-circuit & still gives a plain logical AND here, because both sides are
			// bool.
			if (m_PanelTabs.AccountInfoCtl.btnAdvanced.Visible == false & m_PanelTabs.AccountInfoCtl.btnArmDisarm.Visible == false)
			{
				m_PanelTabs.AccountInfoCtl.GroupBox1.Visible = false;
			}
			else
			{
				m_PanelTabs.AccountInfoCtl.GroupBox1.Visible = true;
			}
			return true;
		}

		/// <summary>
		/// Works on CurrentAccount's details rather than the argument. Once the panel has been
		/// contacted, the account-number property is made non-editable. AccountExtPropID is null
		/// when the account has no extension. Assigning DeviceDetails rebinds the tabs.
		/// </summary>
		protected void LoadPanelTabs(IPanelInstance iPanelInst)
		{
			Cursor.Current = Cursors.WaitCursor;
			string sObjID = Workflow.PropertyAliases[PROPERTY_ALIAS.ACCOUNTNUMBER, this.m_CurrentAccount.Panel.Type].PropID;
			PanelDefinition.IObjectInstance instance = null;
			instance = this.CurrentAccount.Panel.PanelDetails[sObjID];

			if (m_CurrentAccount.PanelContacted == true)
			{
				instance.Security.Editable = PanelDefinition.COMPONENT_SCOPE.NONE;
			}

			string sAcctExtensionID = this.GetAccountExtensionPropID();
			m_PanelTabs.AccountExtPropID = sAcctExtensionID;
			m_PanelTabs.DeviceDetails = this.CurrentAccount.Panel.PanelDetails;
			Cursor.Current = Cursors.Default;
		}


		/// <summary>
		/// Sorting is turned off while items are added and on again afterwards, so the list is
		/// sorted once. Only accounts whose panel type ID equals the selected definition's
		/// BaseObjectID are listed. With no definition selected the list stays empty, and
		/// PopulateAccountData then clears the tabs.
		/// </summary>
		private void PopulatePanelAccountList()
		{
			PanelDefinition.IPanelDefinition objDefinition = null;
			IPanelAccount oAccount = null;

			cmbAccountID.Items.Clear();
			cmbAccountID.Sorted = false;
			this.cmbAccountID.DisplayMember = "FullAccountNumber";
			objDefinition = this.cmbPanelType.SelectedItem as PanelDefinition.IPanelDefinition;
			foreach (IPanelAccount tempLoopVar_oAccount in Accounts)
			{
				oAccount = tempLoopVar_oAccount;
				if (objDefinition != null && oAccount.Panel.Type.ID == objDefinition.BaseObjectID)
				{
					cmbAccountID.Items.Add(oAccount);
				}
			}
			cmbAccountID.Sorted = true;
			this.PopulateAccountData();
			objDefinition = null;
		}
		/// <summary>
		/// An item matches only when both the account ID and the account-extension ID equal the
		/// current account's, so two accounts sharing an ID but with different extensions are told
		/// apart. Selecting the match raises cmbAccountID_SelectedIndexChanged, which loads it.
		/// With no match the text and the tabs are cleared.
		/// </summary>
		protected void PopulateAccountData()
		{
			IPanelAccount oAccount = null;
			int iCounter = 0;
			bool bPanelFound = false;

			for (iCounter = 0; iCounter <= this.cmbAccountID.Items.Count - 1; iCounter++)
			{
				oAccount = (IPanelAccount)this.cmbAccountID.Items[iCounter];
				if (oAccount.ID == this.CurrentAccount.ID && oAccount.AccountExtension.ID == this.CurrentAccount.AccountExtension.ID)
				{
					this.cmbAccountID.SelectedIndex = iCounter;
					bPanelFound = true;
					break;
				}
			}
			if (!bPanelFound)
			{
				this.cmbAccountID.Text = "";
				this.m_PanelTabs.Clear();
			}
			oAccount = null;
		}
		/// <summary>
		/// Lists every definition. cmbPanelType is sorted (set in the designer), so i is a position
		/// in sorted order. The first entry whose BaseObjectID equals the account's panel type is
		/// selected, which starts the account list; if none matches, nothing is selected.
		/// </summary>
		protected void PopulatePanelTypeList()
		{
			int i = 0;

			foreach (IPanelDefinition tempLoopVar_panelDefinition in Workflow.PanelDefinitions)
			{
				var panelDefinition = tempLoopVar_panelDefinition;
				this.cmbPanelType.Items.Add(panelDefinition);
			}
			this.cmbPanelType.DisplayMember = "Name";
			if (this.cmbPanelType.Items.Count > 0)
			{
				i = 0;
				for (; i < this.cmbPanelType.Items.Count; i++)
				{
					PanelDefinition.IPanelDefinition objPanelType = this.cmbPanelType.Items[i] as PanelDefinition.IPanelDefinition;
					if (objPanelType != null && this.CurrentAccount.Panel.Type.ID == objPanelType.BaseObjectID)
					{
						this.cmbPanelType.SelectedIndex = i;
						return;
					}
				}
			}
		}

		/// <summary>
		/// Redraws the grids from the current details and re-applies the button rules; always
		/// returns true.
		/// </summary>
		protected bool RefreshUIValues()
		{
			m_PanelTabs.RefreshWithData();
			UpdateControls();
			return true;
		}
		/// <summary>
		/// Loads localized captions; in archived mode the account-number label is replaced with
		/// fixed English text.
		/// </summary>
		private void SetCaptionText()
		{
			cmdCancel.Text = EDUIRes.ResourceStrings.LoadString("FRMPANEDITCTL_CANCEL");
			grpAccountDetails.Text = EDUIRes.ResourceStrings.LoadString("FRMPANEDITCTL_ACCNTDET");
			Label3.Text = EDUIRes.ResourceStrings.LoadString("FRMPANEDITCTL_PANTYP");
			Label2.Text = EDUIRes.ResourceStrings.LoadString("FRMPANEDITCTL_ACCNUM");
			grpJobs.Text = EDUIRes.ResourceStrings.LoadString("FRMPANEDITCTL_JOBS");
			cmdNewJob.Text = EDUIRes.ResourceStrings.LoadString("FRMPANEDITCTL_NEWEDIT");
			grpPanel.Text = EDUIRes.ResourceStrings.LoadString("FRMPANEDITCTL_PANEL");
			cmdDifferences.Text = EDUIRes.ResourceStrings.LoadString("FRMPANEDITCTL_DIFF");
			cmdApply.Text = EDUIRes.ResourceStrings.LoadString("FRMPANEDITCTL_APPLY");
			cmdHelp.Text = EDUIRes.ResourceStrings.LoadString("FRMPANEDITCTL_HLP");
			btnOK.Text = EDUIRes.ResourceStrings.LoadString("FRMPANEDITCTL_OK");
			cmdChanges.Text = EDUIRes.ResourceStrings.LoadString("FRMPANEDITCTL_CHNGES");
			cmdPanelTemplate.Text = EDUIRes.ResourceStrings.LoadString("FRMPANEDITCTL_CRTPANTEMP");
			this.tssbReadProp.Text = EDUIRes.ResourceStrings.LoadString("FRMPANEDITCTL_READPROPERTY");
			this.tsmReadProp.Text = EDUIRes.ResourceStrings.LoadString("FRMPANEDITCTL_READPROPERTY");
			this.tsmReadPage.Text = EDUIRes.ResourceStrings.LoadString("FRMPANEDITCTL_READPAGE");
			this.tsmReadEntirePanel.Text = EDUIRes.ResourceStrings.LoadString("FRMPANEDITCTL_READENTIREPANEL");
			this.tssbWriteProp.Text = EDUIRes.ResourceStrings.LoadString("FRMPANEDITCTL_WRITEPROPERTY");
			this.tsmWriteProp.Text = EDUIRes.ResourceStrings.LoadString("FRMPANEDITCTL_WRITEPROPERTY");
			this.tsmWritePage.Text = EDUIRes.ResourceStrings.LoadString("FRMPANEDITCTL_WRITEPAGE");
			this.tsmWriteEntirePanel.Text = EDUIRes.ResourceStrings.LoadString("FRMPANEDITCTL_WRITEENTIREPANEL");
			this.tsbAbort.Text = EDUIRes.ResourceStrings.LoadString("FRMPANEDITCTL_ABORT");
			this.tsmModemSettings.Text = EDUIRes.ResourceStrings.LoadString("FRMPANEDITCTL_MODEMSETTINGS");
			this.tsmRingHangRing.Text = EDUIRes.ResourceStrings.LoadString("FRMPANEDITCTL_RHR");
			if (m_blnIsArchivedAccount)
			{
				Label2.Text = "Archived Account Number";
			}
		}
		/// <summary>
		/// Every secured control is disabled first, then each gets a security object named after
		/// it. DetermineSecurityEnabledState then enables controls from the operator's rights.
		/// Archived accounts skip that step, so these controls stay disabled and both combo boxes
		/// are locked as well. New Job gets security only outside the lite version.
		/// </summary>
		protected void SetSecurityEnabledState()
		{
			WinAuth.CSecurityObject objSecurityObj = null;

			btnOK.Enabled = false;
			cmdApply.Enabled = false;
			cmdChanges.Enabled = false;
			cmdDifferences.Enabled = false;
			cmdPanelTemplate.Enabled = false;
			cmdNewJob.Enabled = false;
			this.tsbConnect.Enabled = false;
			this.tsdbOptions.Enabled = false;

			objSecurityObj = new WinAuth.CSecurityObject(false, true, false, false, false, false, false, false, false, "btnOK");
			SecurityExtender1.SetHasSecurityProperty(btnOK, "True");
			SecurityExtender1.SetPropertyVal(btnOK, objSecurityObj);
			objSecurityObj = new WinAuth.CSecurityObject(false, true, false, false, false, false, false, false, false, "cmdApply");
			SecurityExtender1.SetHasSecurityProperty(cmdApply, "True");
			SecurityExtender1.SetPropertyVal(cmdApply, objSecurityObj);
			objSecurityObj = new WinAuth.CSecurityObject(false, false, false, false, false, false, false, false, false, "cmdChanges");
			SecurityExtender1.SetHasSecurityProperty(cmdChanges, "True");
			SecurityExtender1.SetPropertyVal(cmdChanges, objSecurityObj);
			if (!__UIWorkFlow.__UIWorkFlow.Instance.IsLiteVersion)
			{
				objSecurityObj = new WinAuth.CSecurityObject(false, false, true, false, false, false, false, false, false, "cmdNewJob");
				SecurityExtender1.SetHasSecurityProperty(cmdNewJob, "True");
				SecurityExtender1.SetPropertyVal(cmdNewJob, objSecurityObj);
			}
			objSecurityObj = new WinAuth.CSecurityObject(false, false, false, true, false, false, false, false, false, "cmdPanelTemplate");
			SecurityExtender1.SetHasSecurityProperty(cmdPanelTemplate, "True");
			SecurityExtender1.SetPropertyVal(cmdPanelTemplate, objSecurityObj);
			objSecurityObj = new WinAuth.CSecurityObject(false, false, true, false, false, false, false, false, false, "tsbConnect");
			SecurityExtender1.SetHasSecurityProperty(this.tsbConnect, "True");
			SecurityExtender1.SetPropertyVal(this.tsbConnect, objSecurityObj);
			objSecurityObj = new WinAuth.CSecurityObject(false, false, true, false, false, false, false, false, false, "tsdbOptions");
			SecurityExtender1.SetHasSecurityProperty(this.tsdbOptions, "True");
			SecurityExtender1.SetPropertyVal(this.tsdbOptions, objSecurityObj);
			if (!m_blnIsArchivedAccount)
			{
				SecurityExtender1.DetermineSecurityEnabledState(this.Workflow.GetLoginOperator().UserRights);
			}
			else
			{
				this.cmbPanelType.Enabled = false;
				this.cmbAccountID.Enabled = false;
			}
		}

		/// <summary>
		/// Needs both the account-info control and loaded details; once OK or Cancel has released
		/// the details it returns false. The non-short-circuit | reads all three dirty flags.
		/// </summary>
		private bool IsDirty()
		{
			// OK releases the details before the form closes; a control validated on closing
			// (Mono validates the focused control then) still asks.
			return (m_PanelTabs.AccountInfoCtl != null && this.CurrentAccount.Panel.PanelDetails != null && (this.CurrentAccount.Panel.PanelDetails.Properties.IsDirty | m_PanelTabs.AccountInfoCtl.IsDirty | this.CurrentAccount.Panel.PanelDetails.SubDevices.IsDirty));
		}

		/// <summary>
		/// Has no null guards, so the details and the account-info control must already be loaded.
		/// </summary>
		private bool PanelIsDirty()
		{
			return (this.CurrentAccount.Panel.PanelDetails.Properties.IsDirty | this.m_PanelTabs.AccountInfoCtl.AccountInfoIsDirty);
		}

		/// <summary>
		/// Works in two phases: first the customer change chosen by CustomerInfoState, then the
		/// account itself if anything is dirty. When the account phase runs, its result overwrites
		/// bSaved, so a stored customer followed by a failed ChangeAccount returns false.
		/// m_bSaveFailed is cleared here and set only in the catch block.
		/// </summary>
		private bool SaveAccount()
		{
			bool bSaved = false;
			bool bFoundMatch = false;
			m_bSaveFailed = false;
			try
			{
				Cursor.Current = Cursors.WaitCursor;
				CUSTOMER_STATE iCustomerInfo = this.m_PanelTabs.AccountInfoCtl.CustomerInfoState;
				switch (iCustomerInfo)
				{
					case CUSTOMER_STATE.ATTACH:
						// Attaching needs a non-blank last name; without one nothing is stored and
						// bSaved stays false.
						if (string.IsNullOrEmpty(this.CheckNull(this.m_PanelTabs.AccountInfoCtl.Customer.LastName)))
						{
							Interaction.MsgBox(EDUIRes.ResourceStrings.LoadString("FRMPANEDITCTL_LASTN"), MsgBoxStyle.Critical, null);
						}
						else
						{
							if (Workflow.AttachCustomer(this.CurrentAccount.Panel.ID, this.m_PanelTabs.AccountInfoCtl.Customer.ID))
							{
								bSaved = true;
								this.CurrentAccount.Customer.ID = this.m_PanelTabs.AccountInfoCtl.Customer.ID;
							}
							else
							{
								Interaction.MsgBox(EDUIRes.ResourceStrings.LoadString("FRMPANEDITCTL_SAVECUST"), MsgBoxStyle.Critical, null);
							}
						}
						break;

					// Looks for an existing customer with the same first and last name, ignoring
					// case. Matching city and street take it and stop. A candidate with the same
					// name, where the entered city and street are both blank and the stored ones
					// differ from them, is taken but the scan goes on, so a later exact match
					// wins. For example, "Ann Lee" entered with no address takes a stored "Ann
					// Lee" who has one. With no match a new customer is added (a result above zero
					// counts as success) and then attached.
					case CUSTOMER_STATE.ADD_AND_ATTACH:
						foreach (ICustomer oCustomer in Workflow.Customers)
						{
							if (Strings.LCase(oCustomer.FirstName) == Strings.LCase(this.m_PanelTabs.AccountInfoCtl.Customer.FirstName) && Strings.LCase(oCustomer.LastName) == Strings.LCase(this.m_PanelTabs.AccountInfoCtl.Customer.LastName))
							{
								if (string.IsNullOrEmpty(this.m_PanelTabs.AccountInfoCtl.Customer.City) && Strings.LCase(oCustomer.City) != Strings.LCase(this.m_PanelTabs.AccountInfoCtl.Customer.City) & (string.IsNullOrEmpty(this.m_PanelTabs.AccountInfoCtl.Customer.Street) && Strings.LCase(oCustomer.Street) != Strings.LCase(this.m_PanelTabs.AccountInfoCtl.Customer.Street)))
								{
									m_PanelTabs.AccountInfoCtl.Customer = oCustomer;
									bFoundMatch = true;
								}
								else if (Strings.LCase(oCustomer.City) == Strings.LCase(this.m_PanelTabs.AccountInfoCtl.Customer.City) && Strings.LCase(oCustomer.Street) == Strings.LCase(this.m_PanelTabs.AccountInfoCtl.Customer.Street))
								{
									m_PanelTabs.AccountInfoCtl.Customer = oCustomer;
									bFoundMatch = true;
									break;
								}
							}
						}
						if (bFoundMatch)
						{
							if (Workflow.AttachCustomer(this.CurrentAccount.Panel.ID, this.m_PanelTabs.AccountInfoCtl.Customer.ID))
							{
								bSaved = true;
								this.CurrentAccount.Customer.ID = this.m_PanelTabs.AccountInfoCtl.Customer.ID;
							}
						}
						else
						{
							if (Workflow.AddCustomer(this.m_PanelTabs.AccountInfoCtl.Customer) > 0)
							{
								if (Workflow.AttachCustomer(this.CurrentAccount.Panel.ID, this.m_PanelTabs.AccountInfoCtl.Customer.ID))
								{
									bSaved = true;
									this.CurrentAccount.Customer.ID = this.m_PanelTabs.AccountInfoCtl.Customer.ID;
								}
							}
						}
						break;

					// After a successful detach the account takes whatever customer ID the
					// account-info control holds.
					case CUSTOMER_STATE.DETACH:
						if (Workflow.DetachCustomer(this.CurrentAccount.Panel.ID))
						{
							bSaved = true;
							this.CurrentAccount.Customer.ID = this.m_PanelTabs.AccountInfoCtl.Customer.ID;
						}
						else
						{
							Interaction.MsgBox(EDUIRes.ResourceStrings.LoadString("FRMPANEDITCTL_SAVECUST"), MsgBoxStyle.Critical, null);
						}
						break;

					case CUSTOMER_STATE.EDIT_AND_ATTACH:
						if (string.IsNullOrEmpty(this.CheckNull(m_PanelTabs.AccountInfoCtl.Customer.LastName)))
						{
							Interaction.MsgBox(EDUIRes.ResourceStrings.LoadString("FRMPANEDITCTL_LASTN"), MsgBoxStyle.Critical, null);
						}
						else
						{
							// With &&, AttachCustomer runs only when ChangeCustomer succeeded.
							if (Workflow.ChangeCustomer(this.m_PanelTabs.AccountInfoCtl.Customer) && Workflow.AttachCustomer(this.CurrentAccount.Panel.ID, this.m_PanelTabs.AccountInfoCtl.Customer.ID))
							{
								bSaved = true;
								this.CurrentAccount.Customer.ID = this.m_PanelTabs.AccountInfoCtl.Customer.ID;
							}
						}
						break;

					// Edits the attached customer only; the account's customer ID is not touched.
					case CUSTOMER_STATE.EDIT:
						if (string.IsNullOrEmpty(this.CheckNull(m_PanelTabs.AccountInfoCtl.Customer.LastName)))
						{
							Interaction.MsgBox(EDUIRes.ResourceStrings.LoadString("FRMPANEDITCTL_LASTN"), MsgBoxStyle.Critical, null);
						}
						else if (Workflow.ChangeCustomer(this.m_PanelTabs.AccountInfoCtl.Customer))
						{
							bSaved = true;
						}
						else
						{
							Interaction.MsgBox(EDUIRes.ResourceStrings.LoadString("FRMPANEDITCTL_SAVECUST"), MsgBoxStyle.Critical, null);
						}
						break;

					case CUSTOMER_STATE.UNCHANGED:
						break;
				}
				// The panel phone is copied into the account's job only when the phone changed and
				// a job exists (JobID above zero). A successful ChangeAccount cleans the property
				// dirty flags and both account-info flags.
				if (this.IsDirty())
				{
					if (this.m_PanelTabs.AccountInfoCtl.IsDirty)
					{
						if (m_PanelTabs.AccountInfoCtl.PanelPhoneChanged && this.CurrentAccount.JobID > 0)
						{
							Workflow.ChangePanelPhoneInJob(this.CurrentAccount.JobID, this.CurrentAccount.PanelPhone);
						}
					}
					if (!Workflow.ChangeAccount(this.CurrentAccount))
					{
						Interaction.MsgBox(EDUIRes.ResourceStrings.LoadString("FRMPANEDITCTL_SAVEFL"), MsgBoxStyle.Critical, null);
						bSaved = false;
					}
					else
					{
						bSaved = true;
						this.CurrentAccount.Panel.PanelDetails.Properties.Clean();
						m_PanelTabs.AccountInfoCtl.AccountInfoIsDirty = false;
						m_PanelTabs.AccountInfoCtl.IsDirty = false;
					}
				}
				// UpdateControls only turns buttons on, so this re-applies the enabling rules
				// after a successful save.
				if (bSaved)
				{
					UpdateControls();
				}
				Cursor.Current = Cursors.Default;
			}
			catch (Exception ex)
			{
				System.Data.OleDb.OleDbException oleEx = null;
				if (ex is System.Data.OleDb.OleDbException)
				{
					oleEx = (System.Data.OleDb.OleDbException)ex;
				}
				// For an OleDbException with this error code, only a database message is shown and
				// m_bSaveFailed stays false, so btnOK_Click goes on to release the details.
				if (oleEx != null && oleEx.ErrorCode == -2147217913)
				{
					MessageBox.Show(ResourceStrings.LoadEDUIDBString("2000"));
				}
				else
				{
					// Any other exception marks the save as failed, logs it under the throwing
					// method's name and shows it.
					m_bSaveFailed = true;
					m_UIError.AddErrorToEventLog("NO RESOURCE", ex.TargetSite.Name, ex, ErrorStatus.CONTINUE, ErrorSkip.SHOW_NOTHING, DisplayButtons.STD_OK, MessageBoxType.HAND, DefaultButton.BUTTON1, MessageAlignment.DEFAULT);
					this.m_UIError.DisplayMessageOnly(ex, ErrorStatus.CONTINUE, ErrorSkip.SHOW_NOTHING, DisplayButtons.OK, MessageBoxType.HAND, DefaultButton.BUTTON1, MessageAlignment.DEFAULT);
				}
			}
			return bSaved;
		}

		/// <summary>
		/// Null becomes "", anything else is trimmed; for example "  Lee " gives "Lee".
		/// </summary>
		private string CheckNull(string o)
		{
			if (o == null)
			{
				return "";
			}
			else
			{
				return Strings.Trim(o.ToString());
			}
		}
		/// <summary>
		/// True once the account has a job ID above zero.
		/// </summary>
		protected bool HasJob
		{
			get
			{
				return this.CurrentAccount.JobID > 0;
			}
		}
		#region Member Fields
		private bool m_blnIsArchivedAccount = false;
		/// <summary>
		/// Key-repeat guard for cmbAccountID, cleared at the end of each selection change.
		/// </summary>
		private bool bRepeatKeyRestrict = false;
		/// <summary>
		/// Reason text saved by g_Communicator_CompletedJob while connecting; ConnectProc appends
		/// it to the failure status.
		/// </summary>
		private string m_sConnectFailReason = "";
		/// <summary>
		/// Ring-hang-ring choice sent in the session settings. It starts at 1 and is changed
		/// through the options menu.
		/// </summary>
		private int m_RHRValue = 1;
		/// <summary>
		/// Status codes IsJobStatusFailed treats as failed: 5, or any value from 1281 to 1480
		/// inclusive.
		/// </summary>
		private int m_JOBSTATUS_FIRST_FAILED = 1281;
		private int m_JOBSTATUS_LAST_FAILED = 1480;
		private int m_JOBSTATUS_FAILED = 5;
		/// <summary>
		/// Starts signalled. g_Communicator_CompletedJob resets it while it writes job results into
		/// the details and sets it afterwards, and RebindPanelDetails waits on it so the grid is
		/// never rebuilt in the middle of that.
		/// </summary>
		private System.Threading.ManualResetEvent m_evtSavingPropsCompleted = new System.Threading.ManualResetEvent(true);
		/// <summary>
		/// Kept so ParentFormClosing can wait for a connect that is still running.
		/// </summary>
		private Thread m_tConnectThread = null;
		/// <summary>
		/// Set by OK and Cancel after they asked about disconnecting, so ParentFormClosing does not
		/// ask again.
		/// </summary>
		private bool m_bAskedToDisconnect = false;
		/// <summary>
		/// Set by SaveAccount when the save threw; btnOK_Click then keeps the form open.
		/// </summary>
		private bool m_bSaveFailed = false;
		/// <summary>
		/// Once set, the marshalling UI helpers return without doing anything.
		/// </summary>
		private bool m_bParentFormClosing = false;
		/// <summary>
		/// Set by the dynamic-object event and cleared at the start of each completed job; if it is
		/// set again during the job, the job handler waits for the rebind to finish.
		/// </summary>
		private bool m_bDynObjectsChanged = false;
		/// <summary>
		/// Set at the end of RebindPanelDetails; g_Communicator_CompletedJob waits for it after
		/// dynamic objects changed.
		/// </summary>
		private bool m_bPanelRebound = false;
		/// <summary>
		/// Prevents a second rebind thread from starting while one is running.
		/// </summary>
		private bool m_bRebinding = false;
		private frmLogWindow fLog = null;
		/// <summary>
		/// Tells cmbAccountID_SelectedIndexChanged to ignore events raised by SetText's
		/// DisplayMember refresh.
		/// </summary>
		private bool m_bRefreshingDisplayMember = false;

		/// <summary>
		/// May be called from job callbacks, so it re-posts itself to the UI thread and does
		/// nothing after disposal or while the form is closing. It only enables buttons: Apply, OK
		/// and Changes for a dirty, non-archived account with right "4", and New Job for right "5"
		/// outside the lite version.
		/// </summary>
		private void UpdateControls()
		{
			if (this.Disposing || this.IsDisposed || m_bParentFormClosing)
				return;
			if (this.InvokeRequired)
			{
				this.BeginInvoke(new Action(() => { UpdateControls(); }));
				return;
			}
			if (IsDirty() && !m_blnIsArchivedAccount && Workflow.GetLoginOperator().UserRights.Contains("4"))
			{
				cmdApply.Enabled = true;
				btnOK.Enabled = true;
				cmdChanges.Enabled = true;
			}
			if (!m_blnIsArchivedAccount && !__UIWorkFlow.__UIWorkFlow.Instance.IsLiteVersion && Workflow.GetLoginOperator().UserRights.Contains("5"))
			{
				cmdNewJob.Enabled = true;
			}
		}

		/// <summary>
		/// Returns the property ID of the account-extension alias for the panel type, or null when
		/// the account's extension ID is 0.
		/// </summary>
		private string GetAccountExtensionPropID()
		{
			if (m_CurrentAccount.Panel.AccountExtension.ID != 0)
			{
				return Workflow.PropertyAliases[PROPERTY_ALIAS.ACCEXTENSION, m_CurrentAccount.Panel.Type].PropID;
			}
			return null;
		}
		/// <summary>
		/// Any failure to open the help topic is shown as an information message rather than
		/// thrown.
		/// </summary>
		public void ShowHTMLHelp(Control Control, string HelpID)
		{
			try
			{
				Help.ShowHelp(Control, this.m_HelpManager.UIFileName, HelpID);
			}
			catch (Exception exHH)
			{
				CError uiError = new CError();
				uiError.DisplayMessageOnly(exHH, ErrorStatus.STANDARD, ErrorSkip.SHOW_NOTHING, DisplayButtons.OK, MessageBoxType.INFORMATION, DefaultButton.BUTTON1, MessageAlignment.DEFAULT);
			}
		}
		/// <summary>
		/// Relays the tab control's LinkCustomer event to this control's subscribers.
		/// </summary>
		private void m_PanelTabs_LinkCustomerHandler()
		{
			if (this.LinkCustomer != null)
			{
				LinkCustomer();
			}
		}
		/// <summary>
		/// Hands a customer chosen by the host to the current account-info control; that control
		/// must already exist.
		/// </summary>
		public void SetSelectedCustomerInfo(ICustomer SelectedCustomer)
		{
			this.m_PanelTabs.AccountInfoCtl.SetCustomerInfo(SelectedCustomer);
		}

		#endregion
		//Added so that the panel will rebind when a dynamic objects are created or released.
		private void RebindPanelDetails()
		{
			try
			{
				// Starts on a worker thread from PanelDetails_DynamicObjectsChanged. The flag
				// blocks further rebind threads, and WaitOne blocks until any job results are
				// written.
				m_bRebinding = true;
				Application.DoEvents();
				Thread.Sleep(100);
				Application.DoEvents();
				this.m_evtSavingPropsCompleted.WaitOne();
				Trace.WriteLine("PanelEditControl.RebindPanelDetails() called.  Dynamic object changed.");
				if (this.m_PanelTabs == null)
					return;
				if (this.m_PanelTabs.IsDisposed || this.m_PanelTabs.Disposing)
					return;
				// On the worker thread the rebind re-posts itself to the UI thread and returns.
				// The return still passes through the flag updates at the end, and the posted call
				// sets m_bRebinding again and repeats the wait.
				if (this.m_PanelTabs.InvokeRequired)
				{
					try
					{
						this.m_PanelTabs.BeginInvoke(new Action(() => { RebindPanelDetails(); }));
					}
					catch (Exception)
					{
					}
					return;
				}
				int activeRowIndex = -1;
				int activeColumnIndex = -1;
				Application.DoEvents();
				// Commits a cell still in edit mode so its value reaches the details before the
				// grid is rebuilt.
				if ((this.m_PanelTabs.CurrentSpread != null) && (this.m_PanelTabs.CurrentSpread.ActiveCell != null) && (this.m_PanelTabs.CurrentSpread.ActiveCell.IsInEditMode == true))
				{
					this.m_PanelTabs.CurrentSpread.ActiveCell.DataGridView.CommitEdit(DataGridViewDataErrorContexts.Commit);
					this.m_PanelTabs.CurrentSpread.ActiveSheet.EndEdit();
					this.m_PanelTabs.CurrentSpread.ActiveCell.DataGridView.CommitEdit(DataGridViewDataErrorContexts.Commit);
					this.m_PanelTabs.CurrentSpread.ActiveSheet.EndEdit();
				}
				// Remembers the active cell, so the cursor can return to the same position after
				// rebinding.
				if ((this.m_PanelTabs.CurrentSpread != null) && (this.m_PanelTabs.CurrentSpread.ActiveCell != null))
				{
					activeRowIndex = this.m_PanelTabs.CurrentSpread.ActiveCell.RowIndex;
					activeColumnIndex = this.m_PanelTabs.CurrentSpread.ActiveCell.ColumnIndex;
				}
				Application.DoEvents();
				Application.DoEvents();
				Thread.Sleep(150);
				// Layout is suspended while the tab, sheet and cell indexes are saved,
				// DeviceDetails is reassigned to rebuild the grids from the current details, and
				// the tab and sheet selections are restored.
				this.m_PanelTabs.SuspendLayout();
				int selectedTabIndex = this.m_PanelTabs.SelectedIndex;
				int activeSheetIndex = 0;
				if (this.m_PanelTabs.CurrentSpread != null)
				{
					activeSheetIndex = this.m_PanelTabs.CurrentSpread.ActiveSheetIndex;
				}
				this.m_PanelTabs.DeviceDetails = m_CurrentAccount.Panel.PanelDetails;
				this.m_PanelTabs.SelectedIndex = selectedTabIndex;
				if (activeSheetIndex >= 0 && this.m_PanelTabs.CurrentSpread != null)
				{
					this.m_PanelTabs.CurrentSpread.ActiveSheetIndex = activeSheetIndex;
				}
				this.m_PanelTabs.ResumeLayout();
				// The cell is restored only when one was active before and the rebuilt sheet has a
				// current cell.
				if (activeRowIndex >= 0 & activeColumnIndex >= 0)
				{
					if (this.m_PanelTabs.CurrentSpread != null && this.m_PanelTabs.CurrentSpread.ActiveSheet != null && this.m_PanelTabs.CurrentSpread.ActiveSheet.CurrentCell != null)
					{
						this.m_PanelTabs.CurrentSpread.ActiveSheet.CurrentCell = this.m_PanelTabs.CurrentSpread.ActiveSheet[activeColumnIndex, activeRowIndex];
					}
				}
			}
			catch (Exception exRebind)
			{
				// Rebind errors are only logged; the flags below are still updated.
				CError error = new CError();
				error.AddErrorToEventLog("", exRebind, ErrorStatus.CONTINUE, ErrorSkip.SHOW_LOG_ONLY, DisplayButtons.OK, MessageBoxType.INFORMATION, DefaultButton.BUTTON1, MessageAlignment.DEFAULT);
			}
			m_bPanelRebound = true;
			m_bRebinding = false;
		}
		/// <summary>
		/// Raised by the panel details when dynamic objects are created or released. Only one
		/// rebind thread runs at a time; the flags are read by g_Communicator_CompletedJob.
		/// </summary>
		private void PanelDetails_DynamicObjectsChanged(object sender, IDynamicObjectChangedEventArgs e)
		{
			m_bDynObjectsChanged = true;
			m_bPanelRebound = false;
			if (!m_bRebinding)
			{
				Thread refreshPanelThread = new Thread(RebindPanelDetails);
				refreshPanelThread.Start();
			}
		}
		#region "Status Bar Event Handling"
		/// <summary>
		/// Checks settings before connecting. With no modem configured the settings dialog is
		/// opened once, and if there is still none the user is told and nothing starts. Any mode
		/// other than "Direct" needs a panel phone. The TCP session type needs a phone value that
		/// NumeralHelper.IsIPAddress accepts; for example "555-1234" is rejected.
		/// </summary>
		private void tsbConnect_Click(object sender, EventArgs e)
		{
			if (EDUIConfigManager.EDUIConfig.CommunicatorSetting == null || EDUIConfigManager.EDUIConfig.CommunicatorSetting.ModemName.Length == 0)
			{
				tsmModemSettings_Click(null, e);
			}
			if (EDUIConfigManager.EDUIConfig.CommunicatorSetting == null || EDUIConfigManager.EDUIConfig.CommunicatorSetting.ModemName.Length == 0)
			{
				MessageBox.Show(ResourceStrings.LoadString("PANELEDIT_CONFIGURE_MODEM"), Application.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Information);
				return;
			}
			if (EDUIConfigManager.EDUIConfig.CommunicatorSetting.DirectModem != "Direct")
			{
				if (m_CurrentAccount.PanelPhone == null || m_CurrentAccount.PanelPhone.Trim().Length == 0)
				{
					MessageBox.Show(ResourceStrings.LoadString("1662"), Application.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Information);
					return;
				}
			}
			if (EDUIConfigManager.EDUIConfig.CommunicatorSetting.DeviceType == "DeviceLib.DevTCPSession" && !CommonTools.NumeralHelper.IsIPAddress(m_CurrentAccount.PanelPhone))
			{
				MessageBox.Show(ResourceStrings.LoadString("PANELEDIT_INVALIDIP"), Application.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Error);
				return;
			}
			tssbReadProp.Enabled = false;
			tssbWriteProp.Enabled = false;
			//Added 2/14/14 so that account number cannot be changed once panel has been contacted.
			string sPropID = Workflow.PropertyAliases[PROPERTY_ALIAS.ACCOUNTNUMBER, m_CurrentAccount.Panel.Type].PropID;
			IObjectInstance instance = null;
			instance = this.CurrentAccount.Panel.PanelDetails[sPropID];
			// Once the panel has been contacted, the account number becomes read-only in the
			// property grid and in the account-info text boxes.
			if (m_CurrentAccount.PanelContacted == true)
			{
				instance.Security.Editable = COMPONENT_SCOPE.NONE;
				m_PanelTabs.AccountInfoCtl.txtAcctNumber.Enabled = false;
				m_PanelTabs.AccountInfoCtl.txtSerialNumber.Enabled = false;
			}
			else
			{
				m_PanelTabs.AccountInfoCtl.txtAcctNumber.Enabled = true;
				m_PanelTabs.AccountInfoCtl.txtSerialNumber.Enabled = true;
			}
			// Runs after the contacted check and overrides it: with no connected communicator,
			// both account-info text boxes end up disabled.
			if (modMain.gbl_Communicator == null || modMain.gbl_Communicator.IsConnected == false)
			{
				m_PanelTabs.AccountInfoCtl.txtAcctNumber.Enabled = false;
				m_PanelTabs.AccountInfoCtl.txtSerialNumber.Enabled = false;
			}
			tsbConnect.Enabled = false;
			// ConnectProc both connects and disconnects, choosing by communicator state. The
			// thread is stored so ParentFormClosing can abort and join it.
			m_tConnectThread = new Thread(this.ConnectProc);
			m_tConnectThread.Start();
		}
		private void CreateCommunicator()
		{
			// Create a communicator object, if not already...
			if (modMain.gbl_Communicator == null)
			{
				// Creates the shared communicator only once, using the device map loader and an
				// empty GUID string, and subscribes the seven handlers that ParentFormClosing
				// removes.
				modMain.gbl_Communicator = new EDUICommunicator(modMain.gbl_MapLoader, Guid.Empty.ToString());
				modMain.gbl_Communicator.CompletedJob += new RemotingJobServer.OnCompletedJobDelegate(g_Communicator_CompletedJob);
				modMain.gbl_Communicator.CallinJob += new RemotingJobServer.OnCallinJobDelegate(g_Communicator_CallinJob);
				modMain.gbl_Communicator.GetSecurityKeys += new RemotingJobServer.OnGetSecurityKeysDelegate(g_Communicator_GetSecurityKeys);
				modMain.gbl_Communicator.JobStatusReport += new RemotingJobServer.OnJobStatusReportDelegate(g_Communicator_JobStatusReport);
				modMain.gbl_Communicator.OnCommunicatorInfoChanged += new OnCommunicatorInfoChangedDelegate(g_Communicator_OnCommunicatorInfoChanged);
				modMain.gbl_Communicator.GetDBOptionData += new RemotingJobServer.OnGetDBOptionDelegate(g_Communicator_OnGetDBOption);
				modMain.gbl_Communicator.GetEncryptionKeyData += new RemotingJobServer.OnGetEncryptionKeyDelegate(g_Communicator_OnGetEncryptionKey);
			}
		}
		/// <summary>
		/// Runs on the connect thread. States NOT_READY, READY, PORT_OPEN and ERROR take the
		/// connect path; any other state disconnects. IsConnecting is set for the whole attempt, so
		/// the UI helpers keep Connect disabled and Abort enabled, and it is cleared at the end.
		/// </summary>
		private void ConnectProc()
		{
			CommunicatorSetting oSettings = new CommunicatorSetting();
			AllModems.ReadSettings();
			Modem[] oAllModems = AllModems.Modems;
			if (EDUIConfigManager.EDUIConfig.CommunicatorSetting == null || EDUIConfigManager.EDUIConfig.CommunicatorSetting.ModemName.Length == 0)
			{
				MessageBox.Show(ResourceStrings.LoadString("PANELEDIT_CONFIGURE_MODEM"), Application.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Information);
				return;
			}

			UpdateStatus(ResourceStrings.LoadString("PANELEDIT_INITIALIZING"), 0);
			modMain.LoadDeviceMaps();
			CreateCommunicator();
			oSettings.DevSessionType = EDUIConfigManager.EDUIConfig.CommunicatorSetting.DeviceType;
			oSettings.Guid = Guid.Empty.ToString();
			oSettings.SessionSettings = EDUIConfigManager.EDUIConfig.CommunicatorSetting;
			BridaFen.Enterprise.Downloader.Panels.Session.CPanelSessionSettings settings = GetSessionSettings();
			string phoneNumber;
			string sPropID = null;
			sPropID = Workflow.PropertyAliases[PROPERTY_ALIAS.ACCOUNTNUMBER, m_CurrentAccount.Panel.Type].PropID;
			// The non-short-circuit | compares all four states; the result is the same as with ||.
			if ((modMain.gbl_Communicator.CommunicatorInfo.State == COMMUNICATOR_STATE.STATE_NOT_READY) | (modMain.gbl_Communicator.CommunicatorInfo.State == COMMUNICATOR_STATE.STATE_READY) | (modMain.gbl_Communicator.CommunicatorInfo.State == COMMUNICATOR_STATE.STATE_PORT_OPEN) | (modMain.gbl_Communicator.CommunicatorInfo.State == COMMUNICATOR_STATE.STATE_ERROR))
			{
				//Normal states, course of action for each is known.
				modMain.gbl_Communicator.IsConnecting = true;

				phoneNumber = settings.PhoneNumber;
				// A phone value that IsIPAddress accepts forces a TCP session, and the
				// communicator is re-initialized unless both its device type and the configured
				// type are already TCP. A non-IP phone on a TCP communicator re-initializes it
				// with the configured device type.
				if (CommonTools.NumeralHelper.IsIPAddress(phoneNumber))
				{
					if (modMain.gbl_Communicator.DeviceType != DEV_TYPE.DevTCPSession | oSettings.DevSessionType != "DeviceLib.DevTCPSession")
					{
						oSettings.DevSessionType = "DeviceLib.DevTCPSession";
						modMain.gbl_Communicator.Initialize("SOFTWARE\\BRIVIREN Enterprise\\E4CommServer", oSettings);
					}
				}
				else
				{
					if (modMain.gbl_Communicator.DeviceType == DEV_TYPE.DevTCPSession)
					{
						modMain.gbl_Communicator.Initialize("SOFTWARE\\BRIVIREN Enterprise\\E4CommServer", oSettings);
					}
				}
				// When not READY the communicator is initialized; PORT_OPEN afterwards is recorded
				// on PortOpen. A failed initialize shows the disconnected state and returns, and
				// IsConnecting is cleared before that return.
				if (modMain.gbl_Communicator.CommunicatorInfo.State != COMMUNICATOR_STATE.STATE_READY)
				{
					UpdateStatus(ResourceStrings.LoadString("PANELEDIT_INITIALIZING_MODEM"), 0);
					if (modMain.gbl_Communicator.Initialize("SOFTWARE\\BRIVIREN Enterprise\\E4CommServer", oSettings))
					{
						if (modMain.gbl_Communicator.CommunicatorInfo.State == COMMUNICATOR_STATE.STATE_PORT_OPEN)
						{
							modMain.gbl_Communicator.PortOpen = true;
						}
					}
					else
					{
						SetConnectionState(false);
						if (modMain.gbl_Communicator != null)
						{
							modMain.gbl_Communicator.PortOpen = false;
						}
						UpdateStatus(ResourceStrings.LoadString("PANELEDIT_FAILED_TO_INIT_MODEM"), 0);
						modMain.gbl_Communicator.IsConnecting = false;
						return;
					}
				}
				// Still not READY after initializing means the connection failed, and the
				// communicator's last error is shown.
				if (modMain.gbl_Communicator.CommunicatorInfo.State != COMMUNICATOR_STATE.STATE_READY)
				{
					string sError = "";
					if (modMain.gbl_Communicator != null)
					{
						sError = modMain.gbl_Communicator.GetLastError();
					}

					modMain.gbl_Communicator.IsConnecting = false;
					SetConnectionState(false);
					if (modMain.gbl_Communicator != null)
					{
						modMain.gbl_Communicator.PortOpen = false;
					}
					UpdateStatus(ResourceStrings.LoadString("PANELEDIT_CONNECTION_FAILED") + " " + sError, 0);
				}
				else
				{
					UpdateStatus(ResourceStrings.LoadString("PANELEDIT_CONNECTING"), 0);
					try
					{
						// Connects with the session settings and the account-number property ID.
						// An exception is shown to the user, and the outcome is read from
						// IsConnected rather than from the call.
						modMain.gbl_Communicator.Connect(settings, sPropID);
					}
					catch (Exception ex)
					{
						ShowConnectionErrorMessage(ex.Message);
					}

					if (modMain.gbl_Communicator.IsConnected)
					{
						Trace.WriteLine("ConnectProc gbl_Communicator.Connect() == true");
						SetConnectionState(true);
						UpdateStatus(ResourceStrings.LoadString("PANELEDIT_CONNECTED"), 0);
					}
					else
					{
						SetConnectionState(false);
						// m_sConnectFailReason may have been filled by g_Communicator_CompletedJob
						// during the connect.
						UpdateStatus(ResourceStrings.LoadString("PANELEDIT_CONNECTION_FAILED") + " " + m_sConnectFailReason, 0);
					}
				}
			}
			else
			{
				UpdateStatus(ResourceStrings.LoadString("PANELEDIT_DISCONNECTING"), 0);
				modMain.gbl_Communicator.Disconnect();
				if (modMain.gbl_Communicator != null)
				{
					modMain.gbl_Communicator.PortOpen = false;
				}
				SetConnectionState(false);
				UpdateStatus(ResourceStrings.LoadString("PANELEDIT_DISCONNECTED"), 0);
			}
			if (modMain.gbl_Communicator != null)
			{
				modMain.gbl_Communicator.IsConnecting = false;
			}
		}

		/// <summary>
		/// Uses the synchronous Invoke, so the connect thread waits until the user dismisses the
		/// message.
		/// </summary>
		private void ShowConnectionErrorMessage(string msg)
		{
			if (InvokeRequired)
			{
				Invoke(new MethodInvoker(() => ShowConnectionErrorMessage(msg)));
				return;
			}
			MessageBox.Show(this, msg, Application.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Error);
		}

		/// <summary>
		/// Dealer and download codes start from the account's stored values. When the panel type
		/// defines the alias and the details hold that property, the property's string value is
		/// used instead and written back to the account; the dealer code is written back only when
		/// it is not null. A null account extension is sent as "". The only OEM code sent is the
		/// one from GetInstalledOEMCodes, which is 0 when none is found.
		/// </summary>
		private BridaFen.Enterprise.Downloader.Panels.Session.CPanelSessionSettings GetSessionSettings()
		{
			IPropertyAlias oAlias = null;
			string sDealerCode = m_CurrentAccount.DealerCode;
			string sDownloader = m_CurrentAccount.DownloaderCode;
			IObjectInstance objInstance = null;

			oAlias = Workflow.PropertyAliases[PROPERTY_ALIAS.DEALER, m_CurrentAccount.Panel.Type];

			if (oAlias != null)
			{
				objInstance = m_CurrentAccount.Panel.PanelDetails[oAlias.PropID];
			}

			if (objInstance != null)
			{
				sDealerCode = objInstance.StringValue;
				if (sDealerCode != null)
				{
					m_CurrentAccount.DealerCode = sDealerCode;
				}
			}

			oAlias = Workflow.PropertyAliases[PROPERTY_ALIAS.DOWNLOADCODE, m_CurrentAccount.Panel.Type];
			objInstance = null;

			if (oAlias != null)
			{
				objInstance = m_CurrentAccount.Panel.PanelDetails[oAlias.PropID];
			}
			if (objInstance != null)
			{
				sDownloader = objInstance.StringValue;
				m_CurrentAccount.DownloaderCode = sDownloader;
			}



			BridaFen.Enterprise.Downloader.Panels.Session.CPanelSessionSettings settings = null;
			settings = new BridaFen.Enterprise.Downloader.Panels.Session.CPanelSessionSettings();
			settings.DealerCode = sDealerCode;
			settings.VerifyDealerCode = true;
			settings.HowToCallID = 2;
			settings.PanelAccessCode = sDownloader;
			settings.PanelID.AccountExtension = this.m_CurrentAccount.AccountExtension.PanelExtensionValue ?? "";
			settings.PanelID.AccountNumber = this.m_CurrentAccount.AccountNumber;
			settings.PanelID.Type.ID = this.m_CurrentAccount.Panel.Type.ID.ToString();
			settings.PanelID.Type.Revision = this.m_CurrentAccount.Panel.Type.Revision;
			settings.PhoneNumber = this.m_CurrentAccount.PanelPhone;
			settings.RingHangRing = m_RHRValue;
			settings.StayOnline = true;
			settings.SupportedOEMCodes = new int[] { GetInstalledOEMCodes() };
			return settings;
		}
		/// <summary>
		/// Creates the COM provider list late-bound from its ProgID and returns only the first
		/// provider code. The COM object is released before the code is converted. Any failure,
		/// including a code outside the UInt16 range, is traced and gives 0.
		/// </summary>
		internal static int GetInstalledOEMCodes()
		{
			try
			{
				var oType = Type.GetTypeFromProgID("EDOEMServiceProvider.OEMServiceProviders");
				if (oType != null)
				{
					dynamic oProviders = Activator.CreateInstance(oType);
					if (oProviders.ProviderCount > 0)
					{
						var arrCodes = oProviders.ProviderCodes;
						object iOEM = ((Array)arrCodes).GetValue(0);
						try
						{
							System.Runtime.InteropServices.Marshal.ReleaseComObject(oProviders);
						}
						catch (Exception)
						{
						}
						oProviders = null;
						return Convert.ToUInt16(iOEM);
					}
				}
			}
			catch (Exception ex)
			{
				Trace.WriteLine("GetInstalledOEMCodes() Error getting installed OEM service providers: " + ex.Message);
			}
			return 0;
		}

		/// <summary>
		/// Creates the map loader and communicator if they are missing, builds READ_PROPERTY
		/// details for the active cell, and passes the job to DumpObject instead of DoJob.
		/// </summary>
		private void ShowDebug()
		{
			if (modMain.gbl_MapLoader == null)
			{
				UpdateStatus(ResourceStrings.LoadString("PANELEDIT_INITIALIZING"), 0);
				modMain.gbl_MapLoader = new DeviceMap.Loader.CDeviceMapLoader();
			}
			if (modMain.gbl_Communicator == null)
			{
				modMain.gbl_Communicator = new EDUICommunicator(modMain.gbl_MapLoader, Guid.Empty.ToString());
				modMain.gbl_Communicator.CompletedJob += new RemotingJobServer.OnCompletedJobDelegate(g_Communicator_CompletedJob);
				modMain.gbl_Communicator.CallinJob += new RemotingJobServer.OnCallinJobDelegate(g_Communicator_CallinJob);
				modMain.gbl_Communicator.GetSecurityKeys += new RemotingJobServer.OnGetSecurityKeysDelegate(g_Communicator_GetSecurityKeys);
				modMain.gbl_Communicator.JobStatusReport += new RemotingJobServer.OnJobStatusReportDelegate(g_Communicator_JobStatusReport);
				modMain.gbl_Communicator.OnCommunicatorInfoChanged += new OnCommunicatorInfoChangedDelegate(g_Communicator_OnCommunicatorInfoChanged);
			}

			BridaFen.Enterprise.Downloader.Jobs.JobSettings js = new BridaFen.Enterprise.Downloader.Jobs.JobSettings(GetSessionSettings());
			RemotingJobServer.JobDetail[] details = null;
			details = GetJobDetails(GETJOBTYPE.READ_PROPERTY, this.m_PanelTabs.CurrentSpread);

			RemotingJobServer.JobData jd = new RemotingJobServer.JobData(js.RawData, details);
			modMain.gbl_Communicator.DumpObject(jd);
		}

		/// <summary>
		/// Flattens an object instance into job entries. A simple object is included when writing
		/// and Downloadable is not NONE, or when reading and Uploadable is not NONE. Commands are
		/// skipped when bIgnoreCommands is set. Arrays recurse into each element and complex
		/// objects into each child. The dictionary is keyed by FullObjectID, so the first entry for
		/// an ID wins.
		/// </summary>
		private void AddDetails(ref Dictionary<string, tempJobDetail> jobDetails, bool bWrite, PanelDefinition.IObjectInstance obj, bool bIgnoreCommands)
		{
			if (obj == null)
				return;


			if (obj.IsSimple)
			{
				if ((bWrite && (obj.Security.Downloadable != PanelDefinition.COMPONENT_SCOPE.NONE)) || (!bWrite & (obj.Security.Uploadable != PanelDefinition.COMPONENT_SCOPE.NONE)))
				{
					//Check to see if this is a Command.
					if (bIgnoreCommands)
					{
						if (IsInCommandGroup(obj))
						{
							//We just don't want to check this out since it is a command
							return;
						}
					}
					// tempJobDetail is a struct, so each entry is stored by value and all three
					// fields must be assigned before it is added.
					tempJobDetail TD;
					TD.FullObjectID = obj.FullObjectID;
					if (bWrite)
					{
						TD.Action = RemotingJobServer.PROPERTYACTION.SETPROP;
						TD.Value = obj.Value;
						if (TD.Value == null && obj.DataType == "string")
						{
							// Convert.ToString on a null object gives "", so a null string
							// property is written as an empty string rather than as null.
							TD.Value = Convert.ToString(obj.Value);
						}
					}
					else
					{
						// Reads send GETPROP with no value; the panel's answer arrives in
						// g_Communicator_CompletedJob.
						TD.Action = RemotingJobServer.PROPERTYACTION.GETPROP;
						TD.Value = null;
					}
					if (!jobDetails.ContainsKey(TD.FullObjectID))
					{
						jobDetails.Add(TD.FullObjectID, TD);
					}
				}

			}
			else if (obj.IsArray)
			{
				for (int i = 0; i <= ((PanelDefinition.IObjectInstanceArray)obj).Count - 1; i++)
				{
					AddDetails(ref jobDetails, bWrite, ((PanelDefinition.IObjectInstanceArray)obj)[i], bIgnoreCommands);
				}
			}
			else if (obj.IsComplex)
			{
				foreach (PanelDefinition.IObjectInstance Child in obj.Children)
				{
					AddDetails(ref jobDetails, bWrite, Child, bIgnoreCommands);
				}
			}
		}

		/// <summary>
		/// Checks the cell's own upload or download security first. A cell inside a component
		/// expands from the component root, so the whole component goes into the job. A cell with
		/// no instance but an object group adds each member of the group.
		/// </summary>
		private void AddDetails(ref Dictionary<string, tempJobDetail> jobDetails, bool bWrite, CGridObject cell, bool bIgnoreCommands)
		{
			if (cell != null && cell.ObjectInstance != null)
			{
				if ((!bWrite) && cell.ObjectInstance.Security.Uploadable == PanelDefinition.COMPONENT_SCOPE.NONE)
				{
					return;
				}
				if (bWrite && cell.ObjectInstance.Security.Downloadable == PanelDefinition.COMPONENT_SCOPE.NONE)
				{
					return;
				}
				if (cell.ObjectInstance.IsComponentMember)
				{
					PanelDefinition.IObjectInstance oRoot = cell.ObjectInstance.ComponentRoot;
					AddDetails(ref jobDetails, bWrite, oRoot, bIgnoreCommands);
				}
				else
				{
					AddDetails(ref jobDetails, bWrite, cell.ObjectInstance, bIgnoreCommands);
				}
			}
			else if (cell != null && cell.ObjectGroup != null)
			{
				foreach (PanelDefinition.IObjectInstance objInst in cell.ObjectGroup.Members)
				{
					AddDetails(ref jobDetails, bWrite, objInst, bIgnoreCommands);
				}
			}
		}
		private RemotingJobServer.JobDetail[] GetJobDetails(GETJOBTYPE jobType)
		{
			return this.GetJobDetails(jobType, this.m_PanelTabs.CurrentSpread);
		}
		/// <summary>
		/// Builds the job for one of six kinds, writing for the WRITE_ kinds. A cell still in edit
		/// mode is committed first so a write sends the typed value. A property job uses the active
		/// cell, a page job uses every tagged cell of the active sheet, and a panel job uses the
		/// top-level children of the details.
		/// </summary>
		private RemotingJobServer.JobDetail[] GetJobDetails(GETJOBTYPE jobType, MelraRio.DataGridViewSpread spread)
		{
			PDOUI.CGridObject Cell = null;
			Dictionary<string, tempJobDetail> JobDetails = new Dictionary<string, tempJobDetail>();

			bool bWrite = false;
			if (jobType == GETJOBTYPE.WRITE_PROPERTY | jobType == GETJOBTYPE.WRITE_PAGE | jobType == GETJOBTYPE.WRITE_PANEL)
			{
				bWrite = true;
			}

			if (spread != null && spread.ActiveSheet != null && spread.ActiveCell != null && (spread.ActiveCell.IsInEditMode == true))
			{
				spread.ActiveCell.DataGridView.CommitEdit(DataGridViewDataErrorContexts.Commit);
				spread.ActiveSheet.EndEdit();
				spread.ActiveCell.DataGridView.CommitEdit(DataGridViewDataErrorContexts.Commit);
				spread.ActiveSheet.EndEdit();
			}

			if (jobType == GETJOBTYPE.READ_PROPERTY | jobType == GETJOBTYPE.WRITE_PROPERTY)
			{
				if ((spread != null && spread.ActiveCell != null && spread.ActiveCell.Tag != null))
				{
					if ((spread.ActiveCell.Tag is PDOUI.CGridObject))
					{
						Cell = (PDOUI.CGridObject)spread.ActiveCell.Tag;
						if ((Cell != null && Cell.ObjectInstance != null && Cell.ObjectInstance.Security != null))
						{
							Trace.WriteLine(string.Format("Uploadable: {0};  Downloadable: {1}", Cell.ObjectInstance.Security.Uploadable.ToString(), Cell.ObjectInstance.Security.Downloadable.ToString()));
						}
						AddDetails(ref JobDetails, bWrite, Cell, false);
					}
				}
			}
			else if (jobType == GETJOBTYPE.READ_PAGE | jobType == GETJOBTYPE.WRITE_PAGE)
			{
				if ((spread != null && spread.ActiveSheet != null))
				{
					var oSheet = spread.ActiveSheet;
					for (int iRow = 0; iRow < oSheet.RowCount; iRow++)
					{
						for (int iCol = 0; iCol < oSheet.ColumnCount; iCol++)
						{
							if (oSheet[iCol, iRow].Tag != null)
							{
								if ((oSheet[iCol, iRow].Tag is PDOUI.CGridObject))
								{

									Cell = (PDOUI.CGridObject)oSheet[iCol, iRow].Tag;
									AddDetails(ref JobDetails, bWrite, Cell, false);
								}
							}
						}
					}
				}
			}
			else if (jobType == GETJOBTYPE.READ_PANEL | jobType == GETJOBTYPE.WRITE_PANEL)
			{
				if (jobType == GETJOBTYPE.READ_PANEL)
				{
					// Picks a template for a full read. It starts from the first template and
					// moves to a later one only if that one's ID is lower and its name is "full
					// upload", ignoring case. For example, IDs 5 "quick", 3 "full upload", 2 "Full
					// Upload" give ID 2, while 2 "quick", 7 "full upload" keep ID 2.
					var jobTemplates = this.Workflow.GetJobTemplates(this.CurrentAccount.Panel.Type.ID);
					IJobTemplate oJobTemplate = null;

					for (int iCnt = 0; iCnt <= jobTemplates.Count - 1; iCnt++)
					{
						if (oJobTemplate == null)
						{
							oJobTemplate = jobTemplates[iCnt];
						}
						if (jobTemplates[iCnt].ID < oJobTemplate.ID && jobTemplates[iCnt].Name.ToLower() == "full upload")
						{
							oJobTemplate = jobTemplates[iCnt];
						}
					}
					this.Workflow.GetJobTemplate(oJobTemplate, false);
					tempJobDetail TD;
					// Every property of the template is read; duplicates are dropped by the
					// dictionary key.
					foreach (IJobDetail oDetail in oJobTemplate.Details)
					{
						TD = new tempJobDetail();
						TD.Action = RemotingJobServer.PROPERTYACTION.GETPROP;
						TD.FullObjectID = oDetail.PropertyID;
						TD.Value = null;
						if (!JobDetails.ContainsKey(TD.FullObjectID))
						{
							JobDetails.Add(TD.FullObjectID, TD);
						}
					}
				}
				// Top-level children are filtered by direction, command groups are left out, and
				// the recursion also skips nested commands.
				foreach (PanelDefinition.IObjectInstance Child in CurrentAccount.Panel.PanelDetails.Children)
				{
					if (((bWrite && (Child.Security.Downloadable != COMPONENT_SCOPE.NONE)) || (!bWrite & (Child.Security.Uploadable != COMPONENT_SCOPE.NONE))) && !IsInCommandGroup(Child))
					{
						AddDetails(ref JobDetails, bWrite, Child, true);
					}
				}
			}
			return GetSafeArrayFromDetails(JobDetails);
		}

		/// <summary>
		/// Copies the entries in dictionary order, storing the action as a byte. An empty
		/// dictionary gives a zero-length array, which callers report as an action that is not
		/// allowed.
		/// </summary>
		private RemotingJobServer.JobDetail[] GetSafeArrayFromDetails(Dictionary<string, tempJobDetail> details)
		{
			RemotingJobServer.JobDetail[] table = new RemotingJobServer.JobDetail[details.Count];
			int iCount = 0;
			foreach (var item in details)
			{
				table[iCount] = new RemotingJobServer.JobDetail();
				table[iCount].id = item.Value.FullObjectID;
				table[iCount].action = Convert.ToByte(item.Value.Action);
				table[iCount].value = item.Value.Value;
				iCount += 1;
			}
			return table;
		}

		/// <summary>
		/// The test is a substring match: an object counts as a command when its FullObjectName
		/// contains the BaseObjectName of any member of a group whose type is "command". For
		/// example "P.Reset.X" matches a member named "Reset".
		/// </summary>
		private bool IsInCommandGroup(PanelDefinition.IObjectInstance obj)
		{
			foreach (PanelDefinition.IObjectGroup oGroup in CurrentAccount.Panel.PanelDetails.ObjectGroups)
			{
				if (oGroup.GroupType == "command")
				{
					foreach (PanelDefinition.IObjectInstance oInst in oGroup.Members)
					{
						if (obj.FullObjectName.Contains(oInst.BaseObjectName))
						{
							return true;
						}
					}
				}
			}
			return false;
		}

		/// <summary>
		/// Finds the ".5480(" segment and returns the dot-separated part that follows it. For
		/// example "P.5480(2).1234.Zone" gives "1234", and with no later dot the rest of the string
		/// is taken. The segment must not start at index 0. The excluded IDs and any other failure
		/// return "".
		/// </summary>
		private string GetModuleTypeID(string propID)
		{
			int i1 = 0;
			int i2 = 0;
			int i3 = 0;

			i1 = propID.IndexOf(".5480(");
			if (i1 > 0)
			{
				i2 = propID.IndexOf(".", i1 + 1);
				i3 = propID.IndexOf(".", i2 + 1);
				if (i3 < 1)
				{
					i3 = propID.Length;
				}

				if (i2 > 0)
				{
					string sModuleTypeId = propID.Substring(i2 + 1, i3 - (i2 + 1));
					if (sModuleTypeId == "5490" || sModuleTypeId == "5495" || sModuleTypeId == "5500")
					{
						//We do not load Sensor moduels from XML file based on module type id at this time.
						return "";
					}
					return sModuleTypeId;
				}
			}
			return "";
		}


		/// <summary>
		/// Applies a finished job. The event stays reset while results are written and is set after
		/// the catch block. The status comes from settings index 11, or 4 when there are no
		/// settings. The description is the status name followed by the extra text from index 29 in
		/// parentheses, or just the status number when the name is unknown.
		/// </summary>
		private void g_Communicator_CompletedJob(RemotingJobServer.JobData pvData)
		{
			this.m_bDynObjectsChanged = false;
			this.m_evtSavingPropsCompleted.Reset();
			try
			{
				bool bAccountNumberChanged = false;
				int iStatus = 4;
				if (pvData.Settings != null)
				{
					iStatus = Convert.ToInt32(pvData.Settings.GetValue(11));
				}

				ILookupString oLookupStatus = null;
				if (Workflow.JobStatuses.ContainsKey(iStatus.ToString()))
				{
					oLookupStatus = Workflow.JobStatuses[iStatus.ToString()];
				}
				string sExtraDesc = null;
				if (pvData.Settings != null)
				{
					sExtraDesc = Convert.ToString(pvData.Settings.GetValue(29));
				}
				if ((sExtraDesc != null && sExtraDesc.Length > 0))
				{
					sExtraDesc = " (" + sExtraDesc + ")";
				}
				if ((oLookupStatus != null && oLookupStatus.Name != null))
				{
					sExtraDesc = oLookupStatus.Name + sExtraDesc;
				}
				else
				{
					sExtraDesc = iStatus.ToString();
				}

				// Results are applied only when the status is not a failure; failure statuses
				// still update the status line below.
				if (!IsJobStatusFailed(iStatus))
				{
					FilterJobDetails(ref pvData);
					// More than 200 details outside a connect get a saving message. Progress -1 is
					// outside 0-100, so the progress bar keeps its value.
					if (!modMain.gbl_Communicator.IsConnecting && pvData.Details != null && pvData.Details.Length > 200)
					{
						UpdateStatus(string.Format(ResourceStrings.LoadString("PANELEDIT_SAVINGPROPERTIES"), sExtraDesc), -1);

					}
					String sKey = null;
					object varValue = null;
					string sModuleTypeId = "";

					List<BridaFen.Enterprise.Downloader.Server.ChangePanelProperty> oProps = new List<BridaFen.Enterprise.Downloader.Server.ChangePanelProperty>();
					List<BridaFen.Enterprise.Downloader.Server.ChangePanelProperty> oPropsSaved = new List<BridaFen.Enterprise.Downloader.Server.ChangePanelProperty>();
					List<BridaFen.Enterprise.Downloader.Server.ChangePanelProperty> oModuleProps = new List<BridaFen.Enterprise.Downloader.Server.ChangePanelProperty>();

					//First add in module type ID.
					string sTypRev = null;
					if (pvData.Settings != null)
					{
						sTypRev = Convert.ToString(pvData.Settings.GetValue(37));
					}
					// A different panel revision from settings index 37 updates the account, the
					// account-info control and the PanelVersion property, and is queued for
					// persistence.
					if (!string.IsNullOrEmpty(sTypRev))
					{
						if (m_CurrentAccount.Panel.Type.Revision.Trim() != sTypRev.Trim())
						{
							m_CurrentAccount.Panel.Type.Revision = sTypRev;
							m_PanelTabs.AccountInfoCtl.SetPanelRevision(sTypRev);

							PanelDefinition.IObjectInstance oInst = null;
							
							Validation.PanelValidation.ValidateAccount(m_CurrentAccount);
							oInst = m_CurrentAccount.Panel.PanelDetails[m_CurrentAccount.Panel.PanelDetails.FullObjectName + ".PanelVersion"];
							if (oInst != null)
							{
								oInst.Value = sTypRev;
								oInst.SavedValue = sTypRev;
								oProps.Add(new BridaFen.Enterprise.Downloader.Server.ChangePanelProperty(oInst.FullObjectID, BridaFen.Enterprise.Downloader.Server.PanelDataType.STRING, oInst.Value));
								oPropsSaved.Add(new BridaFen.Enterprise.Downloader.Server.ChangePanelProperty(oInst.FullObjectID, BridaFen.Enterprise.Downloader.Server.PanelDataType.UINT16, oInst.Value));
							}
						}
					}
					// When settings indexes 2 and 23 hold the same text, ignoring case, index 2
					// becomes the account number and is persisted below.
					if (pvData.Settings != null && Convert.ToString(pvData.Settings.GetValue(2)).ToLower() == Convert.ToString(pvData.Settings.GetValue(23)).ToLower())
					{
						bAccountNumberChanged = true;
						m_CurrentAccount.AccountNumber = Convert.ToString(pvData.Settings.GetValue(2));
					}

					if (pvData.Details != null)
					{
						//Temporary code to fix critical coreobjects
						SetCriticalObjects(pvData.Details);

						for (int t = 0; t < pvData.Details.Length; t++)
						{
							try
							{
								sKey = pvData.Details[t].id;
								varValue = pvData.Details[t].value;
								Trace.WriteLine(string.Format("Updated property: '{0}'; new value '{1}'", sKey, (varValue == null ? "<null>" : varValue.ToString())));
								PanelDefinition.IObjectInstance oInst = null;
								// An ID not found in the panel details is looked up in the
								// sub-device whose ID runs up to the module type. For example
								// "P.5480(2).1234.Zone" gives the module "P.5480(2).1234", because
								// the index of ").1234" plus its length of 6 ends after "1234".
								oInst = m_CurrentAccount.Panel.PanelDetails[sKey];
								sModuleTypeId = GetModuleTypeID(sKey);
								if (oInst == null & !string.IsNullOrEmpty(sModuleTypeId))
								{
									int iLenModuleTypeId = sModuleTypeId.Length + 2;
									string sFullModuleId = sKey.Substring(0, sKey.IndexOf(")." + sModuleTypeId) + iLenModuleTypeId);
									if (m_CurrentAccount.Panel.SubDevices != null && m_CurrentAccount.Panel.SubDevices[sFullModuleId] != null)
									{
										oInst = m_CurrentAccount.Panel.SubDevices[sFullModuleId].Details[sKey];
									}
								}
								if (oInst != null)
								{
									// The value is cast to the property's type, and null falls
									// back to the restriction default. For read-only properties
									// SavedValue is set on both sides of Value, so saved and
									// current stay equal. They are queued as STRING for oProps and
									// UINT16 for oPropsSaved.
									varValue = PanelDefinition.CSimpleDataType.CastValue(varValue, oInst.DataType);
									if (varValue == null)
									{
										varValue = oInst.Restrictions.Restriction.DefaultValue;
									}
									if (oInst.Security.Editable == PanelDefinition.COMPONENT_SCOPE.NONE)
									{
										oInst.SavedValue = varValue;
									}
									oInst.Value = varValue;
									if (oInst.Security.Editable == PanelDefinition.COMPONENT_SCOPE.NONE)
									{
										oInst.SavedValue = varValue;
										oProps.Add(new BridaFen.Enterprise.Downloader.Server.ChangePanelProperty(oInst.FullObjectID, BridaFen.Enterprise.Downloader.Server.PanelDataType.STRING, oInst.Value, sModuleTypeId, 0));
										oPropsSaved.Add(new BridaFen.Enterprise.Downloader.Server.ChangePanelProperty(oInst.FullObjectID, BridaFen.Enterprise.Downloader.Server.PanelDataType.UINT16, oInst.Value, sModuleTypeId, 0));
									}
									else
									{
										//These are editable by the user and so should be saved also.  i.e. Partition name, zone name and partition number.
										oProps.Add(new BridaFen.Enterprise.Downloader.Server.ChangePanelProperty(oInst.FullObjectID, BridaFen.Enterprise.Downloader.Server.PanelDataType.STRING, oInst.Value, sModuleTypeId, 0));
										// Editable properties keep their saved value separately;
										// the current value goes into oProps and the saved one
										// into oModuleProps.
										oModuleProps.Add(new BridaFen.Enterprise.Downloader.Server.ChangePanelProperty(oInst.FullObjectID, BridaFen.Enterprise.Downloader.Server.PanelDataType.UNKNOWN, oInst.SavedValue, sModuleTypeId, 0));
									}
								}
							}
							catch (Exception ex)
							{
								// A detail that fails to apply is traced and skipped, so one bad
								// value does not stop the rest.
								Trace.WriteLine(ex.ToString());
							}
						}

						SubModules.Save(Workflow, CurrentAccount, pvData.Details, GetModuleTypeID);
					}
					// The changed properties are persisted first, then the account if its number
					// changed, then the saved-value and module lists when they are not empty.
					__UIWorkFlow.__UIWorkFlow.Instance.UpdatePanelProperties(m_CurrentAccount, oProps);
					if (bAccountNumberChanged)
					{
						__UIWorkFlow.__UIWorkFlow.Instance.UpdatePanelAccount(m_CurrentAccount);
						SetText(m_CurrentAccount.AccountNumber);
					}
					if (oPropsSaved.Count > 0)
					{
						__UIWorkFlow.__UIWorkFlow.Instance.UpdatePanelProperties(m_CurrentAccount, oPropsSaved);
					}
					if (oModuleProps.Count > 0)
					{
						__UIWorkFlow.__UIWorkFlow.Instance.UpdatePanelProperties(m_CurrentAccount, oModuleProps);
					}
					// The first contact, or a stored contact year of 1753 or earlier, marks the
					// account as contacted now and validates it again.
					if (m_CurrentAccount.PanelContacted == false | m_CurrentAccount.LastPanelContactDate.Year <= 1753)
					{
						Trace.WriteLine("Setting LastPanelContact date...");
						__UIWorkFlow.__UIWorkFlow.Instance.SetPanelContacted(m_CurrentAccount);
						m_CurrentAccount.LastPanelContactDate = DateTime.Now;
						m_CurrentAccount.PanelContacted = true;
						Validation.PanelValidation.ValidateAccount(m_CurrentAccount);
					}
				}
				this.UpdateControls();
				// Progress 0 with enableReadWrite set turns Abort off and the read and write
				// buttons back on.
				this.UpdateStatus(null, 0, true);
				Trace.WriteLine("g_Communicator_CompletedJob()");
				// During a connect, any status above 1 records the reason and any status other
				// than 4 reports failure; otherwise the description is shown. A communicator back
				// in READY means the session ended.
				if (modMain.gbl_Communicator.IsConnecting)
				{
					if (iStatus > 1)
					{
						m_sConnectFailReason = sExtraDesc;
					}
					if (iStatus != 4)
					{
						UpdateStatus(ResourceStrings.LoadString("PANELEDIT_CONNECTION_FAILED") + " " + m_sConnectFailReason, 0);
					}
				}
				else
				{
					UpdateStatus(sExtraDesc, 0);
				}
				if (modMain.gbl_Communicator.CommunicatorInfo.State == COMMUNICATOR_STATE.STATE_READY)
				{
					this.SetConnectionState(false);
				}
			}
			catch (Exception ex)
			{
				Trace.WriteLine("Unexpected error in PanelEditControl.Communicator_CompletedJob(): " + ex.ToString());
			}
			this.m_evtSavingPropsCompleted.Set();
			// If dynamic objects changed while the results were applied, messages are pumped until
			// RebindPanelDetails sets m_bPanelRebound, so the handler does not return before the
			// grid is rebuilt.
			if (m_bDynObjectsChanged)
			{
				m_bDynObjectsChanged = false;
				while (m_bPanelRebound == false)
				{
					Application.DoEvents();
				}
			}
		}

		/// <summary>
		/// Applies values for the definition's critical objects before the main loop in
		/// g_Communicator_CompletedJob, with the same cast, default and saved-value rules. Each
		/// critical object is checked against every detail. Null critical objects or null details
		/// mean there is nothing to do.
		/// </summary>
		private void SetCriticalObjects(RemotingJobServer.JobDetail[] varJobDetails)
		{
			string sKey = null;
			object varValue = null;

			// A definition without object choices has no critical objects (null).
			if (varJobDetails == null || m_CurrentAccount.Panel.PanelDetails.CriticalObjects == null)
				return;

			foreach (PanelDefinition.IObjectInstance oCritical in m_CurrentAccount.Panel.PanelDetails.CriticalObjects)
			{
				for (int t = 0; t < varJobDetails.Length; t++)
				{
					try
					{
						sKey = varJobDetails[t].id;
						varValue = varJobDetails[t].value;
						if (oCritical != null && oCritical.FullObjectID == sKey)
						{
							Trace.WriteLine(string.Format("Updated Critical Property: '{0}'; new value '{1}'", sKey, (varValue == null ? "<null>" : varValue.ToString())));
							varValue = PanelDefinition.CSimpleDataType.CastValue(varValue, oCritical.DataType);
							if (varValue == null)
							{
								varValue = oCritical.Restrictions.Restriction.DefaultValue;
							}
							if (oCritical.Security.Editable == PanelDefinition.COMPONENT_SCOPE.NONE)
							{
								oCritical.SavedValue = varValue;
							}
							oCritical.Value = varValue;
							if (oCritical.Security.Editable == PanelDefinition.COMPONENT_SCOPE.NONE)
							{
								oCritical.SavedValue = varValue;
							}
						}
					}
					catch (Exception ex)
					{
						Trace.WriteLine(ex.ToString());
					}
				}
			}
		}
		/// <summary>
		/// Marshals to the UI thread. Clearing DisplayMember and setting it back makes the combo
		/// box re-read FullAccountNumber from its items, so the new number shows. The flag stops
		/// the selection event this can raise from reloading the account.
		/// </summary>
		private void SetText(string strAcctNum)
		{
			if (this.InvokeRequired)
			{
				this.BeginInvoke(new Action(() => SetText(strAcctNum)));
				return;
			}
			m_PanelTabs.AccountInfoCtl.txtAcctNumber.Text = strAcctNum;
			m_bRefreshingDisplayMember = true;
			string sRestoreDisplayMember = this.cmbAccountID.DisplayMember;
			this.cmbAccountID.DisplayMember = "";
			this.cmbAccountID.DisplayMember = sRestoreDisplayMember;
			this.cmbAccountID.Text = strAcctNum;
			m_bRefreshingDisplayMember = false;
		}

		/// <summary>
		/// Answers a call from a panel only when its trimmed account number and its panel type
		/// match the current account; any other call gets null data and empty out values. A
		/// matching call gets a one-entry job that reads the account-number property, and the UI
		/// switches to connected.
		/// </summary>
		private void g_Communicator_CallinJob(uint dwCookie, int lPanelTypeID, string sPanelAccount, string sExtFieldValue, string serialNumber, out string psDBName, out int plJobID, ref RemotingJobServer.JobData pvData)
		{
			psDBName = "";
			plJobID = 0;
			if (sPanelAccount.Trim() != this.m_CurrentAccount.AccountNumber.Trim())
			{
				pvData = null;
				return;
			}
			if (lPanelTypeID != this.m_CurrentAccount.Panel.Type.ID)
			{
				pvData = null;
				return;
			}
			string sPropID = null;
			sPropID = Workflow.PropertyAliases[PROPERTY_ALIAS.ACCOUNTNUMBER, m_CurrentAccount.Panel.Type].PropID;
			BridaFen.Enterprise.Downloader.Jobs.IJobSettings settings = new BridaFen.Enterprise.Downloader.Jobs.JobSettings(GetSessionSettings());
			BridaFen.Enterprise.Downloader.Jobs.CDeviceJobProperties jobProps = new BridaFen.Enterprise.Downloader.Jobs.CDeviceJobProperties();
			RemotingJobServer.JobDetail[] arrDetail = null;
			arrDetail = new RemotingJobServer.JobDetail[1];
			arrDetail[0] = new RemotingJobServer.JobDetail();
			arrDetail[0].id = sPropID;
			arrDetail[0].action = (byte)RemotingJobServer.PROPERTYACTION.GETPROP;
			arrDetail[0].value = null;
			pvData = new RemotingJobServer.JobData();
			pvData.Settings = settings.RawData;
			pvData.Details = arrDetail;
			this.SetConnectionState(true);
			UpdateStatus(ResourceStrings.LoadString("PANELEDIT_CONNECTING"), 0);
			//Return only the panel account number of the Panel.
		}
		/// <summary>
		/// Always answers with the current account's download code as the only key, whatever panel
		/// is named.
		/// </summary>
		private void g_Communicator_GetSecurityKeys(int lPanelTypeID, string sPanelAccount, string serialNumber, ref string[] pvKeys)
		{
			pvKeys = new string[] { CurrentAccount.DownloaderCode };
		}
		/// <summary>
		/// Updates only the progress; a null status keeps the current text.
		/// </summary>
		private void g_Communicator_JobStatusReport(string sDBName, int lPanelTypeID, int lJobID, int lJobStatusID, int lJobProgress)
		{
			this.UpdateStatus(null, lJobProgress);
		}
		/// <summary>
		/// Any of the four idle or error states resets the UI to disconnected; other states leave
		/// it unchanged.
		/// </summary>
		private void g_Communicator_OnCommunicatorInfoChanged()
		{
			if (modMain.gbl_Communicator == null)
				return;
			Trace.WriteLine("State: " + modMain.gbl_Communicator.CommunicatorInfo.State);
			if (modMain.gbl_Communicator.CommunicatorInfo.State == COMMUNICATOR_STATE.STATE_READY | modMain.gbl_Communicator.CommunicatorInfo.State == COMMUNICATOR_STATE.STATE_PORT_OPEN | modMain.gbl_Communicator.CommunicatorInfo.State == COMMUNICATOR_STATE.STATE_ERROR | modMain.gbl_Communicator.CommunicatorInfo.State == COMMUNICATOR_STATE.STATE_NOT_READY)
			{
				this.SetConnectionState(false);
			}
		}

		private void g_Communicator_OnGetDBOption(string Key, ref string retVal)
		{
			retVal = __UIWorkFlow.__UIWorkFlow.Instance.GetDBOption(Key);
		}
		/// <summary>
		/// Reads the key from the first column of the first row returned for the panel type and
		/// serial number. With no rows, or on an exception that is only traced, encryptionKey keeps
		/// the value the caller passed in.
		/// </summary>
		private void g_Communicator_OnGetEncryptionKey(int panelTypeId, string serialNumber, ref string encryptionKey)
		{
			try
			{
				System.Data.DataSet ds = null;
				BridaFen.Enterprise.Downloader.Server.E3TransServer dealer = new BridaFen.Enterprise.Downloader.Server.E3TransServer();
				string connString = __UIWorkFlow.__UIWorkFlow.Instance.DBConnect;
				ds = dealer.GetEncryptionKey(connString, panelTypeId, serialNumber);
				if ((ds != null && ds.Tables.Count > 0))
				{
					if (ds.Tables[0].Rows.Count > 0)
					{
						encryptionKey = ds.Tables[0].Rows[0][0].ToString();
					}
				}
			}
			catch (Exception ex)
			{
				Trace.WriteLine("Unhandled exception caught in PanelEditControl.g_Communicator_OnGetEncryptionKey: " + ex.ToString());
			}
		}
		/// <summary>
		/// For example 5, 1281 and 1480 are failures, while 4 and 1481 are not. The &amp; evaluates
		/// both bounds.
		/// </summary>
		private bool IsJobStatusFailed(int iJobStatus)
		{
			if (iJobStatus == m_JOBSTATUS_FAILED)
			{
				return true;
			}
			else if (iJobStatus >= m_JOBSTATUS_FIRST_FAILED & iJobStatus <= m_JOBSTATUS_LAST_FAILED)
			{
				return true;
			}
			return false;
		}

		/// <summary>
		/// Runs only when the details are a variant array containing errors. Good entries are moved
		/// to the front in order and then copied into a new array of exactly that length. For
		/// example, 5 entries with errors at 1 and 3 leave 0, 2 and 4 as a 3-entry array. A
		/// negative int makes the filter run but is kept; only values VariantTools reports as
		/// errors are dropped.
		/// </summary>
		private void FilterJobDetails(ref RemotingJobServer.JobData varJobData)
		{
			if (RemotingJobServer.VariantTools.VariantIsVariantArray(varJobData.Details) && JobDetailsHasErrors(varJobData.Details))
			{
				string sKey = null;
				int lAction = 0;
				object varValue = null;
				int iLength = 0;
				for (int t = 0; t < varJobData.Details.Length; t++)
				{
					sKey = varJobData.Details[t].id;
					lAction = varJobData.Details[t].action;
					varValue = varJobData.Details[t].value;
					if ((!RemotingJobServer.VariantTools.VariantIsError(varValue) && !RemotingJobServer.VariantTools.VariantIsSerializableError(varValue)))
					{
						varJobData.Details[iLength].id = sKey;
						varJobData.Details[iLength].action = lAction;
						varJobData.Details[iLength].value = varValue;
						iLength += 1;
					}
					else
					{
						Trace.WriteLine("Catch error here...");
					}
				}
				Trace.WriteLine("PanelEditControl.FilterJobDetails() :  Total Num: " + varJobData.Details.Length + "  Number good : " + iLength);
				RemotingJobServer.JobDetail[] tmpJobDetail = new RemotingJobServer.JobDetail[iLength];
				for (int i = 0; i < iLength; i++)
				{
					tmpJobDetail[i] = new RemotingJobServer.JobDetail();
					tmpJobDetail[i].id = varJobData.Details[i].id;
					tmpJobDetail[i].action = varJobData.Details[i].action;
					tmpJobDetail[i].value = varJobData.Details[i].value;
				}
				varJobData.Details = tmpJobDetail;
			}
		}

		/// <summary>
		/// True when any value is an error variant or a negative int; null details give false.
		/// </summary>
		private bool JobDetailsHasErrors(RemotingJobServer.JobDetail[] varJobDetails)
		{
			if (varJobDetails != null)
			{
				object varValue = null;
				for (int t = 0; t < varJobDetails.Length; t++)
				{
					varValue = varJobDetails[t].value;
					if ((RemotingJobServer.VariantTools.VariantIsError(varValue) || RemotingJobServer.VariantTools.VariantIsSerializableError(varValue)) || varValue is int && Convert.ToInt32(varValue) < 0)
					{
						return true;
					}
				}
			}
			return false;
		}

		/// <summary>
		/// Leaves the read and write buttons as they are.
		/// </summary>
		private void UpdateStatus(string status, int lJobProgress)
		{
			this.UpdateStatus(status, lJobProgress, false);
		}

		/// <summary>
		/// Returns quietly before the window handle exists or once closing has begun, and re-posts
		/// itself to the UI thread. A null status keeps the text, and progress outside 0-100 leaves
		/// the bar. Abort is enabled while connecting or when progress is strictly between 0 and
		/// 100. With enableReadWrite set, read and write are disabled for progress 1-99 and enabled
		/// for 0 or 100. The status is mirrored to an open popup spread.
		/// </summary>
		private void UpdateStatus(string status, int lJobProgress, bool enableReadWrite)
		{
			if (this.Disposing || this.IsDisposed || !this.IsHandleCreated || m_bParentFormClosing)
			{
				return;
			}
			if (this.InvokeRequired)
			{
				this.BeginInvoke(new Action(() => UpdateStatus(status, lJobProgress, enableReadWrite)));
				return;
			}
			if (status != null)
			{
				this.tslStatus.Text = status;
			}
			if (lJobProgress >= 0 & lJobProgress <= 100)
			{
				this.tspProgressBar.Value = lJobProgress;
			}
			if (modMain.gbl_Communicator != null && modMain.gbl_Communicator.IsConnecting)
			{
				tsbAbort.Enabled = true;
			}
			else if (lJobProgress > 0 & lJobProgress < 100)
			{
				this.tsbAbort.Enabled = true;
				if (enableReadWrite)
				{
					this.tssbReadProp.Enabled = false;
					this.tssbWriteProp.Enabled = false;
				}
			}
			else
			{
				this.tsbAbort.Enabled = false;
				if (enableReadWrite)
				{
					this.tssbReadProp.Enabled = true;
					this.tssbWriteProp.Enabled = true;
				}
			}
			if (m_FpSpread != null)
			{
				bool bIsConnecting = false;
				if (modMain.gbl_Communicator != null && modMain.gbl_Communicator.IsConnecting)
				{
					bIsConnecting = true;
				}
				m_FpSpread.UpdateStatus(status, lJobProgress, enableReadWrite, bIsConnecting);
			}

			if (this.m_PanelTabs != null)
			{
				MelraRio.DataGridViewSpread spread = this.m_PanelTabs.CurrentSpread;
				if ((spread != null && spread.ActiveSheet != null && spread.ActiveCell != null))
				{
					// The active cell is invalidated so its displayed value is redrawn after the
					// job.
					spread.ActiveSheet.InvalidateCell(spread.ActiveCell);
				}
			}
			this.tslStatus.Invalidate();
			ToolStrip1.Refresh();

		}

		/// <summary>
		/// When enabling, it looks for the arm/disarm command under the same four names, in the
		/// same order, as AcctInfoCtl_btnArmDisarm_OnClick. If none is found the button is hidden;
		/// if one is found, it is shown and enabled only with right "7". Disabling only hides the
		/// button.
		/// </summary>
		private void SetArmDisarmFeatures(bool bEnabled)
		{
			if (bEnabled == true)
			{
				PanelDefinition.IObjectInstance oInst = null;
				oInst = m_CurrentAccount.Panel.PanelDetails[m_CurrentAccount.Panel.PanelDetails.BaseObjectName + ".C_PartitionArmDisarm"];
				if (oInst == null)
				{
					oInst = m_CurrentAccount.Panel.PanelDetails[m_CurrentAccount.Panel.PanelDetails.BaseObjectName + ".C_PartitionArmDisarm()"];
				}
				if (oInst == null)
				{
					oInst = m_CurrentAccount.Panel.PanelDetails[m_CurrentAccount.Panel.PanelDetails.BaseObjectName + ".C_ArmDisarm.ArmDisarm"];
				}
				if (oInst == null)
				{
					oInst = m_CurrentAccount.Panel.PanelDetails[m_CurrentAccount.Panel.PanelDetails.BaseObjectName + ".C_ArmDisarm()"];
				}
				if (oInst == null)
				{
					this.m_PanelTabs.AccountInfoCtl.btnArmDisarm.Enabled = false;
					this.m_PanelTabs.AccountInfoCtl.btnArmDisarm.Visible = false;
				}
				else
				{
					if (!Workflow.GetLoginOperator().UserRights.Contains("7"))
					{
						m_PanelTabs.AccountInfoCtl.btnArmDisarm.Enabled = false;
						m_PanelTabs.AccountInfoCtl.btnArmDisarm.Visible = false;
					}
					else
					{
						m_PanelTabs.AccountInfoCtl.btnArmDisarm.Enabled = true;
						m_PanelTabs.AccountInfoCtl.btnArmDisarm.Visible = true;
					}
				}
			}
			else
			{
				this.m_PanelTabs.AccountInfoCtl.btnArmDisarm.Visible = false;
			}
		}
		/// <summary>
		/// Marshals to the UI thread and does nothing after disposal or closing. Connected shows
		/// the read, write and advanced controls and locks modem settings and both combo boxes, so
		/// the account cannot change during a session. Disconnected reverses that, touching the
		/// account-info controls only if they exist.
		/// </summary>
		private void SetConnectionState(bool bConnected)
		{
			if (this.Disposing || this.IsDisposed || m_bParentFormClosing)
			{
				return;
			}
			if (this.InvokeRequired)
			{
				this.BeginInvoke(new Action(() => SetConnectionState(bConnected)));
				return;
			}
			Trace.WriteLine("SetConnectionState: " + bConnected.ToString());
			if (bConnected)
			{
				tsbConnect.Text = ResourceStrings.LoadString("PANELEDIT_DISCONNECT");
				// The connected status is written only when read was still disabled, which marks a
				// new transition.
				if (!tssbReadProp.Enabled)
				{
					UpdateStatus(ResourceStrings.LoadString("PANELEDIT_CONNECTED"), 0);
				}
				tssbReadProp.Enabled = true;
				tssbWriteProp.Enabled = true;
				this.m_PanelTabs.AccountInfoCtl.btnAdvanced.Visible = true;
				this.m_PanelTabs.AccountInfoCtl.btnAdvanced.Enabled = true;
				this.m_PanelTabs.AccountInfoCtl.GroupBox1.Visible = true;
				this.SetArmDisarmFeatures(true);
				tsmModemSettings.Enabled = false;
				this.cmbPanelType.Enabled = false;
				this.cmbAccountID.Enabled = false;
			}
			else
			{
				tsbConnect.Text = ResourceStrings.LoadString("PANELEDIT_CONNECT");
				tssbReadProp.Enabled = false;
				tssbWriteProp.Enabled = false;
				if (m_PanelTabs != null && m_PanelTabs.AccountInfoCtl != null)
				{
					this.m_PanelTabs.AccountInfoCtl.btnAdvanced.Visible = false;
					this.SetArmDisarmFeatures(false);
					this.m_PanelTabs.AccountInfoCtl.GroupBox1.Visible = false;
				}
				tsmModemSettings.Enabled = true;
				this.cmbPanelType.Enabled = true;
				this.cmbAccountID.Enabled = true;

				UpdateStatus(ResourceStrings.LoadString("PANELEDIT_DISCONNECTED"), 0);
			}
			//Keeps user from doing anything when the Port is in the process of opening.
			if (modMain.gbl_Communicator != null && modMain.gbl_Communicator.IsConnecting)
			{
				tsbConnect.Enabled = false;
				tsbAbort.Enabled = true;
			}
			else
			{
				if (Workflow.GetLoginOperator().UserRights.Contains("5"))
				{
					tsbConnect.Enabled = true;
				}
				tsbAbort.Enabled = false;
			}
		}
		/// <summary>
		/// Marshals to the UI thread and uses the active sheet of the current tab.
		/// </summary>
		private void ReadWriteProperties(GETJOBTYPE type)
		{
			if (this.InvokeRequired)
			{
				this.BeginInvoke(new Action(() => ReadWriteProperties(type)));
				return;
			}

			ReadWriteProperties(type, this.m_PanelTabs.CurrentSpread);
		}

		/// <summary>
		/// Needs a connected communicator in STATE_CONNECTED. The status text is loaded with the
		/// job kind's enum name as resource key, for example "READ_PAGE", and progress 1 disables
		/// read and write while the job runs. Property and page jobs need a selected tab; panel
		/// jobs do not. An empty job shows the not-allowed message instead of being sent.
		/// </summary>
		private void ReadWriteProperties(GETJOBTYPE type, MelraRio.DataGridViewSpread spread)
		{
			if (modMain.gbl_Communicator == null)
			{
				return;
			}

			if (modMain.gbl_Communicator.IsConnected == false)
			{
				return;
			}
			if (modMain.gbl_Communicator.CommunicatorInfo.State == COMMUNICATOR_STATE.STATE_CONNECTED)
			{
				UpdateStatus(ResourceStrings.LoadString(type.ToString()), 1, true);
				if (this.m_PanelTabs.SelectedTab == null && !(type == GETJOBTYPE.READ_PANEL | type == GETJOBTYPE.WRITE_PANEL))
				{
					return;
				}
				BridaFen.Enterprise.Downloader.Jobs.JobSettings js = new BridaFen.Enterprise.Downloader.Jobs.JobSettings(GetSessionSettings());
				RemotingJobServer.JobDetail[] details = null;
				details = GetJobDetails(type, spread);
				if (details != null)
				{
					int iSize = details.Length;
					Trace.WriteLine("JobDetails count = " + iSize);
					if (iSize > 0)
					{
						RemotingJobServer.JobData pvData = new RemotingJobServer.JobData(js.RawData, details);
						modMain.gbl_Communicator.DoJob(pvData);
					}
					else
					{
						UpdateStatus(ResourceStrings.LoadString("PANELEDIT_ACTION_NOT_ALLOWED"), 0, true);
					}
				}
			}
		}
		private void tssbReadProp_ButtonClick(object sender, System.EventArgs e)
		{
			ReadWriteProperties(GETJOBTYPE.READ_PROPERTY);
		}
		private void tsmReadProp_Click(object sender, System.EventArgs e)
		{
			ReadWriteProperties(GETJOBTYPE.READ_PROPERTY);
		}

		private void tsmReadPage_Click(object sender, System.EventArgs e)
		{
			ReadWriteProperties(GETJOBTYPE.READ_PAGE);
		}

		private void tsmWriteProp_Click(object sender, System.EventArgs e)
		{
			ReadWriteProperties(GETJOBTYPE.WRITE_PROPERTY);
		}

		private void tsmWritePage_Click(object sender, System.EventArgs e)
		{
			ReadWriteProperties(GETJOBTYPE.WRITE_PAGE);
		}
		private void tssbWriteProp_ButtonClick(object sender, System.EventArgs e)
		{
			ReadWriteProperties(GETJOBTYPE.WRITE_PROPERTY);
		}

		/// <summary>
		/// Request from the tab control's own buttons. The integer JobType is cast straight to
		/// GETJOBTYPE, so its values must be 0-5.
		/// </summary>
		private void ReadWriteButtonClick(object sender, PDOUI.ReadWritePropertiesEventArgs e)
		{
			this.ReadWriteProperties((GETJOBTYPE)e.JobType, e.CurrentSpread);
		}

		/// <summary>
		/// Popup spread window while it is open. UpdateStatus mirrors the status to it, and its
		/// Abort button is wired to this control.
		/// </summary>
		frmFpSpread m_FpSpread = null;
		/// <summary>
		/// Wires the popup's Abort button and gives it the current connection state.
		/// </summary>
		private void m_PanelTabs_PopupSpreadOpenedEvent(object sender, PDOUI.PopupSpreadEventArgs e)
		{
			m_FpSpread = e.FpSpread;
			m_FpSpread.tsbAbort.Click += tsbAbort_Click;
			bool bIsConnected = false;
			if (modMain.gbl_Communicator != null && modMain.gbl_Communicator.IsConnected)
			{
				bIsConnected = true;
			}
			m_FpSpread.SetConnectionState(bIsConnected);
		}

		/// <summary>
		/// Unwires the Abort button and forgets the popup, so UpdateStatus stops updating it.
		/// </summary>
		private void m_PanelTabs_PopupSpreadClosedEvent(object sender, PDOUI.PopupSpreadEventArgs e)
		{
			m_FpSpread.tsbAbort.Click -= tsbAbort_Click;
			m_FpSpread = null;
		}

		/// <summary>
		/// Asks the communicator to stop the current job; it does nothing when there is no
		/// communicator.
		/// </summary>
		private void tsbAbort_Click(object sender, System.EventArgs e)
		{
			if (modMain.gbl_Communicator != null)
			{
				modMain.gbl_Communicator.AbortJob();
			}
		}
		private void tsmReadEntirePanel_Click(object sender, System.EventArgs e)
		{
			ReadWriteProperties(GETJOBTYPE.READ_PANEL);
		}

		private void tsmWriteEntirePanel_Click(object sender, System.EventArgs e)
		{
			ReadWriteProperties(GETJOBTYPE.WRITE_PANEL);
		}

		/// <summary>
		/// Runs FIFO detection first, and closes the port when one is open and no connect is in
		/// progress. Settings are saved only when the dialog returns OK. Errors are logged without
		/// a message box. tsbConnect_Click calls this with a null sender and checks the settings
		/// again afterwards.
		/// </summary>
		private void tsmModemSettings_Click(System.Object sender, System.EventArgs e)
		{

			frmMain.DetectFifoSettings();
			try
			{
				if (modMain.gbl_Communicator != null && !modMain.gbl_Communicator.IsConnecting && modMain.gbl_Communicator.PortOpen)
				{
					modMain.gbl_Communicator.PortOpen = false;
				}
				CommunicatorSetting commSetting = new CommunicatorSetting();
				commSetting.SessionSettings = EDUIConfigManager.EDUIConfig.CommunicatorSetting;
				using (frmCommunicationSettings frmSettings = new frmCommunicationSettings(commSetting, null, modMain.gbl_Communicator, true))
				{
					if (frmSettings.ShowDialog(this) == DialogResult.OK)
					{
						EDUIConfigManager.EDUIConfig.CommunicatorSetting = frmSettings.CommunicatorSetting.SessionSettings;
						EDUIConfigManager.EDUIConfig.SaveSettings();
					}
				}
			}
			catch (Exception ex)
			{
				this.m_UIError.AddErrorToEventLog(ex.Source, ex, ErrorStatus.CONTINUE, ErrorSkip.SHOW_NOTHING, DisplayButtons.OK, MessageBoxType.EXCLAMATION, DefaultButton.BUTTON1, MessageAlignment.DEFAULT);
			}
		}

		/// <summary>
		/// Rebuilds the ring-hang-ring submenu each time it opens, detaching the old items'
		/// handlers before clearing. Pulse mode applies when the panel's RHR property has an ENUM
		/// restriction; otherwise only entries with ID 0 or 1 are listed. For example, IDs 0, 1 and
		/// 2 show only 0 and 1. The entry equal to m_RHRValue is checked.
		/// </summary>
		private void tsdbOptions_DropDownOpening(object sender, System.EventArgs e)
		{
			bool bIsPulseRHR = false;
			string sPropID = null;
			PanelDefinition.IObjectInstance oInstance = null;
			if ((this.Workflow.PropertyAliases[PROPERTY_ALIAS.RHR, this.m_CurrentAccount.Panel.Type] != null))
			{
				sPropID = this.Workflow.PropertyAliases[PROPERTY_ALIAS.RHR, this.m_CurrentAccount.Panel.Type].PropID;
				oInstance = this.m_CurrentAccount.Panel.PanelDetails[sPropID];
			}
			if ((oInstance != null && oInstance.Restrictions.Restriction.Type == RESTRICTION_TYPE.ENUM))
			{
				bIsPulseRHR = true;
			}

			foreach (object oItem in this.tsmRingHangRing.DropDownItems)
			{
				((ToolStripMenuItem)oItem).Click -= this.tsmRingHangRingItems_OnClick;
			}
			this.tsmRingHangRing.DropDownItems.Clear();

			foreach (ILookupString oLookup in Workflow.RingHangRingTypes)
			{
				if (!(!bIsPulseRHR & oLookup.ID > 1))
				{
					ToolStripMenuItem oItem = (ToolStripMenuItem)this.tsmRingHangRing.DropDownItems.Add(oLookup.Name);
					oItem.Tag = oLookup;
					if (this.m_RHRValue == oLookup.ID)
					{
						oItem.Checked = true;
					}
					oItem.Click += this.tsmRingHangRingItems_OnClick;
				}
			}
		}

		/// <summary>
		/// The chosen ID is used by the next GetSessionSettings call.
		/// </summary>
		private void tsmRingHangRingItems_OnClick(object sender, System.EventArgs e)
		{
			ILookupString oLog = (ILookupString)((ToolStripMenuItem)sender).Tag;
			m_RHRValue = oLog.ID;
		}
		/// <summary>
		/// Works only while connected. The session settings go to the dialog by reference; on OK
		/// the job is built from the dialog's own settings and details, and an empty job shows the
		/// not-allowed message.
		/// </summary>
		private void AcctInfoCtl_btnAdvanced_OnClick(object sender, System.EventArgs e)
		{
			frmInteractiveAdvanced frmAdvanced = null;
			BridaFen.Enterprise.Downloader.Panels.Session.CPanelSessionSettings settingsSess = this.GetSessionSettings();
			RemotingJobServer.JobDetail[] details = null;
			if (modMain.gbl_Communicator == null || modMain.gbl_Communicator.CommunicatorInfo.State != COMMUNICATOR_STATE.STATE_CONNECTED)
			{
				MessageBox.Show(ResourceStrings.LoadString("PANELEDTCTRL_CONNECTTOPANEL"), "EDUI", MessageBoxButtons.OK, MessageBoxIcon.Information);
				return;
			}
			settingsSess = GetSessionSettings();
			frmAdvanced = new frmInteractiveAdvanced(CurrentAccount, ref settingsSess);
			if (frmAdvanced.ShowDialog(this) == DialogResult.OK)
			{
				BridaFen.Enterprise.Downloader.Jobs.JobSettings js = new BridaFen.Enterprise.Downloader.Jobs.JobSettings(frmAdvanced.PanelSessionSettings);
				details = frmAdvanced.JobDetails;
				if (details != null && details.Length > 0)
				{
					RemotingJobServer.JobData jd = new RemotingJobServer.JobData(js.RawData, details);
					UpdateStatus("", 1, true);
					modMain.gbl_Communicator.DoJob(jd);
				}
				else
				{
					UpdateStatus(ResourceStrings.LoadString("PANELEDIT_ACTION_NOT_ALLOWED"), 0, true);
				}
			}
			frmAdvanced.Dispose();
			frmAdvanced = null;
		}
		/// <summary>
		/// Works only while connected and only when the panel has one of the four arm/disarm
		/// command names. On OK, each grid object with an instance is added as a write job, with
		/// commands not ignored, and its value is copied into both PanelDetails and Details under
		/// its FullObjectID before the job is sent.
		/// </summary>
		private void AcctInfoCtl_btnArmDisarm_OnClick(object sender, System.EventArgs e)
		{
			if (modMain.gbl_Communicator == null || modMain.gbl_Communicator.CommunicatorInfo.State != COMMUNICATOR_STATE.STATE_CONNECTED)
			{
				MessageBox.Show(ResourceStrings.LoadString("PANELEDTCTRL_CONNECTTOPANEL"), "EDUI", MessageBoxButtons.OK, MessageBoxIcon.Information);
				return;
			}
			PanelDefinition.IObjectInstance oInst = null;
			oInst = m_CurrentAccount.Panel.PanelDetails[m_CurrentAccount.Panel.PanelDetails.BaseObjectName + ".C_PartitionArmDisarm"];
			if (oInst == null)
			{
				oInst = m_CurrentAccount.Panel.PanelDetails[m_CurrentAccount.Panel.PanelDetails.BaseObjectName + ".C_PartitionArmDisarm()"];
			}
			if (oInst == null)
			{
				oInst = m_CurrentAccount.Panel.PanelDetails[m_CurrentAccount.Panel.PanelDetails.BaseObjectName + ".C_ArmDisarm.ArmDisarm"];
			}
			if (oInst == null)
			{
				oInst = m_CurrentAccount.Panel.PanelDetails[m_CurrentAccount.Panel.PanelDetails.BaseObjectName + ".C_ArmDisarm()"];
			}
			if (oInst != null)
			{
				JobEdit.frmArmDisarm frmArmDisarm = null;
				frmArmDisarm = new JobEdit.frmArmDisarm(this.m_CurrentAccount.Panel, true);
				if (frmArmDisarm.ShowDialog(this) == DialogResult.OK)
				{
					BridaFen.Enterprise.Downloader.Jobs.JobSettings js = new BridaFen.Enterprise.Downloader.Jobs.JobSettings(GetSessionSettings());
					RemotingJobServer.JobDetail[] details = null;
					Dictionary<string, tempJobDetail> JobDetails = new Dictionary<string, tempJobDetail>();

					CGridObject Cell = null;
					foreach (CGridObject aCell in frmArmDisarm.ArmDisarm())
					{
						Cell = aCell;
						if ((Cell.ObjectInstance != null))
						{
							AddDetails(ref JobDetails, true, Cell.ObjectInstance, false);
							m_CurrentAccount.Panel.PanelDetails[Cell.ObjectInstance.FullObjectID].Value = Cell.ObjectInstance.Value;
							m_CurrentAccount.Panel.Details[Cell.ObjectInstance.FullObjectID].Value = Cell.ObjectInstance.Value;
						}
					}

					details = GetSafeArrayFromDetails(JobDetails);
					if (details != null && details.Length > 0)
					{
						RemotingJobServer.JobData jd = new RemotingJobServer.JobData(js.RawData, details);
						UpdateStatus("", 1, true);
						modMain.gbl_Communicator.DoJob(jd);
					}
					else
					{
						UpdateStatus(ResourceStrings.LoadString("PANELEDIT_ACTION_NOT_ALLOWED"), 0, true);
					}
				}
				frmArmDisarm.Dispose();
				frmArmDisarm = null;
			}
		}
		#endregion
		/// <summary>
		/// Disposes the designer's component container when called from Dispose.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}
		private System.ComponentModel.IContainer components;


		internal System.Windows.Forms.Button btnOK;
		internal System.Windows.Forms.Button cmdGet;
		internal System.Windows.Forms.Button cmdHelp;
		internal System.Windows.Forms.ToolStripMenuItem tsmWriteEntirePanel;
		internal System.Windows.Forms.ToolStripMenuItem tsmWritePage;
		internal System.Windows.Forms.ToolStripMenuItem tsmWriteProp;
		internal System.Windows.Forms.ToolStripMenuItem tsmReadEntirePanel;
		internal System.Windows.Forms.ToolStripMenuItem tsmReadPage;
		internal System.Windows.Forms.ToolStripSeparator ToolStripSeparator2;
		internal System.Windows.Forms.ToolStrip ToolStrip1;
		internal System.Windows.Forms.ToolStripButton tsbConnect;
		internal System.Windows.Forms.ToolStripSeparator ToolStripSeparator1;
		internal System.Windows.Forms.ToolStripSplitButton tssbReadProp;
		internal System.Windows.Forms.ToolStripMenuItem tsmReadProp;
		internal System.Windows.Forms.ToolStripSplitButton tssbWriteProp;
		internal System.Windows.Forms.ToolStripSeparator ToolStripSeparator3;
		internal System.Windows.Forms.ToolStripButton tsbAbort;
		internal System.Windows.Forms.ToolStripSeparator ToolStripSeparator4;
		internal System.Windows.Forms.ToolStripProgressBar tspProgressBar;
		internal System.Windows.Forms.ToolStripSeparator ToolStripSeparator5;
		internal MelraRio.ToolStripSpringLabel tslStatus;

		/// <summary>
		/// Hosts the property grids. It holds the account-info control, which is replaced for each
		/// account, and DeviceDetails, which is reassigned when rebinding. Its CurrentSpread is the
		/// source of read and write jobs.
		/// </summary>
		internal TabControl_PanelAccountEditor m_PanelTabs;
		/// <summary>
		/// Holds the security object per control that SetSecurityEnabledState registers and
		/// evaluates against the operator's rights.
		/// </summary>
		internal WinAuth.SecurityExtender SecurityExtender1;
		internal System.Windows.Forms.GroupBox grpAccountDetails;
		internal System.Windows.Forms.Button cmdPanelTemplate;
		internal System.Windows.Forms.ToolTip ToolTip1;
		internal System.Windows.Forms.Label Label3;
		internal System.Windows.Forms.ComboBox cmbPanelType;
		internal System.Windows.Forms.Label Label2;
		internal System.Windows.Forms.ComboBox cmbAccountID;
		internal System.Windows.Forms.GroupBox grpPanel;
		internal System.Windows.Forms.Button cmdChanges;
		internal System.Windows.Forms.Button cmdDifferences;
		internal System.Windows.Forms.GroupBox grpJobs;
		internal System.Windows.Forms.Button cmdNewJob;
		internal System.Windows.Forms.Button cmdCancel;
		internal System.Windows.Forms.Button cmdApply;
		internal System.Windows.Forms.ToolStripDropDownButton tsdbOptions;
		internal System.Windows.Forms.ToolStripMenuItem tsmModemSettings;
		internal System.Windows.Forms.ToolStripMenuItem tsmRingHangRing;
		internal System.Windows.Forms.ToolStripSeparator ToolStripSeparator6;


		//NOTE: The following procedure is required by the Windows Form Designer
		//It can be modified using the Windows Form Designer.  
		//Do not modify it using the code editor.
		[System.Diagnostics.DebuggerStepThrough()]
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(PanelEditControl));
			this.btnOK = new System.Windows.Forms.Button();
			this.cmdGet = new System.Windows.Forms.Button();
			this.cmdHelp = new System.Windows.Forms.Button();
			this.ToolStripSeparator2 = new System.Windows.Forms.ToolStripSeparator();
			this.ToolStrip1 = new System.Windows.Forms.ToolStrip();
			this.tsbConnect = new System.Windows.Forms.ToolStripButton();
			this.ToolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
			this.tsdbOptions = new System.Windows.Forms.ToolStripDropDownButton();
			this.tsmModemSettings = new System.Windows.Forms.ToolStripMenuItem();
			this.tsmRingHangRing = new System.Windows.Forms.ToolStripMenuItem();
			this.ToolStripSeparator6 = new System.Windows.Forms.ToolStripSeparator();
			this.tssbReadProp = new System.Windows.Forms.ToolStripSplitButton();
			this.tsmReadProp = new System.Windows.Forms.ToolStripMenuItem();
			this.tsmReadPage = new System.Windows.Forms.ToolStripMenuItem();
			this.tsmReadEntirePanel = new System.Windows.Forms.ToolStripMenuItem();
			this.tssbWriteProp = new System.Windows.Forms.ToolStripSplitButton();
			this.tsmWriteProp = new System.Windows.Forms.ToolStripMenuItem();
			this.tsmWritePage = new System.Windows.Forms.ToolStripMenuItem();
			this.tsmWriteEntirePanel = new System.Windows.Forms.ToolStripMenuItem();
			this.ToolStripSeparator3 = new System.Windows.Forms.ToolStripSeparator();
			this.tsbAbort = new System.Windows.Forms.ToolStripButton();
			this.ToolStripSeparator4 = new System.Windows.Forms.ToolStripSeparator();
			this.tspProgressBar = new System.Windows.Forms.ToolStripProgressBar();
			this.ToolStripSeparator5 = new System.Windows.Forms.ToolStripSeparator();
			this.tslStatus = new MelraRio.ToolStripSpringLabel();
			this.SecurityExtender1 = new WinAuth.SecurityExtender();
			this.grpAccountDetails = new System.Windows.Forms.GroupBox();
			this.cmdPanelTemplate = new System.Windows.Forms.Button();
			this.Label3 = new System.Windows.Forms.Label();
			this.cmbPanelType = new System.Windows.Forms.ComboBox();
			this.Label2 = new System.Windows.Forms.Label();
			this.cmbAccountID = new System.Windows.Forms.ComboBox();
			this.grpPanel = new System.Windows.Forms.GroupBox();
			this.cmdChanges = new System.Windows.Forms.Button();
			this.cmdDifferences = new System.Windows.Forms.Button();
			this.grpJobs = new System.Windows.Forms.GroupBox();
			this.cmdNewJob = new System.Windows.Forms.Button();
			this.cmdCancel = new System.Windows.Forms.Button();
			this.cmdApply = new System.Windows.Forms.Button();
			this.ToolTip1 = new System.Windows.Forms.ToolTip(this.components);
			this.m_PanelTabs = new TabControl_PanelAccountEditor();
			this.ToolStrip1.SuspendLayout();
			this.grpAccountDetails.SuspendLayout();
			this.grpPanel.SuspendLayout();
			this.grpJobs.SuspendLayout();
			this.SuspendLayout();
			//
			//btnOK
			//
			this.btnOK.Anchor = (AnchorStyles.Bottom | AnchorStyles.Right);
			this.btnOK.Enabled = false;
			this.btnOK.FlatStyle = FlatStyle.System;
			this.btnOK.Location = new System.Drawing.Point(588, 454);
			this.btnOK.Name = "btnOK";
			this.btnOK.Size = new System.Drawing.Size(88, 24);
			this.btnOK.TabIndex = 55;
			this.btnOK.Click += this.btnOK_Click;
			//
			//cmdGet
			//
			this.cmdGet.Anchor = (AnchorStyles.Bottom | AnchorStyles.Right);
			this.cmdGet.Location = new System.Drawing.Point(120, 998);
			this.cmdGet.Name = "cmdGet";
			this.cmdGet.Size = new System.Drawing.Size(96, 22);
			this.cmdGet.TabIndex = 54;
			//
			//cmdHelp
			//
			this.cmdHelp.Anchor = (AnchorStyles.Bottom | AnchorStyles.Right);
			this.cmdHelp.FlatStyle = FlatStyle.System;
			this.cmdHelp.Location = new System.Drawing.Point(700, 486);
			this.cmdHelp.Name = "cmdHelp";
			this.cmdHelp.Size = new System.Drawing.Size(88, 24);
			this.cmdHelp.TabIndex = 53;
			this.cmdHelp.Tag = "EDUI\\Edit Accounts.htm";
			this.cmdHelp.Click += this.cmdHelp_Click;
			//
			//ToolStripSeparator2
			//
			this.ToolStripSeparator2.Name = "ToolStripSeparator2";
			this.ToolStripSeparator2.Size = new System.Drawing.Size(6, 25);
			//
			//ToolStrip1
			//
			this.ToolStrip1.CanOverflow = false;
			this.ToolStrip1.Dock = DockStyle.Bottom;
			this.ToolStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
			this.tsbConnect,
			this.ToolStripSeparator1,
			this.tsdbOptions,
			this.ToolStripSeparator6,
			this.tssbReadProp,
			this.ToolStripSeparator2,
			this.tssbWriteProp,
			this.ToolStripSeparator3,
			this.tsbAbort,
			this.ToolStripSeparator4,
			this.tspProgressBar,
			this.ToolStripSeparator5,
			this.tslStatus
		});
			this.ToolStrip1.LayoutStyle = ToolStripLayoutStyle.HorizontalStackWithOverflow;
			this.ToolStrip1.Location = new System.Drawing.Point(0, 525);
			this.ToolStrip1.Name = "ToolStrip1";
			this.ToolStrip1.Size = new System.Drawing.Size(800, 25);
			this.ToolStrip1.TabIndex = 57;
			this.ToolStrip1.Text = "ToolStrip1";
			//
			//tsbConnect
			//
			this.tsbConnect.Image = (System.Drawing.Image)resources.GetObject("tsbConnect.Image");
            this.tsbConnect.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.tsbConnect.Name = "tsbConnect";
			this.tsbConnect.Size = new System.Drawing.Size(72, 22);
			this.tsbConnect.Text = "Connect";
			this.tsbConnect.Click += this.tsbConnect_Click;
			//
			//ToolStripSeparator1
			//
			this.ToolStripSeparator1.Name = "ToolStripSeparator1";
			this.ToolStripSeparator1.Size = new System.Drawing.Size(6, 25);
			//
			//tsdbOptions
			//
			this.tsdbOptions.DisplayStyle = ToolStripItemDisplayStyle.Image;
			this.tsdbOptions.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
			this.tsmModemSettings,
			this.tsmRingHangRing
		});
			this.tsdbOptions.Image = Properties.Resources.Properties;
            this.tsdbOptions.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.tsdbOptions.Name = "tsdbOptions";
			this.tsdbOptions.Size = new System.Drawing.Size(29, 22);
			this.tsdbOptions.DropDownOpening += this.tsdbOptions_DropDownOpening;
			//
			//tsmModemSettings
			//
			this.tsmModemSettings.Image = Properties.Resources.EDMODEM;
			this.tsmModemSettings.Name = "tsmModemSettings";
			this.tsmModemSettings.Size = new System.Drawing.Size(161, 22);
			this.tsmModemSettings.Text = "Modem Settings";
			this.tsmModemSettings.Click += this.tsmModemSettings_Click;
			//
			//tsmRingHangRing
			//
			this.tsmRingHangRing.Name = "tsmRingHangRing";
			this.tsmRingHangRing.Size = new System.Drawing.Size(161, 22);
			this.tsmRingHangRing.Text = "Ring Hang Ring";
			//
			//ToolStripSeparator6
			//
			this.ToolStripSeparator6.Name = "ToolStripSeparator6";
			this.ToolStripSeparator6.Size = new System.Drawing.Size(6, 25);
			//
			//tssbReadProp
			//
			this.tssbReadProp.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
			this.tsmReadProp,
			this.tsmReadPage,
			this.tsmReadEntirePanel
		});
			this.tssbReadProp.Image = (System.Drawing.Image)resources.GetObject("tssbReadProp.Image");
            this.tssbReadProp.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.tssbReadProp.Name = "tssbReadProp";
			this.tssbReadProp.Size = new System.Drawing.Size(113, 22);
			this.tssbReadProp.Text = "Read Property";
			this.tssbReadProp.ButtonClick += this.tssbReadProp_ButtonClick;
			//
			//tsmReadProp
			//
			this.tsmReadProp.Name = "tsmReadProp";
			this.tsmReadProp.Size = new System.Drawing.Size(165, 22);
			this.tsmReadProp.Text = "Read Property";
			this.tsmReadProp.Click += this.tsmReadProp_Click;
			//
			//tsmReadPage
			//
			this.tsmReadPage.Name = "tsmReadPage";
			this.tsmReadPage.Size = new System.Drawing.Size(165, 22);
			this.tsmReadPage.Text = "Read Page";
			this.tsmReadPage.Click += this.tsmReadPage_Click;
			//
			//tsmReadEntirePanel
			//
			this.tsmReadEntirePanel.Name = "tsmReadEntirePanel";
			this.tsmReadEntirePanel.Size = new System.Drawing.Size(165, 22);
			this.tsmReadEntirePanel.Text = "Read Entire Panel";
			this.tsmReadEntirePanel.Click += this.tsmReadEntirePanel_Click;
			//
			//tssbWriteProp
			//
			this.tssbWriteProp.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
			this.tsmWriteProp,
			this.tsmWritePage,
			this.tsmWriteEntirePanel
		});
			this.tssbWriteProp.Image = (System.Drawing.Image)resources.GetObject("tssbWriteProp.Image");
            this.tssbWriteProp.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.tssbWriteProp.Name = "tssbWriteProp";
			this.tssbWriteProp.Size = new System.Drawing.Size(115, 22);
			this.tssbWriteProp.Text = "Write Property";
			this.tssbWriteProp.ButtonClick += this.tssbWriteProp_ButtonClick;
			//
			//tsmWriteProp
			//
			this.tsmWriteProp.Name = "tsmWriteProp";
			this.tsmWriteProp.Size = new System.Drawing.Size(167, 22);
			this.tsmWriteProp.Text = "Write Property";
			this.tsmWriteProp.Click += this.tsmWriteProp_Click;
			//
			//tsmWritePage
			//
			this.tsmWritePage.Name = "tsmWritePage";
			this.tsmWritePage.Size = new System.Drawing.Size(167, 22);
			this.tsmWritePage.Text = "Write Page";
			this.tsmWritePage.Click += this.tsmWritePage_Click;
			//
			//tsmWriteEntirePanel
			//
			this.tsmWriteEntirePanel.Name = "tsmWriteEntirePanel";
			this.tsmWriteEntirePanel.Size = new System.Drawing.Size(167, 22);
			this.tsmWriteEntirePanel.Text = "Write Entire Panel";
			this.tsmWriteEntirePanel.Click += this.tsmWriteEntirePanel_Click;
			//
			//ToolStripSeparator3
			//
			this.ToolStripSeparator3.Name = "ToolStripSeparator3";
			this.ToolStripSeparator3.Size = new System.Drawing.Size(6, 25);
			//
			//tsbAbort
			//
			this.tsbAbort.Image = (System.Drawing.Image)resources.GetObject("tsbAbort.Image");
            this.tsbAbort.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.tsbAbort.Name = "tsbAbort";
			this.tsbAbort.Size = new System.Drawing.Size(57, 22);
			this.tsbAbort.Text = "Abort";
			this.tsbAbort.Click += this.tsbAbort_Click;
			//
			//ToolStripSeparator4
			//
			this.ToolStripSeparator4.Name = "ToolStripSeparator4";
			this.ToolStripSeparator4.Size = new System.Drawing.Size(6, 25);
			//
			//tspProgressBar
			//
			this.tspProgressBar.Name = "tspProgressBar";
			this.tspProgressBar.Size = new System.Drawing.Size(150, 22);
			//
			//ToolStripSeparator5
			//
			this.ToolStripSeparator5.Name = "ToolStripSeparator5";
			this.ToolStripSeparator5.Size = new System.Drawing.Size(6, 25);
			//
			//tslStatus
			//
			this.tslStatus.Name = "tslStatus";
			this.tslStatus.Overflow = ToolStripItemOverflow.AsNeeded;
			this.tslStatus.Size = new System.Drawing.Size(228, 22);
			this.tslStatus.Text = "Status";
			this.tslStatus.TextAlign = ContentAlignment.MiddleLeft;
			//
			//grpAccountDetails
			//
			this.grpAccountDetails.Anchor = (AnchorStyles)((int)(AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right));
			this.grpAccountDetails.Controls.Add(this.cmdPanelTemplate);
			this.grpAccountDetails.Controls.Add(this.Label3);
			this.grpAccountDetails.Controls.Add(this.cmbPanelType);
			this.grpAccountDetails.Controls.Add(this.Label2);
			this.grpAccountDetails.Controls.Add(this.cmbAccountID);
			this.grpAccountDetails.Location = new System.Drawing.Point(8, 8);
			this.grpAccountDetails.Name = "grpAccountDetails";
			this.grpAccountDetails.Size = new System.Drawing.Size(776, 80);
			this.grpAccountDetails.TabIndex = 50;
			this.grpAccountDetails.TabStop = false;
			//
			//cmdPanelTemplate
			//
			this.cmdPanelTemplate.Enabled = false;
			this.cmdPanelTemplate.FlatStyle = FlatStyle.System;
			this.cmdPanelTemplate.Location = new System.Drawing.Point(512, 24);
			this.cmdPanelTemplate.Name = "cmdPanelTemplate";
			this.cmdPanelTemplate.Size = new System.Drawing.Size(152, 32);
			this.cmdPanelTemplate.TabIndex = 4;
			this.ToolTip1.SetToolTip(this.cmdPanelTemplate, "Create Template based on currently saved panel information");
			this.cmdPanelTemplate.Click += this.cmdPanelTemplate_Click;
			//
			//Label3
			//
			this.Label3.Location = new System.Drawing.Point(8, 16);
			this.Label3.Name = "Label3";
			this.Label3.Size = new System.Drawing.Size(136, 21);
			this.Label3.TabIndex = 3;
			//
			//cmbPanelType
			//
			this.cmbPanelType.DropDownStyle = ComboBoxStyle.DropDownList;
			this.cmbPanelType.Location = new System.Drawing.Point(152, 16);
			this.cmbPanelType.Name = "cmbPanelType";
			this.cmbPanelType.Size = new System.Drawing.Size(184, 21);
			this.cmbPanelType.Sorted = true;
			this.cmbPanelType.TabIndex = 2;
			this.cmbPanelType.SelectedIndexChanged += this.cmbPanelType_SelectedIndexChanged;
			//
			//Label2
			//
			this.Label2.Location = new System.Drawing.Point(8, 48);
			this.Label2.Name = "Label2";
			this.Label2.Size = new System.Drawing.Size(136, 21);
			this.Label2.TabIndex = 1;
			//
			//cmbAccountID
			//
			this.cmbAccountID.DropDownStyle = ComboBoxStyle.DropDownList;
			this.cmbAccountID.Location = new System.Drawing.Point(152, 48);
			this.cmbAccountID.Name = "cmbAccountID";
			this.cmbAccountID.Size = new System.Drawing.Size(184, 21);
			this.cmbAccountID.Sorted = true;
			this.cmbAccountID.TabIndex = 0;
			this.cmbAccountID.SelectedIndexChanged += this.cmbAccountID_SelectedIndexChanged;
			this.cmbAccountID.KeyDown += this.cmbAccountID_KeyDown;
			//
			//grpPanel
			//
			this.grpPanel.Anchor = (AnchorStyles)((int)(AnchorStyles.Bottom | AnchorStyles.Left));
			this.grpPanel.Controls.Add(this.cmdChanges);
			this.grpPanel.Controls.Add(this.cmdDifferences);
			this.grpPanel.Location = new System.Drawing.Point(16, 446);
			this.grpPanel.Name = "grpPanel";
			this.grpPanel.Size = new System.Drawing.Size(256, 64);
			this.grpPanel.TabIndex = 52;
			this.grpPanel.TabStop = false;
			//
			//cmdChanges
			//
			this.cmdChanges.Anchor = (AnchorStyles)((int)(AnchorStyles.Bottom | AnchorStyles.Right));
			this.cmdChanges.Enabled = false;
			this.cmdChanges.FlatStyle = FlatStyle.System;
			this.cmdChanges.Location = new System.Drawing.Point(80, 24);
			this.cmdChanges.Name = "cmdChanges";
			this.cmdChanges.Size = new System.Drawing.Size(96, 24);
			this.cmdChanges.TabIndex = 39;
			this.cmdChanges.Click += this.cmdChanges_Click;
			//
			//cmdDifferences
			//
			this.cmdDifferences.Anchor = (AnchorStyles)((int)(AnchorStyles.Bottom | AnchorStyles.Right));
			this.cmdDifferences.FlatStyle = FlatStyle.System;
			this.cmdDifferences.Location = new System.Drawing.Point(136, 24);
			this.cmdDifferences.Name = "cmdDifferences";
			this.cmdDifferences.Size = new System.Drawing.Size(104, 24);
			this.cmdDifferences.TabIndex = 38;
			this.cmdDifferences.Visible = false;
			this.cmdDifferences.Click += this.cmdDifferences_Click;
			//
			//grpJobs
			//
			this.grpJobs.Anchor = (AnchorStyles)((int)(AnchorStyles.Bottom | AnchorStyles.Left));
			this.grpJobs.Controls.Add(this.cmdNewJob);
			this.grpJobs.Location = new System.Drawing.Point(288, 446);
			this.grpJobs.Name = "grpJobs";
			this.grpJobs.Size = new System.Drawing.Size(256, 64);
			this.grpJobs.TabIndex = 51;
			this.grpJobs.TabStop = false;
			//
			//cmdNewJob
			//
			this.cmdNewJob.Enabled = false;
			this.cmdNewJob.FlatStyle = FlatStyle.System;
			this.cmdNewJob.Location = new System.Drawing.Point(56, 24);
			this.cmdNewJob.Name = "cmdNewJob";
			this.cmdNewJob.Size = new System.Drawing.Size(120, 24);
			this.cmdNewJob.TabIndex = 0;
			this.cmdNewJob.Click += this.cmdNewJob_Click;
			//
			//cmdCancel
			//
			this.cmdCancel.Anchor = (AnchorStyles)((int)(AnchorStyles.Bottom | AnchorStyles.Right));
			this.cmdCancel.FlatStyle = FlatStyle.System;
			this.cmdCancel.Location = new System.Drawing.Point(700, 454);
			this.cmdCancel.Name = "cmdCancel";
			this.cmdCancel.Size = new System.Drawing.Size(88, 24);
			this.cmdCancel.TabIndex = 48;
			this.cmdCancel.Click += this.cmdCancel_Click;
			//
			//cmdApply
			//
			this.cmdApply.Anchor = (AnchorStyles)((int)(AnchorStyles.Bottom | AnchorStyles.Right));
			this.cmdApply.Enabled = false;
			this.cmdApply.FlatStyle = FlatStyle.System;
			this.cmdApply.Location = new System.Drawing.Point(588, 486);
			this.cmdApply.Name = "cmdApply";
			this.cmdApply.Size = new System.Drawing.Size(88, 24);
			this.cmdApply.TabIndex = 49;
			this.cmdApply.Click += this.cmdApply_Click;
			//
			//m_PanelTabs
			//
			this.m_PanelTabs.AccountExtPropID = null;
			this.m_PanelTabs.AccountInfoCtl = null;
			this.m_PanelTabs.Anchor = (AnchorStyles)((int)(AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right));
			this.m_PanelTabs.DeviceDetails = null;
			this.m_PanelTabs.Location = new System.Drawing.Point(8, 96);
			this.m_PanelTabs.Multiline = true;
			this.m_PanelTabs.Name = "m_PanelTabs";
			this.m_PanelTabs.SelectedIndex = 0;
			this.m_PanelTabs.Size = new System.Drawing.Size(780, 342);
			this.m_PanelTabs.SizeMode = TabSizeMode.FillToRight;
			this.m_PanelTabs.TabIndex = 56;
			this.m_PanelTabs.TabSequence = null;
			this.m_PanelTabs.AccountInfoValueChanged += new TabControl_PanelAccountEditor.AccountInfoValueChangedEventHandler(this.AcctInfo_ValueChanged);
			this.m_PanelTabs.LinkCustomer += new LinkCustomerEventHandler(this.m_PanelTabs_LinkCustomerHandler);
			this.m_PanelTabs.InvalidValueEvent += new PDOUI.InvalidPDOValueEventHandler(this.PanelTabs_InvalidUIValueEvent);
			this.m_PanelTabs.ValueChangedEvent += new PDOUI.ValueChangedEventHandler(this.PanelTabs_ValueChangedEvent);
			this.m_PanelTabs.HelpRequestedEvent += new PDOUI.PDOHelpRequestedOnSpread(this.PanelTabs_HelpRequestedEvent);
			this.m_PanelTabs.ReadWritePropertiesEvent += new PDOUI.ReadWritePropertiesEventHandler(this.ReadWriteButtonClick);
			this.m_PanelTabs.PopupSpreadOpenedEvent += new PDOUI.PopupSpreadOpenedEventHandler(this.m_PanelTabs_PopupSpreadOpenedEvent);
			this.m_PanelTabs.PopupSpreadClosedEvent += new PDOUI.PopupSpreadClosedEventHandler(this.m_PanelTabs_PopupSpreadClosedEvent);
			//
			//PanelEditControl
			//
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
			this.Controls.Add(this.btnOK);
			this.Controls.Add(this.cmdCancel);
			this.Controls.Add(this.cmdApply);
			this.Controls.Add(this.cmdGet);
			this.Controls.Add(this.cmdHelp);
			this.Controls.Add(this.ToolStrip1);
			this.Controls.Add(this.m_PanelTabs);
			this.Controls.Add(this.grpAccountDetails);
			this.Controls.Add(this.grpPanel);
			this.Controls.Add(this.grpJobs);
			this.Name = "PanelEditControl";
			this.Size = new System.Drawing.Size(800, 550);
			this.Load += new System.EventHandler(this.PanelEditControl_Load);
			this.ToolStrip1.ResumeLayout(false);
			this.ToolStrip1.PerformLayout();
			this.grpAccountDetails.ResumeLayout(false);
			this.grpPanel.ResumeLayout(false);
			this.grpJobs.ResumeLayout(false);
			this.ResumeLayout(false);
			this.PerformLayout();
		}
		/// <summary>
		/// Job kinds: reads are 0-2 and writes 3-5. ReadWriteProperties uses the names as resource
		/// keys, and the tab control's requests are cast to these values.
		/// </summary>
		public enum GETJOBTYPE : int
		{
			READ_PROPERTY = 0,
			READ_PAGE = 1,
			READ_PANEL = 2,
			WRITE_PROPERTY = 3,
			WRITE_PAGE = 4,
			WRITE_PANEL = 5
		}
		/// <summary>
		/// Intermediate job entry kept in dictionaries keyed by FullObjectID;
		/// GetSafeArrayFromDetails turns it into a JobDetail with the action stored as a byte.
		/// </summary>
		private struct tempJobDetail
		{
			public string FullObjectID;
			public RemotingJobServer.PROPERTYACTION Action;
			public object Value;
		}

		public delegate void OpenNewJobEventHandler();

		public delegate void OpenEditJobEventHandler();
	}
}
