/*
 * Event data that carries one panel account together with an accounts collection. The constructor
 * sets both, and their properties can replace them. Nothing here checks that the account belongs
 * to the collection.
 */
using System;

using EDUIWorkflowInterfaces;

namespace __UIWorkFlow
{
    public class CPanelAccountEventArgs : EventArgs
    {
        protected IPanelAccount m_Account;
        protected IPanelAccounts m_Accounts;

        public CPanelAccountEventArgs(IPanelAccount account, IPanelAccounts Accounts)
        {
            m_Account = account;
            m_Accounts = Accounts;
        }

        public IPanelAccount Account { get { return m_Account; } set { m_Account = value; } }
        public IPanelAccounts Accounts { get { return m_Accounts; } set { m_Accounts = value; } }
    }
}
