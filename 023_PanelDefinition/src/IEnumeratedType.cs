using System;
using System.Collections;
using System.Xml.Serialization;

namespace PanelDefinition
{
   //
   // Reasonably closely mimics the Enumeration concept
   //
   public interface IEnumeratedType : IList
   {
      // Is a particular ID, Name, or Value pair present in this enumeration
      bool Contains(IEnumeratedPair value);

      //
      // Get the type of data for this enumerated type, one of {Integer, Hex, String}
      //
      string DataType { get; }

      //
      // The Default ID, Name, or Value (handling alias mapping, if necessary)
      //
      string DefaultID { get; }
      /// <summary>
      /// The value of the entry that DefaultID names.
      /// </summary>
      object DefaultValue { get; }

      //
      // The Null ID, Name or Value
      //
      string NullID { get; }

      //
      // Conversions
      //
      string GetID(object value);
      string GetName(object value);

      //
      // Names are [0...Length) valued-- careful using this, and would iterate over it
      //
      string[] GetNames();

      //
      // Get the Types from or to IDs
      //
      object GetValueFromID(string id);
      object GetValueFromName(string name);

      //
      // Entry Index Access
      // -returns 0 (first index) for NULL or empty entry (as long as one is available)
      // -returns -1 for failure
      int IndexOf(IEnumeratedPair value);

      //
      // The Name of the Enumeration
      //
      string Name { get; }
   }
}
