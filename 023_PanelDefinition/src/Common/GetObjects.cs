namespace PanelDefinition.Common.GetObjects
{
	/// <summary>
	/// Finds object instances of a device by key (FullObjectID or FullObjectName).
	/// </summary>
	public static class ObjectFinder
	{
		/// <summary>
		/// Returns null when the device holds no object under the key.
		/// </summary>
		public static IObjectInstance Find(IDeviceInstance device, string key)
		{
			if (device == null || key == null || !device.Contains(key))
				return null;
			return device[key];
		}
	}
}
