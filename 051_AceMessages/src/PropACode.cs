using Ace.Utilities;
using System;
using System.Globalization;

namespace Ace.Messages
{
    /// <summary>
    /// Represents a property of type "ACode".
    /// </summary>
    internal sealed class PropACode : PropIntBase
    {
        /// <summary>
        /// Identifies the length in characters of a "legacy" account code.
        /// </summary>
        private const Int32 ShortLength = 4;

        /// <summary>
        /// Identifies the length in characters of an "24-bit" account code.
        /// </summary>
        private const Int32 LongLength = 6;

        /// <summary>
        /// Constructs a "ACode" property instance.
        /// </summary>
        /// <param name="driver">The object that provides the driver for the message.</param>
        /// <param name="decoder">The object that decodes the message of the property associated with the instance.</param>
        /// <param name="type">The object that provides general information for the element.</param>
        internal PropACode ( ClassicDriver driver, ClassicDecoder decoder, ClassicReader type ) : base ( driver, decoder, type )
        {
        }

        /// <summary>
        /// When implemented in a derived class informs about the attributes of the property.
        /// </summary>
        /// <param name="result">The object implementing <see cref="Attributes"/> that will be
        /// populated with information about the property.</param>
        /// <param name="data">The object providing the (data) section of the field.</param>
        internal override void Info ( Attributes result, ClassicReader data )
        {
            // Prepare result
            result.SetType ( "text" );
            // Only four- or six-character codes are accepted, which are the two lengths
            // ParseAccountCode recognizes.
            result.SetSize ( "4,6" );
            // Input is limited to digits, because the stored form keeps no sign or separator.
            result.SetPattern ( @"^[0-9]*$" );

            // Perform basic configuration
            this.Info ( result );
        }

        /// <summary>
        /// When implemented in a derived class returns the status of the property
        /// for a given reader. Status is based on the value of the property itself.
        /// The reader is positioned at the beginning of the
        /// section (not the element). The original state of the reader is preserved
        /// after calling the method.
        /// </summary>
        /// <param name="reader">The object providing the section of the
        /// element that implements the property.</param>
        /// <param name="index">The index of the property.</param>
        /// <returns>The status of the property.</returns>
        internal override PropertyStatus GetStatus ( ClassicReader reader, Int32 index )
        {
            // Check map
            Int32 bits = this.MapLong ( reader.Clone () );
            // A map result of -1 means the field is not present in this message, so it is reported
            // as a status rather than an error.
            if ( bits == -1 )
            {
                return PropertyStatus.Unavailable;
            }
            // Any size outside 1 to 64 bits cannot come from a valid map.
            if ( bits < 1 || bits > 64 )
            {
                throw new InternalErrorException ( 0x00920A01 );
            }

            // Validate
            Int64 value = this.GetLongValue ( reader, index );
            // The code occupies 24 bits, 16 for the four digits and 8 for the extension. 0xFFFFFF
            // itself is refused here, and its low word 0xFFFF would fail the digit check below
            // anyway.
            if ( value < 0 || value >= 0x00FFFFFF ) // 24-bit
            {
                return PropertyStatus.Incorrect;
            }

            // 4-digit code: 0000 - 9999
            Int32 store = ( Int32 ) ( value & 0xFFFF );
            // The low 16 bits hold the four digits as a plain binary number, not as BCD. For
            // example, 1234 is stored as 0x04D2.
            if ( store > 9999 )
            {
                return PropertyStatus.Incorrect;
            }

            // 2-digit extension: 00 - 99, or 0xFF when absent
            Int32 extension = ( ( int ) ( value >> 16 ) ) & 0xFF;
            // Bits 16 to 23 hold the two leading digits of a six-digit code, or 0xFF for a
            // four-digit code.
            if ( extension != 0xFF && extension > 99 )
            {
                return PropertyStatus.Incorrect;
            }

            // The value is OK
            return PropertyStatus.Correct;
        }

        /// <summary>
        /// When implemented in a derived class returns a value encapsulated
        /// by the property. The reader is positioned at the beginning of the
        /// section (not the element). The original state of the reader is preserved
        /// after calling the method.
        /// </summary>
        /// <param name="reader">The object providing the section of the
        /// element that implements the property.</param>
        /// <param name="index">The index of the property.</param>
        /// <param name="aux">A specific object identifying the type of the requested value.</param>
        /// <returns>The "raw" value of the property (a type deriving from <see cref="Value"/>),
        /// or the requested value expressed in the supplied type, or null.</returns>
        internal override Object GetValue ( ClassicReader reader, Int32 index, Object aux )
        {
            // Get the length in bits
            Int32 bits = this.MapLong ( reader.Clone () );
            if ( bits == -1 )
            {
                throw new InternalErrorException ( 0x00C70200 );
            }

            // Get value
            Int64 value = this.GetLongValue ( reader, index );
            // The null check runs before the range check, so a value reported as null yields null
            // instead of an exception.
            if ( IsNullValue ( value ) )
            {
                return null;
            }
            // These are the same layout rules as GetStatus, but a bad stored value throws here
            // instead of producing a status.
            if ( value < 0 || value >= 0x00FFFFFF ) // 24-bit
            {
                throw new InvalidOperationException ( String.Format ( CultureInfo.CurrentCulture, Resources.ThePropertyValueIsInvalid, value ) );
            }

            // 4-digit code: 0000 - 9999
            Int32 code = ( Int32 ) ( value & 0xFFFF );
            if ( code > 9999 )
            {
                throw new InvalidOperationException ( String.Format ( CultureInfo.CurrentCulture, Resources.ThePropertyValueIsInvalid, code ) );
            }

            // 6-digit code: 000000 - 999999 when an extension is present
            Int32 length = ShortLength;
            Int32 extension = ( ( int ) ( value >> 16 ) ) & 0xFF;
            // An extension of 0xFF keeps the four-digit form, and any other extension makes the
            // code six digits long. For example, 0x0C04D2 has extension 12 and code 1234, giving
            // 121234.
            if ( extension != 0xFF )
            {
                if ( extension > 99 )
                {
                    throw new InvalidOperationException ( String.Format ( CultureInfo.CurrentCulture, Resources.ThePropertyValueIsInvalid, extension ) );
                }

                // Compute 6-digit code
                code = ( extension * ( Int32 ) 10000 ) + code;

                // This is the new length
                length = LongLength;
            }

            // Convert
            Char [] characters = new Char [ length ];
            // Digits are written from the right, so leading zeros are kept. Code 42 becomes
            // "0042", and extension 0 with code 42 becomes "000042".
            for ( Int32 i = 1; i <= length; i++ )
            {
                characters [ length - i ] = IntegerTools.CharacterForDigit ( code % 10, 10 );
                code = code / 10;
            }

            // Return
            if ( aux == typeof ( Char [] ) )
            {
                return characters;
            }
            // A null type request defaults to a string.
            if ( aux == null || aux == typeof ( String ) )
            {
                return new String ( characters, 0, length );
            }
            // Only Char[] and String are supported as requested types.
            throw new ArgumentException ( Resources.TheValueIsNotSupported, "aux" );
        }

        /// <summary>
        /// Converts "raw" value into the type suitable for the <see cref="ClassicSigner"/> object.
        /// </summary>
        /// <param name="bits">The size in bits of the encapsulated field.</param>
        /// <param name="value">The "raw" value to convert.</param>
        /// <returns>The converted "raw" value stored in <paramref name="value"/>.</returns>
        /// <exception cref="ArgumentOutOfRangeException"><paramref name="value"/> does not fit into
        /// the native range of the type property encapsulated by the instance. Alternatively
        /// if the size in bits of the encapsulated type is zero.</exception>
        /// <exception cref="ArgumentException"><paramref name="value"/> has invalid type or,
        /// <paramref name="value"/> specifies an object encapsulating a type property which
        /// has incompatible size in bits with the property encapsulated by the instance.</exception>
        /// <remarks>Any override to the method must derive base first and return the native value.</remarks>
        protected internal override Int64 ConvertToNativeValue ( Int32 bits, Object value )
        {
            // An ArgumentException, FormatException or OverflowException raised while parsing is
            // reported as ArgumentOutOfRangeException carrying the offending value.
            try
            {
                if ( value is Char [] )
                {
                    // A character array is parsed exactly like the equivalent string.
                    return ParseAccountCode ( new String ( ( Char [] ) value ) );
                }
                if ( value is String )
                {
                    return ParseAccountCode ( ( String ) value );
                }
            }
            catch ( ArgumentException )
            {
                throw new ArgumentOutOfRangeException ( "value", value, Resources.TheValueIsOutOfRange );
            }
            catch ( FormatException )
            {
                throw new ArgumentOutOfRangeException ( "value", value, Resources.TheValueIsOutOfRange );
            }
            catch ( OverflowException )
            {
                throw new ArgumentOutOfRangeException ( "value", value, Resources.TheValueIsOutOfRange );
            }

            // Not accepted
            throw new ArgumentException ( Resources.TheValueIsNotSupported );
        }

        /// <summary>
        /// Parses an account code.
        /// </summary>
        /// <param name="value">The value to parse.</param>
        /// <returns>The parsed value.</returns>
        private static Int64 ParseAccountCode ( String value )
        {
            // Parse
            Int32 code = Int32.Parse ( value, CultureInfo.InvariantCulture );
            // The text length, not the numeric value, picks the layout. So "0042" is a four-digit
            // code and "000042" is a six-digit code with extension 0.
            switch ( value.Length )
            {
                case ShortLength:
                    if ( code < 0 || code > 9999 )
                    {
                        break;
                    }
                    // The extension byte is set to 0xFF to mark a four-digit code. "1234" becomes
                    // 0xFF04D2, which GetValue turns back into "1234".
                    return code | 0x00FF0000;
                case LongLength:
                    if ( code < 0 || code > 999999 )
                    {
                        break;
                    }
                    // This splits the code into the extension and the four digits. The shift binds
                    // tighter than the OR, so "121234" becomes 1234 | (12 << 16) = 0x0C04D2.
                    return ( code % 10000 ) | ( code / 10000 ) << 16;
            }
            // Any other length, or a parsed number outside the range for its length such as
            // "-123", ends here.
            throw new ArgumentException ( Resources.TheValueIsOutOfRange );
        }
    }
}
