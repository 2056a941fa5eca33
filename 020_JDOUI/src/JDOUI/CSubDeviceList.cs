/*
 * A keyed list whose indexer casts each stored entry to IDeviceInstance.
 */
using PanelDefinition;

namespace JDOUI.JDOUI
{
	internal class CSubDeviceList : CDictionaryList
	{
	
		public CSubDeviceList()
		{
		}
	
		public IDeviceInstance this[string key]
		{
			get
			{
				return (IDeviceInstance)base[key];
			}
		}
	}
}
