using System;

namespace PanelDefinition
{
   //
   // Named Interface-- give a set of keys, this
   //
   public interface INamedStringList : System.Collections.ICollection, System.Collections.IEnumerable
   {
      //
      // Returns the Secondary Key Names for the Device Type
      //
      string[] KeyNames { get; }

      //
      // The Primary Key of this Instance
      //
      string PrimaryKey { get; }

      //
      // The Name String of the Primary key
      //
      string PrimaryKeyName { get; }

      //
      // Access to the key strings via index
      //
      string this[int index] { get; }

      //
      // Access via key name
      //
      string this[string keyName] { get; }
   }
}
