/*
 * Exposes a nested message carried as bytes inside another message. The constructor stores a fixed
 * prefix and suffix from the type descriptor. GetValue wraps the field's bytes with them and
 * decodes the result with the factory's message driver into a new ClassicDecoder. The property is
 * reported as a non-nullable message and cannot be written.
 */
using System;
using Ace.Utilities;
// ReSharper disable CheckNamespace

namespace Ace.Messages
{
    internal sealed class PropMessage : Prop
    {
        private readonly byte[] prefix, suffix;

        internal PropMessage(ClassicDriver driver, ClassicDecoder decoder, ClassicReader type) : base(driver, decoder)
        {
            prefix = type.ReadReader().ReadBytes();
            suffix = type.ReadReader().ReadBytes();
        }

        internal override void Info(Attributes result, ClassicReader data)
        {
            result.SetType("message");
            result.SetNullable("false");
        }

        internal override PropertyStatus GetStatus(ClassicReader reader, int index)
        {
            // Any mapped byte run counts as Valid; its content is not checked until GetValue
            // decodes it.
            return MapBytes(reader) != -1 ? PropertyStatus.Valid : PropertyStatus.Empty;
        }

        internal override object GetValue(ClassicReader reader, int index, object aux)
        {
            if (aux != null && aux != typeof(IMessage))
            {
                throw new ArgumentException(Resources.TheValueIsNotSupported, "aux");
            }

            // The buffer is laid out as prefix, payload, suffix, and is handed to the decoder
            // together with the packets decoded from it.
            var payload = GetDataBytes(reader, index);
            var encoded = new byte[prefix.Length + payload.Length + suffix.Length];
            Buffer.BlockCopy(prefix, 0, encoded, 0, prefix.Length);
            Buffer.BlockCopy(payload, 0, encoded, prefix.Length, payload.Length);
            Buffer.BlockCopy(suffix, 0, encoded, prefix.Length + payload.Length, suffix.Length);
            var messageFactory = Factory;
            return new ClassicDecoder(messageFactory, ClassicPacketsDecoder.Decode(messageFactory.MessageDriver, encoded), encoded);
        }

        internal override void SetValue(ClassicReader reader, int index, object value)
        {
            throw new InvalidOperationException(Resources.ThePropertyIsReadOnly);
        }
    }
}
