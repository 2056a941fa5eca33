/*
 * Wraps one object group of a device instance. The group's own node supplies its ID and name,
 * while its group type, looked up by objectTypeName, lists the member object names. Members
 * resolves those names to instances through the device instance indexer.
 */
using System.Collections.Generic;
using System.Xml;

namespace PanelDefinition2
{
    public class CObjectGroup
    {
        protected CDeviceInstance m_DevInstance;
        protected CDeviceDefinition m_DeviceDef;
        protected XmlNode m_ObjectGroup;
        protected XmlNode m_ObjectGroupType;
        protected List<string> m_ObjectNames;

        public CObjectGroup(CDeviceInstance parent,
            CDeviceDefinition deviceDef, XmlNode node)
        {
            // Set up and link the parent and node.
            m_DevInstance = parent;
            m_DeviceDef = deviceDef;
            m_ObjectGroup = node;
            // The dictionary indexer throws KeyNotFoundException if the group names a type the
            // namespace does not declare.
            m_ObjectGroupType = m_DeviceDef.PanelNamespace.ObjectGroupTypes[m_ObjectGroup.GetAttribute("objectTypeName")];
        }

        public virtual int ObjectID
        {
            get
            {
                return m_ObjectGroup.GetAttributeInt("baseID", 0);
            }
        }
        public virtual string ObjectName
        {
            get
            {
                return m_ObjectGroup.GetAttribute("objectName");
            }
        }
        public virtual string Name
        {
            get
            {
                return m_DeviceDef.PanelNamespace.ResourceStrings.GetString(m_ObjectGroup, ObjectName, "resName");
            }
        }
        public virtual string Description
        {
            // Returned as the raw attribute, unlike Name, which goes through the resource strings.
            get { return m_ObjectGroup.GetAttribute("resDescription"); }
        }
        public virtual string GroupType
        {
            get
            {
                return m_ObjectGroupType.GetAttribute("groupType");
            }
        }
        public virtual string HelpID
        {
            // Device object name Mixer and group name Inputs give Mixer.Inputs.
            get { return m_DevInstance.ObjectName + "." + ObjectName; }
        }

        public CObjectInstances Members
        {
            get
            {
                // A new collection is built on each access, so changes made to it do not persist.
                CObjectInstances col = new CObjectInstances();
                foreach (string name in Objects)
                {
                    col.Add(m_DevInstance[name]);
                }
                return col;
            }
        }
        private List<string> Objects
        {
            get
            {
                // The name list is built once under a lock and then reused. The names come from
                // the group type, so groups sharing a type share the same member names.
                lock (this)
                {
                    if (m_ObjectNames == null)
                    {
                        m_ObjectNames = new List<string>();
                        foreach (XmlNode node in m_ObjectGroupType.SelectNodes("ObjectDefinitionRef"))
                            m_ObjectNames.Add(node.GetAttribute("objectName"));

                    }
                }
                return m_ObjectNames;
            }
        }
    }
}
