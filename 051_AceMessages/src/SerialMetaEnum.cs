using System;
using System.Globalization;
using System.Text;

using Ace.Utilities;

namespace Ace.Messages
{
    /// <summary>
    /// Represents a serialized enum definition.
    /// </summary>
    internal struct SerialMetaEnum : ISerialAttributesLoader
    {
        private readonly int numberOfItems; // The number of items in this enum.
        private readonly int indexByValue; // An array of all items sorted by value.
        private readonly int indexByName; // An array of all items sorted by name.

        /// <summary>
        /// Initializes a new instance of the <see cref="SerialMetaEnum"/> class.
        /// </summary>
        /// <param name="reader"></param>
        internal SerialMetaEnum(SerialReader reader)
        {
            // An empty enum stores no index offsets, so both indices are left at 0 and nothing
            // more is read.
            this.numberOfItems = reader.ReadPositive();
            if (this.numberOfItems == 0)
            {
                this.indexByValue = 0;
                this.indexByName = 0;
                return;
            }
            this.indexByValue = reader.ReadOffset(false);
            this.indexByName = reader.ReadOffset(false);
        }

        public void LoadAttributes(SerialDriver driver, Attributes attributes)
        {
            attributes.SetItems(this.BuildItemsAttribute(driver));
        }

        public string GetType(SerialDriver driver)
        {
            return "enum";
        }

        public int GetMultiplicity(SerialDriver driver)
        {
            return 0;
        }

        internal bool TryConvertNameToValue(SerialDriver driver, int nameIdentifier, out ulong result)
        {
            // When the name is not found, result is set to 0 and false is returned, so callers
            // must check the return value.
            var itemOffset = this.FindItemByName(driver, nameIdentifier);
            if (itemOffset < 0)
            {
                result = 0;
                return false;
            }
            var item = new SerialMetaEnumItem(driver.GetReader(itemOffset));
            result = item.Value;
            return true;
        }

        internal int GetMaximumInt(SerialDriver driver)
        {
            // This reads the last entry of the value-sorted index, which is the largest value.
            // ReadPositive returns the entry's first field, the value.
            var item = driver.GetReader(this.indexByValue).Clone(3, this.numberOfItems - 1).ReadReader();
            return item.ReadPositive();
        }

        internal int GetActiveMaximum(SerialMessageFactory factory)
        {
            var driver = factory.Driver;
            var index = this.numberOfItems;
            if (index > 0)
            {
                var items = driver.GetReader(this.indexByValue);
                // The walk runs from the highest value down and returns the first item whose
                // context condition holds. For example, with values 1, 2 and 5 where 5 is
                // inactive, the result is 2.
                while (index-- > 0)
                {
                    var item = new SerialMetaEnumItem(items.Clone(3, index).ReadReader());
                    if (factory.CheckContexts(item.WhenIdentifier))
                    {
                        ulong value = item.Value;
                        // The result is returned as int, so an active value above Int32.MaxValue
                        // is rejected instead of being truncated.
                        if (value > Int32.MaxValue)
                        {
                            throw new InternalErrorException(0xC40A00);
                        }
                        return (int) value;
                    }
                }
            }
            // This is reached for an empty enum or when no item's condition holds.
            return 0;
        }

        /// <summary>
        /// Finds an item in this enum by its name.
        /// </summary>
        /// <param name="driver"></param>
        /// <param name="nameIdentifier">The identifier of the name to be found.</param>
        /// <returns>
        /// The offset to the item or -1 if no such item exists.
        /// </returns>
        internal int FindItemByName(SerialDriver driver, int nameIdentifier)
        {
            return driver.FindOffset(this.indexByName, this.numberOfItems, nameIdentifier, ItemNameComparer);
        }

        /// <summary>
        /// Finds an item in this enum by its value.
        /// </summary>
        /// <param name="driver"></param>
        /// <param name="value">The value of the item to be found.</param>
        /// <returns>
        /// The offset to the item or -1 if no such item exists.
        /// </returns>
        internal int FindItemByValue(SerialDriver driver, ulong value)
        {
            return driver.FindOffset(this.indexByValue, this.numberOfItems, value, ItemValueComparer);
        }

        private static int ItemNameComparer(SerialReader entry, int value)
        {
            var item = new SerialMetaEnumItem(entry.ReadReader());
            return item.NameIdentifier.CompareTo(value);
        }

        private static int ItemValueComparer(SerialReader entry, ulong value)
        {
            var item = new SerialMetaEnumItem(entry.ReadReader());
            return item.Value.CompareTo(value);
        }

        private string BuildItemsAttribute(SerialDriver driver)
        {
            var builder = new StringBuilder();
            var items = driver.GetReader(this.indexByValue);
            for (int index = 0; index < this.numberOfItems; index++)
            {
                // Items are written in value order, formatted with the invariant culture, for
                // example "A=0, B=3".
                var item = new SerialMetaEnumItem(items.Clone(3, index).ReadReader());
                if (index > 0)
                {
                    builder.Append(", ");
                }
                builder.AppendFormat(CultureInfo.InvariantCulture, "{0}={1}",
                    driver.GetReader(item.NameIdentifier).ReadString(), item.Value);
            }
            return builder.ToString();
        }
    }
}
