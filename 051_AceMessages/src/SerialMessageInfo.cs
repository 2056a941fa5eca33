/*
 * Describes one message definition read from its metadata record. The id is the name text record
 * read as a string. Attributes and the property info collection are built on first use and held
 * only through weak references, so the garbage collector may drop them and a later access rebuilds
 * them. Each cache is locked on its own WeakReference, so only one thread builds a given cache of
 * this instance at a time.
 */
using System;

namespace Ace.Messages
{
    class SerialMessageInfo : IMessageInfo
    {
        readonly SerialDriver driver;
        /// <summary>
        /// The definition record is parsed once here; the getters below reuse it.
        /// </summary>
        readonly SerialMetaMessage details;
        /// <summary>
        /// Weak references let cached results be reclaimed between calls; a null Target after
        /// collection makes the getter rebuild.
        /// </summary>
        readonly WeakReference attributes = new WeakReference(null);
        readonly WeakReference properties = new WeakReference(null);

        internal SerialMessageInfo(SerialDriver driver, int details)
        {
            this.driver = driver;
            this.details = new SerialMetaMessage(driver.GetReader(details));
        }

        #region IMessageInfo Members

        string IMessageInfo.Id
        {
            get
            {
                // The name identifier is the offset of a text record, read back as a string.
                return driver.GetReader(details.NameIdentifier).ReadString();
            }
        }

        IAttributeCollection IMessageInfo.Attributes
        {
            get
            {
                lock (attributes)
                {
                    var result = attributes.Target as IAttributeCollection;
                    if (result == null)
                    {
                        result = ReadMessageAttributes();
                        attributes.Target = result;
                    }
                    return result;
                }
            }
        }

        IPropertyInfoCollection IMessageInfo.Properties
        {
            get
            {
                lock (properties)
                {
                    var result = properties.Target as IPropertyInfoCollection;
                    if (result == null)
                    {
                        result = CreatePropertyInfoCollection();
                        properties.Target = result;
                    }
                    return result;
                }
            }
        }

        #endregion

        #region SerializedPropertyInfo Members

        Attributes ReadMessageAttributes()
        {
            var attributes = new Attributes();
            attributes.SetDirection(details.Direction.Info);
            int messageTypeOffset = details.TypeIdentifier;
            // A void message reports multiplicity "0" and type "void". Typed messages report "*"
            // and the type name from the type's attribute loader.
            if (messageTypeOffset == SerialDriver.NullTextIdentifier)
            {
                attributes.SetMultiplicity("0");
                attributes.SetType("void");
                return attributes;
            }
            attributes.SetMultiplicity("*");
            var messageTypeMeta = new SerialMetaType(driver.GetReader(messageTypeOffset));
            ISerialAttributesLoader messageTypeLoader = messageTypeMeta.GetAttributeLoader(driver);
            attributes.SetType(messageTypeLoader.GetType(driver));
            return attributes;
        }

        // An inner structured type (the record or the union) is specified directly.
        // Since there is no custom AUX argument in this interface, we return first
        // level properties from the root structure or collection.
        IPropertyInfoCollection CreatePropertyInfoCollection()
        {
            // These root element always exists in the current definition,
            // and the stream format supports serialization.
            int messageTypeOffset = details.TypeIdentifier;
            // Zero is the null text identifier, meaning no message type and so no properties.
            if (messageTypeOffset == 0)
                return new EmptyPropertiesInfo();
            var messageType = new SerialMetaType(driver.GetReader(messageTypeOffset));
            // Only record and union types expose first-level properties; every other kind, arrays
            // included, yields an empty collection.
            switch (messageType.Kind)
            {
            case SerialTypeKind.Record:
                return new SerialPropertiesRecord(driver, messageType.Details);
            case SerialTypeKind.Union:
                return new SerialPropertiesUnion(driver, messageType.Details);
            default:
                return new EmptyPropertiesInfo();
            }
        }

        #endregion
    }
}
