/*
 * Loads every panel definition found under a definitions directory into shared static collections,
 * then picks out the ones flagged as panels. LoadAllDefinitions is the entry point: it replaces
 * both collections, sets the culture used to choose resource strings, and calls
 * LoadDeviceDefintions. That method queues one thread-pool work item per subdirectory and blocks
 * on a countdown event until every item has finished. Each work item adds into the same
 * DeviceDefinitions collection and adds its file count into m_LoadedCount atomically. Sorting and
 * panel selection run only after the wait, on the complete set.
 */
using System;
using System.IO;
using System.Xml;
using System.Reflection;
using System.Globalization;
using Microsoft.Win32;
using System.Diagnostics;

namespace PanelDefinition2
{
    public static class CDefinitionLoader
    {
        private static CDeviceDefinitions m_DeviceDefinitions = new CDeviceDefinitions();
        public static CDeviceDefinitions DeviceDefinitions
        {
            get { return m_DeviceDefinitions; }
        }

        private static CDeviceDefinitions m_PanelDefinitions = new CDeviceDefinitions();
        public static CDeviceDefinitions PanelDefinitions
        {
            get { return m_PanelDefinitions; }
        }

        private static string m_DefinitionDirectory = null;
        public static string DefinitionDirectory
        {
            get
            {
                if (m_DefinitionDirectory == null)
                {
                    // Derived from the entry assembly path by replacing a fixed build-output
                    // suffix; outside that layout the registered directory is used. The value is
                    // cached after the first read.
                    Assembly entry = Assembly.GetEntryAssembly();
                    // When the location lacks the suffix, Replace returns it unchanged; that path
                    // names the executable file, so Directory.Exists is false and the registered
                    // directory is used instead. A null entry assembly also falls back to the
                    // registry.
                    m_DefinitionDirectory = entry == null ? null : entry.Location.ToString().Replace(@"Code\UI\EDUI.root\EDUI\bin\EDUI.exe", "XML\\Panels");
                    if (m_DefinitionDirectory == null || !Directory.Exists(m_DefinitionDirectory))
                        m_DefinitionDirectory = RegisteredDefinitionDirectory;
                }
                return m_DefinitionDirectory;
            }
        }

        private static string RegisteredDefinitionDirectory
        {
            get
            {
                string directory = null;
                // Locate the registration of the panels directory.
                RegistryKey root = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry64);
                RegistryKey baseKey = root.OpenSubKey(@"SOFTWARE\BRIVIREN Enterprise");
                if (baseKey != null)
                    directory = baseKey.GetValue("Panels") as string;
                if (directory == null)
                {
                    throw new Exception("Device definition directory not registered.");
                }

                return directory;
            }
        }

        #region --- Device definition loading ---

        /// <summary>
        /// Any exception from locating the directory reaches the caller after both collections have
        /// already been replaced by empty ones.
        /// </summary>
        public static void LoadAllDefinitions()
        {
            // Clear devices
            m_DeviceDefinitions = new CDeviceDefinitions();
            m_PanelDefinitions = new CDeviceDefinitions();

            // GC
            GC.Collect();
            GC.Collect();

            // Assume default culture
            DeviceDefinitions.CultureCode = CultureInfo.CurrentUICulture.Name;
            // The registry Language value wins when it is a non-empty string; otherwise the
            // current UI culture is kept. An unknown culture name makes GetCultureInfo throw, and
            // the catch restores the UI culture. CultureCode must be set before loading starts,
            // because GetResources reads it for every file.
            try
            {
                RegistryKey root = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry64);
                RegistryKey baseKey = root.OpenSubKey(@"Software\TorriTec");
                string language = CultureInfo.CurrentUICulture.Name;
                if (baseKey != null)
                    language = baseKey.GetValue("Language") as string;
                if (!string.IsNullOrEmpty(language))
                {
                    // Look up the language based on the key
                    CultureInfo ci = CultureInfo.GetCultureInfo(language);
                    DeviceDefinitions.CultureCode = ci.Name;
                }
            }
            catch (Exception ex)
            {
                System.Diagnostics.Debug.WriteLine(ex.Message.ToString());
                DeviceDefinitions.CultureCode = CultureInfo.CurrentUICulture.Name;
            }

            // Load the devices into the collection
            LoadDeviceDefintions();
        }

        static int m_LoadedCount = 0;
        /// <summary>
        /// Returns the number of definitions actually added; files skipped by the PDO2 check or
        /// failing to load are not counted. Only immediate subdirectories are scanned, so files
        /// placed directly in the definitions directory are never loaded.
        /// </summary>
        private static int LoadDeviceDefintions()
        {
            int numthreads = 0;
            m_LoadedCount = 0;
            DateTime allstart = DateTime.Now;
            DateTime start = DateTime.Now;
            // The count starts at 1 so the event cannot reach zero while items are still being
            // queued, since AddCount on an already-set event throws. Example: three subdirectories
            // raise the count from 1 to 4, the three workers bring it back to 1, and the Signal
            // after the loop brings it to 0, releasing Wait.
            m_countdown = new System.Threading.CountdownEvent(1);

            if (DefinitionDirectory != null)
            {
                DirectoryInfo directory = new DirectoryInfo(DefinitionDirectory);
                if (directory.Exists)
                {
                    DirectoryInfo[] subdirs = directory.GetDirectories();
                    foreach (DirectoryInfo dir in subdirs)
                    {
                        numthreads++;
                        m_countdown.AddCount();
                        System.Threading.WaitCallback cb = new System.Threading.WaitCallback(
                            delegate(object state)
                            {
                                LoadDefinitionFromDirectory((string)state);
                            });
                        System.Threading.ThreadPool.QueueUserWorkItem(cb, dir.FullName);

                    }
                }
                else
                {
                    throw new Exception(string.Format("Registered device definition directory '{0}' does not exist.", DefinitionDirectory));
                }
            }
            else
            {
                throw new NullReferenceException("Definition Directory");
            }

            m_countdown.Signal();
            m_countdown.Wait();

            // Sort them
            DeviceDefinitions.Sort();

            //Create list of panel definitions
            GetPanelDefinitions();

            DateTime end = DateTime.Now;
            end = DateTime.Now;
            TimeSpan tot = end - allstart;
            Trace.WriteLine(string.Format("Loaded {0} panels [Total time: {1} sec] [Memory usage: {2} MB] ",
                m_LoadedCount, tot.TotalSeconds, GC.GetTotalMemory(false) / (1024 * 1024)));
            return m_LoadedCount;
        }
        static System.Threading.CountdownEvent m_countdown;
        /// <summary>
        /// Runs on a thread-pool thread. A directory that throws is reported through Debug.Fail and
        /// otherwise skipped; signalling in finally still lets the countdown reach zero, so the
        /// loader's Wait returns.
        /// </summary>
        private static void LoadDefinitionFromDirectory(string path)
        {
            try
            {
                int count = DeviceDefinitions.LoadFromDirectory(path);
                System.Threading.Interlocked.Add(ref m_LoadedCount, count);
            }
            catch (Exception e)
            {
                System.Diagnostics.Debug.Fail(e.Message);
            }
            finally
            {
                m_countdown.Signal();
            }
        }
        /// <summary>
        /// Walks the already sorted definitions, so PanelDefinitions keeps name order. A definition
        /// is selected only if it has a CDDAttribute named Panel whose value attribute reads true.
        /// </summary>
        private static void GetPanelDefinitions()
        {
            foreach (CDeviceDefinition device in DeviceDefinitions)
            {
                if (device.PanelNamespace != null)
                {
                    // Check panel bit
                    if (device.PanelNamespace.Attributes.ContainsKey("Panel"))
                    {
                        XmlNode attr = device.PanelNamespace.Attributes["Panel"];
                        if (attr.GetAttributeBool("value"))
                        {
                            PanelDefinitions.Add(device);
                        }
                    }
                }
            }
        }


        #endregion
    }
}
