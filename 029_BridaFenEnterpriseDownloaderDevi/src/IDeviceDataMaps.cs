using CommonTools.Collections;

namespace BridaFen.Enterprise.Downloader.DeviceData
{
    /// <summary>
    /// The device data maps of a job, in order and by map ID, as CDeviceDataMaps holds them.
    /// </summary>
    public interface IDeviceDataMaps : IDictionaryList<string, IDeviceDataMap>
    {
    }
}
