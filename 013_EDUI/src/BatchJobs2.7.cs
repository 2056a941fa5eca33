using System;
using System.Windows.Forms;
using EDUIRes;
using EDUIWorkflowInterfaces;
using __UIWorkFlow;
using PanelDefinition2;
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
            ((IDeviceType)account.Panel.Type).ID = iPanelDetails.BaseObjectID;
            ((IDevice)account.Panel).ID = panelID;
            ((IWFPanelTemplate)m_Workflow).GetPanelTemplate(account.Panel);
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
    }
}
