/*
 * Maps a packed 32-bit integer property to an IPv4 address and back. GetValue checks that the
 * stored value lies between 0 and 0xFFFFFFFF and returns it as an int, a four-byte array, a dotted
 * string or an IPAddress, depending on the requested aux type. ConvertToNativeValue accepts the
 * same four forms and packs them with the first byte in the top eight bits. Address forms that are
 * not four bytes long, such as IPv6, are rejected.
 */
using System;
using System.Globalization;
using System.Net;
namespace Ace.Messages
{
    // Results are unsigned in order to distinguish from negative and positive ranges.
    // .NET framework does not declare unsigned type as CLS compliant.
    internal sealed class PropIP : PropIntBase
    {
        internal PropIP(ClassicDriver driver, ClassicDecoder decoder, ClassicReader type)
            : base(driver, decoder, type) { }
        internal override void Info(Attributes result, ClassicReader data)
        {
            result.SetType("ip");
            Info(result);
        }
        internal override object GetValue(ClassicReader reader, int index, object aux)
        {
            long packedAddress = GetLongValue(reader, index);
            if (IsNullValue(packedAddress))
            {
                return null;
            }
            // A value outside the unsigned 32-bit range cannot be an IPv4 address and is treated
            // as an internal error.
            if (packedAddress < 0 || packedAddress > 0xffffffff)
            {
                throw new Utilities.InternalErrorException(0x920B01);
            }
            if (aux == typeof(int))
            {
                return (int)packedAddress;
            }
            var address = new Byte[4];
            // Bytes are taken most significant first, so 0xC0A80001 yields 192, 168, 0, 1 and the
            // string 192.168.0.1.
            address[0] = (Byte)(packedAddress >> 24);
            address[1] = (Byte)(packedAddress >> 16);
            address[2] = (Byte)(packedAddress >> 8);
            address[3] = (Byte)(packedAddress >> 0);
            if (aux == typeof(Byte[]))
            {
                return address;
            }
            if (aux == null || aux == typeof(string))
            {
                return string.Format(CultureInfo.InvariantCulture, "{0}.{1}.{2}.{3}",
                    address[0], address[1], address[2], address[3]);
            }
            if (aux == typeof(IPAddress))
            {
                return new IPAddress(address);
            }
            throw new ArgumentException(Resources.TheValueIsNotSupported, "aux");
        }
        protected internal override Int64 ConvertToNativeValue(Int32 bits, Object value)
        {
            if (value is Int32)
            {
                // An int is taken as already packed and returned unchanged.
                return (Int32)value;
            }
            var unbox = value as Byte[];
            if (unbox != null)
            {
                if (unbox.Length == 4)
                {
                    // The masks and shifts rebuild the packed value in the same big-endian order
                    // GetValue uses to split it.
                    return ((unbox[0] & 255) << 24) | ((unbox[1] & 255) << 16)
                        | ((unbox[2] & 255) << 8) | ((unbox[3] & 255) << 0);
                }
                // Only four-byte arrays are accepted, and the error message carries the actual
                // length.
                throw new ArgumentException(string.Format(CultureInfo.CurrentCulture,
                    Resources.LengthOfDataIsInvalid, unbox.Length), "value");
            }
            var str = value as String;
            if (str != null)
            {
                // IPAddress.Parse throws for text that is not an address; a parsed IPv6 address
                // gives 16 bytes and is rejected below.
                var addr = IPAddress.Parse(str).GetAddressBytes();
                if (addr.Length == 4)
                {
                    return (addr[0] << 24) | (addr[1] << 16) | (addr[2] << 8) | (addr[3] << 0);
                }
                throw new ArgumentException(Resources.TheValueIsNotSupported, "value");
            }
            var unboxip = value as IPAddress;
            if (unboxip != null)
            {
                var unboxbytes = unboxip.GetAddressBytes();
                if (unboxbytes.Length == 4)
                {
                    return (unboxbytes[0] << 24) | (unboxbytes[1] << 16)
                        | (unboxbytes[2] << 8) | (unboxbytes[3] << 0);
                }
                throw new ArgumentException(Resources.TheValueIsNotSupported, "value");
            }
            // Any other type, including null, falls through to here.
            throw new ArgumentException(Resources.TheValueIsNotSupported, "value");
        }
    }
}
