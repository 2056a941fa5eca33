using System;
using System.Diagnostics;
using System.Xml;

namespace PanelDefinition
{
	/// <summary>
	/// The types of a definition file, read from its DeviceNamespace element: simple, complex,
	/// object group and device types, each kept in its own list and all of them in ObjectTypes.
	/// </summary>
	internal class CDeviceNamespace : IDeviceNamespace
	{
		public CDeviceNamespace()
		{
			m_ObjectTypes = new CObjectTypes();
			m_SimpleObjectTypes = new CSimpleTypes();
			m_ComplexObjectTypes = new CComplexTypes();
			m_ObjectGroupTypes = new CObjectGroupTypes();
			m_DeviceTypes = new CDeviceTypes();
		}

		#region Properties
		public string Name
		{
			get { return m_Name; }
		}

		public IObjectTypes ObjectTypes
		{
			get { return m_ObjectTypes; }
		}

		public ISimpleTypes SimpleObjectTypes
		{
			get { return m_SimpleObjectTypes; }
		}

		public IComplexTypes ComplexObjectTypes
		{
			get { return m_ComplexObjectTypes; }
		}

		public IObjectGroupTypes ObjectGroupTypes
		{
			get { return m_ObjectGroupTypes; }
		}

		public IDeviceTypes DeviceTypes
		{
			get { return m_DeviceTypes; }
		}
		#endregion

		#region XML
		/// <summary>
		/// The reader must be on the DeviceNamespace start element; on return it is on its end tag.
		/// Any child other than the four type lists throws.
		/// </summary>
		public void LoadXml(XmlTextReader xmlRdr)
		{
			string sElementName = xmlRdr.Name;
			if (xmlRdr.NodeType != XmlNodeType.Element || sElementName != "DeviceNamespace")
				throw new XmlNodeHandlerArgumentException("CDeviceNamespace.LoadXml", xmlRdr);

			m_Name = xmlRdr.GetAttribute("name");
			if (xmlRdr.IsEmptyElement)
				return;

			xmlRdr.Read(); xmlRdr.MoveToContent();
			while ((xmlRdr.NodeType != XmlNodeType.EndElement) || (xmlRdr.Name != sElementName))
			{
				switch (xmlRdr.Name)
				{
					case "SimpleObjectTypes":
						m_SimpleObjectTypes.LoadXml(xmlRdr);
						break;
					case "ComplexObjectTypes":
						m_ComplexObjectTypes.LoadXml(xmlRdr);
						break;
					case "ObjectGroupTypes":
						m_ObjectGroupTypes.LoadXml(xmlRdr);
						break;
					case "DeviceType":
						CDeviceType deviceType = new CDeviceType();
						deviceType.LoadXml(xmlRdr);
						m_DeviceTypes.Add(deviceType.TypeName, deviceType);
						break;
					default:
						throw new XmlNodeHandlerInvalidChildNodeException("CDeviceNamespace.LoadXml", xmlRdr);
				}
				xmlRdr.Read(); xmlRdr.MoveToContent();
			}
		}
		#endregion

		#region Resolution
		/// <summary>
		/// Gathers all types into ObjectTypes, then resolves the complex and device types pass by
		/// pass (a type can use another only once that one is resolved) until every type is
		/// resolved. Returns false when a pass makes no progress.
		/// </summary>
		public bool Resolve()
		{
			AddTypes(m_SimpleObjectTypes);
			AddTypes(m_ComplexObjectTypes);
			AddTypes(m_ObjectGroupTypes);
			AddTypes(m_DeviceTypes);

			int unresolved = int.MaxValue;
			while (true)
			{
				int count = 0;
				foreach (IObjectType type in m_ObjectTypes)
				{
					if (type.IsResolved)
						continue;
					if (type is CComplexType)
						((CComplexType)type).ResolveChildObjectDefinitions(m_ObjectTypes);
					if (!type.IsResolved)
						count++;
				}
				if (count == 0 || count >= unresolved)
				{
					if (count != 0)
						Trace.WriteLine(string.Format("[RESOLVE NAMESPACE] {0}: {1} types unresolved", m_Name, count));
					break;
				}
				unresolved = count;
			}

			foreach (CDeviceType deviceType in m_DeviceTypes)
			{
				deviceType.ResolveObjectGroups(m_ObjectTypes);
			}
			return m_ObjectTypes.IsResolved;
		}

		protected void AddTypes(CObjectTypes types)
		{
			foreach (IObjectType type in types)
			{
				if (!((IObjectTypes)m_ObjectTypes).Contains(type.TypeName))
					m_ObjectTypes.Add(type.TypeName, type);
			}
		}
		#endregion

		#region Data
		protected string m_Name;
		protected CObjectTypes m_ObjectTypes;
		protected CSimpleTypes m_SimpleObjectTypes;
		protected CComplexTypes m_ComplexObjectTypes;
		protected CObjectGroupTypes m_ObjectGroupTypes;
		protected CDeviceTypes m_DeviceTypes;
		#endregion
	}
}
