/*
 * Keyed collection of device data properties indexed by ID, the definition's FullID. Its string
 * indexer falls back to a linear search by Name and returns null instead of throwing when nothing
 * matches.
 */
using System;
using System.Collections.ObjectModel;

namespace BridaFen.Enterprise.Downloader.DeviceData
{
    public class CDeviceDataProperties : KeyedCollection<string, IDeviceDataProperty>
    {
        protected override string GetKeyForItem(IDeviceDataProperty item)
        {
            return item.ID;
        }

        public new IDeviceDataProperty this[string key]
        {
            get
            {
                if (this.Contains(key))
                {
                    return base[key];
                }
                else
                {
                    return FindByName(key);
                }
            }
        }

        public IDeviceDataProperty FindByName(string name)
        {
            for (int i = 0; i < this.Count; i++)
            {
                // The first match in insertion order wins, since names are not required to be
                // unique.
                if (this[i].Name == name)
                {
                    return this[i];
                }
            }
            return null;
        }
    }
}
