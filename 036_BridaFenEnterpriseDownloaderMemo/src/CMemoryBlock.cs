using System;

using IMemoryBlocks = BridaFen.Enterprise.Downloader.MemoryTools.IMemoryBlocks;
using CMemoryAddress = BridaFen.Enterprise.Downloader.MemoryTools.CMemoryAddress;

using CommonTools.Collections;

namespace BridaFen.Enterprise.Downloader.MemoryTools
{
    /// <Summary>
    ///     Contains the specifications of a block of memory on PLC  
    /// </Summary>
    public class CMemoryBlock : CByteArray, IMemoryBlock
    {
        /// <summary>
        /// The bit size is taken from the data's bit count, so it need not be a whole number of
        /// bytes.
        /// </summary>
        public CMemoryBlock(IMemoryAddress address, string memoryType, IByteArray data)
            : base(data)
        {
            m_Address = new CMemoryAddress(address);
            m_BitSize = data.BitCount;
            m_MemoryType = memoryType;
        }

        /// <summary>
        /// Resize runs after the address is set, because the buffer length depends on the start bit
        /// within the first byte.
        /// </summary>
        public CMemoryBlock(IMemoryAddress address, int bitsize, string memoryType)
        {
            m_Address = new CMemoryAddress(address);
            Resize(bitsize);
            m_MemoryType = memoryType;
        }

        // Properties
        #region Properties
        public IMemoryAddress Address
        {
            get
            {
                // If the address was reset to null, return an empty address.
                if (m_Address == null)
                {
                    // The address is created lazily, so Address never returns null to callers.
                    m_Address = new CMemoryAddress();
                }
                return m_Address;
            }
        }

        public int BitSize
        {
            get { return m_BitSize; }
        }

        public int ByteSize
        {
            get { return Count; }
        }

        public bool Contains(IMemoryBlock mem)
        {
            // Both ends must fall inside this block's inclusive bit range. For example, 16..23 is
            // contained in 8..31.
            return (RangeContains(mem.StartBitAddress, StartBitAddress, EndBitAddress) // Bit1 start is in this block 
                && RangeContains(mem.EndBitAddress, StartBitAddress, EndBitAddress));  // and Bit2 end is in this block
        }

        public bool ContainsAny(IMemoryBlock mem)
        {
            // The two endpoint tests miss the case where mem covers this block entirely, so the
            // last term catches it.
            return (RangeContains(mem.StartBitAddress, StartBitAddress, EndBitAddress) // This blocks
                || RangeContains(mem.EndBitAddress, StartBitAddress, EndBitAddress)    // starts into mem
                || mem.Contains(this));                                          // or mem contains this
        }

        public bool ContainsBitAddress(int bitAddress)
        {
            return RangeContains(bitAddress, StartBitAddress, EndBitAddress);
        }

        public void Resize(int newBitSize)
        {
            m_BitSize = newBitSize;
            CreateDataBuffer();
        }

        public int StartBitAddress
        {
            get { return Address.BitAddress; }
        }

        public int EndBitAddress
        {
            get { return Address.BitAddress + BitSize - 1; }
        }

        public int StartByteAddress
        {
            get { return Address.ByteAddress; }
        }

        public int EndByteAddress
        {
            get { return Address.ByteAddress + ByteSize - 1; }
        }

        public string MemoryType
        {
            get { return m_MemoryType; }
        }

        /// <summary>
        /// The mask has a one for each data bit, starting at the start bit within the first byte.
        /// For example, Bit 3 and BitSize 10 in 2 bytes gives 11111000 00000111 when read from bit
        /// 0 upward.
        /// </summary>
        protected IByteArray Mask
        {
            get
            {
                CByteArray mask = new CByteArray();
                mask.AddRange(Count, 0);
                mask.SetBitRange(Address.Bit, BitSize);
                return mask;
            }
        }

        #endregion

        //methods
        #region Methods
        public void MaskData()
        {
            And(Mask);
        }

        /// <summary>
        /// Sets to one the bits of this block that overlap the given block. The result marks which
        /// bits are written, not what they hold.
        /// </summary>
        public void SetDataBits(IMemoryBlock block)
        {
            if (ContainsAny(block))
            {
                int bitsize, startBit;
                int startOverlap = Math.Max(block.StartBitAddress, StartBitAddress);
                int endOverlap = Math.Min(block.EndBitAddress, EndBitAddress);
                // ContainsAny can be true while the inclusive ranges still fail to intersect. The
                // exception stops a negative bit size from being used.
                if (endOverlap < startOverlap)
                {
                    throw new ArgumentException("Invalid start/end bitAddress");
                }

                bitsize = endOverlap - startOverlap + 1;
                startBit = GetBitOffset(startOverlap);
                SetBitRange(startBit, bitsize);

            }
        }

        // source contained within destination
        public void CopyData(IMemoryBlock block, MemoryAction action)
        {
            // Copies only the overlapping bits from the block into this one. The offsets are
            // measured in each block's own buffer.
            if (ContainsAny(block))
            {
                int sourceStartBit, bitsize, destStartBit;
                int startOverlap = Math.Max(block.StartBitAddress, StartBitAddress);
                int endOverlap = Math.Min(block.EndBitAddress, EndBitAddress);
                if (endOverlap < startOverlap)
                {
                    throw new ArgumentException("Invalid start/end bitAddress");
                }
                bitsize = endOverlap - startOverlap + 1;
                sourceStartBit = block.GetBitOffset(startOverlap);
                destStartBit = GetBitOffset(startOverlap);
                CopyBits(block, sourceStartBit, bitsize, destStartBit, action);
            }
        }

        /// <summary>
        /// Returns the offset in the buffer, counted from bit 0 of the first byte, or -1 if the
        /// address lies outside this block. For example, with a start of 13 and an address of 20,
        /// the result is 5 + 7 = 12.
        /// </summary>
        public int GetBitOffset(int nBitAddress)
        {
            int bitOffset = -1;
            if (RangeContains(nBitAddress, StartBitAddress, EndBitAddress))
            {
                bitOffset = (StartBitAddress & (BYTELENGTH - 1)) + (nBitAddress - StartBitAddress);
            }
            return bitOffset;
        }
        #endregion

        //Support methods
        #region Support Methods

        /// <summary>
        ///     To copy a portion of one CByteArray to another CByteArray only 
        ///     requires the use of the CByteArray.CopyTo() function. CopyBits 
        ///     handles the case where the source and destinations bits are not
        ///     aligned.
        ///     Source and destination bits must be byte aligned.
        /// </summary>

        protected void CopyBits(IByteArray sourceBits, int sourceStartBit, int sourceBitSize, int destStartBit, MemoryAction action)
        {
            // Both offsets must sit at the same position within a byte, so the copy can be done
            // byte by byte under a mask.
            if ((sourceStartBit & (BYTELENGTH - 1)) != (destStartBit & (BYTELENGTH - 1)))
            {
                throw new ArgumentOutOfRangeException("startBits", string.Format("Source({0}) and Destination({1}) start bits must be byte aligned.", sourceStartBit, destStartBit));
            }

            int sourceStartByte = sourceStartBit / BYTELENGTH;
            int destStartByte = destStartBit / BYTELENGTH;

            
            //byte length of source and destination byte aligned data

            int byteLength = Bit2ByteCount(sourceBitSize + (sourceStartBit & (BYTELENGTH - 1)));
            
            // clear destination bits
            SetBitRange(destStartBit, sourceBitSize, false);

            // Build mask for copied data
            IByteArray maskData = new CByteArray();
            maskData.AddRange(byteLength, 0);
            maskData.SetBitRange(sourceStartBit & (BYTELENGTH - 1), sourceBitSize);

            // get destination data with the cleared bits
            IByteArray clearedBits = SubArray(destStartByte, byteLength);
            
            // get copied data bits
            IByteArray copiedBits = sourceBits.SubArray(sourceStartByte, byteLength);
            // apply mask to copied data
            copiedBits.And(maskData);
            //set new data
            copiedBits.Or(clearedBits);
            SetRange(destStartByte, copiedBits);
        }

        public static bool RangeContains(int val, int start, int end)
        {
            return (start <= val && val <= end);
        }

        /// <summary>
        /// Rounds up to whole bytes. For example, 9 bits gives 2 and 8 bits gives 1. A bit count of
        /// 0 gives 0.
        /// </summary>
        public static int Bit2ByteCount(int bitcount)
        {
            return ((bitcount + (BYTELENGTH - BITZERO - 1)) / BYTELENGTH);
        }

        public static int Byte2BitCount(int bytecount)
        {
            return (bytecount * BYTELENGTH);
        }

        /// <summary>
        /// For a size of zero or less, the existing buffer is left as it is.
        /// </summary>
        protected void CreateDataBuffer()
        {
            if (BitSize > 0)
            {
                //Set buffer size to accomodate data bitSize;
                int bufferLength = Bit2ByteCount(BitSize + Address.Bit);
                // Clear whatever we have
                Clear();
                // then add what we need
                AddRange(bufferLength, 0);
            }
        }
        #endregion

        #region data members
        /// <summary>
        ///     One byte is 8 bits
        /// </summary>
        protected const int BYTELENGTH = 8;

        /// <summary>
        ///     Zero relative position in byte is 0
        /// </summary>
        protected const int BITZERO = 0;

        /// <Summary>
        ///  Values stored in a memoryblock includes the bytes after the starting byte to fill the entire array
        /// </Summary>
        protected IMemoryAddress m_Address;

        /// <summary>
        ///  Length of data in bits.
        /// </summary>
        protected int m_BitSize;

        /// <summary>
        ///  Memory Description, type of memory in the PLC;
        /// </summary>
        protected string m_MemoryType;
        #endregion
    }
}
