/*
 * Holds communicators keyed by their Guid, so they can be found or removed by GUID string.
 */
using System.Collections.ObjectModel;

namespace E4CommServer
{
    public class Communicators : KeyedCollection<string, ICommunicator>
    {
        protected override string GetKeyForItem(ICommunicator item)
        {
            return item.Guid;
        }
    }
}
