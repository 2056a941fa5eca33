/*
 * Maps a packed BCD date or timestamp field to and from DateTime and raw integer forms. The
 * constructor fixes whether the field is a 32-bit date or a 64-bit timestamp. GetStatus, GetValue
 * and ConvertToNativeValue each check the mapped width against that choice before reading or
 * building bits. A date holds year, month and day as BCD digits in the upper 16, next 8 and low 8
 * bits of a 32-bit word. A timestamp puts that word in its upper half and hours, minutes, seconds,
 * a tenths digit and a kind nibble in its lower half, and the two private validators are shared by
 * reads and writes.
 */
using System;
using System.Globalization;
using Ace.Utilities;
// ReSharper disable CheckNamespace

namespace Ace.Messages
{
    internal sealed class PropDateTime : PropIntBase
    {
        /// <summary>
        /// True for a 32-bit date-only field, false for a 64-bit timestamp; set once by the
        /// constructor and used by the other members to pick width and layout.
        /// </summary>
        private readonly bool dateOnly;
        
        internal PropDateTime(ClassicDriver driver, ClassicDecoder decoder, ClassicReader type) : base(driver, decoder, type)
        {
            // The descriptor must carry a zero word here, then a 0 or 1 selector; any other value
            // aborts construction with an internal error.
            int unknown = type.ReadInt();
            if (unknown != 0)
            {
                throw new InternalErrorException(0xa40801);
            }

            switch (type.ReadInt())
            {
                case 0:
                    dateOnly = false;
                    break;
                case 1:
                    dateOnly = true;
                    break;
                default:
                    throw new InternalErrorException(0xa40802);
            }
        }

        internal override void Info(Attributes result, ClassicReader data)
        {
            // The reported type name follows the width choice; the shared attributes are then
            // filled by the base overload.
            result.SetType(dateOnly ? "date" : "timestamp");
            Info(result);
        }

        internal override PropertyStatus GetStatus(ClassicReader reader, int index)
        {
            // The width is probed on a clone so the reader's position stays usable for
            // GetLongValue below; -1 from MapLong means the field is absent and is reported as
            // Empty rather than Invalid.
            int bits = MapLong(reader.Clone());
            if (bits == -1)
            {
                return PropertyStatus.Empty;
            }

            // A width other than 32 for a date or 64 for a timestamp means descriptor and data
            // disagree, which is an internal error rather than invalid data.
            if (bits != (dateOnly ? 32 : 64))
            {
                throw new InternalErrorException(0x971101);
            }

            ulong value = (ulong)GetLongValue(reader, index);

            if (dateOnly)
            {
                return IsBcdDateValueValid((uint)value) ? PropertyStatus.Valid : PropertyStatus.Invalid;
            }

            // For a timestamp both halves must pass: the upper 32 bits as a date and the lower 32
            // bits as a time of day with its kind nibble.
            return IsBcdDateValueValid((uint)(value >> 32)) && IsBcdTimeValueValid((uint)value) ? PropertyStatus.Valid : PropertyStatus.Invalid;
        }

        internal override object GetValue(ClassicReader reader, int index, object aux)
        {
            // A value failing the time or date check throws InvalidOperationException below
            // instead of yielding a partial result.
            ulong value = (ulong)GetLongValue(reader, index);

            uint high, low;
            if (dateOnly)
            {
                // A date sits in the low 32 bits of the stored value; moving it into high lets the
                // date decoding below work the same for both widths.
                high = (uint)value;
                low = 0;
            }
            else
            {
                high = (uint)(value >> 32);
                low = (uint)value;
                if (!IsBcdTimeValueValid(low))
                {
                    throw new InvalidOperationException(string.Format(CultureInfo.CurrentCulture, Resources.ThePropertyValueIsInvalid, value));
                }
            }

            // Valid BCD and days-of-month range check passed?
            if (!IsBcdDateValueValid(high))
            {
                throw new InvalidOperationException(string.Format(CultureInfo.CurrentCulture, Resources.ThePropertyValueIsInvalid, value));
            }

            // DateTime results need a special care.
            if (aux == null || aux == typeof(DateTime))
            {
                // Decode raw BCD values into binary.
                int y = (int)BcdTools.BcdToBinary((high >> 16) & 0xffff);
                // The year is four BCD digits and month and day two each, so a date word of
                // 0x00010203 decodes to year 1, month 2, day 3.
                int m = (int)BcdTools.BcdToBinary((high >> 8) & 0xff);
                int d = (int)BcdTools.BcdToBinary((high >> 0) & 0xff);
                int h = 0, mm = 0, s = 0, cs = 0;
                var kind = DateTimeKind.Unspecified;
                if (!dateOnly)
                {
                    h = (int)BcdTools.BcdToBinary((low >> 24) & 0xff);
                    mm = (int)BcdTools.BcdToBinary((low >> 16) & 0xff);
                    s = (int)BcdTools.BcdToBinary((low >> 8) & 0xff);
                    // The nibble below the seconds is one tenths-of-second digit; times 100 it
                    // becomes the millisecond argument of the DateTime constructor, so digit 7
                    // gives 700 ms.
                    cs = (int)BcdTools.BcdToBinary((low >> 4) & 0xf) * 100;
                    // The lowest nibble selects the kind: 0 is UTC, 1 is local and 2 leaves it
                    // Unspecified; other values throw.
                    switch (low & 0xf)
                    {
                        case 2:
                            break;
                        case 0:
                            kind = DateTimeKind.Utc;
                            break;
                        case 1:
                            kind = DateTimeKind.Local;
                            break;
                        default:
                            throw new InvalidOperationException(string.Format(CultureInfo.CurrentCulture, Resources.ThePropertyValueIsInvalid, value));
                    }
                }
                // For a date-only field h, mm, s and cs stay zero, so the result is midnight of
                // that day with Unspecified kind.
                return new DateTime(y, m, d, h, mm, s, cs, kind);
            }

            // Int64 and Int32 results are the raw left-aligned BCD. Upper 32 bits
            // represent date, lower 32 bits represent day time.
            if (aux == typeof(long))
            {
                // The long form returns the stored bits unchanged, without BCD decoding.
                return (long)value;
            }
            // An int result is offered only for date-only fields, since a timestamp needs 64 bits;
            // any other aux type throws ArgumentOutOfRangeException.
            if (dateOnly && aux == typeof(int))
            {
                return (int)value;
            }

            throw new ArgumentOutOfRangeException("aux");
        }

        protected internal override long ConvertToNativeValue(int bits, object value)
        {
            // The requested width must match the field kind, as in GetStatus.
            if (bits != (dateOnly ? 32 : 64))
            {
                throw new InternalErrorException(0x971102);
            }

            if (value is DateTime)
            {
                // Simply compose components into a binary number.
                var d = (DateTime)value;
                // The components are first laid out as decimal digits in a binary number, YYYYMMDD
                // for a date, and BinaryToBcd then turns each decimal digit into one nibble.
                ulong bin = 0;
                if (dateOnly)
                {
                    bin += (ulong)d.Year * 10000;
                    bin += (ulong)d.Month * 100;
                    bin += (ulong)d.Day * 1;
                }
                else
                {
                    // Timestamp digits run YYYYMMDDhhmmss, then a tenths digit and a kind digit,
                    // so each factor is its field's decimal place; precision below 100 ms is
                    // dropped by the integer division.
                    bin += (ulong)d.Year * 1000000000000;
                    bin += (ulong)d.Month * 10000000000;
                    bin += (ulong)d.Day * 100000000;
                    bin += (ulong)d.Hour * 1000000;
                    bin += (ulong)d.Minute * 10000;
                    bin += (ulong)d.Second * 100;
                    bin += (ulong)(d.Millisecond / 100) * 10;
                    switch (d.Kind)
                    {
                        // UTC leaves the kind digit at 0 and local sets it to 1; Unspecified kind
                        // is rejected on this path.
                        case DateTimeKind.Utc:
                            break;
                        case DateTimeKind.Local:
                            bin += 1;
                            break;
                        default:
                            throw new ArgumentException(Resources.TheValueIsNotSupported);
                    }
                }

                // Finally convert it to BCD and return the encoded value as an Int64.
                return (long)BcdTools.BinaryToBcd(bin);
            }

            // Raw integers are accepted only if they already hold a valid BCD layout; the int form
            // is limited to date-only fields.
            if (dateOnly && value is int)
            {
                if (!IsBcdDateValueValid((uint)(int)value))
                {
                    throw new ArgumentException(Resources.TheValueIsNotSupported);
                }
                // Masking the sign-extended int with 0xffffffff keeps only its 32 bits, so a word
                // with the top bit set comes back as a positive long.
                return (int)value & 0xffffffff;
            }

            if (value is long)
            {
                if (dateOnly)
                {
                    // The round trip through uint fails for any long outside 0 to 0xFFFFFFFF, so a
                    // date must fit in 32 bits before its BCD is checked.
                    if (unchecked((long)(uint)(long)value) != (long)value || !IsBcdDateValueValid((uint)(long)value))
                    {
                        throw new ArgumentException(Resources.TheValueIsNotSupported);
                    }
                    return (long)value & 0xffffffff;
                }
                // A timestamp long is checked half by half with the same validators used when
                // reading, then stored unchanged.
                if (!IsBcdDateValueValid((uint)((long)value >> 32)) || !IsBcdTimeValueValid((uint)(long)value))
                {
                    throw new ArgumentException(Resources.TheValueIsNotSupported);
                }
                return (long)value;
            }

            throw new ArgumentException(Resources.TheValueIsNotSupported);
        }

        /// <summary>
        /// Year, month and day must be non-zero and the month at most 12; these tests come first in
        /// the chain, so DateTime.DaysInMonth, which throws on out-of-range arguments, only sees a
        /// valid year and month.
        /// </summary>
        private static bool IsBcdDateValueValid(uint value)
        {
            if (!BcdTools.IsBcdValue(value))
            {
                return false;
            }
            int y = (int)BcdTools.BcdToBinary((value >> 16) & 0xffff);
            int m = (int)BcdTools.BcdToBinary((value >> 8) & 0xff);
            int d = (int)BcdTools.BcdToBinary((value >> 0) & 0xff);
            return y != 0 && m != 0 && d != 0 && m <= 12 && d <= DateTime.DaysInMonth(y, m);
        }

        /// <summary>
        /// Accepts hours up to 23, minutes and seconds up to 59 and a kind nibble of at most 2; the
        /// tenths nibble always passes once the word is valid BCD.
        /// </summary>
        private static bool IsBcdTimeValueValid(uint value)
        {
            return BcdTools.IsBcdValue(value) &&
                BcdTools.BcdToBinary((value >> 24) & 0xff) <= 23 &&
                BcdTools.BcdToBinary((value >> 16) & 0xff) <= 59 &&
                BcdTools.BcdToBinary((value >> 8) & 0xff) <= 59 &&
                BcdTools.BcdToBinary((value >> 4) & 0xf) <= 9 &&
                BcdTools.BcdToBinary((value >> 0) & 0xf) <= 2;
        }
    }
}
