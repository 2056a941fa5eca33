/*
 * A non-generic collection of namespaces that can be read by position or key, with membership
 * checks and index lookup.
 */
namespace PanelDefinition
{
   //
   // Collection of Namespaces
   //
   public interface INamespaces : System.Collections.ICollection, System.Collections.IEnumerable
   {
      INamespace this[int index] { get; }
      INamespace this[string key] { get; }

      bool Contains(INamespace value);
      bool Contains(string key);

      int IndexOf(INamespace value);
   }
}
