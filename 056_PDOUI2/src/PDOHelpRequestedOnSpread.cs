namespace PDOUI2
{
    /// <summary>
    /// Passes Help request form the popup spread
    /// </summary>
    public delegate void PDOHelpRequestedOnSpread(object sender, HelpDataSend helpDataSend);    
}
