using System;

namespace PanelDefinition2
{
    /// <summary>
    /// This class is used for simple datatypes that do not have any restrictions defined on them (named type only)
    /// </summary>
    public class CRestrictionDataType : CRestriction
    {
        protected CSimpleDataType m_DataType;

        /// <summary>
        /// This class is used for simple datatypes that do not have any restrictions defined on them (named type only)
        /// </summary>
        public CRestrictionDataType(string dataType)
        {
            // Only a type with no restriction details is wrapped here.
            m_DataType = new CSimpleDataType(dataType);
        }

        /// <summary>
        /// Returns the name of the data type
        /// </summary>
        public string DataType
        {
            get
            {
                return m_DataType.Name;
            }
        }

        /// <summary>
        /// Must override from CRestriction
        /// </summary>
        public override RESTRICTION_TYPE Type
        {
            get
            {
                return RESTRICTION_TYPE.RESTRICTION_DATATYPE;
            }
        }

        /// <summary>
        /// An implementation of CRestriction's default value
        /// </summary>
        public override object DefaultValue
        {
            get
            {
                return m_DataType.DefaultValue;
            }
        }

        /// <summary>
        /// Since this is a simple datatype, the null value is also the default value
        /// </summary>
        public override object NullValue
        {
            get
            {
                // For a plain data type, the null value is the same as the default value.
                return DefaultValue;
            }
        }

        /// <summary>
        /// An implementation of CRestriction's validation
        /// </summary>
        /// <param name="val"></param>
        /// <returns></returns>
        public override bool Validate(object val)
        {
            return m_DataType.Validate(val);
        }
    }

}
