using System;
using System.Xml.Serialization;

namespace PanelDefinition
{
   //
   // Describes the interface for all the properties for an individual device, may include a hierarchy of device properties
   //
   public interface IObjectInstanceInfo : IObjectInfo
   {
      //
      // Determines if this there are (now?) modified values-- to changes, things must be reloaded, etc.
      //
      bool IsDirty { get; }

      //
      // Called to becomes not ClientDirty
      //
      void Clean();

      //
      // Called to reset the device to its initial value
      //
      void Reset();

      //
      // Determines if this device was dynamically created
      //
      bool IsDynamic { get; }

      //
      // The device associated with the topmost object in the device tree to which this object belongs
      //
      IDeviceInstance Device { get; }

      //
      // Root of this object-instance tree
      //
      IObjectInstance Root { get; }

      //
      // Parent of this object instance
      //
      IObjectInstance Parent { get; }

      //
      // Children of this Definition Tree. When deriving from this
      // class, make sure to 
      //
      // Get Children from Children and append 'DynamicChildren'
      //
      IObjectInstances Children { get; }

      //
      // The Repeated Definitions in the data tree with ALL descendents from Children and DynamicChildren
      //
      IObjectInstances Descendents { get; }

      //
      // The Repeated Definitions in the data tree with SIMPLE descendents from Children and DynamicChildren
      //
      IObjectInstances SimpleDescendents { get; }

      //
      // The Repeated Definitions in the data tree with Complex descendents from Children and DynamicChildren
      //
      IObjectInstances ComplexDescendents { get; }

      //
      // Used to determine what type of device opened this object (for example, putting a UInt8Array into an Array will have problems).
      //
      // Note: Unlike ObjectDefininition.Container, the Instance.Container does not necessarily identify an 'uploadable device'
      //
      IObjectInstance Container { get; }

      //
      // Find the object considered to be the Components Root.
      //  null if not within a component object
      //
      IObjectInstance ComponentRoot { get; }

      //
      // The Dynamic Objects that may have been added to the object
      //
      IObjectInstances DynamicChildren { get; }

      //
      // List of Dynamic Children Object Generators
      //
      IDynamicObjectManagers DynamicChildGenerators { get; }

      //
      // List of critical objects that must reside in the device for a context to determine Child elements of this object
      //
      IObjectInstances CriticalObjects { get; }
      /// <summary>
      /// Raised when the value changes.
      /// </summary>
      event ValueChangedEventHandler ValueChangedEvent;

      //
      // Event signalling to the host device instance that a dynamic event occurred.
      //
      event DynamicObjectChangedEventHandler DyanmicObjectsChanged;

      //
      // Gets the corresponding Object Definition
      //
      IObjectDefinition ObjectDefinition { get; }
   }
}
