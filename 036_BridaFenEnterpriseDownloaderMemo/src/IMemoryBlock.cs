/*
 * COM-visible dual interface for a byte array placed at a memory address, with a bit size and a
 * memory type. In CMemoryBlock, start and end addresses are inclusive, Contains means full
 * coverage and ContainsAny means any overlap.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.InteropServices;

using CommonTools.Collections;

namespace BridaFen.Enterprise.Downloader.MemoryTools
{
    [ComVisible(true),
    Guid("08C48127-D3B8-462c-BDDC-8BECF0679DFB"),
    InterfaceType(ComInterfaceType.InterfaceIsDual)]
    public interface IMemoryBlock : IByteArray, ICollection, IEnumerable, ICloneable
    {
        IMemoryAddress Address { get; }
        int BitSize { get; }
        int ByteSize { get; }

        bool Contains(IMemoryBlock mem);
        bool ContainsAny(IMemoryBlock mem);
        bool ContainsBitAddress(int bitAddress);

        int StartBitAddress { get; }
        int EndBitAddress { get; }

        int StartByteAddress { get; }
        int EndByteAddress { get; }

        string MemoryType { get; }

        void MaskData();
        void SetDataBits(IMemoryBlock block);
        void CopyData(IMemoryBlock block, MemoryAction action);
        /// <summary>
        /// CMemoryBlock returns -1 for an address outside the block.
        /// </summary>
        int GetBitOffset(int nBitAddress);
    }
}
