/*
 * A device-type collection that adds nothing to CObjectTypes except the IDeviceTypes interface.
 */
namespace PanelDefinition {
	internal class CDeviceTypes: CObjectTypes, IDeviceTypes
	{

		public CDeviceTypes() : base() { }

	}
}
