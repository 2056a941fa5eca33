/*
 * Keyed collection of device definitions, keyed by base object ID, that also performs the loading.
 * LoadFromDirectory lists a directory's definition files and parses each one, decrypting .exml
 * files first. It attaches resource strings chosen from CultureCode and adds the definition only
 * when its PDO2 attribute is true or the entry assembly name contains a fixed tool name. Several
 * loader threads call LoadFromDirectory on one instance at once, so additions are made under a
 * lock on the collection. Sort reorders by object name after loading.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;
using System.Xml;
using System.Collections.ObjectModel;

using System.Windows.Forms;
using System.Security.Cryptography;

namespace PanelDefinition2
{
    public class CDeviceDefinitions : KeyedCollection<string, CDeviceDefinition>
    {
        #region --- Constructors & destructors ---
        public CDeviceDefinitions() {}
        #endregion
        
        #region --- Properties ---
        public string CultureCode
        {
            get;
            set;
        }
        #endregion
        
        #region --- Override keyed collection ---
        protected override string GetKeyForItem(CDeviceDefinition item)
        {
            return item.FullObjectID;
        }
        /// <summary>
        /// Hides the base indexer so that an unknown ID returns null instead of throwing
        /// KeyNotFoundException.
        /// </summary>
        public CDeviceDefinition this[string key]
        {
            get
            {
                if (Contains(key))
                    return base[key];
                else
                    return null;
            }
        }
        #endregion

        #region --- Loading ---
        /// <summary>
        /// Counts only files that were added; files skipped by the PDO2 check and failed files are
        /// excluded. Returns 0 for an empty path or a missing directory.
        /// </summary>
        internal int LoadFromDirectory(string path)
        {
            FileInfo[] fileNames = GetPanelDefinitionFiles(path);
            int loadedCount = 0;
            if (fileNames != null)
            {
                foreach (FileInfo filename in fileNames)
                {
                    if (LoadPanelDefinitionFile(filename.FullName))
                    {
                        loadedCount++;
                    }
                }
            }

            return loadedCount;
        }
        private FileInfo[] GetPanelDefinitionFiles(string path)
        {
            if (!string.IsNullOrEmpty(path))
            {
                // Parse out the device directory.
                DirectoryInfo directory = new DirectoryInfo(path);
                if (directory.Exists)
                {
                    // Get the device definition files.
                    FileInfo[] fileNames = directory.GetFiles("CPD*.xml");

                    // Encrypted .exml files are considered only when no plain CPD*.xml file
                    // exists, so a directory holding both loads just the .xml ones.
                    if (fileNames.Length == 0)
                    {
                        fileNames = directory.GetFiles("CPD*.exml");
                    }

                    return fileNames;
                }
            }

            return null;
        }
        private bool LoadPanelDefinitionFile(string filename)
        {
            string devID = null;
            DateTime dtStart = DateTime.Now;
            bool loaded = false;
            bool demo = false;
            try
            {
                XmlDocument panel = new XmlDocument();
                // With no resolver, external DTDs and entities that a file references are not
                // fetched during Load.
                panel.XmlResolver = null;

                if (filename.ToLower().EndsWith(".exml"))
                {
                    MemoryStream ms = new MemoryStream();
                    using(FileStream fs = new FileStream(filename, FileMode.Open, FileAccess.Read))
                    {
                        LoadPanel(fs, ms, "<panel-definition-password>");
                    }
                    // Writing leaves the position at the end, so the buffer is rewound before the
                    // decrypted XML is parsed from it.
                    ms.Seek(0, SeekOrigin.Begin);
                    panel.Load(ms);
                }
                else
                {
                    panel.Load(filename);
                }

                CResourceStrings resx = GetResources(filename);
                CDeviceDefinition device = new CDeviceDefinition(panel, resx);
                // Parsing and resource lookup run outside the lock; only the flag check and Add
                // are serialised. Add throws ArgumentException when another file already used the
                // same baseID, and the catch below then reports this file as failed.
                lock (this)
                {
                    if (device != null)
                    {
                        // Check demo mode
                        if (device.PanelNamespace.Attributes.ContainsKey("PDO2"))
                        {
                            XmlNode attr = device.PanelNamespace.Attributes["PDO2"];
                            if(attr.GetAttributeBool("value"))
                                demo = true;
                        }
                        //Allow device definition managern to show all panels even if PDO2 is set to false
                        if (System.Reflection.Assembly.GetEntryAssembly() != null && System.Reflection.Assembly.GetEntryAssembly().GetName().Name.Contains("PanelDefinitionManager"))
                            demo = true;
                        // A definition whose PDO2 attribute is absent or false is still marked
                        // loaded but is neither added nor counted, and its trace line shows <null>
                        // for the device id.
                        if(demo)
                        {
                            this.Add(device);
                            devID = device.BaseObjectID.ToString();
                        }
                        loaded = true;
                    }
                }
            }
            catch (Exception e)
            {
                System.Diagnostics.Debug.Fail(string.Format("Failed to load file '{0}': {1}", filename, e.Message));
                System.Diagnostics.Trace.WriteLine(e.ToString());
            }
            finally
            {
                TimeSpan elapsedTime = DateTime.Now.Subtract(dtStart);
                System.Diagnostics.Trace.WriteLine(string.Format("[END LOAD] : File = {0} , {1} , {2}", filename, (devID != null) ? string.Format("device id = {0}", devID) : "<null>",
                    (loaded) ? string.Format("(Time={0})", elapsedTime.ToString()) : " ****** FAILED ******"));

            }

            return (loaded && demo);
        }
        /// <summary>
        /// Key and IV both come from one Rfc2898DeriveBytes (PBKDF2) derivation of the password and
        /// a fixed salt. KeySize/8 plus IV-length bytes are requested; the first part becomes the
        /// key and the rest the IV. With AesManaged defaults of 32 key bytes and 16 IV bytes, 48
        /// bytes are drawn. The decrypted bytes are copied in 1024-byte chunks until Read returns
        /// 0.
        /// </summary>
        private void LoadPanel(Stream source, Stream destination, string password)
        {
            AesManaged aes = new AesManaged();

            byte[] salt = Encoding.UTF8.GetBytes("<panel-definition-salt>");
            Rfc2898DeriveBytes keyGenerator = new Rfc2898DeriveBytes(password, salt);

            byte[] bytes = keyGenerator.GetBytes(aes.KeySize / 8 + aes.IV.Length);

            // Derive the key
            byte[] key = new byte[aes.KeySize / 8];
            Buffer.BlockCopy(bytes, 0, key, 0, aes.KeySize / 8);
            aes.Key = key;

            // Derive the IV
            byte[] iv = new byte[aes.IV.Length];
            Buffer.BlockCopy(bytes, aes.KeySize / 8, iv, 0, aes.IV.Length);
            aes.IV = iv;

            using (CryptoStream decryptor = new CryptoStream(source, aes.CreateDecryptor(), CryptoStreamMode.Read))
            {
                byte[] buffer = new byte[1024];
                int read = 0;
                do
                {
                    read = decryptor.Read(buffer, 0, buffer.Length);
                    if (read > 0)
                        destination.Write(buffer, 0, read);
                }
                while (read > 0);
            }
        }
        /// <summary>
        /// Looks for a strings file beside the definition. It walks from the chosen culture up
        /// through its parents to the invariant culture, preferring .resx over .resources at each
        /// level. Example: CPD12345.xml with de-DE tries 12345Strings.de-DE.resx and .resources,
        /// then the de pair, then 12345Strings.resx and 12345Strings.resources. If none exists, an
        /// empty CResourceStrings is returned.
        /// </summary>
        private CResourceStrings GetResources(string filename)
        {
            CultureInfo ci = CultureInfo.CurrentUICulture;
            try
            {
                if (!string.IsNullOrEmpty(CultureCode))
                    ci = CultureInfo.GetCultureInfo(CultureCode);
            }
            catch (Exception ex)
            {
                System.Diagnostics.Debug.WriteLine(ex.Message.ToString());
                ci = CultureInfo.CurrentUICulture;
            }
            // Find the file name of the form CPD12345.xml
            FileInfo panelFile = new FileInfo(filename);
            // The name must start with a three-character prefix and contain a dot, which the
            // CPD*.xml and CPD*.exml search patterns ensure.
            string panelID = panelFile.Name.Substring(3);
            panelID = panelID.Substring(0, panelID.LastIndexOf("."));
            string val = String.Format("{0}{1}", panelID, "Strings");
            while (true)
            {
                string stringsFilename = Path.Combine(panelFile.DirectoryName, val);

                //First check for a .resx file (for debugging purposes)
                string resxFile = GetResourcesFilename(stringsFilename, "resx", ci);
                if (File.Exists(resxFile))
                    return new CResourceStrings(resxFile);

                // Use .resources file
                string resourcesFilename = GetResourcesFilename(stringsFilename, "resources", ci);
                if (File.Exists(resourcesFilename))
                    return new CResourceStrings(resourcesFilename);

                // Try a simpler culture name.  
                if ((ci == null) || string.IsNullOrEmpty(ci.Name))
                {
                    break;
                }

                ci = ci.Parent;
            }

            // No resource file was found for any of the requested cultures.
            return new CResourceStrings();
        }
        private string GetResourcesFilename(string filename, string extension, CultureInfo ci)
        {
            // The invariant culture omits the culture segment, giving name.resx rather than
            // name..resx.
            return string.Format("{0}.{1}", filename, (string.IsNullOrEmpty(ci.Name)) ? extension : string.Format("{0}.{1}", ci.Name, extension));
        }
        /// <summary>
        /// Sorts the backing list in place by FullObjectName with the culture-sensitive
        /// string.CompareTo. Keys are unchanged, so lookups by ID still work after the reorder.
        /// </summary>
        internal void Sort()
        {
            List<CDeviceDefinition> devices = Items as List<CDeviceDefinition>;
            if (devices != null)
            {
                devices.Sort(
                    delegate(CDeviceDefinition a, CDeviceDefinition b)
                    {
                        return a.FullObjectName.CompareTo(b.FullObjectName);
                    });

            }
        }
        #endregion
    }
}
//PanelDefinition2
