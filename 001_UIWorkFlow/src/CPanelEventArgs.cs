/*
 * Event data that carries one panel to handlers. The constructor sets it, and the Panel property
 * can replace it.
 */
using System;

using EDUIWorkflowInterfaces;

namespace __UIWorkFlow
{
    public class CPanelEventArgs : EventArgs
    {
        protected IPanel m_Panel;

        public CPanelEventArgs(IPanel panel)
        {
            m_Panel = panel;
        }


        public IPanel Panel { get { return m_Panel; } set { m_Panel = value; } }
    }
}
