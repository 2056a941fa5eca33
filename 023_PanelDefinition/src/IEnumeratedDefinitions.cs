using System;

namespace PanelDefinition
{
   //
   // Enumerated Types are slightly different than those you're used to, there's no 'names' or Definitions
   // List, because we're using easy-to-manage id/value pairs, with an optional name attribute
   //
   // Enumerated Types consist of a collection of enumerations, which are actually probably defined in an XML file, 
   // but have a different properties than a normal string list in that they each have a string ID, and a value,
   // and in some cases 'displayable' values.
   // These are intended to be interpreted and used as enums so the cost of storage is somewhat slightly more than 
   // an actual enumerated type, but the benefit is that they may be implemented easily.
   // The underlying type of an Enumerated Type, of course, determines the type of the 'value' property
   // The 'ID' property is always nominally a string, and cannot be empty
   //
   // ID is the string used to locate an enumerated type and it must be unique for all enums, and (at least internally) cannot be 'null', nor contain
   // any 'illegal filename' characters
   //
   // For every enumeration entry, the entry must have string ID, string Name, and associated value of the underlying type
   // value types may be any listable type, but, such as String, Boolean, UInt16, UInt32, UInt64, EtcInt16, EtcInt32, EtcInt64
   // deviceChoice is not allowed for the value type.
   //
   // Names and IDs are required to be unique, and are identified by integral type of [0...#Items) for Names and String IDs for IDs

   //
   // Reasonably closely mimics the Enumeration concept
   //
   public interface IEnumeratedDefinitions : IEnumeratedType
   {
      //
      // Attributes - 
      //
      ICDDAttributes Attributes { get; }
   }
}
