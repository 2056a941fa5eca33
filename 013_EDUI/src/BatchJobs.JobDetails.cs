using System;
using System.Linq;
using System.Windows.Forms;
using Workflow = EDUIWorkflowInterfaces;
using CommonDataObjects = CommonObjects;
using PanelDefinition;
using EDUIHelp;
using Microsoft.VisualBasic.FileIO;

namespace EDUI {
    public partial class BatchJobs : UserControl {
        #region
        /// <summary>
        /// Parses the text into the row's object instance and checks it against the definition
        /// rules. The parsed value is written into the instance even when validation then fails. A
        /// row with no instance in cell 2's Tag passes. Any parse or lookup exception counts as
        /// invalid.
        /// </summary>
        private bool ValidateValueInNonMappedColumns(DataGridViewRow dgvPropRow, string strValue) {
            IObjectInstance objInstance = null;
            IEnumeratedType objEnumType = null;
            try {
                objInstance = (IObjectInstance)dgvPropRow.Cells[2].Tag;
                if (objInstance != null) {
                    //Obtain the object restriction
                    IRestriction objRestrict = objInstance.Restrictions.Restriction;
                    if (objRestrict.Type == RESTRICTION_TYPE.RESTRICTION_ENUMERATED) {
                        // When the current value equals the restriction's null value, the
                        // enumerated name is not applied.
                        if (objInstance.Value.ToString() != objRestrict.NullValue.ToString()) {
                            objEnumType = (IEnumeratedType)objInstance.Restrictions.Restriction;
                            objInstance.Value = objEnumType.GetValueFromName(strValue);
                        }
                    }
                    else {
                        objInstance.Value = CSimpleDataType.Parse(strValue, objInstance.DataType.ToString());
                    }
                    // Validating the entered value against the PDO rules
                    if (objInstance.Validate(objInstance.Value) == false) {
                        return false;
                    }
                    return true;
                }
                return true;
            }
            catch (Exception exC) {
                return false;
            }
        }

        /// <summary>
        /// Turns a grid cell into the value type the instance expects. An enumerated type gives the
        /// index looked up from the shown name. A null instance, a non-simple instance or an
        /// unlisted restriction type gives null.
        /// </summary>
        protected object GetCellValue(DataGridViewCell cell, IObjectInstance obj) {
            IDateTimeRestriction objDateTimeRestrictions = null;
            if ((obj != null) && obj.IsSimple) {
                switch (obj.Restrictions.Restriction.Type) {
                    case RESTRICTION_TYPE.RESTRICTION_ENUMERATED:
                        IEnumeratedType objEnumType = (IEnumeratedType)obj.Restrictions.Restriction;
                        return Convert.ToInt32(objEnumType.GetValueFromName(cell.EditedFormattedValue.ToString()));
                    case RESTRICTION_TYPE.RESTRICTION_DOUBLE:
                        if (cell.Value != null) {
                            return Double.Parse(Convert.ToString(cell.Value));
                        }
                        else {
                            return null;
                        }
                    case RESTRICTION_TYPE.RESTRICTION_INTEGER:
                        return cell.EditedFormattedValue;
                    case RESTRICTION_TYPE.RESTRICTION_DATE:
                        objDateTimeRestrictions = (IDateTimeRestriction)obj.Restrictions.Restriction;

                        // Convert.ToDateTime(null) gives DateTime.MinValue, so an empty cell
                        // matches a nillable null value only if that null value is MinValue.
                        if (objDateTimeRestrictions.Nillable &
                            objDateTimeRestrictions.NullValue == Convert.ToDateTime(cell.Value)) {
                            return objDateTimeRestrictions.NullValue;
                        }
                        else if (cell is DataGridViewTextBoxCell & cell.FormattedValue.ToString() == "[Null]") {
                            return objDateTimeRestrictions.NullValue;
                        }
                        return cell.EditedFormattedValue;
                    case RESTRICTION_TYPE.RESTRICTION_TIME:
                        objDateTimeRestrictions = (IDateTimeRestriction)obj.Restrictions.Restriction;

                        if (objDateTimeRestrictions.Nillable &
                            objDateTimeRestrictions.NullValue == Convert.ToDateTime(cell.Value)) {
                            return objDateTimeRestrictions.NullValue;
                        }
                        else if (cell is DataGridViewTextBoxCell & cell.FormattedValue.ToString() == "[Null]") {
                            return objDateTimeRestrictions.NullValue;
                        }
                        return cell.EditedFormattedValue;
                    case RESTRICTION_TYPE.RESTRICTION_BOOLEAN:
                        return cell.Value;
                    case RESTRICTION_TYPE.RESTRICTION_MASKPATTERN:
                        return cell.EditedFormattedValue;
                    case RESTRICTION_TYPE.RESTRICTION_STRING:
                        return Convert.ToString(cell.EditedFormattedValue);
                }
            }

            return null;
        }

        private void RetrieveSecurityValues(__UIWorkFlow.CPanelAccount objAccountDetails) {
            __UIWorkFlow.CPanelSecurity objPanelSecurity = new __UIWorkFlow.CPanelSecurity();
            string strValue = null;
            Workflow.PROPERTY_ALIAS ePropertyAlais = Workflow.PROPERTY_ALIAS.PA_AccountNumber;
            Workflow.PROPERTYACTION eAction = Workflow.PROPERTYACTION.NONE;
            String strNull = "";
            IRestriction objRestrict = null;
            foreach (DataGridViewRow row in dgvPropOptions.Rows) {
                if (Convert.ToBoolean(row.Cells[0].Value) != true) {
                    continue;
                }
                // Checking the Mapping column 
                if (row.Cells[2].Value != null && row.Cells[2].Value.ToString() == CONST_UPLOAD) {
                    continue;
                }

                if (IsSecurityProp(row.Cells[1].Tag.ToString(), ref ePropertyAlais)) {
                    // Find out the value is from csv file or not
                    if (m_ImportFields != null && m_ImportFields.Rows.Count > 0) {
                        if (row.Cells[3].Value != null) {
                            strValue = GetNewValuefromFile(row.Cells[3].Value.ToString(), objAccountDetails.AccountNumber.ToString(), objAccountDetails.AccountExtension.Extension).ToString();
                            if (strValue != null) {
                                strNull = strValue;
                            }
                        }
                        else {
                            objRestrict = ((IObjectInstance)row.Cells[2].Tag).Restrictions.Restriction;
                            strNull = GetNullValue(row.Cells[2].Value, objRestrict).ToString();
                        }
                    }
                    else {
                        objRestrict = ((IObjectInstance)row.Cells[2].Tag).Restrictions.Restriction;
                        strNull = GetNullValue(row.Cells[2].Value, objRestrict).ToString();
                    }

                    switch (ePropertyAlais) {
                        case Workflow.PROPERTY_ALIAS.PA_AccountNumber:
                            eAction = Workflow.PROPERTYACTION.UPD_ACCOUNT;
                            // Account numbers are stored in upper case whatever case was typed or
                            // imported.
                            objPanelSecurity.NewAccountNumber = strNull.ToUpper();
                            break;

                        case Workflow.PROPERTY_ALIAS.PA_Dealer:
                            eAction = Workflow.PROPERTYACTION.UPD_DEALER;
                            objPanelSecurity.DealerCode = strNull;
                            break;

                        case Workflow.PROPERTY_ALIAS.PA_Downloader:
                            eAction = Workflow.PROPERTYACTION.UPD_DOWNLOADER;
                            objPanelSecurity.DownloaderCode = strNull;
                            break;

                        case Workflow.PROPERTY_ALIAS.PA_AccountExtension:
                            // -1 is the default, meaning no extension ID is assigned. Only the
                            // cases below that set CurrentExt.ID or 0 change it.
                            objPanelSecurity.NewAccountExtensionID = -1;
                            eAction = Workflow.PROPERTYACTION.UPD_EXTENSION;
                            
                            switch(CurAcntExtAction) {
                                case ChangeExtensionAction.ASSIGN_ACCT_TO_NEWEXT:
                                    objPanelSecurity.NewAccountExtensionID = CurrentExt.ID;
                                    break;
                                case ChangeExtensionAction.DROPCURRENT_EXT_AND_ASSIGN_NEWEXT:
                                    objPanelSecurity.NewAccountExtensionID = CurrentExt.ID;
                                    break;
                                case ChangeExtensionAction.DROPCURRENT_EXT_DOWNLOADCSPHONE:
                                    objPanelSecurity.NewAccountExtensionID = 0;
                                    break;
                                case ChangeExtensionAction.DOWNLOAD_NEWACCOUNT:
                                    objPanelSecurity.NewAccountExtensionID = -1;
                                    break;
                                case ChangeExtensionAction.DOWNLOAD_CSPHONEVALUE:
                                    objPanelSecurity.NewAccountExtensionID = -1;
                                    break;
                                default:
                                    objPanelSecurity.NewAccountExtensionID = -1;
                                    break;
                            }
                            
                            objPanelSecurity.NewAccountExtensionNumber = strNull;
                            break;
                    }

                    // Add account extension if new extension property, do not save that property ID
                    if (ePropertyAlais != Workflow.PROPERTY_ALIAS.PA_AccountExtension) {
                        CurrentJob.Details.Add(
                            new __UIWorkFlow.CJobDetail(CurrentJob.ID, row.Cells[1].Tag.ToString(), eAction));
                    }
                    else if (ePropertyAlais == Workflow.PROPERTY_ALIAS.PA_AccountExtension && objPanelSecurity.NewAccountExtensionID > -1) {
                        CurrentJob.Details.Add(
                            new __UIWorkFlow.CJobDetail(CurrentJob.ID, row.Cells[1].Tag.ToString(), eAction));
                    }
                    // Every checked security row that is not mapped to upload marks the job as a
                    // download, including an extension row that added no detail.
                    m_JobType |= 0x02;
                }
            }
            CurrentJob.PanelSecurity = objPanelSecurity;
        }

        /// <summary>
        /// A value that is already set is returned as is. A null value becomes the restriction's
        /// null value. If there is none, string types get "" so that callers can call ToString, and
        /// other types get null.
        /// </summary>
        public object GetNullValue(object obj, IRestriction iRestrict) {

            if (obj == null) {
                if (iRestrict.NullValue == null) {
                    RESTRICTION_TYPE objRestrictionType = iRestrict.Type;
                    switch (objRestrictionType) {
                        case RESTRICTION_TYPE.RESTRICTION_STRING:
                            return "";
                        default:
                            return null;
                    }
                }
                else {
                    return iRestrict.NullValue;
                }
            }
            return obj;
        }

        /// <summary>
        /// Only string restrictions filter keystrokes through their pattern. Every other type, or
        /// an instance with no restrictions, accepts any key.
        /// </summary>
        protected bool ValidateObjectKeyChar(IObjectInstance obj, char keyChar) {
            IValueRestrictions objValueRestrictions = null; ;
            if (obj.Restrictions != null) {
                objValueRestrictions = obj.Restrictions;
                switch (objValueRestrictions.Restriction.Type) {
                    case RESTRICTION_TYPE.RESTRICTION_STRING: // if String
                        return ((IStringPattern)objValueRestrictions.Restriction).ValidateChar(keyChar);
                    default:
                        return true;
                }
            }
            return true;
        }

        private void ClearJobDetails() {
            CurrentJob.Details = new __UIWorkFlow.CJobDetails();
        }

        private Workflow.ILookupString FindJobTodoType(string sTodoType) {
            // The match is by substring and the first hit wins. For example, "Upload" would also
            // match a name such as "Upload All" if that name comes first in the list.
            for (int i = 0; i <= m_Workflow.JobToDoTypes.Count - 1; i++) {
                if (m_Workflow.JobToDoTypes[i].Name.IndexOf(sTodoType) >= 0) {
                    return m_Workflow.JobToDoTypes[i];
                }
            }
            return null;
        }
        #endregion

        #region Control Events
        /// <summary>
        /// Column 2 (typed value or upload) and column 3 (import file column) are mutually
        /// exclusive. Ending an edit in one clears the other.
        /// </summary>
        private void dgvPropOptions_CellEndEdit(object sender, DataGridViewCellEventArgs e) {
            if (e.ColumnIndex == 2) {
                if (dgvPropOptions.Columns.Count > 3) {
                    if (dgvPropOptions.Rows[e.RowIndex].Cells[3].Value != null &&
                        dgvPropOptions.Rows[e.RowIndex].Cells[2].Value != null) {
                        dgvPropOptions.Rows[e.RowIndex].Cells[3].Value = null;
                    }
                }
            }
            else if (e.ColumnIndex == 3) {
                if (dgvPropOptions.Rows[e.RowIndex].Cells[2].Value != null &&
                        dgvPropOptions.Rows[e.RowIndex].Cells[3].Value != null) {
                    dgvPropOptions.Rows[e.RowIndex].Cells[2].Value = null;
                }
            }
        }

        private void dgvPropOptions_CellValidating(object sender, DataGridViewCellValidatingEventArgs e) {
            DataGridViewRow row;
            DataGridViewRow currentRow = null;
            // A file column may be mapped to one property row only. A duplicate is refused and the
            // combo is reset to its first entry.
            if (e.ColumnIndex == 3) {
                if (e.FormattedValue != null) {
                    foreach (object item in dgvPropOptions.Rows) {
                        row = (DataGridViewRow)item;
                        if ((row.Cells[3].Value != null) &&
                            (row.Cells[3].Value.ToString() == e.FormattedValue.ToString())) {
                            if (row.Index != e.RowIndex) {
                                MessageBox.Show(
                                    string.Format(EDUIRes.ResourceStrings.LoadString("BATCH_IMPORT_SELECTEDOPTALREADYASSIGNED"),
                                                               dgvPropOptions.Rows[row.Index].Cells[1].Value),
                                    EDUIRes.ResourceStrings.LoadString("BATCH_IMPORT_TITLE"),
                                    MessageBoxButtons.OK,
                                    MessageBoxIcon.Warning);
                                ((DataGridViewComboBoxEditingControl)
                                    dgvPropOptions.EditingControl).SelectedIndex = 0;
                                e.Cancel = true;
                                return;
                            }
                        }
                    }
                }
            }
            else if (e.ColumnIndex == 2) {
                currentRow = dgvPropOptions.Rows[e.RowIndex];
                // Checking the standard property
                if (e.FormattedValue != null && !string.IsNullOrEmpty(e.FormattedValue.ToString())) {
                    // The upload marker is not a value, so it is not checked against the panel
                    // rules.
                    if (e.FormattedValue.ToString() != CONST_UPLOAD) {
                        // Checking the user entered value
                        if (ValidateValueInNonMappedColumns(dgvPropOptions.Rows[e.RowIndex], e.FormattedValue.ToString()) == false) {
                            MessageBox.Show(EDUIRes.ResourceStrings.LoadString("BATCH_IMPORT_INVALID_VALUEENTERED"),
                                EDUIRes.ResourceStrings.LoadString("BATCH_IMPORT_TITLE"), MessageBoxButtons.OK, MessageBoxIcon.Warning);
                            e.Cancel = true;
                            return;
                        }
                        // A valid typed value replaces any file mapping on the same row.
                        if (currentRow.Cells.Count > 3 && currentRow.Cells[3].Value != null) {
                            currentRow.Cells[3].Value = null;
                        }
                    }
                }
            }
        }
        #endregion

        #region PanelDetails functions
        /// <summary>
        /// The details are created once per panel type and reused until ReleasePanelDetails runs.
        /// Each create must be paired with a release so the workflow object is handed back.
        /// </summary>
        private void CreatePanelDetails() {
            if (iPanelDetails == null) {
                iPanelDetails = m_Workflow.CreatePanelDetails(tempOldPanelDef.BaseObjectID.ToString());
            }
        }

        private void ReleasePanelDetails() {
            if (iPanelDetails != null) {
                m_Workflow.ReleasePanelDetails(iPanelDetails);
                iPanelDetails = null;
            }
        }
        #endregion
        private int RetrieveJobDetails(__UIWorkFlow.CPanelAccount objAccountDetails) {
            Workflow.PROPERTYACTION eAction = Workflow.PROPERTYACTION.NONE;
            Workflow.PROPERTY_ALIAS ePropertyAlais = Workflow.PROPERTY_ALIAS.PA_AccountNumber;

            // The details are rebuilt for every account, so anything left from the previous
            // account must go before the security rows are added.
            ClearJobDetails();
            // Need to reset before building from scratch.
            m_JobType = 0;
            // Check mapped property from security filter
            RetrieveSecurityValues(objAccountDetails);

            // Need to merge all the job details onto current job
            foreach (DataGridViewRow row in dgvPropOptions.Rows) {
                if (Convert.ToBoolean(row.Cells[0].Value) != true) {
                    continue;
                }
                if (!IsSecurityProp(row.Cells[1].Tag.ToString(), ref ePropertyAlais)) {
                    if (row.Cells[2].Value != null && row.Cells[2].Value.ToString() == CONST_UPLOAD) {
                        eAction = Workflow.PROPERTYACTION.UPD_UPLOAD;
                        m_JobType |= 0x01;
                    }
                    else {
                        eAction = Workflow.PROPERTYACTION.UPD_DOWNLOAD;
                        m_JobType |= 0x02;
                    }
                    CurrentJob.Details.Add(new __UIWorkFlow.CJobDetail(0, row.Cells[1].Tag.ToString(), eAction));
                }

                // Not Security but Account Extension Property
                if (IsAcntExtMap(row.Cells[1].Tag.ToString())) {
                    switch(CurAcntExtAction) {
                        case ChangeExtensionAction.DOWNLOAD_CSPHONEVALUE:
                        case ChangeExtensionAction.DOWNLOAD_NEWACCOUNT:
                        case ChangeExtensionAction.IGNORE:
                            break;
                        default:
                            continue;
                    }
                    if (row.Cells[2].Value != null && row.Cells[2].Value.ToString() == CONST_UPLOAD) {
                        eAction = Workflow.PROPERTYACTION.UPD_UPLOAD;
                        m_JobType |= 0x01;
                    } else {
                        eAction = Workflow.PROPERTYACTION.UPD_DOWNLOAD;
                        m_JobType |= 0x02;
                    }
                    CurrentJob.Details.Add(
                        new __UIWorkFlow.CJobDetail(0, row.Cells[1].Tag.ToString(), eAction));
                }
            }

            // A job type of 0 means no checked rows, and TypeID is then left unchanged. If no
            // to-do type name matches, TypeID is also left unchanged.
            switch(m_JobType) {
                case 0x01: // UPLOAD
                    if(FindJobTodoType("Upload") != null) {
                        CurrentJob.TypeID = FindJobTodoType("Upload").ID;
                    }
                    break;
                case 0x02: // DOWNLOAD
                    if(FindJobTodoType("Download") != null) {
                        CurrentJob.TypeID = FindJobTodoType("Download").ID;
                    }
                    break;
                case 0x03: // MERGE
                    if(FindJobTodoType("Merge") != null) {
                        CurrentJob.TypeID = FindJobTodoType("Merge").ID;
                    }
                    break;
            }
            // A return of 0 means no property row was checked for this account.
            return CurrentJob.Details.Count;
        }

        /// <summary>
        /// Reports whether the property ID is the account number, dealer, downloader or account
        /// extension alias for the current panel type, and returns which one through the ref
        /// argument. The argument is left unchanged when the result is false.
        /// </summary>
        private bool IsSecurityProp(string propID, ref Workflow.PROPERTY_ALIAS objPropSecurity) {
            __UIWorkFlow.CPanelType opPanelType = new __UIWorkFlow.CPanelType();
            opPanelType.ID = tempOldPanelDef.BaseObjectID;
            if (m_Workflow.PropertyAliases[Workflow.PROPERTY_ALIAS.PA_AccountNumber, opPanelType] != null) {
                if (propID == m_Workflow.PropertyAliases[Workflow.PROPERTY_ALIAS.PA_AccountNumber, opPanelType].PropID) {
                    objPropSecurity = Workflow.PROPERTY_ALIAS.PA_AccountNumber;
                    return true;
                }
            }
            if (m_Workflow.PropertyAliases[Workflow.PROPERTY_ALIAS.PA_Dealer, opPanelType] != null) {
                if (propID == m_Workflow.PropertyAliases[Workflow.PROPERTY_ALIAS.PA_Dealer, opPanelType].PropID) {
                    objPropSecurity = Workflow.PROPERTY_ALIAS.PA_Dealer;
                    return true;
                }
            }
            if (m_Workflow.PropertyAliases[Workflow.PROPERTY_ALIAS.PA_Downloader, opPanelType] != null) {
                if (propID == m_Workflow.PropertyAliases[Workflow.PROPERTY_ALIAS.PA_Downloader, opPanelType].PropID) {
                    objPropSecurity = Workflow.PROPERTY_ALIAS.PA_Downloader;
                    return true;
                }
            }
            if (m_Workflow.PropertyAliases[Workflow.PROPERTY_ALIAS.PA_AccountExtension, opPanelType] != null) {
                if (propID == m_Workflow.PropertyAliases[Workflow.PROPERTY_ALIAS.PA_AccountExtension, opPanelType].PropID) {
                    objPropSecurity = Workflow.PROPERTY_ALIAS.PA_AccountExtension;
                    return true;
                }
            }
            return false;
        }

        private bool IsAcntExtMap(string propID) {
            __UIWorkFlow.CPanelType opPanelType = new __UIWorkFlow.CPanelType();
            opPanelType.ID = tempOldPanelDef.BaseObjectID;
            if (m_Workflow.PropertyAliases[Workflow.PROPERTY_ALIAS.PA_AccountExtension, opPanelType] != null &&
                propID == m_Workflow.PropertyAliases[Workflow.PROPERTY_ALIAS.PA_AccountExtension, opPanelType].PropID) {
                return true;
            }
            return false;
        }

        #region
        /// <summary>
        /// Read-only account rows cannot be selected and are left as they are. Focus then moves to
        /// the property grid.
        /// </summary>
        private void tsbSelectAllAcc_Click(object sender, EventArgs e) {
            foreach (DataGridViewRow dgvAccountRow in dgvAccounts.Rows) {
                if (dgvAccounts.Rows[dgvAccountRow.Index].Cells[0].ReadOnly == false) {
                    dgvAccountRow.Cells[0].Value = true;
                }
            }
            dgvPropOptions.Select();
        }
        #endregion
    }
}
