/*
 * Resolves a dotted object path within a device definition to a description of the simple-typed
 * object at its end. Create walks the path through PanelType and the complex type definitions. The
 * constructor then copies the simple type's data type, type name and restriction and looks up a
 * display name.
 */
using System;
using System.Linq;
using System.Text;
using System.Xml;

namespace PanelDefinition2
{
    public class CObjectDefinition
    {
        internal CObjectDefinition(CSimpleObjectType simpleType,
            XmlNode objectDefinition, string parentTypeName, CResourceStrings resourceStrings)
        {
            BaseObjectName = objectDefinition.GetAttribute("objectName");
            BaseObjectID = objectDefinition.GetAttributeInt("baseID", 0);
            // Construct the default resource name.
            string resname = string.Format("{0}_{1}", BaseObjectName, parentTypeName);
            Name = resourceStrings.GetString(resname, "resName", objectDefinition.GetAttribute("resName"));
            DataType = simpleType.DataType;
            TypeName = simpleType.TypeName;
            Restriction = simpleType.Restriction;

        }

        internal static CObjectDefinition Create(string id, CDeviceDefinition panel)
        {
            // The first portion is never read, and resolution starts at portions[1]. Example:
            // Dev.Volume.Gain(2) splits into Dev, Volume and Gain(2). Volume is found in PanelType
            // by baseID or objectName, and its objectTypeName selects a complex type. Gain, with
            // the parenthesised index stripped, is found among that type's object definitions, and
            // the last objectTypeName must name a simple type.
            string[] portions = id.Split(new string [] {"."}, StringSplitOptions.RemoveEmptyEntries);
            if (portions.Length < 2)
                return null;

            // Work through portions to find the simple object type.
            string name;
            string parentType = panel.PanelNamespace.PanelType.GetAttribute("typeName");
            name = (portions[1].Contains("(")) ? portions[1].Substring(0, portions[1].IndexOf("(")) : portions[1];
            XmlNode node;
            // An object may be identified either by its ID or by its name,
            // so both are checked here.
            node = panel.PanelNamespace.PanelType.SelectSingleNode(String.Format("ObjectDefinition[@baseID='{0}']", name));
            if (node == null)
                node = panel.PanelNamespace.PanelType.SelectSingleNode(String.Format("ObjectDefinition[@objectName='{0}']", name));
            if (node != null)
            {
                string objType = node.GetAttribute("objectTypeName");
                for (int i = 2; i < portions.Length; ++i)
                {
                    CComplexObjectType complexType = panel.PanelNamespace.ComplexObjectTypes[objType];
                    if (complexType == null)
                        return null;
                    name = (portions[i].Contains("(")) ? portions[i].Substring(0, portions[i].IndexOf("(")) : portions[i];
                    // Same as above
                    node = complexType.ObjectDefinitions.Values.SingleOrDefault(item => item.GetAttribute("baseID") == name || item.GetAttribute("objectName") == name);
                    if (node == null)
                        return null;
                    // parentType tracks the type that contains the current node, so the resource
                    // key uses the innermost complex type, or the panel type for a two-part path.
                    parentType = objType;
                    objType = node.GetAttribute("objectTypeName");
                }

                CSimpleObjectType simpleType = panel.PanelNamespace.SimpleObjectTypes[objType];
                if (simpleType != null)
                    return new CObjectDefinition(simpleType, node, parentType, panel.ResourceStrings);
            }
            

            return null;
        }

        public string BaseObjectName
        {
            get;
            private set;
        }
        public int BaseObjectID
        {
            get;
            private set;
        }
        public string Name
        {
            get;
            private set;
        }
        public string DataType
        {
            get;
            private set;
        }
        public string TypeName
        {
            get;
            private set;
        }
        public CRestriction Restriction
        {
            get;
            private set;
        }
    }
    //CObjectDefinition
}
//PanelDefinition2
