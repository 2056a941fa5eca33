/*
 * Wraps one parsed panel XML document. The constructor splits it into a CDeviceNamespace built
 * from /Panel/PanelNamespace and the raw /Panel/PanelDefinition node. The identity properties read
 * attributes from that node on every access rather than caching them. FullObjectID is the key
 * CDeviceDefinitions uses, so two files with the same baseID cannot both be added.
 */
using System;
using System.Xml;

namespace PanelDefinition2
{
    public class CDeviceDefinition
    {
        protected XmlDocument m_Panel = null;
        protected CDeviceNamespace m_PanelNamespace = null;
        protected XmlNode m_PanelDefinition = null;
        protected CResourceStrings m_Resx = null;

        /// <summary>
        /// The document needs /Panel/PanelNamespace with a PanelType child, because
        /// CDeviceNamespace parses both inside its constructor.
        /// </summary>
        public CDeviceDefinition(XmlDocument panel, CResourceStrings res)
        {
            // Save
            m_Panel = panel;
            m_Resx = res;

            // Create panel namespace
            m_PanelNamespace = new CDeviceNamespace(m_Panel.SelectSingleNode("/Panel/PanelNamespace"),
                res);
            m_PanelDefinition = m_Panel.SelectSingleNode("/Panel/PanelDefinition");

            // Add object definitions
            SupportedSubDevices = new CDeviceDefinitions();
        }

        public string FullObjectID
        {
            get { return BaseObjectID.ToString(); }
        }
        public string FullObjectName
        {
            get { return BaseObjectName; }
        }
        public int BaseObjectID
        {
            // Read from the baseID attribute with 0 as the fallback argument; FullObjectID and
            // ObjectID both derive from it, so baseID 120 yields the collection key "120".
            get { return XmlExtensions.GetAttributeInt(m_PanelDefinition, "baseID", 0); }
        }
        public string BaseObjectName
        {
            get { return XmlExtensions.GetAttribute(m_PanelDefinition, "objectName"); }
        }
        public int ObjectID
        {
            get { return BaseObjectID; }
        }
        public string ObjectName
        {
            get { return BaseObjectName; }
        }
        public string Name
        {
            get { return GetString("resName"); }
        }

        public override string ToString()
        {
            return Name;
        }

        public string FullName
        {
            get { return "[" + Name + "]"; }
        }

        public bool IsDevice
        {
            get { return true; }
        }

        #region --- Acccessors ---
        public CDeviceNamespace PanelNamespace
        {
            get { return m_PanelNamespace; }
        }
        public XmlNode PanelDefinition
        {
            get { return m_PanelDefinition; }
        }
        public CResourceStrings ResourceStrings
        {
            get { return m_Resx; }
        }
        public CDeviceDefinitions SupportedSubDevices { get; private set; }


        /// <summary>
        /// Each access builds a new CObjectDefinition by resolving the dotted key. Create returns
        /// null for keys with fewer than two parts or with names it cannot find.
        /// </summary>
        public CObjectDefinition this[string key]
        {
            get { return CObjectDefinition.Create(key, this); }
        }

        /// <summary>
        ///     Create an instance of this device type.
        /// </summary>
        public CDeviceInstance CreateObject()
        {
            DateTime start = DateTime.Now;
            CDeviceInstance dev = new CDeviceInstance(this);
            // Defaults are applied before the instance is returned, and the traced time covers
            // both construction and defaults.
            dev.SetDefaultValues(true);

            TimeSpan elapsed = DateTime.Now.Subtract(start);
            System.Diagnostics.Trace.WriteLine(string.Format("Time to Create Instance {0} : {1}", dev.FullObjectName, elapsed.ToString()));
            return dev;
        }
        #endregion

        protected string GetString(string attribute)
        {
            return m_Resx.GetString(m_PanelDefinition, ObjectName, attribute);
        }
    }
    //CDeviceDefinition
}
//PanelDefinition2
