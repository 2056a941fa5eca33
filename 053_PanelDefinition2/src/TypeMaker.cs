/*
 * Builds enum types at run time from a device panel's type definitions and converts values to and
 * from them. Each instance owns one run-only dynamic assembly and module, and every type it builds
 * lives there. GetDefType first returns a type already built under the requested name; otherwise
 * it builds one from a simple type's enumeration restriction or from a complex type's object
 * definitions. GetEnumValue and Parse get their type through GetDefType and then use Enum.Parse.
 */
using System;
using System.Diagnostics;
using System.Linq;
using System.Reflection;
using System.Reflection.Emit;
using System.Xml;

namespace PanelDefinition2
{
    public class TypeMaker
    {
        private CDeviceInstance m_panel;
        private AssemblyBuilder mAssemblyBuilder;
        private ModuleBuilder mModuleBuilder;

        #region Create
        public TypeMaker(CDeviceInstance panel)
        {
            m_panel = panel;
            mAssemblyBuilder = AppDomain.CurrentDomain.DefineDynamicAssembly(new AssemblyName("TempAssembly"), AssemblyBuilderAccess.Run);
            mModuleBuilder = mAssemblyBuilder.DefineDynamicModule("TempModule");
        }
        #endregion

        public Type GetDefType(string typeName)
        {
            // Returns a type already created in this module, so a repeated request reuses it
            // instead of calling DefineEnum again with a name the module already holds.
            Type panelStringEnum = mModuleBuilder.GetType(typeName);
            if (panelStringEnum != null)
                return panelStringEnum;

            CRestrictionEnum restrictionEnum=null;

            restrictionEnum=GetRestrictionEnum(typeName);
            if (restrictionEnum!=null)
                return CreateEnumType(restrictionEnum.Name,restrictionEnum.GetNames(),restrictionEnum.GetValues());

            CComplexObjectType cot=null;
            if (m_panel.DeviceDefinition.PanelNamespace.ComplexObjectTypes.ContainsKey(typeName))
                cot=m_panel.DeviceDefinition.PanelNamespace.ComplexObjectTypes[typeName];
            if (cot!=null)
            {
                //use base object to restrict the enum list
                XmlNode baseobjectdef=cot.ObjectDefinitions.SingleOrDefault(item => item.Value.GetAttribute("baseID")=="0").Value;
                if (baseobjectdef!=null)
                    restrictionEnum=GetRestrictionEnum(baseobjectdef.GetAttribute("objectTypeName"));

                var namelist=new System.Collections.Generic.List<string>();
                var indexlist=new System.Collections.Generic.List<object>();
                if (restrictionEnum!=null)
                {
                    foreach (XmlNode obj in cot.ObjectDefinitions.Values)
                    {
                        if (obj.GetAttribute("baseID")=="0")//the base object should't be added to the enumlist!!!
                            continue;
                        foreach (string id in restrictionEnum.GetIDs())
                        {
                            string name=obj.GetAttribute("objectName");
                            // An ID matches when it is the value, an underscore and the object
                            // name: value 3 with objectName "Alarm" matches ID "3_Alarm", and that
                            // object becomes literal Alarm = 3.
                            if(!string.IsNullOrEmpty(name) && id.Equals(restrictionEnum.GetValueFromID(id).ToString()+"_"+name))
                            {
                                namelist.Add(obj.GetAttribute("objectName"));
                                indexlist.Add(restrictionEnum.GetValueFromID(id));
                            }
                        }
                    }
                    return CreateEnumType(typeName,namelist.ToArray(),indexlist.ToArray());
                }
                else
                {
                    // Without a base enumeration, every object, the base one included, is listed
                    // with its baseID as the literal value; a missing or non-numeric baseID makes
                    // Convert.ToInt32 throw.
                    foreach (XmlNode obj in cot.ObjectDefinitions.Values)
                    {
                        namelist.Add(obj.GetAttribute("objectName"));
                        indexlist.Add(obj.GetAttribute("baseID"));
                    }
                    return CreateEnumType(typeName,namelist.ToArray(),indexlist.ToArray());
                }
            }

            // Debug.Fail shows only in debug builds; otherwise null is returned, and the callers
            // below pass it to Enum methods, which throw.
            Debug.Fail("Unable to create type.");
            return null;
        }

        private CRestrictionEnum GetRestrictionEnum(string typeName)
        {
            CSimpleObjectType st=null;
            if (m_panel.DeviceDefinition.PanelNamespace.SimpleObjectTypes.ContainsKey(typeName))
                st=m_panel.DeviceDefinition.PanelNamespace.SimpleObjectTypes[typeName];
            if (st!=null)
            {
                if (st.Restriction.Type==RESTRICTION_TYPE.RESTRICTION_ENUM)
                    return st.Restriction as CRestrictionEnum;
            }
            return null;
        }

        private Type CreateEnumType(string sEnumName,string[] sList,object[] iIndex)
        {
            // 建立枚舉類別
            EnumBuilder enumbuilder=mModuleBuilder.DefineEnum(sEnumName,TypeAttributes.Public,typeof(int)); //因為要接 int 型態的儲存格值
            for (int i=0; i<sList.Length; i++)
            {
                enumbuilder.DefineLiteral(sList[i],Convert.ToInt32(iIndex[i]));
            }
            return enumbuilder.CreateType();
        }

        public Object GetEnumValue(string typeName,object value)
        {
            Type enumType=GetDefType(typeName);
            // Maps an int or enum value to its member name and parses it back, so 3 yields the
            // boxed member whose value is 3; a value with no member gives a null name, and
            // Enum.Parse throws.
            return Enum.Parse(enumType,Enum.GetName(enumType,value));
        }
        public Object Parse(string typeName,string value)
        {
            Type enumType=GetDefType(typeName);
            return Enum.Parse(enumType,value);
        }
    }
}
