/*
 * A named device namespace that exposes the object types it contains.
 */
namespace PanelDefinition
{
   public interface IDeviceNamespace
   {
      string Name { get; }

      IObjectTypes ObjectTypes { get; }
   }
}
