using System;
using System.Collections;
using System.Diagnostics;
using System.Drawing;
using System.Windows.Forms;
using CommonTools;
using EDUIRes;
using EDUIWorkflowInterfaces;
using __UIWorkFlow;
using PanelDefinition2;
using Microsoft.VisualBasic;
using PDOUI2;
using PROPERTY_ALIAS = EDUIWorkflowInterfaces.PROPERTY_ALIAS;

namespace EDUI
{
    /// <summary>
    /// The members of BatchJobs that BatchJobs2 calls, for the new panel model: the panel types
    /// are CDeviceDefinition items, the property rows carry CObjectInstance tags and the template
    /// account holds PanelDetails2.
    /// </summary>
    public partial class BatchJobs2 : UserControl
    {
        /// <summary>
        /// Builds an in-memory account with fresh panel details, then asks the workflow to fill it
        /// from the stored panel template with the given ID.
        /// </summary>
        protected IPanelAccount LoadAccount(int panelID)
        {
            IPanelAccount account = new CPanelAccount();
            ReleasePanelDetails();
            CreatePanelDetails();
            account.Panel.PanelDetails2 = iPanelDetails;
            account.Panel.Type.ID = iPanelDetails.BaseObjectID;
            account.Panel.ID = panelID;
            m_Workflow.GetPanelTemplate(account.Panel);
            return account;
        }

        private void LoadBatchBasedOnPanelType()
        {
            try
            {
                CDeviceDefinition objPanelType = (CDeviceDefinition)tsCboPanelType.SelectedItem;
                blnPanelTypeChanged = false;
                stbStatus.Panels[1].Text = ResourceStrings.LoadString("BATCHIMPORT_LOADINGACCOUNTS");
                Cursor.Current = Cursors.WaitCursor;

                if (objPanelType != null)
                {
                    if (!object.ReferenceEquals(objPanelType, tempOldPanelDef))
                    {
                        blnPanelTypeChanged = true;
                        dgvPropOptions.Rows.Clear();
                        tempOldPanelDef = objPanelType;
                        m_defTemplate = null;
                    }

                    m_intPanelType = objPanelType.BaseObjectID;
                    m_PanelType = objPanelType.Name;
                    foreach (IPanelType listItem in modMain.gbl_Workflow.PanelTypes)
                    {
                        if (listItem.ID == objPanelType.BaseObjectID)
                        {
                            m_PanelType = listItem.Name;
                            break;
                        }
                    }
                    if (!m_blnLoadFromAcntSum)
                    {
                        objAccounts = null;
                        SearchCriteria.SearchIDs = "6" + ",";
                        SearchCriteria.Filter = "Panel Type" + ",";
                        SearchCriteria.LookFor = m_PanelType + ",";
                        SearchCriteria.MaxRecords = 20000;
                    }

                    dgvAccounts.Rows.Clear();
                    LockUnlockControl(false);

                    if (m_ImportFields != null)
                    {
                        if (m_objValidAcnts == null)
                        {
                            stbStatus.Panels[1].Text = "";
                            return;
                        }
                        AddSelectedImportFieldstoAccounts();
                    }
                    LoadAccountsDataOntoGrid("");

                    if (blnPanelTypeChanged || tsCboJobTemplate.Items.Count == 0)
                    {
                        PopulateJobTemplates();
                        PopulatePanelTemplates(null);
                    }
                    CallType = m_CallType;
                    m_blnInvokedImport = false;
                }
                stbStatus.Panels[1].Text = "";
            }
            catch (Exception e)
            {
                MessageBox.Show(ResourceStrings.LoadString("BATCHJOBS_ERROR_IN_BATCHPROCESS") + "  " + e.Message, ResourceStrings.LoadString("BATCH_JOBSTAB"), MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            finally
            {
                LockUnlockControl(true);
                Cursor.Current = Cursors.Default;
            }
        }

        private void tsCboPanelType_SelectedIndexChanged(object sender, EventArgs e)
        {
            tsJobStatus.SelectedIndex = -1;
            LoadBatchBasedOnPanelType();
        }

        private void LoadBatchBasedOnStatus(string strJobStatus)
        {
            try
            {
                CDeviceDefinition objPanelType = (CDeviceDefinition)tsCboPanelType.SelectedItem;
                stbStatus.Panels[1].Text = ResourceStrings.LoadString("BATCHIMPORT_LOADINGACCOUNTS");

                if (objPanelType != null)
                {
                    Cursor.Current = Cursors.WaitCursor;
                    dgvAccounts.Rows.Clear();
                    LockUnlockControl(false);

                    if (m_ImportFields != null)
                    {
                        // Import fields are merged into the accounts only when this load was not
                        // triggered right after an import.
                        if (!m_blnInvokedImport)
                        {
                            if (m_objValidAcnts == null)
                            {
                                stbStatus.Panels[1].Text = "";
                                return;
                            }
                            m_intPanelType = objPanelType.BaseObjectID;
                            AddSelectedImportFieldstoAccounts();
                        }
                        // With imported data, accounts are listed only when the current folder has
                        // ID -1.
                        if (m_AccountFolder != null && m_AccountFolder.ID == -1)
                        {
                            LoadAccountsDataOntoGrid(strJobStatus);
                            if (dgvAccounts.Rows.Count > 0)
                            {
                                tsbSelectAllAcc.Enabled = true;
                                tsbSelectNoneAcc.Enabled = true;
                            }
                        }
                    }
                    else
                    {
                        if (string.IsNullOrEmpty(strJobStatus.Trim()))
                        {
                            tsJobStatus.SelectedIndex = -1;
                        }
                        LoadAccountsDataOntoGrid(strJobStatus);
                        if (dgvAccounts.Rows.Count > 0)
                        {
                            tsbSelectAllAcc.Enabled = true;
                            tsbSelectNoneAcc.Enabled = true;
                        }
                    }
                    CallType = m_CallType;
                    m_blnInvokedImport = false;
                    Cursor.Current = Cursors.Default;
                }
                stbStatus.Panels[1].Text = "";
            }
            catch (Exception e)
            {
                MessageBox.Show(ResourceStrings.LoadString("BATCHJOBS_ERROR_IN_BATCHPROCESS") + "  " + e.Message, ResourceStrings.LoadString("BATCH_JOBSTAB"), MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            finally
            {
                LockUnlockControl(true);
            }
        }

        private void tsJobStatus_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (tsJobStatus.SelectedItem != null && tsCboPanelType.SelectedItem != null)
            {
                LoadBatchBasedOnStatus(tsJobStatus.Text);
            }
        }

        /// <summary>
        /// Entering the job template box stops any job template load that is still running.
        /// </summary>
        private void tsCboJobTemplate_Enter(object sender, EventArgs e)
        {
            if (m_blnLoadJobInprogress)
            {
                m_blnCancelCurrentLoad = true;
                m_blnLoadJobInprogress = false;
            }
        }

        private void tsCboJobTemplate_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (dgvAccounts.Rows.Count > 0)
            {
                Cursor.Current = Cursors.WaitCursor;

                if (tsCboJobTemplate.SelectedItem != null)
                {
                    IJobTemplate SelJobTemplate = (IJobTemplate)tsCboJobTemplate.SelectedItem;
                    // A new-model template, as the new-model job editors read it (045).
                    m_Workflow.GetJobTemplate(SelJobTemplate, true);

                    CurrentJob.Details = SelJobTemplate.Details;
                    CurrentJob.OEMState = SelJobTemplate.OEMState;
                    CurrentJob.EnableDiffTracking = SelJobTemplate.EnableDiffTracking;
                    m_EnableDiffTracking = SelJobTemplate.EnableDiffTracking;
                    m_SetPanelTime = SelJobTemplate.SetPanelTime;

                    // The panel template box is disabled while job details load, so its change
                    // handler cannot refill the grid halfway.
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
                    // After a job template is applied, every property row is selected by default.
                    this.tsbSelectAllProp_Click(this, e);
                }
            }
            tscboPanelTemplate.Enabled = true;
        }

        /// <summary>
        /// Fills the value cells of the property rows from the chosen panel template; rows locked
        /// as uploads stay as they are.
        /// </summary>
        private void tsbcboPanelTemplate_SelectedIndexChanged(object sender, EventArgs e)
        {
            IPanelAccount objTemplateAccount = null;
            CObjectInstance objTemplateDetail = null;
            IDevice objDevice = null;

            Cursor.Current = Cursors.WaitCursor;
            if (tscboPanelTemplate.SelectedIndex > -1)
            {
                IPanelTemplate objPanelTemplate = (IPanelTemplate)tscboPanelTemplate.SelectedItem;
                objTemplateAccount = LoadAccount(objPanelTemplate.PanelID);
            }
            else
            {
                MessageBox.Show("Please select a template first.", "", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                return;
            }
            foreach (DataGridViewRow CurrentRow in dgvPropOptions.Rows)
            {
                if (CurrentRow.Cells[2].Value != null && CurrentRow.Cells[2].Value.ToString() == CONST_UPLOAD && CurrentRow.Cells[2].ReadOnly)
                {
                    continue;
                }
                string propID = CurrentRow.Cells[1].Tag.ToString();
                objTemplateDetail = objTemplateAccount.Panel.PanelDetails2[propID];
                // A property missing from the panel's own details may belong to a sub-device: its
                // tag starts with the panel type ID followed by ".5480(", and the index inside it
                // picks the sub-device.
                if (objTemplateDetail == null && propID.StartsWith(string.Format("{0}.5480(", objTemplateAccount.Panel.Type.ID)))
                {
                    objDevice = objTemplateAccount.Panel.SubDevices[Convert.ToInt32(StringHelper.ReturnModPropertyIndex(propID))];
                    if (objDevice != null && objDevice.Details2 != null)
                    {
                        objTemplateDetail = objDevice.Details2[StringHelper.ReturnModPropertySuffix(propID)];
                    }
                    if (objTemplateDetail == null || objTemplateDetail.SavedValue == null)
                    {
                        continue;
                    }
                }
                if (objTemplateDetail != null && objTemplateDetail.SavedValue != null)
                {
                    if (dgvPropOptions.Columns.Count > 3 && CurrentRow.Cells[3].Value != null)
                    {
                        //This sets the Properties Grid Upload Combo to nothing
                        CurrentRow.Cells[2].Value = null;
                    }
                    else if (objTemplateDetail.Restriction.Type == RESTRICTION_TYPE.ENUM)
                    {
                        // The combo cell shows names, so the stored value is turned into its name.
                        CurrentRow.Cells[2].Value = ((CRestrictionEnum)objTemplateDetail.Restriction).GetName(objTemplateDetail.SavedValue);
                    }
                    else
                    {
                        CurrentRow.Cells[2].Value = objTemplateDetail.SavedValue;
                    }
                }
                else if (objTemplateDetail != null)
                {
                    if (dgvPropOptions.Columns.Count > 3 && CurrentRow.Cells[3].Value == null)
                    {
                        CurrentRow.Cells[2].Value = null;
                    }
                    else
                    {
                        // Without a saved value the cell gets the restriction's empty value, so no
                        // value of an earlier template stays.
                        CurrentRow.Cells[2].Value = GetNullValue(objTemplateDetail.Value, objTemplateDetail.Restriction);
                    }
                }
            }
            // LoadAccount created panel details for this template; they are released once the
            // grid has been filled.
            ReleasePanelDetails();
            Cursor.Current = Cursors.Default;
        }

        private void tsbCancel_Click(object sender, EventArgs e)
        {
            if (MessageBox.Show(ResourceStrings.LoadString("BATCHJOB_CANCELPROCESS"), ResourceStrings.LoadString("BATCHJOB_CANCELPROCESSTITLE"), MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button2) == DialogResult.Yes)
            {
                m_CancelFlag = true;
                // A running job thread only sees m_CancelFlag; CancelJobs runs here when there is
                // no thread or it has ended.
                if (JobThread == null || !JobThread.IsAlive)
                {
                    CancelJobs();
                }
            }
        }

        private void tsbClose_Click(object sender, EventArgs e)
        {
            if (m_blnLoadJobInprogress)
            {
                m_blnCancelCurrentLoad = true;
                m_blnLoadJobInprogress = false;
            }
            // Closing while a job runs needs confirmation; on No the tab stays open and the job
            // keeps running.
            if (JobThread != null && JobThread.IsAlive)
            {
                if (MessageBox.Show(ResourceStrings.LoadString("BATCHJOB_CLOSEMSG"), ResourceStrings.LoadString("BATCHJOB_CLOSEMSGTITLE"), MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button2) != DialogResult.Yes)
                {
                    return;
                }
                m_CancelFlag = true;
                if (m_ImportFields != null)
                {
                    CancelJobs();
                }
            }
            if (CloseControl != null)
            {
                CloseControl(sender, "Close");
            }
            modMain.tabPageBatchJobs.Dispose();
        }

        private void tsbSearch_Click(object sender, EventArgs e)
        {
            if (OpenSearch != null)
            {
                OpenSearch(sender, "Search");
            }
        }

        private void tsbRefresh_Click(object sender, EventArgs e)
        {
            if (RefreshJobs() > 0)
            {
                UpdateJobStatus();
            }
        }

        private void tsbHelp_Click(object sender, EventArgs e)
        {
            modMain.ShowHTMLHelp(this, tsbHelp.Tag.ToString());
        }

        /// <summary>
        /// Cancels the scheduled batch jobs of the checked accounts.
        /// </summary>
        private void CancelJobs()
        {
            if (this.InvokeRequired)
            {
                this.Invoke(new Action(() => CancelJobs()));
                return;
            }
            this.SetStatusInfo(ResourceStrings.LoadString("BATCH_IMPORT_CANCELJOBPROCESS"));
            this.LockUnlockControl(true);
            this.RefreshJobs();
            Application.DoEvents();
            foreach (DataGridViewRow row in this.dgvAccounts.Rows)
            {
                if (Convert.ToBoolean(row.Cells[0].Value))
                {
                    IPanelAccount account = (IPanelAccount)row.Cells[0].Tag;
                    IJob job = this.objJobs[account.JobID.ToString()];
                    // Only a scheduled batch job can be cancelled.
                    if (job != null && job.Status.ID == 1)
                    {
                        m_Workflow.CancelBatchJob(job);
                    }
                }
            }
            if (this.RefreshJobs() > 0)
            {
                this.UpdateJobStatus();
            }
            this.SetStatusInfo(ResourceStrings.LoadString("BATCH_IMPORT_JOBCANCELLED"));
            this.SetProgressBar(0);
        }

        /// <summary>
        /// Property IDs of the master code and the code length for panel types 50, 51, 65 and 90;
        /// both arguments are left unchanged for other types.
        /// </summary>
        private void GetAliasIDsForCodes(ref string strMasterCode, ref string strCodeLength)
        {
            BatchJobs.GetAliasIDsForCodes(((CDeviceDefinition)tsCboPanelType.SelectedItem).BaseObjectID, ref strMasterCode, ref strCodeLength);
        }

        /// <summary>
        /// Returns a resource key for the warning to show, or "Proceed" when the account passes or
        /// its panel type needs no check. The current and new master codes must both have the set
        /// length and must differ.
        /// </summary>
        private string ValidateAccessCodeLengths(IPanelAccount oAccount)
        {
            string iPropIDAccess = "";
            string iPropIDMaster = "";
            string iPropIDLength = "";
            string iMasterAccess = "";
            string iNewMasterAccess = "";
            string iAccessCodeLength = "";
            CPanelType oTemp = new CPanelType();
            oTemp.ID = tempOldPanelDef.BaseObjectID;
            switch (((CDeviceDefinition)tsCboPanelType.SelectedItem).BaseObjectID)
            {
                case 50:
                case 51:
                case 65:
                case 90:
                    GetAliasIDsForCodes(ref iPropIDMaster, ref iPropIDLength);
                    iPropIDAccess = this.m_Workflow.PropertyAliases[PROPERTY_ALIAS.MASTER_ACCESS_CODE, oTemp].PropID;
                    break;
                default:
                    return "Proceed";
            }
            foreach (DataGridViewRow row in dgvPropOptions.Rows)
            {
                string propID = row.Cells[1].Tag.ToString();
                string value;
                if (dgvPropOptions.Columns.Count > 3 && row.Cells[3].Value != null)
                    value = GetNewValuefromFile(row.Cells[3].Value.ToString(), oAccount.AccountNumber, oAccount.AccountExtension.Extension).ToString();
                else if (row.Cells[2].Value == null)
                    value = GetNullValue(row.Cells[2].Value, ((CObjectInstance)row.Cells[2].Tag).Restriction).ToString();
                else
                    value = row.Cells[2].Value.ToString();

                if (propID == iPropIDAccess)
                    iNewMasterAccess = value;
                else if (propID == iPropIDMaster)
                    iMasterAccess = value;
                else if (propID == iPropIDLength)
                    iAccessCodeLength = value;
            }
            if (iMasterAccess.Length != Convert.ToInt32(iAccessCodeLength) || iNewMasterAccess.Length != Convert.ToInt32(iAccessCodeLength))
            {
                return "BATCH_JOB_CODELENWARNING";
            }
            if (iMasterAccess == iNewMasterAccess)
            {
                return "BATCH_JOB_MASTERDEALER_WARNING";
            }
            return "Proceed";
        }

        /// <summary>
        /// Loads the properties of the current job's details into the property options grid:
        /// uploads as locked rows, downloads with an editor for the property's type.
        /// </summary>
        protected void PopulateJobDetails()
        {
            CObjectInstance iNewProp = null;
            CDeviceInstance iModProp = null;
            Hashtable hashtable = new Hashtable();

            ReleasePanelDetails();
            CreatePanelDetails();

            m_dtStart = DateTime.Now;
            dgvPropOptions.RowCount = 0;
            dgvPropOptions.SuspendLayout();
            Cursor.Current = Cursors.WaitCursor;
            stbStatus.Panels[1].Text = ResourceStrings.LoadString("BATCH_IMPORT_LOADING_PROP");
            foreach (IJobDetail curJobDetail in CurrentJob.Details)
            {
                Cursor.Current = Cursors.WaitCursor;
                m_blnLoadJobInprogress = true;
                if (m_blnCancelCurrentLoad)
                {
                    m_blnCancelCurrentLoad = false;
                    break;
                }
                if (curJobDetail == null || string.IsNullOrEmpty(curJobDetail.PropertyID.Trim()))
                {
                    continue;
                }
                string strProp = "";
                if (curJobDetail.PropertyID.Contains(".5480("))
                {
                    if (curJobDetail.PropertyID.EndsWith(".5490") || curJobDetail.PropertyID.EndsWith(".5495") || curJobDetail.PropertyID.EndsWith(".5500"))
                    {
                        iNewProp = iPanelDetails[curJobDetail.PropertyID];
                    }
                    else
                    {
                        string strModuleTypeID = StringHelper.ReturnModuleTypeID(curJobDetail.PropertyID).ToString();
                        if (hashtable.Contains(strModuleTypeID))
                        {
                            iModProp = (CDeviceInstance)hashtable[strModuleTypeID];
                        }
                        else
                        {
                            iModProp = __UIWorkFlow.__UIWorkFlow.Instance.PanelDefinitions2[strModuleTypeID].CreateObject();
                            hashtable.Add(strModuleTypeID, iModProp);
                        }
                        iNewProp = iModProp[StringHelper.ReturnModPropertySuffix(curJobDetail.PropertyID)];
                    }
                    // The row name starts with the name of the sub-device slot, e.g. "X.5480(3)"
                    // for "X.5480(3).77".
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
                        if (iNewProp == null || (iNewProp.Security != null && iNewProp.Security.Uploadable == COMPONENT_SCOPE.NONE))
                            continue;
                        DataGridViewRow oRow = dgvPropOptions.Rows[dgvPropOptions.Rows.Add()];
                        oRow.Cells[1].Value = strProp + iNewProp.FullName;
                        oRow.Cells[1].ReadOnly = true;
                        oRow.Cells[1].Tag = curJobDetail.PropertyID;
                        // Upload rows show a fixed read-only marker rather than a value.
                        oRow.Cells[2].Value = CONST_UPLOAD;
                        oRow.Cells[2].ReadOnly = true;
                        oRow.Cells[2].Style.Alignment = DataGridViewContentAlignment.MiddleCenter;
                        oRow.Cells[2].Style.BackColor = Color.LightGray;
                        oRow.Cells[2].Tag = iNewProp;
                        if (m_ImportFields != null)
                        {
                            oRow.Cells[3].Style.BackColor = Color.LightGray;
                        }
                        oRow.Cells[0].ReadOnly = false;
                        break;
                    case PROPERTYACTION.DOWNLOAD:
                        if (iNewProp == null || (iNewProp.Security != null && iNewProp.Security.Downloadable == COMPONENT_SCOPE.NONE))
                            continue;
                        DataGridViewRow oDownloadRow = dgvPropOptions.Rows[dgvPropOptions.Rows.Add()];
                        oDownloadRow.Cells[1].Value = strProp + iNewProp.FullName;
                        oDownloadRow.Cells[1].ReadOnly = true;
                        oDownloadRow.Cells[1].Tag = curJobDetail.PropertyID;
                        // The value cell is replaced with an editor built for the property's type.
                        DataGridViewCell theCell = oDownloadRow.Cells[2];
                        CPDOCell.InitializeWithObject(ref theCell, iNewProp);
                        oDownloadRow.Cells[2] = theCell;
                        oDownloadRow.Cells[2].Style.Alignment = DataGridViewContentAlignment.MiddleCenter;
                        oDownloadRow.Cells[2].ReadOnly = false;
                        oDownloadRow.Cells[0].ReadOnly = false;
                        break;
                    default:
                        Interaction.MsgBox(ResourceStrings.LoadString("FRMJOBSETTING_JOBACT"), MsgBoxStyle.Critical, ResourceStrings.LoadString("FRMJOBSETTING_JOBACT"));
                        break;
                }
            }
            dgvPropOptions.ResumeLayout();

            Trace.WriteLine("PopulatePropOptions time: " + DateTime.Now.Subtract(m_dtStart).TotalSeconds.ToString());

            if (dgvPropOptions.Rows.Count > 0)
            {
                ((DataGridViewCheckBoxCell)dgvPropOptions.Rows[0].Cells[0]).EditingCellFormattedValue = true;
            }

            m_blnLoadJobInprogress = false;
            stbStatus.Panels[1].Text = "";
            Cursor.Current = Cursors.Default;
        }

        /// <summary>Fills the panel template box with the templates of the current panel type.</summary>
        /// <param name="oTemplate">Not used.</param>
        protected void PopulatePanelTemplates(IPanelTemplate oTemplate = null)
        {
            tscboPanelTemplate.Items.Clear();
            // With no accounts in the grid, the template list stays empty.
            if (dgvAccounts.Rows.Count > 0)
            {
                foreach (IPanelTemplate template in m_Workflow.PanelTemplates)
                {
                    if (template.PanelTypeID == tempOldPanelDef.BaseObjectID)
                    {
                        tscboPanelTemplate.Items.Add(template);
                    }
                }
                tscboPanelTemplate.ComboBox.DisplayMember = CONST_DISPLAYITEM_NAME;
            }
            // Nothing is preselected, so the user chooses a template explicitly.
            tscboPanelTemplate.SelectedIndex = -1;
        }
    }
}
