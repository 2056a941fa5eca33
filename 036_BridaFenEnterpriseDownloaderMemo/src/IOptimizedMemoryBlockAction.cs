/*
 * Declares a block action that takes in other block actions through AddBlock, checked by the two
 * Can methods, and holds them in ContainedBlocks.
 */
using System;
using System.Collections;
using CommonTools.Collections;

namespace BridaFen.Enterprise.Downloader.MemoryTools
{
    public interface IOptimizedMemoryBlockAction : IMemoryBlockAction, IMemoryBlock, 
        IEnumerable, ICollection, ICloneable, IByteArray
     {
        int AddBlock(IMemoryBlockAction blk);
        bool CanAddEntireBlock(IMemoryBlockAction blk);
        bool CanAddAnyOfBlock(IMemoryBlockAction blk);
        int Close();
        void TransferDataToContainedBlocks();
        void TransferDataToOptimizedBlock();
        /// <summary>
        /// The property has only a getter, so callers cannot replace the collection through this
        /// interface.
        /// </summary>
        IMemoryBlockActions ContainedBlocks { get; }
    }
}
