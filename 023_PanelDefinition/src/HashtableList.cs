/*
 * Keeps key and value pairs in two parallel ArrayLists in insertion order, so an entry can be
 * reached by key or by position. Every mutation changes both lists at the same index to keep them
 * paired, and key lookups are linear IndexOf scans. The dictionary enumerator yields
 * DictionaryEntry pairs, while plain enumeration and IndexOf work on values only.
 */
using System;
using System.Collections;

namespace PanelDefinition
{

	/// <summary>
	/// HashtableList is a custom .NET collection which allows you to access entries
	/// in the hashtable by either key or ordinal position in the .GetValueList().
	/// </summary>

	public class HashtableList:IList, IDictionary, ICloneable 
	{

		protected ArrayList m_keys = new ArrayList();
		protected ArrayList m_values = new ArrayList();



		#region IDictionary Methods
		public bool IsReadOnly 
		{ 
			get { return false; } 
		}


		#region IDictionaryEnumerator
		/// <summary>
		/// Reads the live lists rather than copies, so changes made while enumerating show up. Key
		/// and Value return null before the first MoveNext and after the end.
		/// </summary>
		class HashtableListEnumerator:IDictionaryEnumerator,ICloneable 
		{

			// Private members
			private  int		iCurrent = -1;
			private  ArrayList	m_keys;
			private  ArrayList	m_values;

			//CTOR
			internal HashtableListEnumerator(ArrayList keys, ArrayList values) 
			{
				m_keys   = keys;
				m_values = values;
			}

			// Public Methods

			public object Key 
			{
				get 
				{
					if (iCurrent >= 0 && iCurrent < m_keys.Count) 
					{
						return m_keys[iCurrent];
					}
					return null;
				}
			}
			public object Value 
			{
				get 
				{
					if (iCurrent >= 0 && iCurrent < m_values.Count) 
					{
						return m_values[iCurrent];
					}
					return null;
				}
			}
			public DictionaryEntry Entry 
			{
				get 
				{
					return (new DictionaryEntry(Key, Value));
				}
			}
			public void Reset() 
			{
				iCurrent = -1;
			}
			public object Current 
			{ 
				get { return Entry; } 
			}
			public bool MoveNext() 
			{
				iCurrent++;
				return iCurrent < m_values.Count;
			}

			public object Clone() 
			{
				// The copy gets its own lists and starts again before the first entry, not at the
				// current position.
				return new HashtableListEnumerator((ArrayList)m_keys.Clone(),
					(ArrayList)m_values.Clone());
			}

		}  // HashtableListEnumerator
		#endregion

		IDictionaryEnumerator IDictionary.GetEnumerator() 
		{
			return new HashtableListEnumerator(m_keys, m_values);
		}

		/// <summary>
		/// A key that is not found reads as null, so a missing key looks the same as a stored null
		/// value. An int argument binds to the positional indexer below, so integer keys must be
		/// passed typed as object.
		/// </summary>
		public Object this[object key] 
		{
			get 
			{
				int index = m_keys.IndexOf(key);
				if (index >= 0) 
				{
					return m_values[index];
				}
				return null;
			} //get
			// Setting a missing key adds it at the end.
			set 
			{
				int index = m_keys.IndexOf(key);
				if (index >= 0) 
				{
					m_values[index] = value;
				}
				else 
				{
					Add(key, value);
				}
			} //set
		}

		public void Remove(object key) 
		{
			int index = m_keys.IndexOf(key);
			if (index >= 0) 
			{
				m_values.RemoveAt(index);
				m_keys.RemoveAt(index);
			}
		}

		public bool Contains(object key) 
		{
			return m_keys.Contains(key);
		}

		public bool ContainsKey(object key) 
		{
			return m_keys.Contains(key);
		}

		public bool ContainsValue(object value) 
		{
			return m_values.Contains(value);
		}

		public void Clear() 
		{
			m_values.Clear();
			m_keys.Clear();
		}

		/// <summary>
		/// Values and Keys return the internal lists themselves, and changing those lists directly
		/// bypasses the pairing this class keeps.
		/// </summary>
		public ICollection Values 
		{
			get 
			{
				return m_values;
			}
		}

		public void Add(object key, object value) 
		{
			// Duplicates are checked before null. Because a null key is never stored, a null key
			// passes the duplicate check and then throws ArgumentNullException.
			if (m_keys.Contains(key)) 
			{
				throw new ArgumentException("Key already exists in collection", "key");
			}
			else if (key == null) 
			{
				throw new ArgumentNullException("key");
			}

			m_keys.Add(key);
			m_values.Add(value);
		}

		public ICollection Keys 
		{
			get 
			{
				return m_keys;
			}
		}
		#endregion

		#region ICollection Methods
		public bool IsFixedSize 
		{ 
			get 
			{ return false; } 
		}

		public bool IsSynchronized 
		{ 
			get { return false; } 
		}

		public int Count 
		{ 
			get { return m_values.Count; } 
		}
		

		/// <summary>
		/// All entries are copied in order, starting at position index of the destination array.
		/// </summary>
		public virtual void CopyTo(System.Array array, int index) 
		{ 
			for (int i = 0; i < Count; i++) 
			{
				// Example: with three entries and index 2, slots 2, 3 and 4 of the array receive
				// the entries.
				array.SetValue(new DictionaryEntry(m_keys[i], m_values[i]), index + i);
			}
		}
		

		public object SyncRoot 
		{
			get { return this; }
		}
		#endregion

		#region IEnumerable Methods
		public IEnumerator GetEnumerator() 
		{ 
			return   m_values.GetEnumerator();
		}
		#endregion

		#region IList Methods
		public Object this[int index] 
		{
			get 
			{ 
				return m_values[index];
			} 
			// Replaces only the value, and the key at that position stays.
			set 
			{
				m_values[index] = value;
			}
		}

		public void RemoveAt(int index) 
		{
			m_values.RemoveAt(index); 
			m_keys.RemoveAt(index);
		}

		public void Insert(int index, Object value) 
		{
			throw new NotSupportedException("IList.Insert is not supported.  Please use Insert(index, value, key) instead.");
		}

		/// <summary>
		/// Inserts into both lists at the same index, with no key check made here.
		/// </summary>
		public void Insert(int index, Object value, Object key) 
		{
			m_values.Insert(index, value);
			m_keys.Insert(index, key);
		}

		public int IndexOf(Object value) 
		{
			return m_values.IndexOf(value);
		}

		int IList.Add(Object value) 
		{
			throw new NotSupportedException("IList.Add is not supported.  Please use IDictionary.Add(value, key) instead.");
		}
		#endregion

		/// <summary>
		/// The lists are copied, but their elements are shared with the original.
		/// </summary>
		public object Clone() 
		{
			HashtableList clone = new HashtableList();
			clone.m_keys   = (ArrayList)this.m_keys.Clone();
			clone.m_values = (ArrayList)this.m_values.Clone();
			return clone;
		}	
	}
}
