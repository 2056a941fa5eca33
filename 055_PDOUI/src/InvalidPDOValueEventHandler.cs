/*
 * Signature for reports of an invalid value; the device editor forwards these.
 */
namespace PDOUI;

public delegate void InvalidPDOValueEventHandler(object sender, InvalidPDOValueEventArgs ive);
