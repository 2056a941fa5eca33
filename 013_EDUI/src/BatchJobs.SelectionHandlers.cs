/*
 * Handles the batch jobs control's toolbar and grid events. Choosing a panel type reloads the
 * accounts grid and the template lists, choosing a status reloads accounts filtered by that
 * status, choosing a job template copies its settings into the current job, and choosing a panel
 * template copies its saved values into the property grid. LoadBatchBasedOnPanelType and
 * LoadBatchBasedOnStatus share fields such as m_ImportFields, m_objValidAcnts, m_blnInvokedImport
 * and the search criteria. Both lock the control while loading and unlock it again in their
 * finally blocks. The tmDelay timer raises an import log indicator, which is cleared when the log
 * is opened or a new file is imported.
 */
namespace EDUI
{
	using System;
	using System.ComponentModel;
	using System.Windows.Forms;
	using CommonTools;
	using EDUIRes;
	using Microsoft.Win32;
	using System.IO;

    public partial class BatchJobs : System.Windows.Forms.UserControl
	{
		#region Event Handling
		/// <summary>
		/// Fills column 2 of the property grid from the chosen panel template. Each row's
		/// Cells[1].Tag holds the property key used to find the template's detail for that row.
		/// </summary>
		private void tsbcboPanelTemplate_SelectedIndexChanged(object sender, EventArgs e)
		{
			EDUIWorkflowInterfaces.IPanelAccount objTemplateAccount = default(EDUIWorkflowInterfaces.IPanelAccount);
			PanelDefinition.IObjectInstance objTemplateDetail = null;
			string ModIndex = "";
			string ModSuffix = "";
			EDUIWorkflowInterfaces.IDevice objDevice = null;
			
			Cursor.Current = Cursors.WaitCursor;
			// A SelectedIndex of -1 means no template is chosen, so the user is warned and nothing
			// is loaded.
			if (tscboPanelTemplate.SelectedIndex > -1) {
				__UIWorkFlow.CPanelTemplate objPanelTemplate = (__UIWorkFlow.CPanelTemplate)tscboPanelTemplate.SelectedItem;
                objTemplateAccount = LoadAccount(objPanelTemplate.PanelID);
			} else {
				MessageBox.Show("Please select a template first.", "", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
				return;
			}
			foreach (DataGridViewRow CurrentRow in dgvPropOptions.Rows) {
                // A row is processed when its column 2 value is null, or when that value is not a
                // read-only CONST_UPLOAD cell.
                if (CurrentRow.Cells[2].Value == null || !(CurrentRow.Cells[2].Value.ToString() == CONST_UPLOAD & CurrentRow.Cells[2].ReadOnly)) {
                    //Skips unnecesary entries to be loaded
                    objTemplateDetail = objTemplateAccount.Panel.Details[CurrentRow.Cells[1].Tag.ToString()];
                    //Sets the Job DropDown to the Template Choice
                    if ((objTemplateDetail != null) && objTemplateDetail.SavedValue != null) {
                        // When a fourth column exists and holds a value for this row, the template
                        // value is not shown and column 2 is emptied.
                        if (dgvPropOptions.Columns.Count > 3 && CurrentRow.Cells[3].Value != null) {
                            //This sets the Properties Grid Upload Comobo to nothing
                            CurrentRow.Cells[2].Value = null;
                        } else if ((CurrentRow.Cells[2] is DataGridViewComboBoxCell) && objTemplateDetail.Restrictions.Restriction.Type != PanelDefinition.RESTRICTION_TYPE.TYPE_ENUM) {
                            //This sets up the combobox
                            CurrentRow.Cells[2].Value = objTemplateDetail.SavedValue;
                        } else if (objTemplateDetail.Restrictions.Restriction.Type == PanelDefinition.RESTRICTION_TYPE.TYPE_ENUM) {
                            //This handles the combobox cells
                            PanelDefinition.IEnumeratedType objEnumType = null;
                            // For an enum restriction the saved value is turned into its display
                            // name through GetName, so the cell shows the name rather than the raw
                            // value.
                            objEnumType = (PanelDefinition.IEnumeratedType)objTemplateDetail.Restrictions.Restriction;
                            CurrentRow.Cells[2].Value = objEnumType.GetName(objTemplateDetail.SavedValue);
                        } else {
                            CurrentRow.Cells[2].Value = objTemplateDetail.SavedValue;
                        }
                    } else if (objTemplateDetail != null) {
                        // When the detail has no saved value, column 2 is emptied if column 3 is
                        // empty; otherwise it gets GetNullValue of the detail's current value and
                        // restriction.
                        if (dgvPropOptions.Columns.Count > 3 && CurrentRow.Cells[3].Value == null) {
                            //This sets the Properties Grid Upload Comobo to nothing
                            CurrentRow.Cells[2].Value = null;
                        } else {
                            CurrentRow.Cells[2].Value = GetNullValue(objTemplateDetail.Value, objTemplateDetail.Restrictions.Restriction);
                        }
                    } else if (objTemplateDetail == null) {
                        // A detail missing from the panel is looked for on a sub-device when its
                        // key starts with the panel type ID followed by ".5480(". For example,
                        // with type ID 12 the key must begin with "12.5480(".
                        if (CurrentRow.Cells[1].Tag.ToString().StartsWith(string.Format("{0}.5480(", objTemplateAccount.Panel.Type.ID)))
						{
							ModIndex = CommonTools.StringHelper.ReturnModPropertyIndex(CurrentRow.Cells[1].Tag.ToString());
							// The index taken from the key is converted with Convert.ToInt32, so a
							// non-numeric index throws a FormatException here.
							objDevice =	objTemplateAccount.Panel.SubDevices[Convert.ToInt32(ModIndex)];
							if (objDevice != null) {
								ModSuffix = CommonTools.StringHelper.ReturnModPropertySuffix(CurrentRow.Cells[1].Tag.ToString());
								// The key's suffix names the property on the sub-device.
								objTemplateDetail = objDevice.Details[ModSuffix];
							}
							if ((objTemplateDetail != null) && objTemplateDetail.SavedValue != null) {
								if (dgvPropOptions.Columns.Count > 3 && CurrentRow.Cells[3].Value != null) {
									//This sets the Properties Grid Upload Combo to nothing
									CurrentRow.Cells[2].Value = null;
								} else if ((CurrentRow.Cells[2] is DataGridViewComboBoxCell) && objTemplateDetail.Restrictions.Restriction.Type != PanelDefinition.RESTRICTION_TYPE.TYPE_ENUM) {
									//This sets up the combobox
									CurrentRow.Cells[2].Value = objTemplateDetail.SavedValue;
								} else if (objTemplateDetail.Restrictions.Restriction.Type == PanelDefinition.RESTRICTION_TYPE.TYPE_ENUM) {
									//This handles the combobox cells
									PanelDefinition.IEnumeratedType objEnumType = null;
									objEnumType = (PanelDefinition.IEnumeratedType)objTemplateDetail.Restrictions.Restriction;
									CurrentRow.Cells[2].Value = objEnumType.GetName(objTemplateDetail.SavedValue);
								} else {
									CurrentRow.Cells[2].Value = objTemplateDetail.SavedValue;
								}
							}
						}
					}
				}
				
			}
			// Releases the panel details that LoadAccount created for this template.
			ReleasePanelDetails();
			Cursor.Current = Cursors.Default;
		}

		/// <summary>
		/// Builds an account for the panel template. Any earlier panel details are released before
		/// new ones are created.
		/// </summary>
		protected EDUIWorkflowInterfaces.IPanelAccount LoadAccount(int panelID)
		{
			EDUIWorkflowInterfaces.IPanelAccount ILoadAccount = new __UIWorkFlow.CPanelAccount();
			ReleasePanelDetails();
			CreatePanelDetails();
			// The details, type ID and panel ID are set on the panel before GetPanelTemplate is
			// called, so that call receives a panel that already carries them.
			ILoadAccount.Panel.PanelDetails = iPanelDetails;
			ILoadAccount.Panel.Type.ID = iPanelDetails.BaseObjectID;
			ILoadAccount.Panel.ID = panelID;
			m_Workflow.GetPanelTemplate(ILoadAccount.Panel);
			return ILoadAccount;
		}

		private void tsCboPanelType_SelectedIndexChanged(object sender, EventArgs e)
		{
			// Clears the status choice before an unfiltered reload.
			// tsJobStatus_SelectedIndexChanged then finds no selected item and starts no status
			// load.
			tsJobStatus.SelectedIndex = -1;
			LoadBatchBasedOnPanelType();
		}

		private void LoadBatchBasedOnPanelType()
		{
			try {
				PanelDefinition.IPanelDefinition objPanelType = null;
				blnPanelTypeChanged = false;
				bool blnPanelDefnChanged = false;
				stbStatus.Panels[1].Text = ResourceStrings.LoadString("BATCHIMPORT_LOADINGACCOUNTS");
				Cursor.Current = Cursors.WaitCursor;
				objPanelType = (PanelDefinition.IPanelDefinition)tsCboPanelType.SelectedItem;

				if ((objPanelType != null)) {
					// The comparison is by reference, so property rows are cleared, and the
					// template lists rebuilt further down, only when a different definition object
					// is chosen.
					if (!System.Object.ReferenceEquals(objPanelType, tempOldPanelDef)) {
						blnPanelTypeChanged = true;
						dgvPropOptions.Rows.Clear();
						tempOldPanelDef = objPanelType;
					}

					m_intPanelType = objPanelType.BaseObjectID;
					m_PanelType = objPanelType.Name;
					// m_PanelType starts as the definition name and is replaced by the name of the
					// first workflow panel type whose ID matches.
					foreach (EDUIWorkflowInterfaces.IPanelType listItem in modMain.gbl_Workflow.PanelTypes) {
						if (listItem.ID == objPanelType.BaseObjectID) {
							m_PanelType = listItem.Name;
							break;
						}
					}
					// Unless accounts come from the account summary, the search is reset to filter
					// on panel type, with up to 20000 records. Each criteria string ends with a
					// comma.
					if (!m_blnLoadFromAcntSum) {
						objAccounts = null;
						SearchCriteria.SearchIDs = "6" + ",";
						SearchCriteria.Filter = "Panel Type" + ",";
						SearchCriteria.LookFor = m_PanelType + ",";
						SearchCriteria.MaxRecords = 20000;
					}

					dgvAccounts.Rows.Clear();

					LockUnlockControl(false);

					// A non-null m_ImportFields means the accounts come from an import, so valid
					// accounts are checked and the imported fields are added before the grid is
					// loaded.
					if ((m_ImportFields != null)) {
						if (blnPanelDefnChanged && (m_LogImportData != null)) {
							m_blnLogIndicator = true;
							tmDelay.Enabled = true;
							tmDelay.Start();
						}

						// With no valid accounts the load stops early. The finally block still
						// unlocks the control and resets the cursor.
						if (m_objValidAcnts == null) {
							stbStatus.Panels[1].Text = "";
							LockUnlockControl(true);
							return;
						}

                        AddSelectedImportFieldstoAccounts();

                        LoadAccountsDataOntoGrid("");

					} else {
						LoadAccountsDataOntoGrid("");
					}

					// Job and panel templates are repopulated when the panel type changed or when
					// the job template list is empty.
					if ((blnPanelTypeChanged || tsCboJobTemplate.Items.Count == 0)) {
						PopulateJobTemplates();
						PopulatePanelTemplates(null);
					}
					CallType = m_CallType;
					// Clears the import flag so the next status load runs the import setup again.
					m_blnInvokedImport = false;

				}
				stbStatus.Panels[1].Text = "";
			} catch (Exception e) {
				MessageBox.Show(ResourceStrings.LoadString("BATCHJOBS_ERROR_IN_BATCHPROCESS") + "  " + e.Message, ResourceStrings.LoadString("BATCH_JOBSTAB"), MessageBoxButtons.OK, MessageBoxIcon.Error);
			} finally {
				LockUnlockControl(true);
				Cursor.Current = Cursors.Default;
			}
		}

		/// <summary>
		/// Reloads the accounts grid filtered by strJobStatus for the selected panel type.
		/// strJobStatus is passed to LoadAccountsDataOntoGrid and checked with Trim.
		/// </summary>
		private void LoadBatchBasedOnStatus(string strJobStatus)
		{
			try {
				PanelDefinition.IPanelDefinition objPanelType = null;
				bool blnPanelDefnChanged = false;
				stbStatus.Panels[1].Text = ResourceStrings.LoadString("BATCHIMPORT_LOADINGACCOUNTS");
				objPanelType = (PanelDefinition.IPanelDefinition)tsCboPanelType.SelectedItem;

				if ((objPanelType != null)) {
					Cursor.Current = Cursors.WaitCursor;

					dgvAccounts.Rows.Clear();

					LockUnlockControl(false);

					if ((m_ImportFields != null)) {
						// The import setup is skipped when the load was started by an import,
						// because that path has already added the import fields.
						if (!m_blnInvokedImport) {
							if (blnPanelDefnChanged && (m_LogImportData != null)) {
								m_blnLogIndicator = true;
								tmDelay.Enabled = true;
								tmDelay.Start();
							}

							if (m_objValidAcnts == null) {
								stbStatus.Panels[1].Text = "";
								LockUnlockControl(true);
								return;
							}

							m_intPanelType = objPanelType.BaseObjectID;

                            AddSelectedImportFieldstoAccounts();
						}

						// Imported accounts are loaded only when m_AccountFolder is set and its ID
						// is -1; otherwise the grid stays cleared.
						if ((m_AccountFolder != null) && m_AccountFolder.ID == -1) {
							LoadAccountsDataOntoGrid(strJobStatus);
							if (dgvAccounts.Rows.Count > 0) {
								tsbSelectAllAcc.Enabled = true;
								tsbSelectNoneAcc.Enabled = true;
							}
						}

					} else {
						// A blank or whitespace-only status also clears the status combo
						// selection.
						if (string.IsNullOrEmpty(strJobStatus.Trim())) {
							tsJobStatus.SelectedIndex = -1;
						}
						LoadAccountsDataOntoGrid(strJobStatus);

						if (dgvAccounts.Rows.Count > 0) {
							tsbSelectAllAcc.Enabled = true;
							tsbSelectNoneAcc.Enabled = true;
						}
					}
					CallType = m_CallType;
					m_blnInvokedImport = false;

					Cursor.Current = Cursors.Default;

				}
				stbStatus.Panels[1].Text = "";
			} catch (Exception e) {
				MessageBox.Show(ResourceStrings.LoadString("BATCHJOBS_ERROR_IN_BATCHPROCESS") + "  " + e.Message, ResourceStrings.LoadString("BATCH_JOBSTAB"), MessageBoxButtons.OK, MessageBoxIcon.Error);
			} finally {
				LockUnlockControl(true);
			}
		}

		private void tsCboJobTemplate_Enter(object sender, EventArgs e)
		{
			// Entering the job template combo while a job load is running raises the cancel flag
			// and marks the load as no longer in progress.
			if (m_blnLoadJobInprogress) {
				m_blnCancelCurrentLoad = true;
				m_blnLoadJobInprogress = false;
			}
		}

		private void tsCboJobTemplate_SelectedIndexChanged(object sender, EventArgs e)
		{
			EDUIWorkflowInterfaces.IJobTemplate SelJobTemplate = null;

			// With an empty accounts grid no template is applied; only the panel template combo is
			// re-enabled at the end.
			if (dgvAccounts.Rows.Count > 0) {
				Cursor.Current = Cursors.WaitCursor;

				if (tsCboJobTemplate.SelectedItem != null) {
					SelJobTemplate = (EDUIWorkflowInterfaces.IJobTemplate)tsCboJobTemplate.SelectedItem;
					// Fills the template through the workflow before its Details, OEMState and
					// settings are copied into CurrentJob.
					m_Workflow.GetJobTemplate(SelJobTemplate, false);

					CurrentJob.Details = SelJobTemplate.Details;
					CurrentJob.OEMState = SelJobTemplate.OEMState;

					//Sets the Diff tracking and set panel time according to the Job 
					CurrentJob.EnableDiffTracking = SelJobTemplate.EnableDiffTracking;
					m_EnableDiffTracking = SelJobTemplate.EnableDiffTracking;
                    m_SetPanelTime = SelJobTemplate.SetPanelTime;

					// The panel template combo stays disabled while PopulateJobDetails runs and is
					// enabled again afterwards.
					tscboPanelTemplate.Enabled = false;
					
					PopulateJobDetails();

					tscboPanelTemplate.Enabled = true;
					ReleasePanelDetails();

					tsbSelectAllAcc.Enabled = true;
					tsbSelectNoneAcc.Enabled = true;
					tsbSelectAllProp.Enabled = true;
					tsbSelectNoneProp.Enabled = true;
					tsbRun.Enabled = true;
					tsbUpdateOnly.Enabled = true;
					// Selects every property row after the job details are loaded.
					this.tsbSelectAllProp_Click(this, e);
				}
			}
			tscboPanelTemplate.Enabled = true;
		}

		private void tsJobStatus_SelectedIndexChanged(object sender, EventArgs e)
		{
			// Both combos must have a selection, and both tests are evaluated before a status load
			// starts.
			if ((tsJobStatus.SelectedItem != null) & (tsCboPanelType.SelectedItem != null)) {
				LoadBatchBasedOnStatus(tsJobStatus.Text);
			}
		}

		private void dgvAccounts_KeyDown(object sender, KeyEventArgs e)
		{
			//Refreshes the account grid on F5 keypress
			if (e.KeyCode == Keys.F5) {
				this.tsbRefresh_Click(sender, e);
			}
		}

		private void dgvPropOptions_KeyDown(object sender, KeyEventArgs e)
		{
			//Called Help on F1 keypress
			if (e.KeyCode == Keys.F1) {
				this.tsbHelp_Click(sender, e);
			}
		}

		private void tsbViewLog_Click(object sender, EventArgs e)
		{
			// The log file sits under the common application data folder; its file name comes from
			// the resources.
			string strlogPath = System.IO.Path.Combine(System.Environment.GetFolderPath(System.Environment.SpecialFolder.CommonApplicationData), "Northwind Suite\\EDUI\\" + ResourceStrings.LoadString("BATCH_IMPORT_LOGFILE"));
			
            if (File.Exists(strlogPath) == true) {
				// The error indicator, status text and timer are cleared before the log opens, so
				// the indicator does not reappear for a log that has been seen.
				ErrorProvider1.Clear();
				stbStatus.Panels[1].Text = "";
				tmDelay.Enabled = false;
				tmDelay.Stop();
				m_blnLogIndicator = false;
				System.Diagnostics.Process.Start(CONST_NOTEPAD, strlogPath);
			} else {
				MessageBox.Show(ResourceStrings.LoadString("BATCH_IMPORT_NOLOGDETAILS"), ResourceStrings.LoadString("BATCH_IMPORT_TITLE"));
			}
		}

		public void tsbtnSelectedPath_Click(object sender, EventArgs e)
		{
			Cursor.Current = Cursors.WaitCursor;
			SelectImportFields objChooseImport = new SelectImportFields();
			Cursor.Current = Cursors.Default;
		}

		/// <summary>
		/// Asks for a data file. On a chosen file it stops the log indicator, shows and stores the
		/// path, clears the status filter and reloads the batch for the current panel type.
		/// </summary>
		public void ImportBatchAccounts()
		{
            string strFilePath = "";

            //Display the Import selection Window
            if (modMain.SelectDataFile(ref strFilePath) == true)
            {
                tmDelay.Enabled = false;
                tmDelay.Stop();
                m_blnLogIndicator = false;

                tstxtPath.Text = strFilePath;

                tstxtPath.ToolTipText = tstxtPath.Text;
                m_ImportPath = strFilePath;
                tsJobStatus.SelectedIndex = -1;
                LoadBatchBasedOnPanelType();
            }
		}

		private void dgvPropOptions_DataError(object sender, DataGridViewDataErrorEventArgs e)
		{
			//Will just let the cells have its lasted value 
			//but wont display unvalid values 
			//*See tsbcboPanelTemplate_SelectedIndexChanged
		}

		private void tsbClose_MouseDown(object sender, MouseEventArgs e)
		{
			//Loading jobs template
			if (m_blnLoadJobInprogress) {
				m_blnCancelCurrentLoad = true;
				m_blnLoadJobInprogress = false;
				return;
			}
		}

		/// <summary>
		/// Runs on the UI thread, invoking itself there when called from another thread. It blinks
		/// the indicator on ToolStrip2, then stops the timer and clears the flag, so each raise
		/// shows the indicator once.
		/// </summary>
		private void tmDelay_Tick(object sender, EventArgs e)
		{
			if (this.InvokeRequired) {
				this.Invoke(new MethodInvoker(() => tmDelay_Tick(sender, e)));
				return;
			}

			if (m_blnLogIndicator) {
				ErrorProvider1.Clear();
				ErrorProvider1.BlinkStyle = ErrorBlinkStyle.AlwaysBlink;
				ErrorProvider1.SetError(ToolStrip2, ResourceStrings.LoadString("BATCH_IMPORT_ERRIND_VIEWLOG"));
				tmDelay.Stop();
				m_blnLogIndicator = false;
				stbStatus.Panels[1].Text = ResourceStrings.LoadString("BATCH_IMPORT_ERRIND_VIEWLOG");
			}
		}

		/// <summary>
		/// Shows the log indicator at once, without a timer or a blink style change, marshalling to
		/// the UI thread when needed.
		/// </summary>
		private void SetLogIndicator()
		{
			if (this.InvokeRequired) {
				this.Invoke(new MethodInvoker(() => SetLogIndicator()));
				return;
			}
			ErrorProvider1.Clear();
			ErrorProvider1.SetError(ToolStrip2, ResourceStrings.LoadString("BATCH_IMPORT_ERRIND_VIEWLOG"));
			stbStatus.Panels[1].Text = ResourceStrings.LoadString("BATCH_IMPORT_ERRIND_VIEWLOG");
		}

		private void btnJobOptions_Click(object sender, EventArgs e)
		{
			// The dialog starts with the current settings, which are written back only when it
			// returns OK.
			frmBatchSettings frmSettings = new frmBatchSettings(m_RHRValue, m_CallType, m_EnableDiffTracking,
                                                                m_SetPanelTime, m_TimeOfDayOffset, m_UseUnassigned,
                                                                m_Start, m_Stop);
			if (frmSettings.ShowDialog() == DialogResult.OK) {
				m_RHRValue = frmSettings.RingHangRing;
				// CallType is set through its property rather than the field.
				CallType = frmSettings.CallType;
				m_EnableDiffTracking = frmSettings.DiffTracking;
                m_SetPanelTime = frmSettings.SetPanelTime;
				m_TimeOfDayOffset = frmSettings.TimeOfDayOffset;
				m_UseUnassigned = frmSettings.UseUnassigned;
				m_Start = frmSettings.StartTime;
				m_Stop = frmSettings.StopTime;
			}

			frmSettings = null;
		}
		#endregion

		#region Scroll Bar Movement
		/// <summary>
		/// Marks the wheel event as handled, so the default wheel scrolling of the control it is
		/// attached to does not happen.
		/// </summary>
		private void OnMouseWheel(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			((System.Windows.Forms.HandledMouseEventArgs)e).Handled = true;
		}

		#endregion

		#region Subclasses
		/// <summary>
		/// Row model for a property option: the selection flag, the property's full name and its
		/// value as text.
		/// </summary>
		private class JobOptionsData
		{
			public JobOptionsData()
			{
			}

			/// <summary>
			/// Copies the instance's FullName and StringValue and keeps the instance itself in Tag.
			/// </summary>
			public JobOptionsData(PanelDefinition.IObjectInstance iObj)
			{
				this.PropertyName = iObj.FullName;
				this.Value = iObj.StringValue;
				this.Tag = iObj;
			}

			public bool Select { get; set; }
			public string PropertyName { get; set; }
			public string Value { get; set; }
			public bool ReadOnly { get; set; }
			public object Tag { get; set; }
		}

        private partial class AccountsData
        {
            /// <summary>
            /// Starts every text field as an empty string and leaves no panel account attached.
            /// </summary>
            public AccountsData()
            {
                AccountNumber = "";
                ExtMappingValue = "";
                PanelType = "";
                PhoneNumber = "";
                JobStatus = "";
                Folder = "";
                PanelAccount = null;
            }
        }

		#endregion
	}
    #pragma warning restore
}
