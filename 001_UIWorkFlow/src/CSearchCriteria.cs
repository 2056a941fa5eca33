/*
 * Holds search parameters with fixed defaults that Clear restores. Both constructors call Clear
 * first. The copy constructor then overwrites all four values from the source, if one is given.
 */
using EDUIWorkflowInterfaces;

namespace __UIWorkFlow
{
    public class CSearchCriteria: ISearchCriteria
    {
        protected string m_SearchIDs;
        protected string m_LookFor;
        protected int m_MaxRecords;
        protected string m_Filter;

       public CSearchCriteria()
        {
            Clear();
        }

        /// <summary>
        /// A null source leaves the same state as the parameterless constructor.
        /// </summary>
        public CSearchCriteria(ISearchCriteria srch)
        {
            Clear();

            if (srch != null)
            {
                m_SearchIDs =srch.SearchIDs;
                m_LookFor = srch.LookFor;
                m_MaxRecords = srch.MaxRecords;
                m_Filter = srch.Filter;
            }
        }

        #region ISearchCriteria Members

        public string SearchIDs
        {
            get
            {
                return m_SearchIDs;
            }
            set
            {
                m_SearchIDs = value;
            }
        }

        public string LookFor
        {
            get
            {
                return m_LookFor;
            }
            set
            {
                m_LookFor = value;
            }
        }

        public int MaxRecords
        {
            get
            {
                return m_MaxRecords;
            }
            set
            {
                m_MaxRecords = value;
            }
        }

        public string Filter
        {
            get
            {
                return m_Filter;
            }
            set
            {
                m_Filter = value;
            }
        }

        #endregion

        /// <summary>
        /// Resets SearchIDs to "1", LookFor and Filter to empty strings, and MaxRecords to 500.
        /// Because both constructors call this first, no string starts as null; callers can also
        /// use it to reset a reused instance.
        /// </summary>
        public void Clear()
        {
            m_SearchIDs = "1";
            m_LookFor = "";
            m_MaxRecords = 500;
            m_Filter = "";
        }
    }
}
