/*
 * Describes a memory region by its address and its size in bits and in bytes.
 */
namespace BridaFen.Enterprise.Downloader.MemoryTools
{
    public interface IMemoryBlockDefinition
    {
        IMemoryAddress Address { get; }
        int BitSize { get; }
        int ByteSize { get; }
    }
}
