/*
 * Validates edits to a SimonXT panel's settings and decides which fields a user may see, edit or
 * upload. Validate is the entry point. It reads the panel version into the shared static Revision,
 * then routes the edited object by its full name to code, sensor, range or revision checks; these
 * return false to reject the value and may show a message box. Validate must set Revision before
 * ValidateSensorText runs, because that method reads it. ValidateAccount and LimitPropertyAccess
 * work apart from Validate, changing the Security scopes of named fields by panel revision, OEM
 * call result and user rights.
 */
using System;
using PanelDefinition;
using System.Windows.Forms;
using EDUIWorkflowInterfaces;
using System.Collections;
using System.Collections.Generic;

namespace Validation
{
    /// <summary>
    /// Holds only static members; the private constructor below keeps it from being instantiated.
    /// </summary>
    class SimonXTValidation
    {
        //Ensure it cannot be instantiated
        private SimonXTValidation()
        { }

        /// <summary>
        /// Panel version last read by Validate. It is shared by every call, so a later Validate on
        /// another panel replaces it.
        /// </summary>
        protected static Version Revision = new Version();

        #region "Public Methods"

        /// <summary>
        /// Type ID of this panel; the numeric field IDs in ValidateAccount use the same "50."
        /// prefix.
        /// </summary>
        public static string PanelTypeID
        {
            get
            {
                return "50";
            }
        }

        /// <summary>
        /// Returns false to reject the new value of obj; showErrors only decides whether a message
        /// box is shown. Cases that break out of the switch, either after a range adjustment or
        /// after a revision check that accepts the value, go on to the sensor checks below, and the
        /// method ends with true when none of them applies.
        /// </summary>
        public static bool Validate(IObjectInstance obj, IPanelInstance panel, bool showErrors)
        {
            //Set Revision
            Revision = CommonValidation.VersionTryParse(panel["SimonXT.PanelVersion"].Value.ToString());

            // Cases match the exact full object name, so only the listed RegularCodes indexes 0 to
            // 7 reach the code checks.
            switch (obj.FullObjectName)
            {
                // Changing the code length asks the user to confirm and may reset existing codes;
                // see ProcessCodeLengthChange.
                case "SimonXT.SpecificCodes.AccessCodeLength":
                    return ProcessCodeLengthChange(obj, panel);

                // User, panic, system master and manager codes must differ from the other listed
                // codes and fit the access code length.
                case "SimonXT.RegularCodes(0).UserCodeCode":
                case "SimonXT.RegularCodes(1).UserCodeCode":
                case "SimonXT.RegularCodes(2).UserCodeCode":
                case "SimonXT.RegularCodes(3).UserCodeCode":
                case "SimonXT.RegularCodes(4).UserCodeCode":
                case "SimonXT.RegularCodes(5).UserCodeCode":
                case "SimonXT.RegularCodes(6).UserCodeCode":
                case "SimonXT.RegularCodes(7).UserCodeCode":
                case "SimonXT.SpecificCodes.PanicCode":
                case "SimonXT.SpecificCodes.SystemMasterCode":
                case "SimonXT.SpecificCodes.ManagerCode":
                    return IsCodeValid(obj, panel, showErrors);

                // Dealer and installer codes get a looser duplicate rule between the two of them.
                case "SimonXT.SpecificCodes.DealerCode":
                case "SimonXT.SpecificCodes.InstallerCode":
                    return AreSpecialCodesValid(obj, panel, showErrors);

                case "SimonXT.SIALimits":
                case "SimonXT.ExitDelay":
                case "SimonXT.EntryDelay":
                case "SimonXT.DialerDelay":
                case "SimonXT.SirenTimeout":
                case "SimonXT.EuropeanCompliance":
                    // These settings are corrected in place rather than rejected. The checks after
                    // the switch match none of these names, so the method returns true.
                    VerifyRanges(obj, panel, true);
                    break;
                case "SimonXT.HWIN1Output":
                    // Before version 1.4 the output value 6 is rejected. For example, revision 1.3
                    // with value 6 returns false, while 1.4 accepts it.
                    if (Revision.CompareTo(new Version(1, 4)) < 0) 
                    {
                        if (Convert.ToByte(obj.Value) == 6)
                        {    
                            // This warning uses an empty caption, unlike the error shown for
                            // sensor groups and sensor text.
                            if(showErrors) MessageBox.Show(EDUIRes.ResourceStrings.LoadString("VALIDATION_VALUE_NOT_VALID_FOR_REVISION"), "",
                                                            MessageBoxButtons.OK, MessageBoxIcon.Warning);
                            return false;
                        }
                    }
                    break;
                case "SimonXT.SpeakerLevel":
                    // Same pattern for the speaker level: below version 1.5 a value of 0 is
                    // refused.
                    if (Revision.CompareTo(new Version(1, 5)) < 0)
                    {
                        if (Convert.ToByte(obj.Value) == 0)
                        {
                            if (showErrors) MessageBox.Show(EDUIRes.ResourceStrings.LoadString("VALIDATION_VALUE_NOT_VALID_FOR_REVISION"), "",
                                                            MessageBoxButtons.OK, MessageBoxIcon.Warning);
                            return false;
                        }
                    }
                    break;
            }

            // Sensor IDs are checked for duplicates on every revision and for any sensor index.
            if (obj != null && obj.FullObjectName.StartsWith("SimonXT.Sensors(") && obj.FullObjectName.EndsWith(").SensorID"))
                return IsSensorValid(obj, panel, showErrors);

            // Sensor text tokens and sensor groups are restricted only on revisions below 1.4.
            if (Revision.CompareTo(new Version(1, 4)) < 0 && obj != null)
            {
                if (obj.FullObjectName.StartsWith("SimonXT.SensorText("))
                {
                    // The whole token object is passed on; ValidateSensorText walks into its
                    // arrays and complex parts.
                    if (obj.FullObjectName.IndexOf(").SensorTextToken(") > 0)
                        return ValidateSensorText(panel, obj, showErrors);
                }
                else if (obj.FullObjectName.StartsWith("SimonXT.Sensors(") && obj.FullObjectName.EndsWith(").SensorGroup"))
                {
                    // Groups up to 0x2A pass, and so does 0xFF. Any other higher value, for
                    // example 0x2B, is rejected.
                    if ((byte)obj.Value > 0x2A)
                    {
                        if ((byte)obj.Value != 0xff)
                        {
                           if (showErrors) MessageBox.Show(EDUIRes.ResourceStrings.LoadString("VALIDATION_VALUE_NOT_VALID_FOR_REVISION"), 
                                                            EDUIRes.ResourceStrings.LoadString("VALIDATION_INVALIDVALUE"), 
                                                            MessageBoxButtons.OK, MessageBoxIcon.Error);
                           return false;
                        }    
                    }
                }
                         
            }

            // Reached for every name that no check above rejects.
            return true;
        }

        /// <summary>
        /// Clamps related delay settings when SIA limits or European compliance is on. Corrected
        /// values are written back to the panel objects; nothing is reported or returned.
        /// </summary>
        private static void VerifyRanges(IObjectInstance obj, PanelDefinition.IPanelInstance panel, bool showErrors)
        {
            switch (obj.FullObjectName)
            {
                case "SimonXT.SIALimits":
                    // Turning SIA limits on raises the entry delay to at least 30 and the exit
                    // delay to at least 45, and keeps the dialer delay between 15 and 45. For
                    // example, a dialer delay of 60 becomes 45 and one of 10 becomes 15.
                    if ((bool)Convert.ToBoolean(obj.Value) == true)
                    {
                        IObjectInstance delay = panel["SimonXT.EntryDelay"];
                        if ((byte)Convert.ToByte(delay.Value) < 30)
                        {
                            delay.Value = Convert.ToByte(30);
                        }
                       
                        delay = panel["SimonXT.ExitDelay"];
                        if ((byte)Convert.ToByte(delay.Value) < 45)
                        {
                            delay.Value = Convert.ToByte(45);
                        }


                        delay = panel["SimonXT.DialerDelay"];
                        if ((byte)Convert.ToByte(delay.Value) < 15)
                        {
                            delay.Value = Convert.ToByte(15);
                        }
                        else if ((byte)Convert.ToByte(delay.Value) > 45)   
                        {
                            delay.Value = Convert.ToByte(45);
                        }

                    }
                    break;

                case "SimonXT.ExitDelay":
                    // A delay edited on its own gets the same bound as above, but only while SIA
                    // limits are on; with them off, any byte value is kept.
                    if ((bool)Convert.ToBoolean(panel["SimonXT.SIALimits"].Value) == true)
                        if ((byte)Convert.ToByte(obj.Value) < 45)
                        {
                            obj.Value = Convert.ToByte(45);
                        }
                    break;
                case "SimonXT.EntryDelay":
                    if ((bool)Convert.ToBoolean(panel["SimonXT.SIALimits"].Value) == true)
                        if ((byte)Convert.ToByte(obj.Value) < 30)
                        {
                            obj.Value = Convert.ToByte(30);
                        }
                    break;
                case "SimonXT.DialerDelay":
                    if ((bool)Convert.ToBoolean(panel["SimonXT.SIALimits"].Value) == true)
                        if ((byte)Convert.ToByte(obj.Value) < 15)
                        {
                            obj.Value = Convert.ToByte(15);
                        }
                        else if ((byte)Convert.ToByte(obj.Value) > 45)  
                        {
                            obj.Value = Convert.ToByte(45);
                        }
                    break;

                case "SimonXT.SirenTimeout":
                    // With European compliance on, a siren timeout above 15 is replaced by 4, not
                    // by 15. For example, 20 becomes 4 while 15 stays.
                    if ((bool)Convert.ToBoolean(panel["SimonXT.EuropeanCompliance"].Value) == true)
                        if ((byte)Convert.ToByte(obj.Value) > 15)
                        {
                            obj.Value = Convert.ToByte(4);
                        }
                    break;
                
                case "SimonXT.EuropeanCompliance":
                    // Turning European compliance on applies the same siren timeout rule to the
                    // value already stored.
                    if ((bool)Convert.ToBoolean(obj.Value) == true)
                    {
                        IObjectInstance delayanddevice = panel["SimonXT.SirenTimeout"];
                        if ((byte)Convert.ToByte(delayanddevice.Value) > 15)
                        {
                            delayanddevice.Value = Convert.ToByte(4);
                        }
                    }
                    break;

            }
        }

        /// <summary>
        /// Sets field Security scopes for a panel account from the OEM call result, whether the
        /// panel was contacted, and the panel type revision.
        /// </summary>
        public static void ValidateAccount(IPanelAccount panelAccount)
        {
            IObjectInstance objOemOnly = null;
            objOemOnly = panelAccount.Panel.PanelDetails["SimonXT.PanelVersion"];
            // The panel version field is never uploadable, whatever the checks below decide.
            objOemOnly.Security.Uploadable = COMPONENT_SCOPE.NONE;
            Version objVersion;

                       
            // Any OEM result other than basic level access or Ok hides and locks the thirteen
            // listed fields; names missing from the panel details are skipped.
            if (panelAccount.OemResult != OemCallCenterResult.BasicLevelAccess && panelAccount.OemResult != OemCallCenterResult.Ok)
            {
                string[] fieldsToFilter = new string[13]{ "50.110",
                                                        "50.20049.111",
                                                        "50.113",
                                                        "SimonXT.Phones.DownloaderPhone",
                                                        "SimonXT.CSPhones(0).CSPhoneNumber",
                                                        "SimonXT.CSPhones(1).CSPhoneNumber",
                                                        "SimonXT.CSPhones(2).CSPhoneNumber",
                                                        "SimonXT.CSPhones(3).CSPhoneNumber",
                                                        "SimonXT.ReportingChannels.PhoneMod1",
                                                        "SimonXT.ReportingChannels.PhoneMod2",
                                                        "SimonXT.ReportingChannels.PhoneMod3",
                                                        "SimonXT.ReportingChannels.PhoneMod4",
                                                        "SimonXT.PhoneLock"};
                for (int i = 0; i < fieldsToFilter.Length; i++)
                {
                    objOemOnly = panelAccount.Panel.PanelDetails[fieldsToFilter[i]];
                    if (objOemOnly != null)
                    {
                        objOemOnly.Security.Viewable = COMPONENT_SCOPE.NONE;
                        objOemOnly.Security.Editable = COMPONENT_SCOPE.NONE;
                    }
                }
            }
            else if (panelAccount.PanelContacted == true)
            {
                // With basic or Ok access and a contacted panel, these three fields stay visible
                // but become read-only.
                string[] fieldsToFilter = new string[3] { "50.110","50.20049.111","50.113"};
                for (int i = 0; i < fieldsToFilter.Length; i++)
                {
                    objOemOnly = panelAccount.Panel.PanelDetails[fieldsToFilter[i]];
                    if (objOemOnly != null)
                    {
                        objOemOnly.Security.Editable = COMPONENT_SCOPE.NONE;
                    }
                }
                
            }
            // Here the version comes from the panel type revision, not from the Revision field
            // that Validate sets.
            objVersion = CommonValidation.VersionTryParse(panelAccount.Panel.Type.Revision);
            // Below version 1.4, field "50.17" is hidden and locked.
            if (objVersion.CompareTo(new Version(1, 4)) < 0)
            {
                string [] fieldsToFilter = new string[1] { "50.17" };
                for (int i = 0; i < fieldsToFilter.Length; i++)
                {
                    objOemOnly = panelAccount.Panel.PanelDetails[fieldsToFilter[i]];
                    if (objOemOnly != null)
                    {
                        objOemOnly.Security.Editable = COMPONENT_SCOPE.NONE;
                        objOemOnly.Security.Viewable = COMPONENT_SCOPE.NONE;
                    }
                }


            }

            // Quick supervision is hidden for all 40 sensors below 1.4.5, and from 1.5 up to but
            // not including 1.7. For example, 1.6 hides it, while 1.4.5 and 1.7 show it. Unlike
            // the loops above, these lookups are not checked for null, so each name must resolve.
            if (objVersion.CompareTo(new Version(1, 4, 5)) < 0 || (objVersion.CompareTo(new Version(1, 5)) >= 0 && objVersion.CompareTo(new Version(1, 7)) < 0))
            {
                List<string> items = new List<string>();
                for (int i = 0; i < 40; i++)
                {
                    items.Add("SimonXT.Sensors(" + i + ").QuickSupervision");
                }

                foreach (string item in items)
                {
                    objOemOnly = panelAccount.Panel.PanelDetails[item];
                    objOemOnly.Security.Editable = COMPONENT_SCOPE.NONE;
                    objOemOnly.Security.Viewable = COMPONENT_SCOPE.NONE;
                }
            }

            // From version 1.5 on, the five named settings and the X10 unit of each of the 40
            // sensors are hidden and locked; these lookups also assume every name exists.
            if (objVersion.CompareTo(new Version(1, 5)) >= 0)
            {
                List<string> items = new List<string>();
                items.Add("SimonXT.ArmingLEDsShutdown");
                items.Add("SimonXT.LatchkeyTime");
                items.Add("SimonXT.LightControls");
                items.Add("SimonXT.LightControlUnits()");
                items.Add("SimonXT.SupervisoryProtest");

                string item = "";

                for (int x = 0; x < 40; x++)
                {
                    item = "SimonXT.Sensors(" + x + ").X10Unit";
                    items.Add(item);
                }

                foreach (string itemName in items)
                {
                    objOemOnly = panelAccount.Panel.PanelDetails[itemName];
                    objOemOnly.Security.Editable = COMPONENT_SCOPE.NONE;
                    objOemOnly.Security.Viewable = COMPONENT_SCOPE.NONE;
                }

            }

        }

        #endregion

        #region "Access control"

        /// <summary>
        /// Hides and locks the downloader, dealer and installer codes when any right in oUserRights
        /// has ID 71. A null panel leaves everything unchanged.
        /// </summary>
        public static void LimitPropertyAccess(IPanelInstance panelDetails, IUserRights oUserRights)
        {
            IObjectInstance objForSecurity = null;

            if (panelDetails != null)
            {
                ArrayList itms = new ArrayList();
                foreach (IUserRight oItem in oUserRights)
                {
                    if (oItem.ID == 71)
                    {
                        // The list is rebuilt on each match, so several rights with ID 71 only
                        // repeat the same settings.
                        itms.Clear();
                        itms.Add("SimonXT.DownloaderCode");
                        itms.Add("SimonXT.SpecificCodes.DealerCode");
                        itms.Add("SimonXT.SpecificCodes.InstallerCode");

                        for (int i = 0; i < itms.Count; i++)
                        {
                            objForSecurity = panelDetails[Convert.ToString(itms[i])];
                            if (objForSecurity != null)
                            {
                                objForSecurity.Security.Viewable = COMPONENT_SCOPE.NONE;
                                objForSecurity.Security.Editable = COMPONENT_SCOPE.NONE;
                            }
                        }
                    }
                }
            
            }
        }


        #endregion

        #region "Codes"

        /// <summary>
        /// Every code error, duplicate errors included, uses the code length resource string as its
        /// caption.
        /// </summary>
        static private void ShowErrorMessage(string text)
        {
            MessageBox.Show(text, EDUIRes.ResourceStrings.LoadString("CODE_LENGTH_NOT_VALID"), MessageBoxButtons.OK, MessageBoxIcon.Error);
        }

        /// <summary>
        /// Rejects obj when its value equals any other code in the list below, reporting only the
        /// first match. It then checks the value's length against the panel's access code length.
        /// </summary>
        static private bool IsCodeValid(IObjectInstance obj, IPanelInstance panel, bool showErrors)
        {
            IObjectInstance s;
            // The manager code is validated by this method but is not among the codes it is
            // compared against.
            string[] obj_names = new[] { "SimonXT.SpecificCodes.InstallerCode",
                                         "SimonXT.SpecificCodes.DealerCode",
                                         "SimonXT.RegularCodes(0).UserCodeCode",
                                         "SimonXT.RegularCodes(1).UserCodeCode",
                                         "SimonXT.RegularCodes(2).UserCodeCode",
                                         "SimonXT.RegularCodes(3).UserCodeCode",
                                         "SimonXT.RegularCodes(4).UserCodeCode",
                                         "SimonXT.RegularCodes(5).UserCodeCode",
                                         "SimonXT.RegularCodes(6).UserCodeCode",
                                         "SimonXT.RegularCodes(7).UserCodeCode",
                                         "SimonXT.SpecificCodes.PanicCode",
                                         "SimonXT.SpecificCodes.SystemMasterCode"};

            foreach (string obj_name in obj_names)
            {
                s = panel[obj_name];
                // The FullObjectID test skips obj itself, so a code never clashes with its own
                // stored value.
                if ((obj.FullObjectID != s.FullObjectID) && (CommonValidation.StringValuesEqual(obj, s)))
                {
                    if (showErrors)
                    {
                        ShowErrorMessage(String.Format(EDUIRes.ResourceStrings.LoadString("CANNOT_SAME_AS"), obj.FullName, s.FullName));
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

        /// <summary>
        /// Works like IsCodeValid, except that a dealer or installer code may equal the other of
        /// the two when that other value is "4321" or empty.
        /// </summary>
        static private bool AreSpecialCodesValid(IObjectInstance obj, IPanelInstance panel, bool showErrors)
        {
            IObjectInstance s;
            string[] obj_names = new[] { "SimonXT.SpecificCodes.InstallerCode",
                                         "SimonXT.SpecificCodes.DealerCode",
                                         "SimonXT.RegularCodes(0).UserCodeCode",
                                         "SimonXT.RegularCodes(1).UserCodeCode",
                                         "SimonXT.RegularCodes(2).UserCodeCode",
                                         "SimonXT.RegularCodes(3).UserCodeCode",
                                         "SimonXT.RegularCodes(4).UserCodeCode",
                                         "SimonXT.RegularCodes(5).UserCodeCode",
                                         "SimonXT.RegularCodes(6).UserCodeCode",
                                         "SimonXT.RegularCodes(7).UserCodeCode",
                                         "SimonXT.SpecificCodes.PanicCode",
                                         "SimonXT.SpecificCodes.SystemMasterCode"};

            foreach (string obj_name in obj_names)
            {
                s = panel[obj_name];

                // This branch runs only when s is the other member of the dealer and installer
                // pair. For example, editing the dealer code to 4321 while the installer code is
                // 4321 passes, but 1111 against 1111 fails. Every other code, and s when it is obj
                // itself, goes to the plain duplicate check below, where the FullObjectID test
                // skips obj.
                if (obj.FullObjectName != s.FullObjectName && (s.FullObjectName == "SimonXT.SpecificCodes.DealerCode" | s.FullObjectName == "SimonXT.SpecificCodes.InstallerCode"))
                {
                    if (CommonValidation.StringValuesEqual(obj, s) && Convert.ToString(s.Value) != "4321" && Convert.ToString(s.Value) != "")
                    {
                        if (showErrors)
                        {
                            ShowErrorMessage(String.Format(EDUIRes.ResourceStrings.LoadString("CANNOT_SAME_AS"), obj.FullName, s.FullName));
                        }
                        return false;
                    }
                }
                else if ((obj.FullObjectID != s.FullObjectID) && CommonValidation.StringValuesEqual(obj, s))
                {
                    if (showErrors)
                    {
                        ShowErrorMessage(String.Format(EDUIRes.ResourceStrings.LoadString("CANNOT_SAME_AS"), obj.FullName, s.FullName));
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

        /// <summary>
        /// Returns true unless the code has a non-empty value whose length differs from a numeric
        /// access code length. For example, with length 4, "12345" fails while "" and a null value
        /// pass.
        /// </summary>
        static private bool IsCodeLengthValid(IObjectInstance obj, IPanelInstance paneldetails)
        {
            IObjectInstance s;

            s = paneldetails["SimonXT.SpecificCodes.AccessCodeLength"];
            //If code not there then dont check 
            if (obj.Value == null)
                return true;
            string strValue = obj.Value.ToString();

            // If the length setting is not numeric, no length is enforced.
            if (CommonValidation.IsNumeric(s.Value))
            {
                if (strValue.Length != Convert.ToInt32(s.Value) && strValue.Length > 0)
                    return false;
            }

            return true;
        }

        /// <summary>
        /// Always shows the confirmation prompt, whatever showErrors would be. Answering No returns
        /// false, so the new length is rejected and the codes stay as they are.
        /// </summary>
        private static bool ProcessCodeLengthChange(IObjectInstance obj, IPanelInstance panel)
        {
            int nLength = 0;

            if (MessageBox.Show(EDUIRes.ResourceStrings.LoadString("EXISTING_ACCESSCODE_DELETE"),
                                EDUIRes.ResourceStrings.LoadString("CODELEN_WARNING"),
                                MessageBoxButtons.YesNo, MessageBoxIcon.Warning) == DialogResult.No)
                return false;

            //Retrieve Length
            nLength = Convert.ToInt32(obj.Value);

            // Codes whose length no longer matches are reset: dealer and installer to the last
            // nLength characters of "654321", the system master code to the first nLength
            // characters of "123456", and the rest to null. A length of 4 gives "4321" and "1234",
            // and that "4321" is the value AreSpecialCodesValid tolerates as a duplicate. A length
            // outside 0 to 6 makes Substring throw before any code is reset.
            ValidateLength(panel["SimonXT.SpecificCodes.InstallerCode"], nLength, "654321".Substring(6 - nLength));
            ValidateLength(panel["SimonXT.SpecificCodes.DealerCode"], nLength, "654321".Substring(6 - nLength));
            ValidateLength(panel["SimonXT.SpecificCodes.SystemMasterCode"], nLength, "123456".Substring(0, nLength));
            ValidateLength(panel["SimonXT.RegularCodes(0).UserCodeCode"], nLength, null);
            ValidateLength(panel["SimonXT.RegularCodes(1).UserCodeCode"], nLength, null);
            ValidateLength(panel["SimonXT.RegularCodes(2).UserCodeCode"], nLength, null);
            ValidateLength(panel["SimonXT.RegularCodes(3).UserCodeCode"], nLength, null);
            ValidateLength(panel["SimonXT.RegularCodes(4).UserCodeCode"], nLength, null);
            ValidateLength(panel["SimonXT.RegularCodes(5).UserCodeCode"], nLength, null);
            ValidateLength(panel["SimonXT.RegularCodes(6).UserCodeCode"], nLength, null);
            ValidateLength(panel["SimonXT.RegularCodes(7).UserCodeCode"], nLength, null);
            ValidateLength(panel["SimonXT.SpecificCodes.PanicCode"], nLength, null);

            return true;
        }

        /// <summary>
        /// Replaces a non-null value whose string length differs from length. An empty string
        /// counts as length 0, so it is replaced unless length is 0.
        /// </summary>
        private static void ValidateLength(IObjectInstance obj, int length, object newValueIfInvalid)
        {
            if ((obj.Value != null) && (obj.Value.ToString().Length != length))
            {
                obj.Value = newValueIfInvalid;
            }
        }
        #endregion

        #region "Sensors"

        /// <summary>
        /// Rejects obj when its sensor ID equals that of any other entry in the sensor array. If
        /// the array is missing or is not an array, nothing is compared and the result is true.
        /// </summary>
        static private bool IsSensorValid(IObjectInstance obj, IPanelInstance panel, bool showErrors)
        {
            IObjectInstance s;
            IObjectInstance Sensors;
            int nCount = 0;
            string strId;

            Sensors = panel["SimonXT.Sensors()"];
            if (Sensors != null)
            {
                if (Sensors.IsArray)
                    nCount = Sensors.ObjectCount;
            }

            for (int x = 0; x < nCount; x++)
            {
                strId = "SimonXT.Sensors().SensorID";
                // The element name is built by putting the index into the empty brackets, for
                // example "SimonXT.Sensors(3).SensorID".
                s = panel[strId.Replace("()", "(" + x.ToString() + ")")];
                if (s.StringValue != null) s.StringValue.Replace(" ", "");

                if ((obj.FullObjectID != s.FullObjectID) && CommonValidation.StringValuesEqual(obj, s, true))
                {
                    if (showErrors)
                    {
                        // The message names the parent sensor objects rather than their ID fields.
                        ShowErrorMessage(String.Format(EDUIRes.ResourceStrings.LoadString("CANNOT_SAME_AS"),
                                                        ((PanelDefinition.IObjectInstanceInfo)(obj)).Parent.Name,
                                                        ((PanelDefinition.IObjectInstanceInfo)(s)).Parent.Name));
                    }
                    return false;
                }
            }

            return true;
        }

        #endregion

        /// <summary>
        /// Walks the sensor text object recursively and returns false at the first token value not
        /// allowed for Revision, which Validate must already have set.
        /// </summary>
        static private bool ValidateSensorText(IPanelInstance panel, IObjectInstance obj, bool showErrors)
        {
            if (obj.IsSimple)
            {
                // A Revision equal to 1.0, with no build part, rejects the values 0x81 through
                // 0x8F.
                if (Revision.CompareTo(new Version(1, 0)) == 0)
                {
                    byte wert = (byte)obj.Value;
                    if (wert >= 0x81 && wert <= 0x8F)
                    {
                        if (showErrors) MessageBox.Show(EDUIRes.ResourceStrings.LoadString("VALIDATION_VALUE_NOT_VALID_FOR_REVISION"), 
                                                    EDUIRes.ResourceStrings.LoadString("VALIDATION_INVALIDVALUE"), 
                                                    MessageBoxButtons.OK, MessageBoxIcon.Error);
                        return false;
                    }
                }
                else if (Revision.CompareTo(new Version(1, 4)) < 0) // 1.2, 1.3, etc.
                {
                    // Other revisions below 1.4 reject values above 143 except 255; for example
                    // 144 fails, while 143 and 255 pass. Revisions from 1.4 up accept any simple
                    // value here.
                    if ((byte)obj.Value > 143)
                        if ((byte)obj.Value != 255)
                        {
                            if (showErrors) MessageBox.Show(EDUIRes.ResourceStrings.LoadString("VALIDATION_VALUE_NOT_VALID_FOR_REVISION"), 
                                                    EDUIRes.ResourceStrings.LoadString("VALIDATION_INVALIDVALUE"), 
                                                    MessageBoxButtons.OK, MessageBoxIcon.Error);
                            return false;
                        }
                }


                return true;
            }

            // Arrays are checked element by element, stopping at the first invalid entry.
            if (obj is IObjectInstanceArray)
            {
                for (int i = 0; i < (obj as IObjectInstanceArray).Count; i++)
                {
                    bool valid = ValidateSensorText(panel, (obj as IObjectInstanceArray)[i], showErrors);
                    if (!valid)
                        return valid;
                }
            }
            // Complex objects are checked through their descendents in the same way, so an object
            // that is both an array and complex is walked both ways.
            if (obj.IsComplex)
            {
                foreach (IObjectInstance o in obj.Descendents)
                {
                    bool valid = ValidateSensorText(panel, o, showErrors);
                    if (!valid)
                        return valid;
                }
            }

            return true;
        }


    }
}
