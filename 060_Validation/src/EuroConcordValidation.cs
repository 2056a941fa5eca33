/*
 * Checks edited configuration values for one panel type and limits which of its properties can be
 * seen, edited, saved or uploaded. Validate sends an edited object, picked by its full name or
 * full ID, to one private check; each check looks through the panel for a conflicting value via
 * CommonValidation, can show a message box, and returns false on a conflict. ValidateAccount and
 * LimitPropertyAccess instead change the Security scopes of panel properties. These depend on the
 * connection result, the firmware revision and the user's rights. ValidateAccount stores the
 * parsed revision in the static Revision field, which is shared by every call in the process.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Windows.Forms;
using EDUIRes;
using EDUIWorkflowInterfaces;
using PanelDefinition;

namespace Validation
{
	/// <summary>
	/// Has only static members, and the private constructor below keeps it from being created as an
	/// instance.
	/// </summary>
	internal class EuroConcordValidation
	{
		private EuroConcordValidation()
		{
		}

		/// <summary>
		/// The same "83" is the first segment of the object IDs matched and looked up throughout
		/// this class, such as "83.20209(".
		/// </summary>
		public static string PanelTypeID
		{
			get
			{
				return "83";
			}
		}

		/// <summary>
		/// Tries the rules in a fixed order and uses the first one that matches the object. Named
		/// security codes come first, then regular user codes, bus device IDs, sensor IDs and
		/// schedule assignments. An object that matches none of them is valid.
		/// </summary>
		public static bool Validate(IObjectInstance obj, IPanelInstance panel, bool showErrors)
		{
			string fullObjectName = obj.FullObjectName;
			switch (fullObjectName)
			{
			case "EuroConcord.GlobalSecurity.InstallerCode":
			case "EuroConcord.GlobalSecurity.DealerCode":
			case "EuroConcord.PartitionSecurity(0).DuressCode":
			case "EuroConcord.PartitionSecurity(1).DuressCode":
			case "EuroConcord.SystemMasterCode.SecurityCodeMaster":
			case "EuroConcord.PartitionMasterCodes(0).SecurityCodeCode":
			case "EuroConcord.PartitionMasterCodes(1).SecurityCodeCode":
			case "EuroConcord.PartitionAV.PartitionAVAccessCode":
				// IsCodeValid compares against these same eight names, so a code added here must
				// also be added to its array.
				return EuroConcordValidation.IsCodeValid(obj, panel, showErrors);
			}
			// Handles the children of an element whose ID starts with "83.20209(". A child whose
			// ID ends in ").20003" is itself the code being checked.
			if (obj.Parent != null && obj.Parent.FullObjectID.StartsWith("83.20209("))
			{
				if (obj.FullObjectID.StartsWith("83.20209(") && obj.FullObjectID.EndsWith(").20003"))
				{
					return EuroConcordValidation.IsRegularUserCodeValid(obj, panel, showErrors);
				}
				// When the partition field changes, the sibling code is checked again, because the
				// same-partition check depends on both fields. For example,
				// "EuroConcord.RegularCodes(4).UserCodePartition" is cut before
				// "UserCodePartition" and becomes "EuroConcord.RegularCodes(4).UserCodeCode".
				if (obj.FullObjectName.StartsWith("EuroConcord.RegularCodes(") && obj.FullObjectName.IndexOf("UserCodePartition") > 0)
				{
					int partitionPos = obj.FullObjectName.IndexOf("UserCodePartition");
					string codeName = obj.FullObjectName.Substring(0, partitionPos) + "UserCodeCode";
					return EuroConcordValidation.IsRegularUserCodeValid(panel[codeName], panel, showErrors);
				}
			}
			if (obj.Parent != null && obj.Parent.FullObjectID.StartsWith("83.20158(") && obj.FullObjectName.StartsWith("EuroConcord.BusDevices(") && obj.FullObjectName.EndsWith(").BusDevID"))
			{
				return EuroConcordValidation.IsBusDeviceValid(obj, panel, showErrors);
			}
			if (obj != null && obj.FullObjectName.StartsWith("EuroConcord.Sensors(") && obj.FullObjectName.EndsWith(").SensorID"))
			{
				return EuroConcordValidation.IsSensorValid(obj, panel, showErrors);
			}
			// Returns true unless the name is an entry of a schedule assignment array, in which
			// case it returns the result of IsScheduleAssignmentValid.
			return obj == null || !obj.FullObjectName.StartsWith("EuroConcord.PartitionScheduleAssignments(") || obj.FullObjectName.IndexOf(").SchedAssignUsesSchedule(") < 0 || EuroConcordValidation.IsScheduleAssignmentValid(obj, panel, showErrors);
		}

		/// <summary>
		/// The "EuroConcord.PanelVersion" entry is used without a null check, so the panel must
		/// provide it.
		/// </summary>
		public static void ValidateAccount(IPanelAccount panelAccount)
		{
			IObjectInstance objectInstance = null;
			objectInstance = panelAccount.Panel.PanelDetails["EuroConcord.PanelVersion"];
			objectInstance.Security.Uploadable = COMPONENT_SCOPE.NONE;
			// Revision has to be set here, before the revision comparisons further down read it.
			EuroConcordValidation.Revision = CommonValidation.VersionTryParse(panelAccount.Panel.Type.Revision);
			// Runs when the OEM result is neither success nor a lost connection. Each listed
			// property that exists is hidden and locked, and names the panel doesn't have are
			// skipped.
			if (panelAccount.OemResult != OEM_RESULT_CODES.SUCCESS && panelAccount.OemResult != OEM_RESULT_CODES.CONNECTION_LOST)
			{
				string[] array = new string[]
				{
					"83.20302.20061",
					"83.20200.20035",
					"83.20200.20037",
					"83.20039(0).20040",
					"83.",
					"83.20039(1).20040",
					"83.",
					"83.20048(0).20049",
					"83.20048(0).20050",
					"83.20048(0).20051",
					"83.20048(0).20052",
					"83.20048(0).20053",
					"83.20048(0).20054",
					"83.20048(0).20055",
					"83.20048(1).20049",
					"83.20048(1).20050",
					"83.20048(1).20051",
					"83.20048(1).20052",
					"83.20048(1).20053",
					"83.20048(1).20054",
					"83.20048(1).20055",
					"83.20048(2).20049",
					"83.20048(2).20050",
					"83.20048(2).20051",
					"83.20048(2).20052",
					"83.20048(2).20053",
					"83.20048(2).20054",
					"83.20048(2).20055"
				};
				for (int i = 0; i < array.Length; i++)
				{
					objectInstance = panelAccount.Panel.PanelDetails[array[i]];
					if (objectInstance != null)
					{
						objectInstance.Security.Viewable = COMPONENT_SCOPE.NONE;
						objectInstance.Security.Editable = COMPONENT_SCOPE.NONE;
					}
				}
			}
			else if (panelAccount.PanelContacted)
			{
				string[] readOnlyIds = new string[]
				{
					"83.20200.20035",
					"83.20200.20037",
					"83.20039(0).20040"
				};
				for (int j = 0; j < readOnlyIds.Length; j++)
				{
					objectInstance = panelAccount.Panel.PanelDetails[readOnlyIds[j]];
					if (objectInstance != null)
					{
						objectInstance.Security.Editable = COMPONENT_SCOPE.NONE;
					}
				}
			}
			// new Version(1, 5) has no build number, and an undefined build compares as lower than
			// 0. A parsed 1.5 therefore passes this check, but a parsed 1.5.0 counts as newer and
			// does not.
			if (EuroConcordValidation.Revision.CompareTo(new Version(1, 5)) <= 0)
			{
				int num = 100;
				// Index 100 being present is taken to mean that indexes 100 through 249 all exist.
				// The loop indexes Properties directly, with no null check, and hides nine
				// properties for each of those 150 elements.
				if (panelAccount.Panel.PanelDetails.Properties.Contains("83.20240(" + num.ToString() + ").20210"))
				{
					num = 100;
					while (num < 250)
					{
						panelAccount.Panel.PanelDetails.Properties["83.20240(" + num.ToString() + ").20210"].Security.Viewable = COMPONENT_SCOPE.NONE;
						panelAccount.Panel.PanelDetails.Properties["83.20240(" + num.ToString() + ").20211"].Security.Viewable = COMPONENT_SCOPE.NONE;
						panelAccount.Panel.PanelDetails.Properties["83.20240(" + num.ToString() + ").20212"].Security.Viewable = COMPONENT_SCOPE.NONE;
						panelAccount.Panel.PanelDetails.Properties["83.20240(" + num.ToString() + ").20213"].Security.Viewable = COMPONENT_SCOPE.NONE;
						panelAccount.Panel.PanelDetails.Properties["83.20240(" + num.ToString() + ").20214"].Security.Viewable = COMPONENT_SCOPE.NONE;
						panelAccount.Panel.PanelDetails.Properties["83.20240(" + num.ToString() + ").20215"].Security.Viewable = COMPONENT_SCOPE.NONE;
						panelAccount.Panel.PanelDetails.Properties["83.20240(" + num.ToString() + ").20216"].Security.Viewable = COMPONENT_SCOPE.NONE;
						panelAccount.Panel.PanelDetails.Properties["83.20240(" + num.ToString() + ").20217"].Security.Viewable = COMPONENT_SCOPE.NONE;
						panelAccount.Panel.PanelDetails.Properties["83.20240(" + num.ToString() + ").20241"].Security.Viewable = COMPONENT_SCOPE.NONE;
						num++;
					}
				}
				// These names are hidden for revisions up to 1.5. The extra names added below are
				// hidden only for revisions up to 1.1.
				List<string> list = new List<string>();
				list.Add("EuroConcord.GlobalSecurity.AutoForceArm");
				list.Add("EuroConcord.GlobalReporting.ExitFaultAlarm");
				list.Add("EuroConcord.GlobalTouchpadOptions");
				if (EuroConcordValidation.Revision.CompareTo(new Version(1, 1)) <= 0)
				{
					list.Add("EuroConcord.OtherPhones.DomesticPhone");
					list.Add("EuroConcord.GlobalReporting.ProgramReport");
					list.Add("EuroConcord.GlobalPhoneOptions.Option02010");
					list.Add("EuroConcord.GlobalPhoneOptions.HiGain");
					list.Add("EuroConcord.PartitionReporting(0).ReportConfirm");
					list.Add("EuroConcord.PartitionReporting(1).ReportConfirm");
				}
				for (int k = 0; k < list.Count; k++)
				{
					objectInstance = panelAccount.Panel.PanelDetails[list[k]];
					if (objectInstance != null)
					{
						objectInstance.Security.Viewable = COMPONENT_SCOPE.NONE;
					}
				}
			}
			// The restrictions are replaced with the result of their Clone() before the string
			// pattern is made nillable. The change is therefore made on the cloned object that
			// this instance now holds.
			objectInstance = panelAccount.Panel.PanelDetails["83.20039(1).20040"];
			if (objectInstance != null)
			{
				objectInstance.Restrictions = (IValueRestrictions)objectInstance.Restrictions.Clone();
				if (objectInstance.Restrictions != null)
				{
					((IStringPattern)objectInstance.Restrictions.Restriction).nillable = true;
				}
			}
		}

		/// <summary>
		/// Returns at once when no panel is given. The phone line test for partition 1 is always
		/// hidden. SnapCard output options 2 and 3 are hidden only when the SnapCard type value,
		/// unboxed as a byte, equals 8.
		/// </summary>
		public static void LimitPropertyAccess(IPanelInstance panelDetails, IUserRights oUserRights)
		{
			IObjectInstance objectInstance = null;
			if (panelDetails == null)
			{
				return;
			}
			ArrayList arrayList = new ArrayList();
			arrayList.Add("EuroConcord.PartitionPhoneOptions(1).PartitionPhoneOptionsPhoneLineTest");
			objectInstance = panelDetails["EuroConcord.SnapCard.SnapCardType"];
			if (objectInstance != null && (byte)objectInstance.Value == 8)
			{
				arrayList.Add("EuroConcord.SnapCard.SnapcardOutputOptions(2)");
				arrayList.Add("EuroConcord.SnapCard.SnapcardOutputOptions(3)");
			}
			// Walks the list by hand and disposes the enumerator in finally, which is what a
			// foreach loop would do.
			IEnumerator enumerator = arrayList.GetEnumerator();
			try
			{
				while (enumerator.MoveNext())
				{
					string fullObjectName = (string)enumerator.Current;
					objectInstance = panelDetails[fullObjectName];
					if (objectInstance != null)
					{
						objectInstance.Security.Viewable = COMPONENT_SCOPE.NONE;
						objectInstance.Security.Editable = COMPONENT_SCOPE.NONE;
						// Persistable is turned off as well, so these properties are also not
						// saved.
						objectInstance.Security.Persistable = COMPONENT_SCOPE.NONE;
					}
				}
			}
			finally
			{
				IDisposable disposable = enumerator as IDisposable;
				if (disposable != null)
				{
					disposable.Dispose();
				}
			}
			// Each right with ID 71 clears and reuses the list, so if that right appears more than
			// once, the same three codes are simply hidden and locked again.
			foreach (IUserRight userRight in oUserRights)
			{
				if (userRight.ID == 71)
				{
					arrayList.Clear();
					arrayList.Add("EuroConcord.GlobalSecurity.DownloaderCode");
					arrayList.Add("EuroConcord.GlobalSecurity.InstallerCode");
					arrayList.Add("EuroConcord.GlobalSecurity.DealerCode");
					for (int i = 0; i < arrayList.Count; i++)
					{
						objectInstance = panelDetails[(string)arrayList[i]];
						if (objectInstance != null)
						{
							objectInstance.Security.Viewable = COMPONENT_SCOPE.NONE;
							objectInstance.Security.Editable = COMPONENT_SCOPE.NONE;
						}
					}
				}
			}
		}

		/// <summary>
		/// Shows a modal box with an OK button and the Hand (error) icon, titled with the localized
		/// invalid-value string.
		/// </summary>
		private static void ShowErrorMessage(string text)
		{
			MessageBox.Show(text, ResourceStrings.LoadString("VALIDATION_INVALIDVALUE"), MessageBoxButtons.OK, MessageBoxIcon.Hand);
		}

		/// <summary>
		/// Returns false if any regular user code holds the same value as obj. For the message, an
		/// object named "Code" is reported by its parent's name.
		/// </summary>
		private static bool IsUniqueFromUserCodes(IObjectInstance obj, IPanelInstance panel, bool showErrors)
		{
			IObjectInstance objectInstance = CommonValidation.FindEqualObjectInstance(obj, "EuroConcord.RegularCodes()", "EuroConcord.RegularCodes().UserCodeCode", panel);
			if (objectInstance != null)
			{
				string text = obj.Name;
				if (obj.Name == "Code")
				{
					text = obj.Parent.Name;
				}
				if (showErrors)
				{
					EuroConcordValidation.ShowErrorMessage(string.Format(ResourceStrings.LoadString("CANNOT_SAME"), text, objectInstance.Parent.Name));
				}
				return false;
			}
			return true;
		}

		/// <summary>
		/// A match found in the list counts as a conflict only if the two objects have different
		/// IDs and equal string values. It is also excused when both are partition master codes or
		/// both are partition duress codes, so the two partitions may share those. Even when the
		/// first check passes, the code must still differ from every regular user code.
		/// </summary>
		private static bool IsCodeValid(IObjectInstance obj, IPanelInstance panel, bool showErrors)
		{
			string[] array = new string[]
			{
				"EuroConcord.GlobalSecurity.InstallerCode",
				"EuroConcord.GlobalSecurity.DealerCode",
				"EuroConcord.PartitionSecurity(0).DuressCode",
				"EuroConcord.PartitionSecurity(1).DuressCode",
				"EuroConcord.SystemMasterCode.SecurityCodeMaster",
				"EuroConcord.PartitionMasterCodes(0).SecurityCodeCode",
				"EuroConcord.PartitionMasterCodes(1).SecurityCodeCode",
				"EuroConcord.PartitionAV.PartitionAVAccessCode"
			};
			IObjectInstance objectInstance = CommonValidation.FindEqualObjectInstance(obj, array, panel);
			if (objectInstance != null)
			{
				// The other object's display name follows the same rule as thisName: if it is
				// named "Code", its parent's name is used.
				string otherName = string.Empty;
				string thisName = obj.Name;
				if (obj.Name == "Code")
				{
					thisName = obj.Parent.Name;
				}
				if (objectInstance.Name == "Code")
				{
					otherName = objectInstance.Parent.Name;
				}
				else
				{
					otherName = objectInstance.Name;
				}
				if ((obj.FullObjectName.IndexOf("PartitionMasterCodes") < 0 || objectInstance.FullObjectName.IndexOf("PartitionMasterCodes") < 0) && (obj.FullObjectName.IndexOf("PartitionSecurity(") < 0 || objectInstance.FullObjectName.IndexOf("PartitionSecurity(") < 0) && obj.FullObjectID != objectInstance.FullObjectID && CommonValidation.StringValuesEqual(obj, objectInstance))
				{
					if (showErrors)
					{
						EuroConcordValidation.ShowErrorMessage(string.Format(ResourceStrings.LoadString("CANNOT_SAME_AS"), thisName, otherName));
					}
					return false;
				}
			}
			return EuroConcordValidation.IsUniqueFromUserCodes(obj, panel, showErrors);
		}

		/// <summary>
		/// First rejects a user code equal to any of the listed objects. It then rejects a user
		/// code that repeats another regular code in the same partition. The message names the code
		/// by its parent's name.
		/// </summary>
		private static bool IsRegularUserCodeValid(IObjectInstance obj, IPanelInstance panel, bool showErrors)
		{
			string[] array = new string[]
			{
				"83.20200.20036",
				"83.20200.20037",
				"83.20039(0).20047",
				"83.20039(1).20047",
				"83.20210.20251",
				"83.20211(0).20251",
				"83.20211(1).20251",
				"83.20150.20157"
			};
			IObjectInstance objectInstance = CommonValidation.FindEqualObjectInstance(obj, array, panel);
			if (objectInstance != null)
			{
				string text = string.Empty;
				string name = obj.Parent.Name;
				if (objectInstance.Name == "Code")
				{
					text = objectInstance.Parent.Name;
				}
				else
				{
					text = objectInstance.Name;
				}
				if (showErrors)
				{
					EuroConcordValidation.ShowErrorMessage(string.Format(ResourceStrings.LoadString("CANNOT_SAME_AS"), name, text));
				}
				return false;
			}
			// Finds the partition field that belongs next to this code. For example,
			// "EuroConcord.RegularCodes(2).UserCodeCode" becomes
			// "EuroConcord.RegularCodes(2).UserCodePartition", and that object is passed to the
			// search.
			IObjectInstance partition = panel[obj.FullObjectName.Replace(").UserCodeCode", ").UserCodePartition")];
			objectInstance = CommonValidation.FindEqualObjectInstance(obj, partition, "EuroConcord.RegularCodes()", "EuroConcord.RegularCodes().UserCodeCode", "EuroConcord.RegularCodes().UserCodePartition", panel);
			if (objectInstance != null)
			{
				if (showErrors)
				{
					EuroConcordValidation.ShowErrorMessage(string.Format(ResourceStrings.LoadString("SAME_PARTITION"), obj.Parent.Name, objectInstance.Parent.Name));
				}
				return false;
			}
			return true;
		}

		/// <summary>
		/// Rejects a bus device ID that another element of the bus device array already uses. The
		/// message names both parents.
		/// </summary>
		private static bool IsBusDeviceValid(IObjectInstance obj, IPanelInstance panel, bool showErrors)
		{
			IObjectInstance objectInstance = CommonValidation.FindEqualObjectInstance(obj, "EuroConcord.BusDevices()", "EuroConcord.BusDevices().BusDevID", panel, true);
			if (objectInstance != null)
			{
				if (showErrors)
				{
					EuroConcordValidation.ShowErrorMessage(string.Format(ResourceStrings.LoadString("CANNOT_SAME_AS"), obj.Parent.Name, objectInstance.Parent.Name));
				}
				return false;
			}
			return true;
		}

		/// <summary>
		/// Goes through every sensor, building names such as "EuroConcord.Sensors(3).SensorID".
		/// Every index below ObjectCount must exist, because sensorId is used without a null check.
		/// </summary>
		private static bool IsSensorValid(IObjectInstance obj, IPanelInstance panel, bool showErrors)
		{
			int sensorCount = 0;
			int longIdCount = 0;
			IObjectInstance objectInstance = panel["EuroConcord.Sensors()"];
			if (objectInstance != null && objectInstance.IsArray)
			{
				sensorCount = objectInstance.ObjectCount;
			}
			for (int i = 0; i < sensorCount; i++)
			{
				string name = "EuroConcord.Sensors().SensorID";
				IObjectInstance sensorId = panel[name.Replace("()", "(" + i.ToString() + ")")];
				// A duplicate ID returns false right away, so the flags of later sensors are left
				// unchanged.
				if (obj.FullObjectID != sensorId.FullObjectID && CommonValidation.StringValuesEqual(obj, sensorId, true))
				{
					if (showErrors)
					{
						EuroConcordValidation.ShowErrorMessage(string.Format(ResourceStrings.LoadString("CANNOT_SAME_AS"), obj.Parent.Name, sensorId.Parent.Name));
					}
					return false;
				}
				// An ID whose string form is longer than 11 characters sets the sensor's child
				// "20196" to true and is counted. The 17th such ID makes the check fail. A shorter
				// or null ID sets that child to false, so validation also writes these flags.
				if (sensorId.Value != null && Convert.ToString(sensorId.Value).Length > 11)
				{
					sensorId.Parent.Children["20196"].Value = true;
					longIdCount++;
					if (longIdCount > 16)
					{
						if (showErrors)
						{
							EuroConcordValidation.ShowErrorMessage(ResourceStrings.LoadString("ENCRYPTED_SENSORS"));
						}
						return false;
					}
				}
				else
				{
					sensorId.Parent.Children["20196"].Value = false;
				}
			}
			return true;
		}

		/// <summary>
		/// Rejects a schedule that is already switched on in another partition at the same schedule
		/// index. Take "X(0).SchedAssignUsesSchedule(3)": X stands for the prefix up to the first
		/// "(", and X() holds the partition count.
		/// </summary>
		private static bool IsScheduleAssignmentValid(IObjectInstance obj, IPanelInstance panel, bool showErrors)
		{
			string fullObjectName = obj.FullObjectName;
			// The first "(" and ")" enclose the partition index. For
			// "...Assignments(0).SchedAssignUsesSchedule(3)", partitionIndex is 0.
			int firstOpen = obj.FullObjectName.IndexOf("(");
			fullObjectName = obj.FullObjectName.Substring(0, firstOpen) + "()";
			int partitionCount = 0;
			IObjectInstance objectInstance = panel[fullObjectName];
			if (objectInstance != null && objectInstance.IsArray)
			{
				partitionCount = objectInstance.ObjectCount;
			}
			int firstClose = obj.FullObjectName.IndexOf(")");
			int partitionIndex = Convert.ToInt32(obj.FullObjectName.Substring(firstOpen + 1, firstClose - firstOpen - 1));
			for (int i = 0; i < partitionCount; i++)
			{
				if (i != partitionIndex)
				{
					// Both positions are measured in the text after the first ")". For
					// ".SchedAssignUsesSchedule(3)" they are 24 and 26, so scheduleIndex is read
					// as 3.
					int secondOpen = obj.FullObjectName.Substring(firstClose + 1).IndexOf("(");
					int secondClose = obj.FullObjectName.Substring(firstClose + 1).IndexOf(")");
					int scheduleIndex = Convert.ToInt32(obj.FullObjectName.Substring(firstClose + 1 + secondOpen + 1, secondClose - secondOpen - 1));
					// The Substring starting at firstClose takes secondOpen + 2 characters,
					// ").SchedAssignUsesSchedule(". For partition i = 1 this gives
					// "X(1).SchedAssignUsesSchedule()", which is used to read that partition's
					// schedule count.
					fullObjectName = string.Concat(new string[]
					{
						obj.FullObjectName.Substring(0, firstOpen + 1),
						i.ToString(),
						obj.FullObjectName.Substring(firstClose, secondOpen + 1 + 1),
						")"
					});
					int scheduleCount = 0;
					objectInstance = panel[fullObjectName];
					if (objectInstance != null && objectInstance.IsArray)
					{
						scheduleCount = objectInstance.ObjectCount;
					}
					for (int j = 0; j < scheduleCount; j++)
					{
						fullObjectName = string.Concat(new string[]
						{
							obj.FullObjectName.Substring(0, firstOpen + 1),
							i.ToString(),
							obj.FullObjectName.Substring(firstClose, secondOpen + 1 + 1)
						});
						// Builds "X(1).SchedAssignUsesSchedule(j)" from the text after the second
						// ")". Only the entry where j equals scheduleIndex is compared, and it is
						// a conflict when both boolean values are true.
						fullObjectName = fullObjectName + j.ToString() + obj.FullObjectName.Substring(firstClose + 1 + secondClose);
						objectInstance = panel[fullObjectName];
						if (j == scheduleIndex && objectInstance != null && obj.FullObjectID != objectInstance.FullObjectID && CommonValidation.BoolValuesTrue(obj, objectInstance))
						{
							if (showErrors)
							{
								EuroConcordValidation.ShowErrorMessage(string.Format(ResourceStrings.LoadString("PARTITION_ASSIGNMENT"), obj.Name.Trim(), objectInstance.Parent.Parent.Name));
							}
							return false;
						}
					}
				}
			}
			return true;
		}

		/// <summary>
		/// Starts as 0.0 and is overwritten by each ValidateAccount call, so the value from the
		/// most recent account is the one in use.
		/// </summary>
		protected static Version Revision = new Version();
	}
}
