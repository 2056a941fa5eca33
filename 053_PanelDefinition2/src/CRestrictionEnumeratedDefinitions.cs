/*
 * Builds an enumerated restriction from a restriction XML node. It records the node, its default
 * and null ids and the data type. It then walks the node's direct children, adding each
 * EnumeratedPair to an EnumList for that data type and indexing each CDDAttribute by its name.
 */
using System.Collections.Generic;

namespace PanelDefinition2
{
	/// <summary>
	/// Summary description for CEnumeratedValues.
	/// </summary>
	public class CRestrictionEnumeratedDefinitions : CRestrictionEnum
	{
		public Dictionary<string, System.Xml.XmlNode> Attributes { get; protected set; }
		
		/// <summary>
		/// Constructor 
		/// </summary>
		public CRestrictionEnumeratedDefinitions(string typeName, string dataType, System.Xml.XmlNode restriction, CResourceStrings res)
		{
			m_Res = res;

			m_EnumerationName= typeName;
			DataType = dataType;
			m_DefaultID = restriction.GetAttribute("default");
			m_NullID = restriction.GetAttribute("null");
			m_Restriction = restriction;

			m_List = new EnumList(dataType);
			Attributes = new Dictionary<string, System.Xml.XmlNode>();
			

			// Children with any other name are skipped. Two pairs with the same name make the
			// keyed EnumList throw, and two CDDAttribute nodes with the same name make the
			// dictionary throw.
			foreach(System.Xml.XmlNode node in restriction.ChildNodes)
			{
				switch(node.Name)
				{
					// Get EnumeratedPair child nodes
					case "EnumeratedPair":
						m_List.Add(new EnumPair(node, dataType));
						break;

					// CDDAttribute
					case "CDDAttribute":
						Attributes.Add(node.GetAttribute("name"), node);
						break;
				}
			}
		}
	}
}
