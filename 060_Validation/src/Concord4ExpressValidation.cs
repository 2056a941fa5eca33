/*
 * Validates edits to a security panel's configuration objects and sets which of its properties a
 * user may see, edit, upload or download. Validate is the per-object entry point. It matches the
 * edited object's FullObjectName or FullObjectID and hands it to a checker, which returns false
 * (optionally after a message box) when a code, device ID, sensor ID or schedule assignment
 * clashes with another entry. Objects that no checker claims go through ValidateSIACompliance,
 * which forces and locks a group of dependent settings while the SIAFalseAlarmReduction flag is
 * on. ValidateAccount and LimitPropertyAccess work at account level, setting security scopes on
 * lists of properties chosen by name or ID pattern; ValidateAccount also reapplies the SIA rule so
 * the locks follow the stored flag.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using EDUIRes;
using EDUIWorkflowInterfaces;
using PanelDefinition;
using System.Windows.Forms;

namespace Validation
{
    /// <summary>
    /// Stateless: every member is static and works only on the panel objects passed in, so calls
    /// share no state of their own.
    /// </summary>
    class Concord4ExpressValidation
    {
        /// <summary>
        /// Private so no instance can be made; every entry point is static.
        /// </summary>
        private Concord4ExpressValidation(){}

        /// <summary>
        /// Returned as a string; it matches the leading segment of the FullObjectID values tested
        /// in this class, such as 80.20124 or 80.20039(1).20040.
        /// </summary>
        public static String PanelTypeID {get { return "80"; }}

        /// <summary>
        /// Returns true when the edit is acceptable. Branch order matters: the first branch that
        /// matches returns. An object handled as a code, bus device, sensor or schedule assignment
        /// therefore never reaches the SIA step or the partition checks below. showErrors only
        /// decides whether a rejection also raises a message box.
        /// </summary>
        public static bool Validate(IObjectInstance obj, IPanelInstance panel, bool showErrors)
        {
            // These seven names are the master-type codes that IsCodeValid checks against each
            // other and then against every regular user code.
            switch (obj.FullObjectName)
            {
                case "Concord4Express.GlobalSecurity.InstallerCode":
                case "Concord4Express.GlobalSecurity.DealerCode":
                case "Concord4Express.PartitionSecurity(0).DuressCode":
                case "Concord4Express.PartitionSecurity(1).DuressCode":
                case "Concord4Express.SystemMasterCode.SecurityCodeCode":
                case "Concord4Express.PartitionMasterCodes(0).PartitionCodeCode":
                case "Concord4Express.PartitionMasterCodes(1).PartitionCodeCode":
                    return IsCodeValid(obj, panel, showErrors);
            }
            // Handles regular user code entries: the code itself, or one of its partition
            // assignment flags. A partition assignment change is validated through the owning
            // user's code, so changing the assignment of a user whose code clashes is also
            // refused. If the parent matches but neither name pattern does, control falls through
            // to the later checks.
            if (obj.Parent != null && obj.Parent.FullObjectName.StartsWith("Concord4Express.RegularCodes("))
            {
                if (obj.FullObjectName.StartsWith("Concord4Express.RegularCodes(") && obj.FullObjectName.EndsWith(").UserCodeCode"))
                    return IsRegularUserCodeValid(obj, panel, showErrors);
                if (obj.FullObjectName.StartsWith("Concord4Express.RegularCodes(") && obj.FullObjectName.IndexOf("UserCodePartition.PartitionAssign(") > 0)
                {
                    // Cuts the name at the assignment suffix and appends UserCodeCode. For
                    // example, ...RegularCodes(3).UserCodePartition.PartitionAssign(1) becomes
                    // ...RegularCodes(3).UserCodeCode, the code of the same user.
                    int ci = obj.FullObjectName.IndexOf("UserCodePartition.PartitionAssign(");
                    String usercodename = obj.FullObjectName.Substring(0, ci) + "UserCodeCode";
                    return IsRegularUserCodeValid(panel[usercodename], panel, showErrors);
                }
            }

            // Only the BusDevID field of a bus device is checked for duplicates; its other fields
            // fall through.
            if (obj.Parent != null && obj.Parent.FullObjectName.StartsWith("Concord4Express.BusDevices("))
            {
                if (obj.FullObjectName.StartsWith("Concord4Express.BusDevices(") && obj.FullObjectName.EndsWith(").BusDevID"))
                    return IsBusDeviceValid(obj, panel, showErrors);
            }

            // Sensor IDs are matched by name alone, without the parent test used for regular codes
            // and bus devices.
            if ((obj != null) && (obj.FullObjectName.StartsWith("Concord4Express.Sensors(") && obj.FullObjectName.EndsWith(").SensorID")))
            {
                return IsSensorValid(obj, panel, showErrors);
            }

            // Matches any schedule flag inside a partition's schedule assignment entry, e.g.
            // ...PartitionScheduleAssignments(1).SchedAssignUsesSchedule(3).
            if ((obj != null) && (obj.FullObjectName.StartsWith("Concord4Express.PartitionScheduleAssignments(")
                && obj.FullObjectName.IndexOf(").SchedAssignUsesSchedule(") >= 0))
            {
                return IsScheduleAssignmentValid(obj, panel, showErrors);
            }

            // Runs for its side effects only. Its result is not part of the return value, and it
            // may overwrite obj.Value to keep the SIA-forced settings in place.
            if (obj != null)
                ValidateSIACompliance(obj, panel);

            // The three ID tests share one rule, ValidatePartition2 with type 1. The first two
            // need an array index's closing parenthesis right before the segment; the third needs
            // only a dot, so a top-level 80.20171 also matches.
            if (obj != null)
            {
                if (obj.FullObjectID.IndexOf(").20144", 0, obj.FullObjectID.Length) > (-1))
                {
                    return ValidatePartition2(obj, panel, 1);
                }
                if (obj.FullObjectID.IndexOf(").20161", 0, obj.FullObjectID.Length) > (-1))
                {
                    return ValidatePartition2(obj, panel, 1);
                }
                if (obj.FullObjectID.IndexOf(".20171", 0, obj.FullObjectID.Length) > (-1))
                {
                    return ValidatePartition2(obj, panel, 1);
                }
            }
            // Anything not matched above is accepted.
            return true;
        }

        /// <summary>
        /// Caps obj.Value at 1 while the reference property 80.20027(1).20028 has an Editable scope
        /// of None. When that property has any other Editable scope, or iValidationType is not 1,
        /// every value passes. Example: with the reference locked, a value of 2 gives false and a
        /// value of 1 gives true. obj.Value must unbox as a byte.
        /// </summary>
        private static bool ValidatePartition2(IObjectInstance obj, IPanelInstance panel, int iValidationType)
        {
            IObjectInstance oPartitionType = panel.Properties["80.20027(1).20028"];
            if ((iValidationType == 1) && (oPartitionType.Security.Editable == COMPONENT_SCOPE.None))
            {
                if (((byte)obj.Value) > 1)
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Keeps a fixed set of settings on while SIAFalseAlarmReduction is true. The first block
        /// reacts to the flag itself being edited. Turning it on sets and locks every dependent
        /// field; turning it off only sets their Editable scope to View and leaves their values as
        /// they were. The second block runs for any object: while the flag is on, it puts the
        /// edited field back to its forced value if that field is one of the dependents, so they
        /// cannot be cleared one at a time.
        /// </summary>
        private static void ValidateSIACompliance(IObjectInstance obj, IPanelInstance panel)
        {
            if (obj.FullObjectName == "Concord4Express.GlobalSecurity.SIAFalseAlarmReduction")
            {
                if ((Boolean)obj.Value)
                {
                    // Every element of the 80.20124 array has its child 20127 forced to true and
                    // made non-editable.
                    foreach (IObjectInstance tempObj in (IObjectInstanceArray)panel["80.20124()"])
                    {
                        tempObj.Children["20127"].Value = true;
                        tempObj.Children["20127"].Security.Editable = COMPONENT_SCOPE.None;
                    }
                    IObjectInstance tempObj1 = panel["80.20201.20504"];
                    tempObj1.Value = true;
                    tempObj1.Security.Editable = COMPONENT_SCOPE.None;
                    // Same treatment for child 20044 of every 80.20039 element.
                    foreach (IObjectInstance tempObj in (IObjectInstanceArray)panel["80.20039()"])
                    {
                        tempObj.Children["20044"].Value = true;
                        tempObj.Children["20044"].Security.Editable = COMPONENT_SCOPE.None;
                    }
                    // A zero in 80.20204.20122 is raised to 1; non-zero values are kept.
                    if (((byte)panel["80.20204.20122"].Value) == 0)
                        panel["80.20204.20122"].Value = (Byte)1;
                }
                else
                {
                    // Only the Editable scope changes here; values forced while the flag was on
                    // stay set until someone edits them.
                    foreach (IObjectInstance tempObj in (IObjectInstanceArray)panel["80.20124()"])
                    {
                        tempObj.Children["20127"].Security.Editable = COMPONENT_SCOPE.View;
                    }
                    IObjectInstance tempObj1 = panel["80.20201.20504"];
                    tempObj1.Security.Editable = COMPONENT_SCOPE.View;

                    foreach (IObjectInstance tempObj in (IObjectInstanceArray)panel["80.20039()"])
                    {
                        tempObj.Children["20044"].Security.Editable = COMPONENT_SCOPE.View;
                    }
                }
            }
            // The flag is looked up by name on every call, so this block uses its current stored
            // value even when obj is some other object. The ID tests below cover the same fields
            // that the first block locks.
            IObjectInstance SIAFalseAlarmReduction = panel["Concord4Express.GlobalSecurity.SIAFalseAlarmReduction"];
            if ((Boolean) SIAFalseAlarmReduction.Value)
            {
                if (obj.FullObjectName == "Concord4Express.GlobalReporting.SwingerLimit")
                {
                    // SwingerLimit is held at 1 or above: 0 becomes 1, and any other byte is left
                    // alone.
                    if (((byte)obj.Value) == 0)
                        obj.Value = (Byte) 1;
                }
                // Matches any 20127 field under 80.20124, e.g. 80.20124(2).20127.
                if (obj.FullObjectID.StartsWith("80.20124") && obj.FullObjectID.EndsWith("20127"))
                {
                    obj.Value = true;
                }
                if (obj.FullObjectID == "80.20201.20504")
                {
                    obj.Value = true;
                }
                if (obj.FullObjectID.StartsWith("80.20039") && obj.FullObjectID.EndsWith("20044"))
                {
                    obj.Value = true;
                }
            }
        }

        /// <summary>
        /// Applies account-level visibility and edit rules in this order: the version field, the
        /// OEM or contacted-panel locks, hiding for revision 4.0, the SIA locks, and finally the
        /// nillable pattern on 80.20039(1).20040.
        /// </summary>
        public static void ValidateAccount(IPanelAccount panelAccount)
        {
            IObjectInstance oTemp = null;

            oTemp = panelAccount.Panel.PanelDetails["Concord4Express.PanelVersion"];
            // The panel version is never uploadable, whatever the OEM or contact state.
            oTemp.Security.Uploadable = COMPONENT_SCOPE.None;

            // For an OEM result other than supported or unknown, the listed downloader, dealer,
            // account and central station phone fields are hidden as well as locked. Names absent
            // from this panel are skipped.
            if (panelAccount.OemResult != OEM_RESULT.OemSupported && panelAccount.OemResult != OEM_RESULT.UnknownOem)
            {
                String[] findr = {"Concord4Express.DownloaderPhone",
                                  "Concord4Express.GlobalSecurity.DownloaderCode",
                                  "Concord4Express.GlobalSecurity.DealerCode",
                                  "Concord4Express.PartitionSecurity(0).AccountNumber",
                                  "Concord4Express.CSPhones(0).CSPhoneNumber",
                                  "Concord4Express.CSPhones(0).CSPhoneHighLevelReports",
                                  "Concord4Express.CSPhones(0).CSPhoneLowLevelReports",
                                  "Concord4Express.CSPhones(0).CSPhoneExceptionReports",
                                  "Concord4Express.CSPhones(0).CSPhoneOpenCloseReports",
                                  "Concord4Express.CSPhones(0).CSPhoneBackup",
                                  "Concord4Express.CSPhones(0).CSPhoneReportingFormat",
                                  "Concord4Express.CSPhones(0).CSPhoneCellularBackup",
                                  "Concord4Express.CSPhones(1).CSPhoneNumber",
                                  "Concord4Express.CSPhones(1).CSPhoneHighLevelReports",
                                  "Concord4Express.CSPhones(1).CSPhoneLowLevelReports",
                                  "Concord4Express.CSPhones(1).CSPhoneExceptionReports",
                                  "Concord4Express.CSPhones(1).CSPhoneOpenCloseReports",
                                  "Concord4Express.CSPhones(1).CSPhoneBackup",
                                  "Concord4Express.CSPhones(1).CSPhoneReportingFormat",
                                  "Concord4Express.CSPhones(1).CSPhoneCellularBackup",
                                  "Concord4Express.CSPhones(2).CSPhoneNumber",
                                  "Concord4Express.CSPhones(2).CSPhoneHighLevelReports",
                                  "Concord4Express.CSPhones(2).CSPhoneLowLevelReports",
                                  "Concord4Express.CSPhones(2).CSPhoneExceptionReports",
                                  "Concord4Express.CSPhones(2).CSPhoneOpenCloseReports",
                                  "Concord4Express.CSPhones(2).CSPhoneBackup",
                                  "Concord4Express.CSPhones(2).CSPhoneReportingFormat",
                                  "Concord4Express.CSPhones(2).CSPhoneCellularBackup"
                                 };

                for (int i = 0; i < findr.Length; i++)
                {
                    oTemp = panelAccount.Panel.PanelDetails[findr[i]];
                    if (oTemp != null)
                    {
                        oTemp.Security.Viewable = COMPONENT_SCOPE.None;
                        oTemp.Security.Editable = COMPONENT_SCOPE.None;
                    }
                }
            }
            else if (panelAccount.PanelContacted)
            {
                // For a supported or unknown OEM, a contacted panel keeps its downloader code,
                // dealer code and first account number visible but no longer editable. Panels not
                // contacted skip this step.
                String[] findr = {"Concord4Express.GlobalSecurity.DownloaderCode",
                                  "Concord4Express.GlobalSecurity.DealerCode",
                                  "Concord4Express.PartitionSecurity(0).AccountNumber"
                                 };

                for (int i = 0; i < findr.Length; i++)
                {
                    oTemp = panelAccount.Panel.PanelDetails[findr[i]];
                    if (oTemp != null)
                    {
                        oTemp.Security.Editable = COMPONENT_SCOPE.None;
                    }
                }
            }

            // This if and the next nest without braces. The property loop runs only when
            // ToString(2) of the parsed revision gives 4.0 and the panel has at least one
            // property.
            if (CommonValidation.VersionTryParse(panelAccount.Panel.Type.Revision).ToString(2) == "4.0")
            if (((ICollection)panelAccount.Panel.PanelDetails.Properties).Count > 0)
            {
                foreach (IObjectInstance tempObj in (IObjectInstanceArray)panelAccount.Panel.PanelDetails.Properties)
                {
                        // Every pattern below is eleven characters long, so IDs of ten characters
                        // or fewer could not match anyway. The patterns are substring tests:
                        // 80.20012(1).20013 and deeper children match, while 80.20012(10) does
                        // not, because the closing parenthesis must follow the 1. Each branch
                        // makes the same call, so the order of the else-if tests does not change
                        // the outcome.
                        if (tempObj.FullObjectID.Length > 10)
                        {
                            if (tempObj.FullObjectID.IndexOf("80.20012(1)", 0, tempObj.FullObjectID.Length) > (-1))
                            {
                                SetComponentScopeNone(tempObj);
                            }
                            else if (tempObj.FullObjectID.IndexOf("80.20027(1)", 0, tempObj.FullObjectID.Length) > (-1))
                            {
                                SetComponentScopeNone(tempObj);
                            }
                            else if (tempObj.FullObjectID.IndexOf("80.20030(1)", 0, tempObj.FullObjectID.Length) > (-1))
                            {
                                SetComponentScopeNone(tempObj);
                            }
                            else if (tempObj.FullObjectID.IndexOf("80.20039(1)", 0, tempObj.FullObjectID.Length) > (-1))
                            {
                                SetComponentScopeNone(tempObj);
                            }
                            else if (tempObj.FullObjectID.IndexOf("80.20078(1)", 0, tempObj.FullObjectID.Length) > (-1))
                            {
                                SetComponentScopeNone(tempObj);
                            }
                            else if (tempObj.FullObjectID.IndexOf("80.20092(1)", 0, tempObj.FullObjectID.Length) > (-1))
                            {
                                SetComponentScopeNone(tempObj);
                            }
                            else if (tempObj.FullObjectID.IndexOf("80.20098(1)", 0, tempObj.FullObjectID.Length) > (-1))
                            {
                                SetComponentScopeNone(tempObj);
                            }
                            else if (tempObj.FullObjectID.IndexOf("80.20102(1)", 0, tempObj.FullObjectID.Length) > (-1))
                            {
                                SetComponentScopeNone(tempObj);
                            }
                            else if (tempObj.FullObjectID.IndexOf("80.20124(1)", 0, tempObj.FullObjectID.Length) > (-1))
                            {
                                SetComponentScopeNone(tempObj);
                            }
                            else if (tempObj.FullObjectID.IndexOf("80.20190(1)", 0, tempObj.FullObjectID.Length) > (-1))
                            {
                                SetComponentScopeNone(tempObj);
                            }
                            else if (tempObj.FullObjectID.IndexOf("02.20318(1)", 0, tempObj.FullObjectID.Length) > (-1))
                            {
                                SetComponentScopeNone(tempObj);
                            }
                            else if (tempObj.FullObjectID.IndexOf("80.20219(1)", 0, tempObj.FullObjectID.Length) > (-1))
                            {
                                SetComponentScopeNone(tempObj);
                            }
                            else if (tempObj.FullObjectID.IndexOf("08.20313(1)", 0, tempObj.FullObjectID.Length) > (-1))
                            {
                                SetComponentScopeNone(tempObj);
                            }
                            else if (tempObj.FullObjectID.IndexOf("80.20098(1)", 0, tempObj.FullObjectID.Length) > (-1))
                            {
                                SetComponentScopeNone(tempObj);
                            }
                            else if (tempObj.FullObjectID.IndexOf("80.20013(1)", 0, tempObj.FullObjectID.Length) > (-1))
                            {
                                SetComponentScopeNone(tempObj);
                            }
                            else if (tempObj.FullObjectID.IndexOf("80.20014(1)", 0, tempObj.FullObjectID.Length) > (-1))
                            {
                                SetComponentScopeNone(tempObj);
                            }
                            else if (tempObj.FullObjectID.IndexOf("80.20207(0)", 0, tempObj.FullObjectID.Length) > (-1))
                            {
                                SetComponentScopeNone(tempObj);
                            }
                            else if (tempObj.FullObjectID.IndexOf("80.20207(1)", 0, tempObj.FullObjectID.Length) > (-1))
                            {
                                SetComponentScopeNone(tempObj);
                            }
                            else if (tempObj.FullObjectID.IndexOf("65.20314(1)", 0, tempObj.FullObjectID.Length) > (-1))
                            {
                                SetComponentScopeNone(tempObj);
                            }
                            else if (tempObj.FullObjectID.IndexOf("02.20317(1)", 0, tempObj.FullObjectID.Length) > (-1))
                            {
                                SetComponentScopeNone(tempObj);
                            }
                        }
                } // end foreach
            } // end if V4

            // Reapplies the SIA rule using the flag object itself, so the locks and forced values
            // match the stored flag as soon as the account is validated.
            oTemp = panelAccount.Panel.PanelDetails["Concord4Express.GlobalSecurity.SIAFalseAlarmReduction"];
            ValidateSIACompliance(oTemp, panelAccount.Panel.PanelDetails);

            // Lets the string pattern of 80.20039(1).20040 accept a nil value. The result of Clone
            // is assigned back before the change, and the cast requires the restriction to be an
            // IStringPattern.
            oTemp = panelAccount.Panel.PanelDetails["80.20039(1).20040"];
            if (oTemp != null)
            {
                oTemp.Restrictions = (IValueRestrictions)(oTemp.Restrictions.Clone()); 
                if (oTemp.Restrictions != null)
                {
                    ((IStringPattern)oTemp.Restrictions.Restriction).nillable = true;
                }
            }
        }

        /// <summary>
        /// Removes edit, view, download and upload access; Persistable is left as it was.
        /// </summary>
        private static void SetComponentScopeNone(IObjectInstance tempObj)
        {
            tempObj.Security.Editable = COMPONENT_SCOPE.None;
            tempObj.Security.Viewable = COMPONENT_SCOPE.None;
            tempObj.Security.Downloadable = COMPONENT_SCOPE.None;
            tempObj.Security.Uploadable = COMPONENT_SCOPE.None;
        }

        /// <summary>
        /// Hides fields according to panel contents and the user's rights. The content pass always
        /// runs; the rights pass runs afterwards, so its hiding of the three codes holds regardless
        /// of the first pass. A null panel is left untouched.
        /// </summary>
        public static void LimitPropertyAccess(IPanelInstance panelDetails, IUserRights oUserRights)
        {
            IObjectInstance oTemp = null;

            // do additional downloader cleansheeting here
            if (null == panelDetails)
                return;

            // Starts with the line fail delay of PartitionPhoneOptions entries 1 to 5; entry 0 is
            // not listed and stays visible.
            ArrayList panelObjects = new ArrayList();

            panelObjects.Add("Concord4Express.PartitionPhoneOptions(1).PartitionPhoneOptionsLineFailDelay"); // Xmit fail delay
            panelObjects.Add("Concord4Express.PartitionPhoneOptions(2).PartitionPhoneOptionsLineFailDelay");
            panelObjects.Add("Concord4Express.PartitionPhoneOptions(3).PartitionPhoneOptionsLineFailDelay");
            panelObjects.Add("Concord4Express.PartitionPhoneOptions(4).PartitionPhoneOptionsLineFailDelay");
            panelObjects.Add("Concord4Express.PartitionPhoneOptions(5).PartitionPhoneOptionsLineFailDelay");

            // get the snapcard type
            oTemp = panelDetails["Concord4Express.SnapCard.SnapCardType"];

            if (oTemp != null)
            {
                // Only a SnapCardType byte of exactly 8 adds SnapcardOutputOptions entries 2 and
                // 3. Any other type, or no SnapCard object, leaves the list at five names.
                if (((byte)oTemp.Value) == 8)  // output === don't show the duress options if its an output
                {
                    panelObjects.Add("Concord4Express.SnapCard.SnapcardOutputOptions(2)");
                    panelObjects.Add("Concord4Express.SnapCard.SnapcardOutputOptions(3)");
                }
            }

            // Each listed object that is found is hidden, locked and marked not persistable; names
            // missing from the panel are skipped.
            foreach (String st in panelObjects)
            {
                oTemp = panelDetails[st];
                if (oTemp != null)
                {
                    oTemp.Security.Viewable = COMPONENT_SCOPE.None;
                    oTemp.Security.Editable = COMPONENT_SCOPE.None;
                    oTemp.Security.Persistable = COMPONENT_SCOPE.None;
                }
            }

            // The following rules are based on user rights and take precedence over any other rule.
            foreach (IUserRight iRight in oUserRights)
            {
                // A right with ID 71 reuses the list for the downloader, installer and dealer
                // codes, hiding and locking them; Persistable is not touched here. Several such
                // rights only repeat the same settings.
                if (iRight.ID == 71)
                {
                    panelObjects.Clear();
                    panelObjects.Add("Concord4Express.GlobalSecurity.DownloaderCode");
                    panelObjects.Add("Concord4Express.GlobalSecurity.InstallerCode");
                    panelObjects.Add("Concord4Express.GlobalSecurity.DealerCode");

                    for (int i = 0; i < panelObjects.Count; i++)
                    {
                        oTemp = panelDetails[(string)panelObjects[i]];
                        if (oTemp != null)
                        {
                            oTemp.Security.Viewable = COMPONENT_SCOPE.None;
                            oTemp.Security.Editable = COMPONENT_SCOPE.None;
                        }
                    }
                }


            }
        }

        /// <summary>
        /// Shows a modal box with an OK button and a hand icon. The caption is the
        /// VALIDATION_INVALIDVALUE resource, and the text is the message the caller has already
        /// formatted.
        /// </summary>
        private static void ShowErrorMessage(String text)
        {
            MessageBox.Show(text, ResourceStrings.LoadString("VALIDATION_INVALIDVALUE"), MessageBoxButtons.OK, MessageBoxIcon.Hand);
        }

        /// <summary>
        /// Rejects obj when its string value equals any regular user code other than itself. The
        /// count comes from the RegularCodes() array; when that object is missing or is not an
        /// array, the count is 0 and the result is true.
        /// </summary>
        private static bool IsUniqueFromUserCodes(IObjectInstance obj, IPanelInstance panel, bool showErrors)
        {
            int ci = 0;
            
            IObjectInstance oTemp = panel["Concord4Express.RegularCodes()"];
            if (oTemp != null)
            {
                if (oTemp.IsArray)
                    ci = oTemp.ObjectCount;
            }

            for (int i = 0 ; i < ci ; i++) // for each user code
            {
                // Objects named Code are reported by their parent's name, so the message names the
                // owning entry.
                String source = obj.Name;
                if (obj.Name == "Code")
                    source = obj.Parent.Name;
                
                String usercodename = "Concord4Express.RegularCodes().UserCodeCode";
                // Builds the indexed name; for example, i = 2 gives
                // ...RegularCodes(2).UserCodeCode. The template has one (), so Replace changes
                // only that.
                oTemp = panel[usercodename.Replace("()", "(" + i.ToString() + ")")];

                // Comparing FullObjectID skips obj itself when it is a user code; the message
                // names the clashing user code by its parent.
                if (((obj.FullObjectID != oTemp.FullObjectID) &&   CommonValidation.StringValuesEqual(obj,oTemp)))
                {
                    if (showErrors)
                        ShowErrorMessage(String.Format(ResourceStrings.LoadString("CANNOT_SAME"), source, oTemp.Parent.Name));
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Compares obj with the seven master-type codes, skipping itself, and then with every user
        /// code through IsUniqueFromUserCodes. The first clash returns false, so at most one
        /// message is shown.
        /// </summary>
        private static bool IsCodeValid(IObjectInstance obj, IPanelInstance panel, bool showErrors)
        {
            String[] findr = {"Concord4Express.GlobalSecurity.InstallerCode",
                               "Concord4Express.GlobalSecurity.DealerCode",
                               "Concord4Express.PartitionSecurity(0).DuressCode",
                               "Concord4Express.PartitionSecurity(1).DuressCode",
                               "Concord4Express.SystemMasterCode.SecurityCodeCode",
                               "Concord4Express.PartitionMasterCodes(0).PartitionCodeCode",
                               "Concord4Express.PartitionMasterCodes(1).PartitionCodeCode"};

            for (int i = 0; i < findr.Length; i++)
            {
                String source = obj.Name;
                String target = String.Empty;
                if (obj.Name == "Code")
                    source = obj.Parent.Name;

                // There is no null check on this lookup, so all seven names must exist in the
                // panel.
                IObjectInstance oTemp = panel[findr[i]];
                if (oTemp.Name == "Code")
                    target = oTemp.Parent.Name;
                else
                    target = oTemp.Name;

                // if both strings are partitionmastercodes     (duplicate first code item)
                // or if both strings are PartitionSecurity     (duplicate property in multiple items)   then don't check

                if ((obj.FullObjectName.IndexOf("PartitionMasterCodes") < 0) || (oTemp.FullObjectName.IndexOf("PartitionMasterCodes")<0))
                {
                    // A pair is skipped only when both names contain the same marker. So
                    // PartitionMasterCodes(0) against (1), or the two partitions' DuressCode, may
                    // hold equal values, while InstallerCode equal to DealerCode or to either
                    // duress code is refused with CANNOT_SAME_AS.
                    if ((obj.FullObjectName.IndexOf("PartitionSecurity(") < 0) || (oTemp.FullObjectName.IndexOf("PartitionSecurity(") < 0))
                    {
                        if (((obj.FullObjectID != oTemp.FullObjectID) && CommonValidation.StringValuesEqual(obj, oTemp)))
                        {
                            if (showErrors)
                                ShowErrorMessage( String.Format(ResourceStrings.LoadString("CANNOT_SAME_AS"),source, target));
                            return false;
                        }
                    }
                }
            }
            return IsUniqueFromUserCodes(obj, panel, showErrors);
        }

        /// <summary>
        /// Used for a user code and, through Validate, for that user's partition assignment flags.
        /// There is no self-skip against the seven master-type codes, because the routed object is
        /// a RegularCodes entry and never one of those names. The second loop repeats the scan of
        /// IsUniqueFromUserCodes.
        /// </summary>
        private static bool IsRegularUserCodeValid(IObjectInstance obj, IPanelInstance panel, bool showErrors)
        {
            // Check for the following conditions:
            //      (1) That all user codes are unique
            //      (2) That no master codes are the same
           
            String[] findr = {"Concord4Express.GlobalSecurity.InstallerCode",
                               "Concord4Express.GlobalSecurity.DealerCode",
                               "Concord4Express.PartitionSecurity(0).DuressCode",
                               "Concord4Express.PartitionSecurity(1).DuressCode",
                               "Concord4Express.SystemMasterCode.SecurityCodeCode",
                               "Concord4Express.PartitionMasterCodes(0).PartitionCodeCode",
                               "Concord4Express.PartitionMasterCodes(1).PartitionCodeCode"};

            for (int i = 0; i < findr.Length; i++)
            {
                String source = obj.Name;
                String target = String.Empty;
                if (obj.Name == "Code")
                    source = obj.Parent.Name;

                IObjectInstance oTemp = panel[findr[i]];
                if (oTemp.Name == "Code")
                    target = oTemp.Parent.Name;
                else
                    target = oTemp.Name;

                // A user code equal to any master-type code fails with CANNOT_SAME_AS, naming both
                // fields.
                if (CommonValidation.StringValuesEqual(obj, oTemp))
                {
                    if (showErrors)
                        ShowErrorMessage( String.Format(ResourceStrings.LoadString("CANNOT_SAME_AS"),source, target));
                    return false;
                }            
            }

            // Check to see that no codes are equal
            int ci = 0;

            IObjectInstance oTemp1 = panel["Concord4Express.RegularCodes()"];
            if (oTemp1 != null)
            {
                if (oTemp1.IsArray)
                    ci = oTemp1.ObjectCount;
            }

            // Same walk as IsUniqueFromUserCodes: a missing or non-array RegularCodes() gives zero
            // iterations, and obj itself is skipped by FullObjectID.
            for (int i = 0; i < ci; i++) // for each user code
            {
                String source = obj.Name;
                if (obj.Name == "Code")
                    source = obj.Parent.Name;

                String usercodename = "Concord4Express.RegularCodes().UserCodeCode";
                oTemp1 = panel[usercodename.Replace("()", "(" + i.ToString() + ")")];

                if (((obj.FullObjectID != oTemp1.FullObjectID) && CommonValidation.StringValuesEqual(obj, oTemp1)))
                {
                    if (showErrors)
                        ShowErrorMessage(String.Format(ResourceStrings.LoadString("CANNOT_SAME"), source, oTemp1.Parent.Name));
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Requires every other BusDevID to differ from obj's, skipping obj itself by FullObjectID.
        /// The third argument, true, selects the same StringValuesEqual overload that the sensor
        /// check uses. The message names both devices by their parent entries.
        /// </summary>
        private static bool IsBusDeviceValid(IObjectInstance obj, IPanelInstance panel, bool showErrors)
        {
            // Check to see that no device IDs are equal
            int ci = 0;

            IObjectInstance oTemp1 = panel["Concord4Express.BusDevices()"];
            if (oTemp1 != null)
            {
                if (oTemp1.IsArray)
                    ci = oTemp1.ObjectCount;
            }

            for (int i = 0; i < ci; i++) // for each bus device
            {
                String usercodename = "Concord4Express.BusDevices().BusDevID";
                oTemp1 = panel[usercodename.Replace("()", "(" + i.ToString() + ")")];

                if (((obj.FullObjectID != oTemp1.FullObjectID) && CommonValidation.StringValuesEqual(obj, oTemp1,true)))
                {
                    if (showErrors)
                        ShowErrorMessage(String.Format(ResourceStrings.LoadString("CANNOT_SAME_AS"), obj.Parent.Name, oTemp1.Parent.Name));
                    return false;
                }
            }
            return true;
        }
        /// <summary>
        /// Same duplicate scan as IsBusDeviceValid, run over Sensors().SensorID.
        /// </summary>
        private static bool IsSensorValid(IObjectInstance obj, IPanelInstance panel, bool showErrors)
        {
            // Check to see that no sensor IDs are equal
            int ci = 0;

            IObjectInstance oTemp1 = panel["Concord4Express.Sensors()"];
            if (oTemp1 != null)
            {
                if (oTemp1.IsArray)
                    ci = oTemp1.ObjectCount;
            }

            for (int i = 0; i < ci; i++) 
            {
                String usercodename = "Concord4Express.Sensors().SensorID";
                oTemp1 = panel[usercodename.Replace("()", "(" + i.ToString() + ")")];

                if (((obj.FullObjectID != oTemp1.FullObjectID) && CommonValidation.StringValuesEqual(obj, oTemp1, true)))
                {
                    if (showErrors)
                        ShowErrorMessage(String.Format(ResourceStrings.LoadString("CANNOT_SAME_AS"), obj.Parent.Name, oTemp1.Parent.Name));
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// A schedule may be set for only one partition. The edited flag is compared with the same
        /// schedule's flag in every other partition's assignment entry, and the edit is rejected if
        /// both are true.
        /// </summary>
        private static bool IsScheduleAssignmentValid(IObjectInstance obj, IPanelInstance panel, bool showErrors)
        {
            // Check to see that no schedules are assigned to different partitions at the same
            // time
            String partitionAssignmentNames = obj.FullObjectName;
            // Parsing relies on the first '(' in the name opening the partition index and the
            // first ')' closing it. For
            // ...PartitionScheduleAssignments(1).SchedAssignUsesSchedule(3), schedAssignmentNames
            // becomes ...PartitionScheduleAssignments() and iPartitionBeingChecked becomes 1.
            int ci = partitionAssignmentNames.IndexOf("(");
            String schedAssignmentNames = obj.FullObjectName.Substring(0,ci) + "()";

            // Count each schedule assignment
            int ci1 = 0;
            IObjectInstance oTemp1 = panel[schedAssignmentNames];
            if (oTemp1 != null)
            {
                if (oTemp1.IsArray)
                    ci1 = oTemp1.ObjectCount;
            }
            int ci2 = obj.FullObjectName.IndexOf(")");
            // Convert.ToInt32 throws if the text between those parentheses is not a number.
            int iPartitionBeingChecked = Convert.ToInt32(obj.FullObjectName.Substring(ci + 1, ci2-ci-1));

            for (int i = 0; i < ci1; i++)
            {
                // Only other partitions are compared, so a partition's own flags never clash with
                // the edit.
                if (i != iPartitionBeingChecked)
                {
                    // ci3 and ci4 locate the schedule index's parentheses relative to the text
                    // after the partition's ')'. In the example that text is
                    // .SchedAssignUsesSchedule(3), giving ci3 = 24 and ci4 = 26.
                    int ci3 = obj.FullObjectName.Substring(ci2 + 1).IndexOf("(");
                    int ci4 = obj.FullObjectName.Substring(ci2+1).IndexOf(")");

                    // For i = 0 this yields
                    // ...PartitionScheduleAssignments(0).SchedAssignUsesSchedule(), the other
                    // partition's flag array, whose count bounds j.
                    schedAssignmentNames = obj.FullObjectName.Substring(0, ci+1) + i.ToString() + obj.FullObjectName.Substring(ci2, ci3 + 1 + 1) + ")";

                    int ci5 = 0;
                    oTemp1 = panel[schedAssignmentNames];
                    if (oTemp1 != null)
                    {
                        if (oTemp1.IsArray)
                            ci5 = oTemp1.ObjectCount;
                    }

                    for (int j = 0; j < ci5; j++)
                    {
                        // Rebuilds the flag name for index j, e.g.
                        // ...PartitionScheduleAssignments(0).SchedAssignUsesSchedule(3) for j = 3.
                        // Any text after the schedule index's ')' is kept.
                        schedAssignmentNames = obj.FullObjectName.Substring(0,ci+1) + i.ToString() + obj.FullObjectName.Substring(ci2,ci3+1+1);
                        schedAssignmentNames = schedAssignmentNames + j.ToString() + obj.FullObjectName.Substring(ci2 + 1 + ci4);

                        oTemp1 = panel[schedAssignmentNames];

                        // Only a j equal to obj's own schedule index passes (the Substring gives 3
                        // in the example), so a flag clashes only with the same schedule in
                        // another partition. The message names oTemp1's grandparent.
                        if (oTemp1 != null && obj.FullObjectID != oTemp1.FullObjectID && j.ToString() == obj.FullObjectName.Substring(ci2 + 2 + ci3, ci4 - ci3 - 1) && CommonValidation.BoolValuesTrue(obj, oTemp1))
                        {
                            if (showErrors)
                                ShowErrorMessage(String.Format(ResourceStrings.LoadString("PARTITION_ASSIGNMENT"), obj.Name.Trim(), oTemp1.Parent.Parent.Name));
                            return false;
                        }
                    }
                }
            }
            // No other partition's entry for this schedule passed the clash test.
            return true;       
        }
    }
}
