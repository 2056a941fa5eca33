namespace PDOUI2
{
    /// <summary>
    /// Popup spread closed
    /// </summary>
    public delegate void PopupSpreadClosedEventHandler(object sender, PopupSpreadEventArgs e);
}
