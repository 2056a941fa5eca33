/*
 * Keeps a read-only list of object types keyed by each type's TypeName and exposes it through
 * IObjectTypes, IList and ITypedList. Lookups by position or key go to the CDictionaryList base.
 * Every IList method that would change the list throws NotSupportedException, so entries can only
 * come in through the base class's own Add, as a derived collection does while loading. LoadXml
 * throws unless overridden, so each concrete collection must supply its own parsing. IsResolved
 * walks the entries to report whether loading has finished resolving them.
 */
using System;
using System.Xml;
using System.Collections;
using System.ComponentModel;

namespace PanelDefinition
{
    /// <summary>
    /// CObjectTypes is the base class for object types collections.
    /// The Object Type collections include Enumerated, Simple, Complex, Group, and Panel.
    /// </summary>
    internal class CObjectTypes : CDictionaryList, IObjectTypes, IList, ITypedList
    {
        #region Properties
        /// <summary>
        /// Returns false at the first non-group type that is not resolved, and true for an empty
        /// collection. Group types are skipped whether or not they report themselves resolved.
        /// </summary>
        internal bool IsResolved
        {
            get
            {
                // assert that all object types are resolved
                // Group types are always resolved because the group type list is built by the complex object type add method.
                foreach (IObjectType o in this)
                    if ((o.MetaType != METATYPE.METATYPE_OBJECT_GROUP) &&
                        (o.IsResolved == false))
                        return false;

                return true;
            }
        }
        #endregion

        #region Protected Methods
        /// <summary>
        /// Matching is by TypeName alone, so a different object with the same name counts as
        /// contained; a null value throws when TypeName is read.
        /// </summary>
        private bool Contains(IObjectType value)
        {
            return ContainsKey(value.TypeName);
        }

        /// <summary>
        /// Position is looked up by the value's TypeName, so the result is the slot of whichever
        /// entry holds that name.
        /// </summary>
        private int IndexOf(IObjectType value)
        {
            return IndexOfKey(value.TypeName);
        }
        #endregion

        #region Interface Implementations

        #region IObjectTypes Members

        /// <summary>
        /// A derived collection must override this to read its own XML element; calling this
        /// version always throws CTraceException.
        /// </summary>
        public virtual void LoadXml(XmlTextReader xmlRdr)
        {
            throw new CTraceException("CObjectTypes.LoadXml must be overridden because CObjectTypes is an abstract class.");
        }

        IObjectType IObjectTypes.this[int index]
        {
            get { return (IObjectType)GetByIndex(index); }
        }

        IObjectType IObjectTypes.this[string key]
        {
            get { return (IObjectType)this[key]; }
        }

        bool IObjectTypes.Contains(string key)
        {
            return base.Contains(key);
        }

        bool IObjectTypes.Contains(IObjectType value)
        {
            return Contains(value);
        }

        int IObjectTypes.IndexOf(IObjectType value)
        {
            return IndexOf(value);
        }

        #endregion

        #region IEnumerable Members

        /// <summary>
        /// Walks the collection by index through the IObjectTypes count and indexer, so it reads
        /// Count on every step. When MoveNext passes the end it resets to -1, so Current then
        /// throws InvalidOperationException and a further MoveNext starts again at the first item.
        /// </summary>
        protected class CObjTypeEnumerator : IEnumerator
        {
            public CObjTypeEnumerator(IObjectTypes coll)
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

            IObjectTypes m_coll;
            int m_CurrentIndex = -1;
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return new CObjTypeEnumerator(this);
        }

        #endregion

        #region IList Members

        /// <summary>
        /// The getter returns the entry at that position; the setter always throws, which keeps the
        /// list read-only through IList.
        /// </summary>
        object IList.this[int index]
        {
            get
            {
                return (IObjectType)GetByIndex(index);
            }

            set
            {
                throw new NotSupportedException("Not Supported:" + GetType() + " IList.this[set]");
            }
        }

        int System.Collections.IList.Add(object value)
        {
            throw new NotSupportedException("Not Supported:" + GetType() + " IList.Add");
        }

        void System.Collections.IList.Clear()
        {
            throw new NotSupportedException("Not Supported:" + GetType() + " IList.Clear");
        }

        /// <summary>
        /// A value that is not an IObjectType throws InvalidCastException here instead of returning
        /// false.
        /// </summary>
        bool System.Collections.IList.Contains(object value)
        {
            return Contains((IObjectType)value);
        }

        int IList.IndexOf(object value)
        {
            return IndexOf((IObjectType) value);
        }

        void System.Collections.IList.Insert(int index, object value)
        {
            throw new NotSupportedException("Not Supported:" + GetType() + " IList.Insert");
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
            throw new NotSupportedException("Not Supported:" + GetType() + " IList.Remove");
        }

        void System.Collections.IList.RemoveAt(int index)
        {
            throw new NotSupportedException("Not Supported:" + GetType() + " IList.RemoveAt");
        }

        #endregion

        #region ITypedList Members


        /// <summary>
        /// Describes every row by the properties of a new CObjectType, whatever listAccessors
        /// holds, so bound views show CObjectType's columns for every entry.
        /// </summary>
        PropertyDescriptorCollection ITypedList.GetItemProperties(PropertyDescriptor[] listAccessors)
        {
            return (TypeDescriptor.GetProperties(new CObjectType()));
        }

        string ITypedList.GetListName(PropertyDescriptor[] listAccessors)
        {
            return GetType().Name;
        }
        #endregion

        #endregion
    }
}
