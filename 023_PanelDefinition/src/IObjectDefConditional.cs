namespace PanelDefinition
{
   //
   // Object Conditional Definition
   //
   public interface IObjectDefConditional : IDynamicObjectDef
   {
      //
      // Get the Boolean Expression for the Defined Object
      //
      ILogicalExpression CreationExpression { get; }
   }
}
