/*
 * Edits one output's settings through a user control whose combos, check boxes and masked time
 * boxes read from and write back to the children of a CObjectInstance. Each child is found by
 * adding a suffix, kept in a control's Tag, to a prefix built from the object's first index ID.
 * The variant in m_OutType decides which suffix set SetTags assigns and which rows
 * AddRemoveControls shows. On Load the control records its layout and sets the tags; LoadData then
 * fills the lists, drops physical outputs that other outputs have claimed, and copies stored
 * values into the controls. The change and validating handlers write back only while bInitializing
 * is false, so LoadData's list filling leaves stored values alone.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Text;
using System.Windows.Forms;
using PanelDefinition2;
using CommonTools;
using System.Linq;
using System.Diagnostics;
using System.Text.RegularExpressions;

namespace PDOUI2.CustomEditors
{
    public partial class OutputEditor : UserControl
    {
        /// <summary>
        /// Position of this output among its siblings. ValidateOutputList compares it as text with
        /// each output's first index ID, so this output's own selection is not counted as reserved.
        /// </summary>
        private readonly int index;
        /// <summary>
        /// Looks up enum types and values by name (OutVariants, GenericType, SirenType, OutMode,
        /// OutputPatterns) to fill the lists and select their items.
        /// </summary>
        private readonly TypeMaker typeMaker;
        /// <summary>
        /// Controls created at run time by AddComboBox and AddNumericalUpDown. CalculatePosition
        /// stacks each new one under the last, FindControl searches them by Tag, and Clear removes
        /// them.
        /// </summary>
        private readonly List<Control> addedControl;
        /// <summary>
        /// Labels created by AddLabel, kept in their own list so Clear can remove them from
        /// Controls as well.
        /// </summary>
        private readonly List<Control> addedLabel;
        /// <summary>
        /// Accepts HH:MM:SS with hours 00 to 23 and minutes and seconds 00 to 59. For example,
        /// 23:59:59 passes and 24:00:00 fails. Both time validators use it.
        /// </summary>
        private const string TimeMask = @"^(?:2[0-3]|[01][0-9]):[0-5][0-9]:[0-5][0-9]$";
        // Output Type
        private const int Siren = 1;
        /// <summary>
        /// These variant numbers are compared with the stored variant child and with the integer
        /// values of the OutVariants enum items, so the two sets of numbers have to agree.
        /// </summary>
        private const int Generic = 2;
        private const int Light = 3;
        private const int Lock = 4;
        private const int WarningSiren = 5;

        /// <summary>
        /// Suffix of the child that holds the variant number. The constructor reads it, and
        /// cbMainOptions writes it through its Tag.
        /// </summary>
        private const string OutputVariant = "4.0";
        // Siren
        private const string SirenOutType = "4.1.1";
        private const string SirenOutPattern = "4.1.2";
        private const string SirenManEnable = "4.1.3";
        /// <summary>
        /// Integer values of the output-type enum items: the reservable Relay, OUT1 and OUT2, plus
        /// the Virtual fallback. LoadOutputTypes and ValidateOutputList compare enum items with
        /// these as integers.
        /// </summary>
        private enum OutputTypes
        {
            Relay = 0,
            OUT1 = 3,
            OUT2 = 4,
            Virtual = 5
        }
        // Generic
        private const string GenOutType = "4.2.1";
        /// <summary>
        /// Each variant has its own group of child suffixes. SetTags copies one group into the
        /// controls' Tags, so the handlers address that variant's children.
        /// </summary>
        private const string GenOutMode = "4.2.2";
        private const string GenCFltNum = "4.2.3";
        private const string GenCFltInt = "4.2.4";
        private const string GenInverted = "4.2.5";
        private const string GenDelayTime = "4.2.6";
        private const string GenActiveTime = "4.2.7";
        private const string GenManEnabled = "4.2.8";

        // Light
        private const string LightOutType = "4.3.1";
        private const string LightOutMode = "4.3.2";
        private const string LightCFltNum = "4.3.3";
        private const string LightCFltInt = "4.3.4";
        private const string LightInverted = "4.3.5";
        private const string LightDelayTime = "4.3.6";
        private const string LightActiveTime = "4.3.7";
        private const string LightManEnabled = "4.3.8";

        // Lock
        private const string LockOutType = "4.4.1";
        private const string LockOutMode = "4.4.2";
        private const string LockCFltNum = "4.4.3";
        private const string LockCFltInt = "4.4.4";
        private const string LockInverted = "4.4.5";
        private const string LockDelayTime = "4.4.6";
        private const string LockActiveTime = "4.4.7";
        private const string LockManEnabled = "4.4.8";

        // Warning
        private const string WarningOutType = "4.5.1";
        private const string WarningOutPattern = "4.5.2";
        private const string WarningManEnable = "4.5.3";

        /// <summary>
        /// The output being edited. Its Children, indexed by m_prefix plus a suffix, hold every
        /// setting, and its Device gives access to the other outputs and to the filters.
        /// </summary>
        private CObjectInstance obj;

        protected int SelectedOutputType = Siren;

        /// <summary>
        /// Original Top of the manual-enabled row, recorded in Load before AddRemoveControls can
        /// lift it for the siren variants, so the other variants can put it back.
        /// </summary>
        private int ManEnableTop;
        /// <summary>
        /// True while LoadData refills the lists and sets row visibility. Every handler that writes
        /// to obj checks it before writing.
        /// </summary>
        private bool bInitializing;
        /// <summary>
        /// Set by ValidateOutputList when another output already uses Relay, OUT1 or OUT2, and
        /// LoadOutputTypes then leaves that item out. No code here clears these flags, so a
        /// reservation lasts for the control's lifetime.
        /// </summary>
        private bool bRelayReserved;
        private bool bOUT1Reserved;
        private bool bOUT2Reserved;
        /// <summary>
        /// Variant being edited. The constructor chooses it, a change in cbMainOptions replaces it,
        /// and it picks the tags, the visible rows and the stored values to load.
        /// </summary>
        private int m_OutType = Generic;
        /// <summary>
        /// Key prefix built from the object's first index ID. Every child lookup in this class uses
        /// this prefix plus a suffix.
        /// </summary>
        private string m_prefix = "";

        /// <summary>
        /// Reads the stored variant and normalises it. A value of 0 becomes Generic, and Siren on
        /// an output whose first index ID is above 1 also becomes Generic. For example, index ID 2
        /// with a stored 1 is edited as Generic.
        /// </summary>
        public OutputEditor(CObjectInstance objInst, int index)
        {
            InitializeComponent();
            this.index = index;
            this.typeMaker = objInst.TypeMaker;
            obj = objInst;
            // Puts the first index ID of obj's full ID into the prefix, so each output's children
            // get distinct keys.
            m_prefix = String.Format("310.45({0}).", StringHelper.ReturnFirstIndexID(obj.FullObjectID));
            m_OutType = Convert.ToInt32(obj.Children[m_prefix + OutputVariant].Value);
            if (m_OutType == 0)
            {
                m_OutType = Generic;
            }
            else if (Convert.ToInt32(StringHelper.ReturnFirstIndexID(obj.FullObjectID).ToString()) > 1 && m_OutType == Siren)
            {
                m_OutType = Generic;
            }
            
            addedControl = new List<Control>();
            addedLabel = new List<Control>();
        }

        #region Public Interface

        /// <summary>
        /// Parses the object's value through the OutVariants type and returns that number followed
        /// by a colon. For example, a parse result of 3 gives "3:".
        /// </summary>
        public static string PrepareInfo(CObjectInstance objInst, TypeMaker typeMaker)
        {
            int iInType;

            StringBuilder sb = new StringBuilder();

            iInType = Convert.ToInt32(typeMaker.Parse("OutVariants", objInst.Value.ToString()));
            sb.Append(iInType.ToString());
            sb.Append(":");

            return sb.ToString();
        }


        /// <summary>
        /// Linear search that returns the first row whose third element, as a string, equals guid.
        /// It returns null when no row matches or the list is empty.
        /// </summary>
        private static object[] FindData(List<object[]> data, string guid)
        {
            foreach (object[] item in data)
            {
                if (item[2].ToString() == guid)
                {
                    return item;
                }
            }
            return null;
        }

        #endregion Public Interface

        public void Save()
        {
        }

        /// <summary>
        /// Places item just below the last added control, or below cbOutputType when none has been
        /// added, with the same left edge and width and a 2-pixel gap. A height of -1 keeps the
        /// control's own height. For example, a last control at Top 60 with Height 24 puts the item
        /// at Top 86, and for a 21-high item the return value is 109 (its bottom plus the gap).
        /// </summary>
        private int CalculatePosition(Control item, int height)
        {
            //OutputType is first item so use it until we use something else
            Control lastControl = null;
            if (addedControl.Count == 0)
            {
                lastControl = cbOutputType;
            }
            else
            {
                lastControl = addedControl.Last();
            }

            int gap = 2;
            item.Left = lastControl.Left;
            item.Top = lastControl.Top + lastControl.Height + gap;
            item.Width = lastControl.Width;
            if (height != -1)
            {
                item.Height = height;
            }
            return item.Top + item.Height + gap;
        }

        /// <summary>
        /// Places the new combo, tags it with a child suffix and registers it after positioning, so
        /// the next added control stacks below this one.
        /// </summary>
        private ComboBox AddComboBox(string tagName)
        {
            ComboBox cb = new ComboBox();
            // This assigns the UserControl's own Height, growing the editor to the new control's
            // bottom plus the gap.
            Height = CalculatePosition(cb, -1);
            cb.Tag = tagName;
            cb.DropDownStyle = ComboBoxStyle.DropDownList;
            addedControl.Add(cb);
            Controls.Add(cb);
            return cb;
        }

        /// <summary>
        /// Same steps as AddComboBox for a numeric up-down, without a fixed dropdown style.
        /// </summary>
        private NumericUpDown AddNumericalUpDown(string tagName)
        {
            NumericUpDown nup = new NumericUpDown();
            Height = CalculatePosition(nup, -1);
            nup.Tag = tagName;
            addedControl.Add(nup);
            Controls.Add(nup);
            return nup;
        }

        /// <summary>
        /// Text comes from GuiResources by name. Top is 3 pixels below the control's so the label
        /// lines up with its text, and Left stays at 12 wherever the control sits.
        /// </summary>
        private void AddLabel(Control item, string name)
        {
            Label label = new Label();
            label.Text = GuiResources.GetString(name);
            label.Left = 12;
            label.Top = item.Top + 3;
            addedLabel.Add(label);
            Controls.Add(label);
        }

        /// <summary>
        /// Returns the first run-time control whose Tag text equals name, or null. The designer
        /// controls are not searched.
        /// </summary>
        private Control FindControl(string name)
        {
            foreach (Control item in addedControl)
            {
                if (item.Tag.ToString() == name)
                {
                    return item;
                }
            }
            return null;
        }

        #region Set values of controls
        /// <summary>
        /// Copies the stored settings of the given variant into the controls. Each branch reads all
        /// its children before touching any control, so a missing child or an unparsable value
        /// throws first and lands in the catch. LoadData clears bInitializing before calling this,
        /// so the change handlers fired by these assignments take their write-back path.
        /// </summary>
        private void SetControlValues(int value)
        {
            int iOutTypeName = 0;
            int iOutPattern = 0;
            int itFltrNum = 0;
            int iFltrInt = 0;
            bool bInverted = false;
            int iDlyTime = 0;
            int iActTime = 0;
            bool byManEnabled = false;
            try
            {
                switch (value)
                {
                    case WarningSiren:
                        iOutTypeName = Convert.ToInt32(obj.Children[m_prefix + WarningOutType].StringValue);
                        iOutPattern = Convert.ToInt32(obj.Children[m_prefix + WarningOutPattern].StringValue);                        
                        byManEnabled = Convert.ToBoolean(obj.Children[m_prefix + WarningManEnable].StringValue);

                        cbMainOptions.SelectedItem = typeMaker.GetEnumValue("OutVariants", value);
                        // The siren variants accept only type 2 or 1; any other stored value,
                        // including 0, is shown as 1.
                        if (iOutTypeName != 2)
                        {
                            iOutTypeName = 1;
                        }
                        cbOutputType.SelectedItem = typeMaker.GetEnumValue("GenericType", iOutTypeName);
                        cbOutputMode.SelectedItem = typeMaker.GetEnumValue("OutputPatterns", iOutPattern);                        
                        chkManualEnabled.Checked = byManEnabled;
                        break;
                    case Siren:
                        iOutTypeName = Convert.ToInt32(obj.Children[m_prefix + SirenOutType].StringValue);
                        iOutPattern = Convert.ToInt32(obj.Children[m_prefix + SirenOutPattern].StringValue);
                        byManEnabled = Convert.ToBoolean(obj.Children[m_prefix + SirenManEnable].StringValue);
                        cbMainOptions.SelectedItem = typeMaker.GetEnumValue("OutVariants", value);
                        if (iOutTypeName != 2)
                        {
                            iOutTypeName = 1;
                        }
                        cbOutputType.SelectedItem = typeMaker.GetEnumValue("SirenType", iOutTypeName);
                        cbOutputMode.SelectedItem = typeMaker.GetEnumValue("OutputPatterns", iOutPattern);                        
                        chkManualEnabled.Checked = byManEnabled;                        
                        break;
                    case Light:
                        iOutTypeName = Convert.ToInt32(obj.Children[m_prefix + LightOutType].StringValue);
                        iOutPattern = Convert.ToInt32(obj.Children[m_prefix + LightOutMode].StringValue);
                        itFltrNum = Convert.ToInt32(obj.Children[m_prefix + LightCFltNum].StringValue);
                        iFltrInt = Convert.ToInt32(obj.Children[m_prefix + LightCFltInt].StringValue);
                        bInverted = Convert.ToBoolean(obj.Children[m_prefix + LightInverted].StringValue);
                        iDlyTime = Convert.ToInt32(obj.Children[m_prefix + LightDelayTime].StringValue);
                        iActTime = Convert.ToInt32(obj.Children[m_prefix + LightActiveTime].StringValue);
                        byManEnabled = Convert.ToBoolean(obj.Children[m_prefix + LightManEnabled].StringValue);

                        cbMainOptions.SelectedItem = typeMaker.GetEnumValue("OutVariants", value);
                        // A stored type of 0 is shown as the Virtual item (value 5).
                        if (iOutTypeName == 0)
                        {
                            iOutTypeName = (int)OutputTypes.Virtual;
                        }
                        cbOutputType.SelectedItem = typeMaker.GetEnumValue("GenericType", iOutTypeName);
                        // A stored mode of 0 is shown as mode 1.
                        if (iOutPattern == 0)
                        {
                            iOutPattern = 1;
                        }
                        cbOutputMode.SelectedItem = typeMaker.GetEnumValue("OutMode", iOutPattern);
                        // Both filter combos hold the same DeviceData objects (see
                        // LoadFilterData), so one pass over cbCFltNum finds the items for both.
                        // Matching is by DeviceData.index because unnamed filters leave gaps
                        // between list positions and indexes.
                        foreach (DeviceData item in cbCFltNum.Items)
                        {
                            if (item.index == itFltrNum)
                            {
                                cbCFltNum.SelectedItem=item;
                            }
                            if (item.index == iFltrInt)
                            {
                                cbCFltIntNum.SelectedItem=item;
                            }
                        }
                        chkInverted.Checked = bInverted;
                        // Times are shown in FormatTime's default HHMMSS format.
                        txtDelayTime.Text = FormatTime(iDlyTime, "");
                        txtActiveTime.Text = FormatTime(iActTime, "");
                        chkManualEnabled.Checked = byManEnabled;
                        break;
                    case Lock:
                        iOutTypeName = Convert.ToInt32(obj.Children[m_prefix + LockOutType].StringValue);
                        iOutPattern = Convert.ToInt32(obj.Children[m_prefix + LockOutMode].StringValue);
                        itFltrNum = Convert.ToInt32(obj.Children[m_prefix + LockCFltNum].StringValue);
                        iFltrInt = Convert.ToInt32(obj.Children[m_prefix + LockCFltInt].StringValue);
                        bInverted = Convert.ToBoolean(obj.Children[m_prefix + LockInverted].StringValue);
                        iDlyTime = Convert.ToInt32(obj.Children[m_prefix + LockDelayTime].StringValue);
                        iActTime = Convert.ToInt32(obj.Children[m_prefix + LockActiveTime].StringValue);
                        byManEnabled = Convert.ToBoolean(obj.Children[m_prefix + LockManEnabled].StringValue);

                        cbMainOptions.SelectedItem = typeMaker.GetEnumValue("OutVariants", value);
                        // Same defaulting as Light: type 0 is shown as Virtual and mode 0 as mode
                        // 1.
                        if (iOutTypeName == 0)
                        {
                            iOutTypeName = (int)OutputTypes.Virtual;
                        }
                        cbOutputType.SelectedItem = typeMaker.GetEnumValue("GenericType", iOutTypeName);
                        if (iOutPattern == 0)
                        {
                            iOutPattern = 1;
                        }
                        cbOutputMode.SelectedItem = typeMaker.GetEnumValue("OutMode", iOutPattern);
                        foreach (DeviceData item in cbCFltNum.Items)
                        {
                            if (item.index == itFltrNum)
                            {
                                cbCFltNum.SelectedItem=item;
                            }
                            if (item.index == iFltrInt)
                            {
                                cbCFltIntNum.SelectedItem=item;
                            }
                        }
                        chkInverted.Checked = bInverted;
                        txtDelayTime.Text = FormatTime(iDlyTime, "");
                        txtActiveTime.Text = FormatTime(iActTime, "");
                        chkManualEnabled.Checked = byManEnabled;                        
                        break;
                    default:
                        iOutTypeName = Convert.ToInt32(obj.Children[m_prefix + GenOutType].StringValue);
                        iOutPattern = Convert.ToInt32(obj.Children[m_prefix + GenOutMode].StringValue);
                        itFltrNum = Convert.ToInt32(obj.Children[m_prefix + GenCFltNum].StringValue);
                        iFltrInt = Convert.ToInt32(obj.Children[m_prefix + GenCFltInt].StringValue);
                        bInverted = Convert.ToBoolean(obj.Children[m_prefix + GenInverted].StringValue);
                        iDlyTime = Convert.ToInt32(obj.Children[m_prefix + GenDelayTime].StringValue);
                        iActTime = Convert.ToInt32(obj.Children[m_prefix + GenActiveTime].StringValue);
                        byManEnabled = Convert.ToBoolean(obj.Children[m_prefix + GenManEnabled].StringValue);

                        cbMainOptions.SelectedItem = typeMaker.GetEnumValue("OutVariants", value);
                        // Unlike Light and Lock, a stored type of 0 is selected as it is.
                        cbOutputType.SelectedItem = typeMaker.GetEnumValue("GenericType", iOutTypeName);
                        if (iOutPattern == 0)
                        {
                            iOutPattern = 1;
                        }
                        cbOutputMode.SelectedItem = typeMaker.GetEnumValue("OutMode", iOutPattern);
                        
                        foreach (DeviceData item in cbCFltNum.Items)
                        {
                            if (item.index == itFltrNum)
                            {
                                cbCFltNum.SelectedItem=item;
                            }
                            if (item.index == iFltrInt)
                            {
                                cbCFltIntNum.SelectedItem=item;
                            }
                        }
                        chkInverted.Checked = bInverted;
                        txtDelayTime.Text = FormatTime(iDlyTime, "");
                        txtActiveTime.Text = FormatTime(iActTime, "");
                        chkManualEnabled.Checked = byManEnabled;
                        break;
                }
            }
            catch (Exception ex)
            {
                // On any failure the combos fall back to their first entries and the check boxes
                // are cleared. The time boxes show whatever was read before the failure, or 0 if
                // nothing was.
                Trace.WriteLine(ex.Message);
                cbOutputType.SelectedIndex = 0;
                cbOutputMode.SelectedIndex = 0;
                // The filter lists stay empty unless LoadFilterData has run, and only the
                // non-siren branch of AddRemoveControls runs it; hence the count checks.
                if (cbCFltNum.Items.Count > 0)
                {
                    cbCFltNum.SelectedIndex = 0;
                }
                if (cbCFltIntNum.Items.Count > 0)
                {
                    cbCFltIntNum.SelectedIndex = 0;
                }
                chkInverted.Checked = false;
                txtDelayTime.Text = FormatTime(iDlyTime, "");
                txtActiveTime.Text = FormatTime(iActTime, "");
                chkManualEnabled.Checked = false;
            }
        }
        #endregion

        #region Set Source for Controls
        /// <summary>
        /// Fills the variant list, then scans the other outputs for reserved physical outputs so
        /// LoadOutputTypes can filter them.
        /// </summary>
        private void SetDataSources(int outputType)
        {
            LoadVariants();
            ValidateOutputList();
        }
        /// <summary>
        /// Siren loads SirenType and warning loads GenericType as type lists, and both bind the
        /// pattern list to the mode combo. They hide the filter, inverted and time rows and lift
        /// the manual-enabled row into the filter-number row's place. Every other variant loads
        /// GenericType, the filters and the modes, shows all rows and puts the manual row back at
        /// ManEnableTop.
        /// </summary>
        private void AddRemoveControls(int outputType)
        {
            switch (outputType)
            {
                case WarningSiren:
                    LoadOutputTypes("GenericType", outputType);
                    LoadOutputPatterns();
                    label3.Visible = false;
                    label4.Visible = false;
                    label5.Visible = false;
                    label6.Visible = false;
                    label7.Visible = false;
                    cbCFltNum.Visible = false;
                    cbCFltIntNum.Visible = false;
                    chkInverted.Visible = false;
                    txtDelayTime.Visible = false;
                    txtActiveTime.Visible = false;
                    label8.Top = cbCFltNum.Top;
                    chkManualEnabled.Top = cbCFltNum.Top;
                    break;
                case Siren:
                    LoadOutputTypes("SirenType", outputType);
                    LoadOutputPatterns();
                    label3.Visible = false;
                    label4.Visible = false;
                    label5.Visible = false;
                    label6.Visible = false;
                    label7.Visible = false;
                    cbCFltNum.Visible = false;
                    cbCFltIntNum.Visible = false;
                    chkInverted.Visible = false;
                    txtDelayTime.Visible = false;
                    txtActiveTime.Visible = false;
                    label8.Top = cbCFltNum.Top;
                    chkManualEnabled.Top = cbCFltNum.Top;
                    break;
                default:
                    LoadOutputTypes("GenericType", outputType);
                    LoadFilterData();
                    LoadOutputMode();
                    label3.Visible = true;
                    label4.Visible = true;
                    label5.Visible = true;
                    label6.Visible = true;
                    label7.Visible = true;
                    cbCFltNum.Visible = true;
                    cbCFltIntNum.Visible = true;
                    chkInverted.Visible = true;
                    txtDelayTime.Visible = true;
                    txtActiveTime.Visible = true;
                    label8.Top = ManEnableTop;
                    chkManualEnabled.Top = ManEnableTop;
                    break;
            }
        }

        //Validate List if already used we remove it from list here
        private void ValidateOutputList()
        {
            // Outputs whose first child is empty are skipped. For each other output, the variant
            // read from its .4.0 child decides which type suffix to read, and unknown variants
            // fall back to the generic one. For example, variant "3" reads FullObjectID plus
            // ".4.3.1". A value of 3 (OUT1) there, from an output whose index ID differs from
            // index, sets bOUT1Reserved.
            foreach (CObjectInstance objData in ((CDeviceInstance)obj.Device)["AdvisorOne.Outputs()"].Children)
            {
                if (objData.Children[0].StringValue == "")
                {
                    continue;
                }
                var strMode = objData.FullObjectID;
                string strType = ".4.0";
                switch (objData.Children[strMode + strType].StringValue)
                {
                    case "1":
                        strType = SirenOutType;
                        break;
                    case "2":
                        strType = GenOutType;
                        break;
                    case "3":
                        strType = LightOutType;
                        break;
                    case "4":
                        strType = LockOutType;
                        break;
                    case "5":
                        strType = WarningOutType;
                        break;
                    default:
                        strType = GenOutType;
                        break;
                }
                byte selectedOutputType = Convert.ToByte(objData.Children[strMode + "." + strType].StringValue);
                // Only Relay, OUT1 and OUT2 reserve anything; other types, such as Virtual, can be
                // chosen by several outputs.
                switch (selectedOutputType)
                {
                    case (byte)OutputTypes.Relay:
                        if (index.ToString() != StringHelper.ReturnFirstIndexID(objData.FullObjectID))
                        {
                            bRelayReserved = true;
                        }
                        break;
                    case (byte)OutputTypes.OUT1:
                        if (index.ToString() != StringHelper.ReturnFirstIndexID(objData.FullObjectID))
                        {
                            bOUT1Reserved = true;
                        }
                        break;
                    case (byte)OutputTypes.OUT2:
                        if (index.ToString() != StringHelper.ReturnFirstIndexID(objData.FullObjectID))
                        {
                            bOUT2Reserved = true;
                        }
                        break;
                }

            }
        }

        /// <summary>
        /// A non-Siren output is offered every variant except Siren. A Siren output is offered only
        /// Siren, so its variant cannot be changed from the list. The casts unbox each item to int,
        /// so OutVariants needs an int underlying type.
        /// </summary>
        private void LoadVariants()
        {
            cbMainOptions.DataSource = null;
            Array enums = Enum.GetValues(typeMaker.GetDefType("OutVariants"));
            if (m_OutType != Siren)
            {
                foreach (object variant in enums)
                {
                    if ((int)variant != Siren)
                    {
                        cbMainOptions.Items.Add(variant);
                    }
                }
                return;
            }
            else
            {
                foreach (object variant in enums)
                {
                    if ((int)variant == Siren)
                    {
                        cbMainOptions.Items.Add(variant);
                        return;
                    }
                }
            }
        }

        /// <summary>
        /// Rebuilds the type list from the named enum, rescanning reservations first, and leaves
        /// out Relay, OUT1 or OUT2 when another output holds it. Items are matched with OutputTypes
        /// by integer value, so with bOUT2Reserved set, the item valued 4 is left out.
        /// </summary>
        private void LoadOutputTypes(string type, int outputType )
        {
            cbOutputType.DataSource = null;
            cbOutputType.Items.Clear();
            ValidateOutputList();
            foreach (object typeValue in Enum.GetValues(typeMaker.GetDefType(type)))
            {
                if ((int)typeValue == (int)OutputTypes.Relay)
                {
                    if (bRelayReserved == false)
                    {
                        cbOutputType.Items.Add(typeValue);
                    }
                }
                else if ((int)typeValue == (int)OutputTypes.OUT1)
                {
                    if (bOUT1Reserved == false)
                    {
                        cbOutputType.Items.Add(typeValue);
                    }
                }
                else if ((int)typeValue == (int)OutputTypes.OUT2)
                {
                    if (bOUT2Reserved == false)
                    {
                        cbOutputType.Items.Add(typeValue);
                    }
                }
                else
                {
                    cbOutputType.Items.Add(typeValue);                    
                }
            }
        }

        /// <summary>
        /// OutMode and OutputPatterns share cbOutputMode, so each loader clears the data source
        /// before binding its own enum.
        /// </summary>
        private void LoadOutputMode()
        {
            cbOutputMode.DataSource = null;
            cbOutputMode.DataSource = Enum.GetValues(typeMaker.GetDefType("OutMode"));
        }

        private void LoadOutputPatterns()
        {
            cbOutputMode.DataSource = null;
            cbOutputMode.DataSource = Enum.GetValues(typeMaker.GetDefType("OutputPatterns"));
        }

        /// <summary>
        /// Builds the filter choices: a None entry with index 0, then each filter whose first child
        /// is non-empty at index i+1, skipping unnamed ones. With filter 0 named A, filter 1
        /// unnamed and filter 2 named B, the list is None(0), A(1), B(3). The same objects go into
        /// both combos.
        /// </summary>
        private void LoadFilterData()
        {
            cbCFltNum.Items.Clear();
            cbCFltIntNum.Items.Clear();
            List<DeviceData> lstFilter = new List<DeviceData>();
            lstFilter.Add(new DeviceData(0, "None"));

            int NumFilters = ((CDeviceInstance)obj.Device)["AdvisorOne.Filters()"].ObjectCount;
            for (int i = 0; i < NumFilters; i++ )
            {
                string guid = "AdvisorOne.Filters()";
                guid = guid.Replace("()", string.Format("({0})", i));
                CObjectInstance filter = ((CDeviceInstance)obj.Device)[guid];
                if (!String.IsNullOrEmpty(filter.Children[0].StringValue))
                {
                    lstFilter.Add(new DeviceData(i+1, filter.Children[0].StringValue));
                }
            }
            foreach (DeviceData item in lstFilter)
            {
                 cbCFltNum.Items.Add(item);
                 cbCFltIntNum.Items.Add(item);
            }
        }
        #endregion

        /// <summary>
        /// Removes every run-time control and label from Controls and empties both lists, then
        /// shrinks the editor to 6 pixels below cbOutputType.
        /// </summary>
        private void Clear()
        {
            foreach (Control item in addedControl)
            {
                Controls.Remove(item);
            }
            addedControl.Clear();
            foreach (Control item in addedLabel)
            {
                Controls.Remove(item);
            }
            addedLabel.Clear();
            Height = cbOutputType.Top + cbOutputType.Height + 6;
        }

        /// <summary>
        /// Fills the lists and sets row visibility while bInitializing is true, so handlers fired
        /// by rebinding write nothing, and then loads the stored values. Siren locks the type and
        /// mode combos; every other variant unlocks them.
        /// </summary>
        private void LoadData(int field)
        {
            bInitializing = true;
            SetDataSources(m_OutType);
            AddRemoveControls(m_OutType);
            bInitializing = false;
            SetControlValues(m_OutType);
            if (m_OutType == Siren)
            {
                cbOutputType.Enabled = false;
                cbOutputMode.Enabled = false;
            }
            else
            {
                cbOutputType.Enabled = true;
                cbOutputMode.Enabled = true;
            }
        }

        /// <summary>
        /// Maps a null selection or Siren to WarningSiren. It never sets e.Cancel, so focus can
        /// always leave the combo.
        /// </summary>
        private void cbOutputType_Validating(object sender, CancelEventArgs e)
        {
            int outputType;
            if (cbOutputType.SelectedItem == null)
            {
                outputType = WarningSiren;
            }
            else
            {
                outputType = (int)cbOutputType.SelectedItem;
            }
            if (outputType == Siren)
            {
                outputType = WarningSiren;
            }
        }

        /// <summary>
        /// ManEnableTop has to be read here, before LoadData can move the manual row. SetTags has
        /// to run before LoadData because the write-back handlers build their child keys from the
        /// Tags.
        /// </summary>
        private void OutputEditor_Load(object sender, EventArgs e)
        {
            ManEnableTop = chkManualEnabled.Top;
            label9.Text = "Main Options:";
            label1.Text = "Output Type: ";
            label2.Text = "Output Mode: ";
            label3.Text = "Filter Number: ";
            label4.Text = "Filter Int Number: ";
            label5.Text = "Inverted: ";
            label6.Text = "Delay Time: ";
            label7.Text = "Active Delay: ";
            label8.Text = "Manual Enabled: ";
            // cbMainOptions always writes the variant child, whatever variant is selected, so its
            // Tag is fixed here rather than in SetTags.
            cbMainOptions.Tag = OutputVariant;

            // Parses the first child's value and passes it to LoadData.
            int iOutputType = Convert.ToInt32(obj.Children[0].StringValue);
            SetTags(m_OutType.ToString());
            LoadData(iOutputType);
        }

        /// <summary>
        /// Copies one variant's suffix group into the controls' Tags, keyed by the variant number
        /// as text. Siren and warning give the hidden rows empty Tags, and an unknown variant
        /// leaves every Tag as it was.
        /// </summary>
        private void SetTags(string strOutput)
        {
            switch (strOutput)
            {
                case "5":
                    cbOutputType.Tag       = WarningOutType;
                    cbOutputMode.Tag       = WarningOutPattern;
                    cbCFltNum.Tag          = "";
                    cbCFltIntNum.Tag       = "";
                    chkInverted.Tag        = "";
                    txtDelayTime.Tag       = "";
                    txtActiveTime.Tag      = "";
                    chkManualEnabled.Tag   = WarningManEnable;
                    break;
                case "1":
                    cbOutputType.Tag       = SirenOutType;
                    cbOutputMode.Tag       = SirenOutPattern;
                    cbCFltNum.Tag          = "";
                    cbCFltIntNum.Tag       = "";
                    chkInverted.Tag        = "";
                    txtDelayTime.Tag       = "";
                    txtActiveTime.Tag      = "";
                    chkManualEnabled.Tag   = SirenManEnable;
                    break;
                case "2":
                    cbOutputType.Tag       = GenOutType;
                    cbOutputMode.Tag       = GenOutMode;
                    cbCFltNum.Tag          = GenCFltNum;
                    cbCFltIntNum.Tag       = GenCFltInt;
                    chkInverted.Tag        = GenInverted;
                    txtDelayTime.Tag       = GenDelayTime;
                    txtActiveTime.Tag      = GenActiveTime;
                    chkManualEnabled.Tag   = GenManEnabled;
                    break;
                case "3":
                    cbOutputType.Tag       = LightOutType;
                    cbOutputMode.Tag       = LightOutMode;
                    cbCFltNum.Tag          = LightCFltNum;
                    cbCFltIntNum.Tag       = LightCFltInt;
                    chkInverted.Tag        = LightInverted;
                    txtDelayTime.Tag       = LightDelayTime;
                    txtActiveTime.Tag      = LightActiveTime;
                    chkManualEnabled.Tag   = LightManEnabled;
                    break;
                case "4":
                    cbOutputType.Tag       = LockOutType;
                    cbOutputMode.Tag       = LockOutMode;
                    cbCFltNum.Tag          = LockCFltNum;
                    cbCFltIntNum.Tag       = LockCFltInt;
                    chkInverted.Tag        = LockInverted;
                    txtDelayTime.Tag       = LockDelayTime;
                    txtActiveTime.Tag      = LockActiveTime;
                    chkManualEnabled.Tag   = LockManEnabled;
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Adjusts the dependent controls for the chosen mode, then stores the mode number under
        /// the combo's Tag unless bInitializing is set.
        /// </summary>
        private void cbOutputMode_SelectedIndexChanged(object sender, EventArgs e)
        {
            CObjectInstance objOutputMode = null, objDly = null, objAct = null;
            if (cbOutputMode.SelectedValue == null)
            {
                return;
            }
            objOutputMode = obj.Children[m_prefix + cbOutputMode.Tag.ToString()];
            byte intValue = Convert.ToByte(cbOutputMode.SelectedItem);
            switch (intValue)
            {
                // Oscillating and constant modes reset the interval filter to None and disable it.
                // Setting that index fires cbCFltIntNum's handler, which stores 0 when not
                // initializing. Each time box that is still enabled is refreshed from its stored
                // value and then disabled.
                case (int)OutputModes.oscillating:
                case (int)OutputModes.constant:
                    // Grey.
                    cbCFltIntNum.SelectedIndex = 0;
                    cbCFltIntNum.Enabled = false;
                    if (txtDelayTime.Enabled)
                    {
                        objDly = obj.Children[m_prefix + txtDelayTime.Tag.ToString()];
                        if (objDly != null)
                        {
                            txtDelayTime.Text = FormatTime(Convert.ToInt32(objDly.Value), "");
                        }
                        txtDelayTime.Enabled = false;
                    }
                    if (txtActiveTime.Enabled)
                    {
                        objAct = obj.Children[m_prefix + txtActiveTime.Tag.ToString()];
                        if (objAct != null)
                        {
                            txtActiveTime.Text = FormatTime(Convert.ToInt32(objAct.Value), "");
                        }
                        txtActiveTime.Enabled = false;
                    }
                    break;
                // Filter mode enables the interval filter. For non-siren variants the time boxes
                // are enabled, refreshed from their stored values and then disabled again, so they
                // end up read-only here as well; for siren variants they are simply disabled.
                case (int)OutputModes.filter:
                    // Active
                    cbCFltIntNum.Enabled = true;
                    if (cbMainOptions.SelectedItem != null)
                    {
                        var intOptions = (int)cbMainOptions.SelectedItem;
                        if (intOptions == Siren || intOptions == WarningSiren)
                        {
                            txtDelayTime.Enabled = false;
                            txtActiveTime.Enabled = false;
                        }
                        else
                        {
                            txtDelayTime.Enabled = true;
                            txtActiveTime.Enabled = true;
                        }
                        if (txtDelayTime.Enabled)
                        {
                            objDly = obj.Children[m_prefix + txtDelayTime.Tag.ToString()];
                            if (objDly != null)
                            {
                                txtDelayTime.Text = FormatTime(Convert.ToInt32(objDly.Value), "");
                            }
                            txtDelayTime.Enabled = false;
                        }
                        if (txtActiveTime.Enabled)
                        {
                            objAct = obj.Children[m_prefix + txtActiveTime.Tag.ToString()];
                            if (objAct != null)
                            {
                                txtActiveTime.Text = FormatTime(Convert.ToInt32(objAct.Value), "");
                            }
                            txtActiveTime.Enabled = false;
                        }
                    }
                    break;
                // Other modes enable the interval filter and, for non-siren variants, leave both
                // time boxes editable.
                default:
                    // Active
                    cbCFltIntNum.Enabled = true;
                    if (cbMainOptions.SelectedItem != null)
                    {
                        var intOptions = (int)cbMainOptions.SelectedItem;
                        if (intOptions == Siren || intOptions == WarningSiren)
                        {
                            txtDelayTime.Enabled = false;
                            txtActiveTime.Enabled = false;
                        }
                        else
                        {
                            txtDelayTime.Enabled = true;
                            txtActiveTime.Enabled = true;
                        }
                    }
                    break;
            }           
            if (!bInitializing)
            {
                objOutputMode.Value = intValue;
            }
        }

        /// <summary>
        /// Writes the check state to the Inverted child of the current variant. A missing child
        /// ends the handler without writing.
        /// </summary>
        private void chkInverted_CheckedChanged(object sender, EventArgs e)
        {
            CObjectInstance setting = obj.Children[m_prefix + chkInverted.Tag.ToString()];
            if (setting == null)
            {
                return;
            }
            if (!bInitializing)
            {
                setting.Value = Convert.ToBoolean(chkInverted.Checked);
            }
        }

        /// <summary>
        /// Writes the check state to the manual-enabled child of the current variant when not
        /// initializing.
        /// </summary>
        private void chkManualEnabled_CheckedChanged(object sender, EventArgs e)
        {
            CObjectInstance setting = obj.Children[m_prefix + chkManualEnabled.Tag.ToString()];
            if (!bInitializing)
            {
                setting.Value = Convert.ToBoolean(chkManualEnabled.Checked);
            }
        }

        /// <summary>
        /// Keeps the two filter choices distinct. The interval filter's stored index is read from
        /// the model, and if the new choice equals it, this combo is reset to None before storing.
        /// For example, with the interval filter stored as 3, picking B(3) moves the combo to None
        /// and stores 0. The reset re-enters this handler, which also stores 0.
        /// </summary>
        private void cbCFltNum_SelectedIndexChanged(object sender, EventArgs e)
        {
            CObjectInstance setting = obj.Children[m_prefix + cbCFltNum.Tag.ToString()];
            if (setting == null)
            {
                return;
            }
            if (!bInitializing)
            {
                int selectedCFFltInt = Convert.ToInt32(obj.Children[m_prefix + cbCFltIntNum.Tag.ToString()].StringValue);
                if (Convert.ToInt32(((DeviceData)cbCFltNum.SelectedItem).index) == selectedCFFltInt)
                {
                    cbCFltNum.SelectedIndex = 0;
                }                
                setting.Value = Convert.ToInt32(((DeviceData)cbCFltNum.SelectedItem).index);
            }
        }

        /// <summary>
        /// Mirror of the filter-number handler with the roles swapped: it compares the new choice
        /// with the stored filter-number index and falls back to None on a match.
        /// </summary>
        private void cbCFltIntNum_SelectedIndexChanged(object sender, EventArgs e)
        {
            CObjectInstance setting = obj.Children[m_prefix + cbCFltIntNum.Tag.ToString()];
            if (setting == null)
            {
                return;
            }
            if (!bInitializing)
            {
                int selectedCFFlt = Convert.ToInt32(obj.Children[m_prefix + cbCFltNum.Tag.ToString()].StringValue);
                if (Convert.ToInt32(((DeviceData)cbCFltIntNum.SelectedItem).index) == selectedCFFlt)
                {
                    cbCFltIntNum.SelectedIndex = 0;
                }                
                setting.Value = Convert.ToInt32(((DeviceData)cbCFltIntNum.SelectedItem).index);
            }
        }

        /// <summary>
        /// List entry for the filter combos. index is the value stored in the model, and ToString
        /// returns name so the combo displays it.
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
                return name;
            }
        }

        /// <summary>
        /// An empty format falls back to HHMMSS, and TimeSpanFormatProvider does the conversion.
        /// </summary>
        public static string FormatTime(int iTime, string timeFormat)
        {
            if (timeFormat == "")
            {
                timeFormat = "HHMMSS";
            }
            TimeSpanFormatProvider timeFormatter = new TimeSpanFormatProvider();          // new class to handle our timespan formatting
            return timeFormatter.Format(timeFormat, iTime, timeFormatter);
        }

        /// <summary>
        /// Inverse of FormatTime with the same default format; the validators convert its result to
        /// int before storing it.
        /// </summary>
        public static object ParseTime(string StringValue, string timeFormat)
        {
            if (timeFormat == "")
            {
                timeFormat = "HHMMSS";
            }
            TimeSpanFormatProvider timeFormatter = new TimeSpanFormatProvider();          // new class to handle our timespan formatting

            return timeFormatter.Parse(timeFormat, StringValue);
        }

        /// <summary>
        /// Checks the text against TimeMask. On a mismatch it shows an error tooltip beside the box
        /// for 5 seconds, naming the child's range restriction format, restores the stored value
        /// and cancels so focus stays. On a match it parses and stores the value unless
        /// bInitializing is set.
        /// </summary>
        private void txtDelayTime_Validating(object sender, CancelEventArgs e)
        {
            string format = "";
            bool verify = Regex.IsMatch(txtDelayTime.Text, TimeMask);
            CObjectInstance instance = obj.Children[m_prefix + txtDelayTime.Tag.ToString()];

            if (!verify)
            {
                ToolTip info = new ToolTip();
                info.ToolTipIcon = ToolTipIcon.Error;
                format = ((CRestrictionNumRange)instance.Restriction).format;
                info.Show("Invalid Value: Value should be in " + format + " format", this, new Point(this.txtDelayTime.Left + this.txtDelayTime.Width, this.txtDelayTime.Top), 5000);
                txtDelayTime.Text = FormatTime(Convert.ToInt32(instance.Value), "");
                e.Cancel = true;
            }
            else if (instance != null)
            {
                if (!bInitializing)
                {
                   
                    object hold = ParseTime(this.txtDelayTime.Text, "");
                    instance.Value = Convert.ToInt32(hold);
                    
                }
            }
        }

        /// <summary>
        /// Same flow as the delay validator, applied to the active-time child.
        /// </summary>
        private void txtActiveTime_Validating(object sender, CancelEventArgs e)
        {
            string format = "";
            bool verify = Regex.IsMatch(txtActiveTime.Text, TimeMask);
            CObjectInstance instance = obj.Children[m_prefix + txtActiveTime.Tag.ToString()];

            if (!verify)
            {
                ToolTip info = new ToolTip();
                info.ToolTipIcon = ToolTipIcon.Error;
                format = ((CRestrictionNumRange)instance.Restriction).format;
                info.Show("Invalid Value: Value should be in " + format + " format", this, new Point(this.txtActiveTime.Left + this.txtActiveTime.Width, this.txtActiveTime.Top), 5000);
                txtActiveTime.Text = FormatTime(Convert.ToInt32(instance.Value), "");
                e.Cancel = true;
            }
            else if (instance != null)
            {
                if (!bInitializing)
                {

                    object hold = ParseTime(this.txtActiveTime.Text, "");
                    instance.Value = Convert.ToInt32(hold);

                }
            }
        }

        /// <summary>
        /// Stores the new variant, switches m_OutType and the Tags to it and shows that variant's
        /// rows. Light and Lock force the output type to GenericType value 6 and lock the combo,
        /// Siren locks it, and every other variant unlocks it. Nothing here runs while
        /// bInitializing is true.
        /// </summary>
        private void cbMainOptions_SelectedValueChanged(object sender, EventArgs e)
        {
            CObjectInstance cbMainOpt;
            if (cbMainOptions.SelectedItem == null)
            {
                return;
            }
            cbMainOpt = obj.Children[m_prefix + cbMainOptions.Tag.ToString()];
            if (!bInitializing)
            {
                cbMainOpt.Value = Convert.ToByte(cbMainOptions.SelectedItem);
                m_OutType = Convert.ToByte(cbMainOptions.SelectedItem);
                SetTags(m_OutType.ToString());
                
                AddRemoveControls(m_OutType);
                switch ((int)cbMainOptions.SelectedItem)
                {
                    case Light:
                    case Lock:
                        if (cbOutputType.SelectedItem == null || (int)cbOutputType.SelectedItem != 6)
                        {
                            cbOutputType.SelectedItem = typeMaker.GetEnumValue("GenericType", 6);
                        }
                        cbOutputType.Enabled = false;
                        break;
                    case Siren:
                        cbOutputType.Enabled = false;
                        break;
                    case WarningSiren:
                        cbOutputType.Enabled = true;
                        break;
                    default:
                        cbOutputType.Enabled = true;
                        break;                    
                }
            }
        }

        /// <summary>
        /// Stores the chosen output type under the combo's Tag. For Light and Lock, any choice
        /// other than 6 is first replaced by GenericType value 6 and the combo is locked, so 6 is
        /// the value written.
        /// </summary>
        private void cbOutputType_SelectedValueChanged(object sender, EventArgs e)
        {
            CObjectInstance cbOutType;
            if (cbOutputType.SelectedItem == null)
            {
                return;
            }
            cbOutType = obj.Children[m_prefix + cbOutputType.Tag.ToString()];

            if (!bInitializing)
            {
                int selectedOutputModeType = (int)cbMainOptions.SelectedItem;
                if(selectedOutputModeType == Light || selectedOutputModeType == Lock)
                {
                    if ((int)cbOutputType.SelectedItem != 6)
                    {
                        cbOutputType.SelectedItem = typeMaker.GetEnumValue("GenericType", 6);
                        cbOutputType.Enabled = false;
                    }
                }
                cbOutType.Value = Convert.ToByte(cbOutputType.SelectedItem);
            }
        }
    }
}
