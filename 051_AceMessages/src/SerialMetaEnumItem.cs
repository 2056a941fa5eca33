using System;

namespace Ace.Messages
{
    /// <summary>
    /// Represents a serialized item of an enum definition.
    /// </summary>
    internal struct SerialMetaEnumItem
    {
        private readonly ulong value; // The value of this enum item.
        private readonly int name; // The name of this enum item.
        private readonly int when; // A reference to the value(s) of the context(s).

        /// <summary>
        /// Initializes a new instance of the <see cref="SerialMetaEnumItem"/> class.
        /// </summary>
        /// <param name="reader"></param>
        internal SerialMetaEnumItem(SerialReader reader)
        {
            // Decimal.ToUInt64 throws OverflowException for a value above UInt64.MaxValue.
            this.value = Decimal.ToUInt64(
                reader.ReadDecimal(0, new decimal(-1, -1, 0, false, 0)));
            this.name = reader.ReadOffset(false);
            // Field order is value, name, then condition. Only the condition is read with
            // ReadOffset(true).
            this.when = reader.ReadOffset(true);
        }

        /// <summary>
        /// Gets the value of this enum item.
        /// </summary>
        internal ulong Value
        {
            get { return this.value; }
        }

        /// <summary>
        /// Gets the identifier of the name of this enum item.
        /// </summary>
        internal int NameIdentifier
        {
            get { return this.name; }
        }

        /// <summary>
        /// Gets the identifier of the context on which this condition is based.
        /// </summary>
        internal int WhenIdentifier
        {
            get { return this.when; }
        }
    }
}
