using System;
using System.Xml;

namespace PanelDefinition2
{
    /// <summary>
    /// Provides helper methods for XML documents.
    /// </summary>
    /// <remarks>
    /// These methods will be helpful until a C# compiler is available that supports native
    /// XML literals.
    /// </remarks>
    public static class XmlExtensions
    {
        /// <summary>
        /// Extends <see cref="XmlNode"/> to indicate whether the node has an attribute of
        /// the given name.
        /// </summary>
        public static bool HasAttribute(this XmlNode node, string name)
        {
            // Throws when node is not an element, because Attributes is then null.
            return node.Attributes[name] != null;
        }

        /// <summary>
        /// Extends <see cref="XmlNode"/> to return the string value of the attribute
        /// of the given name or otherwise an empty string.
        /// </summary>
        public static string GetAttribute(this XmlNode node, string name)
        {
            XmlAttribute attr = node.Attributes[name];
            // A missing attribute and an empty one both give an empty string.
            return (attr != null ? attr.Value : string.Empty);
        }

        /// <summary>
        /// Extends <see cref="XmlNode"/> to return the boolean value of the attribute 
        /// of the given name or otherwise <see langword="false"/>. 
        /// </summary>
        public static bool GetAttributeBool(this XmlNode node, string name)
        {
            return GetAttributeBool(node, name, false);
        }

        /// <summary>
        /// Extends <see cref="XmlNode"/> to return the boolean value of the attribute 
        /// of the given name or otherwise the default value. 
        /// </summary>
        public static bool GetAttributeBool(this XmlNode node, string name, bool defaultValue)
        {
            string value = GetAttribute(node, name);
            bool val;

            // Only "true" or "false", in any case, are parsed; anything else, or a missing
            // attribute, gives the default.
            return (bool.TryParse(value, out val) ? val : defaultValue);
        }

        /// <summary>
        /// Extends <see cref="XmlNode"/> to return the enumerate value of the atttribute of
        /// the given name.
        /// </summary>
        public static T GetAttributeEnum<T>(this XmlNode node, string name)
        {
            // Throws when the attribute is missing or holds a name that T does not define.
            return (T) Enum.Parse(typeof(T), GetAttribute(node, name));
        }

        /// <summary>
        ///  Extends <see cref="XmlNode"/> to return the int value of the attribute
        /// of the given name or the otherwise the default value.
        /// </summary>
        public static int GetAttributeInt(this XmlNode node, string name, int defaultValue)
        {
            string value = GetAttribute(node, name);
            int val;

            // A missing, non-numeric or out-of-range value falls back to the default.
            return (int.TryParse(value, out val) ? val : defaultValue);
        }

        /// <summary>
        /// Returns the attribute as a long, or the default when it is missing, non-numeric or out
        /// of range.
        /// </summary>
        public static long GetAttributeLong(this XmlNode node, string name, long defaultValue)
        {
            string value = GetAttribute(node, name);
            long val;

            return (long.TryParse(value, out val) ? val : defaultValue);
        }

        /// <summary>
        /// Extends <see cref="XmlNode"/> to set the string value of the attribute of the
        /// given name.
        /// </summary>
        public static void SetAttribute(this XmlNode node, string name, string value)
        {
            XmlAttribute attr = node.Attributes[name];

            if (attr == null)
            {
                // The attribute must be created through the node's owning document before it can
                // be appended.
                attr = node.OwnerDocument.CreateAttribute(name);
                attr.Value = value;
                node.Attributes.Append(attr);
            }
            else
            {
                attr.Value = value;
            }
        }

        /// <summary>
        /// Extends <see cref="XmlNode"/> to return the first child node of the given name
        /// or <c>null</c> if the child node cannot be found.
        /// </summary>
        public static XmlNode FindChild(this XmlNode node, string name)
        {
            // A null node gives null instead of throwing.
            XmlNode child = (node == null ? null : node.FirstChild);

            // Only direct children are searched, by exact and case-sensitive name.
            while (child != null && !child.Name.Equals(name))
                child = child.NextSibling;

            return child;
        }

        /// <summary>
        /// Extends <see cref="XmlNode"/> to return the inner-text value of the child of
        /// the given name or <c>null</c> if the child node cannot be found.
        /// </summary>
        public static string GetChildInnerText(this XmlNode node, string name)
        {
            XmlNode child = node.FindChild(name);
            return (child != null ? child.InnerText : null);
        }

        /// <summary>
        /// Creates a new element of the given name with the text node containing the given
        /// value.
        /// </summary>
        public static XmlElement CreateElementWithText(this XmlDocument doc, string name, string text)
        {
            XmlElement elem = doc.CreateElement(name);

            // A null or empty text adds no text node, so the element stays empty.
            if (!string.IsNullOrEmpty(text))
                elem.AppendChild(doc.CreateTextNode(text));

            return elem;
        }

        public static XmlElement CreateElementWithText(this XmlDocument doc, string name, int number)
        {
            // An int is written with the current culture's number format.
            return CreateElementWithText(doc, name, Convert.ToString(number));
        }
    }
}
