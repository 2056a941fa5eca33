using System;
using System.Diagnostics;
using System.IO;
using System.Xml;
using EDSPanelsProxy;

namespace PanelDefinition
{
	/// <summary>
	/// Device definitions keyed by primary key (FullObjectID), read from plain XML definition
	/// files. A definition file holds a DeviceNamespace (the types) and one or more
	/// DeviceDefinition elements under a DeviceDefinitions root. Encrypted .exml files are not
	/// read.
	/// </summary>
	public class CDeviceDefinitions : CObjectDefinitions, IPanelDefinitions, ICloneable
	{
		public const string DefaultFilePattern = "CPD*.xml";

		#region Constructors
		public CDeviceDefinitions()
			: base()
		{
		}

		public CDeviceDefinitions(string sCultureCode)
			: base()
		{
			CultureCode = sCultureCode;
		}
		#endregion

		#region IDeviceDefinitions
		/// <summary>
		/// Attributes that devices must carry to be linked in as members of this set.
		/// </summary>
		public ICDDAttributes Attributes
		{
			get
			{
				if (m_Attributes == null)
					m_Attributes = new CDDAttributes();
				return m_Attributes;
			}
		}

		/// <summary>
		/// Loads the definition files of sDir (CPD*.xml) and gives how many devices were added.
		/// </summary>
		public int LoadFromDirectory(string sDir)
		{
			return LoadFromDirectory(DefaultFilePattern, sDir);
		}

		/// <summary>
		/// Loads the definition files of sDir whose names match the pattern key; a file that
		/// fails is traced and skipped. The string tables found there are registered as well.
		/// </summary>
		public int LoadFromDirectory(string key, string sDir)
		{
			DirectoryInfo dir = new DirectoryInfo(sDir);
			if (!dir.Exists)
				return 0;

			foreach (FileInfo resFile in dir.GetFiles("*Strings.resources"))
			{
				EdsPanelsProxy.Instance.ResxDictionary[resFile.Name] = resFile.FullName;
			}

			int loaded = 0;
			foreach (FileInfo file in dir.GetFiles(key))
			{
				if (!file.Extension.Equals(".xml", StringComparison.OrdinalIgnoreCase))
					continue;
				IDeviceDefinition def;
				try
				{
					if (LoadFromFile(file.FullName, out def))
						loaded++;
				}
				catch (Exception e)
				{
					Trace.WriteLine(string.Format("[LOAD] {0} ****** FAILED ****** {1}", file.FullName, e.Message));
				}
			}
			return loaded;
		}

		/// <summary>
		/// Reads one definition file; iDeviceDef is the first device of the file. A file whose root
		/// is not DeviceDefinitions (e.g. a new-model definition) gives false.
		/// </summary>
		public bool LoadFromFile(string fileName, out IDeviceDefinition iDeviceDef)
		{
			iDeviceDef = null;
			CDeviceNamespace nameSpace = null;
			using (XmlTextReader xmlRdr = new XmlTextReader(fileName))
			{
				xmlRdr.WhitespaceHandling = WhitespaceHandling.None;
				xmlRdr.MoveToContent();
				if (xmlRdr.Name != "DeviceDefinitions")
					return false;

				xmlRdr.Read(); xmlRdr.MoveToContent();
				while (!xmlRdr.EOF && !(xmlRdr.NodeType == XmlNodeType.EndElement && xmlRdr.Name == "DeviceDefinitions"))
				{
					switch (xmlRdr.Name)
					{
						case "DeviceNamespace":
							nameSpace = new CDeviceNamespace();
							nameSpace.LoadXml(xmlRdr);
							nameSpace.Resolve();
							break;
						case "DeviceDefinition":
							if (nameSpace == null)
								throw new XmlNodeHandlerInvalidChildNodeException("CDeviceDefinitions.LoadFromFile", xmlRdr);
							CDeviceDefinition deviceDef = new CDeviceDefinition();
							deviceDef.LoadXml(xmlRdr);
							((CDeviceStringResources)deviceDef.StringResources).BasePath = Path.GetDirectoryName(fileName);
							if (!deviceDef.ResolveWithNamespace(nameSpace))
								throw new CTraceException(string.Format("Device {0} in {1} is not resolved", deviceDef.ObjectName, fileName));
							deviceDef.CultureCode = CultureCode;
							Add(deviceDef.Keys.PrimaryKey, deviceDef);
							if (iDeviceDef == null)
								iDeviceDef = deviceDef;
							break;
						default:
							throw new XmlNodeHandlerInvalidChildNodeException("CDeviceDefinitions.LoadFromFile", xmlRdr);
					}
					xmlRdr.Read(); xmlRdr.MoveToContent();
				}
			}
			return iDeviceDef != null;
		}

		public bool LoadFromFile(string fileName, out IPanelDefinition iPanelDef)
		{
			IDeviceDefinition iDeviceDef;
			bool loaded = LoadFromFile(fileName, out iDeviceDef);
			iPanelDef = iDeviceDef as IPanelDefinition;
			return loaded && iPanelDef != null;
		}
		#endregion

		#region ICloneable
		/// <summary>
		/// A new set with a copy of the attributes and the same definitions.
		/// </summary>
		object ICloneable.Clone()
		{
			CDeviceDefinitions clone = new CDeviceDefinitions(CultureCode);
			if (m_Attributes != null)
				clone.m_Attributes = (CDDAttributes)m_Attributes.Clone();
			foreach (IObjectDefinition def in this)
			{
				clone.Add(def.Keys.PrimaryKey, def);
			}
			return clone;
		}
		#endregion

		protected CDDAttributes m_Attributes;
	}
}
