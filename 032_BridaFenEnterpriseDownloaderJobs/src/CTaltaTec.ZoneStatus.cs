/*
 * Serves procedure device properties for arm/disarm status, status date-time, zone bypass commands
 * and per-zone status flags, by reading panel memory or sending extended-protocol commands. The
 * Transfer methods are the entry points: they check the property's action and name suffix, call a
 * reader or command sender, and write Value and ActionResult back onto the property. Zone state
 * lives in the shared ZoneStatusList, where each entry's ActionResult also marks whether it has
 * been read: NONE means not fetched, so lazy reads happen once per zone unless a bypass command
 * forces a fresh read. ReadNXExtendedSingleZoneStatus sends a run-status request and
 * SetZoneStatuses decodes the reply into the list entry, while most failures set
 * JobTerminationCode and mark the connection terminated.
 */
using System;
using BridaFen.Enterprise.Downloader.Panels.Session;
using RemotingJobServer;
using BridaFen.Enterprise.Downloader.Procedures;
using BridaFen.Enterprise.Downloader.DeviceData;
using BridaFen.Enterprise.Downloader.CommunicationPackets;
using BridaFen.Enterprise.Downloader.Security;
using BridaFen.Enterprise.Downloader.Jobs.Processor;
using CommonTools.Collections;
using BridaFen.Enterprise.Downloader.Panels;
using BridaFen.Enterprise.Downloader.Panels.ElvaZa;
using BridaFen.Enterprise.Downloader.MemoryTools;
using System.Diagnostics;

namespace BridaFen.Enterprise.Downloader.Jobs.TaltaTec
{
    public partial class CTaltaTec : CJobProcessor
    {
       
        #region Procedure Data Transfer Processing

        /// <summary>
        /// Serves a GET of a property whose name ends with the arm/disarm status suffix. Any other
        /// property, or a failed read, leaves Value as byte 0 and returns false; an exception
        /// rethrown by ReadArmDisarmStatus propagates past that default.
        /// </summary>
        protected bool TransferArmDisarmStatus( IProcedureDeviceProperty prop )
        {
            bool retval = false;
            if ((prop.Action == PROPERTYACTION.GET) && prop.Name.EndsWith(PROPNAME_ARMDISARMSTATUS))
            {
                // Isolates the ID text inside the last pair of parentheses: for "Status(3)" the
                // ')' is at 8, the cut gives "Status(3", '(' is at 6, and Substring(7, 1) yields
                // "3". Convert.ToByte throws if that text is not a whole number from 0 to 255, so
                // a malformed ID ends the transfer with an exception.
                string propID = prop.ID;
                int iLen = 0;
                iLen = propID.LastIndexOf(")");
                if (iLen > 0)
                {
                    propID = propID.Substring(0, iLen);
                    iLen = propID.LastIndexOf ( "(" ) ; 
                    propID = propID.Substring(iLen + 1, propID.Length - iLen - 1);
                    System.Convert.ToByte(propID);
                }

                // On a failed read the value set by the read is overwritten with byte 0 below, but
                // the ActionResult it stored is kept.
                if (ReadArmDisarmStatus(prop))
                {
                    return true;
                }
            }

            prop.Value = System.Convert.ToByte (0); 
            return retval;
        }

        
        /// <summary>
        /// Reads the property's value from EEPROM using the first memory map in ProcMemory; the
        /// loop returns on its first pass, so later maps are never read. With no maps the value is
        /// byte 0 and the result false. True needs ReadMemory to return 1 and ValueFromMemory to
        /// succeed; the decoded value and action result are stored on the property in both cases,
        /// as long as nothing throws.
        /// </summary>
        protected bool ReadArmDisarmStatus(IProcedureDeviceProperty prop)
        {
            Trace.WriteLine("CTaltaTec::ReadArmDisarmStatus");

            DeviceMap.MemoryMaps memaddr = prop.ProcMemory;
            bool bRetrieve = false;
            foreach (DeviceMap.MemoryMap map in memaddr)
            {
                System.Diagnostics.Trace.WriteLine(string.Format("ReadArmDisarmStatus() : Procedure prop {0} memaddress is {1} \n", prop.Name, map.ByteAddress.ToString("X4")));
                
                try
                {
                    CMemoryBlockAction action = new CMemoryBlockAction(map, map.BitSize, "EEPROM", MemoryAction.READ);
                    bRetrieve = (ReadMemory(action) == 1);
                    object data = null;
                    bRetrieve &= prop.ValueFromMemory(action, ref data);
                    prop.Value = data;
                    prop.ActionResult = action.ActionResult;

                    return bRetrieve;
                }
                catch (Exception)
                {
                    // The failure is traced with the property name and rethrown, so the caller
                    // receives the original exception.
                    System.Diagnostics.Trace.WriteLine("Failed to read arm/disarm memory status: " + prop.Name);
                    throw;
                }
            }
            prop.Value = System.Convert.ToByte(0);
            return bRetrieve;
        }

        /// <summary>
        /// Fills a date-time status property. Panel type ID "50" gets the local time and success
        /// with no panel traffic. Other panels need the extended system status, read only while
        /// SystemStatusInfo.ActionResult is NONE; any other stored result, including a failure,
        /// skips the read on later calls.
        /// </summary>
        protected bool TransferStatusDateTime(IProcedureDeviceProperty prop)
        {
            if (BRIVIRENPanelInfo.PanelType.ID == "50")
            {
                prop.Value = System.DateTime.Now;
                prop.ActionResult = ACTIONRESULT.SUCCESS;
                return true;
            }

            if (SystemStatusInfo.ActionResult == ACTIONRESULT.NONE)
            {
                SystemStatusInfo.ActionResult = ReadNXExtendedSystemStatus();
            }

            // The value is the local clock, not a time read from the panel, and it is set before
            // the status check, so even a failed call leaves a time in Value.
            System.DateTime dt = System.DateTime.Now;
            prop.Value = dt;

            // Update the job monitor.
            UpdateJobProgress(1, 0);


            // A failed system status read is reported through the property's ActionResult.
            if (SystemStatusInfo.ActionResult != ACTIONRESULT.SUCCESS)
            {
                prop.ActionResult = SystemStatusInfo.ActionResult;
                return false;
            }

            // only get property will get a value
            if (prop.Action == PROPERTYACTION.GET)
            {
               // Only the date-time suffix succeeds; other GET names and every non-GET action
               // return false without setting ActionResult.
               if (prop.Name.EndsWith(PROPNAME_STAT_DATETIME))
                {
                    prop.ActionResult = ACTIONRESULT.SUCCESS;
                    return true;
                }
                else
                {
                    return false;
                }
            }


            return false;


        }

        /// <summary>
        /// Builds a procedure property for reading arm/disarm status from the device map of the
        /// current panel type. Keys take the form type ID, a dot, then a property ID: the
        /// main-status ID is tried first, then the ID formatted with the partition number. Returns
        /// null when no loader is set or neither key yields a property.
        /// </summary>
        protected IProcedureDeviceProperty GetReadArmDisarmStatusProp  (byte partition)
        {
            DeviceMap.DeviceMap devicemap = null;
            DeviceMap.DeviceMapProperty prop = null;
            if (null != this.m_DeviceMapLoader)
            {
                devicemap = this.m_DeviceMapLoader.DeviceMapDefinitions[this.PanelSession.Results.PanelID.Type.ID];
                string key = this.PanelSession.Results.PanelID.Type.ID + "." + PROPID_MAIN_ARMDISARMSTATUS;
                if (null == (prop = devicemap.ExternalProperties[key]))
                {
                    key = this.PanelSession.Results.PanelID.Type.ID + "." + string.Format(PROPID_PART_ARMDISARMSTATUS, partition);
                    prop = devicemap.ExternalProperties[key];

                }

                if (null != prop)
                {
                    return new CProcedureDeviceProperty(prop);
                }
            }

            return null;

        }
        /// <summary>
        /// Handles a SET of a zone bypass command property. A DBNull value means USE_ZONE_STATUS,
        /// which SetNXExtendedZoneBypassCommand treats as success without sending anything. The
        /// zone comes from the index in the property name, and Convert.ToByte throws for an index
        /// outside 0 to 255. Exceptions from the command are traced and rethrown.
        /// </summary>
        protected bool TransferNXExtendedZoneBypassCommand(IProcedureDeviceProperty prop)
        {
            if ((prop.Action == PROPERTYACTION.SET) && prop.Name.EndsWith(PROPNAME_ZONEBYPASSCMD))
            {
                // set default action to use the zone status
                byte bypassCommand = (byte)ZONE_BYPASS_COMMANDS.USE_ZONE_STATUS;
                // check to see if value is present
                if (prop.Value is System.DBNull == false)
                {
                    // yes , take the requested action
                    bypassCommand = System.Convert.ToByte(prop.Value);
                }
                
                // get zone index
                byte zone = System.Convert.ToByte(GetIndex(prop.Name));
                
                // send bypass command for a zone 
                try
                {
                    UpdateJobProgress(1, 0);
                    if (SetNXExtendedZoneBypassCommand(prop, bypassCommand, zone))
                    {
                        return true;
                    }
                }
                catch (Exception)
                {
                    System.Diagnostics.Trace.WriteLine("Failed to Bypass Zone: " + prop.Name);
                    throw;
                }
            }
           
            // Reached for non-SET actions, other names or a failed command; any ActionResult the
            // command stored is left in place.
            prop.Value = System.Convert.ToByte(0);
            
            return false;
        }

        /// <summary>
        /// Sends a bypass command and confirms it by re-reading that one zone. USE_ZONE_STATUS
        /// sends nothing and succeeds at once. Otherwise a send result of 0 triggers a fresh
        /// single-zone read, and success needs the read bypass status to equal the command byte, so
        /// each ZONE_BYPASS_STATUS value must match the corresponding ZONE_BYPASS_COMMANDS value.
        /// Any other outcome leaves Value as byte 0 and returns false.
        /// </summary>
        protected bool SetNXExtendedZoneBypassCommand(IProcedureDeviceProperty prop, byte bypassCommand, byte zone)
        {
            int actionresult = 1;

            // Overwritten by GetSingleZoneStatus before it is compared; when that read fails the
            // method returns first.
            byte bypassStatus = 2;

            // send bypass command
            if (bypassCommand != (byte)ZONE_BYPASS_COMMANDS.USE_ZONE_STATUS)
            {
                actionresult = SendNXExtendedZoneBypassCommandWithNoPin(bypassCommand, zone);
            }
            else
            {
                prop.Value = bypassCommand;
                prop.ActionResult = ACTIONRESULT.SUCCESS;
                return true;
            }
            // if success then read back the zone status
            prop.ActionResult = actionresult;
            if (actionresult == 0)
            {
                prop.Value = bypassCommand;

                // read the zone status
                if (!GetSingleZoneStatus(ref bypassStatus, zone))
                {
                    prop.Value = System.Convert.ToByte(0);
                    // The zone's own read result replaces the send result as the reported failure.
                    prop.ActionResult = ZoneStatusList[zone].ActionResult;
                    System.Diagnostics.Trace.WriteLine(string.Format("SetNXExtendedZoneBypassCommand() GetZoneStatus() Failed {0}\n", ZoneStatusList.ActionResult.ToString()));
                    return false;
                }

                System.Diagnostics.Trace.WriteLine(string.Format("SetNXExtendedZoneBypassCommand() Checking Zone: Command {0} Actual Zone {1} Actual Zone Status {2}\n", bypassCommand.ToString(), zone.ToString(), bypassStatus.ToString()));
                // if bypass command = bypassstatus success = TRUE
                if (bypassStatus == bypassCommand)
                {
                    prop.Value = bypassCommand;
                    prop.ActionResult = ACTIONRESULT.SUCCESS;
                    System.Diagnostics.Trace.WriteLine(string.Format("SetNXExtendedZoneBypassCommand() Succeeded: ProcedureProp {0} Command {1}\n", prop.Name, bypassCommand.ToString()));
                    return true;
                }
                else
                {
                    System.Diagnostics.Trace.WriteLine(string.Format("SetNXExtendedZoneBypassCommand Status Read Mismatch of Command() : ProcedureProp {0} Command {1} Status {2} \n", prop.Name, bypassCommand.ToString(), bypassStatus.ToString()));
                }
            }

            // if fail then success = false
            System.Diagnostics.Trace.WriteLine(string.Format("SetNXExtendedZoneBypassCommand FAILED() : ProcedureProp {0} Command {1}\n", prop.Name, bypassCommand.ToString()));
            prop.Value = System.Convert.ToByte(0);
            
            return false;
        }

        /// <summary>
        /// Looks up a zone's bypass state from the whole-list cache: a call while the list's
        /// ActionResult is NONE reads every zone, and later calls reuse the stored flags. A failed
        /// list read returns false and leaves bypassStatus unchanged.
        /// </summary>
        protected bool GetZoneStatus(ref byte bypassStatus, byte zone)
        {
            if (ZoneStatusList.ActionResult == ACTIONRESULT.NONE)
            {
                ZoneStatusList.ActionResult = ReadNXExtendedZoneStatus();
            }

            if (ZoneStatusList.ActionResult != ACTIONRESULT.SUCCESS)
            {
                System.Diagnostics.Trace.WriteLine(string.Format("GetZoneStatus FAILED() : result{0} \n", ZoneStatusList.ActionResult.ToString()));
                return false;
            }

            if (ZoneStatusList[zone].Bypassed == true)
            {
                bypassStatus = (byte)ZONE_BYPASS_STATUS.BYPASSED;
            }
            else
            {
                bypassStatus = (byte)ZONE_BYPASS_STATUS.UNBYPASSED;
            }
            return true;
        }

        /// <summary>
        /// Re-reads the zone from the panel on every call, unlike GetZoneStatus, so a bypass just
        /// sent is reflected in the flags.
        /// </summary>
        protected bool GetSingleZoneStatus(ref byte bypassStatus, byte zone)
        {
            ZoneStatusList[zone].ActionResult = ReadNXExtendedSingleZoneStatus(zone);

            // If stopping the monitor then leave
            if (m_AbortJob)
            {
                return false;
            }

            if (ZoneStatusList[zone].ActionResult != ACTIONRESULT.SUCCESS)
            {
                System.Diagnostics.Trace.WriteLine(string.Format("GetSingleZoneStatus FAILED() : result{0} \n", ZoneStatusList.ActionResult.ToString()));
                return false;
            }

            if (ZoneStatusList[zone].Bypassed == true)
            {
                bypassStatus = (byte)ZONE_BYPASS_STATUS.BYPASSED;
            }
            else
            {
                bypassStatus = (byte)ZONE_BYPASS_STATUS.UNBYPASSED;
            }
            return true;
        }

       
 
        /// <summary>
        /// Sends GT_NX_SET_ALARM with a two-byte payload of zone then command and returns 0 on
        /// success or an error code. Results of 1000 or more carry a reason code in the thousands:
        /// 3000 and 3999 both become 3 by integer division, which ErrorForHunhReasonCode maps to a
        /// COMMRESULT. The two not-ready outcomes are reported as their PIN variants; other mapped
        /// codes and results below 1000 are returned as they are.
        /// </summary>
        protected int SendNXExtendedZoneBypassCommandWithNoPin(byte bypassCommand, byte zone)
        {
            IByteArray commandData = new CByteArray();

            commandData.Add(zone);
            commandData.Add(bypassCommand);

            // send command and if result isn't good decode 
            int actionresult = SendNXExtendedCommand((byte)NX_EXTENDED_PROTOCOL_MAJORCOMMANDS.GT_NX_SET_ALARM, commandData);
            if ((actionresult != 0) && (actionresult >= 1000))
            {
                actionresult /= 1000;
                actionresult = ErrorForHunhReasonCode(actionresult);
                if (actionresult == (int)COMMRESULT.ARMED_NREADY_FORCE)
                {
                    return (int)COMMRESULT.ARMED_NREADY_FORCE_PIN;
                }
                else if (actionresult == (int)COMMRESULT.DISARMED_NREADY)
                {
                    return (int)COMMRESULT.DISARMED_NREADY_PIN;
                }
            }
            return actionresult;

        }

        /// <summary>
        /// Serves a GET of one zone status flag, chosen by the property name's suffix and zone
        /// index. An index outside ZoneStatusList returns false without setting ActionResult. The
        /// zone is read from the panel only while its ActionResult is NONE, so other flags of the
        /// same zone come from the cached entry, and the zone's read result is copied to the
        /// property before any flag is picked.
        /// </summary>
        protected bool TransferNXExtendedZoneStatus(IProcedureDeviceProperty prop)
        {
            int retval = -1;
            int iZoneSize = ZoneStatusList.Count;
            retval = GetIndex(prop.Name);
            if ((retval < 0) || (retval >= iZoneSize))
            {
                return false;
            }
            else
            {
                // read this zone's status if not read yet
                if (ZoneStatusList[retval].ActionResult == ACTIONRESULT.NONE)
                {
                    ZoneStatusList[retval].ActionResult = ReadNXExtendedSingleZoneStatus(retval);
                }
                // check if we're dealing with a zone status (not command)
                prop.ActionResult = ZoneStatusList[retval].ActionResult;

                // A failed zone read ends here, so flags of a failed zone are not returned.
                if (ZoneStatusList[retval].ActionResult != ACTIONRESULT.SUCCESS)
                {
                    return false;
                }

                if (prop.Action == PROPERTYACTION.GET)
                {
                    if (prop.Name.EndsWith(PROPNAME_ZONESTAT_NOTRESTORED))
                    {
                        // The index is recomputed from the same name, so it equals the one
                        // validated above.
                        retval = GetIndex(prop.Name);
                        if ((retval >= 0) && (retval < iZoneSize))
                        {
                            prop.Value = ZoneStatusList[retval].NotRestored;
                            return true;
                        }
                    }
                    if (prop.Name.EndsWith(PROPNAME_ZONESTAT_BYPASSED))
                    {
                        retval = GetIndex(prop.Name);
                        if ((retval >= 0) && (retval < iZoneSize))
                        {
                            prop.Value = ZoneStatusList[retval].Bypassed;
                            return true;
                        }
                    }
                    if (prop.Name.EndsWith(PROPNAME_ZONESTAT_TAMPER))
                    {
                        retval = GetIndex(prop.Name);
                        if ((retval >= 0) && (retval < iZoneSize))
                        {
                            prop.Value = ZoneStatusList[retval].Tamper;
                            return true;
                        }
                    }
                    if (prop.Name.EndsWith(PROPNAME_ZONESTAT_LOWBATT))
                    {
                        retval = GetIndex(prop.Name);
                        if ((retval >= 0) && (retval < iZoneSize))
                        {
                            prop.Value = ZoneStatusList[retval].LowBattery;
                            return true;
                        }
                    }
                    if (prop.Name.EndsWith(PROPNAME_ZONESTAT_LOST))
                    {
                        retval = GetIndex(prop.Name);
                        if ((retval >= 0) && (retval < iZoneSize))
                        {
                            prop.Value = ZoneStatusList[retval].Lost;
                            return true;
                        }
                    }
                    if (prop.Name.EndsWith(PROPNAME_ZONESTAT_INALARM))
                    {
                        retval = GetIndex(prop.Name);
                        if ((retval >= 0) && (retval < iZoneSize))
                        {
                            prop.Value = ZoneStatusList[retval].InAlarm;
                            return true;
                        }
                    }
                    // An unrecognised suffix yields false as both Value and return value.
                    prop.Value = false;
                    return false;
                }
                else
                {
                    return false;
                }
            }
        }
        /// <summary>
        /// Decodes a zone run-status reply into ZoneStatusList. Byte 0 is the zone number and
        /// indexes the list directly; at least 7 bytes are required because the loop reads bytes 5
        /// and 6. The entry is marked SUCCESS before decoding, then each of the 16 bits is offered
        /// to the switches, which pick a flag by byte position and bit number; unmatched bits are
        /// ignored.
        /// </summary>
        protected bool SetZoneStatuses(IByteArray zoneData)
        {
            // make sure data has 7 bytes - byte 0 is the zone number
            if (zoneData.Count < 7)
            {
                System.Diagnostics.Trace.WriteLine(string.Format("SetZoneStatuses Failed: COunt less than 7 Data{0} \n", zoneData.ToString()));
                return false;
            }

            int iZoneNum = System.Convert.ToInt32(zoneData[0]);
            ZoneStatusList[iZoneNum].ActionResult = ACTIONRESULT.SUCCESS;


            // check the status bytes
            for (int ibytepos = 5; ibytepos < 7; ibytepos++)
            {
                byte data = zoneData[ibytepos];

                for (byte statebit = 0; statebit < 8; statebit++)
                {
                    // The switch keys on the absolute byte position, so only positions equal to
                    // BYTE_NOTRESTORED or BYTE_INALARM update any flag.
                    switch (ibytepos)
                    {
                        case (int)NXP_ZONE_STATUS.BYTE_NOTRESTORED:

                            switch (statebit)
                            {
                                case (int)NXP_ZONE_STATUS.ZONE_NOTRESTORED:
                                    ZoneStatusList[iZoneNum].NotRestored = GetBoolFromStatusByte(statebit, data);
                                    break;

                                case (int)NXP_ZONE_STATUS.ZONE_TAMPER:
                                    ZoneStatusList[iZoneNum].Tamper = GetBoolFromStatusByte(statebit, data);
                                    break;

                                case (int)NXP_ZONE_STATUS.ZONE_BYPASSED:
                                    ZoneStatusList[iZoneNum].Bypassed = GetBoolFromStatusByte(statebit, data);
                                    break;

                                case (int)NXP_ZONE_STATUS.ZONE_LOWBATTERY:
                                    ZoneStatusList[iZoneNum].LowBattery = GetBoolFromStatusByte(statebit, data);
                                    break;

                                case (int)NXP_ZONE_STATUS.ZONE_LOST:
                                    ZoneStatusList[iZoneNum].Lost = GetBoolFromStatusByte(statebit, data);
                                    break;

                                default:
                                    break;
                            }

                            break;

                        case (int)NXP_ZONE_STATUS.BYTE_INALARM:

                            switch (statebit)
                            {
                                case (int)NXP_ZONE_STATUS.ZONE_INALARM:
                                    ZoneStatusList[iZoneNum].InAlarm = GetBoolFromStatusByte(statebit, data);
                                    break;

                                default:
                                    break;
                            }
                            break;
                    }
                }
            }



            return true;
        }



        #endregion

        #region Command Processing

        /// <summary>
        /// Reads every zone in list order, storing each result in that zone's entry. The loop stops
        /// at the first non-zero result, an abort, or a terminated job, whose termination code is
        /// stored in the zone reached; zones after the stop keep their earlier results. Returns the
        /// last result, or 1 when the list is empty.
        /// </summary>
        protected int ReadNXExtendedZoneStatus()
        {
            int iRetVal = 1;

            for (int zone = 0; zone < ZoneStatusList.Count; zone++)
            {
                if (IsJobTerminated)
                {
                    iRetVal = (int)JobTerminationCode;
                    ZoneStatusList[zone].ActionResult = iRetVal;
                    break;
                }

                iRetVal = ReadNXExtendedSingleZoneStatus(zone);

                ZoneStatusList[zone].ActionResult = iRetVal;

                if ((m_AbortJob == true) || (iRetVal != 0))
                {
                    break;
                }
            }

            System.Diagnostics.Trace.WriteLine(string.Format("ReadNXExtendedZoneStatus Finished: result{0} \n", iRetVal.ToString()));
            return iRetVal;
        }

        /// <summary>
        /// Requests one zone's run status and decodes the reply into ZoneStatusList, returning 0 on
        /// success. A terminated job returns its termination code and an abort returns 0, both
        /// before any panel traffic. A missing response, missing name, non-zero result, goodbye or
        /// unexpected name sets JobTerminationCode and terminates the connection. A wrong minor
        /// command or undecodable data returns INVALID_REPLY without terminating.
        /// </summary>
        protected int ReadNXExtendedSingleZoneStatus(int zone)
        {
            // service a connection terminated
            if (IsJobTerminated == true)
            {
                return (int)this.JobTerminationCode;
            }

            // leave if job has been aborted
            if (m_AbortJob)
            {
                return 0;
            }

            // Update the job monitor.
            UpdateJobProgress(6, 0);

            CByteArray requestData = new CByteArray();
            requestData.Clear();
            requestData.Add((byte)zone);

            IProcedureResponse response = SendNXExtendedCommandForRead((byte)NX_EXTENDED_PROTOCOL_MAJORCOMMANDS.GT_NX_RUN_STATUS, requestData);
            if (response == null)
            {
                CommonObjects.LogManager.Write(CommonObjects.LogLevel.LOG_ERROR, string.Format("CTaltaTec.ReadNXExtendedSingleZoneStatus(): Failure without a response result "));

                this.JobTerminationCode = COMMRESULT.ABORT;
                this.SetConnectionTerminated();
                return (int)this.JobTerminationCode;
            }

            if (response.Name == null)
            {
                CommonObjects.LogManager.Write(CommonObjects.LogLevel.LOG_ERROR, string.Format("CTaltaTec.ReadNXExtendedSingleZoneStatus(): Failure without a response name "));

                this.JobTerminationCode = COMMRESULT.PROCERROR;
                this.SetConnectionTerminated();
                return (int)this.JobTerminationCode;
            }

            if ((int)response.Result != 0)
            {
                CommonObjects.LogManager.Write(CommonObjects.LogLevel.LOG_ERROR, string.Format("CTaltaTec.ReadNXExtendedSingleZoneStatus(): Failure with response result: {0} ", (COMMRESULT)(byte)response.Result));

                // The result is narrowed to a byte before the COMMRESULT cast, which keeps only
                // its low eight bits in an unchecked context, so 300 becomes 44.
                this.JobTerminationCode = (COMMRESULT)(byte)response.Result;
                this.SetConnectionTerminated();
                return (int)this.JobTerminationCode;
            }
            else
            {
                if (response.Name == "NX_EXTENDED_PROTOCOL_RESPONSE")
                {
                    // response[0] holds the minor command and response[1] the zone data bytes;
                    // only a zone-status reply is decoded.
                    if (System.Convert.ToByte(response[0]) == (byte)NX_EXTENDED_PROTOCOL_MINORCOMMANDS.NX_RUN_ZONE_STATUS)
                    {
                        
                        IByteArray zonedata = (IByteArray)response[1];
                        if (SetZoneStatuses(zonedata))
                        {
                            return 0;
                        }
                        return (int)COMMRESULT.INVALID_REPLY;
                    }
                    return (int)COMMRESULT.INVALID_REPLY;
                }
                else
                {
                    CommonObjects.LogManager.Write(CommonObjects.LogLevel.LOG_ERROR, string.Format("CTaltaTec.ReadNXExtendedSingleZoneStatus(): Failure with wrong response name: {0}", response.Name));

                    // check if response was goodbye - the actual code is stored in the reponse
                    if (response.Name == "GOODBYE_FROM_PANEL")
                    {
                        // A goodbye carries the panel's reason code in response[0], which
                        // ErrorForGoodByeCode maps before the byte cast.
                        int reasonCode = (int)response[0];
                        this.JobTerminationCode = (COMMRESULT)(byte)ErrorForGoodByeCode(reasonCode);
                        this.SetConnectionTerminated();
                        return (int)this.JobTerminationCode;
                    }

                    // otherwise unexpected response
                    this.JobTerminationCode = COMMRESULT.UNEXPECTED_REPLY;
                    this.SetConnectionTerminated();
                    return (int)this.JobTerminationCode;
                }
            }
        }

        #endregion

    }

}
