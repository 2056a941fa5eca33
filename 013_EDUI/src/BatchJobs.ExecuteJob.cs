/*
 * Runs a batch job over every checked account in the accounts grid, applying the checked rows of
 * the property grid to each account. ExecuteJob resets the status display and counts the valid
 * accounts. It then locks the toolbar, commits pending grid edits and packs the chosen properties
 * into a general array and a security array before the account loop starts. Each account then
 * passes access-code, calling-phone and duplicate-number checks before its properties are changed
 * and, unless only selected values are being saved, a job is prepared. The helpers that write to
 * controls re-invoke themselves on the UI thread, and the run's state lives in shared fields such
 * as m_CancelFlag, blnSaveOnlySelected, m_LogImportData and m_blnLogIndicator.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using CommonObjects;
using CommonTools;
using CommonTools.Collections;

using EDUIWorkflowInterfaces;
using __UIWorkFlow;
using __UIError;

using PanelDefinition;
using BridaFen.Enterprise.Downloader.Server;
using EDUIConfig;
using PDOUI;
using E4CommServer;
using PanelTemplateCtl;

using EDUIRes;

namespace EDUI
{
    public partial class BatchJobs : UserControl
    {
        /// <summary>
        /// Returns the imported value for one account from m_ImportFields, read from the column
        /// named by strMappingColumn. Returns an empty string when there is no column name, no
        /// table, no rows or no matching row. An extension made only of whitespace counts as
        /// absent, so the lookup then matches on account alone.
        /// </summary>
        private string GetNewValuefromFile(string strMappingColumn, string strCurrentAcnt, string strAcntExtension="")
        {
            if ( (strMappingColumn != null) && (m_ImportFields != null) && (m_ImportFields.Rows.Count>0))
            {
                // Single quotes are doubled so the value stays a literal inside the DataView
                // filter expression; for example, account O'Neil becomes the filter ACCOUNT =
                // 'O''Neil'.
                string strFilter = "ACCOUNT = '" + (strCurrentAcnt ?? "").Replace("'", "''") + "'";
                if (!string.IsNullOrEmpty(strAcntExtension.Trim()))
                {
                    strFilter+=" AND EXT = '" + strAcntExtension.Replace("'", "''") + "'";
                }
                // The view is sorted by CONST_IMP_ACCOUNT and keeps only current rows, so deleted
                // or original row versions are not matched.
                System.Data.DataView objView = new System.Data.DataView(m_ImportFields, strFilter, CONST_IMP_ACCOUNT, System.Data.DataViewRowState.CurrentRows);
                if (objView.Count>0)
                {
                    // When several imported rows match, the first row in sort order supplies the
                    // value.
                    return objView[0][strMappingColumn].ToString();
                }
            }
            return "";
        }

        //To validate the IP Details
        #region "ValidateIPAddress"
        public bool ValidateIPAddress(string strPanelPhone)
        {
            string strPort="";
            string strIPAddress = "";
            int iPort = 0;
            int iIndex = -1;
            
            iIndex = strPanelPhone.LastIndexOf(":");
            if (iIndex > 0)
            {
                strPort = strPanelPhone.Substring(iIndex + 1);
                strIPAddress = strPanelPhone.Substring(0, iIndex);
            }

            if (!string.IsNullOrEmpty(strPort) && CommonTools.NumeralHelper.IsInteger(strPort))
                int.TryParse(strPort, out iPort);
            if (iPort < 250 || iPort > 65000 || !CommonTools.NumeralHelper.IsIPAddress(strIPAddress))
            {
               return false;
            }
            return true;

        }
        #endregion "ValidateIPAddress"

        #region "LockUnlockControl"
        //
        //Mostly this routine locks or unlocks Tool bar buttons. But it also locks the individual property fields which do not
        //have "UPLOAD $ in them
        private void LockUnlockControl(bool blnLock)
        {
            // Passing true enables the toolbar items and makes the property value cells editable;
            // passing false disables the items and makes the cells read-only. A call from a worker
            // thread re-enters this method synchronously on the UI thread.
            if (this.InvokeRequired)
            {
                this.Invoke(new MethodInvoker(delegate() { LockUnlockControl(blnLock);}));
                return;
            }

            try
            {
                tsCboPanelType.Enabled = blnLock;
                tsJobStatus.Enabled = blnLock;
                tsCboJobTemplate.Enabled = blnLock;
                tscboPanelTemplate.Enabled = blnLock;
                tsbSelectAllAcc.Enabled = blnLock;
                tsbSelectAllProp.Enabled = blnLock;
                tsbSelectNoneAcc.Enabled = blnLock;
                tsbSelectNoneProp.Enabled = blnLock;
                tsbSearch.Enabled = blnLock;
                tsbRun.Enabled = blnLock;
                tsbUpdateOnly.Enabled = blnLock;
                tsblblselectpaneltemplate.Enabled = blnLock;
                tsbtnSelectedPath.Enabled = blnLock;
                tsbClose.Enabled = blnLock;
                tsbRingHangRing.Enabled = blnLock;

                // Value cells that are null or hold CONST_UPLOAD keep their current ReadOnly state
                // whichever way the controls are switched.
                foreach (DataGridViewRow dr in dgvPropOptions.Rows)
                {
                    if (dr.Cells[2].Value != null)
                    {
                        if (dr.Cells[2].Value.ToString() != CONST_UPLOAD)
                            dr.Cells[2].ReadOnly = !blnLock;
                    }
                }
            }
            catch (Exception ex)
            {
                // Any exception is logged and swallowed, so the controls can be left partly
                // switched if one assignment fails.
                new CError().AddErrorToEventLog("", ex, ErrorStatus.Fatal, ErrorSkip.Continue);
            }
        }
        #endregion "LockUnlockControl"

        

        #region "ConfigureAccountDGCells"

        /// <summary>
        /// Sets cell and row state from positional arguments, so callers can change only some of
        /// them. A slot that is missing or null is skipped: ConfigureAccountDGCells(dr, false,
        /// true) unchecks and locks the checkbox and leaves the status alone. A non-null value of
        /// the wrong type throws on its cast.
        /// </summary>
        private void ConfigureAccountDGCells(System.Windows.Forms.DataGridViewRow row, params object[] objValues)
        {
            if (this.InvokeRequired)
            {
                this.Invoke(new MethodInvoker(delegate() { ConfigureAccountDGCells(row, objValues); }));
                return;
            }
            //0: Check Box - Selected / Unselected State
            //1: Check Box - ReadOnly / Editable State
            //2: Job Status Color in the Status Column
            //3: Updated Job Status Text in the Status Column

            if (objValues.Length > 0 && objValues[0] != null)
                row.Cells[0].Value = (bool)objValues[0];
            if (objValues.Length > 1 && objValues[1] != null)
                row.Cells[0].ReadOnly = (bool)objValues[1];
            if (objValues.Length > 2 && objValues[2] != null)
                row.Cells[5].Style.BackColor = (Color)objValues[2];
            if (objValues.Length > 3 && objValues[3] != null)
                row.Cells[5].Value = objValues[3];
            // Slot 4 colours the whole row.
            if (objValues.Length > 4 && objValues[4] != null)
                row.DefaultCellStyle.BackColor = (Color)objValues[4];
            // Slot 5 stores a bool in row.Tag. ExecuteJob reads this flag, together with a
            // COMPLETED status, to skip accounts that already finished.
            if (objValues.Length > 5 && objValues[5] != null)
                row.Tag = (bool)objValues[5];
        }

        #endregion "ConfigureAccountDGCells"

        #region "ValidateImportedAccounts"
        /// <summary>
        /// Counts the checked account rows that can run, and ExecuteJob uses this count as the
        /// progress bar maximum. A checked row whose trimmed account number is in
        /// m_InvalidValueAcnts is unchecked and locked, and is not counted. When m_ImportFields or
        /// m_InvalidValueAcnts is null, every checked row is counted.
        /// </summary>
        private int ValidateImportedAccounts()
        {
            string strCurAcnt = null;
            int iCount = 0;

            foreach (DataGridViewRow dr in dgvAccounts.Rows)
            {
                if (Convert.ToBoolean(dr.Cells[0].Value))
                {
                    if (m_ImportFields != null && m_InvalidValueAcnts != null)
                    {
                        strCurAcnt = dr.Cells[1].Value.ToString().Trim();
                        if (m_InvalidValueAcnts.Contains(strCurAcnt))
                        {
                            // The row is unchecked and locked before anything is logged. This
                            // removes it from the later loops even when no import log exists.
                            ConfigureAccountDGCells(dr, false, true);
                            if (m_LogImportData != null)
                            {
                                m_LogImportData.WriteImportLog("SYSTEM ACCOUNT", strCurAcnt, EDUIRes.ResourceStrings.LoadString("BATCH_IMPORT_INVALIDMAPPINGVALUE"));
                                m_blnLogIndicator = true;

                                // The grey colour and the invalid-job status are set only when a
                                // log exists; otherwise the row is just unchecked and locked.
                                ConfigureAccountDGCells(dr, null, null, Color.LightGray, EDUIRes.ResourceStrings.LoadString("BATCH_IMPORT_INVALIDJOB"));
                            }
                            continue;
                        }
                    }

                    iCount += 1;
                }
            }

            return iCount;
        } 
        #endregion "ValidateImportedAccounts"

        #region "PackageJobDetails"
        /// <summary>
        /// Splits the checked property rows into the general array and the security array, growing
        /// each by one element per entry. Both arrays are filled by index from counters that start
        /// at zero. The general array comes in with one element, so it keeps that default element
        /// when no row qualifies.
        /// </summary>
        private void PackageJobDetails(ref ChangePanelProperty[] objChangedPanelProperty, ref ChangePanelProperty[] objChangedPanelProperty_Security)
        {
            PROPERTY_ALIAS eAliasValue = PROPERTY_ALIAS.PANELACCTNO;
            int iCounter = 0;//To get the total number of properties to be changed
            int iCounter_Security = 0;//To get the total number of properties to be changed
            IRestriction objRestriction = null;
            object objectValue = null;
            string strDataType="";

            foreach (DataGridViewRow dr in dgvPropOptions.Rows)
            {
                if (Convert.ToBoolean(dr.Cells[0].Value))//if the Panel Option is Selected
                {
                    // The single | evaluates both calls every time. IsSecurityProp also writes
                    // eAliasValue through its ref parameter, and the else-if branches below read
                    // that value. Non-security rows and extension-mapped rows take this branch.
                    if (!IsSecurityProp(dr.Cells[1].Tag.ToString(), ref eAliasValue) | IsAcntExtMap(dr.Cells[1].Tag.ToString()))
                    {
                        //Copy all the Property values to be changed along with the Property Names to another array
                        if (dr.Cells[2].Value != null)
                        {
                            if (dr.Cells[2].Value.ToString() != CONST_UPLOAD)
                            {
                                //Determining if this prop is a Account Number extension mapped prop,
                                //which has special properties
                                if (IsAcntExtMap(dr.Cells[1].Tag.ToString()))
                                {
                                    // An extension-mapped property goes into the security array
                                    // and, further down, into the general array as well.
                                    Array.Resize(ref objChangedPanelProperty_Security, iCounter_Security + 1);
                                    strDataType = ((IObjectInstance)dr.Cells[2].Tag).DataType.ToString();
                                    objChangedPanelProperty_Security[iCounter_Security].Value = CSimpleDataType.Parse(dr.Cells[2].Value.ToString(), strDataType);
                                    objChangedPanelProperty_Security[iCounter_Security].PropertyID = dr.Cells[1].Tag.ToString();
                                    objChangedPanelProperty_Security[iCounter_Security].PropertyType = PanelDataType.PROPERTY;
                                    iCounter_Security++;
                                }
                                Array.Resize(ref objChangedPanelProperty, iCounter + 1);
                                //Check if for restrictions present for this property value
                                objRestriction = ((IObjectInstance)dr.Cells[2].Tag).Restrictions.Restriction;
                                strDataType = ((IObjectInstance)dr.Cells[2].Tag).DataType.ToString();
                                // For an enumerated property the grid shows the enum name, so the
                                // name is converted to its underlying value before being parsed
                                // with the property's data type. Any other value is parsed
                                // directly from the cell text.
                                if (objRestriction.Type == RESTRICTION_TYPE.ENUMERATION)
                                {
                                    //If present, take the interger enum value, else take the hex or string value as such
                                    objectValue = ((IEnumeratedType)objRestriction).GetValueFromName(dr.Cells[2].Value.ToString());
                                    objChangedPanelProperty[iCounter].Value = CSimpleDataType.Parse(objectValue.ToString(), strDataType);
                                }
                                else
                                    objChangedPanelProperty[iCounter].Value = CSimpleDataType.Parse(dr.Cells[2].Value.ToString(), strDataType);
                                objChangedPanelProperty[iCounter].PropertyID = dr.Cells[1].Tag.ToString();
                                objChangedPanelProperty[iCounter].PropertyType = PanelDataType.PROPERTY;

                                // A property ID containing ".5480(" also gets a ModuleTypeID
                                // derived from the ID itself.
                                if (objChangedPanelProperty[iCounter].PropertyID.Contains(".5480("))
                                {
                                    objChangedPanelProperty[iCounter].ModuleTypeID = CommonTools.StringHelper.ReturnModuleTypeID(objChangedPanelProperty[iCounter].PropertyID).ToString();
                                }
                                iCounter++;
                            }
                        }
                        else
                        {
                            // A null value cell still produces a general entry. Its value comes
                            // from GetNullValue with the property's restriction and is stored as a
                            // string without CSimpleDataType.Parse.
                            Array.Resize(ref objChangedPanelProperty, iCounter + 1);
                            objRestriction = ((IObjectInstance)dr.Cells[2].Tag).Restrictions.Restriction;
                            objChangedPanelProperty[iCounter].Value = GetNullValue(dr.Cells[2].Value, objRestriction).ToString();
                            objChangedPanelProperty[iCounter].PropertyID = dr.Cells[1].Tag.ToString();
                            objChangedPanelProperty[iCounter].PropertyType = PanelDataType.PROPERTY;
                            if (objChangedPanelProperty[iCounter].PropertyID.Contains(".5480("))
                            {
                                objChangedPanelProperty[iCounter].ModuleTypeID = CommonTools.StringHelper.ReturnModuleTypeID(objChangedPanelProperty[iCounter].PropertyID).ToString();
                            }
                       
                            iCounter++;
                        }
                    }
                    else if (eAliasValue == PROPERTY_ALIAS.PANELACCTNO)
                    {
                        // The account number cannot be saved as a plain security property. This is
                        // logged unless the row is marked CONST_UPLOAD, and no array entry is
                        // made.
                        if ((dr.Cells[2].Value == null || dr.Cells[2].Value.ToString() != CONST_UPLOAD) && m_LogImportData != null)
                        {
                            m_LogImportData.WriteImportLog("SYSTEM ACCOUNT", "", EDUIRes.ResourceStrings.LoadString("STR_CANTSAVE_ACCTNO"));
                            m_blnLogIndicator = true;
                        }
                    }
                    else if (eAliasValue == PROPERTY_ALIAS.PANELEXT)
                    {
                        //DISABLE THE EXTENSION BEING SAVED
                    }
                    else
                    {
                        // Other security properties with a real value, not null and not
                        // CONST_UPLOAD, are parsed into the security array only.
                        if (dr.Cells[2].Value != null && dr.Cells[2].Value.ToString() != CONST_UPLOAD)
                        {
                            //Copy all the Property values to be changed along with the Property Names to another array

                            Array.Resize(ref objChangedPanelProperty_Security, iCounter_Security + 1);
                            strDataType = ((IObjectInstance)dr.Cells[2].Tag).DataType.ToString();
                            objChangedPanelProperty_Security[iCounter_Security].Value = CSimpleDataType.Parse(dr.Cells[2].Value.ToString(), strDataType);
                            objChangedPanelProperty_Security[iCounter_Security].PropertyID = dr.Cells[1].Tag.ToString();
                            objChangedPanelProperty_Security[iCounter_Security].PropertyType = PanelDataType.PROPERTY;
                            iCounter_Security++;
                          
                        }
                    }
                } 
            }
        }
        #endregion "PackageJobDetails"

        #region "ChangeJobStatuses"

        /// <summary>
        /// For each checked account that already has a job (JobID above zero), sets that job's
        /// status through the workflow. The shared CurrentJob object is reused: its ID and status
        /// are overwritten for each account. The status is looked up in m_Workflow.JobStatuses by
        /// the enum's integer value written as a string. UpdateJobStatus runs once after the loop,
        /// not once per account.
        /// </summary>
        private void ChangeJobStatuses(JOBSTATUS jobStatus)
        {

            CPanelAccount objCPanelAccount = null;
            foreach (DataGridViewRow dr in dgvAccounts.Rows)
            {
                if (Convert.ToBoolean(dr.Cells[0].Value)) //if the Panel is selected
                {
                    objCPanelAccount = (CPanelAccount)dr.Cells[0].Tag;

                    if (objCPanelAccount.JobID > 0)
                    {
                        CurrentJob.ID = objCPanelAccount.JobID;
                        CurrentJob.Status = ((IDictionaryList<string, ILookupString>)m_Workflow.JobStatuses)[System.Convert.ToString((int)jobStatus)];
                        m_Workflow.ChangeJobStatus(CurrentJob);
                    }
                }
            }

            UpdateJobStatus();
        }

        #endregion "ChangeJobStatuses"

        #region "CommitCellValue"

        /// <summary>
        /// Pushes any value still being typed into the grid's current cell into the cell itself, so
        /// the reads that follow see the user's edit. A grid with no cell in edit mode is left
        /// untouched.
        /// </summary>
        private void CommitCellValue(DataGridView dgvSpread)
        {
            if (this.InvokeRequired)
            {
                this.Invoke(new Action(delegate() { CommitCellValue(dgvSpread); }));
                return;
            }

            if (dgvSpread != null && dgvSpread.CurrentCell != null && dgvSpread.CurrentCell.IsInEditMode)
            {
                dgvSpread.CurrentCell.DataGridView.CommitEdit(DataGridViewDataErrorContexts.Commit);
                dgvSpread.EndEdit();
                dgvSpread.CurrentCell.DataGridView.CommitEdit(DataGridViewDataErrorContexts.Commit);
                dgvSpread.EndEdit();
            }
        }
        #endregion "CommitCellValue"

        #region "ExecuteJob"
        //This routine is a very important routine. For all the selected panels in the grid, this routine configures the job and
        //runs it
        private void ExecuteJob()
        {
            CPanelAccount objCurrAccount = null;
            int iCount = 0;
            int iAccountCount = 0;
            ChangePanelProperty[] objChangedPanelProperty = null;
            ChangePanelProperty[] objChangedPanelProperty_Security = null;
            BatchJobsMod.ChangedAccountNumbers[] oAccountsSlatedForChange = null;
            int lngAcctCount = 0;
            string strValidationResult = null;
            string strAcctDescriptor = "";

            try
            {
                // Counters, status text, progress bar and cancel flag are reset at the start of
                // each run, so a run that was cancelled earlier does not stop this one.
                lintCurrentJobNumber = 0;
                SetStatusInfo("");
                SetProgressInfo("");
                SetProgressBar(0);
                m_CancelFlag = false;
                
                // Invalid imported accounts are unchecked here, before the controls lock. The
                // count that remains becomes the progress bar maximum.
                iAccountCount = ValidateImportedAccounts();
                
                LockUnlockControl(false);
                // Control.Invoke runs synchronously, so the maximum is set before any progress
                // step is made.
                this.Invoke(new MethodInvoker(delegate() { tspbProgress.Maximum = iAccountCount; }));

                //Commit Cells before reading their values
                CommitCellValue(dgvAccounts);
                CommitCellValue(dgvPropOptions);
                //---------------------------------------

                objChangedPanelProperty = new ChangePanelProperty[iCount + 1];
                // iCount is zero, so the general array starts with one element and the security
                // array with none. PackageJobDetails then resizes both to the number of entries it
                // writes.
                objChangedPanelProperty_Security = new ChangePanelProperty[iCount];
                PackageJobDetails(ref objChangedPanelProperty, ref objChangedPanelProperty_Security);

                // Existing jobs of the checked accounts are marked created before any account is
                // processed.
                ChangeJobStatuses(JOBSTATUS.JS_JOB_CREATED);
                
                foreach (DataGridViewRow drAccounts in dgvAccounts.Rows)
                {
                    if (Convert.ToBoolean(drAccounts.Cells[0].Value)) //if the Panel is selected
                    {
                        //Bypass accounts already completed
                        if (drAccounts.Cells[5].Value != null && Convert.ToBoolean(drAccounts.Tag) & drAccounts.Cells[5].Value.ToString().ToUpper() == "COMPLETED")
                        {
                            // This branch runs only when the row's Tag flag is true (set by slot 5
                            // after an earlier success) and its status reads COMPLETED in any
                            // letter case. The & evaluates both sides, and a null Tag converts to
                            // false.
                            if (m_LogImportData != null)
                            {
                                m_LogImportData.WriteImportLog("SYSTEM ACCOUNT",((__UIWorkFlow.CPanelAccount)drAccounts.Cells[0].Tag).AccountNumber.ToString(), EDUIRes.ResourceStrings.LoadString("BATCH_IMPORT_JOBSTATUSCOMPLETED"));
                                m_blnLogIndicator = true;

                                ConfigureAccountDGCells(drAccounts, null, null, Color.LightGray, EDUIRes.ResourceStrings.LoadString("BATCH_IMPORT_INVALIDJOB"));
                            }

                            // The row is unchecked and locked whether or not a log exists, so the
                            // same account is not processed again in this run or later runs.
                            ConfigureAccountDGCells(drAccounts, false, true);                            
                            continue;
                        }

                        objCurrAccount = (CPanelAccount)drAccounts.Cells[0].Tag;
                        // The descriptor is kept outside the loop so the catch block can name the
                        // account that was being processed when an error escaped.
                        strAcctDescriptor = objCurrAccount.AccountExtension.Extension + objCurrAccount.AccountNumber;

                        // Access-code lengths are checked only when iAccessCodePropSelection
                        // equals 7. Any result other than "Proceed" is a resource key, which is
                        // logged before the account is greyed out and skipped.
                        if (iAccessCodePropSelection == 7)
                        {
                            strValidationResult = ValidateAccessCodeLengths(objCurrAccount );
                            if (strValidationResult != "Proceed")
                            {
                                if (m_LogImportData != null)
                                {
                                    m_LogImportData.WriteImportLog("SYSTEM ACCOUNT", objCurrAccount.AccountExtension.Extension + objCurrAccount.AccountNumber.ToString(), EDUIRes.ResourceStrings.LoadString(strValidationResult));
                                    m_blnLogIndicator = true;
                                }
                              
                                ConfigureAccountDGCells(drAccounts, false, true, Color.LightGray, EDUIRes.ResourceStrings.LoadString("BATCH_IMPORT_INVALIDJOB"));
                                continue;
                            }
                        }

                        //--------------------------------------
                        //This section checks to see if the calling phone value can be changed on this account.
                        CurAcntExtAction = ChangeExtensionAction.IGNORE;

                        // CurAcntExtAction is reset to IGNORE just before this check, and the
                        // switch below reads whatever value the check leaves. A result of "Proceed
                        // Job" or an empty string lets the account go on; any other result is used
                        // as a resource key for the log message.
                        strValidationResult = CheckAcntCSPhoneCanChange(objCurrAccount);

                        if (strValidationResult == "Proceed Job" || strValidationResult == "")
                        {
                            // In these extension cases a save-only-selected run only writes a log
                            // entry. The account is not skipped and continues to the duplicate
                            // check.
                            switch (CurAcntExtAction)
                            {
                                case ChangeExtensionAction.ASSIGN_ACCT_TO_NEWEXT:
                                    if (blnSaveOnlySelected)
                                    {
                                        if (m_LogImportData != null)
                                        {
                                            m_LogImportData.WriteImportLog("SYSTEM ACCOUNT", objCurrAccount.AccountExtension.Extension + objCurrAccount.AccountNumber.ToString(), EDUIRes.ResourceStrings.LoadString("PROPUPDATE_ERROR_NEWEXT"));
                                            m_blnLogIndicator = true;
                                        }
                                    }
                                    break;
                                case ChangeExtensionAction.DROPCURRENT_EXT_AND_ASSIGN_NEWEXT:
                                case ChangeExtensionAction.DROPCURRENT_EXT_DOWNLOADCSPHONE:
                                    if (blnSaveOnlySelected)
                                    {
                                        if (m_LogImportData != null)
                                        {
                                            m_LogImportData.WriteImportLog("SYSTEM ACCOUNT", objCurrAccount.AccountExtension.Extension + objCurrAccount.AccountNumber.ToString(), EDUIRes.ResourceStrings.LoadString("PROPUPDATE_ERROR_DROPEXT"));
                                            m_blnLogIndicator = true;
                                        }
                                    }
                                    break;
                            }
                        }
                        else
                        {
                            if (m_LogImportData != null)
                            {
                                m_LogImportData.WriteImportLog("SYSTEM ACCOUNT", objCurrAccount.AccountExtension.Extension + objCurrAccount.AccountNumber.ToString(), EDUIRes.ResourceStrings.LoadString(strValidationResult));
                                m_blnLogIndicator = true;
                            }
                            ConfigureAccountDGCells(drAccounts, false, true, Color.LightGray, EDUIRes.ResourceStrings.LoadString("BATCH_IMPORT_INVALIDJOB"));
                            continue;
                        }
                        //--------------------------------------
                        
                        lngAcctCount++;
                        // A slot for this account is appended before the duplicate check, which
                        // fills in the slot's new number and extension. A rejected account keeps
                        // its slot, so later accounts are still compared against it.
                        Array.Resize(ref oAccountsSlatedForChange, lngAcctCount);
                        oAccountsSlatedForChange[lngAcctCount - 1].Account = objCurrAccount;

                        if (CheckForDuplicateNewAccountNumbers(ref oAccountsSlatedForChange))
                        {
                            if (m_LogImportData != null)
                            {
                                m_LogImportData.WriteImportLog("SYSTEM ACCOUNT", objCurrAccount.AccountExtension.Extension + objCurrAccount.AccountNumber.ToString(), EDUIRes.ResourceStrings.LoadString("BATCHIMPORT_CONFLICTWITH_ANOTHERACNT"));
                                m_blnLogIndicator = true;
                            }

                            ConfigureAccountDGCells(drAccounts, false, true, Color.LightGray, EDUIRes.ResourceStrings.LoadString("BATCH_IMPORT_INVALIDJOB"));

                            continue;
                        }
                                                
                        // The job number advances only for accounts that passed every check. The
                        // status and progress texts show it together with the valid-account count.
                        lintCurrentJobNumber += 1;

                        SetStatusInfo(string.Format(CONST_ProcessJobStatus, lintCurrentJobNumber.ToString(), iAccountCount.ToString()));
                        SetProgressInfo(string.Format(CONST_ProcessJobStatus, lintCurrentJobNumber.ToString(), iAccountCount.ToString()));
                        // The cancel flag is checked once per account, after the status update. On
                        // cancel, CancelJobs runs, this row's status text is cleared and the loop
                        // stops; accounts already processed keep their changes.
                        if (m_CancelFlag)
                        {
                            CancelJobs();
                            ConfigureAccountDGCells(drAccounts, null, null, null, "");
                            break;
                        }
                        // In a batch import, GetMappedPropertyValues refreshes the general array
                        // with this account's imported values before they are applied. The array
                        // is passed by ref and may be replaced.
                        if (m_blnIsBatchImport)
                            GetMappedPropertyValues(ref objChangedPanelProperty, objCurrAccount);
                        
                        if (ChangeAllPropertiesForThisAccount(objChangedPanelProperty, tempOldPanelDef, objCurrAccount))
                        {
                            // Security properties are changed only when there are some, the panel
                            // has not been contacted and the run saves only selected values.
                            if (objChangedPanelProperty_Security.Length > 0 && !objCurrAccount.PanelContacted && blnSaveOnlySelected)
                                ChangeSecurityProperties(objChangedPanelProperty_Security, tempOldPanelDef, objCurrAccount);
                            if (!blnSaveOnlySelected)
                            {
                                // When PrepareJob fails, the account is skipped without a progress
                                // step and without the row being marked done.
                                if (!PrepareJob(ref objCurrAccount))
                                    continue;

                                UpdateCurrentJobStatus(drAccounts);
                            }
                            
                            // Locks the checkbox and sets the row's Tag to true. A later run uses
                            // this flag to recognise the account as finished once its status reads
                            // COMPLETED.
                            ConfigureAccountDGCells(drAccounts, null, true, null, null, null, true);
                        }
                        else
                        {
                            // A failed property change turns the status cell red. The account
                            // still counts toward progress below.
                            ConfigureAccountDGCells(drAccounts, null, null, Color.Red, EDUIRes.ResourceStrings.LoadString("BATCH_IMPORT_INVALIDJOB"));
                        }

                        // One step per processed account, whether it succeeded or failed. With
                        // three valid accounts the bar reaches 3 of 3.
                        SetProgressBar(1);
                    }
                }
                // Job statuses are refreshed on screen only when RefreshJobs reports at least one
                // job.
                if (RefreshJobs() > 0)
                    UpdateJobStatus();
                // The completion messages are shown only when the run was not cancelled.
                if (!m_CancelFlag)
                {
                    SetStatusInfo(EDUIRes.ResourceStrings.LoadString("BATCH_IMPORT_JOBCOMPLETED"));
                    SetProgressInfo(EDUIRes.ResourceStrings.LoadString("BATCHJOB_COMPLETED"));
                    SetProgressBar(0);
                }
            }
            catch (Exception ex)
            {
                // An escaped exception stops the whole batch. It is written to the event log and,
                // when an import log exists, logged with the descriptor of the last account
                // reached; that descriptor is empty if the failure came before the first account.
                SetStatusInfo(EDUIRes.ResourceStrings.LoadString("BATCH_IMPORT_INVALIDJOB"));
                new CError().AddErrorToEventLog("", ex, ErrorStatus.Fatal, ErrorSkip.Continue);

                if (m_LogImportData != null)
                {
                    m_LogImportData.WriteImportLog("RUNJOB", "Account: " + strAcctDescriptor + "     ", EDUIRes.ResourceStrings.LoadString("BATCHJOBS_UNEXPECTEDERROR") + ": " + ex.ToString());
                    m_blnLogIndicator = true;
                    SetProgressInfo(EDUIRes.ResourceStrings.LoadString("BATCH_JOB_VIEWLOGDETAILS"));
                    SetProgressBar(0);
                }
            }

            finally
            {
                // Runs on success, cancel and failure alike. It unlocks the controls, resets
                // blnSaveOnlySelected so the next run is a full run unless that flag is set again,
                // and hides the progress bar.
                LockUnlockControl(true);
                blnSaveOnlySelected = false;
                SetProgressBar(0);
            }
        } 

        #endregion "ExecuteJob"

        #region "Cross Thread Operations"
        #region "SetStatusInfo"
        //Each of these routines marshals its work to the UI thread. This prevents the cross threading
        //exceptions which occur otherwise if the access happens directly
        private void SetStatusInfo(string text)
        {
            // Control.Invoke blocks the worker until the UI thread has set the text, so status
            // updates appear in call order.
            if (this.InvokeRequired)
            {
                this.Invoke(new Action(delegate() { SetStatusInfo(text); }));
                return;
            }
            // The text always goes into the second panel of the status bar.
            stbStatus.Panels[1].Text = text;
        }
        #endregion "SetStatusInfo"
        #region "Set Progress Info"
        private void SetProgressInfo(string text)
        {
            if (this.InvokeRequired)
            {
                this.Invoke(new Action(delegate() { SetProgressInfo(text); }));
                return;
            }
            ToolStrip1.Items["tslblProgressInfo"].Text = text;
            // Empty or null text hides the progress label, so clearing the message also removes it
            // from the toolbar.
            if (string.IsNullOrEmpty(text))
            {
                ToolStrip1.Items["tslblProgressInfo"].Visible = false;
            }
            else
            { 
                ToolStrip1.Items["tslblProgressInfo"].Visible = true;
            }
        }
        #endregion "Set Progress Info"

        #region "SetProgressBar"
        /// <summary>
        /// A positive value advances the bar by that amount and shows it. Zero resets the bar to 0
        /// and hides it: SetProgressBar(1) steps once, and SetProgressBar(0) clears the bar.
        /// </summary>
        private void SetProgressBar(byte val)
        {
            if (this.InvokeRequired)
            {
                this.Invoke(new Action(delegate() { SetProgressBar(val); }));
                return;
            }
            ((ToolStripProgressBar)ToolStrip1.Items["tspbProgress"]).Increment(val);
            if (val > 0)
            {
                ((ToolStripProgressBar)ToolStrip1.Items["tspbProgress"]).Visible = true;
            }
            else
            {
                ((ToolStripProgressBar)ToolStrip1.Items["tspbProgress"]).Value = 0;
                ((ToolStripProgressBar)ToolStrip1.Items["tspbProgress"]).Visible = false;
            }
        }
        #endregion "SetProgressBar"
        #region "SetEnabledProperties"
        private void SetEnabledProperties(string strControl, bool IsEnabled)
        {
            if (this.InvokeRequired)
            {
                this.Invoke(new Action(delegate() { SetEnabledProperties(strControl, IsEnabled); }));
                return;
            }
            // Only the name "tsbCancel" is recognised; any other control name is ignored without
            // error.
            switch (strControl)
            {
                case "tsbCancel":
                    tsbCancel.Enabled = IsEnabled ;
                     break;
            }
        }
        #endregion "SetEnabledProperties"

        #region "CheckForDuplicateNewAccountNumbers"

        /// <summary>
        /// Fills in the new account number and extension for the newest slot in
        /// oAccountsSlatedForChange from the checked security rows of the property grid. It then
        /// returns true when that new pair equals the pair of any earlier slot. The caller must
        /// have appended the slot and set its Account before calling.
        /// </summary>
        private bool CheckForDuplicateNewAccountNumbers(ref BatchJobsMod.ChangedAccountNumbers[] oAccountsSlatedForChange)
        {
            PROPERTY_ALIAS eAliasValue = PROPERTY_ALIAS.PANELACCTNO;
            int lngAcctCount = 0;
            CAccountExtension objCurrAcctExtension = null;
            IRestriction objRestriction = null;

            // The upper bound is the index of the newest slot; with three slots it is 2, and that
            // slot is compared with slots 0 and 1.
            lngAcctCount = oAccountsSlatedForChange.GetUpperBound(0);
            
            //Find the account number and extensions slated to change in this batch job
            foreach (DataGridViewRow drProps in dgvPropOptions.Rows)
            {
                // A checked row with a null value also qualifies; only rows marked CONST_UPLOAD
                // are left out.
                if (Convert.ToBoolean(dgvPropOptions.Rows[drProps.Index].Cells[0].Value))
                {
                    if (drProps.Cells[2].Value == null || drProps.Cells[2].Value.ToString() != CONST_UPLOAD)
                    {
                        if (IsSecurityProp(dgvPropOptions.Rows[drProps.Index].Cells[1].Tag.ToString(), ref eAliasValue))
                        {
                            if (eAliasValue == PROPERTY_ALIAS.PANELACCTNO)
                            {
                                // When the grid has a fourth column and that cell names an import
                                // column, the new number is read from the imported data for this
                                // account and extension. Otherwise it is the typed value, falling
                                // back to the current account number when the cell is null.
                                if (dgvPropOptions.Rows[0].Cells.Count > 3)
                                {
                                    if (dgvPropOptions.Rows[drProps.Index].Cells[3].Value != null)
                                    {
                                        oAccountsSlatedForChange[lngAcctCount].NewAcctNumber = GetNewValuefromFile(dgvPropOptions.Rows[drProps.Index].Cells[3].Value.ToString(), oAccountsSlatedForChange[lngAcctCount].Account.AccountNumber, oAccountsSlatedForChange[lngAcctCount].Account.AccountExtension.Extension).ToString();
                                    }
                                    else
                                    {
                                        oAccountsSlatedForChange[lngAcctCount].NewAcctNumber = (dgvPropOptions.Rows[drProps.Index].Cells[2].Value ?? oAccountsSlatedForChange[lngAcctCount].Account.AccountNumber).ToString();
                                    }
                                }
                                else
                                {
                                    oAccountsSlatedForChange[lngAcctCount].NewAcctNumber = (dgvPropOptions.Rows[drProps.Index].Cells[2].Value ?? oAccountsSlatedForChange[lngAcctCount].Account.AccountNumber).ToString();
                                }
                                oAccountsSlatedForChange[lngAcctCount].bAcctNumChanged = true;
                            }
                            else if (eAliasValue == PROPERTY_ALIAS.PANELEXT)
                            {
                                // A new extension is kept only when CheckIfAcntExtExists finds it
                                // and fills objCurrAcctExtension through its ref parameter. An
                                // extension it does not find becomes an empty string.
                                objCurrAcctExtension = new CAccountExtension();
                                if (dgvPropOptions.Rows[0].Cells.Count > 3)
                                {
                                    if (dgvPropOptions.Rows[drProps.Index].Cells[3].Value != null)
                                    {
                                        if (CheckIfAcntExtExists(GetNewValuefromFile(dgvPropOptions.Rows[drProps.Index].Cells[3].Value.ToString(), oAccountsSlatedForChange[lngAcctCount].Account.AccountNumber, oAccountsSlatedForChange[lngAcctCount].Account.AccountExtension.Extension).ToString(), ref objCurrAcctExtension))
                                        {
                                            oAccountsSlatedForChange[lngAcctCount].NewExtension = objCurrAcctExtension.Extension;
                                        }
                                        else
                                        {
                                            oAccountsSlatedForChange[lngAcctCount].NewExtension = "";
                                        }
                                    }
                                    else
                                    {
                                        objRestriction = ((IObjectInstance)dgvPropOptions.Rows[drProps.Index].Cells[2].Tag).Restrictions.Restriction;
                                        if (CheckIfAcntExtExists(GetNullValue(dgvPropOptions.Rows[drProps.Index].Cells[2].Value, objRestriction).ToString(), ref objCurrAcctExtension))
                                        {
                                            oAccountsSlatedForChange[lngAcctCount].NewExtension = objCurrAcctExtension.Extension;
                                        }
                                        else
                                        {
                                            oAccountsSlatedForChange[lngAcctCount].NewExtension = "";
                                        }
                                    }
                                }
                                else
                                {
                                    objRestriction = ((IObjectInstance)dgvPropOptions.Rows[drProps.Index].Cells[2].Tag).Restrictions.Restriction;
                                    if (CheckIfAcntExtExists(GetNullValue(dgvPropOptions.Rows[drProps.Index].Cells[2].Value, objRestriction).ToString(), ref objCurrAcctExtension))
                                    {
                                        oAccountsSlatedForChange[lngAcctCount].NewExtension = objCurrAcctExtension.Extension;
                                    }
                                    else
                                    {
                                        oAccountsSlatedForChange[lngAcctCount].NewExtension = "";
                                    }
                                }
                                oAccountsSlatedForChange[lngAcctCount].bExtChanged = true;
                            }
                        }
                    }
                }
            }
            // A number or extension that is not being changed takes the account's current value,
            // so the comparison below always works on a complete pair.
            if (!oAccountsSlatedForChange[lngAcctCount].bAcctNumChanged)
            {
                oAccountsSlatedForChange[lngAcctCount].NewAcctNumber = oAccountsSlatedForChange[lngAcctCount].Account.AccountNumber;
            }
            if (!oAccountsSlatedForChange[lngAcctCount].bExtChanged)
            {
                oAccountsSlatedForChange[lngAcctCount].NewExtension = oAccountsSlatedForChange[lngAcctCount].Account.AccountExtension.Extension;
            }

            for (int i = 0; i <= lngAcctCount; i++)
            {
                if (i != lngAcctCount)
                {
                    // A match counts only when this account changes its number or extension. For
                    // example, if an earlier slot ends up as extension A, number 100 and this
                    // account is changed to A/100, the method returns true. An account that
                    // changes nothing is never a duplicate, even when its pair equals another
                    // slot's.
                    if ((oAccountsSlatedForChange[lngAcctCount].bExtChanged | oAccountsSlatedForChange[lngAcctCount].bAcctNumChanged )
                        && oAccountsSlatedForChange[lngAcctCount].NewExtension == oAccountsSlatedForChange[i].NewExtension
                        && oAccountsSlatedForChange[lngAcctCount].NewAcctNumber == oAccountsSlatedForChange[i].NewAcctNumber)
                    {
                        return true;
                    }
                }

            }
            return false;
        }
        #endregion

        #endregion "Cross Thread Operations"
    }

}
