/*
 * Holds a user group's ID, name, description and rights. The rights collection is created on
 * demand, so Rights always has a value to add to.
 */
using EDUIWorkflowInterfaces;

namespace __UIWorkFlow
{
    public class CUserGroup : IUserGroup
    {
        protected int m_iID;
        protected string m_sName;
        protected string m_sDescription;
        protected IUserRights m_UserRights=null;

        #region IUserGroup Members

        public string Description
        {
            get
            {
                return m_sDescription;
            }
            set
            {
                m_sDescription=value;
            }
        }

        public int ID
        {
            get
            {
                return m_iID;
            }
            set
            {
                m_iID=value;
            }
        }

        public string Name
        {
            get
            {
                return m_sName;
            }
            set
            {
                m_sName=value;
            }
        }

        /// <summary>
        /// The getter never returns null. An empty field, including one set to null, is replaced
        /// with a new empty CUserRights on read, so callers can add rights without checking.
        /// Entries are keyed by right ID.
        /// </summary>
        public IUserRights Rights
        {
            get
            {
                if (m_UserRights == null)
                {
                    m_UserRights = new CUserRights();
                }

                return m_UserRights;
            }
            set
            {
                m_UserRights=value;
            }
        }

        #endregion
    }
}
