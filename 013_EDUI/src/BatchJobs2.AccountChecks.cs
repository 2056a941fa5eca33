/*
 * Works out, checks and sends property changes for panel accounts in a batch job, driven by the
 * dgvPropOptions grid. In each grid row, cell 0 is the selection checkbox, cell 1's Tag holds the
 * property ID, cell 2 holds the typed value (its Tag is the CObjectInstance), and cell 3 names an
 * import-file column. The check methods turn these rows into new account numbers and extensions
 * and search for clashing accounts. CheckAcntCSPhoneCanChange leaves its decision in CurrentExt
 * and CurAcntExtAction, and the two change methods pass CurAcntExtAction to
 * m_Workflow.ChangeBatchJobProps, so it must run for an account before that account's properties
 * are sent. The validators deselect bad rows, set m_blnLogIndicator and collect failing accounts
 * in m_InvalidValueAcnts.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics;
using System.Windows.Forms;
using CommonTools;
using __UIWorkFlow;
using EDUIWorkflowInterfaces;
using BridaFen.Enterprise.Downloader.Server;
using PanelDefinition;
using PanelDefinition2;
using RESTRICTION_TYPE = PanelDefinition2.RESTRICTION_TYPE;
using CSimpleDataType = PanelDefinition2.CSimpleDataType;
using Validation2;

namespace EDUI
{
    public partial class BatchJobs2 : UserControl
    {
        #region " Checking/verification routines for batch jobs"

        /// <remarks>
        /// This method checks for duplicate new AccountNumber or new Extensions 
        /// e.g. If there are two accounts in the same panel type that have new accountnumber as 1000 or mapped accountnumber of <ACCOUNTNUMBDER> with the new Account number as 1000 , then this method returns true.
        /// If same extension and new accountnumber combination exists for any of the accounts, it returns true
        /// called by Upload Panel Properties
        /// </remarks>
        private bool CheckForDuplicateNewAccountNumbers(ref BatchJobsMod.ChangedAccountNumbers[] oAccountsSlatedForChange)
        {
            // Filled in by IsSecurityProp through ref, and then tells the account-number branch
            // apart from the extension branch.
            PROPERTY_ALIAS alias = default(PROPERTY_ALIAS);
            int CurrIndex;
            CAccountExtension ObjExtension = null;
            CRestriction oRestriction = null;

            // Only the last slot of the array is filled in here. The slots before it hold the
            // accounts already handled, and the new values are compared against them at the end.
            CurrIndex = oAccountsSlatedForChange.GetUpperBound(0);

            foreach (DataGridViewRow dgvRow in dgvPropOptions.Rows)
            {
                // Convert.ToBoolean returns false for a null cell, so a row whose checkbox was
                // never touched counts as not selected.
                if (Convert.ToBoolean(dgvPropOptions.Rows[dgvRow.Index].Cells[0].Value))
                {
                    // Check to see if the account or extension is mapped
                    if (!(dgvRow.Cells[2].Value != null && dgvRow.Cells[2].Value.ToString() == CONST_UPLOAD))
                    {
                        // check if the property is either account number or extension
                        if (IsSecurityProp(dgvPropOptions.Rows[dgvRow.Index].Cells[1].Tag.ToString(), ref alias))
                        {
                            // Account-number rows set NewAcctNumber and extension rows set
                            // NewExtension. Any other security property is ignored.
                            if (alias == PROPERTY_ALIAS.ACCOUNTNUM)
                            {
                                // The column count of row 0 shows whether the grid has an
                                // import-mapping column at all. When it has none, the value always
                                // comes from cell 2.
                                if (dgvPropOptions.Rows[0].Cells.Count > 3)
                                {
                                    if (dgvPropOptions.Rows[dgvRow.Index].Cells[3].Value != null)
                                    {
                                        // A mapped row reads the new number from the named file
                                        // column, using the account's current number and extension
                                        // to pick the file row.
                                        oAccountsSlatedForChange[CurrIndex].NewAcctNumber = GetNewValuefromFile(dgvPropOptions.Rows[dgvRow.Index].Cells[3].Value.ToString(), oAccountsSlatedForChange[CurrIndex].Account.AccountNumber, oAccountsSlatedForChange[CurrIndex].Account.AccountExtension.Extension).ToString();
                                    }
                                    else
                                    {
                                        // An unmapped row uses the typed value in cell 2, or keeps
                                        // the current number when that cell is empty.
                                        oAccountsSlatedForChange[CurrIndex].NewAcctNumber = (dgvPropOptions.Rows[dgvRow.Index].Cells[2].Value ?? oAccountsSlatedForChange[CurrIndex].Account.AccountNumber).ToString();
                                    }
                                }
                                else
                                {
                                    oAccountsSlatedForChange[CurrIndex].NewAcctNumber = (dgvPropOptions.Rows[dgvRow.Index].Cells[2].Value ?? oAccountsSlatedForChange[CurrIndex].Account.AccountNumber).ToString();
                                }

                                // Set so that the fallback after the loop does not overwrite the
                                // new number with the old one.
                                oAccountsSlatedForChange[CurrIndex].bAcctNumChanged = true;
                            }
                            else if (alias == PROPERTY_ALIAS.ACCOUNTEXT)
                            {
                                // CheckIfAcntExtExists replaces this object through ref with the
                                // matching known extension, or with null.
                                ObjExtension = new CAccountExtension();

                                if (dgvPropOptions.Rows[0].Cells.Count > 3)
                                {
                                    if (dgvPropOptions.Rows[dgvRow.Index].Cells[3].Value != null)
                                    {
                                        // The stored value is the Extension of the matched known
                                        // extension, not the raw text. Text that matches no known
                                        // extension becomes "", meaning the account loses its
                                        // extension.
                                        if (CheckIfAcntExtExists(GetNewValuefromFile(dgvPropOptions.Rows[dgvRow.Index].Cells[3].Value.ToString(), oAccountsSlatedForChange[CurrIndex].Account.AccountNumber, oAccountsSlatedForChange[CurrIndex].Account.AccountExtension.Extension).ToString(), ref ObjExtension))
                                            oAccountsSlatedForChange[CurrIndex].NewExtension = ObjExtension.Extension;
                                        else
                                            oAccountsSlatedForChange[CurrIndex].NewExtension = "";
                                    }
                                    else
                                    {
                                        // get the restriction 
                                        oRestriction = ((CObjectInstance)dgvPropOptions.Rows[dgvRow.Index].Cells[2].Tag).Restriction;
                                        // Without a file mapping, the value in cell 2 goes through
                                        // GetNullValue with the property's restriction before it
                                        // is matched.
                                        if (CheckIfAcntExtExists(GetNullValue(dgvPropOptions.Rows[dgvRow.Index].Cells[2].Value, oRestriction).ToString(), ref ObjExtension))
                                            oAccountsSlatedForChange[CurrIndex].NewExtension = ObjExtension.Extension;
                                        else
                                            oAccountsSlatedForChange[CurrIndex].NewExtension = "";
                                    }
                                }
                                else
                                {
                                    // get the restriction 
                                    oRestriction = ((CObjectInstance)dgvPropOptions.Rows[dgvRow.Index].Cells[2].Tag).Restriction;
                                    
                                    // Same matching as above, for grids that have no mapping
                                    // column.
                                    if (CheckIfAcntExtExists(GetNullValue(dgvPropOptions.Rows[dgvRow.Index].Cells[2].Value, oRestriction).ToString(), ref ObjExtension))
                                        oAccountsSlatedForChange[CurrIndex].NewExtension = ObjExtension.Extension;
                                    else
                                        oAccountsSlatedForChange[CurrIndex].NewExtension = "";
                                }

                                // Marks the extension as changed even when the result is "", so
                                // the fallback below keeps the dropped extension dropped.
                                oAccountsSlatedForChange[CurrIndex].bExtChanged = true;
                            }
                        }
                    }
                }
            }

            // When no account-number row was selected, the new number equals the current one. This
            // keeps the comparison below meaningful.
            if (oAccountsSlatedForChange[CurrIndex].bAcctNumChanged == false)
            {
                oAccountsSlatedForChange[CurrIndex].NewAcctNumber = oAccountsSlatedForChange[CurrIndex].Account.AccountNumber;
            }

            // The same fallback for the extension, so an unchanged extension still takes part in
            // the comparison.
            if (!oAccountsSlatedForChange[CurrIndex].bExtChanged)
            {
                oAccountsSlatedForChange[CurrIndex].NewExtension = oAccountsSlatedForChange[CurrIndex].Account.AccountExtension.Extension;
            }

            
            // The current slot is compared with every earlier slot; i == CurrIndex is skipped. For
            // example, if an earlier slot has NewExtension "A" and NewAcctNumber "1000", and this
            // account keeps extension "A" but its number changes to 1000, the method returns true.
            for (int i = 0; i <= CurrIndex; i++)
            {
                // A clash counts only when this account changes something and both the new
                // extension and the new number equal those of an earlier slot.
                if (i != CurrIndex && (oAccountsSlatedForChange[CurrIndex].bExtChanged | oAccountsSlatedForChange[CurrIndex].bAcctNumChanged) && (oAccountsSlatedForChange[CurrIndex].NewExtension == oAccountsSlatedForChange[i].NewExtension & oAccountsSlatedForChange[CurrIndex].NewAcctNumber == oAccountsSlatedForChange[i].NewAcctNumber))
                {
                    return true;
                }
            }

            return false;
        }

        /// <remarks>
        /// This method checks for duplicate new accountnumber and new extension combinations 
        /// With the new CSPhone Value, it checkswhether any other account with the new CS Phone value for the same panel type already exists, 
        /// if yes, it cannot download, job fails
        /// 
        /// called by Upload Panel Properties
        /// </remarks>
        private string CheckAcntCSPhoneCanChange(IPanelAccount objAcnt)
        {
            // When called off the UI thread, the check is run again on the UI thread and its
            // verdict is returned to the caller; CurrentExt and CurAcntExtAction are set by the
            // marshalled run.
            if (this.InvokeRequired)
            {
                // Invoke blocks until the UI-thread run finishes. The grid is only read on that
                // thread.
                return (string)this.Invoke(new System.Func<string>(() => CheckAcntCSPhoneCanChange(objAcnt)));
            }
            
            bool bIsAccountNumberSelected = false;
            bool bIsExtSelected = false;
            string strNewAcntNumber = "";
            string strNewExt = "";
            string strExtension = "";
            CRestriction oRestriction = null;
            bool bExtExists = false;
            // A panel type with only its ID set, taken from tempOldPanelDef. It serves as the key
            // for looking up the property IDs of account number and extension in PropertyAliases.
            CPanelType objPanelTypeToChange = new CPanelType();
            objPanelTypeToChange.ID = tempOldPanelDef.BaseObjectID;

            // strExtension stays "" for an account with no extension object or an empty one. The
            // decision table below relies on that.
            if (objAcnt.AccountExtension is object && !string.IsNullOrEmpty(objAcnt.AccountExtension.Extension))
            {
                strExtension = objAcnt.AccountExtension.Extension;
                strExtension = strExtension.Trim();
            }

            // read through each row of the datagridview
            foreach (DataGridViewRow dgvRow in dgvPropOptions.Rows)
            {
                // Only selected rows are read. The last selected row for each property wins.
                if (Convert.ToBoolean(dgvRow.Cells[0].Value))
                {
                    // Check to see if the account or extension is mapped
                    if (!(dgvRow.Cells[2].Value != null && dgvRow.Cells[2].Value.ToString() == CONST_UPLOAD))
                    {
                        // A row is matched by comparing its property-ID tag with the alias PropID
                        // for this panel type.
                        if (dgvRow.Cells[1].Tag.ToString() == m_Workflow.PropertyAliases[PROPERTY_ALIAS.ACCOUNTNUM, objPanelTypeToChange].PropID)
                        {
                            bIsAccountNumberSelected = true;
                            // If importing from file, get value from the file
                            if (m_ImportFields is object)
                            {
                                // A mapping in cell 3 takes priority. Without one, the typed cell
                                // 2 value is used even while an import file is loaded.
                                if (dgvRow.Cells[3].Value != null)
                                {
                                    strNewAcntNumber = GetNewValuefromFile(dgvRow.Cells[3].Value.ToString(), objAcnt.AccountNumber.ToString(), strExtension).ToString();
                                }
                                else
                                {
                                    // The grid value goes through GetNullValue with the property's
                                    // restriction, as in the non-import branch below.
                                    oRestriction = ((CObjectInstance)dgvRow.Cells[2].Tag).Restriction;
                                    strNewAcntNumber = GetNullValue(dgvRow.Cells[2].Value, oRestriction).ToString();
                                }
                            }
                            else
                            {
                                oRestriction = ((CObjectInstance)dgvRow.Cells[2].Tag).Restriction;
                                strNewAcntNumber = GetNullValue(dgvRow.Cells[2].Value, oRestriction).ToString();
                            }

                            // Trimmed so that the later duplicate search gets no stray spaces.
                            strNewAcntNumber = strNewAcntNumber.Trim();
                        }
                        else if (dgvRow.Cells[1].Tag.ToString() == m_Workflow.PropertyAliases[PROPERTY_ALIAS.ACCOUNTEXT, objPanelTypeToChange].PropID)
                        {
                            // Records that an extension row is selected. Only then is the
                            // extension action worked out below.
                            bIsExtSelected = true;
                            // If importing from file, get value from the file
                            if (m_ImportFields is object)
                            {
                                if (dgvRow.Cells[3].Value != null)
                                {
                                    // The new extension is read from the file row keyed by the
                                    // account's current number and trimmed extension.
                                    strNewExt = GetNewValuefromFile(dgvRow.Cells[3].Value.ToString(), objAcnt.AccountNumber.ToString(), strExtension).ToString();
                                }
                                
                                else
                                {
                                    oRestriction = ((CObjectInstance)dgvRow.Cells[2].Tag).Restriction;
                                    strNewExt = GetNullValue(dgvRow.Cells[2].Value, oRestriction).ToString();
                                }
                            }
                            else
                            {
                                oRestriction = ((CObjectInstance)dgvRow.Cells[2].Tag).Restriction;
                                strNewExt = GetNullValue(dgvRow.Cells[2].Value, oRestriction).ToString();
                            }

                            // Trimmed before it is matched against the known extensions.
                            strNewExt = strNewExt.Trim();
                        }
                    }
                }
            }

            // if the new extension exists already, store it in the module level variable
            CurrentExt = null;
            // Reset on every call so that a previous account's result cannot carry over. IGNORE
            // remains when no extension row is selected.
            CurAcntExtAction = ChangeExtensionAction.IGNORE;

            if (bIsExtSelected)
            {
                // CurrentExt becomes the matched known extension, or null when none matches.
                bExtExists = CheckIfAcntExtExists(strNewExt, ref CurrentExt);

                // For an account that has an extension, for example "A": a new value matching
                // known extension "B" gives DROPCURRENT_EXT_AND_ASSIGN_NEWEXT, one matching "A"
                // gives DOWNLOAD_CSPHONEVALUE, and one matching nothing gives
                // DROPCURRENT_EXT_DOWNLOADCSPHONE.
                if (!string.IsNullOrEmpty(strExtension))
                {
                    if (bExtExists)
                    {
                        if (strExtension != CurrentExt.Extension)
                            CurAcntExtAction = ChangeExtensionAction.DROPCURRENT_EXT_AND_ASSIGN_NEWEXT;
                        else
                            CurAcntExtAction = ChangeExtensionAction.DOWNLOAD_CSPHONEVALUE;
                    }
                    else
                        CurAcntExtAction = ChangeExtensionAction.DROPCURRENT_EXT_DOWNLOADCSPHONE;
                }
                else
                {
                    // For an account without an extension, a match gives ASSIGN_ACCT_TO_NEWEXT,
                    // and no match leaves the account as it is.
                    if (bExtExists)
                        // this will avoid checking for account existance with the new CSPhone value because this account isnt going to have a new CSPhone value
                        CurAcntExtAction = ChangeExtensionAction.ASSIGN_ACCT_TO_NEWEXT;
                    else
                        CurAcntExtAction = ChangeExtensionAction.DOWNLOAD_CSPHONEVALUE;// nothing to change
                }
            }

            // When neither row is selected, the method falls through to the final "Proceed Job"
            // with the action left at IGNORE.
            if (bIsAccountNumberSelected | bIsExtSelected)
            {
                if (!string.IsNullOrEmpty(strExtension))                  // if the current account has an extension
                {
                    // changing both account number and extension
                    if (bIsAccountNumberSelected & bIsExtSelected)
                    {
                        // In both of these actions a known extension matched, so CurrentExt is not
                        // null here. The new number is searched together with that extension.
                        if (CurAcntExtAction == ChangeExtensionAction.DROPCURRENT_EXT_AND_ASSIGN_NEWEXT | CurAcntExtAction == ChangeExtensionAction.DOWNLOAD_CSPHONEVALUE)
                        {
                            if (CheckIfDuplicateAcntWithNewCSPhoneExt(strNewAcntNumber, CurrentExt.Extension, objAcnt))
                            {
                                // The result is either the literal "Proceed Job" or a BATCHJOBS_
                                // key naming which combination already belongs to another panel's
                                // account.
                                return "BATCHJOBS_ACCTALREADYEXISTS_NEWACCTANDEXT";
                            }
                            else
                            {
                                return "Proceed Job";
                            }
                        }
                        else if (CurAcntExtAction == ChangeExtensionAction.DROPCURRENT_EXT_DOWNLOADCSPHONE)
                        {
                            // The extension is being dropped, so the new number is searched with
                            // an empty extension.
                            if (CheckIfDuplicateAcntWithNewCSPhoneExt(strNewAcntNumber, "", objAcnt))
                            {
                                return "BATCHJOBS_ACCTALREADYEXISTS_NEWACCT_AND_DROPPEDEXT";
                            }
                            else
                            {
                                return "Proceed Job";
                            }
                        }
                    }
                    // changing extension only
                    else if (!bIsAccountNumberSelected & bIsExtSelected)
                    {
                        
                        // Only the extension changes, so the current account number is searched
                        // with the new extension.
                        if (CurAcntExtAction == ChangeExtensionAction.DROPCURRENT_EXT_AND_ASSIGN_NEWEXT)
                        {
                            if (CheckIfDuplicateAcntWithNewCSPhoneExt(objAcnt.AccountNumber, CurrentExt.Extension, objAcnt))
                            {
                                return "BATCHJOBS_ACCTALREADYEXISTS_NEWEXT";
                            }
                            else
                            {
                                return "Proceed Job";
                            }
                        }
                        else if (CurAcntExtAction == ChangeExtensionAction.DROPCURRENT_EXT_DOWNLOADCSPHONE)
                        {
                            // The extension is dropped, so the current number is checked for use
                            // without an extension.
                            if (CheckIfDuplicateAcntWithNewCSPhoneExt(objAcnt.AccountNumber, "", objAcnt))
                            {
                                return "BATCHJOBS_ACCTALREADYEXISTS_DROPPEDEXT";
                            }
                            else
                            {
                                return "Proceed Job";
                            }
                        }
                        else
                        {
                            // DOWNLOAD_CSPHONEVALUE means the extension matched the current one,
                            // so nothing can clash.
                            return "Proceed Job";
                        }
                    }
                    // changing account number only
                    else if (bIsAccountNumberSelected & !bIsExtSelected)
                    {
                        // Only the number changes, so the search keeps the account's current
                        // extension. On success, the action becomes DOWNLOAD_NEWACCOUNT in place
                        // of IGNORE.
                        if (CheckIfDuplicateAcntWithNewCSPhoneExt(strNewAcntNumber, objAcnt.AccountExtension.Extension, objAcnt))
                        {
                            return "BATCHJOBS_ACCTALREADYEXISTS_NEWACCT";
                        }
                        else
                        {
                            CurAcntExtAction = ChangeExtensionAction.DOWNLOAD_NEWACCOUNT;
                            return "Proceed Job";
                        }
                    }
                }
                else
                {
                    // From here on the account has no extension.
                    if (bIsAccountNumberSelected & bIsExtSelected)
                    {
                        // earlier account, there wasnt an extension and is being added an extension, this account existed as an unmapped account
                        if (CurAcntExtAction == ChangeExtensionAction.ASSIGN_ACCT_TO_NEWEXT)
                        {
                            // The account is given a known extension, so the new number is
                            // searched with that extension.
                            if (CheckIfDuplicateAcntWithNewCSPhoneExt(strNewAcntNumber, CurrentExt.Extension, objAcnt))
                            {
                                return "BATCHJOBS_ACCTALREADYEXISTS_NEWACCTANDEXT";
                            }
                            else
                            {
                                return "Proceed Job";
                            }
                        }
                        else if (CurAcntExtAction == ChangeExtensionAction.DOWNLOAD_CSPHONEVALUE)
                        {
                            // No extension matched, so the new number is checked without an
                            // extension.
                            if (CheckIfDuplicateAcntWithNewCSPhoneExt(strNewAcntNumber, "", objAcnt))
                            {
                                return "BATCHJOBS_ACCTALREADYEXISTS_NEWACCT";
                            }
                            else
                            {
                                return "Proceed Job";
                            }
                        }
                    }
                    // changing extension only
                    else if (!bIsAccountNumberSelected & bIsExtSelected)
                    {
                        // Only a newly assigned extension can clash. The other outcome changes
                        // nothing.
                        if (CurAcntExtAction == ChangeExtensionAction.ASSIGN_ACCT_TO_NEWEXT)
                        {
                            if (CheckIfDuplicateAcntWithNewCSPhoneExt(objAcnt.AccountNumber, CurrentExt.Extension, objAcnt))
                            {
                                return "BATCHJOBS_ACCTALREADYEXISTS_NEWEXT";
                            }
                            else
                            {
                                return "Proceed Job";
                            }
                        }
                        else
                        {
                            // No known extension matched, so the account keeps having no extension
                            // and the job goes on.
                            return "Proceed Job";
                        }
                    }
                    // changing account number only
                    else if (bIsAccountNumberSelected & !bIsExtSelected)
                    {
                        // account with this CS Phone cant be existing
                        if (CheckIfDuplicateAcntWithNewCSPhoneExt(strNewAcntNumber, "", objAcnt))
                        {
                            // The account has no extension, so an account without an extension
                            // that already uses the new number blocks the job.
                            return "BATCHJOBS_ACCTALREADYEXISTS_NEWACCT";
                        }
                        else
                        {
                            // because the account is being sent to a different account number and doesnt have an extension, no need to drop an existing extension
                            CurAcntExtAction = ChangeExtensionAction.DOWNLOAD_NEWACCOUNT;
                            return "Proceed Job";
                        }
                    }
                }
            }
            // Reached when neither the account-number row nor the extension row is selected.
            return "Proceed Job";
        }

        /// <remarks>
        /// This method checks for a particular extension and returns it if it exists
        /// </remarks>
        private bool CheckIfAcntExtExists(string strExtensionMapValue, ref CAccountExtension ObjExtension)
        {
            // The first matching entry in the workflow's collection order wins.
            foreach (CAccountExtension oObjExtension in m_Workflow.AccountExtensions)
            {
                // Blank input never matches, so the method ends with null and false. The trim is
                // used only for this test; the comparisons below use the untrimmed text.
                if (!string.IsNullOrEmpty(strExtensionMapValue.Trim()))
                {
                    // Performing partial match of extension because accountnumber is present in the extension string
                    if (oObjExtension.PanelExtensionValue.Length > 0 & oObjExtension.PanelExtensionValue.Length < strExtensionMapValue.Length)
                    {
                        // The matched extension is handed back through ref.
                        if (strExtensionMapValue.EndsWith(oObjExtension.PanelExtensionValue))
                        {
                            ObjExtension = oObjExtension;
                            return true;
                        }
                    }
                    // If Map Extension contains value which is same as Extension then assign it to new extension
                    else if (oObjExtension.PanelExtensionValue == strExtensionMapValue)
                    {
                        ObjExtension = oObjExtension;
                        return true;
                    }
                }
            }

            // Resets the ref argument so that callers never keep a stale match.
            ObjExtension = null;
            return false;
        }

        /// <remarks>
        /// This method checks for duplicate accounts having new extension and new account number
        /// </remarks>
        private bool CheckIfDuplicateAcntWithNewCSPhoneExt(string strAcnt, string strExt, IPanelAccount oAccount)
        {
            // New values of CS Phone wire which we are gonna download to the panel
            IPanelAccounts oPanelAccounts = null;
            // Filter, LookFor and SearchIDs are comma-terminated lists in the same order:
            // extension, account number, panel type.
            CSearchCriteria oSearch = new CSearchCriteria();
            oPanelAccounts = new CPanelAccounts();

            oSearch.Filter = "Account Extension,Account Number,Panel Type,";
            // The extension and account number are upper-cased. The panel type is m_PanelType as
            // it stands.
            oSearch.LookFor = strExt.ToUpper() + ",".ToUpper() + strAcnt.ToUpper() + ",".ToUpper() + m_PanelType + ",";
            // The search stops after 20000 accounts.
            oSearch.MaxRecords = 20000;
            oSearch.SearchIDs = "2,3,6,";
            // The search goes through modMain.gbl_Workflow rather than m_Workflow.
            modMain.gbl_Workflow.SearchAccounts(out oPanelAccounts, oSearch);

            if (oPanelAccounts.Count > 0)
            {
                foreach (CPanelAccount objAcnt in oPanelAccounts)
                {
                    // there is an account with the new CS Phone value, alert the user
                    if (objAcnt.AccountNumber.ToUpper() == strAcnt.ToUpper() && objAcnt.Panel.ID != oAccount.Panel.ID)
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        /// <remarks>
        /// This method gets the mapped value from the Datatable for each account and fills the ObjChangedPanelProperty array.
        /// Also this handles property accountnum even if not mapped, because the validation goes wrong if it is not handled here
        /// called by Upload Panel Properties
        /// </remarks>
        private void GetMappedPropertyValues(ref ChangePanelProperty[] objChangedPanelProperty, IPanelAccount objAccount)
        {
            // Filled in by IsSecurityProp. Here only its true or false result matters.
            PROPERTY_ALIAS alias = default(PROPERTY_ALIAS);

            int lwb;
            int upb;
            CRestriction oRestriction = null;
            CRestrictionEnum oEnumRestriction = null;
            CObjectInstance oProp = null;

            // The bounds let the loop below scan the whole array, whatever its lower bound.
            lwb = objChangedPanelProperty.GetLowerBound(0);
            upb = objChangedPanelProperty.GetUpperBound(0);
            // read through each row of the datagridview
            if (m_ImportFields is object)
            {
                foreach (DataGridViewRow dgvRow in dgvPropOptions.Rows)
                {
                    // In C#, | binds tighter than &&, so a selected row passes when it is not a
                    // security property or when IsAcntExtMap accepts it.
                    if (Convert.ToBoolean(dgvRow.Cells[0].Value) && !IsSecurityProp(dgvRow.Cells[1].Tag.ToString(), ref alias) | IsAcntExtMap(dgvRow.Cells[1].Tag.ToString()))
                    {
                        // get the CObjInstance of the current row
                        oProp = (CObjectInstance)dgvRow.Cells[2].Tag;

                        // check to see if the column has a mapping assigned to it
                        if (dgvRow.Cells[3].Value != null)
                        {
                            // get the new value for the mapped column from the datatable and assigning to ObjChangedPanelProperty
                            for (int iIndex = lwb, loopTo = upb; iIndex <= loopTo; iIndex++)
                            {
                                if (objChangedPanelProperty[iIndex].PropertyID == dgvRow.Cells[1].Tag.ToString())
                                {
                                    oRestriction = oProp.Restriction;
                                    // For an enum, the value read from the file is first looked up
                                    // by name, then parsed into the property's data type.
                                    if (oRestriction.Type == RESTRICTION_TYPE.RST_ENUM)
                                    {
                                        oEnumRestriction = (CRestrictionEnum)oRestriction;
                                        objChangedPanelProperty[iIndex].Value = oEnumRestriction.GetValueFromName(GetNewValuefromFile(dgvRow.Cells[3].Value.ToString(), objAccount.AccountNumber.ToString(), objAccount.AccountExtension.Extension));
                                        objChangedPanelProperty[iIndex].Value = CSimpleDataType.Parse((objChangedPanelProperty[iIndex].Value).ToString(), oProp.DataType.ToString());
                                    }
                                    else
                                    {
                                        // Any other type parses the raw file value into the
                                        // property's data type. A value that cannot be parsed
                                        // throws to the caller.
                                        objChangedPanelProperty[iIndex].Value = GetNewValuefromFile(dgvRow.Cells[3].Value.ToString(), objAccount.AccountNumber.ToString(), objAccount.AccountExtension.Extension);
                                        objChangedPanelProperty[iIndex].Value = CSimpleDataType.Parse((objChangedPanelProperty[iIndex].Value).ToString(), oProp.DataType.ToString());
                                    }
                                    objChangedPanelProperty[iIndex].PropertyType = PanelDataType.precStandard; // It handles only Panel Properties and not device properties
                                }
                            }
                        }

                    }
                }
            }
        }

        /// <remarks>
        /// This method validates all the mapped property values 
        /// </remarks>
        private void ValidateImportProps()
        {
            // Stays null until ValidateValueInMappedColumns creates the list through ref on its
            // first call.
            ICollection<string> InvalidAcnts = null;

            // Without import rows the method does nothing, and m_InvalidValueAcnts keeps its
            // earlier value.
            if (m_ImportFields is object && m_ImportFields.Rows.Count > 0)
            {
                DataGridViewRow oDGVRow = null;

                foreach (var oDGVRow_loopVariable in dgvPropOptions.Rows)
                {
                    oDGVRow = (DataGridViewRow)oDGVRow_loopVariable;
                    // Only selected rows that have a file-column mapping are checked.
                    if (Convert.ToBoolean(oDGVRow.Cells[0].Value) && oDGVRow.Cells[3].Value != null)
                    {
                        var oProp = (CObjectInstance)oDGVRow.Cells[2].Tag;
                        // The instance from the row's Tag is changed in place: its Value ends up
                        // holding the last parsed file value.
                        ValidateValueInMappedColumns(ref oProp, oDGVRow.Cells[3].Value.ToString(), ref InvalidAcnts);
                    }
                }
                // When no row qualifies, this stores null, not an empty list.
                m_InvalidValueAcnts = InvalidAcnts;
            }
        }

        /// <remarks>
        /// This method validates all non-mapped property values 
        /// </remarks>
        private bool ValidateNormalProps()
        {
            DataGridViewRow oDGVRow = null;

            foreach (var oDGVRow_loopVariable in dgvPropOptions.Rows)
            {
                oDGVRow = (DataGridViewRow)oDGVRow_loopVariable;
                // A row that fails is deselected, so later steps no longer send that property.
                if (Convert.ToBoolean(oDGVRow.Cells[0].Value)) // Consider only if property selected
                {
                    // A row with a value is checked with that value. A row without one goes to the
                    // else branch below.
                    if (!(oDGVRow.Cells[2].Value is null)) // ======================================= if the prop isnt mapped
                    {
                        if (oDGVRow.Cells[2].Value.ToString() != CONST_UPLOAD) // ======In Edit property grid Lock column cell will have value as UPLOAD for each currently mapped property.
                        {
                            // Rows whose cell 2 holds CONST_UPLOAD are skipped here, because their
                            // values come from the file.
                            if (!ValidateValueInNonMappedColumns(oDGVRow, oDGVRow.Cells[2].Value.ToString()))
                            {
                                if (m_LogImportData is object)
                                {
                                    m_LogImportData.WriteImportLog(CONST_PropertyValue, oDGVRow.Cells[1].Value.ToString(), string.Format(CONST_InvalidValue
                                                                                                                                         , oDGVRow.Cells[2].Value.ToString()));
                                }

                                // m_blnLogIndicator is set even when no import log exists.
                                m_blnLogIndicator = true;
                                oDGVRow.Cells[0].Value = false; // ========================================= Deselecting property to validate.

                            }
                        }
                    }
                    else if (!ValidateValueInNonMappedColumns(oDGVRow, GetNullValue(oDGVRow.Cells[2].Value, 
                                                                                   ((CObjectInstance)oDGVRow.Cells[2].Tag).Restriction).ToString())) // ======================================= if the prop is Null?
                    {
                        if (m_LogImportData is object)
                        {
                            m_LogImportData.WriteImportLog(CONST_PropertyValue, oDGVRow.Cells[1].Value.ToString(), string.Format(CONST_InvalidValue, ((CObjectInstance)oDGVRow.Cells[2].Tag).Restriction).ToString());
                        }

                        m_blnLogIndicator = true;
                        oDGVRow.Cells[0].Value = false; // ========================================= Deselecting property to validate.
                    }
                }
            }

            // Always returns true. Failures show up only as deselected rows and m_blnLogIndicator.
            return true;
        }

        /// <remarks>
        /// This method the value of given column for all accounts being sent to the panel
        /// </remarks>
        private void ValidateValueInMappedColumns(ref CObjectInstance iObj, string strColumnToValidate, ref ICollection<string> InvalidAcnts)
        {
            string strCurrVal = null;
            // Created lazily so that every call made from ValidateImportProps adds to the same
            // list.
            if (InvalidAcnts is null)
            {
                InvalidAcnts = new List<string>();
            }

            try
            {
                if (iObj is object)
                {
                    // Each import row is checked. The same CObjectInstance is reused, so its Value
                    // holds the last row's parsed value afterwards.
                    foreach (DataRow dtRow in m_ImportFields.Rows)
                    {
                        // Rows whose full account number is not among the selected accounts are
                        // skipped.
                        if (m_AllSelectedAccounts.Contains(FormatFullAccountNumber(dtRow))) // ======================================= Select only those accounts going to be sent to the panel
                        {
                            // strColumnToValidate is the import column that this property is
                            // mapped to.
                            strCurrVal = dtRow[strColumnToValidate].ToString();

                            try
                            {
                                // In case of enums, we need special handling, else the Validate fails
                                if (iObj.Restriction.Type == RESTRICTION_TYPE.RST_ENUM)
                                {
                                    CRestrictionEnum RestEnum = (CRestrictionEnum)iObj.Restriction;
                                    iObj.Value = RestEnum.GetValueFromName(strCurrVal);
                                }
                                else
                                {
                                    iObj.Value = CSimpleDataType.Parse(strCurrVal, iObj.DataType.ToString());
                                }
                            }
                            catch (Exception)
                            {
                                // A value that cannot be converted is logged, recorded and
                                // skipped, so Validate is not run on it.
                                if (m_LogImportData is object)
                                {
                                    m_LogImportData.WriteImportLog(CONST_SelectedFile, dtRow[CONST_IMP_PANELTYPE].ToString() + "  " + dtRow[CONST_IMP_EXT].ToString() + dtRow[CONST_IMP_ACCOUNT].ToString(), string.Format(CONST_InvalidValueForProp
                                                                                                                                                                                         , strCurrVal, iObj.Name.ToString()));
                                }

                                m_blnLogIndicator = true;
                                // The list can hold the same account more than once when it fails
                                // on several columns.
                                InvalidAcnts.Add(FormatFullAccountNumber(dtRow));
                                continue;
                            }

                            // A value that converts is then checked against the property's
                            // restriction.
                            if (!iObj.Validate(iObj.Value)) // ======================================= Validation using Validate function of PanelDefinition.
                            {
                                if (m_LogImportData is object)
                                {
                                    m_LogImportData.WriteImportLog(CONST_SelectedFile, dtRow[CONST_IMP_PANELTYPE].ToString() + "  " + dtRow[CONST_IMP_EXT].ToString() + dtRow[CONST_IMP_ACCOUNT].ToString(), string.Format(CONST_InvalidValueForProp, strCurrVal, iObj.Name.ToString()));
                                }

                                m_blnLogIndicator = true;
                                InvalidAcnts.Add(FormatFullAccountNumber(dtRow));
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Any other exception is shown to the user and ends the check of this column for
                // the rows that remain.
                MessageBox.Show(ex.Message, "", MessageBoxButtons.OK, MessageBoxIcon.Information);
            }
        }

        /// <summary>
        /// Builds the key used in m_AllSelectedAccounts and InvalidAcnts. For example, extension
        /// "7" with account "1000" gives "7-1000", extension "7-" gives "7-1000" as well, and a
        /// blank extension gives "1000".
        /// </summary>
        private string FormatFullAccountNumber(DataRow dtRow)
        {
            string tempExt = "";

            if (!string.IsNullOrEmpty(dtRow[CONST_IMP_EXT].ToString().Trim()))
            {
                tempExt = dtRow[CONST_IMP_EXT].ToString().Trim();
                // A hyphen is added only when the trimmed extension does not already end with one.
                if (tempExt.Substring(tempExt.Length - 1, 1) != "-")
                    tempExt += "-";
            }

            if (!string.IsNullOrEmpty(tempExt.Trim()))
                return tempExt + dtRow[CONST_IMP_ACCOUNT].ToString();
            else
                return dtRow[CONST_IMP_ACCOUNT].ToString();
        }

        #endregion

        #region " Account Property changers "

        /// <remarks>
        /// This method sends a given account to the panel
        /// </remarks>
        private bool ChangeAllPropertiesForThisAccount(ChangePanelProperty[] objChangedPanelProperty, CDeviceDefinition SelectedPanelType, IPanelAccount mAccount)
        {
            // logging import failure
            try
            {
                if (objChangedPanelProperty.Rank > 0)
                { // Don't download if an upload recipe is Locked or Override recipe does not have any un-locked properties
                    // Sends the account's changes together with the CurAcntExtAction left by the
                    // latest CheckAcntCSPhoneCanChange call, cast to int.
                    m_Workflow.ChangeBatchJobProps(mAccount, objChangedPanelProperty, (int)CurAcntExtAction);
                }

                // True means the call did not throw.
                return true;
            }
            catch (Exception ex)
            {
                // Any exception from the workflow is logged and reported as false, and the batch
                // can move on to the next account.
                if (m_LogImportData is object)
                {
                    m_LogImportData.WriteImportLog("SYSTEM ACCOUNT", mAccount.AccountNumber.ToString(), EDUIRes.ResourceStrings.LoadString("BATCHJOBS_FAILEDTOSAVE_PROPVALS") + ": " + ex.Message);
                    m_blnLogIndicator = true;
                }

                return false;
            }
        }

        /// <remarks>
        /// This method changes the security attributes of a given account
        /// </remarks>
        private void ChangeSecurityProperties(ChangePanelProperty[] objChangedPanelProperty_Security, CDeviceDefinition SelectedPanelType, IPanelAccount mAccount)
        {
            // logging import failure
            try
            {
                // Uses the same workflow call and the same extension action as
                // ChangeAllPropertiesForThisAccount.
                m_Workflow.ChangeBatchJobProps(mAccount, objChangedPanelProperty_Security, (int)CurAcntExtAction);
            }
            catch (Exception ex)
            {
                // A failure is only logged. The caller gets no result.
                if (m_LogImportData is object)
                {
                    m_LogImportData.WriteImportLog("SYSTEM ACCOUNT", mAccount.AccountNumber.ToString(), EDUIRes.ResourceStrings.LoadString("BATCHJOBS_FAILEDTOSAVE_PROPVALS") + ": " + ex.Message);
                    m_blnLogIndicator = true;
                }
            }
        }

        #endregion

        /// <remarks>
        /// This method checks whether the given value is valid for a particular property in non-mapped column
        /// It uses the Validate method of PanelDefinition
        /// </remarks>
        private bool ValidateValueInNonMappedColumns(DataGridViewRow dgvPropRow, string strValue)
        {
            CObjectInstance oProp = null;
            CRestrictionEnum oEnumRestriction = null;

            try
            {
                // The row's Tag holds the property instance. An untagged row counts as valid.
                oProp = (CObjectInstance)dgvPropRow.Cells[2].Tag;
                if (oProp is object)
                {
                    if (oProp is object)
                    { // check condition of this datatype
                        if (oProp.Restriction.Type == RESTRICTION_TYPE.RST_ENUM)
                        {
                            // An enum keeps its current value when that value equals the
                            // restriction's null value. Otherwise the value is looked up by name.
                            if (!((oProp.Value).ToString() == (oProp.Restriction.NullValue).ToString()))
                            {
                                oEnumRestriction = (CRestrictionEnum)oProp.Restriction;
                                oProp.Value = oEnumRestriction.GetValueFromName(strValue);
                            }
                        }
                        else
                        {
                            // Parses into the property's data type and changes the tagged instance
                            // in place. A parse error lands in the catch below.
                            oProp.Value = CSimpleDataType.Parse(strValue, oProp.DataType.ToString());
                        }
                    }
                    
                    // The property's own Validate runs first. The PanelValidation check runs only
                    // when this passes.
                    if (!oProp.Validate(oProp.Value))
                    {
                        return false;
                    }
                    else
                    {
                        CDeviceInstance panelInstance = oProp.Device;
                        // The extra PanelValidation.Validate pass runs only for devices whose
                        // BaseObjectID is 310.
                        if (panelInstance.BaseObjectID == 310)
                        {
                            // doing track2 validation 
                            if (!PanelValidation.Validate(oProp, panelInstance, true))
                            {
                                return false;
                            }
                        }
                    }
                    return true;
                }
                else
                {
                    return true;
                }
            }
            catch (Exception ex)
            {
                // Any exception, parse errors included, is traced and counts as an invalid value.
                Trace.WriteLine($"******** Exception in BatchJobs2.cs: {ex.Message}");
                return false;
            }
        }

        /// <summary>
        /// Reads a grid cell as a typed value, based on the property's restriction type. It returns
        /// null when obj is null, when obj is not simple, or when the type is not one listed here.
        /// </summary>
        protected object GetCellValue(DataGridViewCell cell, CObjectInstance obj)
        {
            object returnValue = null;
            IDateTimeRestriction oRestriction = null;
                
            if (obj is object)
            {
                if (obj.IsSimple)
                {
                    switch (obj.Restriction.Type)
                    {

                        case RESTRICTION_TYPE.RST_ENUM:
                            {
                                // the value of an enum in the cell is a string...repository name
                                returnValue = ((CRestrictionEnum)obj.Restriction).GetValueFromName(cell.EditedFormattedValue.ToString());
                                break;
                            }

                        case RESTRICTION_TYPE.RST_NUMERIC:
                            {
                                // An empty numeric cell gives null. Otherwise the text is parsed
                                // as a double using the current culture.
                                if (cell.Value is object)
                                {
                                    returnValue = double.Parse(Convert.ToString(cell.Value));
                                }

                                break;
                            }

                        case RESTRICTION_TYPE.RST_STRING:
                            {
                                returnValue = cell.EditedFormattedValue;
                                break;
                            }

                        case RESTRICTION_TYPE.RST_DATE:
                            {
                                oRestriction = (IDateTimeRestriction)obj.Restriction;
                                // Convert.ToDateTime turns a null cell into DateTime.MinValue, so
                                // an empty cell gives the null value when that is the
                                // restriction's null value.
                                if (oRestriction.Nillable & oRestriction.NullValue == Convert.ToDateTime(cell.Value))
                                {
                                    returnValue = oRestriction.NullValue;
                                    break;
                                }

                                // A text-box cell showing "[Null]" also gives the restriction's
                                // null value. Any other cell returns its edited text.
                                if (cell is DataGridViewTextBoxCell & cell.FormattedValue.ToString() == "[Null]")
                                {
                                    returnValue = oRestriction.NullValue;
                                }
                                else
                                {
                                    returnValue = cell.EditedFormattedValue;
                                }

                                break;
                            }

                        case RESTRICTION_TYPE.RST_TIME:
                            {
                                oRestriction = (IDateTimeRestriction)obj.Restriction;
                                // The same null handling as the date case, applied to time
                                // restrictions.
                                if (oRestriction.Nillable & oRestriction.NullValue == Convert.ToDateTime(cell.Value))
                                {
                                    returnValue = oRestriction.NullValue;
                                    break;
                                }

                                if (cell is DataGridViewTextBoxCell & cell.FormattedValue.ToString() == "[Null]")
                                {
                                    returnValue = oRestriction.NullValue;
                                }
                                else
                                {
                                    returnValue = cell.EditedFormattedValue;
                                }

                                break;
                            }

                        case RESTRICTION_TYPE.RST_BOOLEAN:
                            {
                                // A boolean uses the committed cell value, not the edited text.
                                returnValue = cell.Value;
                                break;
                            }

                        case RESTRICTION_TYPE.RST_PASSWORD:
                            {
                                // A password returns the shown text as an object.
                                returnValue = cell.EditedFormattedValue;
                                break;
                            }

                        case RESTRICTION_TYPE.RST_STRING_NOVALIDATE:
                            {
                                // Convert.ToString turns a null edited value into an empty string.
                                returnValue = Convert.ToString(cell.EditedFormattedValue);
                                break;
                            }
                    }
                }
            }

            return returnValue;
        }
    }
}
