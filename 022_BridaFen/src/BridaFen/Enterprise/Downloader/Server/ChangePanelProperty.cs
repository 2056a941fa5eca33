/*
 * Holds one serializable change to a panel property (its identifier, data type and value),
 * optionally tied to a module type and module number.
 */
using System;

namespace BridaFen.Enterprise.Downloader.Server
{
	[Serializable()]
	public struct ChangePanelProperty
	{
        public string PropertyID;
        public PanelDataType PropertyType;
        /// <summary>
        /// Typed as object, so a value of any type fits; the stored type is not checked against
        /// PropertyType.
        /// </summary>
        public object Value;
        public string ModuleTypeID;
        public int ModuleID;

        /// <summary>
        /// Chains to the full constructor with an empty module type and module ID zero.
        /// </summary>
        public ChangePanelProperty(String propertyId, PanelDataType propertyType, Object val) : this(propertyId, propertyType, val, "", 0) { }
        public ChangePanelProperty(String propertyId, PanelDataType propertyType, Object val, String moduleTypeId, int modId)
        {
            PropertyID = propertyId;
            PropertyType = propertyType;
            Value = val;
            ModuleTypeID = moduleTypeId;
            ModuleID = modId;
            
        }
	
	}
}
