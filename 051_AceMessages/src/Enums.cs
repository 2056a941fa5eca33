/*
 * Declares two enumerations: one classifying kinds of serial type, one listing data functions such
 * as logical operators, comparisons, constants, value and test lookups, and aggregates.
 */
namespace Ace.Messages
{
    internal enum SerialTypeKind
    {
        /// <summary>
        /// None is zero, so a default-initialized field of this enum reads as None.
        /// </summary>
        None = 0,
        Bool,
        String,
        Enum,
        Integer,
        Array,
        Set,
        Union,
        Record
    }

    internal enum SerialDataFunction
    {
        /// <summary>
        /// None is zero here as well, so an unset function value defaults to None.
        /// </summary>
        None = 0,
        Not,
        And,
        Or,
        Equal,
        NotEqual,
        Greater,
        GreaterOrEqual,
        Less,
        LessOrEqual,
        Context,
        Const0,
        Const1,
        ConstInline,
        ConstReference,
        Value,
        ValueAt,
        ValueFrom,
        ValueFromAt,
        Test,
        TestAt,
        TestFrom,
        TestFromAt,
        Variant,
        Regex,
        All,
        Any,
        Count,
        Minimum,
        Maximum
    }
}
