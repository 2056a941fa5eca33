using System;
using System.Xml.Serialization;

namespace PanelDefinition
{
   /// <summary>
   /// A device's top-level definition: secondary keys, its own type tables and supported
   /// sub-devices.
   /// </summary>
   public interface IDeviceDefinition : IObjectDefinition, IObjectInfo
   {
      // Secondary Keys, e.g. (Namespace, Locator)
      IObjectDefinition this[string key] { get; }
      bool Contains(string key);
      string[] KeyNames { get; }

      //
      // Access to the contained types and, effectively, this device.
      //
      IObjectTypes ObjectTypes { get; }

      //
      // Get the Simple Object Definitions (Simple Types, but maintained separately)
      //
      ISimpleTypes SimpleObjectTypes { get; }

      //
      // Get the Complex Object Definitions (Complex Types, but maintained separately)
      //
      IComplexTypes ComplexObjectTypes { get; }

      //
      // Object Groups
      //
      IObjectGroupTypes ObjectGroupTypes { get; }
      /// <summary>
      /// The group definitions, as opposed to the group types above.
      /// </summary>
      IObjectDefGroups ObjectDefGroups { get; }


      //
      // This Device Supports Sub-devices of this type
      //
      IDeviceDefinitions SupportedSubDevices { get; }
   }
}
