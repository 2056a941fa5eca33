using System;

namespace PanelDefinition
{
    /// <summary>
    /// CPanelDefinition reads the definition files and allows access to the Panel Object Types.
    /// </summary>
    public class CPanelDefinitions : CDeviceDefinitions
    {
        #region Public Constructors
        /// <summary>
        /// The culture code is passed unchanged to CDeviceDefinitions.
        /// </summary>
        public CPanelDefinitions(string sCultureCode)
            : base(sCultureCode)
        {
        }
        #endregion
    }
}
