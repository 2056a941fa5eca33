/*
 * Signature for handlers told of an invalid PDO value.
 */
namespace PDOUI2
{
    public delegate void InvalidPDOValueEventHandler(object sender, InvalidPDOValueEventArgs ive);
}
