namespace PanelDefinition
{
   //
   // Object Choice Definition
   //
   public interface IObjectDefChoice : IDynamicObjectDef
   {
      /// <summary>
      /// Choices holds the candidate definitions; ObjectChooser selects one of them.
      /// </summary>
      ICDDAttributes Attributes { get; }

      //
      // The Expression Object that selects the Choice
      //
      IExpressionObject ObjectChooser { get; }

      //
      // The Set of Definitions from which to choose
      //
      IObjectDefinitions Choices { get; }

      /// <summary>
      /// Fills the given set with the candidate definitions and returns a count.
      /// </summary>
      int FillChoices(IObjectDefinitions defs);
   }
}
