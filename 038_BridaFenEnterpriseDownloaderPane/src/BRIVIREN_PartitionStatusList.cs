using System;
using System.Collections.ObjectModel;

namespace BridaFen.Enterprise.Downloader.Panels.ElvaZa
{
    /// <summary>
    /// Collection of partition status info objects, keyed by partition index.
    /// </summary>
    public  class BRIVIREN_PartitionStatusList : KeyedCollection<int, CITI_PartitionStatusInfo>
    {

        protected override int GetKeyForItem(CITI_PartitionStatusInfo partInfo)
        {
            return partInfo.Index;
        }

        public BRIVIREN_PartitionStatusList() : base()
        {
            // -1 stands for "no result yet", the same start value as each partition's
            // ActionResult.
            m_ActionResult = -1;
        }

        /// <summary>
        /// True when any partition reports an alarm, fire or exit error condition; an empty list
        /// gives false.
        /// </summary>
        public bool AnyFaultConditions
        {
            get
            {
                foreach(CITI_PartitionStatusInfo partInfo in this)
                {
                    if(partInfo.AnyFaultConditions)
                    {
                        return true;
                    }
                }
                return false;
            } //get
        }

        /// <summary>
        /// General Results from Download or Upload list
        /// </summary>
        public int ActionResult
        {
            get 
            {
                return m_ActionResult;
            }
            set 
            {
                m_ActionResult = value;
            }
        }  //  of property ActionResult

        protected int m_ActionResult;
    }
}
