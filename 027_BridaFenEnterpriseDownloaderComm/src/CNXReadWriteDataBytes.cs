/*
 * Packs a read/write control byte and an address into two bytes for physical read and write
 * requests. Data1 holds the low eight address bits. In Data0, bits 0 to 3 carry address bits 8 to
 * 11, bit 4 the memory type (set for RAM) and bit 5 the action (set for Write). Bits 6 and 7 carry
 * address bits 12 and 13 in 14-bit mode; in 12-bit mode bit 7 is the physical addressing flag.
 * BitAddressing selects the mode and must be set before Address.
 */
using System;
using CommonTools.DataTypes;

namespace BridaFen.Enterprise.Downloader.Communications.NX_Protocol
{
	/// <summary>
	/// Summary description for CNXReadWriteDataBytes.
	/// </summary>
	public class CNXReadWriteDataBytes
	{
		#region ENUMS

		/// <summary>
		/// Defines the valid actions for the Device.
		/// </summary>
		public enum ACTION : byte {Read, Write};

		/// <summary>
		/// Defines the Memory Types associated with the communications.
		/// </summary>
		public enum MEMORY_TYPE : byte {EEPROM, RAM};

		#endregion // ENUMS

		#region FIELDS

		// Constants
		protected const byte DATA0 = 0;
		protected const byte DATA1 = 1;

		// Memory Type/Action Flag Bit Select
		protected const byte DATA0_MEMORY_TYPE_BIT           = 0X10; // 00010000 b
		protected const byte DATA0_MEMORY_ACTION_BIT         = 0X20; // 00100000 b

		// Address Bits
		protected const byte DATA0_14BIT_ADDRESS_BITS        = 0XC0; // 11000000
		protected const byte DATA0_12BIT_ADDRESS_BITS        = 0XF; // 00001111
		protected const byte DATA0_12BIT_PHYSICAL_ADDRESSING_BIT  = 0X80; // 10000000
		protected const byte DATA0_NON_ADDRESS_BITS          = 0XB0; // 10110000
		protected const byte DATA1_ADDRESS_BITS              = 0XFF;

		// Addressing
		protected const int MAX_14BIT_ADDRESS = 16383;
		protected const int MAX_12BIT_ADDRESS = 4095;

		// Instance Variables
        protected byte m_Data0;
        protected byte m_Data1;
		protected byte m_BitAddressing;

		#endregion // FIELDS

		#region CONSTRUCTOR


		/// <summary>
		/// Starting in 12-bit mode sets the physical flag and EEPROM clears bit 4, so a fresh
		/// instance has Data0 0x80 and Data1 0.
		/// </summary>
		public CNXReadWriteDataBytes()
		{
			// Power-Up Defaults
			this.BitAddressing = 12;
			this.MemoryType = MEMORY_TYPE.EEPROM;
		}

		#endregion // CONSTRUCTOR

		#region PROPERTIES

		// Direct Access
		public byte Data0
		{
			get {return m_Data0;}
			set {m_Data0 = value;}
		}

		public byte Data1
		{
			get {return m_Data1;}
			set {m_Data1 = value;}
		}

		/// <summary>
		/// m_BitAddressing is stored before PhysicalAddressing because that setter checks the mode
		/// and would throw against the old one. Any value but 12 or 14 throws and leaves the mode
		/// unchanged.
		/// </summary>
		public byte BitAddressing {get { return m_BitAddressing;} set {switch (value)
				{
					case 12:
						m_BitAddressing = value;
						this.PhysicalAddressing = true;
						break;
					case 14:
						m_BitAddressing = value;
						this.PhysicalAddressing = false;
						break;
					default:
						throw new ArgumentOutOfRangeException("BitAddressing", value, "NX BitAdressing must be 12 or 14 bit");
				}
			}
		}

		protected int MaxAddress
		{
			get
			{
				switch (this.BitAddressing)
				{
					case 12:
						return MAX_12BIT_ADDRESS;
					case 14:
						return MAX_14BIT_ADDRESS;
					default:
						return MAX_12BIT_ADDRESS;
				}
			}
		}

		/// <summary>
		/// Guards bit 7 of Data0: true is allowed only in 12-bit mode and false only in 14-bit
		/// mode, and any other pairing throws.
		/// </summary>
		protected bool PhysicalAddressing
		{
			set
			{
				if (value)
				{
					if (this.BitAddressing == 12)
					{
						Data0 |= DATA0_12BIT_PHYSICAL_ADDRESSING_BIT;
					}
					else
					{
						throw new ArgumentOutOfRangeException("PhysicalAddressing", value, String.Format("Physical Addressing can only be set for 12-bit addressing (current addressing {0}-bit.", this.BitAddressing));
					}
				}
				else
				{
					if (this.BitAddressing != 12)
					{
						Data0 &= CByteType.Not(DATA0_12BIT_PHYSICAL_ADDRESSING_BIT);
					}
					else
					{
						throw new ArgumentOutOfRangeException("PhysicalAddressing", value, "Physical Addressing cannot be cleared for for 12-bit addressing");
					}
				}
			}
		}

		public int Address
		{
			get
			{
				byte temp_byte = 0;
				byte addr_hi = 0;

				switch (this.BitAddressing)
				{
					case 12:
						temp_byte = Data1;
						addr_hi |= (byte) (Data0 & DATA0_12BIT_ADDRESS_BITS);
						break;
					case 14:
						temp_byte = Data1;
						addr_hi |= (byte) (Data0 & DATA0_12BIT_ADDRESS_BITS);
						// Bits 6 and 7 of Data0 shift down two places to become address bits 12
						// and 13; Data0 0x8A with Data1 0xBC reads back as 0x2ABC.
						addr_hi |= (byte) ((Data0 & DATA0_14BIT_ADDRESS_BITS) >> 2);
						break;
				}

				return temp_byte | (addr_hi << 8);
			}
			set
			{
				// The limit follows the current mode: values above 4095 throw in 12-bit mode and
				// above 16383 in 14-bit mode.
				if (value > MaxAddress)
				{
					throw new ArgumentOutOfRangeException("Address", value, String.Format("Address value must be less than {0}", MaxAddress.ToString()));
				}

				byte nonaddr;
				byte addr_lo;
				byte addr_hi_12;
				byte addr_hi_14;

				// 14BIT Addressing
				addr_lo = (byte) ((value >> 0) & 0xFF);
				addr_hi_12 = (byte) ((value >> 8) & 0x0F);
				addr_hi_14 = (byte) ((value >> 8) & 0x30);

				// Clear Registers
				nonaddr = 0;

				// Generic
				Data1 = addr_lo;

				// Bit Addressing Specific
				switch (this.BitAddressing)
				{
					case 12:
						nonaddr |= addr_hi_12;
						this.PhysicalAddressing = true;
						break;
					// Address bits 12 and 13 move up two places into Data0 bits 6 and 7; for
					// example, 0x2ABC gives Data1 0xBC and nonaddr 0x0A | 0x80 = 0x8A.
					case 14:
						nonaddr |= addr_hi_12;
						nonaddr |= (byte) ((addr_hi_14 << 2) & 0xC0);
						// Clearing the flag first matters because the later mask keeps bit 7;
						// otherwise a bit 13 from an earlier address would survive, and only the
						// new nonaddr can set it again.
						this.PhysicalAddressing = false;
						break;
				}

				// Mapped back to the published API
				Data0 &= DATA0_NON_ADDRESS_BITS;
				Data0 |= nonaddr;
			}
		}

		public MEMORY_TYPE MemoryType
		{
			get
			{
				if ((Data0 & DATA0_MEMORY_TYPE_BIT) != 0)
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
		public ACTION Action
		{
			get
			{
				if ((Data0 & DATA0_MEMORY_ACTION_BIT) != 0)
				{
					return ACTION.Write;
				}
				else
				{
					return ACTION.Read;
				}
			}
			set
			{
				if (value == ACTION.Write)
				{
					Data0 |= DATA0_MEMORY_ACTION_BIT;
				}
				else
				{
					Data0 &= CByteType.Not(DATA0_MEMORY_ACTION_BIT);
				}
			}
		}

		#endregion // PROPERTIES
	}
}
