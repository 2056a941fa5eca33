namespace BridaFen.Enterprise.Downloader.Jobs.JobParser
{
    /// <summary>
    /// Error codes the parsers put into a property's error value and into the result part of the
    /// job status.
    /// </summary>
    public enum REQUESTSERRORCODES
    {
        PROPERTY_NACK = 1,
        ERROR_PHONEMODE = 2
    }

    /// <summary>
    /// Severity a parser gives the job status when the job data is invalid.
    /// </summary>
    public enum SEVERITY
    {
        SEV_ERROR = 3
    }
}
