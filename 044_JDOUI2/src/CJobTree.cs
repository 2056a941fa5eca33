using PanelDefinition2;

namespace JDOUI2
{
    /// <summary>
    /// Owns the root node, the lazily built node collections and the map of sub-devices by their
    /// FullObjectID.
    /// </summary>
    public class CJobTree : IJobTree, IJobTreeCreationMgr
    {
        protected IJobTreeNode m_RootNode;
        protected CJobTreeNodes m_Nodes;
        protected CJobTreeNodes m_AllNodes;
        protected bool m_IsPopulating;
        private CSubDeviceList m_SubDeviceList;

        /// <summary>
        /// A null panel still gets a root node, without children.
        /// </summary>
        public CJobTree(CDeviceInstance panel)
        {
            if (panel != null && panel.SubDevices != null)
            {
                foreach (CDeviceInstance device in panel.SubDevices)
                {
                    if (!SubDeviceList.Contains(device.FullObjectID))
                        SubDeviceList.Add(device);
                }
            }
            m_RootNode = new CJobTreeNode(this, panel);
            m_IsPopulating = false;
        }

        public IJobTreeNode RootNode
        {
            get { return m_RootNode; }
        }

        /// <summary>
        /// The top-level collection holds only the root node.
        /// </summary>
        public CJobTreeNodes Nodes
        {
            get
            {
                if (m_Nodes == null)
                {
                    m_Nodes = new CJobTreeNodes(this);
                    m_Nodes.Add(RootNode);
                }
                return m_Nodes;
            }
        }

        /// <summary>
        /// Built once on first read: the root and every node below it.
        /// </summary>
        public CJobTreeNodes AllNodes
        {
            get
            {
                if (m_AllNodes == null)
                {
                    m_AllNodes = new CJobTreeNodes(this);
                    m_AllNodes.Add(RootNode);
                    RootNode.GetAllNodes(m_AllNodes);
                }
                return m_AllNodes;
            }
        }

        public bool Clear()
        {
            RootNode.Action = JOBACTION.JOBACTION_NONE;
            return false;
        }

        /// <summary>
        /// The actions are carried by the fewest nodes below the root, even for a whole-tree action.
        /// </summary>
        public int GetMinimumNodes(CJobTreeNodes nodes)
        {
            RootNode.GetMinimumNodes(nodes);
            return nodes.Count;
        }

        public void BeginPopulate()
        {
            m_IsPopulating = true;
        }

        public void EndPopulate()
        {
            m_IsPopulating = false;
        }

        public bool IsPopulating
        {
            get { return m_IsPopulating; }
        }

        public CSubDeviceList SubDeviceList
        {
            get
            {
                if (m_SubDeviceList == null)
                    m_SubDeviceList = new CSubDeviceList();
                return m_SubDeviceList;
            }
        }
    }
}
