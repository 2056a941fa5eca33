namespace PanelDefinition
{
   //
   // Logical Expression's are booleans that currently evaluate to True or False only
   //
   public interface ILogicalExpression
   {
      //
      // Evaluates the current expression, return conditional
      //
      bool Evaluate();

      //
      // What the underlying expression is. This will relate back to the XML version of the Dynamic Object Generator
      //
      string ToString();
   }

   //
   // Logical Expression List*
   //
   public interface ILogicalExpressions : System.Collections.ICollection, System.Collections.IEnumerable
   {
      /// <summary>
      /// Expressions are reached by position; Add returns the index of the new entry.
      /// </summary>
      ILogicalExpression this[int index] { get; }

      //
      // Add an Expressionto the list
      //
      int Add(ILogicalExpression exp);
   }
}
