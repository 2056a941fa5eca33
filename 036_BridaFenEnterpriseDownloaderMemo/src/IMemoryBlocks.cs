/*
 * Exposes a collection of memory blocks to COM as a dual interface, with size totals, containment
 * checks and lookup by starting bit address.
 */
using System.Collections;
using System.Runtime.InteropServices;

namespace BridaFen.Enterprise.Downloader.MemoryTools
{
    [ComVisible( true )]
    [InterfaceType( ComInterfaceType.InterfaceIsDual )]
    [Guid( "EBAA364F-4262-4126-995C-6272CC7EE369" )]
    public interface IMemoryBlocks : ICollection, IEnumerable
    {
        IMemoryBlock this[int index] { get; }
        int BitSize { get; }
        int ByteSize { get; }
        bool Contains(IMemoryBlock value);
        bool ContainsAny(IMemoryBlock mem);
        IMemoryBlock GetBlockStartingAt(int nBitAddress, int nBitSize);
        int IndexOf(IMemoryBlock value);
        void Add(IMemoryBlock value);
        void Remove(IMemoryBlock value);
        void RemoveAt(int index);
    }
}
