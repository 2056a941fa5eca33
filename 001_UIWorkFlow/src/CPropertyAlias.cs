/*
 * Pairs an alias value with a panel type and a property ID. CPropertyAliases keys these pairs by
 * the alias name together with the panel type's ID.
 */
using EDUIWorkflowInterfaces;

namespace __UIWorkFlow
{
    public class CPropertyAlias : IPropertyAlias
    {
        protected PROPERTY_ALIAS m_Alias;
        protected IPanelType m_PanelType;
        protected string m_PropID;

        #region IPropertyAlias Members

        public PROPERTY_ALIAS AliasName
        {
            get
            {
                return m_Alias;
            }
            set
            {
                m_Alias = value;
            }
        }

        /// <summary>
        /// The explicit interface member routes to AliasName, so both names read and write m_Alias.
        /// </summary>
        PROPERTY_ALIAS IPropertyAlias.Alias
        {
            get
            {
                return this.AliasName; 
            }
            set
            {
                 this.AliasName =  value;
            }
        }

        /// <summary>
        /// The getter never returns null. An empty field, including one set to null, is replaced
        /// with a new CPanelType on read, and that new type's ID then forms part of the
        /// CPropertyAliases key.
        /// </summary>
        public IPanelType PanelType
        {
            get
            {
                if (m_PanelType == null)
                {
                    m_PanelType = new CPanelType();
                }

                return m_PanelType;
            }
            set
            {
                m_PanelType = value;
            }
        }

        public string PropID
        {
            get
            {
                return m_PropID;
            }
            set
            {
                m_PropID=value;
            }
        }
        #endregion
    }
}
