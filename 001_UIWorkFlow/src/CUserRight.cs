/*
 * Holds a single user right's ID, name and description. CUserRights keys these entries by ID.
 */
using EDUIWorkflowInterfaces;

namespace __UIWorkFlow
{
    public class CUserRight : IUserRight
    {
        protected string m_Description;
        protected string m_Name;

        /// <summary>
        /// CUserRights uses this as the entry key, so rights that share an ID share one key.
        /// </summary>
        protected int m_ID;

        #region IUserRight Members

        public string Description
        {
            get
            {
                return m_Description;
            }
            set
            {
                m_Description=value;
            }
        }

        public int ID
        {
            get
            {
                return m_ID;
            }
            set
            {
                m_ID=value;
            }
        }

        public string Name
        {
            get
            {
                return m_Name;
            }
            set
            {
                m_Name=value;
            }
        }

        #endregion
    }
}
