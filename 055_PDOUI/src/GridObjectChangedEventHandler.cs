/*
 * Signature for handlers that receive a sender and grid object event arguments.
 */
namespace PDOUI
{
    public delegate void GridObjectChangedEventHandler(object sender, GridObjectEventArgs e);
}
