/*
 * Reads a device element into a type name, a type id and a list of device properties.
 * LoadXmlDevice steps through the element's nodes until the matching end element. It takes
 * TypeName and TypeID from a "Device" node and hands each "DeviceProperty" node to a new
 * CDeviceProperty; any other node name throws.
 */
using System;
using System.Xml;

namespace PanelDefinition
{
	public class CDevice
	{
		public String TypeName
		{
			get{return this.m_TypeName;}
			set{this.m_TypeName = value;}
		}

		public String TypeID
		{
			get{return this.m_TypeID;}
			set{this.m_TypeID = value;}
		}
		public CDeviceProperties Properties
		{
			get
			{
				// Created on first access, so Properties never returns null.
				if (this.m_Properties==null)
				{
					m_Properties = new CDeviceProperties();
				}
				return this.m_Properties;
			}
		}

        #region XML SECTION

        public virtual void LoadXml(XmlTextReader xmlRdr)
        {
            LoadXmlDevice(xmlRdr);
        }

        protected virtual void LoadXmlDevice(XmlTextReader xmlRdr)
        {
            string sElementName = xmlRdr.Name;

            // Move to content
            xmlRdr.Read(); xmlRdr.MoveToContent();

            // When the reader starts before any node, its name is empty, and the first content
            // node then names the end element to stop at. A document whose root is Device is
            // therefore read until Device's closing tag.
            if (sElementName == "")
            {
                sElementName = xmlRdr.Name;
            }

            // Loop until we get to the end of this element.
			while ( ( xmlRdr.NodeType != XmlNodeType.EndElement ) || ( xmlRdr.Name != sElementName ) )
			{
				switch (xmlRdr.Name)
				{
					case "Device":
						LoadXmlAttributes(xmlRdr);
						break;
					case "DeviceProperty":
                        LoadXmlDeviceProperty(xmlRdr);
						break;
					default:
						throw new XmlNodeHandlerInvalidChildNodeException("LoadXmlDevice", xmlRdr);
				}
				xmlRdr.Read(); xmlRdr.MoveToContent();
			}
        }

        protected void LoadXmlAttributes(XmlTextReader xmlRdr)
        {
            String sName;

            sName = xmlRdr.GetAttribute("TypeName");
            this.m_TypeName = sName;

            sName = xmlRdr.GetAttribute("TypeID");
            this.m_TypeID = sName;
        }

        protected void LoadXmlDeviceProperty(XmlTextReader xmlRdr)
        {
            CDeviceProperty deviceProperty = new CDeviceProperty();
            deviceProperty.LoadXml(xmlRdr);
            // Properties that have no StringID after loading are dropped.
            if(deviceProperty.StringID!=null)
                this.Properties.Add(deviceProperty);
        }

        #endregion
        private CDeviceProperties m_Properties;
		private string m_TypeID;
        private string m_TypeName;

	}
}
