/*
 * Builds and interprets EEPROM memory reads and writes for panel user codes, the go-to-program
 * code, the duress code and the code digit count. CNXDataConnection supplies the TransferMemory
 * delegate, which carries one block to or from the panel. CNXUserCodeData is given a CNXPanelInfo,
 * which selects the panel's code addresses, and then collects properties through AddProperty.
 * ResolveCodeDigitCount reads or writes the digit count directly over the connection, and only
 * after that does GetMemoryToTransfer turn the properties into block actions merged by a shared
 * optimizer. UpdateProperties later copies the transferred block data back into the properties, so
 * the memory action list, the optimizer and the digit count are state shared across these calls.
 */
using System;
using System.Diagnostics;
using RemotingJobServer;
using BridaFen.Enterprise.Downloader.Jobs;
using BridaFen.Enterprise.Downloader.DeviceData;
using BridaFen.Enterprise.Downloader.Panels;
using BridaFen.Enterprise.Downloader.Procedures;
using BridaFen.Enterprise.Downloader.Panels.NX_Panels;
using BridaFen.Enterprise.Downloader.Communications;
using BridaFen.Enterprise.Downloader.MemoryTools;
using DeviceMap;
using CommonTools;
using CommonTools.DataTypes;
using CommonTools.Collections;
using DeviceLib;

namespace BridaFen.Enterprise.Downloader.Jobs.NX_JobProcessor
{
    /// <summary>
    /// Holds the delegate through which CNXUserCodeData sends each memory block to the panel; the
    /// getter throws rather than return an unset delegate, so it must be assigned before any
    /// transfer is attempted.
    /// </summary>
    public class CNXDataConnection : INXDataConnection
    {
        protected TransferMemoryDelegate m_TransferMemoryDelegate;
        public TransferMemoryDelegate TransferMemory
        {
            get
            {
                if (m_TransferMemoryDelegate == null)
                {
                    throw new System.NullReferenceException("m_TransferMemoryDelegate delegate cannot be null.\n");
                }
                return m_TransferMemoryDelegate;
            }
            set { m_TransferMemoryDelegate = value; }
        }
    }

    /// <summary>
    /// Maps code-related device properties to bit addresses and sizes in panel EEPROM, where a code
    /// takes four bits per digit. Most layout results depend on both NXPanelInfo and a resolved
    /// digit count, which is what IsResolved checks.
    /// </summary>
    public class CNXUserCodeData
    {
        #region Public
        /// <summary>
        /// The invalid digit count value.
        /// </summary>
        public const int INVALID_DIGITCOUNT = -1;
        /// <summary>
        /// Constructor.  Must pass a CNXDataConnection instance.
        /// </summary>
        /// <param name="connection"></param>
        public CNXUserCodeData(INXDataConnection connection)
            : base()
        {
            // Clear runs before the connection is stored and fills in the same layout used for
            // panel types 110 and 140, so the object has addresses and a size even before
            // NXPanelInfo is assigned.
            Clear();
            m_NXDataConnection = connection;
        }
        #endregion

        #region Protected

        #region Variables
        protected CDeviceDataProperties m_UserCodeProperties = new CDeviceDataProperties();
        protected INXDataConnection m_NXDataConnection;
        protected CNXPanelInfo m_NXPanelInfo;
        /// <summary>
        /// Either INVALID_DIGITCOUNT or a supported four- or six-digit count; code sizes, addresses
        /// and variable code counts are all derived from it.
        /// </summary>
        protected int m_DigitCount;
        protected IMemoryBlockActions m_MemoryActions;
        /// <summary>
        /// Raised whenever MemoryActions changes; OptimizedMemoryBlockActions re-runs the optimizer
        /// only while this is true and otherwise returns the optimizer's cached blocks.
        /// </summary>
        protected bool m_NeedsOptimization;
        protected CMemoryBlockActionOptimizer m_MemoryOptimizer;

        /// <summary>
        /// Size in bytes of the user code area: CodeCount divides it by the bytes per code, and
        /// MaxCodeCount treats it as two digits per byte.
        /// </summary>
        protected int m_UserCodesMemorySize;
        /// <summary>
        /// These are bit addresses, not byte addresses; every block built from them is addressed
        /// through CMemoryAddress with the panel's BitAddressing.
        /// </summary>
        protected int m_UserCodesStartBitAddress;
        protected int m_DigitCountStartBitAddress;
        protected int m_GoToProgramCodeStartBitAddress;
        protected int m_DuressCodeStartBitAddress;

        protected IProcedureDeviceProperty m_DigitCountProperty;
        protected IProcedureDeviceProperty m_GoToProgramCodeProperty;
        protected IProcedureDeviceProperty m_DuressCodeProperty;
        #endregion

        /// <summary>
        /// Restores the default layout and discards the resolved digit count, the panel info, the
        /// pending memory actions, the collected user code properties and the digit count property.
        /// The go-to-program and duress properties are left in place.
        /// </summary>
        protected void Clear()
        {
            m_UserCodesStartBitAddress = 20480;
            m_UserCodesMemorySize = 198;
            m_DigitCountStartBitAddress = 1832;
            m_GoToProgramCodeStartBitAddress = 1840;
            m_DuressCodeStartBitAddress = 1880;
   
            m_DigitCount = CNXUserCodeData.INVALID_DIGITCOUNT;

            m_NXPanelInfo = null;
            m_NeedsOptimization = true;
            MemoryActions.Clear();
            m_NeedsOptimization = true;

            m_UserCodeProperties.Clear();

            m_DigitCountProperty = null;
        }
        /// <summary>
        /// Read through NXPanelInfo, so a panel must be assigned before any block is addressed.
        /// </summary>
        protected byte BitAddressing
        {
            get { return NXPanelInfo.BitAddressing; }
        }
        protected int DigitCount
        {
            get { return m_DigitCount; }
            // Only the two supported counts are accepted. Any accepted change clears
            // MemoryActions, because existing blocks were sized and placed using the old
            // CodeBitSize.
            set
            {
                if (value == CNX_FactoryDefaults.DEFAULT_FOURDIGITCOUNT ||
                    value == CNX_FactoryDefaults.DEFAULT_SIXDIGITCOUNT)
                {
                    m_DigitCount = value;
                    MemoryActions.Clear();
                }
                else
                {
                    throw new ArgumentOutOfRangeException("DigitCount", value, "DigitCount must be 4 or 6 digits.");
                }
            }
        }
        /// <summary>
        /// For variable-count panels the count follows from the area size and the bytes per code:
        /// 198 bytes with 4 digits (16 bits, 2 bytes) gives 99 codes, and with 6 digits (24 bits, 3
        /// bytes) gives 66. This needs a resolved digit count; fixed-count panels take
        /// UserCodeCount instead.
        /// </summary>
        protected int CodeCount
        {
            get
            {
                if (NXPanelInfo.HasVariableUserCodeCount)
                {
                    return (UserCodesMemorySize / (CodeBitSize / 8));
                }
                else
                {
                    return (NXPanelInfo.UserCodeCount);
                }
            }
        }
        /// <summary>
        /// The most codes the area could hold with four-digit codes, e.g. 198 bytes gives 99.
        /// CopyPropertyFromMemoryBlock uses it to report indexes past CodeCount as empty codes.
        /// </summary>
        protected int MaxCodeCount
        {
            get
            {
                if (NXPanelInfo.HasVariableUserCodeCount)
                {
                    return (UserCodesMemorySize / 2);  //Memory size assumes 1 byte per 2 userocde digits
                }
                else
                {
                    return (NXPanelInfo.UserCodeCount);
                }
            }
        }
        public CNXPanelInfo NXPanelInfo
        {
            get { return m_NXPanelInfo; }
            // Copies the chosen panel's code area start and size and its digit count,
            // go-to-program and duress addresses into the fields; an unknown type ID throws before
            // any field changes. The digit count is reset afterwards, so ResolveCodeDigitCount
            // must run again before codes can be laid out.
            set
            {
                //We need to fill in all of these fields based on the passed in type of panel.

                switch (value.PanelType.ID)
                {
                    case "135":  //NX585E = 135;
                        m_UserCodesStartBitAddress = 4296;
                        m_UserCodesMemorySize = 24;
                        m_DigitCountStartBitAddress = 1752; 
                        m_GoToProgramCodeStartBitAddress = 1760;
                        m_DuressCodeStartBitAddress = 1800;
                        break;
                    case "130":      //NX595E = 130;
                        m_UserCodesStartBitAddress = 4296;
                        m_UserCodesMemorySize = 120;
                        m_DigitCountStartBitAddress = 1752;  
                        m_GoToProgramCodeStartBitAddress = 1760;
                        m_DuressCodeStartBitAddress = 1800;
                        break;
                    case "125":      //NX595E = 125;
                        m_UserCodesStartBitAddress = 4296;
                        m_UserCodesMemorySize = 198;
                        m_DigitCountStartBitAddress = 1752;  
                        m_GoToProgramCodeStartBitAddress = 1760;
                        m_DuressCodeStartBitAddress = 1800;
                        break;
                    case "120":       //NX8 = 120;
                        m_UserCodesStartBitAddress = 20480;
                        m_UserCodesMemorySize = 24;
                        m_DigitCountStartBitAddress = 1832; 
                        m_GoToProgramCodeStartBitAddress = 1840;
                        m_DuressCodeStartBitAddress = 1880;
                        break;
                    case "115":      //NX8E = 115;
                        m_UserCodesStartBitAddress = 20480;
                        m_UserCodesMemorySize = 120;
                        m_DigitCountStartBitAddress = 1832; 
                        m_GoToProgramCodeStartBitAddress = 1840;
                        m_DuressCodeStartBitAddress = 1880;
                        break;
                    case "110":      //NX8V2 = 110;
                        m_UserCodesStartBitAddress = 20480;
                        m_UserCodesMemorySize = 198;
                        m_DigitCountStartBitAddress = 1832; 
                        m_GoToProgramCodeStartBitAddress = 1840;
                        m_DuressCodeStartBitAddress = 1880;
                        break;
                    case "103":    //NX1000 = 103;
                        m_UserCodesStartBitAddress = 20480; 
                        m_UserCodesMemorySize = 480;
                        m_DigitCountStartBitAddress = 1832; 
                        m_GoToProgramCodeStartBitAddress = 1840;
                        m_DuressCodeStartBitAddress = 1880;
                        break;
                    case "140":    //NX4V2 = 140;
                        m_UserCodesStartBitAddress = 20480;
                        m_UserCodesMemorySize = 198;
                        m_DigitCountStartBitAddress = 1832;
                        m_GoToProgramCodeStartBitAddress = 1840;
                        m_DuressCodeStartBitAddress = 1880;
                        break;
                    default:
                        throw new System.ArgumentException("Invalid NX Panel Type ID.", "PanelType");
                }
                m_DigitCount = CNXUserCodeData.INVALID_DIGITCOUNT;
                m_NXPanelInfo = value;
            }
        }

        /// <summary>
        /// True once AddProperty has accepted any property, including a lone digit count request.
        /// </summary>
        public bool AnyCodesToTransfer
        {
            get
            {
                return ((m_DigitCountProperty != null) || (m_UserCodeProperties.Count > 0) 
                    || (m_DuressCodeProperty != null) || (m_GoToProgramCodeProperty != null));
            }
        }

        /// <summary>
        /// Sorts a property by procedure name. User code properties accumulate, while a later digit
        /// count, go-to-program or duress property replaces the earlier one. Any other procedure
        /// name stores nothing and returns false.
        /// </summary>
        public bool AddProperty(IProcedureDeviceProperty prop)
        {
            switch (prop.ProcName)
            {
                case "TransferUserCode":
                    m_UserCodeProperties.Add(prop);
                    break;
                case "TransferUserCodeDigitCount":
                    m_DigitCountProperty = prop;
                    break;
                case "TransferGoToProgramCode":
                    m_GoToProgramCodeProperty = prop;
                    break;
                case "TransferDuressCode":
                    m_DuressCodeProperty = prop;
                    break;
                default:
                    return false;
            }
            return true;
        }
        /// <summary>
        /// Rebuilds the block list from the stored properties and returns the optimized blocks;
        /// while the digit count is unresolved the list is empty.
        /// </summary>
        public IMemoryBlockActions GetMemoryToTransfer()
        {
            CopyPropertiesToMemoryBlocks();
            return OptimizedMemoryBlockActions;
        }
        /// <summary>
        /// Copies data from the optimized blocks back into the properties; returns false without
        /// touching them while the panel or digit count is unknown.
        /// </summary>
        public bool UpdateProperties()
        {
            if (IsResolved)
            {
                CopyPropertiesFromMemoryBlocks();
                return true;
            }
            return false; 
        }
        /// <summary>
        /// Resolves the code length directly over the connection, outside the optimized block list.
        /// A get request, or no digit count property at all, reads the count from the panel; a set
        /// request writes six digits for a property value of 1 and four digits for anything else.
        /// Returns false when the transfer failed.
        /// </summary>
        public bool ResolveCodeDigitCount()
        {
            int digitCount = INVALID_DIGITCOUNT;
            if (m_DigitCountProperty != null)
            {
                if (m_DigitCountProperty.Action == PROPERTYACTION.PA_GET)
                {
                    digitCount = TransferCodeDigitCount(INVALID_DIGITCOUNT);  
                }
                else
                {
                    digitCount = Convert.ToInt32(m_DigitCountProperty.Value);    //0 : 1
                    digitCount = ((digitCount == 1)? CNX_FactoryDefaults.DEFAULT_SIXDIGITCOUNT : CNX_FactoryDefaults.DEFAULT_FOURDIGITCOUNT);
                    digitCount = TransferCodeDigitCount(digitCount);
                }
                m_DigitCountProperty.Value = ((byte)digitCount);

                if (digitCount != INVALID_DIGITCOUNT)
                {
                    // Converts the count to the 0/1 flag the property holds: for 6, 6/2 = 3 and 3
                    // & 1 = 1; for 4, 4/2 = 2 and 2 & 1 = 0. The division binds before the bitwise
                    // and.
                    m_DigitCountProperty.Value = CSimpleDataType.CastValue(digitCount/2 & 1, m_DigitCountProperty.DataType);
                    m_DigitCountProperty.ActionResult = ACTIONRESULT.SUCCESS;
                }
            }
            else
            {
                //m_DigitCountProperty can be null when we only want the number of digits for a code.
                digitCount = TransferCodeDigitCount(INVALID_DIGITCOUNT);
            }
            
            // Assigning through the setter clears MemoryActions, so blocks built for the previous
            // count are dropped.
            if (digitCount != INVALID_DIGITCOUNT)
            {
                 DigitCount = digitCount;
            }
            Trace.WriteLine(String.Format("ResolveCodeDigitCount RESULT = {0}", digitCount));

            return digitCount != INVALID_DIGITCOUNT;
        }
        #region Codes
        /// <summary>
        /// Finds the block already registered at this code's start address and size; null means no
        /// property for that index has been laid out.
        /// </summary>
        protected IMemoryBlockAction GetUserCodeMemoryAction(int nCodeIndex)
        {
            int nCodeAddress = UserCodeStartBitAddress(nCodeIndex);
            return MemoryActions.GetBlockStartingAt(nCodeAddress, CodeBitSize);
        }
        protected bool ContainsUserCodeAt(int nCodeIndex)
        {
            return (GetUserCodeMemoryAction(nCodeIndex) != null);
        }
        /// <summary>
        /// Bounded by CodeCount, so on variable-count panels the valid range shrinks when the digit
        /// count goes from four to six.
        /// </summary>
        protected bool IsValidUserCodeIndex(int nCodeIndex)
        {
            return ((nCodeIndex >= 0) && (nCodeIndex < CodeCount));
        }
        /// <summary>
        /// Reads the decimal digits after the first '(' in a property ID, e.g. UserCode(12) yields
        /// 12. The scan stops at ')', at any non-digit, or before the final character; with no '('
        /// or no digits after it the result is -1.
        /// </summary>
        protected int GetIndex(string propName)
        {
            int nIndex = propName.IndexOf('(');
            if (nIndex >= 0)
            {
                string nIndexStr = "";
                ++nIndex;
                for (int i = nIndex; i < propName.Length - 1; i++)
                {
                    if ((propName[i] == ')') || !Char.IsDigit(propName[i]))
                    {
                        break;
                    }
                    nIndexStr += propName[i].ToString();
                }
                if (nIndexStr.Length > 0)
                {
                    return (Convert.ToInt32(nIndexStr));
                }
            }
            return -1;
        }
        #endregion
        /// <summary>
        /// Four bits per digit: four-digit codes take 16 bits and six-digit codes take 24. While
        /// DigitCount is unresolved this evaluates to -4.
        /// </summary>
        protected int CodeBitSize
        {
            get
            {
                return (DigitCount * 4);
            }
        }
        #region Addressing

        protected int UserCodesMemorySize
        {
            get
            {
                return m_UserCodesMemorySize;
            }
        }
        protected int DigitCountStartBitAddress
        {
            get
            {
                return m_DigitCountStartBitAddress;
            }
        }

        protected int UserCodesStartBitAddress
        {
            get
            {
                return m_UserCodesStartBitAddress;
            }
        }

        protected int GoToProgramCodeStartBitAddress
        {
            get
            {
                return m_GoToProgramCodeStartBitAddress;
            }
        }

        protected int DuressCodeStartBitAddress
        {
            get
            {
                return m_DuressCodeStartBitAddress;
            }
        }
        /// <summary>
        /// Codes sit back to back from UserCodesStartBitAddress, e.g. index 2 with six-digit codes
        /// starts at 2 * 24 + 20480 = 20528.
        /// </summary>
        protected int UserCodeStartBitAddress(int nCodeIndex)
        {
            return ((CodeBitSize * nCodeIndex) + UserCodesStartBitAddress);
        }
        /// <summary>
        /// Created on first use and then reused; Clear and the DigitCount setter empty this list
        /// rather than replace it.
        /// </summary>
        protected IMemoryBlockActions MemoryActions
        {
            get
            {
                if (m_MemoryActions == null)
                {
                    m_MemoryActions = new CMemoryBlockActions();
                }
                return m_MemoryActions;
            }
        }
        /// <summary>
        /// Merges MemoryActions into blocks no larger than the panel's MaxMemoryWrite. The result
        /// is held by the shared optimizer, so any other use of the optimizer must set
        /// m_NeedsOptimization for this to be rebuilt.
        /// </summary>
        protected IMemoryBlockActions OptimizedMemoryBlockActions
        {
            get
            {
                if (m_NeedsOptimization)
                {
                    MemoryOptimizer.Optimize(MemoryActions, NXPanelInfo.MaxMemoryWrite);
                    m_NeedsOptimization = false;
                }
                return MemoryOptimizer.OptimizedBlocks;
            }
        }
        protected CMemoryBlockActionOptimizer MemoryOptimizer
        {
            get
            {
                if (m_MemoryOptimizer == null)
                {
                    m_MemoryOptimizer = new CMemoryBlockActionOptimizer();
                }
                return m_MemoryOptimizer;
            }
        }
        #endregion

        #region Implementation
        /// <summary>
        /// Both a panel and a digit count are needed, because addresses, code sizes and variable
        /// code counts derive from them.
        /// </summary>
        public bool IsResolved
        {
            get { return (NXPanelInfo != null) && (DigitCount != CNXUserCodeData.INVALID_DIGITCOUNT); }
        }

        /// <summary>
        /// Adds one read or write block for a code property. For a user code, an unparsable index
        /// or an unresolved state adds nothing, an index past CodeCount clears the value instead,
        /// and a second property for the same index throws. Digit count properties reach the
        /// default case and return, as ResolveCodeDigitCount transfers them.
        /// </summary>
        protected void CopyPropertyToMemoryBlock(IProcedureDeviceProperty prop)
        {
            IMemoryBlockAction memBlockAction = null;
            int nBitStartAddress = 0;
            int nSizeInBits = 0;
            bool bDoCopyOuterCase = false;

            switch ( prop.ProcName )
            {
                case "TransferUserCode":
                    {
                        int nCodeIndex = GetIndex(prop.ID);
                        if ((nCodeIndex >= 0) && IsResolved)
                        {
                            if (IsValidUserCodeIndex(nCodeIndex))
                            {
                                if (!ContainsUserCodeAt(nCodeIndex))
                                {
                                    nBitStartAddress = UserCodeStartBitAddress(nCodeIndex);
                                    nSizeInBits = CodeBitSize;
                                    bDoCopyOuterCase = true;
                                }
                                else
                                {
                                    throw new ArgumentException("A code with the specified index ({0})already exists in the UserCodeData", nCodeIndex.ToString());
                                }
                            }
                            else
                            {
                                prop.Value = "";
                            }
                        }
                        break;
                    }
                case "TransferGoToProgramCode":
                    nBitStartAddress = GoToProgramCodeStartBitAddress;
                    nSizeInBits = CodeBitSize;
                    bDoCopyOuterCase = true;
                    break;
                case "TransferDuressCode":
                    nBitStartAddress = DuressCodeStartBitAddress;
                    nSizeInBits = CodeBitSize;
                    bDoCopyOuterCase = true;
                    break;
                default:
                    return;
            }

            //Special Case
            if (bDoCopyOuterCase)
            {
                // Each code block uses the panel's bit addressing, extended address 8 and EEPROM
                // memory, matching the digit count block built in TransferCodeDigitCount.
                CMemoryAddress memAddr = new CMemoryAddress(BitAddressing, nBitStartAddress);
                memAddr.ExtAddress = 8;
                if (prop.Action == PROPERTYACTION.PA_SET)
  
                {
                    memBlockAction = new CMemoryBlockAction(memAddr, nSizeInBits, "EEPROM", MemoryAction.MA_WRITE);

                    //Write out the record.
                    if (prop.Value == System.DBNull.Value)
                    {
                        prop.Value = "";
                    }
                    prop.ValueToMemory(prop.Value, memBlockAction);
                }
                else
                {
                    // Any action other than a set reads the block; the value is filled in later by
                    // CopyPropertyFromMemoryBlock.
                    memBlockAction = new CMemoryBlockAction(memAddr, nSizeInBits, "EEPROM", MemoryAction.MA_READ);
                }
                MemoryActions.Add(memBlockAction);

                m_NeedsOptimization = true;
            }
        }

        /// <summary>
        /// Fills one property from its registered block and returns true only when a block was
        /// found and ValueFromMemory decoded it, with ActionResult taken from the block. A user
        /// code with a valid index but no block throws. The digit count case copies the resolved
        /// DigitCount as a 0/1 flag and returns true even while unresolved.
        /// </summary>
        protected bool CopyPropertyFromMemoryBlock(IProcedureDeviceProperty prop)
        {
            IMemoryBlockAction memBlockAction = null;
 
            switch (prop.ProcName)
            {
                case "TransferUserCode":
                    {
                        int nCodeIndex = GetIndex(prop.ID);
                        if ((nCodeIndex >= 0) && IsResolved)
                        {
                            if (IsValidUserCodeIndex(nCodeIndex))
                            {
                                if (ContainsUserCodeAt(nCodeIndex))
                                {
                                    memBlockAction = GetUserCodeMemoryAction(nCodeIndex);
                                }
                                else
                                {
                                    throw new ArgumentException("A code with the specified index does not exist in the UserCodeData", nCodeIndex.ToString());
                                }
                            }
                            else
                            {
                                // On a variable-count panel with a 198-byte area and six-digit
                                // codes, indexes 66 to 98 land here and count as empty slots with
                                // success. On fixed-count panels MaxCodeCount equals CodeCount, so
                                // such indexes only get an empty value.
                                if ((nCodeIndex >= 0) && (nCodeIndex < MaxCodeCount))
                                {
                                    prop.Value = "";
                                    prop.ActionResult = ACTIONRESULT.SUCCESS;
                                }
                                else
                                    prop.Value = "";
                            }
                        
                        }
                        break;
                    }
                case "TransferGoToProgramCode":
                    // Looked up by fixed start address; when no block was added the lookup gives
                    // null, as ContainsUserCodeAt also relies on, and the method returns false.
                    memBlockAction = MemoryActions.GetBlockStartingAt(GoToProgramCodeStartBitAddress, CodeBitSize);
                    break;
                case "TransferDuressCode":
                    memBlockAction = MemoryActions.GetBlockStartingAt(DuressCodeStartBitAddress, CodeBitSize);
                    break;
                case "TransferUserCodeDigitCount":
                    if ((DigitCount != INVALID_DIGITCOUNT))
                    {
                        prop.Value = CSimpleDataType.CastValue(DigitCount/2 & 1, prop.DataType);
                        prop.ActionResult = ACTIONRESULT.SUCCESS;
                    }
                    return true;
                default:
                    break;
            }
            if (memBlockAction != null)
            {
                object pValue = null;
                if (prop.ValueFromMemory(memBlockAction, ref pValue))
                {
                    prop.ActionResult = memBlockAction.ActionResult;
                    prop.Value = pValue;
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Starts from an empty list on each call, so a second call does not trip the
        /// duplicate-index check in CopyPropertyToMemoryBlock. User codes are added first, then
        /// duress, then go-to-program; while unresolved the list stays empty.
        /// </summary>
        protected void CopyPropertiesToMemoryBlocks()
        {
            MemoryActions.Clear();
            m_NeedsOptimization = true;
            if (IsResolved)
            {
                foreach (IProcedureDeviceProperty prop in m_UserCodeProperties)
                {
                    CopyPropertyToMemoryBlock(prop);
                }  
                if (m_DuressCodeProperty != null) 
                    CopyPropertyToMemoryBlock(m_DuressCodeProperty);
                if (m_GoToProgramCodeProperty != null) 
                    CopyPropertyToMemoryBlock(m_GoToProgramCodeProperty);
            }
        }
        
        /// <summary>
        /// Transferred data sits in the optimized blocks, so each merged block first pushes its
        /// bytes into the blocks it contains. Only then can CopyPropertyFromMemoryBlock find values
        /// by looking blocks up in MemoryActions. The digit count property is handled by
        /// ResolveCodeDigitCount, not here.
        /// </summary>
        protected void CopyPropertiesFromMemoryBlocks()
        {
            foreach (IMemoryBlockAction memBlockAction in OptimizedMemoryBlockActions)
            {
                if (memBlockAction is IOptimizedMemoryBlockAction)
                {
                    (memBlockAction as IOptimizedMemoryBlockAction).TransferDataToContainedBlocks();
                }
            }

            foreach (IProcedureDeviceProperty prop in  m_UserCodeProperties)
            {
                CopyPropertyFromMemoryBlock(prop);
            }

            if (m_DuressCodeProperty != null)
                CopyPropertyFromMemoryBlock(m_DuressCodeProperty);
            if (m_GoToProgramCodeProperty != null)
                CopyPropertyFromMemoryBlock(m_GoToProgramCodeProperty);
        }

        /// <summary>
        /// Connection given to the constructor; TransferCodeDigitCount and
        /// TransferUnOptimizedMemoryBlock send their blocks through its TransferMemory delegate.
        /// </summary>
        protected INXDataConnection  NXDataConnection 
        {
            get { return m_NXDataConnection ; }
        }

        /// <summary>
        /// Reads the digit count when passed INVALID_DIGITCOUNT and writes it otherwise, in one
        /// block sent straight through the connection rather than the optimizer. A write stores 1
        /// for six digits and 0 for any other count; a read maps the low bit of the first element
        /// to four or six digits. A failed transfer yields INVALID_DIGITCOUNT.
        /// </summary>
        protected int TransferCodeDigitCount(int digitCount)
        {
            Trace.WriteLine(String.Format("TransferCodeDigitCount START {0}", digitCount));

            //We need to transfer the digit count as well as the code.
            MemoryAction ma = (digitCount == INVALID_DIGITCOUNT)?MemoryAction.MA_READ: MemoryAction.MA_WRITE;
            CMemoryBlockAction blockAction = new CMemoryBlockAction(new CMemoryAddress(BitAddressing, DigitCountStartBitAddress) { ExtAddress = 8 }, 1, "EEPROM", ma);
            if (ma == MemoryAction.MA_WRITE)
            {
                //0 = 4, 1 = 6, 2 = Permanently 6
                switch (digitCount)
                {
                    case 4:
                        blockAction[0] = 0x0;
                        break;
                    case 6:
                        blockAction[0] = 0x1;
                        break;
                    default:
                        blockAction[0] = 0x0;
                        break;
                }

            }

            if (NXDataConnection.TransferMemory(blockAction))
            {
                if (ma == MemoryAction.MA_READ)
                {
                    //0 = 4, 1 = 6, 2 = Permanently 6
                    digitCount = ((blockAction[0] & 0x1) == 0) ? CNX_FactoryDefaults.DEFAULT_FOURDIGITCOUNT : CNX_FactoryDefaults.DEFAULT_SIXDIGITCOUNT;
                }
            }
            else
            {
                Trace.WriteLine(String.Format("TransferCodeDigitCount **** TransferMemory FAILED ****"));
                digitCount = INVALID_DIGITCOUNT;
            }

            Trace.WriteLine(String.Format("TransferCodeDigitCount RESULT = {0}", digitCount));
            return digitCount;

        }

        /// <summary>
        /// Sends one block outside the main list by running it through the shared optimizer with
        /// the same MaxMemoryWrite limit, transferring only the first optimized block and then
        /// copying its data back into the contained block. m_NeedsOptimization is set because this
        /// replaces the optimizer's cached blocks for the main list.
        /// </summary>
        protected bool TransferUnOptimizedMemoryBlock(IMemoryBlockAction block, string description)
        {
            m_NeedsOptimization = true;

            IMemoryBlockActions list = new CMemoryBlockActions();
            list.Add(block);
            MemoryOptimizer.Optimize(list, NXPanelInfo.MaxMemoryWrite);
            CMemoryBlockActionOptimizer.TraceBlocks(MemoryOptimizer.OptimizedBlocks, description);

            if (NXDataConnection.TransferMemory(MemoryOptimizer.OptimizedBlocks[0]))
            {
                foreach (IMemoryBlockAction action in MemoryOptimizer.OptimizedBlocks)
                {
                    if (action is IOptimizedMemoryBlockAction)
                    {
                        (action as IOptimizedMemoryBlockAction).TransferDataToContainedBlocks();
                    }
                }
                return true;
            }
            return false;
        }

        #endregion
        #endregion
    }
}
