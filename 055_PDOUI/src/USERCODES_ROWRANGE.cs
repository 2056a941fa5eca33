/*
 * Named maximum row counts. The second member's value is written as 70 + 90, which is 160.
 */
namespace PDOUI
{
    enum USERCODES_ROWRANGE
    {
        NX8_DIGITS_6_MAXROWS = 66,
        NX8E_DIGITS_6_MAXROWS = 70 + 90,
        NX8V2_DIGITS_6_MAXROWS = 66,
    }
}
