/*
 * Lists fifteen property type codes with explicit hexadecimal values 0x00 through 0x0e, so each
 * member's integer value stays fixed whatever order the members are declared in.
 */
namespace Ace.Messages
{
    internal enum ClassicPropertyType
    {
        Int             = 0x00,
        Eval            = 0x01,
        Bool            = 0x02,
        Bcd             = 0x03,
        TextNullterminated = 0x04,
        AccountCode     = 0x05,
        InternetAddress = 0x06,
        Message         = 0x07,
        Signed          = 0x08,
        TextVariable    = 0x09,
        TextFixed       = 0x0a,
        TextDynamic     = 0x0b,
        SignedRestricted= 0x0c,
        DateTime        = 0x0d,
        ConcatIdBcd     = 0x0e,
    }
}
