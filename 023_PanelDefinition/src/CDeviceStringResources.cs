using System;
using System.IO;
using EDSPanelsProxy;

namespace PanelDefinition
{
	/// <summary>
	/// The string resources of a device definition. Load replaces the default texts of the
	/// definition file with those of the device's string table ("&lt;ObjectName&gt;Strings.resources"),
	/// when one is registered; without a table the defaults stand.
	/// </summary>
	internal class CDeviceStringResources : CStringResources, IStringResourcesLocation
	{
		public CDeviceStringResources(CDeviceDefinition device)
		{
			m_Device = device;
		}

		public string BasePath
		{
			get { return m_BasePath; }
			set { m_BasePath = value; }
		}

		public string ObjectName
		{
			get { return m_Device.BaseObjectName; }
		}

		public override bool Load()
		{
			string resourceName = ObjectName + "Strings.resources";
			if (!EdsPanelsProxy.Instance.ResxDictionary.ContainsKey(resourceName))
				return true;

			StringResourceLoader loader = new StringResourceLoader(BasePath ?? string.Empty, CultureCode);
			loader.DeviceName = ObjectName;
			foreach (CStringResource resString in this)
			{
				if (resString.IsLocalizable)
				{
					string text = loader.LoadString(resString.Key);
					if (text != null)
						resString.Value = text;
				}
			}
			return true;
		}

		protected CDeviceDefinition m_Device;
		protected string m_BasePath;
	}
}
