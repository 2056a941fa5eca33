using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using Ace;
using Ace.Utilities;

namespace Ace.Messages
{
    /// <summary>
    /// Implementation of the <see cref="IMessageDriver"/> interface for serial protocols.
    /// </summary>
    sealed internal class SerialDriver : MessageDriver
    {
        /// <summary>
        /// Text identifier returned when a non-empty string has no entry in the driver's text
        /// table.
        /// </summary>
        internal const int UnknownTextIdentifier = -1;
        /// <summary>
        /// Identifier reserved for a null string; throughout these files a type, name or when
        /// offset equal to it means "none".
        /// </summary>
        internal const int NullTextIdentifier = 0;
        /// <summary>
        /// Identifier reserved for the empty string, so empty strings never need a lookup in the
        /// text table.
        /// </summary>
        internal const int EmptyTextIdentifier = 1;

        /// <summary>
        /// Compares the index entry under the reader with the value; negative means the entry sorts
        /// before the value, as BinarySearch expects.
        /// </summary>
        internal delegate int IndexComparer<T>(SerialReader entry, T value);

        /// <summary>
        /// Custom loader for this class of message driver.
        /// </summary>
        internal struct Loader : ILoader
        {
            // Absolute minimum size of the driver file stub.
            const int MinimumStubSize = 0x10;
            // CRC-8 "8H2F" polynomial.
            const int StubCrcPolynomial = 0xE0;
            // CRC-32 "CRC32 MPEG2" polynomial.
            const int DriverCrcPolynomial = -306674912;
            // Offset of the driver implementation variant in the file stub.
            const int DriverVariantOffset = 0x0E;
            // Maximum supported driver implementation variant.
            const int MaximumDriverVariant = 0x00;
            // Offset of the driver file size in the file stub.
            const int DriverSizeOffset = 0x08;

            /// <summary>
            /// Returns the full driver file size the caller must read, or -1 when the stub is not a
            /// usable driver file; the stub holds at least MinimumStubSize bytes.
            /// </summary>
            int ILoader.Probe(byte[] stub)
            {
                // Check magic signature.
                if (stub[0] != (byte)'A' || stub[1] != (byte)'C' ||
                    stub[2] != (byte)'E' || stub[3] != (byte)'S')
                    return -1;

                // Check the driver file stub checksum.
                if (CrcCalc.Calculate(StubCrcPolynomial, stub, 0, MinimumStubSize) != 0)
                    return -1;

                // Check expected driver variant.
                if (stub[DriverVariantOffset] > MaximumDriverVariant)
                    return -1;

                // Retrieve the driver file size.
                int size = ((int)stub[DriverSizeOffset + 0] << 24) +
                           ((int)stub[DriverSizeOffset + 1] << 16) +
                           ((int)stub[DriverSizeOffset + 2] << 8) +
                           (int)stub[DriverSizeOffset + 3];

                // Check the acceptable range for the driver file size.
                if (size < MinimumStubSize || size > MaximumDriverSize)
                    return -1;

                // Get the root index.
                int root = ((int)stub[HeaderOffset + 0] << 8) +
                           (int)stub[HeaderOffset + 1];

                // Check the acceptable range for the root index.
                if (root < MinimumStubSize || root >= size)
                    return -1;

                // Report the expected driver file size.
                return size;
            }

            /// <summary>
            /// Rejects files whose CRC or root table is inconsistent, so that later reads through
            /// the root table stay inside the data.
            /// </summary>
            IMessageDriver ILoader.Load(byte[] data)
            {
                // Check the driver file checksum.
                if (CrcCalc.Calculate(DriverCrcPolynomial, data, 0, data.Length) != 0)
                    throw new ArgumentException(Resources.InvalidDriverFileChecksum);

                // Retrieve the root index.
                uint root = ((uint)data[HeaderOffset + 0] << 8) +
                            (uint)data[HeaderOffset + 1];

                // Check the root index after it was already calculated in the previous routine.
                if (root + 3U > data.Length)
                    throw new ArgumentException(Resources.InvalidDriverFile);

                // Read the number of root entries.
                uint numberOfRoots = ReadOffset(data, root);

                // Check the limit on the number of root records.
                if (numberOfRoots >= (int)RootIndex.Max)
                    throw new ArgumentException(Resources.InvalidDriverFile);

                // Check if the complete root table is in the file,
                // allowing for a slightly bigger one.
                if (root + 3U * (numberOfRoots + 1U) > data.Length)
                    throw new ArgumentException(Resources.InvalidDriverFile);

                // Go through the root entries.
                for (uint root_entry = 1; root_entry <= numberOfRoots; ++root_entry)
                {
                    // Retrieve the root index.
                    uint root_index = ReadOffset(data, root + 3 * root_entry);

                    // Check it for validity.
                    if (root_index > data.Length)
                        throw new ArgumentException(Resources.InvalidDriverFile);
                }

                // Every root entry points inside the file, so GetRootReader can use them without
                // further range checks.
                return new SerialDriver(data);
            }

            /// <summary>
            /// Reads a variable-length offset: six bits from the first byte, then seven bits per
            /// following byte while the high bit is set. Returns 0xFFFFFFFF for the null-text
            /// marker or when another seven-bit shift would overflow 32 bits.
            /// </summary>
            static uint ReadOffset(byte[] data, uint offset)
            {
                // Magic value (pointer to the null text).
                if ((data[offset] & 0x40) != 0)
                    return 0xFFFFFFFF;

                uint result = 0;
                // Mask of the top seven bits; if any of them is set, shifting left by seven would
                // lose data.
                uint check = ~result << 25;

                result |= (uint)(data[offset] & 0x3F);

                // The post-increment moves past the byte just tested, so the loop body reads the
                // next byte; for example 0x81 0x05 gives (1 << 7) | 5 = 133.
                while ((data[offset++] & 0x80) != 0)
                {
                    if ((result & check) != 0)
                        return 0xFFFFFFFF;
                    result <<= 7;
                    result |= (uint)(data[offset] & 0x7F);
                }

                return result;
            }
        }

        // Offset of the protocol type (code) in the driver file header.
        const int DriverTypeOffset = 0x04;
        // Offset of the root locator in the driver file header.
        const int HeaderOffset = 12;

        // If the number of records is reported to be beyond,
        // the unknown values are assumed to be ranked higher.
        enum RootIndex : int
        {
            /// <summary>
            /// The numeric values are slot numbers in the root table, so the members must not be
            /// reordered.
            /// </summary>
            None,
            Version,
            Texts,
            Context,
            Messages,
            /// <summary>
            /// Loader.Load rejects a root count at or above this value.
            /// </summary>
            Max
        }

        /// <summary>
        /// Upper bound that Probe accepts for the driver file size.
        /// </summary>
        const int MaximumDriverSize = 1 << 20; // One megabyte.

        readonly byte[] data;
        readonly IDictionary<int, WeakReference> regexCache = new Dictionary<int, WeakReference>();

        SerialDriver(byte[] driverData)
        {
            // The driver keeps its own copy, so later changes to the caller's array do not bypass
            // the checksum already verified.
            this.data = (byte[])driverData.Clone();
        }

        /// <summary>
        /// Yields inclusive (min, max) ranges until a zero min ends the list; the first range is
        /// always yielded, even if its min is zero. A range with min greater than max is an
        /// internal error.
        /// </summary>
        internal static IEnumerator<KeyValuePair<ulong, ulong>> GetRangeEnumerator(SerialReader reader)
        {
            ulong min = Decimal.ToUInt64(reader.ReadDecimal(0, UInt64.MaxValue));
            do
            {
                ulong max = Decimal.ToUInt64(reader.ReadDecimal(0, UInt64.MaxValue));
                if (min > max)
                    throw new InternalErrorException(0x00C22400);
                yield return new KeyValuePair<ulong, ulong>(min, max);
                min = Decimal.ToUInt64(reader.ReadDecimal(0, UInt64.MaxValue));
            }
            while (min != 0 && min != 0);
        }

        /// <summary>
        /// Maps an identifier to its position across the concatenated ranges, or -1 when it falls
        /// in no range. Ranges must be sorted in ascending order; for ranges [1..3] and [10..12],
        /// identifier 11 gives 3 + 1 = 4.
        /// </summary>
        internal static int FindMemberIndex(SerialReader ranges, ulong identifier)
        {
            var enumerator = GetRangeEnumerator(ranges);
            if (!enumerator.MoveNext())
                throw new InternalErrorException(0x00C22709);
            int result = 0;
            do
            {
                ulong from = enumerator.Current.Key;
                ulong to   = enumerator.Current.Value;
                // Because the ranges are sorted, an identifier below the current range cannot be
                // found in any later one.
                if (identifier < from)
                    return -1;
                if (identifier <= to)
                {
                    ulong delta = identifier - from;
                    result += (int)delta;
                    return result;
                }
                ulong count = to - from + 1;
                result += (int)count;
            }
            while (enumerator.MoveNext());
            return -1;
        }

        /// <summary>
        /// Null and empty strings map to reserved identifiers without a lookup. Other strings are
        /// matched as UTF-8 bytes against the sorted text table, and the result is the offset of
        /// the text record.
        /// </summary>
        internal int GetTextId(string value)
        {
            if (value == null)
                return NullTextIdentifier;
            if (value.Length == 0)
                return EmptyTextIdentifier;
            SerialReader textsRoot = GetRootReader(RootIndex.Texts);
            int count = textsRoot.ReadPositive();
            if (count == 0)
                return UnknownTextIdentifier;
            byte[] key = Encoding.UTF8.GetBytes(value);
            // The text table entries are 3 bytes each and sorted by their UTF-8 bytes, as
            // BinarySearch requires.
            int index = BinarySearch(textsRoot.Offset, count, 3, key, TextComparer);
            if (index < 0)
                return UnknownTextIdentifier;
            return textsRoot.Clone(3, index).ReadOffset(false);
        }

        internal SerialReader GetReader(int offset)
        {
            return new SerialReader(this.data, offset);
        }

        /// <summary>
        /// Loads the regex from the cache or creates a new object.
        /// </summary>
        /// <param name="offset">The index of the text record in the driver file.</param>
        /// <returns>A compiled regex object shared in multithreaded environment.</returns>
        internal Regex LoadRegex(int offset)
        {
            // The dictionary is not thread-safe, so every lookup and insert happens under this
            // lock.
            lock (this.regexCache)
            {
                WeakReference element = null;
                if (!this.regexCache.TryGetValue(offset, out element))
                {
                    // The weak entry lets an unused Regex be collected while the offset slot stays
                    // in place to be refilled later.
                    element = new WeakReference(null);
                    this.regexCache.Add(offset, element);
                }
                // We can afford to temporarily create more than one instance
                // of the target within different threads, leaving one of them
                // to be garbage collected.
                var target = element.Target as Regex;
                if (target == null)
                {
                    target = CreateRegex(offset);
                    element.Target = target;
                }
                return target;
            }
        }

        /// <summary>
        /// Returns the offset stored in the matching 3-byte index entry, or -1 when count is not
        /// positive or no entry matches.
        /// </summary>
        internal int FindOffset<T>(int index, int count, T key, IndexComparer<T> comparer)
        {
            if (count <= 0)
                return -1;
            int result = BinarySearch(index, count, 3, key, comparer);
            if (result < 0)
                return -1;
            return GetReader(index).Clone(3, result).ReadOffset(false);
        }

        /// <summary>
        /// Classic binary search over fixed-size entries sorted as the comparer expects; returns
        /// the entry position, or -1 if none matches.
        /// </summary>
        internal int BinarySearch<T>(
            int index,
            int count,
            int entrySize,
            T value,
            IndexComparer<T> comparer)
        {
            SerialReader root = GetReader(index);
            int lo = 0;
            int hi = count - 1;
            while (lo <= hi)
            {
                // lo and hi stay below count, so their sum does not overflow for any realistic
                // driver size.
                int mid = (lo + hi) >> 1;
                SerialReader entry = root.Clone(entrySize, mid);
                int result = comparer.Invoke(entry, value);
                if (result < 0)
                    lo = mid + 1;
                else if (result > 0)
                    hi = mid - 1;
                else
                    return mid;
            }
            return -1;
        }

        internal int GetContextRoot()
        {
            return GetRootReader(RootIndex.Context).Offset;
        }

        internal int GetMessagesRoot()
        {
            return GetRootReader(RootIndex.Messages).Offset;
        }

        /// <summary>
        /// The protocol code is stored big-endian in four bytes at DriverTypeOffset.
        /// </summary>
        protected override int GetProtocol()
        {
            return ((int)this.data[DriverTypeOffset + 0] << 24) +
                   ((int)this.data[DriverTypeOffset + 1] << 16) +
                   ((int)this.data[DriverTypeOffset + 2] << 8) +
                   (int)this.data[DriverTypeOffset + 3];
        }

        protected override IAttributeCollection CreateFactoryAttributes()
        {
            var versionRoot = GetRootReader(RootIndex.Version);
            // The version root holds the build number first, then the protocol version text; the
            // reads must keep this order.
            uint buildNumber = Decimal.ToUInt32(versionRoot.ReadDecimal(0, UInt32.MaxValue));
            string text = versionRoot.ReadString();
            return new Attributes()
                .SetProtocolVersion(text)
                .SetBuildNumber(buildNumber.ToString("G", System.Globalization.CultureInfo.InvariantCulture))
                .SetMPS(1006);
        }

        protected override IMessageInfoCollection CreateMessagesInfo()
        {
            return new SerialMessagesInfo(this);
        }

        protected override IPropertyInfoCollection CreatePropertiesInfo()
        {
            return new SerialPropertiesFactory(this);
        }

        protected override IMessageFactory CreateMessageFactory()
        {
            return new SerialMessageFactory(this);
        }

        static int TextComparer(SerialReader reader, byte[] value)
        {
            return reader.ReadReader().CompareTo(value);
        }

        /// <summary>
        /// Resolves the reader for one root table slot. The slot must be present in the file's root
        /// count, otherwise an internal error is thrown.
        /// </summary>
        SerialReader GetRootReader(RootIndex index)
        {
            int root = (data[HeaderOffset + 0] << 8) + data[HeaderOffset + 1];
            int rootCount = Decimal.ToInt32((new SerialReader(this.data, root)).ReadDecimal(1, Int32.MaxValue));
            int slotIndex = (int)index;
            if (rootCount < slotIndex)
                throw new InternalErrorException(0x00C2220F);
            // Slots are 3 bytes each and follow the count at the start of the root table.
            return new SerialReader(this.data, root + 3 * slotIndex).ReadReader();
        }

        /// <summary>
        /// Builds the regex from the text record at offset; a missing pattern or an invalid pattern
        /// is reported as an internal error.
        /// </summary>
        Regex CreateRegex(int offset)
        {
            var pattern = this.GetReader(offset).ReadString();
            if (pattern == null)
                throw new InternalErrorException(0x00C3130C);
            try
            {
                // CultureInvariant keeps matching independent of the current thread culture;
                // Singleline lets '.' match newlines.
                return new Regex(pattern, RegexOptions.Singleline | RegexOptions.CultureInvariant);
            }
            catch (ArgumentException e)
            {
                throw new InternalErrorException(0x00C3130D, e);
            }
        }
    }
}
