/*
 * Stores message handlers keyed by their Name; adding a duplicate name throws ArgumentException.
 */
using System.Collections.ObjectModel;

namespace BridaFen.Enterprise.Downloader.Communications
{
	public class CMsgHandlers : KeyedCollection<string,IMsgHandler>
	{
		protected override string  GetKeyForItem(IMsgHandler item)
		{
			return item.Name;
		}
	}
}
