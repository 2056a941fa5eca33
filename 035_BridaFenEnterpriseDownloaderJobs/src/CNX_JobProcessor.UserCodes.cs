/*
 * Reads, writes and interprets panel memory and status for an NX job processor by sending
 * procedure requests through CallProcedure and memory block actions through TransferMemory. A
 * shared helper, getProgramDataResponse, reads a 64-byte EEPROM block, and the account number and
 * downloader access code checks both decode their values from it. Zone status is requested one
 * zone at a time and decoded through ReadZoneByteStatuses into SetZoneStatus, which writes the
 * flags into m_ZoneStatusList. The account number and traceability transfers read or write one job
 * property each. The data connection and the user code collector are created lazily and shared
 * through their properties.
 */
using System;
using BridaFen.Enterprise.Downloader.MemoryTools;
using BridaFen.Enterprise.Downloader.Panels;
using BridaFen.Enterprise.Downloader.Panels.Session;
using BridaFen.Enterprise.Downloader.Communications;
using BridaFen.Enterprise.Downloader.Communications.NX_Protocol;
using BridaFen.Enterprise.Downloader.Procedures;
using BridaFen.Enterprise.Downloader.Jobs.Processor;
using BridaFen.Enterprise.Downloader.Panels.NX_Panels;
using BridaFen.Enterprise.Downloader;
using BridaFen.Enterprise.Downloader.Security;
using BridaFen.Enterprise.Downloader.DeviceData;
using DeviceLib;
using DeviceMap;
using CommonTools.Collections;
using RemotingJobServer;

namespace BridaFen.Enterprise.Downloader.Jobs.NX_JobProcessor
{
    public partial class CNX_JobProcessor : CJobProcessor
    {
        /// <summary>
        /// Picks one of two fixed 10-byte patterns and writes it with one Write procedure. If the
        /// session's reported account extension equals the default string, the second pattern is
        /// written; otherwise the first. The outcome only goes to the trace and is not returned.
        /// </summary>
        protected void Test_ToggleAccountExtension()
        {
            IProcedureResponse response = null;
            IByteArray account = new CByteArray();
            account.Parse("[89][67][45][EE][EE][EE][EE][EE][EE][EE]");
            IByteArray accountEx = new CByteArray();
            accountEx.Parse("[21][21][21][EE][EE][EE][EE][EE][EE][EE]");

            string extensionDefault = "987654";
            IByteArray extensionCurrent = null; 
            if (this.PanelSession.Results.PanelID.AccountExtension == extensionDefault)
            {
                extensionCurrent = accountEx;
            }
            else
            {
                extensionCurrent = account;
            }

            IProcedureRequest request = new BridaFen.Enterprise.Downloader.Procedures.NX_Procedures.CNXProc_Write();
            request.Add((byte)0x0e); // destination tag
            request.Add((byte)0x08); // Mode - external.  Using external address to eliminate panic from a wrong byte address
            request.Add(0x19); // The external address for User Code Transfer
            request.Add(CONST_EEPROM); // Memory Type
            request.Add(extensionCurrent); // Data Bytes
            response = null;
            // A succeeded call counts as a write only when the response name is
            // PositiveAcknowledge, and any other name is traced as FAILED. A call that did not
            // succeed is not traced at all.
            response = CallProcedure(request);
            if (response.Succeeded)
            {
                if (response.Name == "PositiveAcknowledge")
                {
                    System.Diagnostics.Trace.WriteLine(string.Format("CNXJobProcessor Write SUCCEEDED : ({0} BYTES) : {1} ", extensionCurrent.Count, extensionCurrent.ToString()));
                }
                else
                {
                    System.Diagnostics.Trace.WriteLine(string.Format("CNXJobProcessor Write FAILED"));
                }
            }
        }
         
        /// <summary>
        /// Created on first access and reused afterwards. At creation it is handed this processor's
        /// TransferMemory, so memory transfers made through the connection use the same routine as
        /// the rest of the processor.
        /// </summary>
        private INXDataConnection NXDataConnection
        {
            get
            {
                if (m_NXDataConnection == null)
                {
                    m_NXDataConnection = new CNXDataConnection();
                    m_NXDataConnection.TransferMemory = TransferMemory;
                }
                return m_NXDataConnection;
            }
        }

        /// <summary>
        /// Created lazily on top of NXDataConnection, so the first access also creates the
        /// connection if it does not exist yet.
        /// </summary>
        private CNXUserCodeData UserCodeData
        {
            get
            {
                if (m_UserCodeData == null)
                {
                    m_UserCodeData = new CNXUserCodeData(this.NXDataConnection);
                }
                return m_UserCodeData;
            }
        }

        /// <summary>
        /// Hands the property to the user code collector only when its procedure name is one of the
        /// four user code transfer procedures; every other property is ignored. It returns true in
        /// every case, so the caller cannot tell whether the property was collected.
        /// </summary>
        protected bool TransferUserCode(IProcedureDeviceProperty prop)
        {
            string procName = prop.ProcName;
            if (procName == "TransferUserCode" || //procedures involved in user code transfers
                procName == "TransferUserCodeDigitCount" ||
                procName == "TransferGoToProgramCode" ||
                procName == "TransferDuressCode")
            {
                UserCodeData.AddProperty(prop);
            }

            return true;
        }

        private void TestUserCodeTransfers(IPanelJob job)
        {
            PreProcessJob(job);
        }

        /// <summary>
        /// Applies the same four-name filter as TransferUserCode across every procedure-mapped
        /// property of every device map in the job, adding the matches to the collector's backing
        /// field.
        /// </summary>
        private void PreProcessJob(IPanelJob job)
        {
            foreach (IDeviceDataMap deviceMap in job.DeviceDataMaps)
            {
                foreach (IProcedureDeviceProperty prop in deviceMap.ProcedureMappedProperties)
                {
                    string procName = prop.ProcName;
                    if (procName == "TransferUserCode" || //procedures involved in user code transfers
                        procName == "TransferUserCodeDigitCount" ||
                        procName == "TransferGoToProgramCode" ||
                        procName == "TransferDuressCode")
                    {
                        m_UserCodeData.AddProperty(prop);
                    }
                }
            }
        }

        private void ResolveUserCodes()
        {
        }

        private void TransferUserCodes()
        {
        }

        /// <summary>
        /// Sends a system status request. On a succeeded SystemStatusResponse, the first byte of
        /// the first response element becomes the product bus ID string. A null response maps to
        /// COMM_TIMEOUT, and any other non-null response (failed, or with another name) maps to
        /// COMM_BAD_RESPONSE.
        /// </summary>
        private COMMRESULT getProductBusID(ref string sProductBusID)
        {
            IProcedureResponse response = null;
            IProcedureRequest request = new BridaFen.Enterprise.Downloader.Procedures.NXDC_Procedures.CNXDCProc_SystemStatusRequest();
            response = CallProcedure(request);
            //Proc_Failed   Proc_Timeout    Proc_InvalidCommand     Proc_FailedInvalidResponse  Proc_CommandCanceled   Proc_Succeded
            if (response != null && response.Succeeded && response.Name == "SystemStatusResponse")
            {
                IByteArray prodId = (IByteArray)response[0];
                sProductBusID = prodId[0].ToString();
                System.Diagnostics.Trace.WriteLine(string.Format("NXJobProcessor.GetProductBusID(): {0}\n", sProductBusID));
                return COMMRESULT.COMM_SUCCESS;
            }
            // this command works in callin mode when it is used as a test to see the panel is present
            // if we fail at this point we have wasted time trying to connect, but we should only
            // go one path if it fails otherwise, we could timeout after a couple of min and try the
            // other path
            if (response != null)
                return COMMRESULT.COMM_BAD_RESPONSE;
            return COMMRESULT.COMM_TIMEOUT;
        }

        /// <summary>
        /// The device type comes from the session settings, or from the session results when the
        /// settings ID is null or the session is call-in. The revision is read as the property
        /// "&lt;device&gt;.PanelVersion". The cast requires the property value to be a string.
        /// </summary>
        private bool getRevisionLevel(ref string sRevisionLevel)
        {
            string device = PanelSession.Settings.PanelID.Type.ID;
            if (device == null || IsCallin)
                device = PanelSession.Results.PanelID.Type.ID;

            string propertyName = device + ".PanelVersion";

            IJobProperty revProperty = ReadSingleProperty(device, 8, propertyName);
            if (revProperty == null)
                return false;
            sRevisionLevel = (string)revProperty.Value;

            System.Diagnostics.Trace.WriteLine("NX_JobProcessor.GetRevisionLevel(): " + sRevisionLevel);
            System.Diagnostics.Trace.WriteLine("");
            // When the property's first memory map is 3 bytes wide, a dot is inserted after the
            // first character. Strings shorter than 3 are padded with two spaces first so
            // Insert(1) cannot fail, and Trim then removes the padding. Example: "123" gives
            // "1.23", and "12" becomes "12  ", then "1.2  ", then "1.2".
            if (this.m_DeviceMapLoader.DeviceMapDefinitions[device].ExternalProperties[propertyName].MemoryMaps.GetByIndex(0).ByteSize == 3)
            {
                if (sRevisionLevel.Length < 3)
                    sRevisionLevel = sRevisionLevel + "  ";
                sRevisionLevel = sRevisionLevel.Insert(1, ".").Trim() ;
            }

            return true;
        }

        /// <summary>
        /// memoryAddress is the number of leading bytes kept, not an address. TCP/IP reads at 790
        /// with external address 79 and keeps 4 bytes; other connections read at 35 with the
        /// default external address and keep 3. The bytes have their nybbles swapped, are trimmed
        /// and rendered as hex. Returns false only when the read fails.
        /// </summary>
        private bool getAccountNumber(ref string sAccountNumber)
        {
            int memoryAddress = 3;
            IByteArray memoryByteArray = new CByteArray();
            if (this.CommunicationType == DEV_TYPE.DEVTYPE_TCPIP)
            {
                memoryByteArray = getProgramDataResponse(790, 79);
                memoryAddress = 4;
            }
            else
            {
                memoryByteArray = getProgramDataResponse(35);
            }
            if (memoryByteArray != null)
            {
                memoryByteArray.SwapNybbles();
                if (memoryByteArray.Count > memoryAddress)
                    memoryByteArray.RemoveRange(memoryAddress, memoryByteArray.Count - memoryAddress);
                // X to remove leading '0's
                sAccountNumber = memoryByteArray.ToString("X2");
                // remove 'A' from the end of account number
                if (sAccountNumber.IndexOf("A") >= 0)
                    sAccountNumber = sAccountNumber.Substring(0, sAccountNumber.IndexOf("A"));
                return true;
            }
            return false;
        }

        /// <summary>
        /// Reads the block at address 83, swaps nybbles, keeps the first 4 bytes and renders them
        /// as hex. For call-in sessions the candidate codes come from the Callbacks lookup for the
        /// panel ID; otherwise the only candidate is the job's code. A match is an exact,
        /// case-sensitive string comparison. A failed read, a null list or no match gives false.
        /// </summary>
        private bool verifyDownloaderAccessCodes(string sDownloaderAccessCodesFromJob)
        {
            IByteArray memoryByteArray = new CByteArray();
            memoryByteArray = getProgramDataResponse(83);
            if (memoryByteArray != null)
            {
                memoryByteArray.SwapNybbles();
                if (memoryByteArray.Count > 4)
                    memoryByteArray.RemoveRange(4, memoryByteArray.Count - 4);
                // X to remove leading '0's
                string sDownloaderAccessCode = null;
                sDownloaderAccessCode = memoryByteArray.ToString("X2");

                // Runs only for call-in sessions whose panel account has not been resolved yet,
                // and before the callback lookup below.
                if (IsCallin && !PanelAccountResolved)
                {
                    // resolve  panel account is for account number lookups, not access codes
                    ResolvePanelAccount();
                }

                string[] accessCodes = null;
                if (IsCallin)
                    Callbacks.GetDownloaderAccessCodes(PanelSession.Results.PanelID, ref accessCodes);
                else
                    accessCodes = new string[] { sDownloaderAccessCodesFromJob };
                if(accessCodes != null)
                {
                    for (int i = 0; i < accessCodes.Length; i++)
                    {
                        if (sDownloaderAccessCode == accessCodes[i])
                        {
                            return true;
                        }
                    }
                }
                return false;
            }
            return false;
        }

        /// <summary>
        /// Uses external address 8, which the non-TCP/IP account read and the access code read both
        /// rely on.
        /// </summary>
        private IByteArray getProgramDataResponse(int intMemoryAddress)
        {
            return getProgramDataResponse(intMemoryAddress, 8);
        }
        /// <summary>
        /// Builds the address using the panel's bit addressing mode and requests a fixed 64-byte
        /// EEPROM read. The block action itself is returned as the byte array holding the data
        /// read, or null when TransferMemory fails. Callers must check for null before using it.
        /// </summary>
        private IByteArray getProgramDataResponse(int intMemoryAddress, int externalAddress)
        {
            CMemoryAddress memoryAddressValue = new CMemoryAddress(this.NXPanelInfo.BitAddressing);
            memoryAddressValue.ByteAddress = intMemoryAddress;
            memoryAddressValue.ExtAddress = externalAddress;
            int memorySize = 64;
            IMemoryBlockAction memoryBlockAction = new CMemoryBlockAction(memoryAddressValue, memorySize, CONST_EEPROM, MemoryAction.Read);

            if (TransferMemory(memoryBlockAction))
            {
                return memoryBlockAction;
            }
            return null;
        }

        #region Zone Read/Write mss

        /// <summary>
        /// Progress is sized at 10 units per zone and advanced by 10 after each request. For
        /// example, 16 zones give a total of 160. The zone index is cast to byte, so indexes above
        /// 255 wrap: 256 is sent as 0.
        /// </summary>
        protected bool GetZoneStatus()
        {
            int nRecordSizeOfOneZoneInByte = 10;

            UpdateJobProgress(0, nRecordSizeOfOneZoneInByte * m_ZoneStatusList.Count);
            for (int i = 0; i < m_ZoneStatusList.Count; i++)
            {
                IProcedureRequest request = new BridaFen.Enterprise.Downloader.Procedures.NXDC_Procedures.CNXDCProc_ZoneStatusRequest();
                request.Add((byte)i);

                IProcedureResponse response = CallProcedure(request);
                // ActionResult is set to success after any good response. A failed request only
                // skips decoding for that zone and leaves the earlier result in place.
                if (response != null && response.Succeeded && response.Name == "ZoneStatusResponse")
                {
                    m_ZoneStatusList.ActionResult = (int)COMMRESULT.COMM_SUCCESS;
                    IByteArray bytesRead = (IByteArray)response[0];
                    // The two-byte slice is passed to the IByteArray overload, which reads byte 0
                    // for most conditions and byte 1 for the alarm memory conditions.
                    bytesRead = bytesRead.SubArray(5, 2);   //get the status bytes
                    ReadZoneByteStatuses(bytesRead, i);
                }

                UpdateJobProgress(nRecordSizeOfOneZoneInByte, 0);
                // Termination is checked after each zone, so a stop takes effect only once the
                // current request has finished. The termination code then replaces the list's
                // result.
                if (IsJobTerminated)
                {
                    m_ZoneStatusList.ActionResult = (int)JobTerminationCode;
                return false;
            }
            }

            return true;
        }

        /// <summary>
        /// Decodes one byte that covers two zones: the bits in the low nybble belong to
        /// nCurrentZoneIndex and those in the high nybble to the next zone. For example, with a
        /// mask of 0x11 and a byte of 0x10, only the high part matches, so the next zone is marked.
        /// This overload only ever sets flags to true and never clears them.
        /// </summary>
        protected bool ReadZoneByteStatuses(byte byteRead, int nCurrentZoneIndex)
        {
            int currbitChecked = 0;
            int secondZoneRange = 0xF0;
            int firstZoneRange = 0x0F;
            System.Diagnostics.Trace.WriteLine(string.Format("ReadZoneByteStatuses: [byte 0x{0:X2}]; [ZoneIndex {1}]", byteRead, nCurrentZoneIndex));
            foreach (ZoneFaultCondition type in Enum.GetValues(typeof(ZoneFaultCondition)))
            {
                switch (type)
                {
                    case ZoneFaultCondition.Faulted:
                        currbitChecked = ZONESTATUS_SNAPSHOT_FAULTED; //mask:0x11, 17
                        break;
                    case ZoneFaultCondition.Inhibited: //Bypass
                        currbitChecked = ZONESTATUS_SNAPSHOT_INHIBITED;    //mask:0x22, 34. 
                        break;
                    case ZoneFaultCondition.Shunted: //Bypass
                        currbitChecked = ZONESTATUS_SNAPSHOT_SHUNTED;    //mask:0x22, 34. 
                        break;
                    case ZoneFaultCondition.Tamper:
                        currbitChecked = ZONESTATUS_SNAPSHOT_TAMPER;    //mask:0x44, 68. 
                        break;
                    case ZoneFaultCondition.Trouble:
                        currbitChecked = ZONESTATUS_SNAPSHOT_TROUBLE;    //mask:0x44, 68. 
                        break;
                    case ZoneFaultCondition.LowBattery:
                        currbitChecked = ZONESTATUS_SNAPSHOT_LOWBATTERY;    //mask:0x44, 68.
                        break;
                    case ZoneFaultCondition.Lost:
                        currbitChecked = ZONESTATUS_SNAPSHOT_LOST;    //mask:0x44, 68. 
                        break;
                    case ZoneFaultCondition.AlarmMemoryShunted:
                        currbitChecked = ZONESTATUS_SNAPSHOT_ALARMMEMSHUNTED;    //mask:0x88, 136. 
                        break;
                    case ZoneFaultCondition.AlarmMemoryFaulted:
                        currbitChecked = ZONESTATUS_SNAPSHOT_ALARMMEMFAULTED;    //mask:0x88, 136. 
                        break;
                }

                if (Convert.ToBoolean((byteRead & firstZoneRange & currbitChecked)))
                {
                    SetZoneStatus(type, nCurrentZoneIndex, true);
                }
                if (Convert.ToBoolean((byteRead & secondZoneRange & currbitChecked)))
                {
                    SetZoneStatus(type, nCurrentZoneIndex + 1, true);
                }
            }
            return true;
        }

        /// <summary>
        /// For each fault condition it selects a mask and a byte. The alarm memory conditions test
        /// the second byte, and all other conditions test the first. A flag is true only when every
        /// bit of the mask is set, so a mask of 0x06 against a byte of 0x04 gives false. Unlike the
        /// single-byte overload, it also clears flags.
        /// </summary>
        protected bool ReadZoneByteStatuses(IByteArray bytesRead, int nCurrentZoneIndex)
        {
            int maskbits = 0;
            int selectedByteIndex = 0;
            System.Diagnostics.Trace.WriteLine(string.Format("ReadZoneByteStatuses: [byte 0x{0:X2}]; [ZoneIndex {1}]",bytesRead.ToString(), nCurrentZoneIndex));
            foreach (ZoneFaultCondition type in Enum.GetValues(typeof(ZoneFaultCondition)))
            {
                // The byte index is reset on each pass so that a previous alarm memory condition
                // does not carry index 1 into the next condition.
                selectedByteIndex = 0;
                switch (type)
                {
                    case ZoneFaultCondition.Faulted:
                        maskbits = ZONESTATUS_FAULTED;
                        break;
                    case ZoneFaultCondition.Inhibited: //Bypass
                        maskbits = ZONESTATUS_INHIBITED;
                        break;
                    case ZoneFaultCondition.Shunted: //Bypass
                        maskbits = ZONESTATUS_SHUNTED;
                        break;
                    case ZoneFaultCondition.Tamper:
                        maskbits = ZONESTATUS_TAMPER;
                        break;
                    case ZoneFaultCondition.Trouble:
                        maskbits = ZONESTATUS_TROUBLE;
                        break;
                    case ZoneFaultCondition.LowBattery:
                        maskbits = ZONESTATUS_LOWBATTERY;
                        break;
                    case ZoneFaultCondition.Lost:
                        maskbits = ZONESTATUS_LOST;
                        break;
                    case ZoneFaultCondition.AlarmMemoryFaulted:
                        maskbits = ZONESTATUS_ALARMMEMFAULTED;
                        selectedByteIndex = 1;
                        break;
                    case ZoneFaultCondition.AlarmMemoryShunted:
                        maskbits = ZONESTATUS_ALARMMEMSHUNTED;
                        selectedByteIndex = 1;
                        break;
                }
                SetZoneStatus(type, nCurrentZoneIndex, ( (bytesRead[selectedByteIndex] & maskbits) == maskbits ));
            }
            return true;
        }
  
        /// <summary>
        /// Writes one flag of one zone entry. nCurrentZoneIndex must be a valid index into
        /// m_ZoneStatusList. Conditions not listed are ignored, and the method always returns true.
        /// </summary>
        protected bool SetZoneStatus(ZoneFaultCondition faultCondition, int nCurrentZoneIndex, bool blnStatus)
        {
            switch (faultCondition)
            {
                case ZoneFaultCondition.Faulted:
                    m_ZoneStatusList[nCurrentZoneIndex].Faulted = blnStatus;
                    break;
                case ZoneFaultCondition.Inhibited:
                    m_ZoneStatusList[nCurrentZoneIndex].Inhibited = blnStatus;
                    break;
                case ZoneFaultCondition.Lost:
                    m_ZoneStatusList[nCurrentZoneIndex].Lost = blnStatus;
                    break;
                case ZoneFaultCondition.LowBattery:
                    m_ZoneStatusList[nCurrentZoneIndex].LowBattery = blnStatus;
                    break;
                case ZoneFaultCondition.Shunted:
                    m_ZoneStatusList[nCurrentZoneIndex].Shunted = blnStatus;
                    break;
                case ZoneFaultCondition.Tamper:
                    m_ZoneStatusList[nCurrentZoneIndex].Tamper = blnStatus;
                    break;
                case ZoneFaultCondition.Trouble:
                    m_ZoneStatusList[nCurrentZoneIndex].Trouble = blnStatus;
                    break;
                case ZoneFaultCondition.AlarmMemoryFaulted:
                    m_ZoneStatusList[nCurrentZoneIndex].AlarmMemoryFaulted = blnStatus;
                    break;
                case ZoneFaultCondition.AlarmMemoryShunted:
                    m_ZoneStatusList[nCurrentZoneIndex].AlarmMemoryShunted = blnStatus;
                    break;
                default:
                    break;
            }
            return true;
        }

        #endregion

        #region Transfer Account Number

        private bool TransferAccountNumber(IProcedureDeviceProperty prop)
        {
            // Looks up the PanelID property definition of device map "211", then searches the
            // module list for the first module with device number 79 and type ID "211".
            DeviceMap.DeviceMapProperty deviceMap = this.m_DeviceMapLoader.DeviceMapDefinitions["211"].ExternalProperties[DeviceMap.PROPERTY_ALIAS.PanelID];
            INXModuleInfo moduleInfo = null;
            foreach (INXModuleInfo module in m_ModuleList)
            {
                if (module.DeviceNumber == 79 && module.DeviceTypeInfo.ID == "211")
                {
                    moduleInfo = module;
                    break;
                }
            }
            // The direct write path applies only to TCP/IP, to the property whose ID is the panel
            // type plus ".1000.1020", and to restore actions. If that module is missing or the
            // transfer fails, ActionResult is left untouched, so the returned result reflects
            // whatever value it already had.
            if ((this.CommunicationType == DEV_TYPE.DEVTYPE_TCPIP)
                && (prop.ID == this.PanelSession.Settings.PanelID.Type.ID + ".1000.1020")
                && ((prop.Action == PROPERTYACTION.DownloadRestore) || (prop.Action == PROPERTYACTION.UploadRestore)))
            {
                if (moduleInfo != null)
                {
                    DeviceMap.MemoryMap accountMap = deviceMap.MemoryMaps.GetByIndex(0);

                    CMemoryBlockAction memBlock = GetMemoryBlockAction(accountMap.ByteAddress
                        , moduleInfo
                        , accountMap.ByteSize
                        , MemoryAction.Write
                        , CONST_EEPROM);
                    // The value is encoded as hexadecimal into a block built from the first memory
                    // map of the PanelID definition. After a successful transfer it is decoded
                    // back, so prop.Value shows what the memory holds.
                    CDataFormats.CopyToMemory_Hexadecimal(prop.Value, memBlock, deviceMap.Attributes, accountMap.BitSize);
                    if (TransferMemory(memBlock))
                    {
                        object value = "";
                        CDataFormats.CopyFromMemory_Hexadecimal(memBlock, ref value, deviceMap.Attributes, accountMap.BitSize);
                        prop.Value = value;
                        prop.ActionResult = ACTIONRESULT.SUCCESS;
                    }
                }
            }
            else
            {
                // Blind restores skip encoding the value into memory, so the blocks are
                // transferred as they already are.
                if (prop.Action != PROPERTYACTION.DownloadBlindRestore)
                    (prop as DeviceData.CProcedureDeviceProperty).ValueToMemory();
                // Blocks are transferred in order, and the first failure sets the result to NONE
                // and stops. Blocks before it remain marked as successful. With no blocks at all,
                // ActionResult keeps its prior value.
                foreach (IMemoryBlockAction memblock in (prop as IMemoryDeviceProperty).MemoryBlocks)
                {
                    if (TransferMemory(memblock))
                    {
                        prop.ActionResult = ACTIONRESULT.SUCCESS;
                        memblock.ActionResult = ACTIONRESULT.SUCCESS;
                    }
                    else
                    {
                        prop.ActionResult = ACTIONRESULT.NONE;
                        break;
                    }
                }
                if (prop.ActionResult == ACTIONRESULT.SUCCESS)
                    (prop as DeviceData.CProcedureDeviceProperty).ValueFromMemory();
            }
            return (prop.ActionResult == ACTIONRESULT.SUCCESS);
        }
        #endregion

        #region Traceability

        /// <summary>
        /// A property whose parent is a known module, and whose name contains that module's type
        /// name, reads the module's traceability from its device number. An unknown parent reads
        /// the panel's data at address 8. A known parent with a non-matching name reads nothing
        /// here and uses the panel's existing data.
        /// </summary>
        private bool TransferTraceability(IProcedureDeviceProperty prop)
        {
            int module = GetModuleIndex(prop.ParentID);
            INXModuleInfo moduleInfo = null;
            ITraceability traceabililty = m_Traceabililty;
            if (module >= 0)
            {
                moduleInfo = m_ModuleList[module];
                if (moduleInfo != null && moduleInfo.DeviceTypeInfo != null && prop.Name.IndexOf(moduleInfo.DeviceTypeInfo.Name) >= 0)
                {
                    traceabililty = moduleInfo.Traceabililty;
                    ReadTraceability(moduleInfo.Traceabililty, moduleInfo.DeviceNumber);
                }
            }
            else
            {
                ReadTraceability(m_Traceabililty,8);
            }

            // The field is chosen by the property name's suffix. A name with none of these
            // suffixes leaves ActionResult unchanged.
            if (prop.Name.EndsWith(".SiteID"))
            {
                prop.Value = traceabililty["SiteID"];
                prop.ActionResult = ACTIONRESULT.SUCCESS;
            }
            else if (prop.Name.EndsWith(".SerialNumber"))
            {
                prop.Value = traceabililty["SerialNumber"];
                prop.ActionResult = ACTIONRESULT.SUCCESS;
            }
            else if (prop.Name.EndsWith(".MfgDate"))
            {
                prop.Value = traceabililty["MfgDate"];
                prop.ActionResult = ACTIONRESULT.SUCCESS;
            }
            else if (prop.Name.EndsWith(".DevType"))
            {
                prop.Value = traceabililty["DevType"];
                prop.ActionResult = ACTIONRESULT.SUCCESS;
            }
            else if (prop.Name.EndsWith(".Revision"))
            {
                prop.Value = traceabililty["Revision"];
                prop.ActionResult = ACTIONRESULT.SUCCESS;
            }
            else if (prop.Name.EndsWith(".TesterCodeVersion"))
            {
                prop.Value = traceabililty["TesterCodeVersion"];
                prop.ActionResult = ACTIONRESULT.SUCCESS;
            }

            return prop.ActionResult == ACTIONRESULT.SUCCESS;
        }

        #endregion
    }
}
