/*
 * Collection of device data maps that uses each map's ID as its lookup key.
 */
using CommonTools.Collections;

namespace BridaFen.Enterprise.Downloader.DeviceData
{
    public class CDeviceDataMaps : DictionaryList<string, IDeviceDataMap>, IDeviceDataMaps
    {
        protected override string GetKeyForItem(IDeviceDataMap item)
        {
            return item.ID;
        }
    }
}
