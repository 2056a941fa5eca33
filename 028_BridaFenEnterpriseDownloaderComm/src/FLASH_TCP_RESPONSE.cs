/*
 * One-byte reply codes; VERSION_RESPONSE has the same value, 0x56, as VERSION_REQUEST.
 */
using CommonTools.Collections;
using CommonTools;


namespace BridaFen.Enterprise.Downloader.Communications.NXDC_Protocol
{
    public enum FLASH_TCP_RESPONSE:byte
    {
        ACK = 0xFD,
        NACK = 0xFE,
        VERSION_RESPONSE = 0x56
    }
}
