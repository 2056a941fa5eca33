using System;

namespace Ace.Messages
{
    /// <summary>
    /// Represents a serialized item of a context description.
    /// </summary>
    internal struct SerialMetaContextItem
    {
        private readonly ulong value; // The value of this context item.
        private readonly int name; // The name of this context item.

        /// <summary>
        /// Initializes a new instance of the <see cref="SerialMetaContextItem"/> class.
        /// </summary>
        /// <param name="reader"></param>
        internal SerialMetaContextItem(SerialReader reader)
        {
            // The read is bounded by the decimal passed here. Decimal.ToUInt64 then converts
            // the stored value to the 64-bit field.
            this.value = Decimal.ToUInt64(
                reader.ReadDecimal(0, new decimal(-1, -1, 0, false, 0)));
            // The value comes before the name offset, and a context item has no condition field.
            this.name = reader.ReadOffset(false);
        }

        /// <summary>
        /// Gets the value of this context item.
        /// </summary>
        internal ulong Value
        {
            get { return this.value; }
        }

        /// <summary>
        /// Gets the identifier of the name of this context item.
        /// </summary>
        internal int NameIdentifier
        {
            get { return this.name; }
        }
    }
}
