/*
 * A named node in a namespace tree that exposes its types, its parent and its child namespaces.
 */
namespace PanelDefinition
{
   public interface INamespace
   {
      string Name { get; }

      IObjectTypes Types { get; }

      INamespace Parent { get; }

      INamespaces Children { get; }
   }
}
