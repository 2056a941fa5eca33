/*
 * Builds a user control for editing reporting options on one object of the device model: a
 * transmit-path combo chooses a reporting protocol, a format and a destination type, plus
 * per-protocol option tabs. The constructor fills two lookup tables keyed by path and protocol,
 * and the Load handler builds the controls from the model, reads stored values into them, then
 * wires change events. Each path change narrows the protocol list, each protocol change narrows
 * the format and destination lists and picks which tabs show, and the destination choice rebuilds
 * the destination tab. Every edited control carries the model path of its field in Tag, which
 * SaveToDatabase uses to write values back.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using PanelDefinition2;

namespace PDOUI2.CustomEditors
{
    public partial class ReportingOptions : UserControl
    {
        #region Classes
        /// <summary>
        /// Combo entry that shows Name (via ToString) but carries the numeric slot ID that is
        /// stored in the model, used for user and group pickers.
        /// </summary>
        public class ItemData
        {
            public string Name { get; private set; }

            public int ID { get; private set; }

            public ItemData(string name, int id)
            {
                this.Name = name;
                this.ID = id;
            }

            public override string ToString()
            {
                return this.Name;
            }
        }
        #endregion

        #region Variables


        /// <summary>
        /// Component root of the edited object; FindField lookups in InitGui, LoadDataFromDatabase
        /// and RefreshGui_Destination start from here.
        /// </summary>
        protected CObjectInstance ObjectInstance;
        /// <summary>
        /// Device root; its indexer turns a control's Tag path into the model item that is read or
        /// written.
        /// </summary>
        protected CDeviceInstance DeviceInstance;
        private readonly TypeMaker typeMaker;
        /// <summary>
        /// One grid object per descendant of the component root, each registered with the spread
        /// manager as a value-changed listener in the constructor.
        /// </summary>
        protected List<CGridObject> m_GridObjects;
        /// <summary>
        /// Number found between the first pair of parentheses in the edited object's full ID.
        /// </summary>
        private readonly int index;
        /// <summary>
        /// Stays false until LoadDataFromDatabase finishes, so change events raised while values
        /// are being loaded into controls do not write back to the model.
        /// </summary>
        private bool bLoadedFromDB = false;

        /// <summary>
        /// Vertical gap between rows; CreateGuiItem uses ROW_HEIGHT + MARGIN_Y = 27 pixels as the
        /// row pitch.
        /// </summary>
        private const int MARGIN_Y = 6;

        #region Enums

        /// <summary>
        /// Local copies of model enum types; RefreshGui methods cast the model enum values through
        /// int into these, so their integer values must match the types TypeMaker returns for the
        /// same names.
        /// </summary>
        private enum CsTransmitPath
        {
            NONE = 0,
            TCPIP_ETHERNET,
            TCPIP_GPRS,
            SMS,
            PSTN,
            GSM,
            ALARM_DOT_COM
        }

        private enum CsReportingProtocol
        {
            NONE = 0,
            SIA,
            XSIA,
            CID,
            AUDIO_VOICE,
            SMS,
            TCPIP_SURGUARD,
            OH,
            DC09,
            EMAIL,
            ULTRASYNC
        }

        private enum CsReportingFormats
        {
            NONE = 0,
            SIA,
            XSIA,
            CID,
            TEXT,
            OH_CID,
            OH_SIA,
            OH_XSIA,
            DC09_CID,
            DC09_SIA
        }

        private enum CsDestType
        {
            NONE = 0,
            USER,
            GROUP,
            EMAIL,
            PHONE,
            IP,
            SIP_ADDRESS
        }
        #endregion


        /// <summary>
        /// For each transmit path and protocol, the reporting formats offered; a path missing here
        /// (such as NONE) leaves the protocol list untouched.
        /// </summary>
        private readonly Dictionary<CsTransmitPath, Dictionary<CsReportingProtocol, CsReportingFormats[]>> reportingFormats =
            new Dictionary<CsTransmitPath, Dictionary<CsReportingProtocol, CsReportingFormats[]>>();
        /// <summary>
        /// For each transmit path and protocol, the destination types offered in
        /// cb_DestinationAddress.
        /// </summary>
        private readonly Dictionary<CsTransmitPath, Dictionary<CsReportingProtocol, CsDestType[]>> reportingPaths =
            new Dictionary<CsTransmitPath, Dictionary<CsReportingProtocol, CsDestType[]>>();
        #endregion

        #region Constructors

        /// <summary>
        /// Requires obj.Root to be a CDeviceInstance and obj.FullObjectID to contain a
        /// parenthesised integer; the GUI itself is built later by the Load handler.
        /// </summary>
        public ReportingOptions(CObjectInstance obj)
        {
            IsUndefined = false;
            InitializeComponent();

            // Descendants of this root feed both the grid objects below and every FindField
            // lookup.
            ObjectInstance = obj.ComponentRoot;
            DeviceInstance = obj.Root as CDeviceInstance;

            // Grid Stuff
            m_GridObjects = new List<CGridObject>();

            foreach (var item in ObjectInstance.Descendents)
            {
                m_GridObjects.Add(new CGridObject((CGridLocation)null, (CGridLocation)null, item));
                PDOSpreadManager.Instance.AddValueChangedListener(m_GridObjects[m_GridObjects.Count - 1]);
            }

            // Example: an ID such as "Rec(3).Field" gives startIndex just past "(", endIndex at
            // ")", and strIndex "3", so index becomes 3; Convert.ToInt32 throws if the text
            // between them is not a number.
            string fullId = obj.FullObjectID;
            var startIndex = fullId.IndexOf("(") + 1;
            var endIndex = fullId.IndexOf(")");
            string strIndex = fullId.Substring(startIndex, endIndex - startIndex);
            this.index = Convert.ToInt32(strIndex);
            typeMaker = new TypeMaker(DeviceInstance);

            // Fills reportingFormats and reportingPaths before the control is loaded, because the
            // combo change handlers read them.
            InitProtocolVersion();
        }

        #endregion Constructors

        #region Methods

        private static string GetString(List<object[]> data, string enumName, string fieldName, TypeMaker typeMaker)
        {
            return string.Empty;
        }

        /// <summary>
        /// Returns the first row whose third element's text equals guid, or null when no row
        /// matches.
        /// </summary>
        private static object[] FindData(List<object[]> data, string guid)
        {
            foreach (object[] item in data)
                if (item[2].ToString() == guid)
                    return item;
            return null;
        }

        /// <summary>
        /// Returns the first descendant of parent with the given ObjectName; First throws
        /// InvalidOperationException when there is none.
        /// </summary>
        private CObjectInstance FindField(CObjectInstance parent, string objectName)
        {
            var descendants = parent.Descendents;
            int index = descendants.Count(item => item.ObjectName == objectName);
            return parent.Descendents.First(item => item.ObjectName == objectName);
        }

        /// <summary>
        /// Sets labels from model names, stores each top combo's model path in its Tag, builds the
        /// option tabs, loads stored values, and only then wires the top combos to save.
        /// </summary>
        private void InitGui()
        {
            var eventFilter = ObjectInstance;
            var obj = FindField(eventFilter, "TransmitPath");
            label1.Text = obj.Name;
            obj = FindField(eventFilter, "ReportingProt");
            label2.Text = obj.Name;
            // Dependent combos start disabled; RefreshGui enables them once a transmit path other
            // than NONE is chosen.
            cb_ReportingProtocol.Enabled = false;
            cb_ReportingProtocol.Tag = obj.FullObjectID;
            obj = FindField(eventFilter, "ReportingFormats");
            label3.Text = obj.Name;
            cb_ReportingFormat.Enabled = false;
            cb_ReportingFormat.Tag = obj.FullObjectID;
            obj = FindField(eventFilter, "CsDest");
            label4.Text = obj.Name;
            Tab_Destination.Text = obj.Name;
            cb_DestinationAddress.Enabled = false;
            cb_DestinationAddress.Tag = FindField(eventFilter, "CsDest").FullObjectID;

            // Binding the data source can raise SelectedIndexChanged, which runs RefreshGui and in
            // turn fills the protocol, format and destination combos.
            cbTransmitPath.DataSource = Enum.GetValues(typeMaker.GetDefType("CsTransmitPath"));
            cbTransmitPath.Tag = FindField(eventFilter, "TransmitPath").FullObjectID;

            // Audio Voice
            LoadRecordToPage("AudioVoiceProtOptions", this.tab_AudioVoice);

            // OH
            LoadRecordToPage("OHProtOptions", this.tab_OH);

            // DC09
            LoadRecordToPage("DC09ProtOptions", this.tab_DC09);

            // SIA
            LoadRecordToPage("SIAXSIAProtOptions", this.tab_SIA);

            // Option tab controls already have save handlers from CreateGuiItem, so loading values
            // fires them; the bLoadedFromDB guard keeps those saves from running.
            LoadDataFromDatabase();

            // The four top combos are wired only after loading, so their save handler starts with
            // populated values.
            AddSaveToDatabaseHandler(cbTransmitPath);
            AddSaveToDatabaseHandler(cb_ReportingProtocol);
            AddSaveToDatabaseHandler(cb_ReportingFormat);
            AddSaveToDatabaseHandler(cb_DestinationAddress);
        }

        /// <summary>
        /// Adds a label and editor row for each viewable child of the named record, numbering rows
        /// from 1 so the first row sits at the tab top.
        /// </summary>
        private void LoadRecordToPage(string record, TabPage page)
        {
            var record_obj = FindField(ObjectInstance, record);
            page.Text = record_obj.Name;
            int i = 1;
            // ReSharper disable once LoopCanBeConvertedToQuery
            foreach (var item in record_obj.Children)
            {
                if (item.Security.Viewable == COMPONENT_SCOPE.COMPONENT_SCOPE_NONE)
                {
                    continue;
                }

                CreateGuiItem(item, page, i);
                ++i;
            }
        }

        /// <summary>
        /// Ethernet and GPRS share one dictionary instance per table, so changing an entry for one
        /// changes the other; every other path gets its own table.
        /// </summary>
        private void InitProtocolVersion()
        {
            #region transmit path ethernet and gprs

            // Example: TCPIP_ETHERNET with DC09 offers DC09_CID and DC09_SIA as formats.
            var reportingFormatEntries = new Dictionary<CsReportingProtocol, CsReportingFormats[]>
            {
                {CsReportingProtocol.NONE, new CsReportingFormats[]{CsReportingFormats.NONE}},
                {CsReportingProtocol.AUDIO_VOICE, new CsReportingFormats[]{CsReportingFormats.TEXT}},
                {CsReportingProtocol.OH ,new CsReportingFormats[] {CsReportingFormats.OH_CID,CsReportingFormats.OH_SIA , CsReportingFormats.OH_XSIA }},
                { CsReportingProtocol.DC09 ,new CsReportingFormats[] {CsReportingFormats.DC09_CID , CsReportingFormats.DC09_SIA }},
                {CsReportingProtocol.ULTRASYNC, new CsReportingFormats[]{CsReportingFormats.SIA , CsReportingFormats.XSIA , CsReportingFormats.CID}}
            };
            reportingFormats.Add(CsTransmitPath.TCPIP_ETHERNET, reportingFormatEntries);
            reportingFormats.Add(CsTransmitPath.TCPIP_GPRS, reportingFormatEntries);

            // Example: AUDIO_VOICE over Ethernet offers USER, GROUP and SIP_ADDRESS destinations.
            var reportingPathEntries = new Dictionary<CsReportingProtocol, CsDestType[]>
            {
                {CsReportingProtocol.NONE, new CsDestType[]{CsDestType.IP}},
                {CsReportingProtocol.AUDIO_VOICE, new CsDestType[]{CsDestType.USER,CsDestType.GROUP, CsDestType.SIP_ADDRESS}},
                {CsReportingProtocol.OH, new CsDestType[]{CsDestType.IP}},
                {CsReportingProtocol.DC09, new CsDestType[]{CsDestType.IP}},
                {CsReportingProtocol.ULTRASYNC, new CsDestType[]{CsDestType.NONE}}
            };
            reportingPaths.Add(CsTransmitPath.TCPIP_ETHERNET, reportingPathEntries);
            reportingPaths.Add(CsTransmitPath.TCPIP_GPRS, reportingPathEntries);
            #endregion

            #region transmit path SMS
            reportingFormatEntries = new Dictionary<CsReportingProtocol, CsReportingFormats[]>
            {
                {CsReportingProtocol.SMS, new CsReportingFormats[]{CsReportingFormats.SIA , CsReportingFormats.XSIA , CsReportingFormats.CID}}
            };
            reportingFormats.Add(CsTransmitPath.SMS, reportingFormatEntries);
            reportingPathEntries = new Dictionary<CsReportingProtocol, CsDestType[]>
            {
                {CsReportingProtocol.SMS, new CsDestType[]{CsDestType.PHONE}}
            };
            reportingPaths.Add(CsTransmitPath.SMS, reportingPathEntries);
            #endregion

            #region transmit path PSTN
            reportingFormatEntries = new Dictionary<CsReportingProtocol, CsReportingFormats[]>
            {
                {CsReportingProtocol.SIA, new CsReportingFormats[]{CsReportingFormats.SIA}},
                {CsReportingProtocol.XSIA, new CsReportingFormats[]{CsReportingFormats.XSIA}},
                {CsReportingProtocol.CID, new CsReportingFormats[]{CsReportingFormats.CID}},
                {CsReportingProtocol.AUDIO_VOICE, new CsReportingFormats[]{CsReportingFormats.TEXT}}
            };
            reportingFormats.Add(CsTransmitPath.PSTN, reportingFormatEntries);
            reportingPathEntries = new Dictionary<CsReportingProtocol, CsDestType[]>
            {
                {CsReportingProtocol.SIA, new CsDestType[]{CsDestType.PHONE}},
                {CsReportingProtocol.XSIA, new CsDestType[]{CsDestType.PHONE}},
                {CsReportingProtocol.CID, new CsDestType[]{CsDestType.PHONE}},
                {CsReportingProtocol.AUDIO_VOICE, new CsDestType[]{CsDestType.USER,CsDestType.GROUP, CsDestType.PHONE}}
            };
            reportingPaths.Add(CsTransmitPath.PSTN, reportingPathEntries);
            #endregion

            #region transmit path GSM
            reportingFormatEntries = new Dictionary<CsReportingProtocol, CsReportingFormats[]>
            {
                {CsReportingProtocol.AUDIO_VOICE, new CsReportingFormats[]{CsReportingFormats.TEXT}}
            };
            reportingFormats.Add(CsTransmitPath.GSM, reportingFormatEntries);
            reportingPathEntries = new Dictionary<CsReportingProtocol, CsDestType[]>
            {
                {CsReportingProtocol.AUDIO_VOICE, new CsDestType[]{CsDestType.USER,CsDestType.GROUP, CsDestType.PHONE}}
            };
            reportingPaths.Add(CsTransmitPath.GSM, reportingPathEntries);
            #endregion

            #region transmit path ALARM.COM
            reportingFormatEntries = new Dictionary<CsReportingProtocol, CsReportingFormats[]>
            {
                {CsReportingProtocol.SIA, new CsReportingFormats[]{CsReportingFormats.SIA}},
                {CsReportingProtocol.XSIA, new CsReportingFormats[]{CsReportingFormats.XSIA}},
                {CsReportingProtocol.CID, new CsReportingFormats[]{CsReportingFormats.CID}}
            };
            reportingFormats.Add(CsTransmitPath.ALARM_DOT_COM, reportingFormatEntries);
            reportingPathEntries = new Dictionary<CsReportingProtocol, CsDestType[]>
            {
                {CsReportingProtocol.SIA, new CsDestType[]{CsDestType.PHONE}},
                {CsReportingProtocol.XSIA, new CsDestType[]{CsDestType.PHONE}},
                {CsReportingProtocol.CID, new CsDestType[]{CsDestType.PHONE}},
            };
            reportingPaths.Add(CsTransmitPath.ALARM_DOT_COM, reportingPathEntries);
            #endregion
        }

        /// <summary>
        /// Order matters: SetValue on the transmit path first triggers the refresh chain that fills
        /// the later combos, so each following SetValue selects from the narrowed list, and the
        /// destination combo must hold a value before LoadDestination reads it.
        /// </summary>
        private void LoadDataFromDatabase()
        {
            var record = FindField(ObjectInstance, "ReportingProtOptions");

            SetValue(cbTransmitPath, "CsTransmitPath");
            SetValue(cb_ReportingProtocol, "CsReportingProtocol");
            SetValue(cb_ReportingFormat, "CsReportingFormats");
            SetValue(cb_DestinationAddress, "CsDestType");

            // LoadProtocols fills each tab's controls from the model item named by each control's
            // Tag.
            LoadProtocols(FindField(record, "AudioVoiceProtOptions"), tab_AudioVoice);
            LoadProtocols(FindField(record, "OHProtOptions"), tab_OH);
            LoadProtocols(FindField(record, "DC09ProtOptions"), tab_DC09);
            LoadProtocols(FindField(record, "SIAXSIAProtOptions"), tab_SIA);

            LoadDestination();

            // From here on any control change writes to the model.
            bLoadedFromDB = true;
        }

        /// <summary>
        /// Writes the four top combos, then every control on the protocol tabs and the destination
        /// tab; tab pages removed from tabControl1 keep their controls, so hidden tabs are written
        /// too.
        /// </summary>
        private void SaveToDatabase()
        {
            if (!bLoadedFromDB)
            {
                return;
            }

            // Save Current Values
            SaveValue(cbTransmitPath);
            SaveValue(cb_ReportingProtocol);
            SaveValue(cb_ReportingFormat);
            SaveValue(cb_DestinationAddress);

            SaveProtocol(tab_AudioVoice);
            SaveProtocol(tab_OH);
            SaveProtocol(tab_DC09);
            SaveProtocol(tab_SIA);
            SaveProtocol(Tab_Destination);
        }

        /// <summary>
        /// Writes one combo's choice to the model item named by its Tag; with nothing selected
        /// nothing is written.
        /// </summary>
        private void SaveValue(ComboBox combo)
        {
            var item = DeviceInstance[combo.Tag.ToString()];
            // Data-bound combos expose the enum value here; it is converted to int and cast to the
            // item's data type.
            if (combo.SelectedValue != null)
            {
                item.Value = CSimpleDataType.CastValue(Convert.ToInt32(combo.SelectedValue), item);
            }
            else if (combo.SelectedItem != null)
            {
                try
                {
                    // User and group pickers store the slot ID, not the list position.
                    if (combo.SelectedItem is ItemData)
                    {
                        item.Value = (combo.SelectedItem as ItemData).ID;
                    }
                    else
                    {
                        // Enum items from CreateGuiItem convert to their integer value.
                        item.Value = CSimpleDataType.CastValue(Convert.ToInt32(combo.SelectedItem), item);
                    }
                }
                catch (Exception )
                {
                    // When conversion fails the list position is used minus 1, the reverse of the
                    // +1 used when loading; example: position 3 stores 2.
                    item.Value = CSimpleDataType.CastValue(combo.SelectedIndex - 1, item);
                }
            }
        }


        /// <summary>
        /// For each editor on the tab, builds a candidate value from the control, writes it if the
        /// model item validates it, and otherwise puts the stored value back into the control.
        /// </summary>
        private void SaveProtocol(TabPage tab)
        {
            foreach (Control control in tab.Controls)
            {
                if (control is Label)
                {
                    continue;
                }

                if (control is ComboBox)
                {
                    // Combos are written through SaveValue first; below, their candidate stays the
                    // item's current value.
                    SaveValue(control as ComboBox);
                }

                // Every non-label control on the tab must carry a model path in Tag, or this
                // throws.
                var obj = DeviceInstance[control.Tag.ToString()];
                object val = obj.Value;

                if (control is TextBox)
                {
                    val = (control as TextBox).Text;
                }
                else if (control is NumericUpDown)
                {
                    val = CSimpleDataType.CastValue((control as NumericUpDown).Value, obj);
                }
                else if (control is CheckBox)
                {
                    val = (control as CheckBox).Checked;
                }
                else if (control is MaskedTextBox)
                {
                    // The masked text is turned back into the base value by the item's
                    // restriction.
                    val = obj.Restriction.BaseValue(control.Text);
                }
                else if (control is ComboBox)
                {
                    Trace.Write("");
                }

                // A valid value is written and the loop moves to the next control without touching
                // this one.
                if (obj.Validate(val))
                {
                    obj.Value = val;
                    continue;
                }
                // Restores the control from the stored value so it never shows a value the model
                // rejected.
                if (control is TextBox)
                {
                    (control as TextBox).Text = obj.StringValue;
                }
                else if (control is NumericUpDown)
                {
                    (control as NumericUpDown).Value = Convert.ToDecimal(obj.Value);
                }
                else if (control is CheckBox)
                {
                    (control as CheckBox).Checked = (bool)obj.Value;
                }
                else if (control is MaskedTextBox && (control as MaskedTextBox).MaskCompleted)
                {
                    (control as MaskedTextBox).Text = obj.Restriction.DisplayValue(obj.Value);
                }
                else if (control is ComboBox)
                {
                    
                    var combo = control as ComboBox;
                    try
                    {
                        // Named enum restrictions select the model enum member of the stored
                        // value; others select position value + 1, so stored 0 selects the second
                        // entry.
                        if (obj.Restriction.Type == RESTRICTION_TYPE.ENUM && !string.IsNullOrEmpty((obj.Restriction as CRestrictionEnum).Name))
                        {
                            var defType = (obj.Restriction as CRestrictionEnum).Name;
                            var value = Enum.Parse(typeMaker.GetDefType(defType), Enum.GetName(typeMaker.GetDefType(defType), obj.Value));
                            combo.SelectedItem = value;
                        }
                        else
                        {
                            combo.SelectedIndex = (int)obj.Value + 1;
                        }
                    }
                    catch (Exception)
                    {
                        // ignored
                    }
                }
            }
        }

        /// <summary>
        /// Selects in the combo the model enum member for the stored value of the item in its Tag;
        /// Enum.Parse throws if the stored value is not a defined member.
        /// </summary>
        private void SetValue(ComboBox combo, string enumStr)
        {
            var item = DeviceInstance[combo.Tag.ToString()];
            combo.SelectedItem = Enum.Parse(typeMaker.GetDefType(enumStr), Enum.GetName(typeMaker.GetDefType(enumStr), item.Value));
        }

        /// <summary>
        /// Loads into the destination tab the child of the DestinationAddress record whose ObjectID
        /// equals the selected destination type's number, such as "4" for PHONE; if none matches
        /// nothing is loaded.
        /// </summary>
        private void LoadDestination()
        {
            var record = FindField(ObjectInstance, "DestinationAddress");

            int key = (int)cb_DestinationAddress.SelectedValue;

            foreach (var child in record.Children)
            {
                if (child.ObjectID == key.ToString())
                {
                    LoadProtocols(child, Tab_Destination);
                    return;
                }
            }
        }

        /// <summary>
        /// Reads each editor on the page from the model item named in its Tag; the order of the
        /// type checks decides which branch fills the control.
        /// </summary>
        private void LoadProtocols(CObjectInstance record, TabPage page)
        {
            foreach (Control control in page.Controls)
            {
                if (control is Label)
                {
                    continue;
                }

                // The lookup happens before the type checks, so every non-label control needs a
                // Tag.
                var item = DeviceInstance[control.Tag.ToString()];

                if (control is ComboBox)
                {
                    var combo = control as ComboBox;
                    try
                    {
                        // Same selection rule as SaveProtocol's restore: named enum types by
                        // member, others by slot ID or by position value + 1.
                        if (item.Restriction.Type == RESTRICTION_TYPE.ENUM && !string.IsNullOrEmpty((item.Restriction as CRestrictionEnum).Name))
                        {
                            var defType = (item.Restriction as CRestrictionEnum).Name;
                            var value = Enum.Parse(typeMaker.GetDefType(defType), Enum.GetName(typeMaker.GetDefType(defType), item.Value));
                            combo.SelectedItem = value;
                        }
                        else
                        {
                            // User and group lists are matched by slot ID; other index-based
                            // combos use the same +1 offset as when a control is saved or created.
                            if (combo.Items.OfType<ItemData>().Any())
                            {
                                var match = combo.Items.OfType<ItemData>().FirstOrDefault(d => d.ID == Convert.ToInt32(item.Value));
                                if (match != null)
                                {
                                    combo.SelectedItem = match;
                                }
                            }
                            else
                            {
                                combo.SelectedIndex = (int)item.Value + 1;
                            }
                        }
                    }
                    catch (Exception)
                    {
                        // ignored
                    }
                    // Combos are finished here so they skip the type checks below.
                    continue;
                }
                else if (control is NumericUpDown)
                {
                    (control as NumericUpDown).Value = Convert.ToDecimal(item.Value);
                }
                else if (control is TextBox)
                {
                    (control as TextBox).Text = item.StringValue;
                }
                else if (control is CheckBox)
                {
                    (control as CheckBox).Checked = (bool)item.Value;
                }
                else if (control is MaskedTextBox)
                {
                    (control as MaskedTextBox).Text = item.Restriction.DisplayValue(item.Value);
                }
            }
        }

        /// <summary>
        /// Runs on every transmit path change: NONE resets and disables the three dependent combos,
        /// any other path enables them, then the protocol list is narrowed to those keyed for the
        /// path.
        /// </summary>
        private void RefreshGui()
        {
            var transmitPath = (CsTransmitPath)cbTransmitPath.SelectedValue;

            if (transmitPath == CsTransmitPath.NONE)
            {
                #region reset reporting protocol etc.
                cb_ReportingProtocol.DataSource = Enum.GetValues(typeMaker.GetDefType("CsReportingProtocol"));
                cb_ReportingProtocol.Enabled = false;

                cb_ReportingFormat.DataSource = Enum.GetValues(typeMaker.GetDefType("CsReportingFormats"));
                cb_ReportingFormat.Enabled = false;

                cb_DestinationAddress.DataSource = Enum.GetValues(typeMaker.GetDefType("CsDestType"));
                cb_DestinationAddress.Enabled = false;

                #endregion
            }
            else
            {
                cb_ReportingProtocol.Enabled = true;
                cb_ReportingFormat.Enabled = true;
                cb_DestinationAddress.Enabled = true;
            }

            if (reportingFormats.ContainsKey(transmitPath))
            {
                // Example: PSTN keeps SIA, XSIA, CID and AUDIO_VOICE in the protocol list, in
                // model enum order.
                Array data = Enum.GetValues(typeMaker.GetDefType("CsReportingProtocol"));
                ArrayList list = new ArrayList();

                // available values for ReportingProtocol
                var entries = reportingFormats[transmitPath];

                foreach (var item in data)
                {
                    // ReSharper disable once SimplifyLinqExpression
                    if (!entries.ContainsKey((CsReportingProtocol)((int)item)))
                    {
                        continue;
                    }

                    list.Add(item);
                }
                // Rebinding can raise the protocol change handler, which rebuilds the format and
                // destination lists.
                cb_ReportingProtocol.DataSource = list;
            }
        }

        /// <summary>
        /// Narrows formats and destinations to the pair of selected path and protocol, then shows
        /// only the protocol's own option tab; the indexers throw if the protocol has no entry for
        /// the path.
        /// </summary>
        private void RefreshGui_ReportingProtocol()
        {
            var transmitPath = (CsTransmitPath)cbTransmitPath.SelectedValue;
            var reportingProtocol = (CsReportingProtocol)cb_ReportingProtocol.SelectedValue;

            if (reportingFormats.ContainsKey(transmitPath))
            {
                var reportingFormatEntry = reportingFormats[transmitPath];

                Array data = Enum.GetValues(typeMaker.GetDefType("CsReportingFormats"));
                ArrayList list = new ArrayList();

                // Example: TCPIP_GPRS with OH yields OH_CID, OH_SIA and OH_XSIA.
                var reportingFormt = reportingFormatEntry[reportingProtocol];
                foreach (var item in data)
                {
                    // ReSharper disable once SimplifyLinqExpression
                    if (!reportingFormt.Contains((CsReportingFormats)((int)item)))
                    {
                        continue;
                    }

                    list.Add(item);
                }
                cb_ReportingFormat.DataSource = list;
            }

            // refresh destination
            if (reportingPaths.ContainsKey(transmitPath))
            {
                var destinationEntry = reportingPaths[transmitPath];

                Array data = Enum.GetValues(typeMaker.GetDefType("CsDestType"));
                ArrayList list = new ArrayList();

                // Example: SMS with SMS yields PHONE as the only destination type.
                var destination = destinationEntry[reportingProtocol];
                foreach (var item in data)
                {
                    // ReSharper disable once SimplifyLinqExpression
                    if (!destination.Contains((CsDestType)((int)item)))
                    {
                        continue;
                    }

                    list.Add(item);
                }
                cb_DestinationAddress.DataSource = list;
            }

            
            // Only one of the AudioVoice, OH and DC09 tabs is present at a time; other protocols
            // remove all three, and the SIA tab is handled by the format handler.
            switch (reportingProtocol)
            {
                case CsReportingProtocol.AUDIO_VOICE:
                    tabControl1.TabPages.Remove(this.tab_DC09);
                    tabControl1.TabPages.Remove(this.tab_OH);
                    // Contains is checked first so a tab already present is not added twice;
                    // re-added tabs go to the end of the tab strip.
                    if (!tabControl1.TabPages.Contains(this.tab_AudioVoice))
                    {
                        tabControl1.TabPages.Add(this.tab_AudioVoice);
                    }
                    break;
                case CsReportingProtocol.OH:
                    tabControl1.TabPages.Remove(this.tab_AudioVoice);
                    tabControl1.TabPages.Remove(this.tab_DC09);
                    if (!tabControl1.TabPages.Contains(this.tab_OH))
                    {
                        tabControl1.TabPages.Add(this.tab_OH);
                    }
                    break;
                case CsReportingProtocol.DC09:
                    tabControl1.TabPages.Remove(this.tab_AudioVoice);
                    tabControl1.TabPages.Remove(this.tab_OH);
                    if (!tabControl1.TabPages.Contains(this.tab_DC09))
                    {
                        tabControl1.TabPages.Add(this.tab_DC09);
                    }
                    break;
                default:
                    tabControl1.TabPages.Remove(this.tab_DC09);
                    tabControl1.TabPages.Remove(this.tab_OH);
                    tabControl1.TabPages.Remove(this.tab_AudioVoice);
                    break;
            }
        }

        /// <summary>
        /// Shows the SIA/XSIA options tab only for SIA-family formats, including the OH variants,
        /// and removes it for all others.
        /// </summary>
        private void RefreshGui_ReportingFormat()
        {
            var reportingFormat = (CsReportingFormats)cb_ReportingFormat.SelectedValue;

            switch (reportingFormat)
            {
                case CsReportingFormats.SIA:
                case CsReportingFormats.XSIA:
                case CsReportingFormats.OH_SIA:
                case CsReportingFormats.OH_XSIA:
                    if (!tabControl1.TabPages.Contains(this.tab_SIA))
                    {
                        tabControl1.TabPages.Add(this.tab_SIA);
                    }
                    break;
                default:
                    tabControl1.TabPages.Remove(this.tab_SIA);
                    break;
            }
        }

        /// <summary>
        /// Rebuilds the destination tab from the DestinationAddress child whose ObjectID matches
        /// the selected destination number; the tab is cleared even when no child matches.
        /// </summary>
        private void RefreshGui_Destination()
        {
            int key = (int)cb_DestinationAddress.SelectedValue;
            var record = FindField(ObjectInstance, "DestinationAddress");
            CObjectInstance address = null;

            foreach (var child in record.Children)
            {
                if (child.ObjectID == key.ToString())
                {
                    address = child;
                    break;
                }
            }
            Tab_Destination.Controls.Clear();

            if (address == null)
            {
                return;
            }

            // A simple address is one editor row; a compound one gets a row per viewable child,
            // numbered from 1.
            if (address.IsSimple)
            {
                CreateGuiItem(address, Tab_Destination, 1);
            }
            else
            {
                int i = 0;
                // ReSharper disable once LoopCanBeConvertedToQuery
                foreach (var item in address.Children)
                {
                    if (item.Security.Viewable == COMPONENT_SCOPE.COMPONENT_SCOPE_NONE)
                    {
                        continue;
                    }

                    CreateGuiItem(item, Tab_Destination, i + 1);
                    ++i;
                }
            }
        }

        /// <summary>
        /// Adds a label and, when the field's restriction maps to an editor, a control on row index
        /// (1-based), tagged with the field's model path and wired to save; fields with no viewable
        /// scope get nothing.
        /// </summary>
        private void CreateGuiItem(CObjectInstance field, TabPage tab, int index)
        {
            if (field.Security.Viewable == COMPONENT_SCOPE.COMPONENT_SCOPE_NONE)
            {
                return;
            }

            const int X_LEFT = 6;
            const int Y_TOP = 9;
            const int X_MID = 188;
            const int Y_TOP_CONTROL = 6;
            const int X_WIDTH = 222;
            const int ROW_HEIGHT = 21;

            // Label
            Label label = new Label();
            label.Text = field.Name;
            label.Left = X_LEFT;
            // Example: index 3 puts the label at 9 + 27 * 2 = 63 and the control below at 6 + 54 =
            // 60.
            label.Top = Y_TOP + (ROW_HEIGHT + MARGIN_Y) * (index - 1);
            label.Width = X_MID - X_LEFT;
            label.Tag = field.FullObjectID;
            label.DoubleClick += guiLabel_DoubleClick;
            tab.Controls.Add(label);

            Control control = null;

            switch (field.Restriction.Type)
            {
                case RESTRICTION_TYPE.ENUM:
                    var comboBox = new ComboBox();
                    // Added to the tab before items and selection are set.
                    tab.Controls.Add(comboBox);

                    foreach (var value in Enum.GetValues(typeMaker.GetDefType((field.Restriction as CRestrictionEnum).Name)))
                    {
                        comboBox.Items.Add(value);
                    }

                    comboBox.DropDownStyle = ComboBoxStyle.DropDownList;

                    try
                    {
                        if (field.Restriction.Type == RESTRICTION_TYPE.ENUM && !string.IsNullOrEmpty((field.Restriction as CRestrictionEnum).Name))
                        {
                            var defType = (field.Restriction as CRestrictionEnum).Name;
                            var value = Enum.Parse(typeMaker.GetDefType(defType), Enum.GetName(typeMaker.GetDefType(defType), field.Value));
                            comboBox.SelectedItem = value;
                            // IsUndefined is read when the row is built, so rows built while the
                            // transmit path is "Undefined" show the first entry and stay disabled.
                            if (IsUndefined)
                            {
                                comboBox.SelectedIndex = 0;
                                comboBox.Enabled = false;
                            }
                        }
                        else
                        {
                            // Unnamed enums select position value + 1, matching the -1 used by
                            // SaveValue's fallback.
                            comboBox.SelectedIndex = (int)field.Value+ 1;
                        }
                    }
                    catch (Exception)
                    {
                        // ignored
                    }

                    control = comboBox;
                    break;
                // Free text limited to the restriction's maximum length.
                case RESTRICTION_TYPE.PATTERN:
                    var textBox = new TextBox();
                    textBox.MaxLength = (field.Restriction as CRestrictionPattern).maxLength;
                    textBox.Text = field.StringValue;
                    tab.Controls.Add(textBox);
                    control = textBox;
                    break;
                case RESTRICTION_TYPE.NUM_RANGE:
                    var numRange = field.Restriction as CRestrictionNumRange;
                    var typeName = field.TypeName;
                    // User and group number fields get name pickers whose items carry slot IDs
                    // instead of a numeric box.
                    switch (typeName)
                    {
                        case "ObjNrUser":
                            tab.Controls.Add(control = LoadUsers());
                            break;
                        case "ObjNrUG":
                            tab.Controls.Add(control = LoadUserGroups());
                            break;
                        default:
                            // Example: a range 0 to 255 gives the tooltip "(Range: 0 - 255)".
                            var toolTip = string.Format("(Range: {0} - {1})", numRange.First, numRange.Last);
                            // Time-span formats get a masked box whose mask comes from the format,
                            // with a tooltip showing the format and both range ends in that
                            // format.
                            if (TimeSpanFormatProvider.IsFormatSupported(numRange.format))
                            {
                                var provider = new TimeSpanFormatProvider();
                                var dtp = new MaskedTextBox(TimeSpanFormatProvider.GetMaskFromFormat(numRange.format));
                                dtp.Text = provider.Format(numRange.format, field.Value, null);
                                toolTip =
                                    string.Format("[Format: ({2}); Range: {0} - {1}]", provider.Format(numRange.format, numRange.First, provider),
                                        provider.Format(numRange.format, numRange.Last, provider),
                                                TimeSpanFormatProvider.GetCustomFormat(numRange.format).ToUpper());
                                dtp.Text = field.Restriction.DisplayValue(field.Value);
                                tab.Controls.Add(control = dtp);
                                toolTip1.SetToolTip(control, toolTip);
                            }
                            else
                            {
                                // Other numbers get a NumericUpDown bounded to the restriction
                                // range; setting Value outside it throws.
                                var numericBox = new NumericUpDown();
                                numericBox.Minimum = numRange.First;
                                numericBox.Maximum = numRange.Last;
                                numericBox.Value = Convert.ToDecimal(field.Value);
                                tab.Controls.Add(control = numericBox);
                                toolTip1.SetToolTip(control, toolTip);
                            }
                            break;
                    }
                    break;
                // Only boolean fields without a restriction get an editor here; other data types
                // get just the label.
                case RESTRICTION_TYPE.NONE:
                    var type = field.DataType;
                    switch (type)
                    {
                        case "boolean":
                            var checkBox = new CheckBox();
                            checkBox.Checked = Convert.ToBoolean(field.Value);
                            tab.Controls.Add(control = checkBox);
                            break;
                    }
                    break;
            }

            if (control != null)
            {
                control.Left = X_MID;
                control.Top = Y_TOP_CONTROL + (ROW_HEIGHT + MARGIN_Y) * (index - 1);
                control.Width = X_WIDTH;
                control.Tag = field.FullObjectID;
                // Grows the tab control by the overflow when the new control reaches below the
                // tab, then grows the parent form the same way; ParentForm must be set, so rows
                // are built only once the control sits on a form.
                if (tab.Height < control.Bottom)
                {
                    tabControl1.Size = new Size(tabControl1.Width, tabControl1.Height + (control.Bottom - tab.Height));
                }
                if (this.ParentForm.ClientSize.Height < tabControl1.Bottom)
                {
                    this.ParentForm.ClientSize = new Size(this.ParentForm.ClientSize.Width, this.ParentForm.ClientSize.Height + (tabControl1.Bottom - this.ParentForm.ClientSize.Height));
                }

                AddSaveToDatabaseHandler(control);
            }
        }

        /// <summary>
        /// Wires the control's change event to save, plus hover for tooltips, mouse-up to save and
        /// Validating to check and save.
        /// </summary>
        private void AddSaveToDatabaseHandler(Control control)
        {
            if (control is ComboBox)
            {
                (control as ComboBox).SelectedIndexChanged += guiItem_Changed;
            }
            else if (control is CheckBox)
            {
                (control as CheckBox).CheckedChanged += guiItem_Changed;
            }
            else if (control is RadioButton)
            {
                (control as RadioButton).CheckedChanged += guiItem_Changed;
            }
            else if (control is TextBox)
            {
                (control as TextBox).TextChanged += guiItem_Changed;
            }
            else if (control is MaskedTextBox)
            {
                (control as MaskedTextBox).TextChanged += guiItem_Changed;
            }
            else if (control is NumericUpDown)
            {
                (control as NumericUpDown).ValueChanged += guiItem_Changed;
            }

            if (control is NumericUpDown)
            {
                // The inner edit and button parts of a NumericUpDown receive the mouse, so they
                // also get the hover handler to show the tooltip.
                foreach (object itemControl in (control as NumericUpDown).Controls)
                {
                    (itemControl as Control).MouseHover += guiItem_MouseHover;
                }
            }

            control.MouseHover += guiItem_MouseHover;
            control.MouseUp += guiItem_MouseUp;
            control.Validating += guiItem_Validating;
        }

        /// <summary>
        /// Lists users with a non-empty name; each entry's ID is the user's slot index, so an empty
        /// slot leaves a gap in IDs, such as 0, 2, 3.
        /// </summary>
        private Control LoadUsers()
        {
            var comboBox = new ComboBox();
            comboBox.DropDownStyle = ComboBoxStyle.DropDownList;

            List<object[]> users = new List<object[]>();
            int userCount = DeviceInstance["AdvisorOne.Users()"].ObjectCount;
            for (int i = 0; i < userCount; ++i)
            {
                var user = DeviceInstance[string.Format("AdvisorOne.Users({0}).UserName", i)];
                if (string.IsNullOrEmpty(user.StringValue) == false)
                {
                    users.Add(new object[] { i, user.StringValue });
                }
            }

            foreach (var item in users)
            {
                var itemData = new ItemData(item[1].ToString(), (int)item[0]);
                comboBox.Items.Add(itemData);
            }

            return comboBox;
        }

        /// <summary>
        /// Lists groups with a non-empty name, shown as the parent item's name followed by the
        /// group name in parentheses, with the slot index as ID.
        /// </summary>
        private Control LoadUserGroups()
        {
            var comboBox = new ComboBox();
            comboBox.DropDownStyle = ComboBoxStyle.DropDownList;

            List<object[]> users = new List<object[]>();
            int userCount = DeviceInstance["AdvisorOne.Authorities()"].ObjectCount;
            for (int i = 0; i < userCount; ++i)
            {
                var user = DeviceInstance[string.Format("AdvisorOne.Authorities({0}).UserGroupName", i)];
                if (string.IsNullOrEmpty(user.StringValue) == false)
                {
                    users.Add(new object[] { i, string.Format("{0} ({1})", user.Parent.Name, user.StringValue) });
                }
            }

            foreach (var item in users)
            {
                var itemData = new ItemData(item[1].ToString(), (int)item[0]);
                comboBox.Items.Add(itemData);
            }

            return comboBox;
        }
        #endregion

        #region GUI Events
        /// <summary>
        /// Wired to the Load event, so the GUI is built and filled once the control loads, after
        /// the constructor has built the lookup tables.
        /// </summary>
        private void ReportingOptions_Shown(object sender, EventArgs e)
        {
            InitGui();
        }
        #endregion


        /// <summary>
        /// True while the selected transmit path reads "Undefined"; CreateGuiItem reads it to lock
        /// enum combos on their first entry.
        /// </summary>
        public bool IsUndefined
        {
            get
            {
                return _isUndefined;
            }
            set
            {
                _isUndefined = value;
            }
        }

        private bool _isUndefined;

        /// <summary>
        /// Compares the selected enum value's name text, so only a member literally named
        /// "Undefined" sets the flag; SelectedValue must not be null here.
        /// </summary>
        private void cbTransmitPath_SelectedIndexChanged(object sender, EventArgs e)
        {
            if ((sender as ComboBox).SelectedValue.ToString().Equals("Undefined"))
            {
                IsUndefined = true;
            }
            else
            {
                IsUndefined = false;
            }
            RefreshGui();
        }

        private void cb_ReportingProtocol_SelectedIndexChanged(object sender, EventArgs e)
        {
            RefreshGui_ReportingProtocol();
        }

        private void cb_ReportingFormat_SelectedIndexChanged(object sender, EventArgs e)
        {
            RefreshGui_ReportingFormat();
        }

        private void cb_DestinationAddress_SelectedIndexChanged(object sender, EventArgs e)
        {
            RefreshGui_Destination();
        }

        private void button1_Click(object sender, EventArgs e)
        {
            SaveToDatabase();
        }

        // ReSharper disable once InconsistentNaming
        private void guiLabel_DoubleClick(object sender, EventArgs e)
        {
        }

        // ReSharper disable once InconsistentNaming
        private void guiItem_Changed(object sender, EventArgs e)
        {
            SaveToDatabase();
        }

        // ReSharper disable once InconsistentNaming
        private void guiItem_ItemCheck(object sender, ItemCheckEventArgs e)
        {
            SaveToDatabase();
        }

        /// <summary>
        /// Shows the control's tooltip at the cursor for 5000 ms, converting screen coordinates to
        /// the parent form's position by subtracting the form's left and top.
        /// </summary>
        private void guiItem_MouseHover(object sender, EventArgs e)
        {
            string toolTip = toolTip1.GetToolTip(sender as Control);
            if (!string.IsNullOrWhiteSpace(toolTip))
            {
                Point mouseLocation = Cursor.Position;
                mouseLocation.Offset(-ParentForm.Left, -ParentForm.Top);
                toolTip1.Show(toolTip, ParentForm, mouseLocation, 5000);
            }
        }

        private void guiItem_MouseUp(object sender, MouseEventArgs e)
        {
            SaveToDatabase();
        }

        /// <summary>
        /// An incomplete mask or a value the model item rejects reverts the masked box to the
        /// stored value's display text before the whole control is saved.
        /// </summary>
        private void guiItem_Validating(object sender, System.ComponentModel.CancelEventArgs e)
        {
            var item = DeviceInstance[(sender as Control).Tag.ToString()];
            if (sender is MaskedTextBox)
            {
                if (!(sender as MaskedTextBox).MaskCompleted ||
                    !item.Validate(item.Restriction.BaseValue((sender as MaskedTextBox).Text)))
                {
                    (sender as MaskedTextBox).Text = item.Restriction.DisplayValue(item.Value);
                }
            }
            SaveToDatabase();
        }
    }
}
