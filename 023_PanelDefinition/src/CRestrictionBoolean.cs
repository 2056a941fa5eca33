using System;

namespace PanelDefinition {
    /// <summary>
    /// The yes/no (boolean) data type: a data-type restriction, as CRestrictionDataType, that also
    /// names its two values (No = false, Yes = true) as an enumerated type.
    /// </summary>
    internal class CRestrictionBoolean:CEnumeratedPairs, IRestriction, IDataTypeRestriction {
        public CRestrictionBoolean( string typeName ):base( typeName, "boolean" )
        {
            Add( new CEnumeratedPair( typeName, "No", "No", false, false, "boolean" ) );
            Add( new CEnumeratedPair( typeName, "Yes", "Yes", false, true, "boolean" ) );
        }

        string IDataTypeRestriction.Name{ get{ return DataType; } }
        RESTRICTION_TYPE IRestriction.Type{ get{ return RESTRICTION_TYPE.RESTRICTION_DATATYPE; } }
        bool IRestriction.IsEnumerated{ get{ return false; } }
        string IRestriction.DisplayValue( object value ){ return Convert.ToString( value ); }
        object IRestriction.CellValue( object value ){ return value; }
        object IRestriction.BaseValue( object value ){ return value; }
    }
}
