namespace BridaFen.Enterprise.Downloader.Jobs
{
    /// <summary>
    /// Return values of the comm manager's send and receive calls (0 is success).
    /// </summary>
    public static class RV
    {
        public const int HR_SUCCESS = 0;
    }

    /// <summary>
    /// Result codes packed with the job status by JobSettings.SetJobStatus.
    /// </summary>
    public enum RESULTCODE
    {
        CP_NONE = 0
    }
}
