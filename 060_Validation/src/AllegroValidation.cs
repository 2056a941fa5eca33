/*
 * Checks Allegro panel properties for conflicting values and limits which properties can be
 * uploaded, viewed, edited or persisted. Validate routes an edited object by its full name to one
 * of three uniqueness checks. Each check asks CommonValidation.FindEqualObjectInstance for another
 * instance with the same value, treats any non-null result as a clash, and shows a message only
 * when showErrors is set. ValidateAccount and LimitPropertyAccess work on the whole panel, setting
 * COMPONENT_SCOPE.NONE on the security flags of named properties according to the account state
 * and the user's rights. Every method is static, the class keeps no state, and the private
 * constructor stops instantiation.
 */
using System;
using System.Collections;

using PanelDefinition;
using EDUIWorkflowInterfaces;
using EDUIRes;

namespace Validation
{
	internal class AllegroValidation
	{
		#region private constructor

		private AllegroValidation() {}

		#endregion
		#region public properties

		public static string PanelTypeID
		{
			get { return "5";}
		}

		#endregion
		#region public functions

		public static bool Validate(IObjectInstance obj, IPanelInstance panel, bool showErrors)
		{
			string name = obj.FullObjectName;
			// The five security codes are checked against each other and against the user codes.
			if ((name == "Allegro.SecurityCodes.DuressCode") ||
				(name == "Allegro.SecurityCodes.InstallCode") ||
				(name == "Allegro.SecurityCodes.DealerCode") ||
				(name == "Allegro.SecurityCodes.ManagerCode") ||
				(name == "Allegro.SecurityCodes.MaintenanceCode"))
			{
				return AreSpecialCodesValid(obj, panel, showErrors);
			}
            else if (obj != null && obj.FullObjectName.StartsWith("Allegro.UserCodes(") && obj.FullObjectName.EndsWith(")"))
			{
				// Matches names like Allegro.UserCodes(3), which start with the collection prefix
				// and end with the index bracket; a member inside a user code, such as
				// Allegro.UserCodes(3).Name, does not end with a bracket and falls through to
				// true.
				return IsRegularUserCodeValid(obj, panel, showErrors);
			}
            else if (obj != null && obj.FullObjectName.StartsWith("Allegro.Sensors("))
            {
                // Only the SensorID and DeviceType members of a sensor are checked;
                // Allegro.Sensors(2).SensorID goes on, while Allegro.Sensors(2).Name returns true
                // below.
                if (obj.FullObjectName.EndsWith("SensorID") ||
                    obj.FullObjectName.EndsWith("DeviceType"))
                {
                    return IsSensorValid(obj, panel, showErrors);
                }
            }

			// Any name not matched above, including sensor members other than the two checked, is
			// accepted.
			return true;
		}

		public static void ValidateAccount(IPanelAccount panelAccount)
		{
			//Default values
			IObjectInstance obj = null;

			// Hide Panel Version From Downloader.
			obj = panelAccount.Panel.PanelDetails["Allegro.MainPanelVersion"];
			if (obj != null)
			{
				// This runs before the OemResult test, so it applies whichever branch follows.
				obj.Security.Uploadable = COMPONENT_SCOPE.NONE;
			}

			// For any OemResult other than 0 or 1, the downloader, account and central station
			// phone properties are hidden and made read-only, and the method returns without
			// reaching the PanelContacted lock below.
			if (panelAccount.OemResult != 0 &&
				panelAccount.OemResult != 1)
			{
				string[] hideProperties = new string[]
					{"Allegro.DownloaderPhoneNumber", "Allegro.DLCode", "Allegro.SecurityCodes.DealerCode", "Allegro.Account", 
						"Allegro.CSPhones(0).CSPhoneNumber", "Allegro.CSPhones(0).CSPhoneHighLevelReports", "Allegro.CSPhones(0).CSPhoneLowLevelReports", 
						"Allegro.CSPhones(0).CSPhoneOpenReports", "Allegro.CSPhones(0).CSPhoneCloseReports", "Allegro.CSPhones(1).CSPhoneBackup", "Allegro.CSPhones(0).CSPhoneReportingFormat", 
						"Allegro.CSPhones(1).CSPhoneNumber", "Allegro.CSPhones(1).CSPhoneHighLevelReports", "Allegro.CSPhones(1).CSPhoneLowLevelReports", 
						"Allegro.CSPhones(1).CSPhoneCloseReports", "Allegro.CSPhones(1).CSPhoneOpenReports", "Allegro.CSPhones(1).CSPhoneReportingFormat"};

				for (int i = 0; i < hideProperties.Length; ++i)
				{
					obj = panelAccount.Panel.PanelDetails[hideProperties[i]];
					// Properties missing from this panel come back null and are skipped.
					if (obj != null)
					{
						obj.Security.Viewable = COMPONENT_SCOPE.NONE;
						obj.Security.Editable = COMPONENT_SCOPE.NONE;
					}
				}
				return;
			}
			
			// Once the panel has been contacted, the download code, dealer code and account stay
			// visible but can no longer be edited.
			if (panelAccount.PanelContacted)
			{
				string[] lockProperties = new string[]
					{"Allegro.DLCode", "Allegro.SecurityCodes.DealerCode", "Allegro.Account"};

				for (int j = 0; j < lockProperties.Length; ++j)
				{
					obj = panelAccount.Panel.PanelDetails[lockProperties[j]];
					if (obj != null)
					{
						obj.Security.Editable = COMPONENT_SCOPE.NONE;
					}
				}
			}
		}

		public static void LimitPropertyAccess(IPanelInstance panelDetails, IUserRights oUserRights)
		{
			IObjectInstance obj = null;

			if (panelDetails == null)
				return;
		
			// The list starts with properties hidden from every user, then is reused for the
			// rights-specific list.
			System.Collections.ArrayList hideProperties = new System.Collections.ArrayList();
		
			//Default Values
			hideProperties.Add("Allegro.CSPhones(0).CSPhoneBackup");
			
			foreach(string strPropName in hideProperties)
			{
				obj = panelDetails[strPropName];
				if (obj != null)
				{
					obj.Security.Viewable = COMPONENT_SCOPE.NONE;
					obj.Security.Editable = COMPONENT_SCOPE.NONE;
					// Persistable is cleared as well, unlike the rights-based hiding below.
					obj.Security.Persistable = COMPONENT_SCOPE.NONE;
				}
			}

			foreach (IUserRight right in oUserRights)
			{
				// A right with ID 71 hides the download, installer and dealer codes; Clear drops
				// the default entry so it is not processed again, and several matching rights just
				// repeat the same settings.
				if (right.ID == 71)
				{
					hideProperties.Clear();
					hideProperties.Add("Allegro.DLCode");
					hideProperties.Add("Allegro.SecurityCodes.InstallCode");
					hideProperties.Add("Allegro.SecurityCodes.DealerCode");

					for (int i = 0; i < hideProperties.Count; ++i)
					{
						obj = panelDetails[(string)hideProperties[i]];
						if (obj != null)
						{
							obj.Security.Viewable = COMPONENT_SCOPE.NONE;
							obj.Security.Editable = COMPONENT_SCOPE.NONE;
						}
					}
				}
			}
		}

		#endregion
		#region support functions

		private static bool IsUniqueFromUserCodes(IObjectInstance obj, IPanelInstance panel, bool showErrors)
		{
			// The user-code pattern is passed for both arguments, so obj is compared with the user
			// code instances; a non-null result is the clashing instance, which the message uses.
			IObjectInstance panelDetails = CommonValidation.FindEqualObjectInstance(obj, "Allegro.UserCodes()", "Allegro.UserCodes()", panel);

			if (panelDetails != null)
			{
				if (showErrors)
				{
					CommonValidation.ShowMessageUseParent(ResourceStrings.LoadString("ALLEGRO_UNIQUEUSERCODE"), obj, panelDetails, "Code");
				}
				return false;
			}
			return true;
		}

		private static bool IsRegularUserCodeValid(IObjectInstance obj, IPanelInstance panel, bool showErrors)
		{
			// A user code must differ from the other user codes and from the five security codes;
			// AreSpecialCodesValid repeats the user-code check after the security codes.
			if (!IsUniqueFromUserCodes(obj, panel, showErrors))
			{
				return false;
			}
			return AreSpecialCodesValid(obj, panel, showErrors);
		}

		private static bool AreSpecialCodesValid(IObjectInstance obj, IPanelInstance panel, bool showErrors)
		{
			string[] propNames = new string[] {"Allegro.SecurityCodes.InstallCode", 
												"Allegro.SecurityCodes.DealerCode", 
												"Allegro.SecurityCodes.DuressCode",
												"Allegro.SecurityCodes.ManagerCode",
												"Allegro.SecurityCodes.MaintenanceCode"};

			// Any security code holding the same value as obj is a conflict; with no conflict, obj
			// must still differ from every user code.
			IObjectInstance panelDetails = CommonValidation.FindEqualObjectInstance(obj, propNames, panel);
			if (panelDetails != null)
			{
				if (showErrors)
				{
					CommonValidation.ShowMessageUseParent(ResourceStrings.LoadString("ALLEGRO_UNIQUEUSERCODE"), obj, panelDetails, "Code");
				}
				return false;
			}

			return IsUniqueFromUserCodes(obj, panel, showErrors);
		}

		private static bool IsSensorValid(IObjectInstance obj, IPanelInstance panel, bool showErrors)
		{
			// A duplicate SensorID reports the parent names of both sensors rather than the
			// values.
			IObjectInstance panelDetails = CommonValidation.FindEqualObjectInstance(obj, "Allegro.Sensors()", "Allegro.Sensors().SensorID", panel, true);
			if (panelDetails != null)
			{
				if (showErrors)
				{
					CommonValidation.ShowMessage(ResourceStrings.LoadString("ALLEGRO_UNIQUEUSERCODE"), 
						obj.Parent.Name, 
						panelDetails.Parent.Name);
				}
				return false;
			}
			else if (obj.FullObjectName.EndsWith("DeviceType") && obj.Value != null && Convert.ToString(obj.Value) != "0")
			{
				panelDetails = null;
				string strErrorMessage = "";
				// A nonzero DeviceType must not repeat on another sensor; a value of 0 skips this
				// lookup, so many sensors may share it.
				panelDetails = CommonValidation.FindEqualObjectInstance(obj, "Allegro.Sensors()", "Allegro.Sensors().DeviceType", panel, true);
				if (panelDetails != null)
				{
					strErrorMessage = Convert.ToString(obj.Value);
					// For enumerated restrictions the message shows the enum name for the value
					// instead of the raw number.
					if (obj.Restrictions.Restriction.Type == RESTRICTION_TYPE.ENUMERATED)
					{
						IEnumeratedType enumType = (IEnumeratedType)obj.Restrictions.Restriction;
						strErrorMessage = enumType.GetName(obj.Value);
					}
					
					if (showErrors)
					{
						CommonValidation.ShowMessage(ResourceStrings.LoadString("ALLEGRO_VALIDSENSOR"), strErrorMessage);
					}
					return false;
				}
			}
			return true; 
		}

		private static bool IsNumeric(object Expression)
		{
			double d;

			// NumberStyles.Any with invariant formatting accepts signs, decimal points, thousands
			// separators, exponents and parentheses, so "1,234.5" and "(2)" both pass.
			return double.TryParse(Convert.ToString(Expression), System.Globalization.NumberStyles.Any, System.Globalization.NumberFormatInfo.InvariantInfo, out d);
		}

		private static bool IsInteger(object expression)
		{
			double d;

			// NumberStyles.Integer allows only surrounding whitespace, a leading sign and digits,
			// so " -12 " passes but "1.5" fails; parsing into a double lets long digit strings
			// succeed without overflow.
			return double.TryParse(Convert.ToString(expression), System.Globalization.NumberStyles.Integer, System.Globalization.NumberFormatInfo.InvariantInfo, out d);
		}
		#endregion
	}
}
