namespace BridaFen.Enterprise.Downloader.Jobs.NX_JobProcessor
{
    /// <summary>
    /// Result of a memory transfer as the NX processor stores it in a block's ActionResult
    /// (0, as ACTIONRESULT.SUCCESS, is success).
    /// </summary>
    public enum JOB_ERRORS
    {
        JOB_SUCCESSFUL = 0
    }

    /// <summary>
    /// Result the NX processor gives a status block it read (0 is success).
    /// </summary>
    public enum SessionResult
    {
        Success = 0
    }

    /// <summary>
    /// Factory settings of an NX panel: the user codes have four or six digits.
    /// </summary>
    public static class CNX_FactoryDefaults
    {
        public const int DEFAULT_FOURDIGITCOUNT = 4;
        public const int DEFAULT_SIXDIGITCOUNT = 6;
    }
}
