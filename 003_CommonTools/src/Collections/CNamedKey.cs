/*
 * Holds a name and a value, both strings. They come from the constructor, the copy constructor, or
 * the name and value attributes of the XML element the reader is on. Clone copies both strings
 * through the protected copy constructor.
 */
using System;
using System.Xml;
using CommonTools.Collections.Interfaces;

namespace CommonTools.Collections
{
    public class CNamedKey : INamedKey, ICloneable
    {
        protected String m_Name;
        protected String m_Value;

        #region CNamedKey Ctor & Dtor

        public CNamedKey()
        {
            Init();
        }

        public CNamedKey( String sName, String sValue )
        {
            Init();
            m_Name = sName;
            m_Value = sValue;
        }

        protected CNamedKey( CNamedKey key )
        {
            Init();
            m_Name = key.m_Name;
            m_Value = key.m_Value;
        }

        #endregion

        /// <summary>
        /// Constructors call this before assigning fields, so an override cannot undo their values.
        /// Being virtual, it runs before a subclass's own constructor body.
        /// </summary>
        protected virtual void Init()
        {
            m_Name = null;
            m_Value = null;
        }

        #region INamedKey Members

        public virtual String KeyName
        {
            get { return m_Name; }
        }

        public virtual String KeyValue
        {
            get { return m_Value; }
        }

        #endregion

        #region IXmlLoader Members

        public virtual void LoadXml( System.Xml.XmlTextReader xmlRdr )
        {
            LoadXmlAttributes( xmlRdr );
        }

        /// <summary>
        /// Reads only attributes and does not move the reader. If either attribute is missing it
        /// throws ApplicationException naming the runtime type, and whatever was read stays stored.
        /// </summary>
        protected void LoadXmlAttributes( System.Xml.XmlTextReader xmlRdr )
        {
            String sVal = null;
            sVal = xmlRdr.GetAttribute( "name" );
            m_Name = sVal;
            sVal = xmlRdr.GetAttribute( "value" );
            m_Value = sVal;
            if ( m_Name == null ||
                  m_Value == null )
            {
                throw new ApplicationException( String.Format( "{0}.LoadXmlAttributes", this.GetType().ToString() ) );
            }
        }
        #endregion

        #region ICloneable Members

        public virtual object Clone()
        {
            // Builds a plain CNamedKey even for a subclass unless the subclass overrides Clone.
            return new CNamedKey( this );
        }

        #endregion
    }
}
