/*
 * Builds a device's string table when DeviceName is set and answers LoadString from it. Setting
 * DeviceName appends a suffix, reads each entry from the resource source found under that name,
 * and keeps the first value for each key. DeviceName has to be set before LoadString can return
 * anything; until then every lookup returns null. The culture code chosen at construction is
 * resolved separately into m_CultureInfo.
 */
using System;
using System.IO;
using System.Resources;
using System.Threading;
using System.Diagnostics;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using EDSPanelsProxy;

namespace PanelDefinition
{
   public class StringResourceLoader
   {
      protected string m_DeviceName; 	// Device Name
      protected Stream m_ResourceStream;	// The Stream
      protected IDictionaryEnumerator m_Enumerator;	// The Enumerator
      protected IDictionary<string, string> m_Dictionary;	// The Dictionary
      protected CultureInfo m_CultureInfo; 	// The Culture Info

      /// <summary>
      /// Throws on a null base directory, then passes the culture code through the CultureCode
      /// setter.
      /// </summary>
      public StringResourceLoader(string sBaseDir, string sCultureCode)
      {
         if (sBaseDir == null)
            throw new ArgumentNullException("Base Directory");

         CultureCode = sCultureCode;
      }

      public string CultureCode
      {
         // Returns the constant "en-US" whatever was set; the resolved culture is kept in
         // m_CultureInfo.
         get
         {
            return "en-US";
         }

         // An unknown culture name throws an ArgumentException subtype, which is traced. A null or
         // rejected name leaves m_CultureInfo null, and the current thread's UI culture is used
         // instead.
         set
         {
            m_CultureInfo = null;

            if (value != null)
            {
               try
               {
                  m_CultureInfo = new CultureInfo(value);
               }
               catch (ArgumentException aeX)
               {
                  Trace.WriteLine(aeX.Message);
                  m_CultureInfo = null;
               }
            }

            if (m_CultureInfo == null)
            {
               m_CultureInfo = Thread.CurrentThread.CurrentUICulture;
            }
         }
      }

      public string DeviceName
      {
         get { return m_DeviceName; }
         // A null name throws. Otherwise the suffix is appended, so "Panel" becomes
         // "PanelStrings.resources", which the getter then returns, and the dictionary is rebuilt
         // at once.
         set
         {
            if (value == null)
               throw new ArgumentNullException("Device Name");

            m_DeviceName = value + "Strings.resources";
            OnDeviceNameChanged();
         }
      }

      protected CultureInfo Culture
      {
         get
         {
            // Reading this property sets the current thread's formatting culture to en-US as a
            // side effect, then returns the resolved culture.
            Thread.CurrentThread.CurrentCulture = new CultureInfo("EN-US");
            return m_CultureInfo;
         }
      }


      protected void OnDeviceNameChanged()
      {
         m_Dictionary = LoadResourceDictionary();
      }

      protected IDictionary<string, string> LoadResourceDictionary()
      {
         // The resource source is taken from the proxy's ResxDictionary under the suffixed device
         // name.
         ResourceReader resourceReader = new ResourceReader(EdsPanelsProxy.Instance.ResxDictionary[m_DeviceName]);
         IDictionaryEnumerator iDE = resourceReader.GetEnumerator();

         Dictionary<string, string> DictionaryFromResx = new Dictionary<string, string>();
         while (iDE.MoveNext())
         {
            if (iDE.Current != null)
            {
               // The first entry for a key wins and later duplicates are skipped. Keys and values
               // are cast to string, so a resource that is not a string throws
               // InvalidCastException.
               if (DictionaryFromResx.ContainsKey((string)iDE.Entry.Key) == false)
               {
                  DictionaryFromResx.Add((string)iDE.Entry.Key, (string)iDE.Entry.Value);
               }
            }
         }
         return (DictionaryFromResx);
      }

      //
      // Loads the specified resource string from the device's string resources
      //
      // Input: resourceName - Name of the Key
      //
      // Returns the string loaded from the Resources File, or null if it is not present
      //
      public string LoadString(string resourceName)
      {
         // Looks the key up in the dictionary built when DeviceName was set; a key that is not
         // present returns null.
         return (LoadResourceStringSafe(resourceName, new System.Globalization.CultureInfo("EN-US")));
      }

      private string LoadResourceStringSafe(string resourceName, CultureInfo culture)
      {
         string sReturn = null;

         // Before DeviceName is set the dictionary is null, and a null key is rejected by the
         // dictionary. Both of those exceptions reach the general handler, are traced, and null is
         // returned; only MissingManifestResourceException is thrown on.
         try
         {  
            //If the dictionary has the element, take it, otherwise return null
            if (m_Dictionary.ContainsKey(resourceName))
            {
               sReturn = m_Dictionary[resourceName];
            }
         }
         catch (FileNotFoundException fnfeX)
         {
            Trace.WriteLine(fnfeX.ToString());
         }
         catch (MissingManifestResourceException mmreX)
         {
            throw mmreX;
         }
         catch (Exception e)
         {
            Trace.WriteLine(e.ToString());
         }

         return sReturn;
      }
   }
}
