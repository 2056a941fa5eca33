/*
 * Holds one device's job properties, keyed by each property's Key, along with the device ID and
 * device type ID given at construction. PanelJob reads both IDs to choose a device map. The string
 * indexer hides the base one and gives null for a missing key.
 */
using System;
using System.Collections.ObjectModel;

using CommonTools.Collections.Interfaces;

namespace BridaFen.Enterprise.Downloader.Jobs
{
   /// <summary>
   /// Collection of JobProperty.  Each job property is keyed by its Key.
   /// </summary>
   public class JobProperties : KeyedCollection<string, IJobProperty>, IJobProperties
   {
      protected string m_DeviceID;
      protected string m_DeviceTypeID;

      public JobProperties(string sDeviceID, string sDeviceTypeID) : base() 
      { 
         m_DeviceID = sDeviceID;
         m_DeviceTypeID = sDeviceTypeID;
      }

      protected override string GetKeyForItem(IJobProperty item)
      {
         return item.Key;
      }

      /// <summary>
      /// Contains is checked first because the base KeyedCollection indexer throws
      /// KeyNotFoundException on a missing key.
      /// </summary>
      public new IJobProperty this[string key]
      {
         get 
         {
            if (Contains(key)) return base[key];
            else return null;
         }
      }

      public string DeviceID
      {
         get { return m_DeviceID; }
      }

      public string DeviceTypeID
      {
         get { return m_DeviceTypeID; }
      }

      bool IJobProperties.Contains(string key) { return this.Contains(key); }
      bool IJobProperties.Remove(string key) { return this.Remove(key); }
   }
}
