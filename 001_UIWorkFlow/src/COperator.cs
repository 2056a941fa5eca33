/*
 * Holds an operator account: name, user name, password, ID, a flag requesting a password change, a
 * description and an active flag. It also holds the operator's user groups and user rights. Both
 * collections are created empty on first read, so neither getter returns null.
 */
using EDUIWorkflowInterfaces;

namespace __UIWorkFlow
{
    public class COperator : IOperator
    {
        protected string m_sOperatorName;
        protected string m_sUserName;
        protected string m_sPassword;
        protected int m_iID;
        protected bool m_bChangePassword;
        protected string m_sDescription;
        protected bool m_bActive;

        protected IUserGroups m_UserGroups;
        protected IUserRights m_UserRights;

        public bool Active { get { return m_bActive; } set { m_bActive = value; } }
        public bool ChangePassword { get { return m_bChangePassword; } set { m_bChangePassword = value; } }
        public string Description { get { return m_sDescription; } set { m_sDescription = value; } }
        public int ID { get { return m_iID; } set { m_iID = value; } }
        public string OperatorName { get { return m_sOperatorName; } set { m_sOperatorName = value; } }
        public string Password { get { return m_sPassword; } set { m_sPassword = value; } }
        public string UserName { get { return m_sUserName; } set { m_sUserName = value; } }

        /// <summary>
        /// Null may be assigned; the next read then replaces it with a new empty CUserGroups.
        /// </summary>
        public IUserGroups UserGroups 
        { 
            get 
            {
                if( m_UserGroups == null )
                {
                    m_UserGroups = new CUserGroups();
                }
                return m_UserGroups; 
            } 
            set 
            { 
                m_UserGroups = value; 
            } 
        }

        /// <summary>
        /// There is no setter, so callers can only reach the list this getter creates.
        /// </summary>
        public IUserRights UserRights { get { if (m_UserRights == null) { m_UserRights = new CUserRights(); } return m_UserRights; } }
    }
}
