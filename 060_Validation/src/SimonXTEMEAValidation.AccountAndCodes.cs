/*
 * Sets instance-scoped security flags on panel properties and validates access codes. The account
 * and user-rights routines look up fixed lists of property paths on the panel and restrict who may
 * view or edit them, depending on the OEM session result, whether the panel was contacted, and the
 * user's rights. The two code checks reject a code that duplicates any of twelve code properties,
 * then check its length against the panel's AccessCodeLength setting. When asked to, they report
 * the first failure in a modal message box.
 */
using System;
using System.Collections;
using System.Windows.Forms;
using System.Runtime.CompilerServices;
using EDUIWorkflowInterfaces;
using PanelDefinition;
using EDUIRes;
using Microsoft.CSharp;

namespace Validation
{
	partial class SimonXTEMEAValidation
	{
		public static void ValidateAccount(IPanelAccount panelAccount)
		{
			IObjectInstance instance = null;
			// Runs before any branch, so the panel version property is marked uploadable at
			// instance scope on every call.
			instance = ((IDeviceInstance)panelAccount.Panel.PanelDetails)["SimonXTEMEA.PanelVersion"];
			instance.Security.Uploadable = (COMPONENT_SCOPE.INST	);

			// Any OEM result other than a new or continued session locks the whole list and
			// returns early, so the contacted-panel branch below runs only for those two session
			// kinds.
			if (panelAccount.OemResult != (int)OemAccountRegistration.NewSession && panelAccount.OemResult != (int)OemAccountRegistration.ContinuedSession)
			{
				string[] lockedFields = new string[] {"51.110", "51.20049.111", "51.113", "SimonXTEMEA.Phones.DownloaderPhone" , "SimonXTEMEA.CSPhones(0).CSPhoneNumber", "SimonXTEMEA.CSPhones(1).CSPhoneNumber", "SimonXTEMEA.CSPhones(2).CSPhoneNumber", "SimonXTEMEA.CSPhones(3).CSPhoneNumber", "SimonXTEMEA.ReportingChannels.PhoneMod1", "SimonXTEMEA.ReportingChannels.PhoneMod2", "SimonXTEMEA.ReportingChannels.PhoneMod3", "SimonXTEMEA.ReportingChannels.PhoneMod4", "SimonXTEMEA.PhoneLock"};
				for (int i=0; i<lockedFields.Length; i++)
				{
					instance = ((IDeviceInstance)panelAccount.Panel.PanelDetails)[lockedFields[i]];	
					// Lookups that return null are skipped, so paths absent from this panel are
					// ignored.
					if (instance != null)
                    {
											instance.Security.Viewable = COMPONENT_SCOPE.INST;
											instance.Security.Editable = COMPONENT_SCOPE.INST;
					}
				}
				return;
			}
			if (panelAccount.PanelContacted)
			{
				// Only these three fields are restricted after contact, and only their editability
				// changes; their visibility is left as it was.
				string[] hardFields = new string[] {"51.110", "51.20049.111", "51.113"};
				for (int i=0; i<hardFields.Length;i++)
				{
					instance =((IDeviceInstance)panelAccount.Panel.PanelDetails)[hardFields[i]];
					if (instance != null)
					{
						instance.Security.Editable = COMPONENT_SCOPE.INST;
					}
				}
			}
		}


		public static void LimitPropertyAccess(IPanelInstance panelDetails, IUserRights oUserRights)
		{
			IObjectInstance instance = null;

			if (panelDetails == null)
			{
				return;
			}
			ArrayList propertiesLocked = new ArrayList();
			// Each right with ID 71 clears and rebuilds the list, so duplicate rights only reapply
			// the same three locks. Without that right, nothing is changed.
			foreach (IUserRight right in oUserRights)
			{
				if (right.ID == 71)
				{
					propertiesLocked.Clear();
					propertiesLocked.Add("SimonXTEMEA.DownloaderCode");

					propertiesLocked.Add("SimonXTEMEA.SpecificCodes.DealerCode");
					propertiesLocked.Add("SimonXTEMEA.SpecificCodes.InstallerCode");

					for(int i=0;i<propertiesLocked.Count;i++)
					{
						instance = ((IDeviceInstance)panelDetails)[(string)propertiesLocked[i]];
						if (instance != null)
                        {
                            instance.Security.Viewable = COMPONENT_SCOPE.INST;
                            instance.Security.Editable = COMPONENT_SCOPE.INST;
                        }
					}
				}
			}
		}

		private static void ShowErrorMessage(string text)
		{
			// The caption comes from the VALIDATION_INVALIDVALUE resource and the box blocks until
			// OK is pressed.
			MessageBox.Show(text, ResourceStrings.LoadString("VALIDATION_INVALIDVALUE"), MessageBoxButtons.OK, MessageBoxIcon.Hand);
		}

		private static bool IsCodeValid(IObjectInstance obj, IPanelInstance panel, bool showErrors)
		{
			IObjectInstance objectInstance;

			string[] propertiesLocked = new string[] {"SimonXTEMEA.SpecificCodes.InstallerCode", "SimonXTEMEA.SpecificCodes.DealerCode", "SimonXTEMEA.RegularCodes(0).UserCodeCode", "SimonXTEMEA.RegularCodes(1).UserCodeCode", "SimonXTEMEA.RegularCodes(2).UserCodeCode", "SimonXTEMEA.RegularCodes(3).UserCodeCode", "SimonXTEMEA.RegularCodes(4).UserCodeCode", "SimonXTEMEA.RegularCodes(5).UserCodeCode", "SimonXTEMEA.RegularCodes(6).UserCodeCode", "SimonXTEMEA.RegularCodes(7).UserCodeCode", "SimonXTEMEA.SpecificCodes.PanicCode", "SimonXTEMEA.SpecificCodes.SystemMasterCode"};

			for(int i=0;i<propertiesLocked.Length;i++)
			{
				objectInstance = ((IDeviceInstance)panel)[propertiesLocked[i]];
				// Matching FullObjectID excludes the code being validated from the comparison. The
				// first duplicate among the twelve returns false before the length check runs.
				if (obj.FullObjectID != objectInstance.FullObjectID && CommonValidation.StringValuesEqual(obj, objectInstance))
				{
					if (showErrors)
					{
						ShowErrorMessage(string.Format(ResourceStrings.LoadString("CANNOT_SAME_AS"), obj.FullName, objectInstance.FullName));
					}
					return false;
				}
			}

			if(!IsCodeLengthValid(obj, panel))
			{
	 			if (showErrors)
	  			{
					ShowErrorMessage(ResourceStrings.LoadString("CODE_LENGTH_NOT_VALID"));
				}
				return false;
			}
			return true;
		}

		private static bool AreSpecialCodesValid(IObjectInstance obj, IPanelInstance panel, bool showErrors)
		{
			IObjectInstance objectInstance;

			string[] propertiesLocked = new string[] {"SimonXTEMEA.SpecificCodes.InstallerCode", "SimonXTEMEA.SpecificCodes.DealerCode", "SimonXTEMEA.RegularCodes(0).UserCodeCode", "SimonXTEMEA.RegularCodes(1).UserCodeCode", "SimonXTEMEA.RegularCodes(2).UserCodeCode", "SimonXTEMEA.RegularCodes(3).UserCodeCode", "SimonXTEMEA.RegularCodes(4).UserCodeCode", "SimonXTEMEA.RegularCodes(5).UserCodeCode", "SimonXTEMEA.RegularCodes(6).UserCodeCode", "SimonXTEMEA.RegularCodes(7).UserCodeCode", "SimonXTEMEA.SpecificCodes.PanicCode", "SimonXTEMEA.SpecificCodes.SystemMasterCode"};

			for(int i=0;i<propertiesLocked.Length;i++)
			{
				objectInstance = ((IDeviceInstance)panel)[propertiesLocked[i]];
				// Because | binds tighter than &&, this reads as: the other property is not obj
				// itself and is either the dealer or installer code.
				if (obj.FullObjectName != objectInstance.FullObjectName && objectInstance.FullObjectName == "SimonXTEMEA.SpecificCodes.DealerCode" | objectInstance.FullObjectName == "SimonXTEMEA.SpecificCodes.InstallerCode")
				{
					// A match with the dealer or installer code is tolerated when that code's
					// value is "4321" or empty. For example, obj "4321" against an InstallerCode
					// of "4321" passes, while "1234" against "1234" fails.
					if (CommonValidation.StringValuesEqual(obj, objectInstance) && (Convert.ToString(objectInstance.Value) != "4321" && Convert.ToString(objectInstance.Value) != ""))
					{
						if (showErrors)
						{
							ShowErrorMessage(string.Format(ResourceStrings.LoadString("CANNOT_SAME_AS"), obj.FullName, objectInstance.FullName));
						}
						return false;
					}
				}
				else if (obj.FullObjectID != objectInstance.FullObjectID && CommonValidation.StringValuesEqual(obj, objectInstance))
				{
					if (showErrors)
					{
						ShowErrorMessage(string.Format(ResourceStrings.LoadString("CANNOT_SAME_AS"), obj.FullName, objectInstance.FullName));
					}
					return false;
				}
			}

			if(!IsCodeLengthValid(obj, panel))
			{
	 			if (showErrors)
	  			{
					ShowErrorMessage(ResourceStrings.LoadString("CODE_LENGTH_NOT_VALID"));
				}
				return false;
			}
			return true;
		}

		private static bool IsCodeLengthValid(IObjectInstance obj, IPanelInstance paneldetails)
		{
			IObjectInstance retObj = ((IDeviceInstance)paneldetails)["SimonXTEMEA.SpecificCodes.AccessCodeLength"];
			// A code with no value always passes the length check.
			if (obj.Value == null)
			{
				return true;
			}
			else
			{
				string myCode = obj.Value.ToString();
				// If AccessCodeLength is not numeric, codes of any length are accepted.
				if (CommonValidation.IsNumeric(retObj.Value))
				{
					// An empty code passes. With a length of 4, "1234" passes and "123" fails.
					if (myCode.Length != Convert.ToInt32(retObj.Value) && myCode.Length > 0)
					{
						return false;
					}
					return true;
				}
				return true;
			}
		}

	}
}
