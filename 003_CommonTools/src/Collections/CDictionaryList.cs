/*
 * Presents a SortedList, created on first use, both as a string-keyed dictionary and as a list
 * whose positions follow sorted key order. ValidateKey admits only non-null strings as keys. The
 * dictionary-side Add, Remove, Clear and indexer setter run overridable hooks in the order
 * validate, before, change, after. If an after hook for Add or set throws, the change is rolled
 * back and the exception rethrown. RemoveAt, Remove(string) and the index-based members reach the
 * sorted list directly, without these hooks. Subclasses build typed collections on the protected
 * index and string indexers.
 */
using System;
using System.Collections;

namespace CommonTools.Collections
{
    public class CDictionaryList : IDictionary, IList
    {
        #region CDictionaryList.CDictionaryListEnumerator
        /// <summary>
        /// Enumerates the stored values, not keys or DictionaryEntry pairs, by index in sorted key
        /// order. Count is read on each MoveNext, so changes during enumeration are not detected.
        /// Reaching the end resets the position, so enumeration can start again.
        /// </summary>
        protected class CDictionaryListEnumerator : IEnumerator
        {
            private CDictionaryList m_coll;
            private int m_CurrentIndex = -1;

            public CDictionaryListEnumerator( CDictionaryList coll )
            {
                m_coll = coll;
                m_CurrentIndex = -1;
            }

            public bool MoveNext()
            {
                m_CurrentIndex++;
                if ( m_CurrentIndex < m_coll.Count ) return true;
                m_CurrentIndex = -1;
                return false;
            }

            public object Current
            {
                get
                {
                    // Thrown before the first MoveNext and after MoveNext has returned false,
                    // since both leave the index at -1.
                    if ( m_CurrentIndex <= -1 ) throw new InvalidOperationException();
                    return m_coll[ m_CurrentIndex ];
                }
            }

            public void Reset()
            {
                m_CurrentIndex = -1;
            }
        }
        #endregion

        private SortedList m_InternalSortedList;

        public CDictionaryList()
        {
        }

        /// <summary>
        /// Creates the SortedList lazily. Members go through this property rather than the field,
        /// so the list exists whenever they use it.
        /// </summary>
        protected SortedList InternalSortedList
        {
            get
            {
                if ( m_InternalSortedList == null )
                {
                    m_InternalSortedList = new SortedList();
                }
                return m_InternalSortedList;
            }
        }

        /// <summary>
        /// Returns the value at a sorted position. SortedList throws ArgumentOutOfRangeException
        /// for an index outside 0..Count-1.
        /// </summary>
        protected virtual object this[int index]
        {
            get
            {
                return InternalSortedList.GetByIndex(index);
            }
            set
            {
                InternalSortedList.SetByIndex(index, value);
            }
        }

        /// <summary>
        /// Validation and OnInsert run before the list changes, so an exception there leaves it
        /// untouched. A duplicate key makes SortedList.Add throw before OnInsertComplete runs.
        /// </summary>
        public virtual void Add(object key, object value)
        {
            OnValidate(key, value);
            OnInsert(key, value);
            InternalSortedList.Add(key, value);
            try
            {
                OnInsertComplete(key, value);
            }
            catch (Exception)
            {
                // Undoes the insert so that a failing after hook leaves the collection as it was.
                InternalSortedList.Remove(key);
                throw;
            }
        }


        public virtual void Clear()
        {
            OnClear();
            InternalSortedList.Clear();
            OnClearComplete();
        }

        /// <summary>
        /// A null or non-string key throws here instead of returning false.
        /// </summary>
        protected virtual bool ContainsKey(object key)
        {
            ValidateKey(key);
            return InternalSortedList.ContainsKey(key);
        }

        protected virtual bool ContainsValue(object value)
        {
            return InternalSortedList.ContainsValue(value);
        }

        protected virtual object GetByIndex(int index)
        {
            return InternalSortedList.GetByIndex(index);
        }

        protected virtual int IndexOfValue(object value)
        {
            return InternalSortedList.IndexOfValue(value);
        }

        protected virtual int IndexOfKey(object key)
        {
            ValidateKey(key);
            return InternalSortedList.IndexOfKey(key);
        }

        public virtual bool IsFixedSize
        {
            get
            {
                return InternalSortedList.IsFixedSize;
            }
        }

        public virtual bool IsReadOnly
        {
            get
            {
                return InternalSortedList.IsReadOnly;
            }
        }

        public virtual IList GetKeyList()
        {
            return InternalSortedList.GetKeyList();
        }

        /// <summary>
        /// The value is fetched first so the hooks can see what is being removed.
        /// </summary>
        protected virtual void Remove(object key)
        {
            object value = InternalSortedList[key];
            OnValidate(key, value);
            OnRemove(key, value);
            InternalSortedList.Remove(key);
            OnRemoveComplete(key, value);
        }

        /// <summary>
        /// Goes straight to the sorted list; no hooks or key checks run.
        /// </summary>
        public void RemoveAt(int index)
        {
            InternalSortedList.RemoveAt(index);
        }

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return new CDictionaryListEnumerator(this);
        }

        public int Count
        {
            get
            {
                return InternalSortedList.Count;
            }
        }

        public bool IsSynchronized
        {
            get 
            {
                return InternalSortedList.IsSynchronized;
            }
        }

        public object SyncRoot
        {
            get 
            {
                return InternalSortedList.SyncRoot;
            }
        }

        public void CopyTo(System.Array array, int index)
        {
            InternalSortedList.CopyTo(array, index);
        }

        /// <summary>
        /// List positions are sorted key positions, so an item's index shifts when a key before it
        /// is added or removed.
        /// </summary>
        object System.Collections.IList.this[int index]
        {
            get
            {
                return this[index];
            }
            set
            {
                this[index] = value;
            }
        }

        /// <summary>
        /// A list-style add carries no key, so it throws; entries come in only through Add(key,
        /// value).
        /// </summary>
        int System.Collections.IList.Add(object value)
        {
            throw new NotSupportedException("Not Supported:" + this.GetType().ToString() + " CDictionaryList.Add(object value)");
        }

        /// <summary>
        /// List searches compare values, not keys.
        /// </summary>
        bool System.Collections.IList.Contains(object value)
        {
            return this.InternalSortedList.ContainsValue(value);
        }

        int System.Collections.IList.IndexOf(object value)
        {
            return this.InternalSortedList.IndexOfValue(value);
        }

        void System.Collections.IList.Insert(int index, object value)
        {
            throw new NotSupportedException("Not Supported:" + this.GetType().ToString() + " Insert(int index, object value)");
        }

        /// <summary>
        /// Removes the entry at the position IndexOfValue reports, without hooks; a value that is
        /// not stored is ignored.
        /// </summary>
        void System.Collections.IList.Remove(object value)
        {
            int index = 0;
            index = InternalSortedList.IndexOfValue(value);
            if(index >= 0)
            {
                RemoveAt(index);
            }
        }

        void System.Collections.IList.RemoveAt(int index)
        {
            RemoveAt(index);
        }

        bool System.Collections.IDictionary.IsFixedSize
        {
            get
            {
                return this.IsFixedSize;
            }
        }

        bool System.Collections.IDictionary.IsReadOnly
        {
            get
            {
                return this.IsReadOnly;
            }
        }

        object System.Collections.IDictionary.this[object key]
        {
            get
            {
                // By default this only validates the key. SortedList returns null for a missing
                // key rather than throwing.
                OnGet(key);
                return InternalSortedList[key];
            }
            set
            {
                OnValidate(key, value);
                // Null when the key is new, in which case the set adds it.
                object oldValue = InternalSortedList[key];
                OnSet(key, oldValue, value);
                InternalSortedList[key] = value;
                try
                {
                    OnSetComplete(key, oldValue, value);
                }
                catch (Exception)
                {
                    // Puts the previous value back if the after hook throws.
                    InternalSortedList[key] = oldValue;
                    throw;
                }
            }
        }

        System.Collections.ICollection System.Collections.IDictionary.Keys
        {
            get 
            {
                return InternalSortedList.Keys;
            }
        }

        System.Collections.ICollection System.Collections.IDictionary.Values
        {
            get 
            {
                return InternalSortedList.Values;
            }
        }

        void System.Collections.IDictionary.Add(object key, object value)
        {
            Add(key, value);
        }

        void System.Collections.IDictionary.Clear()
        {
            this.Clear();
        }

        bool System.Collections.IDictionary.Contains(object key)
        {
            return this.ContainsKey(key);
        }

        /// <summary>
        /// Unlike the IEnumerable enumerator, this one yields DictionaryEntry key-value pairs.
        /// </summary>
        System.Collections.IDictionaryEnumerator System.Collections.IDictionary.GetEnumerator()
        {
            return InternalSortedList.GetEnumerator();
        }

        void System.Collections.IDictionary.Remove(object key)
        {
            this.Remove(key);
        }

        protected virtual void OnSet(int index, object oldValue, object newValue)
        {
        }

        protected virtual void OnInsert(int index, object value)
        {
        }

        protected virtual void OnClear()
        {
        }

        protected virtual void OnRemove(int index, object value)
        {
        }

        protected virtual void OnValidate(object value)
        {
        }

        protected virtual void OnSetComplete(int index, object oldValue, object newValue)
        {
        }

        protected virtual void OnInsertComplete(int index, object value)
        {
        }

        protected virtual void OnClearComplete()
        {
        }

        protected virtual void OnRemoveComplete(int index, object value)
        {
        }

        /// <summary>
        /// Each object-keyed hook only validates the key, so an override that skips the base call
        /// also drops that check.
        /// </summary>
        protected virtual void OnGet(object key)
        {
            ValidateKey(key);
        }

        protected virtual void OnSet(object key, object oldValue, object newValue)
        {
            ValidateKey(key);
        }

        protected virtual void OnInsert(object key, object value)
        {
            ValidateKey(key);
        }

        protected virtual void OnRemove(object key, object value)
        {
            ValidateKey(key);
        }

        protected virtual void OnValidate(object key, object value)
        {
            ValidateKey(key);
        }

        protected virtual void OnSetComplete(object key, object oldValue, object newValue)
        {
        }

        protected virtual void OnInsertComplete(object key, object value)
        {
        }

        protected virtual void OnRemoveComplete(object key, object value)
        {
        }

        /// <summary>
        /// Like SortedList, returns null for an absent key and adds a new key on set. No hooks or
        /// key checks run here.
        /// </summary>
        protected virtual object this[string key]
        {
            get
            {
                return InternalSortedList[key];
            }
            set
            {
                InternalSortedList[key] = value;
            }
        }

        protected bool Contains(string key)
        {
            return InternalSortedList.ContainsKey(key);
        }

        /// <summary>
        /// Takes a string, so no further key check is needed.
        /// </summary>
        public bool ContainsKey(string key)
        {
            return InternalSortedList.ContainsKey(key);
        }

        /// <summary>
        /// Removes by key position without the removal hooks; an absent key is ignored.
        /// </summary>
        public void Remove(string key)
        {
            int index = 0;
            index = InternalSortedList.IndexOfKey(key);
            if(index >= 0)
            {
                RemoveAt(index);
            }
        }

        /// <summary>
        /// Never returns false: it either throws or returns true.
        /// </summary>
        protected bool ValidateKey(object key)
        {
            if(key == null)
                throw new ArgumentNullException("key");
            if(!(key is string))
                throw new ArgumentException("key must be of type String.", "key");
            return true;
        }
    }
}
