/*
 * Signature raised when a popup spread opens; the device editor forwards it.
 */
namespace PDOUI;

public delegate void PopupSpreadOpenedEventHandler(object sender, PopupSpreadEventArgs e);
