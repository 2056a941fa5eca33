/*
 * Signature for handlers of grid object changes, carrying GridObjectEventArgs.
 */
namespace PDOUI2
{
    public delegate void GridObjectChangedEventHandler(object sender, GridObjectEventArgs e);
}
