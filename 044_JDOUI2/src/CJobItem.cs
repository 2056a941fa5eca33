using PanelDefinition2;

namespace JDOUI2
{
    /// <summary>
    /// Wraps exactly one of an object instance or an object group; a group answers a capability
    /// when any of its members has it.
    /// </summary>
    public class CJobItem : IJobItem
    {
        protected CObjectInstance m_Object;
        protected CObjectGroup m_ObjectGroup;
        protected IJobTreeNode m_JobNode;

        public CJobItem(IJobTreeNode node, CObjectInstance obj)
        {
            if (obj == null)
                throw new System.NullReferenceException();
            m_Object = obj;
            m_JobNode = node;
        }

        public CJobItem(IJobTreeNode node, CObjectGroup grp)
        {
            if (grp == null)
                throw new System.NullReferenceException();
            m_ObjectGroup = grp;
            m_JobNode = node;
        }

        public object JobObject
        {
            get { return m_Object != null ? (object)m_Object : m_ObjectGroup; }
        }

        /// <summary>
        /// Objects are keyed by FullObjectID and groups by their object name.
        /// </summary>
        public string ID
        {
            get { return m_Object != null ? m_Object.FullObjectID : m_ObjectGroup.ObjectName; }
        }

        public string Name
        {
            get { return m_Object != null ? m_Object.Name : m_ObjectGroup.Name; }
        }

        public string FullPath
        {
            get { return m_Object != null ? m_Object.FullName : m_ObjectGroup.Name; }
        }

        public string Description
        {
            get { return m_Object != null ? m_Object.Description : m_ObjectGroup.Description; }
        }

        public bool IsSimple
        {
            get { return m_Object != null && m_Object.IsSimple; }
        }

        public bool IsComplex
        {
            get { return m_Object != null && m_Object.IsComplex; }
        }

        public bool IsArray
        {
            get { return m_Object != null && m_Object.IsArray; }
        }

        public bool IsComponentMember
        {
            get { return m_Object != null && m_Object.IsComponentMember; }
        }

        /// <summary>
        /// The item of the component root's node, or null when there is none in the tree.
        /// </summary>
        public IJobItem ComponentRoot
        {
            get
            {
                if (m_Object == null || m_JobNode == null || m_Object.ComponentRoot == null)
                    return null;
                CJobTreeNode node = m_JobNode.JobTree.AllNodes[m_Object.ComponentRoot.FullObjectID] as CJobTreeNode;
                return node == null ? null : node.JobItem;
            }
        }

        /// <summary>
        /// Object instances are details, devices are not.
        /// </summary>
        public bool IsDetail
        {
            get { return m_Object != null && !m_Object.IsDevice; }
        }

        public bool IsGroup
        {
            get { return m_Object == null; }
        }

        public bool IsDownloadable
        {
            get { return (m_Object != null ? m_Object.Security.Downloadable : m_ObjectGroup.Members.Downloadable) != COMPONENT_SCOPE.NONE; }
        }

        public bool IsUploadable
        {
            get { return (m_Object != null ? m_Object.Security.Uploadable : m_ObjectGroup.Members.Uploadable) != COMPONENT_SCOPE.NONE; }
        }

        public bool IsViewable
        {
            get { return (m_Object != null ? m_Object.Security.Viewable : m_ObjectGroup.Members.Viewable) != COMPONENT_SCOPE.NONE; }
        }

        public bool IsEditable
        {
            get { return (m_Object != null ? m_Object.Security.Editable : m_ObjectGroup.Members.Editable) != COMPONENT_SCOPE.NONE; }
        }

        public bool IsDatabasePropertyOnly
        {
            get { return m_Object != null && m_Object.Security.IsDatabasePropertyOnly != COMPONENT_SCOPE.NONE; }
        }

        /// <summary>
        /// Adds one level of children under parent: group members, the category groups of a
        /// device, the children of a complex object (then its sub-device, if one hangs there), or
        /// the elements of an array. Simple objects add nothing.
        /// </summary>
        public void GenerateTree(IJobTreeNode parent)
        {
            m_JobNode = parent;
            if (IsGroup)
            {
                foreach (CObjectInstance obj in m_ObjectGroup.Members)
                    parent.Nodes.Add(new CJobTreeNode(parent, obj));
            }
            else if (m_Object is CDeviceInstance)
            {
                foreach (CObjectGroup grp in ((CDeviceInstance)m_Object).ObjectGroups)
                {
                    if (grp.GroupType == "category")
                        parent.Nodes.Add(new CJobTreeNode(parent, grp));
                }
            }
            else if (IsComplex || IsArray)
            {
                foreach (CObjectInstance obj in m_Object.Children)
                    parent.Nodes.Add(new CJobTreeNode(parent, obj));
                IJobTreeCreationMgr mgr = parent.JobTree as IJobTreeCreationMgr;
                if (IsComplex && mgr != null && mgr.SubDeviceList.Contains(ID))
                    parent.Nodes.Add(new CJobTreeNode(parent, mgr.SubDeviceList[ID]));
            }
        }
    }
}
