/*
 * Restricts who can see or edit sensitive Simon3V5 panel properties and checks access codes before
 * they are accepted. ValidateAccount changes Security scopes on panel detail objects according to
 * the account's OEM result and whether the panel was contacted, while LimitPropertyAccess hides
 * and locks code objects for users holding right 71. IsCodeValid and AreSpecialCodesValid compare
 * one code object against a fixed sequence of other codes and stop at the first clash. Both end
 * with IsCodeLengthValid, which checks the value against the panel's configured access code
 * length. When showErrors is true, a failed check raises a modal dialog through ShowErrorMessage
 * before returning false.
 */
using EDUIWorkflowInterfaces;
using PanelDefinition;
using System;
using System.Collections;
using System.Windows.Forms;

namespace Validation
{
    partial class Simon3v5Validation
    {
        /// <summary>
        /// Sets scopes in place on the account's panel objects and returns nothing, so callers see
        /// the effect only through the changed Security settings.
        /// </summary>
        public static void ValidateAccount(IPanelAccount panelAccount)
        {
            IObjectInstance obj = null;
            // The version object is made non-uploadable before either branch runs, so this happens
            // whatever the OEM result or contact state.
            obj = panelAccount.Panel.PanelDetails["Simon3V5.PanelVersion"];
            obj.Security.Uploadable = COMPONENT_SCOPE.SCOPE_PRIVATE;
            // Any OemResult other than 0 or 1 takes the stricter branch. For example, 2 or -1
            // hides and locks the whole list below, while 0 or 1 falls to the else branch.
            if ((panelAccount.OemResult != 0) && (panelAccount.OemResult != 1))
            {
                // Entries are looked up by the literal keys as written. The null check below skips
                // any key that returns no object, so an absent entry is ignored rather than
                // failing the loop.
                string[] objectToBlock = new string[] { "91.110", "91.111", "91.66", "Simon3V5.Phones.DownloaderPhone", "Simon3V5.CSPhones(0).CSPhoneNumber", "Simon3V5.CSPhones(1).CSPhoneNumber", "Simon3V5.ReportingChannels.PhoneMod1", "Simon3V5.ReportingChannels.PhoneMod2", "Simon3V5.PhoneLock", "Simon3V5.CustomDefault" };
                for (int i = 0; i < objectToBlock.Length; i++)
                {
                    obj = panelAccount.Panel.PanelDetails[objectToBlock[i]];
                    if (obj != null)
                    {
                        // Both scopes are set to private, so these objects are hidden as well as
                        // read-only. The contacted branch below leaves them viewable.
                        obj.Security.Viewable = COMPONENT_SCOPE.SCOPE_PRIVATE;
                        obj.Security.Editable = COMPONENT_SCOPE.SCOPE_PRIVATE;
                    }
                }
            }
            else
            {
                // With OemResult 0 or 1, nothing changes unless the panel was contacted. In that
                // case only editing of the three numeric IDs is blocked, and their viewability is
                // left as it was.
                if (panelAccount.PanelContacted)
                {
                    string[] objectToBlock = new string[] { "91.110", "91.111", "91.66" };
                    for (int i = 0; i <= objectToBlock.Length - 1; i++)
                    {
                        obj = panelAccount.Panel.PanelDetails[objectToBlock[i]];
                        if (obj != null)
                        {
                            obj.Security.Editable = COMPONENT_SCOPE.SCOPE_PRIVATE;
                        }
                    }

                }
            }

        }



        /// <summary>
        /// Returns at once on a null panel. Only rights whose ID is 71 have any effect. Scopes are
        /// only ever narrowed to private here and never opened back up, so a user with no such
        /// right keeps whatever scopes the objects already had.
        /// </summary>
        public static void LimitPropertyAccess(IPanelInstance panelDetails, EDUIWorkflowInterfaces.IUserRights oUserRights)
        {
            IObjectInstance obj = null;
            if (panelDetails == null)
            {
                return;
            }
            ArrayList objectsToBlock = new ArrayList();
            // Goes through each right in turn. A collection holding right 71 more than once simply
            // repeats the same four assignments, which gives the same result.
            foreach (IUserRight oUserRight in oUserRights)
            {
                if (oUserRight.ID == 71)
                {
                    // Clearing before adding keeps the list at exactly four entries, even when
                    // right 71 appears several times in the loop.
                    objectsToBlock.Clear();
                    objectsToBlock.Add("Simon3V5.DownloaderCode");
                    objectsToBlock.Add("Simon3V5.DealerCode");
                    objectsToBlock.Add("Simon3V5.InstallerCode");
                    objectsToBlock.Add("Simon3V5.TouchpadID");
                    for (int i = 0; i <= (objectsToBlock.Count - 1); i++)
                    {
                        // The ArrayList stores objects, so each entry is cast back to string
                        // before it is used as the panel indexer key. Keys with no matching object
                        // are skipped by the null check.
                        obj = panelDetails[(string)(objectsToBlock[i])];
                        if (obj != null)
                        {
                            obj.Security.Viewable = COMPONENT_SCOPE.SCOPE_PRIVATE;
                            obj.Security.Editable = COMPONENT_SCOPE.SCOPE_PRIVATE;
                        }
                    }                    
                }               
            }
        }

        /// <summary>
        /// Shows a modal OK dialog with an error icon and the resource string
        /// VALIDATION_INVALIDVALUE as its caption. The calling validation waits until the user
        /// dismisses it.
        /// </summary>
        private static void ShowErrorMessage(string text)
        {
            MessageBox.Show(text, EDUIRes.ResourceStrings.LoadString("VALIDATION_INVALIDVALUE"), MessageBoxButtons.OK, MessageBoxIcon.Error);
        }

        /// <summary>
        /// Checks the candidates in a fixed order: installer, dealer, regular codes 0 to 4, panic,
        /// system master, then the length check. The first failure decides both the return value
        /// and the single message shown. A clash is therefore reported before a length problem.
        /// </summary>
        private static bool IsCodeValid(IObjectInstance obj, IPanelInstance panel, bool showErrors)
        {
            IObjectInstance factoryObj;
            factoryObj = panel["Simon3V5.InstallerCode"];

            // Comparing FullObjectID first keeps obj from clashing with itself. For example,
            // validating InstallerCode skips this first check and goes on to DealerCode.
            if (obj.FullObjectID != factoryObj.FullObjectID && CommonValidation.StringValuesEqual(obj, factoryObj))
            {
                // The message is formatted with the FullName of obj and of the clashing object.
                // For example, RegularCodes(2) holding the same value as DealerCode fails here at
                // the second check and names both objects.
                if (showErrors)
                    ShowErrorMessage(string.Format(EDUIRes.ResourceStrings.LoadString("CANNOT_SAME_AS"), obj.FullName, factoryObj.FullName));
                return false;
            }
            factoryObj = panel["Simon3V5.DealerCode"];
            if (obj.FullObjectID != factoryObj.FullObjectID && CommonValidation.StringValuesEqual(obj, factoryObj))
            {
                if (showErrors)
                    ShowErrorMessage(string.Format(EDUIRes.ResourceStrings.LoadString("CANNOT_SAME_AS"), obj.FullName, factoryObj.FullName));
                return false;
            }
            factoryObj = panel["Simon3V5.RegularCodes(0).UserCodeCode"];
            if (obj.FullObjectID != factoryObj.FullObjectID && CommonValidation.StringValuesEqual(obj, factoryObj))
            {
                if (showErrors)
                    ShowErrorMessage(string.Format(EDUIRes.ResourceStrings.LoadString("CANNOT_SAME_AS"), obj.FullName, factoryObj.FullName));
                return false;
            }
            factoryObj = panel["Simon3V5.RegularCodes(1).UserCodeCode"];
            if (obj.FullObjectID != factoryObj.FullObjectID && CommonValidation.StringValuesEqual(obj, factoryObj))
            {
                if (showErrors)
                    ShowErrorMessage(string.Format(EDUIRes.ResourceStrings.LoadString("CANNOT_SAME_AS"), obj.FullName, factoryObj.FullName));
                return false;
            }
            factoryObj = panel["Simon3V5.RegularCodes(2).UserCodeCode"];
            if (obj.FullObjectID != factoryObj.FullObjectID && CommonValidation.StringValuesEqual(obj, factoryObj))
            {
                if (showErrors)
                    ShowErrorMessage(string.Format(EDUIRes.ResourceStrings.LoadString("CANNOT_SAME_AS"), obj.FullName, factoryObj.FullName));
                return false;
            }
            factoryObj = panel["Simon3V5.RegularCodes(3).UserCodeCode"];
            if (obj.FullObjectID != factoryObj.FullObjectID && CommonValidation.StringValuesEqual(obj, factoryObj))
            {
                if (showErrors)
                    ShowErrorMessage(string.Format(EDUIRes.ResourceStrings.LoadString("CANNOT_SAME_AS"), obj.FullName, factoryObj.FullName));
                return false;
            }
            factoryObj = panel["Simon3V5.RegularCodes(4).UserCodeCode"];
            if (obj.FullObjectID != factoryObj.FullObjectID && CommonValidation.StringValuesEqual(obj, factoryObj))
            {
                if (showErrors)
                    ShowErrorMessage(string.Format(EDUIRes.ResourceStrings.LoadString("CANNOT_SAME_AS"), obj.FullName, factoryObj.FullName));
                return false;
            }

            factoryObj = panel["Simon3V5.SpecificCodes.PanicCode"];
            if (obj.FullObjectID != factoryObj.FullObjectID && CommonValidation.StringValuesEqual(obj, factoryObj))
            {
                if (showErrors)
                    ShowErrorMessage(string.Format(EDUIRes.ResourceStrings.LoadString("CANNOT_SAME_AS"), obj.FullName, factoryObj.FullName));
                return false;
            }
            factoryObj = panel["Simon3V5.SpecificCodes.SystemMasterCode"];
            if (obj.FullObjectID != factoryObj.FullObjectID && CommonValidation.StringValuesEqual(obj, factoryObj))
            {
                if (showErrors)
                    ShowErrorMessage(string.Format(EDUIRes.ResourceStrings.LoadString("CANNOT_SAME_AS"), obj.FullName, factoryObj.FullName));
                return false;
            }

            // This is reached only when no equal value was found among the candidates above. It
            // reuses the shared length rule, so an empty or null value passes at this stage.
            if (IsCodeLengthValid(obj, panel) == false)
            {
                if (showErrors)
                    ShowErrorMessage(EDUIRes.ResourceStrings.LoadString("CODE_LENGTH_NOT_VALID"));
                return false;
            }

            return true;
        }

        /// <summary>
        /// Same candidate order and same final length check as IsCodeValid. The difference is that
        /// a value shared with the installer or dealer code is tolerated when that shared value is
        /// "4321" or empty. Every other candidate still rejects any equal value.
        /// </summary>
        private static bool AreSpecialCodesValid(IObjectInstance obj, IPanelInstance panel, bool showErrors)
        {
            IObjectInstance factoryObj;
            factoryObj = panel["Simon3V5.InstallerCode"];

            // Because | binds tighter than &&, this reads as: the names differ AND the candidate's
            // name is DealerCode or InstallerCode. For example, RegularCodes(0) checked against
            // InstallerCode takes this branch, but InstallerCode checked against itself falls to
            // the else branch.
            if (obj.FullObjectName != factoryObj.FullObjectName && factoryObj.FullObjectName == "Simon3V5.DealerCode" | factoryObj.FullObjectName == "Simon3V5.InstallerCode")
            {
                // A clash is rejected only if the candidate's value is neither "4321" nor empty.
                // For example, obj "4321" with InstallerCode "4321" passes here, while obj "1234"
                // with InstallerCode "1234" fails.
                if (CommonValidation.StringValuesEqual(obj, factoryObj) && Convert.ToString(factoryObj.Value) != "4321" && Convert.ToString(factoryObj.Value) != "")
                {
                    if (showErrors)
                        ShowErrorMessage(string.Format(EDUIRes.ResourceStrings.LoadString("CANNOT_SAME_AS"), obj.FullName, factoryObj.FullName));
                    return false;
                }
            }
            else
            {
                // Here the rule is the strict one from IsCodeValid: any equal value on a different
                // object fails. When obj is the candidate itself, the matching FullObjectID skips
                // the check.
                if (obj.FullObjectID != factoryObj.FullObjectID && CommonValidation.StringValuesEqual(obj, factoryObj))
                {
                    if (showErrors)
                        ShowErrorMessage(string.Format(EDUIRes.ResourceStrings.LoadString("CANNOT_SAME_AS"), obj.FullName, factoryObj.FullName));
                    return false;
                }

            }


            // Same two-branch test, now against the dealer code, so the "4321" and empty exemption
            // applies here too.
            factoryObj = panel["Simon3V5.DealerCode"];
            if (obj.FullObjectName != factoryObj.FullObjectName && factoryObj.FullObjectName == "Simon3V5.DealerCode" | factoryObj.FullObjectName == "Simon3V5.InstallerCode")
            {
                if (CommonValidation.StringValuesEqual(obj, factoryObj) && Convert.ToString(factoryObj.Value) != "4321" && Convert.ToString(factoryObj.Value) != "")
                {
                    if (showErrors)
                        ShowErrorMessage(string.Format(EDUIRes.ResourceStrings.LoadString("CANNOT_SAME_AS"), obj.FullName, factoryObj.FullName));
                    return false;
                }
            }
            else
            {
                if (obj.FullObjectID != factoryObj.FullObjectID && CommonValidation.StringValuesEqual(obj, factoryObj))
                {
                    if (showErrors)
                        ShowErrorMessage(string.Format(EDUIRes.ResourceStrings.LoadString("CANNOT_SAME_AS"), obj.FullName, factoryObj.FullName));
                    return false;
                }

            }


            factoryObj = panel["Simon3V5.RegularCodes(0).UserCodeCode"];
            // For the remaining lookups, the first branch runs only if the returned object's
            // FullObjectName is DealerCode or InstallerCode. Otherwise the strict ID-based
            // comparison in the else branch applies.
            if (obj.FullObjectName != factoryObj.FullObjectName && factoryObj.FullObjectName == "Simon3V5.DealerCode" | factoryObj.FullObjectName == "Simon3V5.InstallerCode")
            {
                if (CommonValidation.StringValuesEqual(obj, factoryObj) && Convert.ToString(factoryObj.Value) != "4321" && Convert.ToString(factoryObj.Value) != "")
                {
                    if (showErrors)
                        ShowErrorMessage(string.Format(EDUIRes.ResourceStrings.LoadString("CANNOT_SAME_AS"), obj.FullName, factoryObj.FullName));
                    return false;
                }
            }
            else
            {
                if (obj.FullObjectID != factoryObj.FullObjectID && CommonValidation.StringValuesEqual(obj, factoryObj))
                {
                    if (showErrors)
                        ShowErrorMessage(string.Format(EDUIRes.ResourceStrings.LoadString("CANNOT_SAME_AS"), obj.FullName, factoryObj.FullName));
                    return false;
                }

            }


            factoryObj = panel["Simon3V5.RegularCodes(1).UserCodeCode"];
            if (obj.FullObjectName != factoryObj.FullObjectName && factoryObj.FullObjectName == "Simon3V5.DealerCode" | factoryObj.FullObjectName == "Simon3V5.InstallerCode")
            {
                if (CommonValidation.StringValuesEqual(obj, factoryObj) && Convert.ToString(factoryObj.Value) != "4321" && Convert.ToString(factoryObj.Value) != "")
                {
                    if (showErrors)
                        ShowErrorMessage(string.Format(EDUIRes.ResourceStrings.LoadString("CANNOT_SAME_AS"), obj.FullName, factoryObj.FullName));
                    return false;
                }
            }
            else
            {
                if (obj.FullObjectID != factoryObj.FullObjectID && CommonValidation.StringValuesEqual(obj, factoryObj))
                {
                    if (showErrors)
                        ShowErrorMessage(string.Format(EDUIRes.ResourceStrings.LoadString("CANNOT_SAME_AS"), obj.FullName, factoryObj.FullName));
                    return false;
                }

            }


            factoryObj = panel["Simon3V5.RegularCodes(2).UserCodeCode"];
            if (obj.FullObjectName != factoryObj.FullObjectName && factoryObj.FullObjectName == "Simon3V5.DealerCode" | factoryObj.FullObjectName == "Simon3V5.InstallerCode")
            {
                if (CommonValidation.StringValuesEqual(obj, factoryObj) && Convert.ToString(factoryObj.Value) != "4321" && Convert.ToString(factoryObj.Value) != "")
                {
                    if (showErrors)
                        ShowErrorMessage(string.Format(EDUIRes.ResourceStrings.LoadString("CANNOT_SAME_AS"), obj.FullName, factoryObj.FullName));
                    return false;
                }
            }
            else
            {
                if (obj.FullObjectID != factoryObj.FullObjectID && CommonValidation.StringValuesEqual(obj, factoryObj))
                {
                    if (showErrors)
                        ShowErrorMessage(string.Format(EDUIRes.ResourceStrings.LoadString("CANNOT_SAME_AS"), obj.FullName, factoryObj.FullName));
                    return false;
                }

            }


            factoryObj = panel["Simon3V5.RegularCodes(3).UserCodeCode"];
            if (obj.FullObjectName != factoryObj.FullObjectName && factoryObj.FullObjectName == "Simon3V5.DealerCode" | factoryObj.FullObjectName == "Simon3V5.InstallerCode")
            {
                if (CommonValidation.StringValuesEqual(obj, factoryObj) && Convert.ToString(factoryObj.Value) != "4321" && Convert.ToString(factoryObj.Value) != "")
                {
                    if (showErrors)
                        ShowErrorMessage(string.Format(EDUIRes.ResourceStrings.LoadString("CANNOT_SAME_AS"), obj.FullName, factoryObj.FullName));
                    return false;
                }
            }
            else
            {
                if (obj.FullObjectID != factoryObj.FullObjectID && CommonValidation.StringValuesEqual(obj, factoryObj))
                {
                    if (showErrors)
                        ShowErrorMessage(string.Format(EDUIRes.ResourceStrings.LoadString("CANNOT_SAME_AS"), obj.FullName, factoryObj.FullName));
                    return false;
                }

            }

            factoryObj = panel["Simon3V5.RegularCodes(4).UserCodeCode"];
            if (obj.FullObjectName != factoryObj.FullObjectName && factoryObj.FullObjectName == "Simon3V5.DealerCode" | factoryObj.FullObjectName == "Simon3V5.InstallerCode")
            {
                if (CommonValidation.StringValuesEqual(obj, factoryObj) && Convert.ToString(factoryObj.Value) != "4321" && Convert.ToString(factoryObj.Value) != "")
                {
                    if (showErrors)
                        ShowErrorMessage(string.Format(EDUIRes.ResourceStrings.LoadString("CANNOT_SAME_AS"), obj.FullName, factoryObj.FullName));
                    return false;
                }
            }
            else
            {
                if (obj.FullObjectID != factoryObj.FullObjectID && CommonValidation.StringValuesEqual(obj, factoryObj))
                {
                    if (showErrors)
                        ShowErrorMessage(string.Format(EDUIRes.ResourceStrings.LoadString("CANNOT_SAME_AS"), obj.FullName, factoryObj.FullName));
                    return false;
                }

            }



            // The panic code goes through the same test. Unless its object is named as one of
            // those two codes, any equal value on a different object rejects obj.
            factoryObj = panel["Simon3V5.SpecificCodes.PanicCode"];
            if (obj.FullObjectName != factoryObj.FullObjectName && factoryObj.FullObjectName == "Simon3V5.DealerCode" | factoryObj.FullObjectName == "Simon3V5.InstallerCode")
            {
                if (CommonValidation.StringValuesEqual(obj, factoryObj) && Convert.ToString(factoryObj.Value) != "4321" && Convert.ToString(factoryObj.Value) != "")
                {
                    if (showErrors)
                        ShowErrorMessage(string.Format(EDUIRes.ResourceStrings.LoadString("CANNOT_SAME_AS"), obj.FullName, factoryObj.FullName));
                    return false;
                }
            }
            else
            {
                if (obj.FullObjectID != factoryObj.FullObjectID && CommonValidation.StringValuesEqual(obj, factoryObj))
                {
                    if (showErrors)
                        ShowErrorMessage(string.Format(EDUIRes.ResourceStrings.LoadString("CANNOT_SAME_AS"), obj.FullName, factoryObj.FullName));
                    return false;
                }

            }


            // The system master code is the last candidate. Passing it means obj matched none of
            // the nine codes under the rules above.
            factoryObj = panel["Simon3V5.SpecificCodes.SystemMasterCode"];
            if (obj.FullObjectName != factoryObj.FullObjectName && factoryObj.FullObjectName == "Simon3V5.DealerCode" | factoryObj.FullObjectName == "Simon3V5.InstallerCode")
            {
                if (CommonValidation.StringValuesEqual(obj, factoryObj) && Convert.ToString(factoryObj.Value) != "4321" && Convert.ToString(factoryObj.Value) != "")
                {
                    if (showErrors)
                        ShowErrorMessage(string.Format(EDUIRes.ResourceStrings.LoadString("CANNOT_SAME_AS"), obj.FullName, factoryObj.FullName));
                    return false;
                }
            }
            else
            {
                if (obj.FullObjectID != factoryObj.FullObjectID && CommonValidation.StringValuesEqual(obj, factoryObj))
                {
                    if (showErrors)
                        ShowErrorMessage(string.Format(EDUIRes.ResourceStrings.LoadString("CANNOT_SAME_AS"), obj.FullName, factoryObj.FullName));
                    return false;
                }

            }


            // Runs only after all nine comparisons pass. This keeps the clash message ahead of the
            // length message, as in IsCodeValid.
            if (IsCodeLengthValid(obj, panel) == false)
            {
                if (showErrors)
                    ShowErrorMessage(EDUIRes.ResourceStrings.LoadString("CODE_LENGTH_NOT_VALID"));
                return false;
            }

            return true;
        }

        /// <summary>
        /// Returns false only when the setting is numeric and a non-empty value's length differs
        /// from it. A null value, an empty string or a non-numeric setting all count as valid.
        /// </summary>
        private static bool IsCodeLengthValid(IObjectInstance obj, IPanelInstance paneldetails)
        {
            // The length setting is read before the null check on obj.Value, so the lookup happens
            // even when the value turns out to be null.
            IObjectInstance settingObj = paneldetails["Simon3V5.SpecificCodes.AccessCodeLength"];

            if (obj.Value == null)
            {
                return true;
            }
            else
            {
                // The value is compared by the length of its string form, so a numeric value is
                // measured by its digits as ToString renders them.
                string s = obj.Value.ToString();
                if (CommonValidation.IsNumeric(settingObj.Value))
                {
                    // The setting is converted only after IsNumeric accepts it. For example, a
                    // setting of 4 with value "12345" gives 5 != 4 with length above 0, so false.
                    // With value "1234" or "", the result is true.
                    int len = Convert.ToInt32(settingObj.Value);
                    if (s.Length != len && s.Length > 0)
                        return false;
                    return true;
                }
            }

            // Reached only when the setting fails the numeric test. No length rule can be applied
            // then, so the value is accepted.
            return true;
        }

    }

}
