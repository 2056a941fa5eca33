using System;
using System.Collections.Generic;
using System.Text;

using Ace.Utilities;

namespace Ace.Messages
{
    /// <summary>
    /// Represents a serialized context definition.
    /// </summary>
    internal struct SerialMetaContext
    {
        private readonly int nameIdentifier; // The name of the context.
        private readonly int itemsCount; // The number of context items.
        private readonly int itemsByValue; // An array of all items sorted by value.
        private readonly int itemsByName; // An array of all items sorted by name.

        /// <summary>
        /// Initializes a new instance of the <see cref="SerialMetaContext"/> class.
        /// </summary>
        /// <param name="reader"></param>
        internal SerialMetaContext(SerialReader reader)
        {
            // Field order is fixed: name, item count, by-value index, by-name index. The count is
            // read with a minimum of 1, so a context always has at least one item.
            this.nameIdentifier = reader.ReadOffset(false);
            this.itemsCount = Decimal.ToInt32(reader.ReadDecimal(1, Int32.MaxValue));
            this.itemsByValue = reader.ReadOffset(false);
            this.itemsByName = reader.ReadOffset(false);
        }

        /// <summary>
        /// Gets the identifier of the context name.
        /// </summary>
        internal int NameIdentifier
        {
            get { return this.nameIdentifier; }
        }

        /// <summary>
        /// Gets the offset to the context description or -1.
        /// </summary>
        /// <param name="driver"></param>
        /// <param name="name">The name of the context to be found.</param>
        /// <returns></returns>
        internal static int FindContextInfo(SerialDriver driver, int name)
        {
            var contexts = driver.GetReader(driver.GetContextRoot());
            // This is a linear scan of a zero-terminated list of context records. With an empty
            // list it returns -1 at once.
            while (!contexts.IsNextValueZero())
            {
                SerialReader reader = contexts.ReadReader();
                // The offset is taken before the constructor consumes the record's fields, so the
                // returned value points at the start of the record.
                int offset = reader.Offset;
                var info = new SerialMetaContext(reader);
                if (info.NameIdentifier == name)
                {
                    // If several records share a name, only the first one is returned.
                    return offset;
                }
            }
            return -1;
        }

        /// <summary>
        /// Gets an enumerator over all context descriptions.
        /// </summary>
        /// <param name="driver"></param>
        /// <returns></returns>
        internal static IEnumerator<SerialMetaContext> GetContextEnumerator(SerialDriver driver)
        {
            var contexts = driver.GetReader(driver.GetContextRoot());
            while (!contexts.IsNextValueZero())
            {
                SerialReader reader = contexts.ReadReader();
                yield return new SerialMetaContext(reader);
            }
        }

        internal ulong GetDefaultValue(SerialDriver driver)
        {
            var values = driver.GetReader(this.itemsByValue);
            // This is the last entry of the value-sorted array, so the default is the item with
            // the largest value. Because the count is at least 1, the index is never negative.
            var item = new SerialMetaContextItem(values.Clone(3, this.itemsCount - 1).ReadReader());
            return item.Value;
        }

        /// <summary>
        /// Finds an item in this context by its name.
        /// </summary>
        /// <param name="driver"></param>
        /// <param name="nameIdentifier">The identifier of the item name.</param>
        /// <returns>
        /// The offset to the item or -1 if no such item exists.
        /// </returns>
        internal int FindItemByName(SerialDriver driver, int nameIdentifier)
        {
            // The comparer compares integer name identifiers, not name text. The by-name array
            // must therefore be ordered by identifier.
            return driver.FindOffset(this.itemsByName, this.itemsCount, nameIdentifier, ItemNameComparer);
        }

        /// <summary>
        /// Finds an item in this context by its value.
        /// </summary>
        /// <param name="driver"></param>
        /// <param name="value">The value of the item to be found.</param>
        /// <returns>
        /// The offset to the item or -1 if no such item exists.
        /// </returns>
        internal int FindItemByValue(SerialDriver driver, ulong value)
        {
            // The comparer uses ulong comparison, so the by-value array must be in ascending value
            // order.
            return driver.FindOffset(this.itemsByValue, this.itemsCount, value, ItemValueComparer);
        }

        internal IPropertyInfo CreateContextInfo(SerialDriver driver)
        {
            string name = driver.GetReader(this.nameIdentifier).ReadString();
            // A context is exposed as a static int property whose items list every allowed value.
            Attributes attributes = new Attributes()
                .SetType("int")
                .SetMultiplicity("static")
                .SetItems(this.GetItemsAttributeValue(driver));
            return new PropertyInfo(name, attributes);
        }

        private static int ItemNameComparer(SerialReader entry, int value)
        {
            var item = new SerialMetaContextItem(entry.ReadReader());
            return item.NameIdentifier.CompareTo(value);
        }

        private static int ItemValueComparer(SerialReader entry, ulong value)
        {
            var item = new SerialMetaContextItem(entry.ReadReader());
            return item.Value.CompareTo(value);
        }

        /// <summary>
        /// This produces "name=value" pairs in value order, separated by ", ". For example, two
        /// items give "Off=0, On=1".
        /// </summary>
        private string GetItemsAttributeValue(SerialDriver driver)
        {
            var values = driver.GetReader(this.itemsByValue);
            var list = new StringBuilder();
            for (int i = 0; i < this.itemsCount; i++)
            {
                if (i > 0)
                {
                    list.Append(", ");
                }
                var item = new SerialMetaContextItem(values.Clone(3, i).ReadReader());
                ulong value = item.Value;
                string name = driver.GetReader(item.NameIdentifier).ReadString();
                list.AppendFormat("{0}={1}", name, value);
            }
            return list.ToString();
        }
    }
}
