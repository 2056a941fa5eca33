using System;

namespace PanelDefinition {
    /// <summary>
    /// Wraps one restriction for a named type; starts as a plain data-type restriction and is
    /// replaced by whatever child element the XML holds.
    /// </summary>
    internal class CValueRestrictions:IValueRestrictions,ICloneable {

        public CValueRestrictions( string typeName, string dataType)
        {
            Init();
            m_TypeName = typeName;
            m_NullValue = null;
            m_DataTypeRestriction = dataType == "boolean" ? new CRestrictionBoolean(typeName) : (IDataTypeRestriction)new CRestrictionDataType(dataType);
            // The data-type restriction is kept separately, since the enum loaders need its type
            // name even after m_Restriction is replaced.
            m_Restriction = (IRestriction)m_DataTypeRestriction;
        }
        protected void Init()
        {
            m_TypeName = null;
            m_RestrictionType = RESTRICTION_TYPE.RESTRICTION_DATATYPE;
            m_NullValue = null;
            m_Restriction = null;
            m_DataTypeRestriction = null;
        }

        /// <summary>
        /// This is a DEEP copy
        /// </summary>
        /// <returns></returns>
        public object Clone()
        {
            // do the member copy
            IValueRestrictions clone = (IValueRestrictions)MemberwiseClone();
            // the the deep part
            clone.Restriction = (IRestriction)clone.Restriction.Clone();
            // Only the restriction is cloned again, and CRestriction.Clone is itself a memberwise
            // copy, so nested references stay shared.
            return clone;
        }

        //--------------
        //  Restriction
        //--------------
        public RESTRICTION_TYPE Type 
        {
            get{ 
                return m_Restriction.Type;
            } 
        }
        public object NullValue{get{ return m_NullValue;} }       // object representing a null value

        /// <value>Restriction object</value>
        public  IRestriction Restriction{ 
            get{ return m_Restriction; } 
            set{ m_Restriction = value;} 
        }


        //--------------
        //  xml
        //--------------

        /// <summary> Load XML for CValueRestrictions</summary>
        public void LoadXml( System.Xml.XmlTextReader xmlRdr )
        {
            LoadXmlRestrictions( xmlRdr );
            // The "type" attribute must agree with the kind of restriction actually loaded;
            // "dataType" with no child element passes since the initial restriction is already a
            // data type.
            if( m_RestrictionType != m_Restriction.Type ){
                throw new InvalidValueRestrictionsException( this.GetType().Name );
            }
        }

        /// <summary> Load XML for CValueRestrictions and Restrictions</summary>
        /// XS6038   <Restrictions type="dataType">
        /// XS6038       <RestrictionDataType/>
        /// XS6038   </Restrictions>
        /// XS6038   <Restrictions type="enumeratedPairs">
        /// XS6038       <RestrictionEnum/>
        /// XS6038   </Restrictions>
        /// XS6038   <Restrictions type="numRange">
        /// XS6038       <RestrictionNumRange/>
        /// XS6038   </Restrictions>
        /// XS6038   <Restrictions type="numSequence">
        /// XS6038       <RestrictionNumSequence/>
        /// XS6038   </Restrictions>
        /// XS6038   <Restrictions type="floatRange">
        /// XS6038       <RestrictionFloatRange/>
        /// XS6038   </Restrictions>
        /// XS6038   <Restrictions type="dateTime">
        /// XS6038       <RestrictionDateTime/>
        /// XS6038   </Restrictions>
        /// XS6038   <Restrictions type="dateTimeRange">
        /// XS6038       <RestrictionDateTimeRange/>
        /// XS6038   </Restrictions>
        /// XS6038   <Restrictions type="enumeratedDefinitions">
        /// XS6038       <RestrictionEnumeratedDefinitions/>
        /// XS6038   </Restrictions>
        /// XS6038   <Restrictions type="numList">
        /// XS6038       <RestrictionNumList/>
        /// XS6038   </Restrictions>
        /// XS6038   <Restrictions type="stringPattern">
        /// XS6038       <RestrictionPattern/>
        /// XS6038   </Restrictions>
        protected void LoadXmlRestrictions( System.Xml.XmlTextReader xmlRdr )
        {
            // entry criteria
            if( xmlRdr.NodeType != System.Xml.XmlNodeType.Element   ){
                 throw new XmlNodeHandlerArgumentException("LoadXmlRestrictions", xmlRdr );
            }
            if( ! ( xmlRdr.Name == "Restrictions"   ) ){
                throw new XmlNodeHandlerArgumentException("LoadXmlRestrictions", xmlRdr );
            }

            // Attributes
            LoadXmlAttributes( xmlRdr );

            // Children
            xmlRdr.Read();
            // Steps past the Restrictions start tag to its first child, skipping whitespace and
            // comments.
            xmlRdr.MoveToContent();
            // Each child loader leaves the reader on its own element, so Read moves past it. With
            // several children only the last one kept counts. An empty Restrictions element is not
            // handled here.
            while( ! ( ( xmlRdr.NodeType == System.Xml.XmlNodeType.EndElement   ) && ( xmlRdr.Name == "Restrictions" ))){
                string sName = xmlRdr.Name;
                switch( sName ){
                    case  "RestrictionDataType":           LoadXmlRestrictionDataType(xmlRdr); break;
                    case  "RestrictionDateTime":           LoadXmlRestrictionDateTime(xmlRdr); break;
                    case  "RestrictionDateTimeRange":LoadXmlRestrictionDateTimeRange(xmlRdr); break;
                    case  "RestrictionEnum":                 LoadXmlRestrictionEnum(xmlRdr); break;
                    case  "RestrictionEnumeratedDefinitions": LoadXmlRestrictionEnumeratedDefs(xmlRdr); break;
                    case  "RestrictionPattern":           LoadXmlRestrictionPattern(xmlRdr); break;
                    case  "RestrictionNumRange":           LoadXmlRestrictionRange(xmlRdr); break;
                    case  "RestrictionNumSequence":           LoadXmlNumericSequence(xmlRdr); break;
                    case  "RestrictionNumList":            LoadXmlNumericList(xmlRdr); break;
                    case  "RestrictionFloatRange":      LoadXmlNumericFloatRange(xmlRdr); break;
                    default:  throw new XmlNodeHandlerInvalidChildNodeException("LoadXmlRestrictions", xmlRdr ); 
                }
                xmlRdr.Read();
                xmlRdr.MoveToContent();
            }
        }
        protected void LoadXmlAttributes( System.Xml.XmlTextReader xmlRdr )
        {
            string sValue = null;
            string sName = null;
            //  required attributes
            sName = "type";
            sValue = xmlRdr.GetAttribute( sName );
            // "type" is required and must be a RESTRICTION_TYPE member name, or Enum.Parse throws.
            m_RestrictionType = (RESTRICTION_TYPE)System.Enum.Parse( typeof( RESTRICTION_TYPE ), sValue );
        }
        private void LoadXmlRestrictionDataType( System.Xml.XmlTextReader xmlRdr )
        {
            // the data-type restriction was built by the constructor; only step over the element
            m_Restriction = (IRestriction)m_DataTypeRestriction;
            if( ! xmlRdr.IsEmptyElement ){
                while( ! ( ( xmlRdr.NodeType == System.Xml.XmlNodeType.EndElement ) && ( xmlRdr.Name == "RestrictionDataType" ) ) ){
                    if( ! xmlRdr.Read() ) break;
                }
            }
        }
        protected void LoadXmlRestrictionDateTime( System.Xml.XmlTextReader xmlRdr )
        {
            // the XmlElement RestrictionDateTime takes care of itself...
            CRestrictionDateTime restriction = new CRestrictionDateTime();
            restriction.LoadXml( xmlRdr );
            m_Restriction = restriction;
        }
        protected void LoadXmlRestrictionDateTimeRange( System.Xml.XmlTextReader xmlRdr )
        {
            // the XmlElement RestrictionDateTimeRange takes care of itself...
            CDateTimeRange restriction = new CDateTimeRange();
            restriction.LoadXml( xmlRdr );
            m_Restriction = restriction;
        }
        protected void LoadXmlRestrictionEnum( System.Xml.XmlTextReader xmlRdr )
        {
            // the XmlElement takes care of itself...
            CRestrictionEnum restriction = new CRestrictionEnum(m_TypeName, m_DataTypeRestriction.Name);
            restriction.LoadXml( xmlRdr );
            m_Restriction = restriction;
        }
        protected void LoadXmlRestrictionEnumeratedDefs( System.Xml.XmlTextReader xmlRdr )
        {
            // the XmlElement RestrictionEnumeratedDefinitions takes care of itself...
            if( m_DataTypeRestriction.Name != "string" ){
                // EnumeratedDefinitions is only for references to strings.
                throw new CTraceException();
            }
            CEnumeratedDefinitions restriction = new CEnumeratedDefinitions(m_TypeName);
            restriction.LoadXml( xmlRdr );
            m_Restriction = restriction;
        }
        protected void LoadXmlRestrictionPattern( System.Xml.XmlTextReader xmlRdr )
        {
            // the XmlElement RestrictionPattern takes care of itself...
            CRestrictionPattern restriction = new CRestrictionPattern();
            restriction.LoadXml( xmlRdr );
            m_Restriction = restriction;
        }
        protected void LoadXmlRestrictionRange( System.Xml.XmlTextReader xmlRdr )
        {
            // the XmlElement RestrictionNumRange takes care of itself...
            CNumericRange restriction = new CNumericRange();
            restriction.LoadXml( xmlRdr );
            m_Restriction = restriction;
        }
        protected void LoadXmlNumericSequence( System.Xml.XmlTextReader xmlRdr )
        {
            // the XmlElement RestrictionNumSequence takes care of itself...
            CNumericSequence restriction = new CNumericSequence();
            restriction.LoadXml( xmlRdr );
            m_Restriction = restriction;
        }
        protected void LoadXmlNumericList( System.Xml.XmlTextReader xmlRdr )
        {
            // the XmlElement RestrictionNumList takes care of itself...
            CNumericList restriction = new CNumericList();
            restriction.LoadXml( xmlRdr );
            m_Restriction = restriction;
        }
        protected void LoadXmlNumericFloatRange( System.Xml.XmlTextReader xmlRdr )
        {
            // the XmlElement RestrictionFloatRange takes care of itself...
            CNumericFloatRange restriction = new CNumericFloatRange();
            restriction.LoadXml( xmlRdr );
            m_Restriction = restriction;
        }

        //  data members
        protected string m_TypeName;
        protected RESTRICTION_TYPE m_RestrictionType;
        protected object m_NullValue;
        protected IRestriction m_Restriction;
        protected IDataTypeRestriction m_DataTypeRestriction;
    }
}
