/*
 * Device-typed lookup over object instances; items that are not devices come back as null.
 */
namespace PanelDefinition2
{
    public class CDeviceInstances : CObjectInstances
    {
        public new CDeviceInstance this[string key]
        {
            get { return base[key] as CDeviceInstance; }
        }
    }
}
//PanelDefinition2
