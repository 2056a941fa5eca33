/*
 * One-byte codes for file header, version request, file data and file checksum messages.
 */
using CommonTools.Collections;
using CommonTools;


namespace BridaFen.Enterprise.Downloader.Communications.NXDC_Protocol
{
    public enum FLASH_TCP_MSG:byte
    {
        FILE_HEADER = 0x48,
        VERSION_REQUEST = 0x56,
        FILE_DATA = 0x44,
        FILE_CHECKSUM = 0x43
    }
}
