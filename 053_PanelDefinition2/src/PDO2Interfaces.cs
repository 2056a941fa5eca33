/*
 * Declares an empty internal class with only a parameterless constructor.
 */
namespace PanelDefinition2
{
	internal class PDO2Interfaces
	{
		public PDO2Interfaces()
		{
		}
	}
}
