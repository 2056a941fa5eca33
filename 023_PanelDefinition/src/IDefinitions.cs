/*
 * Describes a non-generic collection of object definitions that can be read by position or key,
 * looked up by name or listed by name, and that maps one enumerated type to another.
 */
using System;

namespace PanelDefinition
{
   //
   // Collection of Object Definitions
   //
   public interface IDefinitions : System.Collections.ICollection, System.Collections.IEnumerable
   {
      IObjectDefinition this[int index] { get; }
      IObjectDefinition this[string key] { get; }

      bool Contains(IObjectDefinition value);
      bool Contains(string key);

      int IndexOf(IObjectDefinition value);

      IObjectDefinition GetDefinitionFromName(string name);
      string[] GetNames();

      IEnumeratedType Enumerate(IEnumeratedType enumeration);
   }
}
