/*
 * Signature for value changes; the device editor re-raises these with itself as the sender.
 */
namespace PDOUI;

public delegate void ValueChangedEventHandler(object sender, ValueChangedEventArgs e);
