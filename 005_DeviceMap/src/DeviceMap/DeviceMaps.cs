/*
 * Stores device maps keyed by their PanelID. The string indexer returns null for an unknown key
 * instead of throwing.
 */
using System.Collections.ObjectModel;

namespace DeviceMap
{
    public class DeviceMaps : KeyedCollection<string, DeviceMap>
    {
        protected override string GetKeyForItem(DeviceMap item)
        {
            return item.PanelID;
        }

        public DeviceMap this[string key]
        {
            get
            {
                if (Contains(key))
                {
                    return base[key];
                }
                return null;
            }
        }
    }
}
