/*
 * Carries a user group with an event. The group is settable, so a handler can replace the one the
 * raiser reads afterwards.
 */
using System;
using EDUIWorkflowInterfaces;

namespace __UIWorkFlow
{
    public class CUserGroupEventArgs : EventArgs
    {
        protected IUserGroup m_UserGroup;

        public CUserGroupEventArgs(IUserGroup UserGroup)
        {
            m_UserGroup = UserGroup;
        }

        public IUserGroup UserGroup
        {
            get
            {
                return m_UserGroup;
            }
            set
            {
                m_UserGroup = value;
            }
        }
    }
}
