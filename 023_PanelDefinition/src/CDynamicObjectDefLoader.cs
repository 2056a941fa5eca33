/*
 * Picks the dynamic definition class for the element under the reader: a "type" attribute equal to
 * "choice" yields CObjectDefChoice, and anything else, including a missing attribute, yields
 * CObjectDefConditional.
 */
using System.Xml;
namespace PanelDefinition
{
	internal class CDynamicObjectDefLoader
	{
		public CDynamicObjectDefLoader()
		{
		}
		public static IDynamicObjectDef LoadDefinition(XmlTextReader xmlRdr){
			if(IsChoice(xmlRdr) == true ){
				return new CObjectDefChoice(xmlRdr);
			}
			return new CObjectDefConditional(xmlRdr);
		}
		protected static bool IsChoice(XmlTextReader xmlRdr){
			string strMemberVal = null;
			strMemberVal = xmlRdr.GetAttribute("type");
			if (strMemberVal == null)
			{
				return false;
			}
			else
			{
				return strMemberVal == "choice";
			}
		}
	}
}
