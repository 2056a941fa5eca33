using System.Collections.Generic;
using System.Collections.ObjectModel;
using CommonTools;

namespace DeviceMap
{
    /// <summary>
    /// The properties of one device map. A key is a full ID, a full name or the name of one of
    /// the map's aliases; lookups give null for an unknown key.
    /// </summary>
    public class DeviceMapProperties : Collection<DeviceMapProperty>
    {
        private DeviceMap m_DeviceMap;
        private Dictionary<string, List<DeviceMapProperty>> m_ByID = new Dictionary<string, List<DeviceMapProperty>>();
        private Dictionary<string, List<DeviceMapProperty>> m_ByName = new Dictionary<string, List<DeviceMapProperty>>();

        public DeviceMapProperties(DeviceMap deviceMap)
        {
            m_DeviceMap = deviceMap;
        }

        public DeviceMapProperty this[string key]
        {
            get
            {
                List<DeviceMapProperty> found = Find(key);
                return (found != null) ? found[0] : null;
            }
        }

        public bool Contains(string key)
        {
            return (Find(key) != null);
        }

        public DeviceMapProperty FindByName(string name)
        {
            List<DeviceMapProperty> found;
            return m_ByName.TryGetValue(name, out found) ? found[0] : null;
        }

        /// <summary>
        /// Gives the first property for the key whose MinVersion/MaxVersion take in the revision;
        /// with no revision, the first property for the key.
        /// </summary>
        public DeviceMapProperty FindByVersion(string key, string revision)
        {
            List<DeviceMapProperty> found = Find(key);
            if (found != null)
            {
                foreach (DeviceMapProperty property in found)
                {
                    if (string.IsNullOrEmpty(revision)
                        || VersionHelper.IsCompatibleVersion(revision, null, property.MinVersion, property.MaxVersion))
                    {
                        return property;
                    }
                }
            }
            return null;
        }

        protected override void InsertItem(int index, DeviceMapProperty item)
        {
            base.InsertItem(index, item);
            AddKey(m_ByID, item.FullID, item);
            AddKey(m_ByName, item.FullName, item);
        }

        private static void AddKey(Dictionary<string, List<DeviceMapProperty>> keys, string key, DeviceMapProperty item)
        {
            if (key == null)
            {
                return;
            }
            List<DeviceMapProperty> list;
            if (!keys.TryGetValue(key, out list))
            {
                list = new List<DeviceMapProperty>();
                keys.Add(key, list);
            }
            list.Add(item);
        }

        private List<DeviceMapProperty> Find(string key)
        {
            List<DeviceMapProperty> found;
            if (key == null)
            {
                return null;
            }
            if (m_ByID.TryGetValue(key, out found) || m_ByName.TryGetValue(key, out found))
            {
                return found;
            }
            if ((m_DeviceMap != null) && (m_DeviceMap.Aliases != null))
            {
                tAlias alias = m_DeviceMap.Aliases[key];
                if ((alias != null) && (alias.Field != null) && m_ByName.TryGetValue(alias.Field, out found))
                {
                    return found;
                }
            }
            return null;
        }
    }
}
