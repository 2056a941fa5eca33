using PanelDefinition;
using EDUIWorkflowInterfaces;
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using Microsoft.VisualBasic;

namespace EDUI
{
    public partial class BatchJobs : System.Windows.Forms.UserControl
	{

		#region Class Events

		private void frmAccounts_Load(System.Object sender, System.EventArgs e)
		{

			try
			{
				SetCaptionText();
				LoadPaneltypes();
				MakeControlsEditable(false);
				SetGridColor();
				
				dgvAccounts.Rows.Clear();
				dgvAccounts.Enabled = true;
				
				//to set Panel type which is associated with account criteria
				if ((m_blnLoadFromAcntSum) && (objAccounts != null))
				{
					// The panel type combo box is sorted, so the index is found by matching
					// BaseObjectID rather than by the position in PanelDefinitions.
					int i = 0;
					foreach (PanelDefinition.IPanelDefinition p in tsCboPanelType.Items)
					{
						if (p.BaseObjectID == m_DefaultPanelTypeIDFromAcntSum) {
							tsCboPanelType.SelectedIndex = i;
							break;
						}
						i++;
					}
				}

				if ((m_blnIsBatchImport))
				{
					PanelDefinition.IPanelDefinition def = (PanelDefinition.IPanelDefinition) m_Workflow.PanelDefinitions[m_intPanelType.ToString()];

					// Import columns are added before the panel type is selected, because
					// selecting a panel type may reload the grid and that load expects the import
					// columns to exist.
					AddSelectedImportFieldstoAccounts();
					tsCboPanelType.SelectedItem = def;

					if ((m_AccountFolder != null) && ((m_AccountFolder.ID != -1) && (m_AccountFolder.Name != null)))
					{
						tsCboSelectFolder.Items.Clear();
						tsCboSelectFolder.Items.Add(m_AccountFolder);
						tsCboSelectFolder.ComboBox.DisplayMember = CONST_DISPLAYITEM_NAME;
						tsCboSelectFolder.SelectedItem = m_AccountFolder;
					}
				}
				//changing status of flag after loading batch threading form
				CallType = 2;
			}
			catch (Exception ex)
			{
				MessageBox.Show(EDUIRes.ResourceStrings.LoadString("BATCHJOBS_ERROR_IN_BATCHPROCESS") + "  " + ex.Message, EDUIRes.ResourceStrings.LoadString("BATCH_JOBSTAB"));
			}

		}

		#endregion

		#region private Methods

		/// <summary>
		/// Assign the caption to all captions on this interface.
		/// </summary>
		/// <remarks></remarks>
		private void SetCaptionText()
		{
			tslblpaneltype.Text = EDUIRes.ResourceStrings.LoadString("BATCH_IMPORT_SELECTPANELTYPE");
			tslblselectfolder.Text = EDUIRes.ResourceStrings.LoadString("BATCH_IMPORT_FILTERBYFOLDER");
			//To show batch status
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

			//Account Grid header
			dgvAccounts.Columns[0].HeaderText = EDUIRes.ResourceStrings.LoadString("BATCHJOBS_DOJOBS");
			//do job
			dgvAccounts.Columns[1].HeaderText = EDUIRes.ResourceStrings.LoadString("800");
			//account number
			dgvAccounts.Columns[3].HeaderText = EDUIRes.ResourceStrings.LoadString("BATCHJOBS_PANELTYPE");
			//panel type
			dgvAccounts.Columns[4].HeaderText = EDUIRes.ResourceStrings.LoadString("BATCHJOB_PHONENUMBER");
			//phone number
			dgvAccounts.Columns[2].HeaderText = EDUIRes.ResourceStrings.LoadString("BATCH_JOB_MAPVAL");
			//mapping value
			dgvAccounts.Columns[5].HeaderText = EDUIRes.ResourceStrings.LoadString("BATCHJOB_STATUSOFJOB");
			//JOB Status
			dgvAccounts.Columns[6].HeaderText = EDUIRes.ResourceStrings.LoadString("BATCHJOB_FOLDER");

			//select all / none for tool strip buttons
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
		/// Fill the job with values from the account, the panel, panel security, and panel type
		/// </summary>
		/// <param name="objAccountDetails">PanelAccount object that is to be downloaded.</param>
		/// <returns>True if everything went well, False if otherwise.</returns>
		/// <remarks>Ill-formatted Call In or Phone numbers can cause an error rerurned as False.</remarks>
		private bool PrepareJob(ref __UIWorkFlow.CPanelAccount objAccountDetails)
		{
			bool blnRetval = false;
			try
			{
				
				CurrentJob.AllowEarlyCallin = false;
				CurrentJob.CommServerName = EDUIRes.ResourceStrings.LoadString("MSG_NOT_AVAILABLE");
				CurrentJob.DoHangupRedial = m_RHRValue;
				CurrentJob.EnableDiffTracking = m_EnableDiffTracking;
				CurrentJob.JOBServerName = EDUIRes.ResourceStrings.LoadString("MSG_NOT_AVAILABLE");
				CurrentJob.ID = objAccountDetails.JobID;
				CurrentJob.Panel = objAccountDetails.Panel;
				CurrentJob.PanelPhone = objAccountDetails.PanelPhone;
				CurrentJob.UseUnassignedCommChannel = m_UseUnassigned;
				// RetrieveJobDetails runs after Panel and PanelPhone are set and before the call
				// type is chosen.
				RetrieveJobDetails(objAccountDetails);
				CurrentJob.SetCurrentTime = m_SetPanelTime;
				CurrentJob.TimeOffset = m_TimeOfDayOffset;
				CurrentJob.StartTime = m_Start;
				CurrentJob.StopTime = m_Stop;
				CurrentJob.Owner = m_Workflow.GetLoginOperator().UserName;
				CurrentJob.OEMState = 0;
				CurrentJob.StayOnLine = false;

				if (m_CallType == 1)
				{
					//CALLIN
					CurrentJob.HowToCallID = 1;
				}
				else if ((CurrentJob.PanelPhone.LastIndexOf(":") > 0) | (CurrentJob.PanelPhone.LastIndexOf(".") > 0))
				{
					CurrentJob.HowToCallID = 22;
				}
				else
				{
					CurrentJob.HowToCallID = 2;
				}

				// A network address that fails ValidateIPAddress aborts the job. The exception is
				// caught below, so PrepareJob returns false and the account is written to the
				// import log.
				if (CurrentJob.HowToCallID == 22 && !ValidateIPAddress(CurrentJob.PanelPhone))
				{
					throw new ArgumentException(EDUIRes.ResourceStrings.LoadString("FRMJOBSETTING_TCP_PORT_MISSING"));
				}
				
                CurrentJob.LastPanelContactDate = DateAndTime.Now;
				if ((CurrentJob.PanelSecurity != null))
				{
					// The status depends on which new-account values are present in panel
					// security. A new number with a negative extension ID gives NEW_ACCTNMBR. A
					// new number with extension ID 0 or more gives NEW_ACCT_EXT. No new number
					// with extension ID 0 or more gives NEW_EXT. Everything else falls back to the
					// default status.
					if (((__UIWorkFlow.CPanelSecurity) CurrentJob.PanelSecurity).NewAccountNumber != null & ((__UIWorkFlow.CPanelSecurity)CurrentJob.PanelSecurity).NewAccountExtensionID < 0)
					{
						CurrentJob.Status = m_Workflow.JobStatuses[System.Convert.ToInt32(JOBSTATUS.C_JOBSTATUS_NEWACCT_NEW_ACCTNMBR).ToString()];
						CurrentJob.Status.ID = System.Convert.ToInt32(JOBSTATUS.C_JOBSTATUS_NEWACCT_NEW_ACCTNMBR);
					}
					else if (((__UIWorkFlow.CPanelSecurity) CurrentJob.PanelSecurity).NewAccountNumber != null & ((__UIWorkFlow.CPanelSecurity)CurrentJob.PanelSecurity).NewAccountExtensionID > -1)
					{
						CurrentJob.Status = m_Workflow.JobStatuses[System.Convert.ToInt32(JOBSTATUS.C_JOBSTATUS_NEWACCT_NEW_ACCT_EXT).ToString()];
						CurrentJob.Status.ID = System.Convert.ToInt32(JOBSTATUS.C_JOBSTATUS_NEWACCT_NEW_ACCT_EXT);
					}
					else if (((__UIWorkFlow.CPanelSecurity) CurrentJob.PanelSecurity).NewAccountNumber == null & ((__UIWorkFlow.CPanelSecurity)CurrentJob.PanelSecurity).NewAccountExtensionID > -1)
					{
						CurrentJob.Status = m_Workflow.JobStatuses[System.Convert.ToInt32(JOBSTATUS.C_JOBSTATUS_NEWACCT_NEW_EXT).ToString()];
						CurrentJob.Status.ID = System.Convert.ToInt32(JOBSTATUS.C_JOBSTATUS_NEWACCT_NEW_EXT);
					}
					else
					{
						CurrentJob.Status = m_Workflow.JobStatuses[System.Convert.ToInt32(JOBSTATUS.C_JOBSTATUS_DEFAULT).ToString()];
					}
				}
				else
				{
					CurrentJob.Status = m_Workflow.JobStatuses[System.Convert.ToInt32(JOBSTATUS.C_JOBSTATUS_DEFAULT).ToString()];
				}

				// The job is saved only when it has at least one detail. An empty job leaves
				// blnRetval false and is never sent to the database.
				if (CurrentJob.Details.Count > 0) {
					blnRetval = SaveJobToDB(CurrentJob, ref objAccountDetails);
				}
			}
			catch (Exception ex)
			{
				new __UIError.CError().AddErrorToEventLog("PrepareJob", ex, EDUIWorkflowInterfaces.ErrorStatus.ERROR_PROCESS,EDUIWorkflowInterfaces.ErrorSkip.ERROR_SKIP_SEVERE_MESSAGE);
				// The import log is written, and false is set explicitly, only when an import
				// logger exists. In every other case the error goes only to the event log.
				if (m_LogImportData != null)
				{
					m_LogImportData.WriteImportLog("PREPAREJOB", "Account: " + objAccountDetails.AccountExtension.Extension + objAccountDetails.AccountNumber + "     ", EDUIRes.ResourceStrings.LoadString("BATCHJOBS_UNEXPECTEDERROR") + ": " + ex.ToString());

					m_blnLogIndicator = true;

					SetProgressInfo(EDUIRes.ResourceStrings.LoadString("BATCH_JOB_VIEWLOGDETAILS"));
					SetProgressBar(0);
					blnRetval = false;
				}
			}
			return blnRetval;
		}

		/// <summary>
		/// Either create a new job, or modify an existing one depending on what the user asks us to do.
		/// </summary>
		/// <param name="objJob">Job object to use to save.</param>
		/// <returns>True if it was successful, False if otherwise.</returns>
		private bool SaveJobToDB(IJob objJob, ref __UIWorkFlow.CPanelAccount objAcnt)
		{
			int lngRetVal = 0;

			if (IsNewJob)
			{
				lngRetVal = m_Workflow.AddJob(objJob);
				
				//Meaning the job wasnt' assigned to a comm server
				if (lintCurrentJobNumber < 2)
				{
					//Try to assign it now that we know what jobstatus it is
					m_Workflow.CheckJobForAvailableCommServers(objJob);
				}
				
				// AddJob returns the new job ID when it succeeds. The ID is copied to both the job
				// and the account, so later saves of this account take the ChangeJob path.
				if (lngRetVal > 0)
				{
					objJob.ID = lngRetVal;
					objAcnt.JobID = lngRetVal;
					return true;
				}
			}
			else
			{
				if (m_Workflow.ChangeJob(objJob))
				{
					//IF the job is effected and not assigned to a comm server, then try to assign it now
					if (lintCurrentJobNumber < 2)
					{
						m_Workflow.CheckJobForAvailableCommServers(objJob);
					}
					return true;
				}
			}

			return false;
		}

		private IJobTemplate GetSelectedJobTemplate(string CellText, IJobTemplates JobTemplates)
		{
			IJobTemplate jt = null;

			foreach (IJobTemplate i in JobTemplates) {
				jt = i;
				if (jt.Name == CellText) {
					return jt;
				}
			}
			return null;
		}

		/// <summary>
		/// Handle removal of any registered events. This is to avoid reference cycles that occur because of the 'AddHandler' constructs
		/// </summary>
		private void BatchJobs_Disposed(System.Object sender, System.EventArgs e)
		{
			RemoveAllEventHandlers();
		}

		private void RemoveAllEventHandlers()
		{

			// Detaching these handlers on dispose stops BatchJobsMod from keeping this control
			// alive.
			CloseControl -= BatchJobsMod.ctlBatchJobsEvents;

			OpenSearch -= BatchJobsMod.ctlBatchJobsEvents;

		}

		/// <summary>
		/// Add fields from import which are Selected to accounts
		/// </summary>
		/// <remarks></remarks>
		private void AddSelectedImportFieldstoAccounts()
		{
            DataGridViewComboBoxColumn col = new DataGridViewComboBoxColumn();
            col.Name = EDUIRes.ResourceStrings.LoadString("BATCH_IMPORT_DATAOPTION");
            col.HeaderText = EDUIRes.ResourceStrings.LoadString("BATCH_IMPORT_DATAOPTION");
            // The empty first item lets a property option stay unmapped to any import column.
            col.Items.Add("");
            col.Width = 175;
            //To check if grid first columns added or not
            //If not added then add new column
            //For import file columns.
            if (this.dgvAccounts.Columns.Count > 7)
            {
                //Remove import file columns
                for (int i = this.dgvAccounts.Columns.Count; i > 7; i--)
                    this.dgvAccounts.Columns.Remove(this.dgvAccounts.Columns[7].Name);
            }

			//Continue to add all those
			//columns which have been mapped as a property.	
			int cnt = m_ImportFields.Columns.Count - 1;
			//- 1 for not adding grid column. It is added explicitly.
			for (int i = 1; i <= cnt; i++) {
				// Import column 0 is skipped, so the grid gets m_ImportFields.Columns.Count - 1
				// extra columns. LoadAccountsDataOntoGrid relies on this same offset when it fills
				// the cells.
				dgvAccounts.Columns.Add(m_ImportFields.Columns[i].ColumnName, m_ImportFields.Columns[i].ColumnName);
				//Set readonly it will not be changed
				dgvAccounts.Columns[dgvAccounts.Columns.Count - 1].ReadOnly = true;
				col.Items.Add(m_ImportFields.Columns[i].ColumnName);
			}

			if (!(this.dgvPropOptions.Columns.Contains(col.Name)))
			{
				this.dgvPropOptions.Columns.Add(col);
			}
		}

		/// <summary>
		/// load all the folders to folder combo 
		/// </summary>
		/// <remarks></remarks>
		private void LoadFolders()
		{
			tsCboSelectFolder.Items.Clear();

			if (m_Workflow.Folders.Count > 0)
			{
				foreach (IAccountFolder objFolder in m_Workflow.Folders)
				{
					tsCboSelectFolder.Items.Add(objFolder);
				}
			}

			tsCboSelectFolder.ComboBox.DisplayMember = CONST_DISPLAYITEM_NAME;
			// Now enable or disbale drop down
			if (tsCboSelectFolder.Items.Count > 0)
			{
				tsCboSelectFolder.Enabled = true;
			}
			else
			{
				tsCboSelectFolder.Enabled = false;
			}
		}

		/// <summary>
		/// set the grid styles
		/// </summary>
		/// <remarks></remarks>
		private void SetGridColor()
		{
			System.Windows.Forms.DataGridViewCellStyle objDataGridViewCellStyle = new System.Windows.Forms.DataGridViewCellStyle();
			objDataGridViewCellStyle.BackColor = System.Drawing.Color.FromArgb(EDUIConfig.EDUIConfigManager.EDUIConfig.GridColor);
			dgvPropOptions.AlternatingRowsDefaultCellStyle = objDataGridViewCellStyle;

		}

		/// <summary>
		/// Load PanelType to the toolstrip
		/// </summary>
		private void LoadPaneltypes()
		{
			try
			{
				foreach (PanelDefinition.IPanelDefinition p in m_Workflow.PanelDefinitions)
				{
					tsCboPanelType.Items.Add(p);
				}
				tsCboPanelType.ComboBox.DisplayMember = CONST_DISPLAYITEM_NAME;
				// Sorting changes item positions, so callers must find panel types by object and
				// never by their index in PanelDefinitions.
				this.tsCboPanelType.Sorted = true;
			}
			catch (Exception)
			{
				throw;
			}
		}

		/// <summary>
		/// Show the Accounts collection on the Grid
		/// </summary>
		/// <param name="strJobStatus">Enter job status text e.g "Complete/ Incomplete"</param>
		/// <remarks></remarks>
		public void LoadAccountsDataOntoGrid(string strJobStatus = "")
		{
			// Will be set to True only when import data is to be validated against accounts.
			bool blnImportFieldSet = false;
			// Job status for each account.
			IJob objCurrentJob = null;
			// Variable for current Job status name
			string strCurrentJobStatusName = "";
			string strValidate = "";

			try
			{
				int Row = 0;
				// Removing old error icons for invalid entries
				ErrorProvider1.Clear();
				this.stbStatus.Panels[1].Text = "";
				System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.WaitCursor;
				// Load objAccounts if filter has been changed. 
				LoadAccountsCollection();

				dgvAccounts.Rows.Clear();
				System.Windows.Forms.Application.DoEvents();
				// Only load accounts of selected panel type		
				int i = 0;
				for (i = 0; i <= objAccounts.Count - 1; i++)
				{
					// A blank status or the "all" status skips job filtering. "Incomplete" keeps
					// every account except those whose job is completed, including accounts with
					// no job. Any other status must match the job's status name exactly.
					if (!string.IsNullOrEmpty(strJobStatus.Trim()) && strJobStatus.Trim() != CONST_JOBSTATUS_ALL)
					{
						objCurrentJob = objJobs[Convert.ToString(objAccounts[i].JobID)];
						if (objCurrentJob != null)
						{
							strCurrentJobStatusName = objCurrentJob.Status.Name;
						}
						else
						{
							strCurrentJobStatusName = "";
						}
						if (strJobStatus == CONST_JOBSTATUS_INCOMPLETE)
						{
							if (strCurrentJobStatusName == CONST_JOBSTATUS_COMPLETED)
							{
								continue;
							}
						}
						else if (strCurrentJobStatusName != strJobStatus)
						{
							continue;
						}
					}

					blnImportFieldSet = false;
					// Only accounts of the panel type selected in the combo box are shown.
					if ((objAccounts[i].Panel.Type.ID) == ((PanelDefinition.IPanelDefinition) this.tsCboPanelType.SelectedItem).BaseObjectID)
					{
						DataView dvRow = null;
						if ((m_ImportFields != null))
						{
							// Update key with panel definition name insted of type id
							strValidate = objAccounts[i].Panel.Type.Name + objAccounts[i].AccountExtension.Extension.ToUpper() + objAccounts[i].AccountNumber.ToUpper();
							if (m_ImportFields.Rows.Count > 0)
							{
								// This is check to verify if account number already exists.
								if (objAccounts[i].AccountExtension.ID != 0)
								{
									if (m_objValidAcnts.ContainsKey(strValidate))
									{
									}
									else
									{
										continue;
									}
								}
								else
								{
									if (m_objValidAcnts.ContainsKey(strValidate))
									{
									}
									else
									{
										continue;
									}
								}
								{
									// Checking if m_objValidAcnts has CPanelAccount object.
									if ((m_objValidAcnts[strValidate] != null) && ((m_objValidAcnts[strValidate].Panel.Type.ID) == (((PanelDefinition.IPanelDefinition) this.tsCboPanelType.SelectedItem).BaseObjectID)))
									{
										// Single quotes are doubled so that an account number such
										// as O'NEIL stays inside the DataView filter literal
										// instead of ending it early.
										string strFilter = "ACCOUNT = '" + objAccounts[i].AccountNumber.Replace("'", "''") + "'";

										// checking for account extensions
										if ((m_AccountFolder != null) && ((m_AccountFolder.ID != -1) && (m_AccountFolder.Name != null)))
										{
											strFilter = strFilter + " AND FOLDER = '" + m_AccountFolder.Name.Replace("'", "''") + "'";
										}

										//to check combination of extension (7 digit or 4 digit)
										if (!string.IsNullOrEmpty(objAccounts[i].AccountExtension.Extension))
										{
											strFilter = strFilter + " AND ( EXT = '" + objAccounts[i].AccountExtension.Extension.Replace("'", "''") + "'";
											// When the extension is non-empty, the filter also
											// accepts the extension with its last character
											// dropped, so a 7-character extension "1234567" also
											// matches import rows whose EXT is "123456". A
											// one-character extension becomes an empty string
											// here, which then matches only rows whose EXT is
											// empty.
											strFilter = strFilter + " OR EXT = '" + objAccounts[i].AccountExtension.Extension.Substring(0, objAccounts[i].AccountExtension.Extension.Length - 1).Replace("'", "''") + "')";
										}

										dvRow = new DataView(m_ImportFields, strFilter, "", DataViewRowState.CurrentRows);
										if (dvRow.Count > 0)
										{
											blnImportFieldSet = true;
										}
										else
										{
											continue;
										}
									}
									else
									{
										continue;
									}
								}
							}
							else
							{
								// When the import table has no rows, the whole loop stops, so no
								// further accounts are listed.
								break;
							}
						}
						// Row counts only the rows actually added, because skipped accounts do not
						// advance it. Row therefore always points at the row just created.
						dgvAccounts.RowCount += 1;

						DataGridViewRow dgvRow = dgvAccounts.Rows[Row];
						dgvRow.Cells[0].Tag = objAccounts[i];
						dgvRow.Cells[1].Value = objAccounts[i].AccountExtension.Extension + objAccounts[i].AccountNumber;
						dgvRow.Cells[3].Value = objAccounts[i].Panel.Type.Name;
						dgvRow.Cells[4].Value = objAccounts[i].PanelPhone;

						if (objAccounts[i].AccountExtension != null)
						{
							dgvRow.Cells[2].Value = objAccounts[i].AccountExtension.PanelExtensionValue.ToString();
						}

						if (objAccounts[i].Folder != null && objAccounts[i].Folder.ID != -1)
						{
							dgvRow.Cells[6].Value = objAccounts[i].Folder.Name.ToString();
						}

						dgvRow.Cells[5].Tag = objAccounts[i].JobStatusID;
						dgvAccounts.Rows[Row].Tag = false;
						if (blnImportFieldSet)
						{
							// Start from 1 for not adding Grid column.
							int intCnt = m_ImportFields.Columns.Count - 1;
							for (int j = 1; j <= intCnt; j++)
							{
								// Add 6 for starting staic columns.
								dgvRow.Cells[6 + j].Value = dvRow[0][j].ToString();
							}
							// To allow do job for account with phone numbers
							if (objAccounts[i].PanelPhone.Trim() != string.Empty)
							{
								dgvRow.Cells[0].Value = true;
							}
						}
						Row += 1;
					}
				}
				
				System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.Arrow;
				
				//Refresh job status.
				if (RefreshJobs() > 0)
				{
					UpdateJobStatus();
				}
			
				MakeControlsEditable(true);
				LockUnlockControl(true);
				tsbSearch.Enabled = true;
				
				// The existing filter text is read here because LoadAccountsCollection already set
				// it. It is then wrapped together with the row count.
				string strFilter1 = lblFilterInfo.Text.Trim();
				lblFilterInfo.Text = string.Format("{0} {1} ({2} {3})", dgvAccounts.Rows.Count, EDUIRes.ResourceStrings.LoadString("BATCHJOB_SEARHCRITACCOUNTS"), EDUIRes.ResourceStrings.LoadString("BATCHJOB_SEARHCRITERIAPRE"), strFilter1);
			
			}
			catch (Exception)
			{

				MakeControlsEditable(false);
				LockUnlockControl(true);
				throw;
			}

		}

		/// <summary>
		/// To make All Tool strip buttons editable
		/// </summary>
		/// <param name="blnFlag">Boolean flag, set true if everything was fine, false if otherwise.</param>
		/// <remarks></remarks>
		private void MakeControlsEditable(bool blnFlag)
		{
			// Set readonly properties of grdAccounts
			int i = 0;

			tsbClose.Enabled = true;

			dgvAccounts.Enabled = blnFlag;
			if (blnFlag)
			{
				for (i = 0; i <= dgvAccounts.Rows.Count - 1; i++)
				{
					dgvAccounts.Rows[i].Cells[1].ReadOnly = true;
					dgvAccounts.Rows[i].Cells[3].ReadOnly = true;
					dgvAccounts.Rows[i].Cells[4].ReadOnly = true;
					dgvAccounts.Rows[i].Cells[2].ReadOnly = true;
					dgvAccounts.Rows[i].Cells[5].ReadOnly = true;
					dgvAccounts.Rows[i].Cells[6].ReadOnly = true;
				}
			}

		}

		/// <summary>
		/// Displayig the Accounts and Jobs Status as a result of searched Jobs
		/// </summary>
		/// <remarks></remarks>
		private int RefreshJobs()
		{
			int intUpdateStatus = 0;

			if (objJobs == null)
			{
				objJobs = new __UIWorkFlow.CJobs();
			}

			//This is to search for only ClientId 1 jobs
			if (m_ImportFields != null)
			{ 
				ISearchCriteria objSearchCriteria = new __UIWorkFlow.CSearchCriteria();
				
				//to search for only ClientId 1 jobs
				objSearchCriteria.SearchIDs = "1";
				// Import mode searches client ID 1 with a 20000-record cap, instead of using the
				// global account search criteria.
				objSearchCriteria.MaxRecords = 20000;
				intUpdateStatus = m_Workflow.SearchJobs(out objJobs, objSearchCriteria);
				//to search for only ClientId 1 accounts
				intUpdateStatus = m_Workflow.SearchAccounts(out objTempAccounts, objSearchCriteria);
			}

			else
			{
				intUpdateStatus = m_Workflow.SearchJobs(out objJobs, modMain.gbl_AcctSearchCriteria);
				intUpdateStatus = m_Workflow.SearchAccounts(out objTempAccounts, modMain.gbl_AcctSearchCriteria);
			}
			return intUpdateStatus;

		}

		/// <summary>
		/// Modify the status of the grid accordingly whenever there are changes to the database that might need to be reflected on the grid.
		/// </summary>
		/// <remarks></remarks>
		private void UpdateJobStatus()
		{
			ILookupString objStatus = null;
			IJob objJob = null;

			SetStatusInfo(EDUIRes.ResourceStrings.LoadString("BATCH_IMPORT_REFRESH_JOB_STATUS"));
			System.Windows.Forms.Application.DoEvents();

			System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.WaitCursor;

			foreach (DataGridViewRow dgvRow in dgvAccounts.Rows)
			{
				// Rows already marked as missing a phone number or as an invalid job keep that
				// text and are not recoloured.
				if (dgvRow.Cells[5].Value == null || (dgvRow.Cells[5].Value.ToString() != EDUIRes.ResourceStrings.LoadString("BATCHJOB_MISSINGPHONENO") && dgvRow.Cells[5].Value.ToString() != EDUIRes.ResourceStrings.LoadString("BATCH_IMPORT_INVALIDJOB")))
				{
					IPanelAccount objAccount = (IPanelAccount)(dgvRow.Cells[0].Tag);
					objJob = objJobs[Convert.ToString(objAccount.JobID)];
					if (objJob == null)
					{
						// An account without a job in objJobs (no job run for it) keeps its row as
						// it is; the rows after it are still refreshed.
						continue;
					}

					switch (objJob.Status.ID)
					{
						case (int)JOBSTATUS.C_JOBSTATUS_WAITING:
							 
							ConfigureAccountDGCells(dgvRow, null, false, System.Drawing.Color.LightGreen);
							break;
						case (int)JOBSTATUS.C_JOBSTATUS_LAST_UNKNOWN_ERROR:
						case (int)JOBSTATUS.C_JOBSTATUS_JOB_CANCELED:
						case (int)JOBSTATUS.C_JOBSTATUS_CANT_COMM:
						case (int)JOBSTATUS.C_JOBSTATUS_LAST_COMM_ERROR:
							 
							ConfigureAccountDGCells(dgvRow, null, false, System.Drawing.Color.Red);
							break;
						case (int)JOBSTATUS.C_JOBSTATUS_COMPLETED:
						case (int)JOBSTATUS.C_JOBSTATUS_SCHEDULED:
							 
							ConfigureAccountDGCells(dgvRow, false, true, System.Drawing.Color.LightGreen, null, System.Drawing.Color.LightGray);
							break;
						default:
							 
							ConfigureAccountDGCells(dgvRow, null, false);
							break;
					}

					// LightGray in the status cell marks completed or scheduled rows. Those rows
					// keep their existing status text.
					if (dgvRow.Cells[5].Style.BackColor != System.Drawing.Color.LightGray)
					{
						objStatus = m_Workflow.JobStatuses[Convert.ToString(objJob.Status.ID)];
						if (objStatus != null)
						{ 
							ConfigureAccountDGCells(dgvRow, null, null, null, objStatus.Name);
						}
					}
				}
			}

			System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.Default;
			SetStatusInfo("");
		}

		/// <summary>
		/// Update the grid for the account
		/// </summary>
		/// <param name="dgvRow">Datagridrow of the account to update</param>
		/// <remarks></remarks>
		private void UpdateCurrentJobStatus(DataGridViewRow dgvRow)
		{
			System.Windows.Forms.Application.DoEvents();

			// A null Status would still be dereferenced here, because & evaluates both sides.
			if ((CurrentJob.Status != null) & (CurrentJob.Status.ID > 0))
			{
				switch (CurrentJob.Status.ID)
				{
					case (int)JOBSTATUS.C_JOBSTATUS_WAITING:
						 
						ConfigureAccountDGCells(dgvRow, null, false, System.Drawing.Color.LightGreen);
						break;
					// Statuses 2, 3 and 7 are treated like completed and scheduled: the row is
					// locked and shown in LightGreen and LightGray.
					case 2:
					case 3:
					case 7:
					case (int)JOBSTATUS.C_JOBSTATUS_COMPLETED:
					case (int)JOBSTATUS.C_JOBSTATUS_SCHEDULED:
						 
						ConfigureAccountDGCells(dgvRow, false, true, System.Drawing.Color.LightGreen, null, System.Drawing.Color.LightGray);
						break;
					default:
						 
						ConfigureAccountDGCells(dgvRow, null, false, dgvRow.Cells[1].Style.BackColor);
						break;
				}
			}

			if (dgvRow.Cells[5].Style.BackColor != System.Drawing.Color.LightGray) { 
				ConfigureAccountDGCells(dgvRow, null, null, null, CurrentJob.Status.Name);
			}
		}

		/// <summary>
		/// To populate all templates of selected panel type
		/// in case more than one grid selected
		/// we need to update Job Panel templates on the fly
		/// </summary>
		private void PopulateJobTemplates()
		{
			if (dgvAccounts.Rows.Count > 0)
			{
				tsCboJobTemplate.ComboBox.DisplayMember = CONST_DISPLAYITEM_NAME;
				IJobTemplates collJobTemplates = m_Workflow.GetJobTemplates(Convert.ToInt32(tempOldPanelDef.BaseObjectID));
			    this.tsCboJobTemplate.Items.Clear();
				foreach (IJobTemplate jobTemplate in collJobTemplates)
				{
					this.tsCboJobTemplate.Items.Add(jobTemplate);
				}
				tsCboJobTemplate.SelectedIndex = -1;
			}
			else
			{
				tsCboJobTemplate.Items.Clear();
				tsCboJobTemplate.SelectedIndex = -1;
			}
		}

		/// <summary>
		/// Update the AccountsCollection object with accounts that match the searchcriteria preference
		/// </summary>
		/// <remarks>To save performance, accounts are only reloaded in case the filter preferences or searchcriteria has changed.</remarks>
		private void LoadAccountsCollection()
		{
			//The maximum number of records is taken from the EDUIConfig setting.
			int iMAXACCOUNTS = 0;
			// Save all parsed account no in a string var (it will become filter string). 
			// lblFilterInfo will display this string
			string strAcctInfo = null;
            string strLookFordisplay = "";
			try
			{

                // Accounts are fetched again only when objAccounts is null. An already loaded
                // collection is reused and labelled as a custom filter.
                if (objAccounts != null)
                {
                    lblFilterInfo.Text = EDUIRes.ResourceStrings.LoadString("FILTERINFO_CUSTOM");
                }
                else
                {
                    if (string.IsNullOrEmpty(SearchCriteria.Filter))
                    {
                        lblFilterInfo.Text = EDUIRes.ResourceStrings.LoadString("1150");
                    }
                    else if (SearchCriteria.Filter == EDUIRes.ResourceStrings.LoadString("1150"))
                    {
                        // For filer information
                        lblFilterInfo.Text = EDUIRes.ResourceStrings.LoadString("1150");
                    }
                    else
                    {
                        // Remove , character at the end of the filter string
                        if (SearchCriteria.Filter.Trim().EndsWith(","))
                        {
                            strAcctInfo = SearchCriteria.Filter.Trim().Substring(0, SearchCriteria.Filter.Trim().Length - 1);
                        }
                        else
                        {
                            strAcctInfo = SearchCriteria.Filter.Trim();
                        }

                        if (Strings.Len(SearchCriteria.LookFor) > 1)
                        {

                            if (SearchCriteria.LookFor.Trim().EndsWith(","))
                            {
                                strLookFordisplay = SearchCriteria.LookFor.Trim().Substring(0, SearchCriteria.LookFor.Trim().Length - 1);
                            }
                            else
                            {
                                strLookFordisplay = SearchCriteria.LookFor;
                            }

                        }
                        lblFilterInfo.Text = strAcctInfo + EDUIRes.ResourceStrings.LoadString("1151") + strLookFordisplay;


                    }

                    // A search is done with the caller's criteria only when both SearchIDs and
                    // LookFor are set. Otherwise the criteria are reset to client ID 1 with no
                    // filter, and the record cap depends on the mode.
                    if (!string.IsNullOrEmpty(SearchCriteria.SearchIDs) & !string.IsNullOrEmpty(SearchCriteria.LookFor))
                    {
                        m_Workflow.SearchAccounts(out objAccounts, SearchCriteria);
                    }
                    else
                    {
                        iMAXACCOUNTS = EDUIConfig.EDUIConfigManager.EDUIConfig.MaxDisplayAccounts;
                        SearchCriteria.SearchIDs = "1";
                        SearchCriteria.Filter = "";
                        SearchCriteria.LookFor = "";
                        //If import accounts are not null then m_importFields would be
                        //so no need to apply the display limitation.
                        //Rather apply 20000 limitation.

                        if (m_ImportFields == null)
                        {
                            SearchCriteria.MaxRecords = iMAXACCOUNTS;
                        }
                        else
                        {
                            SearchCriteria.MaxRecords = 20000;
                        }
                        m_Workflow.SearchAccounts(out objAccounts, SearchCriteria);

                        lblFilterInfo.Text = EDUIRes.ResourceStrings.LoadString("1150");

                    }
                }
			}
			catch (Exception)
			{
				throw;
			}

		}
		#endregion
	}
}
