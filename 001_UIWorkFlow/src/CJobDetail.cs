/*
 * Holds one job detail: a job number, a property ID string and an action on that property, plus a
 * sub-module flag and a descendant ID. The flag and the descendant ID are derived from the
 * property ID when it contains the ".5480(" marker. Both derived setters read m_PropertyID, so
 * PropertyID must be set before IsSubModule or SubModDescendentID for the marker to be seen; the
 * three-argument constructor keeps that order.
 */
using System;

using EDUIWorkflowInterfaces;

namespace __UIWorkFlow
{
    public class CJobDetail : EDUIWorkflowInterfaces.IJobDetail
    {
        private int m_JobID;
        private PROPERTYACTION m_PropertyAction;
        private string m_PropertyID;
        private bool m_IsSubModule;
        private string m_SubModDescendentID;

        public CJobDetail()
        {
            Init();
        }

        /// <summary>
        /// Assigns the property ID first, then passes false and null through the IsSubModule and
        /// SubModDescendentID setters. A property ID that carries the marker therefore still turns
        /// the flag on and fills the descendant ID from its tail.
        /// </summary>
        public CJobDetail(int jobId, string propID, PROPERTYACTION propAction)
        {
            Init();

            m_JobID = jobId;
            m_PropertyID = propID;
            m_PropertyAction = propAction;
            IsSubModule = false;
            SubModDescendentID = null;
        }

        protected void Init()
        {
            m_JobID = 0;
            // The literal 0 converts implicitly to the enum and gives its default value.
            m_PropertyAction = 0;
            m_PropertyID = null;
        }

        #region IJobDetail Members

        public int JobID
        {
            get
            {
                return m_JobID;
            }
            set
            {
                m_JobID = value;
            }
        }


        public EDUIWorkflowInterfaces.PROPERTYACTION PropertyAction
        {
            get
            {
                return m_PropertyAction;
            }
            set
            {
                m_PropertyAction = value;

            }
        }

        public string PropertyID
        {
            get
            {
                return m_PropertyID;
            }
            set
            {
                m_PropertyID = value;
            }
        }

        public bool IsSubModule
        {
            get
            {
                return m_IsSubModule;
            }
            set
            {
                // The marker counts only past index 0, so an ID that starts with ".5480(" is not
                // treated as a sub-module. A match forces true and ignores the value passed in, so
                // the flag cannot be cleared while the marker is present.
                if ( !String.IsNullOrEmpty(m_PropertyID ) && m_PropertyID.IndexOf(".5480(") > 0 )
                {
                    m_IsSubModule = true;
                }
                else
                {
                        m_IsSubModule = value;
                }
            }
        }




        public string SubModDescendentID
        {
            get
            {
                return m_SubModDescendentID;
            }

            set
            {
                // When the marker is found, the value passed in is ignored and the descendant ID
                // becomes everything after the first dot that follows the marker's own dot. For
                // example, with "A.5480(x).B.C" the marker is at 1, the next dot after index 2 is
                // at 9, and the result is "B.C".
                int   markerIndex=0;

                try
                {
                    // A null or empty PropertyID gives -1 here, so the value passed in is
                    // stored as is.
                    markerIndex = String.IsNullOrEmpty(m_PropertyID) ? -1 : m_PropertyID.IndexOf(".5480(");

                    // Both operands of & are evaluated, which does no harm here because
                    // markerIndex was already computed without touching a null string.
                    if (!String.IsNullOrEmpty(m_PropertyID) & markerIndex > 0 )
                    {
                        int end = 0;

                        end = m_PropertyID.IndexOf(".", markerIndex+1);

                        // IndexOf gives -1 when no dot follows the marker, which fails this test
                        // and leaves the previous descendant ID in place.
                        if (end > markerIndex)
                        {
                            m_SubModDescendentID = m_PropertyID.Substring(end + 1, (m_PropertyID.Length - (end + 1)));
                        }
                    }
                    else
                    {
                        m_SubModDescendentID = value;
                    }

                }
                catch ( Exception e)
                {
                    // The error is only traced and not rethrown, so the stored descendant ID stays
                    // as it was.
                    System.Diagnostics.Trace.WriteLine("error in SubModDescendentID: " + e.Message);
                }
            }
        }

        #endregion
    }
}
