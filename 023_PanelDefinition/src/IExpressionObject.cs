namespace PanelDefinition
{
   //
   // Used to store determinants in a Dynamic Object Definition that determines the inclusion of the object
   // in a particular device. This particular class is used to resolve Dynamic Object Generation into the
   // context of a particular device (represented here with objPath) to a specific object path
   //
   public interface IExpressionObject
   {
      /// <summary>
      /// The path is written relative to the context; AbsolutePath and Obj are set only after a
      /// successful Resolve.
      /// </summary>
      string ObjectPath { get; } // Used to identify the device path
      bool IsResolved { get; }

      /// <summary>
      /// Returns false on failure, leaving AbsolutePath and Obj null.
      /// </summary>
      bool Resolve(IObjectInstance contextObject); // Resolution of the Object's Expression with respect to the Context Object
      string AbsolutePath { get; } // Note, if Resolve Fails, this will be 'null'
      IObjectInstance Obj { get; } // Reference to the determinant object. Note: if the determinate object is not resolved, this will be 'null'
      string Name { get; }
   }
}
