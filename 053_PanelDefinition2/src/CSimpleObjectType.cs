/*
 * Reads a simple object type from an XML node: its typeName and dataType attributes, plus a
 * restriction that CRestriction.Create builds from the direct Restrictions child. SelectSingleNode
 * returns null when that child is missing.
 */
using System.Xml;

namespace PanelDefinition2
{
	/// <summary>
	/// Summary description for CSimpleObjectType.
	/// </summary>
	public class CSimpleObjectType
	{
		public CSimpleObjectType(XmlNode node, CResourceStrings res)
		{
			TypeName = node.GetAttribute("typeName");
			DataType = node.GetAttribute("dataType");
			XmlNode restrictionNode = node.SelectSingleNode("Restrictions");
			Restriction = CRestriction.Create(restrictionNode, TypeName, DataType, res);
		}

		public string TypeName { get; private set; }
		public string DataType { get; private set; }
		public CRestriction Restriction { get; private set; }
	}
}
