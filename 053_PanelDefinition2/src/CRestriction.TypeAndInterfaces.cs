/*
 * Names the kinds of value restriction a panel definition uses, and declares the interfaces
 * through which callers read a restriction's rules. RESTRICTION_TYPE has eight distinct kinds, and
 * every other name except the last two is an alias that shares one of their values. IRestriction
 * is the general contract and includes cloning through ICloneable. IStringPattern adds the length,
 * character and pattern limits of string restrictions.
 */
using System;

namespace PanelDefinition2
{
    #region enum RESTRICTION_TYPE
    public enum RESTRICTION_TYPE
    {
        /// <summary>
        /// The eight kinds take the values 0 to 7 in order. Because each alias below equals one of
        /// them, a switch cannot list two names of the same kind as separate cases, and ToString on
        /// such a value may return any of the names that share it.
        /// </summary>
        RESTRICTION_ENUM,
        RESTRICTION_STRINGPATTERN,
        RESTRICTION_NUMRANGE,
        RESTRICTION_NUM_SEQUENCE,
        RESTRICTION_NUMFLOATRANGE,
        RESTRICTION_DATETIME,
        RESTRICTION_DATETIME_RANGE,
        RESTRICTION_DATATYPE,

        // Names the callers use for the kinds above.
        ENUM = RESTRICTION_ENUM, RST_TYPE = RESTRICTION_ENUM, RESTR_ENUM = RESTRICTION_ENUM,
        RESTRICTION_TYPE_ENUM = RESTRICTION_ENUM, PROPER = RESTRICTION_ENUM,
        PATTERN = RESTRICTION_STRINGPATTERN, Pattern = RESTRICTION_STRINGPATTERN,
        eRESTRICTION_PATTERN = RESTRICTION_STRINGPATTERN, RST_PATTERN = RESTRICTION_STRINGPATTERN,
        RESTRICTION_PATTERN = RESTRICTION_STRINGPATTERN, RT_PATTERN = RESTRICTION_STRINGPATTERN,
        STRING_PATTERN = RESTRICTION_STRINGPATTERN,
        NUM_RANGE = RESTRICTION_NUMRANGE, eRESTRICTION_NUM_RANGE = RESTRICTION_NUMRANGE, RST_RANGE = RESTRICTION_NUMRANGE,
        RST_ENUM = RESTRICTION_NUM_SEQUENCE,
        RST_DATETIME = RESTRICTION_DATETIME, PAST_DATE = RESTRICTION_DATETIME, DateTime = RESTRICTION_DATETIME,
        RST_TIME_RANGE = RESTRICTION_DATETIME_RANGE, PAST_DATETIME = RESTRICTION_DATETIME_RANGE,
        /// <summary>
        /// NONE, Boolean and RESTRICTION_UNKNOWN all equal RESTRICTION_DATATYPE, so a test for any
        /// of them also matches a data-type restriction.
        /// </summary>
        RST_DATATYPE = RESTRICTION_DATATYPE, NONE = RESTRICTION_DATATYPE, Boolean = RESTRICTION_DATATYPE,
        RESTRICTION_UNKNOWN = RESTRICTION_DATATYPE,
        RESTRICTION_TYPE_PATTERN = RESTRICTION_STRINGPATTERN, RST_STRING = RESTRICTION_STRINGPATTERN,
        RST_NUMERIC = RESTRICTION_NUMRANGE, RST_DATE = RESTRICTION_DATETIME, RST_TIME = RESTRICTION_DATETIME_RANGE,
        RST_BOOLEAN = RESTRICTION_DATATYPE,

        // Kinds the callers test for that no restriction of this model reports.
        RST_PASSWORD = 100, RST_STRING_NOVALIDATE
    }
    #endregion//enum RESTRICTION_TYPE

    //The IRestriction provides a unified interface to access the datertype content.
    public interface IRestriction : System.ICloneable
    {
        RESTRICTION_TYPE Type { get; }
        bool IsEnumerated { get; }
        object DefaultValue { get; }
        object NullValue { get; }
        bool Validate(object val);
        string DisplayValue(object value);
        object CellValue(object value);
        object BaseValue(object value);
    }

    #region IStringPattern
    public interface IStringPattern
    {
        string characters { get; }
        string pattern { get; }
        int maxLength { get; }
        int minLength { get; }
        /// <summary>
        /// nillable is the only member of either interface that callers can set.
        /// </summary>
        bool nillable { get; set; }
        string DefaultValue { get; }
        //! ダイアログの編集コントロールに入力された文字が入力可能かチェックする．
        bool ValidateChar(char c);
    }
    #endregion//IStringPattern
}
