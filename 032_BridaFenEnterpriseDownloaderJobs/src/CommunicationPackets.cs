namespace BridaFen.Enterprise.Downloader.CommunicationPackets
{
    /// <summary>
    /// Codes of the NX extended protocol messages (NX_EXTENDED_PROTOCOL and its response) that the
    /// processor sends for zone status and zone bypass, written from the processor's calls. The
    /// numbers are the processor's own; the panel's table is not in the tree.
    /// </summary>
    public enum NX_EXTENDED_PROTOCOL_MAJORCOMMANDS : byte
    {
        GT_NX_SET_ALARM = 1,
        GT_NX_RUN_STATUS = 2
    }

    public enum NX_EXTENDED_PROTOCOL_MINORCOMMANDS : byte
    {
        NX_RUN_ZONE_STATUS = 1
    }

    /// <summary>
    /// A zone bypass property's value: unbypass or bypass the zone, or only report its status.
    /// </summary>
    public enum ZONE_BYPASS_COMMANDS : byte
    {
        USE_ZONE_STATUS = 2
    }

    public enum ZONE_BYPASS_STATUS : byte
    {
        UNBYPASSED = 0,
        BYPASSED = 1
    }

    /// <summary>
    /// Where a zone status reply keeps its flags: BYTE_* is the position of a flag byte in the
    /// reply, ZONE_* the bit in that byte (the condition byte, then the alarm memory byte).
    /// </summary>
    public enum NXP_ZONE_STATUS
    {
        BYTE_NOTRESTORED = 5,
        BYTE_INALARM = 6,

        ZONE_NOTRESTORED = 0,
        ZONE_TAMPER = 1,
        ZONE_BYPASSED = 3,
        ZONE_LOWBATTERY = 5,
        ZONE_LOST = 6,

        ZONE_INALARM = 0
    }
}
