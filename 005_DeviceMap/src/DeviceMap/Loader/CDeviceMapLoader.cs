using System;
using System.Diagnostics;
using System.IO;
using System.Xml.Serialization;

namespace DeviceMap.Loader
{
    /// <summary>
    /// Loads the device maps from the device-map folder, XML\Panels\MemoryMaps in the program's
    /// folder (the folder the installer fills under E4CommServer). Each plain DMAP_*.xml file
    /// holds one panel TYPEDEF; encrypted .exml maps are not read.
    /// </summary>
    public class CDeviceMapLoader
    {
        private DeviceMaps m_DeviceMapDefinitions = new DeviceMaps();

        public CDeviceMapLoader()
        {
            string folder = Path.Combine(AppDomain.CurrentDomain.BaseDirectory,
                Path.Combine("XML", Path.Combine("Panels", "MemoryMaps")));
            if (!Directory.Exists(folder))
            {
                Trace.WriteLine("CDeviceMapLoader: device map folder not found: " + folder);
                return;
            }

            XmlSerializer serializer = new XmlSerializer(typeof(tTypeDef));
            foreach (string file in Directory.GetFiles(folder, "DMAP_*.xml"))
            {
                // A map that cannot be read is traced and left out; the others still load.
                try
                {
                    tTypeDef typeDef;
                    using (StreamReader reader = new StreamReader(file))
                    {
                        typeDef = (tTypeDef)serializer.Deserialize(reader);
                    }
                    DeviceMap deviceMap = new DeviceMap(typeDef);
                    if ((deviceMap.PanelID != null) && !m_DeviceMapDefinitions.Contains(deviceMap.PanelID))
                    {
                        m_DeviceMapDefinitions.Add(deviceMap);
                    }
                }
                catch (Exception ex)
                {
                    Trace.WriteLine("CDeviceMapLoader: cannot load " + file + ": " + ex.Message);
                }
            }
        }

        public DeviceMaps DeviceMapDefinitions
        {
            get { return m_DeviceMapDefinitions; }
        }
    }
}
