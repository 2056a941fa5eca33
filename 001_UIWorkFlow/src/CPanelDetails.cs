/*
 * Wraps one panel instance together with a lock flag that callers toggle through Lock and Unlock.
 * Each call checks the current state before changing it, so the calls must alternate, starting
 * with Lock, because a new wrapper is unlocked.
 */
using System;
using PanelDefinition;
using EDUIWorkflowInterfaces;

namespace __UIWorkFlow
{
        public class CPanelDetails
        {           
            protected IPanelInstance m_PanelInstance=null;            
            protected bool m_Locked = false;

            public CPanelDetails(PanelDefinition.IPanelInstance panelInstance)
            {
                Details = panelInstance;
                m_Locked = false;
            }

            public PanelDefinition.IPanelInstance Details { get; private set; }

            public bool IsLocked
            {
                get { return m_Locked; }
            }

            /// <summary>
            /// If already locked, this throws ApplicationException naming the panel's
            /// FullObjectName, so a second Lock without an Unlock in between fails. The message is
            /// built from Details, so Details must be non-null for that path.
            /// </summary>
            public void Lock()
            {
                if (m_Locked)
                {
                    throw new ApplicationException(
                       string.Format("PanelDetails are already locked : {0}", Details.FullObjectName));
                }

                m_Locked = true;
            }

            /// <summary>
            /// This mirrors Lock: calling Unlock on an unlocked wrapper, including a freshly built
            /// one, throws instead of being ignored.
            /// </summary>
            public void Unlock()
            {
                if (!m_Locked)
                {
                    throw new ApplicationException(
                       string.Format("PanelDetails are already unlocked : {0}", Details.FullObjectName));
                }

                m_Locked = false;
            }
                        
        }
}
