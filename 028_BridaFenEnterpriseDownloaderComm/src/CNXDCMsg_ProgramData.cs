/*
 * Gives the program-data request and command messages a shared CNXDCReadWriteDataBytes that
 * encodes a memory access in three bytes, Data0 to Data2, plus a write buffer. Protected
 * properties expose its fields to those messages. The encoder keeps the action, memory type and
 * physical flag in Data0, and spreads a 12- or 14-bit address over Data0, Data1 and, for 14-bit
 * writes, Data2. The Address setter reads Action, BitAddressing, IsEnhancedProtocolCmd, Data and
 * DeviceAddress, so those must be set before Address. MemoryType may follow, since it only touches
 * bit 0x10, which the setter keeps.
 */
using CommonTools.Collections;
using CommonTools.DataTypes;
using BridaFen.Enterprise.Downloader.Communications.NXDC_Protocol;
using BridaFen.Enterprise.Downloader.Procedures;


namespace BridaFen.Enterprise.Downloader.Communications.NXDC_Protocol
{
	/// <summary>
	/// Summary description for CNXDCMsg_ProgramData.
	/// </summary>
    public class CNXDCMsg_ProgramData : CNXDCMsg
    {
        #region Member Variables
        protected const byte FIELD_OFFSET_DEVICEADDRESS = 3;
        protected const byte FIELD_OFFSET_DATA0 = 4;
        protected const byte FIELD_OFFSET_DATA1 = 5;
        protected const byte FIELD_OFFSET_DATA2 = 6;

        /// <summary>
        /// Created on first use and shared by every field property below, so a change through
        /// either path alters the same bytes.
        /// </summary>
        protected CNXDCReadWriteDataBytes m_MemoryAddress;
        #endregion


        #region Construction/Disposal
        /// <summary>
        /// Constructor.
        /// </summary>
        public CNXDCMsg_ProgramData() : base() { }
        #endregion


        #region Override Properties
        protected CNXDCReadWriteDataBytes MemoryAddress
        {
            get 
            { 
                if(m_MemoryAddress == null)
                {
                    m_MemoryAddress = new CNXDCReadWriteDataBytes();
                }
                return m_MemoryAddress; 
            }
        }
        protected byte DeviceAddress
        {
            get { return MemoryAddress.DeviceAddress; }
            set { MemoryAddress.DeviceAddress = value; }
        }

        protected IByteArray Data
        {
            get{return MemoryAddress.Data;}
            set {MemoryAddress.Data = value;}
        }

        protected byte Data0
        {
            get{return MemoryAddress.Data0;}
            set {MemoryAddress.Data0 = value;}
        }

        protected byte Data1
        {
            get{return MemoryAddress.Data1;}
            set {MemoryAddress.Data1 = value;}
        }
        /// <summary>
        /// There is no setter here; subclasses change Data2 only through MemoryAddress.
        /// </summary>
        protected byte Data2
        {
            get{return MemoryAddress.Data2;}
        }
        #endregion
    }

    public class CNXDCReadWriteDataBytes
    {
        public enum ACTION : byte { Read = 0x00, Write = 0x01, ReadReply = 0x2 }
        public enum MEMORY_TYPE : byte { EEPROM = 0x00, RAM = 0x01 }
        /// <summary>
        /// Data0 layout: 0x80 is the physical flag, 0x10 the memory type, 0x0F address bits 8 to
        /// 11. Bit 0x20 marks a write except in 14-bit reads, where 0x60 carries address bits 12
        /// and 13.
        /// </summary>
        protected const byte DATA0_MEMORY_TYPE_BIT			= 0x10;
        protected const byte DATA0_MEMORY_ACTION_BIT		= 0x20;
		protected const byte DATA0_14BIT_ADDRESS_BITS		= 0x60;
        protected const byte DATA0_12BIT_ADDRESS_BITS		= 0x0F;
        protected const byte DATA0_12BIT_PHYSICAL_ADDRESSING_BIT = 0x80;
        protected const byte DATA0_NON_ADDRESS_BITS			= 0x90;
        protected const byte DATA0_NON_ADDRESS_BITS_WRITE	= 0xF0;
        /// <summary>
        /// 16383 and 4095 are the largest 14-bit and 12-bit values.
        /// </summary>
        protected const int MAX_14BIT_ADDRESS				= 16383;
        protected const int MAX_12BIT_ADDRESS				= 4095;
        protected const byte DATA0_PHYSICAL_BIT				= 0x80;
        protected const byte DATA2_NON_ADDRESS_BITS			= 0xCF;
        protected const byte DATA2_14BIT_ADDRESS_BITS		= 0x30;

        protected IByteArray m_Data;
        protected byte m_Data0;
        protected byte m_Data1;
        protected byte m_Data2;
        protected byte m_BitAddressing;
        protected byte m_DeviceAddress;
        /// <summary>
        /// Changes how the Address setter shifts address bits 12 and 13, and what it writes to
        /// Data2.
        /// </summary>
        protected bool m_blnEnhancedProtocol;
        private ACTION m_Action;

        #region Construction/Disposal
        /// <summary>
        /// Constructor.
        /// </summary>
        public CNXDCReadWriteDataBytes()
        {
            // A new instance starts with Data0 = 0x80: the 12-bit setter sets the physical bit and
            // EEPROM clears 0x10. Action defaults to Read.
            BitAddressing = 12;
            MemoryType = MEMORY_TYPE.EEPROM;
        }
        #endregion


        #region Override Properties

        public IByteArray Data
        {
            get
            {
                if (m_Data == null)
                {
                    m_Data = new CByteArray();
                }

                return m_Data;
            }
            set { m_Data = value; }
        }
    
        public byte DeviceAddress
        {
            get{return m_DeviceAddress;}
            set{m_DeviceAddress = value;}
        }

        public bool IsEnhancedProtocolCmd
        {
            get { return m_blnEnhancedProtocol; }
            set { m_blnEnhancedProtocol = value; }
        }
            
        public byte Data0
        {
            get{return m_Data0;}
            set {m_Data0 = value;}
        }

        public byte Data1
        {
            get{return m_Data1;}
            set {m_Data1 = value;}
        }
        public byte Data2
        {
            get{return m_Data2;}
            set {m_Data2 = value;}
        }
        /// <summary>
        /// Both widths set the physical bit; any other value throws ArgumentOutOfRangeException and
        /// keeps the old width.
        /// </summary>
        public byte BitAddressing
        {
            get{return m_BitAddressing;}
            set
            {
                switch(value)
                {
                    case 12:
                        m_BitAddressing = value;
                        PhysicalAddressing = true;
                        break;
                    case 14:
                        m_BitAddressing = value;
                        PhysicalAddressing = true;
                        break;
                    default:
                        throw new System.ArgumentOutOfRangeException("BitAddressing", value, "NX BitAdressing must	be 12 or 14	bit");
                }
            }
        }

        /// <summary>
        /// Any width other than 14 uses the 12-bit limit.
        /// </summary>
        protected int MaxAddress
        {
            get
            {
                switch(BitAddressing)
                {
                    case 14:
                        return MAX_14BIT_ADDRESS;
                    case 12:
                    default:
                        return MAX_12BIT_ADDRESS;
                }
            }
        }
        protected bool PhysicalAddressing
        {
            set
            {
                if(value)
                {
                    Data0 |= DATA0_PHYSICAL_BIT;
                }
                else
                {
                    Data0 &= CByteType.Not(DATA0_PHYSICAL_BIT);
                }
            }
        }
        /// <summary>
        /// The getter rebuilds the address using the current Action and BitAddressing, so changing
        /// either after Address is set changes what it returns.
        /// </summary>
        public int Address
        {
            get
            {
                // Data1 holds address bits 0 to 7; the higher bits are gathered in LSB and shifted
                // up by 8 at the end.
                byte MSB = this.Data1;
                byte LSB = 0;
			    switch(BitAddressing)
			    {
			        case 14:
				        LSB |= (byte)(this.Data0 & DATA0_12BIT_ADDRESS_BITS);
				        if(Action == ACTION.Read)
				        {
					        // In a 14-bit read, Data0 bits 5 and 6 move down one place to become
					        // address bits 12 and 13.
					        LSB |= (byte)((this.Data0 & DATA0_14BIT_ADDRESS_BITS) >> 1);
				        }
				        else
				        {
					        // Every other action takes address bits 12 and 13 from Data2 bits 4
					        // and 5.
					        LSB |= (byte)(this.Data2 & DATA2_14BIT_ADDRESS_BITS);
				        }
				        break;
			        case 12:
			        default:
				        LSB |= (byte)(Data0 & DATA0_12BIT_ADDRESS_BITS);
				        break;
                }
			    return MSB | (LSB << 0x08);
		    }
		    set
		    {
			    // A value above 4095 (12-bit) or 16383 (14-bit) throws before any byte changes.
			    if(value > MaxAddress)
			    {
					throw new System.ArgumentOutOfRangeException("Address", value, "Address value must be less than " + MaxAddress);
			    }
			    byte b_Data0 = (byte)(value & 0xFF);
			    byte LSB = (byte)((value & 0xF00) >> 8);
                byte bNibblePosition;

                // Address bits 12 and 13 land at 0x10 and 0x20 without the enhanced protocol, and
                // at 0x01 and 0x02 with it.
                if(!IsEnhancedProtocolCmd)
                {
                    bNibblePosition = (byte)((value & 0x3000) >> 8);
                }
                else
                {
                    bNibblePosition = (byte)((value & 0x3000) >> 12);
                }
			    byte b_Data1 = 0;
			    byte b_Data2 = 0;
                byte AddressData = 0;

			    b_Data1  = b_Data0;
			    AddressData  = LSB;
			    PhysicalAddressing = true;
			    switch(BitAddressing)
			    {
                    case 14:
                        if(Action == ACTION.Read)
                        {
                            // Both shifts put the bits at Data0 0x20 and 0x40. Example, a 14-bit
                            // read of 0x2ABC without the enhanced protocol: Data1 = 0xBC, and 0x20
                            // shifts to 0x40, so the address bits of Data0 become 0x4A. The getter
                            // turns 0x4A back into 0x2A, giving 0x2ABC.
                            AddressData |= (byte)((bNibblePosition  << (IsEnhancedProtocolCmd ? 5 : 1)) & DATA0_14BIT_ADDRESS_BITS);
                        }
                        else
                        {
                            // For a 14-bit write the bits go to Data2 instead; a 12-bit address
                            // leaves b_Data2 at zero.
                            b_Data2 |= bNibblePosition;
                        }
                        break;
			    }

			    // Clears the old address bits before ORing in the new ones. Read keeps only the
			    // physical and memory-type bits, Write keeps the top nibble and sets 0x20, and
			    // ReadReply keeps the top nibble.
			    if(Action == ACTION.Read)
			    {		
				    Data0 &= DATA0_NON_ADDRESS_BITS;
			    }
			    else if(Action == ACTION.Write)
			    {
				    Data0 = (byte)((Data0 & DATA0_NON_ADDRESS_BITS_WRITE)|DATA0_MEMORY_ACTION_BIT);
			    }
			    else if(Action == ACTION.ReadReply)
			    {
				    Data0 &= DATA0_NON_ADDRESS_BITS_WRITE;
			    }

			    Data0 |= AddressData;	
			    Data1 = b_Data0;
            
                // Without the enhanced protocol, Data2 holds the write-buffer length, one less
                // when DeviceAddress is above 8; for example, 3 bytes to device 9 give 2. For
                // writes, address bits 12 and 13 are ORed in at 0x30.
                if(!IsEnhancedProtocolCmd)
                {
                    Data2 = (byte)(this.Data.Count);
                    if(DeviceAddress > 8)
                    {
                        Data2 = (byte)(this.Data.Count - 1);
                    }
                    if(Action == ACTION.Write)
                    {
                        Data2 |= (byte)(((uint)b_Data2) & DATA2_14BIT_ADDRESS_BITS);
                    }
                }
                else
                {
                    // With the enhanced protocol, Data2 holds only address bits 12 and 13 (0 to 3)
                    // from a 14-bit write, and 0 otherwise.
                    Data2 = b_Data2;
                }
		    }
        }

        /// <summary>
        /// Stored in Data0 bit 0x10: set means RAM, clear means EEPROM.
        /// </summary>
        public MEMORY_TYPE MemoryType
        {
            get
            {
                if((Data0 & DATA0_MEMORY_TYPE_BIT) != 0)
			    {
				    return MEMORY_TYPE.RAM;
			    }
			    else
			    {
				    return MEMORY_TYPE.EEPROM;
			    }
            }
            set
            {
                if (value == MEMORY_TYPE.RAM)
                {
                    Data0 |= DATA0_MEMORY_TYPE_BIT;
                }
                else
                {
                    Data0 &= CByteType.Not(DATA0_MEMORY_TYPE_BIT);
                }
            }
        }

        /// <summary>
        /// Both the Address getter and setter read this, so it must be set before Address.
        /// </summary>
        public ACTION Action
        {
            get{return m_Action;}
            set{m_Action = value;}
        }
        #endregion
    }
}
