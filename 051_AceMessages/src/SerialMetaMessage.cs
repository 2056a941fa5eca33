using System;

namespace Ace.Messages
{
    /// <summary>
    /// Represents a serialized message information.
    /// </summary>
    internal struct SerialMetaMessage
    {
        private readonly int direction; // the direction of this message type.
        private readonly int type; // the type of this message.
        private readonly int name; // the name of this message type.
        private readonly int when; // a reference to the value(s) of the context(s).
        private readonly ulong serializationId; // the unique serialization identifier of the message type.

        /// <summary>
        /// Initializes a new instance of the <see cref="SerialMetaMessage"/> class.
        /// </summary>
        /// <param name="reader"></param>
        internal SerialMetaMessage(SerialReader reader)
        {
            // Field order is direction, type, name, then the condition and serialization
            // identifier. The last two appear in the stream only when direction is not 0.
            this.direction = reader.ReadPositive();
            this.type = reader.ReadOffset(true);
            this.name = reader.ReadOffset(false);
            // For direction 0 both trailing fields are absent and are left at 0. This is the only
            // way the identifier can be 0, since the read requires at least 1.
            if (this.direction == 0)
            {
                this.when = 0;
                this.serializationId = 0;
            }
            else
            {
                this.when = reader.ReadOffset(true);
                // Decimal.ToUInt64 accepts any identifier up to UInt64.MaxValue, the upper
                // bound of the read range.
                this.serializationId = Decimal.ToUInt64(
                    reader.ReadDecimal(1, new decimal(-1, -1, 0, false, 0)));
            }
        }

        /// <summary>
        /// Gets <see cref="EnumDirection"/> of this message type.
        /// </summary>
        internal EnumDirection Direction
        {
            get { return EnumDirection.SerialValueOf(this.direction); }
        }

        /// <summary>
        /// Gets the identifier of the type of the message.
        /// </summary>
        internal int TypeIdentifier
        {
            get { return this.type; }
        }

        /// <summary>
        /// Gets the identifier of the name of this message type.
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

        /// <summary>
        /// Gets the serialization identifier of this message type.
        /// </summary>
        /// <remarks>
        /// This property will always return 0 for response messages.
        /// </remarks>
        internal ulong SerializationIdentifier
        {
            get { return this.serializationId; }
        }
    }
}
