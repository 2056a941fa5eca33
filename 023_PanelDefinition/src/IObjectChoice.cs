namespace PanelDefinition
{
   //
   // A Device Choice 'DynamicObjectManager' concrete implementation.
   // This object resolves, after provider has finished initializing, and its context has been established, to one of the following:
   // 1. A Device Stub, a Complex Object Stub, a Complex Object, an Array, or an ArrayElement.
   // The critical object, of course, is the ChosenDevice's ListView Data Value or 'Chosen Value' which ideally would reside inside the ChosenDevice (ObjectChoice)
   //
   // A Note on *DeviceChoice Objects:
   // *DeviceChoices are not valid where an upstream device is choosing a downstream sub-device.
   // *DeviceChoices can only reference a child object of the scope, as they are resolved using the same rules as dynamic objects,
   // *The state of a DeviceChoice is that of having or not having a valid  choice. So, therefore, when instantiated at device-tree-building-time,
   //  device choice INSIDE another device will not be fully constructed until the scope becomes active.
   // *DeviceChoices requires Access to the parent
   //
   public interface IObjectChoice : IDynamicObjectManager
   {
      //
      // Interestingly, when a choice is created, you must make it a child of one of the contained choices
      // or an XML Document exception is raised.
      // The basic idea is that once you create a device choice, it becomes a child of the last non-choice parent that you have accessed,
      // thus you should not access children of the device choice, if possible
      //
      // Use this, perhaps, to resolve
      //
      IObjectDefinition PreviousDefinition { get; }

      // 
      // This is the previous Full ID (PreviousDefintion.FullID); in this instance in which we were contained prior to being chosen
      // Device Choices may be restructured subsequent to a choice being made if they are children of NULL Nodes, Complex Types, and Arrays-- but
      // not ArrayElements.
      //
      string PreviousFullObjectID { get; }

      //
      // The Set of Choices from which to choose-- used to populate the selection field.
      //
      IObjectDefinitions Choices { get; }

      //
      // The Instance for the Chosen Object
      // Use this to populate an object
      //
      IObjectInstance CreateObject();
   }
}
