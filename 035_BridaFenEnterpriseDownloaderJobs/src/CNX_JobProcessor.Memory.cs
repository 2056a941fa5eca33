/*
 * Moves panel memory between the job processor and a connected panel, picking one of three request
 * forms for each operation: enhanced direct-connect, plain direct-connect, or the non-direct form
 * used when IsDirectConnect is false. TransferMemory is the entry point for block actions. It
 * routes reads, writes and read-modify-writes to ReadMemory, WriteMemory or ReadModifyWriteMemory,
 * and sends plain blocks over the panel's size limits through TransferMemoryLargeBlock, which
 * splits them and feeds each piece back through TransferMemory. ResolveMemoryAddresses and
 * UpdateMemoryAddresses stamp a device number into each block's extended address, which ReadMemory
 * and WriteMemory then send as a byte. Status reads, bus-function writes, the end-of-session
 * program token, single-property reads and the module-info properties written into a job all build
 * on the same CallProcedure exchange.
 */
using System;
using System.Diagnostics;

using CommonTools.Collections;
using RemotingJobServer;

using BridaFen.Enterprise.Downloader.Communications;
using BridaFen.Enterprise.Downloader.Communications.NX_Protocol;
using BridaFen.Enterprise.Downloader.Communications.NXDC_Protocol;
using BridaFen.Enterprise.Downloader.DeviceData;
using BridaFen.Enterprise.Downloader.MemoryTools;
using BridaFen.Enterprise.Downloader.Panels;
using BridaFen.Enterprise.Downloader.Panels.NX_Panels;
using BridaFen.Enterprise.Downloader.Procedures;
using BridaFen.Enterprise.Downloader.Procedures.NX_Procedures;
using BridaFen.Enterprise.Downloader.Procedures.NXDC_Procedures;

using BridaFen.Enterprise.Downloader.Jobs;
using BridaFen.Enterprise.Downloader.Jobs.Processor;

///////////////////////////////////////////////////////////////////////////////
namespace BridaFen.Enterprise.Downloader.Jobs.NX_JobProcessor
{
	public partial class CNX_JobProcessor : CJobProcessor
	{
		///////////////////////////////////////////////////////////////////////////////
		// Methods

        public void SetProgramToken(bool force)
        {
            // The keypad-function pair goes out only on a direct connection. It is sent when the
            // session is not set to stay online, or whenever force is true regardless of
            // StayOnline.
            if (IsDirectConnect && (!PanelSession.Settings.StayOnline || force))
            {
                Trace.WriteLine("");
                Trace.WriteLine("NX_JobProcessor.SetProgramToken(): Sending GotoProgram and EndProgram to panel...");

                // The first request carries the bytes 0x10 and 0x01; the trace above labels the
                // pair GotoProgram and EndProgram. The second request (0x11, 0x01) is sent only
                // after a PositiveAcknowledge to this one, so a null or any other reply skips it.
                IProcedureRequest request = new CNXDCProc_SecondaryKeypadFunctionRequest();
                request.Add((byte)0x10);
                request.Add((byte)0x01);
                IProcedureResponse response = CallProcedure(request);
                if ((response != null) && (response.Name == "PositiveAcknowledge"))
                {
                    request = new CNXDCProc_SecondaryKeypadFunctionRequest();
                    request.Add((byte)0x11);
                    request.Add((byte)0x01);
                    response = CallProcedure(request);
                }
            }
            // This repeats the StayOnline/force test without IsDirectConnect, so the LCD step
            // below also runs on non-direct connections.
            if (!PanelSession.Settings.StayOnline || force)
            {
                // if LCD was written and we aren't staying online perform the staged
                // transfer so the panel doesn't reboot
                if (m_bLCD_Written)
                {
                    Trace.WriteLine(string.Format("Initiating LCD Transfer... [Module {0}]", m_iLCD_Written_Device));
                    // The read from the module recorded in m_iLCD_Written_Device is what triggers
                    // the staged transfer. The data it returns and ReadMemory's result are not
                    // used afterwards, so a failure here does not stop SetProgramToken.
                    IMemoryBlockAction readAction = new CMemoryBlockAction(
                        NXPanelInfo.BitAddressing, 32752, 64, CONST_EEPROM,
                        MemoryAction.Read);
                    readAction.Address.ExtAddress = m_iLCD_Written_Device;
                    ReadMemory(readAction);
                }
            }
        }


        // This function will create data structures for panel the Model ID and the 
        // Module info structures based on the contents of the ModuleList. This 
        // function is used when the reporting flag is set.  It is required to set up
        // the data structures for sending back to the firmware download tool so we
        // don't overwrite this info incorrently unless the user really wants to.

        private void ForceAddAllModuleInfo(IPanelJob job)
        {
            // Add the Control Parnel 
            string propStringID = String.Format("{0}.5475",
                PanelSession.Results.PanelID.Type.ID);
            // The panel-level property gets the number of resolved modules. The loop then writes
            // three properties per slot (.5490 type, .5500 device number, .5495 revision) for
            // every slot below NXPanelInfo.MaxModuleCount, so resolved modules beyond that count
            // are not recorded.
            AddModuleInfoToJob(job, propStringID, ResolvedModules.Count);

            for (int i = 0; i < NXPanelInfo.MaxModuleCount; i++)
            {
                propStringID = string.Format("{0}.5480({1}).5490",
                    PanelSession.Results.PanelID.Type.ID, i);
                // A slot holding a resolved module gets its type ID when its ActionResult is
                // SUCCESS, and MODULE_TYPE_UNKNOWN otherwise. Slots past the resolved list get
                // null. Example: with two resolved modules, slot 4 gets null here, -1 as its
                // device number and null as its revision.
                if (i < ResolvedModules.Count)
                {
                    if (ResolvedModules[i].ActionResult == ACTIONRESULT.SUCCESS)
                    {
                        AddModuleInfoToJob(job, propStringID,
                            ResolvedModules[i].DeviceTypeInfo.ID);
                    }
                    else
                    {
                        AddModuleInfoToJob(job, propStringID, MODULE_TYPE_UNKNOWN);
                    }
                }
                else
                {
                    AddModuleInfoToJob(job, propStringID, null);
                }


                // NOTE: Engineering decision... we will add all the module slots - 
                // even if the modules aren't there, so that way we can be sure 
                // to delete them next time if we are supposed to delete them.  
                // As long as the deviceNumber is set to -1 we know it's not there.

                propStringID = string.Format("{0}.5480({1}).5500",
                    PanelSession.Results.PanelID.Type.ID, i);
                if (i < ResolvedModules.Count)
                {
                    // The device number is written whether or not the module resolved
                    // successfully; only empty slots get -1.
                    AddModuleInfoToJob(job, propStringID, ResolvedModules[i].DeviceNumber);
                }
                else
                {
                    AddModuleInfoToJob(job, propStringID, -1);
                }

                propStringID = string.Format("{0}.5480({1}).5495",
                    PanelSession.Results.PanelID.Type.ID, i);
                if (i < ResolvedModules.Count)
                {
                    // The revision comes from DeviceTypeInfo even when the type above was replaced
                    // by MODULE_TYPE_UNKNOWN.
                    AddModuleInfoToJob(job, propStringID,
                        ResolvedModules[i].DeviceTypeInfo.Revision);
                }
                else
                {
                    AddModuleInfoToJob(job, propStringID, null);
                }
            }
        }

        private void AddModuleInfoToJob(IPanelJob job, string propStringID, object val)
        {
            // A missing job or data map makes the call a no-op, so ForceAddAllModuleInfo can call
            // it without checking either.
            if ((job == null) || (job.ControlPanelDataMap == null))
            {
                return;
            }

            // Only properties absent from the map are created and filled. An existing property
            // keeps whatever value it already holds, so calling this again for the same ID changes
            // nothing.
            if (!job.ControlPanelDataMap.Properties.Contains(propStringID))
            {
                // doesn't exist, so let's create it
                job.ControlPanelDataMap[propStringID] = null;

                // The indexer assignment above adds the entry; it is fetched back here so its
                // value can be set according to how it is mapped.
                IDeviceDataProperty pData = job.ControlPanelDataMap.Properties[propStringID];

                // Procedure-mapped properties take the value as given. unsignedByte properties
                // store it through Convert.ToByte in the first byte of their first memory block:
                // null becomes 0, and a value outside 0..255 throws OverflowException. Any other
                // map or data type leaves the new property with the null it was created with.
                if (pData.MapType == "Procedure")
                {
                    // CProcedureDataProperty
                    pData.Value = val;
                    pData.ActionResult = ACTIONRESULT.SUCCESS;
                }
                else if (pData.DataType == "unsignedByte")
                {
                    ((CMemoryDeviceProperty)pData).MemoryBlocks[0][0] = Convert.ToByte(val);
                    ((CMemoryDeviceProperty)pData).MemoryBlocks[0].ActionResult =
                        ACTIONRESULT.SUCCESS;
                    ((CDeviceDataProperty)pData).ActionResult =
                        ACTIONRESULT.SUCCESS;
                    object v = pData.Value;
                }
            }
        }


        ///////////////////////////////////////////////////////////////////////////////
        protected bool TransferMemoryLargeBlock(IMemoryBlockAction memoryBlockAction)
        {
            #region DC Implementation Notes
            //
            // The Direct Connect protocol does not support reading or writing blocks larger
            // than 255 bytes. So CNX_JobProcessor must look at the desired block size and 
            // then break the transfers into multiple sub-blocks if necessary.
            // 
            // The code being replaced here has issues, so this method has been developed to
            // replace it so the NCP behavior isn't changed.
            // 
            // The logic in the new software will be:
            //      Figure out which protocol we are working with (NCP vs DC).
            //      Check the NXPanelInfo.MaxMemoryBlockSize value to determine the largest block size
            //          for a single transfer.
            //      Transfer the data using TransferMemory.
            //      Check the results for error codes

            ///////////////////////////////////////////////////////////////////////////////
            // This is used for DC transfers.

            int totalBytes = memoryBlockAction.Count;

            // Determine the largest block size
            int maxBlkSize = NXPanelInfo.MaxMemoryRead;

            // now, if we aren't reading the value we'll use the smaller of the Read and Write sizes
            if (memoryBlockAction.Action != MemoryAction.Read)
                maxBlkSize = Math.Min(NXPanelInfo.MaxMemoryRead, NXPanelInfo.MaxMemoryWrite);

            // Determine the number of bocks
            int blockCount = totalBytes / maxBlkSize;
            // The block count is the byte count divided by the block size, rounded up, and the
            // last block carries the remainder, or a full block when there is none. Example: 600
            // bytes with a 255-byte limit gives 600/255 = 2 with remainder 90, so 3 blocks of 255,
            // 255 and 90 bytes. The limit must be positive or both divisions throw
            // DivideByZeroException.
            if ((totalBytes % maxBlkSize) != 0)
                blockCount++;

            int transferSize = totalBytes % maxBlkSize;
            if (transferSize == 0)
                transferSize = maxBlkSize;

            // prepare variables
            int iTransferBytes = 0;
            int iByteStartIndex = 0;

            // Create the IMemoryBlockActions for each of the blocks to be transferred
            IMemoryAddress tmpAddress = new CMemoryAddress(memoryBlockAction.Address);

            // Each pass builds a sub-block at tmpAddress, a separate CMemoryAddress built from the
            // caller's address, so the caller's address is not advanced. Every piece fits the read
            // limit, and non-read pieces fit both limits, and each is a plain CMemoryBlockAction,
            // so TransferMemory handles it directly instead of splitting again. With a Count of
            // zero the loop never runs and the return value reflects the block's existing
            // ActionResult.
            for (int i = 1; i <= blockCount; i++)
            {
                // transfer job has been terminated from external source
                if (IsJobTerminated == true)
                {
                    // copy termination code into results
                    memoryBlockAction.ActionResult = (int)JobTerminationCode;

                    // stop running
                    break;
                }


                // determine how many bytes we need to transfer - if we are down 
                // to the last block we may have a smaller count 
                if (i == blockCount)
                {
                    // Only the final block uses the remainder size; every earlier block is a full
                    // maxBlkSize.
                    iTransferBytes = transferSize;
                }
                else
                {
                    iTransferBytes = maxBlkSize;
                }

                // The size is given in bits, so a 90-byte piece is created with 720. SetRange then
                // copies this piece's bytes from the caller's buffer starting at iByteStartIndex,
                // which gives a write its outgoing data.
                CMemoryBlockAction mba = new CMemoryBlockAction(tmpAddress,
                    (iTransferBytes * 8), memoryBlockAction.MemoryType, memoryBlockAction.Action);

                // Make a copy of the memory we are interested in for this block
                mba.SetRange(memoryBlockAction.InternalByteArray, iByteStartIndex, 0, iTransferBytes);

                if (TransferMemory(mba) == true)
                {
                    // if the count is greater than the transfer bytes we trim the "Excess"
                    // This "Excess" could be because the panel sent more data than requested
                    // ex. requested 128 bytes but your communication channel on the PC is set up to
                    // handle 255 bytes so the panel tries to send all 255 bytes.
                    if (mba.Count > iTransferBytes)
                        mba.RemoveRange(iTransferBytes, (mba.Count - iTransferBytes));

                    // copy data into destination buffer
                    memoryBlockAction.SetRange(iByteStartIndex, mba);
                    // The offset advances only after a successful piece, staying in step with
                    // tmpAddress, which moves by the same amount in bits at the end of the pass.
                    iByteStartIndex += iTransferBytes;
                    // copy action result
                    memoryBlockAction.ActionResult = mba.ActionResult;
                }
                else
                {
                    // if we didn't get the data we need don't continue going for the moment
                    // copy action result
                    memoryBlockAction.ActionResult = mba.ActionResult;

                    // stop running
                    break;
                }


                // The bit address advances by the piece size times 8, so a 255-byte piece moves it
                // 2040 bits and the next piece starts where this one ended.
                tmpAddress.BitAddress += (iTransferBytes * 8);
            }

            // Success depends only on the last ActionResult recorded: the final piece's result,
            // the failing piece's result, or the termination code when the job was stopped between
            // pieces.
            return ((memoryBlockAction.ActionResult == (int)JOB_ERRORS.JOB_SUCCESSFUL) ? true : false);
            #endregion
        }





		///////////////////////////////////////////////////////////////////////////////
		protected bool ReadModifyWriteMemory(IMemoryBlockAction memoryBlockAction)
		{
			//
			// Prepare return
			//
			bool success = false;


			//
			// Read memory
			//
			success = (ReadMemory(memoryBlockAction) == (int)JOB_ERRORS.JOB_SUCCESSFUL);


			//
			// Write memory
			//
			if (success)
			{
				// The write runs only after a JOB_SUCCESSFUL read and sends the same block the
				// read has just filled. A failed read skips the write and returns false.
				success = WriteMemory(memoryBlockAction);
			}


			//
			// Trace
			//
			if (success)
			{
				Trace.WriteLine(string.Format("CNXJobProcessor ReadModifyWriteMemory SUCCEEDED : [BitAddress = {0}][size = {1} BYTES] : {2} ", 
					memoryBlockAction.Address.BitAddress.ToString("D10"), memoryBlockAction.Count, memoryBlockAction.ToString()));
			}
			else
			{
				Trace.WriteLine(string.Format("CNXJobProcessor ReadModifyWriteMemory FAILED : [BitAddress = {0}][size = {1} BYTES]",
					memoryBlockAction.Address.BitAddress.ToString("D10"), memoryBlockAction.Count));
			}


			//
			// Return
			//
			return success;
		}


		///////////////////////////////////////////////////////////////////////////////
        protected int ReadMemory(IMemoryBlockAction memoryBlockAction)
		{
			//
			// Prepare return
			//
			int result = 1;
            // result starts at 1 and keeps that value for failed calls and unexpected replies.
            // Only a matching reply gives JOB_SUCCESSFUL, and MessageRejected on direct connect or
            // NegativeAcknowledge from either protocol gives -1.
            string responseName = null;

            //
            // Create procedure
            //
            IProcedureRequest request;
            // Each of the three request forms has its own reply name. That name is passed to
            // CallProcedure and compared with response.Name below, so the two must stay paired.
            if (IsDirectConnect && IsEnhancedReadWrite)
            {
                request = new CNXDCProc_EnhancedProgramDataRequest();
                responseName = "EnhancedProgramDataReply";
            }
            else if (IsDirectConnect)
            {
                request = new CNXDCProc_ProgramDataRequest();
                responseName = "ProgramDataReply";
            }
            else
            {
                request = new CNXProc_Read();
                responseName = "ReadResponse";
            }

            // Parameter order differs by protocol. The non-direct read puts the byte size second,
            // the enhanced direct-connect request puts it last, and the plain direct-connect
            // request sends no size. The extended address is cast to byte, so only its low 8 bits
            // are sent.
            request.Add(NXPanelInfo.BitAddressing);
            if (!IsDirectConnect)
            {
                request.Add((byte)memoryBlockAction.ByteSize);
            }
			request.Add((byte)memoryBlockAction.Address.ExtAddress);
			request.Add(memoryBlockAction.Address.ByteAddress);
			request.Add(memoryBlockAction.MemoryType);
            if (IsDirectConnect && IsEnhancedReadWrite)
            {
                request.Add((byte)memoryBlockAction.ByteSize);
            }


            //
            // Handle response
            //
            IProcedureResponse response = null;


            response = CallProcedure(request, responseName);
            // A call that did not succeed copies response.Result into the block and calls
            // SetConnectionTerminated; ReadMemory still returns 1 in that case.
            if (response.Succeeded)
            {
                if (response.Name == responseName)
                {
                    IByteArray memory = (IByteArray)response[0];
                    // A same-length reply is copied in place. Otherwise the block is cleared and
                    // refilled through AddRange, passing the count it had before clearing.
                    if (memoryBlockAction.Count == memory.Count)
                    {
                        memoryBlockAction.SetRange(0, memory);
                    }
                    else
                    {
                        int count = memoryBlockAction.Count;
                        memoryBlockAction.Clear();
                        memoryBlockAction.AddRange(count, memory);
                    }
                    memoryBlockAction.ActionResult = (int)JOB_ERRORS.JOB_SUCCESSFUL;
                    result = (int)JOB_ERRORS.JOB_SUCCESSFUL;
                }
                else
                {
                    // An unexpected reply name leaves the block's ActionResult unchanged.
                    Trace.WriteLine(string.Format("CNXJobProcessor ReadMemory FAILED : [DeviceNumber = {0}][BitAddress = {1}]{2}",
                        memoryBlockAction.Address.ExtAddress.ToString("D4"),
                        memoryBlockAction.Address.BitAddress.ToString("D10"),
                        string.Format("[size = {0} BYTES][response = {1}]", memoryBlockAction.Count, response.Name)));

                    if (IsDirectConnect && (response.Name == "MessageRejected"))
                    {
                        result = -1;
                    }
                    if (response.Name == "NegativeAcknowledge")
                    {
                        result = -1;
                    }
                }
            }
            else
            {
                memoryBlockAction.ActionResult = response.Result;
                SetConnectionTerminated();
            }


            //
            // Return
            //
			return result;
		}


        ///////////////////////////////////////////////////////////////////////////////
        protected override bool TransferMemory(IMemoryBlockAction memoryBlockAction)
        {
            bool result = false;
            // Optimized blocks are never split here, whatever their size. Only plain blocks over
            // the panel limit go through TransferMemoryLargeBlock. Example: with MaxMemoryRead
            // 255, a plain 300-byte read is split, while a 200-byte one goes straight to
            // ReadMemory.
            bool optimized = memoryBlockAction is IOptimizedMemoryBlockAction;

            switch (memoryBlockAction.Action)
            {
                case MemoryAction.Read:
                    if (!optimized && memoryBlockAction.Count > NXPanelInfo.MaxMemoryRead)
                    {
                        result = TransferMemoryLargeBlock(memoryBlockAction);
                    }
                    else
                    {
                        result = (ReadMemory(memoryBlockAction) == (int)JOB_ERRORS.JOB_SUCCESSFUL);
                    }
                    break;

                case MemoryAction.Write:
                    if (!optimized && (memoryBlockAction.Count > NXPanelInfo.MaxMemoryWrite))
                    {
                        result = TransferMemoryLargeBlock(memoryBlockAction);
                    }
                    else
                    {
                        result = WriteMemory(memoryBlockAction);
                    }
                    break;

                case MemoryAction.ReadModifyWrite:
                    // Read-modify-write is split when either limit is exceeded, because each piece
                    // must be both read and written.
                    if (!optimized && (memoryBlockAction.Count > NXPanelInfo.MaxMemoryRead ||
                                      memoryBlockAction.Count > NXPanelInfo.MaxMemoryWrite))
                    {
                        result = TransferMemoryLargeBlock(memoryBlockAction);
                    }
                    else
                    {
                        result = ReadModifyWriteMemory(memoryBlockAction);
                    }
                    break;
            }

            // An action outside the three cases returns false without touching the block.
            return result;
        }


		///////////////////////////////////////////////////////////////////////////////
        protected bool WriteMemory(IMemoryBlockAction memoryBlockAction)
		{
			//
			// Prepare return
			//
			bool success = false;

			//
			// Create procedure
			//
            IProcedureRequest request;

            // The request form follows the same three-way choice as ReadMemory. For all three,
            // only a PositiveAcknowledge counts as success.
            if (IsDirectConnect && IsEnhancedReadWrite)
            {
                request = new CNXDCProc_EnhancedProgramDataCommand();
            }
            else if (IsDirectConnect)
            {
                request = new CNXDCProc_ProgramDataCommand();
            }
            else
            {
                request = new CNXProc_Write();
            }

            // Preparing for optimized Write.  Move the data from the individual blocks into the optimized
            // "BIG" data block (but don't clear the individual data.
            if (memoryBlockAction is IOptimizedMemoryBlockAction)
            {
                ((IOptimizedMemoryBlockAction)memoryBlockAction).TransferDataToOptimizedBlock();
            }

            // The header is BitAddressing, the extended address cast to byte, the byte address and
            // the memory type. Unlike ReadMemory, no explicit size is added, and the block itself
            // follows as the data. For an optimized block, the transfer above must run before this
            // point so the combined block holds the contained blocks' current data.
            request.Add(NXPanelInfo.BitAddressing);
			request.Add((byte)memoryBlockAction.Address.ExtAddress);
			request.Add(memoryBlockAction.Address.ByteAddress);
			request.Add(memoryBlockAction.MemoryType);

			// add our data to read or write
			request.Add(memoryBlockAction);



			//
			// Handle response
			//
			IProcedureResponse response = null;

			// A succeeded call with any reply name other than PositiveAcknowledge only traces and
			// leaves ActionResult as it was. A failed call copies response.Result into the block
			// but, unlike ReadMemory, does not call SetConnectionTerminated.
			response = CallProcedure(request, "PositiveAcknowledge");

			if (response.Succeeded)
			{
				if (response.Name == "PositiveAcknowledge")
				{
					Trace.WriteLine(string.Format("CNXJobProcessor WriteMemory SUCCEEDED : [BitAddress = {0}][size = {1} BYTES] : {2} ", 
						memoryBlockAction.Address.BitAddress.ToString("D10"), 
						memoryBlockAction.Count, 
						memoryBlockAction.ToString()));

					memoryBlockAction.ActionResult = (int)JOB_ERRORS.JOB_SUCCESSFUL;
					success = true;

				}
				else
				{
					Trace.WriteLine(string.Format("CNXJobProcessor WriteMemory FAILED : [BitAddress = {0}][size = {1} BYTES][response = {2}]", 
						memoryBlockAction.Address.BitAddress.ToString("D10"), 
						memoryBlockAction.Count, response.Name));

				}
			}
			else
			{
				memoryBlockAction.ActionResult = response.Result;
			}


			//
			// Return
			//
			return success;
		}


		





        ///////////////////////////////////////////////////////////////////////////////
        protected IJobProperty ReadSingleProperty(string deviceTypeID, int deviceNumber, string propStringID)
        {
            object newVal = null;
            // No device map loader means nothing can be read, so null is returned. Null is also
            // returned for an unmatched module or a failed OptimizeMemory.
            if (m_DeviceMapLoader == null)
                return null;
            DeviceMap.DeviceMap deviceMap = m_DeviceMapLoader.DeviceMapDefinitions[deviceTypeID];
            // The caller passes an external property ID, which is replaced by the device map's
            // full ID before it is used as a data-map key.
            propStringID = deviceMap.ExternalProperties[propStringID].FullID;

            string deviceRevision = null;
            bool found = false;
            // Device numbers up to 8 all address the control panel: they are forced to 8 and use
            // the panel's own revision, so a request for device 3 reads device 8. Higher numbers
            // must match a module in m_ModuleList by both type ID and device number, and the first
            // match supplies the revision.
            if (deviceNumber <= 8) // reserved for Control
            {
                deviceNumber = 8;
                deviceRevision = PanelSession.Results.PanelID.Type.Revision;
                found = true;
            }
            else if (m_ModuleList != null)
            {
                for (int ix = 0; ix < m_ModuleList.Count; ix++)
                {
                    if (m_ModuleList[ix].DeviceTypeInfo.ID == deviceTypeID &&
                        m_ModuleList[ix].DeviceNumber == deviceNumber)
                    {
                        found = true;
                        deviceRevision = m_ModuleList[ix].DeviceTypeInfo.Revision;

                        break;
                    }
                }
            }

            if (!found)
            {
                return null;
            }


            // The fresh data map holds only this property, added by assigning null.
            // UpdateMemoryAddresses points its blocks at the device, and OptimizeMemory then runs
            // on the map with MaxMemoryRead as the block limit.
            CDeviceDataMap dataMap = new CDeviceDataMap(deviceTypeID, deviceTypeID, deviceMap);
            dataMap.Revision = deviceRevision;
            UpdateMemoryAddresses(dataMap, deviceNumber);
            dataMap[propStringID] = newVal;
            IPanelJob job = new PanelJob(dataMap);


            if (OptimizeMemory(dataMap, NXPanelInfo.MaxMemoryRead) != (int)JOB_ERRORS.JOB_SUCCESSFUL)
            {
                return null;
            }


            // The returned property is created with the null placeholder and READ_WRITE, then
            // given the value now held by the data map's property.
            JobProperty singleProperty = new JobProperty(propStringID, newVal, PROPERTYACTION.READ_WRITE);
            singleProperty.Value = dataMap.Properties[propStringID].Value;

            return singleProperty;
        }



        ///////////////////////////////////////////////////////////////////////////////
        private bool UpdateMemoryFromPanel(IMemoryBlockActions blocks)
        {
            // we need to transfer data from the one big block for all the memory
            // to the sub blocks that are tied to properties for easy access
            foreach (IMemoryBlockAction mba in blocks)
            {
                // Only optimized blocks are unpacked, each copying its combined data out to the
                // blocks it contains; this is the reverse of TransferDataToOptimizedBlock in
                // WriteMemory. Other blocks are skipped, and the method returns true in every
                // case.
                if (mba is IOptimizedMemoryBlockAction)
                {
                    ((IOptimizedMemoryBlockAction)mba).TransferDataToContainedBlocks();
                }
            }

            return true;
        }





        ///////////////////////////////////////////////////////////////////////////////
        protected bool ReadStatusMemory(IMemoryBlockAction memoryBlockAction, byte SequenceByteCount, byte SequenceOffset)
        {
            //
            // Prepare return
            //
            bool success = false;

            //
            // Create procedure
            //
            IProcedureRequest request;
            // The non-direct physical-offset read is used whatever IsDirectConnect says.
            // Parameters are byte size, byte address, memory type, sequence byte count and
            // sequence offset. No extended address is sent, so the block's device number plays no
            // part.
            request = new CNXProc_PhysicalOffsetRead();


            request.Add((byte)memoryBlockAction.ByteSize);
            request.Add(memoryBlockAction.Address.ByteAddress);
            request.Add(memoryBlockAction.MemoryType);
            request.Add(SequenceByteCount);
            request.Add(SequenceOffset);


            //
            // Handle response
            //
            IProcedureResponse response = null;

            response = CallProcedure(request);

            if (response.Succeeded)
            {
                if (response.Name == "PhysicalOffsetReadResponse")
                {
                    IByteArray memory = (IByteArray)response[0];
                    // On a PhysicalOffsetReadResponse the block's contents are replaced by the
                    // reply, so its length becomes the reply's length rather than the requested
                    // size. Other reply names leave ActionResult unchanged.
                    memoryBlockAction.Clear();
                    memoryBlockAction.AddRange(memory);


                    memoryBlockAction.ActionResult = (int)JOB_ERRORS.JOB_SUCCESSFUL;
                    Trace.WriteLine(string.Format("CNXJobProcessor ReadMStatusMemory SUCCEEDED : [ByteAddress = 0x{0}][size = {1} BYTES] : {2} ",
                        memoryBlockAction.Address.ByteAddress.ToString("X6"), 
                        memoryBlockAction.Count, 
                        memoryBlockAction.ToString()));
                    success = true;
                }
                else
                {
                    Trace.WriteLine(string.Format("CNXJobProcessor ReadStatusMemory FAILED : [BitAddress = {0}][size = {1} BYTES][response = {2}]",
                        memoryBlockAction.Address.BitAddress.ToString("D10"), memoryBlockAction.Count, response.Name));
                }
            }
            else
            {
                memoryBlockAction.ActionResult = response.Result;
            }


            //
            // Return
            //
            return success;
        }



		///////////////////////////////////////////////////////////////////////////////
		protected bool WriteNetworxBusFunctionMemory(IByteArray pridanixFunctionMemory)
        {
			//
			// Prepare return
			//
			bool success = false;


            IProcedureRequest request;
            // On a direct connection the fourth byte picks the request. Zero sends bytes 0 to 2 as
            // a primary keypad function without PIN; anything else sends bytes 0 and 1 as a
            // secondary keypad function, so the array needs at least four bytes. The non-direct
            // form sends the whole array.
            if (IsDirectConnect)
            {
                if (pridanixFunctionMemory[3] == 0)
                {
                    request = new CNXDCProc_PrimaryKeypadFunctionWithoutPINRequest();
                    request.Add(pridanixFunctionMemory[0]);
                    request.Add(pridanixFunctionMemory[1]);
                    request.Add(pridanixFunctionMemory[2]);
                }
                else
                {
                    request = new CNXDCProc_SecondaryKeypadFunctionRequest();
                    request.Add(pridanixFunctionMemory[0]);
                    request.Add(pridanixFunctionMemory[1]);
                }
            }
            else
            {
                request = new CNXProc_NetworxBusFunction();
                request.Add(pridanixFunctionMemory);
            }


            //
            // Create response
            //
            IProcedureResponse response = null;

            // No reply name is passed to CallProcedure here. Only PositiveAcknowledge counts as
            // success, and no ActionResult is set either way.
            response = CallProcedure(request);

            if (response.Succeeded)
            {
                if (response.Name == "PositiveAcknowledge")
                {
                    Trace.WriteLine(string.Format("CNXJobProcessor WriteNetworxBusFunctionMemory SUCCEEDED "));
                    success = true;

                }
                else
                {
                    Trace.WriteLine(string.Format("CNXJobProcessor WriteNetworxBusFunctionMemory FAILED : response {0}]", response.Name));
                }
            }
            else
            {
                Trace.WriteLine(string.Format("CNXJobProcessor WriteNetworxBusFunctionMemory FAILED : NO Response]"));
            }


			//
			// Return
			//
			return success;
		}


		///////////////////////////////////////////////////////////////////////////////
        protected bool ReadGlobalStatusMemory(IMemoryBlockAction memoryBlockAction, byte partition, byte broadcastNum)
		{
			//
			// Prepare return
			//
			bool success = false;



            //
            // Create procedure
            //
            IProcedureRequest request;
            string responseName = null;
            // Direct connect sends a system status request with no parameters, so there partition
            // and broadcastNum appear only in the trace text. The non-direct request carries both.
            if (IsDirectConnect)
            {
                request = new CNXDCProc_SystemStatusRequest();
                responseName = "SystemStatusResponse";
            }
            else
            {
                request = new CNXProc_GlobalStatusRequest();
                responseName = "GlobalStatusResponse";
                request.Add(partition);
                request.Add(broadcastNum);
            }

            //
            // Create response
            //
            IProcedureResponse response = null;


            response = CallProcedure(request);
            if (response.Succeeded)
            {
                if (response.Name == responseName)
                {
                    IByteArray memory = (IByteArray)response[0];
                    // A matching reply replaces the block's contents, so the block's length
                    // follows the reply.
                    memoryBlockAction.Clear();
                    memoryBlockAction.AddRange(memory);
                    memoryBlockAction.ActionResult = (int)JOB_ERRORS.JOB_SUCCESSFUL;
                    Trace.WriteLine(string.Format("CNXJobProcessor ReadGlobalStatusemory SUCCEEDED : [part = {0}][size = {1} BYTES] : {2} ",
                        partition, memoryBlockAction.Count, memoryBlockAction.ToString()));
                    success = true;

                }
                else
                {
                    Trace.WriteLine(string.Format("CNXJobProcessor ReadGlobalStatusMemory FAILED : [part = {0}][size = {1} BYTES][response = {2}]",
                        partition, memoryBlockAction.Count, response.Name));
                }
            }
            else
            {
                memoryBlockAction.ActionResult = response.Result;
            }


			//
			// Return
			//
			return success;
		}



		///////////////////////////////////////////////////////////////////////////////
		protected int CalculateTransferCount(IDeviceDataMaps dataMaps)
		{
			return(0);
		}



        ///////////////////////////////////////////////////////////////////////////////
        protected void ResolveMemoryAddresses(IDeviceDataMap dataMap)
        {
            // The module list is resolved first so that GetModuleIndex and m_ModuleList reflect
            // it. A negative index means the map is not a module, and it is addressed as device 8,
            // the number ReadSingleProperty also reserves for the control panel. An index past the
            // end of the list leaves the map's addresses unchanged, and unlike the overload for
            // several maps, the module type is not compared.
            ResolveModuleList();
            int ix = GetModuleIndex(dataMap.ID);
            if (ix >= 0)
            {
                if (ix < m_ModuleList.Count)
                {
                    UpdateMemoryAddresses(dataMap, m_ModuleList[ix].DeviceNumber);
                }
            }
            else
            {
                UpdateMemoryAddresses(dataMap, 8);
            }
        }

		///////////////////////////////////////////////////////////////////////////////
		protected void ResolveMemoryAddresses(IDeviceDataMaps dataMaps)
		{
            ResolveModuleList();
            int ix;

			foreach(IDeviceDataMap ddm in dataMaps)
			{
                ix = GetModuleIndex(ddm.ID);
                if (ix >= 0)
                {
                    // When the index is out of range or points at a module of another type, it is
                    // looked up again with m_ModuleList.IndexOf by type ID. The map is updated
                    // only if that yields an in-range module of the same type; otherwise its
                    // addresses stay as they were.
                    if (ix >= m_ModuleList.Count || ddm.TypeID !=
                            m_ModuleList[ix].DeviceTypeInfo.ID)
                    {
                        ix = m_ModuleList.IndexOf(ddm.TypeID);
                    }
                    if (ix >= 0 && ix < m_ModuleList.Count  &&  ddm.TypeID ==
                            m_ModuleList[ix].DeviceTypeInfo.ID)
                    {
                        UpdateMemoryAddresses(ddm, m_ModuleList[ix].DeviceNumber);
                    }
                }
                else
                {
                    // Non-module maps get device number 8, which UpdateMemoryAddresses writes into
                    // the extended address of each of their memory blocks, leaving byte and bit
                    // addresses as they are.
                    UpdateMemoryAddresses(ddm, 8);
                }
            }
        }
		///////////////////////////////////////////////////////////////////////////////
        protected void UpdateMemoryAddresses(IDeviceDataMap map, int deviceNumber)
		{
			//
			// Set external property addresses
			//
            foreach (IMemoryBlockAction memoryBlockAction in map.MemoryBlocks)
			{
				// Set valid extended address for device number
                memoryBlockAction.Address.ExtAddress = deviceNumber;

			}
		}
	}
}
