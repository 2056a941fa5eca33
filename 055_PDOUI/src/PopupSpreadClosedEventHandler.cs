/*
 * Signature raised when a popup spread closes; the device editor forwards it.
 */
namespace PDOUI;

public delegate void PopupSpreadClosedEventHandler(object sender, PopupSpreadEventArgs e);
