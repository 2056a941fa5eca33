using System;
using System.Xml;

namespace PanelDefinition2
{
    /// <summary>
    /// A live instance of a device definition. Children are built from the panel type's
    /// ObjectDefinition nodes.
    /// </summary>
    public class CDeviceInstance : CObjectInstance
    {
        protected CDeviceDefinition m_Panel;
        protected CObjectGroups m_ObjectGroups;
        protected TypeMaker m_TypeMaker;

        /// <summary>
        /// Passing null as the parent marks this instance as the root of the tree.
        /// </summary>
        internal CDeviceInstance(CDeviceDefinition device)
            : base(device.PanelNamespace, device.PanelDefinition, null)
        {
            // Save the objects associated with this device.
            m_Panel = device;

            // Allocate objects
            foreach (XmlNode xmlObject in device.PanelNamespace.PanelType.SelectNodes("ObjectDefinition"))
            {
                Children.Add(new CObjectInstance(device.PanelNamespace, xmlObject, this));
            }

            // Allocate the object groups
            m_ObjectGroups = new CObjectGroups();
            // Groups are created once, here. Each group resolves its member names lazily.
            foreach (XmlNode objectGroup in device.PanelNamespace.PanelType.SelectNodes("ObjectDefinitionGroups/ObjectDefinition"))
                m_ObjectGroups.Add(new CObjectGroup(this, device, objectGroup));

            // Collection of device objects that are mounted as sub-devices.
            // This is allocated now, but not populated until a panel in the
            // UI tree attempts to load the device.
            SubDevices = new CDeviceInstances();
            CriticalObjects = new CObjectInstances();
        }
        public void ReleasePanelDetails2()
        {
             
        }
        public override bool IsDevice
        {
            get { return true; }
        }

        /// <summary>
        /// Lookup order is simple descendants, then complex descendants, then direct children. The
        /// first match wins.
        /// </summary>
        public CObjectInstance this[string key]
        {
            get
            {
                if (SimpleDescendents.Contains(key))
                    return SimpleDescendents[key];
                else
                    if (ComplexDescendents.Contains(key))
                        return ComplexDescendents[key];
                    else
                        return Children[key];
            }
        }

        /// <summary>
        /// Get a type maker for this device.
        /// </summary>
        public TypeMaker TypeMaker
        {
            // Created on first use and then reused. This is not thread-safe.
            get
            {
                if (m_TypeMaker == null)
                    m_TypeMaker = new TypeMaker(this);
                return m_TypeMaker;
            }
        }

        #region --- Accessors ---
        public CDeviceDefinition DeviceDefinition
        {
            get { return m_Panel; }
        }
        public CObjectGroups ObjectGroups
        {
            get { return m_ObjectGroups; }
        }
        public CDeviceInstances SubDevices
        {
            get;
            set;
        }
        public CObjectInstances CriticalObjects
        {
            get;
            private set;
        }
        #endregion
    }
    //CDeviceInstance
}
//PanelDefinition2
