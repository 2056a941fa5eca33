/*
 * Holds a location as a single bit index, from which ByteAddress (index divided by 8) and Bit
 * (remainder) are derived. The width BitAddressing, 16 by default and at most 31, limits bytes to
 * 0 through 2^width−1, and the BitAddress setter rejects anything outside that range. Comparison,
 * the operators, Equals and CompareTo all go through CompareAddresses, which throws for differing
 * widths and otherwise looks only at BitAddress. ExtAddress is set and copied but takes no part in
 * validation or comparison.
 */
using System;

namespace BridaFen.Enterprise.Downloader.MemoryTools
{
    /// <summary>
    /// Declarations for CMemoryAddress class
    /// </summary>
    public class CMemoryAddress : IMemoryAddress, IComparable, ICloneable
    {
        private const int MAX_BITADDRESSING = 31;

        private byte m_BitAddressing;
        private uint m_BitAddress;
        private int m_ExtAddress;

        /// <summary>
        /// The width is set before the bit address because the overflow check reads the current
        /// width; with the default 16 the limit is 524287, so a larger address would throw if
        /// assigned first.
        /// </summary>
        public CMemoryAddress(byte addressing, int bitaddress)
        {
            Init();
            this.BitAddressing = addressing;
            this.BitAddress = bitaddress;
        }

        /// <summary>
        /// Copies through the setters, so the source's bit address is checked against the copied
        /// width.
        /// </summary>
        public CMemoryAddress(IMemoryAddress addr)
        {
            Init();
            this.BitAddressing = addr.BitAddressing;
            this.BitAddress = addr.BitAddress;
            this.ExtAddress = addr.ExtAddress;
        }

        public CMemoryAddress(byte addressing)
        {
            Init();
            this.BitAddressing = addressing;
        }

        public CMemoryAddress()
        {
            Init();
        }

        /// <summary>
        /// cloning constructor
        /// </summary>
        /// <param name="cAddress">cloned memory address</param>
        protected CMemoryAddress(CMemoryAddress cAddress)
        {
            // Used by Clone; copies the fields directly, bypassing Init and every setter check.
            m_BitAddressing = cAddress.m_BitAddressing;
            m_BitAddress = cAddress.m_BitAddress;
            m_ExtAddress = cAddress.m_ExtAddress;
        }

        /// <summary>
        /// Performs class initialization
        /// </summary>
        protected virtual void Init()
        {
            Clear();
        }

        /// <summary>
        /// Clears CMemoryAddress properties
        /// </summary>
        public virtual void Clear()
        {
            // The width is reset before BitAddress, and 0 is in range for any width.
            this.BitAddressing = (byte)16;
            this.BitAddress = 0;
            this.ExtAddress = 8;
        }

        protected static bool CompareBitAddressing(IMemoryAddress addr1, IMemoryAddress addr2)
        {
            return (addr1.BitAddressing == addr2.BitAddressing);
        }

        /// <summary>
        /// Compares two addresses: -1 lesser, 0 equal; 1 greater
        /// </summary>
        public static int CompareAddresses(IMemoryAddress addr1, IMemoryAddress addr2)
        {
            // Addresses of different widths cannot be ordered, so this throws rather than
            // returning a result.
            if (!CompareBitAddressing(addr1, addr2))
                throw new CBitAddressingException();

            if (addr1.BitAddress == addr2.BitAddress)
                return (0);

            if (addr1.BitAddress < addr2.BitAddress)
                return (-1);

            return (1);
        }

        /// <summary>
        /// Verifies if bitaddress overflow
        /// </summary>
        protected bool BitAddressOverflows(int nBitAddress)
        {
            return (nBitAddress > MaxBitAddress);
        }

        /// <summary>
        /// Maximum nBitAddress possible to represent
        /// </summary>
        protected int MaxBitAddress
        {
            // Example: width 16 gives MaxByteAddress 65535 and MaxBitAddress 65535*8+7 = 524287,
            // the last bit of the last byte.
            get { return (MaxByteAddress * 8 + 7); }
        }

        /// <summary>
        /// Maximum ByteAddress possible to represent
        /// </summary>
        protected int MaxByteAddress
        {
            // Math.Pow works in double and the result is cast back; width 0 gives 0, leaving only
            // bits 0 to 7.
            get { return ((int)Math.Pow(2, BitAddressing) - 1); }
        }

        public override bool Equals(Object o)
        {
            // Anything but an address of the same width is unequal. Equality then goes through
            // CompareAddresses, so only BitAddress counts.
            IMemoryAddress addr = o as IMemoryAddress;
            return ((addr != null) && CompareBitAddressing(this, addr) && (this == addr));
        }

        /// <summary>
        /// Address hash code based on bit address
        /// </summary>
        public override int GetHashCode()
        {
            // Uses only BitAddress, as ten hex digits, so addresses that compare equal share a
            // hash.
            return (BitAddress.ToString("x10").GetHashCode());
        }

        public static bool operator ==(CMemoryAddress addr1, CMemoryAddress test)
        {
            // Two nulls are equal and one null is unequal; otherwise differing widths throw
            // through CompareAddresses instead of yielding false.
            if (ReferenceEquals(addr1, null) || ReferenceEquals(test, null))
                return ReferenceEquals(addr1, test);
            return (CompareAddresses(addr1, test) == 0);
        }

        public static bool operator !=(CMemoryAddress addr1, CMemoryAddress test)
        {
            return !(addr1 == test);
        }

        /// <summary>
        /// Same rules when the right side is only known as IMemoryAddress.
        /// </summary>
        public static bool operator ==(CMemoryAddress addr1, IMemoryAddress test)
        {
            if (ReferenceEquals(addr1, null) || ReferenceEquals(test, null))
                return ReferenceEquals(addr1, test);
            return (CompareAddresses(addr1, test) == 0);
        }

        public static bool operator !=(CMemoryAddress addr1, IMemoryAddress test)
        {
            return !(addr1 == test);
        }

        #region IMemoryAddress Members

        /// <summary>
        /// Property used to Sum or Subtract whenever operating in the address space
        /// </summary>
        public int ExtAddress
        {
            get
            {
                return m_ExtAddress;
            }
            set { m_ExtAddress = value; }
        }

        public byte BitAddressing
        {
            get { return m_BitAddressing; }
            set
            {
                if (value > MAX_BITADDRESSING)
                {
                    throw new ArgumentOutOfRangeException("BitAddressing", value, String.Format("BitAddressing must be less than {0}", MAX_BITADDRESSING.ToString()));
                }

                m_BitAddressing = value;
            }
        }

        public virtual int ByteAddress
        {
            get { return (BitAddress / 8); }
            // Keeps the current Bit. Example: with Bit 3, setting ByteAddress to 10 gives
            // BitAddress 83.
            set { BitAddress = (value * 8 + Bit); }
        }

        public virtual byte Bit
        {
            // Example: BitAddress 83 gives ByteAddress 10 and Bit 3.
            get { return (byte)(BitAddress % 8); }
            set
            {
                if (value < 0 || value > 7)
                    throw new ArgumentOutOfRangeException("Bit", value, "Bit property must be between 0 and 7.");

                // Masking with ~7 clears the low three bits and keeps the byte part. Example: 83 &
                // ~7 = 80, and Bit 5 gives 85.
                int nNewBitAddress = value + (BitAddress & (~7)); //Get bit component from (non-addresable) least significant bits and join with current BitAddress.
                BitAddress = nNewBitAddress;                     //Assign new bit address
            }
        }

        public virtual int BitAddress
        {
            get { return (int)m_BitAddress; }
            set
            {
                // Accepts 0 through MaxBitAddress for the current width; negative and too-large
                // values throw with different messages.
                if ((value >= 0) && (!BitAddressOverflows(value)))
                    m_BitAddress = (uint)value;
                else if (value < 0)
                    throw new ArgumentOutOfRangeException("BitAddress", value, "Address underflow, min BitAddress value allowed is 0");
                else
                    throw new ArgumentOutOfRangeException("BitAddress", value, String.Format("Address overflow, max BitAddress value allowed is {0}", MaxBitAddress));
            }
        }

        #endregion

        #region IComparable Members

        public int CompareTo(object obj)
        {
            // An object that is not an IMemoryAddress fails this cast with InvalidCastException.
            IMemoryAddress memaddr = (IMemoryAddress)obj;
            return CompareAddresses(this, memaddr);
        }

        #endregion

        #region ICloneable Members

        public virtual object Clone()
        {
            // Uses the protected copy constructor, so unless overridden the result is a plain
            // CMemoryAddress.
            return new CMemoryAddress(this);
        }

        #endregion
    }
}
