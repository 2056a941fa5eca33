/*
 * A byte-aligned window of memory that gathers overlapping action blocks and merges them into one
 * request. The optimizer creates it at the maximum byte size and feeds blocks in through AddBlock.
 * It then calls Close, which trims the window to the last contained block's end byte and derives
 * the combined action from the bits that SET blocks cover. The two Transfer methods then move data
 * between the window and its contained blocks.
 */
using System;

namespace BridaFen.Enterprise.Downloader.MemoryTools
{
    public class COptimizedMemoryBlockAction : CMemoryBlockAction, IOptimizedMemoryBlockAction
    {
        /// <summary>
        /// Moves the start back to its byte boundary after sizing; for example, a first block at
        /// bit 0x13 yields a window starting at bit 0x10.
        /// </summary>
        public COptimizedMemoryBlockAction(IMemoryBlockAction firstBlk, int maxByteSize)
            : base(firstBlk.Address, maxByteSize * 8, firstBlk.MemoryType, firstBlk.Action)
        {
            // ensure that the address is byte aligned
            this.Address.BitAddress = (this.Address.ByteAddress * 8);
        }

        public COptimizedMemoryBlockAction(byte addressing, int bitaddress, int bitsize, string memoryType, MemoryAction memoryAction)
            : base(addressing, bitaddress, bitsize, memoryType, memoryAction)
        {
            // ensure that the address is byte aligned
            this.Address.BitAddress = (this.Address.ByteAddress * 8);
        }

        public IMemoryBlockActions ContainedBlocks
        {
            get { return m_ContainedBlocks; }
        }

        /// <summary>
        /// Records blk and returns how many of its bits fall inside this window. That is all of
        /// them, or the bits from blk's start to the window's end, or the bits from the window's
        /// start to the nearer of the two ends. A block with no overlap throws ArgumentException.
        /// </summary>
        public int AddBlock(IMemoryBlockAction blk)
        {
            if (CanAddAnyOfBlock(blk))
            {
                ContainedBlocks.Add(blk);
                // add what we can to the optimized block
                if (Contains(blk))
                {
                    return blk.BitSize;
                }
                else
                {
                    if (blk.StartBitAddress >= this.StartBitAddress)
                    {
                        // the start is contained
                        return (this.EndBitAddress - blk.StartBitAddress  + 1); //take the remaining bits to the end of this block and add
                    }
                    else
                    {
                        // the end bit is contained
                        return Math.Min(blk.EndBitAddress, this.EndBitAddress) - this.StartBitAddress  + 1;
                    }
                }
            }
            else
            { throw new ArgumentException (string.Format("Cannot add block to optimized block : BitAddress[{0}-{1}]", blk.StartBitAddress.ToString("D10"), blk.EndBitAddress.ToString("D10"))); }
        }

        public bool CanAddEntireBlock(IMemoryBlockAction blk)
        {
            return Contains (blk);
        }

        public bool CanAddAnyOfBlock(IMemoryBlockAction blk)
        {
            return ContainsAny (blk);
        }

        /// <summary>
        /// Example: a 16-byte window at byte 0x10 whose last contained block ends at byte 0x13
        /// shrinks to 4 bytes. The action is derived only afterwards, on the trimmed buffer, and
        /// the final end byte address is returned.
        /// </summary>
        public int Close()
        {
            if (ContainedBlocks.Count > 0)
            {
                IMemoryBlock blk = ContainedBlocks[ContainedBlocks.Count - 1];
                int optimizedOriginalSize = ByteSize;
                int optimizedCurrentSize = blk.EndByteAddress - StartByteAddress + 1;
                if (optimizedOriginalSize > optimizedCurrentSize)
                {
                    // resize this block.. the last block contained in this might not end on a byte boundry requiring the resize
                    this.Resize(optimizedCurrentSize * 8);
                }
            }
            SetAction (CalculateMemoryAction());
            return this.EndByteAddress;
        }

        /// <summary>
        /// Uses the data buffer as scratch and marks the bits of each SET block. It picks SET when
        /// every bit is marked, GET_MODIFY_SET when some are, and GET otherwise, then clears the
        /// buffer again. A contained GET_MODIFY_SET block throws ArgumentException.
        /// </summary>
        protected MemoryAction CalculateMemoryAction()
        {
            MemoryAction memAction = MemoryAction.GET_MEMORY;
            // Clear data
            SetAllBits(false);
            foreach (IMemoryBlockAction block in ContainedBlocks)
            {
                switch (block.Action)
                {
                    case MemoryAction.SET_MEMORY:
                        SetDataBits(block);
                        break;
                    case MemoryAction.GET_MODIFY_SET_MEMORY:
                        throw new ArgumentException("Contained MemoryBlockActions can only be GET or SET.");
                    case MemoryAction.GET_MEMORY:
                        break;
                }
            }
            if (AllBitsSet)
            {
                memAction = MemoryAction.SET_MEMORY;
            }
            else if (AnyBitsSet)
            {
                memAction = MemoryAction.GET_MODIFY_SET_MEMORY;
            }

            SetAllBits(false);
            return memAction;
        }

        /// <summary>
        /// Non-GET blocks are relabelled UPLOAD_SET_MEMORY, and the cast requires each of them to
        /// be a CMemoryBlockAction. Each block then receives its overlapping bits from the window
        /// and takes the window's ActionResult.
        /// </summary>
        public void TransferDataToContainedBlocks()
        {
            foreach (IMemoryBlockAction block in this.ContainedBlocks)
            {
                if (block.Action != MemoryAction.GET_MEMORY)
                {
                    ((CMemoryBlockAction)block).SetAction(MemoryAction.UPLOAD_SET_MEMORY);
                }
                block.CopyData(this, block.Action);
                block.ActionResult = this.ActionResult;
            }
        }

        public void TransferDataToOptimizedBlock()
        {
            foreach (IMemoryBlockAction block in ContainedBlocks)
            {
                if (block.Action == MemoryAction.GET_MEMORY)
                {
                    block.CopyData(this, block.Action);
                }
                else
                {
                    // Non-GET blocks write into the window in key order, so where two of them
                    // overlap, the later block's bits remain.
                    CopyData(block, block.Action);
                }
            }
        }

        private IMemoryBlockActions m_ContainedBlocks = new CMemoryBlockActions();
    }
}
