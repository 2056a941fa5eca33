/*
 * Stores IKeyValuePair objects in CDictionaryList under each pair's own Key, so they sort by key
 * and go through its string-key validation and hooks. Reading through the IKeyValuePairs indexers
 * yields a pair's Value, while the IList indexer and GetKeyValuePair yield the pair itself. The
 * IList view's mutating members throw, leaving IKeyValuePairs.Add and Remove to change the
 * contents. For ITypedList it reports CKeyValuePair's properties, so bound views get Key and Value
 * columns.
 */
using System;
using System.Collections;
using System.ComponentModel;
using CommonTools.Collections.Interfaces;

namespace CommonTools.Collections
{
    public class CKeyValuePairs : CDictionaryList, IKeyValuePairs, IList, ITypedList
    {
        #region CKeyValuePairs.CKeyValuePairEnumerator
        /// <summary>
        /// Yields each pair's Value in sorted key order through the IKeyValuePairs position
        /// indexer. The end-of-list reset and InvalidOperationException rules match the base
        /// enumerator.
        /// </summary>
        protected class CKeyValuePairEnumerator : IEnumerator
        {
            private IKeyValuePairs m_coll;
            private int m_CurrentIndex = -1;

            public CKeyValuePairEnumerator( IKeyValuePairs coll )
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

        public CKeyValuePairs()
        {
        }

        /// <summary>
        /// Matches by key alone, so a different pair object with an equal key counts as contained.
        /// </summary>
        private bool Contains( IKeyValuePair pair )
        {
            return base.ContainsKey( pair.Key );
        }

        private int IndexOf( IKeyValuePair pair )
        {
            return base.IndexOfKey( pair.Key );
        }

        #region IKeyValuePairs Members

        object IKeyValuePairs.this[ int index ]
        {
            get
            {
                // Returns null if the stored pair is null; an out-of-range index still throws from
                // GetByIndex.
                IKeyValuePair kvPair = (IKeyValuePair)GetByIndex( index );
                if ( kvPair != null ) return kvPair.Value;
                else return null;
            }
        }

        object IKeyValuePairs.this[ string key ]
        {
            get
            {
                // Resolves to the inherited string indexer, which yields null for an absent key,
                // so a missing key returns null here instead of throwing.
                IKeyValuePair kvPair = (IKeyValuePair)this[ key ];
                if ( kvPair != null ) return kvPair.Value;
                else return null;
            }
        }

        public IKeyValuePair GetKeyValuePair( int index )
        {
            // Returns the stored pair object itself, so setting its Value changes what the
            // collection holds.
            return (IKeyValuePair)GetByIndex( index );
        }

        public IKeyValuePair GetKeyValuePair(string key)
        {
            return (IKeyValuePair)this[key];
        }

        bool IKeyValuePairs.Contains( string key )
        {
            return base.Contains( key );
        }

        bool IKeyValuePairs.Contains( IKeyValuePair pair )
        {
            return Contains( pair );
        }

        int IKeyValuePairs.IndexOf( IKeyValuePair pair )
        {
            return IndexOf( pair );
        }

        void IKeyValuePairs.Add( IKeyValuePair pair )
        {
            // Goes through the base Add, so a null or duplicate key throws and the insert hooks
            // run.
            base.Add( pair.Key, pair );
        }

        void IKeyValuePairs.Remove( string key )
        {
            // Removes by key position without hooks; an absent key is ignored.
            Remove( key );
        }

        IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return new CKeyValuePairEnumerator( this );
        }

        #endregion

        #region IList Members

        object System.Collections.IList.this[ int index ]
        {
            get
            {
                // Returns the whole pair, not its Value as the enumerator does.
                return (IKeyValuePair)GetByIndex( index );
            }
            set
            {
                throw new NotSupportedException( "Not Supported:" + this.GetType().ToString() + " IList.this[set]" );
            }
        }

        int System.Collections.IList.Add( object value )
        {
            throw new NotSupportedException( "Not Supported:" + this.GetType().ToString() + " IList.Add" );
        }

        /// <summary>
        /// Throws even though the public Clear inherited from CDictionaryList still empties the
        /// collection.
        /// </summary>
        void System.Collections.IList.Clear()
        {
            throw new NotSupportedException( "Not Supported:" + this.GetType().ToString() + " IList.Clear" );
        }

        bool System.Collections.IList.Contains( object value )
        {
            // The argument must be an IKeyValuePair, or the cast throws InvalidCastException.
            return Contains( (IKeyValuePair)value );
        }

        int System.Collections.IList.IndexOf( object value )
        {
            return IndexOf( (IKeyValuePair)value );
        }

        void System.Collections.IList.Insert( int index, object value )
        {
            throw new NotSupportedException( "Not Supported:" + this.GetType().ToString() + " IList.Insert" );
        }

        bool System.Collections.IList.IsFixedSize
        {
            get { return IsFixedSize; }
        }

        bool System.Collections.IList.IsReadOnly
        {
            get { return IsReadOnly; }
        }

        void System.Collections.IList.Remove( object value )
        {
            throw new NotSupportedException( "Not Supported:" + this.GetType().ToString() + " IList.Remove" );
        }

        void System.Collections.IList.RemoveAt( int index )
        {
            throw new NotSupportedException( "Not Supported:" + this.GetType().ToString() + " IList.RemoveAt" );
        }
        #endregion

        #region ITypedList Members

        PropertyDescriptorCollection ITypedList.GetItemProperties( PropertyDescriptor[] listAccessors )
        {
            // Properties come from a fresh CKeyValuePair rather than from stored items, so columns
            // are described even when the list is empty.
            return TypeDescriptor.GetProperties( new CKeyValuePair() );
        }

        string ITypedList.GetListName( PropertyDescriptor[] listAccessors )
        {
            // Uses the runtime type name, so subclasses report their own name.
            return this.GetType().Name;
        }

        #endregion
    }
}
