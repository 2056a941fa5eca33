/*
 * Checks and adjusts edits to the settings of one panel type. Validate is called once per edited
 * object and dispatches on the object's full name. Access codes are checked for duplicates among
 * eight code objects and for length against the access code length setting, and a change to that
 * length can reset codes of the wrong length. Sensor edits keep each sensor's SensorType and
 * DeviceGroup consistent in both directions, and a SensorID may not repeat across the sensor
 * array. ValidateAccount and LimitPropertyAccess narrow view, edit and upload scopes of chosen
 * objects by contact state, revision and user level.
 */
using System;
using System.Collections;
using System.Windows.Forms;
using PanelDefinition;
using EDUIRes;
using EDUIWorkflowInterfaces;


namespace Validation
{
    class CareGardValidation
    {

        // All the const here need to me the same as in CareGard.siodevice file
        protected const byte SENSOR_NONE_TYPE = 0;
        /// <summary>
        /// Sensor type codes, compared with a sensor's SensorType value; the _GROUP constants
        /// further down are the DeviceGroup values that the two sensor methods write for each type.
        /// </summary>
        protected const byte SENSOR_SMOKE_TYPE = 2;
        protected const byte SENSOR_EMERGENCYPANIC_TYPE = 3;
        protected const byte SENSOR_ACTIVITYMOTION_TYPE = 4;
        protected const byte SENSOR_REPEATER_TYPE = 7;
        protected const byte SENSOR_KEYFOB_TYPE = 15;
        protected const byte SENSOR_ACTIVITYOTHER_TYPE = 20;
        protected const byte SENSOR_CARBON_TYPE = 21;
        protected const byte SENSOR_EMERGENCYOTHER_TYPE = 22;
        protected const byte SENSOR_FREEZE_TYPE = 23;
        protected const byte SENSOR_WATER_TYPE = 24;
        protected const byte SENSOR_CHIME_TYPE = 25;
        /// <summary>
        /// The none group is 255, outside the range 0 to 9 used by every other group, so it cannot
        /// collide with a real group.
        /// </summary>
        protected const byte SENSOR_NONE_GROUP = 255;
        protected const byte SENSOR_SUPACTIVITY_GROUP = 0;
        protected const byte SENSOR_UNSUPACTIVITY_GROUP = 1;
        protected const byte SENSOR_SUPEMERGENCY_GROUP = 2;
        protected const byte SENSOR_UNSUPEMERGENCY_GROUP = 3;
        protected const byte SENSOR_SUPWATER_GROUP = 4;
        protected const byte SENSOR_SUPCARBON_GROUP = 5;
        protected const byte SENSOR_SUPFREEZE_GROUP = 6;
        protected const byte SENSOR_SUPCHIME_GROUP = 7;
        protected const byte SENSOR_SUPREPEATER_GROUP = 8;
        protected const byte SENSOR_SUPSMOKE_GROUP = 9;

        /// <summary>
        /// All members are static, and the private constructor stops any instance from being
        /// created.
        /// </summary>
        private CareGardValidation(){}

        /// <summary>
        /// Fixed identifier of the panel type these rules apply to, returned as a constant string
        /// for callers to match against.
        /// </summary>
        public static string PanelTypeID
        {
            get { return "65"; }
        }

        #region Common
        /// <summary>
        /// Returns false only when a code check or a SensorID check fails; AccessCodeLength,
        /// SensorType and DeviceGroup edits only change other values and end at the final return
        /// true. Names matched by no branch are accepted. showErrors decides whether failures also
        /// show a message box.
        /// </summary>
        public static bool Validate(IObjectInstance obj, IPanelInstance panel, bool showErrors )
        {
            switch (obj.FullObjectName)
            {
                // A new code length is never rejected here; the user either accepts resetting the
                // codes or the old length is restored.
                case "CareGard.AccessCodeLength":
                    ProcessCodeLengthChange(obj,panel);
                    break;

                case "CareGard.UserCode1":
                case "CareGard.UserCode2":
                case "CareGard.UserCode3":
                case "CareGard.UserCode4":
                case "CareGard.UserCode5":
                // User codes and the master code get the strict duplicate check, with no exception
                // for any pair.
                case "CareGard.SystemMasterCode":
                    return IsCodeValid(obj, panel, showErrors);

                case "CareGard.UtilityCode1":
                case "CareGard.UtilityCode2":
                    // Utility codes use a variant that tolerates some matches between the two
                    // utility codes.
                    return AreSpecialCodesValid(obj, panel, showErrors);

            }

            // Not a hard coded object, Might be one of the sensor object
            if (obj != null && obj.FullObjectName.StartsWith("CareGard.Sensors(") )
            {
                // Sensor objects carry an index in their name, such as
                // "CareGard.Sensors(2).SensorType", so they are matched by prefix and suffix
                // instead of by the switch above.
                if (obj.FullObjectName.EndsWith(").SensorType") )
                {
                    // The result is not returned, so a type change never blocks the edit; it only
                    // rewrites the matching DeviceGroup.
                    ValidateSensorType(obj, panel, showErrors);
                }

                if (obj.FullObjectName.EndsWith(").DeviceGroup") )
                {
                    // Forces the edited group back into one allowed for the sensor's current type,
                    // writing into obj itself.
                    ValidateSensorFunction(obj, panel, showErrors);
                }

                if (obj.FullObjectName.EndsWith(").SensorID") )
                {
                    // Among the sensor fields, only the SensorID check can make Validate return
                    // false.
                    return IsSensorValid(obj, panel, showErrors);
                }
            }

            return true;
        }


        /// <summary>
        /// Applies security scopes from the account state: with an OemResult other than 0 or 1,
        /// eight objects are hidden and locked. Otherwise, only when the panel was contacted, three
        /// objects are locked from editing. Revisions below 2.0 then also hide objects chosen by
        /// revision.
        /// </summary>
        public static void ValidateAccount(IPanelAccount panelAccount)
        {
            IObjectInstance oObjectDetails = null;

            oObjectDetails = panelAccount.Panel.PanelDetails["CareGard.PanelVersion"];
            // Set for every account before any branch below, so the upload scope of the version
            // object does not depend on contact state.
            oObjectDetails.Security.Uploadable = COMPONENT_SCOPE.ORG_WORKSTATION;

            // If we cannot contact the panel - We need to browse the panel Data
            if (panelAccount.OemResult != 0
                && panelAccount.OemResult != 1)
            {
                // Both view and edit scopes are narrowed here; objects the panel does not hold
                // come back null and are skipped.
                string[] objectList = new string[] {"CareGard.DLCode",
                                                    "CareGard.UtilityCode1",
                                                    "CareGard.Account",
                                                    "CareGard.CSPhone1",
                                                    "CareGard.CSPhone2",
                                                    "CareGard.20011.PhoneFormat1",
                                                    "CareGard.20011.PhoneFormat2",
                                                    "CareGard.PhoneLock"} ;

                for (int i = 0; i < objectList.Length; i++)
                {
                    oObjectDetails = panelAccount.Panel.PanelDetails[objectList[i]];
                    if( oObjectDetails != null )
                    {
                        oObjectDetails.Security.Viewable = COMPONENT_SCOPE.ORG_WORKSTATION; // Do not allow to view
                        oObjectDetails.Security.Editable = COMPONENT_SCOPE.ORG_WORKSTATION; // Do not allow to edit
                    }
                }
            }
            else
            {
                // If we are not in firmware download OR if we have contacted the panel - we do not want to 
                // modify certain Data from the panel

                if (panelAccount.PanelContacted == true)
                {
                    // Only editing is narrowed here; these objects stay viewable. When OemResult
                    // is 0 or 1 but the panel was not contacted, no scopes change in this block.
                    string[] objectList = new string[] {"CareGard.DLCode",
                                                        "CareGard.UtilityCode1",
                                                        "CareGard.Account"} ;

                    for (int i = 0; i < objectList.Length; i++)
                    {
                        oObjectDetails = panelAccount.Panel.PanelDetails[objectList[i]];
                        if( oObjectDetails != null )
                        {
                            oObjectDetails.Security.Editable = COMPONENT_SCOPE.ORG_WORKSTATION; // Do not allow to edit
                        }
                    }
                }
            }


            // Revisions are compared as Version values: "1.2" is below 1.3 and gets the first
            // list, "1.5" gets the second list, and "2.0" or later skips the whole block.
            if (CommonValidation.VersionTryParse(panelAccount.Panel.Type.Revision).CompareTo(new Version(2, 0)) < 0)
            {
                string[] objectList;

                if (CommonValidation.VersionTryParse(panelAccount.Panel.Type.Revision).CompareTo(new Version(1, 3)) < 0)
                {
                    objectList = new string[] { "65.20010.110", "65.66", "65.20010.113" };
                }
                else
                {
                    objectList = new string[] { "65.20010.110", "0", "0" };
                }

                for (int i = 0; i < objectList.Length; i++)
                {
                    oObjectDetails = panelAccount.Panel.PanelDetails[objectList[i]];
                    if (oObjectDetails != null)
                    {
                        oObjectDetails.Security.Viewable = COMPONENT_SCOPE.ORG_WORKSTATION; // Do not allow to view
                    }
                }
            }
        }

        /// <summary>
        /// Every right whose ID equals the LOW security level hides and locks the two
        /// download-related codes, the second utility code and the panel ID. A null panel returns
        /// at once, and a repeated LOW entry only reapplies the same scopes.
        /// </summary>
        public static void LimitPropertyAccess(IPanelInstance panelDetails, IUserRights oUserRights)
        {
            IObjectInstance oObjectDetails = null;
            if (panelDetails == null) return;
            ArrayList arlObjName = new ArrayList();

            foreach (IUserRight oUserRight in oUserRights)
            {
                if (oUserRight.ID == (int)PanelDefinition.Enum.USER_SECURITYLEVELS.LOW)
                {
                    arlObjName.Clear();
                    arlObjName.Add("CareGard.DLCode");
                    arlObjName.Add("CareGard.UtilityCode1");
                    arlObjName.Add("CareGard.UtilityCode2");
                    arlObjName.Add("CareGard.PanelID");

                    for (int inIncr = 0; inIncr < arlObjName.Count; inIncr++)
                    {
                        oObjectDetails = panelDetails[(string)arlObjName[inIncr]];

                        if (oObjectDetails != null)
                        {
                            oObjectDetails.Security.Viewable = COMPONENT_SCOPE.ORG_WORKSTATION; // Do not allow to view
                            oObjectDetails.Security.Editable = COMPONENT_SCOPE.ORG_WORKSTATION; // Do not allow to edit
                        }
                    }
                }
            }
        }
        #endregion

        #region CodeValidation
        /// <summary>
        /// Modal error box, captioned with the generic invalid-value resource string; the caller
        /// supplies the text.
        /// </summary>
        private static void ShowErrorMessage(string text)
        {
            MessageBox.Show(text,
                            ResourceStrings.LoadString("VALIDATION_INVALIDVALUE"),
                            MessageBoxButtons.OK,
                            MessageBoxIcon.Error);
        }



        /// <summary>
        /// Compares obj with each of the eight code objects and skips obj itself by FullObjectID;
        /// the first equal value returns false. Only when no duplicate is found is the length
        /// checked, so a duplicate is reported before a wrong length.
        /// </summary>
        private static bool IsCodeValid(IObjectInstance obj, IPanelInstance panel, 
                                        bool showErrors )
        {
            String sMessage = "";
            IObjectInstance objectDetails;

            string[] objectList = new string[] {
                            "CareGard.UtilityCode2",	
                            "CareGard.UtilityCode1",	
                            "CareGard.UserCode1",	
                            "CareGard.UserCode2",	
                            "CareGard.UserCode3",	
                            "CareGard.UserCode4",	
                            "CareGard.UserCode5",	
                            "CareGard.SystemMasterCode"	};

            for (int i = 0; i < objectList.Length; i++)
            {
                // Get Panel Object details
                objectDetails = panel[objectList[i]];

                // Built on every pass so that, on a match, the message names obj first and then
                // the code it collides with.
                sMessage = string.Format(ResourceStrings.LoadString("CAREGARD_CODEVALID"), obj.FullName, objectDetails.FullName);
                if ((obj.FullObjectID != objectDetails.FullObjectID) &&
                    (CommonValidation.StringValuesEqual(obj, objectDetails)))
                {
                    if (showErrors)
                        ShowErrorMessage(sMessage);
                    return false;
                }
            }

            // Same length rule as AreSpecialCodesValid, checked against the current
            // AccessCodeLength.
            if (!IsCodeLengthValid(obj, panel))
            {
                if (showErrors)
                {
                    sMessage = ResourceStrings.LoadString("CAREGARD_CODELENGTH");
                    ShowErrorMessage(sMessage);
                }
                return false;
            }


            return true;
        }



        /// <summary>
        /// Same flow as IsCodeValid, except for comparisons between the two utility codes. That
        /// pair is told apart by FullObjectName and passes the rule in the comment below; every
        /// other pair, and the self comparison, take the strict branch.
        /// </summary>
        private static bool AreSpecialCodesValid(IObjectInstance obj, IPanelInstance panel, 
                                        bool showErrors )
        {

            String sMessage = "";
            IObjectInstance objectDetails;

            string[] objectList = new string[] {
                            "CareGard.UtilityCode2",	
                            "CareGard.UtilityCode1",	
                            "CareGard.UserCode1",	
                            "CareGard.UserCode2",	
                            "CareGard.UserCode3",	
                            "CareGard.UserCode4",	
                            "CareGard.UserCode5",	
                            "CareGard.SystemMasterCode"	};

            for (int i = 0; i < objectList.Length; i++)
            {
                // Get Panel Object details
                objectDetails = panel[objectList[i]];

                // The message is formatted before the test, with the same argument order as in
                // IsCodeValid.
                sMessage = string.Format(ResourceStrings.LoadString("CAREGARD_CODEVALID"), obj.FullName, objectDetails.FullName);

                // Special Codes Utility Code1 and Utility Code2 is exception
                if ((objectDetails.FullObjectName != obj.FullObjectName) && (objectDetails.FullObjectName == "CareGard.UtilityCode1" || objectDetails.FullObjectName == "CareGard.UtilityCode2"))
                {
                    // Two utility codes may hold the same value only when the other one's value is
                    // a tail of "654321" or empty. Any other match between them is rejected. That leaves both
                    // free to keep the value that ProcessCodeLengthChange writes into each of
                    // them.
                    if ((CommonValidation.StringValuesEqual(obj, objectDetails)) && (!"654321".EndsWith(System.Convert.ToString(objectDetails.Value), StringComparison.Ordinal) && System.Convert.ToString(objectDetails.Value) != ""))
                    {
                        // Reached only for a real clash: with both utility codes "1111", "654321"
                        // does not end with "1111" and the edit is rejected, while with both at
                        // "4321" the tail test passes and no error is raised.
                        if (showErrors)
                            ShowErrorMessage(sMessage);
                        return false;
                    }
                }
                else
                {
                    // Covers pairs where one side is a user or master code, and the self
                    // comparison, which the matching FullObjectID excludes.
                    if ((obj.FullObjectID != objectDetails.FullObjectID) && (CommonValidation.StringValuesEqual(obj, objectDetails)))
                    {
                        if (showErrors)
                            ShowErrorMessage(sMessage);
                        return false;
                    }
                }

            }

            // Length is checked only after the duplicate scan has passed.
            if (!IsCodeLengthValid(obj, panel))
            {
                if (showErrors)
                {
                    sMessage = ResourceStrings.LoadString("CAREGARD_CODELENGTH");                        
                    ShowErrorMessage(sMessage);
                }
                return false;
            }

            return true;
        }

        /// <summary>
        /// A null value passes, and so does an empty string, because of the Length &gt; 0 test. If
        /// AccessCodeLength is not numeric, no length is enforced. With a length of 4, "123" fails,
        /// "1234" passes and "" passes.
        /// </summary>
        private static bool IsCodeLengthValid(IObjectInstance obj, IPanelInstance paneldetails)
        {
            IObjectInstance objectDetails;

            objectDetails = paneldetails["CareGard.AccessCodeLength"];

            if (obj.Value == null)
                return true;

            string codeText = "";
            codeText = obj.Value.ToString();			
			
			if (CommonValidation.IsNumeric(objectDetails.Value))
			{
				int lenght = Convert.ToInt32(objectDetails.Value);
				if (codeText.Length != lenght && codeText.Length > 0 )
					return false;
			}

            return true;
        }

        /// <summary>
        /// Asks for confirmation first. On Yes, every code object with a non-null value of the
        /// wrong length is rewritten: utility codes get the tail of "654321", user codes are
        /// cleared and the master code gets the head of "123456". On No, the length edit itself is
        /// undone.
        /// </summary>
        private static void ProcessCodeLengthChange(IObjectInstance obj, IPanelInstance panel)
        {
            if (MessageBox.Show( ResourceStrings.LoadString("CAREGARD_PROCESSCODE"),
                       ResourceStrings.LoadString("CODELEN_WARNING"),
                       MessageBoxButtons.YesNo,
                       MessageBoxIcon.Warning) == DialogResult.Yes)
            {
                string sNew_CodeText = "123456";
                string sSpecial_CodeText = "654321";
                // The new length must be 0 to 6; Substring throws ArgumentOutOfRangeException for
                // any larger or negative value.
                int iCodeLength = Convert.ToInt32(obj.Value);


                // For a length of 4 this gives "1234" here and "4321" from the line below.
                sNew_CodeText = sNew_CodeText.Substring(0, iCodeLength );
                sSpecial_CodeText = sSpecial_CodeText.Substring(sSpecial_CodeText.Length - iCodeLength);


                IObjectInstance objectDetails = null;

                // Special Codes for Auxilary and Utility
                objectDetails = panel["CareGard.UtilityCode2"];

                // Null codes stay null, and codes that already have the new length are kept
                // unchanged.
                if (( objectDetails.Value != null )
                    && (objectDetails.Value.ToString().Length != iCodeLength))
                {
                    objectDetails.Value = sSpecial_CodeText;
                }

                objectDetails = panel["CareGard.UtilityCode1"];

                if ((objectDetails.Value != null)
                    && (objectDetails.Value.ToString().Length != iCodeLength))
                {
                    objectDetails.Value = sSpecial_CodeText;
                }

                objectDetails = panel["CareGard.UserCode1"];

                if ((objectDetails.Value != null)
                    && (objectDetails.Value.ToString().Length != iCodeLength))
                {
                    // User codes are cleared rather than shortened, so they have to be entered
                    // again at the new length.
                    objectDetails.Value = null;
                }

                objectDetails = panel["CareGard.UserCode2"];

                if ((objectDetails.Value != null)
                    && (objectDetails.Value.ToString().Length != iCodeLength))
                {
                    objectDetails.Value = null;
                }

                objectDetails = panel["CareGard.UserCode3"];

                if ((objectDetails.Value != null)
                    && (objectDetails.Value.ToString().Length != iCodeLength))
                {
                    objectDetails.Value = null;
                }

                objectDetails = panel["CareGard.UserCode4"];

                if ((objectDetails.Value != null)
                    && (objectDetails.Value.ToString().Length != iCodeLength))
                {
                    objectDetails.Value = null;
                }

                objectDetails = panel["CareGard.UserCode5"];

                if ((objectDetails.Value != null)
                    && (objectDetails.Value.ToString().Length != iCodeLength))
                {
                    objectDetails.Value = null;
                }

                objectDetails = panel["CareGard.SystemMasterCode"];

                if ((objectDetails.Value != null )
                    && (objectDetails.Value.ToString().Length != iCodeLength))
                {
                    // For lengths 2 to 6 this default differs from the utility default, for
                    // example "12" against "21"; at length 1 both are "1".
                    objectDetails.Value = sNew_CodeText;
                }

            }
            else
            {
                // Restores the stored value, so declining leaves the old code length and every
                // code untouched.
                obj.Value = obj.SavedValue;
            }

        }

        #endregion



        #region Sensors

        /// <summary>
        /// Finds the number of sensors from the array object, builds each indexed SensorID path and
        /// returns false at the first other sensor with an equal ID. A missing or non-array parent
        /// gives a count of 0, so every ID passes.
        /// </summary>
        private static bool IsSensorValid(IObjectInstance obj, IPanelInstance panel, 
                                            bool showErrors )
        {
            int iCount = 0;

            IObjectInstance objinstParent = panel["CareGard.Sensors()"];
            if( objinstParent != null && objinstParent.IsArray ) iCount = objinstParent.ObjectCount; 


            for( int iIndex = 0; iIndex < iCount ; iIndex ++ )
            {
                String sObjPath = "CareGard.Sensors().SensorID";
                // For index 3 the path becomes "CareGard.Sensors(3).SensorID".
                IObjectInstance objInstTest = panel[ sObjPath.Replace( "()", "(" + iIndex.ToString() + ")" ) ];

                if ((obj.FullObjectID != objInstTest.FullObjectID) &&
                    (CommonValidation.StringValuesEqual(obj, objInstTest, true)))
                {                            
                    if (showErrors)
                        ShowErrorMessage(string.Format(ResourceStrings.LoadString("CAREGARD_CODEVALID"), obj.Parent.Name, objInstTest.Parent.Name));
                    return false;
                }
            }
            return true;
        }



        /// <summary>
        /// Takes the index text between the last "(" and the last ")" of the edited name, then sets
        /// that sensor's DeviceGroup to the group tied to the new type. For emergency-panic and
        /// both activity types this is the same default that ValidateSensorFunction falls back to,
        /// so the two methods agree. Unknown type values leave the group unchanged.
        /// </summary>
        private static void ValidateSensorType(IObjectInstance obj, IPanelInstance panel, bool showErrors )
        {
            // obj.FullObjectName CareGard.Sensor(2).SensorType 
            String sValue =  obj.FullObjectName;

            // Extract the number between the (), We require that for deciding which sensor 
            // Group we need to update
            int iPos = 0;  
            // When the name has no ")", sValue keeps the full name unchanged.
            iPos = sValue.LastIndexOf( ")" ); // get last closing ) so that we can extract all text between ()
            if( iPos > 0 )
            {
                sValue = sValue.Substring( 0, iPos );
                iPos = sValue.LastIndexOf( "(" );
                // For "CareGard.Sensors(2).SensorType", the trim leaves "CareGard.Sensors(2"; the
                // last "(" is at index 16, so one character is taken, giving "2".
                sValue = sValue.Substring( iPos + 1, sValue.Length - iPos - 1 );
            }

            // DeviceGroup corresponding to Sensor Type
            String sObjPah = "";
            IObjectInstance objInst;

            // Get the sensor Type value
            byte btSensorType = System.Convert.ToByte(obj.Value);
            // The group path is rebuilt from the extracted index so that it targets the same
            // sensor whose type was edited.
            sObjPah = "CareGard.Sensors(" + sValue + ").DeviceGroup";
            objInst = panel[sObjPah];
            // Convert.ToByte throws for numbers outside 0 to 255 and for text that is not numeric.
            switch( btSensorType )
            {
                 case SENSOR_NONE_TYPE :
                    objInst.Value = SENSOR_NONE_GROUP;
                    break;
                 case SENSOR_SMOKE_TYPE:
                    objInst.Value = SENSOR_SUPSMOKE_GROUP;
                    break;
                 case SENSOR_EMERGENCYPANIC_TYPE:
                    objInst.Value = SENSOR_UNSUPEMERGENCY_GROUP;
                    break;
                 case SENSOR_ACTIVITYMOTION_TYPE:
                    objInst.Value = SENSOR_UNSUPACTIVITY_GROUP;
                    break;
                 case SENSOR_REPEATER_TYPE:
                    objInst.Value = SENSOR_SUPREPEATER_GROUP;
                    break;
                 case SENSOR_KEYFOB_TYPE:
                    objInst.Value = SENSOR_UNSUPEMERGENCY_GROUP;
                    break;
                 case SENSOR_ACTIVITYOTHER_TYPE:
                    objInst.Value = SENSOR_UNSUPACTIVITY_GROUP;
                    break;
                 case SENSOR_CARBON_TYPE:
                    objInst.Value = SENSOR_SUPCARBON_GROUP;
                    break;
                 case SENSOR_EMERGENCYOTHER_TYPE:
                    objInst.Value = SENSOR_SUPEMERGENCY_GROUP;
                    break;
                 case SENSOR_FREEZE_TYPE:
                    objInst.Value = SENSOR_SUPFREEZE_GROUP;
                    break;
                 case SENSOR_WATER_TYPE:
                    objInst.Value = SENSOR_SUPWATER_GROUP;
                    break;
                 case SENSOR_CHIME_TYPE:
                    objInst.Value = SENSOR_SUPCHIME_GROUP;
                    break;
                default:
                    break; 
            }
        } 
        /// <summary>
        /// Works in the opposite direction to ValidateSensorType: it reads the same sensor's
        /// SensorType and coerces the edited DeviceGroup. Types with one fixed group are
        /// overwritten without a message. Emergency-panic, emergency-other and the two activity
        /// types accept either group of their pair, and any other group shows a message and falls
        /// back to a default.
        /// </summary>
        private static void ValidateSensorFunction(IObjectInstance obj, IPanelInstance panel, 
                                                        bool showErrors )
        {
            // obj.FullObjectName CareGard.Sensor(2).SensorType 
            String sValue = obj.FullObjectName;

            // Extract the number between the (), We require that for deciding which sensor 
            // Group we need to update
            int iPos = 0;
            iPos = sValue.LastIndexOf(")"); // get last closing ) so that we can extract all text between ()
            if (iPos > 0)
            {
                sValue = sValue.Substring(0, iPos);
                iPos = sValue.LastIndexOf("(");
                sValue = sValue.Substring(iPos + 1, sValue.Length - iPos - 1);
            }

            // DeviceGroup corresponding to Sensor Type
            String sObjPah = "";

            // Same index extraction as in ValidateSensorType, used here to reach the sensor's
            // SensorType instead.
            sObjPah = "CareGard.Sensors(" + sValue + ").SensorType";

            IObjectInstance objInst = panel[sObjPah];

            // Get the sensor Type value
            byte btSensorType = System.Convert.ToByte(objInst.Value);
            byte btSensorFunction = System.Convert.ToByte(obj.Value);
            switch (btSensorType)
            {
                case SENSOR_NONE_TYPE:
                    if( btSensorFunction != SENSOR_NONE_GROUP )
                    {
                        if( showErrors )
                            ShowErrorMessage( ResourceStrings.LoadString( "CAREGARD_ENTERSENSORFIRST" ));	
                    }
                    // The none group is written even when no message is shown, so a sensor without
                    // a type never keeps a group.
                    obj.Value = SENSOR_NONE_GROUP;
                    break;
                case SENSOR_SMOKE_TYPE:
                    obj.Value = SENSOR_SUPSMOKE_GROUP;
                    break;
                case SENSOR_EMERGENCYPANIC_TYPE:
                    if (btSensorFunction != SENSOR_UNSUPEMERGENCY_GROUP && btSensorFunction != SENSOR_SUPEMERGENCY_GROUP)
                    {
                        if( showErrors )
                            ShowErrorMessage( string.Format(ResourceStrings.LoadString( "CAREGARD_EMERGENECY" ), obj.Parent.Name));
                        // A panic sensor set to, say, SENSOR_SUPWATER_GROUP is reported and reset
                        // to SENSOR_UNSUPEMERGENCY_GROUP.
                        obj.Value = SENSOR_UNSUPEMERGENCY_GROUP;
                    }
                    else 
                        obj.Value = btSensorFunction;
                    break;
                case SENSOR_ACTIVITYMOTION_TYPE:
                    if (btSensorFunction != SENSOR_UNSUPACTIVITY_GROUP && btSensorFunction != SENSOR_SUPACTIVITY_GROUP)
                    {
                        if( showErrors )
                            ShowErrorMessage( string.Format(ResourceStrings.LoadString( "CAREGARD_ACTIVITY" ), obj.Parent.Name));
                        obj.Value = SENSOR_UNSUPACTIVITY_GROUP;
                    }
                    else 
                        obj.Value = btSensorFunction;
                    break;
                case SENSOR_REPEATER_TYPE:
                    obj.Value = SENSOR_SUPREPEATER_GROUP;
                    break;
                case SENSOR_KEYFOB_TYPE:
                    obj.Value = SENSOR_UNSUPEMERGENCY_GROUP;
                    break;
                case SENSOR_ACTIVITYOTHER_TYPE:
                    if (btSensorFunction != SENSOR_UNSUPACTIVITY_GROUP && btSensorFunction != SENSOR_SUPACTIVITY_GROUP)
                    {
                        if( showErrors )
                            ShowErrorMessage( string.Format(ResourceStrings.LoadString( "CAREGARD_ACTIVITY" ), obj.Parent.Name));
                        obj.Value = SENSOR_UNSUPACTIVITY_GROUP;
                    }
                    else 
                        obj.Value = btSensorFunction;
                    break;
                case SENSOR_CARBON_TYPE:
                    obj.Value = SENSOR_SUPCARBON_GROUP;
                    break;
                case SENSOR_EMERGENCYOTHER_TYPE:
                    if (btSensorFunction != SENSOR_UNSUPEMERGENCY_GROUP && btSensorFunction != SENSOR_SUPEMERGENCY_GROUP)
                    {
                        if( showErrors )
                            ShowErrorMessage( string.Format(ResourceStrings.LoadString( "CAREGARD_EMERGENECY" ), obj.Parent.Name));
                        // Emergency-other falls back to SENSOR_SUPEMERGENCY_GROUP, unlike panic,
                        // which matches the group ValidateSensorType assigns to this type.
                        obj.Value = SENSOR_SUPEMERGENCY_GROUP;
                    }
                    else 
                        obj.Value = btSensorFunction;
                    break;
                case SENSOR_FREEZE_TYPE:
                    obj.Value = SENSOR_SUPFREEZE_GROUP;
                    break;
                case SENSOR_WATER_TYPE:
                    obj.Value = SENSOR_SUPWATER_GROUP;
                    break;
                case SENSOR_CHIME_TYPE:
                    obj.Value = SENSOR_SUPCHIME_GROUP;
                    break;
                // Unknown type values leave the edited group as the user entered it.
                default:
                    break;
            }	
	    
        }
        #endregion

    }
}
