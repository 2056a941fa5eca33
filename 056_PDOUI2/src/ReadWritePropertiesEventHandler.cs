/*
 * Defines the handler signature used for read/write property events.
 */
namespace PDOUI2
{
    /// <summary>
    /// Handlers receive the raising object and its event arguments.
    /// </summary>
    public delegate void ReadWritePropertiesEventHandler(object sender, ReadWritePropertiesEventArgs e);
}
