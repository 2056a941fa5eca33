/*
 * Adds loading of one panel definition from a file, reporting success.
 */
namespace PanelDefinition;

public interface IPanelDefinitions : IDeviceDefinitions
{
	bool LoadFromFile(string fileName, out IPanelDefinition iPanelDef);
}
