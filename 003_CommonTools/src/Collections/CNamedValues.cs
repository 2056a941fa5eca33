using System;
using System.Collections;
using CommonTools.Collections.Interfaces;

namespace CommonTools.Collections
{
    /// <summary>
    /// Values by name, in the order the names were added. Setting a value that differs from the
    /// old one raises NamedValueChangedEvent; setting an unknown name adds it.
    /// </summary>
    public class CNamedValues : INamedValues
    {
        protected ArrayList m_Names = new ArrayList();
        protected ArrayList m_Values = new ArrayList();

        public event NamedValueChangedEventHandler NamedValueChangedEvent;

        public CNamedValues()
        {
        }

        public void Add( string name, object value )
        {
            if ( name == null ) throw new ArgumentNullException( "name" );
            if ( m_Names.Contains( name ) ) throw new ArgumentException( "An item with the same name has already been added.", "name" );
            m_Names.Add( name );
            m_Values.Add( value );
        }

        public object this[ int index ]
        {
            get { return m_Values[ index ]; }
            set { SetValue( index, value ); }
        }

        /// <summary>
        /// An unknown name reads as null.
        /// </summary>
        public object this[ string name ]
        {
            get
            {
                int index = m_Names.IndexOf( name );
                return index < 0 ? null : m_Values[ index ];
            }
            set
            {
                int index = m_Names.IndexOf( name );
                if ( index < 0 )
                {
                    Add( name, value );
                    OnNamedValueChanged( name, null, value );
                }
                else SetValue( index, value );
            }
        }

        protected void SetValue( int index, object value )
        {
            object oldValue = m_Values[ index ];
            m_Values[ index ] = value;
            if ( !Object.Equals( oldValue, value ) )
            {
                OnNamedValueChanged( (string)m_Names[ index ], oldValue, value );
            }
        }

        protected virtual void OnNamedValueChanged( string name, object oldValue, object newValue )
        {
            if ( NamedValueChangedEvent != null )
            {
                NamedValueChangedEvent( name, oldValue, newValue );
            }
        }

        #region ICollection Members

        public int Count
        {
            get { return m_Values.Count; }
        }

        public bool IsSynchronized
        {
            get { return false; }
        }

        public object SyncRoot
        {
            get { return this; }
        }

        public void CopyTo( Array array, int index )
        {
            m_Values.CopyTo( array, index );
        }

        /// <summary>
        /// Enumerates the values.
        /// </summary>
        public IEnumerator GetEnumerator()
        {
            return m_Values.GetEnumerator();
        }

        #endregion
    }
}
