/*
 * An object definition that is also a collection of element definitions, indexed by position, with
 * bounds and one shared element definition.
 */
namespace PanelDefinition
{
   public interface IObjectDefinitionArray : IObjectDefinition, IObjectInfo, System.Collections.ICollection, System.Collections.IEnumerable
   {
      IObjectDefinition this[int index] { get; }
      int LowerBound { get; }
      int UpperBound { get; }
      IObjectDefinition ElementDefinition { get; }
   }
}
