/*
 * Keeps a read-only list of string resources keyed by each resource's Key, together with a culture
 * code. Load returns false in this class and is virtual, so a derived class can supply real
 * loading. Entries come in only through the internal Add(IStringResource). Every IList method that
 * would change the list throws NotSupportedException. Typed indexers reach entries by position or
 * by key, and a nested enumerator walks them by index.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Resources;

namespace PanelDefinition
{
    /// <summary>
    /// CStringResources.cs
    /// 
    /// This is the default CStringResources Class for the PanelDefinition directory.
    /// Its Load is dummied up to be culture invariant.
    /// </summary>
    internal class CStringResources : CDictionaryList, ITypedList, IList, IStringResources
    {
        /// <summary>
        /// Returns the current locale code for the CStringResources.
        /// </summary>
        public virtual string CultureCode
        {
            get
            {
                return m_CultureCode;
            }
            set
            {
                m_CultureCode = value;
            }
        }
        /// <summary>
        /// In this Class, CStringResources.Load is dummied up to return false.
        /// </summary>
        public virtual bool Load()
        {
            // Nothing is loaded and CultureCode is not read, so the list keeps whatever Add has
            // put in.
            return false;
        }

        public IStringResource this[int index]
        {
            get
            {
                return (IStringResource)GetByIndex(index);
            }
        }

        public IStringResource this[string key]
        {
            get
            {
                // What happens for a missing key depends on the base indexer; a found entry is
                // cast to IStringResource.
                return (IStringResource)base[key];
            }
        }

        public bool Contains(IStringResource value)
        {
            // Matches by Key alone, so a different resource object with the same key counts as
            // contained.
            return ContainsKey(value.Key);
        }

        public bool Contains(string key)
        {
            return ContainsKey(key);
        }

        public int IndexOf(IStringResource value)
        {
            return IndexOfKey(value.Key);
        }

        internal void Add(IStringResource value)
        {
            // The entry is keyed by its own Key, so callers cannot give it a different key; a null
            // value throws when Key is read.
            Add(value.Key, value);
        }
        /// <summary>
        /// Implementation for ITypedList Interface
        /// </summary>
        #region ITypedList Members
        public PropertyDescriptorCollection GetItemProperties(PropertyDescriptor[] listAccessors)
        {
            // The placeholder resource only supplies property descriptors; its non-null key and
            // value get it past the constructor's null checks.
            return (TypeDescriptor.GetProperties(new CStringResource("PropertyDescriptor", "PropertyDescriptor", true)));
        }

        public string GetListName(PropertyDescriptor[] listAccessors)
        {
            return GetType().Name;
        }  
        #endregion ITypedList Members

        #region IList Members

        object IList.this[int index]
        {
            get
            {
                // Only the getter works through IList; the setter always throws.
                return (IStringResource)GetByIndex(index);
            }

            set
            {
                throw new NotSupportedException("Not Supported:" + this.GetType() + " IList.this[set]");
            }
        }

        int System.Collections.IList.Add(object value)
        {
            throw new NotSupportedException("Not Supported:" + this.GetType() + " IList.Add");
        }

        void System.Collections.IList.Clear()
        {
            throw new NotSupportedException("Not Supported:" + this.GetType() + " IList.Clear");
        }

        bool System.Collections.IList.Contains(object value)
        {
            // A value that is not an IStringResource throws InvalidCastException instead of
            // returning false.
            return Contains((IStringResource)value);
        }

        int IList.IndexOf(object value)
        {
            return IndexOf((IStringResource)value);
        }

        void System.Collections.IList.Insert(int index, object value)
        {
            throw new NotSupportedException("Not Supported:" + this.GetType() + " IList.Insert");
        }

        bool System.Collections.IList.IsFixedSize
        {
            get
            {
                return IsFixedSize;
            }
        }

        bool System.Collections.IList.IsReadOnly
        {
            get
            {
                return IsReadOnly;
            }
        }

        void System.Collections.IList.Remove(object value)
        {
            throw new NotSupportedException("Not Supported:" + this.GetType() + " IList.Remove");
        }

        void System.Collections.IList.RemoveAt(int index)
        {
            throw new NotSupportedException("Not Supported:" + this.GetType() + " IList.RemoveAt");
        }

        #endregion

        #region IEnumerable Members

        /// <summary>
        /// Reads Count on every step. Passing the end resets to -1, so Current then throws
        /// InvalidOperationException and a further MoveNext starts over.
        /// </summary>
        protected class CStringResourceEnumerator : IEnumerator
        {
            public CStringResourceEnumerator(CStringResources coll)
            {
                m_coll = coll;
                m_CurrentIndex = -1;
            }

            public bool MoveNext()
            {
                m_CurrentIndex++;
                if (m_CurrentIndex < m_coll.Count)
                    return true;

                m_CurrentIndex = -1;
                return false;
            }

            public object Current
            {
                get
                {
                    if (m_CurrentIndex > -1)
                        return m_coll[m_CurrentIndex];
                    else
                        throw new InvalidOperationException();
                }
            }

            public void Reset()
            {
                m_CurrentIndex = -1;
            }

            CStringResources m_coll;
            int m_CurrentIndex = -1;
        }

        public IEnumerator GetEnumerator()
        {
            return new CStringResourceEnumerator(this);
        }

        #endregion

        /// <summary>
        /// Null until CultureCode is set.
        /// </summary>
        protected string m_CultureCode;
    }
}
