/*
 * Builds a panel type either empty or as a copy of the ID, culture code, name and revision of
 * another panel type.
 */
using PanelDefinition;
using EDUIWorkflowInterfaces;

namespace __UIWorkFlow
{
    public class CPanelType : CDeviceType, EDUIWorkflowInterfaces.IPanelType
    {

        public CPanelType()
            : base()
        {
        }

        /// <summary>
        /// Calls Init before copying, so a null source leaves the object as Init left it.
        /// </summary>
        public CPanelType(EDUIWorkflowInterfaces.IPanelType panelType)
            : base()
        {
            Init();

            if (panelType != null)
            {
                this.m_ID = panelType.ID;
                this.m_CultureCode = panelType.CultureCode;
                this.m_Name = panelType.Name;
                this.m_Revision = panelType.Revision;
            }
        }
    }
}
