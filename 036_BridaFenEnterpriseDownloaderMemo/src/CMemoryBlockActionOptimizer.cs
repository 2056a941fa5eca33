/*
 * Packs an ordered collection of memory action blocks into byte-aligned optimized blocks of at
 * most a given byte size, and writes blocks to the trace output. Optimize walks the input in order
 * and keeps one open optimized block. It feeds each input block into that block with AddBlock.
 * When an input block does not overlap the open block, or does not fit in it, Optimize closes and
 * stores the open block and starts a new one. An input block that straddles a boundary is added to
 * every optimized block it spans.
 */
using System;
using System.Diagnostics;
using System.Threading;

namespace BridaFen.Enterprise.Downloader.MemoryTools
{
    public class CMemoryBlockActionOptimizer
    {

        /// <summary>
        /// Holds the output of the last Optimize call; the same instance is reused and cleared on
        /// each call.
        /// </summary>
        private IMemoryBlockActions m_OptimizedBlocks = new CMemoryBlockActions();

        public CMemoryBlockActionOptimizer()
        {
        }

        public IMemoryBlockActions OptimizedBlocks
        {
            get { return m_OptimizedBlocks; }
        }


        /// <summary>
        /// Returns true when at least one optimized block was produced; a null or empty input gives
        /// false and an empty OptimizedBlocks. Example with nMaxByteSize 4 and one block covering
        /// bits 20..59: the first optimized block spans bits 16..47 and takes 28 bits, then a
        /// second starts at bit 48 and takes the remaining 12.
        /// </summary>
        public bool Optimize(IMemoryBlockActions unOptimizedBlocks, int nMaxByteSize)
        {
            // Local switch for the WriteLineIf calls below; while it is false they write nothing,
            // though the Indent and Unindent calls still run.
            bool tracing = false;
            // Cleared before the argument check, so an invalid size still leaves the previous
            // results emptied.
            OptimizedBlocks.Clear();

            Trace.WriteLineIf(tracing, "Optimizer.Optimize(): " + Thread.CurrentThread.Name);

            if (nMaxByteSize <= 0)
            {
                throw new ArgumentOutOfRangeException("nMaxByteSize", nMaxByteSize, "MaxByteSize must be > 0");
            }

            if (unOptimizedBlocks != null)
            {
                IOptimizedMemoryBlockAction current = null;
                foreach (IMemoryBlockAction blk in unOptimizedBlocks)
                {
                    // A fresh optimized block begins at the byte holding the block's start bit and
                    // spans nMaxByteSize bytes, so it covers that start bit.
                    if (current == null)
                    {
                        // Current is created whenever the current is closed or if the first of the 
                        // collection (current = null when beginning the collection)
                        current = new COptimizedMemoryBlockAction(blk, nMaxByteSize);
                        Trace.WriteLineIf(tracing, string.Format("New Optimized [{0}]-[{1}] " + current.GetHashCode(),
                                                current.StartBitAddress.ToString("X8"),
                                                current.EndBitAddress.ToString("X8"))
                                                );
                    }

                    // With no overlap at all, the open block is finished: it is closed, which may
                    // trim it and fixes its action, then stored and replaced by one started from
                    // this block.
                    if (!current.CanAddAnyOfBlock(blk))
                    {
                        //blk is not within current
                        current.Close();

                        OptimizedBlocks.Add(current);
                        current = null; ;

                        current = new COptimizedMemoryBlockAction(blk, nMaxByteSize);
                        Trace.WriteLineIf(tracing, string.Format("New Optimized [{0}]-[{1}] ---2 " + current.GetHashCode(),
                                                current.StartBitAddress.ToString("X8"),
                                                current.EndBitAddress.ToString("X8"))
                                                );
                    }

                    // add as many bits as possible from the block
                    for (int bitsize = 0; bitsize < blk.BitSize; )
                    {
                        Trace.Indent();
                        Trace.WriteLineIf(tracing, string.Format("Add Block [{0}]-[{1}]",
                                            blk.StartBitAddress.ToString("X8"),
                                            blk.EndBitAddress.ToString("X8"))
                                            );
                        Trace.Unindent();

                        // AddBlock records blk in the open block and returns how many of blk's
                        // bits that block covers; the loop repeats until the running total reaches
                        // blk.BitSize.
                        bitsize += current.AddBlock(blk);
                        if (bitsize < blk.BitSize)
                        {
                            current.Close();
                            OptimizedBlocks.Add(current);
                            current = null;

                            current = new COptimizedMemoryBlockAction(blk, nMaxByteSize);
                            // Moves the replacement to the bit just after the part already
                            // covered; that bit follows the previous block's byte-aligned end, so
                            // the new start is byte aligned as well.
                            current.Address.BitAddress = blk.Address.BitAddress + bitsize;
                            Trace.WriteLineIf(tracing, string.Format("New Optimized [{0}]-[{1}] ---3 " + current.GetHashCode(),
                                                current.StartBitAddress.ToString("X8"),
                                                current.EndBitAddress.ToString("X8"))
                                                );
                        }

                    }
                }

                // just in case..
                if (current != null)
                {
                    // Stores the last open block, which the loop does not close itself.
                    current.Close();
                    OptimizedBlocks.Add(current);
                    current = null;
                }
            }
            return (OptimizedBlocks.Count > 0);
        }

        /// <summary>
        /// Writes one line per block in collection order, between START and END lines. Before any
        /// block that does not begin right after the previous block's end bit, it writes a gap
        /// line. Example: a previous end bit of 0x1F and a next start of 0x28 give a gap of bits
        /// 0x20..0x27, which is 8 bits and 1 byte.
        /// </summary>
        public static void TraceBlocks(IMemoryBlockActions blocks, string description)
        {
            Trace.WriteLine(string.Format("START {0} {1}", description, Thread.CurrentThread.Name));

            Trace.Indent();
            IMemoryBlockAction prevBlock = null;
            foreach (IMemoryBlockAction block in blocks)
            {
                if (prevBlock != null &&
                    (block.StartBitAddress != prevBlock.EndBitAddress + 1))
                {
                    int startHoleBit, endHoleBit, holeBitSize, memoryHole;
                    int startHoleByte, endHoleByte;
                    startHoleBit = prevBlock.EndBitAddress + 1;
                    startHoleByte = prevBlock.EndByteAddress + 1;
                    endHoleBit = block.StartBitAddress - 1;
                    endHoleByte = block.StartByteAddress - 1;
                    holeBitSize = endHoleBit - startHoleBit + 1;
                    // Rounds the gap's bit count up to whole bytes; for example, 9 bits become 2.
                    memoryHole = (holeBitSize + 7) / 8;
                    Trace.WriteLine(string.Format("[XXX][result = XXX]{0} {1} [({2}) {2} bytes , {3} bits] : [XX...]"
                                                    , string.Format("[{0}]-[{1}]", startHoleBit.ToString("X8"), endHoleBit.ToString("X8"))
                                                    , string.Format("[{0}]-[{1}]", startHoleByte.ToString("X"), endHoleByte.ToString("X"))
                                                    , memoryHole.ToString("D6")
                                                    , holeBitSize.ToString("D10")));
                }
                TraceBlock(block);
                prevBlock = block;
            }
            Trace.Unindent();
            Trace.WriteLine(string.Format("END {0}", description));
        }
        /// <summary>
        /// Formats one block as an action tag, the result, the hex bit range, the hex byte range,
        /// the sizes and the data, and writes it at the current trace indent.
        /// </summary>
        public static void TraceBlock(IMemoryBlockAction block)
        {

            string reqType = "[ERR]";
            string retCode = null;
            string bitAddr = string.Format("[{0}]-[{1}]", block.StartBitAddress.ToString("X8"), block.EndBitAddress.ToString("X8"));
            string byteAddr = string.Format("[{0}]-[{1}]", block.StartByteAddress.ToString("X"), block.EndByteAddress.ToString("X"));
            string blockbytes = string.Format("[({2}) {0} bytes , {1} bits]", block.Count.ToString("D6"), block.BitSize.ToString("D10"), block.ByteSize.ToString("D6"));
            // Negative results carry their own minus sign, so that branch drops the space after
            // '='; with D3, a result of -1 prints as -001.
            if (block.ActionResult >= 0)
            {
                retCode = string.Format("[result = {0}]", block.ActionResult.ToString("D3"));
            }
            else
            {
                retCode = string.Format("[result ={0}]", block.ActionResult.ToString("D3"));
            }

            string data;
            // Data longer than 92 bytes is shown as [...] instead of its contents.
            if (block.Count <= 92)
            {
                data = block.ToString();
            }
            else
            {
                data = "[...]";
            }

            // Actions other than these three, such as UPLOAD_SET_MEMORY, keep the [ERR] tag.
            switch (block.Action)
            {
                case MemoryAction.GET_MEMORY:
                    reqType = "[GET]";
                    break;
                case MemoryAction.GET_MODIFY_SET_MEMORY:
                    reqType = "[GMS]";
                    break;
                case MemoryAction.SET_MEMORY:
                    reqType = "[SET]";
                    break;
            }

            Trace.WriteLine(string.Format(reqType + retCode + "{0} {1} {2} : {3}", bitAddr, byteAddr, blockbytes, data));
        }

        /// <summary>
        /// Writes the optimized block, then each of its contained blocks one indent level deeper.
        /// </summary>
        public static void TraceOptimizedBlock(IOptimizedMemoryBlockAction block)
        {
            TraceBlock(block);
            Trace.Indent();
            foreach (IMemoryBlockAction blk in block.ContainedBlocks)
            {
                TraceBlock(blk);
            }
            Trace.Unindent();
        }
    }
}
