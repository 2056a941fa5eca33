/*
 * Comparers for the print collections. NoCompare never ranks two keys as equal.
 * StringNumberCompare orders strings that differ only in their digits by numeric value, and all
 * other strings by plain string comparison. DateCompare orders DateTime values.
 */
namespace EDUI
{
    using System;
    using System.Collections;
    using System.Text;

    public class NoCompare : IComparer
    {
        public int Compare(object x, object y)
        {
            // Never returns 0, so a SortedList using this comparer never sees two keys as equal.
            return -1;
        }
    }

    public class StringNumberCompare : IComparer
    {
        private string DigitsOnly(string str)
        {
            StringBuilder builder = new StringBuilder();
            int lastIndex = str.Length - 1;
            for (int i = 0; i <= lastIndex; i++)
            {
                if (char.IsDigit(str, i))
                {
                    builder.Append(str[i]);
                }
            }
            return builder.ToString();
        }

        private string NoDigits(string str)
        {
            StringBuilder builder = new StringBuilder();
            int lastIndex = str.Length - 1;
            for (int i = 0; i <= lastIndex; i++)
            {
                if (!char.IsDigit(str, i))
                {
                    builder.Append(str[i]);
                }
            }
            return builder.ToString();
        }

        public int Compare(object x, object y)
        {
            // Example: for "Panel 10" and "Panel 9", both strings without digits are "Panel " and
            // both have digits, so 10 is compared with 9 and "Panel 9" sorts first.
            if ((NoDigits(x.ToString()) == NoDigits(y.ToString())) && ((DigitsOnly(x.ToString()).Length > 0) & (DigitsOnly(y.ToString()).Length > 0)))
            {
                // A digit run too long for a 64-bit integer makes Convert.ToInt64 throw an
                // OverflowException.
                return Convert.ToInt64(DigitsOnly(x.ToString())).CompareTo(Convert.ToInt64(DigitsOnly(y.ToString())));
            }
            // Culture-sensitive comparison, used when the non-digit text differs or either side
            // has no digits.
            return string.Compare(x.ToString(), y.ToString());
        }
    }

    public class DateCompare : IComparer
    {
        public int Compare(object x, object y)
        {
            // Both arguments must be DateTime values; anything else throws an
            // InvalidCastException.
            return DateTime.Compare((DateTime)x, (DateTime)y);
        }
    }
}
