/*
 * Builds an object definition from the current XML element: an array definition when the isArray
 * attribute converts to true, otherwise a plain CObjectDefinition, which then loads itself from
 * the reader. Convert.ToBoolean throws for text other than "true" or "false".
 */
using System;
using System.Xml;
namespace PanelDefinition
{
	internal class CObjectDefinitionLoader
	{
		public CObjectDefinitionLoader(){
		}

		public static CObjectDefinition LoadObjectDefinition(XmlTextReader xmlRdr){
			if(IsObjectDefinitionArray(xmlRdr) == true){
				CObjectDefinitionArray arrayDef = new CObjectDefinitionArray();
                arrayDef.LoadXml(xmlRdr);
                return arrayDef;
			}
			else{
				CObjectDefinition objectDef = new CObjectDefinition();
                objectDef.LoadXml(xmlRdr);
                return objectDef;
			}
		}
		protected static bool IsObjectDefinitionArray(XmlTextReader xmlRdr){
			string strMemberVal = null;
			strMemberVal = xmlRdr.GetAttribute("isArray");
			if (strMemberVal == null)
			{
				return false;
			}
			else
			{
				return Convert.ToBoolean(strMemberVal);
			}
		}
	}
	//CObjectDefLoader
}
