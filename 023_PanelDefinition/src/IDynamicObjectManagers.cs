namespace PanelDefinition
{
   //
   // All Dynamic Structures know how to build and populate themselves based upon a
   // Context User provided Object as found in the DynamicObjectChangedEventArgs.
   //
   // Declare a new Instance, and call Resolve with the Chaining Object of which it is a child.
   // Its the developer's responsibility to 'fixup' any addition instances that are needed as a result of changes to the tree from which it was
   // generated, using this flags to help him.
   //
   public interface IDynamicObjectManager
   {
      //
      // The Context Checking mechanism
      //
      IObjectInstance Parent { get; }

      //
      // The Condition which determines if this object is dynamically created
      // Since this manager is only created when the condition is met, false is meanigless but implies that 'if(DynamicObject.Exists)' must be explict
      //
      bool ShouldExist { get; }

      //
      // These have nothing to do with the construction of this node, other than to convey the current name path and that this object was created
      // since it meets the 'ShouldExist' Criterion
      //
      string FullObjectName { get; } // Ie, Namespace.Locator.Type Object Name (IE. Parent.FullObjectName + '.' + Definition.Name)
      /// <summary>
      /// The determinants themselves are exposed through CriticalObjects.
      /// </summary>
      string FullObjectID { get; } // FullObjectName + '.' + Definition.ObjectName or just 'Definition.FullObjectName'

      //
      // The Def of this Object
      //
      IObjectDefinition Definition { get; }

      //
      // Callback after a Dynamic Object is created.
      //
      bool CreatedObject(IObjectInstance obj);

      //
      // We'd like access to the list of critical objects
      //
      IObjectInstances CriticalObjects { get; }

      //
      // The Type of Construction for this DynObject
      //
      DEFTYPE Type { get; }

      //
      // A Notification when a the Dynamic Object has changed
      //
      event DynamicObjectChangedEventHandler DynamicObjectChangedEvent;
   }

   //
   // Properties and indexers are useless without an enumerator.
   //
   public interface IDynamicObjectManagers : System.Collections.ICollection, System.Collections.IEnumerable
   {
      //
      // Invokes CreatedObject with parameter obj
      //
      bool CreatedObject(IObjectInstance obj);

      //
      // Item Indexer
      //
      IDynamicObjectManager this[int index] { get; }
   }
}
