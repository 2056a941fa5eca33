/*
 * Collects CDDAttribute objects keyed by their Name in a CDictionaryList. It exposes them through
 * ICDDAttributes, IEnumerable, a read-only IList view and ITypedList for data binding. Lookups by
 * attribute go through the name, and enumeration walks the entries by position through the
 * ICDDAttributes indexer. Clone builds a new collection from clones of every attribute.
 */
using System;
using System.Collections;
using System.ComponentModel;

namespace PanelDefinition
{
	public class CDDAttributes : CDictionaryList, ICDDAttributes, IList, ITypedList, ICloneable
	{
		public CDDAttributes() : base()
		{
		}
		protected CDDAttributes(CDDAttributes attrs) : base()
		{
			this.Clear();
			foreach(CDDAttribute attr in attrs)
			{
				CDDAttribute attrclone;
				attrclone = (CDDAttribute) attr.Clone();

				// Adding by name keeps each clone under the same key as its original.
				this.Add(attrclone);
			}
		}

		public void Add(ICDDAttribute value)
		{
			// The attribute's Name becomes the key; handling of a repeated name is left to
			// CDictionaryList.Add.
			this.Add(value.Name, value);
		}
		/// <summary>
		/// Membership and position are decided by name alone, so a different attribute object with
		/// the same name counts as present.
		/// </summary>
		private bool Contains(ICDDAttribute value)
		{
			return this.ContainsKey(value.Name);
		}
		private int IndexOf(ICDDAttribute value)
		{
			return this.IndexOfKey(value.Name);
		}

		#region ICDDAttributes implementation

		ICDDAttribute ICDDAttributes.this[int index]
		{
			get{return (ICDDAttribute)this.GetByIndex(index);}
		}
	
		ICDDAttribute ICDDAttributes.this[string key]
		{
			get{return (ICDDAttribute)this[key];}
		}

		bool ICDDAttributes.Contains(ICDDAttribute value)
		{
			return this.Contains(value);
		}
		bool ICDDAttributes.Contains(string key)
		{
			return base.Contains(key);
		}
		int ICDDAttributes.IndexOf(ICDDAttribute value)
		{
			return this.IndexOf(value);
		}

		#endregion
	
		
		#region IEnumerable implementation
		
		// GetEnumerator function
		System.Collections.IEnumerator IEnumerable.GetEnumerator()
		{
			return new CDDAttributeEnumerator(this);
		}
		/// <summary>
		/// Steps through the collection by index starting from -1. Reaching the end resets the
		/// index to -1, so Current throws until MoveNext is called again.
		/// </summary>
		protected class CDDAttributeEnumerator : System.Collections.IEnumerator
		{
			// Construtor
			public CDDAttributeEnumerator(ICDDAttributes coll)
			{
				this.m_coll = coll;
				m_CurrentIndex = -1;
			}
			// MoveNext function
			public bool MoveNext()
			{
				m_CurrentIndex++;
				if (m_CurrentIndex < m_coll.Count)
				{
					return true;
				}
				m_CurrentIndex = -1;
				return false;
			}
			// Current property
			public object Current
			{
				get
				{
					if (m_CurrentIndex <= -1)
						throw new System.InvalidOperationException();
					// Reads by position through the ICDDAttributes indexer, so entries come back
					// in the dictionary list's order.
					return m_coll[m_CurrentIndex];
				}
			}
			// Reset function
			public void Reset()
			{
				m_CurrentIndex = -1;
			}
			private ICDDAttributes m_coll;
			private int m_CurrentIndex = -1;
		}

		#endregion

		#region IList implemtenation
		/// <summary>
		/// The IList view is read-only: index reads work, and every mutating member throws
		/// NotSupportedException.
		/// </summary>
		object IList.this[int index]
		{
			get { return (ICDDAttribute)this.GetByIndex(index);}
			set { throw new NotSupportedException("Not Supported:" + this.GetType()+ " IList.this[set]"); }
		}

		int IList.Add(object value)
		{ throw new NotSupportedException("Not Supported:" + this.GetType()+ " IList.Add"); }
		
		void IList.Clear()
		{ throw new NotSupportedException("Not Supported:" + this.GetType()+ " IList.Clear"); }
		
		bool IList.Contains(object value)
		{ return Contains((ICDDAttribute)value); }
		
		int IList.IndexOf(object value)
		{ return IndexOf((ICDDAttribute)value); }
		
		void IList.Insert(int index, object value)
		{ throw new NotSupportedException("Not Supported:" + this.GetType()+ " IList.Insert"); }
		
		bool IList.IsFixedSize
		{ get { return IsFixedSize; } }
		
		bool IList.IsReadOnly
		{ get { return IsReadOnly; } }
		
		void IList.Remove(object value)
		{ throw new NotSupportedException("Not Supported:" + this.GetType()+ " IList.Remove"); }
		
		void IList.RemoveAt(int index)
		{ throw new NotSupportedException("Not Supported:" + this.GetType()+ " IList.RemoveAt"); }
		#endregion

		#region ITypedList
		PropertyDescriptorCollection System.ComponentModel.ITypedList.GetItemProperties(PropertyDescriptor[] listAccessors)
		{
			// Column properties come from a fresh CDDAttribute, so bound lists show its public
			// Name and Value properties regardless of listAccessors.
			return TypeDescriptor.GetProperties( new CDDAttribute() );
		}

		string System.ComponentModel.ITypedList.GetListName(PropertyDescriptor[] listAccessors)
		{
			return GetType().Name;
		}

		#endregion

		public object Clone()
		{
			return new CDDAttributes(this);
		}
	}
}
