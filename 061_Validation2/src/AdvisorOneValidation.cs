/*
 * Checks single edits to a security panel's configuration tree and, in places, rewrites related
 * objects so the configuration stays consistent. Validate is the entry point. It matches on the
 * object's full dotted name, returns false to reject protected or disallowed values, and hands off
 * to specialised checks for wireless devices, sensors, interfaces, user PINs and central-station
 * backup settings. Sensor option tables are loaded once into static fields and shared by every
 * call; changing a sensor's group or type copies defaults and editability from those tables onto
 * its sibling options. ValidateAccount separately marks a fixed set of objects read-only,
 * recursing through SetEditable.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using CommonTools;
using EDUIRes;
using EDUIWorkflowInterfaces;
using PanelDefinition2;

namespace Validation2
	{
	/// <summary>
	/// Stateless apart from the two static option tables, so every method is static and can be
	/// called without setup beyond type initialisation.
	/// </summary>
	class AdvisorOneValidation
		{
		/// <summary>
		/// Sensor option rows indexed by the SnGroup enum value, read by ValidateSensors when a
		/// group or type changes.
		/// </summary>
		private static SensorGroupsData sensorGroupsData;
		/// <summary>
		/// Sensor option rows indexed by the SnType value, used instead of the group rows only for
		/// group 44.
		/// </summary>
		private static SensorTypesData sensorTypesData;

		static AdvisorOneValidation()
			{
			// Both tables are read from embedded resources in the static constructor; if either
			// load throws, the type fails to initialise and every later call into the class throws
			// a TypeInitializationException.
			sensorGroupsData = new SensorGroupsData(ResourceStream.Open("DataOptionsByGroup.inc"));
			sensorTypesData = new SensorTypesData(ResourceStream.Open("DataOptionsByType.inc"));
			}

		/// <summary>
		/// Returns true to accept the edit. The protection blocks for user groups and authorities
		/// run first and can reject early. After them, at most one specialised validator runs,
		/// chosen by the first matching name pattern, and its result is final; showErrors is passed
		/// through, but the read-only message boxes here appear regardless of it.
		/// </summary>
		public static bool Validate(CObjectInstance obj, CDeviceInstance panel, bool showErrors)
			{
			// need this so doesn't happen in PanelValidation on starup
			if (Assembly.GetEntryAssembly() != null && Assembly.GetEntryAssembly().FullName.StartsWith("PanelDefinitionManager"))
				return true;

			int i = -1;
			// can't delete UgList_UGID in Users
			if (obj.FullObjectName.StartsWith("AdvisorOne.Users(") &&
				obj.FullObjectName.Contains("UserGroup.UGList_"))
				{
				i = CommonValidation.FindIndex(obj.FullObjectName);
				// Only the first three list entries are protected; EndsWith is exact, so
				// ".UGList_10" does not match ".UGList_1" and falls through to the remaining
				// checks.
				if (obj.FullObjectName.EndsWith(".UGList_1") ||
					obj.FullObjectName.EndsWith(".UGList_2") ||
					obj.FullObjectName.EndsWith(".UGList_3"))
					{
					return false;
					}
				}

			// dealers and installers cannot create dealers and installers
			if (obj.FullObjectName.StartsWith("AdvisorOne.Authorities(") && obj.FullObjectName.EndsWith(").UGUserType"))
				{
				i = CommonValidation.FindIndex(obj.FullObjectName);
				// Entries 0 to 2 may not change user type at all; from entry 3 on, only the
				// Installer and Dealer values, resolved through TypeMaker, are refused. A negative
				// index from FindIndex skips both tests.
				if (i >= 0 && i <= 2)
					return false;

				if (i >= 3)
					{
					if (Convert.ToInt32(obj.Value) == Convert.ToInt32(obj.TypeMaker.Parse("UserType", "Installer")) ||
						Convert.ToInt32(obj.Value) == Convert.ToInt32(obj.TypeMaker.Parse("UserType", "Dealer")))
						{
						return false;
						}
					}
				}

			// nothing editable inside first eight users groups
			// special restrictions for levels 0,1 and 2
			if (obj.FullObjectName.StartsWith("AdvisorOne.Authorities("))
				{
				// This index is shared by every check in the block below, so one computed value
				// drives the name, level and leaf-name rules together.
				i = CommonValidation.FindIndex(obj.FullObjectName);
				// delete first eight
				if (obj.FullObjectName.EndsWith(").UserGroupName"))
					{
					// Entries 0 to 7 can never be renamed. Any later entry may be renamed to a
					// non-empty value, which then continues to the level checks below rather than
					// being accepted immediately.
					switch (i)
						{
						case 0:
						case 1:
						case 2:
						case 3:
						case 4:
						case 5:
						case 6:
						case 7:
							return false;
						default:
							if (obj.Value == null || string.IsNullOrEmpty(obj.Value.ToString()))
								return false;
							break;
						}
					}

				// level 1 delete all
				if (i == 1)
					{
					// Entry 1 rejects every child object, whatever its name.
					return false;
					}

				// level 2 delete all but status page
				if (i == 2)
					{
					// For entry 2 only these three subtrees are refused; every other child of the
					// entry continues to the leaf-name test below.
					if (obj.FullObjectName.Contains(").Notification."))
						return false;

					if (obj.FullObjectName.Contains(").PartitionPrivilages."))
						return false;

					if (obj.FullObjectName.Contains(").SystemWidePrivilages."))
						return false;
					}

				// These four leaf options are refused for every authority entry, not just the
				// low-numbered ones.
				if (obj.FullObjectName.EndsWith(".USE_DURESS") ||
					obj.FullObjectName.EndsWith(".LATCH_FCTN") ||
					obj.FullObjectName.EndsWith(".SMS_CONTROL") ||
					obj.FullObjectName.EndsWith(".SMS_NOTIFY"))
					{
					return false;
					}
				}

			// Branch order matters: a wireless ID goes to its own validator, and anything else
			// under WirelessDevices falls to the generic else branch. Sensor objects never reach
			// that branch, which is why ValidateSensors repeats the read-only sensor checks.
			if (obj.FullObjectName.StartsWith("AdvisorOne.WirelessDevices(") && obj.FullObjectName.EndsWith(").WrldPortParms.DIP_RFID"))
				{
				return ValidateWirelessDevices(obj, panel, showErrors);
				}
			else if (obj.FullObjectName.StartsWith("AdvisorOne.Sensors("))
				{
				return ValidateSensors(obj, panel, showErrors);
				}
			else if (obj.FullObjectName.StartsWith("AdvisorOne.Interfaces("))
				{
				return ValidateDataLinks(obj, panel, showErrors);
				}
			else if (obj.FullObjectName.EndsWith(").UserPin"))
				{
				// The suffix is tested without a container prefix, so any object path ending in
				// UserPin is handled by the PIN validator.
				return ValidateUserPin(obj, panel, showErrors);
				}
			else if (obj.FullObjectName.EndsWith(").MainOptions.BackupCsNum"))
				{
				// The four central-station options each have their own validator; the trigger and
				// attempt validators adjust each other's values instead of rejecting.
				return ValidateCSBackupPhone(obj, panel, showErrors);
				}
			else if (obj.FullObjectName.EndsWith(").MainOptions.BackupMode"))
				{
				return ValidateCSMode(obj, panel, showErrors);
				}
			else if (obj.FullObjectName.EndsWith(").MainOptions.BackupUsageTrigger"))
				{
				return ValidateTrigger(obj, panel, showErrors);
				}
			else if (obj.FullObjectName.EndsWith(").MainOptions.MaxAttempts"))
				{
				return ValidateMaxAttempts(obj, panel, showErrors);
				}
			else
				{
				// wgates/other devices underneath Central Station
				if (obj.FullObjectName.EndsWith(").CsName"))
					if (obj.Value == null || string.IsNullOrEmpty(obj.Value.ToString()))
						return false;

				// x600-8 zone name
				if (obj.FullObjectName.EndsWith("AdvisorOne.SecureDevices(0).SecuredDeviceName"))
					{
					return false;
					}

				// Any object whose name ends in PrtName is refused unconditionally.
				if (obj.FullObjectName.EndsWith(").PrtName"))
					{
					return false;
					}

				if (obj.FullObjectName.EndsWith(").ConnectionName"))
					{
					return ValidateConnectionNames(obj);
					}

				// some GUI validation checks
				// output class type READ ONLY
				if (obj.FullObjectName.EndsWith(").OutputPortId.ObjectClass"))
					{
					// Choosing value 4 for this class is refused with an information box; other
					// values are accepted.
					if (Convert.ToInt32(obj.Value) == 4)
						{
						MessageBox.Show(ResourceStrings.LoadString("VALIDATION_READONLY"), "", MessageBoxButtons.OK, MessageBoxIcon.Information);
						return false;
						}
					}

				// connections type READ ONLY
				if (obj.FullObjectName.EndsWith(").Variant.ConnVariant"))
					{
					if (Convert.ToInt32(obj.Value) == 4)
						{
						MessageBox.Show(ResourceStrings.LoadString("VALIDATION_READONLY"), "", MessageBoxButtons.OK, MessageBoxIcon.Information);
						return false;
						}
					}

				// sensors
				if (obj.FullObjectName.EndsWith(").SnGroup"))
					{
					// The sensor checks below repeat the ones in ValidateSensors for objects with
					// the same suffixes outside the Sensors container.
					if (Convert.ToInt32(obj.Value) == 45)
						{
						MessageBox.Show(ResourceStrings.LoadString("VALIDATION_READONLY"), "", MessageBoxButtons.OK, MessageBoxIcon.Information);
						return false;
						}
					}

				if (obj.FullObjectName.EndsWith(").SnInpPort.SnInpPortClass"))
					{
					if (Convert.ToInt32(obj.Value) == 10)
						{
						MessageBox.Show(ResourceStrings.LoadString("VALIDATION_READONLY"), "", MessageBoxButtons.OK, MessageBoxIcon.Information);
						return false;
						}
					}

				if (obj.FullObjectName.EndsWith(").SnOptions.SnoAlarmType"))
					{
					switch (Convert.ToInt32(obj.Value))
						{
						case 3:
						case 12:
							{
							MessageBox.Show(ResourceStrings.LoadString("VALIDATION_READONLY"), "", MessageBoxButtons.OK, MessageBoxIcon.Information);
							return false;
							}
						}
					}

				if (obj.FullObjectName.EndsWith(").SnOptions.SnoKswAction"))
					{
					switch (Convert.ToInt32(obj.Value))
						{
						case 7:
						case 8:
							{
							MessageBox.Show(ResourceStrings.LoadString("VALIDATION_READONLY"), "", MessageBoxButtons.OK, MessageBoxIcon.Information);
							return false;
							}
						}
					}

				if (obj.FullObjectName.EndsWith(").SnType"))
					{
					if (Convert.ToInt32(obj.Value) == 0)
						{
						MessageBox.Show(ResourceStrings.LoadString("VALIDATION_READONLY"), "", MessageBoxButtons.OK, MessageBoxIcon.Information);
						return false;
						}
					}

				// Reached only when no rule refused the edit.
				return true;
				}
			}

		/// <summary>
		/// Reads the RFID string, derives a device type from it, rejects duplicates among wireless
		/// devices and digital sensors, then writes the port class, device type and variant of the
		/// same entry. The index comes from FullObjectID, not the display name.
		/// </summary>
		private static bool ValidateWirelessDevices(CObjectInstance obj, CDeviceInstance panel, bool showErrors)
			{
			int i = CommonValidation.FindIndex(obj.FullObjectID);

			string id = obj.StringValue;
			if (id == null)
				id = string.Empty;

			TypeMaker typemaker = panel.TypeMaker;
			int devType = 0;
			int hexDigit;
			// A well-formed ID is exactly eight characters starting with "*0"; the third character
			// is parsed as one hex digit (0-9, A-F, either case).
			if (id.StartsWith("*0") && id.Length == 8 &&
				int.TryParse(id.Substring(2, 1), System.Globalization.NumberStyles.AllowHexSpecifier, System.Globalization.CultureInfo.InvariantCulture, out hexDigit))
				{
				// The digit value is added to the code of '0' (48): "3" gives 51, "A" gives 58,
				// "B" gives 59 and "F" gives 63, the values tested in the switch below.
				devType = '0' + hexDigit;
				}
			else
				{
				// A null, empty or malformed ID resets the device type to 255 and, when the ID was
				// not blank, clears the stored ID. The edit is still reported as accepted.
				panel[String.Format("AdvisorOne.WirelessDevices({0}).WrldPortParms.DIP_DEVTYPE", i)].Value = (byte)255;
				if (!string.IsNullOrWhiteSpace(id)) panel[string.Format("AdvisorOne.WirelessDevices({0}).WrldPortParms.DIP_RFID", i)].Value = null;
				return true;
				}

			// make sure not same as another WHT, WGRV, or LRR
			CObjectInstance found = CommonValidation.FindEqualObjectInstance(
				obj, "AdvisorOne.WirelessDevices()", "AdvisorOne.WirelessDevices().WrldPortParms.DIP_RFID", panel, true);
			// A non-null result is the clashing object. The wireless ID sits two levels under its
			// device entry, so Parent.Parent gives the entry name for the message.
			if (found != null)
				{
				if (showErrors) CommonValidation.ShowErrorMessage(
					string.Format(ResourceStrings.LoadString("CANNOT_SAME_AS"),
					obj.Parent.Parent.Name, found.Parent.Parent.Name));
				return false;
				}

			// DIGITAL devices
			found = CommonValidation.FindEqualObjectInstance(
				obj, "AdvisorOne.Sensors()", "AdvisorOne.Sensors().SnInpPortParms.DIGITAL.DIP_RFID", panel, true);
			if (found != null)
				{
				// Digital sensor IDs sit one level deeper (SnInpPortParms.DIGITAL.DIP_RFID), hence
				// the extra Parent for the clashing sensor's name.
				if (showErrors) CommonValidation.ShowErrorMessage(
					string.Format(ResourceStrings.LoadString("CANNOT_SAME_AS"),
					obj.Parent.Parent.Name, found.Parent.Parent.Parent.Name));
				return false;
				}
			else
				{
				// Example: "*0F12345" parses "F" to 15, giving 63 and the WGRV settings;
				// "*0312345" gives 51 and the first branch. Any other digit stores type 255 and
				// rejects the ID.
				switch (devType)
					{
					case 51:
					case 59:
						// LRR wireless.  RX232 devtype
						panel[String.Format("AdvisorOne.WirelessDevices({0}).WrldPort.SnInpPortClass", i)].Value = Convert.ToByte(typemaker.GetEnumValue("SnInpPortClass", 18));
						// All three values go through TypeMaker.GetEnumValue and are stored as
						// bytes, so the enum lookup must yield a value that fits in a byte.
						panel[String.Format("AdvisorOne.WirelessDevices({0}).WrldPortParms.DIP_DEVTYPE", i)].Value = Convert.ToByte(typemaker.GetEnumValue("DigRfDevType", devType));
						panel[String.Format("AdvisorOne.WirelessDevices({0}).WrldVariant.WrldVariant", i)].Value = Convert.ToByte(typemaker.GetEnumValue("WrldType", 3));
						return true;
					case 63:
						// WGRV
						panel[String.Format("AdvisorOne.WirelessDevices({0}).WrldPort.SnInpPortClass", i)].Value = Convert.ToByte(typemaker.GetEnumValue("SnInpPortClass", 19));
						panel[String.Format("AdvisorOne.WirelessDevices({0}).WrldPortParms.DIP_DEVTYPE", i)].Value = Convert.ToByte(typemaker.GetEnumValue("DigRfDevType", devType));
						panel[String.Format("AdvisorOne.WirelessDevices({0}).WrldVariant.WrldVariant", i)].Value = Convert.ToByte(typemaker.GetEnumValue("WrldType", 1));
						return true;
					default:
						panel[String.Format("AdvisorOne.WirelessDevices({0}).WrldPortParms.DIP_DEVTYPE", i)].Value = Convert.ToByte(typemaker.GetEnumValue("DigRfDevType", 255));
						return false;
					}
				}
			}

		/// <summary>
		/// Applies the read-only sensor rules, keeps analog EOL and option values within the
		/// restriction set by the processing mode, handles digital RFID uniqueness and device type,
		/// and on group or type changes reloads dependent options from the static tables. The index
		/// from FullObjectID addresses sibling objects of the same sensor.
		/// </summary>
		private static bool ValidateSensors(CObjectInstance obj, CDeviceInstance panel, bool showErrors)
			{
			int i = CommonValidation.FindIndex(obj.FullObjectID);
			if (obj.FullObjectName.EndsWith(".SnInpPort.SnInpPortClass"))
				{
				int value = Convert.ToInt32(obj.Value);
				// Only port classes 9 and 18 are accepted on this path; any other value is refused
				// without a message.
				if (value != 9 && value != 18)
					{
					return false;
					}
				}

			// don't allow the SnGroup to be changed
			if (obj.FullObjectName.EndsWith(").SnGroup"))
				{
				if (Convert.ToInt32(obj.Value) == 45)
					{
					MessageBox.Show(ResourceStrings.LoadString("VALIDATION_READONLY"), "", MessageBoxButtons.OK, MessageBoxIcon.Information);
					return false;
					}
				}

			if (obj.FullObjectName.EndsWith(").SnOptions.SnoAlarmType"))
				{
				switch (Convert.ToInt32(obj.Value))
					{
					case 3:
					case 12:
						{
						MessageBox.Show(ResourceStrings.LoadString("VALIDATION_READONLY"), "", MessageBoxButtons.OK, MessageBoxIcon.Information);
						return false;
						}
					}
				}

			if (obj.FullObjectName.EndsWith(").SnOptions.SnoKswAction"))
				{
				switch (Convert.ToInt32(obj.Value))
					{
					case 7:
					case 8:
						{
						MessageBox.Show(ResourceStrings.LoadString("VALIDATION_READONLY"), "", MessageBoxButtons.OK, MessageBoxIcon.Information);
						return false;
						}
					}
				}

			if (obj.FullObjectName.EndsWith(").SnType"))
				{
				if (Convert.ToInt32(obj.Value) == 0)
					{
					MessageBox.Show(ResourceStrings.LoadString("VALIDATION_READONLY"), "", MessageBoxButtons.OK, MessageBoxIcon.Information);
					return false;
					}
				}

			// correct EOL and OPTS options
			if (obj.FullObjectName.Contains(".SnInpPortParms.ANALOG.AIP_"))
				{
				// The processing mode selects the restrictions: mode 0 uses EOLR and any other
				// mode uses EOLR_1; mode 1 uses Opts_Dual and any other mode uses Opts_Single. For
				// example, mode 2 pairs EOLR_1 with Opts_Single.
				byte procMode = Convert.ToByte(panel[String.Format("AdvisorOne.Sensors({0}).SnInpPortParms.ANALOG.AIP_PROC_MODE", i)].Value);
				var eolr = procMode == 0
					? panel.DeviceDefinition.PanelNamespace.SimpleObjectTypes["EOLR"].Restriction
					: panel.DeviceDefinition.PanelNamespace.SimpleObjectTypes["EOLR_1"].Restriction;
				var opts = procMode == 1
					? panel.DeviceDefinition.PanelNamespace.SimpleObjectTypes["Opts_Dual"].Restriction
					: panel.DeviceDefinition.PanelNamespace.SimpleObjectTypes["Opts_Single"].Restriction;

				// A mode change is never refused here. Instead the current EOL and option values
				// are reset to the new restriction's default when they no longer validate, so the
				// sensor stays consistent.
				if (obj.FullObjectName.EndsWith(".SnInpPortParms.ANALOG.AIP_PROC_MODE"))
					{
					CObjectInstance aip_eol = panel[String.Format("AdvisorOne.Sensors({0}).SnInpPortParms.ANALOG.AIP_EOL", i)];
					CObjectInstance aip_opts = panel[String.Format("AdvisorOne.Sensors({0}).SnInpPortParms.ANALOG.AIP_OPTS", i)];

					if (!opts.Validate(aip_opts.Value))
						aip_opts.Value = opts.DefaultValue;

					if (!eolr.Validate(aip_eol.Value))
						aip_eol.Value = eolr.DefaultValue;
					}
				else if (obj.FullObjectName.EndsWith(".SnInpPortParms.ANALOG.AIP_EOL"))
					{
					// Direct edits of EOL or options are checked against the restriction for the
					// current mode and refused if they fall outside it.
					if (!eolr.Validate(obj.Value))
						return false;
					}
				else if (obj.FullObjectName.EndsWith(".SnInpPortParms.ANALOG.AIP_OPTS"))
					{
					if (!opts.Validate(obj.Value))
						return false;
					}
				}

			// digital devices
			if (obj.FullObjectName.EndsWith(").SnInpPortParms.DIGITAL.DIP_RFID"))
				{
				// A null ID is treated as empty so the string tests below cannot throw.
				string id = obj.StringValue;
				if (id == null)
					id = string.Empty;

				// Uniqueness is checked against other sensors first, then against wireless
				// devices; either clash refuses the ID.
				CObjectInstance found = CommonValidation.FindEqualObjectInstance(
					obj, "AdvisorOne.Sensors()", "AdvisorOne.Sensors().SnInpPortParms.DIGITAL.DIP_RFID", panel, true);
				if (found != null)
					{
					if (showErrors) CommonValidation.ShowErrorMessage(
						string.Format(ResourceStrings.LoadString("CANNOT_SAME_AS"),
						obj.Parent.Parent.Parent.Name, found.Parent.Parent.Parent.Name));
					return false;
					}
				else
					{
					// make sure not same as a WHT, WGRV, or LRR
					found = CommonValidation.FindEqualObjectInstance(
						obj, "AdvisorOne.WirelessDevices()", "AdvisorOne.WirelessDevices().WrldPortParms.DIP_RFID", panel, true);
					if (found != null)
						{
						if (showErrors) CommonValidation.ShowErrorMessage(
							string.Format(ResourceStrings.LoadString("CANNOT_SAME_AS"),
							obj.Parent.Parent.Parent.Name, found.Parent.Parent.Name));
						return false;
						}

					TypeMaker typemaker = panel.TypeMaker;
					// Unlike the wireless validator, a malformed sensor ID is not refused: the
					// device type stays 255 and the ID is accepted.
					int devType = 255;
					int hexDigit;
					if (id.StartsWith("*0") && id.Length == 8 &&
						int.TryParse(id.Substring(2, 1), System.Globalization.NumberStyles.AllowHexSpecifier, System.Globalization.CultureInfo.InvariantCulture, out hexDigit))
						{
						devType = '0' + hexDigit;
						}

					panel[String.Format("AdvisorOne.Sensors({0}).SnInpPortParms.DIGITAL.DIP_DEVTYPE", i)].Value = Convert.ToByte(typemaker.GetEnumValue("DigRfDevType", devType));
					// Device type 58 (third character "A") sets the special device parameter to
					// enum entry 1; every other type, including 255, sets entry 0.
					if (devType == 58)
						panel[String.Format("AdvisorOne.Sensors({0}).SnInpPortParms.DIGITAL.DIP_PARAMS.SnSpecDevParms", i)].Value = Convert.ToByte(typemaker.GetEnumValue("SnSpecDevParmsEnum", 1));
					else
						panel[String.Format("AdvisorOne.Sensors({0}).SnInpPortParms.DIGITAL.DIP_PARAMS.SnSpecDevParms", i)].Value = Convert.ToByte(typemaker.GetEnumValue("SnSpecDevParmsEnum", 0));

					return true;
					}
				}
			else
				{
				if (obj.FullObjectName.EndsWith(").SnInpPortParms.DIGITAL.DIP_DEVTYPE"))
					{
					TypeMaker typemaker = panel.TypeMaker;

					// The same 58 rule is applied when the device type is edited directly; the
					// test requires the value to be a boxed byte, otherwise entry 0 is written.
					if (obj.Value is byte && ((byte)obj.Value) == 58)
						panel[String.Format("AdvisorOne.Sensors({0}).SnInpPortParms.DIGITAL.DIP_PARAMS.SnSpecDevParms", i)].Value = Convert.ToByte(typemaker.GetEnumValue("SnSpecDevParmsEnum", 1));
					else
						panel[String.Format("AdvisorOne.Sensors({0}).SnInpPortParms.DIGITAL.DIP_PARAMS.SnSpecDevParms", i)].Value = Convert.ToByte(typemaker.GetEnumValue("SnSpecDevParmsEnum", 0));
					}

				// Group and type edits rebuild the dependent options of the same sensor, found
				// through ComponentRoot. Each lookup uses First, which throws
				// InvalidOperationException if a child with that name is missing.
				if (obj.FullObjectName.EndsWith(").SnGroup") || obj.FullObjectName.EndsWith(").SnType"))
					{
					bool isSensorGroup = obj.FullObjectName.EndsWith(".SnGroup");
					bool isSensorType = obj.FullObjectName.EndsWith(".SnType");
					CObjectInstance compRoot = obj.ComponentRoot;

					// Set the value of SnType correctly for DEVICE TYPE - Sn_Type_No_Input
					CObjectInstance snGroup = compRoot.Children.First(item => item.ObjectName == "SnGroup");
					int groupEnum = Convert.ToInt32(snGroup.Value);
					CObjectInstance snTypeObj = compRoot.Children.First(item => item.ObjectName == "SnType");
					int snValue = 0;
					if (isSensorGroup)
						{
						// On a group change, the group's type string is stripped of its "SN_TYPE_"
						// prefix, and the first SnType enum ID ending in "_" plus that remainder
						// becomes the new type. If none matches, snValue stays 0 and SnType is
						// left unchanged. Only group 44 leaves SnType editable.
						string sensorType = sensorGroupsData.SensorType[groupEnum].Replace("SN_TYPE_", "");
						foreach (string possibleSnID in ((CRestrictionEnum)snTypeObj.Restriction).GetIDs())
							{
							if (possibleSnID.EndsWith("_" + sensorType))
								{
								snValue = Convert.ToInt32(((CRestrictionEnum)snTypeObj.Restriction).GetValueFromID(possibleSnID));
								snTypeObj.Value = ((CRestrictionEnum)snTypeObj.Restriction).GetValueFromID(possibleSnID);
								snTypeObj.Security.Editable = (groupEnum == 44) ? COMPONENT_SCOPE.COMPONENT : COMPONENT_SCOPE.DEAD;
								break;
								}
							}
						}
					else
						{
						// On a type change the group is unchanged and the type value already held
						// is used as the lookup index.
						snValue = Convert.ToInt32(snTypeObj.Value);
						}

					CObjectInstance snOptions = compRoot.Children.First(item => item.ObjectName == "SnOptions");
					CObjectInstance snoBinOptions = snOptions.Children.First(item => item.ObjectName == "SnoBinOptions");
					// Each binary option is looked up by its BaseObjectID in the row for the
					// group, or in the row for the type when the group is 44; both the value and
					// the editability are overwritten.
					foreach (CObjectInstance snoBin in snoBinOptions.Children)
						{
						int baseObjectId = snoBin.BaseObjectID;
						bool breaksOk = sensorGroupsData.BinaryOptionsValue[groupEnum][baseObjectId];
						bool breaksEnabled = sensorGroupsData.BinaryOptionsEnabled[groupEnum][baseObjectId];

						// special treatment for Window Group with MODE type? may have to do for other groups
						if (groupEnum == 44)
							{
							breaksOk = sensorTypesData.BinaryOptionsValue[snValue][baseObjectId];
							breaksEnabled = sensorTypesData.BinaryOptionsEnabled[snValue][baseObjectId];
							}

						snoBin.Value = breaksOk;
						snoBin.Security.Editable = breaksEnabled ? COMPONENT_SCOPE.COMPONENT : COMPONENT_SCOPE.DEAD;
						}

					// The tables and the index move together. Group 44 reads sensorTypesData at
					// the type value; any other group reads sensorGroupsData at the group value.
					// For example, group 12 uses row 12 of the group tables.
					var data = groupEnum == 44 ? sensorTypesData as ISensorData : sensorGroupsData;
					var index = groupEnum == 44 ? snValue : groupEnum;

					CObjectInstance snChild = compRoot.Children.First(item => item.ObjectName == "SnDispCategory");
					SetSensorOptions(snChild, data.DisplayCategory, data.DisplayCatEnabled, index);

					snChild = compRoot.Children.First(item => item.ObjectName == "SnoChimeMode");
					SetSensorOptions(snChild, data.ChimeMode, data.ChimeModeEnabled, index);
					snChild = compRoot.Children.First(item => item.ObjectName == "SnBinOptStay");
					SetSensorOptions(snChild, data.StayModeTable, data.StayModeEnabled, index);
					snChild = compRoot.Children.First(item => item.ObjectName == "SnBinOptNight");
					SetSensorOptions(snChild, data.NightModeTable, data.NightModeEnabled, index);

					snOptions = compRoot.Children.First(item => item.ObjectName == "SnOptions");
					snChild = snOptions.Children.First(item => item.ObjectName == "SnoKswAction");
					SetSensorOptions(snChild, data.KswMode, data.KswModeEnabled, index);
					snChild = snOptions.Children.First(item => item.ObjectName == "SnoTechMode");
					SetSensorOptions(snChild, data.TechnicalMode, data.TechnicalEnabled, index);
					snChild = snOptions.Children.First(item => item.ObjectName == "SnoEntryDelay");
					SetSensorOptions(snChild, data.EntryDelay, data.EntryDelayEnabled, index);
					snChild = snOptions.Children.First(item => item.ObjectName == "SnoAlarmType");
					SetSensorOptions(snChild, data.AlarmType, data.AlarmTypeEnabled, index);
					}

				// Every path that reaches this point accepts the edit, including the group and
				// type rebuilds.
				return true;
				}
			}

		/// <summary>
		/// Parses the table string at index into the child's own data type and sets editability
		/// from the matching flag, so both lists must share the same indexing. An index past either
		/// list throws ArgumentOutOfRangeException.
		/// </summary>
		private static void SetSensorOptions(CObjectInstance snChild, List<string> sensorData, List<bool> snOptEnabled, int index)
			{
			snChild.Value = CSimpleDataType.Parse(sensorData[index], snChild);
			snChild.Security.Editable = snOptEnabled[index] ? COMPONENT_SCOPE.COMPONENT : COMPONENT_SCOPE.DEAD;
			}

		/// <summary>
		/// Interface names are always refused, and encryption values 0, 2 and 3 are refused with an
		/// information box for both the client and access-point settings.
		/// </summary>
		private static bool ValidateDataLinks(CObjectInstance obj, CDeviceInstance panel, bool showErrors)
			{
			if (obj.FullObjectName.EndsWith(").DataLinkName"))
				{
				return false;
				}

			if (obj.FullObjectName.EndsWith(".WifiClientConf.Encryption") ||
				obj.FullObjectName.EndsWith(".WifiApConf.Encryption"))
				{
				switch (Convert.ToInt32(obj.Value))
					{
					case 0:
					case 2:
					case 3:
						{
						MessageBox.Show(ResourceStrings.LoadString("VALIDATION_READONLY"), "", MessageBoxButtons.OK, MessageBoxIcon.Information);
						return false;
						}
					}
				}

			return true;
			}

		private static bool ValidateUserPin(CObjectInstance obj, CDeviceInstance panel, bool showErrors)
			{
			// Helper to validate User Pin
			// 1. Validate uniqueness -> Pin cannot be repeated
			// 2. Validate according to regular expression. The regular expression has to be generated dynamically by reading the current Pin Length

			try
				{
				// Get the value of the Pin Length for current configuration.
				CObjectInstance pinLength = (CObjectInstance)panel.Children["AdvisorOne.SystemOptions.SysAccess.PinLength"];
				CObjectInstance obj_users = (CObjectInstance)panel.Children["AdvisorOne.Users()"];
				// Slots are addressed by position from 0 to the container's child count; any slot
				// whose PIN lookup fails raises an exception, which the catch turns into
				// rejection.
				for (int idx = 0; idx < obj_users.Children.Count; idx++)
					{
					// All other User Pins. Compare against all others to check uniqueness
					string strPin = String.Format("AdvisorOne.Users({0}).UserPin", idx);
					CObjectInstance objPin = panel[strPin];

					// Skip own pin while comparison.
					if (!String.IsNullOrEmpty(obj.StringValue))
						{
						// Comparing FullObjectID lets the loop skip the object being edited while
						// still catching any other user holding the same PIN.
						if (obj.StringValue == objPin.StringValue && obj.FullObjectID != objPin.FullObjectID)
							return false; // Not unique as some other User has the same Pin, return false
						}
					}

				// Set the Regular Expression. The Regular expression has to be set dynamically based on the Pin Length
				// Regular expression pin check = "^([0-9]{<%PINLeNgTh%>})$"
				string strRegExPinCheck = "^([0-9]{})$";
				// With a PIN length of 4 the pattern becomes "^([0-9]{4})$", so "1234" passes
				// while "12345" and "12a4" fail. An empty PIN skips both the uniqueness and the
				// pattern test and is accepted.
				strRegExPinCheck = strRegExPinCheck.Replace("{}", "{" + pinLength.Value.ToString() + "}");

				// Match the regular expression. The result has to match and return true to see that it conforms to the required standards.
				if (!String.IsNullOrEmpty(obj.StringValue))
					return (System.Text.RegularExpressions.Regex.IsMatch(obj.StringValue, strRegExPinCheck));
				else
					return true;
				}
			catch (Exception e)
				{
				// Any failure, such as a missing PinLength or users container, is logged and
				// treated as an invalid PIN.
				Trace.WriteLine("AdvisorOneValidation.cs; " + e.Message);
				return false;
				}
			}

		/// <summary>
		/// Never refuses the edit; it caps the trigger at the same station's MaxAttempts. For
		/// example, with MaxAttempts 3 a trigger of 5 is stored as 3. Both values are unboxed as
		/// int, so each object must hold a boxed int.
		/// </summary>
		public static bool ValidateTrigger(CObjectInstance obj, CDeviceInstance panel, bool showErrors)
			{
			string stationIndex = "";
			string propName = "";

			stationIndex = StringHelper.ReturnFirstIndexID(obj.FullObjectID);
			propName = string.Format("AdvisorOne.CentralStations({0}).MainOptions.MaxAttempts", stationIndex);

			CObjectInstance maxattempts = panel[propName];

			if (((int)obj.Value) > ((int)maxattempts.Value))
				obj.Value = maxattempts.Value;

			return true;
			}

		/// <summary>
		/// The counterpart of ValidateTrigger: lowering MaxAttempts below the trigger pulls the
		/// trigger down with it, for example MaxAttempts 2 with trigger 4 sets the trigger to 2.
		/// Together they keep the trigger no higher than MaxAttempts.
		/// </summary>
		public static bool ValidateMaxAttempts(CObjectInstance obj, CDeviceInstance panel, bool showErrors)
			{
			string stationIndex = "";
			string propName = "";

			stationIndex = StringHelper.ReturnFirstIndexID(obj.FullObjectID);
			propName = string.Format("AdvisorOne.CentralStations({0}).MainOptions.BackupUsageTrigger", stationIndex);

			CObjectInstance trigger = panel[propName];

			if (((int)obj.Value) < ((int)trigger.Value))
				trigger.Value = obj.Value;

			return true;
			}

		/// <summary>
		/// Refuses a null value or one whose text is empty or only whitespace; anything else is
		/// accepted.
		/// </summary>
		public static bool ValidateConnectionNames(CObjectInstance obj)
			{
			if (obj.Value == null)
				return false;

			if (string.IsNullOrWhiteSpace(obj.Value.ToString()))
				return false;

			return true;
			}

		/// <summary>
		/// Mode 0 is refused only for station 0. Mode 1 is refused for station 1, and for any
		/// station another station already names as its backup. Any other mode value is accepted,
		/// and exceptions are logged and accepted.
		/// </summary>
		public static bool ValidateCSMode(CObjectInstance obj, CDeviceInstance panel, bool showErrors)
			{
			// get the parent index
			string stationIndex = "";
			CObjectInstance BackupCSPhone;
			string Phoneobj = "";
			int BackupObjectID = 0;

			try
				{
				stationIndex = StringHelper.ReturnFirstIndexID(obj.FullObjectID);
				if (((byte)obj.Value) == 0)
					{
					//private - main CS
					if (stationIndex == "0")
						return false; //main CS cannot be private
					else
						return true; //private CS
					}
				if (((byte)obj.Value) == 1)
					{
					//main
					if (stationIndex == "1")
						return false; //backup CS cannot be main
					else
						{
						// BackupCsNum is 1-based with 0 meaning none, so subtracting 1 gives the
						// index of the station being named. For example, if station 0 has
						// BackupCsNum 3, then station 2 cannot be set to mode 1.
						for (int y = 0; y < panel.Children["AdvisorOne.CentralStations()"].ObjectCount; y++)
							{
							if (y.ToString() != stationIndex)
								{
								Phoneobj = string.Format("AdvisorOne.CentralStations({0}).MainOptions.BackupCsNum", y.ToString());
								BackupCSPhone = panel[Phoneobj];
								BackupObjectID = (int)BackupCSPhone.Value - 1;

								if (stationIndex == BackupObjectID.ToString())
									return false; //this is already a backup CS
								}
							}
						}
					}
				}
			catch (Exception e)
				{
				Trace.WriteLine("Error in ValidateCSMode: " + e.Message);
				return true;
				}
			return true;
			}

		/// <summary>
		/// Value 0 is accepted at once. Otherwise the 1-based choice is turned into a station
		/// index, which must not be the station itself, must point to a station in mode 0, and must
		/// not already be chosen by another station. Exceptions are logged and accepted.
		/// </summary>
		public static bool ValidateCSBackupPhone(CObjectInstance obj, CDeviceInstance panel, bool showErrors)
			{
			// get the parent index
			string stationIndex = "";
			CObjectInstance BackupCSMode;
			CObjectInstance BackupCSPhone;
			string Modeobj = "";
			string Phoneobj = "";

			try
				{
				stationIndex = StringHelper.ReturnFirstIndexID(obj.FullObjectID);
				string chosenIndex = obj.Value.ToString();

				if (chosenIndex == "0")
					return true; //private
				// Example: station 0 choosing 2 gives index "1", so station 1's BackupMode is
				// checked next.
				chosenIndex = (Convert.ToInt32(chosenIndex) - 1).ToString(); // subtract 1 because user perspective starts with 1 while switch is using 0
				if (chosenIndex == stationIndex)
					return false; //cannot choose self

				Modeobj = string.Format("AdvisorOne.CentralStations({0}).MainOptions.BackupMode", chosenIndex); //CS that this CS is backing up
				BackupCSMode = panel[Modeobj];

				if (((byte)BackupCSMode.Value) != 0)
					{
					//CS choosen is a main and not a backup
					Trace.WriteLine("Mode must be designated as Backup.");
					return false;
					}

				if (stationIndex == chosenIndex)
					return false; //no circular CS

				//loop through children elements to see if this CS is already a backup for another CS
				for (int x = 0; x < panel.Children["AdvisorOne.CentralStations()"].ObjectCount; x++)
					{
					if (x.ToString() != stationIndex)
						{
						Phoneobj = string.Format("AdvisorOne.CentralStations({0}).MainOptions.BackupCsNum", x.ToString());
						// This lookup goes through panel.Children rather than the panel indexer,
						// and a missing entry refuses the choice.
						BackupCSPhone = panel.Children[Phoneobj];

						if (BackupCSPhone == null)
							return false;

						// The raw 1-based values are compared, so two stations picking the same
						// backup number clash.
						if (((int)obj.Value) == ((int)BackupCSPhone.Value))
							return false;//this is already a backup for another CS
						}
					}
				}
			catch (Exception e)
				{
				Trace.WriteLine("Error in ValidateCSBackupPhone: " + e.Message);
				return true;
				}
			return true;
			}

		/// <summary>
		/// Collects object names that must not be edited on this account and marks each one, with
		/// all its children, as not editable. The user 2 entries are added only once the panel has
		/// been contacted; the authority and output entries are added every time.
		/// </summary>
		public static void ValidateAccount(IPanelAccount panelAccount)
			{
			var uneditables = new List<string>();
			if (panelAccount.PanelContacted)
				{
				// panels do not allow updates to most Admin table items
				uneditables.Add("AdvisorOne.EncryptionKey");
				uneditables.Add("AdvisorOne.Users(2).UserName");
				uneditables.Add("AdvisorOne.Users(2).UserPin");
				uneditables.Add("AdvisorOne.Users(2).UserPhone");
				uneditables.Add("AdvisorOne.Users(2).UserLang");
				uneditables.Add("AdvisorOne.Users(2).UserSmsOn");
				uneditables.Add("AdvisorOne.Users(2).Authorities");
				uneditables.Add("AdvisorOne.Users(2).UserEmailOn");
				uneditables.Add("AdvisorOne.Users(2).UserGroup");
				uneditables.Add("AdvisorOne.Users(2).UserEmailOn");
				uneditables.Add("AdvisorOne.Users(2).UserGroup");
				uneditables.Add("AdvisorOne.Users(2).SIP");
				uneditables.Add("AdvisorOne.Users(2).UserLkeyWinBeg");
				uneditables.Add("AdvisorOne.Users(2).UserLkeyWinPeriod");
				}

			// always make first eight users groups read only
			uneditables.Add("AdvisorOne.Authorities(1)");
			uneditables.Add("AdvisorOne.Authorities(2)");
			// The third locked authority entry depends on the panel revision: 13 when the revision
			// text starts with "2-", otherwise 5.
			if (panelAccount.Panel.Type.Revision.StartsWith("2-"))
				{
				uneditables.Add("AdvisorOne.Authorities(13)");
				}
			else
				{
				uneditables.Add("AdvisorOne.Authorities(5)");
				}

			// tamper outputs on WTC-KP
			uneditables.Add("AdvisorOne.Outputs(0).OutName");
			uneditables.Add("AdvisorOne.Outputs(0).OutputPortId.ObjectClass");
			uneditables.Add("AdvisorOne.Outputs(0).OutputPortId.ObjectIdentifier");
			uneditables.Add("AdvisorOne.Outputs(0).OutputPortId.OutputNumber");
			uneditables.Add("AdvisorOne.Outputs(0).Partitions.PartList_1");
			uneditables.Add("AdvisorOne.Outputs(0).Partitions.PartList_2");
			uneditables.Add("AdvisorOne.Outputs(0).Partitions.PartList_3");
			uneditables.Add("AdvisorOne.Outputs(0).Partitions.PartList_4");
			uneditables.Add("AdvisorOne.Outputs(0).Partitions.PartList_5");
			uneditables.Add("AdvisorOne.Outputs(0).Partitions.PartList_6");
			uneditables.Add("AdvisorOne.Outputs(0).Partitions.PartList_7");
			uneditables.Add("AdvisorOne.Outputs(0).Partitions.PartList_8");
			uneditables.Add("AdvisorOne.Outputs(0).MaintOptions.OutVariant");
			uneditables.Add("AdvisorOne.Outputs(0).LogEventsLimit");

			uneditables.Add("AdvisorOne.Outputs(1).OutName");
			uneditables.Add("AdvisorOne.Outputs(1).OutputPortId.ObjectClass");
			uneditables.Add("AdvisorOne.Outputs(1).OutputPortId.ObjectIdentifier");
			uneditables.Add("AdvisorOne.Outputs(1).OutputPortId.OutputNumber");
			uneditables.Add("AdvisorOne.Outputs(1).Partitions.PartList_1");
			uneditables.Add("AdvisorOne.Outputs(1).Partitions.PartList_2");
			uneditables.Add("AdvisorOne.Outputs(1).Partitions.PartList_3");
			uneditables.Add("AdvisorOne.Outputs(1).Partitions.PartList_4");
			uneditables.Add("AdvisorOne.Outputs(1).Partitions.PartList_5");
			uneditables.Add("AdvisorOne.Outputs(1).Partitions.PartList_6");
			uneditables.Add("AdvisorOne.Outputs(1).Partitions.PartList_7");
			uneditables.Add("AdvisorOne.Outputs(1).Partitions.PartList_8");
			uneditables.Add("AdvisorOne.Outputs(1).MaintOptions.OutVariant");
			uneditables.Add("AdvisorOne.Outputs(1).LogEventsLimit");

			foreach (string fullName in uneditables)
				{
				// Names missing from PanelDetails2 are expected to come back null, which
				// SetEditable ignores.
				CObjectInstance obj = panelAccount.Panel.PanelDetails2[fullName];
				SetEditable(obj, false);
				}
			}

		/// <summary>
		/// Sets the editability of obj and, for complex or array objects, of every descendant, so
		/// locking a parent such as an authority entry locks everything beneath it. A null object
		/// is ignored.
		/// </summary>
		static void SetEditable(CObjectInstance obj, bool editable)
			{
			if (obj != null)
				{
				// this is a little bit of a hack because we really want a recursive check against security
				// just for output port then could do straight against that
				obj.Security.Editable = (editable ? COMPONENT_SCOPE.COMPONENT : COMPONENT_SCOPE.DEAD);
				if (obj.IsComplex || obj.IsArray)
					{
					foreach (CObjectInstance childObj in obj.Children)
						SetEditable(childObj, editable);
					}
				}
			}
		}
	}
