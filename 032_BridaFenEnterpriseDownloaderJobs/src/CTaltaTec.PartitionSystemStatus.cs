/*
 * Answers property requests for per-partition and system-wide panel status by reading that status
 * from the panel once and then serving later requests from cached objects. The two Transfer
 * methods are the entry points. On the first request, while the cached ActionResult is still NONE,
 * each one starts a read, stores the read's result and copies it onto the property.
 * ReadNXExtendedPartitionStatus sends one extended read command per partition and hands each
 * reply's byte array to SetPartitionStatuses, which decodes flags into the matching
 * PartitionStatusList entry. SetSystemStatuses decodes a system status byte array into
 * SystemStatusInfo in the same way. Values are picked by matching the end of the property name
 * against name constants, so a GET only returns data after the Set methods have filled the cache.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using CommonTools.Collections;
using BridaFen.Enterprise.Downloader.DeviceData;
using BridaFen.Enterprise.Downloader.Jobs.Processor;
using BridaFen.Enterprise.Downloader.Panels.ElvaZa;
using CommonObjects;
using BridaFen.Enterprise.Downloader.Panels;
using RemotingJobServer;
using BridaFen.Enterprise.Downloader.Panels.NX_Panels;
using BridaFen.Enterprise.Downloader.Procedures;
using BridaFen.Enterprise.Downloader.Procedures.Session;
using BridaFen.Enterprise.Downloader.Panels.Session;


namespace BridaFen.Enterprise.Downloader.Jobs.TaltaTec
{
    public partial class CTaltaTec : CJobProcessor
    {
        #region Property Callbacks Support Functions

        /// <summary>
        /// Serves a GET for one partition flag, picking the partition from the property name
        /// through GetIndex. For example, with three partitions, a name that ends in the chime
        /// suffix and whose index resolves to 2 returns entry 2's Chime. Returns false when the
        /// cached read did not succeed, when the action is not GET, or when no suffix matches with
        /// an in-range index; only in the last case is the value set to false.
        /// </summary>
        protected bool TransferNXExtendedPartitionStatus(IProcedureDeviceProperty prop)
        {
            // Retrieve the panel data if that has not been done yet
            if (PartitionStatusList.ActionResult == ACTIONRESULT.NONE)
            {

                // The whole partition list is read in one pass and the returned code is stored as
                // the shared result. As long as that stored code differs from NONE, later property
                // requests reuse it instead of querying the panel again.
                PartitionStatusList.ActionResult = ReadNXExtendedPartitionStatus();
            }
            // Every path after this point leaves the read outcome on the property, so on failure
            // the caller sees the read's code and not only a false return.
            prop.ActionResult = PartitionStatusList.ActionResult;
            if (PartitionStatusList.ActionResult != ACTIONRESULT.SUCCESS)
            {
                return false;
            }

            // Upper bound for the index checks below; entries are addressed by position 0 to
            // Count-1.
            int numPartitions = PartitionStatusList.Count;

            int iPanelNum = -1;

            // Extract the data from the Property name and extract the Partition Number
            if (prop.Action == PROPERTYACTION.GET)
            {
                // Each block tries one suffix. If the suffix matches but the index is out of
                // range, control falls through to the next suffix instead of failing, so the first
                // matching suffix with a valid index decides the value. Block order therefore
                // matters if one suffix constant ends with another.
                if (prop.Name.EndsWith(PROPNAME_PARTSTAT_FIRE))
                {
                    iPanelNum = GetIndex(prop.Name);
                    // A negative index from GetIndex is mapped to partition 0, so after this line
                    // only the upper bound can reject the request.
                    if (iPanelNum < 0) iPanelNum = 0;
                    if (iPanelNum >= 0 && iPanelNum < numPartitions)
                    {
                        prop.Value = ((CITI_PartitionStatusInfo)PartitionStatusList[iPanelNum]).Fire;
                        return true;
                    }
                }

                if (prop.Name.EndsWith(PROPNAME_PARTSTAT_KEYPADSOUND))
                {
                    iPanelNum = GetIndex(prop.Name);
                    if (iPanelNum < 0) iPanelNum = 0;
                    if (iPanelNum >= 0 && iPanelNum < numPartitions)
                    {
                        prop.Value = ((CITI_PartitionStatusInfo)PartitionStatusList[iPanelNum]).KeypadSounder;
                        return true;
                    }
                }

                if (prop.Name.EndsWith(PROPNAME_PARTSTAT_FIRETROUBLE))
                {
                    iPanelNum = GetIndex(prop.Name);
                    if (iPanelNum < 0) iPanelNum = 0;
                    if (iPanelNum >= 0 && iPanelNum < numPartitions)
                    {
                        prop.Value = ((CITI_PartitionStatusInfo)PartitionStatusList[iPanelNum]).FireTrouble;
                        return true;
                    }
                }

                if (prop.Name.EndsWith(PROPNAME_PARTSTAT_ARMED))
                {
                    iPanelNum = GetIndex(prop.Name);
                    if (iPanelNum < 0) iPanelNum = 0;
                    if (iPanelNum >= 0 && iPanelNum < numPartitions)
                    {
                        prop.Value = ((CITI_PartitionStatusInfo)PartitionStatusList[iPanelNum]).Armed;
                        return true;
                    }
                }

                if (prop.Name.EndsWith(PROPNAME_PARTSTAT_INSTANT))
                {
                    iPanelNum = GetIndex(prop.Name);
                    if (iPanelNum < 0) iPanelNum = 0;
                    if (iPanelNum >= 0 && iPanelNum < numPartitions)
                    {
                        prop.Value = ((CITI_PartitionStatusInfo)PartitionStatusList[iPanelNum]).Instant;
                        return true;
                    }
                }

                if (prop.Name.EndsWith(PROPNAME_PARTSTAT_ALARM))
                {
                    iPanelNum = GetIndex(prop.Name);
                    if (iPanelNum < 0) iPanelNum = 0;
                    if (iPanelNum >= 0 && iPanelNum < numPartitions)
                    {
                        prop.Value = ((CITI_PartitionStatusInfo)PartitionStatusList[iPanelNum]).Alarm;
                        return true;
                    }
                }

                if (prop.Name.EndsWith(PROPNAME_PARTSTAT_AUDALARM))
                {
                    iPanelNum = GetIndex(prop.Name);
                    if (iPanelNum < 0) iPanelNum = 0;
                    if (iPanelNum >= 0 && iPanelNum < numPartitions)
                    {
                        prop.Value = ((CITI_PartitionStatusInfo)PartitionStatusList[iPanelNum]).AudibleAlarm;
                        return true;
                    }
                }

                if (prop.Name.EndsWith(PROPNAME_PARTSTAT_ENTRYGUARD))
                {
                    iPanelNum = GetIndex(prop.Name);
                    if (iPanelNum < 0) iPanelNum = 0;
                    if (iPanelNum >= 0 && iPanelNum < numPartitions)
                    {
                        prop.Value = ((CITI_PartitionStatusInfo)PartitionStatusList[iPanelNum]).EntryGuard;
                        return true;
                    }
                }

                if (prop.Name.EndsWith(PROPNAME_PARTSTAT_CHIME))
                {
                    iPanelNum = GetIndex(prop.Name);
                    if (iPanelNum < 0) iPanelNum = 0;
                    if (iPanelNum >= 0 && iPanelNum < numPartitions)
                    {
                        prop.Value = ((CITI_PartitionStatusInfo)PartitionStatusList[iPanelNum]).Chime;
                        return true;
                    }
                }

                if (prop.Name.EndsWith(PROPNAME_PARTSTAT_EXITDELAY))
                {
                    iPanelNum = GetIndex(prop.Name);
                    if (iPanelNum < 0) iPanelNum = 0;
                    if (iPanelNum >= 0 && iPanelNum < numPartitions)
                    {
                        prop.Value = ((CITI_PartitionStatusInfo)PartitionStatusList[iPanelNum]).ExitDelay;
                        return true;
                    }
                }

                if (prop.Name.EndsWith(PROPNAME_PARTSTAT_ENTRYDELAY))
                {
                    iPanelNum = GetIndex(prop.Name);
                    if (iPanelNum < 0) iPanelNum = 0;
                    if (iPanelNum >= 0 && iPanelNum < numPartitions)
                    {
                        prop.Value = ((CITI_PartitionStatusInfo)PartitionStatusList[iPanelNum]).EntryDelay;
                        return true;
                    }
                }

                if (prop.Name.EndsWith(PROPNAME_PARTSTAT_RECENTCLOSE))
                {
                    iPanelNum = GetIndex(prop.Name);
                    if (iPanelNum < 0) iPanelNum = 0;
                    if (iPanelNum >= 0 && iPanelNum < numPartitions)
                    {
                        prop.Value = ((CITI_PartitionStatusInfo)PartitionStatusList[iPanelNum]).RecentClose;
                        return true;
                    }
                }
                if (prop.Name.EndsWith(PROPNAME_PARTSTAT_EXITERROR))
                {
                    iPanelNum = GetIndex(prop.Name);
                    if (iPanelNum < 0) iPanelNum = 0;
                    if (iPanelNum >= 0 && iPanelNum < numPartitions)
                    {
                        prop.Value = ((CITI_PartitionStatusInfo)PartitionStatusList[iPanelNum]).ExitError;
                        return true;
                    }
                }

                // LastUser is the raw byte 5 of the partition reply, not a decoded flag.
                if (prop.Name.EndsWith(PROPNAME_PARTSTAT_LASTUSER))
                {
                    iPanelNum = GetIndex(prop.Name);
                    if (iPanelNum < 0) iPanelNum = 0;
                    if (iPanelNum >= 0 && iPanelNum < numPartitions)
                    {
                        prop.Value = ((CITI_PartitionStatusInfo)PartitionStatusList[iPanelNum]).LastUser;
                        return true;
                    }
                }

                if (prop.Name.EndsWith(PROPNAME_PARTSTAT_READY))
                {
                    iPanelNum = GetIndex(prop.Name);
                    if (iPanelNum < 0) iPanelNum = 0;
                    if (iPanelNum >= 0 && iPanelNum < numPartitions)
                    {
                        prop.Value = ((CITI_PartitionStatusInfo)PartitionStatusList[iPanelNum]).Ready;
                        return true;
                    }
                }


                // No suffix matched with a valid index; the value is cleared to false together
                // with the false result.
                prop.Value = false;
                return false;
            }
            // Only GET is handled. Other actions return false and leave the value untouched,
            // although ActionResult has already been copied.
            return false;
        }

        /// <summary>
        /// Decodes one partition reply. Byte 0 selects the PartitionStatusList entry, so the area
        /// number in the reply, not the index that was requested, decides which entry is updated.
        /// Bytes 1 to 6 carry status: byte 5 is copied whole as LastUser, and the others are split
        /// into flags by passing each position j from 0 to 7 and the byte to GetBoolFromStatusByte.
        /// </summary>
        protected bool SetPartitionStatuses(IByteArray partData)
        {
            // A reply shorter than 8 bytes is rejected before any entry is touched; the caller
            // turns this false into PANEL_RESPONSE_ERROR.
            if (partData.Count < 8) return false;

            // Convert.ToInt32 on a byte gives 0 to 255, and that value is used directly as a list
            // position. The entry is then marked SUCCESS before its flags are decoded.
            int currArea = Convert.ToInt32(partData[0]);
            ((CITI_PartitionStatusInfo)PartitionStatusList[currArea]).ActionResult = ACTIONRESULT.SUCCESS;


            // The First Byte is Area Num followed by 7 Status data Bytes
            for (int i = 1; i < 7; i++)
            {
                // Byte 5 holds a user number rather than flags, so it skips the per-position loop.
                if (i == 5) ((CITI_PartitionStatusInfo)PartitionStatusList[currArea]).LastUser = Convert.ToByte(partData[i]);
                else
                {
                    byte onebyte = partData[i];
                    // Every position from 0 to 7 is visited, but the switch below assigns only the
                    // listed positions and ignores the rest; in byte 1, for example, positions 0,
                    // 4 and 5 set nothing.
                    for (byte j = 0; j < 8; j++)
                    {
                        switch (i)
                        {
                            // Byte 1: positions 1, 2, 3, 6 and 7 give FireTrouble, Fire,
                            // KeypadSounder, Armed and Instant.
                            case 1:
                                switch (j)
                                {
                                    case 1:
                                        ((CITI_PartitionStatusInfo)PartitionStatusList[currArea]).FireTrouble = GetBoolFromStatusByte(j, onebyte);
                                        break;
                                    case 2:
                                        ((CITI_PartitionStatusInfo)PartitionStatusList[currArea]).Fire = GetBoolFromStatusByte(j, onebyte);
                                        break;
                                    case 3:
                                        ((CITI_PartitionStatusInfo)PartitionStatusList[currArea]).KeypadSounder = GetBoolFromStatusByte(j, onebyte);
                                        break;
                                    case 6:
                                        ((CITI_PartitionStatusInfo)PartitionStatusList[currArea]).Armed = GetBoolFromStatusByte(j, onebyte);
                                        break;
                                    case 7:
                                        ((CITI_PartitionStatusInfo)PartitionStatusList[currArea]).Instant = GetBoolFromStatusByte(j, onebyte);
                                        break;
                                }
                                break;
                            // Byte 2: position 0 is Alarm and position 3 is AudibleAlarm.
                            case 2:
                                switch (j)
                                {
                                    case 0:
                                        ((CITI_PartitionStatusInfo)PartitionStatusList[currArea]).Alarm = GetBoolFromStatusByte(j, onebyte);
                                        break;
                                    case 3:
                                        ((CITI_PartitionStatusInfo)PartitionStatusList[currArea]).AudibleAlarm = GetBoolFromStatusByte(j, onebyte);
                                        break;
                                }
                                break;
                            // Byte 3: positions 2, 3, 4 and 6 give EntryGuard, Chime, EntryDelay
                            // and ExitDelay.
                            case 3:
                                switch (j)
                                {
                                    case 2:
                                        ((CITI_PartitionStatusInfo)PartitionStatusList[currArea]).EntryGuard = GetBoolFromStatusByte(j, onebyte);
                                        break;
                                    case 3:
                                        ((CITI_PartitionStatusInfo)PartitionStatusList[currArea]).Chime = GetBoolFromStatusByte(j, onebyte);
                                        break;
                                    case 4:
                                        ((CITI_PartitionStatusInfo)PartitionStatusList[currArea]).EntryDelay = GetBoolFromStatusByte(j, onebyte);
                                        break;
                                    case 6:
                                        ((CITI_PartitionStatusInfo)PartitionStatusList[currArea]).ExitDelay = GetBoolFromStatusByte(j, onebyte);
                                        break;
                                }
                                break;
                            // Byte 4: position 2 is RecentClose and position 4 is ExitError.
                            case 4:
                                switch (j)
                                {
                                    case 2:
                                        ((CITI_PartitionStatusInfo)PartitionStatusList[currArea]).RecentClose = GetBoolFromStatusByte(j, onebyte);
                                        break;
                                    case 4:
                                        ((CITI_PartitionStatusInfo)PartitionStatusList[currArea]).ExitError = GetBoolFromStatusByte(j, onebyte);
                                        break;
                                }
                                break;
                            // Byte 6 carries only Ready, at position 2.
                            case 6:
                                if (j == 2)
                                {
                                    ((CITI_PartitionStatusInfo)PartitionStatusList[currArea]).Ready = GetBoolFromStatusByte(j, onebyte);
                                }
                                break;
                        }
                    }
                }
            }
            // True tells the caller that the entry selected by byte 0 was filled.
            return true;
        }

        /// <summary>
        /// Queries the panel once per partition, in list order, and stops at the first failure. A
        /// transport or protocol failure records JobTerminationCode, marks the connection
        /// terminated and returns that code. A malformed status reply returns PANEL_RESPONSE_ERROR
        /// without terminating the connection. When every partition succeeds, it returns
        /// COMMRESULT.SUCCESS as an int.
        /// </summary>
        protected int ReadNXExtendedPartitionStatus()
        {

            // Reports job progress before the first command is sent.
            UpdateJobProgress(15, 0);

            IByteArray bData = new CByteArray();
            // This starting value is returned if the list is empty or the job is aborted before
            // any reply succeeds; each successful reply sets it to SUCCESS.
            int commResult = 1;

            for (int i = 0; i < PartitionStatusList.Count; i++)
            {
                // An abort ends the loop without an error and returns the last commResult.
                // Partitions read before the abort stay filled, and the rest keep their earlier
                // values.
                if (m_AbortJob) break;

                // The buffer is reused, and clearing it keeps the payload to exactly one byte, the
                // partition index; the third pass, for example, sends the byte 2.
                bData.Clear();
                bData.Add((byte)i);

                IProcedureResponse procedureResponse = SendNXExtendedCommandForRead(NXEXTENDEDCMD_PARTITIONSTATUSREAD, bData);


                // A missing response is treated as a command failure and ends the connection.
                if (procedureResponse == null)
                {
                    LogManager.Write(LogLevel.Error_, "CTaltaTec.ReadNXExtendedParitionStatus(): Failure without a response result ");
                    JobTerminationCode = COMMRESULT.COMMAND_FAILURE;
                    SetConnectionTerminated();
                    return (int)JobTerminationCode;
                }

                // A response without a name cannot be classified, so it is reported as a malformed
                // packet.
                if (procedureResponse.Name == null)
                {
                    LogManager.Write(LogLevel.Error_, "CTaltaTec.ReadNXExtendedParitionStatus(): Failure without a response name ");
                    JobTerminationCode = COMMRESULT.INVALID_PACKET_FORM;
                    SetConnectionTerminated();
                    return (int)JobTerminationCode;
                }

                // The result is narrowed to a byte before the cast to COMMRESULT, so only its low
                // eight bits form the termination code; a result of 0x101 becomes 1.
                if (procedureResponse.Result != (uint)COMMRESULT.SUCCESS)
                {
                    LogManager.Write(LogLevel.Error_, "CTaltaTec.ReadNXExtendedParitionStatus(): Failure with response result: {0} ",
                        (COMMRESULT)(byte)procedureResponse.Result);
                    JobTerminationCode = (COMMRESULT)(byte)procedureResponse.Result;
                    SetConnectionTerminated();
                    return (int)JobTerminationCode;
                }

                // The reply is read as a list: element 0 is the reply command code and element 1
                // is the partition byte array passed to SetPartitionStatuses.
                if (procedureResponse.Name == ProtocolNames.NX_EXTENDED_PROTOCOL_RESPONSE)
                {
                    // The Procedure Name looked like a valid one
                    if (Convert.ToByte(((IList)procedureResponse)[0]) == NXEXTENDEDCMD_PARTSTATUSREADRESPONSE)
                    {
                        IByteArray partitionData = (IByteArray)((IList)procedureResponse)[1];
                        if (SetPartitionStatuses(partitionData))
                        {
                            commResult = (int)COMMRESULT.SUCCESS;
                        }
                        else
                        {
                            // A short partition reply is a panel error, but unlike the paths above
                            // it leaves JobTerminationCode and the connection state unchanged.
                            return (int)COMMRESULT.PANEL_RESPONSE_ERROR;
                        }
                    }
                    else
                    {
                        // Any other reply command code is handled the same way, with no logging
                        // and no termination.
                        return (int)COMMRESULT.PANEL_RESPONSE_ERROR;
                    }
                }
                else
                {
                    LogManager.Write(LogLevel.Error_, "CTaltaTec.ReadNXExtendedParitionStatus(): Failure with wrong response name: {0}",
                        procedureResponse.Name);
                    // A goodbye carries a reason code in element 0, which ErrorForGoodByeCode maps
                    // to the termination code. The element is unboxed directly as int, so it must
                    // hold a boxed int.
                    if (procedureResponse.Name == ProtocolNames.GOODBYE_FROM_PANEL)
                    {
                        // Retrieve the Reason Code embedded in the Goodbye message
                        int reasonCode = (int)((IList)procedureResponse)[0];

                        JobTerminationCode = (COMMRESULT)(byte)ErrorForGoodByeCode(reasonCode);
                        SetConnectionTerminated();
                        return (int)JobTerminationCode;
                    }
                    else
                    {
                        // Any other unexpected name ends the job as an invalid packet response.
                        JobTerminationCode = COMMRESULT.INVALID_PACKET_RESPONSE;
                        SetConnectionTerminated();
                        return (int)JobTerminationCode;
                    }
                }
            }
            // Reached after the last partition or after an abort.
            return commResult;
        }

        #endregion

        #region Property Callback Support for SystemStatus


        /// <summary>
        /// Serves a GET for one system-wide flag, using the same lazy read and caching as the
        /// partition version but without a partition index. The first matching name suffix decides
        /// the value; an unmatched name sets the value to false and returns false.
        /// </summary>
        protected bool TransferNXExtendedSystemStatus(IProcedureDeviceProperty prop)
        {
            // Retrieve the panel data if that has not been done yet
            if (SystemStatusInfo.ActionResult == ACTIONRESULT.NONE)
            {
                // The system read's return value is stored as the shared result, so a later
                // request with a non-NONE result does not query the panel again.
                SystemStatusInfo.ActionResult = ReadNXExtendedSystemStatus();
            }
            // The read outcome is copied before any name is examined, so a failed read is visible
            // on the property even though no value is set.
            prop.ActionResult = SystemStatusInfo.ActionResult;
            if (SystemStatusInfo.ActionResult != ACTIONRESULT.SUCCESS)
            {
                return false;
            }

            if (prop.Action == PROPERTYACTION.GET)
            {
                if (prop.Name.EndsWith(PROPNAME_CONTROLSTAT_LOWBATT))
                {
                    prop.Value = SystemStatusInfo.LowBattery;
                    return true;
                }

                if (prop.Name.EndsWith(PROPNAME_CONTROLSTAT_BOXTAMPER))
                {
                    prop.Value = SystemStatusInfo.EnclosureTamper;
                    return true;
                }

                if (prop.Name.EndsWith(PROPNAME_CONTROLSTAT_SIREN1FAULT))
                {
                    prop.Value = SystemStatusInfo.Siren1Fail;
                    return true;
                }

                if (prop.Name.EndsWith(PROPNAME_CONTROLSTAT_SIREN2FAIL))
                {
                    prop.Value = SystemStatusInfo.Siren2Fail;
                    return true;
                }

                if (prop.Name.EndsWith(PROPNAME_CONTROLSTAT_SIRENON))
                {
                    prop.Value = SystemStatusInfo.SirenOn;
                    return true;
                }

                if (prop.Name.EndsWith(PROPNAME_CONTROLSTAT_FIRESIRENON))
                {
                    prop.Value = SystemStatusInfo.FireSirenOn;
                    return true;
                }

                if (prop.Name.EndsWith(PROPNAME_CONTROLSTAT_PHONETROUBLE))
                {
                    prop.Value = SystemStatusInfo.PhoneLineCut;
                    return true;
                }

                if (prop.Name.EndsWith(PROPNAME_CONTROLSTAT_LINESEIZURE))
                {
                    prop.Value = SystemStatusInfo.LineSeizure;
                    return true;
                }

                if (prop.Name.EndsWith(PROPNAME_CONTROLSTAT_DOWNLOADSESSION))
                {
                    prop.Value = SystemStatusInfo.DownloadInSession;
                    return true;
                }

                if (prop.Name.EndsWith(PROPNAME_CONTROLSTAT_LISTENINACTIVE))
                {
                    prop.Value = SystemStatusInfo.ListenInActive;
                    return true;
                }

                if (prop.Name.EndsWith(PROPNAME_CONTROLSTAT_FAILTOCOMM))
                {
                    prop.Value = SystemStatusInfo.FailToComm;
                    return true;
                }

                if (prop.Name.EndsWith(PROPNAME_CONTROLSTAT_LOSSOFTIME))
                {
                    prop.Value = SystemStatusInfo.LossOfTime;
                    return true;
                }

                if (prop.Name.EndsWith(PROPNAME_CONTROLSTAT_ACFAIL))
                {
                    prop.Value = SystemStatusInfo.ACFail;
                    return true;
                }

                if (prop.Name.EndsWith(PROPNAME_CONTROLSTAT_PROGRAMMODE))
                {
                    prop.Value = SystemStatusInfo.ProgramMode;
                    return true;
                }

                if (prop.Name.EndsWith(PROPNAME_CONTROLSTAT_WALKTEST))
                {
                    prop.Value = SystemStatusInfo.SensorWalkTestMode;
                    return true;
                }

                if (prop.Name.EndsWith(PROPNAME_CONTROLSTAT_RFINTERFERENCE))
                {
                    prop.Value = SystemStatusInfo.RFInterference;
                    return true;
                }

                if (prop.Name.EndsWith(PROPNAME_CONTROLSTAT_COVEROPEN))
                {
                    prop.Value = SystemStatusInfo.CoverOpen;
                    return true;
                }

                // No suffix matched; the value is cleared to false together with the false result.
                prop.Value = false;
                return false;
            }
            // Non-GET actions return false and leave the value untouched.
            return false;
        }

        /// <summary>
        /// Decodes the system status reply into SystemStatusInfo. It requires at least 13 bytes,
        /// positions 0 to 12, but reads only bytes 1, 2, 4, 6 and 11 and ignores the rest. Each
        /// flag is taken by passing a fixed position and one byte to GetBoolFromStatusByte.
        /// </summary>
        protected bool SetSystemStatuses(IByteArray systemData)
        {
            if (systemData.Count < 13) return false;

            // The cache is marked SUCCESS before any flag is set; the length check above is the
            // only way this method fails.
            SystemStatusInfo.ActionResult = ACTIONRESULT.SUCCESS;

            // Byte 1: positions 0, 3 and 6 give LineSeizure, DownloadInSession and ListenInActive.
            SystemStatusInfo.LineSeizure = GetBoolFromStatusByte(0, systemData[1]);
            SystemStatusInfo.DownloadInSession = GetBoolFromStatusByte(3, systemData[1]);
            SystemStatusInfo.ListenInActive = GetBoolFromStatusByte(6, systemData[1]);

            // Byte 2 holds six flags, at positions 1, 2, 4, 5, 6 and 7.
            SystemStatusInfo.PhoneLineCut = GetBoolFromStatusByte(1, systemData[2]);
            SystemStatusInfo.FailToComm = GetBoolFromStatusByte(2, systemData[2]);
            SystemStatusInfo.EnclosureTamper = GetBoolFromStatusByte(4, systemData[2]);
            SystemStatusInfo.Siren1Fail = GetBoolFromStatusByte(5, systemData[2]);
            SystemStatusInfo.LowBattery = GetBoolFromStatusByte(6, systemData[2]);
            SystemStatusInfo.ACFail = GetBoolFromStatusByte(7, systemData[2]);

            // Byte 4: positions 1, 4 and 5 give ProgramMode, SirenOn and FireSirenOn.
            SystemStatusInfo.ProgramMode = GetBoolFromStatusByte(1, systemData[4]);
            SystemStatusInfo.SirenOn = GetBoolFromStatusByte(4, systemData[4]);
            SystemStatusInfo.FireSirenOn = GetBoolFromStatusByte(5, systemData[4]);

            // Byte 6: position 2 is SensorWalkTestMode and position 3 is LossOfTime.
            SystemStatusInfo.SensorWalkTestMode = GetBoolFromStatusByte(2, systemData[6]);
            SystemStatusInfo.LossOfTime = GetBoolFromStatusByte(3, systemData[6]);

            // Byte 11: positions 0, 1 and 2 give RFInterference, Siren2Fail and CoverOpen.
            SystemStatusInfo.RFInterference = GetBoolFromStatusByte(0, systemData[11]);
            SystemStatusInfo.Siren2Fail = GetBoolFromStatusByte(1, systemData[11]);
            SystemStatusInfo.CoverOpen = GetBoolFromStatusByte(2, systemData[11]);

            return true;
        }
        #endregion
    }
}
