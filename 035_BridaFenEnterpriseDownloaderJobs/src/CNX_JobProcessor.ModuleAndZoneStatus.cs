/*
 * Reads the connected panel's module list, zone statuses and partition statuses, and checks
 * whether a panel session matches the job's account and panel type. Each Resolve method builds its
 * list in a field (m_ModuleList, m_ZoneStatusList or m_PartitionStatusList) and then calls the
 * matching Read method, which expects that list to exist already. The reads build memory block
 * actions and pass them through TransferMemory, ReadStatusMemory or ReadGlobalStatusMemory, or
 * call panel procedures when directly connected. Results and failures are recorded in each list's
 * ActionResult. Most reads check IsJobTerminated and report progress through UpdateJobProgress.
 */
using System;
using System.Diagnostics;
using System.Collections.Generic;

using CommonTools.Collections;
using CommonObjects;
using DeviceLib;
using RemotingJobServer;

using BridaFen.Enterprise.Downloader.MemoryTools;

using BridaFen.Enterprise.Downloader.Jobs;
using BridaFen.Enterprise.Downloader.Jobs.Processor;

using BridaFen.Enterprise.Downloader.Procedures;
using BridaFen.Enterprise.Downloader.Procedures.NXDC_Procedures;

using BridaFen.Enterprise.Downloader.Panels;
using BridaFen.Enterprise.Downloader.Panels.NX_Panels;
using BridaFen.Enterprise.Downloader.Panels.Session;

using BridaFen.Enterprise.Downloader.DeviceData;

namespace BridaFen.Enterprise.Downloader.Jobs.NX_JobProcessor
{
    public partial class CNX_JobProcessor : CJobProcessor
    {
		/// <summary>
		/// Test routine to trace our device maps from the DB
		/// </summary>
		/// <param name="dataMaps">a list of dataMaps for this panel type</param>
		protected void TraceDeviceDataMaps(IDeviceDataMaps dataMaps)
		{
			// A null map collection is only traced; it is not an error here.
			if (dataMaps != null)
			{
				foreach (IDeviceDataMap map in dataMaps)
				{
					Trace.WriteLine(string.Format("Device Map ID = {0} Device Type = {1} ", map.ID, map.TypeID));
				}
			}
			else
			{
				Trace.WriteLine("No Device Data Maps");
			}
		}

		/// <summary>
		/// If we uploaded any modules, stay connected
		/// </summary>
		/// <returns>bool, true if the panel should stay connected</returns>
        protected bool ShouldStayOnline()
        {
            // The flag is only returned here; this method does not compute it.
            return (m_bAnyModulesUploaded);
        }

		#region Panel/Job compatibility logic
		/// <summary>
		/// The checks run in a fixed order and the first failure decides the code: account number,
		/// then account extension, then panel type. When m_PanelAccountResolved is true, the
		/// account number comparison is skipped.
		/// </summary>
		protected COMMRESULT IsCompatiblePanelSession(IPanelSessionSettings settings)
        {
			Trace.WriteLine("");
			Trace.WriteLine(string.Format("\tPanel Account Number : {0}", PanelSession.Results.PanelID.AccountNumber));
			Trace.WriteLine(string.Format("\tDatabase Acct Number : {0}", settings.PanelID.AccountNumber));
			if (m_PanelAccountResolved || 
				(PanelSession.Results.PanelID.AccountNumber == settings.PanelID.AccountNumber))
			{
				Trace.WriteLine(string.Format("\tPanel Account Ext : {0}", PanelSession.Results.PanelID.AccountExtension));
				Trace.WriteLine(string.Format("\tDatabase Acct Ext : {0}", settings.PanelID.AccountExtension));
				// An empty or null database extension accepts any panel extension. For example,
				// panel "01" with database "" passes on to the type check, while panel "01" with
				// database "02" fails. The non-short-circuit & evaluates all three comparisons,
				// but none of them dereferences the value.
				if ((PanelSession.Results.PanelID.AccountExtension != settings.PanelID.AccountExtension) &
					(settings.PanelID.AccountExtension != "") & 
					(settings.PanelID.AccountExtension != null))
				{
					Trace.WriteLine("IsCompatiblePanelSession()-Acct Ext does not match \n");
					return COMMRESULT.COMM_ERROR_BAD_ACCOUNT_EXT;
				}
				else
				{
					if (IsCompatiblePanelType(settings.PanelID.Type))
					{
						Trace.WriteLine("IsCompatiblePanelSession()-PanelType Compatible Succeeded \n");
						return COMMRESULT.COMM_SUCCESS;
					}
					else
					{
						Trace.WriteLine("IsCompatiblePanelSession()-PanelType Incompatible \n");
						return COMMRESULT.COMM_ERROR_BAD_PANEL_ID;
					}
				}
			}
			else
			{
				Trace.WriteLine("IsCompatiblePanelSession()-Acct Num does not match \n");
				return COMMRESULT.COMM_ERROR_BAD_ACCOUNT_NUM;
			}
		}

		/// <summary>
		/// Only the type IDs are compared: the job's type against the type the panel session
		/// reported.
		/// </summary>
		protected bool IsCompatiblePanelType(IPanelTypeInfo jobPanelType)
		{
			Trace.WriteLine(string.Format("\tPanel ID : {0}", PanelSession.Results.PanelID.Type.ID));
			Trace.WriteLine(string.Format("\tDatabase Panel ID: {0}", jobPanelType.ID));
			return (jobPanelType.ID == PanelSession.Results.PanelID.Type.ID);
		}
		#endregion


		/// <summary>
		/// Tests to see if the Module List has been allocated and resolves it if not
		/// This routine fills in the list giving us how many modules we have and what deviceConfigString they are
		/// </summary>
		/// <returns>Count of the number of modules in the list</returns>
        protected int ResolveModuleList()
        {
            // The list is built only once, and later calls return the cached count. Device numbers
            // must be read first, because ReadModuleConfigurations uses each module's DeviceNumber
            // as the extended address of its read.
            if (m_ModuleList == null)
            {
                ReadModuleCountAndDeviceNumber();
                foreach(INXModuleInfo modInfo in m_ModuleList)
                {
                    Trace.WriteLine(string.Format("Module({0}) DeviceNumber = {1}", modInfo.Index, modInfo.DeviceNumber));
                }
                ReadModuleConfigurations();
                foreach (INXModuleInfo modInfo in m_ModuleList)
                {
                    Trace.WriteLine(string.Format("Module({0}) DeviceNumber = {1}, Type = {2}, Version = {3}, ConfigString = {4}", 
						modInfo.Index, modInfo.DeviceNumber, modInfo.DeviceTypeInfo.Name, modInfo.DeviceTypeInfo.Revision, modInfo.ConfigString));
                }
            }
            return m_ModuleList.Count;
        }

		/// <summary>
		/// Builds a temporary data map holding the module count property plus every possible
		/// module's device number. It then transfers the map in optimized blocks until it has
		/// enough data, fills m_ModuleList, and returns the result of the module count read.
		/// </summary>
		protected int ReadModuleCountAndDeviceNumber()
		{
			Trace.WriteLine(string.Format("ReadModuleCountAndDeviceNumber"));
			byte moduleCount = 0x00;

			int actionResult = ACTIONRESULT.NONE;

			// The map definition is chosen by the panel type in the session settings, not by the
			// type the panel reported.
			global::DeviceMap.DeviceMap panelMapDefinition = m_DeviceMapLoader.DeviceMapDefinitions[PanelSession.Settings.PanelID.Type.ID];
			CDeviceDataMap nxPanelMap = new CDeviceDataMap(panelMapDefinition.PanelID, panelMapDefinition.PanelID, panelMapDefinition);
			IDeviceDataProperty id_count = null;
			IDeviceDataProperty id_number = null;

			//create a data map to read the module count only
            id_count = CDeviceDataMap.CreateProperty(panelMapDefinition.ExternalProperties[panelMapDefinition.Name + "." + "C_ModuleCount"]);
			id_count.Action = PROPERTYACTION.READ_FROM_DEVICE;
            nxPanelMap.AddPropertyAndMemory(id_count, PROPERTYACTION.READ_FROM_DEVICE, null);

            // The real count is not known yet, so all MaxModuleCount device number slots are
            // registered up front.
            for (int i = 0; i < NXPanelInfo.MaxModuleCount; i++)
			{
                //now setup the Module Device Numbers
				string idName = string.Format("{0}.C_Modules({1}).DeviceNumber", panelMapDefinition.Name, i);
				id_number = CDeviceDataMap.CreateProperty(panelMapDefinition.ExternalProperties[idName]);
				id_number.Action = PROPERTYACTION.READ_FROM_DEVICE;
                nxPanelMap.AddPropertyAndMemory(id_number, PROPERTYACTION.READ_FROM_DEVICE, null);
			}

            //make sure we are not going to blow the buffer
            nxPanelMap.OptimizedBlockSize = NXPanelInfo.MaxMemoryRead;
            // After each successful block, the count is decoded again. The loop stops when the
            // count is zero or when the last module's device number reports success. For example,
            // with a count of 3, C_Modules(2) is checked; if it has not succeeded yet, the next
            // block is transferred. A failed count read keeps the previous moduleCount and
            // actionResult.
            foreach (IMemoryBlockAction mba in nxPanelMap.OptimizedMemoryBlockActions)
			{
				if (TransferMemory(mba) == true)
				{
					if (mba is IOptimizedMemoryBlockAction)
					{
						(mba as IOptimizedMemoryBlockAction).TransferDataToContainedBlocks();
					}

					//get the Module Count
					IDeviceDataProperty id = nxPanelMap.Properties[panelMapDefinition.Name + ".C_ModuleCount"];
					if (id is CProcedureDeviceProperty)
					{
						(id as CProcedureDeviceProperty).ValueFromMemory();
					}
					actionResult = id.ActionResult;

					if (actionResult == ACTIONRESULT.SUCCESS)
					{
						moduleCount = Convert.ToByte(id.Value);
					}

					// moduleCount is a byte, so this test only catches zero.
					if (moduleCount <= 0)
					{
						break;
					}

					//read the last module device number to test and make sure
					//we are fully initialized
					string idName = string.Format("{0}.C_Modules({1}).DeviceNumber", panelMapDefinition.Name, moduleCount - 1);
					id = nxPanelMap.Properties[idName];
					if (id is CProcedureDeviceProperty)
					{
						(id as CProcedureDeviceProperty).ValueFromMemory();
					}
					if (id.ActionResult == ACTIONRESULT.SUCCESS)
					{
						break;
					}
				}
			}
			//if we have good data, read en-masse the Device Numbers from the modules
			if (moduleCount > 0)
			{
				for (int i = 0; i < moduleCount; i++)
				{
					string idName = string.Format("{0}.C_Modules({1}).DeviceNumber", panelMapDefinition.Name, i);
					id_number = nxPanelMap.Properties[idName];
					if (id_number is CProcedureDeviceProperty)
					{
						(id_number as CProcedureDeviceProperty).ValueFromMemory();
					}
				}
			}

			//now resolve the list
			m_ModuleList = new NX_ModuleList(moduleCount);
			m_ModuleList.ActionResult = actionResult;
			for (int i = 0; i < moduleCount; i++)
			{
				string idName = string.Format("{0}.C_Modules({1}).DeviceNumber", panelMapDefinition.Name, i);
				// The value is read through the map's indexer by property name and converted to
				// int.
				m_ModuleList[i].DeviceNumber = Convert.ToInt32(nxPanelMap[idName]);
			}

			return actionResult;
		}

		/// <summary>
		/// Get the module configuration for each module in the list
		/// This is the last piece of information we need to get from each module
		/// In order to determine what type it is and how we need to interact with 
		/// it when doing the download
		/// </summary>
        protected void ReadModuleConfigurations()
        {
            // The retry count is saved so that the finally block restores it after the early
            // return on termination, or after an exception.
            int nTemp = PanelCommManager.NumberOfTries;
            try
            {
                // 8190 * 4 gives bit address 32760. It is the same for every module; only
                // ExtAddress changes between modules.
                int nBitAddress = 8190 * 4;
                // The block length is given in bits, so 8 bytes becomes 64.
                int sequenceByteCount = 8;  // Max size of config string
                // let's thinly build a MBA and call TransferMemory() directly
                CMemoryAddress address = new CMemoryAddress(NXPanelInfo.BitAddressing, nBitAddress);
                // If the module count read failed, no configuration is read, and modules keep
                // their default strings and results.
                if (m_ModuleList.ActionResult == ACTIONRESULT.SUCCESS)
                {
                    //foreach module in the list, get the config string
                    foreach (INXModuleInfo mod in m_ModuleList)
                    {
                        // Termination is checked before each module, and the list's ActionResult
                        // takes the termination code.
                        if (IsJobTerminated)
                        {
                            m_ModuleList.ActionResult = (int)JobTerminationCode;
                            return;
                        }

                        // One address object is reused; setting ExtAddress to the device number
                        // selects the module being read.
                        address.ExtAddress = mod.DeviceNumber;
                        CMemoryBlockAction cmba = new CMemoryBlockAction(address,
                                                    sequenceByteCount * 8,
                                                    CONST_EEPROM,
                                                    MemoryAction.MA_READ);
                        // Six tries are used unless CommunicationType is something other than
                        // PCTYPE_NONE, in which case three are used. The finally block restores
                        // the original value.
                        PanelCommManager.NumberOfTries = 6;
                        if (CommunicationType != DEV_TYPE.PCTYPE_NONE)
                        {
                            PanelCommManager.NumberOfTries = 3;
                        }

                        if (TransferMemory(cmba) == true)
                        {
                            // Replacing each null with a space keeps the string at 8 characters,
                            // so "AB\0\0\0\0\0\0" becomes "AB" followed by six spaces.
                            string moduleConfig = cmba.ToAsciiString(0, sequenceByteCount);
                            // Need to deal with embedded zeroes here
                            // Will result in a combined ascii string object
                            // With missing information
                            if (moduleConfig.Contains("\0"))
                            {
                                moduleConfig = moduleConfig.Replace("\0", " ");
                            }

                            mod.ConfigString = moduleConfig;
                            mod.ActionResult = cmba.ActionResult;
                        }
                        else
                        {
                            //probably had a communications error, unable to read module config
                            mod.ActionResult = cmba.ActionResult;
                            // The module keeps the failed result. Only when the job is terminated
                            // is ResetConnectionTerminated called and a fatal error logged; then
                            // the loop goes on to the next module.
                            if (IsJobTerminated)
                            {
                                ResetConnectionTerminated();
                                LogManager.Write(LogLevel.FatalError,
                                    "ReadModuleConfig FAILED!! Unable to read all module config info.   Continuing without module info.");

                            }
                        }
                    }
                }
            }
            finally
            {
                PanelCommManager.NumberOfTries = nTemp;
            }

        }

		/// <summary>
		/// Once the list exists it is returned as is, even if its earlier reads failed. Compare
		/// ResolvePartitionStatusList, which re-reads after a failure.
		/// </summary>
		protected int ResolveZoneStatusList()
		{
			if (m_ZoneStatusList != null)
			{
				return m_ZoneStatusList.Count;
			}

			int maxZoneCount = m_NXPanelInfo.MaxZoneCount;
			m_ZoneStatusList = new NX_ZoneStatusList(maxZoneCount);
			ReadZoneStatuses();

			return m_ZoneStatusList.Count;
		}

		/// <summary>
		/// Decodes a bitmap of one condition: bit b of byte fb sets the flag of zone fb * 8 + b.
		/// For example, byte 1 bit 3 sets zone 11. iMemoryPos counts zones across all bytes.
		/// </summary>
		protected void ReadZoneByteStatuses(int currentReadSize, CMemoryBlockAction currentMemory, ZoneFaultCondition faultCondition)
		{
			int iMemoryPos = 0;
			// currentReadSize is a count of bytes, each carrying eight zones.
			int iNumZones = currentReadSize;
            IByteArray memoryContents = new CByteArray(currentMemory);
            // For non-enhanced panels only the first 6 bytes are kept (48 zones), and ReverseBits
            // is applied before decoding.
            if (m_NXPanelInfo.EnhancedPanel == false)
            {
                if (memoryContents.Count > 6)
                {
                    memoryContents.RemoveRange(6, memoryContents.Count - 6);
                }
                memoryContents.ReverseBits();
            }	
            for (int fb = 0; fb < iNumZones; fb++)
			{
				// If fewer bytes arrived than were asked for, the read is traced and stops; the
				// remaining zones keep their earlier values.
				if (fb >= memoryContents.Count)
				{
					Trace.WriteLine(string.Format("ReadZoneByteStatuses() currentReadSize({0}) greater than currentMemory size({1}) for fault condition {2}",
						currentReadSize, currentMemory.Count, Enum.GetName(typeof(ZoneFaultCondition), faultCondition)));
					break;
				}

				byte status = memoryContents[fb];
				for (byte b = 0; b < 8; iMemoryPos++, b++)
				{
					// This caps decoding at the list size, so spare bits in the final byte are
					// ignored. Once it is reached, every later byte breaks out at once.
					if (iMemoryPos >= m_ZoneStatusList.Count)
					{
						break;
					}
					bool theValue = GetBoolFromStatusByte(b, status);
					// Each call writes just one flag, so every condition needs its own read.
					switch (faultCondition)
					{
						case ZoneFaultCondition.ALARM_MEMORY_FAULT:
							m_ZoneStatusList[iMemoryPos].AlarmMemoryFaulted = theValue;
							break;
						case ZoneFaultCondition.ALARM_MEMORY_SHUNTED:
							m_ZoneStatusList[iMemoryPos].AlarmMemoryShunted = theValue;
							break;
						case ZoneFaultCondition.FAULTED:
							m_ZoneStatusList[iMemoryPos].Faulted = theValue;
							break;
						case ZoneFaultCondition.INHIBITED:
							m_ZoneStatusList[iMemoryPos].Inhibited = theValue;
							break;
						case ZoneFaultCondition.LOST:
							m_ZoneStatusList[iMemoryPos].Lost = theValue;
							break;
						case ZoneFaultCondition.MISSING:
							m_ZoneStatusList[iMemoryPos].Missing = theValue;
							break;
						case ZoneFaultCondition.LOW_BATTERY:
							m_ZoneStatusList[iMemoryPos].LowBattery = theValue;
							break;
						case ZoneFaultCondition.SHUNTED:
							m_ZoneStatusList[iMemoryPos].Shunted = theValue;
							break;
						case ZoneFaultCondition.TAMPER:
							m_ZoneStatusList[iMemoryPos].Tamper = theValue;
							break;
                        case ZoneFaultCondition.TROUBLE:
                            m_ZoneStatusList[iMemoryPos].Trouble = theValue;
							break;
						default:
							break;
					}
				}
			}
		}

        /// <summary>
        /// Returns true without reading when the list is empty. With a direct connection,
        /// GetZoneStatus is called and this method returns true. Otherwise each condition is read
        /// in turn, and the first failed read returns false; the LOW_BATTERY read is the one
        /// exception.
        /// </summary>
        protected bool ReadZoneStatuses()
		{
			Trace.WriteLine(string.Format("ReadZoneStatuses"));
            if (m_ZoneStatusList.Count > 0)
            {
                if (IsDirectConnect)
                {
                    GetZoneStatus();
                }
                else
                {
					// FAULTED is read from RAM with sequence offset 8; every later condition is
					// read from EEPROM with offset 18. The addresses and broadcast numbers are
					// fixed for each condition.
					int nCurrentBitAddress = 4504;
					if (! ReadZoneStatus(nCurrentBitAddress, CONST_RAM, 0x01,
						8, 0x00, 2, ZoneFaultCondition.FAULTED))
					{
						return false;
					}

					nCurrentBitAddress = 16384;
					if (! ReadZoneStatus(nCurrentBitAddress, CONST_EEPROM, 0x01,
						18, 0x00, 3, ZoneFaultCondition.SHUNTED))
					{
						return false;
					}

					nCurrentBitAddress = 16392;
					// For panel type "125" above major revision 14, ALARM_MEMORY_SHUNTED and
					// ALARM_MEMORY_FAULT swap broadcast numbers. Revision 15 uses 7 for shunted
					// and 6 for fault; revision 14 uses 6 and 7.
					int majorRev = ParseMajorRev();
					if ((majorRev > 14) && (m_NXPanelInfo.PanelType.ID == "125"))
					{
						if (! ReadZoneStatus(nCurrentBitAddress, CONST_EEPROM, 0x01,
							18, 0x00, 7, ZoneFaultCondition.ALARM_MEMORY_SHUNTED))
						{
							return false;
						}
					}
					else
					{
						if (! ReadZoneStatus(nCurrentBitAddress, CONST_EEPROM, 0x01,
							18, 0x00, 6, ZoneFaultCondition.ALARM_MEMORY_SHUNTED))
						{
							return false;
						}
					}

					nCurrentBitAddress = 16400;
					if (majorRev > 14 && (m_NXPanelInfo.PanelType.ID == "125"))
					{
						if (! ReadZoneStatus(nCurrentBitAddress, CONST_EEPROM, 0x01,
							18, 0x00, 6, ZoneFaultCondition.ALARM_MEMORY_FAULT))
						{
							return false;
						}
					}
					else 
					{
						if (! ReadZoneStatus(nCurrentBitAddress, CONST_EEPROM, 0x01,
							18, 0x00, 7, ZoneFaultCondition.ALARM_MEMORY_FAULT))
						{
							return false;
						}
					}

					nCurrentBitAddress = 16408;
					if (! ReadZoneStatus(nCurrentBitAddress, CONST_EEPROM, 0x01,
						18, 0x00, 4, ZoneFaultCondition.INHIBITED))
					{
						return false;
					}

					nCurrentBitAddress = 16416;
					if (! ReadZoneStatus(nCurrentBitAddress, CONST_EEPROM, 0x01,
						18, 0x00, 10, ZoneFaultCondition.TROUBLE))
					{
						return false;
					}

					nCurrentBitAddress = 16424;
					// This result is not checked, so a failed LOW_BATTERY read does not stop the
					// remaining conditions.
					ReadZoneStatus(nCurrentBitAddress, CONST_EEPROM, 0x01,
						18, 0x00, 8, ZoneFaultCondition.LOW_BATTERY);

					nCurrentBitAddress = 16432;
					if (! ReadZoneStatus(nCurrentBitAddress, CONST_EEPROM, 0x01,
						18, 0x00, 9, ZoneFaultCondition.LOST))
					{
						return false;
					}

					// MISSING uses the same broadcast number as LOST, with its own address.
					nCurrentBitAddress = 16504;
					if (! ReadZoneStatus(nCurrentBitAddress, CONST_EEPROM, 0x01,
						18, 0x00, 9, ZoneFaultCondition.MISSING))
					{
						return false;
					}

					nCurrentBitAddress = 16464;
					if (! ReadZoneStatus(nCurrentBitAddress, CONST_EEPROM, 0x01,
						18, 0x00, 5, ZoneFaultCondition.TAMPER))
					{
						return false;
					}
				}
			}
			return true;
		}

		/// <summary>
		/// Reads one zone condition. Enhanced panels read zones / 8 bytes (48 zones gives 6)
		/// through ReadStatusMemory, using the sequence arguments. Other panels read 8 bytes
		/// through ReadGlobalStatusMemory, using the partition and broadcast number. The block
		/// length is bytes * 8 bits.
		/// </summary>
		protected bool ReadZoneStatus(int nCurrentBitAddress, string memoryType, byte sequenceByteCount,
			byte sequenceOffset, byte partition, byte broadcastNum, ZoneFaultCondition zoneCond)
		{
            int maxSequenceCount = 0;
            bool retVal = false;

			if (m_NXPanelInfo.EnhancedPanel)
			{
				//number of bytes = zones / 8
				maxSequenceCount = m_ZoneStatusList.Count / 8;
			}
			else
			{
                maxSequenceCount = 8;
			}
            // let's thinly build a MBA and call TransferMemory() directly
            CMemoryAddress address = new CMemoryAddress(NXPanelInfo.BitAddressing, nCurrentBitAddress);
            CMemoryBlockAction cmba = new CMemoryBlockAction(
                                            address,
                                            maxSequenceCount * 8,
                                            memoryType,
                                            MemoryAction.MA_READ);
			if (m_NXPanelInfo.EnhancedPanel)
			{
				retVal = ReadStatusMemory(cmba, sequenceByteCount, sequenceOffset);
			}
			else
			{
				retVal = ReadGlobalStatusMemory(cmba, partition, broadcastNum);
			}
			// On success the bytes are decoded into the zone list. On failure only the block's
			// result is stored, and false is returned without decoding.
			if (retVal == true)
			{
				ReadZoneByteStatuses(maxSequenceCount, cmba, zoneCond);
				m_ZoneStatusList.ActionResult = cmba.ActionResult;
			}
			else
			{
				// error reading memory.
				m_ZoneStatusList.ActionResult = cmba.ActionResult;
				return false;
			}
			
			// Termination is checked after decoding, so the data just read is kept but the
			// caller's sequence stops.
			if (IsJobTerminated)
			{
				m_ZoneStatusList.ActionResult = (int)JobTerminationCode;
				return false;
			}

			// Progress is reported with the block's byte size as both values.
			UpdateJobProgress(cmba.ByteSize, cmba.ByteSize);

			return true;
		}

		protected int ResolvePartitionStatusList()
        {
			// A cached list is reused only when its ActionResult is 0. Otherwise a new list is
			// allocated and every partition is read again, so a failed read is retried on the next
			// call.
			if ((m_PartitionStatusList != null) && (m_PartitionStatusList.ActionResult == 0x00))
            {
                return m_PartitionStatusList.Count;
            }
			else
			{
				int maxPartitionCount = m_NXPanelInfo.MaxPartitionCount;
                m_PartitionStatusList = new NX_PartitionStatusList(maxPartitionCount);
				// go on to read the partition information
				ReadPartitionStatuses();
			}
			return m_PartitionStatusList.Count;
		}

        protected void ReadPartitionStatuses()
        {
			Trace.WriteLine(string.Format("ReadPartitionStatuses"));
			if (m_PartitionStatusList.Count > 0)
			{
				// loop and read the partition statuses
				for (byte i = 0; i < m_PartitionStatusList.Count; i++)
				{
					ReadPartitionStatus(i);
				}
			}
		}

		protected void ReadPartitionStatus(int partition)
		{
			// Creating the list here lets this method be called without
			// ResolvePartitionStatusList.
			if (m_PartitionStatusList == null)
			{
				m_PartitionStatusList = new NX_PartitionStatusList(m_NXPanelInfo.MaxPartitionCount);
			}

			// Directly connected: a procedure is requested with the partition byte. The reply is
			// used only if it succeeded and is named "PartitionStatusResponse". Otherwise
			// ActionResult is unchanged and progress is reported as 0.
			if (this.IsDirectConnect == true)
			{
                int maxSequenceCount = 0;
				IProcedureResponse theProcedureResponse = null;
                theProcedureResponse = null;
				IProcedureRequest theProcedureRequest = new CNXDCProc_PartitionStatusRequest();
				theProcedureRequest.Add(Convert.ToByte(partition));
				theProcedureResponse = CallProcedure(theProcedureRequest);
				if ((theProcedureResponse.Succeeded == true) && (theProcedureResponse.Name == "PartitionStatusResponse"))
				{
					m_PartitionStatusList.ActionResult = 0x00;
					IByteArray thisByteArray = (IByteArray)theProcedureResponse[0];
					// The first byte is dropped, so that partitionData[0] in SetPartitionStatus is
					// the first status byte.
					thisByteArray.RemoveAt(0);  // remove the partition from teh byte array
					SetPartitionStatus(thisByteArray, partition);
                    maxSequenceCount = thisByteArray.Count;
				}
                UpdateJobProgress(maxSequenceCount, maxSequenceCount);
			}
			else
			{
                // Not directly connected: 10 bytes (80 bits) are requested through the global
                // status read, with the address set to zero.
                int maxSequenceCount = 10;
				int nCurrentBitAddress = 0;
                // let's thinly build a MBA and call TransferMemory() directly
                CMemoryAddress address = new CMemoryAddress(NXPanelInfo.BitAddressing, nCurrentBitAddress);
                CMemoryBlockAction cmba = new CMemoryBlockAction(
                                                address,
                                                maxSequenceCount * 8,
                                                CONST_EEPROM,
                                                MemoryAction.MA_READ);

				// The broadcast number is 14, or 13 for panel type "103" at major revision 3 or
				// later.
				byte broadcastNum = 14;
				if ((ParseMajorRev() >= 3) && (m_NXPanelInfo.PanelType.ID == "103"))
				{
					broadcastNum = 13;
				}
				// Here termination is checked before the read, unlike the zone reads, which check
				// after.
				if (IsJobTerminated)
				{
					m_PartitionStatusList.ActionResult = (int)JobTerminationCode;
					return;
				}
				if (ReadGlobalStatusMemory(cmba, (byte)partition, broadcastNum) == true)
				{
					m_PartitionStatusList.ActionResult = 0x00;
					// Use the bytes in reverse order.
					cmba.Reverse();
					if (cmba.Count > 7)
					{
						cmba.RemoveRange(0, cmba.Count - 7);
					}
					SetPartitionStatus(cmba, partition);
					UpdateJobProgress(cmba.ByteSize, cmba.ByteSize);
				}
				else
				{
					m_PartitionStatusList.ActionResult = cmba.ActionResult;
				}
			}
		}
		
		/// <summary>
		/// Sets the status flags of a partition from its status bytes
		/// </summary>
		/// <param name="partitionData">the partition status bytes</param>
		/// <param name="partition">the partition index</param>
        protected void SetPartitionStatus(IByteArray partitionData, int partition)
        {
			// Each flag group needs enough bytes. Fields tied to missing bytes keep their earlier
			// values, byte 4 is never used, and Ready and ForceReady need at least 6 bytes.
			if ((partitionData == null) || (partitionData.Count < 1))
			{
				return;
			}

			m_PartitionStatusList[partition].FireTrouble = GetBoolFromStatusByte(1, partitionData[0]);
			m_PartitionStatusList[partition].Fire = GetBoolFromStatusByte(2, partitionData[0]);
			m_PartitionStatusList[partition].KeypadSounder = GetBoolFromStatusByte(3, partitionData[0]);
			m_PartitionStatusList[partition].Armed = GetBoolFromStatusByte(6, partitionData[0]);
			m_PartitionStatusList[partition].Instant = GetBoolFromStatusByte(7, partitionData[0]);
			if (partitionData.Count < 2)
			{
				return;
			}
			m_PartitionStatusList[partition].YelpSiren = GetBoolFromStatusByte(1, partitionData[1]);
			m_PartitionStatusList[partition].SteadySiren = GetBoolFromStatusByte(2, partitionData[1]);
			if (partitionData.Count < 3)
			{
				return;
			}
			m_PartitionStatusList[partition].EntryGuard = GetBoolFromStatusByte(2, partitionData[2]);
			m_PartitionStatusList[partition].Chime = GetBoolFromStatusByte(3, partitionData[2]);
			if (partitionData.Count < 4)
			{
				return;
			}
			m_PartitionStatusList[partition].Night = GetBoolFromStatusByte(7, partitionData[3]);
			if (partitionData.Count < 6)
			{
				return;
			}
			m_PartitionStatusList[partition].Ready = GetBoolFromStatusByte(2, partitionData[5]);
			m_PartitionStatusList[partition].ForceReady = GetBoolFromStatusByte(3, partitionData[5]);
			return;
		}
    }
}
