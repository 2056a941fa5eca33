//PanelDefinition2
using System;
using System.Text;
using System.Xml;

namespace PanelDefinition2
{
    /// <summary>
    /// A live object of a device instance, built from an ObjectDefinition node of the panel
    /// namespace. A simple object holds a value with its saved and uploaded copies; a complex
    /// object holds the objects of its complex type; an array (isArray="true") holds minElements
    /// elements of its type, named Base(0), Base(1), ...
    /// </summary>
    public class CObjectInstance
    {
        #region --- Events ---
        public delegate void ValueChangedEventHandler(object sender, ValueChangedEventArgs e);

        public class ValueChangedEventArgs : EventArgs
        {
            public ValueChangedEventArgs(CObjectInstance obj)
            {
                ChangedObject = obj;
            }
            public CObjectInstance ChangedObject { get; private set; }
        }

        /// <summary>
        /// Raised after every assignment of Value, even when the value does not change.
        /// </summary>
        public event ValueChangedEventHandler ValueChangedEvent;

        protected void OnValueChanged()
        {
            if (ValueChangedEvent != null)
                ValueChangedEvent(this, new ValueChangedEventArgs(this));
        }
        #endregion

        #region --- Members ---
        protected CDeviceNamespace m_Namespace;
        protected XmlNode m_Node;
        protected CObjectInstance m_Parent;
        protected int m_Index = -1;
        protected bool m_IsArray;
        protected CSimpleObjectType m_SimpleType;
        protected CComplexObjectType m_ComplexType;
        protected CObjectSecurity m_Security = new CObjectSecurity();
        protected CObjectInstances m_Children = new CObjectInstances();
        protected CObjectInstances m_Descendents;
        protected CObjectInstances m_SimpleDescendents;
        protected CObjectInstances m_ComplexDescendents;
        protected CObjectInstances m_DynamicChildren = new CObjectInstances();
        protected CObjectInstance m_ElementDescription;
        protected object m_Value;
        protected object m_SavedValue;
        protected object m_UploadedValue;
        #endregion

        #region --- Constructors ---
        /// <summary>
        /// A node whose objectTypeName names neither a simple nor a complex type (the device's own
        /// PanelDefinition node) gets no children here.
        /// </summary>
        internal CObjectInstance(CDeviceNamespace ns, XmlNode node, CObjectInstance parent)
            : this(ns, node, parent, -1)
        {
        }

        protected CObjectInstance(CDeviceNamespace ns, XmlNode node, CObjectInstance parent, int index)
        {
            m_Namespace = ns;
            m_Node = node;
            m_Parent = parent;
            m_Index = index;
            m_IsArray = index < 0 && node.GetAttributeBool("isArray");

            string typeName = node.GetAttribute("objectTypeName");
            if (ns.SimpleObjectTypes.ContainsKey(typeName))
                m_SimpleType = ns.SimpleObjectTypes[typeName];
            else if (ns.ComplexObjectTypes.ContainsKey(typeName))
                m_ComplexType = ns.ComplexObjectTypes[typeName];

            LoadSecurity();

            if (m_IsArray)
            {
                int count = node.GetAttributeInt("minElements", 0);
                for (int i = 0; i < count; ++i)
                    m_Children.Add(new CObjectInstance(ns, node, this, i));
            }
            else if (m_ComplexType != null)
            {
                foreach (XmlNode child in m_ComplexType.ObjectDefinitions.Values)
                    m_Children.Add(new CObjectInstance(ns, child, this));
            }
        }

        /// <summary>
        /// isReadOnly, isViewable, isUploadable, isDownloadable and isComponent set the scopes;
        /// componentElements on an array makes its elements component members (not the array).
        /// </summary>
        protected void LoadSecurity()
        {
            if (m_Node.GetAttributeBool("isReadOnly"))
                m_Security.Editable = COMPONENT_SCOPE.NONE;
            if (!m_Node.GetAttributeBool("isViewable", true))
                m_Security.Viewable = COMPONENT_SCOPE.NONE;
            if (!m_Node.GetAttributeBool("isUploadable", true))
                m_Security.Uploadable = COMPONENT_SCOPE.NONE;
            if (!m_Node.GetAttributeBool("isDownloadable", true))
                m_Security.Downloadable = COMPONENT_SCOPE.NONE;
            if (m_Node.GetAttributeBool("isComponent") || (IsArrayElement && m_Node.GetAttributeBool("componentElements")))
                m_Security.Componential = COMPONENT_SCOPE.FULL;
        }
        #endregion

        #region --- Identity ---
        public int BaseObjectID
        {
            get { return m_Node.GetAttributeInt("baseID", 0); }
        }
        public string BaseObjectName
        {
            get { return m_Node.GetAttribute("objectName"); }
        }
        /// <summary>
        /// "(i)" for an array element, "()" for an array, nothing otherwise.
        /// </summary>
        protected string IndexPath
        {
            get
            {
                if (IsArrayElement)
                    return "(" + m_Index + ")";
                return m_IsArray ? "()" : "";
            }
        }
        public string ObjectID
        {
            get { return BaseObjectID + IndexPath; }
        }
        public string ObjectName
        {
            get { return BaseObjectName + IndexPath; }
        }
        /// <summary>
        /// The path of the object the name hangs under: an element hangs under its array's parent.
        /// </summary>
        protected CObjectInstance PathParent
        {
            get { return IsArrayElement ? m_Parent.m_Parent : m_Parent; }
        }
        public string FullObjectID
        {
            get { return PathParent == null ? ObjectID : PathParent.FullObjectID + "." + ObjectID; }
        }
        public string FullObjectName
        {
            get { return PathParent == null ? ObjectName : PathParent.FullObjectName + "." + ObjectName; }
        }
        /// <summary>
        /// The display name comes from the resources under "Object_ParentType", else from resName;
        /// an element adds its one-based index.
        /// </summary>
        public string Name
        {
            get
            {
                string name = m_Namespace.ResourceStrings.GetString(ResourceKey, "resName", m_Node.GetAttribute("resName"));
                return IsArrayElement ? name + " " + (m_Index + 1) : name;
            }
        }
        public string Description
        {
            get { return m_Namespace.ResourceStrings.GetString(ResourceKey, "resDescription", m_Node.GetAttribute("resDescription")); }
        }
        protected string ResourceKey
        {
            get { return string.Format("{0}_{1}", BaseObjectName, PathParent == null ? "" : PathParent.TypeName); }
        }
        public string FullName
        {
            get
            {
                StringBuilder sb = new StringBuilder();
                for (CObjectInstance obj = this; obj != null; obj = obj.PathParent)
                    sb.Insert(0, "[" + obj.Name + "]");
                return sb.ToString();
            }
        }
        public override string ToString()
        {
            return Name;
        }
        #endregion

        #region --- Type ---
        public string TypeName
        {
            get
            {
                string typeName = m_Node.GetAttribute("objectTypeName");
                if (string.IsNullOrEmpty(typeName) && IsDevice && m_Namespace.PanelType != null)
                    typeName = m_Namespace.PanelType.GetAttribute("typeName");
                return typeName;
            }
        }
        public string DataType
        {
            get
            {
                if (m_IsArray) return "array";
                return m_SimpleType != null ? m_SimpleType.DataType : "complex";
            }
        }
        public CRestriction Restriction
        {
            get { return (m_SimpleType != null && !m_IsArray) ? m_SimpleType.Restriction : null; }
        }
        public string Format
        {
            get { return m_Node.GetAttribute("format"); }
        }
        public string CustomEditorID
        {
            get { return m_Node.GetAttribute("customEditorID"); }
        }
        public string ExpandChildren
        {
            get { return m_Node.GetAttribute("expandChildren"); }
        }
        public bool IsArray
        {
            get { return m_IsArray; }
        }
        public bool IsArrayElement
        {
            get { return m_Index >= 0; }
        }
        public bool IsSimple
        {
            get { return m_SimpleType != null && !m_IsArray; }
        }
        public bool IsComplex
        {
            get { return !IsSimple && !m_IsArray; }
        }
        public virtual bool IsDevice
        {
            get { return false; }
        }
        public int ObjectCount
        {
            get { return m_IsArray ? m_Children.Count : 1; }
        }
        /// <summary>
        /// For an array, an element that describes the elements (the first one, or a detached one
        /// when the array is empty); null otherwise.
        /// </summary>
        public CObjectInstance ElementDescription
        {
            get
            {
                if (!m_IsArray) return null;
                if (m_Children.Count > 0) return m_Children[0];
                if (m_ElementDescription == null)
                    m_ElementDescription = new CObjectInstance(m_Namespace, m_Node, this, 0);
                return m_ElementDescription;
            }
        }
        #endregion

        #region --- Tree ---
        public CObjectInstance Parent
        {
            get { return m_Parent; }
        }
        public CObjectInstance Root
        {
            get { return m_Parent == null ? this : m_Parent.Root; }
        }
        public CDeviceInstance Device
        {
            get
            {
                if (IsDevice) return (CDeviceInstance)this;
                return m_Parent == null ? null : m_Parent.Device;
            }
        }
        public TypeMaker TypeMaker
        {
            get { return Device.TypeMaker; }
        }
        public CObjectInstances Children
        {
            get { return m_Children; }
        }
        /// <summary>
        /// Dynamic objects are not made from these definitions; the list stays empty.
        /// </summary>
        public CObjectInstances DynamicChildren
        {
            get { return m_DynamicChildren; }
        }
        /// <summary>
        /// Every object below this one, built once on first use (the tree does not change).
        /// </summary>
        public CObjectInstances Descendents
        {
            get
            {
                if (m_Descendents == null)
                {
                    CObjectInstances all = new CObjectInstances();
                    CObjectInstances simple = new CObjectInstances();
                    CObjectInstances complex = new CObjectInstances();
                    AddDescendents(all, simple, complex);
                    m_SimpleDescendents = simple;
                    m_ComplexDescendents = complex;
                    m_Descendents = all;
                }
                return m_Descendents;
            }
        }
        public CObjectInstances SimpleDescendents
        {
            get
            {
                if (m_Descendents == null) { CObjectInstances d = Descendents; }
                return m_SimpleDescendents;
            }
        }
        public CObjectInstances ComplexDescendents
        {
            get
            {
                if (m_Descendents == null) { CObjectInstances d = Descendents; }
                return m_ComplexDescendents;
            }
        }
        protected void AddDescendents(CObjectInstances all, CObjectInstances simple, CObjectInstances complex)
        {
            foreach (CObjectInstance child in m_Children)
            {
                all.Add(child);
                if (child.IsSimple)
                    simple.Add(child);
                else if (child.IsComplex)
                    complex.Add(child);
                child.AddDescendents(all, simple, complex);
            }
        }
        #endregion

        #region --- Security ---
        public CObjectSecurity Security
        {
            get { return m_Security; }
        }
        public bool IsComponentMember
        {
            get { return Security.Componential == COMPONENT_SCOPE.FULL; }
        }
        public bool IsComponent
        {
            get { return IsComponentMember && ReferenceEquals(this, ComponentRoot); }
        }
        /// <summary>
        /// The outermost component member of an unbroken chain of members; null outside components.
        /// </summary>
        public CObjectInstance ComponentRoot
        {
            get
            {
                if (!IsComponentMember) return null;
                if (m_Parent != null && m_Parent.IsComponentMember)
                    return m_Parent.ComponentRoot;
                return this;
            }
        }
        #endregion

        #region --- Values ---
        public object Value
        {
            get { return m_Value; }
            set
            {
                m_Value = Cast(value);
                OnValueChanged();
            }
        }
        /// <summary>
        /// Setting the saved value sets Value too, so the object is clean afterwards.
        /// </summary>
        public object SavedValue
        {
            get { return m_SavedValue; }
            set
            {
                m_SavedValue = Cast(value);
                Value = m_SavedValue;
            }
        }
        /// <summary>
        /// The value last read from the panel; null until one is read.
        /// </summary>
        public object UploadedValue
        {
            get { return m_UploadedValue; }
            set { m_UploadedValue = Cast(value); }
        }
        public string StringValue
        {
            get { return ToText(Value); }
            set { Value = CSimpleDataType.Parse(value, this); }
        }
        public string StringSavedValue
        {
            get { return ToText(SavedValue); }
        }
        public string StringUploadedValue
        {
            get { return ToText(UploadedValue); }
        }
        /// <summary>
        /// A hex number range gives upper-case hex text, e.g. 255 gives "FF".
        /// </summary>
        protected string ToText(object val)
        {
            if (val == null) return null;
            CRestrictionNumRange range = Restriction as CRestrictionNumRange;
            if (range != null && range.Hex)
                return Convert.ToInt32(val).ToString("X");
            return val.ToString();
        }
        protected object Cast(object val)
        {
            return IsSimple ? CSimpleDataType.CastValue(val, DataType) : val;
        }

        /// <summary>
        /// A simple object checks the value against its restriction (or its data type); other
        /// objects accept any value.
        /// </summary>
        public bool Validate(object val)
        {
            if (!IsSimple) return true;
            if (Restriction != null) return Restriction.Validate(val);
            return CSimpleDataType.Validate(val, DataType);
        }

        /// <summary>
        /// Dirty when the value differs from the saved value, or any child is dirty.
        /// </summary>
        public bool IsDirty
        {
            get
            {
                if (IsSimple && !object.Equals(m_Value, m_SavedValue))
                    return true;
                return m_Children.IsDirty;
            }
        }
        public void Clean()
        {
            if (IsSimple)
                m_SavedValue = m_Value;
            m_Children.Clean();
        }
        /// <summary>
        /// Restores the default values of the whole tree.
        /// </summary>
        public void Reset()
        {
            SetDefaultValues(true);
        }
        /// <summary>
        /// A simple object takes its restriction's default (or its data type's) as both value and
        /// saved value; other objects pass it on to their children when bSetSubValues is true.
        /// </summary>
        internal void SetDefaultValues(bool bSetSubValues)
        {
            if (IsSimple)
            {
                SavedValue = (Restriction != null) ? Restriction.DefaultValue : CSimpleDataType.GetDefaultValue(DataType);
            }
            else if (bSetSubValues)
            {
                foreach (CObjectInstance child in m_Children)
                    child.SetDefaultValues(true);
            }
        }
        #endregion
    }
    //CObjectInstance
}
