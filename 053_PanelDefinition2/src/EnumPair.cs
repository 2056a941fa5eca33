/*
 * Holds one enumeration entry: its ID name, its resource name, its value parsed to the given data
 * type, and whether it is shown.
 */
using System;
using System.Xml;

namespace PanelDefinition2
{
	public class EnumPair
	{
		public String name;
		public String resName;
		public dynamic value;
		public bool viewable = true;

		public EnumPair(XmlNode node, String dataType)
		{
			name		= node.GetAttribute("name");
			resName		= node.GetAttribute("resName");
			value		= CSimpleDataType.Parse(node.GetAttribute("value"), dataType);
			viewable	= node.GetAttributeBool("isViewable", true);
		}
		
		/// <summary>
		/// Used for generated numeric entries: resName copies name, and viewable stays true.
		/// </summary>
		public EnumPair(String name, String value, String dataType)
		{
			this.name = name;
			this.resName = name;
			this.value = CSimpleDataType.Parse(value, dataType);
		}
	}

}
