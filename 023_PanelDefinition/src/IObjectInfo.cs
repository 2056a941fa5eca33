/*
 * Gathers the descriptive members that object definitions and object instances share: display
 * names, object names and IDs, keys, help ID and attributes. It also exposes shape flags (array,
 * element, complex, simple, component, device), counts and indices, and the type, restrictions,
 * security, string resources and culture. Only Restrictions and CultureCode can be set.
 */
using System;

namespace PanelDefinition
{
   //
   // Common Information for Object Definitions and Object Instances
   //
   public interface IObjectInfo
   {
      string FullName { get; }
      string Name { get; }
      string Description { get; }

      string FullObjectName { get; }
      string ObjectName { get; }
      string BaseObjectName { get; }

      string FullObjectID { get; }
      string ObjectID { get; }
      int BaseObjectID { get; }

      INamedStringList Keys { get; }
      string HelpID { get; }
      ICDDAttributes Attributes { get; }

      bool IsArray { get; }
      bool IsArrayElement { get; }
      bool IsComplex { get; }
      bool IsSimple { get; }
      bool IsComponent { get; }
      bool IsComponentMember { get; }
      bool IsDevice { get; }

      int ObjectCount { get; }
      int[] Indices { get; }

      IObjectType Type { get; }
      string DataType { get; }
      IValueRestrictions Restrictions { get; set; }
      IObjectSecurity Security { get; }
      IStringResources StringResources { get; }
      string CultureCode { get; set; }

      string CustomEditorID { get; }
      string ExpandChildren { get; }
   }
}
