/*
 * Keeps memory blocks in a sorted list keyed by start bit address and bit size, and answers
 * address queries with binary searches over that order. Add builds the key and appends a numeric
 * suffix for repeats. Remove, IndexOf and GetBlockStartingAt use the plain key. The searches give
 * reliable answers only while the stored blocks do not overlap, because they assume each block
 * lies wholly before or after its neighbours.
 */
using System;
using System.Collections;

using CommonTools.Collections;

namespace BridaFen.Enterprise.Downloader.MemoryTools
{
    public class CMemoryBlocks : SortedListEx, IMemoryBlocks
    {
        #region Constructors
        public CMemoryBlocks() { }
        #endregion

        #region Properties
        public IMemoryBlock this[int index]
        {
            get
            {
                return GetByIndex(index) as IMemoryBlock;
            }
        }
        #endregion

        #region Methods
        /// <summary>
        /// A block whose address and size are already stored gets the first free suffix: a second
        /// block at bit 0x10 with size 8 is keyed 0x000000001000008_1, and a third gets _2.
        /// </summary>
        public virtual void Add(IMemoryBlock value)
        {
            if (IndexOfKey(KeyValue(value.Address.BitAddress, value.BitSize)) == -1)
            {
                base.Add(KeyValue(value.Address.BitAddress, value.BitSize), value);
            }
            else
            {
                int nIncrement = 1;
                while (IndexOfKey(KeyValue(value.Address.BitAddress, value.BitSize) + '_' + nIncrement.ToString()) != -1)
                {
                    nIncrement += 1;
                }
                base.Add(KeyValue(value.Address.BitAddress, value.BitSize) + '_' + nIncrement.ToString(), value);
            }
        }

        /// <summary>
        /// Removal only requires some stored block to overlap value; it then removes the entry
        /// under the unsuffixed key of value's own address and size. No overlap throws
        /// ArgumentException.
        /// </summary>
        public virtual void Remove (IMemoryBlock value)
        {
            if (ContainsAny (value))
            {
                base.Remove(KeyValue(value.Address.BitAddress, value.BitSize));
            }
            else { throw new ArgumentException(string.Format("All or part of memory block does not exist in collection (BitAddress = {0}, BitSize = {1}).", value.Address.BitAddress, value.BitSize)); }
        }

        /// <summary>
        /// Sums every block's bit size, counting overlapping or repeated blocks each time.
        /// </summary>
        public int BitSize
        {
            get
            {
                int nSize = 0;
                foreach (IMemoryBlock value in (IEnumerable)this)
                {
                    nSize += value.BitSize;
                }
                return nSize;
            }
        }

        /// <summary>
        /// Sums per-block buffer lengths, each rounded up separately, so two 4-bit blocks give a
        /// ByteSize of 2 while BitSize is 8.
        /// </summary>
        public int ByteSize
        {
            get
            {
                int nSize = 0;
                foreach (IMemoryBlock value in (IEnumerable)this)
                {
                    nSize += value.ByteSize;
                }
                return nSize;
            }
        }

        /// <summary>
        /// Finds the block holding value's start bit. If that block does not reach value's end bit,
        /// it walks forward through blocks that each begin right after the previous one ends.
        /// Example: with blocks at bits 0..7 and 8..15, value 4..11 is contained; if the second
        /// block began at bit 9, the gap would give false.
        /// </summary>
        public virtual bool Contains(IMemoryBlock value)
        {
            int index = 0;
            IMemoryBlock block = null;
            IMemoryBlock prevBlock = null;

            // Find the index of the block that contains the start bit address
            index = GetIndexOfBlockContainingBitAddress(value.StartBitAddress);

            if (index >= 0)
            {
                //Get the block containing the start bit
                block = this[index];

                //Check if this block contains the value (if  the start and end bits of the value are in this block)
                if (block.Contains(value)) { return true; }

                //If this block has the value's start bit the check the next 
                //consecutive blocks until the count is used or the end bit 
                //address is found.
                else if (block.ContainsBitAddress(value.StartBitAddress))
                {
                    prevBlock = block;
                    while ((index = index + 1) < this.Count)
                    {
                        block = this[index];
                        if (block.StartBitAddress == prevBlock.EndBitAddress + 1)
                        {   // This block is adjacent to the previous block
                            if (block.ContainsBitAddress(value.EndBitAddress))
                            {
                                return true;
                            }
                        }
                        else
                        {
                            return false;
                        }
                        prevBlock = block;
                    }
                }
            }
            return false;
        }

        public virtual bool ContainsAny(IMemoryBlock value)
        {
            return (GetIndexOfBlockContainingAny(value) >= 0);
        }

        protected IMemoryBlock GetBlockContainingBitAddress(int nBitAddress)
        {
            int index = GetIndexOfBlockContainingBitAddress(nBitAddress);
            if (index >= 0)
            {
                return this[index];
            }
            return null;
        }

        /// <summary>
        /// Binary search: goes right when the address lies past the probed block's end, left when
        /// it lies before its start, and otherwise returns the probed index. Gives -1 for an empty
        /// list or a miss.
        /// </summary>
        protected int GetIndexOfBlockContainingBitAddress(int nBitAddress)
        {
            int lo = 0;
            int hi = Count - 1;
            int index = 0;
            IMemoryBlock block = null;
            if (Count > 0)
            {
                while (lo <= hi)
                {
                    index = (lo + hi) / 2;
                    block = this[index];
                    if (nBitAddress > block.EndBitAddress) { lo = index + 1; }
                    else if (nBitAddress < block.StartBitAddress) { hi = index - 1; }
                    else { return index; }
                }
            }
            return -1;
        }

        /// <summary>
        /// Same search with an overlap test: a probed block is passed over only when the given
        /// block lies wholly after it or wholly before it.
        /// </summary>
        protected int GetIndexOfBlockContainingAny (IMemoryBlock block)
        {
            int lo = 0;
            int hi = Count -1;
            int index = 0;
            IMemoryBlock memoryblock = null;
            if (Count > 0)
            {
                while (lo <= hi)
                {
                    index = (lo + hi) / 2;
                    memoryblock = this[index];
                    if (block.StartBitAddress > memoryblock.EndBitAddress) { lo = index + 1; }
                    else if (block.EndBitAddress < memoryblock.StartBitAddress) { hi = index - 1; }
                    else { return index; }
                }
            }
            return -1;
        }
        
        /// <summary>
        /// Looks up by the unsuffixed key, so only the entry stored first for that address and size
        /// can be found.
        /// </summary>
        public IMemoryBlock GetBlockStartingAt(int nBitAddress, int nBitSize)
        {
            return this[KeyValue(nBitAddress, nBitSize)] as IMemoryBlock;
        }

        /// <summary>
        ///     IndexOf should be O(log n), the existing implementation 
        ///     is SortedListEx.IndexOfKey() which is O(log n) 
        ///     because it is a sorted list.
        /// </summary>
        public virtual int IndexOf(IMemoryBlock value)
        {
            // Also uses the unsuffixed key, so duplicates added later are not found.
            return IndexOfKey(KeyValue(value.Address.BitAddress, value.BitSize));
        }

        /// <summary>
        /// Padding the hex fields to 10 and 5 digits keeps keys the same length, so comparing keys
        /// character by character orders blocks by start bit and then by size. Example: bit 0x1A
        /// with 16 bits gives 0x000000001A00010.
        /// </summary>
        protected string KeyValue(int nBitAddress, int nBitSize)
        {
            return "0x" + nBitAddress.ToString("X10") + nBitSize.ToString("X5");
        }
        #endregion // End methods

        #region IEnumerable Support
        /// <summary>
        /// Walks the collection by position through its indexer, so it sees changes made during
        /// enumeration. After MoveNext returns false, the position is back at -1 and Current throws
        /// until MoveNext is called again.
        /// </summary>
        protected class CMemoryBlockEnumerator : IEnumerator
        {
            private IMemoryBlocks m_coll;
            private int m_CurrentIndex = -1;

            public CMemoryBlockEnumerator(IMemoryBlocks coll)
            {
                m_coll = coll;
                m_CurrentIndex = -1;
            }

            public bool MoveNext()
            {
                // Move to the next position.
                m_CurrentIndex += 1;
                // Check to see if you are at the end of the collection.
                if (m_CurrentIndex < m_coll.Count)
                {
                    return true;
                }
                else
                {
                    m_CurrentIndex = -1;
                    return false;
                }
            }

            public object Current
            {
                get
                {
                    if (m_CurrentIndex <= -1)
                    {
                        throw new InvalidOperationException();
                    }
                    else return m_coll[m_CurrentIndex];
                }
            }
            public void Reset()
            {
                m_CurrentIndex = -1;
            }
        }

        /// <summary>
        /// Explicit IEnumerable implementation, so foreach over this collection as IEnumerable
        /// yields the stored blocks in key order, which BitSize and ByteSize rely on.
        /// </summary>
        IEnumerator IEnumerable.GetEnumerator()
        {
            return new CMemoryBlockEnumerator(this);
        }
        #endregion

        void IMemoryBlocks.RemoveAt(int index)
        {
            base.RemoveAt(index);
        }
    }    
}
