/*
 * Checks edits to Concord4 panel settings and sets which panel settings can be viewed, edited or
 * stored. Validate routes each changed object by its full name to one check: special codes,
 * regular user codes, bus device IDs, sensor IDs, sensor groups or schedule assignments. A failed
 * check returns false, and shows a message box only when showErrors is set. ValidateSIACompliance
 * forces related reporting settings while SIAFalseAlarmReduction is on, and both Validate and
 * ValidateAccount call it. ValidateAccount and LimitPropertyAccess change security scopes from the
 * OEM result, firmware version, snapcard type and user rights. The class keeps no state between
 * calls.
 */
#pragma warning disable 1591

using System;
using System.Collections;
using System.Collections.Generic;
using System.Windows.Forms;

using PanelDefinition;
using EDUIWorkflowInterfaces;
using EDUIRes;

namespace Validation
{
    class Concord4Validation
    {
        /// <summary>
        /// The private constructor stops instances from being created, so every member is reached
        /// statically.
        /// </summary>
        private Concord4Validation() { }

        /// <summary>
        /// The "70" returned here is the same prefix that starts the ID paths, such as
        /// "70.20124()", that this class looks up.
        /// </summary>
        public static string PanelTypeID
        {
            get { return "70"; }
        }

        /// <summary>
        /// Returns false as soon as one check fails; showErrors only controls whether a message box
        /// is shown. The order matters. The named special codes and the regular user code fields
        /// return from the switch. Bus devices, sensor IDs and schedule assignments return from
        /// their own branches. An object that matches none of these, or a sensor group value that
        /// passes, goes on to the SIA compliance step, which may rewrite values, and then returns
        /// true.
        /// </summary>
        public static bool Validate(IObjectInstance obj, IPanelInstance panel, bool showErrors)
        {
            // Matching is by exact full name. Each of the fifteen listed codes is checked against
            // the other special codes and then against every regular user code.
            switch (obj.FullObjectName)
            {
                // User Codes
                case "Concord4.GlobalSecurity.InstallerCode":
                case "Concord4.GlobalSecurity.DealerCode":
                case "Concord4.PartitionSecurity(0).DuressCode":
                case "Concord4.PartitionSecurity(1).DuressCode":
                case "Concord4.PartitionSecurity(2).DuressCode":
                case "Concord4.PartitionSecurity(3).DuressCode":
                case "Concord4.PartitionSecurity(4).DuressCode":
                case "Concord4.PartitionSecurity(5).DuressCode":
                case "Concord4.SystemMasterCode.SecurityCodeMaster":
                case "Concord4.PartitionMasterCodes(0).SecurityCodeCode":
                case "Concord4.PartitionMasterCodes(1).SecurityCodeCode":
                case "Concord4.PartitionMasterCodes(2).SecurityCodeCode":
                case "Concord4.PartitionMasterCodes(3).SecurityCodeCode":
                case "Concord4.PartitionMasterCodes(4).SecurityCodeCode":
                case "Concord4.PartitionMasterCodes(5).SecurityCodeCode":
                    return IsCodeValid(obj, panel, showErrors);

                default:
                    // Regular Codes
                    if (obj.Parent != null && obj.Parent.FullObjectName.StartsWith("Concord4.RegularCodes("))
                    {
                        if (obj.FullObjectName.StartsWith("Concord4.RegularCodes(") &&
                            obj.FullObjectName.EndsWith(").UserCodeCode"))
                        {
                            // The code field of a regular user code is checked against the special
                            // codes and the other regular codes.
                            return IsRegularUserCodeValid(obj, panel, showErrors);
                        }
                        else if (obj.FullObjectName.StartsWith("Concord4.RegularCodes(") &&
                                 (obj.FullObjectName.IndexOf("UserCodePartition.PartitionAssign(") > 0))
                        {
                            // A change to a partition assignment re-checks the code of the same
                            // user. For example,
                            // "Concord4.RegularCodes(3).UserCodePartition.PartitionAssign(2)" is
                            // cut before "UserCodePartition" to "Concord4.RegularCodes(3)." and
                            // becomes "Concord4.RegularCodes(3).UserCodeCode".
                            int icodepos = obj.FullObjectName.IndexOf("UserCodePartition.PartitionAssign(");
                            string sCodeObj = obj.FullObjectName.Substring(0, icodepos) + "UserCodeCode";

                            return IsRegularUserCodeValid(panel[sCodeObj], panel, showErrors);
                        }
                    }
                    // A regular-code child that is neither the code nor a partition assignment
                    // leaves the switch and continues to the checks below.
                    break;
            }

            // bus devices
            if (obj.Parent != null && obj.Parent.FullObjectName.StartsWith("Concord4.BusDevices(") &&
                obj.FullObjectName.StartsWith("Concord4.BusDevices(") && obj.FullObjectName.EndsWith(").BusDevID"))
            {
                // Only the BusDevID field of a BusDevices element is checked, for a duplicate ID
                // across all bus devices.
                return IsBusDeviceValid(obj, panel, showErrors);
            }

            // dealer sensors
            if (obj != null && obj.FullObjectName.StartsWith("Concord4.Sensors("))
            {
                if (obj.FullObjectName.EndsWith(").SensorID"))
                {
                    // A sensor ID is rejected if another sensor element already holds an equal
                    // value.
                    return IsSensorValid(obj, panel, showErrors);
                }
                else if (Convert.ToDouble(panel["Concord4.PanelVersion"].Value) < 4.7 && obj.FullObjectName.EndsWith(").SensorGroup"))
                {
                    // This runs only when PanelVersion converts to a number below 4.7. A sensor
                    // group above 42 is rejected unless it is exactly 255. For example, 42 and 255
                    // pass and 43 fails. The unboxing cast needs Value to hold a byte.
                    if ((byte)obj.Value > 42)
                    {
                        if ((byte)obj.Value != 255)
                        {
                            if (showErrors)
                            {
                                MessageBox.Show(EDUIRes.ResourceStrings.LoadString("VALIDATION_VALUE_NOT_VALID_FOR_REVISION"),
                                                EDUIRes.ResourceStrings.LoadString("VALIDATION_INVALIDVALUE"), 
                                                MessageBoxButtons.OK, MessageBoxIcon.Hand);
                            }
                            // The value is rejected whether or not the message was shown. A value
                            // that passes does not return here and goes on to the later checks.
                            return false;
                        }
                    }
                }
            }

            // schedules
            if (obj != null &&
                obj.FullObjectName.StartsWith("Concord4.PartitionScheduleAssignments(") &&
                obj.FullObjectName.IndexOf(").SchedAssignUsesSchedule(") >= 0)
            {
                // A flag under PartitionScheduleAssignments(X).SchedAssignUsesSchedule(Y) is
                // checked against slot Y of every other assignment X.
                return IsScheduleAssignmentValid(obj, panel, showErrors);
            }

            if (obj != null)
            {
                // Every object that reaches this point goes through the SIA rules, which may
                // overwrite its value or other panel values before true is returned.
                ValidateSIACompliance(obj, panel);
            }

            return true;
        }


        /// <summary>
        /// Has two parts. When obj is the SIAFalseAlarmReduction flag itself, an on value forces
        /// the related reporting values on and locks their editing to DB scope. An off value only
        /// gives editing back to USER_INSTALLER scope and leaves the values as they are. Then,
        /// whenever the panel's flag is on, obj is forced again if it is one of the enforced
        /// settings, so user edits to those settings are overwritten. obj must not be null.
        /// </summary>
        private static void ValidateSIACompliance(IObjectInstance obj, IPanelInstance panel)
        {
            IObjectInstance objUnidenOpenings = null;
            IObjectInstance objUnidenClosings = null;

            if (obj.FullObjectName == "Concord4.GlobalSecurity.SIAFalseAlarmReduction")
            {
                // need unidentified open/close reporting turned on if SIA FAR is on
                if ((bool)obj.Value)
                {
                    // want all partition open/close reporting turned on if SIA FAR is enabled
                    foreach (IObjectInstance partitionObject in (IObjectInstanceArray)panel["70.20124()"])
                    {
                        // Each element of the "70.20124()" array has its "20127" child set true
                        // and its editing locked to DB scope, so the user cannot clear it again.
                        partitionObject.Children["20127"].Value = true;
                        partitionObject.Children["20127"].Security.Editable = COMPONENT_SCOPE.DB;
                    }

                    // turn on unidentified opening reporting
                    objUnidenOpenings = panel["70.20201.20504"];
                    objUnidenOpenings.Value = true;
                    objUnidenOpenings.Security.Editable = COMPONENT_SCOPE.DB;

                    // Need at least 1 partition's opening reporting turned on if SIA FAR is on
                    foreach (IObjectInstance partitionObject in (IObjectInstanceArray)panel["70.20039()"])
                    {
                        partitionObject.Children["20044"].Value = true;
                        partitionObject.Children["20044"].Security.Editable = COMPONENT_SCOPE.DB;
                    }

                    objUnidenClosings = panel["70.20204.20122"];
                    // Only a zero value is raised to 1. Any other non-zero value the user chose is
                    // kept.
                    if ((byte)objUnidenClosings.Value == 0)
                    {
                        // If opening reporting is enabled and Unidentified closing is disabled, the panel will 
                        // generate a partition skew alarm whenever the panel is disarmed. The preset is to enable 
                        // Unidentified Closing which will clear the Partition Skew alarm. If closing reporting is 
                        // disabled for a specific partition then no skew alarm will be generated for the disarm.

                        // This is the behavior expected by SIA.
                        objUnidenClosings.Value = (byte)1;
                    }
                }
                else
                {
                    // Turning the flag off only unlocks editing. Values forced on earlier stay on
                    // until the user changes them.
                    foreach (IObjectInstance partitionObject in (IObjectInstanceArray)panel["70.20124()"])
                    {
                        partitionObject.Children["20127"].Security.Editable = COMPONENT_SCOPE.USER_INSTALLER;
                    }

                    objUnidenOpenings = panel["70.20201.20504"];
                    objUnidenOpenings.Security.Editable = COMPONENT_SCOPE.USER_INSTALLER;

                    foreach (IObjectInstance partitionObject in (IObjectInstanceArray)panel["70.20039()"])
                    {
                        partitionObject.Children["20044"].Security.Editable = COMPONENT_SCOPE.USER_INSTALLER;
                    }
                }
            }

            // NL requirement
            if ((bool)panel["Concord4.GlobalSecurity.SIAFalseAlarmReduction"].Value)
            {
                // swinger limit must not be zero
                if (obj.FullObjectName == "Concord4.GlobalReporting.SwingerLimit")
                {
                    // A swinger limit of 0 becomes 1. Any other value is left alone.
                    if ((byte)obj.Value == 0)
                    {
                        obj.Value = (byte)1;
                    }
                }

                // All partitions' open/close reports need to be sent since SIA FAR is on
                if (obj.FullObjectID.StartsWith("70.20124") && obj.FullObjectID.EndsWith("20127"))
                {
                    // Matching by ID prefix and suffix covers every element index, for example
                    // "70.20124(2).20127".
                    obj.Value = true;
                }

                // Unidentified Opening reports are being removed since SIA FAR is on, but the panel 
                // pass option still checks those options, so we need this report forced on.
                if (obj.FullObjectID == "70.20201.20504")
                {
                    obj.Value = true;
                }

                // All partitions' closing reports need to be sent since SIA FAR is on
                if (obj.FullObjectID.StartsWith("70.20039") && obj.FullObjectID.EndsWith("20044"))
                {
                    // As above, any "70.20039(n).20044" element is forced true while the flag is
                    // on.
                    obj.Value = true;
                }


            }
        }
        /// <summary>
        /// Prepares a whole account. It makes PanelVersion non-uploadable, hides or locks settings
        /// according to the OEM result, applies the SIA rules from the stored flag, and makes the
        /// restrictions of five string options nillable. For firmware below 4.8 it also locks
        /// settings that firmware lacks.
        /// </summary>
        public static void ValidateAccount(IPanelAccount panelAccount)
        {
            IObjectInstance obj = null;
            // The parsed revision is used only in the 4.8 comparison near the end.
            Version panelVersion = CommonValidation.VersionTryParse(panelAccount.Panel.Type.Revision);

            obj = panelAccount.Panel.PanelDetails["Concord4.PanelVersion"];
            // PanelVersion is limited to DB scope for upload, and its view and edit scopes are
            // left unchanged.
            obj.Security.Uploadable = COMPONENT_SCOPE.DB;

            // OEM doesn't want most of this but just needs the CID digit 4 of account info nillable
            if ((panelAccount.OemResult != OemResult.Allowed) && ((panelAccount.OemResult != OemResult.Mixed)))
            {
                // disable editing various CS phone numbers and settings not used by the new communication method
                string[] objNames = new string[] {
                    "Concord4.DownloaderPhone",
                    "Concord4.GlobalSecurity.DownloaderCode",
                    "Concord4.GlobalSecurity.DealerCode", 
                    "Concord4.PartitionSecurity(0).AccountNumber",
                    "70." // Reset All;                        
                    ,"Concord4.CSPhones(0).CSPhoneNumber", 
                    "Concord4.CSPhones(0).CSPhoneHighLevelReports",
                    "Concord4.CSPhones(0).CSPhoneLowLevelReports", 
                    "Concord4.CSPhones(0).CSPhoneExceptionReports", 
                    "Concord4.CSPhones(0).CSPhoneOpenCloseReports", 
                    "Concord4.CSPhones(0).CSPhoneBackup", 
                    "Concord4.CSPhones(0).CSPhoneReportingFormat", 
                    "Concord4.CSPhones(0).CSPhoneCellularBackup", 
                    "Concord4.CSPhones(1).CSPhoneNumber", 
                    "Concord4.CSPhones(1).CSPhoneHighLevelReports",
                    "Concord4.CSPhones(1).CSPhoneLowLevelReports", 
                    "Concord4.CSPhones(1).CSPhoneExceptionReports", 
                    "Concord4.CSPhones(1).CSPhoneOpenCloseReports", 
                    "Concord4.CSPhones(1).CSPhoneBackup", 
                    "Concord4.CSPhones(1).CSPhoneReportingFormat", 
                    "Concord4.CSPhones(1).CSPhoneCellularBackup", 
                    "Concord4.CSPhones(2).CSPhoneNumber", 
                    "Concord4.CSPhones(2).CSPhoneHighLevelReports",
                    "Concord4.CSPhones(2).CSPhoneLowLevelReports", 
                    "Concord4.CSPhones(2).CSPhoneExceptionReports", 
                    "Concord4.CSPhones(2).CSPhoneOpenCloseReports", 
                    "Concord4.CSPhones(2).CSPhoneBackup", 
                    "Concord4.CSPhones(2).CSPhoneReportingFormat", 
                    "Concord4.CSPhones(2).CSPhoneCellularBackup"                                        
                };

                // This branch runs when the OEM result is neither Allowed nor Mixed. Each listed
                // setting is hidden and locked to DB scope. A name the panel does not resolve
                // gives null and is skipped.
                foreach (string s in objNames)
                {
                    obj = panelAccount.Panel.PanelDetails[s];
                    if (obj != null)
                    {
                        obj.Security.Viewable = COMPONENT_SCOPE.DB;
                        obj.Security.Editable = COMPONENT_SCOPE.DB;
                    }
                }
            }
            else
            {
                // For an Allowed or Mixed OEM result, the short list is locked for editing only
                // after the panel has been contacted. It stays viewable, and nothing changes
                // before that contact.
                if (panelAccount.PanelContacted)
                {
                    // if this is an OEM account, allow download, but don't allow changes
                    string[] objNames = new string[] {
                    "Concord4.GlobalSecurity.DownloaderCode",
                    "Concord4.GlobalSecurity.DealerCode", 
                    "Concord4.PartitionSecurity(0).AccountNumber",
                    "70."};

                    foreach (string s in objNames)
                    {
                        obj = panelAccount.Panel.PanelDetails[s];
                        if (obj != null)
                        {
                            obj.Security.Editable = COMPONENT_SCOPE.DB;
                        }
                    }
                }

            }

            // valid combinations should be done by the GUI
            // we check here to make sure the values are valid before we download
            obj = panelAccount.Panel.PanelDetails["Concord4.GlobalSecurity.SIAFalseAlarmReduction"];
            // The flag object itself is passed, so the first part of ValidateSIACompliance runs
            // and applies the on or off branch to the whole panel before download.
            ValidateSIACompliance(obj, panelAccount.Panel.PanelDetails);

            string[] blanknillOptions = new string[] {
                                                     "70.20039(1).20040",
                                                     "70.20039(2).20040",
                                                     "70.20039(3).20040",
                                                     "70.20039(4).20040",
                                                     "70.20039(5).20040"
                                                 };


            // Only elements 1 to 5 are changed; element 0 keeps its restriction. Missing elements
            // resolve to null and are skipped.
            foreach (string s in blanknillOptions)
            {
                obj = panelAccount.Panel.PanelDetails[s];
                if (obj != null)
                {
                    // The restrictions are replaced with their clone before the pattern is made
                    // nillable. The cast to IStringPattern needs the restriction to be a string
                    // pattern, or it throws InvalidCastException.
                    obj.Restrictions = (IValueRestrictions)obj.Restrictions.Clone();
                    if (obj.Restrictions != null)
                    {
                        ((IStringPattern)obj.Restrictions.Restriction).nillable = true;
                    }
                }
            } // foreach

            // A revision such as 4.7 compares below 4.8 and locks the settings listed below. A
            // revision of 4.8 or later skips the block.
            if (panelVersion.CompareTo(new Version(4, 8)) < 0)
            {
                int getIndicesCount = panelAccount.Panel.PanelDetails["Concord4.Sensors()"].ObjectCount;
                List<string> readOnlySensorProps = new List<string>();

                readOnlySensorProps.Add("70.20202.20092"); // device asgn bypass limit is never available with this firmware
                // One ID is added per sensor element. For example, a count of 3 gives
                // "70.20142(0).20149" through "70.20142(2).20149".
                for (int i = 0; i < getIndicesCount; i++) // permanent buzzer always read only - never shows up with this firmware
                {
                    readOnlySensorProps.Add(string.Format("70.20142({0}).20149", i.ToString()));
                }

                foreach (string s in readOnlySensorProps)
                {
                    obj = panelAccount.Panel.PanelDetails[s];
                    // Each listed ID is expected to resolve, since the result is used here without
                    // a null check.
                    obj.Security.Editable = COMPONENT_SCOPE.DB;
                    obj.Security.Viewable = COMPONENT_SCOPE.DB;
                }
            }
        } // ValidateAccount


        /// <summary>
        /// Does nothing when panelDetails is null. The same ArrayList is used twice: first for
        /// settings hidden by firmware or snapcard type, which also lose persistence, then for the
        /// three security codes hidden for a user holding right 71, which keep their persist scope.
        /// </summary>
        public static void LimitPropertyAccess(IPanelInstance panelDetails, IUserRights oUserRights)
        {
            IObjectInstance obj = null;

            if (panelDetails == null)
            {
                return;
            }

            ArrayList removeIfNoPermission = new ArrayList();

            // disable everything not supported in panel firmare
            // 4 partition io expansion item
            removeIfNoPermission.Add("Concord4.PartitionPhoneOptions(1).PartitionPhoneOptionsLineFailDelay");
            removeIfNoPermission.Add("Concord4.PartitionPhoneOptions(2).PartitionPhoneOptionsLineFailDelay");
            removeIfNoPermission.Add("Concord4.PartitionPhoneOptions(3).PartitionPhoneOptionsLineFailDelay");
            removeIfNoPermission.Add("Concord4.PartitionPhoneOptions(4).PartitionPhoneOptionsLineFailDelay");
            removeIfNoPermission.Add("Concord4.PartitionPhoneOptions(5).PartitionPhoneOptionsLineFailDelay");

            // disable relay 4 for 8150 snapcard
            obj = panelDetails["Concord4.SnapCard.SnapCardType"];
            // The two extra outputs are hidden only when SnapCardType holds 8. A missing snapcard
            // object is skipped.
            if (obj != null && (byte)obj.Value == 8)
            {
                removeIfNoPermission.Add("Concord4.SnapCard.SnapcardOutputOptions(2)");
                removeIfNoPermission.Add("Concord4.SnapCard.SnapcardOutputOptions(3)");
            }

            // get rid of anything not supported by firmware
            foreach (string s in removeIfNoPermission)
            {
                obj = panelDetails[s];
                if (obj != null)
                {
                    obj.Security.Viewable = COMPONENT_SCOPE.DB;
                    obj.Security.Editable = COMPONENT_SCOPE.DB;
                    obj.Security.Persistable = COMPONENT_SCOPE.DB;
                }
            }

            // check permissions
            foreach (IUserRight userRights in oUserRights)
            {
                // Each right with ID 71 clears the list, refills it with the same three codes and
                // hides them. A repeated right only repeats the same work.
                if (userRights.ID == 71)
                {
                    removeIfNoPermission.Clear();

                    removeIfNoPermission.Add("Concord4.GlobalSecurity.DownloaderCode");
                    removeIfNoPermission.Add("Concord4.GlobalSecurity.InstallerCode");
                    removeIfNoPermission.Add("Concord4.GlobalSecurity.DealerCode");

                    for (int i = 0; i < removeIfNoPermission.Count; ++i)
                    {
                        obj = panelDetails[(string)removeIfNoPermission[i]];
                        if (obj != null)
                        {
                            obj.Security.Viewable = COMPONENT_SCOPE.DB;
                            obj.Security.Editable = COMPONENT_SCOPE.DB;
                        }
                    }
                }
            }
        } // LimitPropertyAccess

        /// <summary>
        /// The single place where the validators show a message. It always uses the
        /// VALIDATION_INVALIDVALUE title and the Hand icon.
        /// </summary>
        private static void ShowErrorMessage(string text)
        {
            MessageBox.Show(
                        text,
                        EDUIRes.ResourceStrings.LoadString("VALIDATION_INVALIDVALUE"),
                        MessageBoxButtons.OK, MessageBoxIcon.Hand);
        }

        /// <summary>
        /// Compares obj with the UserCodeCode field of every RegularCodes element through
        /// FindEqualObjectInstance. It returns false on the first collision, and the message names
        /// the parent element of the colliding code.
        /// </summary>
        private static bool IsUniqueFromUserCodes(IObjectInstance obj, IPanelInstance panel, bool showErrors)
        {
            // check to see if code already defined in user codes
            IObjectInstance collision = CommonValidation.FindEqualObjectInstance(obj, "Concord4.RegularCodes()", "Concord4.RegularCodes().UserCodeCode", panel);
            if (collision != null)
            {
                string message = string.Format(ResourceStrings.LoadString("CANNOT_SAME"), obj.Name, ((IObjectInstance)collision.Parent).Name);
                // A field named "Code" is described by its parent's name in the message instead.
                if (obj.Name == "Code") // don't want to say "Code"
                {
                    message = string.Format(ResourceStrings.LoadString("CANNOT_SAME"), ((IObjectInstance)obj.Parent).Name, ((IObjectInstance)collision.Parent).Name);
                }
                if (showErrors)
                {
                    ShowErrorMessage(message);
                }

                return false;
            }

            return true;
        }

        /// <summary>
        /// First compares obj with each of the fifteen special codes, skipping itself by
        /// FullObjectID, and then with the regular user codes. It stops at the first equal value.
        /// </summary>
        private static bool IsCodeValid(IObjectInstance obj, IPanelInstance panel, bool showErrors)
        {
            IObjectInstance objTest;

            // check to see if code already defined in one of these places
            // don't want messages to say "Code"
            string[] userCodes = new string[] {
                    "Concord4.GlobalSecurity.InstallerCode",
                    "Concord4.GlobalSecurity.DealerCode", 
                    "Concord4.PartitionSecurity(0).DuressCode",
                    "Concord4.PartitionSecurity(1).DuressCode", 
                    "Concord4.PartitionSecurity(2).DuressCode", 
                    "Concord4.PartitionSecurity(3).DuressCode", 
                    "Concord4.PartitionSecurity(4).DuressCode", 
                    "Concord4.PartitionSecurity(5).DuressCode", 
                    "Concord4.SystemMasterCode.SecurityCodeMaster", 
                    "Concord4.PartitionMasterCodes(0).SecurityCodeCode", 
                    "Concord4.PartitionMasterCodes(1).SecurityCodeCode", 
                    "Concord4.PartitionMasterCodes(2).SecurityCodeCode", 
                    "Concord4.PartitionMasterCodes(3).SecurityCodeCode", 
                    "Concord4.PartitionMasterCodes(4).SecurityCodeCode", 
                    "Concord4.PartitionMasterCodes(5).SecurityCodeCode"};


            for (int i = 0; i < userCodes.Length; ++i)
            {
                string sTargetName = string.Empty;
                // The source name is the same on every pass and is only needed for the message.
                string sSourceName = ((IObjectInfo)obj).Name;
                if (((IObjectInfo)obj).Name == "Code") // don't want to say "Code"
                {
                    sSourceName = ((IObjectInfo)obj.Parent).Name;
                }

                objTest = panel[userCodes[i]];
                if (((IObjectInfo)objTest).Name == "Code") // don't want to say "Code"
                {
                    sTargetName = ((IObjectInfo)objTest.Parent).Name;
                }
                else
                {
                    sTargetName = ((IObjectInfo)objTest).Name;
                }

                // makes it possible to duplicate user codes between partition master codes
                if (((((IObjectInfo)obj).FullObjectName.IndexOf("PartitionMasterCodes") < 0)
                   || (((IObjectInfo)objTest).FullObjectName.IndexOf("PartitionMasterCodes") < 0))
                   && ((((IObjectInfo)obj).FullObjectName.IndexOf("PartitionSecurity(") < 0)
                   || (((IObjectInfo)objTest).FullObjectName.IndexOf("PartitionSecurity(") < 0)))
                {
                    // This is reached unless both codes are partition master codes or both are
                    // partition duress codes. So PartitionMasterCodes(0) may equal
                    // PartitionMasterCodes(3), but may not equal InstallerCode or a duress code.
                    if ((((IObjectInfo)obj).FullObjectID != ((IObjectInfo)objTest).FullObjectID) && CommonValidation.StringValuesEqual(obj, objTest))
                    {
                        if (showErrors)
                        {
                            ShowErrorMessage(string.Format(ResourceStrings.LoadString("CANNOT_SAME_AS"), sSourceName, sTargetName));
                        }
                        return false;
                    }
                }
            }

            // Regular user codes are checked only after every special code has passed.
            return IsUniqueFromUserCodes(obj, panel, showErrors);
        }

        /// <summary>
        /// Checks a regular user code in two passes: against all fifteen special codes, then
        /// against every other RegularCodes element. The messages use CANNOT_SAME_AS for a special
        /// code and CANNOT_SAME for another regular code.
        /// </summary>
        private static bool IsRegularUserCodeValid(IObjectInstance obj, IPanelInstance panel, bool showErrors)
        {
            IObjectInstance objTest;

            // check to see if code already defined in one of these places
            // don't want messages to say "Code"
            string[] userCodes = new string[] {
                    "Concord4.GlobalSecurity.InstallerCode",
                    "Concord4.GlobalSecurity.DealerCode", 
                    "Concord4.PartitionSecurity(0).DuressCode",
                    "Concord4.PartitionSecurity(1).DuressCode", 
                    "Concord4.PartitionSecurity(2).DuressCode", 
                    "Concord4.PartitionSecurity(3).DuressCode", 
                    "Concord4.PartitionSecurity(4).DuressCode", 
                    "Concord4.PartitionSecurity(5).DuressCode", 
                    "Concord4.SystemMasterCode.SecurityCodeMaster", 
                    "Concord4.PartitionMasterCodes(0).SecurityCodeCode", 
                    "Concord4.PartitionMasterCodes(1).SecurityCodeCode", 
                    "Concord4.PartitionMasterCodes(2).SecurityCodeCode", 
                    "Concord4.PartitionMasterCodes(3).SecurityCodeCode", 
                    "Concord4.PartitionMasterCodes(4).SecurityCodeCode", 
                    "Concord4.PartitionMasterCodes(5).SecurityCodeCode"};


            for (int i = 0; i < userCodes.Length; ++i)
            {
                string sTargetName = string.Empty;
                string sSourceName = ((IObjectInfo)obj).Name;
                if (((IObjectInfo)obj).Name == "Code") // don't want to say "Code"
                {
                    sSourceName = ((IObjectInfo)obj.Parent).Name;
                }

                objTest = panel[userCodes[i]];
                if (((IObjectInfo)objTest).Name == "Code") // don't want to say "Code"
                {
                    sTargetName = ((IObjectInfo)objTest.Parent).Name;
                }
                else
                {
                    sTargetName = ((IObjectInfo)objTest).Name;
                }

                // On the call paths from Validate, obj is a RegularCodes field and never one of
                // the listed codes, so no self-check by ID is made here.
                if (CommonValidation.StringValuesEqual(obj, objTest))
                {
                    if (showErrors)
                    {
                        ShowErrorMessage(string.Format(ResourceStrings.LoadString("CANNOT_SAME_AS"), sSourceName, sTargetName));
                    }

                    return false;
                }
            }

            // If RegularCodes is missing or not an array, the count stays 0, the second pass is
            // skipped and the method returns true.
            int getIndicesCount = 0;
            objTest = panel["Concord4.RegularCodes()"];
            if ((objTest != null) && (((IObjectInfo)objTest).IsArray))
            {
                getIndicesCount = ((IObjectInfo)objTest).ObjectCount;
            }

            for (int i = 0; i < getIndicesCount; ++i)
            {
                string sSourceName = ((IObjectInfo)obj).Name;
                if (((IObjectInfo)obj).Name == "Code") // don't want to say "Code"
                {
                    sSourceName = ((IObjectInfo)obj.Parent).Name;
                }

                // Check to see if code already defined
                string sFullObjName = "Concord4.RegularCodes().UserCodeCode";
                // The "()" is filled with the index; for example, i = 4 gives
                // "Concord4.RegularCodes(4).UserCodeCode".
                objTest = panel[sFullObjName.Replace("()", "(" + i.ToString() + ")")];

                // The object's own element is skipped by FullObjectID, so a code never collides
                // with itself.
                if (((IObjectInfo)obj).FullObjectID != ((IObjectInfo)objTest).FullObjectID && CommonValidation.StringValuesEqual(obj, objTest))
                {
                    if (showErrors)
                    {
                        ShowErrorMessage(string.Format(ResourceStrings.LoadString("CANNOT_SAME"), sSourceName, ((IObjectInfo)objTest.Parent).Name));
                    }
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Scans every BusDevices element, skipping obj by FullObjectID, and returns false on the
        /// first element whose BusDevID StringValuesEqual with true reports equal. With no
        /// BusDevices array the count is 0 and the result is true.
        /// </summary>
        private static bool IsBusDeviceValid(IObjectInstance obj, IPanelInstance panel, bool showErrors)
        {
            int imax = 0;

            IObjectInstance objTest = panel["Concord4.BusDevices()"];
            if ((objTest != null) && (((IObjectInfo)objTest).IsArray))
            {
                imax = ((IObjectInfo)objTest).ObjectCount;
            }

            for (int i = 0; i < imax; i++)
            {
                // Check to see if BusDevID already defined
                string sFullObjName = "Concord4.BusDevices().BusDevID";

                objTest = panel[sFullObjName.Replace("()", "(" + i.ToString() + ")")];
                if (((IObjectInfo)obj).FullObjectID != ((IObjectInfo)objTest).FullObjectID && CommonValidation.StringValuesEqual(obj, objTest, true))
                {
                    if (showErrors)
                    {
                        // The message names the two parent bus device elements rather than the ID
                        // fields.
                        ShowErrorMessage(string.Format(ResourceStrings.LoadString("CANNOT_SAME_AS"), ((IObjectInfo)obj.Parent).Name, ((IObjectInfo)objTest.Parent).Name));
                    }
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Works like IsBusDeviceValid over the Sensors array and its SensorID fields. A missing or
        /// non-array Sensors object gives true.
        /// </summary>
        private static bool IsSensorValid(IObjectInstance obj, IPanelInstance panel, bool showErrors)
        {
            int imax = 0;

            IObjectInstance objTest = panel["Concord4.Sensors()"];
            if ((objTest != null) && (((IObjectInfo)objTest).IsArray))
            {
                imax = ((IObjectInfo)objTest).ObjectCount;
            }

            for (int i = 0; i < imax; i++)
            {
                // Check to see if sensor already defined
                string sFullObjName = "Concord4.Sensors().SensorID";

                objTest = panel[sFullObjName.Replace("()", "(" + i.ToString() + ")")];

                if (((IObjectInfo)obj).FullObjectID != ((IObjectInfo)objTest).FullObjectID && CommonValidation.StringValuesEqual(obj, objTest, true))
                {
                    if (showErrors)
                    {
                        ShowErrorMessage(string.Format(ResourceStrings.LoadString("CANNOT_SAME_AS"), ((IObjectInfo)obj.Parent).Name, ((IObjectInfo)objTest.Parent).Name));
                    }
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Takes X and Y from the name and then visits every other assignment j. It rebuilds the
        /// name with j in place of X, keeping Y and the trailing field, and returns false when
        /// BoolValuesTrue holds for obj and that object. The message names obj and the assignment
        /// element that owns the other slot.
        /// </summary>
        private static bool IsScheduleAssignmentValid(IObjectInstance obj, IPanelInstance panel, bool showErrors)
        {
            string fullObjectName = obj.FullObjectName;

            // assignment name starts as: Concord4.PartitionScheduleAssignments(X).SchedAssignUsesSchedule(Y).SchedAssignUsesScheduleUse

            // first, find the basic scheduling object present in all scheduling/assignment items: Concord4.PartitionScheduleAssignments(X)
            int i = obj.FullObjectName.IndexOf("(");
            // For example,
            // "Concord4.PartitionScheduleAssignments(2).SchedAssignUsesSchedule(5).SchedAssignUsesScheduleUse"
            // becomes "Concord4.PartitionScheduleAssignments()", whose element count bounds j.
            fullObjectName = obj.FullObjectName.Substring(0, i) + "()";

            int imax = 0;

            IObjectInstance objTest = panel[fullObjectName]; // "Concord4.PartitionScheduleAssignments()"
            if ((objTest != null) && (((IObjectInfo)objTest).IsArray))
            {
                imax = ((IObjectInfo)objTest).ObjectCount;
            }

            // Now find pointer to current schedule slot pointer
            int iEnd = obj.FullObjectName.IndexOf(")");
            // In the example, the text between the first "(" and the first ")" gives
            // iCurrentAssign = 2.
            int iCurrentAssign = Convert.ToInt32(obj.FullObjectName.Substring(i + 1, iEnd - i - 1));

            for (int j = 0; j < imax; ++j)
            {
                if (j != iCurrentAssign)
                {
                    // Find pointer to current schedule pointer item (ex: Concord4.PartitionScheduleAssignments(X).SchedAssignUsesSchedule(Y))
                    int ii = obj.FullObjectName.Substring(iEnd + 1).IndexOf("(");
                    int ij = obj.FullObjectName.Substring(iEnd + 1).IndexOf(")");
                    // In the example, the rest after the first ")" is
                    // ".SchedAssignUsesSchedule(5).SchedAssignUsesScheduleUse", so ii = 24, ij =
                    // 26 and iCurrentSched = 5. The value is the same on every pass of j.
                    int iCurrentSched = Convert.ToInt32(obj.FullObjectName.Substring(iEnd + 1 + ii + 1, ij - ii - 1));

                    // This builds the array for assignment j, for example
                    // "Concord4.PartitionScheduleAssignments(0).SchedAssignUsesSchedule()", whose
                    // count bounds k.
                    fullObjectName = obj.FullObjectName.Substring(0, i + 1) + j.ToString() + obj.FullObjectName.Substring(iEnd, ii + 1 + 1) + ")";

                    int imax2 = 0;
                    objTest = panel[fullObjectName];
                    if ((objTest != null) && (((IObjectInfo)objTest).IsArray))
                    {
                        imax2 = ((IObjectInfo)objTest).ObjectCount;
                    }

                    for (int k = 0; k < imax2; ++k)
                    {
                        fullObjectName = obj.FullObjectName.Substring(0, i + 1) + j.ToString() + obj.FullObjectName.Substring(iEnd, ii + 1 + 1);

                        // With j = 0, this gives
                        // "Concord4.PartitionScheduleAssignments(0).SchedAssignUsesSchedule(k).SchedAssignUsesScheduleUse".
                        fullObjectName += k.ToString() + obj.FullObjectName.Substring(iEnd + 1 + ij);

                        objTest = panel[fullObjectName];
                        // Every k is looked up, but only k equal to iCurrentSched is compared. A
                        // null result or obj's own ID is skipped.
                        if (k == iCurrentSched && objTest != null && ((IObjectInfo)obj).FullObjectID != ((IObjectInfo)objTest).FullObjectID && CommonValidation.BoolValuesTrue(obj, objTest))
                        {
                            if (showErrors)
                            {
                                ShowErrorMessage(string.Format(ResourceStrings.LoadString("PARTITION_ASSIGNMENT"), ((IObjectInfo)obj).Name.Trim(),
                                                        ((IObjectInfo)((IObjectInstance)objTest.Parent).Parent).Name));
                            }
                            return false;
                        }
                    }
                } // else it is the same slot, don't need to check for equality
            }

            // No other assignment had a matching slot, or no assignment array was found.
            return true;
        }
    }
}
