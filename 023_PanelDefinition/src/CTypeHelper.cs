using System;
using System.ComponentModel;

namespace PanelDefinition
{
    /// <summary>
    /// 
    /// CTypeHelper is a  static class with no public instance members.
    /// </summary>
    public class CTypeHelper
    {
        /// <summary>
        /// Throws ArgumentException for a non-interface type. A null argument throws
        /// NullReferenceException instead.
        /// </summary>
        public static PropertyDescriptorCollection GetInterfaceProperties(Type interfaceType)
        {
            if (!interfaceType.IsInterface)
            {
                throw (new System.ArgumentException("Type argument must be typeof an interface.",
                    "interfaceType"));
            }

            Type currIfType = interfaceType;

            // build an array containing the parent interface types.
            Type[] parentIfaces = currIfType.GetInterfaces();
            
            // Get the properties of the current interface.
            PropertyDescriptorCollection pdc =
                TypeDescriptor.GetProperties(currIfType);

            // Start building the the PropertyDescriptorCollection to return.
            PropertyDescriptorCollection retPDC =
                new PropertyDescriptorCollection(null);

            // Copy the properties of the current interface type
            // to the PropertyDescriptorCollection to return.
            foreach (PropertyDescriptor pd in pdc)
                retPDC.Add(pd);

            // Add properties of the interface types to the
            // PropertyDescriptorCollection to return.
            for (int i = 0; i < parentIfaces.Length; i++)
            {
                // A property declared on more than one interface in the chain appears once for
                // each declaring interface.
                foreach (PropertyDescriptor subPD in TypeDescriptor.GetProperties(parentIfaces[i]))
                    retPDC.Add(subPD);
            }
            return retPDC;
        }
    }
}
