/*
 * A non-generic collection of expression objects that can be read by position.
 */
namespace PanelDefinition
{
   public interface IExpressionObjects : System.Collections.ICollection, System.Collections.IEnumerable
   {
      IExpressionObject this[int index] { get; }
   }
}
