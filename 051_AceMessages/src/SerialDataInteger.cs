/*
 * Holds an integer as a decimal, so one field can span every value from Int64.MinValue to
 * UInt64.MaxValue, a range that neither Int64 nor UInt64 covers alone. TryConvertToNative widens
 * any CLR integer type to decimal. TryConvertToAux narrows it back to a requested type with range
 * checks. SetValue accepts only whole numbers that fall within one of the range conditions in the
 * integer metadata, and IsValid repeats that lookup before checking the contexts for the matching
 * position.
 */
using System;
using System.IO;

namespace Ace.Messages
{
    internal class SerialDataInteger : SerialData
    {
        internal SerialDataInteger(SerialMessageFactory factory, int type)
            : base(factory, type)
        {
        }

        internal override void Initialize()
        {
        }

        internal override void Load(Stream stream)
        {
            // The lower bound is Int64.MinValue and the upper bound is UInt64.MaxValue, which is
            // the full span this type can hold.
            value = ReadDecimal(stream, Int64.MinValue, UInt64.MaxValue);
        }

        internal override void Store(Stream stream)
        {
            WriteDecimal(stream, value);
        }

        internal override bool IsPropertyAvailable(int nameIdentifier)
        {
            return nameIdentifier == 0;
        }

        internal override bool IsPropertyIndexValid(int nameIdentifier, int index)
        {
            return index == 0;
        }

        internal override bool IsPropertyAuxSupported(int nameIdentifier, object aux)
        {
            return aux == null || typeof(UInt64).Equals(aux) || typeof(Int64).Equals(aux) ||
                typeof(Int32).Equals(aux) || typeof(Int16).Equals(aux) || typeof(SByte).Equals(aux) ||
                typeof(UInt32).Equals(aux) || typeof(UInt16).Equals(aux) || typeof(Byte).Equals(aux);
        }

        internal override object GetValue(int nameIdentifier, int index)
        {
            return value;
        }

        internal override void SetValue(int nameIdentifier, int index, object value)
        {
            decimal rawValue = (decimal)value;

            // Fractional input is rejected: 2.5 truncates to 2 and differs from the original, so
            // it throws, while 2.0 passes.
            if (rawValue != Math.Truncate(rawValue))
                throw new ArgumentException(Resources.TheValueIsOutOfRange, "value");

            SerialMetaInteger meta = new SerialMetaInteger(Details);
            // The value must fall within at least one range condition in the metadata. A negative
            // position means none matched, so the old value is kept.
            if (meta.FindRangeCondition(Factory.Driver, rawValue) < 0)
                throw new ArgumentException(Resources.TheValueIsOutOfRange, "value");

            this.value = rawValue;
        }

        internal override bool TryConvertToAux(int nameIdentifier, object aux, ref object value)
        {
            decimal rawValue = (decimal)value;

            // Asking for decimal returns the native value unchanged.
            if (typeof(decimal).Equals(aux))
                return true;

            if (aux == null)
            {
                // With no requested type, the value is boxed as the smallest of Int32, Int64 or
                // UInt64 that holds it. For example, 3000000000 exceeds Int32.MaxValue and becomes
                // Int64, and 10000000000000000000 exceeds Int64.MaxValue and becomes UInt64. A
                // value outside all three stays decimal.
                if (rawValue >= Int32.MinValue && rawValue <= Int32.MaxValue)
                    value = Decimal.ToInt32(rawValue);
                else if (rawValue >= Int64.MinValue && rawValue <= Int64.MaxValue)
                    value = Decimal.ToInt64(rawValue);
                else if (rawValue >= UInt64.MinValue && rawValue <= UInt64.MaxValue)
                    value = Decimal.ToUInt64(rawValue);

                return true;
            }

            if (typeof(UInt64).Equals(aux))
            {
                // Each branch below checks the range of its target type first and returns false on
                // overflow, leaving value unchanged. For example, 300 requested as Byte fails,
                // because it exceeds Byte.MaxValue of 255.
                if (rawValue < UInt64.MinValue || rawValue > UInt64.MaxValue)
                    return false;
                value = Decimal.ToUInt64(rawValue);
                return true;
            }
            if (typeof(Int64).Equals(aux))
            {
                if (rawValue < Int64.MinValue || rawValue > Int64.MaxValue)
                    return false;
                value = Decimal.ToInt64(rawValue);
                return true;
            }
            if (typeof(Int32).Equals(aux))
            {
                if (rawValue < Int32.MinValue || rawValue > Int32.MaxValue)
                    return false;
                value = Decimal.ToInt32(rawValue);
                return true;
            }
            if (typeof(Int16).Equals(aux))
            {
                if (rawValue < Int16.MinValue || rawValue > Int16.MaxValue)
                    return false;
                value = Decimal.ToInt16(rawValue);
                return true;
            }
            if (typeof(SByte).Equals(aux))
            {
                if (rawValue < SByte.MinValue || rawValue > SByte.MaxValue)
                    return false;
                value = Decimal.ToSByte(rawValue);
                return true;
            }
            if (typeof(UInt32).Equals(aux))
            {
                if (rawValue < UInt32.MinValue || rawValue > UInt32.MaxValue)
                    return false;
                value = Decimal.ToUInt32(rawValue);
                return true;
            }
            if (typeof(UInt16).Equals(aux))
            {
                if (rawValue < UInt16.MinValue || rawValue > UInt16.MaxValue)
                    return false;
                value = Decimal.ToUInt16(rawValue);
                return true;
            }
            if (typeof(Byte).Equals(aux))
            {
                if (rawValue < Byte.MinValue || rawValue > Byte.MaxValue)
                    return false;
                value = Decimal.ToByte(rawValue);
                return true;
            }

            // Any other requested type, such as String or Double, is unsupported.
            return false;
        }

        internal override bool TryConvertToNative(int nameIdentifier, ref object value)
        {
            // Every integer primitive widens to decimal without loss, including UInt64.MaxValue.
            // Other types, such as floating-point numbers or strings, are rejected rather than
            // converted.
            if (value is decimal)
                return true;
            if (value is Int64)
                value = new decimal((Int64)value);
            else if (value is Int32)
                value = new decimal((Int32)value);
            else if (value is Int16)
                value = new decimal((Int16)value);
            else if (value is SByte)
                value = new decimal((SByte)value);
            else if (value is UInt32)
                value = new decimal((UInt32)value);
            else if (value is UInt16)
                value = new decimal((UInt16)value);
            else if (value is Byte)
                value = new decimal((Byte)value);
            else if (value is UInt64)
                value = new decimal((UInt64)value);
            else
                return false;

            return true;
        }

        internal override int GetPropertyTypeDescriptorOffset(int nameIdentifier)
        {
            throw new Utilities.InternalErrorException(12847649);
        }

        internal override bool IsValid()
        {
            SerialMetaInteger meta = new SerialMetaInteger(Details);
            // The position of the first matching range condition is passed on to the context
            // check, so a value in range can still be invalid when that context is inactive.
            int rangePosition = meta.FindRangeCondition(Factory.Driver, value);
            if (rangePosition < 0)
                return false;

            return Factory.CheckContexts(rangePosition);
        }

        internal override bool IsValid(int nameIdentifier, int index)
        {
            return IsValid();
        }

        internal override decimal Calculate(SerialDataFunction function, SerialReader expressionReader)
        {
            switch (function)
            {
                case SerialDataFunction.Value:
                    // The decimal is returned as it is, so the full Int64 to UInt64 span stays
                    // exact in expressions.
                    return value;
                case SerialDataFunction.Test:
                    return CallTest(expressionReader.ReadOffset(false));
                default:
                    throw new Utilities.InternalErrorException(12847648);
            }
        }

        private decimal value;
    }
}
