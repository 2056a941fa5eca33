/*
 * Describes an integer type as a run of ranges stored inline in the serialized metadata, each a
 * triple of lower bound, upper bound and condition offset. Each method re-reads those triples from
 * the stored position. GetMaximumInt takes the last range's upper bound, and GetActiveMaximum the
 * upper bound of the last range whose condition the factory accepts. FindRangeCondition returns
 * the condition of the range holding a value, and BuildValuesAttribute turns the ranges into
 * compact text for the attributes.
 */
using System;
using System.Globalization;
using System.Text;

using Ace.Utilities;

namespace Ace.Messages
{
    /// <summary>
    /// Represents a serialized integer definition.
    /// </summary>
    internal struct SerialMetaInteger : ISerialAttributesLoader
    {
        private readonly int numberOfRanges; // The number of ranges in this integer.
        private readonly int ranges; // The offset to the ranges of this integer.

        /// <summary>
        /// Initializes a new instance of the <see cref="SerialMetaInteger"/> structure.
        /// </summary>
        /// <param name="reader"></param>
        internal SerialMetaInteger(SerialReader reader)
        {
            this.numberOfRanges = reader.ReadPositive();
            // The ranges follow the count directly, so only their start position is kept rather
            // than a separate offset.
            this.ranges = reader.Offset;
        }

        public void LoadAttributes(SerialDriver driver, Attributes attributes)
        {
            attributes.SetValues(this.BuildValuesAttribute(driver));
        }

        public string GetType(SerialDriver driver)
        {
            return "int";
        }

        public int GetMultiplicity(SerialDriver driver)
        {
            return 0;
        }

        internal int GetMaximumInt(SerialDriver driver)
        {
            var count = this.numberOfRanges;
            var reader = driver.GetReader(this.ranges);
            // This tests the first range's lower bound; a negative one raises an internal error
            // instead of yielding a maximum.
            if (reader.IsNextValueNegative())
            {
                throw new InternalErrorException(0xC30104);
            }
            // Skips whole triples for every range but the last, then the last lower bound. For
            // example, ranges 0..5 and 10..20 skip one triple, then 10, and return 20.
            while (count-- > 1)
            {
                reader.Skip();
                reader.Skip();
                reader.Skip();
            }
            return reader.Skip().ReadPositive();
        }

        internal int GetActiveMaximum(SerialMessageFactory factory)
        {
            var driver = factory.Driver;
            var count = this.numberOfRanges;
            int maximum = 0;
            if (count > 0)
            {
                var item = driver.GetReader(this.ranges);
                // Every range is visited, so a later accepted range overwrites an earlier one; the
                // result is 0 when none is accepted or there are no ranges.
                while (count-- > 0)
                {
                    item.Skip();
                    int value = item.ReadPositive();
                    int identifier = item.ReadOffset(true);
                    if (factory.CheckContexts(identifier))
                    {
                        maximum = value;
                    }
                }
            }
            return maximum;
        }

        internal int FindRangeCondition(SerialDriver driver, decimal value)
        {
            int count = this.numberOfRanges;
            if (count > 0)
            {
                var reader = driver.GetReader(this.ranges);
                while (count-- > 0)
                {
                    decimal lower = reader.ReadDecimal(Decimal.MinValue, Decimal.MaxValue);
                    decimal upper = reader.ReadDecimal(Decimal.MinValue, Decimal.MaxValue);
                    int offset = reader.ReadOffset(true);
                    // The ranges are treated as ascending, so a value below this lower bound sits
                    // in a gap or before the first range and no later range can hold it.
                    if (value < lower)
                    {
                        return -1;
                    }
                    if (value <= upper)
                    {
                        return offset;
                    }
                }
            }
            return -1;
        }

        /// <summary>
        /// The first range is read before the loop, so at least one range is expected. Ranges are
        /// merged when they touch or overlap, and invariant culture keeps the decimal text
        /// independent of locale.
        /// </summary>
        private string BuildValuesAttribute(SerialDriver driver)
        {
            var attribute = new StringBuilder();
            int count = this.numberOfRanges;
            var reader = driver.GetReader(this.ranges);
            decimal lowerValue = reader.ReadDecimal(Decimal.MinValue, Decimal.MaxValue);
            decimal upperValue = reader.ReadDecimal(Decimal.MinValue, Decimal.MaxValue);
            reader.Skip();
            while (--count > 0)
            {
                decimal lowerMatch = reader.ReadDecimal(Decimal.MinValue, Decimal.MaxValue);
                decimal upperMatch = reader.ReadDecimal(Decimal.MinValue, Decimal.MaxValue);
                reader.Skip();
                // A new entry starts only when the next lower bound is more than one past the
                // current upper. For example, 1..3, 4..6 and 9..9 give "1:6,9": 4 is not above
                // 3+1, so the span grows to 1..6, while 9 is above 6+1, so "1:6," is written.
                if (upperValue < lowerMatch - 1)
                {
                    if (lowerValue < upperValue)
                    {
                        attribute.AppendFormat(
                            CultureInfo.InvariantCulture,
                            "{0}:{1},", lowerValue, upperValue);
                    }
                    else
                    {
                        attribute.AppendFormat(
                            CultureInfo.InvariantCulture,
                            "{0},", lowerValue);
                    }
                    lowerValue = lowerMatch;
                }
                upperValue = upperMatch;
            }
            // The last open span is written without a trailing comma, and a span whose bounds are
            // equal prints as one number.
            if (lowerValue < upperValue)
            {
                attribute.AppendFormat(
                    CultureInfo.InvariantCulture,
                    "{0}:{1}", lowerValue, upperValue);
            }
            else
            {
                attribute.AppendFormat(CultureInfo.InvariantCulture, "{0}", lowerValue);
            }
            return attribute.ToString();
        }
    }
}
