/*
 * Runs a batch property update over the accounts checked in an accounts grid and keeps that grid's
 * status column in step with the jobs the workflow layer reports. ExecuteJob drives a run: it
 * counts the runnable accounts, locks the toolbar and property grid, commits pending edits, and
 * packages the checked property rows once into a standard array and a security array. It then
 * marks existing jobs as initialized and walks each checked account through prechecks, duplicate
 * detection and the property change, then redraws every row's status. Row appearance changes only
 * through ConfigureAccountDGCells, whose positional arguments address the checkbox, its read-only
 * flag, the status cell's color and text, the row color and the row Tag. The status, progress and
 * enable helpers re-invoke themselves through Invoke when called off the UI thread, and shared
 * fields such as CurrentJob, objJobs, m_CancelFlag, blnSaveOnlySelected and the import log carry
 * state between these methods.
 */
using System;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using BridaFen.Enterprise.Downloader.Jobs;
using EDUIWorkflowInterfaces;
using PROPERTY_ALIAS = EDUIWorkflowInterfaces.PROPERTY_ALIAS;
using __UIWorkFlow;
using PanelTemplateCtl;
using PanelDefinition2;
using DeviceMap;
using BridaFen.Enterprise.Downloader.Panels;
using EDUIConfig;
using MelraRio;
using static EDUI.BatchJobsMod;
using Microsoft.VisualBasic;
using BridaFen.Enterprise.Downloader.Communications;
using BridaFen.Enterprise.Downloader.Server;
using BridaFen.Enterprise.Downloader.Jobs.Ats_JobProcessor;
using JobEdit2;
using CommonTools;

namespace EDUI
{
    public partial class BatchJobs2 : System.Windows.Forms.UserControl
    {
        /// <summary>
        /// Redraws every account row from the jobs held in objJobs: it sets colors by job status,
        /// then writes the status name from m_Workflow.JobStatuses into column 5.
        /// </summary>
        private void UpdateJobStatus()
        {
            ILookupString objTempStatus = null;
            IJob objListJob = null;
            SetStatusInfo(EDUIRes.ResourceStrings.LoadString("BATCH_IMPORT_REFRESH_JOB_STATUS"));

            // DoEvents lets the status bar repaint with the refresh message before the loop
            // starts.
            Application.DoEvents();
            Cursor.Current = Cursors.WaitCursor;
            foreach (DataGridViewRow row in dgvAccounts.Rows)
            {
                // A row whose status cell already shows the missing-phone or invalid-job text is
                // left alone, so a failure recorded during a run is not replaced by a job status
                // on a later refresh.
                if ((row.Cells[5].Value != null) && ((row.Cells[5].Value.ToString() == EDUIRes.ResourceStrings.LoadString("BATCHJOB_MISSINGPHONENO")) || (row.Cells[5].Value.ToString() == EDUIRes.ResourceStrings.LoadString("BATCH_IMPORT_INVALIDJOB"))))
                {
                    continue;
                }

                // The account object is kept in the checkbox cell's Tag, and its JobID, turned
                // into a string, is the key into objJobs.
                IPanelAccount objAccount = (IPanelAccount)row.Cells[0].Tag;
                objListJob = objJobs[objAccount.JobID.ToString()];
                
                if (objListJob == null)
                {
                    // An account whose job is not in objJobs (no job run for it) keeps its row
                    // as it is; the rows after it are still refreshed.
                    continue;
                }
                
                // Created jobs turn the status cell light green and the four failure statuses turn
                // it red. Any status not listed leaves the colors unchanged and only updates the
                // checkbox read-only flag.
                switch (objListJob.Status.ID)
                {
                    case ((int)JOBSTATUS.CREATED):
                        ConfigureAccountDGCells(row, null, false, System.Drawing.Color.LightGreen);
                        break;

                    case ((int)JOBSTATUS.FAILEDPREREQUISITES):
                    case ((int)JOBSTATUS.REQUIRESASSIGNTONEWEXT):
                    case ((int)JOBSTATUS.PANELNETWORKERROR):
                    case ((int)JOBSTATUS.PANELLOCKED):
                        ConfigureAccountDGCells(row, null, false, System.Drawing.Color.Red);
                        break;

                    case (int)JOBSTATUS.COMPLETED:
                    case ((int)JOBSTATUS.COMPLETEDWITHERRORS):
                        // Completed jobs, with or without errors, are unchecked, their checkbox is
                        // locked, the status cell turns light green and the whole row turns light
                        // gray.
                        ConfigureAccountDGCells(row, false, true, System.Drawing.Color.LightGreen, null, System.Drawing.Color.LightGray);
                        break;

                    default:
                        ConfigureAccountDGCells(row, null, false);
                        break;
                }

                // The status cell's own color decides this, not the row color. A completed row is
                // grayed but its status cell is light green, so its status name is still written,
                // while a status cell painted gray keeps its current text.
                if (row.Cells[5].Style.BackColor != System.Drawing.Color.LightGray)
                {
                    // JobStatuses is keyed by the numeric status ID as a string; when the lookup
                    // yields null the status text stays as it was.
                    objTempStatus = m_Workflow.JobStatuses[objListJob.Status.ID.ToString()];
                    if (objTempStatus != null)
                        ConfigureAccountDGCells(row, null, null, null, objTempStatus.Name);
                }

            }

            Cursor.Current = Cursors.Default;

            SetStatusInfo("");
        }

        /// <summary>
        /// Applies CurrentJob's status to one row right after ExecuteJob prepares that account's
        /// job. Unlike UpdateJobStatus, the listed failure statuses share the completed branch, so
        /// the row is unchecked, locked and grayed with a light green status cell. PANELLOCKED is
        /// not listed and falls to the default, which copies column 1's color into the status cell.
        /// A status with ID zero or below changes no colors, and the status name is then written
        /// unless the status cell is gray.
        /// </summary>
        private void UpdateCurrentJobStatus(DataGridViewRow dgvRow)
        {
            Application.DoEvents();

            if (CurrentJob.Status != null && CurrentJob.Status.ID > 0)
            {
                switch (CurrentJob.Status.ID)
                {
                    case ((int)JOBSTATUS.CREATED):
                        ConfigureAccountDGCells(dgvRow, null, false, System.Drawing.Color.LightGreen);
                        break;

                    case ((int)JOBSTATUS.FAILEDPREREQUISITES):
                    case ((int)JOBSTATUS.REQUIRESASSIGNTONEWEXT):
                    case ((int)JOBSTATUS.PANELNETWORKERROR):
                    case ((int)JOBSTATUS.COMPLETED):
                    case ((int)JOBSTATUS.COMPLETEDWITHERRORS):
                        ConfigureAccountDGCells(dgvRow, false, true, System.Drawing.Color.LightGreen, null, System.Drawing.Color.LightGray);
                        break;

                    default:
                        ConfigureAccountDGCells(dgvRow, null, false, dgvRow.Cells[1].Style.BackColor);
                        break;
                }
            }

            if (dgvRow.Cells[5].Style.BackColor != System.Drawing.Color.LightGray)
                ConfigureAccountDGCells(dgvRow, null, null, null, CurrentJob.Status.Name);
        }

        /// <summary>
        /// Refills the job template combo box with the templates for the panel definition in
        /// tempOldPanelDef, looked up by its BaseObjectID. Templates load only when the accounts
        /// grid has rows; with an empty grid the box is just cleared. Both paths set SelectedIndex
        /// to -1, so no template is preselected.
        /// </summary>
        private void PopulateJobTemplates()
        {

            if (dgvAccounts.Rows.Count > 0)
            {
                // DisplayMember tells the combo box which property of each IJobTemplate item to
                // show as its text.
                tsCboJobTemplate.ComboBox.DisplayMember = CONST_DISPLAYITEM_NAME;

                IJobTemplates objTemplates = m_Workflow.GetJobTemplates(Convert.ToInt32(tempOldPanelDef.BaseObjectID));
                tsCboJobTemplate.Items.Clear();
                foreach (IJobTemplate jobTemplate in objTemplates)
                {
                    tsCboJobTemplate.Items.Add(jobTemplate);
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
        /// Fills objAccounts from SearchCriteria and sets lblFilterInfo to describe what is shown.
        /// When objAccounts is already set, only the label changes to the custom-filter text and no
        /// search runs. Otherwise the label is built from the filter and look-for text. The search
        /// then runs with the criteria as given when both SearchIDs and LookFor hold text;
        /// otherwise the criteria are reset to a default search with a record cap.
        /// </summary>
        private void LoadAccountsCollection() //defect 2893 Fixed Fixed 
        {
            int lintMaxAccounts = 0;
            string strTempFilter = null;
            string strLookFor = "";

            try
            {
                if (objAccounts != null)
                {
                    lblFilterInfo.Text = EDUIRes.ResourceStrings.LoadString("FILTERINFO_CUSTOM");
                }
                else
                {
                    if (String.IsNullOrEmpty(SearchCriteria.Filter) == true)
                    {
                        lblFilterInfo.Text = EDUIRes.ResourceStrings.LoadString("1150");
                    }
                    else if (SearchCriteria.Filter == EDUIRes.ResourceStrings.LoadString("1150"))
                    {
                        lblFilterInfo.Text = EDUIRes.ResourceStrings.LoadString("1150");
                    }
                    else
                    {
                        // A trailing comma is dropped before display: a filter of " Name, " trims
                        // to "Name," and is shown as "Name".
                        if (SearchCriteria.Filter.Trim().EndsWith(","))
                        {
                            strTempFilter = SearchCriteria.Filter.Trim().Substring(0, SearchCriteria.Filter.Trim().Length - 1);
                        }
                        else
                        {
                            strTempFilter = SearchCriteria.Filter.Trim();
                        }
                        

                        // Strings.Len treats null as length 0, so a null or one-character LookFor
                        // leaves strLookFor empty. A LookFor without a trailing comma is used
                        // untrimmed, unlike the filter.
                        if (Strings.Len(SearchCriteria.LookFor) > 1)
                        {
                            if (SearchCriteria.LookFor.Trim().EndsWith(","))
                            {
                                strLookFor = SearchCriteria.LookFor.Trim().Substring(0, SearchCriteria.LookFor.Trim().Length - 1);
                            }
                            else
                            {
                                strLookFor = SearchCriteria.LookFor;
                            }
                        }

                        lblFilterInfo.Text = strTempFilter + EDUIRes.ResourceStrings.LoadString("1151") + strLookFor;
                    }

                    // The single & evaluates both checks. The caller's criteria are used only when
                    // both fields hold text.
                    if (!string.IsNullOrEmpty(SearchCriteria.SearchIDs) & !string.IsNullOrEmpty(SearchCriteria.LookFor))
                    {
                        m_Workflow.SearchAccounts(out objAccounts, SearchCriteria);
                    }
                    else
                    {
                        // This path overwrites the caller's criteria: SearchIDs becomes "1" and
                        // Filter and LookFor are cleared, so later calls see these values too.
                        lintMaxAccounts = EDUIConfigManager.EDUIConfig.MaxDisplayAccounts;

                        SearchCriteria.SearchIDs = "1";
                        SearchCriteria.Filter = "";
                        SearchCriteria.LookFor = "";

                        // With no import table the cap comes from the configured
                        // MaxDisplayAccounts; with imported data loaded the cap is 20000 records.
                        if (m_ImportFields == null)
                        {
                            SearchCriteria.MaxRecords = lintMaxAccounts;

                        }
                        else
                        {
                            SearchCriteria.MaxRecords = 20000;           // Defect 5612 Fixed.


                        }

                        m_Workflow.SearchAccounts(out objAccounts, SearchCriteria);

                        // The label built above is replaced, because the search that ran no longer
                        // uses that filter text.
                        lblFilterInfo.Text = EDUIRes.ResourceStrings.LoadString("1150");

                    }
                    //End of defect 2893 Fixed.


                }
            }
            catch (System.Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Returns one column value for an account from the imported table m_ImportFields. The row
        /// filter matches ACCOUNT and, when an extension is given, EXT. Single quotes are doubled
        /// for DataView filter literals, so an account O'B becomes 'O''B'. With several matches,
        /// the first row in CONST_IMP_ACCOUNT sort order wins. A null column name, no table, an
        /// empty table or no match returns an empty string.
        /// </summary>
        private string GetNewValuefromFile(string strMappingColumn, string strCurrentAcnt, string strAcntExtension = "") //defect 2893, Fixed 
        {
            if ((strMappingColumn != null) && (m_ImportFields != null) && (m_ImportFields.Rows.Count > 0))
            {
                //Fixed defect 4612.

                string strRowFilter = "ACCOUNT = '" + (strCurrentAcnt ?? "").Replace("'", "''") + "'";

                // Only this emptiness test trims the extension, so the argument must not be null;
                // the filter itself uses the extension exactly as passed.
                if (!string.IsNullOrEmpty(strAcntExtension.Trim()))
                {
                    strRowFilter = strRowFilter + " AND EXT = '" + strAcntExtension.Replace("'", "''") + "'";
                }
                
                DataView imprtFieldsDV = new DataView(m_ImportFields, strRowFilter, CONST_IMP_ACCOUNT, DataViewRowState.CurrentRows);

                if (imprtFieldsDV.Count > 0)
                {
                    return imprtFieldsDV[0][strMappingColumn].ToString();
                }
            }
            return ""; //end of defect 2893, Fixed 
        }

        /// <summary>
        /// Checks a panel phone entry of the form address:port, split at the last colon into the
        /// address before it and the port after it. The port must be an integer from 250 to 65000,
        /// and the address must pass NumeralHelper.IsIPAddress. With no colon, or a colon as the
        /// first character, the port stays 0 and the result is false. An entry ending in ":4000"
        /// passes the port test, while ":80" fails because 80 is below 250.
        /// </summary>
        public bool ValidateIPAddress(string strPanelPhone)
        {
            string strPortNo = "";
            string strIPAddress = "";
            int lintPortNo = 0;
            int intColonPos = strPanelPhone.LastIndexOf(":");

            if (intColonPos > 0)
            {
                strPortNo = strPanelPhone.Substring(intColonPos + 1);
                strIPAddress = strPanelPhone.Substring(0, intColonPos);
            }

            if (!string.IsNullOrEmpty(strPortNo))
            {
                // If TryParse still fails, it sets lintPortNo to 0, which the range check then
                // rejects.
                if (NumeralHelper.IsInteger(strPortNo))
                {
                    int.TryParse(strPortNo, out lintPortNo);
                }
            }
            
            if((lintPortNo < 250 || lintPortNo > 65000) || !NumeralHelper.IsIPAddress(strIPAddress))
            {
                return false;
            }
            
            return true;
        }

        /// <summary>
        /// Enables (true) or disables (false) the toolbar controls and the property grid's value
        /// column; ExecuteJob passes false before its loop and true in its finally block. Called
        /// off the UI thread, it re-runs itself through Invoke and returns. An exception is written
        /// to the event log rather than rethrown, so the caller's flow continues.
        /// </summary>
        private void LockUnlockControl(bool blnLock) //defect 2578 Fixed 
        {
            if (InvokeRequired)
            {
                Invoke(new MethodInvoker(
                delegate()
                {
                    LockUnlockControl(blnLock);
                }));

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

                foreach (DataGridViewRow row in dgvPropOptions.Rows)
                {
                    {
                        // Value cells holding CONST_UPLOAD keep their read-only state; every other
                        // cell becomes read-only while controls are disabled.
                        if (row.Cells[2].Value != null && row.Cells[2].Value.ToString() != CONST_UPLOAD)
                        {
                            row.Cells[2].ReadOnly = !blnLock;
                        }
                    }

                }
                //End of defect 2578 Fixed.
            }
            catch (Exception ex)  //fixed defect 1028, In case of unexpected exception. Throw exception without showing.
            {
                new __UIError.CError().AddErrorToEventLog("", ex, EDUIWorkflowInterfaces.ErrorStatus.TERMINATE, EDUIWorkflowInterfaces.ErrorSkip.UNEXPECTEDERROR);
            }


        }

        /// <summary>
        /// Applies up to six optional positional settings to an account row, in this order:
        /// checkbox value (bool), checkbox read-only flag (bool), status cell back color, status
        /// cell value, row default back color, and row Tag (bool). A null or missing position
        /// leaves that setting unchanged. For example, (row, false, true, LightGreen, null,
        /// LightGray) unchecks and locks the checkbox, turns the status cell light green, keeps its
        /// text and grays the row. Each non-null value is cast directly, so it must have that type.
        /// </summary>
        private void ConfigureAccountDGCells(DataGridViewRow row, params object[] objValues)
        {
            // Off the UI thread the call is replayed through Invoke with the same row and argument
            // array, and this pass returns.
            if (this.InvokeRequired)
            {
                Invoke(new MethodInvoker(
                delegate()
                {
                    ConfigureAccountDGCells(row, objValues);
                }));
                return;
            }

            if (objValues.Length > 0 && objValues[0] != null)
            {
                row.Cells[0].Value = (bool)objValues[0];
            }

            if (objValues.Length > 1 && objValues[1] != null)
            {
                row.Cells[0].ReadOnly = (bool)objValues[1];
            }

            if (objValues.Length > 2 && objValues[2] != null)
            {
                row.Cells[5].Style.BackColor = (Color)objValues[2];
            }

            if (objValues.Length > 3 && objValues[3] != null)
            {
                row.Cells[5].Value = objValues[3];
            }

            if (objValues.Length > 4 && objValues[4] != null)
            {
                row.DefaultCellStyle.BackColor = (Color)objValues[4];
            }

            //tag property within the first cell of the row indicates completed job, 
            //it will be used to trigger communicator and avoid changing job status back to create. fixed defect 3054
            if (objValues.Length > 5 && objValues[5] != null)
            {
                row.Tag = (bool)objValues[5];
            }

        }

        /// <summary>
        /// Counts the checked account rows that can run; ExecuteJob uses the count as the progress
        /// bar maximum and as the total in its progress text. For example, five checked rows with
        /// two listed invalid accounts give 3.
        /// </summary>
        private int ValidateImportedAccounts() //2893, Fixed 
        {
            string strCurrentAcnt = null;
            int intSeletedAcctCnt = 0;

            foreach (DataGridViewRow row in dgvAccounts.Rows)
            {
                if (Convert.ToBoolean(row.Cells[0].Value))
                {
                    if (m_ImportFields != null)
                    {
                        if (m_InvalidValueAcnts != null) //defect 4411 #24
                        {

                            // Defect 4732 Fixed. 
                            strCurrentAcnt = row.Cells[1].Value.ToString().Trim();
                            // The trimmed column 1 text is matched against m_InvalidValueAcnts. A
                            // listed account is unchecked, locked and not counted. It is grayed
                            // and marked as an invalid job only when the import log exists, which
                            // also records an entry for it.
                            if (m_InvalidValueAcnts.Contains(strCurrentAcnt))
                            {
                                ConfigureAccountDGCells(row, false, true, null, null);
                                if (m_LogImportData != null) //fixed defect # 4714 
                                {
                                    m_LogImportData.WriteImportLog("SYSTEM ACCOUNT", strCurrentAcnt, EDUIRes.ResourceStrings.LoadString("BATCH_IMPORT_INVALIDMAPPINGVALUE"));
                                    m_blnLogIndicator = true;
                                    ConfigureAccountDGCells(row, null, null, Color.LightGray, EDUIRes.ResourceStrings.LoadString("BATCH_IMPORT_INVALIDJOB"));
                                }
                                continue;
                            }

                            //End of defect 4732.
                        }
                    }

                    intSeletedAcctCnt++;
                }
            }

            return intSeletedAcctCnt;
        }

        /// <summary>
        /// Builds the property changes once per run from the checked rows of the property grid.
        /// Column 1's Tag holds the property ID and column 2's Tag the object instance that gives
        /// the data type and restriction. Both arrays grow one slot per entry through Array.Resize,
        /// and each entry is filled field by field. For example, one ordinary row, one
        /// extension-mapped row and one other security row with real values give two standard and
        /// two security entries.
        /// </summary>
        private void PackageJobDetails(ref ChangePanelProperty[] objChangedPanelProperty, ref ChangePanelProperty[] objChangedPanelProperty_Security) //defect #5612
        {
            // Packaging the Job details (preparing UploadValues array), storing edited and new values in the context.
            int intCount = 0;
            int intSecurityCount = 0;
            PROPERTY_ALIAS tempPropAlias = 0;
            PanelDefinition2.CRestriction objRestriction = null;
            object tempVal = null;
            string strDataType = null;

            foreach (DataGridViewRow row in dgvPropOptions.Rows)
            {
                if (Convert.ToBoolean(row.Cells[0].Value) == true)
                {
                    // The single | runs both calls, so IsSecurityProp is always called with
                    // tempPropAlias by ref, and the else branch reads that alias for this row.
                    // Non-security rows and extension-mapped rows take this branch.
                    if (IsSecurityProp(row.Cells[1].Tag.ToString(), ref tempPropAlias) == false | IsAcntExtMap(row.Cells[1].Tag.ToString()) == true)
                    {
                        if (row.Cells[2].Value != null)
                        {
                            // A row whose value is CONST_UPLOAD adds nothing to either array.
                            if (row.Cells[2].Value.ToString() != CONST_UPLOAD) //defect # 2794, user can null out the extsentions by importing blank extentions.
                            {

                                //  'Stream the MOD8000 releated account extnsions through the security downloader. Account extensions are also uploaded with standard downloader. 
                                if (IsAcntExtMap(row.Cells[1].Tag.ToString()) == true)
                                {
                                    // Extension-mapped properties are also copied into the
                                    // security array, parsed from the cell text with the
                                    // instance's data type.
                                    Array.Resize(ref objChangedPanelProperty_Security, intSecurityCount + 1); //'defect # 4376
                                    strDataType = ((PanelDefinition2.CObjectInstance)row.Cells[2].Tag).DataType.ToString();
                                    objChangedPanelProperty_Security[intSecurityCount].Value = PanelDefinition2.CSimpleDataType.Parse(row.Cells[2].Value.ToString(), strDataType);
                                    objChangedPanelProperty_Security[intSecurityCount].PropertyID = row.Cells[1].Tag.ToString();
                                    objChangedPanelProperty_Security[intSecurityCount].PropertyType = PanelDataType.STANDARD; //'defect # 4376
                                    intSecurityCount = intSecurityCount + 1; //defect # 4376
                                }

                                Array.Resize(ref objChangedPanelProperty, intCount + 1);
                                objRestriction = ((PanelDefinition2.CObjectInstance)row.Cells[2].Tag).Restriction;
                                strDataType = ((PanelDefinition2.CObjectInstance)row.Cells[2].Tag).DataType.ToString();

                                // For an enum restriction the grid shows a name, so
                                // GetValueFromName maps it back to its value before it is parsed
                                // to the property's data type; other restrictions parse the cell
                                // text directly.
                                if (objRestriction.Type == PanelDefinition2.RESTRICTION_TYPE.ENUM) //defect # 4712
                                {
                                    tempVal = ((PanelDefinition2.CRestrictionEnum)objRestriction).GetValueFromName(row.Cells[2].Value.ToString());
                                    objChangedPanelProperty[intCount].Value = PanelDefinition2.CSimpleDataType.Parse(tempVal.ToString(), strDataType);
                                }
                                else
                                {
                                    objChangedPanelProperty[intCount].Value = PanelDefinition2.CSimpleDataType.Parse(row.Cells[2].Value.ToString(), strDataType);
                                }

                                objChangedPanelProperty[intCount].PropertyID = row.Cells[1].Tag.ToString();
                                objChangedPanelProperty[intCount].PropertyType = PanelDataType.STANDARD;

                                // Property IDs containing ".5480(" also get a ModuleTypeID, taken
                                // from the ID by StringHelper.ReturnModuleTypeID.
                                if (objChangedPanelProperty[intCount].PropertyID.Contains(".5480("))
                                {
                                    objChangedPanelProperty[intCount].ModuleTypeID = StringHelper.ReturnModuleTypeID(objChangedPanelProperty[intCount].PropertyID).ToString();
                                }


                                intCount = intCount + 1;
                            }
                        }
                        else //defect #5612 Check for properties with No values
                        {
                            // A checked row with a null value still produces an entry, whose value
                            // comes from GetNullValue using that row's restriction.
                            Array.Resize(ref objChangedPanelProperty, intCount + 1);
                            objRestriction = ((PanelDefinition2.CObjectInstance)row.Cells[2].Tag).Restriction;

                            objChangedPanelProperty[intCount].Value = GetNullValue(row.Cells[2].Value, objRestriction).ToString();
                            objChangedPanelProperty[intCount].PropertyID = row.Cells[1].Tag.ToString();
                            objChangedPanelProperty[intCount].PropertyType = PanelDataType.STANDARD;

                            if (objChangedPanelProperty[intCount].PropertyID.Contains(".5480("))  //defect #5612
                            {
                                objChangedPanelProperty[intCount].ModuleTypeID = StringHelper.ReturnModuleTypeID(objChangedPanelProperty[intCount].PropertyID).ToString();
                            }

                            intCount = intCount + 1;

                        }
                    }
                    else
                    {
                        // Account numbers are never packaged. When such a row is not set to
                        // CONST_UPLOAD and a log exists, the log notes that the number cannot be
                        // saved. Account extension rows add nothing in this branch, and any other
                        // security property with a real value goes to the security array only.
                        if (tempPropAlias == PROPERTY_ALIAS.ACCOUNT_NO)
                        {
                            if ((row.Cells[2].Value == null || row.Cells[2].Value.ToString() != CONST_UPLOAD) && m_LogImportData != null)
                            {
                                m_LogImportData.WriteImportLog("SYSTEM ACCOUNT", "", EDUIRes.ResourceStrings.LoadString("STR_CANTSAVE_ACCTNO"));
                                m_blnLogIndicator = true;
                            }
                        }
                        else if (tempPropAlias != PROPERTY_ALIAS.ACCOUNT_EXT)
                        {
                            if (row.Cells[2].Value != null && row.Cells[2].Value.ToString() != CONST_UPLOAD)
                            {
                                Array.Resize(ref objChangedPanelProperty_Security, intSecurityCount + 1);
                                strDataType = ((PanelDefinition2.CObjectInstance)row.Cells[2].Tag).DataType.ToString();
                                objChangedPanelProperty_Security[intSecurityCount].Value = PanelDefinition2.CSimpleDataType.Parse(row.Cells[2].Value.ToString(), strDataType);
                                objChangedPanelProperty_Security[intSecurityCount].PropertyID = row.Cells[1].Tag.ToString();
                                objChangedPanelProperty_Security[intSecurityCount].PropertyType = PanelDataType.STANDARD;
                                intSecurityCount = intSecurityCount + 1; //defect # 4376

                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Sets every checked account that already has a job (JobID above zero) to the given status
        /// through the workflow. The shared CurrentJob object is reused by overwriting its ID and
        /// Status before each call. The status is looked up in JobStatuses by its integer value
        /// written as a string. UpdateJobStatus then redraws the whole grid.
        /// </summary>
        private void ChangeJobStatuses(JOBSTATUS jobStatus)
        {
            CPanelAccount CurrentAccount = null;

            foreach (DataGridViewRow row in dgvAccounts.Rows)
            {
                if (Convert.ToBoolean(row.Cells[0].Value))
                {
                    CurrentAccount = (CPanelAccount)row.Cells[0].Tag;
                    if (CurrentAccount.JobID > 0)
                    {
                        CurrentJob.ID = CurrentAccount.JobID;
                        CurrentJob.Status = m_Workflow.JobStatuses[Convert.ToString((int)jobStatus)];
                        m_Workflow.ChangeJobStatus(CurrentJob);
                    }
                }
            }
            UpdateJobStatus(); //defect # 2893 
        }

        /// <summary>
        /// Pushes a cell still in edit mode into its grid, so later reads of Cell.Value see the
        /// typed text. ExecuteJob calls it for both grids before packaging. A null grid, or one
        /// with no cell in edit mode, is left as it is.
        /// </summary>
        private void CommitCellValue(DataGridView dgvSpread)
        {
            if (this.InvokeRequired)
            {
                Invoke(new Action(
                delegate()
                {
                    CommitCellValue(dgvSpread);
                }));
                return;
            }

            if(dgvSpread != null)
                if ((dgvSpread.CurrentCell != null && dgvSpread.CurrentCell.IsInEditMode))
                {
                    dgvSpread.CurrentCell.DataGridView.CommitEdit(DataGridViewDataErrorContexts.Commit);
                    dgvSpread.EndEdit();
                dgvSpread.CurrentCell.DataGridView.CommitEdit(DataGridViewDataErrorContexts.Commit);
                    dgvSpread.EndEdit();
                }

        }

        /// <summary>
        /// Runs the job for every checked account row. The packaged property arrays are built once
        /// and shared by all accounts. Each account passes the completed-job, access-code,
        /// extension-phone and duplicate checks. A failure is logged when an import log exists, and
        /// the row is unchecked and locked. Accounts that pass get their properties changed and,
        /// unless only saving, a job prepared. Job statuses are refreshed at the end, and the
        /// finally block unlocks controls, clears save-only mode and restores the cursor even after
        /// an error.
        /// </summary>
        private void ExecuteJob()
        {
            // Code to package the Job details, send job to server, monitor progress, update the Job Status, and display the information.
            CPanelAccount CurrentAccount = null;
            int intSelectedAcctCnt = 0;
            int iAccountCount = 0;
            ChangePanelProperty[] objChangedPanelProperty = null;
            ChangePanelProperty[] objChangedPanelProperty_Security = null;
            ChangedAccountNumbers[] objChangedAccntNumbers = null;
            int intAccNumbersCnt = 0;
            string strMsgKey = null;
            string strCurrentAcnt = "";

            // populate the status and progress bar information

            try
            {
                // lintCurrentJobNumber counts the accounts that reach processing and is the first
                // number in the progress text; resetting it makes each run start at 1.
                lintCurrentJobNumber = 0;

                SetStatusInfo("");
                SetProgressInfo("");
                SetProgressBar(0);
                m_CancelFlag = false;

                // The count becomes the progress bar maximum and the second argument of the
                // progress text.
                iAccountCount = ValidateImportedAccounts();
                LockUnlockControl(false);
                // Set through Invoke because this method may run off the UI thread, where the bar
                // cannot be touched directly.
                Invoke(new MethodInvoker(delegate()
                { 
                    tspbProgress.Maximum = iAccountCount;
                }));

                CommitCellValue(dgvAccounts);
                CommitCellValue(dgvPropOptions);

                // intSelectedAcctCnt is always 0 here, so the standard array starts with one slot
                // and the security array empty. PackageJobDetails then resizes both to the entries it adds.
                objChangedPanelProperty = new ChangePanelProperty[intSelectedAcctCnt + 1];
                objChangedPanelProperty_Security = new ChangePanelProperty[intSelectedAcctCnt];
                // Packaging happens once before the loop, so every account receives the same set
                // of property changes, apart from values that GetMappedPropertyValues handles per
                // account for batch imports.
                PackageJobDetails(ref objChangedPanelProperty, ref objChangedPanelProperty_Security);

                // Existing jobs for the checked accounts are moved to INITIALIZED before any
                // account is processed.
                ChangeJobStatuses((JOBSTATUS.INITIALIZED)); //defect # 2893 

                foreach (DataGridViewRow row in dgvAccounts.Rows)
                {
                    if (this.InvokeRequired)
                    {
                        Invoke(new SethourGlass(this.SetHourGlass), System.Windows.Forms.Cursors.WaitCursor);
                    }
                    else
                    {
                        Cursor = System.Windows.Forms.Cursors.WaitCursor;
                    }
                    // Defect #  4876 Fixed,ALL accounts were dealt with.
                    if (Convert.ToBoolean(row.Cells[0].Value))
                    {
                        // skipping acounts with completed jobstatuses     
                        if (row.Cells[5].Value != null && Convert.ToBoolean(row.Tag) & row.Cells[5].Value.ToString().ToUpper() == "COMPLETED")
                        {
                            if (m_LogImportData != null)//fixed defect # 4714 
                            {
                                m_LogImportData.WriteImportLog("SYSTEM ACCOUNT", ((__UIWorkFlow.CPanelAccount)row.Cells[0].Tag).AccountNumber.ToString(), EDUIRes.ResourceStrings.LoadString("BATCH_IMPORT_JOBSTATUSCOMPLETED"));
                                m_blnLogIndicator = true;
                                ConfigureAccountDGCells(row, null, null, Color.LightGray, EDUIRes.ResourceStrings.LoadString("BATCH_IMPORT_INVALIDJOB"));
                            }

                            //handle the checmark and disable.
                            ConfigureAccountDGCells(row, false, true, null, null);
                            continue;
                        }

                        CurrentAccount = (CPanelAccount)row.Cells[0].Tag;
                        // strCurrentAcnt, the extension followed by the account number, is kept so
                        // that the catch block can name the account being processed when an error
                        // occurs.
                        strCurrentAcnt = CurrentAccount.AccountExtension.Extension + CurrentAccount.AccountNumber;


                        if (iAccessCodePropSelection == 7)
                        {
                            // ValidateAccessCodeLengths returns "Proceed" when the account may
                            // continue; any other value is a resource key naming the failure, and
                            // that key is logged.
                            strMsgKey = ValidateAccessCodeLengths(CurrentAccount);

                            if (strMsgKey != "Proceed")
                            {
                                if (m_LogImportData != null)
                                {
                                    m_LogImportData.WriteImportLog("SYSTEM ACCOUNT", CurrentAccount.AccountExtension.Extension + CurrentAccount.AccountNumber, EDUIRes.ResourceStrings.LoadString(strMsgKey));
                                    m_blnLogIndicator = true;
                                }
                                ConfigureAccountDGCells(row, false, true, Color.LightGray, EDUIRes.ResourceStrings.LoadString("BATCH_IMPORT_INVALIDJOB"));
                                continue;
                            }
                        }
                        //Jump callserver phone changes to securityserver precheck. Only process cserver preckeck here when assign-CDWOE option set.
                        CurAcntExtAction = ChangeExtensionAction.IGNORE;
                        strMsgKey = CheckAcntCSPhoneCanChange(CurrentAccount);
                        // "Proceed Job" or an empty string lets the account continue; any other
                        // result is a resource key explaining why the account stops.
                        switch (strMsgKey)
                        {
                            case "Proceed Job":
                            case "":
                                // In save-only mode the extension actions are not carried out
                                // here. The assign and drop cases are only written to the log, and
                                // the account still continues.
                                if (blnSaveOnlySelected == true)
                                {
                                    switch (CurAcntExtAction)
                                    {

                                        case ChangeExtensionAction.ASSIGN_ACCT_TO_NEWEXT:
                                            if (m_LogImportData != null)
                                            {
                                                m_LogImportData.WriteImportLog("SYSTEM ACCOUNT", CurrentAccount.AccountExtension.Extension + CurrentAccount.AccountNumber, EDUIRes.ResourceStrings.LoadString("PROPUPDATE_ERROR_NEWEXT"));
                                                m_blnLogIndicator = true;
                                            }
                                            break;

                                        case ChangeExtensionAction.DROPCURRENT_EXT_AND_ASSIGN_NEWEXT:
                                        case ChangeExtensionAction.DROPCURRENT_EXT_DOWNLOADCSPHONE:
                                            if (m_LogImportData != null)
                                            {
                                                m_LogImportData.WriteImportLog("SYSTEM ACCOUNT", CurrentAccount.AccountExtension.Extension + CurrentAccount.AccountNumber, EDUIRes.ResourceStrings.LoadString("PROPUPDATE_ERROR_DROPEXT"));
                                                m_blnLogIndicator = true;
                                            }
                                            break;


                                    }
                                }
                                break;

                            // Prechecks on CDWOE setting,can't proceed
                            default:
                                if (m_LogImportData != null)
                                {
                                    m_LogImportData.WriteImportLog("SYSTEM ACCOUNT", CurrentAccount.AccountExtension.Extension + CurrentAccount.AccountNumber, EDUIRes.ResourceStrings.LoadString(strMsgKey));
                                    m_blnLogIndicator = true;
                                }
                                ConfigureAccountDGCells(row, false, true, Color.LightGray, EDUIRes.ResourceStrings.LoadString("BATCH_IMPORT_INVALIDJOB"));
                                continue;
                        }


                        // 1) look for duplicate account in the file. 2) duplicate account with existing account(not include this one)
                        intAccNumbersCnt = intAccNumbersCnt + 1;
                        Array.Resize(ref objChangedAccntNumbers, intAccNumbersCnt );
                        objChangedAccntNumbers[intAccNumbersCnt - 1].Account = CurrentAccount;

                        if(CheckForDuplicateNewAccountNumbers(ref objChangedAccntNumbers))
                        {                              
                            if (m_LogImportData != null)
                            {
                                m_LogImportData.WriteImportLog("SYSTEM ACCOUNT", CurrentAccount.AccountExtension.Extension + CurrentAccount.AccountNumber, EDUIRes.ResourceStrings.LoadString("BATCHIMPORT_CONFLICTWITH_ANOTHERACNT"));
                                m_blnLogIndicator = true;
                            }
                            ConfigureAccountDGCells(row, false, true, Color.LightGray, EDUIRes.ResourceStrings.LoadString("BATCH_IMPORT_INVALIDJOB"));
                        }
                        else
                        {
                            // Numbering advances only for accounts that reach this point. With
                            // four checked accounts where only the second is a duplicate, the
                            // others are shown as jobs 1, 2 and 3.
                            lintCurrentJobNumber++;
                            // display the current progress
                            SetStatusInfo(string.Format(CONST_ProcessJobStatus, lintCurrentJobNumber.ToString(), iAccountCount.ToString()));
                            SetProgressInfo(string.Format(CONST_ProcessJobStatus, lintCurrentJobNumber.ToString(), iAccountCount.ToString()));

                            // Check for System Cancellation
                            if (m_CancelFlag)
                            {
                                // if the user cancels the job, then delete all of the jobs that were created
                                CancelJobs();
                                ConfigureAccountDGCells(row, null, null, null, "");
                                break;
                            }

                            // For batch imports the shared standard array is passed by ref to
                            // GetMappedPropertyValues with this account, before the change is
                            // sent.
                            if (m_blnIsBatchImport == true)
                            {
                                GetMappedPropertyValues(ref objChangedPanelProperty, CurrentAccount);
                            }

                            // send the job off to be processed
                            if (ChangeAllPropertiesForThisAccount(objChangedPanelProperty, tempOldPanelDef, CurrentAccount))
                            {
                                // upload properties associated with security server.
                                if (objChangedPanelProperty_Security.Length != 0 && CurrentAccount.PanelContacted == false && blnSaveOnlySelected == true)
                                {
                                    ChangeSecurityProperties(objChangedPanelProperty_Security, tempOldPanelDef, CurrentAccount);
                                }

                                if (!blnSaveOnlySelected)
                                {
                                    // When PrepareJob fails, continue also skips this row's status
                                    // update and its progress bar step.
                                    if (!PrepareJob(ref CurrentAccount))
                                    {
                                        //track errros only, continue to next account in queue
                                        continue;
                                    }
                                    UpdateCurrentJobStatus(row);
                                }
                                // Locking the checkbox and setting Tag to true marks the row as
                                // processed. A later run that sees this Tag together with a
                                // COMPLETED status skips the account.
                                ConfigureAccountDGCells(row, null, true, null, null, null, true);//fixed defect 3054
                            }
                            else
                            {
                                ConfigureAccountDGCells(row, null, null, Color.Red, EDUIRes.ResourceStrings.LoadString("BATCH_IMPORT_INVALIDJOB"));
                            }

                            // update the progress bar by 1
                            SetProgressBar(1); // since DoEvents is called, I needed to do it this way

                        }

                    }

                }

                // After the loop the job list is refreshed, and every row's status is redrawn only
                // when RefreshJobs returns a count above zero.
                if (RefreshJobs() > 0)   //# 2897
                {
                    UpdateJobStatus();
                }

                

                // on completion, update the progress bar and status bar
                if (!m_CancelFlag)
                {
                    SetStatusInfo(EDUIRes.ResourceStrings.LoadString("BATCH_IMPORT_JOBCOMPLETED"));
                    SetProgressInfo(EDUIRes.ResourceStrings.LoadString("BATCHJOB_COMPLETED"));
                    SetProgressBar(0);
                }
            }
            catch (Exception ex)
            {  // fixed defect 1028
                // An unexpected error ends the whole run, so remaining accounts are not processed.
                // The error goes to the event log and, when an import log exists, to that log with
                // the last account text.
                SetStatusInfo(EDUIRes.ResourceStrings.LoadString("BATCH_IMPORT_INVALIDJOB"));
                new __UIError.CError().AddErrorToEventLog("", ex, EDUIWorkflowInterfaces.ErrorStatus.TERMINATE, EDUIWorkflowInterfaces.ErrorSkip.UNEXPECTEDERROR);

                if (m_LogImportData != null)//fixed defect # 4714 
                {
                    m_LogImportData.WriteImportLog("RUNJOB", "Account: " + strCurrentAcnt + "     ", EDUIRes.ResourceStrings.LoadString("BATCHJOBS_UNEXPECTEDERROR") + ": " + ex.ToString());
                    m_blnLogIndicator = true;
                    SetProgressInfo(EDUIRes.ResourceStrings.LoadString("BATCH_JOB_VIEWLOGDETAILS"));
                    SetProgressBar(0);
                }

            }
            finally
            {
                // Runs after success, cancellation or error, so the controls never stay locked.
                LockUnlockControl(true);
                // Save-only mode lasts for one run; the next run prepares jobs unless the flag is
                // set again.
                blnSaveOnlySelected = false;

                SetProgressBar(0);
                // change the cursor type to the default July_2015

                if (this.InvokeRequired)
                {
                    Invoke(new SethourGlass(this.SetHourGlass), System.Windows.Forms.Cursors.Default);
                }
                else
                {
                    Cursor = System.Windows.Forms.Cursors.Default;
                }
            }
        }

        /// <summary>
        /// Writes text to the second panel of the status bar, re-invoking on the UI thread when
        /// needed; an empty string clears the panel.
        /// </summary>
        private void SetStatusInfo(string text)
        {
            if (this.InvokeRequired)
            {
                Invoke(new Action(
                delegate()
                {
                    SetStatusInfo(text);
                }));
                return;
            }

            stbStatus.Panels[1].Text = text;
        }

        /// <summary>
        /// Sets the toolbar progress label's text and shows the label only while that text is not
        /// empty, re-invoking on the UI thread when needed.
        /// </summary>
        private void SetProgressInfo(string text)
        {
            if (this.InvokeRequired)
            {
                Invoke(new Action(
                delegate()
                {
                    SetProgressInfo(text);
                }));

                return;
            }

            ToolStrip1.Items["tslblProgressInfo"].Text = text;

            if (String.IsNullOrEmpty(text))
            {
                ToolStrip1.Items["tslblProgressInfo"].Visible = false;
            }
            else
            {
                ToolStrip1.Items["tslblProgressInfo"].Visible = true;
            }

        }

        /// <summary>
        /// Advances the toolbar progress bar by val steps and shows it, while 0 resets the value
        /// and hides the bar. With Maximum 3, three calls with 1 fill the bar, and a call with 0
        /// empties it. ExecuteJob passes 0 at the start and end of a run.
        /// </summary>
        private void SetProgressBar(byte val)
        {
            if (this.InvokeRequired)
            {
                Invoke(new Action(
                delegate()
                {
                    SetProgressBar(val);
                }));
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

        /// <summary>
        /// Sets Enabled on a control chosen by name. Only "tsbCancel" is recognised; any other name
        /// does nothing. The call re-invokes itself on the UI thread when needed.
        /// </summary>
        private void SetEnabledProperties(string strControl, bool IsEnabled)
        {
            if (this.InvokeRequired)
            {
                Invoke(new Action(
                delegate()
                {
                    SetEnabledProperties(strControl, IsEnabled);
                }));
                return;
            }

            switch (strControl)
            {
                case ("tsbCancel"):
                    tsbCancel.Enabled = IsEnabled;
                    break;
            }
        }
    }
}
