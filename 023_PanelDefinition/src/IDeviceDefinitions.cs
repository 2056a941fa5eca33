using System.Xml.Serialization;

namespace PanelDefinition
{
	/// <summary>
	/// Defines a compilation of Devices
	/// </summary>
	public interface IDeviceDefinitions : IObjectDefinitions
	{
		// 
		// Clear the contents of the instance
		//
		void Clear();

		// 
		// Loads devices from the specified sDir directory
		//
		int LoadFromDirectory(string key, string sDir);

		//
		// Loads devices from the definition files of the sDir directory
		//
		int LoadFromDirectory(string sDir);

		// 
		// Loads Device Schema from the specified filename
		//
		bool LoadFromFile(string fileName, out IDeviceDefinition iDeviceDef);

		//
		// Attributes relevant to Device Definitions 
		//
		ICDDAttributes Attributes { get; }
	}
}
