/*
 * Checks Simon2x panel values for conflicts and sets access limits on some panel properties.
 * Validate sends each edited object by its full name to one checker: user codes and specific codes
 * go to IsCodeValid, the two utility codes to AreSpecialCodesValid, and sensor ID fields to
 * IsSensorValid. Any other name passes. Each checker looks up sibling objects by name in the panel
 * instance, stops at the first conflict and may show a modal message. ValidateAccount and
 * LimitPropertyAccess do not validate anything; they set Security scopes on named properties of
 * the panel.
 */
namespace Validation
{
    using PanelDefinition;
    using System;
    using System.Windows.Forms;

    internal class Simon2Validation
    {
		#region Properties and Local Variables

		/// <summary>
		/// Fixed type key for this panel; it is the same on every call.
		/// </summary>
		public static string PanelTypeID
		{
			get { return "1"; }
		}

		#endregion

        #region Constructor

        /// <summary>
        /// Private and empty, so no instance is made outside the class; every member is static.
        /// </summary>
        private Simon2Validation()
		{
        }
		
		#endregion

        #region Validate

        /// <summary>
        /// Returns false only when a checker finds a duplicate; showErrors only decides whether the
        /// message box appears, not the result.
        /// </summary>
        public static bool Validate(IObjectInstance obj, IPanelInstance panel, bool showErrors)
        {
			switch (obj.FullObjectName)
            {
                case "Simon2x.Codes(0)":
                case "Simon2x.Codes(1)":
                case "Simon2x.Codes(2)":
                case "Simon2x.Codes(3)":
                case "Simon2x.Codes(4)":
                case "Simon2x.SpecificCodes.PanicCode":
                case "Simon2x.SpecificCodes.SystemMasterCode":
                    return IsCodeValid(obj, panel, showErrors);
            }
                
            switch (obj.FullObjectName)
            {
                case "Simon2x.UtilityCode1":
                case "Simon2x.UtilityCode2":
                    return AreSpecialCodesValid(obj, panel, showErrors);
            }

            // Matches sensor entries of any index, for example "Simon2x.Sensors(3).SensorID";
            // other fields of a sensor fall through to true.
            if (obj != null && 
                obj.FullObjectName.StartsWith("Simon2x.Sensors(") && 
                obj.FullObjectName.EndsWith(").SensorID"))
            {
                return IsSensorValid(obj, panel, showErrors);
            }

            return true;
        }

        /// <summary>
        /// Marks the version object as not uploadable every time. The three extra paths are made
        /// read-only only once the panel has been contacted.
        /// </summary>
        public static void ValidateAccount(EDUIWorkflowInterfaces.IPanelAccount panelAccount)
        {
            IObjectInstance pVersionDetails = null;      

            // Panel version
            pVersionDetails = panelAccount.Panel.PanelDetails["Simon2x.PanelVersion"];

            // restrict uploading of the panel version
            pVersionDetails.Security.Uploadable = COMPONENT_SCOPE.NON_WORKCONNECT;

            if (panelAccount.PanelContacted)
            {
                // set the panel version properties as read-only if the panel has been contacted
                string[] panelVersionPropertyPath = { "1.67", "1.68", "1.40" };

                for (int idx = 0; idx < panelVersionPropertyPath.Length; idx++)
                {
                    // Paths with no matching object come back null and are skipped.
                    pVersionDetails = panelAccount.Panel.PanelDetails[panelVersionPropertyPath[idx]];
                    if (null != pVersionDetails)
                    {
                        pVersionDetails.Security.Editable = COMPONENT_SCOPE.NON_WORKCONNECT;
                    }
                }
            }
        }

        /// <summary>
        /// Restricts viewing and editing of the DL code and the utility codes
        /// for users holding right 71
        /// </summary>
        /// <param name="panelDetails"></param>
        /// <param name="oUserRights"></param>
        public static void LimitPropertyAccess(IPanelInstance panelDetails, EDUIWorkflowInterfaces.IUserRights oUserRights)
        {
            IObjectInstance pDetails = null;

            if (null == panelDetails)
            {
                return;
            }

            // Every right with ID 71 clears and rebuilds the list, so a repeated right applies the
            // same settings again. Other right IDs change nothing.
            System.Collections.ArrayList aPropertyPath = new System.Collections.ArrayList();
            foreach(EDUIWorkflowInterfaces.IUserRight oUserRight in oUserRights)
            {
                switch(oUserRight.ID)
                {
                    case 71: //Edit DL Code
                        aPropertyPath.Clear();
                        aPropertyPath.Add("Simon2x.DLCode");   //Code #3
                        aPropertyPath.Add("Simon2x.UtilityCode1");
                        aPropertyPath.Add("Simon2x.UtilityCode2");
                        for(int idx=0; idx < aPropertyPath.Count; idx++)
                        {
                            // Each property found gets both Viewable and Editable set. A property
                            // that is not present is skipped without error.
                            pDetails = panelDetails[(string)aPropertyPath[idx]];
                            if (null != pDetails)
                            {
                                pDetails.Security.Viewable = COMPONENT_SCOPE.NON_WORKCONNECT;
                                pDetails.Security.Editable = COMPONENT_SCOPE.NON_WORKCONNECT;
                            }
                        }
                        break;
                }
            }
        }


        #endregion

        #region Private methods

        /// <summary>
        /// Blocks until the user presses OK; the caption is loaded from resources.
        /// </summary>
        private static void ShowErrorMessage(string text)
        {
            MessageBox.Show(text,
                            EDUIRes.ResourceStrings.LoadString("VALIDATION_INVALIDVALUE"),
                            MessageBoxButtons.OK, MessageBoxIcon.Stop);
        }

        /// <summary>
        /// Compares obj with all nine code and utility-code objects, including itself. Entries are
        /// skipped by FullObjectID, so an object is never compared with itself. For example, if
        /// Codes(1) holds the same value as PanicCode, the loop reaches PanicCode, reports that
        /// pair and returns false without checking the rest.
        /// </summary>
        private static bool IsCodeValid(IObjectInstance obj, IPanelInstance panel, bool showErrors)
        {
            string[] aObjectsPath = { "Simon2x.UtilityCode2",
                                      "Simon2x.UtilityCode1",
                                      "Simon2x.Codes(0)",
                                      "Simon2x.Codes(1)",
                                      "Simon2x.Codes(2)",
                                      "Simon2x.Codes(3)",
                                      "Simon2x.Codes(4)",
                                      "Simon2x.SpecificCodes.PanicCode",
                                      "Simon2x.SpecificCodes.SystemMasterCode" };

            for (System.Int32 idx = 0; idx < aObjectsPath.Length; idx++)
            {
                IObjectInstance otherobj = panel[aObjectsPath[idx]];
                if (obj.FullObjectID != otherobj.FullObjectID &&
                    CommonValidation.StringValuesEqual(obj, otherobj))
                {
                    if (showErrors)
                    {
                        ShowErrorMessage(String.Format(
                            EDUIRes.ResourceStrings.LoadString("CANNOT_SAME_AS"),
                            obj.Name, otherobj.Name));
                    }
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// The list is the same as in IsCodeValid, but the rule splits by what the other object is.
        /// Against the other utility code, equal values are rejected except for the values allowed
        /// below. Against any other code, equality is always rejected.
        /// </summary>
        private static bool AreSpecialCodesValid(IObjectInstance obj, IPanelInstance panel, bool showErrors)
        {
            string[] aObjectsPath = { "Simon2x.UtilityCode2",
                                      "Simon2x.UtilityCode1",
                                      "Simon2x.Codes(0)",
                                      "Simon2x.Codes(1)",
                                      "Simon2x.Codes(2)",
                                      "Simon2x.Codes(3)",
                                      "Simon2x.Codes(4)",
                                      "Simon2x.SpecificCodes.PanicCode",
                                      "Simon2x.SpecificCodes.SystemMasterCode" };

            for (System.Int32 idx = 0; idx < aObjectsPath.Length; idx++)
            {
                IObjectInstance otherobj = panel[aObjectsPath[idx]];

                // Because | binds tighter than &&, this branch runs only when otherobj is a
                // utility code other than obj itself. For example, for UtilityCode1 this is
                // UtilityCode2 only.
                if (obj.FullObjectName != otherobj.FullObjectName &&
                    otherobj.FullObjectName == "Simon2x.UtilityCode1" |
                    otherobj.FullObjectName == "Simon2x.UtilityCode2")
                {
                    // utility codes 1/2 may share the value 4321 or both be empty
                    if(CommonValidation.StringValuesEqual(obj, otherobj) && Convert.ToString(otherobj.Value) != "4321" && Convert.ToString(otherobj.Value) != "")
                    {
                        if (showErrors)
                        {
                            ShowErrorMessage(String.Format(
                                EDUIRes.ResourceStrings.LoadString("CANNOT_SAME_AS"),
                                obj.Name, otherobj.Name));
                        }
                        return false;
                    }
                }
                else if (obj.FullObjectID != otherobj.FullObjectID &&
                         CommonValidation.StringValuesEqual(obj, otherobj))
                {
                    if (showErrors)
                    {
                        ShowErrorMessage(String.Format(
                            EDUIRes.ResourceStrings.LoadString("CANNOT_SAME_AS"),
                            obj.Name, otherobj.Name));
                    }
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Compares the edited sensor ID with the SensorID of every sensor in the array, skipping
        /// obj itself by FullObjectID.
        /// </summary>
        private static bool IsSensorValid(IObjectInstance obj, IPanelInstance panel, bool showErrors)
        {
            System.Int32 iCount = 0;

            IObjectInstance sensors = panel["Simon2x.Sensors()"];
            // If the array is missing or not an array, iCount stays 0 and the ID is accepted.
            if (null != sensors && sensors.IsArray)
            {
                iCount = sensors.ObjectCount;
            }

            for (int ctr = 0; ctr < iCount; ctr++)
            {
                string sensorID = "Simon2x.Sensors().SensorID";
                // Builds the indexed path. For ctr 2 the template becomes
                // "Simon2x.Sensors(2).SensorID".
                IObjectInstance markedSensor = panel[sensorID.Replace("()", "(" + ctr.ToString() + ")")];
                if (obj.FullObjectID != markedSensor.FullObjectID &&
                    CommonValidation.StringValuesEqual(obj, markedSensor, true))
                {
                    if (showErrors)
                    {
                        // Uses the Parent names so the message names the two sensors, not their ID
                        // fields.
                        ShowErrorMessage(String.Format(
                            EDUIRes.ResourceStrings.LoadString("CANNOT_SAME_AS"),
                            obj.Parent.Name, markedSensor.Parent.Name));
                    }
                    return false;
                }
            }

            return true;
        }

        #endregion

    }
}
