/*
 * Edits one five-field filter entry held inside a colon-separated string on a CObjectInstance;
 * entry number iIndex occupies fields iIndex*5 to iIndex*5+4 (object class, item index, flag,
 * invert, operator). The constructor copies that slice into data, then InitializeAll fills the
 * combo boxes from enum types resolved through TypeMaker and selects the stored values. Change
 * handlers write new selections into data and raise SaveAll only while Initializing is false, and
 * Save writes data back into the shared string. Controls are chained through AddNext so the
 * operator choice on one entry adds or removes the following entry through the addItem and
 * removeItem callbacks. The static GetOptionsString builds a readable summary of a whole filter
 * string without needing a control.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using PanelDefinition2;
using System.Xml;

namespace PDOUI2.CustomEditors
{
    public partial class FilterCtrl : UserControl
    {
        public delegate void SaveAllEventHandler();
        /// <summary>
        /// Raised by the change handlers after data has been updated, so the owner can persist the
        /// new values.
        /// </summary>
        public event SaveAllEventHandler SaveAll;
        
        /// <summary>
        /// Built from the instance's device; resolves definition type names such as CFltFlagId,
        /// CFltOpr, ObjClass and the per-class flag types to enum types.
        /// </summary>
        readonly TypeMaker typeMaker;

        /// <summary>
        /// Following control in the chain, set by AddNext; operator changes act on it.
        /// </summary>
        private FilterCtrl m_next;
        private string m_Caption = "";
        //fields definitions
        string currentField;
        /// <summary>
        /// Type names found under the selected class's filter type with baseID "1", "2" and "3";
        /// flagsField drives the flag list.
        /// </summary>
        string objectField;
        string flagsField;
        string invertField;

        /// <summary>
        /// Keyed by object class value: [0] is the collection path with a "()" placeholder for the
        /// zero-based index, [1] is the property read for an item's display name, where empty means
        /// the object's Name is used instead.
        /// </summary>
        static Dictionary<int, string[]> filtrDefinition;
        /// <summary>
        /// Same keys as filtrDefinition, giving the baseID of the class's entry under CFltFlagId;
        /// for example class 34 maps to "4". A class value missing from these tables throws
        /// KeyNotFoundException on lookup.
        /// </summary>
        static Dictionary<int, string> elementFlag;

        /// <summary>
        /// Owner-supplied callbacks, always invoked with the next control in the chain.
        /// </summary>
        Action<FilterCtrl> addItem;
        Action<FilterCtrl> removeItem;

        /// <summary>
        /// This entry's fields: [0] object class, [1] one-based item index, [2] flag value, [3]
        /// invert "1" or "0", [4] operator value. The default entry is "0","0","0","0","3".
        /// </summary>
        string[] data;
        int m_currentIndex;
        CObjectInstance m_ObjInst;

        /// <summary>
        /// Fills the static lookup tables once, before any instance is built.
        /// </summary>
        static FilterCtrl()
        {
            InitializeDefinition();
        }

        public FilterCtrl(CObjectInstance obj, int iIndex, Action<FilterCtrl> addItem, Action<FilterCtrl> removeItem)
        {
            InitializeComponent();
            this.addItem = addItem;
            this.removeItem = removeItem;
            next = null;
            m_ObjInst = obj;

            data = new string[5];


            // Empty fields are dropped by the split, so positions count only non-empty fields.
            string[] str = obj.StringValue.Split(new char[] { ':' }, StringSplitOptions.RemoveEmptyEntries);
            var index = 0;
            m_currentIndex = iIndex;
            // Entry iIndex starts at field iIndex*5; for example iIndex 2 reads fields 10 to 14.
            index = iIndex * 5;
            for (int i = 0; i < 5; i++)
            {
                if (index + 1 <= str.Length)
                {
                    data[i] = str[index];
                    index++;
                }
                else
                {
                    // If the string runs out before all five fields are read, the whole entry
                    // becomes the default rather than keeping the partial values; with 12 fields,
                    // iIndex 2 gets defaults.
                    data = new string[5] { "0", "0", "0", "0", "3" };
                    break;
                }
            }

            // Must exist before InitializeAll, which resolves every enum type through it.
            typeMaker = new TypeMaker(obj.Device as CDeviceInstance);

            InitializeAll();
        }

        /// <summary>
        /// Returns the current array itself, so callers see later changes made by the handlers.
        /// </summary>
        public string[] FilterData { get { return data; } }

        public int currentIndex { get { return m_currentIndex; } }

        private FilterCtrl next
        {
            get { return m_next; }
            set { m_next = value; }
        }

        public string Caption
        {
            get { return m_Caption; }
            // Written only by SetCaption.
            private set { m_Caption = value; }
        }


        /// <summary>
        /// Starts true so that selections made while the controls are filled neither overwrite data
        /// nor raise SaveAll.
        /// </summary>
        private bool m_Initializing = true;
        public bool Initializing { get { return m_Initializing; } set { m_Initializing = value; } }

        /// <summary>
        /// Linking enables the operator box and reruns its handler so the current operator
        /// immediately acts on the new next control (adding it or hiding it); passing null unlinks
        /// and disables the box.
        /// </summary>
        public void AddNext(FilterCtrl next)
        {
            if (next != null)
            {
                this.next = next;
                cmb_Operators.Enabled = true;

                cmb_Operators_SelectedIndexChanged(cmb_Operators, new EventArgs());
            }
            else
            {
                this.next = null;
                cmb_Operators.Enabled = false;
            }

        }

        /// <summary>
        /// Re-splits the current string, overwrites this entry's five fields and rebuilds it with
        /// ":" after every field, e.g. "1:3:2:0:3:". The string must already hold at least
        /// (m_currentIndex+1)*5 non-empty fields or the indexing throws. SavedValue is cleared as
        /// well.
        /// </summary>
        public void Save()
        {

            string[] str = m_ObjInst.StringValue.Split(new char[] { ':' }, StringSplitOptions.RemoveEmptyEntries);
            var index = 0;
            index = m_currentIndex * 5;
            for (int i = 0; i < 5; i++)
            {
                str[index] = data[i];
                index++;
            }

            m_ObjInst.StringValue = "";
            m_ObjInst.SavedValue = "";
            for (int i = 0; i < str.Length; i++)
            {
                m_ObjInst.StringValue += str[i].ToString() + ":";
            }
        }


        int GetObjectClass()
        {
            // Index 0 holds the "None" string, not an enum value, so it cannot be cast.
            if (cmb_ObjectClass.SelectedIndex == 0)
            {
                return 0;
            }

            return (int)cmb_ObjectClass.SelectedItem;
        }

        int GetItemIndex()
        {
            // The DeviceData index is one-based, matching data[1].
            return ((DeviceData)cmb_ItemList.SelectedItem).index;
        }

        int GetFlagIndex()
        {
            return (int)cmb_Flags.SelectedItem;
        }

        int GetInvertedValue()
        {
            if (checkBox1.Checked)
                return 1;

            return 0;
        }

        static void InitializeDefinition()
        {
            filtrDefinition = new Dictionary<int, string[]>();
            filtrDefinition.Add(1, new string[2] { "AdvisorOne.Sensors()", "SnName" });
            filtrDefinition.Add(2, new string[2] { "AdvisorOne.Partitions()", "" });
            filtrDefinition.Add(3, new string[2] { "AdvisorOne.WirelessDevices()", "WrldName" });
            filtrDefinition.Add(34, new string[2] { "AdvisorOne.SecureDevices()", "SecuredDeviceName" });
            filtrDefinition.Add(6, new string[2] { "AdvisorOne.Users()", "UserName" });
            filtrDefinition.Add(9, new string[2] { "AdvisorOne.Authorities()", "UserGroupName" });
            filtrDefinition.Add(7, new string[2] { "AdvisorOne.Outputs()", "OutName" });
            filtrDefinition.Add(8, new string[2] { "AdvisorOne.Filters()", "CFltName" });
            filtrDefinition.Add(15, new string[2] { "AdvisorOne.CentralStations()", "CsName" });
            filtrDefinition.Add(17, new string[2] { "AdvisorOne.Interfaces()", "DataLinkName" });
            filtrDefinition.Add(21, new string[2] { "AdvisorOne.Connections()", "ConnectionName" });


            elementFlag = new Dictionary<int, string>();
            elementFlag.Add(1, "1");
            elementFlag.Add(2, "2");
            elementFlag.Add(3, "3");
            elementFlag.Add(34, "4");
            elementFlag.Add(6, "5");
            elementFlag.Add(9, "6");
            elementFlag.Add(7, "7");
            elementFlag.Add(8, "8");
            elementFlag.Add(15, "9");
            elementFlag.Add(17, "10");
            elementFlag.Add(21, "11");
        }

        void InitializeAll()
        {
            List<int> flags = new List<int>();
            // Collects the CFltFlagId values so only object classes that have a filter definition
            // are offered below.
            foreach (int i in Enum.GetValues(typeMaker.GetDefType("CFltFlagId")))
            {
                flags.Add(i);
            }

            cmb_Operators.DataSource = Enum.GetValues(typeMaker.GetDefType("CFltOpr"));
            // Starts at the third operator; the stored operator is selected further down.
            cmb_Operators.SelectedIndex = 2;



            Array values = Enum.GetValues(typeMaker.GetDefType("ObjClass"));
            cmb_ObjectClass.Items.Add("None");
            foreach (var item in values)
            {
                if (!(flags.Contains((int)item)))
                    continue;

                cmb_ObjectClass.Items.Add(item);
            }
            // Selecting "None" first runs the class handler, which clears and disables the item
            // and flag lists; data is left alone because Initializing is still true.
            cmb_ObjectClass.SelectedIndex = 0;

            Caption = "";

            var objClassValue = 0;

            int.TryParse(data[0], out objClassValue);

            // Selecting the stored class by value runs the class handler again, which loads the
            // items and flags and selects the stored ones from data.
            if (objClassValue > 0)
                cmb_ObjectClass.SelectedItem = Enum.Parse(typeMaker.GetDefType("ObjClass"), Enum.GetName(typeMaker.GetDefType("ObjClass"), Convert.ToInt32(data[0])));

            checkBox1.Checked = ((Convert.ToInt32(data[3]) == 1) ? true : false);
            cmb_Operators.SelectedItem = typeMaker.GetEnumValue("CFltOpr", Int32.Parse(data[4]));

            SetCaption();

            // The entry at index 3 is the last in the chain, so it cannot add a following entry.
            if (m_currentIndex == 4 - 1)
                cmb_Operators.Enabled = false;
        }

        /// <summary>
        /// Produces "class; name; flag; invert; operator; " for each complete group of five fields
        /// in strData. Null or empty input becomes the default entry, and a first field of "0"
        /// returns the all-None text. Integer division means only complete groups count: 12 fields
        /// give 2 groups. Any exception returns the text built so far.
        /// </summary>
        public static string GetOptionsString(CDeviceInstance objInst, string strData, TypeMaker typeMaker)
        {
            string options = "";
            string strFlag = "";
            string objectClass = "";
            string name = "";
            string flag = "";
            string opr = "";
            string invert = "";
            string filterInfo = "";
            string strLU = "";
            string[] data = null;
            int strIndex = 0;
            int iData = 0;
            string[] str = strData == null ? new string[0] : strData.Split(new char[] { ':' }, StringSplitOptions.RemoveEmptyEntries);
            if (str.Length == 0)
            {
                str = new string[5] { "0", "0", "0", "0", "3" };
            }


            if (str[0] == "0")
                return "None; None; None; false; None;";

            try
            {
                for (int i = 0; i < str.Length / 5; i++)
                {
                    data = new string[5];


                    for (int j = 0; j < 5; j++)
                    {
                        strIndex = i * 5 + j;
                        data[j] = str[strIndex];
                    }
                    //sets the description of the Filter
                    int classSelection = Convert.ToInt32(data[0]);
                    // A later group whose class is 0 or not in the table throws here, and the
                    // catch returns only the groups already formatted.
                    strLU = elementFlag[classSelection];

                    if (strLU == "0")
                        return options;

                    //filter flag
                    filterInfo = (objInst.DeviceDefinition.PanelNamespace.ComplexObjectTypes["CFltFlagId"].ObjectDefinitions.Values.Single (item => item.GetAttribute("baseID") == strLU)).GetAttribute("objectTypeName");

                    //objectClass (this is not the DLL property)
                    objectClass = typeMaker.Parse("ObjClass", data[0]).ToString();

                    //Object filter information
                    strFlag = objInst.DeviceDefinition.PanelNamespace.ComplexObjectTypes[filterInfo].ObjectDefinitions.Values.Single (item => item.GetAttribute("baseID") == "2").GetAttribute("objectTypeName");

                    //Name
                    string[] dataXMlValue = filtrDefinition[classSelection];
                    iData = Convert.ToInt32(data[1]);
                    // Item indexes are one-based in the data but zero-based in paths: stored 3
                    // becomes "AdvisorOne.Sensors(2)"; stored 0 is clamped to 0.
                    iData--;
                    if (iData < 0)
                    {
                        iData = 0;
                    }

                    string tmp = dataXMlValue[0].Replace("()", string.Format("({0})", iData));
                    
                    
                    int nCount = (objInst.Device as CDeviceInstance)[dataXMlValue[0]].ObjectCount;
                    name = "";
                    // The name is set only when data[1] matches, as text, a number from 1 to
                    // ObjectCount; otherwise it stays empty.
                    for (int j = 1; j <= nCount; j++)
                    {
                        if (j.ToString() == data[1])
                        {
                            // Partitions have no name property, so the object's Name is used;
                            // other classes read e.g. "AdvisorOne.Sensors(2).SnName".
                            if (dataXMlValue[1] == "")
                            {
                                name = (objInst.Device as CDeviceInstance)[tmp].Name;
                                break;
                            }
                            else
                            {
                                tmp += ".";
                                tmp += dataXMlValue[1];
                                name = (objInst.Device as CDeviceInstance)[tmp].StringValue;
                                break;
                            }
                        }
                    }

                    //flag
                    int flagIndex = Convert.ToInt32(data[2]);
                    flag = typeMaker.GetEnumValue(strFlag, flagIndex).ToString();

                    //invert
                    if (data[3] == "1")
                        invert = "true";
                    else
                        invert = "false";

                    //Operator
                    flagIndex = Convert.ToInt32(data[4]);
                    opr = typeMaker.GetEnumValue("CFltOpr", flagIndex).ToString();


                    options += string.Format("{0}; {1}; {2}; {3}; {4}; ", objectClass, name, flag, invert, opr);
                }

                return options;
            }
            catch (Exception)
            {
                return options;
            }
        }

        /// <summary>
        /// Builds the same layout as GetOptionsString from the current selections, using "None" for
        /// anything not selected.
        /// </summary>
        public void SetCaption()
        {
            string objClass = "None";
            string inverted = "False";
            string item = "None";
            string flag = "None";
            string _operator = "None";

            if (cmb_ObjectClass.SelectedItem != null)
                objClass = cmb_ObjectClass.SelectedItem.ToString();

            inverted = checkBox1.Checked ? "true" : "false";

            if (cmb_ItemList.SelectedItem != null)
                item = cmb_ItemList.SelectedItem.ToString();

            if (cmb_Flags.SelectedItem != null)
                flag = cmb_Flags.SelectedItem.ToString();

            if (cmb_Operators.SelectedItem != null)
                _operator = cmb_Operators.SelectedItem.ToString();

            Caption = string.Format("{0}; {1}; {2}; {3}; {4}; ", objClass, item, flag, inverted, _operator);
        }

        /// <summary>
        /// Selects the first item with the given one-based index and leaves the selection unchanged
        /// if none matches.
        /// </summary>
        void FindAndSelectObject(int index)
        {
            DeviceData text = null;
            foreach (var item in cmb_ItemList.Items)
            {
                text = (DeviceData)item;
                if (text.index == index)
                {
                    cmb_ItemList.SelectedItem = text;
                    break;
                }
            }
        }

        string FindSelectedObject(int selectedVariant)
        {
            // Class value to baseID through elementFlag, then to the matching CFltFlagId type
            // name.
            return FindItem("CFltFlagId", elementFlag[selectedVariant]);
        }

        string FindItem(string root, string Id)
        {
        
            // Single throws InvalidOperationException when no definition, or more than one, has
            // that baseID.
            XmlNode res = (((CDeviceInstance)m_ObjInst.Device).DeviceDefinition.PanelNamespace.ComplexObjectTypes[root].ObjectDefinitions.Values.Single(item => item.GetAttribute("baseID") == Id));
            
            if(res == null)
                return "";

            return res.GetAttribute("objectTypeName");
        }

        /// <summary>
        /// Resolves the three member type names of the class's filter type by baseID "1", "2" and
        /// "3".
        /// </summary>
        void FindObjectField(string root)
        {
            objectField = null;
            flagsField = null;
            invertField = null;

            objectField = FindItem(root,"1");
            flagsField = FindItem(root, "2");
            invertField = FindItem(root, "3");
        }

        void LoadFlagsDefinition()
        {

            // Unbinding first means a class without a flag type ends up with an empty list.
            cmb_Flags.DataSource = null;

            if (String.IsNullOrEmpty(flagsField))
                return;

            cmb_Flags.DataSource = Enum.GetValues(typeMaker.GetDefType(flagsField));

            var indexValue = Convert.ToInt32(data[2]);
            try
            {
                // Selects the stored flag from data[2]; if that value cannot be resolved, nothing
                // is selected instead.
                cmb_Flags.SelectedItem = typeMaker.GetEnumValue(flagsField, indexValue);
            }
            catch (Exception)
            {
                cmb_Flags.SelectedIndex = -1;
            }
        }

        /// <summary>
        /// Walks objects 0 to ObjectCount-1 of the class's collection and lists those with a
        /// non-empty display name, each paired with its one-based index, then selects the one
        /// stored in data[1].
        /// </summary>
        void LoadObjectInformation(int selectedVariant)
        {
            cmb_ItemList.Items.Clear();
            string[] dataParam = filtrDefinition[selectedVariant];
            List<DeviceData> list = new List<DeviceData>();
            var hold = ((CDeviceInstance)m_ObjInst.Device)[dataParam[0]].ObjectCount;
            for (int n = 0; n < hold; n++)
            {
                string tmp = dataParam[0].Replace("()", string.Format("({0})", n));

                if (dataParam[1] != "")
                {
                    tmp += string.Format(".{0}", dataParam[1]);
                }

                CObjectInstance objInst = ((CDeviceInstance)m_ObjInst.Device)[tmp];

				
                if (dataParam[1] == "")
                {
                    if (!String.IsNullOrEmpty(objInst.Name))
                    {
                        list.Add(new DeviceData(n + 1, objInst.Name));
                    }
                }
                else
                {
                    if (tmp.EndsWith("CFltName"))
                    {
                        // Filters skip any entry whose name equals the StringValue of the first
                        // child of this instance's parent.
                        if (!(objInst.StringValue == m_ObjInst.Parent.Children[0].StringValue))
                            if (!String.IsNullOrEmpty(objInst.StringValue))
                            {
                                list.Add(new DeviceData(n + 1, objInst.StringValue));
                            }
                    }
                    else if (!String.IsNullOrEmpty(objInst.StringValue))
                    {
                        list.Add(new DeviceData(n + 1, objInst.StringValue));
                    }
                }
            }

            foreach (DeviceData item in list)
            {

                cmb_ItemList.Items.Add(item);
                if (item.index == Convert.ToInt32(data[1]))
                    cmb_ItemList.SelectedItem = item;
            }

        }

        /// <summary>
        /// Sets the operator back to the third entry, removes this control through the callback,
        /// then repeats down the chain so every following entry is removed too.
        /// </summary>
        void SetNoneAndHide()
        {
            cmb_Operators.SelectedIndex = 2;
            removeItem(this);
            if (next != null)
                next.SetNoneAndHide();
        }

        private void plus_Click(object sender, EventArgs e)
        {
            this.plus.Enabled = false;
        }

        private void cmb_ObjectClass_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Choosing "None" disables the item and flag lists; outside initialization the entry
            // is reset to the default and saved.
            if (cmb_ObjectClass.SelectedIndex == 0)
            {
                cmb_ItemList.Items.Clear();
                cmb_Flags.DataSource = null;
                cmb_ItemList.Enabled = false;
                cmb_Flags.Enabled = false;

                if (!m_Initializing)
                {
                    data = new string[5] { "0", "0", "0", "0", "3" };
                    SaveAll();
                }
                return;
            }

            int var = (int)cmb_ObjectClass.SelectedItem;

            // During initialization data[0] already holds this class, so it is only written for
            // user changes.
            if (!m_Initializing)
                data[0] = var.ToString();


            currentField = FindSelectedObject(var);

            // Without a type name for the class, the lists stay as they were.
            if (string.IsNullOrEmpty(currentField))
                return;

            cmb_ItemList.Enabled = true;
            cmb_Flags.Enabled = true;

            FindObjectField(currentField);

            LoadObjectInformation(var);

            LoadFlagsDefinition();

            if (SaveAll != null)
                SaveAll();
        }

        private void SetObjectDefault()
        {
            cmb_ObjectClass.SelectedIndex = 0;
        }

        private void cmb_Operators_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Operators only matter when a following control is linked.
            if (next == null)
                return;

            int var = (int)cmb_Operators.SelectedValue;

            if (!m_Initializing)
            {
                // Operator 3 resets the following entry's class to "None" before it is hidden.
                if (var == 3)
                {
                    next.SetObjectDefault();
                }

                data[4] = var.ToString();
                SaveAll();
            }

            // 1 (Or) and 2 (And) add the following entry through addItem; 3 (none) removes it and
            // every entry after it.
            switch (var)
            {
                case 1://Or
                    addItem(next);
                    break;
                case 2://And
                    addItem(next);
                    break;
                case 3://none
                    next.SetNoneAndHide();
                    break;
                default:
                    break;
            }
        }

        private void cmb_ItemList_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (!m_Initializing)
            {
                // A cleared selection (-1) keeps the previous data[1] but still saves.
                if (cmb_ItemList.SelectedIndex != -1)
                    data[1] = ((DeviceData)cmb_ItemList.SelectedItem).index.ToString();

                SaveAll();
            }
        }

        private void cmb_Flags_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (!m_Initializing)
            {
                // A cleared selection (-1) keeps the previous data[2] but still saves.
                if (cmb_Flags.SelectedIndex != -1)
                    data[2] = ((int)cmb_Flags.SelectedItem).ToString();

                SaveAll();
            }
        }

        private void checkBox1_CheckedChanged(object sender, EventArgs e)
        {
            if (!m_Initializing)
            {
                // Stored as "1" or "0", the form GetOptionsString and InitializeAll read back.
                if (checkBox1.Checked)
                    data[3] = "1";
                else
                    data[3] = "0";

                SaveAll();
            }
        }

        void ClearValues()
        {
            // Same default entry as the constructor and the class handler use.
            data = new string[5] { "0", "0", "0", "0", "3" };

        }

        /// <summary>
        /// Pairs an item's one-based index with its display name; ToString returns the name so the
        /// combo box shows it.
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
    }
}
