/*
 * Holds the dynamic object managers built from a set of dynamic object definitions and answers
 * questions about all of them together. The definition constructor asks each definition for a
 * manager and adds every non-null one through the typed Add, which rejects duplicates.
 * CreatedObject and the resolver members go through the elements in list order, so every element
 * must also implement IResolver. Through the non-generic IList view, reads and lookups work, but
 * Add, Insert, Remove, RemoveAt, Clear and the indexer setter throw NotSupportedException.
 * ITypedList lets data binding describe the rows using the properties of a CDynamicObjectManager.
 */
using System;
using System.Collections;
using System.ComponentModel;

namespace PanelDefinition
{
	/// <summary>
	/// CDynamicObjectManagers
	/// </summary>
	internal class CDynamicObjectManagers : ArrayList, IDynamicObjectManagers, IList, ITypedList, IResolver
	{
		#region Constructors
		public CDynamicObjectManagers()
			:base()
		{}
		
		public CDynamicObjectManagers(IDynamicObjectDefs defs)
		{CreateFromDefinition(defs);}
		#endregion

		#region Add, Contains, etc
		/// <summary>
		/// The duplicate check uses ArrayList.Contains, which compares with Equals. Adding a
		/// manager that is already present throws ArgumentException instead of storing it twice;
		/// otherwise the new element's index is returned.
		/// </summary>
		public int Add(IDynamicObjectManager value)
		{
			if (this.Contains(value) == false)
				return base.Add(value);
			throw new ArgumentException(string.Format("Add: value already exists in {0}", this.GetType()));
		}
		private bool Contains(IDynamicObjectManager value)
		{
			return base.Contains(value);
		}
		private int IndexOf(IDynamicObjectManager value)
		{ 
			return base.IndexOf(value);
		}
		#endregion

		#region do stuff
		/// <summary>
		/// Definitions that yield a null manager are skipped. A definition that yields a manager
		/// already in the list makes Add throw, which stops the loop and keeps the managers added
		/// before it.
		/// </summary>
		protected void CreateFromDefinition(IDynamicObjectDefs objDefs)
		{
			IDynamicObjectManager objMgr;
			foreach (IDynamicObjectDef def in objDefs)
			{
				objMgr = def.CreateDynamicObjectManager();
				if (objMgr != null)
					Add(objMgr);
			}
		}

		/// <summary>
		/// Stops at the first manager that claims the instance; an empty list returns false.
		/// </summary>
		public bool CreatedObject(IObjectInstance obj)
		{
			foreach (IDynamicObjectManager objMgr in this)
			{
				if (objMgr.CreatedObject(obj))
					return true;
			}
			return false;
		}

		#endregion

		#region IDynamicObjectManagers Members
		IDynamicObjectManager IDynamicObjectManagers.this[int index]
		{
			get
			{ return (IDynamicObjectManager)this[index]; }
		}
		#endregion

		#region Resolve

		#region IResolver Members

		/// <summary>
		/// Resolves every element even after one fails, then reports success only if all of them
		/// are now resolved; an empty list counts as resolved.
		/// </summary>
		bool IResolver.Resolve()
		{
			foreach (IResolver resolver in this)
			{
				resolver.Resolve();
			}
			return ((IResolver)this).IsResolved;
		}

		bool IResolver.IsResolved
		{
			get
			{ 
				foreach (IResolver resolver in this)
				{
					if (!resolver.IsResolved)
						return false;
				}
				return true;
			}
		}
		#endregion
		#endregion

		#region IEnumerable Members

		/// <summary>
		/// Walks the collection by index through its interface indexer and Count, reading both live
		/// on each step.
		/// </summary>
		protected class CDynamicObjectEnumerator : IEnumerator
		{
			private IDynamicObjectManagers m_coll;
			private int	m_CurrentIndex = -1;
			public CDynamicObjectEnumerator(IDynamicObjectManagers coll)
			{
				m_coll = coll;
				m_CurrentIndex = -1;
			}

			public bool MoveNext()
			{
				m_CurrentIndex++;
				if (m_CurrentIndex < m_coll.Count)
					return true;
				// Running off the end puts the index back to -1, so Current throws again and a
				// further MoveNext restarts at the first element.
				m_CurrentIndex = -1;
				return false;
			}

			public object Current
			{
				get
				{
					if (m_CurrentIndex <= -1)
						throw new InvalidOperationException();
					return m_coll[m_CurrentIndex];
				}
			}

			public void Reset()
			{
				m_CurrentIndex = -1;
			}
		}

		IEnumerator IEnumerable.GetEnumerator()
		{
			return new CDynamicObjectEnumerator(this);
		}
		#endregion

		#region IList Members

		object IList.this[int index]
		{
			get
			{ return (IDynamicObjectManager)this[index]; }
			set
			{ throw new NotSupportedException("Not Supported:" + this.GetType() + " IList.this[set]");}
		}

		int IList.Add(object value)
		{
			throw new NotSupportedException("Not Supported:" + this.GetType() + " IList.Add");
		}

		void IList.Clear()
		{throw new NotSupportedException("Not Supported:" + this.GetType() + " IList.Clear");}

		/// <summary>
		/// Casting an argument that is not a manager throws InvalidCastException rather than
		/// returning false.
		/// </summary>
		bool IList.Contains(object value)
		{
			return Contains((IDynamicObjectManager)value);
		}

		int IList.IndexOf(object value)
		{
			return IndexOf((IDynamicObjectManager)value);
		}

		void IList.Insert(int index, object value)
		{throw new NotSupportedException("Not Supported:" + this.GetType() + " IList.Insert");}

		bool IList.IsFixedSize
		{
			get { return IsFixedSize; }
		}

		bool IList.IsReadOnly
		{
			get { return IsReadOnly; }
		}

		void IList.Remove(object value)
		{throw new NotSupportedException("Not Supported:" + this.GetType() + " IList.Remove");}

		void IList.RemoveAt(int index)
		{throw new NotSupportedException("Not Supported:" + this.GetType() + " IList.RemoveAt");}
		#endregion

		#region ITypedList Members

		/// <summary>
		/// Ignores listAccessors and always describes items by the properties of a newly created
		/// CDynamicObjectManager, so bound columns come from that type rather than from the actual
		/// element types.
		/// </summary>
		PropertyDescriptorCollection ITypedList.GetItemProperties(PropertyDescriptor[] listAccessors)
		{
			return TypeDescriptor.GetProperties(new CDynamicObjectManager());
		}

		string ITypedList.GetListName(PropertyDescriptor[] listAccessors)
		{
			return this.GetType().Name;
		}
		#endregion
	}
}
