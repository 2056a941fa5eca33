/*
 * Typed view over CMemoryBlocks for action blocks. Every method delegates to the base class, so
 * keys, duplicate suffixes and search rules are the base's. The indexer's as-cast yields null for
 * an entry that is not an IMemoryBlockAction.
 */
using System;
using System.Collections.Generic;

namespace BridaFen.Enterprise.Downloader.MemoryTools
{
    public class CMemoryBlockActions : CMemoryBlocks, IMemoryBlockActions
    {
        public CMemoryBlockActions()
        {
        }

        public IMemoryBlockAction this[int index]
        {
            get
            {
                return GetByIndex(index) as IMemoryBlockAction;
            }
        }

        public bool Contains(IMemoryBlockAction value)
        {
            return base.Contains(value);
        }

        public bool ContainsAny(IMemoryBlockAction mem)
        {
            return base.ContainsAny(mem);
        }

        public IMemoryBlockAction GetBlockStartingAt(int nBitAddress, int nBitSize)
        {
            return this[KeyValue(nBitAddress, nBitSize)] as IMemoryBlockAction;
        }

        public int IndexOf(IMemoryBlockAction value)
        {
            return base.IndexOf(value);
        }

        public virtual void  Add(IMemoryBlockAction value)
        {
            base.Add(value);
        }

        public virtual void Remove(IMemoryBlockAction value)
        {
            base.Remove(value);
        }

        /// <summary>
        /// Copies entries from position index to the end of this collection; index is not a
        /// position in the target. Each copy is a new block with the same address, size, type,
        /// action and data, and its ActionResult starts at ACTIONRESULT_NONE.
        /// </summary>
        public void CopyTo(IMemoryBlockActions blockActions, int index)
        {
            for (int i = index; i < Count; i++)
            {
                IMemoryBlockAction block = new CMemoryBlockAction(this[i].Address
                                                                , this[i].BitSize
                                                                , this[i].MemoryType
                                                                , this[i].Action);
                block.SetRange(0, this[i]);
                blockActions.Add(block);
            }
        }

        void IMemoryBlockActions.RemoveAt(int index)
        {
            base.RemoveAt(index);
        }
    }
}
