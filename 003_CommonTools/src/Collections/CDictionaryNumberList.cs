/*
 * Wraps a CSortedListEx_Old and forwards lookups, counts, copying and removal to it. Several
 * list-style members refuse by throwing NotSupportedException. Unlike CDictionaryList, it adds no
 * key validation and no hooks. Add writes argument failures to Trace before passing them on, so
 * each failed insert leaves a trace entry naming the concrete type.
 */
using System;
using System.Collections;
using System.Diagnostics;

namespace CommonTools.Collections
{
    public class CDictionaryNumberList
    {
        /// <summary>
        /// Created in the constructor, so it is not null after construction.
        /// </summary>
        protected CSortedListEx_Old m_InternalSortedList;

        public CDictionaryNumberList()
        {
            m_InternalSortedList = new CSortedListEx_Old();
        }

        /// <summary>
        /// ArgumentNullException is caught first because it derives from ArgumentException. Both
        /// branches write the message with the runtime type name and rethrow. Other exceptions pass
        /// through with no trace entry.
        /// </summary>
        public virtual void Add(object key, object value)
        {
            try
            {
                m_InternalSortedList.Add(key, value);
            }
            catch(ArgumentNullException e)
            {
                Trace.WriteLine(string.Format("{0}:{1}", e.Message, this.GetType().ToString()));
                throw e;
            }
            catch(ArgumentException e)
            {
                Trace.WriteLine(string.Format("{0}:{1}", e.Message, this.GetType().ToString()));
                throw e;
            }
        }

        protected virtual bool ContainsKey(object key)
        {
            return m_InternalSortedList.ContainsKey(key);
        }

        protected virtual bool ContainsValue(object value)
        {
            return m_InternalSortedList.ContainsValue(value);
        }

        protected virtual object GetByIndex(int index)
        {
            return m_InternalSortedList.GetByIndex(index);
        }

        protected virtual int IndexOfValue(object value)
        {
            return m_InternalSortedList.IndexOfValue(value);
        }

        protected virtual int IndexOfKey(object key)
        {
            return m_InternalSortedList.IndexOfKey(key);
        }

        public virtual IList GetKeyList()
        {
            return m_InternalSortedList.GetKeyList();
        }

        public bool IsSynchronized
        {
            get
            {
                return m_InternalSortedList.IsSynchronized;
            }
        }

        public int Count
        {
            get
            {
                return m_InternalSortedList.Count;
            }
        }

        public void CopyTo(Array array, int index)
        {
            m_InternalSortedList.CopyTo(array, index);
        }

        public object SyncRoot
        {
            get
            {
                return m_InternalSortedList.SyncRoot;
            }
        }

        /// <summary>
        /// Read-only by position; setting through an index throws NotSupportedException.
        /// </summary>
        protected virtual object this[int index]
        {
            get
            {
                return m_InternalSortedList.GetByIndex(index);
            }
            set
            {
                throw new NotSupportedException("Not Supported:" + this.GetType().ToString() + " CDictionaryNumberList.this[int index] (set)");
            }
        }

        /// <summary>
        /// A value without a key cannot be added, so this throws NotSupportedException.
        /// </summary>
        protected virtual int Add(object value)
        {
            throw new NotSupportedException("Not Supported:" + this.GetType().ToString() + " CDictionaryNumberList.Add(object value)");
        }

        public void Clear()
        {
            m_InternalSortedList.Clear();
        }

        protected bool Contains(object value)
        {
            return this.m_InternalSortedList.ContainsValue(value);
        }

        protected int IndexOf(object value)
        {
            return this.m_InternalSortedList.IndexOfValue(value);
        }

        protected void Insert(int index, object value)
        {
            throw new NotSupportedException("Not Supported:" + this.GetType().ToString() + " Insert(int index, object value)");
        }

        protected bool IsFixedSize
        {
            get
            {
                return this.m_InternalSortedList.IsFixedSize;
            }
        }

        protected bool IsReadOnly
        {
            get
            {
                return this.m_InternalSortedList.IsReadOnly;
            }
        }

        /// <summary>
        /// Looks up the value's position and removes that entry. When the lookup reports a negative
        /// index, nothing happens.
        /// </summary>
        public void Remove(object value)
        {
            int index = 0;
            index = this.m_InternalSortedList.IndexOfValue(value);
            if(index >= 0)
            {
                this.RemoveAt(index);
            }
        }

        public void RemoveAt(int index)
        {
            this.m_InternalSortedList.RemoveAt(index);
        }

        /// <summary>
        /// Key-based access forwarded unchanged to the wrapped list, with no key checks.
        /// </summary>
        protected virtual object this[object key]
        {
            get
            {
                return this.m_InternalSortedList[key];
            }
            set
            {
                this.m_InternalSortedList[key] = value;
            }
        }
    }
}
