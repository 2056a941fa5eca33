using System;
using System.Collections;
using System.Xml;

namespace PanelDefinition
{
	/// <summary>
	/// One DeviceProperty element of a CDevice: the string ID of a property and its value.
	/// </summary>
	public class CDeviceProperty
	{
		public string StringID
		{
			get { return m_StringID; }
		}

		public string Value
		{
			get { return m_Value; }
		}

		/// <summary>
		/// Reads the stringID and value attributes; the reader stays on the element.
		/// </summary>
		public virtual void LoadXml(XmlTextReader xmlRdr)
		{
			m_StringID = xmlRdr.GetAttribute("stringID");
			m_Value = xmlRdr.GetAttribute("value");
		}

		private string m_StringID;
		private string m_Value;
	}

	/// <summary>
	/// The properties of a CDevice, in the order read.
	/// </summary>
	public class CDeviceProperties : CollectionBase
	{
		public CDeviceProperty this[int index]
		{
			get { return (CDeviceProperty)List[index]; }
		}

		public int Add(CDeviceProperty property)
		{
			return List.Add(property);
		}
	}
}
