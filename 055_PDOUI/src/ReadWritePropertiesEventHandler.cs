/*
 * Signature for read/write property events; the device editor forwards them.
 */
namespace PDOUI;

public delegate void ReadWritePropertiesEventHandler(object sender, ReadWritePropertiesEventArgs e);
