using System;
using System.Collections.Generic;

namespace PanelDefinition
{
   //
   // Object Groups within a Device Type
   //
   public interface IObjectDefGroup
   {
      //
      // The Group Type
      //
      string GroupType { get; }

      //
      // The Name of this Group
      //
      string Name { get; }

      //
      // Get the Description of this Group
      //
      string Description { get; }

      //
      // Gets a list of Definitions associated with this group
      //
      IObjectDefinitions Members { get; }
   }

   //
   // Groups within the Device Type
   //
   public interface IObjectDefGroups : System.Collections.ICollection, System.Collections.IEnumerable
   {
      IObjectDefGroup this[int index] { get; }
      IObjectDefGroup this[string key] { get; }

      bool Contains(IObjectDefGroup value);
      bool Contains(string key);

      int IndexOf(IObjectDefGroup value);
   }
}
