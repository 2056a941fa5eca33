/*
 * Reads panel status in two ways: through extended-protocol commands, and by reading EEPROM blocks
 * that are decoded into ZoneStatusList and PartitionStatusList. Each extended command is sent as a
 * CITIProc_NXExtendedProtocol request holding a command byte and a data array. The reply is
 * checked in a fixed order: null, missing name, nonzero result, then the expected name, a panel
 * goodbye or an unknown name; most failures set JobTerminationCode and mark the connection
 * terminated. The Transfer methods fill properties lazily and read zones before partitions,
 * because partition flags are derived from the decoded zone list.
 */
using System;

using CommonTools.Collections;
using BridaFen.Enterprise.Downloader.Jobs.Processor;
using BridaFen.Enterprise.Downloader.Procedures;
using BridaFen.Enterprise.Downloader.Panels;
using BridaFen.Enterprise.Downloader.Jobs;
using BridaFen.Enterprise.Downloader.DeviceData;
using BridaFen.Enterprise.Downloader.Panels.Session;
using BridaFen.Enterprise.Downloader.MemoryTools;
using BridaFen.Enterprise.Downloader.Panels.ElvaZa;
using BridaFen.Enterprise.Downloader.Communications;
using DeviceMap;

namespace BridaFen.Enterprise.Downloader.Jobs.TaltaTec
{
    public partial class CTaltaTec : CJobProcessor
    {
        /// <summary>
        /// Sends the system-status read with an empty data array and returns a COMMRESULT as an
        /// int. On the expected reply it passes the status bytes to SetSystemStatuses. The two
        /// FAILED returns leave JobTerminationCode and the connection untouched, unlike every other
        /// failure path here.
        /// </summary>
        protected int ReadNXExtendedSystemStatus()
        {
            UpdateJobProgress(17, 0);
            IByteArray mydata = new CByteArray();
            mydata.Clear(); // nothing else needed

            IProcedureResponse myResponse;
            // Uses the read variant because the reply carries data, so this method needs the raw
            // response object rather than an int code.
            myResponse = this.SendNXExtendedCommandForRead(NXEXTENDEDCMD_SYSTEMSTATUSREAD, mydata);
            if (myResponse == null)
            {
                CommonObjects.LogManager.Write(CommonObjects.LogLevel.Error, String.Format("CTaltaTec.ReadNXExtendedSystemStatus(): Failure without a response result "));
                JobTerminationCode = COMMRESULT.INVALIDRESULT;
                this.SetConnectionTerminated();
                return (int)this.JobTerminationCode;
            }
            // The name is checked only after the null check, and before Result, so each failure
            // gets its own termination code.
            if (myResponse.Name == null)
            {
                CommonObjects.LogManager.Write(CommonObjects.LogLevel.Error, String.Format("CTaltaTec.ReadNXExtendedSystemStatus(): Failure without a response name "));
                JobTerminationCode = COMMRESULT.CONNECTION_FAILURE;
                this.SetConnectionTerminated();
                return (int)this.JobTerminationCode;
            }

            if (myResponse.Result != 0)
            {
                CommonObjects.LogManager.Write(CommonObjects.LogLevel.Error, String.Format("CTaltaTec.ReadNXExtendedSystemStatus(): Failure with response result: {0} ", ((COMMRESULT)(byte)myResponse.Result)));
                // The response result is narrowed to a byte before it becomes the COMMRESULT
                // stored as the job's termination code.
                JobTerminationCode = (COMMRESULT)(byte)myResponse.Result;
                this.SetConnectionTerminated();
                return (int)this.JobTerminationCode;
            }

            if (myResponse.Name == "NX_EXTENDED_PROTOCOL_RESPONSE")
            {  //good response
                // Element 0 of a good reply is the reply command byte and element 1 is the status
                // byte array read on the next line.
                if (Convert.ToByte(myResponse[0]) == NXEXTENDEDCMD_SYSTEMSTATUSREADRESPONSE) // should always be true
                {
                    IByteArray statuses = (IByteArray)myResponse[1];

                    if (this.SetSystemStatuses(statuses))
                    {
                        return (int)(COMMRESULT.SUCCESS);
                    }
                    else
                    {
                        return (int)(COMMRESULT.FAILED);
                    }
                }
                else
                {
                    return (int)(COMMRESULT.FAILED);
                }

            }
            else
            { // must be a goodbye
                CommonObjects.LogManager.Write(CommonObjects.LogLevel.Error, String.Format("CTaltaTec.ReadNXExtendedSystemStatus(): Failure with wrong response name: {0}", myResponse.Name));
                if (myResponse.Name == "GOODBYE_FROM_PANEL")
                {
                    // For a goodbye, element 0 holds the panel's goodbye code, which
                    // ErrorForGoodByeCode turns into the job's termination code.
                    int code = (int)myResponse[0];
                    JobTerminationCode = (COMMRESULT)(byte)this.ErrorForGoodByeCode(code);
                    this.SetConnectionTerminated();
                    return (int)this.JobTerminationCode;
                }
                else
                {
                    JobTerminationCode = COMMRESULT.PROTOCOL_ERROR;
                    this.SetConnectionTerminated();
                    return (int)this.JobTerminationCode;
                }
            }
        }


        /// <summary>
        /// Sends an extended command that expects only an acknowledgment and returns an int. ACK
        /// gives SUCCESS. HUNH gives the reply's first byte times 1000, so a byte of 4 returns
        /// 4000; that path neither sets JobTerminationCode nor terminates the connection. All other
        /// outcomes terminate the connection and return the termination code.
        /// </summary>
        protected int SendNXExtendedCommand(byte NXExtendedCmd, IByteArray NXExtendedData)
        {
            IProcedureRequest request;
            request = new CITIProc_NXExtendedProtocol();
            request.Add(NXExtendedCmd);
            request.Add(NXExtendedData);

            IProcedureResponse myResponse;
            myResponse = this.PanelCommManager.CallProcedure(request);
            if (myResponse == null)
            {
                CommonObjects.LogManager.Write(CommonObjects.LogLevel.Error, String.Format("CTaltaTec.SendNXExtendedCommand(): Failure without a response result "));
                JobTerminationCode = COMMRESULT.INVALIDRESULT;
                this.SetConnectionTerminated();
                return (int)this.JobTerminationCode;
            }
            if (myResponse.Name == null)
            {
                CommonObjects.LogManager.Write(CommonObjects.LogLevel.Error, String.Format("CTaltaTec.SendNXExtendedCommand(): Failure without a response name "));
                JobTerminationCode = COMMRESULT.CONNECTION_FAILURE;
                this.SetConnectionTerminated();
                return (int)this.JobTerminationCode;
            }

            if (myResponse.Result != 0)
            {
                CommonObjects.LogManager.Write(CommonObjects.LogLevel.Error, String.Format("CTaltaTec.SendNXExtendedCommand(): Failure with response result: {0} ", ((COMMRESULT)(byte)myResponse.Result)));
                JobTerminationCode = (COMMRESULT)(byte)myResponse.Result;
                this.SetConnectionTerminated();
                return (int)this.JobTerminationCode;
            }

            if (myResponse.Name == "ACK")
            {  //good response
                return (int)(COMMRESULT.SUCCESS);
            }
            else if (myResponse.Name == "HUNH")
            {  //hunh response  -- this should be able to be retried
                return (Convert.ToByte(myResponse[0]) * 1000);
            }
            else
            { // must be a goodbye
                // "X4" pads the command byte to four hex digits, so 0x2A is logged as "002A".
                CommonObjects.LogManager.Write(CommonObjects.LogLevel.Error, String.Format("CTaltaTec.SendNXExtendedCommand(): Failure with wrong response name: {0} NX Extended CMD = {1} ", myResponse.Name, NXExtendedCmd.ToString("X4")));
                if (myResponse.Name == "GOODBYE_FROM_PANEL")
                {
                    int code = (int)myResponse[0];
                    JobTerminationCode = (COMMRESULT)(byte)this.ErrorForGoodByeCode(code);
                    this.SetConnectionTerminated();
                    return (int)this.JobTerminationCode;
                }
                else
                {
                    JobTerminationCode = COMMRESULT.PROTOCOL_ERROR;
                    this.SetConnectionTerminated();
                    return (int)this.JobTerminationCode;
                }
            }

        }

        /// <summary>
        /// Builds the same request as SendNXExtendedCommand but returns the response unchecked,
        /// which may be null. The caller must validate it and handle termination itself, as
        /// ReadNXExtendedSystemStatus does.
        /// </summary>
        protected IProcedureResponse SendNXExtendedCommandForRead(byte NXExtendedCmd, IByteArray NXExtendedData)
        {
            IProcedureRequest request;
            request = new CITIProc_NXExtendedProtocol();
            request.Add(NXExtendedCmd);
            request.Add(NXExtendedData);

            IProcedureResponse myResponse;
            myResponse = this.PanelCommManager.CallProcedure(request);
            return myResponse;
        }

        protected bool GetBoolFromStatusByte(byte bit, byte currentByte)
        {
            // The mask is 2 raised to the bit number. Bit 5 gives 32, so a byte of 0x24 returns
            // true for bits 2 and 5 and false for the others.
            if ((currentByte & (int)Math.Pow(2, bit)) == 0)
                return false;
            else
                return true;
        }

        /// <summary>
        /// Returns the number inside the first parentheses of a property name, or -1 if there is no
        /// '(' or no digit follows it. For example, "SimonXT.C_ZoneStatus(12).ZoneTamper" returns
        /// 12.
        /// </summary>
        private int GetIndex(string propName)
        {
            int startPos = propName.IndexOf('(');
            if (startPos >= 0)
            {
                string numIndex = "";

                //startPos should point to the '(',
                startPos++;  //so move past that
                // The loop stops one short of the string's end, so the final character is never
                // examined. Digits collect until a ')' or any other non-digit appears.
                for (int x = startPos; x < propName.Length - 1; x++)
                {
                    if (propName[x] == ')' || !Char.IsDigit(propName[x]))  //collect until a ')' or anything not a digit is found
                        break;

                    numIndex = numIndex + (propName[x].ToString());
                }
                if (numIndex.Length > 0)
                    return Convert.ToInt32(numIndex);
            }
            return -1;
        }

        /// <summary>
        /// Fills a partition property from PartitionStatusList and returns true only if its
        /// ActionResult ends up SUCCESS. Each list is read from the panel only while its
        /// ActionResult is still NONE.
        /// </summary>
        protected bool TransferSimonXTPartitionStatus(IProcedureDeviceProperty prop)
        {
            // Zones are read first because ReadSimonXTPartitionStatus derives Ready, Alarm,
            // FireTrouble and AudibleAlarm from ZoneStatusList.
            if (ZoneStatusList.ActionResult == ACTIONRESULT.NONE)
                this.ReadSimonXTZoneStatus();

            int index = GetIndex(prop.Name);
            // A name without a number maps to partition 0, the only entry
            // ReadSimonXTPartitionStatus fills.
            if (index < 0)
                index = 0;

            if (PartitionStatusList.ActionResult == ACTIONRESULT.NONE)
                this.ReadSimonXTPartitionStatus();

            if (prop.Name.EndsWith(".PartArmed"))
            {
                prop.Value = PartitionStatusList[index].Armed;
                prop.ActionResult = PartitionStatusList[index].ActionResult;
            }
            else if (prop.Name.EndsWith(".PartReady"))
            {
                prop.Value = PartitionStatusList[index].Ready;
                prop.ActionResult = PartitionStatusList[index].ActionResult;
            }
            else if (prop.Name.EndsWith(".PartFireTrouble"))
            {
                prop.Value = PartitionStatusList[index].FireTrouble;
                prop.ActionResult = PartitionStatusList[index].ActionResult;
            }
            else if (prop.Name.EndsWith(".PartAlarm"))
            {
                prop.Value = PartitionStatusList[index].Alarm;
                prop.ActionResult = PartitionStatusList[index].ActionResult;
            }
            else if (prop.Name.EndsWith(".PartAlarmMemory"))
            {
                // PartAlarmMemory is answered from AudibleAlarm, which the partition read sets
                // when any zone has PastAlarm.
                prop.Value = PartitionStatusList[index].AudibleAlarm;
                prop.ActionResult = PartitionStatusList[index].ActionResult;
            }
            else if (prop.Name.EndsWith(".PartEntryGuard"))
            {
                prop.Value = PartitionStatusList[index].EntryGuard;
                prop.ActionResult = PartitionStatusList[index].ActionResult;
            }

            // If no suffix matched, prop.ActionResult keeps whatever value it came in with, and
            // that value decides the return.
            if (prop.ActionResult == ACTIONRESULT.SUCCESS)
                return true;
            else
                return false;

        }

        /// <summary>
        /// Fills a zone property from ZoneStatusList, using the number in the property name as the
        /// list index. It reads zone status from the panel first if the list still has ActionResult
        /// NONE.
        /// </summary>
        protected bool TransferSimonXTZoneStatus(IProcedureDeviceProperty prop)
        {
            if (ZoneStatusList.ActionResult == ACTIONRESULT.NONE)
                this.ReadSimonXTZoneStatus();

            int index = GetIndex(prop.Name);

            if (prop.Name.EndsWith(".ZoneNotRestored"))
            {
                prop.Value = ZoneStatusList[index].NotRestored;
                prop.ActionResult = ZoneStatusList[index].ActionResult;
            }
            else if (prop.Name.EndsWith(".ZoneBypassed"))
            {
                prop.Value = ZoneStatusList[index].Bypassed;
                prop.ActionResult = ZoneStatusList[index].ActionResult;
            }
            else if (prop.Name.EndsWith(".ZoneTamper"))
            {
                prop.Value = ZoneStatusList[index].Tamper;
                prop.ActionResult = ZoneStatusList[index].ActionResult;
            }
            else if (prop.Name.EndsWith(".ZoneLowBattery"))
            {
                prop.Value = ZoneStatusList[index].LowBattery;
                prop.ActionResult = ZoneStatusList[index].ActionResult;
            }
            else if (prop.Name.EndsWith(".ZoneLost"))
            {
                prop.Value = ZoneStatusList[index].Lost;
                prop.ActionResult = ZoneStatusList[index].ActionResult;
            }
            else if (prop.Name.EndsWith(".ZoneFaultedAlarm"))
            {
                // ZoneFaultedAlarm is answered from InAlarm, which comes from bit 5 of the zone's
                // status byte.
                prop.Value = ZoneStatusList[index].InAlarm;
                prop.ActionResult = ZoneStatusList[index].ActionResult;
            }


            if (prop.ActionResult == ACTIONRESULT.SUCCESS)
                return true;
            else
                return false;
        }


        /// <summary>
        /// Reads two EEPROM areas: a per-zone status table of one byte per zone, and a zone table
        /// of three bytes per zone. It then decodes them into ZoneStatusList. The transfer can stop
        /// early when the job is terminated or aborted.
        /// </summary>
        protected void ReadSimonXTZoneStatus()
        {

            DeviceMap.DeviceMapProperty prop;
            // The device-map entry for zone 0's low-battery flag is looked up by panel type and
            // revision. Only its byte address is used, as the start of the per-zone status table.
            prop = m_DeviceMapLoader.DeviceMapDefinitions[this.PanelSession.Results.PanelID.Type.ID].ExternalProperties.FindByVersion("SimonXT.C_ZoneStatus(0).ZoneLowBattery", this.BRIVIRENPanelInfo.PanelType.Revision);
            IMemoryAddress mAddr = new CMemoryAddress(0x0E);
            mAddr.ByteAddress = prop.MemoryMaps.GetByIndex(0).ByteAddress;

            BridaFen.Enterprise.Downloader.MemoryTools.IMemoryBlockAction myBlock;

            // 320 bytes, one status byte per zone; the decode loop indexes this block by zone
            // number.
            myBlock = new BridaFen.Enterprise.Downloader.MemoryTools.CMemoryBlockAction(mAddr, 320,
                "EEPROM", MemoryAction.MEMORY_READ);

            IMemoryBlockActions myBlocks = new CMemoryBlockActions();
            myBlocks.Add(myBlock);

            // The second block is built from the same address object after its BitAddress has been
            // changed.
            mAddr.BitAddress = 19792;
            // Three bytes per zone give 960 bytes; the fire-zone test reads the first of each
            // zone's three bytes.
            IMemoryBlockAction myZoneBlock = new BridaFen.Enterprise.Downloader.MemoryTools.CMemoryBlockAction(mAddr, 320 * 3,
                "EEPROM", MemoryAction.MEMORY_READ);

            myBlocks.Add(myZoneBlock);
            BridaFen.Enterprise.Downloader.MemoryTools.CMemoryBlockActionOptimizer optimizer;

            optimizer = new BridaFen.Enterprise.Downloader.MemoryTools.CMemoryBlockActionOptimizer();
            // The optimizer turns the two requested blocks into transfers within
            // MaxMemoryTransfer. Those optimized blocks, not myBlock and myZoneBlock, are what get
            // sent to the panel.
            optimizer.Optimize(myBlocks, this.MaxMemoryTransfer);
            foreach (IMemoryBlockAction aBlock in optimizer.OptimizedBlocks)
            {
                if (this.IsJobTerminated)
                {
                    break;
                }

                if (this.m_AbortJob) //do not change to IsJobAborting since we want to abort while pausing
                {
                    break;
                }
                this.TransferMemory(aBlock, optimizer.OptimizedBlocks);
            }


            // The decode below reads from myBlock and myZoneBlock after the optimized blocks have
            // been transferred and UpdateMemoryFromPanel has run.
            this.UpdateMemoryFromPanel(optimizer.OptimizedBlocks);
            CMemoryBlockActionOptimizer.TraceBlocks(optimizer.OptimizedBlocks, "ReadSimonXTZoneStatus");


            // The list and every zone take the status block's result; the result of the zone-table
            // block is not used.
            this.ZoneStatusList.ActionResult = myBlock.ActionResult;
            for (int i = 0; i < this.ZoneStatusList.Count; i++)
            {
                this.ZoneStatusList[i].ActionResult = myBlock.ActionResult;
                // Status byte bits: 0 LowBattery, 1 PastAlarm, 2 Bypassed, 3 Lost, 4 NotRestored,
                // 5 InAlarm, 6 Tamper; bit 7 is not decoded.
                this.ZoneStatusList[i].Bypassed = GetBoolFromStatusByte(2, myBlock[i]);
                this.ZoneStatusList[i].InAlarm = GetBoolFromStatusByte(5, myBlock[i]);
                this.ZoneStatusList[i].Lost = GetBoolFromStatusByte(3, myBlock[i]);
                this.ZoneStatusList[i].LowBattery = GetBoolFromStatusByte(0, myBlock[i]);
                this.ZoneStatusList[i].NotRestored = GetBoolFromStatusByte(4, myBlock[i]);
                this.ZoneStatusList[i].PastAlarm = GetBoolFromStatusByte(1, myBlock[i]);
                this.ZoneStatusList[i].Tamper = GetBoolFromStatusByte(6, myBlock[i]);
                // A zone counts as a fire zone when the low two bits of its first table byte equal
                // 2. For example, 0x06 is a fire zone and 0x03 is not.
                this.ZoneStatusList[i].IsFireZone = (myZoneBlock[(i * 3)] & 0x03) == 0x02;

            } // for
        }  // ReadSimonXTZoneStatus


        /// <summary>
        /// Fills only partition 0, from two 8-byte EEPROM reads plus the already decoded
        /// ZoneStatusList. It expects the zones to have been read before it runs.
        /// </summary>
        protected void ReadSimonXTPartitionStatus()
        {
            byte partMode = 0;
            bool EntryGuard = false;

            IMemoryAddress mAddr = new CMemoryAddress(0x0E);
            mAddr.ByteAddress = 0xB12;
            IMemoryBlockAction block = new CMemoryBlockAction(mAddr, 8, "EEPROM", MemoryAction.MEMORY_READ);
            this.ReadMemory(block);
            int readResult = block.ActionResult;
            if (block.ActionResult == ACTIONRESULT.SUCCESS)
            {
                // partMode stays 0 if the read fails, and 0 matches neither switch below, so Armed
                // and EntryGuard are not set.
                partMode = block[0];
            }

            // This fallback bit address is used unless the device map has a PanelInAlarm property
            // for this panel type.
            mAddr.BitAddress = 0x2078; // for XTL
            DeviceMap.DeviceMapProperty memMap = m_DeviceMapLoader.DeviceMapDefinitions[BRIVIRENPanelInfo.PanelType.ID].ExternalProperties[BRIVIRENPanelInfo.PanelType.ID + ".PanelInAlarm"];
            if (memMap != null)
            {
                mAddr.BitAddress = memMap.MemoryMaps.GetByIndex(0).BitAddress;
            }

            block = new CMemoryBlockAction(mAddr, 8, "EEPROM", MemoryAction.MEMORY_READ);
            this.ReadMemory(block);
            // readResult moves to the second read's result only while the first read succeeded, so
            // the first failure is kept.
            if (readResult == ACTIONRESULT.SUCCESS) readResult = block.ActionResult;
            if (block.ActionResult == ACTIONRESULT.SUCCESS)
            {
                // This local EntryGuard, bit 6 of the second block's first byte, only clears
                // Ready. The partition's own EntryGuard flag comes from partMode instead.
                EntryGuard = GetBoolFromStatusByte(0x06, block[0]);
            }

            // Ready starts true and is cleared by any zone condition in the loop below; the other
            // flags are only ever set to true here.
            PartitionStatusList[0].Ready = true;

            /* process panel alarm indicator */
            for (int i = 0; i < this.BRIVIRENPanelInfo.ZoneCount; i++)
            {
                // The loop runs up to ZoneCount from the panel info, not the list's Count, and
                // treats each entry as a CITI_ZoneStatusInfo.
                if (((CITI_ZoneStatusInfo)ZoneStatusList[i]).InAlarm) this.PartitionStatusList[0].Alarm = true;

                // Fire trouble means a fire zone that is not in alarm but is still not restored.
                if (ZoneStatusList[i].IsFireZone && !ZoneStatusList[i].InAlarm && ZoneStatusList[i].NotRestored) this.PartitionStatusList[0].FireTrouble = true;

                if (ZoneStatusList[i].PastAlarm) this.PartitionStatusList[0].AudibleAlarm = true;

                // The EntryGuard test sits inside the loop, so with zero zones Ready stays true
                // even when EntryGuard is set.
                if (EntryGuard || ZoneStatusList[i].NotRestored || ZoneStatusList[i].LowBattery || ZoneStatusList[i].Lost) { PartitionStatusList[0].Ready = false; }

            }

            // Modes 2, 3 and 4 mean armed, and mode 2 additionally sets EntryGuard below. For
            // example, partMode 3 sets only Armed, while 2 sets both Armed and EntryGuard.
            switch (partMode)
            {
                case 0x02:
                case 0x03:
                case 0x04:
                    PartitionStatusList[0].Armed = true;
                    break;
            }

            switch (partMode)
            {
                case 0x02:
                    PartitionStatusList[0].EntryGuard = true;
                    break;
            }

            // Takes the first failed result of the two memory reads above, or success.
            this.PartitionStatusList.ActionResult = readResult;
            this.PartitionStatusList[0].ActionResult = readResult;

        }  // ReadSimonXTPartitionStatus

    }
}
