/*
 * Narrows the object-instance collection's indexers and membership lookups to device instances.
 */
namespace PanelDefinition
{
	public interface IDeviceInstances : IObjectInstances
	{
		IDeviceInstance this[int index] { get; }

		IDeviceInstance this[string key] { get; }

		bool Contains(IDeviceInstance value);

		int IndexOf(IDeviceInstance value);
	}
}
