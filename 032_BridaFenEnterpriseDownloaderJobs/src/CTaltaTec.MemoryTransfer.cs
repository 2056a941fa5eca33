/*
 * Serial reads and writes of panel memory blocks, and the setup jobs built on them. Each transfer
 * method builds a new procedure request, sends it through PanelCommManager.CallProcedure and reads
 * the named reply. A failed reply records a result code in the block's ActionResult, sets
 * JobTerminationCode and calls SetConnectionTerminated, so later calls see IsJobTerminated.
 * TransferMemory picks the method for a block's action, and TransferMemoryLargeBlock splits
 * oversize blocks into chunks for it. The date/time and OEM code jobs fill a device data map and
 * pass it to OptimizeMemory, and SendTestHead times a raw heartbeat exchange.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Text;
using CommonObjects;
using CommonTools.Collections;
using DeviceMap;

using BridaFen.Enterprise.Downloader.Communications;
using BridaFen.Enterprise.Downloader.Communications.DL_Protocol;
using BridaFen.Enterprise.Downloader.DeviceData;
using BridaFen.Enterprise.Downloader.MemoryTools;
using BridaFen.Enterprise.Downloader.Procedures;
using BridaFen.Enterprise.Downloader.Jobs.Processor;
using BridaFen.Enterprise.Downloader.Panels.Session;
using BridaFen.Enterprise.Downloader.Panels;

namespace BridaFen.Enterprise.Downloader.Jobs.TaltaTec
{
    public partial class CTaltaTec : CJobProcessor
    {

        #region Serial Memory Transfers

        /// <summary>
        /// Reads one block with a plain peek and puts the reply bytes into the block. It returns 1
        /// for a peek reply or a goodbye reply and 0 otherwise, so the result counts handled
        /// replies, not bytes.
        /// </summary>
        protected int ReadMemory(IMemoryBlockAction memoryBlockAction)
        {
            // Stays 0 unless one of the reply branches sets it to 1. A reply with an unexpected
            // name that is not a goodbye leaves it at 0.
            int bytesRead = 0;
            IProcedureRequest request = new CITIProc_Peek16();

            // The opcode depends on address width. A block with BitAddressing 24 gets the 24-bit
            // peek, while 16 or less keeps the 16-bit peek created above.
            if (memoryBlockAction.Address.BitAddressing > 16)        
                request = new CITIProc_Peek24();                 // OPID 24 allows for byte addresses past the 16th bit, up to the 23rd bit

            // The width test must match the opcode choice above, because the 24-bit peek takes the
            // wide address as is. The 16-bit peek gets it narrowed, and Convert.ToUInt16 throws
            // OverflowException above 65535 rather than truncating.
            if (memoryBlockAction.Address.BitAddressing > 16)   
                request.Add(memoryBlockAction.Address.ByteAddress);    // convert 4 byte address (which is Memory Address)
            else
                request.Add(Convert.ToUInt16(memoryBlockAction.Address.ByteAddress));    // convert 2 byte address (which is Memory Address)

            // The length field is always two bytes, so ByteSize above 65535 throws
            // OverflowException here before anything is sent.
            request.Add(Convert.ToUInt16(memoryBlockAction.ByteSize));      // Get two byte bit size of block
              

            // WARNING: You must call a new procedure everytime, they can't 
            //          be reused because of how the request/response are matched up.
            IProcedureResponse response = null;
            // A null return means no reply came back. That case is handled in the last else, which
            // separates a job already terminated from a plain failure.
            response = PanelCommManager.CallProcedure(request);
            if (response != null)
            {
                if (response.Succeeded)
                {
                    // A successful call can still return a reply other than a peek reply. Only
                    // this name means the data field holds the memory bytes.
                    if (response.Name == "PEEK_RESPONSE")
                    {
                        // The block's old contents are cleared first, so after the read it holds
                        // exactly the returned bytes, even if the reply length differs from
                        // ByteSize.
                        IByteArray dataResponse = (IByteArray)response[0];
                        ((IByteArray)memoryBlockAction).Clear();
                        ((IByteArray)memoryBlockAction).AddRange(dataResponse);
                        Trace.WriteLine(String.Format("CTaltaTec ReadMemory SUCCEEDED : [ByteAddress = 0x{0}][size = {1} BYTES] : {2} ",
                            memoryBlockAction.Address.ByteAddress.ToString("X4"), ((IByteArray)memoryBlockAction).Count, ((IByteArray)memoryBlockAction).ToString()));
                        // An ActionResult of 0 is the success signal that TransferMemoryLargeBlock
                        // and other callers test.
                        memoryBlockAction.ActionResult = 0;
                        bytesRead = 1;
                    }
                    else
                    {
                        Trace.WriteLine(String.Format(
                            "CTaltaTec ReadMemory Unexpected Result Code : [ByteAddress = 0x{0}][size = {1} BYTES][response = {2}]",
                            memoryBlockAction.Address.ByteAddress.ToString("X4"),
                            ((IByteArray)memoryBlockAction).Count,
                            response.Name));
                        
                        // Only a goodbye reply ends the connection on this path. Any other
                        // unexpected name is just logged, and ActionResult keeps its earlier
                        // value.
                        if(response.Name == "GOODBYE_FROM_PANEL")
                        {
                            // The goodbye reply carries its code as the first field, which
                            // ErrorForGoodByeCode maps to the block's result.
                            int goodByeCode = (int)response[0];
                            memoryBlockAction.ActionResult = ErrorForGoodByeCode(goodByeCode);
                            bytesRead = 1;
                            // The double cast keeps only the low byte of the result. For example,
                            // an ActionResult of 0x105 becomes COMMRESULT value 0x05.
                            JobTerminationCode = (COMMRESULT)(int)(byte)memoryBlockAction.ActionResult;
                            SetConnectionTerminated();
                        }
                        LogManager.Write(LogLevel.ERROR,
                            String.Format("CTaltaTec.ReadMemory(): Failure with wrong response name: {0} Address = 0x{1} Size = {2} bytes",
                            response.Name,
                            memoryBlockAction.Address.ByteAddress.ToString("X4"),
                            ((IByteArray)memoryBlockAction).Count));
                    }
                }
                else
                {
                    // A reply marked unsuccessful carries its own result code, which is stored as
                    // the block's result and then used as the job termination code.
                    memoryBlockAction.ActionResult = response.Result;
                    LogManager.Write(LogLevel.ERROR, String.Format("CTaltaTec.ReadMemory(): Failure with response result: {0} Address = 0x{1} Size = {2} bytes",
                            (COMMRESULT)(byte)response.Result, memoryBlockAction.Address.ByteAddress.ToString("X4"), ((IByteArray)memoryBlockAction).Count));
                    JobTerminationCode = (COMMRESULT)(int)(byte)memoryBlockAction.ActionResult;
                    SetConnectionTerminated();
                }
            }
            else
            {
                // With no reply, the result is COMMRESULT_TERMINATED if the job was already
                // stopped, so a cancel is not reported as a comms failure. Otherwise it is
                // COMMRESULT_FAILED.
                if (IsJobTerminated)
                {
                    memoryBlockAction.ActionResult = Convert.ToInt32(COMMRESULT.COMMRESULT_TERMINATED);
                }
                else
                {
                    memoryBlockAction.ActionResult = Convert.ToInt32(COMMRESULT.COMMRESULT_FAILED);
                }
                LogManager.Write(LogLevel.ERROR, String.Format("CTaltaTec.ReadMemory(): Failure without a response Address = 0x{0} Size = {1} bytes", memoryBlockAction.Address.ByteAddress.ToString("X4"), ((IByteArray)memoryBlockAction).Count));
                JobTerminationCode = (COMMRESULT)(int)(byte)memoryBlockAction.ActionResult;
                SetConnectionTerminated();
            }
            return bytesRead;
        }


        /// <summary>
        /// Perform a block of enhanced reads using the enhanced version of the read that uses the reduced protocol
        /// </summary>
        /// <param name="memoryBlockAction">Block of memory request to read</param>
        protected int ReadEnhancedMemory(IMemoryBlockAction memoryBlockAction, IMemoryBlockActions optimizedMemoryActions)
        {
            // Like ReadMemory, but it uses the enhanced peek, which may answer with a
            // constant-block reply. That reply can fill several blocks of optimizedMemoryActions
            // at once, and the return value is how many blocks were filled.
            int bytesRead = 0;
            IProcedureRequest request = new CITIProc_PeekEnhanced();

            // The enhanced peek takes only a 16-bit address. ByteAddress above 65535 throws
            // OverflowException rather than falling back to a wider opcode.
            request.Add(Convert.ToUInt16(memoryBlockAction.Address.ByteAddress));       // convert 2 byte address (which is Memory Address)
            request.Add(Convert.ToUInt16(memoryBlockAction.ByteSize));                  // Get two byte bit size of block


            // WARNING: You must call a new procedure everytime, they can't 
            //          be reused because of how the request/response are matched up.
            IProcedureResponse response = null;
            // A new request object is built on every call, as the warning above requires.
            response = PanelCommManager.CallProcedure(request);
            
            if (response != null)
            {
                if (response.Succeeded)
                {
                    // Enhanced 
                    if (response.Name == "PEEK_RESPONSE")
                    {
                        // A normal peek reply fills only the requesting block and counts as one
                        // filled block.
                        IByteArray dataResponse = (IByteArray)response[0];
                        ((IByteArray)memoryBlockAction).Clear();
                        ((IByteArray)memoryBlockAction).AddRange(dataResponse);
                        
                        Trace.WriteLine(String.Format("CTaltaTec ReadEnhancedMemory SUCCEEDED : [BitAddress = 0x{0}][size = {1} BYTES] : {2} ",
                            memoryBlockAction.Address.BitAddress.ToString("X4"), ((IByteArray)memoryBlockAction).Count, ((IByteArray)memoryBlockAction).ToString()));
                        memoryBlockAction.ActionResult = 0;
                        bytesRead = 1;
                    }
                    // Handle a response when the data is a constant block of all of the same value
                    else if (response.Name == "PEEK_RESPONSE_CONSTANT_BLOCK")
                    {
                        // The constant-block reply gives a start address, a byte count and one
                        // fill byte. curAddress and bytesLeftData then track how much of that run
                        // is still unassigned.
                        var StartAddress = Convert.ToInt32(response[0]);
                        int curAddress = StartAddress;
                        int bytesLeftData = Convert.ToInt32(response[1]);
                        byte dataByteVal = (byte)response[2];
                        // Counts the blocks filled from the run, and becomes the return value.
                        var FilledBlock = 0;

                        // Walks the blocks in list order, filling consecutive blocks from the run
                        // until one does not fit.
                        foreach (IMemoryBlockAction optimizedBlk in optimizedMemoryActions)
                        {
                            // Blocks whose address is below curAddress are skipped without
                            // stopping the walk.
                            if ((optimizedBlk.Address.ByteAddress >= curAddress) && (optimizedBlk.Address.ByteAddress >= curAddress))
                            {
                                // lastAddressUploaded is the first address past what is still
                                // unassigned in the run.
                                var lastAddressUploaded = curAddress + bytesLeftData;
                                
                                Trace.WriteLine(String.Format("CTaltaTec ReadEnhancedMemory Constant block before check of past the bytes uploaded : [startAddress of blk = {0}][last address uploaded = {1}][curr address  = {2}] [Data Bytes left = {3}] [Block Size = {4}]",
                                    optimizedBlk.Address.ByteAddress.ToString("X4"), lastAddressUploaded.ToString("X4"),
                                    curAddress.ToString("X4"), bytesLeftData.ToString(), optimizedBlk.ByteSize.ToString()));
                                
                                // A block starting beyond the run ends the walk.
                                if (optimizedBlk.Address.ByteAddress > lastAddressUploaded)
                                {
                                    Trace.WriteLine(String.Format("CTaltaTec ReadEnhancedMemory Constant block start address past the bytes uploaded : [startAddress of blk = {0}][last address uploaded = {1}] ",
                                        optimizedBlk.Address.ByteAddress.ToString("X4"), lastAddressUploaded.ToString("X4")));
                                    break;
                                }
                                // A block that starts after curAddress would leave a gap the run
                                // cannot fill, so the walk stops.
                                if (optimizedBlk.Address.ByteAddress > curAddress)
                                {
                                    Trace.WriteLine(String.Format("CTaltaTec ReadEnhancedMemory Constant block start address past the current Address data : [startAddress of blk = {0}][last address uploaded = {1}] ",
                                        optimizedBlk.Address.ByteAddress.ToString("X4"), curAddress.ToString("X4")));
                                    break;
                                }
                                else if (optimizedBlk.ByteSize > bytesLeftData)
                                {//INFO: Odd sized blocks can cuase this error. Adding the same ByteSize to a low sized blocks overflows the respose bytes
                                    // A block larger than the bytes left would be only partly
                                    // covered, so the walk stops. The same happens for a block
                                    // whose action is not a read, so a later write is not
                                    // overwritten with read data.
                                    break;
                                }
                                // This constant block is too small in size compared to containing data
                                // If the next memory block we are trying to fill is a constant block we 
                                // shouldnt request another constant block.  
                                else if (optimizedBlk.Action != MemoryAction.READ_MEMORY)
                                {
                                    // If it changes action to write, then read, then write again we continue reading
                                    break;
                                }


                                // Worked example: a run at 0x100 of 32 bytes of 0xFF, with blocks
                                // at 0x100 (16 bytes), 0x110 (16 bytes) and 0x120 (8 bytes). The
                                // first two are filled, leaving curAddress at 0x120 and 0 bytes
                                // left. The third stops the walk because 8 > 0.
                                var byteSz = optimizedBlk.ByteSize;
                                var dataBlk = (IByteArray)optimizedBlk;
                                dataBlk.Clear();
                                // Replaces the block's contents with byteSz copies of the fill
                                // byte.
                                dataBlk.AddRange(byteSz, dataByteVal);
                                curAddress += byteSz;   // move the start address to point to the next location we should be reading from
                                bytesLeftData -= byteSz;     // move the bytes left to read
                                optimizedBlk.ActionResult = 0;
                                FilledBlock++;


                                Trace.WriteLine(String.Format("CTaltaTec ReadEnhancedMemory Constant block Filled : [startAddress = 0x{0}][bytes filled = {1} BYTE VAL] : {2} ",
                                    optimizedBlk.Address.ByteAddress.ToString("X4"), byteSz, dataByteVal.ToString("X2")));
                            }
                        }

                        Trace.WriteLine(String.Format("CTaltaTec ReadEnhancedMemory Constant block SUCCEEDED : [startAddress = 0x{0}][blocks filled = {1} BYTE VAL] : {2} ",
                            StartAddress.ToString("X4"), FilledBlock, dataByteVal.ToString("X2")));

                        // The requesting block is marked successful even though its bytes are set
                        // here only through its entry in optimizedMemoryActions, if it has one.
                        memoryBlockAction.ActionResult = 0;
                        // In the example above this returns 2. A run that fits no block returns 0,
                        // which TransferMemory's callers read as nothing transferred.
                        bytesRead = FilledBlock;
                    }
                    else
                    {

                        Trace.WriteLine(String.Format(
                            "CTaltaTec ReadEnhancedMemory Unexpected Result Code : [BitAddress = 0x{0}][size = {1} BYTES][response = {2}]",
                            memoryBlockAction.Address.BitAddress.ToString("X4"),
                            ((IByteArray)memoryBlockAction).Count,
                            response.Name));
                        
                        // Handles a goodbye the same way as ReadMemory: map the code, record it as
                        // the termination code and end the connection.
                        if(response.Name == "GOODBYE_FROM_PANEL")
                        {
                            int goodByeCode = (int)response[0];
                            memoryBlockAction.ActionResult = ErrorForGoodByeCode(goodByeCode);
                            bytesRead = 1;
                            JobTerminationCode = (COMMRESULT)(int)(byte)memoryBlockAction.ActionResult;
                            SetConnectionTerminated();
                        }
                        LogManager.Write(LogLevel.ERROR,
                            String.Format("CTaltaTec.ReadEnhancedMemory(): Failure with wrong response name: {0} Address = {1} Size = {2} bytes",
                            response.Name,
                            memoryBlockAction.Address.ByteAddress.ToString("X4"),
                            ((IByteArray)memoryBlockAction).Count));
                    }
                }
                else
                {
                    // The failure and no-reply branches below follow ReadMemory exactly, so a
                    // change to one should be mirrored in the other.
                    memoryBlockAction.ActionResult = response.Result;
                    LogManager.Write(LogLevel.ERROR, String.Format("CTaltaTec.ReadEnhancedMemory(): Failure with response result: {0} Address = 0x{1} Size = {2} bytes",
                            (COMMRESULT)(byte)response.Result, memoryBlockAction.Address.ByteAddress.ToString("X4"), ((IByteArray)memoryBlockAction).Count));
                    JobTerminationCode = (COMMRESULT)(int)(byte)memoryBlockAction.ActionResult;
                    SetConnectionTerminated();
                }
            }
            else
            {
                if (IsJobTerminated)
                {
                    memoryBlockAction.ActionResult = Convert.ToInt32(COMMRESULT.COMMRESULT_TERMINATED);
                }
                else
                {
                    memoryBlockAction.ActionResult = Convert.ToInt32(COMMRESULT.COMMRESULT_FAILED);
                }
                LogManager.Write(LogLevel.ERROR, String.Format("CTaltaTec.ReadEnhancedMemory(): Failure without a response Address = 0x{0} Size = {1} bytes", memoryBlockAction.Address.ByteAddress.ToString("X4"), ((IByteArray)memoryBlockAction).Count));
                JobTerminationCode = (COMMRESULT)(int)(byte)memoryBlockAction.ActionResult;
                SetConnectionTerminated();
            }
            return bytesRead;
        }


        /// <summary>
        /// Convert bytes to string
        /// </summary>
        /// <param name="ba"></param>
        /// <returns></returns>
        public static string ByteArrayToString(byte[] ba)
        {
            // Formats each byte as two lowercase hex digits followed by a space, so {0x0A, 0xFF}
            // gives "0a ff " with a trailing space. An empty array gives "", and a null array
            // throws on ba.Length.
            StringBuilder hex = new StringBuilder(ba.Length * 2);
            foreach (byte b in ba)
                hex.AppendFormat("{0:x2} ", b);
            return hex.ToString();
        }

        /// <summary>
        /// Performs serial memory transfers up to MaxMemoryTransfer bytes in size.
        /// </summary>
        /// <param name="memoryBlockAction">The block of memory to transfer to/from the device.</param>
        /// <returns>Number of bytes read/written</returns>
        protected int TransferMemory(IMemoryBlockAction memoryBlockAction, IMemoryBlockActions optimizedMemoryActions)
        {
            // Sends a block to the reader or writer that matches its Action and returns that
            // method's count. A return of 0 means nothing was transferred, and the caller should
            // then check ActionResult.
            switch (memoryBlockAction.Action)
            {
                // The enhanced read is used only when the panel supports constant-byte commands
                // and the caller passes a block list. TransferMemoryLargeBlock passes null, so its
                // chunks always use the plain peek.
                case MemoryAction.READ_MEMORY:
                    {
                        // Small memory reads we will do a fast read using constant bytes
                        if (BRIVIRENPanelInfo.SupportsConstantByteCommands && optimizedMemoryActions != null)
                            return ReadEnhancedMemory(memoryBlockAction, optimizedMemoryActions);
                        else
                            return ReadMemory(memoryBlockAction);
                    }

                case MemoryAction.RMW_MEMORY:
                    {
                        return ReadModifyWriteMemory(memoryBlockAction);
                    }

                case MemoryAction.WRITE_MEMORY:
                    {
                        return WriteMemory(memoryBlockAction);
                    }

                // Any other action returns 0 without touching ActionResult.
                default:
                    {
                        return 0;
                    }
            } // switch
        }


        /// <summary>
        /// Performs memory transfers that are larger than the maximum memory transfer size.
        /// </summary>
        /// <param name="memoryBlockAction">The block of memory to transfer to/from the device.</param>
        /// <returns>true if successful else false</returns>
        protected bool TransferMemoryLargeBlock(IMemoryBlockAction memoryBlockAction)
        {
            // Splits a block larger than MaxMemoryTransfer into chunks, transfers them in order
            // and copies each result back at its offset. It returns true only if the final
            // ActionResult is 0.
            int byteSize            = memoryBlockAction.Count;
            int maxBytePerTransfer  = MaxMemoryTransfer;
            // Ceiling division. With 1000 bytes and a maximum of 256, this gives 3 with remainder
            // 232, so there are 4 chunks. MaxMemoryTransfer must be positive, or this line throws
            // DivideByZeroException.
            int blockCount          = byteSize / maxBytePerTransfer;
            if (byteSize % maxBytePerTransfer != 0)
            {
                ++blockCount;
            }

            // The last chunk takes the remainder (232 in the example), or a full chunk when the
            // size divides evenly, such as 512 / 256 giving two chunks of 256.
            int lastTransferSize = byteSize % maxBytePerTransfer;
            if (lastTransferSize == 0)
            {
                lastTransferSize = maxBytePerTransfer;
            }

            int byteTransferSize = 0;
            int byteOffset       = 0;
            // memAddress starts at the block's address and is moved forward by each chunk's size
            // in bits at the end of each loop.
            IMemoryAddress memAddress = new CMemoryAddress(memoryBlockAction.Address);

            for (int i = 1; i <= blockCount; i++)
            {
                // A termination seen between chunks stops the loop with the job's termination code
                // as the block result. For an empty block the loop never runs, and the original
                // ActionResult decides the return value.
                if (IsJobTerminated)
                {
                    memoryBlockAction.ActionResult = Convert.ToInt32(JobTerminationCode);
                    break;
                }

                if (i == blockCount)
                    byteTransferSize = lastTransferSize;
                else
                    byteTransferSize = maxBytePerTransfer;

                // The chunk's size is given in bits, hence the factor of 8, and it keeps the
                // parent's memory type and action.
                CMemoryBlockAction transferMemAction = new CMemoryBlockAction(memAddress, byteTransferSize * 8, memoryBlockAction.MemoryType, memoryBlockAction.Action);
                // Loads the chunk from the parent's byte buffer at byteOffset, so a write chunk
                // carries its own slice of the data.
                transferMemAction.SetRange(((IByteArray)memoryBlockAction).InternalByteArray, byteOffset, 0, byteTransferSize);

                // A nonzero count takes the success path, which also includes a goodbye reply. The
                // ActionResult copied below then carries the error forward.
                if (TransferMemory(transferMemAction, null) != 0)
                {
                    // A reply longer than requested is trimmed to the chunk size before being
                    // copied back, so it cannot overwrite the next chunk's bytes in the parent.
                    if (transferMemAction.Count > byteTransferSize)
                        transferMemAction.RemoveRange(byteTransferSize, transferMemAction.Count - byteTransferSize);
                    ((IByteArray)memoryBlockAction).SetRange(byteOffset, transferMemAction);
                    byteOffset          += byteTransferSize;
                    // The parent's result is overwritten on every chunk, so after the loop it
                    // reflects the last chunk attempted.
                    memoryBlockAction.ActionResult = transferMemAction.ActionResult;
                }
                else
                {
                    memoryBlockAction.ActionResult = transferMemAction.ActionResult;
                    break;
                }
                // Progress is reported per chunk, including after a chunk whose result was
                // nonzero.
                UpdateJobProgress(byteTransferSize, 0);
                // Addresses advance in bits. For example, a 256-byte chunk moves the address
                // forward by 2048.
                memAddress.BitAddress += byteTransferSize * 8;
                
            }
            return (memoryBlockAction.ActionResult == 0);
        }


        /// <summary>
        /// Perform a non-Read Modify Write of memory
        /// </summary>
        /// <param name="memoryBlockAction">The memory block action to perform in the download</param>
        protected int WriteMemory(IMemoryBlockAction memoryBlockAction)
        {
            // Writes one block with a 16-bit poke and returns 1 for an ACK or a goodbye reply, and
            // 0 otherwise. Failures are handled the same way as in ReadMemory.
            int bytesWritten = 0;
            IProcedureRequest request = new CITIProc_Poke16();

            // An optimized block must move its data into the optimized layout before being
            // serialized, or the poke would send stale bytes.
            if (memoryBlockAction is IOptimizedMemoryBlockAction)
                ((IOptimizedMemoryBlockAction)memoryBlockAction).TransferDataToOptimizedBlock();

            // Assuming that the ByteAddress is 16 bit
            request.Add(memoryBlockAction.Address.ByteAddress);                               // Transfer Memory Address
            // The request carries the address first and then the block itself, which supplies the
            // memory type and data.
            request.Add(memoryBlockAction);                                                   // Transfer Memory type and data

            // WARNING: You must call a new procedure everytime, they can't 
            //          be reused because of how the request/response are matched up.
            IProcedureResponse response = null;
            response = PanelCommManager.CallProcedure(request);


            if (response != null)
            {
                if (response.Succeeded)
                {
                    // ACK is the only reply name that counts as a successful write.
                    if (response.Name == "ACK")
                    {
                        bytesWritten = 1;
                        memoryBlockAction.ActionResult = 0;
                        Trace.WriteLine(String.Format("CTaltaTec WriteMemory SUCCEEDED : [ByteAddress = 0x{0}][size = {1} BYTES] : {2} ",
                                memoryBlockAction.Address.ByteAddress.ToString("X4"),
                                ((IByteArray)memoryBlockAction).Count, ((IByteArray)memoryBlockAction).ToString()));
                    }
                    else
                    {
                        // Only a goodbye reply ends the connection here. Any other unexpected name
                        // is logged, leaves ActionResult unchanged and returns 0.
                        if(response.Name == "GOODBYE_FROM_PANEL")
                        {
                            int goodByeCode = (int)response[0];
                            memoryBlockAction.ActionResult = ErrorForGoodByeCode(goodByeCode);
                            bytesWritten = 1;
                            JobTerminationCode = (COMMRESULT)(int)(byte)memoryBlockAction.ActionResult;
                            SetConnectionTerminated();
                        }
                        LogManager.Write(LogLevel.ERROR, String.Format("CTaltaTec.WriteMemory(): Failure with wrong response name: {0} Address = 0x{1} Size = {2} bytes",
                            response.Name, memoryBlockAction.Address.ByteAddress.ToString("X4"), ((IByteArray)memoryBlockAction).Count));
                    }
                }
                else
                {
                    memoryBlockAction.ActionResult = response.Result;
                    LogManager.Write(LogLevel.ERROR, String.Format("CTaltaTec.WriteMemory(): Failure with response result: {0} Address = 0x{1} Size = {2} bytes",
                            (COMMRESULT)(byte)response.Result, memoryBlockAction.Address.ByteAddress.ToString("X4"), ((IByteArray)memoryBlockAction).Count));
                    JobTerminationCode = (COMMRESULT)(int)(byte)memoryBlockAction.ActionResult;
                    SetConnectionTerminated();
                }
            }
            else
            {
                // A missing reply is reported as terminated or failed, depending on whether the
                // job had already stopped.
                if (IsJobTerminated)
                {
                    memoryBlockAction.ActionResult = Convert.ToInt32(COMMRESULT.COMMRESULT_TERMINATED);
                }
                else
                {
                    memoryBlockAction.ActionResult = Convert.ToInt32(COMMRESULT.COMMRESULT_FAILED);
                }
                LogManager.Write(LogLevel.ERROR, String.Format("CTaltaTec.WriteMemory(): Failure without a response Address = 0x{0} Size = {1} bytes",
                    memoryBlockAction.Address.ByteAddress.ToString("X4"), ((IByteArray)memoryBlockAction).Count));
                JobTerminationCode = (COMMRESULT)(int)(byte)memoryBlockAction.ActionResult;
                SetConnectionTerminated();
            }
            return bytesWritten;
        }
        #endregion Serial Memory Transfers



        #region Top Level Jobs

        /// <summary>
        /// Download date and time to the panel
        /// </summary>
        /// <param name="job"></param>
        /// <returns>Time in ms that job took to execute</returns>
        private int SetCurrentPanelDateTime(IPanelJob job)
        {
            // The session setting is overwritten with the job's choice every time, so a job that
            // turns it off also clears it for the session.
            PanelSession.Settings.SetCurrentTime = job.SessionInfo.Settings.SetCurrentTime;
            if (PanelSession.Settings.SetCurrentTime)
            {
                PanelSession.Settings.TimeZone = job.SessionInfo.Settings.TimeZone;
                DateTime systemDate = DateTime.Now;

                LogManager.Write(LogLevel.INFORMATION, String.Format("CTaltaTec.SetCurrentPanelDateTime(): Date and Time: {0}", systemDate.ToString()));
                // The panel clock gets local time shifted by TimeZone hours. For example, with a
                // TimeZone of -5, a local 14:00 is sent as 09:00.
                systemDate = systemDate.AddHours(PanelSession.Settings.TimeZone);
                Trace.WriteLine(String.Format("\nSetCurrentPanelDate() :  Date {0} Time {1} TimeZone {2} <<<<<<<<<<<<\n",
                    systemDate.ToLongDateString(), systemDate.ToLongTimeString(), PanelSession.Settings.TimeZone));

                object timeStamp = systemDate;


                DeviceMap.DeviceMap deviceMap = null;
                IDeviceDataMap deviceDataMap = null;

                // The device map is looked up by the panel type ID from the session results, so
                // the panel must have been identified before this job runs.
                deviceMap = m_DeviceMapLoader.DeviceMapDefinitions[PanelSession.Results.PanelID.Type.ID];
                deviceDataMap = new CDeviceDataMap(job.ControlPanelDataMap.ID, job.ControlPanelDataMap.TypeID, deviceMap);
                deviceDataMap.Revision = PanelSession.Results.PanelID.Type.Revision;

                // Property keys are the control panel map ID followed by a property name. The time
                // is always set, while the date below is conditional.
                deviceDataMap[job.ControlPanelDataMap.ID + ".SystemTime"] = timeStamp;

                // For this panel type, SystemDate is written only when the revision parses as a
                // version of at least 1.3. A revision such as "1.2", or one that Version.TryParse
                // rejects (including a bare "1"), leaves only SystemTime.
                if (PanelSession.Results.PanelID.Type.ID == "50")
                {
                    Version ver = new Version();
                    if (Version.TryParse(PanelSession.Results.PanelID.Type.Revision, out ver) && ver.CompareTo(new Version("1.3")) >= 0)
                    {
                        if (deviceDataMap.DeviceMapDefinition.ExternalProperties.Contains(job.ControlPanelDataMap.ID + ".SystemDate"))
                            deviceDataMap[job.ControlPanelDataMap.ID + ".SystemDate"] = timeStamp;
                    }
                }
                else
                {
                    // Other panel types get SystemDate whenever their map defines that property.
                    if (deviceDataMap.DeviceMapDefinition.ExternalProperties.Contains(job.ControlPanelDataMap.ID + ".SystemDate"))
                        deviceDataMap[job.ControlPanelDataMap.ID + ".SystemDate"] = timeStamp;
                }



                // The map is sent through OptimizeMemory as its own job. A nonzero status is only
                // logged, and the method still returns 0.
                if (deviceDataMap.Properties.Count > 0)
                {
                    int status = 0;
                    IPanelJob downloadJob = new PanelJob(deviceDataMap);
                    status = OptimizeMemory(downloadJob);         // Merge Data Memory blocks
                    if (status != 0)
                    {
                        LogManager.Write(LogLevel.INFORMATION, String.Format("\nSetCurrentPanelDate() :  Failed {0} <<<<<<<<<<<<\n", status));
                    }
                    else
                    {
                        LogManager.Write(LogLevel.INFORMATION, String.Format("\nSetCurrentPanelDate() :  Succeeded <<<<<<<<<<<<\n"));
                    }
                }
            }
            return 0;
        }




        /// <summary>
        /// If the panel device is an SPC Gold, determine if the device is already cloned or not.
        /// If it is not cloned then we need to Clone the OEMCode with that which is saved with the
        /// download configuration.
        /// </summary>
        /// <param name="job"></param>
        /// <returns>Time in ms that job took to execute</returns>
        private int SetClearOEMCode(IPanelJob job)
        {
            // Check if application wants to clear or set the OEM code. 
            if (job.SessionInfo.Settings.SetClearOEMCode == OEMSETCLEAR.OEMSETCLEAR_SET ||
                job.SessionInfo.Settings.SetClearOEMCode == OEMSETCLEAR.OEMSETCLEAR_CLEAR)
            {
                // Proceeds only when the settings ask for SET or CLEAR, the panel type supports an
                // OEM code and the session's OEM result is not OEMRESULT_SET. Every other case
                // returns 0 without talking to the panel.
                if (PanelSession.Results.PanelID.Type.SupportsOEM)
                {
                    // Check if already set 
                    if (OEMRESULT.OEMRESULT_SET != PanelSession.Results.OEMResult)
                    {
                        LogManager.Write(LogLevel.INFORMATION, String.Format("CTaltaTec.SetClearOEMCode(): Changing OEMCode"));
                        // The status from DownloadNewOEMCode is passed straight back, so a nonzero
                        // value here is a failed OEM download.
                        return DownloadNewOEMCode(job);
                    }
                }
            }
            return 0;
        }

        /// <summary>
        /// If the Download device is an SPC Gold the PIN code memory has to be downloaded with the 
        /// OEM Code unlocked.
        /// 
        /// The product code needs to be verfied first, then the OEM code can be set
        /// </summary>
        /// <param name="job"></param>
        /// <returns></returns>
        private int DownloadNewOEMCode(IPanelJob job)
        {
            
            DeviceMap.DeviceMap deviceMap = null;
            IDeviceDataMap deviceDataMap = null;

            // Builds a fresh data map for the identified panel type, holding only the OEM code
            // property.
            deviceMap = m_DeviceMapLoader.DeviceMapDefinitions[PanelSession.Results.PanelID.Type.ID];
            deviceDataMap = new CDeviceDataMap(job.ControlPanelDataMap.ID, job.ControlPanelDataMap.TypeID, deviceMap);

            // The configured OEM code must convert to a single byte, or Convert.ToByte throws
            // before anything is sent.
            deviceDataMap[job.ControlPanelDataMap.ID + ".OEMCode"] = Convert.ToByte(job.SessionInfo.Settings.DownloadableOEMCode);
            
            
            int status = 0;
            // The map is sent through OptimizeMemory. A nonzero status is logged and returned,
            // leaving the session's OEM result unchanged.
            if (deviceDataMap.Properties.Count > 0)
            {
                IPanelJob downloadJob = new PanelJob(deviceDataMap);
                status = OptimizeMemory(downloadJob);         // Merge Data Memory blocks
                if (status != 0)
                {
                    LogManager.Write(LogLevel.INFORMATION, String.Format("\nSetClearOEMCode() :  Failed {0} <<<<<<<<<<<<\n", status));
                }
                else
                {
                    LogManager.Write(LogLevel.INFORMATION, String.Format("\nSetClearOEMCode() :  Succeeded <<<<<<<<<<<<\n"));
                    // After a successful download, the session records PROGRAMMED for a set
                    // request and NOTPROGRAMMED for a clear, so later calls to SetClearOEMCode see
                    // the new state.
                    if (job.SessionInfo.Settings.SetClearOEMCode == OEMSETCLEAR.OEMSETCLEAR_SET)
                        PanelSession.Results.OEMResult = OEMRESULT.OEMRESULT_PROGRAMMED;
                    else
                        PanelSession.Results.OEMResult = OEMRESULT.OEMRESULT_NOTPROGRAMMED;
                }
            }
            return status;
        }

        #endregion Top Level Jobs


        #region Test Panel Top Level Functions

        /// <summary>
        /// Send the alive message just to see how quickly it responds
        /// </summary>
        protected void SendTestHead()
        {
            int res = 0;

            // Sends a fixed heartbeat frame directly on the device session, bypassing the
            // procedure layer, and times how long a full reply takes. The result is written only
            // to the trace.
            IByteArray sendPacket = new CByteArray(255);
            sendPacket.Parse("[05][FE][54][48]");        // lead character, Opposite Address NamomeTerminal Heartbeat
            CDLMsg dlMsg = new CDLMsg();

            // The CRC is computed over the four header bytes and appended in BitConverter's byte
            // order, which follows the machine's endianness.
            UInt16 crc = dlMsg.DLMessage_CalcCRC(sendPacket);
            sendPacket.AddRange(BitConverter.GetBytes(crc));

            Trace.WriteLine("CTaltaTec.SendTestHead(): Sending command: " + sendPacket.ToString());
            // The write passes a timeout of 3000, and its status in res is not checked.
            m_DevSession.Write(3000, sendPacket.ToArray(), 0, sendPacket.Count, ref res);

            
            // The same buffer is reused for the reply, so it is emptied first and the sent frame
            // is gone after this point.
            sendPacket.Clear();
            int count = 0;

            DateTime timeElapsed = DateTime.Now;
            do
            {
                // Each read fills the unused capacity after the bytes already held, and the
                // elapsed time is checked only after a read returns. The loop can therefore run
                // past three seconds by up to one read's timeout.
                count = m_DevSession.Read(3000, sendPacket.InternalByteArray, sendPacket.Count,
                                                                sendPacket.Capacity - sendPacket.Count, ref res); // read in panel data
                sendPacket.AddRange(sendPacket.InternalByteArray, sendPacket.Count, count);
                // Stops as soon as the protocol reports a complete message. Otherwise it keeps
                // reading until about three seconds have passed, even if nothing arrives.
                if (m_Protocol.IsMsg(sendPacket) == PROTOCOL_MATCH.PROTOCOL_MATCH_COMPLETE)
                    break;
            } while (((TimeSpan)(DateTime.Now.Subtract(timeElapsed))).TotalSeconds <= 3);

            Trace.WriteLine("CTaltaTec.SendTestHead(): elapsed time: " + ((TimeSpan)(DateTime.Now.Subtract(timeElapsed))).TotalSeconds);

            // count holds only the length of the last read, while the buffer shown holds
            // everything received.
            Trace.WriteLine(String.Format("CTaltaTec.SendTestHead(): Received reply ({0} bytes): {1}", count, sendPacket.ToString()));
        }

        #endregion Test Panel Top Level Functions
    }
}
