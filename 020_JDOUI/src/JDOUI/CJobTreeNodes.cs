using System;
using System.Collections;

namespace JDOUI.JDOUI
{
	/// <summary>
	/// Job tree nodes in the order they were added, also looked up by their ID. When two nodes
	/// share an ID, the lookup by key finds the first one added.
	/// </summary>
	public class CJobTreeNodes : IJobTreeNodes
	{
		protected IJobTree m_JobTree;
		protected ArrayList m_List = new ArrayList();
		protected Hashtable m_Keys = new Hashtable();

		public CJobTreeNodes()
		{
		}

		public CJobTreeNodes(IJobTree tree)
		{
			this.m_JobTree = tree;
		}

		public IJobTreeNode this[int index]
		{
			get { return (IJobTreeNode)this.m_List[index]; }
		}

		/// <summary>
		/// Null when no node has this ID.
		/// </summary>
		public IJobTreeNode this[string key]
		{
			get { return key == null ? null : (IJobTreeNode)this.m_Keys[key]; }
		}

		public bool Contains(IJobTreeNode value)
		{
			return this.m_List.Contains(value);
		}

		public bool Contains(string key)
		{
			return key != null && this.m_Keys.ContainsKey(key);
		}

		public int IndexOf(IJobTreeNode value)
		{
			return this.m_List.IndexOf(value);
		}

		public int Add(IJobTreeNode value)
		{
			string key = value.ID;
			if (key != null && !this.m_Keys.ContainsKey(key))
				this.m_Keys.Add(key, value);
			return this.m_List.Add(value);
		}

		public int Count
		{
			get { return this.m_List.Count; }
		}

		public bool IsSynchronized
		{
			get { return false; }
		}

		public object SyncRoot
		{
			get { return this; }
		}

		public void CopyTo(Array array, int index)
		{
			this.m_List.CopyTo(array, index);
		}

		public IEnumerator GetEnumerator()
		{
			return this.m_List.GetEnumerator();
		}
	}
}
