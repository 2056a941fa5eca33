using Ace.Utilities;
using System;

namespace Ace.Messages
{
    /// <summary>
    /// Creates an extensible enumeration of signedness.
    /// </summary>
    internal abstract class EnumSigned
    {
        //*
        //* Fields
        //*

        /// <summary>
        /// The numeric value identifying the object.
        /// </summary>
        private Int32 type;

        //*
        //* Constructors
        //*

        /// <summary>
        /// Initializes a new object instance.
        /// </summary>
        /// <param name="type">The numeric value identifying the object.</param>
        private EnumSigned ( Int32 type )
        {
            // Store
            this.type = type;
        }

        //*
        //* Properties
        //*

        /// <summary>
        /// Represents a two's complement pure natural field.
        /// </summary>
        private static readonly EnumSigned natural = new EnumSigned.Natural ();

        /// <summary>
        /// Represents a sign and magnitude field.
        /// </summary>
        private static readonly EnumSigned signed = new EnumSigned.Sign ();

        //*
        //* Access
        //*

        /// <summary>
        /// Gets the minimum non-repetitive value stored in the specified size field.
        /// </summary>
        /// <param name="bits">The size in bits of the encapsulated field.</param>
        /// <returns>The minimum non-repetitive value stored in the
        /// specified size field.</returns>
        internal abstract Int64 Minimum ( Int32 bits );

        /// <summary>
        /// Gets the maximum non-repetitive value stored in the specified size field.
        /// </summary>
        /// <param name="bits">The size in bits of the encapsulated field.</param>
        /// <returns>The maximum non-repetitive value stored in the specified size field.</returns>
        internal abstract Int64 Maximum ( Int32 bits );

        /// <summary>
        /// Decodes to the native value from the specified binary (bit) based value.
        /// </summary>
        /// <param name="bits">The size in bits of the encapsulated field.</param>
        /// <param name="value">The binary value to decode.</param>
        /// <returns>The decoded value.</returns>
        internal abstract Int64 Decode ( Int32 bits, Int64 value );

        /// <summary>
        /// Encodes the native value into a binary (bit) based value.
        /// </summary>
        /// <param name="bits">The size in bits of the encapsulated field.</param>
        /// <param name="value">The value to encode.</param>
        /// <returns>The encoded value.</returns>
        internal abstract Int64 Encode ( Int32 bits, Int64 value );

        //*
        //* Operations
        //*

        /// <summary>
        /// Gets an instance of the specified type.
        /// </summary>
        /// <param name="type">The code to parse.</param>
        /// <returns>The specified enumeration term.</returns>
        internal static EnumSigned ValueOf ( Int32 type )
        {
            // Compare
            if ( type == natural.type )
            {
                // Type codes are matched against the two shared instances, 0 for two's complement
                // and 1 for sign and magnitude. ValueOf only ever returns one of these two
                // instances.
                return natural;
            }
            if ( type == signed.type )
            {
                return signed;
            }
            // Any other type code is an internal error.
            throw new InternalErrorException ( 0x00920611 );
        }

        /// <summary>
        /// Gets the maximum non-repetitive value stored in the specified size signed field.
        /// </summary>
        /// <param name="bits">The size in bits of the encapsulated field.</param>
        /// <returns>The maximum non-repetitive value stored in the specified size signed field.</returns>
        private static Int64 MaximumSignedValue ( Int32 bits )
        {
            // Check
            if ( bits <= 0 || bits > 64 )
            {
                // Field sizes outside 1 to 64 bits are rejected before shifting.
                throw new InternalErrorException ( 0x00920611 );
            }
            // This is the largest value that leaves the top bit clear, so 8 bits give 127. For 64
            // bits, 1L << 63 is Int64.MinValue, and subtracting one wraps to Int64.MaxValue in an
            // unchecked context.
            return ( 1L << ( bits - 1 ) ) - 1L;
        }

        /// <summary>
        /// Gets the mask for the binary field represenation in the specified bit count.
        /// </summary>
        /// <param name="bits">The bit count.</param>
        /// <returns>The mask for the value.</returns>
        private static Int64 MaskValue ( Int32 bits )
        {
            // Check
            if ( bits <= 0 || bits > 64 )
            {
                throw new InternalErrorException ( 0x00920613 );
            }
            // Every bit of the field is set, so 8 bits give 0xFF.
            return ( Int64 ) ( UInt64.MaxValue >> ( 64 - bits ) );
        }

        /// <summary>
        /// Gets the most significant bit of the binary field.
        /// </summary>
        /// <param name="bits">The size in bits of the supplied value.</param>
        /// <param name="value">The value in binary field representation.</param>
        /// <returns>The most significant bit of the binary field.</returns>
        private static Boolean GetMostSignificantBit ( Int32 bits, Int64 value )
        {
            // Check
            if ( bits <= 0 || bits > 64 )
            {
                throw new InternalErrorException ( 0x00920612 );
            }
            // This tests the top bit of the field, which is the sign in both encodings. For 8 bits
            // it tests 0x80.
            return ( value & ( 1L << ( bits - 1 ) ) ) != 0L;
        }

        //*
        //* Nested Classes
        //*

        /// <summary>
        /// Represents a pure natural value.
        /// </summary>
        private sealed class Natural : EnumSigned
        {
            /// <summary>
            /// Initializes a new instance of this object type.
            /// </summary>
            internal Natural () : base ( 0x00 )
            {
            }

            /// <summary>
            /// Gets the minimum non-repetitive value stored in the specified size field.
            /// </summary>
            /// <param name="bits">The size in bits of the encapsulated field.</param>
            /// <returns>The minimum non-repetitive value stored in
            /// the specified size field.</returns>
            internal override Int64 Minimum ( Int32 bits )
            {
                // Two's complement has one more negative value than positive ones, so 8 bits give
                // -128.
                return -MaximumSignedValue ( bits ) - 1L;
            }

            /// <summary>
            /// Gets the maximum non-repetitive value stored in the specified size field.
            /// </summary>
            /// <param name="bits">The size in bits of the encapsulated field.</param>
            /// <returns>The maximum non-repetitive value stored in the specified size field.</returns>
            internal override Int64 Maximum ( Int32 bits )
            {
                // Both encodings share the same maximum, which is 127 for 8 bits.
                return MaximumSignedValue ( bits );
            }

            /// <summary>
            /// Decodes to the native value from the specified binary (bit) based value.
            /// </summary>
            /// <param name="bits">The size in bits of the encapsulated field.</param>
            /// <param name="value">The binary value to decode.</param>
            /// <returns>The decoded value.</returns>
            internal override Int64 Decode ( Int32 bits, Int64 value )
            {
                // Fill the higher bits
                if ( GetMostSignificantBit ( bits, value ) )
                {
                    // This sign-extends by setting every bit above the field's magnitude bits, so
                    // 0xFF in 8 bits becomes -1 and 0x80 becomes -128. The input is expected to
                    // hold only the field's bits, because higher bits are left as they are when
                    // the sign bit is clear.
                    value |= ~MaximumSignedValue ( bits );
                }
                // A field with a clear sign bit already equals its native value.
                return value;
            }

            /// <summary>
            /// Encodes the native value into a binary (bit) based value.
            /// </summary>
            /// <param name="bits">The size in bits of the encapsulated field.</param>
            /// <param name="value">The value to encode.</param>
            /// <returns>The encoded value.</returns>
            internal override Int64 Encode ( Int32 bits, Int64 value )
            {
                // Clear the higher bits
                return value & MaskValue ( bits );
            }
        }

        /// <summary>
        /// Represents a value with a sign and a magnitude.
        /// </summary>
        private sealed class Sign : EnumSigned
        {
            /// <summary>
            /// Initializes a new instance of this object type.
            /// </summary>
            internal Sign () : base ( 0x01 )
            {
            }

            /// <summary>
            /// Gets the minimum non-repetitive value stored in the specified size field.
            /// </summary>
            /// <param name="bits">The size in bits of the encapsulated field.</param>
            /// <returns>The minimum non-repetitive value stored in
            /// the specified size field.</returns>
            internal override Int64 Minimum ( Int32 bits )
            {
                // Sign and magnitude can store both +0 and -0, so the range is symmetric and 8
                // bits give -127.
                return -MaximumSignedValue ( bits );
            }

            /// <summary>
            /// Gets the maximum non-repetitive value stored in the specified size field.
            /// </summary>
            /// <param name="bits">The size in bits of the encapsulated field.</param>
            /// <returns>The maximum non-repetitive value stored in the
            /// specified size field.</returns>
            internal override Int64 Maximum ( Int32 bits )
            {
                // The maximum is the same as for two's complement, 127 for 8 bits.
                return MaximumSignedValue ( bits );
            }

            /// <summary>
            /// Decodes to the native value from the specified binary (bit) based value.
            /// </summary>
            /// <param name="bits">The size in bits of the encapsulated field.</param>
            /// <param name="value">The binary value to decode.</param>
            /// <returns>The decoded value.</returns>
            internal override Int64 Decode ( Int32 bits, Int64 value )
            {
                // For a negative field, only the magnitude bits are kept and then negated. 0x85 in
                // 8 bits decodes to -5, and 0x80, which is negative zero, decodes to 0.
                return GetMostSignificantBit ( bits, value ) ? -( value & MaximumSignedValue ( bits ) ) : value;
            }

            /// <summary>
            /// Encodes the native value into a binary (bit) based value.
            /// </summary>
            /// <param name="bits">The size in bits of the encapsulated field.</param>
            /// <param name="value">The value to encode.</param>
            /// <returns>The encoded value.</returns>
            internal override Int64 Encode ( Int32 bits, Int64 value )
            {
                // A negative value stores its magnitude with the sign bit set, so -5 in 8 bits
                // encodes to 0x05 | 0x80 = 0x85. A non-negative value is only masked, so 5 stays
                // 0x05.
                return ( value >= 0 ) ? value & MaskValue ( bits ) : ( -value & MaskValue ( bits ) ) | ( MaximumSignedValue ( bits ) + 1L );
            }
        }
    }
}
