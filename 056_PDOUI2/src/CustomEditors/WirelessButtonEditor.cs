/*
 * Edits one colon-separated setting of the form supported:action:field2:field3:field4, and can
 * also turn such a value into a readable summary. On Load, InitGui binds the action list and
 * LoadData parses the stored value; choosing an action rebuilds a stack of generated controls,
 * which LoadData then fills. Only after that does guiInitialized let SaveData run. From then on
 * every check, selection, mouse-up or validation rebuilds the five Data fields from the controls
 * and writes them to ObjectInstance.Value. Generated controls are found by their Tag text and
 * stacked under the previous one, and the editor's height grows with them.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Diagnostics;
using System.Linq;
using System.Windows.Forms;

using PanelDefinition2;

namespace PDOUI2.CustomEditors
{

	/// <summary>
	/// The fixed part is a supported checkbox and an action combo; every other input is created at
	/// run time for the chosen action.
	/// </summary>
	public class WirelessButtonEditor : UserControl
	{

		#region ObjectInstance    
		/// <summary>
		/// The setting being edited: LoadData reads its StringValue and SaveData writes its Value.
		/// </summary>
		protected CObjectInstance ObjectInstance;
		#endregion

		/// <summary>
		/// Device root of the setting; used to count outputs and to read partition, output and
		/// connection names.
		/// </summary>
		protected CDeviceInstance DeviceInstance;

		/// <summary>
		/// Generated input controls in creation order; CalculatePosition stacks new ones under the
		/// last entry and FindControlItem searches them by Tag.
		/// </summary>
		private readonly List<Control> addedControl = new List<Control>();
		/// <summary>
		/// Labels made for generated controls, kept apart so RemoveAll can take them off the form
		/// too.
		/// </summary>
		private readonly List<Control> addedLabel = new List<Control>();

		/// <summary>
		/// Action numbers the editor builds extra fields for; 0 means no action, and SaveData and
		/// LoadData throw on any number not listed here.
		/// </summary>
		private const int ArmingNode = 1;
		private const int DisarmingNode = 2;
		private const int LightNode = 4;
		private const int AlarmNode = 5;
		private const int DownloaderStartNode = 6;
		private const int DownloaderStopNode = 7;
		/// <summary>
		/// Number parsed from the parentheses of FullObjectID in the constructor.
		/// </summary>
		private readonly int index;
		private readonly TypeMaker typeMaker;
		/// <summary>
		/// Stays false until Load has bound and filled the controls, so the change events raised
		/// meanwhile do not overwrite the stored value.
		/// </summary>
		private bool guiInitialized;
		/// <summary>
		/// Field buffer rebuilt by SaveData: [0] supported flag, [1] action, [2] partition mask or
		/// connection number, [3] and [4] action options.
		/// </summary>
		private string[] Data;

		public WirelessButtonEditor(CObjectInstance obj)
			: base()
		{
			InitializeComponent();

			// Takes the text between the first '(' and the first ')': for "Name(12)" pos is 5 and
			// the length is 7 - 5 = 2, giving 12.
			int pos = obj.FullObjectID.IndexOf("(")+1;
			this.index = Convert.ToInt32(obj.FullObjectID.Substring(pos, obj.FullObjectID.IndexOf(")") - pos));
			this.ObjectInstance = obj;
			this.DeviceInstance = obj.Root as CDeviceInstance;
			this.typeMaker = new TypeMaker(obj.Device as CDeviceInstance);
		}

		/// <summary>
		/// Turns a stored value into text without an editor instance: each present field becomes
		/// names from the device's enum types, appended with " ; " separators. Any exception, such
		/// as a one-field value reaching data[1] or a non-numeric field, is traced and yields an
		/// empty string.
		/// </summary>
		public static string PrepareInfo(CDeviceInstance devInst, string value, TypeMaker typeMaker)
		{
			try
			{
				// An empty value reads as no key and no action.
				if (string.IsNullOrEmpty(value)) value = "0:0";

				string[] data = value.Split(new string[] { ":" }, StringSplitOptions.RemoveEmptyEntries);

				// Only a value made of colons alone splits to nothing.
				if (data.Length == 0) return string.Empty;

				string result = "";
				result = string.Concat(result, typeMaker.GetEnumValue("Switch", Convert.ToInt32(data[0])), " ; ");
				result = string.Concat(result, typeMaker.GetEnumValue("KFActionEnum", Convert.ToInt32(data[1])), " ; ");

				// A two-field value stops after the supported and action names.
				if (data.Length < 3) return result;

				// Field 2 is a partition bit mask for actions 1, 2, 4 and 5, and a 1-based
				// connection number for 6 and 7.
				var mask = long.Parse(data[2]);

				// Cases compare the raw text, so a field such as "01" is named above but adds
				// nothing here.
				switch (data[1])
				{
					case "1": //armin
					case "2":	//disarming
					case "4":
					case "5":
						bool startWith = false;

						// The 8 bytes give 64 bits, index n holding bit n on little-endian
						// machines; mask 10 lists "Part 1; 3; ".
						var maskBits = new BitArray(BitConverter.GetBytes(mask));
						
						for (int ct = 0; ct < maskBits.Length; ct++)
						{
							if (maskBits[ct])
							{
								if (startWith == false)
								{
									result += "Part " + ct + "; ";
									startWith = true;
								}
								else
							{
									result += ct + "; ";
								}
							}
						}
						break;
					case "6":
					case "7":
						// Mask 2 matches ctr 1 and appends "Connection 2 (" plus the name of
						// connection index 1 and ") ; "; a number past the connection count adds
						// nothing.
						var connectionsCount = devInst["AdvisorOne.Connections()"].ObjectCount;
						string conName = "";

						for (int ctr = 0; ctr < connectionsCount; ctr++)
						{
							if (mask == ctr + 1)
							{
								conName = String.Format("Connection {0} (", mask.ToString());
								var objCon = devInst[string.Format("AdvisorOne.Connections({0}).ConnectionName", ctr)];
								result += conName + objCon.Value + ") ; ";
							}
						}
						break;
				}

				if (data.Length < 4) return result;

				switch (data[1])
				{
					case "1":
						// Each arming mode whose numeric value is a set bit in field 3 is named;
						// with val 36, any members valued 2 and 5 appear.
						var armFlags = Enum.GetValues(typeMaker.GetDefType("PartArmModeType"));
						int val = Convert.ToInt32(data[3]);
						foreach (var flag in armFlags)
						{
							if (((val >> Convert.ToInt32(flag)) & 1) == 1)
							{
								result += flag.ToString() + " ; ";
							}
						}
						break;
					case "4":
						// Field 3 holds the selected outputs in the format written by ToHexString;
						// each true position is listed as an output number.
						bool[] flags = data[3].ToBoolArray();

						for (int ct = 0; ct < flags.Count(); ct++)
						{
							if (flags[ct])
							{
								result += ("Output " + ct + " ; ");
							}
						}

						var modeFlag = Enum.GetValues(typeMaker.GetDefType("LightActionEnum"));

						// The light mode comes from field 4 and is named only when it equals a
						// defined LightActionEnum value.
						if (data.Length < 5) return result;

						var lightFlag = Convert.ToInt32(data[4]);
						foreach (var flag in modeFlag)
						{
							if (lightFlag == Convert.ToInt32(flag))
							{
								result += (flag.ToString() + " ; ");
							}
						}
						break;
					case "5":
						// Field 3 is the alarm type and field 4 the silent switch; undefined
						// numbers add no name.
						var alarmTag = Enum.GetValues(typeMaker.GetDefType("AlarmType"));
						var tag = Convert.ToInt32(data[3]);
						foreach (var flag in alarmTag)
						{
							if (tag == Convert.ToInt32(flag))
							{
								result += flag.ToString() + " ; ";
							}
						}

						if (data.Length < 5) return result;
						var silentAlarm = Enum.GetValues(typeMaker.GetDefType("Switch"));

						var silTag = Convert.ToInt32(data[4]);
						result+="Silent Alarm: ";
						foreach (var flag in silentAlarm)
						{
							if (silTag == Convert.ToInt32(flag))
							{
								result += flag.ToString() + " ; ";
							}
						}

						break;
				}

				return result;
			}
			catch (Exception ex)
			{
				Trace.WriteLine("Error in WirelessButtonEditor.cs_PrepareInfo: " + ex.Message);
				return "";
			}
		}

		/// <summary>
		/// Returns the first row whose third element, as text, equals id, or null when none
		/// matches; rows have the shape built by LoadFieldLists.
		/// </summary>
		private static object[] FindItem(List<object[]> data, string id)
		{
			foreach (object[] item in data)
			{
				if (item[2].ToString() == id) { return item; }
			}
			return null;
		}

		/// <summary>
		/// Each supported action fills its fields and then jumps to case 0, which joins all five.
		/// Fields left null print as empty, so disarming with partitions 1 and 3 saves "1:2:10::".
		/// </summary>
		public void SaveData()
		{
			if (!this.guiInitialized) return;

			this.Data = new string[5];
			Data[0] = Convert.ToInt32(chkKeySupported.Checked).ToString();
			// SelectedItem is the bound enum value, so this stores its number.
			Data[1] = Convert.ToInt32(cbKeyAction.SelectedItem).ToString();
			// No key and no action clear the value instead of saving "0:0:::"; a checked key with
			// action 0 still saves "1:0:::".
			if ((Data[0] == "0") && (Data[1] == "0"))
			{
				ObjectInstance.Value = string.Empty;
				return;
			}

			switch ((int)cbKeyAction.SelectedValue)
			{
				case WirelessButtonEditor.ArmingNode:
					SavePartitionList();

					SaveArmingOptions();
					goto case 0;
				case WirelessButtonEditor.DisarmingNode:
					SavePartitionList();

					goto case 0;
				case WirelessButtonEditor.LightNode:
					SavePartitionList();
					SaveLightFlags();
					goto case 0;
				case WirelessButtonEditor.AlarmNode:
					SavePartitionList();
					SaveAlarmOptions();
					goto case 0;
				case DownloaderStartNode:
				case DownloaderStopNode:
					SaveDownloaderOptions();
					goto case 0;
				case 0:
					// Data is a string array, so string.Format takes it as the whole argument
					// list.
					ObjectInstance.Value = string.Format("{0}:{1}:{2}:{3}:{4}", Data);
					break;
				default:
					throw new Exception("Not supported item");
			}
		}

		/// <summary>
		/// ORs 1 &lt;&lt; index for each checked partition. Indexes are the 1-based numbers from
		/// LoadFieldLists, so bit 0 stays clear; partitions 1 and 3 give 2 | 8 = 10.
		/// </summary>
		private void SavePartitionList()
		{
			var partList = (CheckedListBox)this.FindControlItem("PartList");
			int partArm = 0;
			for (int ct = 0; ct < partList.Items.Count; ct++)
			{
				var data = (DeviceData)partList.Items[ct];
				if (partList.GetItemChecked(ct))
				{
					partArm|=1<<data.index;
				}
			}
			this.Data[2] = partArm.ToString();
		}

		/// <summary>
		/// Field 3 packs the arming mode and flags as bits at their enum values. The radio step
		/// assigns rather than ORs, so only the chosen mode's bit stays; checked flags are then
		/// ORed in. Mode 2 with flag 5 gives 4 | 32 = 36.
		/// </summary>
		private void SaveArmingOptions()
		{
			var modeFlag = Enum.GetValues(typeMaker.GetDefType("PartArmModeType"));
			var flags = (CheckedListBox)this.FindControlItem("ArmFlag");
			int armBits = 0;
			foreach (var item in modeFlag)
			{
				if (this.FindControlItem(item.ToString()) != null)
				{
					var radioButton = (RadioButton)this.FindControlItem(item.ToString());
					if (radioButton != null && radioButton.Checked)
					{
						armBits = (1 << Convert.ToInt32(item));
					}
				}
			}
			this.Data[3] = armBits.ToString();

			// While AddArmingFlags is still building, the flag list does not exist yet and only
			// the mode is saved.
			if (flags == null) return;

			for (int ct = 0; ct < flags.Items.Count; ct++)
			{
				var item = flags.Items[ct];
				if (flags.GetItemChecked(ct)) armBits |= 1 << Convert.ToInt32(item);
			}
			this.Data[3] = armBits.ToString();
		}

		private void SaveLightFlags()
		{
			var outputList = (CheckedListBox)this.FindControlItem("OutputList");
			if (outputList == null) return;
			// Sized count + 1 because output numbers start at 1 and are used directly as
			// positions.
			var boolArray = new bool[this.DeviceInstance["AdvisorOne.Outputs()"].ObjectCount + 1];

			for (int ct = 0; ct < outputList.Items.Count; ct++)
			{
				var data = outputList.Items[ct] as DeviceData;
				if (outputList.GetItemChecked(ct)) boolArray[data.index] = true;
			}

			this.Data[3] = boolArray.ToHexString();

			var lightFlag = (ComboBox)this.FindControlItem("LightFlag");
			this.Data[4] = Convert.ToInt32(lightFlag.SelectedValue).ToString();
		}

		private void SaveAlarmOptions()
		{
			// Field 3 is the alarm type number and field 4 the silent switch number; a missing
			// combo leaves the remaining fields null.
			var AlarmTag = (ComboBox)this.FindControlItem("AlarmTag");
			if (AlarmTag == null) return;
			this.Data[3] = Convert.ToInt32(AlarmTag.SelectedValue).ToString();

			AlarmTag = (ComboBox)this.FindControlItem("SilentTag");
			if (AlarmTag == null) return;
			this.Data[4] = Convert.ToInt32(AlarmTag.SelectedValue).ToString();
		}

		private void SaveDownloaderOptions()
		{
			var downloaderTag = (ComboBox)this.FindControlItem("DownloaderTag");
			// With no connection selected, field 2 stays null and saves as empty.
			if (downloaderTag == null || downloaderTag.SelectedItem == null) return;
			this.Data[2] = ((DeviceData)downloaderTag.SelectedItem).index.ToString();
		}

		/// <summary>
		/// Finds a generated control by its Tag text, first match first. Labels are not searched,
		/// and null means no such control exists for the current action.
		/// </summary>
		private Control FindControlItem(string tagName)
		{
			foreach (Control item in this.addedControl)
			{
				if (item.Tag.ToString() == tagName) return item;
			}
			return null;
		}

		#region LoadData

		/// <summary>
		/// Setting the checkbox and then the action fires their change handlers. Those handlers
		/// rebuild the generated controls before the switch below loads them, so these two steps
		/// must come first.
		/// </summary>
		private void LoadData()
		{
			if (this.ObjectInstance.StringValue == null) return;
			// Empty fields are dropped, so a saved "1:6:::" yields only two fields and the
			// loaders' length checks return early.
			string[] data = this.ObjectInstance.StringValue.Split(new char[] { ':' }, StringSplitOptions.RemoveEmptyEntries);

			if (data.Length == 0) return;

			chkKeySupported.Checked = Convert.ToBoolean(Convert.ToInt32(data[0]));

			int actionControl = 0;
			if (data.Length > 1) actionControl = Convert.ToInt32(data[1]);
			// Enum.Parse accepts the number even if no member has it.
			cbKeyAction.SelectedItem = Enum.Parse(typeMaker.GetDefType("KFActionEnum"), actionControl.ToString());

			switch (actionControl)
			{
				case ArmingNode:
					LoadPartitionList(data);
					LoadArmingFlags(data);
					break;
				case DisarmingNode:
					LoadPartitionList(data);
					break;
				case LightNode:
					LoadPartitionList(data);
					LoadLightFlags(data);
					break;
				case AlarmNode:
					LoadPartitionList(data);
					LoadAlarmOption(data);
					break;
				case DownloaderStartNode:
				case DownloaderStopNode:
					LoadDownloaderOptions(data);
					break;
				default:
					throw new Exception("Not supported item");
				case 0:
					break;
			}
		}

		/// <summary>
		/// Checks each partition whose index is a set bit in field 2 and unchecks the rest; 10
		/// checks partitions 1 and 3.
		/// </summary>
		private void LoadPartitionList(string[] data)
		{
			var partList = (CheckedListBox)this.FindControlItem("PartList");
			if (data.Length < 3) return;
			int val = Convert.ToInt32(data[2]);

			for (int ct = 0; ct < partList.Items.Count; ct++)
			{
				var item = partList.Items[ct] as DeviceData;
				partList.SetItemChecked(ct, false);

				if (((val >> item.index) & 1) == 1)
				{
					partList.SetItemChecked(ct, true);
				}
			}
		}

		/// <summary>
		/// Reverses SaveArmingOptions: each mode radio and each flag item is checked when the bit
		/// at its enum value is set in field 3.
		/// </summary>
		private void LoadArmingFlags(string[] data)
		{
			if (data.Length < 4) return;
			int val = Convert.ToInt32(data[3]);

			var modeFlag = Enum.GetValues(typeMaker.GetDefType("PartArmModeType"));
			var flags = (CheckedListBox)this.FindControlItem("ArmFlag");
			foreach (var item in modeFlag)
			{
				if (this.FindControlItem(item.ToString()) != null)
				{
					var radioButton = (RadioButton)this.FindControlItem(item.ToString());
					if (radioButton != null)
					{
						bool check = ((val >> Convert.ToInt32(item) & 1) == 1);
						radioButton.Checked = check;
					}
				}
			}
			for (int ct = 0; ct < flags.Items.Count; ct++)
			{
				var item = (int)flags.Items[ct];
				bool check = ((val >> Convert.ToInt32(item) & 1) == 1);
				flags.SetItemChecked(ct, check);
			}
		}

		/// <summary>
		/// Needs all five fields. Outputs come from the decoded field 3, indexed by output number.
		/// The light mode comes from field 4 by a name round trip, where an undefined number gives
		/// a null name and Enum.Parse throws.
		/// </summary>
		private void LoadLightFlags(string[] data)
		{
			if (data.Length < 5) return;
			var outputList = (CheckedListBox)this.FindControlItem("OutputList");
			var toggleOutputsData = data[3].ToBoolArray();

			for (int ct = 0; ct < outputList.Items.Count; ct++)
			{
				var item = (DeviceData)outputList.Items[ct];
				outputList.SetItemChecked(ct, toggleOutputsData[item.index]);
			}

			var lightFlag = (ComboBox)this.FindControlItem("LightFlag");
			int selItem = Convert.ToInt32(data[4]);
			lightFlag.SelectedItem = Enum.Parse(typeMaker.GetDefType("LightActionEnum"),
				Enum.GetName(typeMaker.GetDefType("LightActionEnum"), selItem));
		}

		/// <summary>
		/// Selects the alarm type and silent switch from fields 3 and 4 by the same name round
		/// trip.
		/// </summary>
		private void LoadAlarmOption(string[] data)
		{
			if (data.Length < 5) return;
			var alarmTag = (ComboBox)this.FindControlItem("AlarmTag");
			alarmTag.SelectedItem = Enum.Parse(typeMaker.GetDefType("AlarmType"), Enum.GetName(typeMaker.GetDefType("AlarmType"), Convert.ToInt32(data[3])));
			alarmTag = (ComboBox)this.FindControlItem("SilentTag");
			alarmTag.SelectedItem = Enum.Parse(typeMaker.GetDefType("Switch"), Enum.GetName(typeMaker.GetDefType("Switch"), Convert.ToInt32(data[4])));
		}

		/// <summary>
		/// Selects the connection whose 1-based number equals field 2; with no match the selection
		/// is left as is.
		/// </summary>
		private void LoadDownloaderOptions(string[] data)
		{
			var downloaderTag = (ComboBox)this.FindControlItem("DownloaderTag");
			if (data.Length < 3) return;
			int connectionNumber = Convert.ToInt32(data[2]);

			foreach (var item in downloaderTag.Items)
			{
				if (((DeviceData)item).index == connectionNumber)
				{
					downloaderTag.SelectedItem = item;
					return;
				}
			}
		}
		#endregion

		/// <summary>
		/// Binding the action list raises SelectedIndexChanged, which builds the controls for the
		/// first action while saving is still off.
		/// </summary>
		private void InitGui()
		{
			label1.Text = GuiResources.GetString("KF_KEY_STRUCTURE_KEY_SUPPORTED_FULL");
			label2.Text = GuiResources.GetString("KF_ACTION_FULL");

			cbKeyAction.DataSource = Enum.GetValues(typeMaker.GetDefType("KFActionEnum"));
		}

		#region Load Field list

		/// <summary>
		/// Lists device array elements with a non-empty value as rows {"", number, text}.
		/// objectName is filled with the 0-based position, and the row number is that position + 1.
		/// Empty elements are skipped without renumbering, so values at positions 0 and 2 give
		/// numbers 1 and 3. includeParent puts the parent object's name before the value.
		/// </summary>
		private List<object[]> LoadFieldLists(string objectArray, String objectName, bool includeParent)
		{
			List<object[]> fields = new List<object[]>();

			int count = DeviceInstance[objectArray].ObjectCount;
			for (int ctr = 0; ctr < count; ctr++)
			{
				var item = DeviceInstance[string.Format(objectName, ctr)];
				if (!string.IsNullOrEmpty(item.StringValue))
				{
					if (includeParent)
					{
						fields.Add(new object[] { "", ctr + 1, string.Format("{0} ({1})", item.Parent.Name, item.StringValue) });
					}
					else
					{
						fields.Add(new object[] { "", ctr + 1, item.StringValue });
					}
				}
			}
			return fields;
		}

		#region Add Partition List
		/// <summary>
		/// The partition list is 128 pixels high, with its label level with its top.
		/// </summary>
		private void AddPartitionList()
		{
			var partList = AddCheckedListBox("PartList", 128);
			LoadPartitionList(partList);
			AddLabel(partList, "KF_ACTION_LIGHT_PARTITION_LIST_FULL");
		}

		/// <summary>
		/// Only the first partition starts checked; the ItemCheck this raises calls SaveData, which
		/// saves only after Load.
		/// </summary>
		private void LoadPartitionList(CheckedListBox partList)
		{
			var data = LoadFieldLists("AdvisorOne.Partitions()", "AdvisorOne.Partitions({0}).PrtName", false);
			foreach (var item in data)
			{
				partList.Items.Add(new DeviceData((int)item[1], item[2].ToString()));
			}
			for (int ct = 0; ct < partList.Items.Count; ct++)
			{
				partList.SetItemChecked(ct, (ct == 0));
			}
		}
		#endregion

		#region Add Ouput List
		private void AddOuputList()
		{
			var outputList = AddCheckedListBox("OutputList", 64);
			LoadOutputList(outputList);
			AddLabel(outputList, "KF_ACTION_LIGHT_LIGHT_LIST_FULL");
		}

		private void LoadOutputList(CheckedListBox partList)
		{
			var data = LoadFieldLists("AdvisorOne.Outputs()", "AdvisorOne.Outputs({0}).OutName", true);
			foreach (var item in data)
			{
				partList.Items.Add(new DeviceData((int)item[1], item[2].ToString()));
			}
		}


		/// <summary>
		/// Creates the light-mode combo bound to LightActionEnum; the overload taking string[]
		/// fills it.
		/// </summary>
		private void LoadLightFlags()
		{
			var lightFlag = AddComboBox("LightFlag");
			lightFlag.DataSource = Enum.GetValues(typeMaker.GetDefType("LightActionEnum"));

			AddLabel(lightFlag, "KF_ACTION_LIGHT_LIGHT_MODE_FULL");
		}
		#endregion

		#region Add arming flags
		/// <summary>
		/// Modes 1, 2 and 3 become radio buttons; since they share this control as parent, checking
		/// one unchecks the others. The label goes beside the first radio.
		/// </summary>
		private void AddArmingFlags()
		{
			var armFlags = Enum.GetValues(typeMaker.GetDefType("PartArmModeType"));
			RadioButton firstButton = null;
			foreach (var item in armFlags)
			{
				if ((int)item == 1 || (int)item == 2 || (int)item == 3)
				{
					var button = AddRadioButton(item.ToString());
					if (firstButton == null) firstButton = button;
				}
			}

			var flags = AddCheckedListBox("ArmFlag", 64);
			LoadArmingFlags(flags);

			AddLabel(firstButton, "KF_ACTION_ARM_2_ARM_MODE_FULL");
		}

		/// <summary>
		/// The flag list holds the remaining arming values, skipping 0 to 3, 8 and 9.
		/// </summary>
		private void LoadArmingFlags(CheckedListBox flags)
		{
			foreach (var item in Enum.GetValues(typeMaker.GetDefType("PartArmModeType")))
			{
				if ((int)item == (int)0 || (int)item == (int)1 || (int)item == (int)2 || (int)item == (int)3 || (int)item == (int)8 || (int)item == (int)9) continue;
				flags.Items.Add(item);
			}
		}
		#endregion

		#region Add Alarm Type
		private void AddAlarmType()
		{
			var alarmTag = AddComboBox("AlarmTag");
			alarmTag.DataSource = Enum.GetValues(typeMaker.GetDefType("AlarmType"));
			AddLabel(alarmTag, "KF_ACTION_ALARM_2_ALARM_TYPE_FULL");
		}
		#endregion

		#region Add Silent Mode
		private void AddSilentMode()
		{
			var alarmTag = AddComboBox("SilentTag");
			alarmTag.DataSource = Enum.GetValues(typeMaker.GetDefType("Switch"));
			AddLabel(alarmTag, "KF_ACTION_ALARM_3_ALARM_SILENT_SW_FULL");
		}
		#endregion

		#region Add Downloader Item
		/// <summary>
		/// Combo items carry 1-based connection numbers, with the parent name added to the text.
		/// </summary>
		private void AddDownloaderItem()
		{
			var downloaderTag = AddComboBox("DownloaderTag");

			var data = LoadFieldLists("AdvisorOne.Connections()", "AdvisorOne.Connections({0}).ConnectionName", true);
			foreach (var item in data)
			{
				downloaderTag.Items.Add(new DeviceData((int)item[1], item[2].ToString()));
			}
			AddLabel(downloaderTag, "KF_ACTION_7_STOP_REMOTE_CONN_ID_FULL");
		}

		#endregion
		#endregion

		#region InitControls

		/// <summary>
		/// Places a control 4 pixels under the last generated control, or under cbKeyAction when
		/// there is none, with the same left and width; height -1 keeps its own height. Returns its
		/// bottom plus 4, which callers make the editor's height. Below a combo at top 43 and
		/// height 24, a 128-high list gets top 71 and the editor 203.
		/// </summary>
		private int CalculatePosition(Control item, int height)
		{
			Control prevChBox = null;
			if (this.addedControl.Count == 0)
				prevChBox = this.cbKeyAction;
			else
				prevChBox = this.addedControl.Last();

			int top = 4;
			item.Left = prevChBox.Left;
			item.Top = prevChBox.Top + prevChBox.Height + top;
			item.Width = prevChBox.Width;

			if (height != -1)
				item.Height = height;

			return item.Top + item.Height + top;
		}

		/// <summary>
		/// Puts a label at the left edge, 3 pixels below the control's top.
		/// </summary>
		private void AddLabel(Control item, string name)
		{
			var label = new Label();
			label.Text = GuiResources.GetString(name);
			label.Left = 12;
			label.Top = item.Top + 3;
			label.AutoSize = true;

			addedLabel.Add(label);
			Controls.Add(label);
		}

		private CheckedListBox AddCheckedListBox(string tagName, int height)
		{
			var chComboBox = new CheckedListBox();

			this.Height = CalculatePosition(chComboBox, height);

			chComboBox.Tag = tagName;
			chComboBox.CheckOnClick = true;
			chComboBox.ItemCheck += new ItemCheckEventHandler(chBox_ItemCheck);
			chComboBox.MouseUp += new MouseEventHandler(addedControl_MouseUp);
			chComboBox.Validating += new CancelEventHandler(addedControl_Validating);
			this.addedControl.Add(chComboBox);
			Controls.Add(chComboBox);

			return chComboBox;
		}

		private ComboBox AddComboBox(string tagName)
		{
			var chComboBox = new ComboBox();

			this.Height = this.CalculatePosition(chComboBox, -1);

			chComboBox.Tag = tagName;
			chComboBox.DropDownStyle = ComboBoxStyle.DropDownList;
			chComboBox.SelectedIndexChanged += addedControl_CheckedChanged;
			chComboBox.MouseUp += new MouseEventHandler(addedControl_MouseUp);
			chComboBox.Validating += new CancelEventHandler(addedControl_Validating);
			this.addedControl.Add(chComboBox);
			Controls.Add(chComboBox);

			return chComboBox;
		}

		private RadioButton AddRadioButton(string tagName)
		{
			var chRadioButton = new RadioButton();

			chRadioButton.Tag = tagName;
			chRadioButton.Text = tagName;
			var g = chRadioButton.CreateGraphics();
			// The height comes from the measured text before positioning, so CalculatePosition
			// with -1 keeps it.
			chRadioButton.Height = (int)(g.MeasureString(chRadioButton.Text, chRadioButton.Font).Height) + 4;

			this.Height = this.CalculatePosition(chRadioButton, -1);

			chRadioButton.CheckedChanged += addedControl_CheckedChanged;
			chRadioButton.MouseUp += new MouseEventHandler(addedControl_MouseUp);
			chRadioButton.Validating += new CancelEventHandler(addedControl_Validating);

			this.addedControl.Add(chRadioButton);
			Controls.Add(chRadioButton);

			return chRadioButton;
		}

		/// <summary>
		/// Unhooks every handler before taking controls off the form, so removed controls no longer
		/// call SaveData; new delegates to the same method compare equal, so -= removes them.
		/// Clearing the lists makes the next control stack under cbKeyAction again.
		/// </summary>
		private void RemoveAll()
		{
			foreach (var item in this.addedControl)
			{
				if (item is CheckedListBox)
					((item as CheckedListBox)).ItemCheck -= new ItemCheckEventHandler(chBox_ItemCheck);
				if (item is ComboBox)
					((item as ComboBox)).SelectedIndexChanged -= new EventHandler(addedControl_CheckedChanged);
				if (item is RadioButton)
					((item as RadioButton)).CheckedChanged -= new EventHandler(addedControl_CheckedChanged);
				item.MouseUp -= new MouseEventHandler(addedControl_MouseUp);
				item.Validating -= new CancelEventHandler(addedControl_Validating);
			}

			foreach (var item in this.addedControl)
				this.Controls.Remove(item);
			this.addedControl.Clear();

			foreach (var item in this.addedLabel)
				this.Controls.Remove(item);
			this.addedLabel.Clear();
		}
		#endregion

		#region Events
		/// <summary>
		/// ItemCheck fires before the check state changes, so this save sees the old state; the
		/// MouseUp and Validating saves pick up the new one.
		/// </summary>
		private void chBox_ItemCheck(object sender, ItemCheckEventArgs e)
		{
			SaveData();
		}

		private void addedControl_CheckedChanged(object sender, EventArgs e)
		{
			SaveData();
		}

		private void addedControl_MouseUp(object sender, MouseEventArgs e)
		{
			SaveData();
		}

		private void addedControl_Validating(object sender, CancelEventArgs e)
		{
			SaveData();
		}

		/// <summary>
		/// Unchecking forces action 0, whose handler removes the generated controls, and disables
		/// the action list; SaveData then clears the stored value.
		/// </summary>
		private void chkKeySupported_CheckedChanged(object sender, EventArgs e)
		{
			if (!chkKeySupported.Checked)
			{
				cbKeyAction.SelectedItem = Enum.Parse(typeMaker.GetDefType("KFActionEnum"), Enum.GetName(typeMaker.GetDefType("KFActionEnum"), 0));
				cbKeyAction.Enabled = false;
			}
			else
			{
				cbKeyAction.Enabled = true;
			}
			SaveData();
		}

		/// <summary>
		/// Each branch removes the old controls and stacks the new action's inputs in display
		/// order. Only action 0 shrinks the editor; other branches take their height from the added
		/// controls. The closing save catches the state that saves fired during building missed.
		/// </summary>
		private void cbKeyAction_SelectedIndexChanged(object sender, EventArgs e)
		{
			switch ((int)cbKeyAction.SelectedValue)
			{
				case 0:
					RemoveAll();
					this.Height = cbKeyAction.Top + cbKeyAction.Height + 6;
					break;
				case ArmingNode:
					{
						RemoveAll();
						AddPartitionList();
						AddArmingFlags();
						break;
					}
				case DisarmingNode:
					{
						RemoveAll();
						AddPartitionList();
						break;
					}
				case LightNode:
					{
						RemoveAll();
						AddPartitionList();
						AddOuputList();

						LoadLightFlags();

						break;
					}
				case AlarmNode:
					{
						RemoveAll();
						AddPartitionList();
						AddAlarmType();
						AddSilentMode();
						break;
					}
				case DownloaderStartNode:
				case DownloaderStopNode:
					{
						RemoveAll();
						AddDownloaderItem();
						break;
					}
				default:
					{
						RemoveAll();
						break;
					}
			}
			if (guiInitialized == true) SaveData();
		}

		/// <summary>
		/// Order matters: bind the lists, load the stored value, and only then allow saving.
		/// </summary>
		private void WirelessButtonEditor_Load(object sender, EventArgs e)
		{
			InitGui();
			LoadData();
			guiInitialized = true;
		}

		#endregion

		#region Designer

		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		/// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#region Component Designer generated code

		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.cbKeyAction = new System.Windows.Forms.ComboBox();
			this.label2 = new System.Windows.Forms.Label();
			this.label1 = new System.Windows.Forms.Label();
			this.chkKeySupported = new System.Windows.Forms.CheckBox();
			this.lblDebug = new System.Windows.Forms.Label();
			this.SuspendLayout();
			// 
			// cbKeyAction
			// 
			this.cbKeyAction.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cbKeyAction.Enabled = false;
			this.cbKeyAction.FormattingEnabled = true;
			this.cbKeyAction.Location = new System.Drawing.Point(160, 43);
			this.cbKeyAction.Margin = new System.Windows.Forms.Padding(4);
			this.cbKeyAction.Name = "cbKeyAction";
			this.cbKeyAction.Size = new System.Drawing.Size(297, 24);
			this.cbKeyAction.TabIndex = 13;
			this.cbKeyAction.SelectedIndexChanged += new System.EventHandler(this.cbKeyAction_SelectedIndexChanged);
			this.cbKeyAction.Validating += new System.ComponentModel.CancelEventHandler(this.addedControl_Validating);
			// 
			// label2
			// 
			this.label2.AutoSize = true;
			this.label2.Location = new System.Drawing.Point(11, 47);
			this.label2.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
			this.label2.Name = "label2";
			this.label2.Size = new System.Drawing.Size(46, 17);
			this.label2.TabIndex = 12;
			this.label2.Text = "label2";
			// 
			// label1
			// 
			this.label1.AutoSize = true;
			this.label1.Location = new System.Drawing.Point(11, 14);
			this.label1.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(46, 17);
			this.label1.TabIndex = 11;
			this.label1.Text = "label1";
			// 
			// chkKeySupported
			// 
			this.chkKeySupported.Location = new System.Drawing.Point(160, 10);
			this.chkKeySupported.Margin = new System.Windows.Forms.Padding(4);
			this.chkKeySupported.Name = "chkKeySupported";
			this.chkKeySupported.Size = new System.Drawing.Size(245, 30);
			this.chkKeySupported.TabIndex = 15;
			this.chkKeySupported.UseVisualStyleBackColor = true;
			this.chkKeySupported.CheckedChanged += new System.EventHandler(this.chkKeySupported_CheckedChanged);
			this.chkKeySupported.Validating += new System.ComponentModel.CancelEventHandler(this.addedControl_Validating);
			// 
			// lblDebug
			// 
			this.lblDebug.AutoSize = true;
			this.lblDebug.Location = new System.Drawing.Point(249, 10);
			this.lblDebug.Name = "lblDebug";
			this.lblDebug.Size = new System.Drawing.Size(46, 17);
			this.lblDebug.TabIndex = 16;
			this.lblDebug.Text = "label3";
			this.lblDebug.Visible = false;
			// 
			// WirelessButtonEditor
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(8F, 16F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.lblDebug);
			this.Controls.Add(this.chkKeySupported);
			this.Controls.Add(this.cbKeyAction);
			this.Controls.Add(this.label2);
			this.Controls.Add(this.label1);
			this.Margin = new System.Windows.Forms.Padding(4);
			this.Name = "WirelessButtonEditor";
			this.Size = new System.Drawing.Size(475, 251);
			this.Load += new System.EventHandler(this.WirelessButtonEditor_Load);
			this.ResumeLayout(false);
			this.PerformLayout();

		}

		#endregion

		/// <summary>
		/// List item pairing a 1-based device number with its display text; ToString makes the
		/// lists show the text.
		/// </summary>
		private class DeviceData
		{
			public readonly int index;
			public readonly string name;
			public DeviceData(int index, string name)
			{
				this.index = index;
				this.name = name;
			}

			public override string ToString()
			{
				return this.name;
			}
		}

		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.ComboBox cbKeyAction;
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.CheckBox chkKeySupported;
		private System.Windows.Forms.Label lblDebug;

		#endregion
	}
}
