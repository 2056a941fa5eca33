/*
 * Ordered, editable list of SupportedVersion entries with no added behavior.
 */
using System.Collections.ObjectModel;

namespace DeviceMap
{
    public class SupportedVersions : Collection<SupportedVersion>
    {
    }
}
