/*
 * Turns the batch-job screen's property grid and account selection into a job definition and
 * starts it. RetrieveJobDetails clears the current job and zeroes m_JobType. It calls
 * RetrieveSecurityValues, which fills a CPanelSecurity and adds download details for security
 * properties. It then adds the remaining checked rows and picks the job type from the upload and
 * download bits in m_JobType. The grid handlers keep the value column (2) and the import-mapping
 * column (3) exclusive per row. The Run buttons validate the selection on the UI thread and then
 * run ExecuteJob on a new thread.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Diagnostics;
using System.Windows.Forms;
using PanelDefinition2;
using EDUIRes;
using System.Threading;
using __UIWorkFlow;
using EDUIWorkflowInterfaces;

namespace EDUI
{
	public partial class BatchJobs2 : UserControl
	{
		/// <summary>
		/// Handles checked rows that are not "&lt;UPLOAD&gt;" and whose property ID in Cells[1].Tag
		/// matches a security alias. Each row's value goes into one CPanelSecurity, which is
		/// attached to CurrentJob at the end. RetrieveJobDetails calls this after clearing the
		/// details and zeroing m_JobType.
		/// </summary>
		private void RetrieveSecurityValues(CPanelAccount objAccountDetails)
		{
			CPanelSecurity cpanelSecurity = new CPanelSecurity();
			string newValue = null;
			// This starting alias never decides anything, because the loop body only runs after
			// IsSecurityProp has matched and overwritten it.
			PROPERTY_ALIAS propAlias = PROPERTY_ALIAS.PA_AccountNumber;
			PROPERTYACTION propertyAction = PROPERTYACTION.NONE;
			string value = "";
			CRestriction restriction = null;
			foreach (DataGridViewRow oRow in this.dgvPropOptions.Rows)
			{
				// Convert.ToBoolean turns a null check-box value into false, so a row never ticked
				// counts as unchecked.
				if (Convert.ToBoolean(oRow.Cells[0].Value) && (oRow.Cells[2].Value == null || !(oRow.Cells[2].Value.ToString() == "<UPLOAD>")) && this.IsSecurityProp(oRow.Cells[1].Tag.ToString(), ref propAlias))
				{
					// With import data loaded, a mapped file column in cell 3 wins over the typed
					// value. The value is read from the file for this account number and
					// extension.
					if (this.m_ImportFields != null && this.m_ImportFields.Rows.Count > 0)
					{
						if (oRow.Cells[3].Value != null)
						{
							newValue = this.GetNewValuefromFile(oRow.Cells[3].Value.ToString(), objAccountDetails.AccountNumber.ToString(), objAccountDetails.AccountExtension.Extension).ToString();
							if (newValue != null)
							{
								value = newValue;
							}
						}
						else
						{
							// With no mapping, the typed cell value is used, falling back to the
							// restriction's null default. Cells[2].Tag must hold the row's
							// CObjectInstance.
							restriction = ((CObjectInstance)oRow.Cells[2].Tag).Restriction;
							value = this.GetNullValue(oRow.Cells[2].Value, restriction).ToString();
						}
					}
					else
					{
						restriction = ((CObjectInstance)oRow.Cells[2].Tag).Restriction;
						value = this.GetNullValue(oRow.Cells[2].Value, restriction).ToString();
					}
					switch (propAlias)
					{
						case PROPERTY_ALIAS.PA_AccountNumber:
							propertyAction = PROPERTYACTION.UPD_ACCOUNT;
							// Account numbers are stored upper-cased, so "ab12" becomes "AB12".
							cpanelSecurity.NewAccountNumber = value.ToUpper();
							break;
						case PROPERTY_ALIAS.PA_AccountExtension:
							// -1 means "record no extension detail" (see the test below). Both
							// assign actions use CurrentExt.ID. DROPCURRENT_EXT_DOWNLOADCSPHONE
							// uses 0, which still passes the > -1 test.
							cpanelSecurity.NewAccountExtensionID = -1;
							propertyAction = PROPERTYACTION.UPD_EXTENSION;
							switch (this.CurAcntExtAction)
							{
								case BatchJobs2.ChangeExtensionAction.ASSIGN_ACCT_TO_NEWEXT:
									cpanelSecurity.NewAccountExtensionID = this.CurrentExt.ID;
									break;
								case BatchJobs2.ChangeExtensionAction.DROPCURRENT_EXT_AND_ASSIGN_NEWEXT:
									cpanelSecurity.NewAccountExtensionID = this.CurrentExt.ID;
									break;
								case BatchJobs2.ChangeExtensionAction.DROPCURRENT_EXT_DOWNLOADCSPHONE:
									cpanelSecurity.NewAccountExtensionID = 0;
									break;
								case BatchJobs2.ChangeExtensionAction.DOWNLOAD_NEWACCOUNT:
									cpanelSecurity.NewAccountExtensionID = -1;
									break;
								case BatchJobs2.ChangeExtensionAction.DOWNLOAD_CSPHONEVALUE:
									cpanelSecurity.NewAccountExtensionID = -1;
									break;
								default:
									cpanelSecurity.NewAccountExtensionID = -1;
									break;
							}
							cpanelSecurity.NewAccountExtensionNumber = value;
							break;
						case PROPERTY_ALIAS.PA_Downloader:
							propertyAction = PROPERTYACTION.UPD_DOWNLOADER;
							cpanelSecurity.DownloaderCode = value;
							break;
						case PROPERTY_ALIAS.PA_Dealer:
							propertyAction = PROPERTYACTION.UPD_DEALER;
							cpanelSecurity.DealerCode = value;
							break;
					}
					// Non-extension security rows always get a detail, using CurrentJob.ID.
					// Extension rows get one only when the ID is 0 or more. Otherwise
					// RetrieveJobDetails adds the extension row itself, so it is never added
					// twice.
					if (propAlias != PROPERTY_ALIAS.PA_AccountExtension)
					{
						this.CurrentJob.Details.Add(new CJobDetail(this.CurrentJob.ID, oRow.Cells[1].Tag.ToString(), propertyAction));
					}
					else if (propAlias == PROPERTY_ALIAS.PA_AccountExtension && cpanelSecurity.NewAccountExtensionID > -1)
					{
						this.CurrentJob.Details.Add(new CJobDetail(this.CurrentJob.ID, oRow.Cells[1].Tag.ToString(), propertyAction));
					}
					// Bit 2 marks a download. The filter above already excluded "<UPLOAD>" rows.
					this.m_JobType |= 2;
				}
			}
			// Attached even when no row matched, leaving the job with an empty CPanelSecurity.
			this.CurrentJob.PanelSecurity = cpanelSecurity;
		}

		/// <summary>
		/// Returns the cell value if there is one. If not, it returns the restriction's NullValue,
		/// or "" for a string pattern restriction, or null for anything else.
		/// </summary>
		public object GetNullValue(object obj, CRestriction iRestrict)
		{
			if (obj != null)
			{
				return obj;
			}
			// iRestrict is only read when obj is null, so a non-null cell value needs no
			// restriction.
			if (iRestrict.NullValue == null)
			{
				if (iRestrict.Type == RESTRICTION_TYPE.RESTRICTION_STRINGPATTERN)
				{
					return "";
				}
				return null;
			}
			else
			{
				return iRestrict.NullValue;
			}
		}

		/// <summary>
		/// Only string-pattern restrictions limit keystrokes, through their IStringPattern
		/// character check. With no restriction, or any other restriction type, every character is
		/// accepted.
		/// </summary>
		protected bool ValidateObjectKeyChar(CObjectInstance obj, char keyChar)
		{
			CRestriction restriction = null;
			if (obj.Restriction != null)
			{
				restriction = obj.Restriction;
				if (restriction.Type == RESTRICTION_TYPE.RESTRICTION_STRINGPATTERN)
				{
					return ((IStringPattern)restriction).ValidateChar(keyChar);
				}
				return true;
			}
			else
			{
				return true;
			}
		}

		private void ClearJobDetails()
		{
			// Assigns a fresh collection instead of clearing the old one, so any earlier reference
			// to the old details keeps its items.
			this.CurrentJob.Details = new CJobDetails();
		}

		/// <summary>
		/// Returns the first to-do type whose Name contains sTodoType as a case-sensitive
		/// substring. For example, "Merge" matches any name containing "Merge". Returns null when
		/// none matches.
		/// </summary>
		private ILookupString FindJobTodoType(string sTodoType)
		{
			for (int i = 0; i <= this.m_Workflow.JobToDoTypes.Count - 1; i++)
			{
				if (this.m_Workflow.JobToDoTypes[i].Name.IndexOf(sTodoType) >= 0)
				{
					return this.m_Workflow.JobToDoTypes[i];
				}
			}
			return null;
		}

		/// <summary>
		/// Keeps the value column (2) and the import-mapping column (3) from both being set.
		/// Finishing an edit in one clears the other. The column-count check guards grids built
		/// without the mapping column.
		/// </summary>
		private void dgvPropOptions_CellEndEdit(object sender, DataGridViewCellEventArgs e)
		{
			if (e.ColumnIndex == 2)
			{
				if (this.dgvPropOptions.Columns.Count > 3 && this.dgvPropOptions.Rows[e.RowIndex].Cells[3].Value != null && this.dgvPropOptions.Rows[e.RowIndex].Cells[2].Value != null)
				{
					this.dgvPropOptions.Rows[e.RowIndex].Cells[3].Value = null;
					return;
				}
			}
			else if (e.ColumnIndex == 3 && this.dgvPropOptions.Rows[e.RowIndex].Cells[2].Value != null && this.dgvPropOptions.Rows[e.RowIndex].Cells[3].Value != null)
			{
				this.dgvPropOptions.Rows[e.RowIndex].Cells[2].Value = null;
			}
		}

		/// <summary>
		/// Column 3 rejects a mapping already chosen on another row. Column 2 checks non-empty
		/// values other than "&lt;UPLOAD&gt;" with ValidateValueInNonMappedColumns.
		/// </summary>
		private void dgvPropOptions_CellValidating(object sender, DataGridViewCellValidatingEventArgs e)
		{
			CObjectInstance cobjectInstance = null;
			DataGridViewRow dataGridViewRow = null;
			DataGridViewRow dataGridViewRow2 = null;
			if (e.ColumnIndex == 3)
			{
				if (e.FormattedValue != null)
				{
					foreach (object obj in this.dgvPropOptions.Rows)
					{
						dataGridViewRow = (DataGridViewRow)obj;
						// Mappings are compared by their string form. The row being edited is
						// skipped so it does not clash with itself.
						if (dataGridViewRow.Cells[3].Value != null && dataGridViewRow.Cells[3].Value.ToString() == e.FormattedValue.ToString() && dataGridViewRow.Index != e.RowIndex)
						{
							MessageBox.Show(string.Format(ResourceStrings.LoadString("BATCH_IMPORT_SELECTEDOPTALREADYASSIGNED"), this.dgvPropOptions.Rows[dataGridViewRow.Index].Cells[1].Value), ResourceStrings.LoadString("BATCH_IMPORT_TITLE"), MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
							((DataGridViewComboBoxEditingControl)this.dgvPropOptions.EditingControl).SelectedIndex = 0;
							e.Cancel = true;
							return;
						}
					}
					return;
				}
			}
			else if (e.ColumnIndex == 2)
			{
				dataGridViewRow2 = this.dgvPropOptions.Rows[e.RowIndex];
				if (e.FormattedValue != null && !string.IsNullOrEmpty(e.FormattedValue.ToString()) && e.FormattedValue.ToString() != "<UPLOAD>")
				{
					if (this.ValidateValueInNonMappedColumns(this.dgvPropOptions.Rows[e.RowIndex], e.FormattedValue.ToString()))
					{
						// A valid typed value clears this row's mapping, keeping the two columns
						// exclusive.
						if (dataGridViewRow2.Cells.Count > 3)
						{
							if (dataGridViewRow2.Cells[3].Value != null)
							{
								dataGridViewRow2.Cells[3].Value = null;
								return;
							}
						}
					}
					else
					{
						// An invalid entry in a text editor is blanked and the edit cancelled. For
						// other editors, the CObjectInstance is rolled back to its saved value and
						// the grid edit is cancelled.
						if (this.dgvPropOptions.EditingControl != null && typeof(DataGridViewTextBoxEditingControl) == this.dgvPropOptions.EditingControl.GetType())
						{
							MessageBox.Show(ResourceStrings.LoadString("BATCH_IMPORT_INVALID_VALUEENTERED"), "Batch Jobs", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
							((DataGridViewTextBoxEditingControl)this.dgvPropOptions.EditingControl).EditingControlFormattedValue = "";
							e.Cancel = true;
							return;
						}
						cobjectInstance = (CObjectInstance)this.dgvPropOptions.Rows[e.RowIndex].Cells[2].Tag;
						if (cobjectInstance.StringValue != cobjectInstance.StringSavedValue)
						{
							cobjectInstance.Value = cobjectInstance.SavedValue;
							this.dgvPropOptions.CancelEdit();
						}
					}
				}
			}
		}

		private void CreatePanelDetails()
		{
			// Created once and cached, keyed by tempOldPanelDef's base object ID. It stays in
			// place until ReleasePanelDetails, so the ID change alone does not rebuild it.
			if (this.iPanelDetails == null)
			{
				this.iPanelDetails = __UIWorkFlow.__UIWorkFlow.Instance.CreatePanelDetails2(this.tempOldPanelDef.BaseObjectID.ToString());
			}
		}

		private void CreatePanelTemplateDetails()
		{
			if (this.iPanelTemplateDetails == null)
			{
				this.iPanelTemplateDetails = __UIWorkFlow.__UIWorkFlow.Instance.CreatePanelTemplateDetails2(this.tempOldPanelDef.BaseObjectID.ToString());
			}
		}

		/// <summary>
		/// Empties every child collection before dropping the reference, then forces one collection
		/// only if something was released.
		/// </summary>
		private void ReleasePanelDetails()
		{
			bool released = false;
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
				released = true;
			}
			if (released)
			{
				GC.Collect();
			}
		}

		private void ReleasePanelTemplateDetails()
		{
			bool released = false;
			// Releases both the default template details and the cached template details, then
			// runs a single GC.Collect if either existed.
			if (this.m_DefaultPanelTemplateDetails != null)
			{
				this.m_DefaultPanelTemplateDetails.Children.Clear();
				this.m_DefaultPanelTemplateDetails.ObjectGroups.Clear();
				this.m_DefaultPanelTemplateDetails.Descendents.Clear();
				this.m_DefaultPanelTemplateDetails.SimpleDescendents.Clear();
				this.m_DefaultPanelTemplateDetails.ComplexDescendents.Clear();
				this.m_DefaultPanelTemplateDetails.DynamicChildren.Clear();
				this.m_DefaultPanelTemplateDetails.SubDevices.Clear();
				this.m_DefaultPanelTemplateDetails = null;
				released = true;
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
				released = true;
			}
			if (released)
			{
				GC.Collect();
			}
		}

		/// <summary>
		/// Returns the number of job details built. The order matters: RetrieveSecurityValues must
		/// run after the reset and before this loop, because the loop relies on it for download
		/// security rows.
		/// </summary>
		private int RetrieveJobDetails(CPanelAccount objAccountDetails)
		{
			PROPERTYACTION propertyAction = PROPERTYACTION.NONE;
			PROPERTY_ALIAS propAlias = PROPERTY_ALIAS.PA_AccountNumber;
			this.ClearJobDetails();
			this.m_JobType = 0;
			this.RetrieveSecurityValues(objAccountDetails);
			foreach (DataGridViewRow oRow in this.dgvPropOptions.Rows)
			{
				if (Convert.ToBoolean(oRow.Cells[0].Value))
				{
					// "<UPLOAD>" in the value column marks an upload. Any other value, including
					// an empty one, is a download.
					if (oRow.Cells[2].Value != null && oRow.Cells[2].Value.ToString() == "<UPLOAD>")
					{
						propertyAction = PROPERTYACTION.UPD_UPLOAD;
						this.m_JobType |= 1;
					}
					else
					{
						propertyAction = PROPERTYACTION.UPD_DOWNLOAD;
						this.m_JobType |= 2;
					}
					// For IGNORE, DOWNLOAD_NEWACCOUNT and DOWNLOAD_CSPHONEVALUE,
					// RetrieveSecurityValues left the extension ID at -1 and added nothing, so the
					// row is added here. For the other actions it was already added there and is
					// skipped.
					if (this.IsAcntExtMap(oRow.Cells[1].Tag.ToString()))
					{
						switch (this.CurAcntExtAction)
						{
							case BatchJobs2.ChangeExtensionAction.IGNORE:
							case BatchJobs2.ChangeExtensionAction.DOWNLOAD_NEWACCOUNT:
							case BatchJobs2.ChangeExtensionAction.DOWNLOAD_CSPHONEVALUE:
								if (oRow.Cells[2].Value != null && oRow.Cells[2].Value.ToString() == "<UPLOAD>")
								{
									propertyAction = PROPERTYACTION.UPD_UPLOAD;
									this.m_JobType |= 1;
								}
								else
								{
									propertyAction = PROPERTYACTION.UPD_DOWNLOAD;
									this.m_JobType |= 2;
								}
								this.CurrentJob.Details.Add(new CJobDetail(0, oRow.Cells[1].Tag.ToString(), propertyAction));
								continue;
							default:
								continue;
						}
					}
					// Non-security rows are always added. Security rows are added here only as
					// uploads, because their downloads were added in RetrieveSecurityValues.
					if (!this.IsSecurityProp(oRow.Cells[1].Tag.ToString(), ref propAlias) || propertyAction == PROPERTYACTION.UPD_UPLOAD)
					{
						this.CurrentJob.Details.Add(new CJobDetail(0, oRow.Cells[1].Tag.ToString(), propertyAction));
					}
				}
			}
			// m_JobType bits: 1 is upload and 2 is download. One upload row plus one download row
			// gives 1|2 = 3, which selects "Merge". With 0, or with no matching to-do type, TypeID
			// is left unchanged.
			int jobType = this.m_JobType;
			if (jobType != 1)
			{
				if (jobType != 2)
				{
					if (jobType == 3)
					{
						if (this.FindJobTodoType("Merge") != null)
						{
							this.CurrentJob.TypeID = this.FindJobTodoType("Merge").ID;
						}
					}
				}
				else if (this.FindJobTodoType("Download") != null)
				{
					this.CurrentJob.TypeID = this.FindJobTodoType("Download").ID;
				}
			}
			else if (this.FindJobTodoType("Upload") != null)
			{
				this.CurrentJob.TypeID = this.FindJobTodoType("Upload").ID;
			}
			return this.CurrentJob.Details.Count;
		}

		/// <summary>
		/// Checks the aliases for this panel type in the order account number, dealer code,
		/// downloader code, extension. propAlias is only set on a match and is left unchanged when
		/// false is returned.
		/// </summary>
		private bool IsSecurityProp(string propID, ref PROPERTY_ALIAS objPropSecurity)
		{
			// Aliases are looked up per panel type. Each null alias lookup is skipped rather than
			// compared.
			CPanelType cpanelType = new CPanelType();
			cpanelType.ID = this.tempOldPanelDef.BaseObjectID;
			if (this.m_Workflow.PropertyAliases[PROPERTY_ALIAS.PA_AccountNumber, cpanelType] != null && propID == this.m_Workflow.PropertyAliases[PROPERTY_ALIAS.PA_AccountNumber, cpanelType].PropID)
			{
				objPropSecurity = PROPERTY_ALIAS.PA_AccountNumber;
				return true;
			}
			if (this.m_Workflow.PropertyAliases[PROPERTY_ALIAS.PA_Dealer, cpanelType] != null && propID == this.m_Workflow.PropertyAliases[PROPERTY_ALIAS.PA_Dealer, cpanelType].PropID)
			{
				objPropSecurity = PROPERTY_ALIAS.PA_Dealer;
				return true;
			}
			if (this.m_Workflow.PropertyAliases[PROPERTY_ALIAS.PA_Downloader, cpanelType] != null && propID == this.m_Workflow.PropertyAliases[PROPERTY_ALIAS.PA_Downloader, cpanelType].PropID)
			{
				objPropSecurity = PROPERTY_ALIAS.PA_Downloader;
				return true;
			}
			if (this.m_Workflow.PropertyAliases[PROPERTY_ALIAS.PA_AccountExtension, cpanelType] != null && propID == this.m_Workflow.PropertyAliases[PROPERTY_ALIAS.PA_AccountExtension, cpanelType].PropID)
			{
				objPropSecurity = PROPERTY_ALIAS.PA_AccountExtension;
				return true;
			}
			return false;
		}

		private bool IsAcntExtMap(string propID)
		{
			CPanelType cpanelType = new CPanelType();
			cpanelType.ID = this.tempOldPanelDef.BaseObjectID;
			// Compares propID with the extension alias's PropID for the panel type of
			// tempOldPanelDef.
			return propID == this.m_Workflow.PropertyAliases[PROPERTY_ALIAS.PA_AccountExtension, cpanelType].PropID;
		}

		private void tsbSelectAllAcc_Click(object sender, EventArgs e)
		{
			foreach (DataGridViewRow dataGridViewRow in this.dgvAccounts.Rows)
			{
				// Read-only check cells are left as they are. Focus then moves to the property
				// grid.
				if (!Convert.ToBoolean(this.dgvAccounts.Rows[dataGridViewRow.Index].Cells[0].ReadOnly))
				{
					dataGridViewRow.Cells[0].Value = true;
				}
			}
			this.dgvPropOptions.Select();
		}

		private void tsbSelectNoneAcc_Click(object sender, EventArgs e)
		{
			foreach (DataGridViewRow oRow in this.dgvAccounts.Rows)
			{
				// Unlike select-all, this also clears read-only check cells.
				oRow.Cells[0].Value = false;
			}
		}

		private void tsbSelectAllProp_Click(object sender, EventArgs e)
		{
			foreach (DataGridViewRow dataGridViewRow in this.dgvPropOptions.Rows)
			{
				if (!dataGridViewRow.Cells[0].ReadOnly)
				{
					dataGridViewRow.Cells[0].Value = true;
				}
			}
		}

		private void tsbSelectNoneProp_Click(object sender, EventArgs e)
		{
			foreach (DataGridViewRow oRow in this.dgvPropOptions.Rows)
			{
				oRow.Cells[0].Value = false;
			}
		}

		private void tsbUpdateOnly_Click(object sender, EventArgs e)
		{
			try
			{
				// Sets the update-only flag before validating. Nothing here resets it. tsbRun does
				// not touch it.
				this.blnSaveOnlySelected = true;
				if (this.ValidateSelection())
				{
					// Validation has already run on the UI thread. The catch below only covers
					// validation and thread start, not exceptions thrown inside ExecuteJob on the
					// worker thread.
					this.JobThread = new Thread(new ThreadStart(this.ExecuteJob));
					this.JobThread.Start();
				}
			}
			catch (Exception ex)
			{
				MessageBox.Show(ResourceStrings.LoadString("BATCHJOBS_ERROR_IN_BATCHPROCESS") + ": " + ex.Message, ResourceStrings.LoadString("BATCH_JOBSTAB"));
			}
		}

		private void tsbRun_Click(object sender, EventArgs e)
		{
			try
			{
				if (this.ValidateSelection())
				{
					this.JobThread = new Thread(new ThreadStart(this.ExecuteJob));
					this.JobThread.Start();
				}
			}
			catch (Exception ex)
			{
				MessageBox.Show(ResourceStrings.LoadString("BATCHJOBS_ERROR_IN_BATCHPROCESS") + ": " + ex.Message, ResourceStrings.LoadString("BATCH_JOBSTAB"));
			}
		}

		private bool ValidateSelection()
		{
			// Resets the log state, error marks and status text and starts tmDelay before any
			// check, so these happen even when validation then fails.
			this.m_blnLogIndicator = false;
			if (this.m_LogImportData != null)
			{
				this.m_LogImportData.LogCounter = 0;
			}
			this.ErrorProvider1.Clear();
			this.stbStatus.Panels[1].Text = "";
			this.tmDelay.Enabled = true;
			this.tmDelay.Start();
			this.m_InvalidValueAcnts = null;
			this.m_AllSelectedAccounts = new List<string>();
			// The selected-account list (trimmed column-1 values) is built only when import data
			// is loaded.
			if (this.m_ImportFields != null)
			{
				foreach (DataGridViewRow dataGridViewRow in this.dgvAccounts.Rows)
				{
					if (Convert.ToBoolean(this.dgvAccounts.Rows[dataGridViewRow.Index].Cells[0].Value))
					{
						this.m_AllSelectedAccounts.Add(dataGridViewRow.Cells[1].Value.ToString().Trim());
					}
				}
			}
			// Checks run in order: accounts, properties, normal props, import props, then access
			// codes. The first failing check shows its message and stops the chain.
			if (!this.ValidateAccountSelection())
			{
				MessageBox.Show(ResourceStrings.LoadString("BATCHJOBS_SELACCOUNT"), ResourceStrings.LoadString("BATCHJOBS_NOSELECTION"), MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
				return false;
			}
			if (!this.ValidatePropSelection())
			{
				MessageBox.Show(ResourceStrings.LoadString("BATCH_IMPORT_SELECTONEPROP"), ResourceStrings.LoadString("BATCHJOB_NOPROPSELECTION"), MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
				return false;
			}
			if (!this.ValidateNormalProps())
			{
				return false;
			}
			if (this.m_ImportFields != null)
			{
				// Runs only with import data loaded. Its return value does not affect the result
				// here.
				this.ValidateImportProps();
			}
			if (!this.ValidateAccessCodes())
			{
				MessageBox.Show(ResourceStrings.LoadString("BATCH_JOB_CODEWARNING"), ResourceStrings.LoadString("FRMMAIN_BATCHJOB"), MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
				return false;
			}
			return true;
		}

		private bool ValidateAccountSelection()
		{
			bool result;
			try
			{
				foreach (DataGridViewRow dataGridViewRow in this.dgvAccounts.Rows)
				{
					if (Convert.ToBoolean(this.dgvAccounts.Rows[dataGridViewRow.Index].Cells[0].Value))
					{
						return true;
					}
					// A check box being edited has not committed its Value yet, so its pending
					// EditedFormattedValue also counts as a selection.
					if (Convert.ToBoolean(this.dgvAccounts.Rows[dataGridViewRow.Index].Cells[0].IsInEditMode) && Convert.ToBoolean(this.dgvAccounts.Rows[dataGridViewRow.Index].Cells[0].EditedFormattedValue))
					{
						return true;
					}
				}
				result = false;
			}
			catch (Exception ex)
			{
				// Any exception is logged with Trace and treated as "no account selected".
				Trace.WriteLine(ex.Message);
				result = false;
			}
			return result;
		}

		private bool ValidatePropSelection()
		{
			foreach (DataGridViewRow dataGridViewRow in this.dgvPropOptions.Rows)
			{
				// Cell 0 must be a check-box cell for this cast.
				if (Convert.ToBoolean(((DataGridViewCheckBoxCell)dataGridViewRow.Cells[0]).Value))
				{
					return true;
				}
			}
			return false;
		}

		private bool ValidateAccessCodes()
		{
			string dealerCodePropID = "";
			string aliasIDsForCodes_DLR = "";
			string aliasIDsForCodes_CST = "";
			CPanelType cpanelType = new CPanelType();
			cpanelType.ID = this.tempOldPanelDef.BaseObjectID;
			this.iAccessCodePropSelection = 0;
			int panelTypeID = ((CDeviceDefinition)this.tsCboPanelType.SelectedItem).BaseObjectID;
			// Only these four panel type IDs are checked. Every other panel type passes.
			if (panelTypeID != 50 && panelTypeID != 51 && panelTypeID != 65 && panelTypeID != 90)
			{
				return true;
			}
			this.GetAliasIDsForCodes(ref aliasIDsForCodes_DLR, ref aliasIDsForCodes_CST);
			dealerCodePropID = this.m_Workflow.PropertyAliases[PROPERTY_ALIAS.PA_Dealer, cpanelType].PropID;
			foreach (DataGridViewRow dataGridViewRow in this.dgvPropOptions.Rows)
			{
				if (!Convert.ToBoolean(dataGridViewRow.Cells[0].Value))
				{
					continue;
				}
				string propID = dataGridViewRow.Cells[1].Tag.ToString();
				// A null value counts as a download as well as any value other than "<UPLOAD>".
				// Only downloads set bits.
				bool isDownload = dataGridViewRow.Cells[2].Value == null || dataGridViewRow.Cells[2].Value.ToString() != "<UPLOAD>";
				if (propID == dealerCodePropID)
				{
					if (isDownload)
					{
						this.iAccessCodePropSelection |= 1;
					}
				}
				else if (propID == aliasIDsForCodes_DLR)
				{
					if (isDownload)
					{
						this.iAccessCodePropSelection |= 2;
					}
				}
				else if (propID == aliasIDsForCodes_CST)
				{
					if (isDownload)
					{
						this.iAccessCodePropSelection |= 4;
					}
				}
			}
			// Bit 1 is the dealer code, and bits 2 and 4 are the two alias IDs from
			// GetAliasIDsForCodes. Valid only with none or all three downloaded. For example,
			// dealer code plus the first alias gives 1|2 = 3, so this returns false.
			return this.iAccessCodePropSelection == 0 || this.iAccessCodePropSelection == 7;
		}
	}
}
