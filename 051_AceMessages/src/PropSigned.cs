/*
 * Reads and writes signed integers in a representation chosen by an EnumSigned read in the
 * constructor, with optional declared bounds. Each path decodes or encodes through that
 * representation for the mapped bit width. It then applies the declared minimum and maximum where
 * present, falling back to the representation's own limits otherwise.
 */
using System;
using System.Globalization;
using System.Text;
using Ace.Utilities;
// ReSharper disable CheckNamespace

namespace Ace.Messages
{
    internal sealed class PropSigned : PropIntBase
    {
        private readonly EnumSigned signed;
        /// <summary>
        /// Declared bounds in public terms; null means that side is limited only by the bit width.
        /// </summary>
        private readonly long? minimum, maximum;

        internal PropSigned(ClassicDriver driver, ClassicDecoder decoder, ClassicReader type, bool restricted) : base(driver, decoder, type)
        {
            signed = EnumSigned.ValueOf(type.ReadInt());
            if (restricted)
            {
                int rangeId = type.ReadInt();
                // A negative id means no bound was declared for that side.
                if (rangeId >= 0)
                {
                    minimum = driver.GetReader(rangeId).ReadLong();
                }
                rangeId = type.ReadInt();
                if (rangeId >= 0)
                {
                    maximum = driver.GetReader(rangeId).ReadLong();
                }
                // GetValueOrDefault yields 0 for an absent bound, so the HasValue tests keep a
                // missing side from being compared as zero; the same pattern recurs below.
                if (minimum.GetValueOrDefault() > maximum.GetValueOrDefault() && minimum.HasValue && maximum.HasValue)
                {
                    throw new InternalErrorException(0x941600);
                }
            }
        }

        internal override void Info(Attributes result, ClassicReader data)
        {
            result.SetType("int");
            Info(result);
            int bits = MapLong(data);
            long min = signed.Minimum(bits);
            // A declared bound outside the representation's limits for this width is an internal
            // error, while a tighter one narrows the reported range: if those limits are -128 and
            // 127, a declared minimum of 0 reports 0:127.
            if (minimum.GetValueOrDefault() < min && minimum.HasValue)
            {
                throw new InternalErrorException(0x941601);
            }
            if (minimum.GetValueOrDefault() > min && minimum.HasValue)
            {
                min = minimum.Value;
            }
            long max = signed.Maximum(bits);
            if (maximum.GetValueOrDefault() > max && maximum.HasValue)
            {
                throw new InternalErrorException(0x941602);
            }
            if (maximum.GetValueOrDefault() < max && maximum.HasValue)
            {
                max = maximum.Value;
            }
            result.SetValues(new StringBuilder().Append(min).Append(':').Append(max).ToString());
        }

        internal override PropertyStatus GetStatus(ClassicReader reader, int index)
        {
            int bits = MapLong(reader.Clone());
            if (bits == -1)
            {
                return PropertyStatus.Empty;
            }

            if (bits < 1 || bits > 64)
            {
                throw new InternalErrorException(0x920A0E);
            }

            long value = GetLongValue(reader, index);
            if (IsNullValue(value))
            {
                return PropertyStatus.Valid;
            }
            // Null markers are checked on the stored bits before decoding; the decoded value is
            // then tested only against the declared bounds.
            value = signed.Decode(bits, value);
            return !(value < minimum.GetValueOrDefault() && minimum.HasValue || value > maximum.GetValueOrDefault() && maximum.HasValue) ? PropertyStatus.Valid : PropertyStatus.Invalid;
        }

        internal override object GetValue(ClassicReader reader, int index, object aux)
        {
            int bits = MapLong(reader.Clone());
            long value = GetLongValue(reader, index);
            if (IsNullValue(value))
            {
                return null;
            }
            value = signed.Decode(bits, value);
            // A stored value outside the declared bounds throws instead of being returned.
            if (value < minimum.GetValueOrDefault() && minimum.HasValue || value > maximum.GetValueOrDefault() && maximum.HasValue)
            {
                throw new InvalidOperationException(string.Format(CultureInfo.CurrentCulture, Resources.ThePropertyValueIsInvalid, value));
            }
            if (aux == typeof(string))
            {
                // Text output is always decimal.
                return Convert.ToString(value, 10);
            }
            return GetIntegerValueByAux(value, aux);
        }

        protected internal override long ConvertToNativeValue(int bits, object value)
        {
            long num = ParseValue(value);
            // Without declared bounds, the representation's limits for this width apply.
            long min = minimum ?? signed.Minimum(bits);
            long max = maximum ?? signed.Maximum(bits);
            if (num < min || num > max)
            {
                throw new ArgumentOutOfRangeException("value", value, Resources.TheValueIsOutOfRange);
            }
            return signed.Encode(bits, num);
        }

        private static long ParseValue(object value)
        {
            if (value is ValueType)
            {
                return Convert.ToInt64(value, CultureInfo.InvariantCulture);
            }
            string txt = value as string;
            if (txt != null)
            {
                // Strings are parsed as decimal with the invariant culture; Int64.Parse throws
                // FormatException or OverflowException on bad text.
                return Int64.Parse(txt, CultureInfo.InvariantCulture);
            }
            throw new ArgumentException(Resources.TheValueIsNotSupported, "value");
        }
    }
}
