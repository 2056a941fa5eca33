using System;

namespace PanelDefinition
{
   //
   // Object Definitions with their resolution state and counts
   //
   public interface IObjectDefinitions : IDefinitions
   {
      /// <summary>
      /// Adds resolution state, counts and instance creation to a definition set.
      /// </summary>
      IObjectSecurity Security { get; }

      //
      // Factory: Creates the Instances of all these Definitions
      //
      IObjectInstances CreateObjects();

      string CultureCode { get; set; }

      /// <summary>
      /// FullCount includes dynamic elements, while ObjectCount does not necessarily do so.
      /// </summary>
      bool IsResolved { get; }
      int FullCount { get; }
      int ObjectCount { get; }
   }
}
