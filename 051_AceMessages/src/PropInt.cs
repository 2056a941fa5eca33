/*
 * Turns stored integers into public values and back through three optional pieces of metadata read
 * by the constructor: a radix for text, a table of ranges that shift raw values by per-range
 * offsets, and an enumeration of named values. Reads go through the virtual GetValue, then enum
 * text lookup, range mapping and conversion to the requested type. Writes run the other way,
 * trying an enum name first, then parsing and mapping the number back into a raw range. Info
 * reports the same metadata as a type, an item list and a merged list of allowed public values
 * clipped to the field's bit width.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using Ace.Utilities;
// ReSharper disable CheckNamespace

namespace Ace.Messages
{
    /// <summary>
    /// Implements all main integer-like properties (<c>int</c>, <c>flag</c>, <c>event</c> and
    /// <c>code</c>). Manages both explicit and implicit ranges as well as associated items.
    /// </summary>
    internal class PropInt : PropIntBase
    {
        /// <summary>
        /// Base for text conversion in both directions and must be positive; Convert.ToInt64 and
        /// Convert.ToString accept only 2, 8, 10 or 16 and throw for other bases.
        /// </summary>
        private readonly int radix;
        /// <summary>
        /// Reader id of the range table; 0 means no ranges, so every raw value is accepted and
        /// shown unchanged.
        /// </summary>
        private readonly int rangesId;
        /// <summary>
        /// Reader id of the enumeration metadata; 0 means there are no named values.
        /// </summary>
        private readonly int enumId;

        internal PropInt(ClassicDriver driver, ClassicDecoder decoder, ClassicReader type)
            : base(driver, decoder, type)
        {
            radix = type.ReadInt();
            if (radix <= 0)
            {
                throw new InternalErrorException(0x920A0C);
            }
            rangesId = type.ReadInt();
            enumId = type.ReadInt();
        }

        internal override void Info(Attributes result, ClassicReader data)
        {
            result.SetType("int");
            Info(result);
            result.SetItems(enumId == 0 ? String.Empty : LoadEnum());
            var ranges = new List<Range>();
            // Info needs a real width, so an absent field (-1) or zero bits is an internal error
            // here.
            int bits = MapLong(data);
            if (bits <= 0)
            {
                throw new InternalErrorException(0x920A0D);
            }
            long minimum = 0;
            // The raw maximum is all ones for the width; 8 bits give 255. A 64-bit width is capped
            // at long.MaxValue.
            long maximum = bits >= 64 ? long.MaxValue : (1L << bits) - 1;
            if (rangesId != 0)
            {
                // Each declared range is clipped to the width's raw span and shifted by its
                // offset, so the reported values are public ones.
                LoadRanges(ranges, minimum, maximum, Driver.GetReader(rangesId));
            }
            else
            {
                ranges.Add(new Range(minimum, maximum));
            }
            Range.OptimizeRanges(ranges);
            StringBuilder s = new StringBuilder();
            // Ranges are listed comma-separated; a two-value range prints both values with a comma
            // and a longer one as low:high, so [1,1], [3,4] and [6,9] become 1,3,4,6:9.
            for (int i = 0, m = ranges.Count; i < m; i++)
            {
                Range range = ranges[i];
                if (i > 0)
                {
                    s.Append(',');
                }
                long low = range.Minimum, high = range.Maximum;
                s.Append(low);
                if (low != high)
                {
                    ++low;
                    s.Append(low == high ? ',' : ':').Append(high);
                }
            }
            result.SetValues(s.ToString());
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

            long value = GetValue(reader, index);
            // A null value or a field without ranges is always Valid; otherwise the raw value must
            // fall into one of the stored ranges.
            return IsNullValue(value) || rangesId == 0 || CheckInternalRangeValue(value, Driver.GetReader(rangesId))
                ? PropertyStatus.Valid
                : PropertyStatus.Invalid;
        }

        internal override object GetValue(ClassicReader reader, int index, object aux)
        {
            // Goes through the virtual GetValue, so a subclass such as PropEval supplies its own
            // raw value before enum and range mapping.
            return GetIntProperty(GetValue(reader, index), aux);
        }

        protected internal override long ConvertToNativeValue(int bits, object value)
        {
            if (value is ValueType)
            {
                // Numeric inputs are taken as public values and must map back into a raw range
                // when ranges exist.
                return CheckValue(Convert.ToInt64(value, CultureInfo.InvariantCulture));
            }
            if (value is string)
            {
                string text = (string)value;
                // An enum name is matched first; its stored value is returned directly, without
                // range mapping.
                if (enumId != 0)
                {   // Maybe it's named somehow, let's try to lookup.
                    MetaEnum metaEnum = new MetaEnum(Driver.GetReader(enumId));
                    int nameId = Driver.GetTextId(text);
                    if (nameId != 0)
                    {
                        int valueId = Driver.FindEnumValue(metaEnum.NumberOfItems, metaEnum.ItemsSortedByName, nameId);
                        if (valueId != 0)
                        {
                            return Driver.GetReader(valueId).ReadLong();
                        }
                    }
                }
                // Try to parse as a value according to the declared or implied radix.
                return CheckValue(Convert.ToInt64(text, radix));
            }
            // Null and other reference types are rejected.
            throw new ArgumentException(Resources.TheValueIsNotSupported, "value");
        }

        protected internal virtual long GetValue(ClassicReader reader, int index)
        {
            return GetLongValue(reader, index);
        }

        protected internal virtual void SetValue(ClassicReader reader, int index, long value)
        {
            SetLongValue(reader, index, value);
        }

        /// <summary>
        /// Converts a raw value to its public one. The loop stops at the first range starting above
        /// the value, which relies on ranges stored in ascending order of raw minimum; a value in
        /// no range throws.
        /// </summary>
        private static long GetPublicRangeValue(long value, ClassicReader reader)
        {
            int count = reader.ReadInt();
            for (int i = 0; i < count; i++)
            {
                var r = new MetaRange(reader);
                if (value < r.MinimumRawValue)
                {
                    break;
                }

                if (value <= r.MaximumRawValue)
                {
                    return value + r.Offset;
                }
            }
            throw new InvalidOperationException(string.Format(CultureInfo.CurrentCulture, Resources.ThePropertyValueIsInvalid, value));
        }

        /// <summary>
        /// Converts a public value to its raw one by undoing each range's offset; every range is
        /// tried and the first match wins. With offset 100 and raw range 0 to 9, public 105 gives
        /// raw 5.
        /// </summary>
        private static long GetInternalRangeValue(long value, ClassicReader reader)
        {
            int count = reader.ReadInt();
            for (int i = 0; i < count; i++)
            {
                var r = new MetaRange(reader);
                var rawValue = value - r.Offset;
                if (rawValue >= r.MinimumRawValue && rawValue <= r.MaximumRawValue)
                {
                    return rawValue;
                }
            }
            throw new ArgumentOutOfRangeException("value", value, Resources.TheValueIsOutOfRange);
        }

        /// <summary>
        /// Same ordered scan as GetPublicRangeValue, but it only reports whether the raw value is
        /// covered.
        /// </summary>
        private static bool CheckInternalRangeValue(long value, ClassicReader reader)
        {
            int count = reader.ReadInt();
            for (int i = 0; i < count; i++)
            {
                var r = new MetaRange(reader);

                if (value < r.MinimumRawValue)
                {
                    break;
                }

                if (value <= r.MaximumRawValue)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Ranges lying wholly outside rawMin to rawMax are dropped; the rest are clipped before
        /// the offset is added.
        /// </summary>
        private static void LoadRanges(List<Range> ranges, long rawMin, long rawMax, ClassicReader reader)
        {
            int count = reader.ReadInt();
            for (int i = 0; i < count; i++)
            {
                var r = new MetaRange(reader);
                long low = Math.Max(r.MinimumRawValue, rawMin);
                long high = Math.Min(r.MaximumRawValue, rawMax);

                if (low <= high)
                {
                    ranges.Add(new Range(low + r.Offset, high + r.Offset));
                }
            }
        }

        private object GetIntProperty(long value, object aux)
        {
            if (IsNullValue(value))
            {
                return null;
            }

            // The enum lookup uses the raw value, before range mapping; if no name matches, the
            // number falls through to numeric output.
            if (aux == typeof(string) && enumId != 0)
            {
                var metaEnum = new MetaEnum(Driver.GetReader(enumId));
                var textId = Driver.FindEnumText(metaEnum.NumberOfItems, metaEnum.ItemsSortedByValue, value);
                if (textId != 0)
                {
                    return Driver.GetReader(textId).ReadString();
                }
            }
            if (rangesId != 0)
            {
                value = GetPublicRangeValue(value, Driver.GetReader(rangesId));
            }
            if (aux == typeof(string))
            {
                // Text output is the public value in the field's radix, uppercased so hexadecimal
                // digits appear as A to F.
                return Convert.ToString(value, radix).ToUpper(CultureInfo.InvariantCulture);
            }
            return GetIntegerValueByAux(value, aux);
        }

        private long CheckValue(long value)
        {
            if (rangesId == 0)
            {
                // There's no info about valid value ranges, all goes...
                return value;
            }

            // Throws ArgumentOutOfRangeException when the value fits no range.
            return GetInternalRangeValue(value, Driver.GetReader(rangesId));
        }


        /// <summary>
        /// Produces value=name pairs separated by commas, in the enum's by-value order; the list
        /// holds, for each item, a name reader followed by a value reader.
        /// </summary>
        private string LoadEnum()
        {
            MetaEnum metaEnum = new MetaEnum(Driver.GetReader(enumId));
            var sb = new StringBuilder();
            var enums = Driver.GetReader(metaEnum.ItemsSortedByValue);
            for (var i = 0; i < metaEnum.NumberOfItems; ++i)
            {
                if (i > 0)
                {
                    sb.Append(',');
                }
                string name = enums.ReadReader().ReadString();
                long value = enums.ReadReader().ReadLong();
                sb.Append(value).Append('=').Append(name);
            }
            return sb.ToString();
        }

        // Represents a value range with a pair of minimal and maximum values.
        private class Range : IComparable<Range>
        {
            internal readonly long Minimum;
            internal readonly long Maximum;

            internal Range(long min, long max)
            {
                Minimum = min;
                Maximum = max;
            }

            /// <summary>
            /// Orders by minimum, then by maximum, for the sort in OptimizeRanges.
            /// </summary>
            public int CompareTo(Range other)
            {
                if (this == other)
                {
                    return 0;
                }
                if (Minimum < other.Minimum)
                {
                    return -1;
                }
                if (Minimum > other.Minimum)
                {
                    return 1;
                }
                if (Maximum < other.Maximum)
                {
                    return -1;
                }
                return Maximum > other.Maximum ? 1 : 0;
            }

            /// <summary>
            /// Sorts the ranges and merges any that overlap or touch, leaving a disjoint ascending
            /// list; a list of zero or one range is left as it is.
            /// </summary>
            internal static void OptimizeRanges(List<Range> ranges)
            {
                int count = ranges.Count;
                if (count <= 1)
                {
                    return;
                }
                // Sort the ranges in an ascending order (by the minimum).
                ranges.Sort();

                // Convert the list into a bit simpler/faster structures:
                long[] aMins = new long[count], aMaxes = new long[count];
                for (int i = 0; i < count; i++)
                {
                    Range r = ranges[i];
                    aMins[i] = r.Minimum;
                    aMaxes[i] = r.Maximum;
                }

                // Loop over all segments and smash together.
                ranges.Clear();
                // k indexes the range being grown and j the next candidate; merged ranges are
                // written back over earlier array slots.
                int k = 0, j = 1;
                do
                {
                    // A gap of at least one value closes range k, while touching ranges such as
                    // [1,3] and [4,6] merge because 3 + 1 is not below 4. The closed range is
                    // emitted and range j becomes the new range k.
                    if (aMaxes[k] + 1 < aMins[j])
                    {
                        ranges.Add(new Range(aMins[k], aMaxes[k]));
                        if (++k < j)
                        {
                            aMins[k] = aMins[j];
                            aMaxes[k] = aMaxes[j];
                        }
                    }
                    else if (aMaxes[k] < aMaxes[j])
                    {
                        aMaxes[k] = aMaxes[j];
                    }
                } while (++j < count);

                // The range still being grown when the scan ends is emitted last.
                ranges.Add(new Range(aMins[k], aMaxes[k]));
            }
        }
    }
}
