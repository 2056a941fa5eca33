/*
 * Defines an indexed collection of memory block actions with bit and byte size totals, lookup by
 * value or by starting bit address, and add, remove and clear operations.
 */
using System.Collections;

namespace BridaFen.Enterprise.Downloader.MemoryTools
{
    public interface IMemoryBlockActions : ICollection, IEnumerable
    {
        IMemoryBlockAction this[int index] { get; }
        int BitSize { get; }
        int ByteSize { get; }
        bool Contains(IMemoryBlockAction value);
        bool ContainsAny(IMemoryBlockAction mem);
        IMemoryBlockAction GetBlockStartingAt(int nBitAddress, int nBitSize);
        int IndexOf(IMemoryBlockAction value);
        void Add(IMemoryBlockAction value);
        void Remove(IMemoryBlockAction value);
        void RemoveAt(int index);
        void Clear();
        /// <summary>
        /// Copies into another IMemoryBlockActions, not into an array.
        /// </summary>
        void CopyTo(IMemoryBlockActions collection, int index);
    }
}
