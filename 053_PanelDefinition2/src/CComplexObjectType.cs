/*
 * Reads a complex object type from an XML node. It keeps the node's typeName attribute and indexes
 * each ObjectDefinition child node by its objectName attribute.
 */
using System.Xml;
using System.Collections.Generic;

namespace PanelDefinition2
{
	public class CComplexObjectType
	{
		public CComplexObjectType(XmlNode node, CResourceStrings res)
		{
			TypeName = node.GetAttribute("typeName");
			ObjectDefinitions = new Dictionary<string, XmlNode>();
			DynamicObjectDefinitions = new Dictionary<string, XmlNode>();

			// gather object definitions
			XmlNodeList objDefNodes = node.SelectNodes("ObjectDefinition");
			// SelectNodes matches only direct ObjectDefinition children. Dictionary.Add throws
			// ArgumentException when two of them share an objectName.
			foreach (XmlNode objDef in objDefNodes)
				ObjectDefinitions.Add(objDef.GetAttribute("objectName"), objDef);
		}

		public string TypeName { get; private set; }
		public Dictionary<string, XmlNode> ObjectDefinitions { get; private set; }
		public Dictionary<string, XmlNode> DynamicObjectDefinitions { get; private set; }
	}
}
