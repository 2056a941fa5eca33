namespace BridaFen.Enterprise.Downloader.Jobs.JobParser
{
    /// <summary>
    /// The parser JobParserFactory names for the European panel (type "83") when it parses job
    /// data from the database; it converts as EuroConcordJobParser does.
    /// </summary>
    public class EuroConcord15JobParser : EuroConcordJobParser
    {
    }
}
