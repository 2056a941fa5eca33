/*
 * A message instance tied to one factory and to the offset of its definition record in the driver
 * data, plus an optional SerialData payload that holds its property values. It is created in one
 * of three ways. From a definition offset, it gets a payload built for the message's type. From a
 * received packet, a leading root variant names the message and the rest of the stream decodes the
 * payload. From an existing payload, it wraps a nested structured property value. Property calls
 * map the name to a text identifier through the driver, then check the payload before reading or
 * writing. GetPacket writes the same header-then-payload layout that the packet constructor reads.
 */
using System;
using System.IO;
using Ace;
using Ace.Utilities;

namespace Ace.Messages
{
    /// <summary>
    /// Implementation of the <see cref="IMessage"/> interface for serial protocols.
    /// </summary>
    [System.Diagnostics.DebuggerDisplay("Id = {(this as IMessage).Info.Id}, {message}")]
    sealed internal class SerialMessage : IMessage
    {
        /// <summary>
        /// Supplies the driver and the shared context values; StoreMessage also compares against it
        /// to reject messages from another factory.
        /// </summary>
        readonly SerialMessageFactory factory;
        /// <summary>
        /// Offset of this message's definition record in the driver data; metadata such as
        /// direction or serialization identifier is re-read from it on each query rather than
        /// stored.
        /// </summary>
        readonly int message;
        /// <summary>
        /// Null when the message type identifier equals NullTextIdentifier (a message without a
        /// payload); every property accessor then throws ArgumentException.
        /// </summary>
        readonly SerialData data;

        internal SerialMessage(SerialMessageFactory factory, int message)
        {
            this.factory = factory;
            this.message = message;
            var details = new SerialMetaMessage(factory.Driver.GetReader(message));
            int typeId = details.TypeIdentifier;
            // A payload is created only for typed messages, so a void message holds no data at
            // all.
            this.data = typeId == SerialDriver.NullTextIdentifier ? null :
                SerialData.ValueOf(factory, details.TypeIdentifier);
        }

        /// <summary>
        /// Decodes a received packet: the first root variant is the serialization identifier, and
        /// the remaining bytes are the payload of the message it identifies.
        /// </summary>
        internal SerialMessage(SerialMessageFactory factory, byte[] packet)
        {
            this.factory = factory;
            var driver = this.factory.Driver;
            // An empty packet is rejected before a stream is opened, because there would be no
            // header to decode.
            if (packet.Length <= 0)
                throw new InternalErrorException(0x00C22401);
            using (var stream = new MemoryStream(packet))
            {
                // Get and check the packet header of the message.
                ulong key = SerialData.DecodeRootVariant(stream);
                // Returns -1 when the driver defines no serialization ranges or the identifier
                // falls outside all of them, which becomes the unknown-identifier error below.
                this.message = SerialMetaMessagesRoot.FindMessageByIdentifier(driver, key);
                if (this.message < 0)
                    throw new ArgumentException(Resources.UnknownMessageIdentifier);
                var message = new SerialMetaMessage(factory.Driver.GetReader(this.message));
                // Only typed messages consume payload bytes; for a void message the stream should
                // end right after the header.
                if (message.TypeIdentifier != SerialDriver.NullTextIdentifier)
                    this.data = SerialData.ValueOf(factory, message.TypeIdentifier, stream);
                // Every byte must be consumed. For example, if a 6-byte packet has a 2-byte header
                // and a 3-byte payload, one byte is left over and this throws.
                if (stream.Position < stream.Length)
                    throw new InternalErrorException(0x00C2270D);
            }
        }

        /// <summary>
        /// Wraps a payload that already exists, keeping the reference it is given, with no
        /// decoding; GetProperty uses it for nested structured values.
        /// </summary>
        SerialMessage(SerialMessageFactory factory, int message, SerialData data)
        {
            this.factory = factory;
            this.message = message;
            this.data = data;
        }

        #region IMessage Members

        IMessageFactory IMessage.Factory
        {
            get
            {
                return this.factory;
            }
        }

        /// <summary>
        /// These messages are never repeated: Count reads 0 and the setter accepts only 0.
        /// </summary>
        int IMessage.Count
        {
            get
            {
                return 0;
            }
            set
            {
                if (value != 0)
                    throw new ArgumentException(Resources.TheValueIsNotSupported);
            }
        }

        IMessageInfo IMessage.Info
        {
            get
            {
                // A new info object is built on each access, so its lazily cached attributes and
                // properties last only as long as the caller keeps it.
                return new SerialMessageInfo(factory.Driver, message);
            }
        }

        bool IMessage.Valid
        {
            get
            {
                // Valid only if the message's context condition holds for the factory's current
                // context values (a zero condition offset always passes) and the payload, when
                // present, reports itself valid.
                var metadata = new SerialMetaMessage(factory.Driver.GetReader(message));
                return factory.CheckContexts(metadata.WhenIdentifier)
                    && (data == null || data.IsValid(0, 0));
            }
        }

        #endregion

        #region SerialMessage Members

        internal SerialMessageFactory Factory
        {
            get
            {
                return factory;
            }
        }

        internal bool IsTransmittable
        {
            get
            {
                // Transmittability comes from the direction stored in the message definition;
                // StoreMessage requires it, and SetProperty refuses such messages as nested
                // values.
                var message = new SerialMetaMessage(factory.Driver.GetReader(this.message));
                return message.Direction.IsTransmittable;
            }
        }

        object IMessage.GetProperty(string id, int index, object aux)
        {
            // Only a null id maps to NullTextIdentifier. An empty id gives EmptyTextIdentifier and
            // an unknown name gives UnknownTextIdentifier, and both go on to the payload checks
            // below.
            int propertyId = factory.Driver.GetTextId(id);
            if (propertyId == SerialDriver.NullTextIdentifier)
                throw new ArgumentNullException(Resources.MissingNameOfTheProperty, "id");
            // Checks run in a fixed order: payload present, property present, index in range, then
            // aux supported, each with its own exception type.
            if (data == null)
                throw new ArgumentException(string.Format(
                    System.Globalization.CultureInfo.CurrentCulture,
                    Resources.ThereIsNoSuchProperty,
                    id));
            if (!data.IsPropertyAvailable(propertyId))
                throw new ArgumentException(string.Format(
                    System.Globalization.CultureInfo.CurrentCulture,
                    Resources.ThereIsNoSuchProperty,
                    id));
            if (!data.IsPropertyIndexValid(propertyId, index))
                throw new IndexOutOfRangeException(string.Format(
                    Resources.ThePropertyIndexValueIsOutOfRange,
                    id,
                    index));
            if (!data.IsPropertyAuxSupported(propertyId, aux))
                throw new NotSupportedException(Resources.TheValueIsNotSupported);
            object value = data.GetValue(propertyId, index);
            SerialData subdata = value as SerialData;
            // Structured values come back as SerialData and are wrapped as messages. Any other
            // non-null value is converted to the requested aux type, and null is returned as is.
            if (subdata != null)
            {
                int typeOffset = data.GetPropertyTypeDescriptorOffset(propertyId);
                var driver = factory.Driver;
                var type = new SerialMetaType(driver.GetReader(typeOffset));
                // For an array property the element type's name is used, so the nested message is
                // the element's definition and not the array's.
                if (type.Kind == SerialTypeKind.Array)
                {
                    var array = new SerialMetaArray(driver.GetReader(type.Details));
                    type = new SerialMetaType(driver.GetReader(array.TypeIdentifier));
                }
                if (type.NameIdentifier == SerialDriver.NullTextIdentifier)
                    throw new InternalErrorException(0x00C30502);
                // The nested value is bound to the message definition whose name identifier equals
                // the type's name identifier.
                int message = SerialMetaMessagesRoot.FindMessageByName(driver, type.NameIdentifier);
                if (message <= 0)
                    throw new InternalErrorException(0x00C30503);
                return new SerialMessage(factory, message, subdata);
            }
            else if (value != null && !data.TryConvertToAux(propertyId, aux, ref value))
                throw new InvalidCastException(Resources.TheValueIsOutOfRange);
            return value;
        }

        void IMessage.SetProperty(string id, int index, object value)
        {
            int propertyId = factory.Driver.GetTextId(id);
            if (propertyId == SerialDriver.NullTextIdentifier)
                throw new ArgumentNullException(Resources.MissingNameOfTheProperty, "id");
            if (data == null)
                throw new ArgumentException(string.Format(string.Format(
                    System.Globalization.CultureInfo.CurrentCulture,
                    Resources.ThereIsNoSuchProperty,
                    id), id));
            if (!data.IsPropertyAvailable(propertyId))
                throw new ArgumentException(string.Format(string.Format(
                    System.Globalization.CultureInfo.CurrentCulture,
                    Resources.ThereIsNoSuchProperty,
                    id), id));
            if (!data.IsPropertyIndexValid(propertyId, index))
                throw new IndexOutOfRangeException(string.Format(
                    Resources.ThePropertyIndexValueIsOutOfRange, id, index));
            // A SerialMessage given as the value supplies its payload for a structured property.
            // Any other value must convert to the property's native representation.
            var subdata = value as SerialMessage;
            if (subdata != null)
            {
                if (subdata.IsTransmittable)
                    throw new ArgumentException(Resources.ThePropertyValueIsInvalid, "value");
                value = subdata.data;
                // A void message has no payload to store, which this treats as an internal error.
                if (value == null)
                    throw new InternalErrorException(0x00C22900);
                if (!data.IsPropertyAuxSupported(propertyId, value))
                    throw new ArgumentException(Resources.TheValueIsNotSupported, "value");
            }
            else if (!data.TryConvertToNative(propertyId, ref value))
                throw new ArgumentException(Resources.TheValueIsNotSupported, "value");
            // Reached only after every check and conversion has passed, so an invalid value leaves
            // the payload unchanged.
            data.SetValue(propertyId, index, value);
        }

        PropertyStatus IMessage.GetPropertyStatus(string id, int index)
        {
            int propertyId = factory.Driver.GetTextId(id);
            if (propertyId == SerialDriver.NullTextIdentifier)
                throw new ArgumentNullException(Resources.MissingNameOfTheProperty, "id");
            if (data == null)
                throw new ArgumentException(string.Format(string.Format(
                    System.Globalization.CultureInfo.CurrentCulture,
                    Resources.ThereIsNoSuchProperty,
                    id), id));
            if (!data.IsPropertyAvailable(propertyId))
                throw new ArgumentException(string.Format(string.Format(
                    System.Globalization.CultureInfo.CurrentCulture,
                    Resources.ThereIsNoSuchProperty,
                    id), id));
            if (!data.IsPropertyIndexValid(propertyId, index))
                throw new IndexOutOfRangeException(string.Format(
                    Resources.ThePropertyIndexValueIsOutOfRange,
                    id,
                    index));
            // Reports Incomplete when the payload says the value at this index is not valid yet,
            // and Normal otherwise.
            if (!data.IsValid(propertyId, index))
                return PropertyStatus.Incomplete;
            return PropertyStatus.Normal;
        }

        /// <summary>
        /// Returns null either when the definition has serialization identifier 0, meaning it
        /// cannot be serialized, or when the payload is invalid. StoreMessage turns null into an
        /// ArgumentException.
        /// </summary>
        internal byte[] GetPacket()
        {
            // Get and check the packet header data of the message.
            var driver = factory.Driver;
            var metadata = new SerialMetaMessage(driver.GetReader(message));
            if (metadata.SerializationIdentifier == 0)
                return null;
            if (data != null && !data.IsValid())
                return null;
            // Store the header and packet data to the serial stream.
            using (var stream = new MemoryStream())
            {
                // The header is written as a root variant so that the packet constructor can read
                // it back with DecodeRootVariant.
                SerialData.StoreRootVariant(stream, metadata.SerializationIdentifier);
                if (data != null)
                    data.Store(stream);
                return stream.ToArray();
            }
        }

        #endregion
    }
}
