using System;

namespace PanelDefinition {
    /// <summary>
    /// A restricted datatype.  (It's weird.  In the scheme, this is not a restriction,
    /// it's a base type, concrete, and not restricted.  Just so that we're clear on how weird this is...
    /// </summary>
    internal class CRestrictionDataType:CRestriction, IDataTypeRestriction   {
        /// <summary>CTOR </summary>
        public CRestrictionDataType( string dataType )
        {
            // Holds the named simple type; Name, DefaultValue and Validate all delegate to it, so
            // this restriction adds no limits of its own.
            m_DataType = new CSimpleDataType( dataType );
        }

        string IDataTypeRestriction.Name
        {
            get {
                return  m_DataType.Name;
            }
        }

        public override object DefaultValue{get{ return m_DataType.GetDefaultValue; }}
        /// <summary>
        /// The null value is the type's default value, so a default and a null are
        /// indistinguishable here.
        /// </summary>
        public override object NullValue{get{ return DefaultValue; }}
        public override RESTRICTION_TYPE Type{ get{ return RESTRICTION_TYPE.RESTRICTION_DATATYPE; } }
        public override bool Validate(object val){ 
            return m_DataType.Validate( val );
        }
        public override string DisplayValue( object value) { 
            // Display is a plain Convert.ToString, with no culture-specific formatting beyond what
            // that applies.
            return Convert.ToString( value );
        }

        //  data members
        protected CSimpleDataType m_DataType;
    }
}
