namespace BridaFen.Enterprise.Downloader.Procedures.Session
{
    /// <summary>
    /// Procedure names that the job processors compare responses with.
    /// </summary>
    public static class ProtocolNames
    {
        public const string NX_EXTENDED_PROTOCOL_RESPONSE = "NX_EXTENDED_PROTOCOL_RESPONSE";
        public const string GOODBYE_FROM_PANEL = "GOODBYE_FROM_PANEL";
    }
}
