using System.Collections.Generic;

namespace DeviceMap
{
    /// <summary>
    /// The full IDs of the properties that one item of a Siblings typedef holds, named by the
    /// item's ID.
    /// </summary>
    public class DmapSiblings : List<string>
    {
        public DmapSiblings(string id)
        {
            ID = id;
        }

        public string ID { get; private set; }
    }
}
