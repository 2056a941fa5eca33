/*
 * COM-visible dual interface for a comparable memory address, exposing byte, bit-in-byte and
 * combined bit address views plus ExtAddress and BitAddressing.
 */
using System;
using System.Runtime.InteropServices;

namespace BridaFen.Enterprise.Downloader.MemoryTools
{
    [ComVisible(true),
    Guid("FBD560FA-3F71-4aa5-81B5-09F3A9C2EA74"),
    InterfaceType(ComInterfaceType.InterfaceIsDual)]
    public interface IMemoryAddress : IComparable
    {
        byte BitAddressing { get; }
        int ExtAddress { get; set; }
        int ByteAddress { get; set; }
        byte Bit { get; }
        int BitAddress { get; set; }
    }
}
