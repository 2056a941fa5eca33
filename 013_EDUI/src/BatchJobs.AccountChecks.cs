/*
 * Checks, validates and applies per-account property changes for a batch job, driven by the rows
 * of the dgvPropOptions grid. In that grid, column 0 is the tick box, column 1 holds the property
 * label and its ID in the Tag, column 2 holds the typed value with the property instance in the
 * Tag, and column 3 names an import-file column. CheckAcntCSPhoneCanChange decides from the
 * account-number and CS phone rows what happens to the account's extension, and records that
 * decision in the shared fields CurrentExt and CurAcntExtAction. The change methods later send
 * CurAcntExtAction to ChangeBatchJobProps, so they use whatever decision was recorded last. The
 * validation methods log bad values, set m_blnLogIndicator, and either untick grid rows or collect
 * failing accounts in m_InvalidValueAcnts.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Windows.Forms;
using BridaFen.Enterprise.Downloader.Jobs.Ats_JobProcessor;
using BridaFen.Enterprise.Downloader.Panels;

using CommonObjects;
using BridaFen.Enterprise.Downloader.Server;
using System.Linq;
using EDUIRes;


namespace EDUI
{
    public partial class BatchJobs : System.Windows.Forms.UserControl
    {

        /// <summary>
        /// Returns "Proceed Job" when the account can take the requested account-number and CS
        /// phone changes. Otherwise it returns a resource key naming the kind of duplicate found.
        /// As a side effect it leaves the chosen extension in CurrentExt and the chosen action in
        /// CurAcntExtAction.
        /// </summary>
        private string CheckAcntCSPhoneCanChange(EDUIWorkflowInterfaces.IPanelAccount objAcnt)
        {
            if (this.InvokeRequired)
            {
                // When called off the UI thread, the call is marshalled to the UI thread and its
                // result is returned to the caller.
                return (string)this.Invoke(new Func<string>(() => CheckAcntCSPhoneCanChange(objAcnt)));
            }
            
            // IsValueChanged marks a ticked account-number row and IsCSPhone marks a ticked CS
            // phone row; the second stage below branches on the four combinations of the two.
            bool IsValueChanged = false;
            bool IsCSPhone = false;
            // New account number and new CS phone value the account would get; both stay empty
            // when their row is not ticked.
            string CurrentValue = "";
            string NewAcntValue = "";
            string NewExtValue = "";
            // The account's current extension, trimmed; it stays empty when the account has none,
            // and that emptiness selects the "no extension" half of both stages.
            string OldExtValue = "";
            PanelDefinition.IRestriction objRestriction = null;

            bool blnSameExtExistsForComboBox = false;   //Whether Chagend Ext has an existing Accounts in the Admin

            // Built only so the PropertyAliases lookups resolve the alias property IDs for the old
            // panel definition's base object.
            __UIWorkFlow.CPanelType objPType = new __UIWorkFlow.CPanelType();
            objPType.ID = tempOldPanelDef.BaseObjectID;

            if (objAcnt.AccountExtension != null && !string.IsNullOrEmpty(objAcnt.AccountExtension.Extension))
            {
                OldExtValue = objAcnt.AccountExtension.Extension;
                OldExtValue = OldExtValue.Trim();
            }

            foreach (System.Windows.Forms.DataGridViewRow row in this.dgvPropOptions.Rows)
            {
                // Unticked rows are ignored; ValidateNormalProps unticks rows with invalid values,
                // so those are left out here too.
                if (System.Convert.ToBoolean(row.Cells[0].Value))
                {
                    // Rows whose value is CONST_UPLOAD are skipped, but a row whose value cell is
                    // null still goes through.
                    if ((row.Cells[2].Value == null || row.Cells[2].Value.ToString() != CONST_UPLOAD))
                    {
                        // A row is recognised by comparing its column 1 Tag (the property ID) with
                        // the ID registered for the account-number alias.
                        if (row.Cells[1].Tag.ToString() == m_Workflow.PropertyAliases[EDUIWorkflowInterfaces.PROPERTY_ALIAS.CS_ACCT_, objPType].PropID)
                        {
                            IsValueChanged = true;
                            if (m_ImportFields != null)
                            {
                                // A non-null column 3 means the property is mapped to an import
                                // column, so the account's own value is read from the file, looked
                                // up with the account number and old extension.
                                if (row.Cells[3].Value != null)
                                {
                                    CurrentValue = GetNewValuefromFile(row.Cells[3].Value.ToString(), objAcnt.AccountNumber.ToString(), OldExtValue).ToString();

                                }
                                else
                                {
                                    // Without a mapping the value comes from the grid cell, passed
                                    // through GetNullValue with the property's restriction.
                                    objRestriction = ((PanelDefinition.IObjectInstance)row.Cells[2].Tag).Restrictions.Restriction;
                                    CurrentValue = GetNullValue(row.Cells[2].Value, objRestriction).ToString();
                                }
                            }
                            else
                            {
                                objRestriction = ((PanelDefinition.IObjectInstance)row.Cells[2].Tag).Restrictions.Restriction;
                                CurrentValue = GetNullValue(row.Cells[2].Value, objRestriction).ToString();
                            }

                            CurrentValue = CurrentValue.Trim();
                        }
                        else if (row.Cells[1].Tag.ToString() == m_Workflow.PropertyAliases[EDUIWorkflowInterfaces.PROPERTY_ALIAS.CS_PHONE, objPType].PropID)
                        {
                            // Same value resolution as for the account number, but the result is
                            // the requested CS phone extension.
                            IsCSPhone = true;
                            if (this.m_ImportFields != null)
                            {
                                if (row.Cells[3].Value != null)
                                {
                                    NewExtValue = GetNewValuefromFile(row.Cells[3].Value.ToString(), objAcnt.AccountNumber.ToString(), OldExtValue).ToString();
                                }
                                else
                                {
                                    objRestriction = ((PanelDefinition.IObjectInstance)row.Cells[2].Tag).Restrictions.Restriction;
                                    NewExtValue = GetNullValue(row.Cells[2].Value, objRestriction).ToString();
                                }
                            }
                            else
                            {
                                objRestriction = ((PanelDefinition.IObjectInstance)row.Cells[2].Tag).Restrictions.Restriction;
                                NewExtValue = GetNullValue(row.Cells[2].Value, objRestriction).ToString();
                            }

                            NewExtValue = NewExtValue.Trim();
                        }
                    }
                }
            }

            // Reset before every evaluation so that an extension or action from a previous account
            // is not reused; when no CS phone row is ticked, the action stays IGNORE and
            // CurrentExt stays null.
            CurrentExt = null;
            CurAcntExtAction = ChangeExtensionAction.IGNORE;

            if (IsCSPhone)
            {
                //If EXT comboBox/Imported Extension Exists for CsHone field then get extension object of that ext
                blnSameExtExistsForComboBox = CheckIfAcntExtExists(NewExtValue, ref CurrentExt);

                // Example: with old extension "032J1", a new value matching admin extension
                // "044K2" gives DROPCURRENT_EXT_AND_ASSIGN_NEWEXT. A value matching "032J1" itself
                // gives DOWNLOAD_CSPHONEVALUE. A blank or unmatched value gives
                // DROPCURRENT_EXT_DOWNLOADCSPHONE.
                if (!string.IsNullOrEmpty(OldExtValue))
                {
                    //Account Currently has an Acnt Ext
                    if (blnSameExtExistsForComboBox)
                    {
                        //If new Exts exists 
                        if (OldExtValue != CurrentExt.Extension)
                        {
                            //New Ext Choosend for Combo OR
                            //Imported Ext for CS Ext

                            CurAcntExtAction = ChangeExtensionAction.DROPCURRENT_EXT_AND_ASSIGN_NEWEXT;
                        }
                        else
                        {
                            //Current Extension;
                            //Imported Ext for CS Ext is same as Current Ext No.
                            //Do Nothing
                            CurAcntExtAction = ChangeExtensionAction.DOWNLOAD_CSPHONEVALUE;
                        }
                    }
                    else
                    {
                        //Account Ext currently exists
                        //Assign <NONE Ext> for CS Phone Field

                        CurAcntExtAction = ChangeExtensionAction.DROPCURRENT_EXT_DOWNLOADCSPHONE;
                    }
                }
                else
                {
                    // Account Ext currently doesnot exists
                    // Check for Imported Ext.

                    if (blnSameExtExistsForComboBox)
                    {
                        //Account currently does not have an Extension 
                        //Imported Extension/COmboBoxed Ext assigned to it
                        CurAcntExtAction = ChangeExtensionAction.ASSIGN_ACCT_TO_NEWEXT;
                    }
                    else
                    {
                        //Account doesnot have an Extension
                        //Extension given in CSPhone field
                        CurAcntExtAction = ChangeExtensionAction.DOWNLOAD_CSPHONEVALUE;
                    }
                }
            }

            // Second stage: checks for a duplicate using the account number and extension the
            // account would have after the job, taking whichever of them is changing, and keeping
            // the current value for the other.
            if ((IsValueChanged | IsCSPhone))
            {
                if ((!string.IsNullOrEmpty(OldExtValue)))
                {
                    //Account owns Extension 

                    if ((IsValueChanged & IsCSPhone))
                    {
                        // Both actions in this branch are only set when an admin extension
                        // matched, so CurrentExt is non-null here.
                        if ((CurAcntExtAction == ChangeExtensionAction.DROPCURRENT_EXT_AND_ASSIGN_NEWEXT | CurAcntExtAction == ChangeExtensionAction.DOWNLOAD_CSPHONEVALUE))
                        {
                            //User Changed Account to New Account Number and 
                            //and CSPhone value is Assgined new Account Ext

                            if (CheckIfDuplicateAcntWithNewCSPhoneExt(CurrentValue, CurrentExt.Extension, objAcnt))
                            {
                                return "BATCHJOBS_ACCTALREADYEXISTS_NEWACCTANDEXT"; //This implies that a duplicate acnt number exixts .
                            }
                            else
                            {
                                return "Proceed Job";
                            }

                        }
                        else if (CurAcntExtAction == ChangeExtensionAction.DROPCURRENT_EXT_DOWNLOADCSPHONE)
                        {
                            //User has changed Account Number Attribute value and Removed Account Ext assigned to the Account
                            //by making CSPhone to <EMPTY/BLank> extension


                            if (CheckIfDuplicateAcntWithNewCSPhoneExt(CurrentValue, "", objAcnt))
                            {
                                return "BATCHJOBS_ACCTALREADYEXISTS_NEWACCT_AND_DROPPEDEXT";
                            }
                            else
                            {
                                return "Proceed Job";
                            }

                        }
                    }
                    else if ((!IsValueChanged & IsCSPhone))
                    {
                        //User has ChangedExtension Attribute 
                        if (CurAcntExtAction == ChangeExtensionAction.DROPCURRENT_EXT_AND_ASSIGN_NEWEXT)
                        {
                            //User hs changed/Imported account ext - Check for duplication existance of account in admin.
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
                            //User has dropped account extension - Check for duplication existance of account in admin.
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
                            return "Proceed Job";
                        }
                    }
                    else if ((IsValueChanged & !IsCSPhone))
                    {
                        //User Has Changed Account Number Key Field and has not changed account extension

                        if (CheckIfDuplicateAcntWithNewCSPhoneExt(CurrentValue, objAcnt.AccountExtension.Extension, objAcnt))
                        {
                            return "BATCHJOBS_ACCTALREADYEXISTS_NEWACCT";
                        }
                        else
                        {
                            // DOWNLOAD_NEWACCOUNT replaces IGNORE only after the duplicate check
                            // passes, so ChangeBatchJobProps gets it only for a usable new number.
                            CurAcntExtAction = ChangeExtensionAction.DOWNLOAD_NEWACCOUNT;
                            return "Proceed Job";
                        }
                    }
                }
                else
                {
                    //Account does not have an extension

                    if ((IsValueChanged & IsCSPhone))
                    {
                        //User is assigning accounts extension along with account number

                        if (CurAcntExtAction == ChangeExtensionAction.ASSIGN_ACCT_TO_NEWEXT)
                        {
                            //User is changing account number and is  assigning a existing new extension to Account numbers 

                            if (CheckIfDuplicateAcntWithNewCSPhoneExt(CurrentValue, CurrentExt.Extension, objAcnt))
                            {
                                // Example: changing the account to "12345" and choosing extension
                                // "044K2" is refused when another panel already has "12345" on
                                // that extension.
                                return "BATCHJOBS_ACCTALREADYEXISTS_NEWACCTANDEXT";
                            }
                            else
                            {
                                return "Proceed Job";
                            }

                        }
                        else if (CurAcntExtAction == ChangeExtensionAction.DOWNLOAD_CSPHONEVALUE)
                        {
                            //User is changing account number and is givein extension for CSPhone

                            if (CheckIfDuplicateAcntWithNewCSPhoneExt(CurrentValue, "", objAcnt))
                            {
                                return "BATCHJOBS_ACCTALREADYEXISTS_NEWACCT";
                            }
                            else
                            {
                                return "Proceed Job";
                            }

                        }
                    }
                    else if ((!IsValueChanged & IsCSPhone))
                    {
                        //User is imported existing/newly choosed CSPhone extension for the acnt

                        if (CurAcntExtAction == ChangeExtensionAction.ASSIGN_ACCT_TO_NEWEXT)
                        {
                            //CSPhone Extesion Choosed for Account Already exists 

                            if (CheckIfDuplicateAcntWithNewCSPhoneExt(objAcnt.AccountNumber, CurrentExt.Extension, objAcnt))
                            {
                                return "BATCHJOBS_ACCTALREADYEXISTS_NEWEXT";
                            }
                            else
                            {
                                return "Proceed Job";
                            }

                        }
                        else if (CurAcntExtAction == ChangeExtensionAction.IGNORE)
                        {
                            return "Proceed Job";
                        }
                    }
                    else if ((IsValueChanged & !IsCSPhone))
                    {
                        //User has only changed the Account Number attribute - No CSPhone Value is Choosed
                        if (CheckIfDuplicateAcntWithNewCSPhoneExt(CurrentValue, "", objAcnt))
                        {
                            return "BATCHJOBS_ACCTALREADYEXISTS_NEWACCT";
                        }
                        else
                        {
                            // As in the other branch, the action is set to DOWNLOAD_NEWACCOUNT
                            // only once the new number is known to be free.
                            CurAcntExtAction = ChangeExtensionAction.DOWNLOAD_NEWACCOUNT;
                            return "Proceed Job";
                        }


                    }
                }
            }

            // Combinations not returned above, including no ticked account-number or CS phone row,
            // fall through to proceed.
            return "Proceed Job";

        }


        /// <summary>
        /// Finds the admin account extension that a CS phone value refers to, and returns it
        /// through ObjExtension; on no match it returns false with ObjExtension null.
        /// </summary>
        private bool CheckIfAcntExtExists(string strExtensionMapValue, ref __UIWorkFlow.CAccountExtension ObjExtension)
        {
            //Gets Extension object if imported string value exists for CS Phone attribute at admin


            foreach (__UIWorkFlow.CAccountExtension objtempAcntExtension in m_Workflow.AccountExtensions)
            {
                // A blank value matches nothing, so the loop ends without a hit.
                if (!string.IsNullOrEmpty(strExtensionMapValue.Trim()))
                {
                    // Suffix matching is used only when the admin value is non-empty and shorter
                    // than the input. Example: input "032J1" with admin value "32J1" matches by
                    // suffix, while with equal or longer admin values an exact match is needed.
                    // The first extension in list order that matches wins.
                    if (objtempAcntExtension.PanelExtensionValue.Length > 0 & objtempAcntExtension.PanelExtensionValue.Length < strExtensionMapValue.Length)
                    {
                        //Consider string CME032J1 (Acnt no. from Excel) and ext possibility is 032J1 (Ext in ADMIN) then
                        //Save 032J1 as Extension
                        if (strExtensionMapValue.EndsWith(objtempAcntExtension.PanelExtensionValue))
                        {
                            ObjExtension = objtempAcntExtension;
                            return true;
                        }
                    }
                    else if (objtempAcntExtension.PanelExtensionValue == strExtensionMapValue)
                    {
                        ObjExtension = objtempAcntExtension;
                        return true;
                    }
                }
            }

            ObjExtension = null;
            return false;
        }


        /// <summary>
        /// True when another panel already holds the account number strAcnt on extension strExt
        /// within the current panel type. This is the test CheckAcntCSPhoneCanChange uses to reject
        /// changes.
        /// </summary>
        private bool CheckIfDuplicateAcntWithNewCSPhoneExt(string strAcnt, string strExt, EDUIWorkflowInterfaces.IPanelAccount oAccount)
        {
            EDUIWorkflowInterfaces.IPanelAccounts objAccounts = default(EDUIWorkflowInterfaces.IPanelAccounts);

            var objSearchCriteria =new __UIWorkFlow.CSearchCriteria();

            objAccounts = new __UIWorkFlow.CPanelAccounts();
            // Filter, LookFor and SearchIDs are parallel comma-terminated lists, one entry per
            // field. Example: strExt "032j1", strAcnt "abc" gives LookFor
            // "032J1,ABC,<m_PanelType>,"; an empty extension makes the first entry empty.
            objSearchCriteria.Filter = "Account Extension,Account Number,Panel Type,";
            objSearchCriteria.LookFor = strExt.ToUpper() + ",";
            objSearchCriteria.LookFor += strAcnt.ToUpper() + ",";
            objSearchCriteria.LookFor += m_PanelType + ",";
            // At most 20000 matches are returned by the search.
            objSearchCriteria.MaxRecords = 20000;
            objSearchCriteria.SearchIDs = "2,3,6,";
            // The search goes through modMain.gbl_Workflow rather than m_Workflow.
            modMain.gbl_Workflow.SearchAccounts(out objAccounts, objSearchCriteria);

            if (objAccounts.Count > 0)
            {
                foreach (EDUIWorkflowInterfaces.IPanelAccount objAccount in objAccounts)
                {
                    // Records on the same panel as oAccount are not counted, so the account does
                    // not count as its own duplicate. Account numbers are compared
                    // case-insensitively through ToUpper.
                    if (objAccount.AccountNumber.ToUpper() == strAcnt.ToUpper() && (objAccount.Panel.ID == oAccount.Panel.ID) == false)
                    {
                        return true;
                    }
                }
            }

            return false;



        }

        /// <summary>
        /// Fills the values of the change array in place from the import file, for each ticked,
        /// mapped, non-security property; entries for properties without a mapping keep the values
        /// already in the array.
        /// </summary>
        private void GetMappedPropertyValues(ref BridaFen.Enterprise.Downloader.Server.ChangePanelProperty[] objChangedPanelProperty, EDUIWorkflowInterfaces.IPanelAccount objAccount)
        {
            //To meick if the property is a sercury prop or not.  Security props don't
            //have import value.
            EDUIWorkflowInterfaces.PROPERTY_ALIAS propAlias = EDUIWorkflowInterfaces.PROPERTY_ALIAS.CS_ACCT_;

            int lBound = 0;
            int uBound = 0;
            int i = 0;
            PanelDefinition.IRestriction objRestriction = null;
            PanelDefinition.IEnumeratedType objEnumType = null;
            PanelDefinition.IObjectInstance objPropRef = null;

            // For an empty array the upper bound is below the lower bound, so the inner loop does
            // nothing.
            lBound = objChangedPanelProperty.GetLowerBound(0);
            uBound = objChangedPanelProperty.GetUpperBound(0);
           


            // Without imported fields nothing is changed; mapped values only exist when a file was
            // imported.
            if (m_ImportFields != null)
            {
                //We've imported some fields - gimme those values
                foreach (System.Windows.Forms.DataGridViewRow row in this.dgvPropOptions.Rows)
                {
                    if (System.Convert.ToBoolean(row.Cells[0].Value))
                    {
                        // The non-short-circuit "|" evaluates both checks. Account extension
                        // mappings are included even when IsSecurityProp reports a security
                        // property, which may also rewrite propAlias through ref.
                        if (!(IsSecurityProp(row.Cells[1].Tag.ToString(), ref propAlias)) | IsAcntExtMap(row.Cells[1].Tag.ToString()))
                        {
                            objPropRef = (PanelDefinition.IObjectInstance)row.Cells[2].Tag;

                            if (row.Cells[3].Value != null)
                            {
                                // Every array entry with the row's property ID is updated, not
                                // just the first.
                                for (i = lBound; i <= uBound; i++)
                                {
                                    if (objChangedPanelProperty[i].PropertyID == row.Cells[1].Tag.ToString())
                                    {
                                        objRestriction = ((PanelDefinition.IObjectInstance)row.Cells[2].Tag).Restrictions.Restriction;
                                        if (objRestriction.Type == PanelDefinition.RESTRICTION_TYPE.TYPE_ENUMERATED)
                                        {
                                            // For enumerated properties the file holds the display
                                            // name, which GetValueFromName turns into the stored
                                            // value before the same type parse as other
                                            // properties.
                                            objEnumType = (PanelDefinition.IEnumeratedType)objRestriction;

                                            objChangedPanelProperty[i].Value = objEnumType.GetValueFromName(GetNewValuefromFile(row.Cells[3].Value.ToString(), objAccount.AccountNumber.ToString(), objAccount.AccountExtension != null ? objAccount.AccountExtension.Extension : ""));

                                            objChangedPanelProperty[i].Value = PanelDefinition.CSimpleDataType.Parse(objChangedPanelProperty[i].Value.ToString(), objPropRef.DataType.ToString());

                                        }
                                        else
                                        {
                                            objChangedPanelProperty[i].Value = GetNewValuefromFile(row.Cells[3].Value.ToString(), objAccount.AccountNumber.ToString(), objAccount.AccountExtension != null ? objAccount.AccountExtension.Extension : "");

                                            // Both branches end by parsing the value's text with
                                            // the property's data type name, so the array receives
                                            // a typed value.
                                            objChangedPanelProperty[i].Value = PanelDefinition.CSimpleDataType.Parse(objChangedPanelProperty[i].Value.ToString(), objPropRef.DataType.ToString());
                                        }

                                        objChangedPanelProperty[i].PropertyType = BridaFen.Enterprise.Downloader.Server.PanelDataType.PropertyType;
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }   

        /// <summary>
        /// Validates every ticked, mapped property against the imported rows and stores the failing
        /// accounts in m_InvalidValueAcnts; it does nothing when no file rows are loaded.
        /// </summary>
        private void ValidateImportProps()
        {
            // Stays null until the first ValidateValueInMappedColumns call creates it; it is
            // shared through ref, so failures from all properties gather in one list, and an
            // account may appear once per failing property.
            ICollection<string> InvalidAcnts = null;    //The invalid account list for Mapped Props.
            string strColToValidate = null;
            DataGridViewRow objRow = null;

            if ((m_ImportFields != null) && m_ImportFields.Rows.Count > 0)
            {
                foreach (DataGridViewRow tempLoopVar_objRow in dgvPropOptions.Rows)
                {
                    objRow = tempLoopVar_objRow;
                    if ((System.Convert.ToBoolean(objRow.Cells[0].Value)) && objRow.Cells[3].Value != null)
                    {
                        //This is a mapped prop
                        strColToValidate = objRow.Cells[3].Value.ToString();
                        PanelDefinition.IObjectInstance objPropRef = (PanelDefinition.IObjectInstance)objRow.Cells[2].Tag;

                        ValidateValueInMappedColumns(ref objPropRef, strColToValidate, ref InvalidAcnts);

                    }
                }
                // Ends up null when no ticked row is mapped.
                m_InvalidValueAcnts = InvalidAcnts;
            }
        }

        /// <summary>
        /// Validates the typed (non-mapped) values of ticked rows. An invalid row is logged and
        /// unticked, so later passes over the grid skip it.
        /// </summary>
        private bool ValidateNormalProps()
        {

            //Validates non mapped Properties

            DataGridViewRow objRow = null;
            foreach (DataGridViewRow tempLoopVar_objRow in this.dgvPropOptions.Rows)
            {
                objRow = tempLoopVar_objRow;
                if (System.Convert.ToBoolean(objRow.Cells[0].Value))
                {
                    // A typed value is checked as it stands unless it is CONST_UPLOAD, which is
                    // not validated here.
                    if ((objRow.Cells[2].Value != null))
                    {
                        if (objRow.Cells[2].Value.ToString() != CONST_UPLOAD)
                        {
                            if (!ValidateValueInNonMappedColumns(objRow, objRow.Cells[2].Value.ToString()))
                            {
                                if (m_LogImportData != null)
                                {
                                    m_LogImportData.WriteImportLog(CONST_PropertyValue, objRow.Cells[1].Value.ToString(), string.Format(CONST_InvalidValue, objRow.Cells[2].Value.ToString()));
                                }
                                m_blnLogIndicator = true;
                                // Unticking is what removes the property from the job, since every
                                // other loop here reads column 0 first.
                                objRow.Cells[0].Value = false;
                            }
                        }
                    }
                    else if (!ValidateValueInNonMappedColumns(objRow, GetNullValue(objRow.Cells[2].Value, ((PanelDefinition.IObjectInstance)objRow.Cells[2].Tag).Restrictions.Restriction).ToString()))
                    {
                        if (m_LogImportData != null)
                        {
                            m_LogImportData.WriteImportLog(CONST_PropertyValue, objRow.Cells[1].Value.ToString(), string.Format(CONST_InvalidValue, ((PanelDefinition.IObjectInstance)objRow.Cells[2].Tag).Restrictions.Restriction));
                        }
                        m_blnLogIndicator = true;
                        objRow.Cells[0].Value = false;
                    }
                }
            }
            // Always returns true; callers learn of failures only through m_blnLogIndicator and
            // the unticked rows.
            return true;
        }

        /// <summary>
        /// Converts and validates one mapped import column for each selected account, adding the
        /// formatted account number of every failing row to InvalidAcnts.
        /// </summary>
        private void ValidateValueInMappedColumns(ref PanelDefinition.IObjectInstance iObj, string strColumnToValidate, ref System.Collections.Generic.ICollection<string> InvalidAcnts)
        {
            string importedValue = null;
            PanelDefinition.IEnumeratedType EnType = null;

            // Created here on first use so the caller's list persists across properties.
            if ((InvalidAcnts == null))
            {
                InvalidAcnts = new List<string>();
            }

            try
            {
                if (iObj != null)
                {
                    foreach (DataRow row in m_ImportFields.Rows)
                    {
                        // This loop should run only for Selected Accounts
                        if (m_AllSelectedAccounts.Contains(FormatFullAccountNumber(row)))
                        {
                            // A column name missing from the table makes DataRow throw, which ends
                            // the whole pass in the outer catch.
                            importedValue = row[strColumnToValidate].ToString();

                            try
                            {
                                if (iObj.Restrictions.Restriction.Type == PanelDefinition.RESTRICTION_TYPE.TYPE_ENUMERATED)
                                {
                                    //Property is enum                                    
                                    EnType = (PanelDefinition.IEnumeratedType)iObj.Restrictions.Restriction;

                                    // The converted value is written into the property instance
                                    // taken from the grid's Tag, which therefore holds the last
                                    // row's value after the loop.
                                    iObj.Value = EnType.GetValueFromName(importedValue);
                                }
                                else
                                {
                                    iObj.Value = PanelDefinition.CSimpleDataType.Parse(importedValue, iObj.DataType.ToString());
                                }
                            }
                            catch (Exception)
                            {
                                if (m_LogImportData != null)
                                {
                                    // The log identifies the row by panel type, extension and
                                    // account joined without the hyphen that
                                    // FormatFullAccountNumber adds.
                                    m_LogImportData.WriteImportLog(CONST_SelectedFile, row[CONST_IMP_PANELTYPE].ToString() + "  " + row[CONST_IMP_EXT].ToString() + row[CONST_IMP_ACCOUNT].ToString(), string.Format(CONST_InvalidValueForProp, importedValue, iObj.Name.ToString()));
                                }
                                m_blnLogIndicator = true;
                                InvalidAcnts.Add(FormatFullAccountNumber(row));
                                // A value that failed to convert is not passed to Validate; the
                                // row is recorded once and the loop moves on.
                                continue;
                            }

                            // Values that convert but break the property's own rules are recorded
                            // the same way.
                            if (!iObj.Validate(iObj.Value))
                            {
                                if (m_LogImportData != null)
                                {
                                    m_LogImportData.WriteImportLog(CONST_SelectedFile, row[CONST_IMP_PANELTYPE].ToString() + "  " + row[CONST_IMP_EXT].ToString() + row[CONST_IMP_ACCOUNT].ToString(), string.Format(CONST_InvalidValueForProp, importedValue, iObj.Name.ToString()));
                                }
                                m_blnLogIndicator = true;
                                InvalidAcnts.Add(FormatFullAccountNumber(row));
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Any other failure is shown to the user and stops the loop, leaving the accounts
                // already added in InvalidAcnts.
                MessageBox.Show(ex.Message, "", MessageBoxButtons.OK, MessageBoxIcon.Information);
            }
        }

        /// <summary>
        /// Builds the "extension-account" key for an import row. Example: extension " 032J1 " and
        /// account "12345" give "032J1-12345", extension "032J1-" gives the same, and a blank
        /// extension gives "12345". The account part is not trimmed.
        /// </summary>
        private string FormatFullAccountNumber(DataRow dtRow)
        {
            string strExt = "";

            if (!(string.IsNullOrEmpty(dtRow[CONST_IMP_EXT].ToString().Trim())))
            {
                strExt = dtRow[CONST_IMP_EXT].ToString().Trim();
                // Adds a hyphen only when the extension does not already end in one, so keys never
                // get "--".
                if (strExt.Substring(strExt.Length - 1, 1) != "-")
                {
                    strExt = (strExt + "-");
                }
            }

            if (!(string.IsNullOrEmpty(strExt.Trim())))
            {
                return strExt + dtRow[CONST_IMP_ACCOUNT].ToString();
            }
            else
            {
                return dtRow[CONST_IMP_ACCOUNT].ToString();
            }

        }

        /// <summary>
        /// Sends the mapped property changes for one account with the extension action last
        /// recorded in CurAcntExtAction; it returns false after logging when the save throws.
        /// </summary>
        private bool ChangeAllPropertiesForThisAccount(BridaFen.Enterprise.Downloader.Server.ChangePanelProperty[] objChangedPanelProperty, PanelDefinition.IPanelDefinition SelectedPanelType, EDUIWorkflowInterfaces.IPanelAccount mAccount)
        {
            try
            {
                if (objChangedPanelProperty.Rank > 0)       // 1) If we have any values that need changing from mapping...
                {
                    // The action enum is passed as an int, so it must be set by
                    // CheckAcntCSPhoneCanChange for this account before this call.
                    m_Workflow.ChangeBatchJobProps(mAccount, objChangedPanelProperty, (int)CurAcntExtAction);
                }

                return true;
            }
            catch (Exception ex)
            {
                if (m_LogImportData != null)
                {
                    m_LogImportData.WriteImportLog("SYSTEM ACCOUNT", mAccount.AccountNumber.ToString(), ResourceStrings.LoadString("BATCHJOBS_FAILEDTOSAVE_PROPVALS") + ": " + ex.Message);
                    // Unlike the validation methods, m_blnLogIndicator is set here only when a log
                    // object exists.
                    m_blnLogIndicator = true;
                }

                return false;
            }
        }

        /// <summary>
        /// Sends the security property changes through the same workflow call and action. A failure
        /// is logged, but nothing reports it back to the caller.
        /// </summary>
        private void ChangeSecurityProperties(BridaFen.Enterprise.Downloader.Server.ChangePanelProperty[] objChangedPanelProperty_Security, PanelDefinition.IPanelDefinition SelectedPanelType, EDUIWorkflowInterfaces.IPanelAccount mAccount)
        {
            try
            {
                //Change Security Properties Also.
                m_Workflow.ChangeBatchJobProps(mAccount, objChangedPanelProperty_Security, (int)CurAcntExtAction);
            }
            catch (Exception ex)
            {
                if (m_LogImportData != null)
                {
                    m_LogImportData.WriteImportLog("SYSTEM ACCOUNT", mAccount.AccountNumber.ToString(), ResourceStrings.LoadString("BATCHJOBS_FAILEDTOSAVE_PROPVALS") + ": " + ex.Message);
                    m_blnLogIndicator = true;
                }
            }
        }
    }
}
