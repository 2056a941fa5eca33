namespace PanelDefinition
{
   //
   // IEnumeratedPair is a dual of an id, name, value pair for an enumerated entry
   //
   //
   public interface IEnumeratedPair
   {
      //
      // Unique Entry in an Enumeration - may not appear in lower or upper case within a single enumeration with alias values enabled
      //
      bool IsNumeric { get; }

      //
      // There are numeric versus string ID keys:
      //
      bool IsLocalizable { get; }

      //
      // Access to the ID
      //
      string ID { get; }  // This can never be null unless it's the nullType, then 'this.ID == this.DefaultID == null'

      //
      // Name
      //
      string Name { get; } // This can never be null, will return the value of ID if there is no name associated with this type

      //
      // The value may ONLY have these built-in types
      // Values may be null, and this argues that all variables may hold an 'undefined' value, which is useful.
      //
      object Value { get; } // This can be anything
   }
}
