/*
 * Declares a named attribute whose value is an untyped object, and a non-generic collection of
 * such attributes that can be read by position or by name.
 */
using System;

namespace PanelDefinition
{
   //
   // A Named Attribute
   //
   public interface ICDDAttribute
   {
      string Name { get; }
      object Value { get; }
   }

   //
   // Collection of Attributes
   //
   public interface ICDDAttributes : System.Collections.ICollection, System.Collections.IEnumerable
   {
      ICDDAttribute this[int index] { get; }
      ICDDAttribute this[string key] { get; }

      bool Contains(ICDDAttribute value);
      bool Contains(string key);

      int IndexOf(ICDDAttribute value);
   }
}
