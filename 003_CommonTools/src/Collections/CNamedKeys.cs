/*
 * Keeps INamedKey objects in CDictionaryList keyed by each key's name, so name lookups and
 * positions follow sorted name order. Every Add also appends the name to an insertion-ordered list
 * and rebuilds the KeyNames array from it. LoadXml fills the collection from child NamedKey
 * elements, each parsed by CNamedKey. It also reads an optional primaryKeyName attribute, which
 * PrimaryKey uses for its lookup. The IList view exposes key values by sorted position and refuses
 * changes. Clone rebuilds a copy through the overridable CreateCollection.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Xml;
using CommonTools.Collections.Interfaces;

namespace CommonTools.Collections
{
    public class CNamedKeys : CDictionaryList, IList, ITypedList, INamedKeyList, ICloneable
    {
        #region CNamedKeys.CNamedKeyValueEnumerator
        /// <summary>
        /// Yields the collection's entries by position; reaching the end resets the index so
        /// enumeration can restart.
        /// </summary>
        protected class CNamedKeyValueEnumerator : IEnumerator
        {
            private INamedKeyList m_coll;
            private int m_CurrentIndex = -1;

            public CNamedKeyValueEnumerator( INamedKeyList coll )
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

        protected String m_PrimaryKeyName;
        protected String[] m_KeyNames;
        /// <summary>
        /// Names in the order they were added. KeyNames is rebuilt from this list, so its order can
        /// differ from the sorted positions the indexers use.
        /// </summary>
        protected ArrayList m_KeyNamesList;

        public CNamedKeys()
        {
        }

        /// <summary>
        /// Copies the primary key name and the names array, but no entries and no insertion list;
        /// Clone adds the entries afterwards.
        /// </summary>
        protected CNamedKeys( CNamedKeys keys )
        {
            PrimaryKeyName = keys.PrimaryKeyName;
            if ( keys.m_KeyNames != null )
            {
                m_KeyNames = (String[])keys.m_KeyNames.Clone();
            }
            else m_KeyNames = null;
        }

        /// <summary>
        /// Returns the value of the key at a sorted position, not its name.
        /// </summary>
        public String this[int index]
        {
            get { return GetNamedKey( index ).KeyValue; }
        }

        public String this[string keyName]
        {
            get
            {
                // A null name is refused outright, while an unknown name yields null below.
                if ( keyName == null ) throw new ApplicationException( "CNamedKeys: keyName cannot be null." );
                INamedKey nkey = GetNamedKey( keyName );
                if ( nkey != null ) return nkey.KeyValue;
                else return null;
            }
        }

        public String[] KeyNames
        {
            get { return m_KeyNames; }
        }

        public String PrimaryKeyName
        {
            get { return m_PrimaryKeyName; }
            set { m_PrimaryKeyName = value; }
        }

        public String PrimaryKey
        {
            // Throw ApplicationException if primaryKeyName is null
            get { return this[ PrimaryKeyName ]; }
        }

        public INamedKey GetNamedKey( int index )
        {
            // Casts the value stored at that sorted position; an out-of-range index throws
            // ArgumentOutOfRangeException.
            return (INamedKey)base[ index ];
        }

        public INamedKey GetNamedKey( string keyName )
        {
            // Returns null when no key has that name.
            return (INamedKey)base[ keyName ];
        }

        public override void Add( object keyName, object value )
        {
            if ( m_KeyNamesList == null )
            {
                m_KeyNamesList = new ArrayList();
            }
            // The name is recorded before the base Add, and KeyNames is rebuilt after it, so
            // KeyNames includes this key once Add returns. The key must be a string and the value
            // an INamedKey, or the casts throw InvalidCastException.
            m_KeyNamesList.Add( keyName );
            base.Add( (String)keyName, (INamedKey)value );
            RefreshKeyNames();
        }

        public void Add( INamedKey nkey )
        {
            Add( nkey.KeyName, nkey );
        }

        /// <summary>
        /// Copies the list into a fresh array each time, so an array obtained earlier from KeyNames
        /// does not see later adds.
        /// </summary>
        protected void RefreshKeyNames()
        {
            m_KeyNames = null;
            if ( m_KeyNamesList != null )
            {
                m_KeyNames = (string[])m_KeyNamesList.ToArray( typeof( string ) );
            }
        }

        #region IXmlLoader Members

        /// <summary>
        /// Expects the reader on the collection's start element, for example &lt;Keys
        /// primaryKeyName="id"&gt;&lt;NamedKey name="id" value="7"/&gt;&lt;/Keys&gt;. For a
        /// non-empty element it stops on the matching end tag. A child element other than NamedKey
        /// throws ApplicationException.
        /// </summary>
        public virtual void LoadXml( System.Xml.XmlTextReader xmlRdr )
        {
            String sTagName = xmlRdr.Name;
            LoadXmlAttributes( xmlRdr );
            if ( xmlRdr.IsEmptyElement ) return;

            // Advance to first child node
            xmlRdr.Read();
            xmlRdr.MoveToContent();
            // Loops until an end element carrying the starting tag's name. MoveToContent skips
            // whitespace and comments between children.
            while ( xmlRdr.NodeType != XmlNodeType.EndElement ||
                      xmlRdr.Name != sTagName )
            {
                String sName = xmlRdr.Name;
                switch ( sName )
                {
                    case ( "NamedKey" ):
                        {
                            LoadXmlNamedKey( xmlRdr );
                            break;
                        }
                    default:
                        {
                            throw new ApplicationException( String.Format( "{0}.LoadXml", this.GetType().ToString() ) );
                        }
                }
                // CNamedKey reads only attributes, so the reader is still on the NamedKey element,
                // and this Read steps past it.
                xmlRdr.Read();
                xmlRdr.MoveToContent();
            }
        }

        protected void LoadXmlAttributes( System.Xml.XmlTextReader xmlRdr )
        {
            String sVal = null;
            sVal = xmlRdr.GetAttribute( "primaryKeyName" );
            // The attribute is optional; when it is absent, PrimaryKeyName keeps its current
            // value.
            if ( sVal != null )
            {
                PrimaryKeyName = sVal;
            }
        }

        protected void LoadXmlNamedKey( System.Xml.XmlTextReader xmlRdr )
        {
            CNamedKey nkey = new CNamedKey();
            nkey.LoadXml( xmlRdr );
            // A repeated name makes the base Add throw, since SortedList refuses duplicate keys.
            Add( nkey.KeyName, nkey );
        }

        #endregion

        IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return new CNamedKeyValueEnumerator( this );
        }

        object System.Collections.IList.this[ int index ]
        {
            get
            {
                return this[ index ];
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

        void System.Collections.IList.Clear()
        {
            throw new NotSupportedException( "Not Supported:" + this.GetType().ToString() + " IList.Clear" );
        }

        /// <summary>
        /// Casts each enumerated entry to string and compares it with value; a non-string value
        /// makes the cast throw.
        /// </summary>
        bool System.Collections.IList.Contains( object value )
        {
            foreach ( string keyName in this )
            {
                if ( ( string )value == keyName ) return true;
            }
            return false;
        }

        int System.Collections.IList.IndexOf( object value )
        {
            for ( int i = 0; i < this.Count; i++ )
            {
                // Compares against key values at sorted positions, not key names.
                if ( ( string )value == this[ i ] )
                {
                    return i;
                }
            }
            return -1;
        }

        void System.Collections.IList.Insert( int index, object value )
        {
            throw new NotSupportedException( "Not Supported:" + this.GetType().ToString() + " IList.Insert" );
        }

        bool System.Collections.IList.IsFixedSize
        {
            // The IList view reports fixed size and read-only, though the public Add still inserts
            // keys.
            get { return true; }
        }

        bool System.Collections.IList.IsReadOnly
        {
            get { return true; }
        }

        void System.Collections.IList.Remove( object value )
        {
            throw new NotSupportedException( "Not Supported:" + this.GetType().ToString() + " IList.Remove" );
        }

        void System.Collections.IList.RemoveAt( int index )
        {
            throw new NotSupportedException( "Not Supported:" + this.GetType().ToString() + " IList.RemoveAt" );
        }

        public PropertyDescriptorCollection GetItemProperties( PropertyDescriptor[] listAccessors )
        {
            // Describes a null component instead of a sample item, unlike CKeyValuePairs.
            return TypeDescriptor.GetProperties( (object)null );
        }

        public string GetListName( PropertyDescriptor[] listAccessors )
        {
            return this.GetType().Name;
        }

        /// <summary>
        /// Subclasses override this to return their own type so Clone produces that type. The
        /// result must be a CNamedKeys, because Clone casts it.
        /// </summary>
        protected virtual INamedKeyList CreateCollection( INamedKeyList keys )
        {
            return new CNamedKeys( (CNamedKeys)keys );
        }

        public virtual object Clone()
        {
            // Count is taken from this collection. The new copy holds no entries yet, so Clear
            // there only runs its hooks.
            CNamedKeys keys = (CNamedKeys)CreateCollection( this );
            int count = Count;
            keys.Clear();

            INamedKey nkey;
            for ( int i = 0; i < count; i++ )
            {
                // Each INamedKey must also implement ICloneable, or the cast throws. Re-adding in
                // sorted position order rebuilds the copy's KeyNames in sorted name order.
                nkey = (INamedKey)((ICloneable)GetNamedKey( i )).Clone();
                keys.Add( nkey.KeyName, nkey );
            }

            return keys;
        }
    }
}
