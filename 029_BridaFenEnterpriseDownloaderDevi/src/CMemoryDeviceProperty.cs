/*
 * Memory-mapped device property that keeps its value as bits spread across one or more memory
 * block actions, one per memory map in its definition. Assigning Value rebuilds the block list for
 * a read or a write, depending on the current Action. For a write it also converts the value into
 * a byte buffer and splits that buffer into the blocks. Reading Value does the reverse: it gathers
 * the blocks into the buffer, converts the bytes with CopyFromMemory, and refreshes ActionResult
 * from the blocks. The owning data map adds these same block objects to its own list.
 */
using System;
using CommonTools;
using CommonTools.Collections;
using DeviceMap;
using BridaFen.Enterprise.Downloader.MemoryTools;
using RemotingJobServer;

namespace BridaFen.Enterprise.Downloader.DeviceData
{
    public class CMemoryDeviceProperty : CDeviceDataProperty, IMemoryDeviceProperty
    {
        /// <summary>
        /// Working buffer for conversion; it holds the value's bytes aligned to bit 0 before
        /// splitting and after gathering.
        /// </summary>
        protected IByteArray m_Memory = new CByteArray();
        /// <summary>
        /// Replaced, not cleared, by every Value assignment.
        /// </summary>
        protected IMemoryBlockActions m_MemoryBlocks = new CMemoryBlockActions();

        public CMemoryDeviceProperty(DeviceMapProperty mapDefinition)
            : base(mapDefinition)
        {
            // The base constructor has already stored the definition; a null one is rejected here.
            if (mapDefinition == null)
            {
                throw new System.ArgumentException("mapDefinition", "mapDefinition must be IMemoryMapDefinition");
            }
        }

        #region IDeviceDataProperty Members

        public override int ActionResult
        {
            get
            {
                // Reading Value regathers the blocks, which updates the stored result; it can also
                // throw if the conversion fails.
                object val = Value;
                // changes m_ActionResult, if needed
                return base.ActionResult;
            }
            set
            {
                base.ActionResult = value;
            }
        }

        public override object Value
        {
            get
            {
                TransferMemoryFromBlocksToBuffer();

                // Seeds the ref argument with the type's default so the converter has a starting
                // value.
                m_Value = DefaultValue;
                if (m_Value == null)
                {
                    System.Diagnostics.Trace.WriteLine(
                        string.Format(
                        "************ NON-SIMPLE OR INVALID EXTERNAL DATATYPE {0} FOUND IN CMemoryDeviceProperty.Value[get] ************ ",
                        m_MapDefinition.ExternalDataType));
                }

                // The bit size is the total over the current blocks, and DataType (not
                // ExternalDataType) picks the converter.
                if (!CopyFromMemory(
                        m_Memory,
                        ref m_Value,
                        m_MapDefinition.Attributes,
                        m_MemoryBlocks.BitSize,
                        m_MapDefinition.DataType))
                {
                    throw new ApplicationException(
                        string.Format(
                            "CopyFromMemory failed for {0}", m_MapDefinition.FullName));
                }

                return m_Value;
            }

            set
            {
                m_Value = value;
                MemoryAction memAction;
                // Any action other than Get counts as a write.
                if (m_Action == PROPERTYACTION.Get)
                {
                    memAction = MemoryAction.Read;
                }
                else
                {
                    memAction = MemoryAction.Write;
                }
                
                // When the definition carries a null-value pattern, the buffer is reset to it;
                // otherwise the buffer keeps its earlier contents.
                if ((!m_MapDefinition.Attributes.IsEmpty)
                    && (m_MapDefinition.Attributes.NullAttr != null))
                {
                    m_Memory.Clear();
                    m_Memory.AddRange(m_MapDefinition.Attributes.NullAttr);
                }
                

                // Each set rebuilds the block list from the memory maps, replacing any blocks
                // allocated by an earlier set.
                if (memAction == MemoryAction.Read)
                {
                    // A read only needs the blocks allocated; the buffer is not converted or
                    // split.
                    this.AllocateMemoryMap(memAction);
                }
                else
                {
                    // MemoryMaps need to be allocated BEFORE copying
                    // data because it is the MEMORY MAP BLOCKS SIZE
                    // (in the memory def) the tells us how to 
                    // copy the (string) data into a MEMORY ACTION BYTE ARRAY.
                    this.AllocateMemoryMap(memAction);
                    
                    // On success the buffer holds the converted value; any other result throws,
                    // with the value's text in the message.
                    if (CopyToMemory(
                            m_Value,
                            m_Memory,
                            m_MapDefinition.Attributes,
                            m_MemoryBlocks.BitSize,
                            m_MapDefinition.DataType))
                    {
                        TransferMemoryFromBufferToBlocks();
                    }
                    else
                    {
                        string valStr;
                        if (m_Value != null)
                        {
                            valStr = m_Value.ToString();
                        }
                        else
                        {
                            valStr = "<null>";
                        }
                        throw new ApplicationException(
                            string.Format(
                                "CopyToMemory failed for {0}, Value = {1}",
                                m_MapDefinition.FullName, valStr)
                            );
                    }
                }
            }
        }

        protected void AllocateMemoryMap(MemoryAction memAction)
        {
            // Block order follows the MemoryMaps order, which is also the order in which bits are
            // gathered and split.
            m_MemoryBlocks = new CMemoryBlockActions();
            foreach (MemoryMap memMap in m_MapDefinition.MemoryMaps)
            {
                m_MemoryBlocks.Add(new CMemoryBlockAction(memMap, memMap.BitSize, memMap.MemType.ToString(), memAction));
            }
        }

        public IByteArray Memory
        {
            get
            {
                return m_Memory;
            }
            set
            {
                m_Memory = value;
            }
        }

        public IMemoryBlockActions MemoryBlocks
        {
            get { return m_MemoryBlocks; }
        }

        #endregion

        /// <summary>
        /// With one block, trailing bits past the data are masked off, the block's bytes are copied
        /// and shifted down by its start bit, and the block's ActionResult becomes this property's.
        /// </summary>
        protected bool TransferMemoryFromBlocksToBuffer()
        {
            m_Memory.Clear();

            // Move from Multiple Memory Blocks into a single
            // byte buffer for data conversion
            if (m_MemoryBlocks.Count == 1)
            {
                IMemoryBlockAction memBlock = m_MemoryBlocks[0];

                // remove any trailing bits beyond the end of
                // the data length
                memBlock.MaskData();

                // add to memory buffer
                m_Memory.AddRange(memBlock);

                // shift towards LSB if the data
                // starts at some bitaddress > 0.
                m_Memory.BitShiftTowardLSB((int)memBlock.Address.Bit);

                // copy action result back from memory block to here...
                ActionResult = memBlock.ActionResult;

                return true;
            }
            else
            {
                // The multi-block result stays SUCCESS only if every block succeeded; otherwise it
                // ends as NONE.
                ActionResult = ACTIONRESULT.SUCCESS;

                int lastBits = 0;
                int shiftSoFar = 0;
                for (int memBlkIndex = 0; memBlkIndex < m_MemoryBlocks.Count; memBlkIndex++)
                {
                    IByteArray tempMem = new CByteArray();
                    
                    // get the block
                    IMemoryBlockAction memBlock = m_MemoryBlocks[memBlkIndex];
                    memBlock.MaskData();
                    tempMem.AddRange(memBlock);
                    tempMem.BitShiftTowardLSB((int)memBlock.Address.Bit);

                    // Blocks are joined bit-contiguously. After a 12-bit block, shiftSoFar is 12
                    // and lastBits is 4, so the next block is padded with as many zero bytes as
                    // the buffer holds, shifted 12 bits toward MSB and ORed in. When the total so
                    // far is a multiple of 8, the bytes are simply appended.
                    if (lastBits > 0)
                    {
                        // add bytes to match current buffer
                        for (int dupIdx = 0; dupIdx < m_Memory.Count; dupIdx++)
                        {
                            tempMem.Add(0);
                        }

                        // shift left to correct position
                        tempMem.BitShiftTowardMSB(shiftSoFar);

                        // fill in the tail
                        int dupeCount = m_Memory.Count;
                        // Grows the buffer to the shifted block's length so that Or covers every
                        // byte.
                        for (int tailIdx = 0; tailIdx < tempMem.Count - dupeCount; tailIdx++)
                        {
                            // RIGHT SIDE
                            m_Memory.Add(0);
                        }

                        // OR together
                        m_Memory.Or(tempMem);
                    }
                    else
                    {
                        for (int i = 0; i < tempMem.Count; i++)
                        {
                            m_Memory.Add(tempMem[i]);
                        }
                    }

                    if (memBlock.ActionResult != ACTIONRESULT.SUCCESS)
                    {
                        ActionResult = ACTIONRESULT.NONE;
                    }

                    // BitSize is the block's data length, not its byte span.
                    shiftSoFar += memBlock.BitSize;
                    lastBits = shiftSoFar % 8;
                }
            }
            return true;
        }

        protected bool TransferMemoryFromBufferToBlocks()
        {
            // A single block must match the buffer byte for byte, or ArgumentException is thrown.
            // The buffer is shifted in place, so afterwards m_Memory no longer holds the bit-0
            // aligned value.
            if (m_MemoryBlocks.Count == 1)
            {
                IMemoryBlockAction blockAction = m_MemoryBlocks[0];
                if (m_Memory.Count != blockAction.Count)
                {
                    throw new System.ArgumentException(
                        string.Format(
                         "Single memory location and memory buffer MUST be the same size (until multiple locations are supported)(locationSize = {0}, bufferSize = {1}",
                         blockAction.Count,
                         m_Memory.Count));
                }
                blockAction.SetAllBits(false);
                m_Memory.BitShiftTowardMSB((int)blockAction.Address.Bit);
                blockAction.SetRange(0, m_Memory);
            }
            else
            {
                // The buffer is consumed from its low bits: each block takes the next BitSize bits
                // and places them at its start bit.
                IByteArray writeBuffer = new CByteArray();
                writeBuffer.AddRange(m_Memory);
                m_Memory.Clear();
                for (int memBlkIndex = 0; memBlkIndex < m_MemoryBlocks.Count; memBlkIndex++)
                {
                    IMemoryBlockAction memBlock = m_MemoryBlocks[memBlkIndex];
                    memBlock.SetAllBits(false);
                    // The mask holds BitSize ones starting at the block's start bit, so only the
                    // block's own bits are written; for example, a 3-bit block at bit 5 of a
                    // one-byte block sets bits 5 to 7.
                    IByteArray nullMask = new CByteArray();
                    nullMask.AddRange(memBlock.ByteSize, 0);

                    nullMask.SetBitRange((int)memBlock.Address.Bit, memBlock.BitSize, true);
                    IByteArray blockData = new CByteArray();
                    blockData.AddRange(writeBuffer);
                    // The extra zero byte gives room for bits pushed out of the top byte by the
                    // shift.
                    blockData.Add(0);
                    blockData.BitShiftTowardMSB((int)memBlock.Address.Bit);
                    memBlock.AndWithMask(memBlock.ByteSize, blockData, 0, nullMask, 0);
                    // Drops the bits just written, so the next block's data starts at bit 0.
                    writeBuffer.BitShiftTowardLSB(memBlock.BitSize);
                    IByteArray memBlkBytes = new CByteArray(memBlock);
                    memBlkBytes.BitShiftTowardMSB((int)memBlock.Address.Bit);
                    // m_Memory is rebuilt from the blocks' final contents, each shifted again by
                    // its start bit and appended in block order.
                    m_Memory.AddRange(memBlkBytes);
                }
            }
            return true;
        }
    }
}
