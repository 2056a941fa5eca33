/*
 * Checks edited values on a ConcordExpress panel model and sets security flags that control which
 * objects can be seen, edited, persisted or uploaded. Validate routes an object by its full name
 * to one of several uniqueness checks, and each check compares the value against its peers and can
 * show a message box when showErrors is true. A regular user code is checked by
 * IsRegularUserCodeValid, then IsCodeValid, then IsUniqueFromUserCodes. ValidateAccount and
 * LimitPropertyAccess only change Security flags on looked-up objects, based on OEM match, contact
 * state, snap card type and user rights.
 */
using System;
using System.Windows.Forms;
using PanelDefinition;
using EDUIWorkflowInterfaces;
using EDUIRes;

namespace Validation
{
	/// <summary>
	/// Holds only static members, so callers use it without creating an instance.
	/// </summary>
	internal class ConcordExpressValidation
	{
		/// <summary>
		/// The private constructor blocks instantiation from outside the class.
		/// </summary>
		private ConcordExpressValidation()
		{
		}
		
		/// <summary>
		/// The ID is returned as a string, so callers compare it as text rather than as a number.
		/// </summary>
		public static string PanelTypeID
		{
			get 
			{			
				return "2"; // Concord Express Panel Type ID Number
			}
		}

		/// <summary>
		/// Perform all object specific Validation
		/// </summary>
        public static bool Validate(IObjectInstance obj, IPanelInstance panel, bool showErrors)
		{
			string fullName = obj.FullObjectName;
            // Only exact full names reach IsCodeValid, so these four codes must stay unique
            // against each other and against every regular user code.
            switch (fullName)
            {
                case "ConcordExpress.GlobalSecurity.InstallerCode":
                case "ConcordExpress.GlobalSecurity.DealerCode":
                case "ConcordExpress.PartitionSecurity.DuressCode":
			    case "ConcordExpress.SystemMasterCode.SystemMasterCodeCode":
                    return IsCodeValid(obj, panel, showErrors);
            }

			// A regular user code needs both the object and its parent under RegularCodes( and a
			// name ending in ).UserCode, for example ConcordExpress.RegularCodes(3).UserCode.
			if ((obj.Parent != null) &&
				(obj.Parent.FullObjectName.StartsWith("ConcordExpress.RegularCodes(")) &&
				(obj.FullObjectName.StartsWith("ConcordExpress.RegularCodes(")) &&
				(obj.FullObjectName.EndsWith(").UserCode"))
				)
			{
				// The user has entered a Regular User Code.
                return IsRegularUserCodeValid(obj, panel, showErrors);
			}

			// Bus device IDs match the same way, for example ConcordExpress.BusDevices(0).BusDevID
			// with a parent that is also under BusDevices(.
			if ((obj.Parent != null) &&
				(obj.Parent.FullObjectName.StartsWith("ConcordExpress.BusDevices(")) &&
				(obj.FullObjectName.StartsWith("ConcordExpress.BusDevices(")) &&
				(obj.FullObjectName.EndsWith(").BusDevID"))
				)
			{
				// The user has entered a Bus Device.
                return IsBusDeviceValid(obj, panel, showErrors);
			}

            // Unlike the two checks above, the sensor check looks only at the object's own name
            // and does not look at its parent.
            if ((obj != null) &&
            (obj.FullObjectName.StartsWith("ConcordExpress.Sensors(")) &&
            (obj.FullObjectName.EndsWith(").SensorID"))
            )
            {
                // The user has entered a Sensor ID.
                return IsSensorValid(obj, panel, showErrors);
            }
            // Any object that matches none of the patterns passes without a check.
            return true;
		}

		public static void ValidateAccount(IPanelAccount panelAccount)
		{
			IObjectInstance tmp = null;
				
			// PanelVersion is always made non-uploadable, so the looked-up object must exist or
			// the next line throws.
			tmp = panelAccount.Panel.PanelDetails["ConcordExpress.PanelVersion"];
			tmp.Security.Uploadable = 0;

			// Any OEM result other than Match or PartitionMatch hides and locks the fixed list
			// below, whatever the contact state.
			if (panelAccount.OemResult != OEMResultCode.Match && panelAccount.OemResult != OEMResultCode.PartitionMatch)
			{
				// Do not permit edits. This is a dealer specific subset.
				string[] cStuff = {"ConcordExpress.DownloaderPhone"
										 , "ConcordExpress.GlobalSecurity.DownloaderCode"
										 , "ConcordExpress.GlobalSecurity.DealerCode"
										 , "ConcordExpress.PartitionSecurity.AccountNumber"
										 , "2."
										 , "ConcordExpress.CSPhones(0).CSPhoneNumber"
										 , "ConcordExpress.CSPhones(0).CSPhoneHighLevelReports"
										 , "ConcordExpress.CSPhones(0).CSPhoneLowLevelReports"
										 , "ConcordExpress.CSPhones(0).CSPhoneOpenCloseReports"
										 , "ConcordExpress.CSPhones(0).CSPhoneBackup"
										 , "ConcordExpress.CSPhones(0).CSPhoneReportingFormat"
										 , "ConcordExpress.CSPhones(1).CSPhoneNumber"
										 , "ConcordExpress.CSPhones(1).CSPhoneHighLevelReports"
										 , "ConcordExpress.CSPhones(1).CSPhoneLowLevelReports"
										 , "ConcordExpress.CSPhones(1).CSPhoneOpenCloseReports"
										 , "ConcordExpress.CSPhones(1).CSPhoneBackup"
										 , "ConcordExpress.CSPhones(1).CSPhoneReportingFormat"
										 , "ConcordExpress.PagerPhones(0).PagerPhoneNumber"
										 , "ConcordExpress.PagerPhones(0).PagerPhoneHighLevelReports"
										 , "ConcordExpress.PagerPhones(0).PagerPhoneLowLevelReports"
										 , "ConcordExpress.PagerPhones(0).PagerPhoneOpenCloseReports"
										 , "ConcordExpress.PagerPhones(0).PagerPhoneLatchkeyReports"
										 , "ConcordExpress.PagerPhones(0).PagerPhoneStreamlining"
										 , "ConcordExpress.PagerPhones(1).PagerPhoneNumber"
										 , "ConcordExpress.PagerPhones(1).PagerPhoneHighLevelReports"
										 , "ConcordExpress.PagerPhones(1).PagerPhoneLowLevelReports"
										 , "ConcordExpress.PagerPhones(1).PagerPhoneOpenCloseReports"
										 , "ConcordExpress.PagerPhones(1).PagerPhoneLatchkeyReports"
										 , "ConcordExpress.PagerPhones(1).PagerPhoneStreamlining"
										 , "ConcordExpress.PagerPhones(2).PagerPhoneNumber"
										 , "ConcordExpress.PagerPhones(2).PagerPhoneHighLevelReports"
										 , "ConcordExpress.PagerPhones(2).PagerPhoneLowLevelReports"
										 , "ConcordExpress.PagerPhones(2).PagerPhoneOpenCloseReports"
										 , "ConcordExpress.PagerPhones(2).PagerPhoneLatchkeyReports"
										 , "ConcordExpress.PagerPhones(2).PagerPhoneStreamlining"
				};

				// The null check skips names the panel does not define, so the list can hold
				// entries the model lacks.
				for (int i = 0; i < cStuff.Length; i++)
				{
					tmp = panelAccount.Panel.PanelDetails[cStuff[i]];
					if (tmp != null)
					{
						tmp.Security.Viewable = 0;
						tmp.Security.Editable = 0;

					}

				}
			}
			else
			{
				// For a matched account that has been contacted, these three objects stay visible
				// but become read-only.
				if (panelAccount.PanelContacted == true)
				{
					// Don't allow edits of download settings.
					string[] cDownloadObjects = { "2.20200.20035"
                                                   , "2.20200.20037"
                                                   , "2.20039.20040" };
					for (int i = 0; i < cDownloadObjects.Length; i++)
					{
						tmp = panelAccount.Panel.PanelDetails[cDownloadObjects[i]];
						if (tmp != null)
							tmp.Security.Editable = 0;

					}
				}

			}
		}

		/// <summary>
		/// Panel Level Property Rights
		/// </summary>
		/// <param name="panelDetails"></param>
		/// <param name="oUserRights"></param>
        public static void LimitPropertyAccess(
            IPanelInstance panelDetails,
            IUserRights oUserRights)
        {
            IObjectInstance tmp = null;

            if (panelDetails == null)
                return;

            // Collects the names of objects to hide, so the hiding loop below runs over an empty
            // list unless the snap card check adds to it.
            System.Collections.ArrayList oObjList = new System.Collections.ArrayList();
            tmp = panelDetails["ConcordExpress.SnapCard.SnapCardType"];
            if (tmp != null)
            {
                // The boxed value must be a byte, because unboxing to byte throws
                // InvalidCastException for any other type.
                if ((byte)tmp.Value == 8)
                {
                    oObjList.Add("ConcordExpress.SnapCard.SnapcardOutputOptions(2)");
                    oObjList.Add("ConcordExpress.SnapCard.SnapcardOutputOptions(3)");
                }
            }
            

            // Objects hidden here also lose Persistable, unlike the objects hidden for right 71
            // below.
            foreach (string oObjName in oObjList)
            {
                tmp = panelDetails[oObjName];
                if (tmp != null)
                {
                    tmp.Security.Viewable = 0;
                    tmp.Security.Editable = 0;
                    tmp.Security.Persistable = 0;
                }
            }

            // Each right with ID 71 clears the list and hides and locks the three global security
            // codes, so a duplicate right repeats the same work with no extra effect.
            foreach (IUserRight oRight in oUserRights)
            {
                if (oRight.ID == 71)
                {
                    oObjList.Clear();
                    oObjList.Add("ConcordExpress.GlobalSecurity.DownloaderCode");
                    oObjList.Add("ConcordExpress.GlobalSecurity.InstallerCode");
                    oObjList.Add("ConcordExpress.GlobalSecurity.DealerCode");
                    for (int i = 0; i < oObjList.Count; i++)
                    {
                        tmp = panelDetails[(string)oObjList[i]];
                        if (tmp != null)
                        {
                            tmp.Security.Viewable = 0;
                            tmp.Security.Editable = 0;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Shows a modal box with an OK button and the Hand icon, so validation blocks until the
        /// user dismisses it, and the caption comes from the resource strings.
        /// </summary>
        private static void ShowErrorMessage(string text)
        {
            System.Windows.Forms.MessageBox.Show(text,
                ResourceStrings.LoadString("VALIDATION_INVALIDVALUE"),
                System.Windows.Forms.MessageBoxButtons.OK,
                System.Windows.Forms.MessageBoxIcon.Hand);
        }

        private static bool IsUniqueFromUserCodes(IObjectInstance obj, IPanelInstance panel, bool showErrors)
        {
            int nUserCodes = 0;
            // The count comes from the RegularCodes() array object, so a missing or non-array
            // entry gives zero and the method returns true.
            IObjectInstance codeCount = panel["ConcordExpress.RegularCodes()"];
            if ((codeCount != null) && (codeCount.IsArray))
            {
                nUserCodes = codeCount.ObjectCount;
            }

            for (int nIndex = 0; nIndex < nUserCodes; nIndex++)
            {
                // When the edited object is named Code, the parent's name is shown instead, to
                // give the message a meaningful label.
                string source = obj.Name;
                if (obj.Name == "Code")
                {
                    source = obj.Parent.Name;
                }

                string testObjectName = "ConcordExpress.RegularCodes().UserCode";
                // Builds the indexed name, so with nIndex 2 it looks up
                // ConcordExpress.RegularCodes(2).UserCode.
                IObjectInstance testObject = panel[testObjectName.Replace("()", "(" + nIndex.ToString() + ")")];

                // Comparing FullObjectID skips the edited object itself, and the first other code
                // holding an equal string value fails the check.
                if ((obj.FullObjectID != testObject.FullObjectID) && CommonValidation.StringValuesEqual(obj, testObject))
                {
                    if (showErrors)
                    {
                        ShowErrorMessage(string.Format(ResourceStrings.LoadString("CANNOT_SAME_AS")
                      , source
                      , testObject.Parent.Name));
                    }

                    return false;
                }
            }
            return true;
        }

        private static bool IsCodeValid(IObjectInstance obj, IPanelInstance panel, bool showErrors)
        {
            // These are the same four names Validate sends here, so each one is compared against
            // the other three.
            string[] ConfigurationTypes = { "ConcordExpress.GlobalSecurity.InstallerCode", "ConcordExpress.GlobalSecurity.DealerCode", "ConcordExpress.PartitionSecurity.DuressCode", "ConcordExpress.SystemMasterCode.SystemMasterCodeCode" };

            for (int nIndex = 0; nIndex < ConfigurationTypes.Length; nIndex++)
            {
                string test = string.Empty;
                string source = obj.Name;
                if (obj.Name == "Code")
                {
                    source = obj.Parent.Name;
                }

                IObjectInstance testObject = panel[ConfigurationTypes[nIndex]];

                // Picks the display name of the conflicting object the same way source is picked
                // for the edited object.
                if (testObject.Name == "Code")
                {
                    test = testObject.Parent.Name;
                }
                else
                {
                    test = testObject.Name;
                }

                // The edited object is skipped by ID, so a code never conflicts with itself.
                if ((obj.FullObjectID != testObject.FullObjectID) && CommonValidation.StringValuesEqual(obj, testObject))
                {
                    if (showErrors)
                    {
                        ShowErrorMessage(string.Format(ResourceStrings.LoadString("CANNOT_SAME_AS")
                      , source
                      , test));
                    }

                    return false;
                }
            }

            // Only after no configuration code matches are the regular user codes checked too.
            return IsUniqueFromUserCodes(obj, panel, showErrors);
        }

		private static bool IsRegularUserCodeValid(IObjectInstance obj, IPanelInstance panel, bool showErrors)
		{
			IObjectInstance userCode;
			int nUserCodes = 0;
			// Here the count is read from the RegularCodes().UserCode object, not from
			// RegularCodes() as IsUniqueFromUserCodes does.
			userCode = panel["ConcordExpress.RegularCodes().UserCode"];
			if ((userCode != null) && (userCode.IsArray))
			{
				nUserCodes = userCode.ObjectCount;	
			}

			for (int nIndex = 0; nIndex < nUserCodes; nIndex++)
			{
                string testObjectName = "ConcordExpress.RegularCodes().UserCode";
				userCode = panel[testObjectName.Replace("()", "(" + nIndex.ToString() + ")")];

				// The message names the parents, so the user sees which two code entries share a
				// value.
				if ((obj.FullObjectID != userCode.FullObjectID) && CommonValidation.StringValuesEqual(obj, userCode))
				{
                    if (showErrors)
                    {
                        ShowErrorMessage(string.Format(ResourceStrings.LoadString("CANNOT_SAME_AS"),
                            obj.Parent.Name,
                            userCode.Parent.Name));
                    }                
					return false;
				}
			}            

			// IsCodeValid runs IsUniqueFromUserCodes again, so user codes are compared twice, but
			// a value that passed here passes that second check as well.
			return IsCodeValid(obj, panel, showErrors);
		}

		private static bool IsBusDeviceValid(IObjectInstance obj, IPanelInstance panel, bool showErrors)
		{
			IObjectInstance busDevice;
			int nBusDevices = 0;
            string strText;
			// No bus devices means the loop is skipped and the ID is accepted.
			busDevice = panel["ConcordExpress.BusDevices()"];
			if ((busDevice != null) && (busDevice.IsArray))
			{
				nBusDevices = busDevice.ObjectCount;	
			}

			for (int nIndex = 0; nIndex < nBusDevices; nIndex++)
			{
				string testObjectName = "ConcordExpress.BusDevices().BusDevID";
				busDevice = panel[testObjectName.Replace("()", "(" + nIndex.ToString() + ")")];

				// Uses the three-argument StringValuesEqual overload with true, the same call the
				// sensor check makes.
				if ((obj.FullObjectID != busDevice.FullObjectID) && CommonValidation.StringValuesEqual(obj, busDevice, true))
				{
                    if (showErrors)
                    {
                        strText = ResourceStrings.LoadString("CANNOT_SAME_AS");
                        ShowErrorMessage(string.Format(strText      , obj.Parent.Name
                                                                    , busDevice.Parent.Name));
                    }
					return false;
				}
			}

			// Bus device IDs are checked only against each other, not against codes or sensors.
			return true;
		}

        private static bool IsSensorValid(IObjectInstance obj, IPanelInstance panel, bool showErrors)
        {
            IObjectInstance sensor;
            int nSensors = 0;
            int nEncryptedSensors = 0;
            string strText;

            sensor = panel["ConcordExpress.Sensors()"];
            if ((sensor != null) && (sensor.IsArray))
            {
                nSensors = sensor.ObjectCount;
            }

            // Each pass checks one sensor for a clash with the edited ID, then sets child 20196 on
            // that sensor's parent to true when its value as text is longer than 11 characters and
            // to false otherwise, and counts the true cases.
            for (int nIndex = 0; nIndex < nSensors; nIndex++)
            {
                string testObjectName = "ConcordExpress.Sensors().SensorID";
                sensor = panel[testObjectName.Replace("()", "(" + nIndex.ToString() + ")")];

                if ((obj.FullObjectID != sensor.FullObjectID) && CommonValidation.StringValuesEqual(obj, sensor, true))
                {
                    if (showErrors)
                    {
                        strText = ResourceStrings.LoadString("CANNOT_SAME_AS");
                        ShowErrorMessage(string.Format(strText, obj.Parent.Name
                                                              , sensor.Parent.Name));
                    }
                    // An early return here leaves the flags of later sensors as they were.
                    return false;
                }

				// Updated for Message Encryption.
				if (sensor.Value != null && Convert.ToString(sensor.Value).Length > 11)
				{
					// The Nth Sensors Encrypted Status is:
					((IObjectInstance)sensor.Parent).Children["20196"].Value = true;
					nEncryptedSensors ++;
					// The 17th long sensor value fails validation, so at most 16 are allowed, and
					// sensors after it keep their old flags.
					if (nEncryptedSensors > 16)
					{
						if (showErrors)
						{
							ShowErrorMessage(string.Format(ResourceStrings.LoadString("ENCRYPTED_SENSORS")));
						}
						return false;
					}
				}
				else
				{
					((IObjectInstance)sensor.Parent).Children["20196"].Value = false;
				}

            }

            // Reaching here means no clash was found and no more than 16 sensors were flagged, and
            // every sensor's flag has been refreshed.
            return true;
        }
	}
}
