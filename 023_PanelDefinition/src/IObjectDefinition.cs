using System;
using System.Xml.Serialization;

namespace PanelDefinition
{
   /// <summary>
   /// A definition node that can create instances once IsResolved is true.
   /// </summary>
   public interface IObjectDefinition : IObjectInfo
   {   
      //
      // Factory: Creates an ObjectInstance(MyClass derives from ObjectInstance)
      //
      IObjectInstance CreateObject();

      //
      // Elements contained by the Object (not necessarily valid before Resolution) (-1 if not resolved).
      // This includes any dynamic elements created by DynamicObjectGenerators
      //
      int FullCount { get; }

      //
      // Is this Object Definition Prepared to create an object?
      //
      bool IsResolved { get; }

      //
      // Get the (This) Device (this)
      //
      IDeviceDefinition Device { get; }

      //
      // Root of the definition tree in which this object is defined, (may not be from this XML doc, mind you)
      //
      IObjectDefinition Root { get; }

      //
      // Parent of this definition in the definition tree
      //
      IObjectDefinition Parent { get; }

      //
      // Children of this Definition Tree
      //
      IObjectDefinitions Children { get; }

      //
      // The Repeated Definitions in the data tree with ALL Descendents
      //
      IObjectDefinitions Descendents { get; }

      //
      // The Repeated Definitions in the data tree, for SIMPLE Descendents
      //
      IObjectDefinitions SimpleDescendents { get; }

      //
      // The Repeated Definitions in the data tree, for COMPLEX Descendents
      //
      IObjectDefinitions ComplexDescendents { get; }

      //
      // Used to determine what type of device opened this object (for example, putting a UInt8Array into an Array will have problems).
      //
      // For example, a buffer that actually has 100 or so items, but it is really a buffer, uploads some number (not necessarily 100) of '
      // 'collection elements' at a particular uploaded device device instance. This element will be the device instance container of the children.
      //
      IObjectDefinition Container { get; }

      //
      // Find the definition considered to be the Components Root, returns null if not within a component object
      //
      IObjectDefinition ComponentRoot { get; }
      
      //
      // If this object has dynamical elements, determine that here 'Non-Null'
      //
      IDynamicObjectDefs DynamicObjectGenerators { get; }
   }
}
