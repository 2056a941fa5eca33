/*
 * A keyed collection that wraps a SortedListEx with string keys. Keys are cast to string on every
 * add and lookup, so a key of any other type throws InvalidCastException. Reads by key or by
 * position pass straight through. Operations that would place a value at a chosen position
 * (Insert, Add(value) and the positional setter) throw NotSupportedException. Removal by value
 * first finds the value's index and then removes at that index.
 */
using System;
using System.Collections;
using System.Diagnostics;

namespace PanelDefinition
{
	/// <summary>
	/// Summary description for CDictionaryList.
	/// </summary>
	public class CDictionaryList
	{
		/// <summary>
		/// Internal SortedList
		/// </summary>
		protected SortedListEx m_InternalSortedList;


		/// <summary>
		/// CDictionaryList
		/// </summary>
		////////////////////////////////////////////////////////////
		public CDictionaryList()
		{
			m_InternalSortedList = new SortedListEx();
		}


		/////////////////////////////////////////////////////////////
		public virtual void Add( object key, object value )
		{
			// ArgumentNullException derives from ArgumentException, so its catch has to come
			// first; the compiler rejects the reverse order. Each failure is written to Trace with
			// the message and the concrete type, then rethrown.
			try
			{
				// A non-string key fails this cast with InvalidCastException, which neither catch
				// handles.
				m_InternalSortedList.Add( (string)key, value );
			}
			catch (ArgumentNullException argNullEx)
			{
				Trace.WriteLine(string.Format("{0}:{1}", argNullEx.Message,  GetType()));
				throw argNullEx;
			}
			catch (ArgumentException argEx)
			{
				Trace.WriteLine(string.Format("{0}:{1}", argEx.Message, GetType()));
				throw argEx;
			}
		}

		/////////////////////////////////////////////////////////////
		protected virtual bool ContainsKey( object key )
		{
			return m_InternalSortedList.ContainsKey( (string)key );
		}

		/////////////////////////////////////////////////////////////
		protected virtual bool ContainsValue( object value )
		{
			return m_InternalSortedList.ContainsValue( value );
		}

		/////////////////////////////////////////////////////////////
		protected virtual object GetByIndex(int index)
		{
			return m_InternalSortedList.GetByIndex( index );
		}

		/////////////////////////////////////////////////////////////
		protected virtual int IndexOfValue( object value )
		{
			return m_InternalSortedList.IndexOfValue( value );
		}

		/////////////////////////////////////////////////////////////
		protected virtual int IndexOfKey( object key )
		{
			return m_InternalSortedList.IndexOfKey( (string)key );
		}

		/////////////////////////////////////////////////////////////
		public virtual IList GetKeyList() 
		{ 
			return m_InternalSortedList.GetKeyList();
		}

		/////////////////////////////////////////////////////////////
		public bool IsSynchronized 
		{ 
			get{ return m_InternalSortedList.IsSynchronized; }
		}

		/////////////////////////////////////////////////////////////
		public int Count 
		{ 
			get{ return m_InternalSortedList.Count; } 
		}

		/////////////////////////////////////////////////////////////
		public void CopyTo(Array array, int index)
		{
			m_InternalSortedList.CopyTo(array, index);
		}

		/////////////////////////////////////////////////////////////
		public object SyncRoot 
		{ 
			get{ return m_InternalSortedList.SyncRoot; }
		}

		/////////////////////////////////////////////////////////////
		protected internal virtual object this[int index] 
		{
			// Reads the value at a position; assigning by position is refused.
			get { return m_InternalSortedList.GetByIndex(index); }
			set { throw new NotSupportedException("Not Supported:" + this.GetType() +" CDictionaryList.this[int index] (set)"); }
		}

		/////////////////////////////////////////////////////////////
		protected virtual int Add( object value )
		{
			// Only the keyed Add(key, value) is supported.
			throw new NotSupportedException("Not Supported:" + this.GetType() +" CDictionaryList.Add(object value)"); 
		}

		/////////////////////////////////////////////////////////////
		public virtual void Clear()
		{ 
			m_InternalSortedList.Clear();
		}

		/////////////////////////////////////////////////////////////
		protected bool Contains( object value )
		{ 
			// Searches values, not keys. A string argument binds to the Contains(string) overload
			// instead, which checks keys.
			return m_InternalSortedList.ContainsValue( value );
		}

		/////////////////////////////////////////////////////////////
		protected int IndexOf( object value )
		{ 
			return m_InternalSortedList.IndexOfValue( value );
		}

		/////////////////////////////////////////////////////////////
		protected void Insert( int index, object value )
		{ 
			throw new NotSupportedException("Not Supported:" + this.GetType() +" Insert(int index, object value)"); 
		}

		/////////////////////////////////////////////////////////////
		protected bool IsFixedSize 
		{ 
			get { return m_InternalSortedList.IsFixedSize; } 
		}

		/////////////////////////////////////////////////////////////
		protected bool IsReadOnly 
		{ 
			get { return m_InternalSortedList.IsReadOnly; }
		}

		/////////////////////////////////////////////////////////////
		public void Remove(object value)
		{
			// If IndexOfValue returns -1 because the value is absent, nothing is removed and no
			// exception is raised.
			int index = 0;
			index = m_InternalSortedList.IndexOfValue(value);
			if (index >= 0)
			{
				RemoveAt(index); 
			}
		}


		/////////////////////////////////////////////////////////////
		public void RemoveAt(int index)
		{ 
			m_InternalSortedList.RemoveAt(index); 
		}

		/////////////////////////////////////////////////////////////
		protected internal virtual object this[string key] 
		{
			get { return m_InternalSortedList[key]; } 
			// Assigns by key through the wrapped list's indexer.
			set { m_InternalSortedList[key] = value; }
		}

		/////////////////////////////////////////////////////////////
		protected internal bool Contains( string key )
		{
			return m_InternalSortedList.ContainsKey( key );
		}

		/////////////////////////////////////////////////////////////
		public bool ContainsKey( string key )
		{
			return m_InternalSortedList.ContainsKey( key );
		}

	}


}
