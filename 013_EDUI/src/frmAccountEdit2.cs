/*
 * Runs the dialog that edits one panel account and talks to that account's panel. Picking a panel
 * type fills the account combo, and picking an account loads its details into the device-editor
 * tree. Saving goes through the shared workflow singleton. The panel link is the global
 * communicator in modMain. It is opened either on a worker thread running ConnectProc or from an
 * incoming TCP client accepted by the listener started in the constructor. Read and write requests
 * collect job details keyed by full object ID, turn them into an array and pass it to DoJob. The
 * communicator's CompletedJob callback writes the returned values back into PanelDetails2 and
 * stores them. Closing the form stops the listener, waits for the connect thread, unhooks the
 * communicator events and disposes the communicator.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data;
using System.Diagnostics;
using System.Drawing;
using System.Windows.Forms;
using System.Net;
using System.Net.Sockets;
using System.Xml;
using WinAuth;
using BridaFen.Enterprise.Downloader.Server;
using PDOUI2;
using PanelDefinition2;
using EDUIConfig;
using EDUIWorkflowInterfaces;
using __UIWorkFlow;
using PanelTemplateCtl;
using JobEdit2;
using Validation;
using Validation2;
namespace EDUI
{
	public partial class frmAccountEdit2 : Form
	{
		#region Member Variables
		private __UIError.CError m_UIError = new __UIError.CError();
		private EDUIHelp.HelpManager m_HelpManager = new EDUIHelp.HelpManager();
		/// <summary>
		/// Set by the first KeyDown in the account combo and cleared at the end of
		/// cmbAccountID_SelectedIndexChanged. Any key pressed after that first one is suppressed
		/// until the selected account has finished loading.
		/// </summary>
		private bool bRepeatKeyRestrict;
		/// <summary>
		/// Thread running ConnectProc for one connect or disconnect request. FormClosing aborts the
		/// current job and then waits up to 15 seconds for this thread before tearing down the
		/// communicator.
		/// </summary>
		private System.Threading.Thread m_tConnectThread;
		private bool m_blnIsArchivedAccount;
		/// <summary>
		/// Text appended to the "connection failed" status. CompletedJob sets it from the status
		/// detail while connecting, tsbConnect_Click clears it, and ConnectProc swaps the plain
		/// value "Completed" for an off-line hint.
		/// </summary>
		private string m_sConnectFailReason = "";
		/// <summary>
		/// True only while SetText rebinds the account combo's DisplayMember. Rebinding can raise a
		/// selection change, and cmbAccountID_SelectedIndexChanged returns at once while this is
		/// true, so the account is not reloaded.
		/// </summary>
		private bool m_bRefreshingDisplayMember;
		/// <summary>
		/// Cleared at the start of CompletedJob. If it is true once the stored properties are
		/// saved, CompletedJob pumps messages until m_bPanelRebound becomes true.
		/// </summary>
		private bool m_bDynObjectsChanged;
		private bool m_bPanelRebound;
		/// <summary>
		/// Ring-hang-ring choice passed into every session built by GetSessionSettings. It starts
		/// at 1 and changes when the user picks an item from the Options drop-down.
		/// </summary>
		private int m_RHRValue = 1;
		/// <summary>
		/// IsJobStatusFailed treats a status ID as failed when it equals m_JOBSTATUS_FAILED or lies
		/// in the inclusive range from this value to m_JOBSTATUS_LAST_FAILED.
		/// </summary>
		private const int m_JOBSTATUS_FIRST_FAILED = 1281;
		private const int m_JOBSTATUS_LAST_FAILED = 1480;
		private const int m_JOBSTATUS_FAILED = 5;
		/// <summary>
		/// Created signalled. CompletedJob resets it before writing returned values and sets it
		/// again after its try block, so anything waiting on it blocks while the properties are
		/// stored.
		/// </summary>
		private System.Threading.ManualResetEvent m_evtSavingPropsCompleted = new System.Threading.ManualResetEvent(true);
		/// <summary>
		/// Set by OK and Cancel after they have handled the disconnect question, so FormClosing
		/// does not ask a second time.
		/// </summary>
		private bool m_bAskedToDisconnect;
		/// <summary>
		/// Listens for incoming communicator connections. The TcpListenerEx wrapper reports
		/// IsListening, which OnAcceptClient checks before it accepts a client.
		/// </summary>
		private TcpListenerEx m_TcpListener;
		private frmLogWindow fLog;
		#endregion

		public frmAccountEdit2(IPanelAccount account, IPanelAccounts accounts, bool isArchivedAccount)
		{
			InitializeComponent();

			Font = SystemFonts.MessageBoxFont;
			Text = EDUIRes.ResourceStrings.LoadString("1357");

			this.CurrentAccount = account;
			this.Accounts = accounts;
			m_blnIsArchivedAccount = isArchivedAccount;
			
			// Puts the toolbar, the combos and the status bar into the disconnected state before
			// any account has been loaded.
			SetConnectionState(false);
			UpdateStatus("", 0);
			int registered = 0;
			// The cloud menu item stays visible only when the "CloudRegistered" DB option parses
			// to a positive integer. A missing or non-numeric value makes TryParse leave
			// registered at 0, so the item is hidden.
			int.TryParse(this.Workflow.GetDBOption("CloudRegistered"), out registered);
			if(registered <= 0)
			{
				connectViaCloudToolStripMenuItem.Visible = false;
			}
			SetCaptionText();
			// Fills the panel-type combo and selects the current account's type. The account list
			// and the account tabs are loaded from that selection.
			PopulatePanelTypeList();
			SetSecurityEnabledState();
			
			// Starts loading device maps early. ConnectProc and OnAcceptClient still call the
			// blocking LoadDeviceMaps before they create the communicator.
			modMain.LoadDeviceMapsAsync();
			
			// If the listener cannot start, for example because the port is already taken, the
			// error is only traced. The form then opens without accepting incoming connections.
			try
			{
				//Open a socket to listen for incoming connections from communicator
				m_TcpListener = new TcpListenerEx(IPAddress.Any, EDUIConfigManager.EDUIConfig.TcpListeningPort);
				m_TcpListener.Start();
				// Arms the first asynchronous accept. OnAcceptClient arms the next one after each
				// client until the listener stops or the form is disposed.
				BeginAcceptClient();
				tcpServerToolStripMenuItem.Image = global::EDUI.Properties.Resources.RunningHS;
				tcpServerToolStripMenuItem.Text = string.Format("Tcp Server (Running)", EDUIConfigManager.EDUIConfig.TcpListeningPort);
				Trace.WriteLine(string.Format("Listening for incoming connections on port {0}", EDUIConfigManager.EDUIConfig.TcpListeningPort));
			}
			catch(Exception ex)
			{
				Trace.WriteLine(string.Format("frmAccountEdit2(): {0}", ex.Message));
			}
		}
		
		
		#region Properties
		protected IPanelAccount CurrentAccount
		{
			get;
			set;
		}

		protected IPanelAccounts Accounts
		{
			get;
			set;
		}

		protected PanelDefinition2.CDeviceDefinition SelectedPanelDefinition
		{
			get;
			set;
		}

		/// <summary>
		/// Returns the process-wide workflow singleton on every call, so the form holds no workflow
		/// reference of its own.
		/// </summary>
		protected __UIWorkFlow.__UIWorkFlow Workflow
		{
			get
			{
				return __UIWorkFlow.__UIWorkFlow.Instance;
			}
		}
		#endregion

		#region Event Handlers

		/// <summary>
		/// The disconnect question appears only when a communicator exists and is connected.
		/// Answering No leaves the form open and nothing is saved. SaveAccount shows its own error
		/// messages, and Close runs after it whatever it returns.
		/// </summary>
		private void btnOK_Click(object sender, EventArgs e)
		{
			try
			{
				if (modMain.gbl_Communicator != null)
				{
					if (modMain.gbl_Communicator.IsConnected)
					{
						if (MessageBox.Show(this, EDUIRes.ResourceStrings.LoadString("PANELEDIT_MSG_DO_YOU_WANT_TO_DISCONNECT"), EDUIRes.ResourceStrings.LoadString("PANELEDIT_DISCONNECT"), MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.No)
						{
							return;
						}
					}
				}
				// Marks that the disconnect question has been handled, so FormClosing does not
				// repeat it.
				m_bAskedToDisconnect = true;

				this.SaveAccount();
				Close();
			}
			catch (Exception ex)
			{
				m_UIError.DisplayMessageOnly(ex, ErrorStatus.PROPAGATE, ErrorSkip.Btn_OK_Or_YES, DisplayButtons.OK, MessageBoxType.Warning, DefaultButton.Btn1, MessageAlignment.DEFAULT_ALIGN);
			}
		}

		/// <summary>
		/// Tear-down order matters here. The user confirms first, then the listener stops so that
		/// no new client is accepted. The running job is aborted so that the connect thread can
		/// finish, and the thread is joined. The communicator handlers are removed before the
		/// communicator is disconnected, disposed and set to null, so the next edit form builds a
		/// new one. Finally the detail references held by the tree and the panel are released.
		/// </summary>
		private void frmAccountEdit2_FormClosing(object sender, FormClosingEventArgs e)
		{
			if(!m_bAskedToDisconnect)
			{
				if(modMain.gbl_Communicator != null)
				{
					if(modMain.gbl_Communicator.IsConnected)
					{
						if(MessageBox.Show(this, EDUIRes.ResourceStrings.LoadString("PANELEDIT_MSG_DO_YOU_WANT_TO_DISCONNECT"), EDUIRes.ResourceStrings.LoadString("PANELEDIT_DISCONNECT"), MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.No)
						{
							// Setting Cancel keeps the form open. Everything after this, including
							// stopping the listener, is skipped, so the connection survives.
							e.Cancel = true;
							return;
						}
					}
				}
			}
			// Stop clears IsListening before the socket closes. The pending accept callback that
			// then fires returns in OnAcceptClient without re-arming.
			m_TcpListener.Stop();
			if(m_tConnectThread != null)
			{
				if(modMain.gbl_Communicator != null)
				{
					modMain.gbl_Communicator.AbortJob();
				}
				if(m_tConnectThread.IsAlive)
				{
					// Waits 15 × 1000 = 15000 ms. If the thread is still running after that, Join
					// returns false and closing continues anyway.
					m_tConnectThread.Join(15 * 1000);
				}
			}
			if(modMain.gbl_Communicator != null)
			{
				// Removes exactly the eight handlers that CreateCommunicator attached, before the
				// communicator is disposed.
				modMain.gbl_Communicator.CompletedJob -= g_Communicator_CompletedJob;
				modMain.gbl_Communicator.CallinJob -= g_Communicator_CallinJob;
				modMain.gbl_Communicator.GetSecurityKeys -= g_Communicator_GetSecurityKeys;
				modMain.gbl_Communicator.JobStatusReport -= g_Communicator_JobStatusReport;
				modMain.gbl_Communicator.OnCommunicatorInfoChanged -= g_Communicator_OnCommunicatorInfoChanged;
				modMain.gbl_Communicator.GetDBOptionData -= g_Communicator_OnGetDBOption;
				modMain.gbl_Communicator.GetEncryptionKeyData -= g_Communicator_OnGetEncryptionKey;
                modMain.gbl_Communicator.SetPanelTimeFailed -= g_Communicator_OnSetPanelTimeFailed;
				modMain.gbl_Communicator.Disconnect();
				modMain.gbl_Communicator.Dispose();
				modMain.gbl_Communicator = null;
			}
			// Detaching the details from the tree and the panel lets the loaded property tree be
			// collected once the form is gone.
			this.treeView_DeviceEditor.DeviceDetails = null;
			if(this.CurrentAccount != null)
			{
				if(this.CurrentAccount.Panel != null)
				{
					this.CurrentAccount.Panel.PanelDetails2 = null;
				}
			}

			this.Accounts = null;
		}

		/// <summary>
		/// Same disconnect check as OK, but the panel's loaded details are thrown away with
		/// ClearDetails instead of being saved. A full garbage collection is then forced before the
		/// form closes.
		/// </summary>
		private void cmdCancel_Click(System.Object eventSender, System.EventArgs eventArgs)
		{
			try
			{
				if (modMain.gbl_Communicator != null)
				{
					if (modMain.gbl_Communicator.IsConnected)
					{
						if (MessageBox.Show(this, EDUIRes.ResourceStrings.LoadString("PANELEDIT_MSG_DO_YOU_WANT_TO_DISCONNECT"), EDUIRes.ResourceStrings.LoadString("PANELEDIT_DISCONNECT"), MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.No)
						{
							return;
						}
					}
				}
				m_bAskedToDisconnect = true;

				this.CurrentAccount.Panel.ClearDetails();
				GC.Collect();
				this.Close();
			}
			catch (Exception ex)
			{
				m_UIError.DisplayMessageOnly(ex, ErrorStatus.PROPAGATE, ErrorSkip.Btn_OK_Or_YES, DisplayButtons.OK, MessageBoxType.Warning, DefaultButton.Btn1, MessageAlignment.DEFAULT_ALIGN);
			}
		}
		/// <summary>
		/// After the user picks a template, each sub-device of the panel is copied into it. Each
		/// module index comes from the device's full object ID. The device's data is copied only
		/// when SetSubModule succeeds for that module.
		/// </summary>
		private void cmdPanelTemplate_Click(System.Object eventSender, System.EventArgs eventArgs)
		{
			IPanel panel = this.CurrentAccount.Panel;
		  
			using (PanelTemplateCtl.frmTemplates frm = new PanelTemplateCtl.frmTemplates(panel, __UIWorkFlow.__UIWorkFlow.Instance))
			{
				if (frm.ShowDialog(this) == DialogResult.OK)
				{
					IPanelTemplate panelTemplate = frm.PanelTemplate;
					int module = 0;
					foreach (IDevice device in panel.SubDevices)
					{
						module = CommonTools.StringHelper.GetModuleIndex(device.FullObjectID);
						if (Workflow.SetSubModule(panelTemplate.PanelID, device.Type.ID, device.FullObjectID, device.Type.Revision, device.Type.CultureCode, module))
						{
							Workflow.SetSubModuleData(panelTemplate.PanelID, panel.ID, device, module);
						}
					}
				}
			}
		}

		/// <summary>
		/// If the account-number property has unsaved edits, the account's number is put back to
		/// the property's saved value. It is assigned only when the two differ. A null account, or
		/// a property that is not dirty, changes nothing.
		/// </summary>
		private void ResetAccountNumber(IPanelAccount account)
		{
			if(account != null)
			{
				IPropertyAlias alias = Workflow.PropertyAliases[PROPERTY_ALIAS.ACCT_NUM,account.Panel.Type];
				CObjectInstance prop = account.Panel.PanelDetails2[alias.PropID];
				if(prop != null && prop.IsDirty)
				{
					if(account.AccountNumber != prop.SavedValue.ToString())
					{
						account.AccountNumber = prop.SavedValue.ToString();
					}
				}
			}
		}

		private void cmbAccountID_KeyDown(System.Object eventSender, System.Windows.Forms.KeyEventArgs eventArgs)
		{
			// disables Up/down arrow key events
			
			if (!bRepeatKeyRestrict)
				bRepeatKeyRestrict = true;
			else
				eventArgs.SuppressKeyPress=true;
			
		}

		/// <summary>
		/// Ignored while SetText is rebinding the combo. For a real selection, the action buttons
		/// are disabled while the account loads. A live account then becomes CurrentAccount, gets
		/// fresh PanelDetails2 built from its panel definition and is filled by GetAccount. An
		/// archived account keeps the object passed to the constructor. Buttons are turned back on
		/// according to archive status and operator rights.
		/// </summary>
		private void cmbAccountID_SelectedIndexChanged(System.Object eventSender, System.EventArgs eventArgs)
		{
			if (m_bRefreshingDisplayMember)
			{
				return;
			}
			if (cmbAccountID.SelectedIndex > -1)
			{
				Cursor.Current = Cursors.WaitCursor;
				cmdNewJob.Enabled = false;
				btnOK.Enabled = false;
				cmdApply.Enabled = false;
				cmdCancel.Enabled = false;
				cmdChanges.Enabled = false;
				if (!m_blnIsArchivedAccount)
				{					
					this.CurrentAccount = (IPanelAccount)cmbAccountID.SelectedItem;
					this.SelectedPanelDefinition = Workflow.PanelDefinitions2[this.CurrentAccount.Panel.Type.ID.ToString()];
					cmbPanelType.SelectedItem = this.SelectedPanelDefinition;
					// Details are rebuilt only when the type ID is positive and a definition
					// exists. Otherwise the tabs below are built from whatever PanelDetails2 the
					// account already holds.
					if (this.CurrentAccount.Panel.Type.ID > 0 && this.SelectedPanelDefinition != null)
					{
						// The old details are detached from the tree before PanelDetails2 is
						// replaced with a fresh instance from the definition.
						treeView_DeviceEditor.DeviceDetails = null;
						this.CurrentAccount.Panel.PanelDetails2 = Workflow.CreatePanelDetails2(this.SelectedPanelDefinition.FullObjectID);
						Workflow.GetAccount(this.CurrentAccount);
					}
				}
				LoadAccountInfoControl();
				LoadPanelTabs();
				if (!m_blnIsArchivedAccount)
				{
					// OK and Apply come back only for operators whose rights contain "4". Cancel
					// is always turned back on.
					if (this.Workflow.GetLoginOperator().UserRights.Contains("4"))
					{
						cmdApply.Enabled = true;
						btnOK.Enabled = true;
					}

					cmdPanelTemplate.Enabled = true;
				}
				cmdCancel.Enabled = true;
			}
			bRepeatKeyRestrict = false;
		}

		/// <summary>
		/// A new panel type invalidates the current account choice, so the account-dependent
		/// buttons are disabled before the account list is rebuilt and the selection is looked up
		/// again.
		/// </summary>
		private void cmbPanelType_SelectedIndexChanged(System.Object eventSender, System.EventArgs eventArgs)
		{
			cmdPanelTemplate.Enabled = false;
			cmdNewJob.Enabled = false;
			btnOK.Enabled = false;
			cmdApply.Enabled = false;

			PopulatePanelAccountList();
		}

		private void cmdApply_Click(System.Object eventSender, System.EventArgs eventArgs)
		{
			SaveAccount();
		}
		
		private void cmdChanges_Click(object sender, EventArgs e)
		{
			using (frmChanging f = new frmChanging(CurrentAccount.Panel))
			{
				f.ShowDialog(this);
			}
		}

		private void cmdHelp_Click(System.Object eventSender, System.EventArgs eventArgs)
		{
			this.ShowHTMLHelp(this, cmdHelp.Tag.ToString());
		}

		/// <summary>
		/// Always shows the "job unavailable" message. No job is created here.
		/// </summary>
		private void cmdNewJob_Click(System.Object eventSender, System.EventArgs eventArgs)
		{
			MessageBox.Show(EDUIRes.ResourceStrings.LoadString("ACCSUMMOD_JOB_UNAVAILABLE"), EDUIRes.ResourceStrings.LoadString("715"), MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
		}
		#endregion

		#region Events

		private void AcctInfo_ValueChanged()
		{
			UpdateControls();
		}

		private void JobEdit_EvJobChangedHandler(object sender, CJobEventArgs e)
		{
			CurrentAccount.JobID = e.Job.ID;
			UpdateControls();
		}

		#region Tree View Events
	private void treeView_DeviceEditor_HelpRequestedEvent(object sender, HelpDataSend helpDataSend)
	{
	}

	private void treeView_DeviceEditor_InvalidValueEvent(object sender, InvalidPDOValueEventArgs ive)
		{
			// A null invalid value is shown as "<Nothing>" in the message instead of an empty
			// slot.
			string strDetails = ive.InvalidValue == null ? "<Nothing>" : ive.InvalidValue.ToString();
			MessageBox.Show(string.Format(EDUIRes.ResourceStrings.LoadString("FRMPANEDITCTL_INVAL"), ive.GridObject.ObjectInstance.FullName, strDetails), EDUIRes.ResourceStrings.LoadString("FRMMAIN_CAPTION"), MessageBoxButtons.OK, MessageBoxIcon.Error);
		}

		/// <summary>
		/// Enables the Changes button for live accounts only. The changed object is also forwarded
		/// to the account info control so that it can follow the grid edit.
		/// </summary>
		private void treeView_DeviceEditor_ValueChangedEvent(object sender, ValueChangedEventArgs e)
		{
			if (!m_blnIsArchivedAccount)
				cmdChanges.Enabled = true;

			if (e != null && e.GridObject != null)
			{
				(treeView_DeviceEditor.Control1 as AccountInfoControl2).PanelValueChanged(e.GridObject.ObjectInstance);
			}
		}

		/// <summary>
		/// Fires when you click Read Page or Write Page in treeView_DeviceEditor. The Read/Write Buttons are located under the Grid.
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void treeView_DeviceEditor_ReadWritePropertiesEvent(object sender, ReadWritePropertiesEventArgs e)
		{
			this.ReadWriteButtonClick(sender, e);
		}

		/// <summary>
		/// Hooks the popup grid's Abort button to the same handler as the toolbar Abort, and tells
		/// the popup whether a connection is up. PopupSpreadClosedEvent removes the hook again.
		/// </summary>
		private void treeView_DeviceEditor_PopupSpreadOpenedEvent(object sender, PopupSpreadEventArgs e)
		{
			PDOUI2.frmFpSpread fpSpread = e.FpSpread;
			fpSpread.tsbAbort.Click += tsbAbort_Click;
			
			bool isConnected = false;
			if (modMain.gbl_Communicator != null)
			{
				if (modMain.gbl_Communicator.IsConnected)
				{
					isConnected = true;
				}
			}
			fpSpread.SetConnectionState(isConnected);
		}

		private void treeView_DeviceEditor_PopupSpreadClosedEvent(object sender, PopupSpreadEventArgs e)
		{
			e.FpSpread.tsbAbort.Click -= tsbAbort_Click;
		}
		#endregion

		#endregion

		#region Methods

		/// <summary>
		/// Builds new account and customer controls for the current account each time an account is
		/// loaded, and wires their buttons and link event to this form. The previous controls are
		/// replaced, together with their handlers.
		/// </summary>
		private void LoadAccountInfoControl()
		{
			treeView_DeviceEditor.Control1 = new AccountInfoControl2(CurrentAccount);
			treeView_DeviceEditor.Control1Name = "Account Info";
			(treeView_DeviceEditor.Control1 as AccountInfoControl2).btnAdvanced.Click += new EventHandler(AccountInfoCtl2_btnAdvanced_Click);
			(treeView_DeviceEditor.Control1 as AccountInfoControl2).btnArmDisarm.Click += new EventHandler(AccountInfoCtl2_btnArmDisarm_Click);

			treeView_DeviceEditor.Control2 = new CustomerInfoControl(CurrentAccount);
			treeView_DeviceEditor.Control2Name = "Customer Info";
			(treeView_DeviceEditor.Control2 as CustomerInfoControl).LinkCustomer += frmAccountEdit2_LinkCustomer;
		}

	/// <summary>
	/// The link dialog opens only when at least one customer exists. The selection handler is
	/// attached only while the dialog is shown, so a later dialog does not call it twice.
	/// </summary>
	private void frmAccountEdit2_LinkCustomer()
	{
			if (Workflow.Customers.Count > 0)
			{
				using (frmLinkCust f = new frmLinkCust(modMain.gbl_Workflow))
				{
					f.CustomerSelected += frmLinkCust_CustomerSelected;
					f.ShowDialog(this);
					f.CustomerSelected -= frmLinkCust_CustomerSelected;
				}
			}
			else
			{
				MessageBox.Show(this, EDUIRes.ResourceStrings.LoadString("1349"), Application.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Error);
			}
	}

	/// <summary>
	/// A null customer from the dialog leaves the customer control unchanged.
	/// </summary>
	private void frmLinkCust_CustomerSelected(object sender, CCustomerEventArgs e)
	{
		ICustomer customer = e.Customer;
		if (customer != null)
		{
			(treeView_DeviceEditor.Control2 as CustomerInfoControl).SetCustomerInfo(customer);
		}
	}

		/// <summary>
		/// Once a panel has been contacted, its account-number property is made non-editable before
		/// the details are bound to the tree, so the grid shows it locked. The first node is
		/// selected after binding.
		/// </summary>
		private void LoadPanelTabs()
		{
			
			Cursor.Current = Cursors.WaitCursor;
			string accountNumberPropID = this.Workflow.PropertyAliases[PROPERTY_ALIAS.ACCT_NUM, this.CurrentAccount.Panel.Type].PropID;
			CObjectInstance account = this.CurrentAccount.Panel.PanelDetails2[accountNumberPropID];
			if (CurrentAccount.PanelContacted)
			{
				account.Security.Editable = COMPONENT_SCOPE.NONE;
			}
			this.treeView_DeviceEditor.DeviceDetails = CurrentAccount.Panel.PanelDetails2;
			this.treeView_DeviceEditor.SelectFirstNode();
		}

		/// <summary>
		/// Fills the account combobox with a list of accounts belonging to the selected panel
		/// </summary>
		private void PopulatePanelAccountList()
		{
			cmbAccountID.Items.Clear();
			cmbAccountID.Sorted = false;
			cmbAccountID.DisplayMember = "FullAccountNumber";

			CDeviceDefinition pd = cmbPanelType.SelectedItem as CDeviceDefinition;
			foreach (IPanelAccount account in this.Accounts)
			{
				if (pd != null && account.Panel.Type.ID == pd.BaseObjectID)
				{
					cmbAccountID.Items.Add(account);
				}
			}
			cmbAccountID.Sorted = true;
			this.PopulateAccountData();
		}

		/// <summary>
		/// Populates the account data based on the selected panel type.
		/// </summary>
		private void PopulateAccountData()
		{
			bool foundAccount = false;
			for (int accountIndex = 0; accountIndex < cmbAccountID.Items.Count; accountIndex++)
			{
				IPanelAccount account = (IPanelAccount)cmbAccountID.Items[accountIndex];
				if (account.ID == this.CurrentAccount.ID && account.AccountExtension.ID == this.CurrentAccount.AccountExtension.ID)
				{
					cmbAccountID.SelectedIndex = accountIndex;
					foundAccount = true;
					break;
				}
			}

			if (!foundAccount)
			{
				cmbAccountID.Text = "";
				this.treeView_DeviceEditor.DeviceDetails = null;
			}
		}

		/// <summary>
		/// Clears Panel Types and repopulates it with available panel types.
		/// </summary>
		private void PopulatePanelTypeList()
		{
			cmbPanelType.Items.Clear();
			foreach (CDeviceDefinition pd in Workflow.PanelDefinitions2)
			{
				cmbPanelType.Items.Add(pd);
			}

			cmbPanelType.DisplayMember = "Name";

			int refindex = cmbPanelType.Items.IndexOf(Workflow.PanelDefinitions2[this.CurrentAccount.Panel.Type.ID.ToString()]);
			if (refindex >= 0)
			{
				cmbPanelType.SelectedIndex = refindex;
			}
		}

		private void RefreshUIValues()
		{
			UpdateControls();
		}

		/// <summary>
		/// Sets the captions for the form.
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
			cmdApply.Text = EDUIRes.ResourceStrings.LoadString("FRMPANEDITCTL_APPLY");
			cmdHelp.Text = EDUIRes.ResourceStrings.LoadString("FRMPANEDITCTL_HLP");
			btnOK.Text = EDUIRes.ResourceStrings.LoadString("FRMPANEDITCTL_OK");
			cmdChanges.Text = EDUIRes.ResourceStrings.LoadString("FRMPANEDITCTL_CHNGES");
			cmdPanelTemplate.Text = EDUIRes.ResourceStrings.LoadString("FRMPANEDITCTL_CRTPANTEMP");
			tssbReadProp.Text = EDUIRes.ResourceStrings.LoadString("FRMPANEDITCTL_READPROPERTY");
			tsmReadProp.Text = EDUIRes.ResourceStrings.LoadString("FRMPANEDITCTL_READPROPERTY");
			tsmReadPage.Text = EDUIRes.ResourceStrings.LoadString("FRMPANEDITCTL_READPAGE");
			tsmReadEntirePanel.Text = EDUIRes.ResourceStrings.LoadString("FRMPANEDITCTL_READENTIREPANEL");
			tssbWriteProp.Text = EDUIRes.ResourceStrings.LoadString("FRMPANEDITCTL_WRITEPROPERTY");
			tsmWriteProp.Text = EDUIRes.ResourceStrings.LoadString("FRMPANEDITCTL_WRITEPROPERTY");
			tsmWritePage.Text = EDUIRes.ResourceStrings.LoadString("FRMPANEDITCTL_WRITEPAGE");
			tsmWriteEntirePanel.Text = EDUIRes.ResourceStrings.LoadString("FRMPANEDITCTL_WRITEENTIREPANEL");
			tsbAbort.Text = EDUIRes.ResourceStrings.LoadString("FRMPANEDITCTL_ABORT");
			tsmModemSettings.Text = EDUIRes.ResourceStrings.LoadString("FRMPANEDITCTL_MODEMSETTINGS");
			tsmRingHangRing.Text = EDUIRes.ResourceStrings.LoadString("FRMPANEDITCTL_RHR");
			if (m_blnIsArchivedAccount)
			{
				Label2.Text = "Archived Account Number";
			}

		}

		/// <summary>
		/// Every guarded control is disabled first. Each one is then registered with the security
		/// extender with its own CSecurityObject flag pattern, and the extender enables controls by
		/// the operator's rights. cmdNewJob is registered only outside the lite version, so
		/// otherwise it stays disabled. For archived accounts the extender is never evaluated: all
		/// guarded controls stay disabled and both combos are locked.
		/// </summary>
		protected void SetSecurityEnabledState()
		{
			CSecurityObject objSecurity = null;

			// don't completely hide the buttons, leave them visible with disabled state
			btnOK.Enabled = false;
			cmdApply.Enabled = false;
			cmdChanges.Enabled = false;
			cmdPanelTemplate.Enabled = false;
			cmdNewJob.Enabled = false;
			tsbConnect.Enabled = false;
			tsdbOptions.Enabled = false;

			objSecurity = new CSecurityObject(false, true, false, false, false, false, false, false, false, "btnOK");
			this.securityExtender1.SetHasSecurityProperty(btnOK, "True");
			this.securityExtender1.SetPropertyVal(btnOK, objSecurity);

			objSecurity = new CSecurityObject(false, true, false, false, false, false, false, false, false, "cmdApply");
			this.securityExtender1.SetHasSecurityProperty(cmdApply, "True");
			this.securityExtender1.SetPropertyVal(cmdApply, objSecurity);

			objSecurity = new CSecurityObject(false, false, false, false, false, false, false, false, false, "cmdChanges");
			this.securityExtender1.SetHasSecurityProperty(cmdChanges, "True");
			this.securityExtender1.SetPropertyVal(cmdChanges, objSecurity);

			if (!__UIWorkFlow.__UIWorkFlow.Instance.IsLiteVersion)
			{
				objSecurity = new CSecurityObject(false, false, true, false, false, false, false, false, false, "cmdNewJob");
				this.securityExtender1.SetHasSecurityProperty(cmdNewJob, "True");
				this.securityExtender1.SetPropertyVal(cmdNewJob, objSecurity);
			}

			objSecurity = new CSecurityObject(false, false, false, true, false, false, false, false, false, "cmdPanelTemplate");
			this.securityExtender1.SetHasSecurityProperty(cmdPanelTemplate, "True");
			this.securityExtender1.SetPropertyVal(cmdPanelTemplate, objSecurity);

			objSecurity = new CSecurityObject(false, false, true, false, false, false, false, false, false, "tsbConnect");
			this.securityExtender1.SetHasSecurityProperty(tsbConnect, "True");
			this.securityExtender1.SetPropertyVal(tsbConnect, objSecurity);

			objSecurity = new CSecurityObject(false, false, true, false, false, false, false, false, false, "tsdbOptions");
			this.securityExtender1.SetHasSecurityProperty(tsdbOptions, "True");
			this.securityExtender1.SetPropertyVal(tsdbOptions, objSecurity);
			if(!m_blnIsArchivedAccount)
			{
				this.securityExtender1.DetermineSecurityEnabledState(Workflow.GetLoginOperator().UserRights);
			}
			else
			{
				cmbPanelType.Enabled = false;
				cmbAccountID.Enabled = false;
			}

		}

		/// <summary>
		/// Reports unsaved work in four places, checked in this order: account info control,
		/// customer info control, panel details and sub-devices. The first dirty one returns true.
		/// </summary>
		private bool IsDirty()
		{
			if (treeView_DeviceEditor.Control1 != null && (treeView_DeviceEditor.Control1 as AccountInfoControl2).IsDirty == true)
			{
				return true;
			}
			if (this.CustomerInfoControl != null && this.CustomerInfoControl.IsDirty == true)
			{
				return true;
			}
			if (this.CurrentAccount.Panel.PanelDetails2.IsDirty	|| this.CurrentAccount.Panel.PanelDetails2.SubDevices.IsDirty)
			{
				return true;
			}
			return false;
		}

		/// <summary>
		/// Narrower than IsDirty: only the panel details and the account info control count, not
		/// the customer or the sub-devices.
		/// </summary>
		private bool PanelIsDirty()
		{
			return this.CurrentAccount.Panel.PanelDetails2.IsDirty || (treeView_DeviceEditor.Control1 as AccountInfoControl2).IsDirty;
		}

		/// <summary>
		/// Both accessors return null when the tree holds a control of another type or no control
		/// at all.
		/// </summary>
		private AccountInfoControl2 AccountInfoControl2
		{
			get
			{
				return treeView_DeviceEditor.Control1 as AccountInfoControl2;
			}
		}

		private CustomerInfoControl CustomerInfoControl
		{
			get
			{
				return treeView_DeviceEditor.Control2 as CustomerInfoControl;
			}
		}

		/// <summary>
		/// Saves in two phases. First the customer link is applied according to the customer
		/// control's state. Then, if anything is dirty, the account is changed. When the second
		/// phase runs, its result replaces the first phase's result. With an unchanged customer and
		/// nothing dirty, the method returns false without saving. One specific OleDb error code
		/// shows a database message, and any other exception is logged.
		/// </summary>
		private bool SaveAccount()
		{
			bool retVal = false;
			bool theMatch = false;
			try
			{
				Cursor.Current = Cursors.WaitCursor;

				CUSTOMER_STATE customerState = this.CustomerInfoControl.CustomerInfoState;
				switch (customerState)
				{
					case CUSTOMER_STATE.ATTACH:
						// CheckNull trims the name, so a last name made only of spaces counts as
						// empty and blocks the attach.
						if (string.IsNullOrEmpty(this.CheckNull(this.CustomerInfoControl.Customer.LastName)))
						{
							MessageBox.Show(this, EDUIRes.ResourceStrings.LoadString("FRMPANEDITCTL_LASTN"), Application.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Error);
						}
						else
						{
							if (Workflow.AttachCustomer(CurrentAccount.Panel.ID, this.CustomerInfoControl.Customer.ID))
							{
								retVal = true;
								CurrentAccount.Customer.ID = this.CustomerInfoControl.Customer.ID;
							}
							else
							{
								MessageBox.Show(this, EDUIRes.ResourceStrings.LoadString("FRMPANEDITCTL_SAVECUST"), Application.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Error);
							}
						}
						break;
					case CUSTOMER_STATE.ADD_AND_ATTACH:
						// Looks for an existing customer with the same first and last name,
						// compared case-insensitively, before adding a new one. If the entered
						// city and street are both empty and the existing values differ, that
						// customer is taken but the search goes on. An exact city and street match
						// is taken and ends the search. Example: "Ann Lee" entered with no address
						// matches an "Ann Lee" with an address, unless a later "Ann Lee" with an
						// empty address matches exactly.
						foreach(ICustomer customer in Workflow.Customers)
						{
							if(string.Equals(customer.FirstName,this.CustomerInfoControl.Customer.FirstName,StringComparison.CurrentCultureIgnoreCase) && 
								string.Equals(customer.LastName,this.CustomerInfoControl.Customer.LastName, StringComparison.CurrentCultureIgnoreCase))
							{
								if(string.IsNullOrEmpty(this.CustomerInfoControl.Customer.City) && !string.Equals(customer.City, this.CustomerInfoControl.Customer.City) &&
									string.IsNullOrEmpty(this.CustomerInfoControl.Customer.Street) && !string.Equals(customer.Street, this.CustomerInfoControl.Customer.Street))
								{
									this.CustomerInfoControl.Customer = customer;
									theMatch = true;
								}
								else if(string.Equals(customer.City, this.CustomerInfoControl.Customer.City, StringComparison.CurrentCultureIgnoreCase) &&
									string.Equals(customer.Street, this.CustomerInfoControl.Customer.Street,StringComparison.CurrentCultureIgnoreCase))
								{
									this.CustomerInfoControl.Customer = customer;
									theMatch = true;
									break;
								}
							}
						}
						// With a match, only the attach is done. Otherwise the customer is added
						// first, and the attach runs only when AddCustomer returns a positive
						// value.
						if(theMatch)
						{
							if(Workflow.AttachCustomer(CurrentAccount.Panel.ID, this.CustomerInfoControl.Customer.ID))
							{
								retVal = true;
								CurrentAccount.Customer.ID = this.CustomerInfoControl.Customer.ID;
							}
						}
						else
						{
							if(Workflow.AddCustomer(this.CustomerInfoControl.Customer) > 0)
							{
								if(Workflow.AttachCustomer(CurrentAccount.Panel.ID, this.CustomerInfoControl.Customer.ID))
								{
									retVal = true;
									CurrentAccount.Customer.ID = this.CustomerInfoControl.Customer.ID;
								}
							}
						}
						break;
					case CUSTOMER_STATE.DETACH:
						if (Workflow.DetachCustomer(CurrentAccount.Panel.ID))
						{
							retVal = true;
							CurrentAccount.Customer.ID = this.CustomerInfoControl.Customer.ID;
						}
						else
						{
							MessageBox.Show(this, EDUIRes.ResourceStrings.LoadString("FRMPANEDITCTL_SAVECUST"), Application.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Error);
						}
						break;
					case CUSTOMER_STATE.EDIT_AND_ATTACH:
						if (string.IsNullOrEmpty(this.CheckNull(this.CustomerInfoControl.Customer.LastName)))
						{
							MessageBox.Show(this, EDUIRes.ResourceStrings.LoadString("FRMPANEDITCTL_LASTN"), Application.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Error);
						}
						else
						{
							if (Workflow.ChangeCustomer(this.CustomerInfoControl.Customer))
							{
								if (Workflow.AttachCustomer(CurrentAccount.Panel.ID, this.CustomerInfoControl.Customer.ID))
								{
									retVal = true;
									CurrentAccount.Customer.ID = this.CustomerInfoControl.Customer.ID;
								}
							}
						}
						break;
					case CUSTOMER_STATE.EDIT:
						if (string.IsNullOrEmpty(this.CheckNull(this.CustomerInfoControl.Customer.LastName)))
						{
							MessageBox.Show(this, EDUIRes.ResourceStrings.LoadString("FRMPANEDITCTL_LASTN"), Application.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Error);
						}
						else
						{
							if (Workflow.ChangeCustomer(this.CustomerInfoControl.Customer))
							{
								retVal = true;
							}
							else
							{
								MessageBox.Show(this, EDUIRes.ResourceStrings.LoadString("FRMPANEDITCTL_SAVECUST"), Application.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Error);
							}
						}
						break;
					case CUSTOMER_STATE.UNCHANGED:
						break;
					default:
						break;
				}
				if (IsDirty())
				{
					// The panel phone is pushed into the account's job only when the account info
					// is dirty, the phone changed and the account has a job ID above zero.
					if (this.AccountInfoControl2.IsDirty && this.AccountInfoControl2.PanelPhoneChanged && CurrentAccount.JobID > 0)
					{
						Workflow.ChangePanelPhoneInJob(CurrentAccount.JobID, CurrentAccount.PanelPhone);
					}

					retVal = __UIWorkFlow.__UIWorkFlow.Instance.ChangeAccount(this.CurrentAccount);
					// After a successful change, the details are cleaned and both controls' dirty
					// flags are cleared, so the next IsDirty returns false until a new edit is
					// made.
					if (retVal == true)
					{
						UpdateControls();
						this.CurrentAccount.Panel.PanelDetails2.Clean();
						this.AccountInfoControl2.ClearDirtyState();
						this.CustomerInfoControl.ClearDirtyState();
					}
					else
					{
						MessageBox.Show(this, EDUIRes.ResourceStrings.LoadString("FRMPANEDITCTL_SAVEFL"), Application.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Error);
					}
				}
				Cursor.Current = Cursors.Default;

			}
			catch (System.Exception ex)
			{
				// This single OleDb error code is shown with a resource message from the database
				// strings. Every other exception goes to the event log without a message box.
				if (ex is System.Data.OleDb.OleDbException && (ex as System.Data.OleDb.OleDbException).ErrorCode == -2147217913)
				{
					MessageBox.Show(this, EDUIRes.ResourceStrings.LoadEDUIDBString("2000"), Application.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Error);
				}
				else
				{
					__UIError.CError er = new __UIError.CError();
					er.AddErrorToEventLog("NO RESOURCE", ex.TargetSite.Name, ex, ErrorStatus.PROPAGATE, ErrorSkip.Btn_OK_Or_YES, DisplayButtons.NONE, MessageBoxType.Warning, DefaultButton.Btn1, MessageAlignment.DEFAULT_ALIGN);
				}
			}
			return retVal;
		}

		/// <summary>
		/// Returns an empty string for null and the trimmed ToString() text otherwise, so callers
		/// can test for missing values with IsNullOrEmpty.
		/// </summary>
		private string CheckNull(object o)
		{
			if (o == null)
			{
				return string.Empty;
			}
			else
			{
				return o.ToString().Trim();
			}

		}

		/// <summary>
		/// Safe to call from communicator callbacks. Off the UI thread it re-posts itself with
		/// BeginInvoke, and any exception from posting is swallowed. It only turns buttons on, and
		/// only when there is unsaved work, the account is live and the operator's rights contain
		/// "4".
		/// </summary>
		private void UpdateControls()
		{
			if(this.InvokeRequired)
			{
				try
				{
					this.BeginInvoke(new Action(() => { UpdateControls(); }));
				}
				catch(Exception)
				{
				}
				return;
			}
			if (IsDirty() == true && m_blnIsArchivedAccount == false && this.Workflow.GetLoginOperator().UserRights.Contains("4"))
			{
				cmdApply.Enabled = true;
				btnOK.Enabled = true;
				cmdChanges.Enabled = true;
			}
		}

		/// <summary>
		/// Returns null when the panel's extension ID is 0 or less. Otherwise it returns the
		/// property ID behind the extension alias for the panel type.
		/// </summary>
		private string GetAccountExtensionPropID()
		{
			string extensionPropID = null;
			if (this.CurrentAccount.Panel.AccountExtension.ID > 0)
			{
				extensionPropID = Workflow.PropertyAliases[PROPERTY_ALIAS.ACCT_EXT, this.CurrentAccount.Panel.Type].PropID;
			}
			return extensionPropID;
		}

		/// <summary>
		/// Displays Html Help for control.
		/// </summary>
		/// <param name="control"></param>
		/// <param name="helpID"></param>
		/// <remarks></remarks>
		private void ShowHTMLHelp(Control control, string helpID)
		{
			try
			{
				Help.ShowHelp(control, m_HelpManager.UIFileName, helpID);
			}
			catch (Exception ex)
			{
				m_UIError.DisplayMessageOnly(ex, ErrorStatus.DONT_PROPAGATE, ErrorSkip.Btn_OK_Or_YES, DisplayButtons.OK, MessageBoxType.Error, DefaultButton.Btn1, MessageAlignment.DEFAULT_ALIGN);
			}
		}
		#endregion

		#region Jobs

		/// <summary>
		/// Turns one object into job details, recursing through array and complex objects down to
		/// simple ones. A write on a component member without download access becomes a read of
		/// that member. A simple object is added only if it has access for the chosen direction,
		/// and command-group members are skipped when bIgnoreCommands is set. The first detail for
		/// an ID wins and later duplicates are ignored.
		/// </summary>
		private void AddDetails(ref Dictionary<string, tempJobDetail> jobDetails, bool bWrite, CObjectInstance obj, bool bIgnoreCommands)
		{
			if (obj == null)
				return;
			if (obj.IsSimple)
			{
				if (bWrite && obj.Security.Downloadable == COMPONENT_SCOPE.NONE && obj.IsComponentMember)
				{
					bWrite = false;
				}
				if ((bWrite && obj.Security.Downloadable != COMPONENT_SCOPE.NONE) || (!bWrite && obj.Security.Uploadable != COMPONENT_SCOPE.NONE))
				{
					if (bIgnoreCommands && this.IsInCommandGroup(obj))
					{
						return;
					}
					tempJobDetail detail = new tempJobDetail();
					detail.FullObjectID = obj.FullObjectID;
					detail.Value = obj.Value;
					// A null string value becomes the empty string, because Convert.ToString(null)
					// returns String.Empty, so strings are sent as text and not as null.
					if (detail.Value == null && obj.DataType == "string")
					{
						detail.Value = Convert.ToString(obj.Value);
					}
					if (bWrite)
					{
						detail.Action = RemotingJobServer.PROPERTYACTION.SET;
					}
					else
					{
						detail.Action = RemotingJobServer.PROPERTYACTION.GET;
					}
					if (!jobDetails.ContainsKey(detail.FullObjectID))
					{
						jobDetails.Add(detail.FullObjectID, detail);
					}
					
				}
			}
			else
			{
				if (obj.IsArray)
				{
					foreach (CObjectInstance child in obj.Children)
					{
						AddDetails(ref jobDetails, bWrite, child, bIgnoreCommands);
					}
				}
				else if (obj.IsComplex)
				{
					foreach (CObjectInstance child in obj.Children)
					{
						AddDetails(ref jobDetails, bWrite, child, bIgnoreCommands);
					}
				}
			}
		}


		/// <summary>
		/// Maps a grid cell to job details. A read of a cell without upload access adds nothing. A
		/// write of a cell without download access is retried with the cell's component root when
		/// it has one, and adds nothing otherwise. Other component members are expanded to their
		/// root, so the whole component is sent.
		/// </summary>
		private void AddDetails(ref Dictionary<string, tempJobDetail> jobDetails, bool bWrite, CGridObject cell, bool bIgnoreCommands)
		{
			if (cell != null && cell.ObjectInstance != null)
			{
				if (!bWrite && cell.ObjectInstance.Security.Uploadable == COMPONENT_SCOPE.NONE) { return; }
				if (bWrite && cell.ObjectInstance.Security.Downloadable == COMPONENT_SCOPE.NONE)
				{
					// use the component root instead, as it may have download access
					if (cell.ObjectInstance.IsComponentMember)
					{
						this.AddDetails(ref jobDetails, bWrite, cell.ObjectInstance.ComponentRoot, bIgnoreCommands);
					}
					return;
				}
				if (cell.ObjectInstance.IsComponentMember)
				{
					CObjectInstance rootObj = cell.ObjectInstance.ComponentRoot;
					AddDetails(ref jobDetails, bWrite, rootObj, bIgnoreCommands);
				}
				else
				{
					AddDetails(ref jobDetails, bWrite, cell.ObjectInstance, bIgnoreCommands);
				}
			}
		}

		private RemotingJobServer.JobDetail[] GetJobDetails(GETJOBTYPE jobType)
		{
			return this.GetJobDetails(jobType, treeView_DeviceEditor.Grid);
		}

		/// <summary>
		/// Builds the job for one of six job types. The write types set bWrite, and the cell being
		/// edited is committed first so that the typed value reaches its object before it is read.
		/// Property jobs use the current cell, page jobs use every tagged cell in the grid, and
		/// panel jobs walk the whole panel tree. The result comes from the dictionary via
		/// GetSafeArrayFromDetails.
		/// </summary>
		private RemotingJobServer.JobDetail[] GetJobDetails(GETJOBTYPE jobType, DataGridView spread)
		{
			CGridObject propertyDetail = null;
			Dictionary<string, tempJobDetail> jobDetails = new Dictionary<string, tempJobDetail>();
			bool bWrite = false;
			if (jobType == GETJOBTYPE.WRITEPROPERTY || jobType == GETJOBTYPE.WRITEPAGE || jobType == GETJOBTYPE.WRITEPANEL)
			{
				bWrite = true;
			}

			if (spread != null && spread.CurrentCell != null && spread.CurrentCell.IsInEditMode)
			{
				// The commit and EndEdit pair runs twice in a row. Afterwards the current cell's
				// edit has been pushed into the bound object.
				spread.CurrentCell.DataGridView.CommitEdit(DataGridViewDataErrorContexts.Commit);
				spread.EndEdit();
				spread.CurrentCell.DataGridView.CommitEdit(DataGridViewDataErrorContexts.Commit);
				spread.EndEdit();
			}

			if (jobType == GETJOBTYPE.READPROPERTY || jobType == GETJOBTYPE.WRITEPROPERTY)
			{
				if ((spread != null) && (spread.CurrentCell != null) && (spread.CurrentCell.Tag != null) && (spread.CurrentCell.Tag is CGridObject))
				{
					propertyDetail = (CGridObject)spread.CurrentCell.Tag;
					if (propertyDetail != null && propertyDetail.ObjectInstance != null && propertyDetail.ObjectInstance.Security != null)
					{
						Trace.WriteLine(string.Format("Uploadable: {0};  Downloadable: {1}", propertyDetail.ObjectInstance.Security.Uploadable.ToString(), propertyDetail.ObjectInstance.Security.Downloadable.ToString()));
					}
					AddDetails(ref jobDetails, bWrite, propertyDetail, false);
				}
			}
			else if (jobType == GETJOBTYPE.READPAGE || jobType == GETJOBTYPE.WRITEPAGE)
			{
				if (spread != null)
				{
					{
						// The outer loop variable goes over rows and the inner one over columns.
						// The DataGridView indexer takes the column index first, which matches
						// spread[row, column] here. IDs already in the dictionary are skipped
						// before recursing.
						for (int column = 0; column <= (spread.RowCount - 1); column++)
						{
							for (int row = 0; row <= (spread.ColumnCount - 1); row++)
							{
								if (spread[row, column].Tag != null && spread[row, column].Tag is CGridObject)
								{
									propertyDetail = (CGridObject)(spread[row, column].Tag);
									if (!jobDetails.ContainsKey(propertyDetail.ObjectInstance.FullObjectID))
									{
										AddDetails(ref jobDetails, bWrite, propertyDetail, false);
									}
								}
							}
						}

					}
				}
			}
			else if (jobType == GETJOBTYPE.READPANEL || jobType == GETJOBTYPE.WRITEPANEL)
			{
				if (jobType == GETJOBTYPE.READPANEL)
				{
					IJobTemplates jts = Workflow.GetJobTemplates(this.CurrentAccount.Panel.Type.ID);
					IJobTemplate jt = null;
					// Starts from the first template and switches to any later one with a smaller
					// ID whose name, lower-cased, is "full upload". Example: IDs 7 "A", 3 "Full
					// Upload", 5 "full upload" → 7, then 3, and 3 stays because 5 is not below 3.
					for (int index = 0; index <= jts.Count - 1; index++)
					{
						if (jt == null)
						{
							jt = jts[index];
						}
						if (jts[index].ID < jt.ID && jts[index].Name.ToLower() == "full upload")
						{
							jt = jts[index];
						}
					}

					Workflow.GetJobTemplate(jt, false);
					// Every template property is requested as a read with a null value. Empty IDs
					// and IDs already present are skipped.
					foreach (IJobDetail jd in jt.Details)
					{						
						tempJobDetail detail = new tempJobDetail();
						detail.Action = RemotingJobServer.PROPERTYACTION.GET;
						detail.FullObjectID = jd.PropertyID;
						detail.Value = null;
						if (!String.IsNullOrEmpty(detail.FullObjectID) && !jobDetails.ContainsKey(detail.FullObjectID))
						{
							jobDetails.Add(detail.FullObjectID, detail);
						}
					}
				}
				// Top-level children without access for the chosen direction are skipped. Command
				// groups are left out both here and, through bIgnoreCommands, inside the
				// recursion.
				foreach (CObjectInstance child in CurrentAccount.Panel.PanelDetails2.Children)
				{
					if ((!bWrite && child.Security.Uploadable == COMPONENT_SCOPE.NONE) ||
						(bWrite && child.Security.Downloadable == COMPONENT_SCOPE.NONE))
						continue;
					bool commandGroup = this.IsInCommandGroup(child);
					if (!commandGroup)
					{
						AddDetails(ref jobDetails, bWrite, child, true);
					}
				}
			}

			return this.GetSafeArrayFromDetails(jobDetails);
		}

		/// <summary>
		/// Copies the dictionary into a new array in its enumeration order, with the action stored
		/// as a byte. An empty dictionary gives an empty array, not null.
		/// </summary>
		private RemotingJobServer.JobDetail[] GetSafeArrayFromDetails(Dictionary<string, tempJobDetail> details)
		{
			RemotingJobServer.JobDetail[] jobDetails = null;
			jobDetails = new RemotingJobServer.JobDetail[details.Count];
			int count = 0;
			foreach (KeyValuePair<string, tempJobDetail> detail in details)
			{
				jobDetails[count] = new RemotingJobServer.JobDetail();
				jobDetails[count].id = detail.Value.FullObjectID;
				jobDetails[count].action = Convert.ToByte(detail.Value.Action);
				jobDetails[count].value = detail.Value.Value;
				
				count++;
			}
			return jobDetails;
		}
		
		/// <summary>
		/// Same as the one-argument overload, except that every entry gets the given action.
		/// </summary>
		private RemotingJobServer.JobDetail[] GetSafeArrayFromDetails(Dictionary<string, tempJobDetail> details, RemotingJobServer.PROPERTYACTION action)
		{
			// Operates exactly like GetSafeArrayFromDetails but takes a RemotingJobServer.PROPERTYACTION argument
			// that can be specified (to override tempJobDetails' Action property).

			RemotingJobServer.JobDetail[] jobDetails = null;
			jobDetails = new RemotingJobServer.JobDetail[details.Count];
			int count = 0;
			foreach (KeyValuePair<string, tempJobDetail> detail in details)
			{
				jobDetails[count] = new RemotingJobServer.JobDetail();
				jobDetails[count].id = detail.Value.FullObjectID;
				jobDetails[count].action = Convert.ToByte(action);
				jobDetails[count].value = detail.Value.Value;
				// For this one property ID, a null or empty value is replaced with the literal
				// text before the job is sent.
				if (detail.Key == "310.2(2).1")
				{
					if (detail.Value.Value == null || string.IsNullOrEmpty(detail.Value.Value.ToString()))
						jobDetails[count].value = "Dealer";
				}
				count++;
			}
			return jobDetails;
		}
		
		/// <summary>
		/// Value type held in the dictionaries while a job is assembled. Reading it back from a
		/// dictionary yields a copy.
		/// </summary>
		private struct tempJobDetail {
			public string FullObjectID;
			public RemotingJobServer.PROPERTYACTION Action;
			public object Value;
		}

		/// <summary>
		/// Checks only groups whose GroupType is "command", using a substring test. Any object
		/// whose full name contains a member's base name counts, not just the member itself.
		/// </summary>
		private bool IsInCommandGroup(CObjectInstance obj)
		{
			foreach (CObjectGroup group in CurrentAccount.Panel.PanelDetails2.ObjectGroups)
			{
				if (group.GroupType == "command")
				{
					foreach (CObjectInstance member in group.Members)
					{
						if (obj.FullObjectName.Contains(member.BaseObjectName))
						{
							return true;
						}
					}
				}
			}
			return false;
		}
		
		/// <summary>
		/// Returns the text between the first dot after ".5480(" and the next dot, or the rest of
		/// the ID when no further dot follows. It returns "" when the marker is missing or at index
		/// 0, or when the result is exactly "5490", "5495" or "5500". Example:
		/// "900.2(2).5480(2).2010(2).3" gives "2010(2)".
		/// </summary>
		private string GetModuleTypeID(string propID)
		{
			// PropID will replace fuly bracketed system owner ID with module ID to make it compatible with EDD files
			int idx = 0;
			int idx2 = 0;
			int idx3 = 0;
			string deviceTypeID = "";
			// format example: 900.2(2).5480(2).2010(2).3
			// format example: 900.2(2).5480(2).5490(1).2(1).2
			idx = propID.IndexOf(".5480(");
			if(idx > 0)
			{
				idx2 = propID.IndexOf(".",idx + 1);
				idx3 = propID.IndexOf(".",idx2 + 1);
				if(idx3 < 1)
				{
					idx3 = propID.Length;
				}
				if(idx2 > 0)
				{
					deviceTypeID = propID.Substring(idx2 + 1, idx3 - (idx2 + 1));
					if (deviceTypeID == "5490" || deviceTypeID == "5495" || deviceTypeID == "5500")
					{
						return "";
					}
					else
					{
						return deviceTypeID;
					}
				}
			}
			return "";
		}

		/// <summary>
		/// Handles a job completed by the communicator.
		/// </summary>
		/// <param name="pvData">The pvData<see cref="object"/></param>
		private void g_Communicator_CompletedJob(RemotingJobServer.JobData pvData)
		{
			m_bDynObjectsChanged = false;
			m_evtSavingPropsCompleted.Reset();
			try
			{
				bool bUpdateToFile = false;
				int statusID = (int)RemotingJobServer.JOBSTATUS.COMPLETED;
				if(pvData.Settings != null)
				{
					// When settings are present, the status ID is read from slot 11. Without
					// settings, the job counts as COMPLETED.
					statusID = System.Convert.ToInt32(pvData.Settings[11]);
				}
				ILookupString jobStatus = null;
				if (Workflow.JobStatuses.ContainsKey(statusID.ToString()))
				{
					jobStatus =  Workflow.JobStatuses[statusID.ToString()];
				}
				string statusDetail = null;
				if(pvData.Settings != null)
				{
					statusDetail = System.Convert.ToString(pvData.Settings[29]);
				}
				if (statusDetail != null && statusDetail.Length > 0)
				{
					statusDetail = " (" + statusDetail + ")";
				}
				// Example: a known status with name "N" and detail "D" gives "N (D)". An unknown
				// status 1300 gives just "1300", because the detail text is replaced by the ID.
				if (jobStatus != null && jobStatus.Name != null)
				{ 
					statusDetail = jobStatus.Name + statusDetail;
				}
				else
				{
					statusDetail = statusID.ToString();
				}
				if (!this.IsJobStatusFailed(statusID))
				{
					FilterJobDetails(ref pvData);
					
					// The "saving properties" status appears only for jobs with more than 200
					// details that are not part of connecting. A progress of -1 leaves the
					// progress bar unchanged.
					if (!modMain.gbl_Communicator.IsConnecting && pvData.Details != null && pvData.Details.Length > 200)
					{
						UpdateStatus(string.Format(EDUIRes.ResourceStrings.LoadString("PANELEDIT_SAVINGPROPERTIES"), statusDetail), -1);
					}

					string propID = null;
					object val = null;
					string moduleTypeID = "";
					List<ChangePanelProperty> jobProperties = new List<ChangePanelProperty>();
					List<ChangePanelProperty> originalProperties = new List<ChangePanelProperty>();
					List<ChangePanelProperty> uploadedProperties = new List<ChangePanelProperty>();
					// update panel dataset so that the values we read/write are current
					
					string panelRevision = null;					
					if(pvData.Settings != null)
					{
						panelRevision = System.Convert.ToString(pvData.Settings[37]);
					}
					if (!string.IsNullOrEmpty(panelRevision))
					{
						// A different panel revision in slot 37 updates the account, the control
						// and the validation. The PanelVersion property is then stored as its
						// current, saved and uploaded value.
						if (this.CurrentAccount.Panel.Type.Revision.Trim() != panelRevision.Trim())
						{
							this.CurrentAccount.Panel.Type.Revision = panelRevision;
							(treeView_DeviceEditor.Control1 as AccountInfoControl2).SetPanelRevision(panelRevision);
							Validation2.PanelValidation.ValidateAccount(this.CurrentAccount);
							CObjectInstance propPanelRev = this.CurrentAccount.Panel.PanelDetails2[this.CurrentAccount.Panel.PanelDetails2.FullObjectName + ".PanelVersion"];
							if (propPanelRev != null)
							{
								propPanelRev.Value = panelRevision;
								propPanelRev.SavedValue = panelRevision;
								propPanelRev.UploadedValue = panelRevision;
								jobProperties.Add(new ChangePanelProperty(propPanelRev.FullObjectID, PanelDataType.INT, propPanelRev.Value));
								
								originalProperties.Add(new ChangePanelProperty(propPanelRev.FullObjectID, PanelDataType.STRING, propPanelRev.Value));
							}
						}
					}
					
					if(pvData.Settings != null)
					{
						// When slots 2 and 23 match case-insensitively, slot 2 becomes the account
						// number and the account record is rewritten further down.
						if (Convert.ToString(pvData.Settings[2]).ToLower() == Convert.ToString(pvData.Settings[23]).ToLower())
						{
							bUpdateToFile = true;
							CurrentAccount.AccountNumber = Convert.ToString(pvData.Settings[2]);
						}
						
						string panelSerialNumber = string.Empty;
						// The serial number is read only when the settings have at least 40 slots.
						// The control is updated when the upper-cased value differs from the
						// account's, including when the value read is empty.
						if(pvData.Settings.Length >= 40)
						{
							panelSerialNumber = Convert.ToString(pvData.Settings[39]).ToUpper();
						}
						if(panelSerialNumber != CurrentAccount.SerialNumber.ToUpper())
						{
							this.AccountInfoControl2.UpdateSerialNumber(panelSerialNumber);
						}
					}
					
					if(pvData.Details != null)
					{
						//Set Critical Properties
						this.SetCriticalObjects(pvData.Details);
						//Set complex properties
						for (int detailIndex = 0; detailIndex < pvData.Details.Length; detailIndex++)
						{
							try
							{
								propID = pvData.Details[detailIndex].id;
								val = pvData.Details[detailIndex].value;
								
								CObjectInstance prop = this.CurrentAccount.Panel.PanelDetails2[propID];
								moduleTypeID = GetModuleTypeID(propID);
								if(prop == null && !string.IsNullOrEmpty(moduleTypeID))
								{
									// Example: for "900.2(2).5480(2).2010(2).3", moduleTypeID is
									// "2010(2)" and index is 1+7+1 = 9. The substring ends 9
									// characters after the ")" that comes before ".2010(2)",
									// giving the module key "900.2(2).5480(2).2010(2)".
									int index = 1 + moduleTypeID.Length + 1;
									string module = propID.Substring(0,propID.IndexOf(")." + moduleTypeID) + index);
									if (this.CurrentAccount.Panel.SubDevices != null && CurrentAccount.Panel.SubDevices[module] != null)
									{
										prop = this.CurrentAccount.Panel.SubDevices[module].Details2[propID];
									}
								}

								if(prop != null)
								{
									// For the property whose full ID is the panel type ID followed
									// by ".30100" and whose name is EncryptionKey, a non-empty raw
									// value is copied into the account and the control before
									// casting.
									if (prop.FullObjectID == String.Format("{0}.30100", this.CurrentAccount.Panel.Type.ID) && prop.ObjectName.Equals("EncryptionKey", StringComparison.OrdinalIgnoreCase) && !string.IsNullOrEmpty(Convert.ToString(val)))
									{
										this.CurrentAccount.EncryptionKey = Convert.ToString(val);
										this.AccountInfoControl2.UpdateEncryptionKey(Convert.ToString(val));
									}

									val = CSimpleDataType.CastValue(val, prop.DataType);

									// A value that fails validation is treated like a missing one
									// and replaced with the property's default, cast to its data
									// type.
									if (!prop.Validate(val))
									{
										val = null;
									}
									if (val == null)
									{
										val = CSimpleDataType.CastValue(prop.Restriction.DefaultValue, prop.DataType);
									}
									
									// For non-editable properties SavedValue is also set to the
									// returned value. They are stored as job and original
									// properties. Editable ones are stored as job properties plus
									// their saved value in the uploaded list.
									if (prop.Security.Editable == COMPONENT_SCOPE.NONE)
									{
										prop.SavedValue = val;
									}
									prop.Value = val;
									prop.UploadedValue = val;
									if (prop.Security.Editable == COMPONENT_SCOPE.NONE)
									{
										prop.SavedValue = val;
										jobProperties.Add(new ChangePanelProperty(prop.FullObjectID,
																							PanelDataType.INT,
																							prop.Value,
																							moduleTypeID,
																							0));
										originalProperties.Add(new ChangePanelProperty(prop.FullObjectID,
																							PanelDataType.STRING,
																							prop.Value,
																							moduleTypeID,
																							0));
									}
									else
									{
										jobProperties.Add(new ChangePanelProperty(prop.FullObjectID,
																							PanelDataType.INT,
																							prop.Value,
																							moduleTypeID,
																							0));
									
										uploadedProperties.Add(new ChangePanelProperty(prop.FullObjectID,
																							PanelDataType.BYTE,
																							prop.SavedValue,
																							moduleTypeID,
																							0));
									}
								}
							}
							catch (System.Exception e)
							{
								Trace.WriteLine(e.ToString());
							}
						}
						// save any new submodules
						SubModules.Save(Workflow, CurrentAccount, pvData.Details, GetModuleTypeID);
					}
					__UIWorkFlow.__UIWorkFlow.Instance.UpdatePanelProperties(CurrentAccount, jobProperties);

					
					if (bUpdateToFile == true)
					{
						__UIWorkFlow.__UIWorkFlow.Instance.UpdatePanelAccount(CurrentAccount);
						SetText(CurrentAccount.AccountNumber);
					}
					if (originalProperties.Count > 0)
					{
						__UIWorkFlow.__UIWorkFlow.Instance.UpdatePanelProperties(CurrentAccount, originalProperties);
					}
					if (uploadedProperties.Count > 0)
					{
						__UIWorkFlow.__UIWorkFlow.Instance.UpdatePanelProperties(CurrentAccount, uploadedProperties);
					}
					// The contact is recorded unless the account is already marked contacted with
					// a LastPanelContactDate whose year is above 1753. The account is validated
					// again afterwards.
					if (!(CurrentAccount.PanelContacted == true && CurrentAccount.LastPanelContactDate.Year > 1753))
					{
						System.Diagnostics.Trace.WriteLine("Setting LastPanelContact date...");
						__UIWorkFlow.__UIWorkFlow.Instance.SetPanelContacted(CurrentAccount);
						CurrentAccount.LastPanelContactDate = DateTime.Now;
						CurrentAccount.PanelContacted = true;

						// Check validation after modifying panel contacted information
						Validation.PanelValidation.ValidateAccount(CurrentAccount);
					}
				}
				else
				{
					SetAccountNumberEnabled(true);
				}

				UpdateControls();
				// With enableReadWrite set and progress 0, this turns Abort off and the read and
				// write buttons back on.
				UpdateStatus(null, 0, true);

				System.Diagnostics.Trace.WriteLine("g_Communicator_CompletedJob()");

				if (modMain.gbl_Communicator.IsConnecting)
				{
					// While connecting, status IDs above 1 keep their text as the failure reason,
					// and anything other than COMPLETED shows "connection failed".
					if (statusID > 1)
					{
						m_sConnectFailReason = statusDetail;
					}

					if (statusID != (int)RemotingJobServer.JOBSTATUS.COMPLETED)
					{
						UpdateStatus(EDUIRes.ResourceStrings.LoadString("PANELEDIT_CONNECTION_FAILED")+" " + m_sConnectFailReason, 0);
					}
				}
				else
				{
					UpdateStatus(statusDetail, 0);
				}

				if (modMain.gbl_Communicator.CommunicatorInfo.State == E4CommServer.COMMUNICATOR_STATE.INITIALIZED)
				{
					SetConnectionState(false);
				}
			}
			catch (Exception ex)
			{
				Trace.WriteLine("Unexpected error in PanelEditControl.Communicator_CompletedJob(): " + ex.ToString());
			}
			
			m_evtSavingPropsCompleted.Set();

			// The event is already set at this point. The DoEvents loop keeps the UI responsive
			// while it waits for m_bPanelRebound.
			if (m_bDynObjectsChanged)
			{
				m_bDynObjectsChanged = false;
				while (!m_bPanelRebound)
				{
					Application.DoEvents();
				}
			}
		}

		/// <summary>
		/// Sets Account Number Editable
		/// </summary>
		/// <param name="enabled"></param>
		private void SetAccountNumberEnabled(bool enabled)
		{
			if (this.InvokeRequired)
			{
				this.BeginInvoke(new Action(() => { SetAccountNumberEnabled(enabled); }));
				return;
			}
			string accountNumberPropID = this.Workflow.PropertyAliases[PROPERTY_ALIAS.ACCT_NUM, this.CurrentAccount.Panel.Type].PropID;
			CObjectInstance account = this.CurrentAccount.Panel.PanelDetails2[accountNumberPropID];
			if (!CurrentAccount.PanelContacted)
			{
				account.Security.Editable = (enabled == true ? COMPONENT_SCOPE.STATIC : COMPONENT_SCOPE.NONE);

				SetReadOnly((treeView_DeviceEditor.Control1 as AccountInfoControl2).txtAcctNumber, !enabled);
				SetReadOnly((treeView_DeviceEditor.Control1 as AccountInfoControl2).txtSerialNumber, !enabled);
			}
			else if (CurrentAccount.PanelContacted)
			{
				account.Security.Editable = COMPONENT_SCOPE.NONE;
				SetReadOnly((treeView_DeviceEditor.Control1 as AccountInfoControl2).txtAcctNumber, true);
				SetReadOnly((treeView_DeviceEditor.Control1 as AccountInfoControl2).txtSerialNumber, true);
			}
		}

		/// <summary>
		/// Updates critical properties in the panel's PanelDetails2 dynamic object instances.
		/// </summary>
		/// <remarks></remarks>
		private void SetCriticalObjects(RemotingJobServer.JobDetail[] varJobDetails)
		{
			string propID = null;
			object val = null;
			
			if (varJobDetails == null) { return; }

			foreach (CObjectInstance prop in CurrentAccount.Panel.PanelDetails2.CriticalObjects)
			{
				for (int detailIndex = 0; detailIndex < varJobDetails.Length; detailIndex++)
				{
					try
					{
						propID = varJobDetails[detailIndex].id;
						val = varJobDetails[detailIndex].value;
						
						if (prop != null && prop.FullObjectID == propID)     //Match found
						{
							Trace.WriteLine(String.Format("Updated Critical Property: '{0}'; new value '{1}'", propID, (val == null ? "<null>" : val.ToString())));

							val = CSimpleDataType.CastValue(val, prop.DataType);
							if (val == null) { val = prop.Restriction.DefaultValue; }
							if (prop.Security.Editable == COMPONENT_SCOPE.NONE)
							{
								prop.SavedValue = val;
							}
							prop.Value = val;

							if (prop.Security.Editable == COMPONENT_SCOPE.NONE)
							{
								prop.SavedValue = val;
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
		/// read FullAccountNumber from its items again, so the changed number shows. The flag keeps
		/// the selection handler from reloading the account meanwhile.
		/// </summary>
		private void SetText(string strAcctNum)
		{
			if (this.InvokeRequired)
			{
				this.BeginInvoke(new Action(() => { SetText(strAcctNum); }));
				return;
			}
			(treeView_DeviceEditor.Control1 as AccountInfoControl2).txtAcctNumber.Text = strAcctNum;

			//Refresh Combobox
			m_bRefreshingDisplayMember = true;
			string oldDisplayMember = cmbAccountID.DisplayMember;
			cmbAccountID.DisplayMember = "";
			cmbAccountID.DisplayMember = oldDisplayMember;
			cmbAccountID.Text = strAcctNum;
			m_bRefreshingDisplayMember = false;
		}

		/// <summary>
		/// Answers a panel's call-in only if the trimmed account number and the panel type ID both
		/// match the current account. Otherwise pvData is set to null. For a match, the job reads
		/// just the account-number property with this account's session settings, and the form is
		/// put into the connected state.
		/// </summary>
		private void g_Communicator_CallinJob(uint dwCookie, int lPanelTypeID, string sPanelAccount, string sExtFieldValue, string serialNumber, out string psDBName, out int plJobID, ref RemotingJobServer.JobData pvData)
		{
			psDBName = "";
			plJobID = 0;
			if (sPanelAccount.Trim() != this.CurrentAccount.AccountNumber.Trim())
			{
				pvData = null;
				return;
			}
			if (lPanelTypeID != this.CurrentAccount.Panel.Type.ID)
			{
				pvData = null;
				return;
			}

			string propID = Workflow.PropertyAliases[PROPERTY_ALIAS.ACCT_NUM, this.CurrentAccount.Panel.Type].PropID;
			BridaFen.Enterprise.Downloader.Jobs.IJobSettings jobSettings = new BridaFen.Enterprise.Downloader.Jobs.JobSettings(GetSessionSettings());
			RemotingJobServer.JobDetail[] details = new RemotingJobServer.JobDetail[1];
			details[0] = new RemotingJobServer.JobDetail();
			details[0].id = propID;
			details[0].action = (byte)RemotingJobServer.PROPERTYACTION.GET;
			details[0].value = null;

			pvData = new RemotingJobServer.JobData();
			pvData.Settings = jobSettings.RawData;
			pvData.Details = details;
			SetConnectionState(true);

			UpdateStatus(EDUIRes.ResourceStrings.LoadString("PANELEDIT_CONNECTING"), 0);
		}

		/// <summary>
		/// Always supplies exactly one key, the account's downloader code, whatever panel is named
		/// in the arguments.
		/// </summary>
		private void g_Communicator_GetSecurityKeys(int lPanelTypeID, string sPanelAccount, string serialNumber, ref string[] pvKeys)
		{
			pvKeys = new string[] { this.CurrentAccount.DownloaderCode };
		}

		private void g_Communicator_JobStatusReport(string sDBName, int lPanelTypeID, int lJobID, int lJobStatusID, int lJobProgress)
		{
			UpdateStatus(null, lJobProgress);
		}

		/// <summary>
		/// Only these four states switch the form to disconnected. Any other state change leaves
		/// the controls as they are.
		/// </summary>
		private void g_Communicator_OnCommunicatorInfoChanged()
		{
			if (modMain.gbl_Communicator == null)
			{
				return;
			}
			Trace.WriteLine("State: " + modMain.gbl_Communicator.CommunicatorInfo.State.ToString());
			E4CommServer.COMMUNICATOR_STATE state = modMain.gbl_Communicator.CommunicatorInfo.State;
			if (state == E4CommServer.COMMUNICATOR_STATE.INITIALIZED ||
				state == E4CommServer.COMMUNICATOR_STATE.STOPPED ||
				state == E4CommServer.COMMUNICATOR_STATE.PORTINITIALIZED ||
				state == E4CommServer.COMMUNICATOR_STATE.PORTNOTINITIALIZED)
			{
				SetConnectionState(false);
			}
		}

		private void g_Communicator_OnGetDBOption(string Key, ref string retVal)
		{
			retVal = this.Workflow.GetDBOption(Key);
		}

		/// <summary>
		/// Hands the communicator the account's stored key. For a contacted panel, the key textbox
		/// is then made read-only, posted with BeginInvoke when the call comes from another thread.
		/// Errors are traced and the key already assigned stays in place.
		/// </summary>
		private void g_Communicator_OnGetEncryptionKey(int panelTypeId, string serialNumber, ref string encryptionKey)
		{
			try
			{
				encryptionKey = this.CurrentAccount.EncryptionKey;
				if (this.CurrentAccount.PanelContacted)
				{
					if (treeView_DeviceEditor.Control1.InvokeRequired)
					{
						treeView_DeviceEditor.Control1.BeginInvoke(new MethodInvoker(() => { SetReadOnly((treeView_DeviceEditor.Control1 as AccountInfoControl2).txtEncryptionKey, true); }));
					}
					else
					{
						SetReadOnly((treeView_DeviceEditor.Control1 as AccountInfoControl2).txtEncryptionKey, true);
					}
				}
			}
			catch (Exception ex)
			{
				Trace.WriteLine("Unhandled exception caught in PanelEditControl.g_Communicator_OnGetEncryptionKey: " + ex.ToString());
			}
		}

		/// <summary>
		/// Two overloads share this name. The delegate type of the SetPanelTimeFailed event decides
		/// which one is attached and removed.
		/// </summary>
		private void g_Communicator_OnSetPanelTimeFailed(string retvalue)
		{
			MessageBox.Show(retvalue, "Failed to set Panel Time", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
		}

		private void g_Communicator_OnSetPanelTimeFailed(ref string retValue)
		{
			MessageBox.Show(retValue, "Advisor One: Set Panel Time", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
		}

		/// <summary>
		/// Example: 5 → true, 1300 → true, 1480 → true, 1481 → false, 4 → false.
		/// </summary>
		private bool IsJobStatusFailed(int iJobStatus)
		{
			if (iJobStatus == m_JOBSTATUS_FAILED)
			{
				return true;
			}
			if (iJobStatus >= m_JOBSTATUS_FIRST_FAILED && iJobStatus <= m_JOBSTATUS_LAST_FAILED)
			{
				return true;
			}
			return false;
		}

		/// <summary>
		/// Removes the job details whose values are errors.
		/// </summary>
		private void FilterJobDetails(ref RemotingJobServer.JobData varJobData)
		{
			if (RemotingJobServer.VariantTools.VariantIsVariantArray(varJobData.Details) && JobDetailsHasErrors(varJobData.Details))
			{
				string id = null;
				int action = 0;
				object value = null;
				int goodCount = 0;
				RemotingJobServer.JobDetail[] goodDetails;

				for (int detailIndex = 0; detailIndex < varJobData.Details.Length; detailIndex++)
				{
					id = varJobData.Details[detailIndex].id;
					action = varJobData.Details[detailIndex].action;
					value = varJobData.Details[detailIndex].value;
					if (!RemotingJobServer.VariantTools.VariantIsError(value) && !RemotingJobServer.VariantTools.VariantIsSerializableError(value))
					{
						varJobData.Details[goodCount].id = id;
						varJobData.Details[goodCount].action = action;
						varJobData.Details[goodCount].value = value;
						goodCount++;
					}
				}
				Trace.WriteLine("PanelEditControl.FilterJobDetails() :  Total Num: " + varJobData.Details.Length + "  Number good : " + goodCount.ToString());

				goodDetails = new RemotingJobServer.JobDetail[goodCount];
				for (int detailIndex = 0; detailIndex < goodCount; detailIndex++)
				{
					goodDetails[detailIndex] = new RemotingJobServer.JobDetail();
					goodDetails[detailIndex].id = varJobData.Details[detailIndex].id;
					goodDetails[detailIndex].action = varJobData.Details[detailIndex].action;
					goodDetails[detailIndex].value = varJobData.Details[detailIndex].value;
				}
				varJobData.Details = goodDetails;
			}
		}

		private void tsbConnect_Click(object sender, System.EventArgs e)
		{
			// Without communicator settings, or for a non-cloud connect whose phone is not an IP
			// address, a modem must be configured. The settings dialog opens if none is set, and
			// the connect stops if there is still none afterwards.
			if (EDUIConfigManager.EDUIConfig.CommunicatorSetting == null || (!connectViaCloud && !CommonTools.NumeralHelper.IsIPAddress(CurrentAccount.PanelPhone)))
			{
				if (EDUIConfigManager.EDUIConfig.CommunicatorSetting == null || EDUIConfigManager.EDUIConfig.CommunicatorSetting.ModemName.Length == 0)
				{
					tsmModemSettings_Click(null, e);
				}
				if (EDUIConfigManager.EDUIConfig.CommunicatorSetting == null || EDUIConfigManager.EDUIConfig.CommunicatorSetting.ModemName.Length == 0)
				{
					MessageBox.Show(EDUIRes.ResourceStrings.LoadString("PANELEDIT_CONFIGURE_MODEM"), Application.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Information);
					return;
				}
			}
			// A non-direct, non-cloud connect needs a phone number. When already connected the
			// check is skipped, so the same button can still disconnect.
			if (EDUIConfigManager.EDUIConfig.CommunicatorSetting.DirectModem != "Direct" && !connectViaCloud && string.IsNullOrEmpty(CurrentAccount.PanelPhone))
			{
				if (modMain.gbl_Communicator == null || !modMain.gbl_Communicator.IsConnected)
				{
					MessageBox.Show(EDUIRes.ResourceStrings.LoadString("1662"), Application.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Information);
					return;
				}
			}
			if (EDUIConfigManager.EDUIConfig.CommunicatorSetting.DeviceType == "DeviceLib.DevTCPSession" && !connectViaCloud && !CommonTools.NumeralHelper.IsIPAddress(CurrentAccount.PanelPhone))
			{
				MessageBox.Show(EDUIRes.ResourceStrings.LoadString("PANELEDIT_INVALIDIP"), Application.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Error);
				return;
			}

			tssbReadProp.Enabled = false;
			tssbWriteProp.Enabled = false;

			string accountNumberPropID = this.Workflow.PropertyAliases[PROPERTY_ALIAS.ACCT_NUM, this.CurrentAccount.Panel.Type].PropID;
			CObjectInstance account = this.CurrentAccount.Panel.PanelDetails2[accountNumberPropID];
			// Taken together with the check below, the account number and serial stay editable
			// only while connected to a panel that has not been contacted.
			if (CurrentAccount.PanelContacted)
			{
				account.Security.Editable = COMPONENT_SCOPE.NONE;
				SetReadOnly((treeView_DeviceEditor.Control1 as AccountInfoControl2).txtAcctNumber, true);
				SetReadOnly((treeView_DeviceEditor.Control1 as AccountInfoControl2).txtSerialNumber, true);
			}
			else
			{
				SetReadOnly((treeView_DeviceEditor.Control1 as AccountInfoControl2).txtAcctNumber, false);
				SetReadOnly((treeView_DeviceEditor.Control1 as AccountInfoControl2).txtSerialNumber, false);
			}
			if (modMain.gbl_Communicator == null || !modMain.gbl_Communicator.IsConnected)
			{
				SetReadOnly((treeView_DeviceEditor.Control1 as AccountInfoControl2).txtAcctNumber, true);
				SetReadOnly((treeView_DeviceEditor.Control1 as AccountInfoControl2).txtSerialNumber, true);
			}

			// ConnectProc both connects and disconnects, depending on the communicator state, so
			// this button toggles the link. It is disabled until SetConnectionState enables it
			// again.
			m_sConnectFailReason = string.Empty;
			tsbConnect.Enabled = false;
			m_tConnectThread = new System.Threading.Thread(new System.Threading.ThreadStart(ConnectProc));
			m_tConnectThread.Start();
		}

		/// <summary>
		/// Pairs the read-only flag with the matching background colour, so locked fields look
		/// disabled.
		/// </summary>
		internal void SetReadOnly(TextBox txt, bool readOnly)
		{
			txt.ReadOnly = readOnly;
			txt.BackColor = readOnly ? SystemColors.Control : SystemColors.Window;
		}

		/// <summary>
		/// Creates the communicator
		/// </summary>
		private void CreateCommunicator()
		{
			if (modMain.gbl_Communicator == null)
			{
				modMain.gbl_Communicator = new E4CommServer.EDUICommunicator(modMain.gbl_MapLoader, Guid.Empty.ToString());
				modMain.gbl_Communicator.CompletedJob += g_Communicator_CompletedJob;
				modMain.gbl_Communicator.CallinJob += g_Communicator_CallinJob;
				modMain.gbl_Communicator.GetSecurityKeys += g_Communicator_GetSecurityKeys;
				modMain.gbl_Communicator.JobStatusReport += g_Communicator_JobStatusReport;
				modMain.gbl_Communicator.OnCommunicatorInfoChanged += g_Communicator_OnCommunicatorInfoChanged;
				modMain.gbl_Communicator.GetDBOptionData += g_Communicator_OnGetDBOption;
				modMain.gbl_Communicator.GetEncryptionKeyData += g_Communicator_OnGetEncryptionKey;
                modMain.gbl_Communicator.SetPanelTimeFailed += g_Communicator_OnSetPanelTimeFailed;
			}
		}

		/// <summary>
		/// Runs on the connect thread. If the communicator is idle in one of the four listed states
		/// it connects, otherwise it disconnects. Cloud and IP targets force a TCP session. The
		/// communicator is initialized if needed, Connect is called, and the outcome is read from
		/// IsConnected. IsConnecting is held true while connecting and cleared at the end of every
		/// path except the early failure returns, which clear it themselves.
		/// </summary>
		private void ConnectProc()
		{
			CommonObjects.AllModems.ReadSettings();
			UpdateStatus(EDUIRes.ResourceStrings.LoadString("PANELEDIT_INITIALIZING"), 0);
			modMain.LoadDeviceMaps();
			this.CreateCommunicator();
			CommonObjects.CommunicatorSetting cs = new CommonObjects.CommunicatorSetting();
			cs.DevSessionType = EDUIConfigManager.EDUIConfig.CommunicatorSetting.DeviceType;
			cs.Guid = Guid.Empty.ToString();
			cs.SessionSettings = EDUIConfigManager.EDUIConfig.CommunicatorSetting;
			BridaFen.Enterprise.Downloader.Panels.Session.CPanelSessionSettings psSettings = GetSessionSettings();
			string propID = null;
			propID = Workflow.PropertyAliases[PROPERTY_ALIAS.ACCT_NUM, this.CurrentAccount.Panel.Type].PropID;
			if (modMain.gbl_Communicator.CommunicatorInfo.State == E4CommServer.COMMUNICATOR_STATE.STOPPED ||
				modMain.gbl_Communicator.CommunicatorInfo.State == E4CommServer.COMMUNICATOR_STATE.INITIALIZED || 
				modMain.gbl_Communicator.CommunicatorInfo.State == E4CommServer.COMMUNICATOR_STATE.PORTINITIALIZED ||
				modMain.gbl_Communicator.CommunicatorInfo.State == E4CommServer.COMMUNICATOR_STATE.PORTNOTINITIALIZED)//stopped or diconnected
			{
				modMain.gbl_Communicator.IsConnecting = true;
				if (this.connectViaCloud || CommonTools.NumeralHelper.IsIPAddress(psSettings.PhoneNumber))
				{
					if (modMain.gbl_Communicator.DeviceType != DeviceLib.DEV_TYPE.DEV_TYPE_ETHERNET || cs.DevSessionType != "DeviceLib.DevTCPSession")
					{
								cs.DevSessionType = "DeviceLib.DevTCPSession";
						modMain.gbl_Communicator.Initialize(@"SOFTWARE\BRIVIREN Enterprise\E4CommServer", cs);
					}
					if(!psSettings.PhoneNumber.Contains(":"))
					{
						// Default Port
						System.Xml.XmlNode node = Workflow.PanelDefinitions2[this.CurrentAccount.Panel.Type.ID.ToString()].PanelNamespace.Attributes["Port"];
						if (node != null)
						{
							psSettings.PhoneNumber += ":" + node.GetAttribute("value");
						}
					}
					// Cloud mode replaces the address with the configured ping server, or the
					// fixed fallback when none is set. It also clears connectViaCloud, so each
					// cloud menu click affects one connect only.
					if (this.connectViaCloud)
					{
						string url = EDUIConfig.EDUIConfig.GetSettings().PingServer;
						if(string.IsNullOrEmpty(url))
						{
							url = "cloud-relay.example:8080";
						}
						psSettings.PhoneNumber = url;
						// connectViaCloud HowToCallID 23
						psSettings.HowToCallID = 23;
						connectViaCloud = false;
					}
				}
				else if (modMain.gbl_Communicator.DeviceType == DeviceLib.DEV_TYPE.DEV_TYPE_ETHERNET)
				{
					modMain.gbl_Communicator.Initialize(@"SOFTWARE\BRIVIREN Enterprise\E4CommServer", cs);	
				}
				if (modMain.gbl_Communicator.CommunicatorInfo.State != E4CommServer.COMMUNICATOR_STATE.INITIALIZED)
				{
					UpdateStatus(EDUIRes.ResourceStrings.LoadString("PANELEDIT_INITIALIZING_MODEM"), 0);
					if (!modMain.gbl_Communicator.Initialize(@"SOFTWARE\BRIVIREN Enterprise\E4CommServer", cs))
					{
						SetConnectionState(false);
						if (modMain.gbl_Communicator != null)
						{
							modMain.gbl_Communicator.PortOpen = false;
						}
						UpdateStatus(EDUIRes.ResourceStrings.LoadString("PANELEDIT_FAILED_TO_INIT_MODEM"), 0);
						modMain.gbl_Communicator.IsConnecting = false;
						return;
					}
					else
					{
						if (modMain.gbl_Communicator.CommunicatorInfo.State == E4CommServer.COMMUNICATOR_STATE.PORTINITIALIZED)
						{
							modMain.gbl_Communicator.PortOpen = true;
						}
					}
				}
				// Checked again after initialization, because Initialize can succeed and still
				// leave a state other than INITIALIZED. The communicator's last error is then
				// added to the failure status.
				if (modMain.gbl_Communicator.CommunicatorInfo.State != E4CommServer.COMMUNICATOR_STATE.INITIALIZED)
				{
					string errorStr = "";
					if (modMain.gbl_Communicator != null)
					{
						errorStr = modMain.gbl_Communicator.GetLastError();
					}
					modMain.gbl_Communicator.IsConnecting = false;
					SetConnectionState(false);
					if (modMain.gbl_Communicator != null)
					{
						modMain.gbl_Communicator.PortOpen = false;
					}
					UpdateStatus(EDUIRes.ResourceStrings.LoadString("PANELEDIT_CONNECTION_FAILED") + " " + errorStr, 0);
					return;
				}
				UpdateStatus(EDUIRes.ResourceStrings.LoadString("PANELEDIT_CONNECTING"), 0);

				try
				{
					modMain.gbl_Communicator.Connect(psSettings, propID);
				}
				catch (Exception ex)
				{
					// An exception from Connect is shown to the user. The outcome is still decided
					// by IsConnected below.
					ShowConnectionErrorMessage(ex.Message);
				}

				if (modMain.gbl_Communicator != null && modMain.gbl_Communicator.IsConnected)
				{
					Trace.WriteLine("ConnectProc gbl_Communicator.Connect() == true");
					SetConnectionState(true);
					UpdateStatus(EDUIRes.ResourceStrings.LoadString("PANELEDIT_CONNECTED"), 0);
				}
				else
				{
					SetConnectionState(false);
					// "Completed" as a failure reason means the job ended without a link, so it is
					// reworded as the panel possibly being off-line.
					if(m_sConnectFailReason == "Completed")
					{
						m_sConnectFailReason = "Panel may be Off-line";
					}
					UpdateStatus(EDUIRes.ResourceStrings.LoadString("PANELEDIT_CONNECTION_FAILED") + " " + m_sConnectFailReason, 0);
				}
			}
			else
			{
				UpdateStatus(EDUIRes.ResourceStrings.LoadString("PANELEDIT_DISCONNECTING"), 0);
				modMain.gbl_Communicator.Disconnect();
				if (modMain.gbl_Communicator != null)
				{
					modMain.gbl_Communicator.PortOpen = false;
				}
				SetConnectionState(false);
				UpdateStatus(EDUIRes.ResourceStrings.LoadString("PANELEDIT_DISCONNECTED"), 0);
			}
			if (modMain.gbl_Communicator != null)
			{
				modMain.gbl_Communicator.IsConnecting = false;
			}
		}

		/// <summary>
		/// Uses Invoke rather than BeginInvoke, so a background caller waits until the user has
		/// closed the message box.
		/// </summary>
		private void ShowConnectionErrorMessage(string msg)
		{
			if(this.InvokeRequired)
			{
				this.Invoke(new MethodInvoker(()=> { ShowConnectionErrorMessage(msg); }));
				return;
			}
			MessageBox.Show(this, msg, Application.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Error);
		}

		/// <summary>
		/// Builds the session from the account. The dealer and downloader codes are taken from the
		/// panel's alias properties when they exist and are copied back into the account.
		/// HowToCallID starts at 2, and ConnectProc changes it for cloud connects. A null account
		/// extension is sent as "".
		/// </summary>
		private BridaFen.Enterprise.Downloader.Panels.Session.CPanelSessionSettings GetSessionSettings()
		{
			IPropertyAlias alias = null;
			string dealerCode = this.CurrentAccount.DealerCode;
			string downloaderCode = this.CurrentAccount.DownloaderCode;
			CObjectInstance prop = null;

			alias = this.Workflow.PropertyAliases[PROPERTY_ALIAS.DEALER, this.CurrentAccount.Panel.Type];
			if(alias != null)
			{
				prop = this.CurrentAccount.Panel.PanelDetails2[alias.PropID];
			}
			if (prop != null)
			{
				dealerCode = prop.StringValue;
				if (dealerCode != null)
				{
					CurrentAccount.DealerCode = dealerCode;
				}
			}
			alias = this.Workflow.PropertyAliases[PROPERTY_ALIAS.DWNLDR_CODE, this.CurrentAccount.Panel.Type];
			if(alias != null)
			{
				prop = this.CurrentAccount.Panel.PanelDetails2[alias.PropID];
			}
			if(prop != null)
			{
				downloaderCode = prop.StringValue;
				CurrentAccount.DownloaderCode = downloaderCode;
			}
			
			BridaFen.Enterprise.Downloader.Panels.Session.CPanelSessionSettings psSettings = null;
			psSettings = new BridaFen.Enterprise.Downloader.Panels.Session.CPanelSessionSettings();
			psSettings.DealerCode = dealerCode;
			psSettings.VerifyDealerCode = true;
			psSettings.HowToCallID = 2;
			psSettings.PanelAccessCode = downloaderCode;
			psSettings.PanelID.AccountExtension = CurrentAccount.AccountExtension.PanelExtensionValue ?? "";
			psSettings.PanelID.AccountNumber = CurrentAccount.AccountNumber;
			psSettings.PanelID.SerialNumber = CurrentAccount.SerialNumber;
			psSettings.PanelID.Type.ID = this.CurrentAccount.Panel.Type.ID.ToString();
			psSettings.PanelID.Type.Revision = this.CurrentAccount.Panel.Type.Revision;
			psSettings.PhoneNumber = CurrentAccount.PanelPhone;
			psSettings.RingHangRing = m_RHRValue;
			psSettings.StayOnline = true;
			psSettings.SupportedOEMCodes = new int[] { this.GetInstalledOEMCodes() };
			return psSettings;
		}

		/// <summary>
		/// Creates the COM object registered under the ProgID and releases it once its codes are
		/// read. Returns 0 when the ProgID is not registered or when any call fails. Release errors
		/// are ignored.
		/// </summary>
		protected virtual int GetInstalledOEMCodes()
		{
			//  THIS CODE GETS THE INSTALLED OEM SERVICE PROVIDERS		
			try 
			{
				Type typ = System.Type.GetTypeFromProgID("EDOEMServiceProvider.OEMServiceProviders");

				if (typ != null) 
				{
					dynamic clsOEMServiceProviders = System.Activator.CreateInstance(typ);
					int numInstalled = clsOEMServiceProviders.ProviderCount;
					if (clsOEMServiceProviders != null)
					{
						dynamic installedOEMServices = clsOEMServiceProviders.ProviderCodes;
						try
						{
							System.Runtime.InteropServices.Marshal.ReleaseComObject(clsOEMServiceProviders);
						}
						catch (System.Exception)
						{
						}
						clsOEMServiceProviders = null;
						return (int)installedOEMServices;
					}
				}

			} 
			catch (Exception e) 
			{
				Trace.WriteLine("GetInstalledOEMCodes() Error getting installed OEM service providers: " + e.Message);
			}
			return 0;
		}	

		/// <summary>
		/// Returns true at the first error variant, serializable error or negative int. Returns
		/// false for a null array.
		/// </summary>
		private bool JobDetailsHasErrors(RemotingJobServer.JobDetail[] varJobDetails)
		{
			if (varJobDetails != null)
			{
				object val = null;

				for (int i = 0; i < varJobDetails.Length; i++)
				{
					val = varJobDetails[i].value;

					if (RemotingJobServer.VariantTools.VariantIsError(val) ||
						RemotingJobServer.VariantTools.VariantIsSerializableError(val) ||
						(val is int && Convert.ToInt32(val) < 0))
					{
						return true;
					}
				}
			}

			return false;
		}

		/// <summary>
		/// Updates the status text and the job progress.
		/// </summary>
		/// <param name="status">The status<see cref="string"/></param>
		/// <param name="lJobProgress">The lJobProgress<see cref="int"/></param>
		private void UpdateStatus(string status, int lJobProgress)
		{
			UpdateStatus(status, lJobProgress, false);
		}

		/// <summary>
		/// Does nothing while the form is disposing or disposed, or before its handle exists.
		/// Otherwise it marshals to the UI thread. Abort is enabled while connecting or while
		/// progress is strictly between 0 and 100. The read and write buttons follow the progress
		/// only when enableReadWrite is set. Example: progress 1 turns read/write off and progress
		/// 0 turns it back on. Open popup grids receive the same status.
		/// </summary>
		private void UpdateStatus(string status, int lJobProgress, bool enableReadWrite)
		{
			if (this.Disposing || this.IsDisposed || !this.IsHandleCreated)
			{
				return;
			}
			// A status ending in ": Completed" writes the full stack trace to the trace output.
			if (!String.IsNullOrEmpty(status) && status.EndsWith(": Completed"))
			{
				System.Diagnostics.Trace.WriteLine(new System.Diagnostics.StackTrace(true));
			}
			if (this.InvokeRequired)
			{
				this.BeginInvoke(new Action(() => { UpdateStatus(status, lJobProgress, enableReadWrite); }));
				return;
			}

			if (status != null)
			{
				// The exact texts "Connected" and "Completed" also re-format the grid before they
				// are shown.
				switch (status)
				{
					case "Connected":
						TreeView_DeviceEditor.GridSet(treeView_DeviceEditor.Grid);
						break;
					case "Completed":
						TreeView_DeviceEditor.ReformatGrid(treeView_DeviceEditor.Grid);
						break;
				}

				tslStatus.Text = status;
			}

			// Only 0 to 100 reaches the progress bar. The -1 sent by CompletedJob leaves the bar
			// as it was.
			if (lJobProgress >= 0 & lJobProgress <= 100)
			{
				tspProgressBar.Value = lJobProgress;
			}

			if (modMain.gbl_Communicator != null && modMain.gbl_Communicator.IsConnecting)
			{
				tsbAbort.Enabled = true;
			}
			else if (lJobProgress > 0 & lJobProgress < 100)
			{
				tsbAbort.Enabled = true;
				if (enableReadWrite)
				{
					tssbReadProp.Enabled = false;
					tssbWriteProp.Enabled = false;
				}
			}
			else
			{
				tsbAbort.Enabled = false;
				if (enableReadWrite)
				{
					tssbReadProp.Enabled = true;
					tssbWriteProp.Enabled = true;
				}
			}
			

			foreach (Form frm in OwnedForms)
			{
				if (frm is PDOUI2.frmFpSpread)
				{
					bool isConnected = false;
					// Popup grids are told whether the communicator is currently connecting.
					if (modMain.gbl_Communicator != null && modMain.gbl_Communicator.IsConnecting)
					{
						isConnected = true;
					}
					(frm as PDOUI2.frmFpSpread).UpdateStatus(status, lJobProgress, enableReadWrite, isConnected);
				}
			}
			if (this.treeView_DeviceEditor != null)
			{
				var grid = treeView_DeviceEditor.Grid;
				if (grid != null && grid.CurrentCell != null)
				{
					grid.InvalidateCell(grid.CurrentCell);
				}
			}
			tslStatus.Invalidate();
			ToolStrip1.Refresh();
		}

		/// <summary>
		/// Tries four property names for the arm/disarm command in a fixed order. The button is
		/// shown and enabled only when one of them exists and the operator's rights contain "7".
		/// Passing false just hides it.
		/// </summary>
		private void SetArmDisarmFeatures(bool bEnabled)
		{
			if(bEnabled)
			{
				CObjectInstance propArmDisarm = null;

				propArmDisarm = CurrentAccount.Panel.PanelDetails2[CurrentAccount.Panel.PanelDetails2.BaseObjectName + ".C_PartitionArmDisarm"];
				if (propArmDisarm == null)
				{
					propArmDisarm = CurrentAccount.Panel.PanelDetails2[CurrentAccount.Panel.PanelDetails2.BaseObjectName + ".C_PartitionArmDisarm()"];
				}
				if (propArmDisarm == null)
				{
					propArmDisarm = CurrentAccount.Panel.PanelDetails2[CurrentAccount.Panel.PanelDetails2.BaseObjectName + ".C_ArmDisarm.ArmDisarm"];
				}
				if (propArmDisarm == null)
				{
					propArmDisarm = CurrentAccount.Panel.PanelDetails2[CurrentAccount.Panel.PanelDetails2.BaseObjectName + ".C_ArmDisarm()"];
				}

				if (propArmDisarm == null)
				{
						(treeView_DeviceEditor.Control1 as AccountInfoControl2).btnArmDisarm.Enabled = false;
						(treeView_DeviceEditor.Control1 as AccountInfoControl2).btnArmDisarm.Visible = false;
						return;
						
				}
				if (!this.Workflow.GetLoginOperator().UserRights.Contains("7"))
				{
						(treeView_DeviceEditor.Control1 as AccountInfoControl2).btnArmDisarm.Enabled = false;
						(treeView_DeviceEditor.Control1 as AccountInfoControl2).btnArmDisarm.Visible = false;
						return;
				}
				(treeView_DeviceEditor.Control1 as AccountInfoControl2).btnArmDisarm.Enabled = true;
				(treeView_DeviceEditor.Control1 as AccountInfoControl2).btnArmDisarm.Visible = true;
			}
			else
			{
				(treeView_DeviceEditor.Control1 as AccountInfoControl2).btnArmDisarm.Visible = false;
			}
		}

		/// <summary>
		/// Marshals to the UI thread and does nothing once the form is disposing. The connected
		/// state enables read/write, shows the advanced and arm/disarm features, and locks the
		/// modem settings and both combos. The disconnected state reverses this. The connect button
		/// is disabled while connecting. Otherwise it is enabled only for rights containing "5",
		/// and this method never disables it in that case.
		/// </summary>
		private void SetConnectionState(bool bConnected)
		{
			if (this.Disposing || this.IsDisposed)
			{
				return;
			}
			if (this.InvokeRequired)
			{
				this.BeginInvoke(new Action(() => { SetConnectionState(bConnected); }));
				return;
			}
			Trace.WriteLine("SetConnectionState: " + bConnected);
			if (bConnected)
			{
				tsbConnect.Text = EDUIRes.ResourceStrings.LoadString("PANELEDIT_DISCONNECT");

				// Shows "connected" only when the read buttons were still off, so a repeated call
				// does not overwrite a newer status.
				if (!tssbReadProp.Enabled)
				{
					UpdateStatus(EDUIRes.ResourceStrings.LoadString("PANELEDIT_CONNECTED"), 0);
				}
				tssbReadProp.Enabled = true;
				tssbWriteProp.Enabled = true;
				(treeView_DeviceEditor.Control1 as AccountInfoControl2).btnAdvanced.Visible = true;
				(treeView_DeviceEditor.Control1 as AccountInfoControl2).btnAdvanced.Enabled = true;
				(treeView_DeviceEditor.Control1 as AccountInfoControl2).GroupBox1.Visible = true;
				this.SetArmDisarmFeatures(true);
				tsmModemSettings.Enabled = false;
				cmbPanelType.Enabled = false;
				cmbAccountID.Enabled = false;
			}
			else
			{
				tsbConnect.Text = EDUIRes.ResourceStrings.LoadString("PANELEDIT_CONNECT");
				tssbReadProp.Enabled = false;
				tssbWriteProp.Enabled = false;
				if(treeView_DeviceEditor != null && treeView_DeviceEditor.Control1 is AccountInfoControl2)
				{
					(treeView_DeviceEditor.Control1 as AccountInfoControl2).btnAdvanced.Visible = false;
					this.SetArmDisarmFeatures(false);
					(treeView_DeviceEditor.Control1 as AccountInfoControl2).GroupBox1.Visible = false;
				}
				tsmModemSettings.Enabled = true;
				cmbPanelType.Enabled = true;
				cmbAccountID.Enabled = true;
				UpdateStatus(EDUIRes.ResourceStrings.LoadString("PANELEDIT_DISCONNECTED"), 0);
			}
			if (modMain.gbl_Communicator != null && modMain.gbl_Communicator.IsConnecting)
			{
				tsbConnect.Enabled = false;
				tsbAbort.Enabled = true;
			}
			else
			{
				if (this.Workflow.GetLoginOperator().UserRights.Contains("5"))
				{
					tsbConnect.Enabled = true;
				}
				tsbAbort.Enabled = false;
			}
		}

		/// <summary>
		/// Fires when you click Read Property/Page/Panle or Write Property/Page/Panel.  These can be performed via toolbar or right click menu.  See also: ReadWriteButtonClick
		/// </summary>
		/// <param name="type"></param>
		private void ReadWriteProperties(GETJOBTYPE type)
		{
			if (this.InvokeRequired)
			{
				this.BeginInvoke(new Action(() => { ReadWriteProperties(type); }));
				return;
			}
			if (treeView_DeviceEditor.SelectedControl == treeView_DeviceEditor.Grid || type == GETJOBTYPE.READPANEL)
				this.ReadWriteProperties(type, treeView_DeviceEditor.Grid);
		}

		/// <summary>  Fires when you click the Read or Write button under the grid (as well as when you click Read/Write Page in the context menu). </summary>
		private void ReadWriteProperties(GETJOBTYPE type, DataGridView spread)
		{
			RemotingJobServer.JobDetail[] details = null;
			if (modMain.gbl_Communicator == null)
				return;
			if (!modMain.gbl_Communicator.IsConnected)
				return;

			if (treeView_DeviceEditor.Grid == null || (treeView_DeviceEditor.ActiveControl == null) || (treeView_DeviceEditor.ActiveControl != treeView_DeviceEditor.Grid))
			{
				if (type != GETJOBTYPE.READPANEL && type != GETJOBTYPE.WRITEPANEL)
				{
					return;
				}
			}
			if (modMain.gbl_Communicator.CommunicatorInfo.State == E4CommServer.COMMUNICATOR_STATE.CALLINWAITING)
			{
				// Progress 1 with enableReadWrite disables the read and write buttons and enables
				// Abort until the job finishes.
				UpdateStatus(EDUIRes.ResourceStrings.LoadString(type.ToString()), 1, true);
				BridaFen.Enterprise.Downloader.Jobs.JobSettings jSettings = new BridaFen.Enterprise.Downloader.Jobs.JobSettings(GetSessionSettings());
				details = GetJobDetails(type, spread);
				if(details != null)
				{
					int count = details.Length;
					Trace.WriteLine("JobDetails count = " + count);
					if (count > 0)
					{
						RemotingJobServer.JobData j = new RemotingJobServer.JobData(jSettings.RawData, details);
						modMain.gbl_Communicator.DoJob(j);
					}
					else
					{
						UpdateStatus(EDUIRes.ResourceStrings.LoadString("PANELEDIT_ACTION_NOT_ALLOWED"), 0, true);
					}
				}
			}
		}

		/// <summary>  Event</summary>
		private void tssbReadProp_ButtonClick(object sender, System.EventArgs e)
		{
			this.ReadWriteProperties(GETJOBTYPE.READPROPERTY);
		}

		/// <summary>  Event </summary>
		private void tsmReadProp_Click(object sender, System.EventArgs e)
		{
			this.ReadWriteProperties(GETJOBTYPE.READPROPERTY);
		}

		/// <summary>  Event </summary>
		private void tsmReadPage_Click(object sender, System.EventArgs e)
		{
			this.ReadWriteProperties(GETJOBTYPE.READPAGE);
		}

		/// <summary>  Event </summary>
		private void tsmWriteProp_Click(object sender, System.EventArgs e)
		{
			this.ReadWriteProperties(GETJOBTYPE.WRITEPROPERTY);
		}

		/// <summary>  Event </summary>
		private void tsmWritePage_Click(object sender, System.EventArgs e)
		{
			this.ReadWriteProperties(GETJOBTYPE.WRITEPAGE);
		}

		/// <summary>  Event </summary>
		private void tssbWriteProp_ButtonClick(object sender, System.EventArgs e)
		{
			this.ReadWriteProperties(GETJOBTYPE.WRITEPROPERTY);
		}

		/// <summary>
		/// This method is fired by the PDO UI events when the read/write buttons are hit under the Grid instead of the tool strip.
		/// </summary>
		private void ReadWriteButtonClick(object sender, ReadWritePropertiesEventArgs e)
		{
			// The integer job type from the grid's event is cast to GETJOBTYPE, and that grid is
			// used instead of the tree's grid.
			this.ReadWriteProperties((GETJOBTYPE)e.JobType, e.CurrentGrid);
		}

		/// <summary>  Event </summary>
		private void tsbAbort_Click(object sender, System.EventArgs e)
		{
			if (modMain.gbl_Communicator != null)
			{
				modMain.gbl_Communicator.AbortJob();
			}
		}

		/// <summary>  Event </summary>
		private void tsmReadEntirePanel_Click(object sender, System.EventArgs e)
		{
			this.ReadWriteProperties(GETJOBTYPE.READPANEL);
		}

		/// <summary>
		/// Writes a Device element with one DeviceProperty for each simple descendant of the panel,
		/// skipping names that start with the excluded prefix. A null or empty value is written as
		/// nil="true" instead of text.
		/// </summary>
		private XmlDocument GetXmlDefaults()
		{
			List<string> excludeList = new List<string>();
			excludeList.Add("AdvisorOne.EventLogs(");
			
			XmlDocument retVal = new XmlDocument();
			retVal.AppendChild(retVal.CreateXmlDeclaration("1.0", "utf-8", null));
			XmlNode panelNode = retVal.CreateNode(XmlNodeType.Element, "Device", null);
			panelNode.SetAttribute("TypeName", this.CurrentAccount.Panel.PanelDetails2.ObjectName);
			panelNode.SetAttribute("TypeID", this.CurrentAccount.Panel.PanelDetails2.ObjectID);

			foreach (CObjectInstance obj in this.CurrentAccount.Panel.PanelDetails2.SimpleDescendents)
			{
				// Count over the exclude list keeps this a prefix test against every entry in the
				// list.
				if (excludeList.Count(item => obj.FullObjectName.StartsWith(item)) > 0)
					continue;

				XmlNode propNode = retVal.CreateNode(XmlNodeType.Element, "DeviceProperty", null);
				propNode.SetAttribute("PropName", obj.FullObjectName);
				propNode.SetAttribute("DeviceID", "");
				propNode.SetAttribute("PropID", obj.ObjectID);
				propNode.SetAttribute("PropStringID", obj.FullObjectID);
				XmlNode valNode = retVal.CreateNode(XmlNodeType.Element, "SimpleValue", null);
				valNode.SetAttribute("dataType", obj.DataType);
				if (obj.Value == null || obj.StringValue == "")
				{
				    valNode.SetAttribute("nil", "true");
				}
				else
				{
					valNode.InnerText = obj.StringValue;
				}
				propNode.AppendChild(valNode);
				panelNode.AppendChild(propNode);
			}
			retVal.AppendChild(panelNode);

			return retVal;
		}

		/// <summary>  Event </summary>
		private void tsmWriteEntirePanel_Click(object sender, System.EventArgs e)
		{
			this.ReadWriteProperties(GETJOBTYPE.WRITEPANEL);
		}

		private void tsmModemSettings_Click(object sender, System.EventArgs e)
		{
			// An open port is closed first, but only when no connection is in progress, so the
			// dialog can use the port. The settings are saved only when the dialog returns OK.
			frmMain.DetectFifoSettings();
			try
			{
				if (modMain.gbl_Communicator != null)
				{
					if (!modMain.gbl_Communicator.IsConnecting)
					{
						if (modMain.gbl_Communicator.PortOpen == true)
						{
							modMain.gbl_Communicator.PortOpen = false;
						}
					}
				}
				CommonObjects.CommunicatorSetting cs = new CommonObjects.CommunicatorSetting();
				cs.SessionSettings = EDUIConfigManager.EDUIConfig.CommunicatorSetting;
				using (E4CommServer.frmCommunicationSettings frm = new E4CommServer.frmCommunicationSettings(cs, null, modMain.gbl_Communicator, true))
				{
					if (frm.ShowDialog(this) == DialogResult.OK)
					{
						EDUIConfigManager.EDUIConfig.CommunicatorSetting = frm.CommunicatorSetting.SessionSettings;
						EDUIConfigManager.EDUIConfig.SaveSettings();
					}
				}
			}
			catch (Exception exp)
			{
				m_UIError.AddErrorToEventLog("ACCSUMMOD_ACCEDFAILD", exp.Source, exp, ErrorStatus.PROPAGATE, ErrorSkip.Btn_OK_Or_YES, DisplayButtons.OK, MessageBoxType.Warning, DefaultButton.Btn1, MessageAlignment.LEFT_ALIGN);
			}
		}

		/// <summary>
		/// Rebuilds the ring-hang-ring submenu each time it opens, after removing the old items'
		/// handlers. Unless the panel's property has a PROPER restriction, only lookup IDs of 1 or
		/// less are offered. The item matching m_RHRValue is checked.
		/// </summary>
		private void tsdbOptions_DropDownOpening(object sender, System.EventArgs e)
		{
			bool proper = false;
			string propID = null;
			CObjectInstance prop = null;
			if (this.Workflow.PropertyAliases[PROPERTY_ALIAS.RINGHANGRING, this.CurrentAccount.Panel.Type] != null)
			{
				propID = this.Workflow.PropertyAliases[PROPERTY_ALIAS.RINGHANGRING, this.CurrentAccount.Panel.Type].PropID;
				prop = this.CurrentAccount.Panel.PanelDetails2[propID];
			}
			if (prop != null && prop.Restriction.Type == RESTRICTION_TYPE.PROPER)
			{
				proper = true;
			}
			foreach (ToolStripMenuItem item in tsmRingHangRing.DropDownItems)
			{
				item.Click -= tsmRingHangRing_Click;
			}
			tsmRingHangRing.DropDownItems.Clear();
			foreach (ILookupString luRHR in Workflow.RingHangRingTypes)
			{

				// non principle code only gets RHROnly or NoRHR
				if (!proper && luRHR.ID > 1) { continue; }
				
				ToolStripMenuItem tsmi = (ToolStripMenuItem)tsmRingHangRing.DropDownItems.Add(luRHR.Name);
				tsmi.Tag = luRHR;
				if (m_RHRValue == luRHR.ID)
				{
					tsmi.Checked = true;
				}
				tsmi.Click += tsmRingHangRing_Click;
			}
		}

		private void tsmRingHangRing_Click(object sender, System.EventArgs e)
		{
			ILookupString lu = (sender as ToolStripMenuItem).Tag as ILookupString;
			if (lu != null)
			{
				m_RHRValue = lu.ID;
			}
		}

		/// <summary>
		/// Requires the CALLINWAITING state. If the dialog's details contain the dealer-code
		/// property, the dealer code's whole component root is queued as a write. Every dialog
		/// detail is then added as a write, and the dealer-code entry is replaced by NewDealerCode.
		/// Without a dealer-code entry, the dialog's details are sent unchanged. A duplicate ID
		/// makes Add throw, and the catch falls back to the dialog's details.
		/// </summary>
		private void AccountInfoCtl2_btnAdvanced_Click(object sender, System.EventArgs e)
		{
			BridaFen.Enterprise.Downloader.Panels.Session.CPanelSessionSettings psSettings = this.GetSessionSettings();
			RemotingJobServer.JobDetail[] details = null;
			if (modMain.gbl_Communicator == null || modMain.gbl_Communicator.CommunicatorInfo.State != E4CommServer.COMMUNICATOR_STATE.CALLINWAITING)
			{
				MessageBox.Show(EDUIRes.ResourceStrings.LoadString("PANELEDTCTRL_CONNECTTOPANEL"), "EDUI", MessageBoxButtons.OK, MessageBoxIcon.Information);
				return;
			}
			using (frmInteractiveAdvanced2 frm = new frmInteractiveAdvanced2(CurrentAccount, ref psSettings))
			{
				if (frm.ShowDialog(this) == DialogResult.OK)
				{
					BridaFen.Enterprise.Downloader.Jobs.JobSettings jSettings = null;
					try
					{
						jSettings = new BridaFen.Enterprise.Downloader.Jobs.JobSettings(frm.PanelSessionSettings);
						details = frm.JobDetails;
						Dictionary<string,tempJobDetail> jobDetails = new Dictionary<string,tempJobDetail>();
						foreach(RemotingJobServer.JobDetail j in details)
						{
							if (j.id == this.Workflow.PropertyAliases[PROPERTY_ALIAS.DEALER, this.CurrentAccount.Panel.Type].PropID)
							{
								CObjectInstance complexDealerCode = this.CurrentAccount.Panel.PanelDetails2[j.id].ComponentRoot;
								AddDetails(ref jobDetails, true, complexDealerCode, false);
								break;
							}
						}
						if(jobDetails.Count > 0)
						{
							foreach (RemotingJobServer.JobDetail j in details)
							{
								tempJobDetail detail = new tempJobDetail();
								detail.FullObjectID = j.id;
								detail.Action = RemotingJobServer.PROPERTYACTION.SET;
								detail.Value = j.value;
								if (detail.FullObjectID == this.Workflow.PropertyAliases[PROPERTY_ALIAS.DEALER, this.CurrentAccount.Panel.Type].PropID)
								{
									detail.Value = frm.PanelSessionSettings.NewDealerCode;
									jobDetails.Remove(detail.FullObjectID);
									jobDetails.Add(detail.FullObjectID, detail);
								}
								else
								{
									jobDetails.Add(detail.FullObjectID, detail);
								}
							}
						}
						if (jobDetails.Count > 0)
						{
							details = null;
							details = this.GetSafeArrayFromDetails(jobDetails, RemotingJobServer.PROPERTYACTION.SET);
						}
					}
					catch (Exception ex)
					{
						Trace.WriteLine(ex.Message);
						details = frm.JobDetails;
					}
					if (details != null && details.Length > 0)
					{
						RemotingJobServer.JobData j = new RemotingJobServer.JobData(jSettings.RawData, details);
						UpdateStatus("", 1, true);
						modMain.gbl_Communicator.DoJob(j);
					}
					else
					{
						UpdateStatus(EDUIRes.ResourceStrings.LoadString("PANELEDIT_ACTION_NOT_ALLOWED"), 0, true);
					}
				}
			}
		}

		#region Sessions


		/// <summary>
		/// Requires the CALLINWAITING state and looks up the arm/disarm property under the same
		/// four names as SetArmDisarmFeatures. The values chosen in the dialog are copied into the
		/// panel details and sent as writes. The dialog is disposed whatever the user chose.
		/// </summary>
		private void AccountInfoCtl2_btnArmDisarm_Click(object sender, System.EventArgs e)
		{
			if (modMain.gbl_Communicator == null || modMain.gbl_Communicator.CommunicatorInfo.State != E4CommServer.COMMUNICATOR_STATE.CALLINWAITING)
			{
				MessageBox.Show(EDUIRes.ResourceStrings.LoadString("PANELEDTCTRL_CONNECTTOPANEL"), "EDUI", MessageBoxButtons.OK, MessageBoxIcon.Information);
				return;
			}
			CObjectInstance propArmDisarm = null;

			propArmDisarm = CurrentAccount.Panel.PanelDetails2[CurrentAccount.Panel.PanelDetails2.BaseObjectName + ".C_PartitionArmDisarm"];
			if (propArmDisarm == null)
			{
				propArmDisarm = CurrentAccount.Panel.PanelDetails2[CurrentAccount.Panel.PanelDetails2.BaseObjectName + ".C_PartitionArmDisarm()"];
			}
			if (propArmDisarm == null)
			{
				propArmDisarm = CurrentAccount.Panel.PanelDetails2[CurrentAccount.Panel.PanelDetails2.BaseObjectName + ".C_ArmDisarm.ArmDisarm"];
			}
			if (propArmDisarm == null)
			{
				propArmDisarm = CurrentAccount.Panel.PanelDetails2[CurrentAccount.Panel.PanelDetails2.BaseObjectName + ".C_ArmDisarm()"];
			}
			if (propArmDisarm != null)
			{
				frmArmDisarm2 frm = null;
				frm = new frmArmDisarm2(CurrentAccount.Panel, true);
				if (frm.ShowDialog(this) == DialogResult.OK)
				{
					BridaFen.Enterprise.Downloader.Jobs.JobSettings jSettings = new BridaFen.Enterprise.Downloader.Jobs.JobSettings(GetSessionSettings());

					RemotingJobServer.JobDetail[] details = null;
					Dictionary<string, tempJobDetail> jobDetails = new Dictionary<string, tempJobDetail>();
					foreach (CObjectInstance obj in frm.ArmDisarm)
					{
						if (obj != null)
						{
							this.AddDetails(ref jobDetails, true, obj, false);
							CurrentAccount.Panel.PanelDetails2[obj.FullObjectID].Value = obj.Value;
						}
					}
					details = this.GetSafeArrayFromDetails(jobDetails);
					if (details != null && details.Length > 0)
					{
						RemotingJobServer.JobData j = new RemotingJobServer.JobData(jSettings.RawData, details);
						UpdateStatus("", 1, true);
						modMain.gbl_Communicator.DoJob(j);
					}
					else
					{
						UpdateStatus(EDUIRes.ResourceStrings.LoadString("PANELEDIT_ACTION_NOT_ALLOWED"), 0, true);
					}
				}
				frm.Dispose();
				frm = null;
			}
		}
		#endregion

		/// <summary>
		/// An error while arming the accept is only traced. No callback follows then, so incoming
		/// connections stop until the listener is restarted.
		/// </summary>
		private void BeginAcceptClient()
		{
			try
			{
				m_TcpListener.BeginAcceptTcpClient(new AsyncCallback(OnAcceptClient), m_TcpListener);
			}
			catch(Exception ex)
			{
				Trace.WriteLine(ex.ToString());
			}
		}

		/// <summary>
		/// Called by the listener's asynchronous accept. It returns without re-arming once the
		/// listener has stopped. When no connection is up, the client is taken, a TCP call-in
		/// communicator is set up on it and HandleConnection is run, after which the form's state
		/// is updated. When a connection is already up, the client is not taken and only the next
		/// accept is armed. Re-arming stops once the form is disposing.
		/// </summary>
		private void OnAcceptClient(IAsyncResult ar)
		{
			try
			{
				Trace.WriteLine("OnAcceptClient()  Connection started...");
				if (m_TcpListener == null || !m_TcpListener.IsListening)
				{
					return;
				}
				if (modMain.gbl_Communicator == null || !modMain.gbl_Communicator.IsConnected)
				{
					TcpClient tcpClient = m_TcpListener.EndAcceptTcpClient(ar);
					
					modMain.LoadDeviceMaps();
					CreateCommunicator();
					CommonObjects.CommunicatorSetting cs = new CommonObjects.CommunicatorSetting();
					cs.DevSessionType = "DeviceLib.DevTCPSession";
					cs.Guid = Guid.Empty.ToString();
					cs.AllowCallin = true;
					cs.SessionSettings = EDUIConfigManager.EDUIConfig.CommunicatorSetting;
					// Marks the port as already open and skips server initialization, since the
					// TCP client already exists.
					cs.SessionSettings.PortStateIsOpen = true;
					cs.SessionSettings.InitCommServer = false;
					BridaFen.Enterprise.Downloader.Panels.Session.CPanelSessionSettings psSettings = GetSessionSettings();
					modMain.gbl_Communicator.Initialize(@"SOFTWARE\BRIVIREN Enterprise\E4CommServer", cs, tcpClient);
					UpdateStatus(EDUIRes.ResourceStrings.LoadString("PANELEDIT_CONNECTING"), 0);
					modMain.gbl_Communicator.IsConnecting = true;

					try
					{
						modMain.gbl_Communicator.HandleConnection();
					}
					catch (Exception ex)
					{
						ShowConnectionErrorMessage(ex.Message);
					}

					if (modMain.gbl_Communicator.IsConnected)
					{							
						SetConnectionState(true);
						UpdateStatus(EDUIRes.ResourceStrings.LoadString("PANELEDIT_CONNECTED"), 0);
					}
					else
					{
						SetConnectionState(false);
						UpdateStatus(EDUIRes.ResourceStrings.LoadString("PANELEDIT_CONNECTION_FAILED") + " " + m_sConnectFailReason, 0);
					}
					if (modMain.gbl_Communicator != null)
					{
						modMain.gbl_Communicator.IsConnecting = false;
					}
					Trace.WriteLine("OnAcceptClient()  Connection Handled...");
				}
			}
			catch (Exception ex)
			{
				Trace.WriteLine(ex.ToString());
				if (modMain.gbl_Communicator != null)
				{
					modMain.gbl_Communicator.IsConnecting = false;
				}
			}
			if (this.Disposing || this.IsDisposed)
			{
				return;
			}
			this.BeginAcceptClient();
		}
		
		/// <summary>
		/// Stops the listener when it is running. Otherwise the port dialog opens, and on OK the
		/// port is saved and a new listener is started and armed on it.
		/// </summary>
		private void tcpServerToolStripMenuItem_Click(object sender, System.EventArgs e)
		{
			try
			{
				if (m_TcpListener != null && m_TcpListener.IsListening)
				{
					m_TcpListener.Stop();
					tcpServerToolStripMenuItem.Image = global::EDUI.Properties.Resources.StopHS;
					tcpServerToolStripMenuItem.Text = "Tcp Server (Stopped)";
				}
				else
				{
					CommonObjects.TcpListenerSettings sett = new CommonObjects.TcpListenerSettings();
					sett.IsServerRunning = false;
					sett.PortNumber = EDUIConfigManager.EDUIConfig.TcpListeningPort.ToString();
					using (E4CommServer.frmTcpServerSettings frm = new E4CommServer.frmTcpServerSettings(sett, true))
					{
						if (frm.ShowDialog(this) == DialogResult.OK)
						{
							EDUIConfigManager.EDUIConfig.TcpListeningPort = Convert.ToInt32(frm.TCPIPListenerPort.PortNumber);
							EDUIConfigManager.EDUIConfig.SaveSettings();
							
							m_TcpListener = new TcpListenerEx(IPAddress.Any, EDUIConfigManager.EDUIConfig.TcpListeningPort);
							m_TcpListener.Start();
							BeginAcceptClient();
							tcpServerToolStripMenuItem.Image = global::EDUI.Properties.Resources.RunningHS;
							tcpServerToolStripMenuItem.Text = string.Format("Tcp Server (Running)", EDUIConfigManager.EDUIConfig.TcpListeningPort);
							Trace.WriteLine(string.Format("Listening for incoming connections on port {0}", EDUIConfigManager.EDUIConfig.TcpListeningPort));
						}
					}
				}
			}
			catch (Exception ex)
			{
				m_UIError.DisplayMessageOnly(ex, DisplayButtons.OK, MessageBoxType.Error, DefaultButton.Btn1);
			}
		}
		#endregion

		/// <summary>
		/// One-shot flag set by the cloud menu item and cleared in ConnectProc once the cloud
		/// address has been applied.
		/// </summary>
		private bool connectViaCloud = false;
		private void connectViaCloudToolStripMenuItem_Click(object sender, EventArgs e)
		{
			// A cloud connect needs a serial number and a positive "CloudRegistered" option. After
			// both checks it takes the normal connect path with the flag set.
			if(string.IsNullOrEmpty(CurrentAccount.SerialNumber))
			{
				MessageBox.Show(this, "Please enter a serial number to connect using the cloud server.", "Serial number required", MessageBoxButtons.OK, MessageBoxIcon.Warning);
				return;
			}
			int registered = 0;
			int.TryParse(this.Workflow.GetDBOption("CloudRegistered"), out registered);
			if(registered <= 0)
			{
				MessageBox.Show(this, "You must be registered with the cloud servers first.", "Not registered", MessageBoxButtons.OK, MessageBoxIcon.Information);
				return;
			}
			connectViaCloud = true;
			tsbConnect_Click(sender, e);
		}

		/// <summary>
		/// Adds IsListening to TcpListener. Start and Stop hide the base methods with new, so the
		/// flag follows only calls made through a TcpListenerEx reference.
		/// </summary>
		private class TcpListenerEx : TcpListener
		{
			public TcpListenerEx(IPEndPoint localEP) : base(localEP)
			{
			}

			public TcpListenerEx(IPAddress localaddr, int port) : base(localaddr, port)
			{
			}

			public bool IsListening
			{
				get;
				private set;
			}

			public new void Start()
			{
				base.Start();
				IsListening = true;
			}

			public new void Stop()
			{
				// The flag is cleared before the socket closes, so the accept callback raised by
				// the close already sees false.
				IsListening = false;
				base.Stop();
			}
		}
	}
}
