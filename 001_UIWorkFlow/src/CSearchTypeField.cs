/*
 * Holds three integer identifiers for a search type field. CSearchTypeFields keys these entries by
 * ID, not by FieldID or TypeID.
 */
namespace __UIWorkFlow
{
    public class CSearchTypeField : EDUIWorkflowInterfaces.ISearchTypeField
    {
        protected int m_FieldID;
        protected int m_ID;
        protected int m_TypeID;

        #region ISearchTypeField Members

        public int FieldID
        {
            get
            {
                return m_FieldID;
            }
            set
            {
                m_FieldID = value;
            }
        }

        /// <summary>
        /// CSearchTypeFields uses ID as the collection key, so two fields with the same ID share
        /// one key.
        /// </summary>
        public int ID
        {
            get
            {
                return m_ID;
            }
            set
            {
                m_ID = value;
            }
        }

        public int TypeID
        {
            get
            {
                return m_TypeID;
            }
            set
            {
                m_TypeID = value;
            }
        }

        #endregion
    }
}
