using System;
using System.Collections.ObjectModel;
using System.Windows.Forms;
using PanelDefinition2;

namespace JDOUI2
{
	/// <summary>
	/// Summary description for CSubDeviceList.
	/// </summary>
	public class CSubDeviceList : KeyedCollection<string, CDeviceInstance>
    {
        /// <summary>
        /// Items the specified key.
        /// </summary>
        /// <param name="key">The key.</param>
        /// <returns></returns>
        public new CDeviceInstance Item(string key)
        {
            // A missing key gives a message box and null, not an exception; callers test Contains
            // first to avoid the message box.
            try
            {
                return base[key];
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
                return null;
            }
        }
        /// <summary>
        /// The key is the device's FullObjectID, the same ID that tree objects use to look up
        /// sub-devices.
        /// </summary>
        protected override string GetKeyForItem(CDeviceInstance deviceInstance)
        {
            return deviceInstance.FullObjectID;
        }
	}
}
