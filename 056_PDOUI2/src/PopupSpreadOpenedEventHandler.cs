namespace PDOUI2
{
    /// <summary>
    /// Popup spread opened
    /// </summary>
    public delegate void PopupSpreadOpenedEventHandler(object sender, PopupSpreadEventArgs e);    
}
