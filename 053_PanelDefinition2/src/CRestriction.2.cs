using System;

namespace PanelDefinition2
{
    #region enum RESTRICTION_TYPE
    /// <summary>
    /// TypeMaker only turns RESTRICTION_ENUM restrictions into enum types.
    /// </summary>
    public enum RESTRICTION_TYPE
    {
        /// <summary>
        /// Values count up from 0 in the order listed, so reordering changes them.
        /// </summary>
        RESTRICTION_ENUM,
        RESTRICTION_STRINGPATTERN,
        RESTRICTION_NUMRANGE,
        RESTRICTION_NUM_SEQUENCE,
        RESTRICTION_NUMFLOATRANGE,
        RESTRICTION_DATETIME,
        RESTRICTION_DATETIME_RANGE,
        RESTRICTION_DATATYPE
    }
    #endregion//enum RESTRICTION_TYPE

    //The IRestriction provides a unified interface to access the datertype content.
    public interface IRestriction : System.ICloneable
    {
        /// <summary>
        /// Identifies the restriction kind; TypeMaker reads it before casting to CRestrictionEnum.
        /// </summary>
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
        /// <summary>
        /// Text input is checked one character at a time through ValidateChar.
        /// </summary>
        string characters { get; }
        string pattern { get; }
        int maxLength { get; }
        int minLength { get; }
        bool nillable { get; set; }
        string DefaultValue { get; }
        //! ダイアログの編集コントロールに入力された文字が入力可能かチェックする．
        bool ValidateChar(char c);
    }
    #endregion//IStringPattern
}
