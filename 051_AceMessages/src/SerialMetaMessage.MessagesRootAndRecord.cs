/*
 * Read-only views over two kinds of metadata record. SerialMetaMessagesRoot parses the messages
 * root: a total count, an index sorted by name, and optional serialization ranges with an index
 * parallel to them. Its static finders re-parse it on every call. SerialMetaRecord parses a record
 * type: a field count, an index sorted by serialization identifier, an index sorted by name, and
 * an optional checks offset. Each index entry is 3 bytes and holds the offset of an element
 * record. Lookups use the driver's binary search, so each index must be sorted ascending by the
 * key its comparer reads.
 */
using System;
using System.Collections.Generic;

namespace Ace.Messages
{
    internal struct SerialMetaMessagesRoot
    {
        readonly int totalCount;
        readonly int indexByName;
        readonly int serializationRanges;
        readonly int indexBySerializationIdentifier;

        /// <summary>
        /// Reads the count and, only when it is non-zero, the name index. A zero ranges offset ends
        /// parsing and leaves both serialization fields zero.
        /// </summary>
        SerialMetaMessagesRoot(SerialDriver driver)
        {
            SerialReader reader = driver.GetReader(driver.GetMessagesRoot());
            // Load the count of element in the root node.
            this.totalCount = reader.ReadPositive();
            // Return early if no items exist.
            if (this.totalCount == 0)
            {
                this.indexByName = 0;
                this.serializationRanges = 0;
                this.indexBySerializationIdentifier = 0;
                return;
            }
            // Load the name-based index of element.
            this.indexByName = reader.ReadOffset(false);
            // Load the serialization index of element, if any.
            this.serializationRanges = reader.ReadOffset(true);
            if (this.serializationRanges == 0)
            {
                this.indexBySerializationIdentifier = 0;
                return;
            }
            // Load the index of element counts per serializationRanges.
            this.indexBySerializationIdentifier = reader.ReadOffset(false);
        }

        internal static int FindMessageByName(SerialDriver driver, int name)
        {
            SerialMetaMessagesRoot root = new SerialMetaMessagesRoot(driver);
            if (root.totalCount == 0)
                return -1;
            int result;
            // Binary search over 3-byte entries comparing message name identifiers, so the name
            // index must be sorted by identifier.
            result = driver.BinarySearch
                (root.indexByName, root.totalCount, 3, name, CompareMessageName);
            if (result < 0)
                return -1;
            var index = driver.GetReader(root.indexByName);
            // The matching entry holds the offset of the message definition record, which is what
            // callers receive.
            return index.Clone(3, result).ReadOffset(false);
        }

        internal static int FindMessageByIdentifier(SerialDriver driver, ulong messageIdentifier)
        {
            SerialMetaMessagesRoot root = new SerialMetaMessagesRoot(driver);
            if (root.serializationRanges == 0)
                return -1;
            var serial = driver.GetReader(root.serializationRanges);
            // Maps the identifier to its position across all ranges. With ranges [10,12] and
            // [20,25], identifier 21 gives 3 + 1 = 4, and identifier 15 gives -1.
            int index = SerialDriver.FindMemberIndex(serial, messageIdentifier);
            if (index < 0)
                return -1;
            var serialIndex = driver.GetReader(root.indexBySerializationIdentifier);
            // The position selects the entry in the index that runs parallel to the ranges.
            return serialIndex.Clone(3, index).ReadOffset(false);
        }

        internal static IEnumerator<SerialReader> GetMessagesEnumerator(SerialDriver driver)
        {
            SerialMetaMessagesRoot info = new SerialMetaMessagesRoot(driver);
            if (info.totalCount > 0)
            {
                var index = driver.GetReader(info.indexByName);
                // Messages are produced in name-index order, one reader per definition record.
                for (int i = 0; i < info.totalCount; ++i)
                    yield return index.Clone(3, i).ReadReader();
            }
        }

        static int CompareMessageName(SerialReader reader, int nameIdentifier)
        {
            var message = new SerialMetaMessage(reader.ReadReader());
            return message.NameIdentifier.CompareTo(nameIdentifier);
        }
    }

    internal struct SerialMetaRecord : ISerialAttributesLoader
    {
        readonly int numberOfFields;
        readonly int indexByIdentifier;
        readonly int indexByName;
        readonly int checks;

        internal SerialMetaRecord(SerialReader reader)
        {
            // Load the field count.
            numberOfFields = reader.ReadPositive();
            // With no fields every offset stays zero; FindOffset then returns -1 for the zero
            // count and the field enumerator yields nothing.
            if (numberOfFields == 0)
            {
                indexByIdentifier = 0;
                indexByName = 0;
                checks = 0;
                return;
            }
            // Load the index of the field withing serialization index.
            indexByIdentifier = reader.ReadOffset(false);
            // Load the index of the field withing name index.
            indexByName = reader.ReadOffset(false);
            // Load the checks applied on all transmitted objects prior to serialization.
            checks = reader.ReadOffset(true);
        }

        internal int Checks
        {
            get
            {
                return checks;
            }
        }

        #region ISerialAttributesLoader Members

        /// <summary>
        /// Records add no attributes of their own; only the type name "record" and multiplicity 0
        /// are reported.
        /// </summary>
        public void LoadAttributes(SerialDriver driver, Attributes attributes)
        {
        }

        public string GetType(SerialDriver driver)
        {
            return "record";
        }

        public int GetMultiplicity(SerialDriver driver)
        {
            return 0;
        }

        #endregion

        /// <summary>
        /// Returns the field record offset for the name identifier, or -1 when there is no match.
        /// </summary>
        internal int FindFieldDetailsByName(SerialDriver driver, int nameIdentifier)
        {
            return driver.FindOffset
                (indexByName, numberOfFields, nameIdentifier, FieldNameComparer);
        }

        internal int FindFieldDetailsByIdentifier(SerialDriver driver, ulong serializationIdentifier)
        {
            return driver.FindOffset
                (indexByIdentifier, numberOfFields, serializationIdentifier, FieldIdentifierComparer);
        }

        /// <summary>
        /// Fields are produced in name order, because the name index is the one walked.
        /// </summary>
        internal IEnumerator<SerialMetaRecordField> GetFieldEnumerator(SerialDriver driver)
        {
            var indexReader = driver.GetReader(indexByName);
            for (int fieldIndex = 0; fieldIndex < numberOfFields; ++fieldIndex)
            {
                yield return new SerialMetaRecordField
                    (indexReader.Clone(3, fieldIndex).ReadReader());
            }
        }

        static int FieldNameComparer(SerialReader entry, int value)
        {
            var field = new SerialMetaRecordField(entry.ReadReader());
            return field.NameIdentifier.CompareTo(value);
        }

        static int FieldIdentifierComparer(SerialReader entry, ulong value)
        {
            // Compares serialization identifiers as unsigned 64-bit values, matching the ordering
            // FindFieldDetailsByIdentifier's binary search relies on.
            var field = new SerialMetaRecordField(entry.ReadReader());
            return field.SerializationIdentifier.CompareTo(value);
        }
    }
}
