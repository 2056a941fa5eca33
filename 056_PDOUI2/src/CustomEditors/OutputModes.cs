namespace PDOUI2.CustomEditors
{
    /// <summary>
    /// Output modes the output editor tells apart (values of the definition's output mode list).
    /// </summary>
    public enum OutputModes
    {
        oscillating = 0,
        constant = 1,
        filter = 2
    }
}
