/*
 * Restricts a string by inclusive length bounds and an optional regular expression, with a
 * separate character expression for checking single characters. Every setting comes from
 * attributes of a RestrictionPattern element. The null value depends on nillable: a nillable
 * restriction takes the "null" attribute, while a non-nillable one without that attribute reuses
 * the default.
 */
using System;

namespace PanelDefinition {
    internal class CRestrictionPattern:CRestriction, IStringPattern  {
        public CRestrictionPattern() 
        {
            m_Characters = null;
            m_Pattern = null;
            m_MaxLength = 0;
            m_MinLength = 0;
            m_Nillable = false;
            m_DefaultValue = null;
            m_NullValue = null;
        }

        // xml
        public void LoadXml( System.Xml.XmlTextReader xmlRdr )
        {
            LoadXmlRestrictionPattern( xmlRdr );
        }
        protected void LoadXmlRestrictionPattern( System.Xml.XmlTextReader xmlRdr )
        {
            if( xmlRdr.NodeType != System.Xml.XmlNodeType.Element   ){
                throw new XmlNodeHandlerArgumentException("LoadXmlRestrictionPattern", xmlRdr );
            }
            if( ! ( xmlRdr.Name == "RestrictionPattern" ) ){
                throw new XmlNodeHandlerArgumentException("LoadXmlRestrictionPattern", xmlRdr );
            }
            //  attributes
            LoadXmlAttributes( xmlRdr );
        }
        protected void LoadXmlAttributes( System.Xml.XmlTextReader xmlRdr )
        {
            string sValue = null;
            string sName = null;
            //  required attributes
            sName = "characters";
            sValue = xmlRdr.GetAttribute( sName ); 
            m_Characters = sValue;

            sName="maxLength";	// required
            sValue = xmlRdr.GetAttribute( sName ); 
            // maxLength is required, and Int32.Parse throws when it is missing. minLength and
            // nillable fall back to 0 and false.
            m_MaxLength = Int32.Parse( sValue );

            sName="minLength";
            sValue = xmlRdr.GetAttribute( sName );
            m_MinLength = ( sValue == null )?0:Int32.Parse( sValue );

            sName="nillable";
            sValue = xmlRdr.GetAttribute( sName );
            m_Nillable = ( sValue == null )?false:Boolean.Parse( sValue );

            sName="pattern";
            sValue = xmlRdr.GetAttribute( sName ); 
            m_Pattern = sValue;

            sName="default";
            sValue = xmlRdr.GetAttribute( sName );
            m_DefaultValue = sValue;

            sName="null";
            sValue = xmlRdr.GetAttribute( sName );
            // When the restriction is not nillable but "null" is present, the null value is left
            // as it was, which after construction is null.
            if( m_Nillable ){ 
                m_NullValue = sValue;
            }else if( sValue == null ){ 
                // inorder to make the default work. . . 
                // "null" was replaced by "default" for v3.2 version of the XML...
                // But, we have to accomodate both versions...
                m_NullValue = m_DefaultValue;
            }
        }

        //  properties

        public string characters{ get{ return m_Characters; } }
        public string pattern{ get{ return m_Pattern; } }
        public int maxLength{ get{ return m_MaxLength; } }
        public int minLength{ get{ return m_MinLength; } }
        public bool nillable{ get{ return m_Nillable; } set{ m_Nillable = value; } }

        string IStringPattern.DefaultValue{ get{ return m_DefaultValue; } }
        // methods
        public bool ValidateChar( char c )
        {
            // The character is tested against the characters attribute used as a regular
            // expression. For example, "[a-z]" accepts 'q' and rejects '5'.
            return System.Text.RegularExpressions.Regex.IsMatch( c.ToString(), characters );
        }

    #region IRestriction Members

        public override object DefaultValue
        {
            get { return ((IStringPattern)this).DefaultValue; }
        }
        public override object NullValue
        {
            get { return m_NullValue; }
        }

        public override RESTRICTION_TYPE Type
        {
            get { return RESTRICTION_TYPE.RESTRICTION_STRINGPATTERN; }
        }

        /// <summary>
        /// Null or empty input passes exactly when nillable. Otherwise the length bounds are
        /// inclusive: with minLength 2 and maxLength 5, "abc" passes and "abcdef" fails.
        /// Regex.IsMatch is unanchored, so the pattern "[0-9]" accepts "ab1" unless the pattern
        /// uses ^ and $. A non-string argument fails the cast and throws.
        /// </summary>
        public override bool Validate(object val)
        {
            if( val == null ){
                return nillable;
            }
            string value = (string)val;
            if( value.Length == 0 ){
                return nillable;
            }
            if( value.Length < minLength){return false; }
            if( value.Length > maxLength){return false; }
            if( pattern == null ){	return true; }
            return System.Text.RegularExpressions.Regex.IsMatch( value, pattern ); 
        }


    #endregion

        //  data members
        protected string m_Characters;
        protected string m_Pattern;
        protected int m_MaxLength;
        protected int m_MinLength;
        protected bool m_Nillable;
        protected string m_DefaultValue;
        protected string m_NullValue;
    }
}
