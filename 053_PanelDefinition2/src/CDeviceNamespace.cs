/*
 * Parses a panel namespace element into lookup tables. Simple, complex and object-group types are
 * keyed by typeName. The PanelType element is kept along with its CDDAttribute entries, keyed by
 * name, and its aliases. The tables are filled once in the constructor, and only derived classes
 * can replace them; the loader reads Attributes for its Panel and PDO2 flags.
 */
using System.Collections.Generic;
using System.Xml;

namespace PanelDefinition2
{
    public class CDeviceNamespace
    {
        /// <summary>
        /// Duplicate typeName or attribute names make Dictionary.Add throw ArgumentException, which
        /// fails the whole file in the loader. PanelType must be assigned before the attribute and
        /// alias loops, which read from it; a namespace without a PanelType element makes those
        /// loops throw.
        /// </summary>
        public CDeviceNamespace(XmlNode deviceNamespace, CResourceStrings res)
        {
            ResourceStrings = res;
            SimpleObjectTypes = new Dictionary<string, CSimpleObjectType>();
            ComplexObjectTypes = new Dictionary<string, CComplexObjectType>();
            ObjectGroupTypes = new Dictionary<string, XmlNode>();
            Attributes = new Dictionary<string, XmlNode>();

            // Parse the simple object type nodes
            foreach (XmlNode node in deviceNamespace.SelectNodes("SimpleObjectType"))
                SimpleObjectTypes.Add(node.GetAttribute("typeName"), new CSimpleObjectType(node, res));

            // Parse the complex object type nodes
            foreach (XmlNode node in deviceNamespace.SelectNodes("ComplexObjectType"))
                ComplexObjectTypes.Add(node.GetAttribute("typeName"), new CComplexObjectType(node, res));

            // Store the object group type nodes
            foreach (XmlNode node in deviceNamespace.SelectNodes("ObjectGroupType"))
                ObjectGroupTypes.Add(node.GetAttribute("typeName"), node);

            // Store the panel type
            PanelType = deviceNamespace.SelectSingleNode("PanelType");

            // Parse the attributes
            foreach (XmlNode node in PanelType.SelectNodes("CDDAttribute"))
                Attributes.Add(node.GetAttribute("name"), node);
            
            // Parse the aliases
            Aliases = new CAliases();
            foreach (XmlNode node in PanelType.SelectNodes("Alias"))
                Aliases.Add(new CAlias(node));
            
        }
        #region --- Accessors ---
        public Dictionary<string, CSimpleObjectType> SimpleObjectTypes
        {
            get;
            protected set;
        }
        public Dictionary<string, CComplexObjectType> ComplexObjectTypes
        {
            get;
            protected set;
        }
        public Dictionary<string, XmlNode> ObjectGroupTypes
        {
            get;
            protected set;
        }
        public XmlNode PanelType
        {
            get;
            protected set;
        }
        public Dictionary<string, XmlNode> Attributes
        {
            get;
            protected set;
        }
        
        public CAliases Aliases
        {
            get;
            protected set;
        }

      
        public CResourceStrings ResourceStrings
        {
            get;
            protected set;
        }
        #endregion
    }
}
//PanelDefinition2
