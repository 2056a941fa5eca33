namespace PDOUI2
{
    /// <summary>
    /// Value changed
    /// </summary>
    public delegate void ValueChangedEventHandler(object sender, ValueChangedEventArgs e);
}
