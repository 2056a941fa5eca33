/*
 * Keeps device editors keyed by the full object ID of each editor's device; lookup of an absent
 * key returns null instead of throwing.
 */
using PanelDefinition;
using System.Collections.ObjectModel;

namespace PDOUI.Controls;

public class CPDODeviceEditors : KeyedCollection<string, TabControl_PDODeviceEditor>
{
    protected override string GetKeyForItem(TabControl_PDODeviceEditor item)
    {
        // The key is read when an item is added, so the editor's DeviceDetails must already be set
        // at that point.
        return item.DeviceDetails.FullObjectID;
    }

    public new TabControl_PDODeviceEditor this[string key]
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
