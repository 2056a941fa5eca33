/*
 * Drives the batch-jobs tab's toolbar: it checks and unchecks account and property rows, validates
 * a selection, starts the job on a background thread, cancels scheduled jobs, closes the tab and
 * refreshes job status. ValidateSelection rebuilds m_AllSelectedAccounts and runs the account,
 * property, normal-value, import and access-code checks in that order, stopping at the first
 * failure. Only when it passes do Run and Update Only start ExecuteJob on JobThread. JobThread,
 * m_CancelFlag and the load flags are the state that the handlers share with the running job and
 * with PopulateJobDetails, which fills the property grid from the current job's details.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Threading;
using System.Windows.Forms;
using CommonTools;
using PanelDefinition;
using EDUIWorkflowInterfaces;
using __UIWorkFlow;
using System.Collections;
using Microsoft.VisualBasic;
using PDOUI;

namespace EDUI
{
    public partial class BatchJobs : System.Windows.Forms.UserControl
    {
        #region Event Handlers

        /// <summary>
        /// Unchecks column 0 of every account row, including read-only ones.
        /// </summary>
        private void tsbSelectNoneAcc_Click(object sender, EventArgs e)
        {
            foreach (DataGridViewRow oRow in dgvAccounts.Rows)
                oRow.Cells[0].Value = false;
        }

        /// <summary>
        /// Checks column 0 of each property row except rows whose check cell is read-only, so
        /// locked rows keep their state.
        /// </summary>
        private void tsbSelectAllProp_Click(object sender, EventArgs e)
        {
            foreach (DataGridViewRow oRow in dgvPropOptions.Rows)
            {
                if (!oRow.Cells[0].ReadOnly)
                    oRow.Cells[0].Value = true;
            }
        }

        /// <summary>
        /// Unlike select-all, this clears every property row, read-only ones included.
        /// </summary>
        private void tsbSelectNoneProp_Click(object sender, EventArgs e)
        {
            foreach (DataGridViewRow oRow in dgvPropOptions.Rows)
                oRow.Cells[0].Value = false;
        }
        //CCR 19 - Changed the function to starting a thread to execute job
        private void tsbUpdateOnly_Click(object sender, EventArgs e)
        {
            try
            {
                // Set before validation and never cleared by this handler, so it is still true
                // when ExecuteJob runs; tsbRun does not touch it.
                blnSaveOnlySelected = true;

                // ValidateSelection shows its own message on failure, so nothing more is reported
                // here when it returns false.
                if (ValidateSelection())
                {
                    //Exclusively for CCR 19 start a thread to process.
                    JobThread = new Thread(new ThreadStart(ExecuteJob));
                    // The job runs off the UI thread. JobThread keeps the reference that
                    // tsbCancel_Click and tsbClose_Click use to test IsAlive.
                    JobThread.Start();
                }
            }
            catch (Exception ex)
            {
                // This catch covers only validation and thread start. An exception thrown inside
                // ExecuteJob on the worker thread does not reach it.
                MessageBox.Show(EDUIRes.ResourceStrings.LoadString("BATCHJOBS_ERROR_IN_BATCHPROCESS") + ": " + ex.Message, EDUIRes.ResourceStrings.LoadString("BATCH_JOBSTAB"));
            }
        }

        /// <summary>
        /// Same path as Update Only, except that blnSaveOnlySelected is left at whatever value it
        /// already holds.
        /// </summary>
        private void tsbRun_Click(object sender, EventArgs e)
        {
            try
            {
                if (ValidateSelection())
                {
                    JobThread = new Thread(new ThreadStart(ExecuteJob));
                    JobThread.Start();
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(EDUIRes.ResourceStrings.LoadString("BATCHJOBS_ERROR_IN_BATCHPROCESS") + ": " + ex.Message, EDUIRes.ResourceStrings.LoadString("BATCH_JOBSTAB"));
            }
        }

        ///<summary>Validates the selected properties, panels, accountsin UI.</summary>
        private bool ValidateSelection()
        {
            // Resets the log state so counts from an earlier validation do not carry into this
            // run.
            m_blnLogIndicator = false;
            if (m_LogImportData != null)
            {
                m_LogImportData.LogCounter = 0; // clear any previously entered values in log file
            }

            ErrorProvider1.Clear();
            stbStatus.Panels[1].Text = "";

            // The delay timer starts on every validation attempt, whether or not the checks below
            // pass.
            this.tmDelay.Enabled = true;
            this.tmDelay.Start();

            // Both collections are reset on each call, so a failed or earlier validation leaves no
            // stale accounts behind.
            this.m_InvalidValueAcnts = null;
            this.m_AllSelectedAccounts = new List<string>(); // clear the collection to store the selected accounts

            #region Collecting the selected accounts.

            // Accounts are gathered only when import fields exist; otherwise m_AllSelectedAccounts
            // stays empty for this run.
            if (m_ImportFields != null)
            {
                foreach (DataGridViewRow oRow in dgvAccounts.Rows)
                {
                    // Convert.ToBoolean(null) is false, so an account whose check cell was never
                    // set counts as unselected. Column 1 supplies the trimmed account value.
                    if (Convert.ToBoolean(dgvAccounts.Rows[oRow.Index].Cells[0].Value))
                    {
                        this.m_AllSelectedAccounts.Add(oRow.Cells[1].Value.ToString().Trim()); 
                    }
                }
            }

            #endregion
            #region To check whether atleast one account is selected or not.

            // This reads the grid directly rather than m_AllSelectedAccounts, so it works without
            // import fields and also sees a check box that is still being edited.
            if (!ValidateAccountSelection())
            {
                MessageBox.Show(EDUIRes.ResourceStrings.LoadString("BATCHJOBS_SELACCOUNT"), EDUIRes.ResourceStrings.LoadString("BATCHJOBS_NOSELECTION"), MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                return false;
            }

            #endregion
            #region To check whether atleast one  property is selected or not.

            if (!ValidatePropSelection())
            {
                MessageBox.Show(EDUIRes.ResourceStrings.LoadString("BATCH_IMPORT_SELECTONEPROP"), EDUIRes.ResourceStrings.LoadString("BATCHJOB_NOPROPSELECTION"), MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                return false;
            }

            #endregion
            #region To check whether any Normal property with empty value

            // On failure no message box is raised at this point before returning false.
            if (!ValidateNormalProps())
            {
                return false;
            }

            #endregion    
            #region To check whether any import text files as selected values for the corresponding properties or not

            if (m_ImportFields != null)
            {
                // Runs only when import fields exist. The call does not decide the result of
                // ValidateSelection.
                ValidateImportProps();
            }

            #endregion            
            #region To Validate Access Code Props

            // Fails when the access-code properties are only partly selected; see
            // ValidateAccessCodes for the all-or-none rule.
            if (!ValidateAccessCodes())
            {
                MessageBox.Show(EDUIRes.ResourceStrings.LoadString("BATCH_JOB_CODEWARNING"), EDUIRes.ResourceStrings.LoadString("FRMMAIN_BATCHJOB"), MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                return false;
            }
            #endregion

            return true;
        }

        /// <summary>
        /// Returns true at the first checked account. A cell in edit mode is read through
        /// EditedFormattedValue because a freshly clicked check box has not yet committed its
        /// Value. An empty grid returns false.
        /// </summary>
        private bool ValidateAccountSelection()
        {
            foreach (DataGridViewRow oRow in dgvAccounts.Rows)
            {
                if (dgvAccounts.Rows[oRow.Index].Cells[0].IsInEditMode)
                {
                    if (Convert.ToBoolean(dgvAccounts.Rows[oRow.Index].Cells[0].EditedFormattedValue))
                    {
                        return true;
                    }
                }
                else if (Convert.ToBoolean(dgvAccounts.Rows[oRow.Index].Cells[0].Value))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Reads only the committed Value of each property check cell, so a box still in edit mode
        /// counts by its previous state. The cast assumes column 0 is a check-box cell.
        /// </summary>
        private bool ValidatePropSelection()
        {
            DataGridViewCheckBoxCell chkCell = new DataGridViewCheckBoxCell();
            foreach (DataGridViewRow oRow in dgvPropOptions.Rows)
            {
                chkCell = (DataGridViewCheckBoxCell)oRow.Cells[0];
                if ((Convert.ToBoolean(chkCell.Value) == true))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Builds a bit mask in iAccessCodePropSelection from the three access-code rows: 1 for the
        /// master access code, 2 for the master codes ID and 4 for the code length. A checked row
        /// sets its bit when column 2 is null or holds anything other than CONST_UPLOAD. For
        /// example, if only the master access code and the code length qualify, the mask is 1 | 4 =
        /// 5 and the method returns false.
        /// </summary>
        private bool ValidateAccessCodes()
        {
            DataGridViewRow oRow = null;
            string iMasterAccessPropID = "";
            string iMasterCodesIDs = "";
            string iCodeLengthPropID = "";
            CPanelType oTempInfo = new CPanelType();
            // The alias lookup uses the panel type of tempOldPanelDef, while the switch below
            // reads the combo box's current selection.
            oTempInfo.ID = tempOldPanelDef.BaseObjectID;
            //CCR ID 378 iAccessCodePropSelection tells what all access code properties are selected to upload
            iAccessCodePropSelection = 0;

            // Only these four panel types have the three-property rule. Every other type passes at
            // once with the mask left at 0.
            switch (((IPanelDefinition)tsCboPanelType.SelectedItem).BaseObjectID)
            {
                case 50:
                case 51:
                case 65:
                case 90:
                    GetAliasIDsForCodes(ref iMasterCodesIDs, ref iCodeLengthPropID);
                    iMasterAccessPropID = this.m_Workflow.PropertyAliases[PROPERTY_ALIAS.MASTER_ACCESS_CODE, oTempInfo].PropID;
                    break;
                default:
                    return true;
            }

            foreach (DataGridViewRow oRow_loopVariable in dgvPropOptions.Rows)
            {
                oRow = oRow_loopVariable;
                if ((Convert.ToBoolean(oRow.Cells[0].Value) == true))
                {
                    //CCr ID 378 calculating iAccessCodePropSelection value.
                    if ((oRow.Cells[1].Tag.ToString() == iMasterAccessPropID))
                    {
                        if (oRow.Cells[2].Value != null)
                        {
                            if (oRow.Cells[2].Value.ToString() != CONST_UPLOAD)
                            {
                                iAccessCodePropSelection |= 1;
                            }
                        }
                        else
                        {
                            iAccessCodePropSelection |= 1;
                        }
                    }
                    else if ((oRow.Cells[1].Tag.ToString() == iMasterCodesIDs))
                    {
                        if (oRow.Cells[2].Value != null)
                        {
                            if (oRow.Cells[2].Value.ToString() != CONST_UPLOAD)
                            {
                                iAccessCodePropSelection |= 2;
                            }
                        }
                        else
                        {
                            iAccessCodePropSelection |= 2;
                        }
                    }
                    else if ((oRow.Cells[1].Tag.ToString() == iCodeLengthPropID))
                    {
                        if (oRow.Cells[2].Value != null)
                        {
                            if (oRow.Cells[2].Value.ToString() != CONST_UPLOAD)
                            {
                                iAccessCodePropSelection |= 4;
                            }
                        }
                        else
                        {
                            iAccessCodePropSelection |= 4;
                        }
                    }
                }
            }

            // A mask of 0 means none of the three rows qualifies, so there is nothing to check.
            if ((iAccessCodePropSelection == 0))
            {
                //No Props selected for upload.
                return true;
            }
            else if ((iAccessCodePropSelection == 7))
            {
                //All the required 3 props are selected.
                return true;
            }
            //CCR ID 378 End
            //Return false if some are selected and some are not.
            return false;
        }

        /// <summary>
        /// Returns a resource key for a warning, or "Proceed". For each of the three access-code
        /// rows, the value comes from the import file in column 3 for this account when that column
        /// exists and is set, else from GetNullValue when column 2 is null, else from column 2's
        /// text. Panel types outside the four listed return "Proceed" without reading the grid.
        /// </summary>
        private string ValidateAccessCodeLengths(IPanelAccount oAccount)
        {
            string iPropIDAccess = "";
            string iPropIDMaster = "";
            string iPropIDLength = "";
            string iMasterAccess = "";
            string iNewMasterAccess = "";
            string iAccessCodeLength = "";
            IRestriction iCurRes = null;
            CPanelType oTemp = new CPanelType();
            oTemp.ID = tempOldPanelDef.BaseObjectID;
            switch (((IPanelDefinition)tsCboPanelType.SelectedItem).BaseObjectID)
            {
                case 50:
                case 51:
                case 65:
                case 90:
                    GetAliasIDsForCodes(ref iPropIDMaster, ref iPropIDLength);
                    iPropIDAccess = this.m_Workflow.PropertyAliases[PROPERTY_ALIAS.MASTER_ACCESS_CODE, oTemp].PropID;
                    break;
                default:
                    // Unlike the grid checks, these rows are read whether or not they are checked.
                    return "Proceed";
            }
            foreach (DataGridViewRow oRowLoop in dgvPropOptions.Rows)
            {
                if (oRowLoop.Cells[1].Tag.ToString() == iPropIDAccess)
                {
                    if (dgvPropOptions.Columns.Count > 3 && oRowLoop.Cells[3].Value != null)
                    {
                        string FullPath = oRowLoop.Cells[3].Value.ToString();

                        // The file lookup is keyed by this account's number and extension, so each
                        // account can get its own new code.
                        iNewMasterAccess = GetNewValuefromFile(FullPath, oAccount.AccountNumber, oAccount.AccountExtension.Extension).ToString();
                    }
                    else if (oRowLoop.Cells[2].Value == null)
                    {
                        // Assumes column 2's Tag holds an IObjectInstance, whose restriction
                        // GetNullValue uses to produce the default value.
                        iCurRes = ((IObjectInstance)oRowLoop.Cells[2].Tag).Restrictions.Restriction;
                        iNewMasterAccess = GetNullValue(oRowLoop.Cells[2].Value, iCurRes).ToString();
                    }
                    else
                    {
                        iNewMasterAccess = oRowLoop.Cells[2].Value.ToString();
                    }
                }
                else if (oRowLoop.Cells[1].Tag.ToString() == iPropIDMaster)
                {
                    if (dgvPropOptions.Columns.Count > 3 && oRowLoop.Cells[3].Value != null)
                    {
                        string FullPath = oRowLoop.Cells[3].Value.ToString();
                        iMasterAccess = GetNewValuefromFile(FullPath, oAccount.AccountNumber, oAccount.AccountExtension.Extension).ToString();
                    }
                    else if (oRowLoop.Cells[2].Value == null)
                    {
                        iCurRes = ((IObjectInstance)oRowLoop.Cells[2].Tag).Restrictions.Restriction;
                        iMasterAccess = GetNullValue(oRowLoop.Cells[2].Value, iCurRes).ToString();
                    }
                    else
                    {
                        iMasterAccess = oRowLoop.Cells[2].Value.ToString();
                    }
                }
                else if (oRowLoop.Cells[1].Tag.ToString() == iPropIDLength)
                {
                    if (dgvPropOptions.Columns.Count > 3 && oRowLoop.Cells[3].Value != null)
                    {
                        string FullPath = oRowLoop.Cells[3].Value.ToString();
                        iAccessCodeLength = GetNewValuefromFile(FullPath, oAccount.AccountNumber, oAccount.AccountExtension.Extension).ToString();
                    }
                    else if (oRowLoop.Cells[2].Value == null)
                    {
                        iCurRes = ((IObjectInstance)oRowLoop.Cells[2].Tag).Restrictions.Restriction;
                        iAccessCodeLength = GetNullValue(oRowLoop.Cells[2].Value, iCurRes).ToString();
                    }
                    else
                    {
                        iAccessCodeLength = oRowLoop.Cells[2].Value.ToString();
                    }
                }
            }
            // Convert.ToInt32 throws on a non-numeric length string. Example: length "4" with
            // master "12345" returns the length warning, whereas "1234" passes this check.
            if (iMasterAccess.Length != Convert.ToInt32(iAccessCodeLength))
            {
                return "BATCH_JOB_CODELENWARNING";
            }
            else if (iNewMasterAccess.Length != Convert.ToInt32(iAccessCodeLength))
            {
                return "BATCH_JOB_CODELENWARNING";
            }
            // Reached only when both codes have the stated length. Ordinal equality of old and new
            // codes, such as "1234" and "1234", gives the master-dealer warning.
            if ((iMasterAccess == iNewMasterAccess))
            {
                return "BATCH_JOB_MASTERDEALER_WARNING";
            }
            return "Proceed";
        }

        /// <summary>
        /// Uses the panel type currently selected in the combo box.
        /// </summary>
        private void GetAliasIDsForCodes(ref string strMasterCode, ref string strCodeLength)
        {
            GetAliasIDsForCodes(((PanelDefinition.IPanelDefinition)tsCboPanelType.SelectedItem).BaseObjectID, ref strMasterCode, ref strCodeLength);
        }

        /// <summary>
        /// The same for a panel type ID; BatchJobs2 calls it with its new-model panel type.
        /// </summary>
        internal static void GetAliasIDsForCodes(int panelTypeID, ref string strMasterCode, ref string strCodeLength)
        {
            // For any other panel type neither ref argument is assigned, so callers keep the
            // values they passed in.
            switch (panelTypeID)
            {
                case 50:
                    strMasterCode = "50.20049.20048";
                    strCodeLength = "50.20049.74";
                    break;
                case 51:
                    strMasterCode = "51.20049.20048";
                    strCodeLength = "51.20049.74";
                    break;
                case 65:
                    strMasterCode = "65.41";
                    strCodeLength = "65.40";
                    break;
                case 90:
                    strMasterCode = "90.20049.20048";
                    strCodeLength = "90.20049.74";
                    break;
            }
        }

        /// <summary>
        /// Sets m_CancelFlag, then calls CancelJobs directly only when no job thread exists or it
        /// has finished. While the thread is alive, only the flag is set here. Answering No, which
        /// is the default button, changes nothing.
        /// </summary>
        private void tsbCancel_Click(object sender, EventArgs e)
        {
            if (MessageBox.Show(EDUIRes.ResourceStrings.LoadString("BATCHJOB_CANCELPROCESS"), EDUIRes.ResourceStrings.LoadString("BATCHJOB_CANCELPROCESSTITLE"), MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button2) == System.Windows.Forms.DialogResult.Yes)
            {
                m_CancelFlag = true;
                if (JobThread != null && JobThread.IsAlive == false)
                {
                    CancelJobs();
                }
                else if (JobThread == null)
                {
                    CancelJobs();
                }
            }
        }

        /// <summary>
        /// This function is used to cancel the active jobs which are created in WF based on UI settings.
        /// </summary>
        private void CancelJobs()
        {
            // This touches controls and may be called from the worker thread, so it re-enters
            // itself on the UI thread through Invoke and returns.
            if (this.InvokeRequired)
            {
                this.Invoke(new Action(() => CancelJobs()));
                return;
            }
            IJob oJob = null;
            this.SetStatusInfo(EDUIRes.ResourceStrings.LoadString("BATCH_IMPORT_CANCELJOBPROCESS"));
            this.LockUnlockControl(true);
            this.RefreshJobs();
            // Lets the status text and the locked controls repaint before the loop below runs.
            Application.DoEvents();
            foreach (DataGridViewRow DR in this.dgvAccounts.Rows)
            {
                if (Convert.ToBoolean(DR.Cells[0].Value) == true)
                {
                    IPanelAccount oPanelaccount = (IPanelAccount)DR.Cells[0].Tag;
                    IJobs jobs = this.objJobs;
                    // Each checked account's Tag holds its IPanelAccount. The job is looked up by
                    // that account's JobID, and accounts with no matching job are skipped.
                    oJob = jobs[oPanelaccount.JobID.ToString()];
                    if (null != oJob)
                    {
                        // we can only cancel a scheduled batch job at the moment
                        if (1 == oJob.Status.ID)
                        {
                            m_Workflow.CancelBatchJob(oJob);
                        }
                    }
                }
            }
            // UpdateJobStatus runs only when the refresh reports at least one job.
            if (this.RefreshJobs() > 0)
            {
                this.UpdateJobStatus();
            }
            this.SetStatusInfo(EDUIRes.ResourceStrings.LoadString("BATCH_IMPORT_JOBCANCELLED"));
            this.SetProgressBar(0);
        }

        /// <summary>
        /// When a job load is in progress, m_blnCancelCurrentLoad makes the PopulateJobDetails loop
        /// stop at its next detail. Every path that closes the tab raises CloseControl if it has a
        /// subscriber and then disposes modMain.tabPageBatchJobs.
        /// </summary>
        private void tsbClose_Click(object sender, EventArgs e)
        {
            if ((m_blnLoadJobInprogress))
            {
                m_blnCancelCurrentLoad = true;
                m_blnLoadJobInprogress = false;
            }
            if ((this.JobThread != null))
            {
                // Only a running job needs confirmation; answering No leaves the tab open and the
                // job running.
                if ((this.JobThread.IsAlive))
                {
                    if (MessageBox.Show(EDUIRes.ResourceStrings.LoadString("BATCHJOB_CLOSEMSG"), EDUIRes.ResourceStrings.LoadString("BATCHJOB_CLOSEMSGTITLE"), MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button2) == System.Windows.Forms.DialogResult.Yes)
                    {
                        this.m_CancelFlag = true;
                        // Active jobs are cancelled on close only when import fields exist.
                        if ((m_ImportFields != null))
                        {
                            this.CancelJobs();
                        }
                        if ((this.CloseControl != null))
                        {
                            this.CloseControl(sender, "Close");
                        }
                        modMain.tabPageBatchJobs.Dispose();
                    }
                }
                else
                {
                    if ((this.CloseControl != null))
                    {
                        this.CloseControl(sender, "Close");
                    }
                    modMain.tabPageBatchJobs.Dispose();
                }
            }
            else
            {
                if ((this.CloseControl != null))
                {
                    this.CloseControl(sender, "Close");
                }
                modMain.tabPageBatchJobs.Dispose();
            }
        }

        private void tsbSearch_Click(object sender, EventArgs e)
        {
            // Raises OpenSearch with "Search" only if a handler is attached.
            if ((OpenSearch != null))
            {
                OpenSearch(sender, "Search");
            }
        }

        private void tsbRefresh_Click(object sender, EventArgs e)
        {
            // Same refresh-then-update rule as at the end of CancelJobs.
            if (RefreshJobs() > 0)
            {
                UpdateJobStatus();
            }
        }

        private void tsbHelp_Click(System.Object sender, System.EventArgs e)
        {
            // The help topic comes from the button's Tag, which must be set or ToString throws.
            modMain.ShowHTMLHelp(this, tsbHelp.Tag.ToString());
        }
        #endregion
        #region Functions & Procedures

        /// <summary>
        /// Loads the properties of the current job's details into the property options grid.
        /// </summary>
        protected void PopulateJobDetails()
        {
            int iAccountID = CurrentJob.ID;
            CJobSecuritiesData _jobSecurityData = new CJobSecuritiesData();
            PanelDefinition.IObjectInstance iNewProp = null;
            PanelDefinition.IDeviceInstance iModProp = null;
            Hashtable hashtable = new Hashtable();

            // Rebuilds the panel details so that iPanelDetails matches the current panel before
            // property IDs are resolved against it.
            ReleasePanelDetails();
            CreatePanelDetails();

            m_dtStart = System.DateTime.Now;
            // Clearing the rows first means a reload replaces the grid rather than appending to
            // it.
            dgvPropOptions.RowCount = 0;
            dgvPropOptions.SuspendLayout();
            Cursor.Current = Cursors.WaitCursor;
            stbStatus.Panels[1].Text = EDUIRes.ResourceStrings.LoadString("BATCH_IMPORT_LOADING_PROP");
            foreach (IJobDetail curJobDetail in CurrentJob.Details)
            {
                Cursor.Current = Cursors.WaitCursor;
                m_blnLoadJobInprogress = true;
                // Checked at the top of each detail. The flag is reset and the loop exits, so rows
                // added so far stay in the grid and the remaining details are skipped.
                if ((m_blnCancelCurrentLoad))
                {
                    m_blnCancelCurrentLoad = false;
                    break;
                }
                // Details with a blank PropertyID are ignored.
                if (((curJobDetail != null)) && !string.IsNullOrEmpty(curJobDetail.PropertyID.Trim()))
                {
                    string strProp = "";
                    // find the property definition
                    if (curJobDetail.PropertyID.Contains(".5480("))
                    {
                        if ((curJobDetail.PropertyID.EndsWith(".5490")))
                        {
                            iNewProp = iPanelDetails[curJobDetail.PropertyID];
                        }
                        else if ((curJobDetail.PropertyID.EndsWith(".5495")))
                        {
                            iNewProp = iPanelDetails[curJobDetail.PropertyID];
                        }
                        else if ((curJobDetail.PropertyID.EndsWith(".5500")))
                        {
                            iNewProp = iPanelDetails[curJobDetail.PropertyID];
                        }
                        else
                        {
                            // The hashtable caches one device instance per module type for this
                            // call, so CreateDeviceDetails runs once per type. A cache hit depends
                            // on BaseObjectID.ToString() matching the key that ReturnModuleTypeID
                            // produces.
                            if ((hashtable.Contains(StringHelper.ReturnModuleTypeID(curJobDetail.PropertyID).ToString())))
                            {
                                iModProp = (PanelDefinition.IDeviceInstance)hashtable[StringHelper.ReturnModuleTypeID(curJobDetail.PropertyID).ToString()];
                            }
                            else
                            {
                                iModProp = __UIWorkFlow.__UIWorkFlow.Instance.CreateDeviceDetails(StringHelper.ReturnModuleTypeID(curJobDetail.PropertyID).ToString());
                                hashtable.Add(iModProp.BaseObjectID.ToString(), iModProp);
                            }
                            iNewProp = iModProp[StringHelper.ReturnModPropertySuffix(curJobDetail.PropertyID)];
                        }
                        // Cuts the ID down to the part up to the closing parenthesis after
                        // ".5480(". For example, "P.5480(7).12" becomes "P.5480(7)", and its
                        // FullName becomes the prefix of the row label.
                        strProp = curJobDetail.PropertyID.Substring(curJobDetail.PropertyID.IndexOf(".5480("));
                        strProp = curJobDetail.PropertyID.Substring(0, curJobDetail.PropertyID.IndexOf(".5480(") + strProp.IndexOf(")") + 1);
                        strProp = iPanelDetails[strProp].FullName;
                    }
                    else
                    {
                        iNewProp = iPanelDetails[curJobDetail.PropertyID];
                    }

                    switch (curJobDetail.PropertyAction)
                    {
                        case PROPERTYACTION.UPLOAD:
                            // Properties that did not resolve, or whose security forbids upload,
                            // get no row.
                            if ((iNewProp == null) || (iNewProp.Security != null && iNewProp.Security.Uploadable == COMPONENT_SCOPE.NO))
                                continue;
                            DataGridViewRow oRow = new DataGridViewRow();
                            oRow.CreateCells(dgvPropOptions);
                            oRow = dgvPropOptions.Rows[dgvPropOptions.Rows.Add(oRow)];
                            oRow.Cells[1].Value = iNewProp.FullName;
                            if ((curJobDetail.PropertyID.Contains(".5480(")))
                            {
                                oRow.Cells[1].Value = strProp + iNewProp.FullName;
                            }
                            oRow.Cells[1].ReadOnly = true;
                            oRow.Cells[1].Tag = curJobDetail.PropertyID.ToString();
                            // Upload rows get a fixed, read-only CONST_UPLOAD marker in column 2,
                            // which ValidateAccessCodes excludes. Column 2's Tag keeps the
                            // property object for later lookups.
                            oRow.Cells[2].Value = CONST_UPLOAD;
                            oRow.Cells[2].ReadOnly = true;
                            oRow.Cells[2].Style.Alignment = DataGridViewContentAlignment.MiddleCenter;
                            oRow.Cells[2].Style.BackColor = Color.LightGray;
                            oRow.Cells[2].Tag = iNewProp;
                            if ((m_ImportFields != null))
                            {
                                // Column 3 exists only when import fields are present, so it is
                                // styled only then.
                                oRow.Cells[3].Style.BackColor = Color.LightGray;
                            }
                            oRow.Cells[0].ReadOnly = false;
                            break;
                        case PROPERTYACTION.DOWNLOAD:
                            // Likewise, properties that did not resolve or are not downloadable
                            // get no row.
                            if ((iNewProp == null) || (iNewProp.Security != null && iNewProp.Security.Downloadable == COMPONENT_SCOPE.NO))
                                continue;
                            DataGridViewRow oDownloadRow = new DataGridViewRow();
                            oDownloadRow.CreateCells(dgvPropOptions);
                            oDownloadRow = dgvPropOptions.Rows[dgvPropOptions.Rows.Add(oDownloadRow)];
                            oDownloadRow.Cells[1].Value = iNewProp.FullName;
                            if ((curJobDetail.PropertyID.Contains(".5480(")))
                            {
                                oDownloadRow.Cells[1].Value = strProp + iNewProp.FullName;
                            }
                            oDownloadRow.Cells[1].ReadOnly = true;
                            oDownloadRow.Cells[1].Tag = curJobDetail.PropertyID.ToString();
                            DataGridViewCell theCell = oDownloadRow.Cells[2];
                            // Column 2 is replaced by an editable cell that CPDOCell builds from
                            // the property, so the user can enter a value for it.
                            CPDOCell.InitializeWithObject(ref theCell, iNewProp);
                            oDownloadRow.Cells[2] = theCell;
                            oDownloadRow.Cells[2].Style.Alignment = DataGridViewContentAlignment.MiddleCenter;
                            oDownloadRow.Cells[2].ReadOnly = false;
                            oDownloadRow.Cells[0].ReadOnly = false;
                            break;
                        default:
                            // An unknown action shows a message for that detail and adds no row,
                            // and the loop continues.
                            Interaction.MsgBox(EDUIRes.ResourceStrings.LoadString("FRMJOBSETTING_JOBACT"), MsgBoxStyle.Critical, EDUIRes.ResourceStrings.LoadString("FRMJOBSETTING_JOBACT"));
                            break;
                    }
                }
            }
            dgvPropOptions.ResumeLayout();

            Trace.WriteLine("PopulatePropOptions time: " + System.DateTime.Now.Subtract(m_dtStart).TotalSeconds.ToString());

            // Guarded because an empty grid has no row 0 to index.
            if (dgvPropOptions.Rows.Count > 0)
            {
                ((DataGridViewCheckBoxCell)dgvPropOptions.Rows[0].Cells[0]).EditingCellFormattedValue = true;
            }

            // Cleared on both normal completion and a cancelled load, so tsbClose_Click no longer
            // treats a load as running.
            m_blnLoadJobInprogress = false;
            stbStatus.Panels[1].Text = "";
            hashtable = null;

            Cursor.Current = Cursors.Default;
        }

        /// <summary>Fills the panel template combo box with the templates of the current panel type.</summary>
        /// <param name="oTemplate">Not used.</param>
        protected void PopulatePanelTemplates(IPanelTemplate oTemplate = null)
        {
            // Lists only the templates whose panel type matches tempOldPanelDef. Without any
            // account rows the combo box is simply emptied.
            IPanelTemplate template;
            if ((dgvAccounts.Rows.Count > 0))
            {
                tscboPanelTemplate.Items.Clear();
                foreach (IPanelTemplate template_loopVariable in m_Workflow.PanelTemplates)
                {
                    template = template_loopVariable;
                    if ((template.PanelTypeID == tempOldPanelDef.BaseObjectID))
                    {
                        tscboPanelTemplate.Items.Add(template);
                    }
                }

                // to get the display member
                tscboPanelTemplate.ComboBox.DisplayMember = CONST_DISPLAYITEM_NAME;

                // Index -1 leaves no template preselected, so the user must pick one.
                if ((tscboPanelTemplate.Items.Count > 0))
                {
                    tscboPanelTemplate.SelectedIndex = -1;
                }
            }
            else
            {
                tscboPanelTemplate.Items.Clear();
                tscboPanelTemplate.SelectedIndex = -1;
            }
        }


        #endregion
    }
}
