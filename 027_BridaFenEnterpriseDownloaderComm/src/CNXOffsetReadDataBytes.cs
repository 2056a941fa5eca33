/*
 * Packs a 14-bit address and a memory type flag into two bytes for offset read requests. Data1
 * holds the low eight address bits. In Data0, bit 7 is the memory type flag, set for RAM, and the
 * lower seven bits carry the high address bits. Address and MemoryType each rewrite only their own
 * bits, so they can be set in either order.
 */
using System;
using CommonTools.DataTypes;

namespace BridaFen.Enterprise.Downloader.Communications.NX_Protocol
{
	/// <summary>
	/// Summary description for CNXOffsetReadDataBytes.
	/// </summary>
	public class CNXOffsetReadDataBytes
	{
		#region ENUMS

		/// <summary>
		/// Defines the Memory Types associated with the communications.
		/// </summary>
		public enum MEMORY_TYPE : byte {EEPROM, RAM};

		#endregion // ENUMS

		#region FIELDS

		// Constants
		protected const byte DATA0 = 0;
		protected const byte DATA1 = 1;

		// Memory Type Bit Select
		protected const byte DATA0_MEMORY_TYPE_BIT           = 0X80; // 10000000 b

		// Address Bits
		protected const byte DATA0_ADDRESS_BITS              = 0X7F; // 01111111
		protected const byte DATA0_NON_ADDRESS_BITS          = 0X80; // 10000000
		protected const byte DATA1_ADDRESS_BITS              = 0XFF; // 11111111

		// Addressing
		protected const int MAX_14BIT_ADDRESS = 16383;

		// Instance Variables
        protected byte m_Data0;
        protected byte m_Data1;

		#endregion // FIELDS

		#region CONSTRUCTOR


		public CNXOffsetReadDataBytes()
		{
			// Power-Up Defaults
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
		/// Always 14; this layout has no 12-bit mode.
		/// </summary>
		public byte BitAddressing {get { return 14;}}

		protected int MaxAddress {get {return MAX_14BIT_ADDRESS;}}

		public int Address
		{
			get
			{
				byte temp_byte;
				byte addr_hi;
				byte addr_lo;

				// High Address Byte
				temp_byte = (byte) (this.Data0 & DATA0_ADDRESS_BITS);
				addr_hi = (byte) (temp_byte & DATA0_ADDRESS_BITS);

				// Low Address Byte
				temp_byte = (byte) (this.Data1 & DATA1_ADDRESS_BITS);
				addr_lo = temp_byte;

				return addr_lo | (addr_hi << 8);
			}
			set
			{
				// Values above 16383 throw. For example, 0x1234 stores 0x34 in Data1 and 0x12 in
				// the low bits of Data0, while the mask with DATA0_NON_ADDRESS_BITS keeps the
				// memory type bit.
				if (value > MaxAddress)
				{
					throw new ArgumentOutOfRangeException("Address", value, String.Format("Address value must be less than {0}", MaxAddress.ToString()));
				}

				byte addr_lo = (byte)((value >> 0) & 0xFF);
				byte addr_hi = (byte)((value >> 8) & DATA0_ADDRESS_BITS);

				this.Data0 &= DATA0_NON_ADDRESS_BITS;
				this.Data0 |= addr_hi;

				this.Data1 = addr_lo;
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
					// RAM sets bit 7 of Data0 and EEPROM clears it, leaving the address bits
					// intact.
					Data0 |= DATA0_MEMORY_TYPE_BIT;
				}
				else
				{
					Data0 &= CByteType.Not(DATA0_MEMORY_TYPE_BIT);
				}
			}
		}


		#endregion // PROPERTIES
	}
}
