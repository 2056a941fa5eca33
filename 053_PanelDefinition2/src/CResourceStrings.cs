using System.Collections.Generic;
using System.Resources;
using System.Xml;
using System;

namespace PanelDefinition2
{
    /// <summary>
    /// Keys combine an object name with a suffix (_NAME, _DESC, _ELEMENTNAME).
    /// </summary>
    public class CResourceStrings : Dictionary<string, string>
    {
        #region Constructors
        /// <summary>
        /// Creates a new, empty CResourceStrings class
        /// </summary>
        public CResourceStrings()
        {
        }

        /// <summary>
        /// Reads an exiting set of resources from a given file
        /// </summary>
        /// <param name="filename"></param>
        public CResourceStrings(string filename)
        {
            IResourceReader reader = null;

            try
            {
                // The extension check ignores case. Any other extension leaves the reader null, so
                // the Dispose in the finally block fails.
                if (filename.ToLower().EndsWith(".resources"))
                    reader = new ResourceReader(filename);
                else if (filename.ToLower().EndsWith(".resx"))
                    reader = new ResXResourceReader(filename);

                ReadResources(reader);
            }
            finally
            {
                reader.Dispose();
                reader = null;
            }
        }
        #endregion

        #region Private Methods

        private void ReadResources(IResourceReader reader)
        {
            // Every entry must have a string key and a string value; any other type throws an
            // InvalidCastException. A duplicate key throws an ArgumentException.
            foreach (System.Collections.DictionaryEntry entry in reader)
            {
                base.Add((string)entry.Key, (string)entry.Value);
            }
        }
        #endregion

        #region Indexer/accessors
        /// <summary>
        /// Gets the string associated with this item, or an empty string if no item of this name is known
        /// </summary>
        public new string this[string key]
        {
            // A missing key gives an empty string rather than throwing, so callers cannot tell a
            // missing entry from an empty value.
            get
            {
                if (this.ContainsKey(key))
                    return base[key];

                return string.Empty;
            }
        }

        /// <summary>
        /// Adds a new resource based on an object name and an attribute item within a given object name
        /// </summary>
        /// <param name="objectName"></param>
        /// <param name="attribute"></param>
        /// <param name="value"></param>
        public void Add(string objectName, string attribute, string value)
        {
            // An unknown attribute leaves key null. Debug.Fail only reports this in debug builds,
            // and base.Add then throws on the null key.
            string key = null;

            if (attribute == "resName") key = objectName + "_NAME";
            if (attribute == "resDescription") key = objectName + "_DESC";
            if (attribute == "resElementName") key = objectName + "_ELEMENTNAME";

            if (string.IsNullOrEmpty(key)) System.Diagnostics.Debug.Fail("Invalid add");

            base.Add(key, value);
        }

        /// <summary>
        /// Validates if an object and attribute name are formed correctly and exist in this dictionary
        /// </summary>
        /// <param name="objectName"></param>
        /// <param name="attribute"></param>
        /// <returns></returns>
        public bool Contains(string objectName, string attribute)
        {
            if (attribute == "resName") return this.ContainsKey(objectName + "_NAME");
            if (attribute == "resDescription") return this.ContainsKey(objectName + "_DESC");
            if (attribute == "resElementName") return this.ContainsKey(objectName + "_ELEMENTNAME");

            return false;
        }

        /// <summary>
        /// Gets a string representation of a known object/attribute resource or the xml attribute if no known resource can be found
        /// </summary>
        public string GetString(System.Xml.XmlNode xml, string objectName, string attribute)
        {
            string text = null;

            // If there is a resource, get it
            if (attribute == "resName") text = this[objectName + "_NAME"];
            if (attribute == "resDescription") text = this[objectName + "_DESC"];

            if (attribute == "resElementName")
            {
                text = this[objectName + "_ELEMENTNAME"];

                if (string.IsNullOrEmpty(text))
                    text = this[objectName + "_NAME"];
            }

            // Otherwise, supply the default xml value
            if (string.IsNullOrEmpty(text))
            {
                text = xml.GetAttribute(attribute);
            }

            return text;
        }

        /// <summary>
        /// The first time a resource is missing, the supplied default is stored, so later calls
        /// return it. An unknown attribute causes Add to throw.
        /// </summary>
        public string GetString(string objectName, string attribute, string attributeDefaultValue)
        {
            string text = null;

            // If there is a resource, get it
            if (attribute == "resName") text = this[objectName + "_NAME"];
            if (attribute == "resDescription") text = this[objectName + "_DESC"];

            if (attribute == "resElementName")
            {
                text = this[objectName + "_ELEMENTNAME"];
            }

            // Otherwise, supply the default value if resource is not in list and `text` is empty
            if (!Contains(objectName, attribute) && string.IsNullOrEmpty(text))
            {
                text = attributeDefaultValue;
                Add(objectName, attribute, text);
            }

            return text;
        }
        #endregion

    }

}
