/*
 * Creates, loads and stores serial messages for one driver, and holds the current values of the
 * driver's context properties. The constructor starts each context at its default value, keyed by
 * name identifier. GetProperty and SetProperty read and change those values by name or by numeric
 * value. Messages use them through CheckContexts and CallTest. SetProperty replaces the context
 * object with a compare-exchange loop instead of locking, so readers always see one whole
 * snapshot. LoadMessage and StoreMessage pass packets through DataStreamer with the driver's
 * protocol type and build or serialize SerialMessage instances.
 */
using System;
using System.IO;
using System.Text;
using System.Threading;
using Ace;
using Ace.Utilities;
using System.Collections.Generic;

namespace Ace.Messages
{
    /// <summary>
    /// Implementation of the <see cref="IMessageFactory"/> interface for serial protocols.
    /// </summary>
    sealed internal class SerialMessageFactory : IMessageFactory
    {
        readonly SerialDriver driver;

        /// <summary>
        /// The setter accepts only encodings whose code page matches UTF-8, so text stays UTF-8
        /// whichever instance is assigned.
        /// </summary>
        Encoding encoding = Encoding.UTF8;

        /// <summary>
        /// The current context snapshot; SetProperty swaps in a replacement instead of changing
        /// this object, and CheckContexts and CallTest read whichever one is current.
        /// </summary>
        SerialContext context;

        internal SerialMessageFactory(SerialDriver driver)
        {
            this.driver = driver;
            // Retrieve the complete list of well-known contexts.
            var contexts = new Dictionary<int, ulong>();
            var metadata = SerialMetaContext.GetContextEnumerator(driver);
            while (metadata.MoveNext())
            {
                var item = metadata.Current;
                // Dictionary.Add throws if two contexts share a name identifier, so the
                // constructor fails on such driver data.
                contexts.Add(item.NameIdentifier, item.GetDefaultValue(driver));
            }
            this.context = new SerialContext(contexts);
        }

        #region IMessageFactory Members

        Encoding IMessageFactory.Encoding
        {
            get
            {
                return encoding;
            }
            set
            {
                if (value == null)
                    throw new ArgumentNullException(Resources.TheValueIsNotSupported);
                if (value.CodePage != Encoding.UTF8.CodePage)
                    throw new ArgumentException(Resources.TheValueIsNotSupported);
                encoding = value;
            }
        }

        IMessageDriver IMessageFactory.Driver
        {
            get
            {
                return driver;
            }
        }

        #endregion

        #region SerialMessageFactory Members

        internal SerialDriver Driver
        {
            get
            {
                return this.driver;
            }
        }

        IMessage IMessageFactory.CreateMessage(string id)
        {
            // A null id throws ArgumentNullException; empty or unknown names go on to the name
            // search and end in ArgumentException if no definition matches.
            int messageId = driver.GetTextId(id);
            if (messageId == SerialDriver.NullTextIdentifier)
                throw new ArgumentNullException("messageName", Resources.MissingMessageIdentifier);
            int message = SerialMetaMessagesRoot.FindMessageByName(driver, messageId);
            if (message >= 0)
                return new SerialMessage(this, message);
            throw new ArgumentException(Resources.UnknownMessageIdentifier, "messageName");
        }

        IMessage IMessageFactory.LoadMessage(Stream inputStream)
        {
            // Read all bytes from a stream and return the result.
            byte[] packet = DataStreamer.Load(inputStream, driver.ProtocolType);
            // Null or empty data from the streamer is an internal error, while an unknown message
            // identifier later surfaces as ArgumentException from the SerialMessage constructor.
            if (packet == null)
                throw new InternalErrorException(0x00C22800);
            if (packet.Length <= 0)
                throw new InternalErrorException(0x00C22401);
            return new SerialMessage(this, packet);
        }

        void IMessageFactory.StoreMessage(Stream outputStream, IMessage message)
        {
            if (outputStream == null)
                throw new ArgumentNullException("outputStream", Resources.MissingOutputStream);
            if (message == null)
                throw new ArgumentNullException("message", Resources.MissingMessageArgument);
            // Checks run from cheapest to costliest: concrete type, owning factory, direction,
            // then building the packet.
            var serialized = message as SerialMessage;
            if (serialized == null)
                throw new ArgumentException(Resources.TheGivenMessageHasInvalidType, "message");
            if (serialized.Factory != this)
                throw new ArgumentException(Resources.TheGivenMessageIsNotCreatedWithThisFactory, "message");
            if (!serialized.IsTransmittable)
                throw new ArgumentException(Resources.CannotSerializeNonTransmittableMessage, "message");
            // Get the packet data for the serialized message.
            byte[] packet = serialized.GetPacket();
            // GetPacket returns null for an invalid payload or a definition with serialization
            // identifier 0.
            if (packet == null)
                throw new ArgumentException(Resources.OnlyValidMessagesCanBeStoredInAStream, "message");
            // Write all bytes from the packet to the output stream.
            DataStreamer.Store(outputStream, driver.ProtocolType, packet);
        }

        object IMessageFactory.GetProperty(string id, int index, object aux)
        {
            int identifier = driver.GetTextId(id);
            if (identifier == SerialDriver.NullTextIdentifier)
                throw new ArgumentNullException("id");
            // Contexts are single values, so only index 0 is accepted.
            if (index != 0)
                throw new ArgumentException(
                    string.Format(
                    Resources.ThePropertyIndexValueIsOutOfRange,
                    id,
                    index),
                    "index");
            // The identifier must name a context definition; a negative offset means there is
            // none.
            int offset = SerialMetaContext.FindContextInfo(driver, identifier);
            if (offset < 0)
                throw new ArgumentException(string.Format(
                    System.Globalization.CultureInfo.CurrentCulture,
                    Resources.ThereIsNoSuchProperty,
                    id),
                    "id");
            // The current raw value for this context, taken from the active snapshot.
            ulong value = context[identifier];
            // Asking for a string returns the name of the context item whose value equals the
            // current value.
            if (aux == typeof(string))
            {
                var meta = new SerialMetaContext(driver.GetReader(offset));
                int choice = meta.FindItemByValue(driver, value);
                var item = new SerialMetaContextItem(driver.GetReader(choice));
                return driver.GetReader(item.NameIdentifier).ReadString();
            }
            // With no aux, values up to Int32.MaxValue come back as int. For example, 5 returns
            // (int)5, while 3000000000 goes to TryConvertToAux.
            if (aux == null && value <= Int32.MaxValue)
                return (int)value;
            var result = Tools.TryConvertToAux(value, aux);
            if (result != null)
                return result;
            throw new ArgumentException(Resources.TheValueIsNotSupported, "aux");
        }

        void IMessageFactory.SetProperty(string id, int index, object value)
        {
            int identifier = driver.GetTextId(id);
            if (identifier == SerialDriver.NullTextIdentifier)
                throw new ArgumentNullException("id");
            if (index != 0)
                throw new ArgumentException(string.Format(
                    Resources.ThePropertyIndexValueIsOutOfRange,
                    id,
                    index),
                    "index");
            if (value == null)
                throw new ArgumentNullException("value");
            int offset = SerialMetaContext.FindContextInfo(driver, identifier);
            if (offset < 0)
                throw new ArgumentException(string.Format(
                    System.Globalization.CultureInfo.CurrentCulture,
                    Resources.ThereIsNoSuchProperty,
                    id),
                    "id");
            ulong item;
            // A string is looked up as an item name and stored as that item's value. A number must
            // equal some item's value and is stored unchanged.
            var text = value as string;
            if (text != null)
            {
                // Get the identifier of the given name.
                int choice = driver.GetTextId(text);
                // Get the name-identifier of the contextual property.
                var meta = new SerialMetaContext(driver.GetReader(offset));
                // Lookup the item by the identifier of the given name.
                int items = meta.FindItemByName(driver, choice);
                // Unknown item names, including those the driver has no text for, are rejected as
                // out of range.
                if (items < 0)
                    throw new ArgumentOutOfRangeException("value", Resources.TheValueIsOutOfRange);
                var contextItem = new SerialMetaContextItem(driver.GetReader(items));
                item = contextItem.Value;
            }
            else if (Tools.TryConvertValueToUInt64(ref value))
            {
                // Get the name-identifier of the contextual property.
                var meta = new SerialMetaContext(driver.GetReader(offset));
                // Lookup the item by its value.
                int items = meta.FindItemByValue(driver, (ulong)value);
                if (items < 0)
                    throw new ArgumentOutOfRangeException("value", Resources.TheValueIsOutOfRange);
                // The converted number itself is stored, since the lookup above has shown it is a
                // defined item value.
                item = (ulong)value;
            }
            else
                throw new ArgumentException(Resources.TheValueIsNotSupported, "value");
            // Take a snapshot, build a modified copy for this identifier, and install it only if
            // the field still holds the same snapshot. Otherwise retry on the newer one, so a
            // concurrent change to another context is not lost.
            SerialContext current;
            do
            {
                current = context;
            } while (current != Interlocked.CompareExchange(ref context, current.Modify(identifier, item), current));
            return;
        }

        #endregion

        internal bool CheckContexts(int when)
        {
            // A zero condition offset means the message depends on no context values.
            if (when == 0)
                return true;
            var metadata = driver.GetReader(when);
            return context.Check(metadata);
        }

        /// <summary>
        /// Evaluates the test expression at the given offset against the current context values and
        /// the given payload.
        /// </summary>
        internal decimal CallTest(int test, SerialData data)
        {
            return context.Calculate(driver.GetReader(test), data);
        }
    }
}
