/*
 * A list of dynamic object definitions that accepts only typed, duplicate-free additions. Through
 * the IList interface, the index setter, Add, Clear, Insert, Remove and RemoveAt all throw
 * NotSupportedException, while the inherited ArrayList members stay callable on the class type
 * itself. Enumerating through IEnumerable uses a custom enumerator. IsResolved is true only when
 * every element reports resolved. Clone builds a new list from clones of each element.
 */
using System;
using System.Collections;
using System.ComponentModel;

namespace PanelDefinition
{
	/// <summary>
	/// Summary description for CDynamicObjectDefs.
	/// </summary>
	internal class CDynamicObjectDefs : ArrayList, IDynamicObjectDefs, IList, ITypedList, ICloneable
	{
		public CDynamicObjectDefs()
			: base()
		{
		}

		/// <summary>
		/// Duplicates are detected with ArrayList equality, so adding the same instance twice
		/// throws ArgumentException on the second call.
		/// </summary>
		public new int Add(IDynamicObjectDef value)
		{
			if (!Contains(value))
			{
				return base.Add(value);
			}
			else
			{
				throw new ArgumentException(string.Format("Add: value already exists in {0}", GetType()));
			}
		}

		private bool Contains(IDynamicObjectDef value)
		{
			return base.Contains(value);
		}

		private int IndexOf(IDynamicObjectDef value)
		{
			return base.IndexOf(value);
		}

		IDynamicObjectDef IDynamicObjectDefs.this[int index]
		{
			get{ return (IDynamicObjectDef)this[index]; }
		}


		/// <summary>
		/// Starts before the first element. When MoveNext runs past the end it resets to -1, so
		/// reading Current then throws, and the next MoveNext starts again at the first element.
		/// </summary>
		protected class CDynamicObjectDefEnumerator : IEnumerator
		{
			private IDynamicObjectDefs m_coll;
			private int m_CurrentIndex = -1;
			public CDynamicObjectDefEnumerator(IDynamicObjectDefs coll)
			{
				m_coll = coll;
				m_CurrentIndex = -1;
			}
			public bool MoveNext()
			{
				m_CurrentIndex++;
				if(m_CurrentIndex < m_coll.Count)
				{
					return true;
				}
				m_CurrentIndex = -1;
				return false;
			}
			public object Current
			{
				get 
				{
					if(m_CurrentIndex <= -1)
					{
						throw new System.InvalidOperationException();
					}
					// Reads through the IDynamicObjectDefs indexer, so each element comes back
					// typed.
					return m_coll[m_CurrentIndex];
				}
			}
			public void Reset()
			{
				m_CurrentIndex = -1;
			}
		}

		#region IDynamicObjectDefs members

		bool IDynamicObjectDefs.IsResolved
		{
			get
			{
				// An empty list counts as resolved. The first unresolved element ends the loop.
				foreach(IDynamicObjectDef def in this)
				{
					if(!def.IsResolved)
						return false;
				}
				return true;
			}
		}

		#endregion

		#region IEnumerable implementation

		IEnumerator IEnumerable.GetEnumerator()
		{
			// Used only when the list is enumerated through the IEnumerable interface; a foreach
			// over the class type uses the enumerator from ArrayList.
			return new CDynamicObjectDefs.CDynamicObjectDefEnumerator(this);
		}

		#endregion

		#region IList implementation

		object IList.this[int index]
		{
			get{ return ((IDynamicObjectDef)this[index]); }
			set { throw new NotSupportedException("Not Supported:" + this.GetType() +" IList.this[set]"); }
		}

		int IList.Add(object value)
		{
			throw new NotSupportedException("Not Supported:" + this.GetType() +" IList.Add"); 
		}

		void IList.Clear()
		{
			throw new NotSupportedException("Not Supported:" + this.GetType() +" IList.Clear"); 
		}

		bool IList.Contains(object value)
		{ 
			// A non-null value of another type throws InvalidCastException at this cast.
			return Contains((IDynamicObjectDef)value);
		}

		int IList.IndexOf(object value)
		{ 
			return IndexOf((IDynamicObjectDef)value);
		}

		void IList.Insert(int index, object value)
		{ 
			throw new NotSupportedException("Not Supported:" + this.GetType() +" IList.Insert"); 
		}

		bool IList.IsFixedSize 
		{ 
			get { return IsFixedSize; } 
		}

		bool IList.IsReadOnly 
		{ 
			get { return IsReadOnly; }
		}

		void IList.Remove(object value)
		{
			throw new NotSupportedException("Not Supported:" + this.GetType() +" IList.Remove"); 
		}


		void IList.RemoveAt(int index)
		{ 
			throw new NotSupportedException("Not Supported:" + this.GetType() +" IList.RemoveAt"); 
		}

		#endregion

		#region ITypedList implementation

		PropertyDescriptorCollection ITypedList.GetItemProperties(PropertyDescriptor[] listAccessors)
		{
			// Property descriptors come from a new default CDynamicObjectDef, so data binding sees
			// the base-class properties whatever the elements are; listAccessors is ignored.
			CDynamicObjectDef def = new CDynamicObjectDef();
			return TypeDescriptor.GetProperties(def);
		}

		string ITypedList.GetListName(PropertyDescriptor[] listAccessors)
		{
			return this.GetType().Name;
		}

		#endregion

		#region ICloneable implementation

		object ICloneable.Clone()
		{
			CDynamicObjectDefs clone = new CDynamicObjectDefs();
			// Every element must be a CDynamicObjectDef and must override Clone, otherwise the
			// cast or the base Clone throws. Each clone is a new instance, so the duplicate check
			// in Add passes.
			foreach (CDynamicObjectDef def in this)
			{
				clone.Add((CDynamicObjectDef)def.Clone());
			}
			return clone;
		}

		#endregion
	}

}
