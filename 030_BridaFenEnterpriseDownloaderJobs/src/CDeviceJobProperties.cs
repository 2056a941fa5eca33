/*
 * Stores job property sets keyed by each item's DeviceID, so every device has at most one entry.
 * Looking up an unknown device by string returns null instead of throwing.
 */
using System.Collections.ObjectModel;
  
namespace BridaFen.Enterprise.Downloader.Jobs
{
    public class CDeviceJobProperties : KeyedCollection<string, IJobProperties>
    {
        protected override string GetKeyForItem(IJobProperties item) 
        {
            return item.DeviceID;
        }

        public IJobProperties this[string key]
        {
            get
            {
                if (this.Contains(key))
                {
                    return base[key];
                }
                else
                    return null;
            }
        }
    }
}
