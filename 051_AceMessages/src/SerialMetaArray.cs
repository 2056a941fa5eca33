namespace Ace.Messages
{
    /// <summary>
    /// Represents a serialized array definition.
    /// </summary>
    internal struct SerialMetaArray : ISerialAttributesLoader
    {
        private readonly int itemType;   // The offset to the type of the array elements.
        private readonly int sizes; // The offset to the sizes of this fixed length array.

        /// <summary>
        /// Initializes a new instance of the <see cref="SerialMetaArray"/> class.
        /// </summary>
        /// <param name="reader"></param>
        internal SerialMetaArray(SerialReader reader)
        {
            // The item type offset comes first in the record. The size data follows inline and is
            // only located here, not parsed.
            this.itemType = reader.ReadOffset(false);
            this.sizes = reader.Offset;
        }

        /// <summary>
        /// Gets the offset to the type.
        /// </summary>
        internal int TypeIdentifier
        {
            get { return this.itemType; }
        }

        public void LoadAttributes(SerialDriver driver, Attributes attributes)
        {}

        public string GetType(SerialDriver driver)
        {
            var metaType = new SerialMetaType(driver.GetReader(this.itemType));
            // The element type name gets "[]" appended. For example, "int" becomes "int[]", and an
            // array of arrays of int becomes "int[][]".
            return metaType.GetAttributeLoader(driver).GetType(driver) + "[]";
        }

        public int GetMultiplicity(SerialDriver driver)
        {
            return this.GetMaximumLength(driver) - 1;
        }

        internal int GetMaximumLength(SerialDriver driver)
        {
            return SerialMetaSize.GetMaximumSize(driver, this.sizes);
        }

        /// <summary>
        /// This depends on the factory's current contexts, whereas the maximum length only uses the
        /// catalogue.
        /// </summary>
        internal int GetActiveSize(SerialMessageFactory factory)
        {
            return SerialMetaSize.GetActiveSize(factory, this.sizes);
        }
    }
}
