using System;
using System.Collections.Generic;

namespace Ace.Messages
{
    /// <summary>
    /// Acts as a factory of <see cref="SerialMessageInfo"/>.
    /// </summary>
    /// <seealso cref="IMessageInfoCollection"/>
    internal class SerialMessagesInfo : IMessageInfoCollection
    {
        /// <summary>
        /// The driver owns the serialized catalogue. Every info object built here reads from that
        /// driver rather than from a copy.
        /// </summary>
        private readonly SerialDriver driver;

        /// <summary>
        /// Initializes a new instance of the <see cref="SerialMessagesInfo"/> class.
        /// </summary>
        /// <param name="driver"></param>
        internal SerialMessagesInfo(SerialDriver driver)
        {
            this.driver = driver;
        }

        /// <summary>
        /// Gets a <see cref="SerialMessageInfo"/> by its name.
        /// </summary>
        /// <param name="messageName"></param>
        /// <returns></returns>
        /// <exception cref="ArgumentNullException"><paramref name="messageName"/>
        /// is <see langword="null"/> or empty.</exception>
        /// <exception cref="ArgumentException"><paramref name="messageName"/> is unknown.</exception>
        IMessageInfo IMessageInfoCollection.this[string messageName]
        {
            get
            {
                // A negative identifier means the name text is unknown, and zero means a null or
                // empty name. The negative check comes first so that unknown text is reported as
                // unknown and not as missing.
                int nameIdentifier = driver.GetTextId(messageName);
                if (nameIdentifier < 0)
                {
                    throw new ArgumentException(Resources.UnknownMessageIdentifier, "messageName");
                }
                if (nameIdentifier == 0)
                {
                    throw new ArgumentNullException("messageName", Resources.MissingMessageIdentifier);
                }
                // A name can exist as text without being a message name, so this lookup can still
                // fail.
                int offset = SerialMetaMessagesRoot.FindMessageByName(driver, nameIdentifier);
                if (offset < 0)
                {
                    throw new ArgumentException(Resources.UnknownMessageIdentifier, "messageName");
                }
                return new SerialMessageInfo(driver, offset);
            }
        }

        IEnumerator<IMessageInfo> IEnumerable<IMessageInfo>.GetEnumerator()
        {
            return GetMessagesInfo();
        }

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return GetMessagesInfo();
        }

        /// <summary>
        /// This method is lazy. Each enumeration walks the message list again and creates new info
        /// objects, in catalogue order.
        /// </summary>
        private IEnumerator<IMessageInfo> GetMessagesInfo()
        {
            var offsets = SerialMetaMessagesRoot.GetMessagesEnumerator(driver);
            while (offsets.MoveNext())
            {
                yield return new SerialMessageInfo(driver, offsets.Current.Offset);
            }
        }
    }
}
