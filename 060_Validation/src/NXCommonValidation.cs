using System;
using System.Collections.Generic;
using System.Collections;

using System.Windows.Forms;

namespace Validation
{
    public class NXCommonValidation
    {
        private NXCommonValidation()
        {
        }

        // showErrors is false when called from UICore's bulk device validation (from Config | Validate menu command or Config | Import command),
        // so no errors and corresponding message box are displayed for each change.
        /// <summary>
        /// Validate that user access code and duress code have same length and user access code and program code are not the same. 
        /// </summary>
        public static bool Validate(PanelDefinition.IObjectInstance obj, PanelDefinition.IPanelInstance panel, bool showErrors)
        {
            PanelDefinition.IObjectInstance objTest;

            // Changing the user code length adjusts the codes and revalidates the first user code.
            if (obj.FullObjectName == panel.FullObjectName + ".C_UserCodeRequirements.Usercodereq_Numberdigits")
            {
                // The codes are adjusted first, so the first user code is checked against the new
                // length and not the old one.
                ProcessCodeLengthChange(obj, panel);
                objTest = panel[panel.FullObjectName + ".C_UserCodes(0).Usercode"];
                // A first user code that still fails after the adjustment is cleared instead of
                // rejecting the length change.
                if (!IsCodeValid(objTest, panel, true))
                {
                    // The result of this block is not returned, so the checks below still run for
                    // this object.
                    objTest.Value = null;
                }
            }

            // Access user code must not be allowed to be the same as the program code or the duress code.  
            if (obj.FullObjectName == panel.FullObjectName + ".C_ProgramCodeRequirements.Programcode_" ||
                    obj.FullObjectName == panel.FullObjectName + ".C_DuressCodeRequirements.DuressCode")
            {
                // A program or duress code passes through the same checks as a user code, so it
                // must not repeat any user code, the other of the two, or break the length rule.
                return IsCodeValid(obj, panel, showErrors);
            }

            // Access user code must not be allowed to be the same as any other user access code.
            if (obj.Parent != null && obj.Parent.FullObjectName.StartsWith(panel.FullObjectName + ".C_UserCodes(") &&
                obj.FullObjectName.StartsWith(panel.FullObjectName + ".C_UserCodes(") &&
                obj.FullObjectName.EndsWith(").Usercode"))
            {
                return IsCodeValid(obj, panel, showErrors);
            }
            // Partition 1 entry and exit timers must not be zero
            if (obj.FullObjectName == panel.FullObjectName + ".C_Partition1Features.Partition1_Timers.Partition_Timers_EntryTime1" ||
                            obj.FullObjectName == panel.FullObjectName + ".C_Partition1Features.Partition1_Timers.Partition_Timers_EntryTime2" ||
                            obj.FullObjectName == panel.FullObjectName + ".C_Partition1Features.Partition1_Timers.Partition_Timers_ExitTime1" ||
                            obj.FullObjectName == panel.FullObjectName + ".C_Partition1Features.Partition1_Timers.Partition_Timers_ExitTime2")
            {
                // These timers fail silently, with no message even when showErrors is true.
                if (Convert.ToByte(obj.Value) == 0)
                {
                    return false;
                }
            }

            //Download access code must be 8 digits
            if (obj.FullObjectName == panel.FullObjectName + ".C_DownloadControl.Download_AccesscodedownloadAccessCode")
            {
                if (obj.Value.ToString().Length != 8)
                {
                    if (showErrors)
                    {
                        ShowErrorMessage(string.Format(EDUIRes.ResourceStrings.LoadString("SHOULD_BE_DIGITS"), obj.Parent.Name, "8"));
                    }
                    return false;
                }
            }

            //Phone Number must not be greater than 20
            if ( (obj.FullObjectName == panel.FullObjectName + ".C_CentralStation_PhoneNumber1.Phone"))
           {
               // A number longer than 20 characters is rejected without any message.
               if (obj.Value.ToString().Length > 20)
                  return false;
            }

            //Zone pointer 1-8 must be at a zone that is present
            if (obj.FullObjectID.EndsWith(").222.1193.1314"))
            {
                if (!IsStartingZoneValid(obj, panel, showErrors))
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Makes the account fields read-only once the panel has been contacted.
        /// </summary>
        public static void ValidateAccount(EDUIWorkflowInterfaces.IPanelAccount panelAccount)
        {
            if (panelAccount.PanelContacted)
            {
                List<String> otherAccounts = new List<String>();
                // These account fields are found by object ID under the panel type; a path missing
                // from this panel is skipped.
                otherAccounts.Add(panelAccount.Panel.Type.ID.ToString() + ".1000.1020");
                otherAccounts.Add(panelAccount.Panel.Type.ID.ToString() + ".2120.2130");

                foreach (string sAccount in otherAccounts)
                {
                    PanelDefinition.IObjectInstance objCheck = panelAccount.Panel.PanelDetails[sAccount];
                    if (objCheck != null)
                    {
                        // Only editing is blocked here, so the fields stay visible.
                        objCheck.Security.Editable = PanelDefinition.COMPONENT_SCOPE.None;
                    }
                }
            }
        }


        /// <summary>
        /// Limits the property access based on user rights
        /// </summary>
        public static void LimitPropertyAccess(PanelDefinition.IPanelInstance panelDetails, EDUIWorkflowInterfaces.IUserRights oUserRights)
        {
            PanelDefinition.IObjectInstance propuc;
            if (panelDetails == null)
            {
                return;
            }

            //Hides the program code and the download access code for user right 71
            ArrayList protectedprop = new ArrayList();
            foreach (EDUIWorkflowInterfaces.IUserRight oRight in oUserRights)
            {
                // Holding right 71 hides and locks both codes, even though the right is described
                // as allowing them to be viewed or modified.
                if (oRight.ID == 71) //Right to view or modify access code or program code
                {
                    // Clearing the list first keeps the paths from repeating when right 71 appears
                    // more than once.
                    protectedprop.Clear();
                    protectedprop.Add(panelDetails.Root.ObjectName + ".C_ProgramCodeRequirements.Programcode_");
                    protectedprop.Add(panelDetails.Root.ObjectName + ".C_DownloadControl.Download_AccesscodedownloadAccessCode");

                    for (int j = 0; j < protectedprop.Count; j++)
                    {
                        propuc = panelDetails[(string)protectedprop[j]];
                        if (propuc != null)
                        {
                            propuc.Security.Viewable = PanelDefinition.COMPONENT_SCOPE.None;
                            propuc.Security.Editable = PanelDefinition.COMPONENT_SCOPE.None;
                        }
                    }
                }
            }


        }

        /// <summary>
        /// Procedure that process the peripheral rules when the user code length has been changed.
        /// </summary>
        /// <param name="obj">The obj.</param>
        /// <param name="panel">The panel.</param>
        public static void ProcessCodeLengthChange(PanelDefinition.IObjectInstance obj, PanelDefinition.IPanelInstance panel)
        {
            PanelDefinition.IObjectInstance s;

            //Panel is being edited.  See if this change is allowed  
            if ((obj.Value != null) && (obj.SavedValue != null) && ((byte)obj.Value == (byte)obj.SavedValue) && (AllCodeLengthsValid((byte)obj.Value, panel)))
            {
                //Allow
                return;
            }

            // The user must agree before existing codes are changed; answering No restores the
            // saved length and leaves every code as it was.
            if ((MessageBox.Show(System.Windows.Forms.Form.ActiveForm, EDUIRes.ResourceStrings.LoadString("EXISTINGCODE_MODIFICATION"), Application.ProductName, MessageBoxButtons.YesNo,
            MessageBoxIcon.Question) == DialogResult.Yes))
            {
                // Setting 0 selects 4-digit codes. A 6-digit numeric code keeps its first four
                // digits, so 123456 becomes 1234; codes of other lengths stay unchanged.
                if (obj.Value.ToString() == "0")
                {
                    //Shorten a six digit first user code to four digits
                    s = panel[panel.FullObjectName + ".C_UserCodes(0).Usercode"];
                    if (CommonValidation.IsNumeric(s.Value))
                    {
                        if ((s.Value.ToString().Length == 6))
                            s.Value = s.Value.ToString().Substring(0, 4);
                    }
                    
                    // Only the first user code is kept; all other user codes are cleared because
                    // they cannot be shortened or extended reliably.
                    PanelDefinition.IObjectInstance objTmp = panel[panel.FullObjectName + ".C_UserCodes()"];
                    if (objTmp != null)
                    {
                        for (int i = 1; i < objTmp.ObjectCount; i++)
                        {
                            s = panel[panel.FullObjectName + ".C_UserCodes(" + i.ToString() + ").Usercode"];
                            s.Value = null;
                        }
                    }

                    //Shorten a six digit program code to four digits
                    s = panel[panel.FullObjectName + ".C_ProgramCodeRequirements.Programcode_"];
                    if (CommonValidation.IsNumeric(s.Value))
                    {
                        if ((s.Value.ToString().Length == 6))
                            s.Value = s.Value.ToString().Substring(0, 4);
                    }

                    //Shorten a six digit duress code to four digits
                    s = panel[panel.FullObjectName + ".C_DuressCodeRequirements.DuressCode"];
                    if (CommonValidation.IsNumeric(s.Value))
                    {
                        if ((s.Value.ToString().Length == 6))
                            s.Value = s.Value.ToString().Substring(0, 4);
                    }
                }
                else
                {
                    // Setting 1 selects 6-digit codes. Any other nonzero value changes no codes
                    // here, yet the length checks still require 6 digits for it.
                    if (obj.Value.ToString() == "1")
                    {
                        //Set the first user code to a six digit code
                        s = panel[panel.FullObjectName + ".C_UserCodes(0).Usercode"];
                        if (s != null)
                        {
                            // The first user code is replaced outright rather than extended,
                            // unlike the program and duress codes.
                            s.Value = "123456";
                        }

                        //Clear user codes if there are any
                        PanelDefinition.IObjectInstance objTmp = panel[panel.FullObjectName + ".C_UserCodes()"];
                        if (objTmp != null)
                        {
                            for (int i = 1; i < objTmp.ObjectCount; i++)
                            {
                                s = panel[panel.FullObjectName + ".C_UserCodes(" + i.ToString() + ").Usercode"];
                                s.Value = null;
                            }
                        }

                        //Extend a four digit program code to six digits
                        s = panel[panel.FullObjectName + ".C_ProgramCodeRequirements.Programcode_"];
                        if (CommonValidation.IsNumeric(s.Value))
                        {
                            if ((s.Value.ToString().Length == 4))
                                s.Value = s.Value.ToString() + "00"; //pad the value
                        }
                        //Extend a four digit duress code to six digits
                        s = panel[panel.FullObjectName + ".C_DuressCodeRequirements.DuressCode"];
                        if (CommonValidation.IsNumeric(s.Value))
                        {
                            if ((s.Value.ToString().Length == 4))
                                s.Value = s.Value.ToString() + "00"; //pad the value
                        }
                    }
                }
            }
            else
            {
                //Cancel the change
                obj.Value = obj.SavedValue;
            }
        }

        /// <summary>
        /// Method that checks the length of all user codes in the user matrix.
        /// </summary>
        /// <param name="codeLength">The desired code length.</param>
        /// <param name="panel">The panel.</param>
        private static bool AllCodeLengthsValid(int codeLength, PanelDefinition.IPanelInstance panel)
        {
            PanelDefinition.IObjectInstance s = null;
            PanelDefinition.IObjectInstance objTmp = panel[panel.FullObjectName + ".C_UserCodes()"];
            if (objTmp != null)
            {
                for (int i = 0; i < objTmp.ObjectCount; i++)
                {
                    s = panel[panel.FullObjectName + ".C_UserCodes(" + i.ToString() + ").Usercode"];
                    if (s != null && (s.Value != null))
                    {
                        // Empty strings are skipped, so an unassigned user code never fails the
                        // length check. Setting 0 means 4 digits, any other value means 6.
                        if ((s.Value.ToString().Length != (codeLength == 0 ? 4 : 6)) && (s.Value.ToString().Length > 0))
                        {
                            return false;
                        }
                    }
                }
            }
            //Ensure that the program code is four or six digits according to the code length
            s = panel[panel.FullObjectName + ".C_ProgramCodeRequirements.Programcode_"];
            if (CommonValidation.IsNumeric(s.Value))
            {
                if (s.Value.ToString().Length != (codeLength == 0 ? 4 : 6))
                {
                    return false;
                }
            }

            //Ensure that the duress code is four or six digits according to the code length
            s = panel[panel.FullObjectName + ".C_DuressCodeRequirements.DuressCode"];
            if (CommonValidation.IsNumeric(s.Value))
            {
                if (s.Value.ToString().Length != (codeLength == 0 ? 4 : 6))
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Checks that the code has the length given by the user code length setting.
        /// </summary>
        public static bool IsCodeLengthValid(PanelDefinition.IObjectInstance obj, PanelDefinition.IPanelInstance panel)
        {
            //Check if user codes matches the account lenght
            PanelDefinition.IObjectInstance s = panel[panel.FullObjectName + ".C_UserCodeRequirements.Usercodereq_Numberdigits"];
            // An empty code passes, so clearing a code is always allowed by this check.
            if ((obj.Value == null) || (obj.Value.ToString().Length == 0))
            {
                return true;
            }

            //Ensure that the code matches the code length setting
            if (CommonValidation.IsNumeric(s.Value))
            {
                int codeLength = Convert.ToInt32(s.Value);
                if (codeLength == 0)
                {
                    codeLength = 4;
                }
                else
                {
                    codeLength = 6;
                }
                if (obj.Value.ToString().Length != codeLength)
                {
                    return false;
                }
            }
            return true;
        }

        private static bool IsUserCodeValid(PanelDefinition.IObjectInstance obj, PanelDefinition.IPanelInstance panel, bool showErrors)
        {
            // The search for an equal code runs across all user codes, so one duplicate is enough
            // to make both entries invalid.
            PanelDefinition.IObjectInstance s = CommonValidation.FindEqualObjectInstance(obj, panel.FullObjectName + ".C_UserCodes()", panel.FullObjectName + ".C_UserCodes().Usercode", panel);
            if (s != null)
            {
                if (showErrors)
                {
                    ShowErrorMessage(string.Format(EDUIRes.ResourceStrings.LoadString("CANNOT_SAME_AS"), obj.Parent.Name, s.Parent.Name));
                }
                return false;
            }

            return true;
        }

        /// <summary>
        /// Determines whether [is code valid] [the specified obj].
        /// </summary>
        /// <param name="obj">The obj.</param>
        /// <param name="panel">The panel.</param>
        /// <param name="showErrors">if set to <c>true</c> [show errors].</param>
        public static bool IsCodeValid(PanelDefinition.IObjectInstance obj, PanelDefinition.IPanelInstance panel, bool showErrors)
        {
            PanelDefinition.IObjectInstance s;

            // The program and duress codes are compared with the value; the comparison skips the
            // object itself, because one of these two may be the object being validated.
            string[] compareField = new string[2] { panel.FullObjectName + ".C_ProgramCodeRequirements.Programcode_", panel.FullObjectName + ".C_DuressCodeRequirements.DuressCode"};
            // The checks stop at the first failure, so at most one error message is shown per
            // call.
            if (!IsUserCodeValid(obj, panel, showErrors))
            {
                return false; 
            }
            for (int i = 0; i < compareField.Length; i++)
            {
                s = panel[compareField[i]];
                if ((obj.FullObjectID != s.FullObjectID) && (CommonValidation.ObjectValuesEqual(obj, s)))
                {
                    if (showErrors)
                    {
                        ShowErrorMessage(string.Format(EDUIRes.ResourceStrings.LoadString("CANNOT_SAME_AS"), obj.FullName, s.FullName));
                    }
                    return false;
                }
            }

            if (!IsCodeLengthValid(obj, panel))
            {
                if (showErrors)
                {
                    ShowErrorMessage(EDUIRes.ResourceStrings.LoadString("CODE_LENGTH_NOT_VALID"));
                }
                return false;
            }
            return true;
        }

        public static bool IsStartingZoneValid(PanelDefinition.IObjectInstance obj, PanelDefinition.IPanelInstance panel, bool showErrors)
        {
            if (obj.FullObjectID.EndsWith(").222.1193.1314"))
            {
                // Each setting step covers 8 zones, so the window starts at value*8+1, for example
                // 0 gives zone 1 and 2 gives zone 17.
                int zoneNumber = Convert.ToInt32(obj.Value) * 8 + 1;
                PanelDefinition.IPanelInstance panelModel = panel.Root as PanelDefinition.IPanelInstance;

                // Get the zone array of the panel
                PanelDefinition.IObjectInstance objArray = panelModel[panelModel.FullObjectID + ".20270()"];

                // The zone array must reach 47 zones past the starting zone, so a start of 17
                // needs at least 64 entries; with no zone array the value passes.
                if (objArray != null && objArray.IsArray && objArray.ObjectCount < zoneNumber + 47)
                {
                    if (showErrors)
                    {
                        ShowErrorMessage(string.Format("Invalid value for '{0}'.  {1} has only {2} zones.", obj.Name, panelModel.Name, objArray.ObjectCount));
                    }
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Convenience method for displaying a message box displayed when validation fails.
        /// </summary>
        /// <param name="text"></param>
        private static void ShowErrorMessage(string text)
        {
            MessageBox.Show(text, EDUIRes.ResourceStrings.LoadString("VALIDATION_INVALIDVALUE"), MessageBoxButtons.OK, MessageBoxIcon.Hand);
        }
    }
}
