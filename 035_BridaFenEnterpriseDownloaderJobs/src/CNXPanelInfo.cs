/*
 * Describes an NX panel's capabilities and message limits from its panel type ID. Bit addressing,
 * zone, partition and module counts, enhanced status and the user code count all switch on
 * PanelType.ID on each read, so PanelType must be assigned before any of them is used.
 * MaxMemoryRead and MaxMemoryWrite derive transfer sizes from the message buffer size less a
 * per-direction overhead. CNXUserCodeData relies on MaxMemoryWrite to bound optimized blocks and
 * on BitAddressing and the code count properties to lay out codes.
 */
using System;
using System.Diagnostics;
using BridaFen.Enterprise.Downloader.Panels;
using BridaFen.Enterprise.Downloader.Panels.NX_Panels;
using CommonObjects;
using CommonTools;
using DeviceLib;

namespace BridaFen.Enterprise.Downloader.Jobs.NX_JobProcessor
{
    public class CNXPanelInfo
    {
        #region Public
        #region Constants
        public const int DEVICENUMBER_PANEL = 8;

        //
        //NX8E
        //
        public const int NX8E_VERSION_3 = 3;

        //
        //NX8v1
        //
        public const int NX8V1_VERSION_3E = 14;

        protected const byte DEFAULT_BITADDRESSING = NX8V1_VERSION_3E;
        public const byte MIN_BITADDRESSING = 12;
                
        //MessageBufferSize
        protected const int DEFAULT_MESSAGEBUFFER_SIZE = 26;
        protected const int MIN_MESSAGEBUFFER_SIZE = 26;

        //ZoneCount Constants
        protected const int ZONE_COUNT_48 = 48;
        protected const int ZONE_COUNT_16 = 16;
        protected const int ZONE_COUNT_8 = 8;
        protected const int ZONE_COUNT_192 = 192;

        //PartitionCount Constants
        protected const int PART_COUNT_8 = 8;
        protected const int PART_COUNT_4 = 4;
        protected const int PART_COUNT_2 = 2;
        protected const int PART_COUNT_1 = 1;

        //ModuleCount Constants
        protected const int MODULE_COUNT_9 = 9;
        protected const int MODULE_COUNT_19 = 19;
        protected const int MODULE_COUNT_32 = 32;

        public const int INVALID_CODECOUNT = -1;
        protected const int NX4x_USERCODE_COUNT = 8;
        protected const int NX6x_USERCODE_COUNT = 40;

        // NX 590E format additions
        public const int NX_ACCOUNTNO_START_BYTE_ADDRESS = 35;
        public const int NX_590E_MODULE_EXT_ADDRESS = 79;

        // New 990 Account Info Start Byte Address
        public const int NX_ACCOUNTNO_590E_START_BYTE_ADDRESS = 790;

        #endregion
        /// <summary>
        /// Several of these defaults only seed fields: the zone, partition and enhanced getters
        /// recompute their values from the type ID and store them back on each read.
        /// </summary>
        public CNXPanelInfo()
        {
            m_MessageBufferSize = DEFAULT_MESSAGEBUFFER_SIZE;
            m_BitAddressing = DEFAULT_BITADDRESSING;
            m_MaxZoneCount = ZONE_COUNT_48;
            m_MaxPartitionCount = PART_COUNT_8;
            m_EnhancedPanel = true;

            Trace.WriteLine("CNXPanelInfo Class Constructor");
        }
        #endregion
        #region Implementation
        /// <summary>
        /// Types 135, 130 and 125 always use 12. Any stored value below MIN_BITADDRESSING (12) is
        /// replaced by the default of 14, so a setter value of 10 reads back as 14. Both
        /// corrections are written into the field, not just returned.
        /// </summary>
        public byte BitAddressing
        {
            get
            {
                string id = PanelType.ID;
                if ((id == "135") ||
                    (id == "130") ||
                    (id == "125"))
                {
                    m_BitAddressing = 12;
                }
                if (m_BitAddressing < MIN_BITADDRESSING)
                {
                    m_BitAddressing = DEFAULT_BITADDRESSING;
                }
                return m_BitAddressing;
            }
            set { m_BitAddressing = value; }
        }

        /// <summary>
        /// Subtracted from MessageBufferSize to give MaxMemoryRead and MaxMemoryWrite; both can be
        /// changed through their properties.
        /// </summary>
        protected int m_MemoryReadOverhead = 1;
        protected int m_MemoryWriteOverhead = 5;

        /// <summary>
        /// Zero or negative sizes, whether set explicitly or left unset, fall back to the default
        /// of 26.
        /// </summary>
        public int MessageBufferSize
        {
            get
            {
                if (m_MessageBufferSize <= 0)
                {
                    m_MessageBufferSize = DEFAULT_MESSAGEBUFFER_SIZE;
                }
                return m_MessageBufferSize;

            }
            set
            {
                if (value <= 0)
                {
                    m_MessageBufferSize = DEFAULT_MESSAGEBUFFER_SIZE;
                }
                else
                {
                    m_MessageBufferSize = value;
                }
            }
        }

        /// <summary>
        /// With the default buffer of 26 and read overhead of 1 this is 25.
        /// </summary>
        public int MaxMemoryRead
        {
            get
            {
                return MessageBufferSize - MemoryReadOverhead;
            }
        }

        /// <summary>
        /// With the default buffer of 26 and write overhead of 5 this is 21; CNXUserCodeData passes
        /// it to the optimizer as the largest merged block.
        /// </summary>
        public int MaxMemoryWrite
        {
            get
            {
                return MessageBufferSize - MemoryWriteOverhead;
            }
        }

       public int MemoryReadOverhead 
        { 
            get { return m_MemoryReadOverhead;  }
            set { m_MemoryReadOverhead = value; }
        }

        public int MemoryWriteOverhead
        {
            get { return m_MemoryWriteOverhead; }
            set { m_MemoryWriteOverhead = value; }
        }

        /// <summary>
        /// Each read recomputes the count from the type ID and stores it; any ID not listed,
        /// including 110, 125 and 140, gets 48.
        /// </summary>
        public int MaxZoneCount
        {
            get
            {
                switch(this.PanelType.ID)
                {
                    case "115":      //NX8E = 115
                    case "130":      //NX595E = 130
                        m_MaxZoneCount = ZONE_COUNT_16;
                        break;

                    case "120":       //NX8 = 120 
                    case "135":  //NX585E = 135
                        m_MaxZoneCount = 8;
                        break;
                    case "103":           // NX1000
                        m_MaxZoneCount = ZONE_COUNT_192;
                        break;
                    default:  //NX8v2
                        m_MaxZoneCount = 48;
                        break;
                }
                return m_MaxZoneCount;
            }
        }
        
        /// <summary>
        /// Any ID not listed, including 103, 110 and 125, gets 8 partitions.
        /// </summary>
        public int MaxPartitionCount
        {
            get
            {
                switch (this.PanelType.ID)
                {
                    case "115":      //NX8E = 115;
                    case "130":      //NX595E = 130;
                        m_MaxPartitionCount = PART_COUNT_2;
                        break;
                    case "120":       //NX8 = 120;
                    case "135":  //NX585E = 135;
                        m_MaxPartitionCount = PART_COUNT_1;
                        break;
                    case "140":     //NX4V2 = 140;       //NX4V2 Has 4 partitions
                        m_MaxPartitionCount = PART_COUNT_4;
                        break;
                    default:
                        m_MaxPartitionCount = PART_COUNT_8;
                        break;
                }
                return m_MaxPartitionCount;
            }
        }

        /// <summary>
        /// Any ID not listed, such as 103, 110, 125 and 140, gets 32 modules.
        /// </summary>
        public int MaxModuleCount
        {
            get
            {
                switch (this.PanelType.ID)
                {
                    case "120":       //NX8 = 120 
                    case "135":  //NX585E = 135
                        return MODULE_COUNT_9;
                    case "115":      //NX8E = 115  
                    case "130":      //NX595E = 130
                        return MODULE_COUNT_19;
                    default:  //NX1000
                        return MODULE_COUNT_32;
                }
            }
        }
        /// <summary>
        /// Recomputed from the type ID on each read, so the constructor's value only seeds the
        /// field.
        /// </summary>
        public bool EnhancedPanel
        {
            get
            {
                switch (this.PanelType.ID)
				{
                    case "125":
                    case "130": 
                    case "135":
                        m_EnhancedPanel = false;
                        break;

                    default:  //NX8, NX8E, NX1000, NX8v2
                        m_EnhancedPanel = true;
                        break;
                }
                return m_EnhancedPanel;
            }
        }

        public IPanelTypeInfo PanelType
        {
            get { return m_PanelType; }
            set { m_PanelType = value; }
        }

        /// <summary>
        /// Each ID listed here gets INVALID_CODECOUNT from UserCodeCount, so CNXUserCodeData
        /// computes its count from the code area size and the digit count instead.
        /// </summary>
        public bool HasVariableUserCodeCount
        {
            get
            {
                switch (this.PanelType.ID)
                {
                    case "103":    //NX1000 = 103
                    case "110":     //NX8V2 = 110
                    case "125":      //NX595E = 125
                    case "140":     //NX4V2 = 140
                        return true;  //Depends on other panel properties (userCodeMemoryLen,  digitsPerUserCode)
                    default:
                        return false;  //Constant
                }
            }
        }
        /// <summary>
        /// Fixed counts are 8 codes for types 120 and 135 and 40 for 130 and 115; any other ID
        /// returns INVALID_CODECOUNT (-1).
        /// </summary>
        public int UserCodeCount
        {
            get
            {
                switch (this.PanelType.ID)
                {
                    case "120":       //NX8 = 120
                    case "135":  //NX585E = 135
                        return NX4x_USERCODE_COUNT; //NX585E is always 8
                    case "130":      //NX595E = 130
                    case "115":      //NX8E = 115
                        return NX6x_USERCODE_COUNT; //NX595E is always 40
                    default:
                        return CNXPanelInfo.INVALID_CODECOUNT;  //Read panel properties (userCodeMemoryLen, digitsPerUserCode)
                }
            }
        }

        #endregion
        #region Protected
        #region Variables
        protected int m_MessageBufferSize;
        protected int m_MaxZoneCount;
        protected int m_MaxPartitionCount;

        protected bool m_EnhancedPanel;
        protected byte m_BitAddressing;

        protected IPanelTypeInfo m_PanelType;
        #endregion
        #endregion
    }
}
