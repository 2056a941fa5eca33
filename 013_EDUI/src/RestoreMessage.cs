namespace EDUI
{
    /// <summary>
    /// Outcome of restoring one archived account.
    /// </summary>
    internal enum RestoreMessage
    {
        Restored,
        AccountExists,
        DBVersionMismatch,
        AccountExtensionMismatch
    }
}
