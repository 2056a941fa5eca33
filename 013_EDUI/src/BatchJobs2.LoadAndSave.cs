/*
 * Loads and saves the batch jobs screen. On load, the control sets its captions, fills the panel
 * type list, may preselect a panel type passed from the account summary, and in batch import mode
 * adds one grid column per import field and pins the folder. LoadAccountsDataOntoGrid fills the
 * account grid from objAccounts, filtering by job status, the selected panel type and, when import
 * data exists, by m_objValidAcnts and a matching import row. It then reloads objJobs through
 * RefreshJobs. PrepareJob fills CurrentJob from one account and the stored options, picks the call
 * method and starting status, and hands the job to SaveJobToDB to add or change it. On dispose the
 * control detaches its handlers, clears cached panel detail collections, and forces a garbage
 * collection only when something was released.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using PanelDefinition2;
using EDUIWorkflowInterfaces;
using EDUIConfig;
using MelraRio;


namespace EDUI
{
	public partial class BatchJobs2 : UserControl
	{
        /// <summary>
        /// Load handler. LoadPaneltypes must fill tsCboPanelType before the preselection loop below
        /// walks its items. Any exception is shown in a message box and not rethrown, so the
        /// control still appears if loading partly fails.
        /// </summary>
        private void frmAccounts_Load(System.Object sender, System.EventArgs e)
        {
            try
            {
                this.SetCaptionText();
                this.LoadPaneltypes();
                this.MakeControlsEditable(false);
                this.SetGridColor();
                this.dgvAccounts.Rows.Clear();
                this.dgvAccounts.Enabled = true;

                // When opened from the account summary, this selects the first panel type whose
                // BaseObjectID equals m_DefaultPanelTypeIDFromAcntSum. i counts items in the
                // combo's sorted order, and both branches advance it once per item. For example, a
                // match on the third item gives SelectedIndex 2. With no match, nothing is
                // selected.
                if (this.m_blnLoadFromAcntSum && this.objAccounts != null)
                {
                    object objPanel = null;
                    int i = 0;

                    foreach (object objPanel_loopVariable in this.tsCboPanelType.Items)
                    {
                        objPanel = objPanel_loopVariable;

                        // Items whose string form is "AdvisorOne" take a separate branch. In
                        // effect it does the same thing: skip on mismatch, select and stop on a
                        // match.
                        if (objPanel.ToString() == "AdvisorOne")
                        {
                            if (((CDeviceDefinition)objPanel).BaseObjectID != this.m_DefaultPanelTypeIDFromAcntSum)
                            {
                                i += 1;
                                continue;
                            }
                            else
                            {
                                this.tsCboPanelType.SelectedIndex = i;
                                break;
                            }
                        }
                        else
                        {
                            if (((CDeviceDefinition)objPanel).BaseObjectID == this.m_DefaultPanelTypeIDFromAcntSum)
                            {
                                this.tsCboPanelType.SelectedIndex = i;
                                break;
                            }
                        }
                        i += 1;
                    }
                }
                // In batch import mode the panel type is looked up in m_Workflow.PanelDefinitions,
                // keyed by m_intPanelType as a string. The import columns are added before that
                // type is selected.
                if (this.m_blnIsBatchImport)
                {
                    CDeviceDefinition objPanelType = (CDeviceDefinition)(m_Workflow.PanelDefinitions)[m_intPanelType.ToString()];
                    this.AddSelectedImportFieldstoAccounts();
                    this.tsCboPanelType.SelectedItem = objPanelType;
                    // The folder combo is reduced to m_AccountFolder alone only when that folder
                    // is real: not null, ID not -1, and name not null.
                    if (m_AccountFolder != null && m_AccountFolder.ID != -1 && m_AccountFolder.Name != null)
                    {
                        tsCboSelectFolder.Items.Clear();
                        tsCboSelectFolder.Items.Add(m_AccountFolder);
                        tsCboSelectFolder.ComboBox.DisplayMember = this.CONST_DISPLAYITEM_NAME;
                        tsCboSelectFolder.SelectedItem = m_AccountFolder;
                    }
                }
                // PrepareJob treats m_CallType 1 as a download and any other value as a phone or
                // IP call.
                this.CallType = 2;
            }
            catch (Exception ex)
            {
                MessageBox.Show(EDUIRes.ResourceStrings.LoadString("BATCHJOBS_ERROR_IN_BATCHPROCESS") + "  " + ex.Message, EDUIRes.ResourceStrings.LoadString("BATCH_JOBSTAB"));
            }

        }

        /// <summary>
        /// Sets localized captions and headers. dgvAccounts must have at least seven columns (0 to
        /// 6) and dgvPropOptions at least three. LoadAccountsDataOntoGrid fills the same positions:
        /// 0 select, 1 account, 2 extension value, 3 panel type, 4 phone, 5 status, 6 folder.
        /// </summary>
        private void SetCaptionText()
        {
            tslblpaneltype.Text = EDUIRes.ResourceStrings.LoadString("BATCH_IMPORT_SELECTPANELTYPE");
            tslblselectfolder.Text = EDUIRes.ResourceStrings.LoadString("BATCH_IMPORT_FILTERBYFOLDER");
            tslblJobStatus.Text = EDUIRes.ResourceStrings.LoadString("BATCH_IMPORT_JOBSTATUS");
            tslbljobtemplate.Text = EDUIRes.ResourceStrings.LoadString("BATCH_IMPORT_SELECTJOBTEMPLATE");
            tsblblselectpaneltemplate.Text = EDUIRes.ResourceStrings.LoadString("BATCH_IMPORT_SELECTPANELTEMPLATE");
            btnJobOptions.Text = EDUIRes.ResourceStrings.LoadString("FRMJOBSETTING_JBOPTN");
            tsbSearch.Text = EDUIRes.ResourceStrings.LoadString("724");
            tsbClose.Text = EDUIRes.ResourceStrings.LoadString("625");
            tsbRun.Text = EDUIRes.ResourceStrings.LoadString("BATCHJOB_RUNJOBS");
            tsbRefresh.Text = EDUIRes.ResourceStrings.LoadString("BATCHJOB_REFRESH");
            tsbCancel.Text = EDUIRes.ResourceStrings.LoadString("BATCHJOB_CANCELPROCESSTITLE");
            tsbUpdateOnly.Text = EDUIRes.ResourceStrings.LoadString("BATCH_UPDATE_TEXT");
            tsbUpdateOnly.ToolTipText = EDUIRes.ResourceStrings.LoadString("BATCH_UPDATE_TOOLTIP");
            this.dgvAccounts.Columns[0].HeaderText = EDUIRes.ResourceStrings.LoadString("BATCHJOBS_DOJOBS");
            this.dgvAccounts.Columns[1].HeaderText = EDUIRes.ResourceStrings.LoadString("800");
            this.dgvAccounts.Columns[3].HeaderText = EDUIRes.ResourceStrings.LoadString("BATCHJOBS_PANELTYPE");
            this.dgvAccounts.Columns[4].HeaderText = EDUIRes.ResourceStrings.LoadString("BATCHJOB_PHONENUMBER");
            this.dgvAccounts.Columns[2].HeaderText = EDUIRes.ResourceStrings.LoadString("BATCH_JOB_MAPVAL");
            this.dgvAccounts.Columns[5].HeaderText = EDUIRes.ResourceStrings.LoadString("BATCHJOB_STATUSOFJOB");
            this.dgvAccounts.Columns[6].HeaderText = EDUIRes.ResourceStrings.LoadString("BATCHJOB_FOLDER");
            tsbRingHangRing.Text = EDUIRes.ResourceStrings.LoadString("BATCH_JOB_RHR");
            tsbSelectAllAcc.Text = EDUIRes.ResourceStrings.LoadString("BATCH_JOB_SELECTALL");
            tsbSelectNoneAcc.Text = EDUIRes.ResourceStrings.LoadString("BATCH_JOB_SELECTNONE");
            tsbSelectAllProp.Text = EDUIRes.ResourceStrings.LoadString("BATCH_JOB_SELECTALL");
            tsbSelectNoneProp.Text = EDUIRes.ResourceStrings.LoadString("BATCH_JOB_SELECTNONE");
            tsbtnSelectedPath.Text = EDUIRes.ResourceStrings.LoadString("BATCH_JOB_SELECT_IMPORTFILE");
            tsbHelp.Text = EDUIRes.ResourceStrings.LoadString("BATCH_JOB_HELP");
            tsbViewLog.Text = EDUIRes.ResourceStrings.LoadString("BATCH_JOB_VIEWLOGDETAILS");
            dgvPropOptions.Columns[0].HeaderText = EDUIRes.ResourceStrings.LoadString("BATCHJOBGRD_SELECT");
            dgvPropOptions.Columns[1].HeaderText = EDUIRes.ResourceStrings.LoadString("BATCHJOBGRD_PROPNAME");
            dgvPropOptions.Columns[2].HeaderText = EDUIRes.ResourceStrings.LoadString("BATCHJOBGRD_VALUE");
        }

		/// <summary>
		/// Builds CurrentJob for one account and saves it. It returns true only when SaveJobToDB
		/// succeeds. It returns false when the job has no details, when the save fails, or when any
		/// step throws. objAccountDetails is passed by ref so a newly assigned job ID reaches the
		/// caller's account.
		/// </summary>
		private bool PrepareJob(ref __UIWorkFlow.CPanelAccount objAccountDetails)
		{
			bool functionReturnValue = false;
			try {
				this.CurrentJob.AllowEarlyCallin = false;
				this.CurrentJob.CommServerName = EDUIRes.ResourceStrings.LoadString("MSG_NOT_AVAILABLE");
				this.CurrentJob.DoHangupRedial = this.m_RHRValue;
                this.CurrentJob.EnableDiffTracking = this.m_EnableDiffTracking;
				this.CurrentJob.JOBServerName = EDUIRes.ResourceStrings.LoadString("MSG_NOT_AVAILABLE");
				this.CurrentJob.ID = objAccountDetails.JobID;
				this.CurrentJob.Panel = objAccountDetails.Panel;
				this.CurrentJob.PanelPhone = objAccountDetails.PanelPhone;
				this.CurrentJob.UseUnassignedCommChannel = this.m_UseUnassigned;
				// This runs after ID, Panel and PanelPhone are set on the job. Later the job is
				// saved only if CurrentJob.Details is not empty.
				this.RetrieveJobDetails(objAccountDetails);
				this.CurrentJob.SetCurrentTime = this.m_SetPanelTime;
				this.CurrentJob.TimeOffset = this.m_TimeOfDayOffset;
				this.CurrentJob.StartTime = this.m_Start;
				this.CurrentJob.StopTime = this.m_Stop;
				// The job owner is the user name of the operator currently logged in to the
				// workflow.
				this.CurrentJob.Owner = this.m_Workflow.GetLoginOperator().UserName;
				this.CurrentJob.OEMState = 0;
                this.CurrentJob.StayOnLine =  false;
                if (this.m_CallType == 1) {
					this.CurrentJob.HowToCallID = EDUIWorkflowInterfaces.HowToCall.Download;
				} else {
					// The phone string might hold an IP address; if it does, call over IP instead of a phone call.
                    if (this.CurrentJob.PanelPhone.LastIndexOf(":")>0 | this.CurrentJob.PanelPhone.LastIndexOf(".")>0) 
                    {
									this.CurrentJob.HowToCallID = EDUIWorkflowInterfaces.HowToCall.IpCall;
					}
					else {
					this.CurrentJob.HowToCallID = EDUIWorkflowInterfaces.HowToCall.Call;
					}

                    //do not allow IP call if TCP port is missing
                    if (this.CurrentJob.HowToCallID == EDUIWorkflowInterfaces.HowToCall.IpCall && !this.ValidateIPAddress(this.CurrentJob.PanelPhone)) {
                        // This ArgumentException is caught by the handler below, so PrepareJob
                        // logs it and returns false instead of saving.
                        throw new ArgumentException(EDUIRes.ResourceStrings.LoadString("FRMJOBSETTING_TCP_PORT_MISSING"));
                    }
				}
				// Stamps the job with the current local time through the Visual Basic DateAndTime
				// helper.
				this.CurrentJob.LastPanelContactDate = Microsoft.VisualBasic.DateAndTime.Now;
                // The starting status comes from PanelSecurity. New number with extension ID below
                // 0 gives ACCT_NUM_CHG_STARTED (ID 31). New number with extension ID 0 or more
                // gives ACCT_NUM_CHG_EXTENDED_STARTED (33). No number with extension ID 0 or more
                // gives EXTENDED_CHG_STARTED (32). Anything else gives STARTED. Statuses are
                // looked up by the enum's integer value as a string key.
                if (this.CurrentJob.PanelSecurity != null) {
					if (((__UIWorkFlow.CPanelSecurity)this.CurrentJob.PanelSecurity).NewAccountNumber != null & ((__UIWorkFlow.CPanelSecurity)this.CurrentJob.PanelSecurity).NewAccountExtensionID < 0) {
						this.CurrentJob.Status = this.m_Workflow.JobStatuses[System.Convert.ToInt32(EDUIWorkflowInterfaces.JOBSTATUS.ACCT_NUM_CHG_STARTED).ToString()];
                        // The ID is written onto the status object returned from
                        // m_Workflow.JobStatuses.
                        this.CurrentJob.Status.ID = 31;
                    } else if (((__UIWorkFlow.CPanelSecurity)this.CurrentJob.PanelSecurity).NewAccountNumber != null & ((__UIWorkFlow.CPanelSecurity)this.CurrentJob.PanelSecurity).NewAccountExtensionID > -1) {
						this.CurrentJob.Status = this.m_Workflow.JobStatuses[System.Convert.ToInt32(EDUIWorkflowInterfaces.JOBSTATUS.ACCT_NUM_CHG_EXTENDED_STARTED).ToString()];
                        this.CurrentJob.Status.ID = 33;
                    } else if (((__UIWorkFlow.CPanelSecurity)this.CurrentJob.PanelSecurity).NewAccountNumber == null & ((__UIWorkFlow.CPanelSecurity)this.CurrentJob.PanelSecurity).NewAccountExtensionID > -1) {
						this.CurrentJob.Status = this.m_Workflow.JobStatuses[System.Convert.ToInt32(EDUIWorkflowInterfaces.JOBSTATUS.EXTENDED_CHG_STARTED).ToString()];
                        this.CurrentJob.Status.ID = 32;
                    } else {
						this.CurrentJob.Status = this.m_Workflow.JobStatuses[System.Convert.ToInt32(EDUIWorkflowInterfaces.JOBSTATUS.STARTED).ToString()];
                    }
				} else {
					this.CurrentJob.Status = this.m_Workflow.JobStatuses[System.Convert.ToInt32(EDUIWorkflowInterfaces.JOBSTATUS.STARTED).ToString()];
				}
				// A job with zero details is not saved, and the method returns false.
				if (this.CurrentJob.Details.Count > 0) {
					functionReturnValue = this.SaveJobToDB(this.CurrentJob, ref objAccountDetails);
				}
			} catch (System.Exception exp) {
				// Every exception is recorded in the event log as fatal before the import log is
				// considered.
				new __UIError.CError().AddErrorToEventLog("PrepareJob", exp, EDUIWorkflowInterfaces.ErrorStatus.Fatal, EDUIWorkflowInterfaces.ErrorSkip.btnNone);
				// Batch Job
                if (this.m_LogImportData != null) {
                    // This path runs only during a batch import that has a log. It records the
                    // account as extension plus number, flags that log details exist, and resets
                    // the progress bar to 0.
                    this.m_LogImportData.WriteImportLog("PREPAREJOB", "Account: " + objAccountDetails.AccountExtension.Extension + objAccountDetails.AccountNumber + "     ", EDUIRes.ResourceStrings.LoadString("BATCHJOBS_UNEXPECTEDERROR") + ": " + exp.ToString());
                    this.m_blnLogIndicator = true;
                    this.SetProgressInfo(EDUIRes.ResourceStrings.LoadString("BATCH_JOB_VIEWLOGDETAILS"));
                    this.SetProgressBar(0);
				// Batch Job end
				    functionReturnValue = false;
                }
			}
			return functionReturnValue;

		}

        /// <summary>
        /// Adds or updates objJob depending on IsNewJob. For a new job, the ID from AddJob is
        /// accepted only when above 0; it is copied to the job and, through ref, to the account,
        /// and true is returned. An ID of 0 or less returns false. For an existing job, the result
        /// of ChangeJob decides the return value.
        /// </summary>
        private bool SaveJobToDB(EDUIWorkflowInterfaces.IJob objJob, ref __UIWorkFlow.CPanelAccount objAcnt)
        {

            int intJobID = 0;
            if (objJob.Panel.PanelDetails2 == null)
            {
                // Panel details are created on demand from the panel type ID, so the workflow
                // always receives a job whose panel has PanelDetails2.
                objJob.Panel.PanelDetails2 = __UIWorkFlow.__UIWorkFlow.Instance.CreatePanelDetails2(objJob.Panel.Type.ID.ToString());
            }
            if (this.IsNewJob)
            {
                intJobID = this.m_Workflow.AddJob(objJob);
                // The comm server check runs only while lintCurrentJobNumber is below 2. On a new
                // job it runs before the returned ID is checked.
                if (this.lintCurrentJobNumber < 2)//Batch Job
                {
                    this.m_Workflow.CheckJobForAvailableCommServers(objJob);
                }
                if (intJobID > 0)
                {
                    objJob.ID = intJobID;
                    objAcnt.JobID = intJobID;
                    return true;
                }
            }
            else
            {
                if (this.m_Workflow.ChangeJob(objJob))
                {
                    if (this.lintCurrentJobNumber < 2)
                    {
                        this.m_Workflow.CheckJobForAvailableCommServers(objJob);
                    }

                    return true;
                }
            }
            return false;
        }

		/// <summary>
		/// Returns the first template whose Name equals CellText exactly, with case-sensitive
		/// string equality. It returns null when nothing matches or the collection is empty.
		/// </summary>
		private EDUIWorkflowInterfaces.IJobTemplate GetSelectedJobTemplate(string CellText, EDUIWorkflowInterfaces.IJobTemplates JobTemplates)
		{
			EDUIWorkflowInterfaces.IJobTemplate objTemplate = null;
			foreach (EDUIWorkflowInterfaces.IJobTemplate objTemplate_loopVariable in JobTemplates) {
				objTemplate = objTemplate_loopVariable;
				if (objTemplate.Name == CellText) {
					return objTemplate;
				}
			}
			return null;
		}

        /// <summary>
        /// Dispose handler. Handlers are removed first, then each cached structure is cleared and
        /// dropped. Every branch that releases something sets blnDisposeFlag, and that flag alone
        /// decides whether a collection is forced.
        /// </summary>
        private void BatchJobs_Disposed(object sender, EventArgs e)
        {
            bool blnDisposeFlag = false;
            this.RemoveAllEventHandlers();
            
            // A template without a Panel is just dropped. With a Panel, its Details2 collections
            // are cleared before PanelDetails2 and Panel are set to null, because Details2 is read
            // through the Panel.
            if (m_defTemplate != null)
            {
                //devices
                if (this.m_defTemplate != null && this.m_defTemplate.Panel != null)
				{
					this.m_defTemplate.Panel.Details2.Children.Clear();
					this.m_defTemplate.Panel.Details2.ObjectGroups.Clear();
					this.m_defTemplate.Panel.Details2.Descendents.Clear();
					this.m_defTemplate.Panel.Details2.SimpleDescendents.Clear();
					this.m_defTemplate.Panel.Details2.ComplexDescendents.Clear();
					this.m_defTemplate.Panel.Details2.DynamicChildren.Clear();
					this.m_defTemplate.Panel.Details2.SubDevices.Clear();
					this.m_defTemplate.Panel.PanelDetails2 = null;
					this.m_defTemplate.Panel = null;
					this.m_defTemplate = null;
					blnDisposeFlag = true;
				}
                else
				{
					this.m_defTemplate = null;
					blnDisposeFlag = true;
				}
            }

            //panel details
            if (this.iPanelDetails != null)
			{
				this.iPanelDetails.Children.Clear();
				this.iPanelDetails.ObjectGroups.Clear();
				this.iPanelDetails.Descendents.Clear();
				this.iPanelDetails.SimpleDescendents.Clear();
				this.iPanelDetails.ComplexDescendents.Clear();
				this.iPanelDetails.DynamicChildren.Clear();
				this.iPanelDetails.SubDevices.Clear();
				this.iPanelDetails = null;
				blnDisposeFlag = true;
			}
            if (this.iPanelTemplateDetails != null)
			{
				this.iPanelTemplateDetails.Children.Clear();
				this.iPanelTemplateDetails.ObjectGroups.Clear();
				this.iPanelTemplateDetails.Descendents.Clear();
				this.iPanelTemplateDetails.SimpleDescendents.Clear();
				this.iPanelTemplateDetails.ComplexDescendents.Clear();
				this.iPanelTemplateDetails.DynamicChildren.Clear();
				this.iPanelTemplateDetails.SubDevices.Clear();
				this.iPanelTemplateDetails = null;
				blnDisposeFlag = true;
			}

            //jobs
            if (this.m_Job != null && this.m_Job.Details != null)
			{
				this.m_Job.Details.Clear();
				blnDisposeFlag = true;
			}

            // Asks the workflow singleton to release its master panel details. A true result
            // counts as something freed.
            if (__UIWorkFlow.__UIWorkFlow.Instance.ReleasMasterPanelDetails())
			{
				blnDisposeFlag = true;
			}
            
            if (blnDisposeFlag)
            {
                // A full collection is forced only when this handler released at least one
                // structure.
                System.GC.Collect();
            }
        }

        /// <summary>
        /// Detaches BatchJobsMod.ctlBatchJobs2Events from both CloseControl and OpenSearch. For
        /// standard events, removing a delegate that was never added has no effect.
        /// </summary>
        private void RemoveAllEventHandlers()
        {
            CloseControl -= BatchJobsMod.ctlBatchJobs2Events;
            OpenSearch -= BatchJobsMod.ctlBatchJobs2Events;
        }

		/// <summary>
		/// Rebuilds the import columns. Grid columns from index 7 onward are removed, then one
		/// read-only text column is added per import field, skipping import column 0. Grid column
		/// 6+j therefore holds import column j. A blank entry followed by the same field names
		/// fills a new combo column for dgvPropOptions.
		/// </summary>
		private void AddSelectedImportFieldstoAccounts()
		{
			System.Windows.Forms.DataGridViewComboBoxColumn cBoxColumn = new DataGridViewComboBoxColumn();
			cBoxColumn.Name = EDUIRes.ResourceStrings.LoadString("BATCH_IMPORT_DATAOPTION");
			cBoxColumn.HeaderText = EDUIRes.ResourceStrings.LoadString("BATCH_IMPORT_DATAOPTION");
			cBoxColumn.Items.Add("");
			cBoxColumn.Width = 175;
			// Index 7 is removed Count-7 times. With 10 columns, k runs 7, 8, 9, three removals of
			// index 7 leave columns 0 to 6.
			if ((this.dgvAccounts.Columns.Count > 7)) {
				int loopTo = this.dgvAccounts.Columns.Count;
				for (int k = 7; k <= loopTo - 1; k++) {
					this.dgvAccounts.Columns.Remove(this.dgvAccounts.Columns[7].Name);
				}
			}
			for (int j = 1; j <= (this.m_ImportFields.Columns.Count - 1); j++) {
                this.dgvAccounts.Columns.Add(this.m_ImportFields.Columns[j].ColumnName, this.m_ImportFields.Columns[j].ColumnName);
				(this.dgvAccounts.Columns[this.dgvAccounts.Columns.Count - 1]).ReadOnly = true;
                cBoxColumn.Items.Add(this.m_ImportFields.Columns[j].ColumnName);
			}
			// The combo column is added only when no column with its localized name exists. On a
			// repeat call the existing column and its earlier item list stay.
			if ((!this.dgvPropOptions.Columns.Contains(cBoxColumn.Name))) {
				this.dgvPropOptions.Columns.Add(cBoxColumn);
			}
		}
		/// <summary>
		/// Refills the folder combo from m_Workflow.Folders and disables it when no folders exist.
		/// </summary>
		private void LoadFolders()
        {
            this.tsCboSelectFolder.Items.Clear();
			if (this.m_Workflow.Folders.Count > 0) {
				foreach (EDUIWorkflowInterfaces.IAccountFolder Folder in m_Workflow.Folders) {
					this.tsCboSelectFolder.Items.Add(Folder);
				}
            }

            tsCboSelectFolder.ComboBox.DisplayMember = this.CONST_DISPLAYITEM_NAME;
            if (this.tsCboSelectFolder.Items.Count > 0)
                this.tsCboSelectFolder.Enabled = true;
            else
                this.tsCboSelectFolder.Enabled = false;
        }

		/// <summary>
		/// The grid colour in the configuration is an ARGB integer. It is applied as the
		/// alternating row style of dgvPropOptions only.
		/// </summary>
		private void SetGridColor()
		{
			DataGridViewCellStyle alternatingCellStyle = new DataGridViewCellStyle();
			alternatingCellStyle.BackColor = Color.FromArgb(EDUIConfigManager.EDUIConfig.GridColor);
            dgvPropOptions.AlternatingRowsDefaultCellStyle = alternatingCellStyle;
		}

        /// <summary>
        /// Adds every CDeviceDefinition from PanelDefinitions2 to the panel type combo without
        /// clearing it first. The combo is then sorted by display text, which is the order the load
        /// handler's index search walks.
        /// </summary>
        private void LoadPaneltypes()
        {
            try
            {
				foreach (PanelDefinition2.CDeviceDefinition objPanel in __UIWorkFlow.__UIWorkFlow.Instance.PanelDefinitions2) {
					this.tsCboPanelType.Items.Add(objPanel);
				}
				this.tsCboPanelType.ComboBox.DisplayMember = this.CONST_DISPLAYITEM_NAME;
                this.tsCboPanelType.Sorted = true;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

		/// <summary>
		/// Load data on grid
		/// </summary>
		/// <param name="strJobStatus"></param>
		public void LoadAccountsDataOntoGrid(string strJobStatus = "")
		{
			// blnFieldMatch records whether an import row was found for the current account. Only
			// then are import values copied and the row pre-checked.
			bool blnFieldMatch = false;
			IJob objJob = null;
			string strStatusName = "";
			string strAccountNo = "";
			try {
                // intIndex is the next grid row to fill. Rows are cleared before the loop and
                // added one at a time, so it always equals the new row's index.
                int intIndex = 0;
				this.ErrorProvider1.Clear();
				this.stbStatus.Panels[1].Text = "";
				System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.WaitCursor;
				// objAccounts, which the loop reads, is reloaded before the grid is cleared.
				this.LoadAccountsCollection();
				this.dgvAccounts.Rows.Clear();
				// DoEvents lets the cleared grid and wait cursor repaint before the long loop.
				System.Windows.Forms.Application.DoEvents();
				foreach (EDUIWorkflowInterfaces.IPanelAccount objPnlAccount in objAccounts) {
					// Status filtering is skipped when strJobStatus is blank or
					// CONST_JOBSTATUS_ALL. The incomplete filter keeps everything except completed
					// jobs; any other value needs an exact name match. An account with no job in
					// objJobs gets an empty name, so it fails an exact-name filter. objJobs here
					// is whatever the previous RefreshJobs call left.
					if (!string.IsNullOrEmpty(strJobStatus.Trim()) && strJobStatus.Trim() != CONST_JOBSTATUS_ALL) {
						 objJob = objJobs[objPnlAccount.JobID.ToString()];
						if (objJob != null) {
							strStatusName = objJob.Status.Name;
						} else {
							strStatusName = "";
						}
						if (strJobStatus == CONST_JOBSTATUS_INCOMPLETE) {
							if (strStatusName == CONST_JOBSTATUS_COMPLETED) {
								continue;
							}
						} else {
							if (strStatusName != strJobStatus) {
								continue;
							}
						}
					}
					blnFieldMatch = false;
					// Only accounts whose panel type ID equals the selected combo item's
					// BaseObjectID are shown, so a panel type must be selected before this runs.
					if (objPnlAccount.Panel.Type.ID == ((PanelDefinition2.CDeviceDefinition)tsCboPanelType.SelectedItem).BaseObjectID) {
						DataView objField = null;
                        if (this.m_ImportFields != null)
                        {

                            // The lookup key joins the panel type name with the upper-cased
                            // extension and account number. For example, type "X", extension "a"
                            // and account "12b" give "XA12B".
                            strAccountNo = objPnlAccount.Panel.Type.Name + objPnlAccount.AccountExtension.Extension.ToUpper() + objPnlAccount.AccountNumber.ToUpper();
                            if (this.m_ImportFields.Rows.Count <= 0)
                            {
                                // An empty import table ends the whole loop, not just this
                                // account, so no later account is added.
                                break;
                            }
                            if (objPnlAccount.AccountExtension.ID != 0)
                            {
                                if (this.m_objValidAcnts.ContainsKey(strAccountNo) == false)
                                {
                                    continue;
                                }
                            }
                            else if (this.m_objValidAcnts.ContainsKey(strAccountNo) == false)
                            {
                                continue;
                            }
                            // The valid-account entry must be non-null and share the selected
                            // panel type. Otherwise the account is skipped.
                            if (this.m_objValidAcnts[strAccountNo] == null || this.m_objValidAcnts[strAccountNo].Panel.Type.ID != ((PanelDefinition2.CDeviceDefinition)tsCboPanelType.SelectedItem).BaseObjectID)
                            {
                                continue;
                            }
                            // Single quotes are doubled to escape them inside the DataView row
                            // filter literal.
                            string filterexp = "ACCOUNT = '" + objPnlAccount.AccountNumber.Replace("'", "''") + "'";
                            if (m_AccountFolder != null && m_AccountFolder.ID != -1 && m_AccountFolder.Name != null)
                            {
                                filterexp = filterexp + " AND FOLDER = '" + m_AccountFolder.Name.Replace("'", "''") + "'";
                            }
                            if (!string.IsNullOrEmpty(objPnlAccount.AccountExtension.Extension))
                            {
                                // EXT may match the full extension or the extension without its
                                // last character. Extension "AB" gives EXT = 'AB' OR EXT = 'A'.
                                filterexp = filterexp + " AND ( EXT = '" + objPnlAccount.AccountExtension.Extension.Replace("'", "''") + "'";
                                filterexp = filterexp + " OR EXT = '" + objPnlAccount.AccountExtension.Extension.Substring(0, objPnlAccount.AccountExtension.Extension.Length - 1).Replace("'", "''") + "')";
                            }
                            objField = new DataView(this.m_ImportFields, filterexp, "", DataViewRowState.CurrentRows);

                            // Accounts with no matching import row are left off the grid.
                            if (objField.Count <= 0)
                            {
                                continue;
                            }
                            blnFieldMatch = true;
                        }
						// Growing RowCount by one appends an empty row. Cell 0's Tag keeps the
						// account object and cell 5's Tag keeps its job status ID.
						this.dgvAccounts.RowCount += 1;
						System.Windows.Forms.DataGridViewRow objROw = this.dgvAccounts.Rows[intIndex];
						objROw.Cells[0].Tag = objPnlAccount;
						objROw.Cells[1].Value = objPnlAccount.AccountExtension.Extension + objPnlAccount.AccountNumber;
						objROw.Cells[3].Value = objPnlAccount.Panel.Type.Name;
						objROw.Cells[4].Value = objPnlAccount.PanelPhone;
						if (objPnlAccount.AccountExtension != null) {
							objROw.Cells[2].Value = objPnlAccount.AccountExtension.PanelExtensionValue.ToString();
						}
						if (objPnlAccount.Folder != null && objPnlAccount.Folder.ID != -1) {
							objROw.Cells[6].Value = objPnlAccount.Folder.Name;
						}
						objROw.Cells[5].Tag = objPnlAccount.JobStatusID;
						this.dgvAccounts.Rows[intIndex].Tag = false;
                        // Import values come from the first matching row, using the same 6+i
                        // column offset as AddSelectedImportFieldstoAccounts. The row is
                        // pre-checked only when the account has a non-blank phone.
                        if (blnFieldMatch == true)
                        {
                            for (int i = 1; i <= (this.m_ImportFields.Columns.Count - 1); i++)
                            {
                                objROw.Cells[6 + i].Value = objField[0][i].ToString();
                            }
                            if ((!string.IsNullOrEmpty(objPnlAccount.PanelPhone.Trim())))
                            {
                                objROw.Cells[0].Value = true;
                            }
						}
						intIndex++;
					}
				}
				System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.Arrow;
                // RefreshJobs reloads objJobs and objTempAccounts. Job statuses are pushed back
                // only when it returns a count above zero.
                if (RefreshJobs() > 0)
                {
                    // Update the status to jobs in account summary
                    this.UpdateJobStatus();

                }
				MakeControlsEditable(true);
				LockUnlockControl(true);
				this.tsbSearch.Enabled = true;
				// The label is rebuilt from the row count and two captions around its previous
				// text, so each call wraps whatever the label held before.
				string tmpCriteria = this.lblFilterInfo.Text.Trim();
				this.lblFilterInfo.Text = string.Format("{0} {1} ({2} {3})", this.dgvAccounts.Rows.Count, EDUIRes.ResourceStrings.LoadString("BATCHJOB_SEARHCRITACCOUNTS"), EDUIRes.ResourceStrings.LoadString("BATCHJOB_SEARHCRITERIAPRE"), tmpCriteria);
			} catch (System.Exception exp) {
				// On failure the grid is disabled and controls are relocked before the exception
				// goes back to the caller.
				this.MakeControlsEditable(false);
				this.LockUnlockControl(true);
				throw exp;
			}
		}

		/// <summary>
		/// Close is always enabled and the grid follows blnFlag. When enabling, cells 1 to 6 of
		/// every row are made read-only; this method leaves cell 0 alone.
		/// </summary>
		private void MakeControlsEditable(bool blnFlag)
		{
			int j = 0;
			this.tsbClose.Enabled = true;
			this.dgvAccounts.Enabled = blnFlag;
            if (blnFlag)
            {
                for (j = 0; j <= dgvAccounts.Rows.Count - 1; j++)
                {
                    DataGridViewRow oRow = dgvAccounts.Rows[j];

                    oRow.Cells[1].ReadOnly = true;
                    oRow.Cells[3].ReadOnly = true;
                    oRow.Cells[4].ReadOnly = true;                    
                    oRow.Cells[2].ReadOnly = true;
                    oRow.Cells[5].ReadOnly = true;
                    oRow.Cells[6].ReadOnly = true;
                }
            }
		}

        /// <summary>
        /// Description:Search the jobs based on the search criteria and assigns the internal collections.
        /// </summary>
        /// <returns>
        /// The count of jobs matching the search criteria.
        /// </returns>
        /// <remarks></remarks>
        private int RefreshJobs()
        {
            int Count = 0;

            if (this.objJobs == null)
            {
                this.objJobs = new __UIWorkFlow.CJobs();
            }
            // In import mode the search uses fixed criteria: SearchIDs "1" and up to 20000
            // records. Otherwise it uses the global account search criteria.
            if (this.m_ImportFields != null)
            {
                EDUIWorkflowInterfaces.ISearchCriteria SearchCriteria = new __UIWorkFlow.CSearchCriteria();
                SearchCriteria.SearchIDs = "1";
                SearchCriteria.MaxRecords = 20000;

                Count = this.m_Workflow.SearchJobs(out this.objJobs, SearchCriteria);
                Count = this.m_Workflow.SearchAccounts(out this.objTempAccounts, SearchCriteria);
            }
            else 
            {
                Count = m_Workflow.SearchJobs(out objJobs, modMain.gbl_AcctSearchCriteria);
                Count = m_Workflow.SearchAccounts(out objTempAccounts, modMain.gbl_AcctSearchCriteria);
            }
            // The value returned comes from the second call, SearchAccounts. The job count from
            // SearchJobs is overwritten.
            return Count;

        }
	}
}
