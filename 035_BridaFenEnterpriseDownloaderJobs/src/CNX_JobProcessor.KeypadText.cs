/*
 * Implements the NX job processor's keypad-text transfer and its module type, version and
 * device-number reads. CallTransferProcedure routes each device property to a handler by its
 * procedure name. TransferKeypadText finds the target module and loads the keypad language
 * settings from EEPROM into fields, which persist across calls. It then picks a language id, ANSI
 * code page and table type for the module model, reads or writes a 16-byte EEPROM block, and
 * converts between text and stored bytes in both directions. The module handlers resolve the
 * module list and index into it with the number parsed from the property name.
 */
using System;
using System.Text;
using CommonObjects;
using RemotingJobServer;
using CommonTools;
using BridaFen.Enterprise.Downloader.Procedures;
using BridaFen.Enterprise.Downloader.Communications;
using BridaFen.Enterprise.Downloader.Security;
using BridaFen.Enterprise.Downloader.Panels;
using BridaFen.Enterprise.Downloader.Panels.NX_Panels;
using BridaFen.Enterprise.Downloader.DeviceData;
using BridaFen.Enterprise.Downloader.Jobs;
using BridaFen.Enterprise.Downloader.Jobs.Processor;
using BridaFen.Enterprise.Downloader.Jobs.JobParser;
using BridaFen.Enterprise.Downloader.MemoryTools;

using System.Diagnostics;

namespace BridaFen.Enterprise.Downloader.Jobs.NX_JobProcessor
{
    public partial class CNX_JobProcessor : CJobProcessor
    {
        #region TraceResponse Method - for debugging only
        /// <summary>
        /// Writes a debug trace line for a procedure call's outcome. For two known successful
        /// response names it also writes one line per returned parameter, by position. The empty
        /// catch at the end swallows any exception raised here, so a tracing error does not reach
        /// the caller.
        /// </summary>
        protected void TraceResponse(IProcedureRequest request, IProcedureResponse response)
        {
            try
            {
                // Success needs both objects and the response's own Succeeded flag. Any other
                // combination, including a null response, takes the FAILED branch, which prints a
                // timestamp.
                if (request != null && response != null && response.Succeeded)
                {
                    System.Diagnostics.Trace.WriteLine(
                        string.Format("\n>>>>>>>>>>>> {0}.CallProcedure SUCCEEDED : "
                                    + "request = {1}, response = {2} <<<<<<<<<<<<\n",
                                    this.GetType().Name, request.Name, response.Name));
                }
                else
                {
                    System.Diagnostics.Trace.WriteLine(
                        string.Format("\n>>>>>>>>>>>> {0}.CallProcedure FAILED : "
                                    + "request = {1} [{2}]<<<<<<<<<<<<\n",
                                    this.GetType().Name,
                                    (request == null) ? "<null>" : request.Name,
                                    DateTime.Now.ToString("h:mm:ss.fff")));
                }
                // Parameter dumps are positional: "ConfigurationString" traces indices 0 to 5
                // under the labels below, "AccountNumberResponse" traces only index 0, and other
                // names print nothing extra.
                if (response.Succeeded)
                {
                    switch (response.Name)
                    {
                        case "ConfigurationString":
                            System.Diagnostics.Trace.WriteLine(
                                string.Format("\tManufacturers Code : {0}",
                                ParameterString(response[0])));
                            System.Diagnostics.Trace.WriteLine(
                                string.Format("\tProduct Code : {0}",
                                ParameterString(response[1])));
                            System.Diagnostics.Trace.WriteLine(
                                string.Format("\tRevision Level : {0}",
                                ParameterString(response[2])));
                            System.Diagnostics.Trace.WriteLine(
                                string.Format("\tBufferSize : {0}",
                                ParameterString(response[3])));
                            System.Diagnostics.Trace.WriteLine(
                                string.Format("\tOEMCode : {0}",
                                ParameterString(response[4])));
                            System.Diagnostics.Trace.WriteLine(
                                string.Format("\tCountryCode : {0}",
                                ParameterString(response[5])));
                            break;
                        case "AccountNumberResponse":
                            System.Diagnostics.Trace.WriteLine(
                                string.Format("\tAccountNumber : {0}",
                                ParameterString(response[0])));
                            break;
                    }
                }
            }
            catch (Exception) { }
        }
        #endregion TraceResponse Method - for debugging only

        #region ParameterString Method - for debugging only
        /// <summary>
        /// Returns the parameter's ToString() text, or "&lt;null&gt;" for a null reference, so the
        /// trace lines above can print absent values.
        /// </summary>
        protected string ParameterString(object param)
        {
            if (param != null)
            {
                return param.ToString();
            }
            return "<null>";
        }
        #endregion ParameterString Method - for debugging only

        #region CallTransferProcedure Methods
        /// <summary>
        /// Routes a property to its handler by the name in prop.ProcName and returns that handler's
        /// success flag. Any unrecognized name returns false without touching the property. The
        /// module procedures are matched in the first switch and everything else in the second.
        /// </summary>
        protected bool CallTransferProcedure(IProcedureDeviceProperty prop)
        {
            string strCommandID = prop.ProcName;
            string strCommandName = prop.ID;

            switch (strCommandID)
            {
                case "TransferModuleType":
                    return TransferModuleType(prop);
                case "TransferModuleVersion":
                    return TransferModuleVersion(prop);
                case "TransferModuleDeviceNumber":
                    return TransferModuleDeviceNumber(prop);
                default:
                    break;
            }

            switch (strCommandID)
            {
                case "TransferZoneStatus":
                    return TransferZoneStatus(prop);
                case "TransferControlPanelStatus":
                    return TransferControlPanelStatus(prop);
                case "TransferPartitionStatus":
                    return TransferPartitionStatus(prop);
                case "TransferStatusDateTime":
                    return TransferStatusDateTime(prop);

                case "TransferArmDisarmCommand":
                    return TransferArmDisarmCommand(prop);
                case "TransferUserCode":
                    return TransferUserCode(prop);
                // The digit-count, duress-code and go-to-program-code procedures all go to
                // TransferUserCode, so any difference between them is decided inside that method
                // from the property it receives.
                case "TransferUserCodeDigitCount":
                    return TransferUserCode(prop);
                case "TransferDuressCode":
                    return TransferUserCode(prop);
                case "TransferGoToProgramCode":
                    return TransferUserCode(prop);
                case "TransferKeypadText":
                    return TransferKeypadText(prop);

                case "TransferAccountNumber":
                    return TransferAccountNumber(prop);
                case "TransferTraceability":
                    return TransferTraceability(prop);

                default:
                    break;
            }
            return false;
        }
        #endregion CallTransferProcedure Methods

        #region TransferKeypadText
        /// <summary>
        /// Reads or writes one 16-byte keypad text entry in a module's EEPROM and leaves the
        /// resulting text in prop.Value. Returns false when no module matches, when the model is
        /// neither an NX-148E nor an NX-1048 variant, when the language read fails, or when the
        /// memory transfer fails.
        /// </summary>
        protected bool TransferKeypadText(IProcedureDeviceProperty prop)
        {
            IMemoryBlockAction blockAction = null;
            int iMemoryAddress = 0;
            bool success = false;
            byte nCountryCode = 0;
            int iAnsiCodePage = 0;
            int dwLanguage = 0;

            // The index parsed from the property's ParentID, or -1 if it has none, chooses between
            // several modules of the same type.
            int iParentDevNum = this.GetModuleIndex(prop.ParentID);
            INXModuleInfo moduleInfo = null;

            // A module matches when its type name appears in the property name. The one whose
            // Index equals the parent index wins and ends the search; otherwise the first match in
            // list order is kept. Example: matches with Index 0 and 2 and a parent index of 2 give
            // the second; a parent index of -1 gives the first.
            foreach (INXModuleInfo info in this.m_ModuleList)
            {
                if (info != null 
                    && info.DeviceTypeInfo != null 
                    && !string.IsNullOrEmpty(info.DeviceTypeInfo.Name))
                {
                    if (prop.Name.IndexOf(info.DeviceTypeInfo.Name) >= 0)
                    {
                        if (info.Index == iParentDevNum)
                        {
                            moduleInfo = info;
                            break;
                        }
                        if (moduleInfo == null)
                        {
                            moduleInfo = info;
                        }
                    }
                }
            }

            if (moduleInfo != null)
            {
                Globalization.LANGUAGE_TYPE keypadLanguageType = Globalization.LANGUAGE_TYPE.LANGUAGE_TYPE__NOT_SET; //Invalid value instead of 0
                // Only the first write through this processor sets the flag and records that
                // module's device number; later writes leave both unchanged.
                if (!m_bLCD_Written && prop.Action == PROPERTYACTION.WRITE)
                {
                    m_bLCD_Written = true;
                    m_iLCD_Written_Device = moduleInfo.DeviceNumber;
                }

                if (moduleInfo.DeviceTypeInfo.Name == CONST_NX_148E || moduleInfo.DeviceTypeInfo.Name == CONST_NX_148E_RF)
                {
                    #region NX-148E
                    // The language slot comes from the ".C_KeypadTextLangN." segment after the
                    // type name. A property without such a segment is treated as slot 1.
                    if (prop.Name.IndexOf(moduleInfo.DeviceTypeInfo.Name + ".C_KeypadTextLang2.") >= 0)
                    {
                        this.KEYPAD_LANGUAGE_NUM = 2;
                    }
                    else if (prop.Name.IndexOf(moduleInfo.DeviceTypeInfo.Name + ".C_KeypadTextLang1.") >= 0)
                    {
                        this.KEYPAD_LANGUAGE_NUM = 1;
                    }
                    else
                    {
                        this.KEYPAD_LANGUAGE_NUM = 1;
                    }

                    // A zero in either cached value means the settings are not loaded yet, so they
                    // are read from the module. TransferNX148EKeypadLanguage replaces zeros with
                    // nonzero defaults, so after one successful read this check stays false and
                    // later calls skip the read.
                    if (this.KEYPAD_LANGUAGE_CODE == 0 || this.KEYPAD_INSTALL == 0)
                    {
                        if (!TransferNX148EKeypadLanguage(moduleInfo))
                            return false;
                    }

                    Trace.WriteLine("KEYPAD_INSTALL = " + KEYPAD_INSTALL);
                    Trace.WriteLine("KEYPAD_LANGUAGE_CODE = " + KEYPAD_LANGUAGE_CODE);
                    Trace.WriteLine("KEYPAD_LANGUAGE_NUM = " + KEYPAD_LANGUAGE_NUM);

                    iMemoryAddress = this.GetMemoryAddressFromProperty(prop);
                    // The language id is built from the cached language code plus the slot number,
                    // and the code page is that language id's default. This model passes
                    // LANGUAGE_TYPE__NOT_SET to the conversion tables, unlike the NX-1048 branch.
                    dwLanguage = Globalization.GetDwLanguageID(KEYPAD_LANGUAGE_CODE, KEYPAD_LANGUAGE_NUM);

                    iAnsiCodePage = Globalization.GetDefaultLanguageAnsiCodePage(dwLanguage);

                    keypadLanguageType = Globalization.LANGUAGE_TYPE.LANGUAGE_TYPE__NOT_SET;
                    #endregion NX-148E
                }
                else if (moduleInfo.DeviceTypeInfo.Name == CONST_NX_1048 || moduleInfo.DeviceTypeInfo.Name == CONST_NX_1048_R_W)
                {
                    #region NX-1048
                    // Same slot parsing as the NX-148E branch but with four slots, checked from 4
                    // down to 1.
                    if (prop.Name.Contains(moduleInfo.DeviceTypeInfo.Name + ".C_KeypadTextLang4."))
                    {
                        this.KEYPAD_LANGUAGE_NUM = 4;
                    }
                    else if (prop.Name.Contains(moduleInfo.DeviceTypeInfo.Name + ".C_KeypadTextLang3."))
                    {
                        this.KEYPAD_LANGUAGE_NUM = 3;
                    }
                    else if (prop.Name.Contains(moduleInfo.DeviceTypeInfo.Name + ".C_KeypadTextLang2."))
                    {
                        this.KEYPAD_LANGUAGE_NUM = 2;
                    }
                    else if (prop.Name.Contains(moduleInfo.DeviceTypeInfo.Name + ".C_KeypadTextLang1."))
                    {
                        this.KEYPAD_LANGUAGE_NUM = 1;
                    }
                    else
                    {
                        this.KEYPAD_LANGUAGE_NUM = 1;
                    }

                    // The language data is loaded again while any of the four LCID slots or the
                    // install value is still zero.
                    if (this.KEYPAD_MDK_LANGUAGE_LCID[0] == 0
                        || this.KEYPAD_MDK_LANGUAGE_LCID[1] == 0
                        || this.KEYPAD_MDK_LANGUAGE_LCID[2] == 0
                        || this.KEYPAD_MDK_LANGUAGE_LCID[3] == 0
                        || this.KEYPAD_INSTALL == 0)
                    {
                        if (!TransferNX1048KeypadLanguage(moduleInfo, ref nCountryCode))
                            return false;
                    }

                    Trace.WriteLine("KEYPAD_INSTALL = " + KEYPAD_INSTALL);
                    Trace.WriteLine(string.Format("KEYPAD_MDK_LANGUAGE_LCID:  0x{0:X}  0x{1:X}  0x{2:X}  0x{3:X}",
                        this.KEYPAD_MDK_LANGUAGE_LCID[0],
                        this.KEYPAD_MDK_LANGUAGE_LCID[1],
                        this.KEYPAD_MDK_LANGUAGE_LCID[2],
                        this.KEYPAD_MDK_LANGUAGE_LCID[3]));
                    Trace.WriteLine("KEYPAD_LANGUAGE_NUM = " + KEYPAD_LANGUAGE_NUM);

                    iMemoryAddress = this.GetMemoryAddressFromProperty(prop);
                    // The slot number, 1 to 4, indexes the LCID array at slot − 1; for example
                    // ".C_KeypadTextLang3." uses KEYPAD_MDK_LANGUAGE_LCID[2]. The code page is
                    // that culture's ANSI code page from .NET's CultureInfo, and the table type is
                    // KEYPAD_LANGUAGE.
                    dwLanguage = Globalization.GetDwLanguageDistributor(this.KEYPAD_MDK_LANGUAGE_LCID[this.KEYPAD_LANGUAGE_NUM - 1]);
                    iAnsiCodePage = System.Globalization.CultureInfo.GetCultureInfo(this.KEYPAD_MDK_LANGUAGE_LCID[this.KEYPAD_LANGUAGE_NUM - 1]).TextInfo.ANSICodePage;
                    keypadLanguageType = Globalization.LANGUAGE_TYPE.KEYPAD_LANGUAGE;
                    #endregion NX-1048
                }
                else
                {
                    return false;
                }

                Trace.WriteLine("dwLanguage   = 0x" + dwLanguage.ToString("X"));
                Trace.WriteLine("AnsiCodePage = " + iAnsiCodePage.ToString() + " - 0x" + iAnsiCodePage.ToString("X"));

                // Both directions use a 16-byte EEPROM block at the property's address on the
                // chosen module. A write fills the block from the converted text before the
                // transfer.
                if (prop.Action == PROPERTYACTION.WRITE)
                {
                    // Set the keypad array
                    byte[] keypadTextBytes = this.SetKeypadArray(prop.Value.ToString(), dwLanguage, iAnsiCodePage, keypadLanguageType);

                    blockAction = GetMemoryBlockAction(iMemoryAddress,
                                                        moduleInfo,
                                                        16,
                                                        MemoryAction.WRITE,
                                                        CONST_EEPROM);
                    // SetKeypadArray always returns exactly 16 bytes, so this range covers the
                    // whole block starting at offset 0.
                    blockAction.SetRange(0, keypadTextBytes);
                }
                else if (prop.Action == PROPERTYACTION.READ)
                {
                    blockAction = GetMemoryBlockAction(iMemoryAddress,
                                                        moduleInfo,
                                                        16,
                                                        MemoryAction.READ,
                                                        CONST_EEPROM);
                }

                // After a write, the displayed value is decoded from the block that was sent. So
                // prop.Value holds the text as stored, which can differ from the input after
                // truncation to 16 bytes or table mapping.
                success = TransferMemory(blockAction);

                if (success)
                {
                    CMemoryBlockActionOptimizer.TraceBlock(blockAction);
                    prop.Value = SetDisplayedArray(blockAction, dwLanguage, iAnsiCodePage, keypadLanguageType);
                    prop.ActionResult = ACTIONRESULT.SUCCESS;
                    success = true;

                    Trace.WriteLine("KeypadText: " + prop.Value);
                }
                else
                {
                    // On failure prop.ActionResult is left as it was and false is returned.
                    Trace.WriteLine(">>>>>>>>>>>>> Memory " + ((prop.Action == PROPERTYACTION.READ) ? "Read" : "Write") + " failed for: " + prop.Name);
                }
            }
            return success;
        }

        /// <summary>
        /// Reads two bytes from EEPROM byte address 13 of the module: byte 0 goes to KEYPAD_INSTALL
        /// and byte 1 to KEYPAD_LANGUAGE_CODE. Zeros are replaced with 5 and 11, so after a
        /// successful read both fields are nonzero. On a failed transfer the block's ActionResult
        /// is copied to the module, the fields are left unchanged and false is returned.
        /// </summary>
        public bool TransferNX148EKeypadLanguage(INXModuleInfo moduleInfo)
        {
            CMemoryBlockAction blockAction = GetMemoryBlockAction(13, moduleInfo, 2, MemoryAction.READ, CONST_EEPROM);
            if (TransferMemory(blockAction))
            {
                Trace.WriteLine("**** CURRENT MEMORY = " + blockAction.ToString());
                if (blockAction.Count > 0)
                {
                    this.KEYPAD_INSTALL = blockAction[0];
                }
                if (blockAction.Count > 1)
                {
                    this.KEYPAD_LANGUAGE_CODE = blockAction[1];
                }

                if (this.KEYPAD_INSTALL == 0)
                {
                    this.KEYPAD_INSTALL = 5;
                }
                if (this.KEYPAD_LANGUAGE_CODE == 0)
                {
                    this.KEYPAD_LANGUAGE_CODE = 11;
                }
            }
            else
            {
                Trace.WriteLine("******* FAILED: 'TransferKeypadText' procedure");
                moduleInfo.ActionResult = blockAction.ActionResult;
                return false;
            }

            return true;
        }

        /// <summary>
        /// Loads NX-1048 keypad language data in two reads. The first reads one byte at the module
        /// type's country-code address into nCountryCode and sets KEYPAD_INSTALL to 1. The second
        /// reads 12 bytes at the address of language slot 1, holding four 3-character ISO language
        /// names back to back, and maps each name to an LCID. Either failed transfer copies its
        /// ActionResult to the module and returns false. A failure in the second read leaves
        /// KEYPAD_INSTALL already set to 1.
        /// </summary>
        public bool TransferNX1048KeypadLanguage(INXModuleInfo moduleInfo, ref byte nCountryCode)
        {
            int iExtMemAddress = this.GetCountryCodeMemoryAddress(moduleInfo.DeviceTypeInfo.ID);
            CMemoryBlockAction blockAction = GetMemoryBlockAction(iExtMemAddress, moduleInfo, 1, MemoryAction.READ, CONST_EEPROM);
            if (TransferMemory(blockAction))
            {
                Trace.WriteLine("**** CURRENT MEMORY = " + blockAction.ToString());
                if (blockAction.Count > 0)
                {
                    nCountryCode = blockAction[0];
                }
                this.KEYPAD_INSTALL = 1;
            }
            else
            {
                Trace.WriteLine("******* FAILED: 'TransferKeypadText' procedure");
                moduleInfo.ActionResult = blockAction.ActionResult;
                return false;
            }

            iExtMemAddress = this.GetLanguageIDMemoryAddress(1, moduleInfo.DeviceTypeInfo.ID);
            blockAction = GetMemoryBlockAction(iExtMemAddress, moduleInfo, 12, MemoryAction.READ, CONST_EEPROM);
            if (TransferMemory(blockAction))
            {
                Trace.WriteLine("**** CURRENT MEMORY = " + blockAction.ToString());
                // With fewer than 12 bytes returned, the LCID array keeps its previous values. The
                // layout is characters 0–2 for slot 1, 3–5 for slot 2, 6–8 for slot 3 and 9–11 for
                // slot 4.
                if (blockAction.Count >= 12)
                {
                    string sldMem = blockAction.ToAsciiString();
                    this.KEYPAD_MDK_LANGUAGE_LCID[0] = Globalization.GetLCIDFromISOLanguageName(sldMem.Substring(0, 3));
                    this.KEYPAD_MDK_LANGUAGE_LCID[1] = Globalization.GetLCIDFromISOLanguageName(sldMem.Substring(3, 3));
                    this.KEYPAD_MDK_LANGUAGE_LCID[2] = Globalization.GetLCIDFromISOLanguageName(sldMem.Substring(6, 3));
                    this.KEYPAD_MDK_LANGUAGE_LCID[3] = Globalization.GetLCIDFromISOLanguageName(sldMem.Substring(9, 3));
                }

                if (this.KEYPAD_INSTALL == 0)
                {
                    this.KEYPAD_INSTALL = 1;
                }
            }
            else
            {
                Trace.WriteLine("******* FAILED: 'TransferKeypadText' procedure");
                moduleInfo.ActionResult = blockAction.ActionResult;
                return false;
            }

            return true;
        }

        /// <summary>
        /// Builds a memory block request from byte units, multiplying the address and size by 8
        /// because the address and block are given in bits. Example: byte address 13 and 2 bytes
        /// become bit 104 and 16 bits. ExtAddress carries the module's device number, tying the
        /// access to that module; the panel's BitAddressing setting is passed through as is.
        /// </summary>
        private CMemoryBlockAction GetMemoryBlockAction(int byteAddress, INXModuleInfo moduleInfo, int byteSize, MemoryAction memAction, string memoryType)
        {
            CMemoryAddress memAddr = new CMemoryAddress(this.NXPanelInfo.BitAddressing, byteAddress * 8);
            memAddr.ExtAddress = moduleInfo.DeviceNumber;

            return new CMemoryBlockAction(memAddr,
                                        byteSize * 8,
                                        memoryType,
                                        memAction);
        }

        #region NX-1048 Property Conversions
        /// <summary>
        /// Get Memory Address for Special Access
        /// </summary>
        private int GetCountryCodeMemoryAddress(string strDeviceNo)
        {
            // Resolves the address from a fixed property path under the given device type id; the
            // numeric segments are used as they stand.
            string strPropId = strDeviceNo + ".1182.1183";
            return this.GetMemoryAddressFromPropertyID(strPropId, strDeviceNo);
        }

        /// <summary>
        /// Get Memory Address for Special Access
        /// </summary>
        private int GetLanguageIDMemoryAddress(int intLanguageID, string strDeviceNo)
        {
            // The language number is 1-based but the index in the property path is 0-based.
            // Example: language 1 with device id "D" becomes "D.1195(0).1197".
            intLanguageID--;
            string strPropId = strDeviceNo + ".1195(" + intLanguageID + ").1197";
            return this.GetMemoryAddressFromPropertyID(strPropId, strDeviceNo);
        }
        #endregion

        #region CNX148E Keypad Procedure
        /// <summary>
        /// Converts text to the 16 bytes written to a keypad entry. The conversion tables for the
        /// language and table type are loaded, the text is encoded with the code page, each byte is
        /// mapped through the stored table, and the result is cut or padded with 0x20 to exactly 16
        /// bytes. Example: "HELLO" gives 5 mapped bytes followed by 11 bytes of 0x20, while a
        /// 20-character text keeps only its first 16 bytes.
        /// </summary>
        private byte[] SetKeypadArray(string keypadText, int dwLanguage, int iCodePageNumber, Globalization.LANGUAGE_TYPE keypadLanguageType)
        {
            Conversion conv = new Conversion();
            
            conv.LoadTextArrays(dwLanguage, keypadLanguageType);
            Encoding encoding = Encoding.GetEncoding(iCodePageNumber);
            byte[] temp = StoredArray(conv, encoding, keypadText);
            //Length must be 16
            byte[] ret = new byte[16];
            for (int i = 0; i < ret.Length; i++)
            {
                if (i < temp.Length)
                {
                    ret[i] = temp[i];
                }
                else
                {
                    ret[i] = 0x20;
                }
            }
            return ret;
        }

        /// <summary>
        /// Reverse of SetKeypadArray. The block's raw bytes are mapped through the displayed table
        /// for the same language and table type, then decoded with the same code page to give the
        /// text for prop.Value.
        /// </summary>
        private string SetDisplayedArray(IMemoryBlockAction currentMemory, int dwLanguage, int iCodePageNumber, Globalization.LANGUAGE_TYPE keypadLanguageType)
        {
            Conversion conv = new Conversion();

            conv.LoadTextArrays(dwLanguage, keypadLanguageType);
            Encoding encoding = Encoding.GetEncoding(iCodePageNumber);
            byte[] keypadText = currentMemory.ToArray();
            return DisplayedArray(conv, encoding, keypadText);
        }
        #endregion

        #region XXX
        /// <summary>
        /// Maps each encoded byte through conv.StoredTextArray, using the byte value (0–255) as the
        /// index. The output has the same length as the encoded text.
        /// </summary>
        public byte[] StoredArray(Conversion conv, Encoding encoding, string keypadText)
        {
            //GetBytes will actually remove unmatching chars, ex. non-ascii on english pc
            byte[] keypadTextBytes = encoding.GetBytes(keypadText);

            byte[] ret = new byte[keypadTextBytes.Length];
            for (int i = 0; i < keypadTextBytes.Length; i++)
            {
                ret[i] = conv.StoredTextArray[keypadTextBytes[i]];
            }
            return ret;
        }
        #endregion
        #region XXXX
        /// <summary>
        /// Maps each stored byte back through conv.DisplayedTextArray and decodes the result.
        /// Trailing spaces are trimmed only when the first character is not a space, so "AB"
        /// followed by 14 spaces becomes "AB". Text starting with a space, including an all-space
        /// entry, keeps its padding. The string is then cut at the first NUL character, if any.
        /// </summary>
        public string DisplayedArray(Conversion conv, Encoding encoding, byte[] keypadTextBytes)
        {
            byte[] temp = new byte[keypadTextBytes.Length];
            for (int i = 0; i < keypadTextBytes.Length; i++)
            {
                temp[i] = conv.DisplayedTextArray[keypadTextBytes[i]];
            }
            string ret = encoding.GetString(temp);
            if (ret[0] != ' ')
            {
                ret = ret.TrimEnd(' ');
            }

            if (ret.IndexOf('\0') >= 0)
            {
                ret = ret.Substring(0, ret.IndexOf('\0'));
            }

            return ret;
        }
        #endregion

        /// <summary>
        /// Extracts the module number from the parentheses after ".5480(", or after ".C_Modules("
        /// when the first marker is absent. Example: "X.C_Modules(3).Y" gives 3. Returns -1, with a
        /// trace line, for a null or empty id, a missing marker, a marker at the very start, no
        /// closing parenthesis, empty parentheses or non-numeric content.
        /// </summary>
        private int GetModuleIndex(string propStrID)
        {
            int idx = -1;
            if (!string.IsNullOrEmpty(propStrID))
            {
                // When neither marker is present this default stays in place, the IndexOf check
                // below fails and -1 results.
                string devID = ".5480(";

                if (propStrID.Contains(".5480("))
                {
                    devID = ".5480(";
                }
                else if (propStrID.Contains(".C_Modules("))
                {
                    devID = ".C_Modules(";
                }

                if (propStrID.IndexOf(devID) > 0)
                {
                    string tmp = propStrID.Substring(propStrID.IndexOf(devID) + devID.Length);
                    if (tmp.IndexOf(")") > 0)
                    {
                        tmp = tmp.Substring(0, tmp.IndexOf(")"));
                        if (!int.TryParse(tmp, out idx))
                        {
                            idx = -1;
                        }
                    }
                }
            }
            if (idx == -1)
            {
                Trace.WriteLine("GetModuleIndex(): Failed to get module index from property: " + propStrID);
            }
            return idx;
        }

        /// <summary>
        /// Returns the number formed by the digits right after the first '(' in the name, stopping
        /// at ')' or any non-digit. Returns -1 when there is no '(' or no digit follows it. The
        /// scan never reads the name's final character. Example: "Zone(12)" gives 12.
        /// </summary>
        private int GetPropertyIndex(string propName)
        {
            int bracket1 = propName.IndexOf('(');
            if (bracket1 >= 0)
            {
                string idxstr = "";
                bracket1++;
                for (int i = bracket1; i < propName.Length - 1; i++)
                {
                    if (propName[i] == ')' || !char.IsDigit(propName[i]))
                    {
                        break;
                    }
                    idxstr += propName[i].ToString();
                }
                if (idxstr.Length > 0)
                {
                    return Convert.ToInt32(idxstr);
                }
            }
            return -1;
        }

        /// <summary>
        /// Answers a read of a module's type id. ResolveModuleList supplies the module count, and
        /// the list's ActionResult is copied to the property first, so a failed resolve returns
        /// false with that result. A read whose name ends with PROPNAME_MODULE_TYPE and carries an
        /// in-range module index gets the module's type id and returns true. The value is
        /// MODULE_TYPE_UNKNOWN instead when the id is null or the module's own read failed. Other
        /// reads get an empty string; writes return false without setting a value.
        /// </summary>
        protected bool TransferModuleType(IProcedureDeviceProperty prop)
        {
            int moduleCnt = this.ResolveModuleList();
            int iModuleNumber = 0;

            prop.ActionResult = this.m_ModuleList.ActionResult;
            if (this.m_ModuleList.ActionResult != ACTIONRESULT.SUCCESS)
            {
                return false;
            }

            if (moduleCnt > 0)
            {
                if (prop.Action == PROPERTYACTION.READ)
                {
                    if (prop.Name.EndsWith(CNX_JobProcessor.PROPNAME_MODULE_TYPE))
                    {
                        iModuleNumber = this.GetModuleIndex(prop.Name);
                        if (iModuleNumber >= 0 && iModuleNumber < moduleCnt)
                        {
                            INXModuleInfo info = this.m_ModuleList[iModuleNumber];
                            if (info.DeviceTypeInfo.ID != null
                                && info.ActionResult == ACTIONRESULT.SUCCESS)
                            {
                                prop.Value = info.DeviceTypeInfo.ID;
                            }
                            else
                            {
                                prop.Value = MODULE_TYPE_UNKNOWN;
                            }
                            // Set on every successful type read, even when the value reported is
                            // MODULE_TYPE_UNKNOWN.
                            this.m_bAnyModulesUploaded = true;
                            return true;
                        }
                    }
                    prop.Value = string.Empty;
                    return false;
                }
                return false;
            }

            if (prop.Action == PROPERTYACTION.READ)
            {
                prop.Value = "";
            }

            return false;
        }

        /// <summary>
        /// Same flow as TransferModuleType but for the module's revision, with an empty string when
        /// the revision is null or the module failed. Unlike the type read, the property's
        /// ActionResult is then replaced by the module's own result while true is still returned.
        /// This method does not touch m_bAnyModulesUploaded.
        /// </summary>
        protected bool TransferModuleVersion(IProcedureDeviceProperty prop)
        {
            int moduleCnt = this.ResolveModuleList();
            int iModuleNumber = 0;

            prop.ActionResult = this.m_ModuleList.ActionResult;
            if (this.m_ModuleList.ActionResult != ACTIONRESULT.SUCCESS)
            {
                return false;
            }

            if (moduleCnt > 0)
            {
                if (prop.Action == PROPERTYACTION.READ)
                {
                    if (prop.Name.EndsWith(CNX_JobProcessor.PROPNAME_MODULE_VERSION))
                    {
                        iModuleNumber = this.GetModuleIndex(prop.Name);
                        if (iModuleNumber >= 0 && iModuleNumber < moduleCnt)
                        {
                            INXModuleInfo info = this.m_ModuleList[iModuleNumber];
                            if (info.DeviceTypeInfo.Revision != null
                                && info.ActionResult == ACTIONRESULT.SUCCESS)
                            {
                                prop.Value = info.DeviceTypeInfo.Revision;
                            }
                            else
                            {
                                prop.Value = string.Empty;
                            }
                            prop.ActionResult = info.ActionResult;
                            return true;
                        }
                    }
                    prop.Value = string.Empty;
                    return false;
                }
                return false;
            }

            if (prop.Action == PROPERTYACTION.READ)
            {
                prop.Value = "";
            }

            return false;
        }

        /// <summary>
        /// Same flow for the module's device number, which is reported even when that module's own
        /// read failed. Any miss on a read yields -1 instead of an empty string.
        /// </summary>
        protected bool TransferModuleDeviceNumber(IProcedureDeviceProperty prop)
        {
            int moduleCnt = this.ResolveModuleList();
            int iModuleNumber = 0;

            prop.ActionResult = this.m_ModuleList.ActionResult;
            if (this.m_ModuleList.ActionResult != ACTIONRESULT.SUCCESS)
            {
                return false;
            }

            if (moduleCnt > 0)
            {
                if (prop.Action == PROPERTYACTION.READ)
                {
                    if (prop.Name.EndsWith(CNX_JobProcessor.PROPNAME_MODULE_DEVICENUMBER))
                    {
                        iModuleNumber = GetModuleIndex(prop.Name);
                        if (iModuleNumber >= 0 && iModuleNumber < moduleCnt)
                        {
                            INXModuleInfo info = this.m_ModuleList[iModuleNumber];
                            prop.Value = info.DeviceNumber;
                            return true;
                        }
                    }
                    prop.Value = -1;
                    return false;
                }
                return false;
            }

            if (prop.Action == PROPERTYACTION.READ)
            {
                prop.Value = -1;
            }

            return false;
        }

        #endregion
    }
}
