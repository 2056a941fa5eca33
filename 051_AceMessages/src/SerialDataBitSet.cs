/*
 * Keeps a fixed-capacity set of boolean flags packed eight to a byte, with the buffer sized from
 * the type's metadata maximum length. Load reads a bit count and then the packed bytes, and zeroes
 * any unused tail. Store writes the metadata's active length and only the bytes that length needs.
 * Bit index i lives in byte i/8 under mask 1<<(i%8). Calculate exposes bits to expressions as 0 or
 * 1.
 */
using System.IO;

namespace Ace.Messages
{
    internal sealed class SerialDataBitSet : SerialData
    {
        private readonly byte[] bits;

        internal SerialDataBitSet(SerialMessageFactory factory, int type)
            : base(factory, type)
        {
            int maximumLength = GetMaximumLength();
            // Rounds the bit count up to whole bytes: a maximum of 10 gives 1 byte plus 1 for the
            // remainder of 2, so 2 bytes; a maximum of 16 gives exactly 2.
            int byteCount = maximumLength / 8;
            int bitMore = maximumLength % 8 == 0 ? 0 : 1;

            bits = new byte[byteCount + bitMore];
        }

        internal override void Initialize()
        {
        }

        internal override void Load(Stream stream)
        {
            // Reads the bit count that Store wrote and rounds it up to bytes in the same way as
            // the constructor.
            int maximumLength = decimal.ToInt32(SerialData.ReadDecimal(stream, 1, System.Int32.MaxValue));
            int byteCount = maximumLength / 8;
            int bitMore = maximumLength % 8 == 0 ? 0 : 1;
            int actualByteCount = byteCount + bitMore;

            // Stored data longer than the buffer is rejected: with a 2-byte buffer, a count of 17
            // needs 3 bytes and throws.
            if (actualByteCount > bits.Length)
            {
                throw new Ace.Utilities.InternalErrorException(13044992);
            }

            SerialData.ReadBytes(stream, bits, 0, actualByteCount);

            // Zeroes bytes past the loaded data so bits from earlier content do not survive a
            // shorter load.
            for (int index = actualByteCount; index < bits.Length; ++index)
            {
                bits[index] = 0;
            }
        }

        internal override void Store(Stream stream)
        {
            SerialMetaBitSet information = new SerialMetaBitSet(Details);
            // Writes the active length from metadata, not the buffer size; an active length of 5
            // writes 1 byte, with any higher bits of that byte as they are.
            int activeLength = information.GetActiveLength(Factory);
            int byteCount = activeLength / 8;
            int bitMore = activeLength % 8 == 0 ? 0 : 1;
            int actualByteCount = byteCount + bitMore;

            SerialData.WriteDecimal(stream, activeLength);
            SerialData.WriteBytes(stream, bits, 0, actualByteCount);
        }

        internal override bool IsPropertyAvailable(int nameIdentifier)
        {
            return nameIdentifier == 0;
        }

        internal override bool IsPropertyIndexValid(int nameIdentifier, int index)
        {
            // Bounds indices by the maximum length, not the active length.
            return index >= 0 && index < GetMaximumLength();
        }

        internal override bool IsPropertyAuxSupported(int nameIdentifier, object aux)
        {
            return aux == null || aux == typeof(bool);
        }

        internal override object GetValue(int nameIdentifier, int index)
        {
            // Index 11 gives byte 1 and mask 1<<3 = 8; an index past the buffer throws from the
            // array access.
            int byteOffset = index / 8;
            int byteMask = 1 << (index % 8);
            return (bits[byteOffset] & byteMask) != 0;
        }

        internal override void SetValue(int nameIdentifier, int index, object value)
        {
            int byteOffset = index / 8;
            int byteMask = 1 << (index % 8);

            // The value is unboxed as bool, so a non-bool value throws InvalidCastException.
            if ((bool)value)
            {
                bits[byteOffset] |= (byte)byteMask;
            }
            else
            {
                bits[byteOffset] &= (byte)~byteMask;
            }
        }

        internal override bool TryConvertToAux(int nameIdentifier, object aux, ref object value)
        {
            return aux == null || aux == typeof(bool);
        }

        internal override bool TryConvertToNative(int nameIdentifier, ref object value)
        {
            return (value is bool);
        }

        internal override int GetPropertyTypeDescriptorOffset(int nameIdentifier)
        {
            // A bit set has no named sub-properties, so there is no type descriptor to return.
            throw new Ace.Utilities.InternalErrorException(12780805);
        }

        internal override bool IsValid()
        {
            return true;
        }

        internal override bool IsValid(int nameIdentifier, int index)
        {
            return true;
        }

        internal override decimal Calculate(SerialDataFunction function, SerialReader expressionReader)
        {
            switch (function)
            {
                case SerialDataFunction.Value:
                {
                    // Value reports only bit 0, as 1 or 0.
                    return (decimal)((bool)GetValue(0, 0) ? 1 : 0);
                }
                case SerialDataFunction.ValueAt:
                {
                    // The bit index comes from the expression and is bounded to 0..maximum-1.
                    int index = decimal.ToInt32(expressionReader.ReadDecimal(0, GetMaximumLength() - 1));
                    return (decimal)((bool)GetValue(0, index) ? 1 : 0);
                }
                case SerialDataFunction.Test:
                {
                    return CallTest(expressionReader.ReadOffset(false));
                }
            }

            // Any other function is not supported for a bit set.
            throw new Ace.Utilities.InternalErrorException(12784385);
        }

        private int GetMaximumLength()
        {
            // The metadata is read afresh on each call, so the constructor and every index check
            // use the current value.
            SerialMetaBitSet information = new SerialMetaBitSet(Details);
            return information.GetMaximumLength(Factory.Driver);
        }
    }
}
