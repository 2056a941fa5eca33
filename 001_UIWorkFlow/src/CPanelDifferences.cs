/*
 * Collects panel differences keyed by each difference's ID and answers whether any entry is
 * critical or marked. It also carries a panel number that is stored alongside the entries.
 */
namespace __UIWorkFlow
{
    public class CPanelDifferences : CommonTools.Collections.DictionaryList<string, EDUIWorkflowInterfaces.IPanelDifference>, EDUIWorkflowInterfaces.IPanelDifferences
    {
        protected int m_PanelID=0;

        /// <summary>
        /// Each entry is keyed by its ID string, as CPanelDifference.ID returns it.
        /// </summary>
        protected override string GetKeyForItem(EDUIWorkflowInterfaces.IPanelDifference item)
        {
            return item.ID;
        }

        #region IPanelDifferences Members

        /// <summary>
        /// This number is only stored; nothing here checks it against the entries.
        /// </summary>
        public int PanelID
        {
            get
            {
                return m_PanelID;
            }
            set
            {
                m_PanelID = value;
            }
        }

        /// <summary>
        /// Scans in enumeration order and returns at the first critical entry; an empty collection
        /// yields false.
        /// </summary>
        public bool AnyCritical
        {
            get
            {
                foreach (EDUIWorkflowInterfaces.IPanelDifference item in this)
                {
                    if (item.IsCritical)
                    {
                        return true;
                    }
                }

                return false;
            }
        }

        /// <summary>
        /// Works the same way as AnyCritical, but on the Marked flag.
        /// </summary>
        public bool AnyMarked
        {
            get
            {
                foreach (EDUIWorkflowInterfaces.IPanelDifference item in this)
                {
                    if (item.Marked)
                    {
                        return true;
                    }
                }

                return false;
            }
        }

        #endregion
    }
}
