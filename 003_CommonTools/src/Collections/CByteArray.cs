/*
 * Keeps a growable list of bytes in a backing array plus a count, so the array's length is the
 * capacity and only the first Count bytes hold data. Adds and inserts go through the InsertRange
 * overloads, which grow the array with EnsureCapacity to a power of two no smaller than four and
 * move the tail up. Removes move the tail down and zero the freed slots. The shift and bit methods
 * treat index 0 as the least significant byte. Parse and the string forms fill or print the
 * contents as hex text.
 */
using System;
using System.IO;
using System.Text;
using System.Collections;
using System.Text.RegularExpressions;
using System.Globalization;

namespace CommonTools.Collections
{
	/// <summary>
	/// Most editing and bitwise methods change this instance in place and return it, so calls can
	/// be chained; GetRange, SubArray, ToArray and Clone build new storage instead.
	/// </summary>
	public class CByteArray : IByteArray, ICollection, IEnumerable, ICloneable
	{		
		/// <summary>
		/// Smallest backing array ever allocated; the Capacity setter raises smaller requests to
		/// this and EnsureCapacity starts doubling from it.
		/// </summary>
		private static int MINIMUM_CAPACITY = 4;
		/// <summary>
		/// Reads through the live collection's indexer rather than a snapshot, so changes made
		/// during iteration show up in later Current values.
		/// </summary>
		private class ByteArrayEnumerator : IEnumerator, ICloneable
		{
			IByteArray values;

			/// <summary>
			/// Starts one before the first byte, so the first MoveNext lands on index 0.
			/// </summary>
			int iCurrent = -1;

			internal ByteArrayEnumerator(IByteArray values)
			{
				this.values = values;
			}

			public void Reset()
			{
				iCurrent = -1;
			}

			public object Current
			{
				get
				{
					return values[iCurrent];
				}
			}

			public bool MoveNext()
			{
				iCurrent++;
				return iCurrent < values.Count;
			}

			#region ICloneable Members

			/// <summary>
			/// The copy gets a clone of the collection and a new position of -1, so it restarts
			/// from the beginning rather than continuing from this enumerator's position.
			/// </summary>
			public object Clone()
			{
				return new ByteArrayEnumerator((IByteArray)values.Clone());
			}

			#endregion
		}


		public CByteArray()
		{
			m_ByteArray = new byte[MINIMUM_CAPACITY];
			m_Count = 0;
		}

		/// <summary>
		/// Unlike the Capacity setter, this keeps a requested capacity below MINIMUM_CAPACITY as
		/// given; doubling in EnsureCapacity then grows it later.
		/// </summary>
		public CByteArray(int capacity)
		{
			if (capacity <= 0)
				throw new ArgumentOutOfRangeException("capacity");
			m_ByteArray = new byte[capacity];
			m_Count = 0;
		}

		/// <summary>
		/// Runs the default constructor first, so the copy starts at capacity 4 and grows by
		/// doubling; 5 bytes end up in an array of 8.
		/// </summary>
		public CByteArray(byte[] bytes) : this()
		{
			if (bytes == null)
				throw new ArgumentNullException("bytes");
			AddRange(bytes);
		}

		public CByteArray(IByteArray arr) : this()
		{
			if (arr == null)
				throw new ArgumentNullException("arr");
			AddRange(arr);
		}


		public byte this[int index] 
		{
			get
			{
				if (index >= Count)
					throw new ArgumentOutOfRangeException("index");
				return m_ByteArray[index];
				
			}
			set
			{
				if (index >= Count)
					throw new ArgumentOutOfRangeException("index");
				m_ByteArray[index] = value;
			}
		}

		/// <summary>
		/// Only ever grows. For a needed size of 20 the loop tries 4, 8, 16, 32 and sets Capacity
		/// to 32; if the current capacity is already enough, nothing changes.
		/// </summary>
		private void EnsureCapacity(int capacity)
		{
			if (Capacity < capacity)
			{
				int maxCapacity = MINIMUM_CAPACITY;
				// Find next bigger power of 2
				for (; maxCapacity < capacity; maxCapacity *= 2)
					;
				Capacity = maxCapacity;
			}
		}

		/// <summary>
		/// Returns the count after the add, which is the new byte's index plus one, not its index.
		/// </summary>
		public int Add(byte value)
		{
			EnsureCapacity(Count + 1);
			m_ByteArray[Count] = value;
			m_Count++;
			return Count;
		}

		public int Add(object value)
		{
			if (!(value is byte))
				throw new ArgumentException("value");
			return Add((byte)value);
		}

		public void AddRange(int count, byte value)
		{
			EnsureCapacity(Count + count);
			// The bound uses Count, which does not change until after the loop, so exactly count
			// bytes are written.
			for (int i = Count; i < Count + count; i++)
			{
				m_ByteArray[i] = value;
			}
			m_Count += count;
		}
		
		public void AddRange(int count, IByteArray values)
		{
			InsertRange(Count, count, values);
		}

		public void AddRange(IByteArray src)
		{
			InsertRange(Count, src);
		}


		public void AddRange(int count, byte[] values)
		{
			InsertRange(Count, count, values);
		}

		public void AddRange(byte[] values)
		{
			InsertRange(Count, values);
		}

		public void AddRange(byte[] src, int srcOffset, int count)
		{
			InsertRange(src, srcOffset, Count, count);
		}

		public void AddRange(string hexValues)
		{
			InsertRange(Count, hexValues);
		}

		/// <summary>
		/// Allocates a new zeroed array of the same size, so clearing never shrinks the capacity.
		/// </summary>
		public void Clear()
		{
			m_ByteArray = new byte[Capacity];
			m_Count = 0;
		}

		public bool Contains(byte item)
		{
			for (int i = 0; i < Count; ++i)
				if (this[i] == item)
					return true;
			return false;
		}

		public bool Contains(byte[] array)
		{
			return IndexOf(array) >= 0;
		}

		/// <summary>
		/// An empty pattern or one longer than the contents never matches; otherwise it compares
		/// against the last array.Length bytes.
		/// </summary>
		public bool EndsWith(byte[] array)
		{
			if ((array.Length == 0)||(array.Length > Count))
				return false;
			for (int i = 0; i < array.Length; ++i)
				if (this[i + Count - array.Length] != array[i])
					return false;
			return true;
		}

		public int IndexOf(byte value)
		{
			for (int i = 0; i < Count; ++i)
				if (this[i] == value)
					return i;
			return -1;
		}

		/// <summary>
		/// Brute-force scan: tries each start position from 0 to Count - buffer.Length and stops at
		/// the first full match. For contents 01 02 03 02 03 and pattern 02 03 it returns 1.
		/// </summary>
		public int IndexOf(byte[] buffer)
		{
			if (buffer == null)
				throw new ArgumentNullException("buffer");
			if (buffer.Length == 0)
				return -1;
			if (buffer.Length > Count)
				return -1;
			// Quick and dirty implementation
			for (int i = 0; i <= Count - buffer.Length; ++i)
			{
				bool bMatch = true;
				for (int j = 0; j < buffer.Length; ++j)
				{
					if (m_ByteArray[i+j] != buffer[j])
					{
						bMatch = false;
						break;
					}
				}
				if (bMatch)
					return i;
			}
			return -1; // Match not found
		}

		public int IndexOf(IByteArray buffer)
		{
			if (buffer == null)
				throw new ArgumentNullException("buffer");
			if ((buffer.Count == 0)||(buffer.Count > Count))
				return -1;
			// Quick and dirty implementation
			for (int i = 0; i <= Count - buffer.Count; ++i)
			{
				bool bMatch = true;
				for (int j = 0; j < buffer.Count; ++j)
				{
					if (m_ByteArray[i+j] != buffer[j])
					{
						bMatch = false;
						break;
					}
				}
				if (bMatch)
					return i;
			}
			return -1; // Match not found
		}

		/// <summary>
		/// Same scan as IndexOf but from the last possible start downward; for 01 02 03 02 03 and
		/// pattern 02 03 it returns 3.
		/// </summary>
		public int LastIndexOf(byte[] buffer)
		{
			if (buffer == null)
				throw new ArgumentNullException("buffer");
			if (buffer.Length == 0)
				return -1;
			if (buffer.Length > Count)
				return -1;
			for (int i = Count - buffer.Length; i >= 0; --i)
			{
				bool bMatch = true;
				for (int j = 0; j < buffer.Length; ++j)
				{
					if (m_ByteArray[i+j] != buffer[j])
					{
						bMatch = false;
						break;
					}
				}
				if (bMatch)
					return i;
			}
			return -1; // Match not found
		}

		public int LastIndexOf(IByteArray buffer)
		{
			if (buffer == null)
				throw new ArgumentNullException("buffer");
			if (buffer.Count == 0)
				return -1;
			if (buffer.Count > Count)
				return -1;
			for (int i = Count - buffer.Count; i >= 0; --i)
			{
				bool bMatch = true;
				for (int j = 0; j < buffer.Count; ++j)
				{
					if (m_ByteArray[i+j] != buffer[j])
					{
						bMatch = false;
						break;
					}
				}
				if (bMatch)
					return i;
			}
			return -1; // Match not found
		}

		public void Insert(int index, byte value)
		{
			if (index < 0 || index > Count)
				throw new ArgumentOutOfRangeException("index");
			InsertRange(index, 1, value);
		}

		public void Remove(byte value)
		{
			int index = IndexOf(value);
			if (index >= 0)
				RemoveAt(index);
		}

		public void RemoveAt(int index)
		{
			if (index < 0 || index >= Count)
				throw new ArgumentOutOfRangeException("index");
			RemoveRange(index, 1);
		}

		/// <summary>
		/// A zero count at index Count passes the checks and leaves the contents unchanged.
		/// </summary>
		public void RemoveRange(int index, int count)
		{
			if ((index < 0)||(count < 0))
				throw new ArgumentOutOfRangeException("index");
			if ((index >= this.Count)&&(count > 0))
				throw new ArgumentOutOfRangeException("index");
			if (index + count > Count)
				throw new ArgumentOutOfRangeException("count");
			if (index + count < Count)
			{
				// The bytes after the removed range are copied to a temporary array and then
				// written back starting at index, which closes the gap.
				byte[] bytes = new byte[Count - index - count];
				Buffer.BlockCopy(m_ByteArray, index+count, bytes, 0, bytes.Length);
				Buffer.BlockCopy(bytes, 0, m_ByteArray, index, bytes.Length);
			}
			// Clear bytes removed from the end of the array, by replacing them with zeroes
			SetRange(Count - count, count, 0);
			// SetRange must zero the freed tail before the count drops, because SetRange and the
			// indexer only accept positions below Count.
			m_Count -= count;
		}

		public int Capacity
		{
			get
			{
				return m_ByteArray.Length;
			}
			// Values from 1 up to MINIMUM_CAPACITY all give an array of MINIMUM_CAPACITY. The data
			// is copied out to a temporary array and back into the new one, so only the first
			// Count bytes carry over and the rest of the new array is zero. Any change replaces
			// the array that InternalByteArray returned before.
			set
			{
				if (value <= 0)
					throw new ArgumentOutOfRangeException("Capacity", "Capacity must be greater than 0.");
				if (value < Count)
					throw new ArgumentOutOfRangeException("Capacity", "Capacity must be greater than Count");
				if (Capacity == value)
					return;
				int minCapacity = value;
				if (minCapacity <= MINIMUM_CAPACITY)
					minCapacity = MINIMUM_CAPACITY;
				byte[] bytes = new byte[minCapacity];
				if (minCapacity >= Count) // Don't make a smaller array, so we won't lose data
				{
					if (Count > 0)
					{
						Buffer.BlockCopy(m_ByteArray, 0, bytes, 0, Count);
						m_ByteArray = new byte[minCapacity];
						Buffer.BlockCopy(bytes, 0, m_ByteArray, 0, Count);
					}
					else
						m_ByteArray = new byte[minCapacity];
				}
				else
					throw new ArgumentOutOfRangeException("Capacity", "Capacity must be greater than Count");
			}
		}

		public int RemainingCapacity
		{
			get
			{
				return Capacity - Count;
			}
		}

		public void InsertRange(int index, IByteArray src)
		{
			InsertRange(index, src.Count, src);
		}

		/// <summary>
		/// Parses the text into a temporary array first; text that Parse rejects inserts nothing
		/// and throws nothing.
		/// </summary>
		public void InsertRange(int index, string hexValues)
		{
			IByteArray arr = new CByteArray(); 
			if (arr.Parse(hexValues))
				InsertRange(index, arr);
		}

		public int LastIndexOf(byte value)
		{
			for (int i = Count-1; i >= 0; --i)
				if (this[i] == value)
					return i;
			return -1;
		}

		/// <summary>
		/// Copies straight from c's backing array starting at its index 0, overwriting bytes here;
		/// it never changes Count.
		/// </summary>
		public void SetRange(int index, IByteArray c)
		{
			if ((index < 0)||(index + c.Count > Count))
				throw new ArgumentOutOfRangeException("index");
			Buffer.BlockCopy(c.InternalByteArray, 0, m_ByteArray, index, c.Count);
		}

		public void SetRange(int index, byte[] values)
		{
			if ((index < 0)||(index + values.Length > Count))
				throw new ArgumentOutOfRangeException("index");
			SetRange(values, 0, index, values.Length);
		}

		public void SetRange(byte[] src, int srcOffset, int dstOffset, int count)
		{
			if (src == null || src.Length == 0)
				throw new ArgumentNullException("src");
			if ((dstOffset < 0)||(dstOffset + count > Count))
				throw new ArgumentOutOfRangeException("dstOffset");
			if ((srcOffset < 0)||(srcOffset + count > src.Length))
				throw new ArgumentOutOfRangeException("srcOffset");
			Buffer.BlockCopy(src, srcOffset, m_ByteArray, dstOffset, count);
		}

		/// <summary>
		/// A shorter array sorts first whatever its bytes. At equal length, the first differing
		/// byte decides, compared as unsigned values, so 01 FF is below 02 00.
		/// </summary>
		public int Compare(IByteArray arr)
		{
			if (this.Count != arr.Count)
			{
				if (this.Count <= arr.Count)
					return -1;
				else
					return 1;
			}
			for (int i = 0; i < Count; i++)
			{
				if (this[i] != arr[i])
				{
					if (this[i] <= arr[i])
						return -1;
					else
						return 1;
				}
			}
			return 0;
		}

		public bool Equals(IByteArray array)
		{
			return Compare(array) == 0;
		}

		public int CompareRange(IByteArray arr, int count)
		{
			return CompareRange(arr, 0, count);
		}

		/// <summary>
		/// Compares count bytes of this array starting at index with the first count bytes of arr,
		/// returning -1, 0 or 1 on the same rule as Compare.
		/// </summary>
		public int CompareRange(IByteArray arr, int index, int count)
		{
			if (index < 0 || index > Count)
				throw new IndexOutOfRangeException();
			if (count < 0 || (index + count > Count) || (count > arr.Count))
				throw new ArgumentException("count");
			for (int i = 0; i < count; i++)
			{
				if (this[index+i] != arr[i])
				{
					if (this[index+i] <= arr[i])
						return -1;
					else
						return 1;
				}
			}
			return 0;
		}

		public int CompareRange(byte[] buffer, int index)
		{
			return CompareRange(buffer, index, buffer.Length);
		}

		public int CompareRange(byte[] buffer, int index, int count)
		{
			if (index < 0 || index > Count)
				throw new IndexOutOfRangeException();
			if (count < 0 || (index + count > Count) || (count > buffer.Length))
				throw new ArgumentException("count");
			for (int i = 0; i < count; i++)
			{
				if (this[index+i] != buffer[i])
				{
					if (this[index+i] <= buffer[i])
						return -1;
					else
						return 1;
				}
			}
			return 0;
		}


		/// <summary>
		/// Presets the new array's capacity to count so the copy loop never regrows it; a zero
		/// count gives an empty array with the default capacity.
		/// </summary>
		public IByteArray GetRange(int index, int count)
		{
			if (index < 0)
				throw new ArgumentOutOfRangeException("index");
			if (count < 0)
				throw new ArgumentOutOfRangeException("count");
			if (Count < index + count)
				throw new ArgumentException();
			IByteArray arr = new CByteArray();
			if (count > 0)
				arr.Capacity = count;
			for (int i = index; i < index + count; i++)
			{
				arr.Add(this[i]);
			}
			return arr;
		}


		/// <summary>
		/// Copies count bytes of the data, starting at srcOffset, out into a caller's array; the
		/// offsets are checked against Count and against the target length.
		/// </summary>
		public void BlockCopy(int srcOffset, byte[] dstArray, int dstOffset, int count)
		{
			if ((srcOffset < 0)||(srcOffset + count > Count))
				throw new ArgumentOutOfRangeException("srcOffset");
			if (dstArray == null || dstArray.Length < count)
				throw new ArgumentNullException("dstArray");
			if ((dstOffset < 0)||(dstOffset + count > dstArray.Length))
				throw new ArgumentOutOfRangeException("dstOffset");
			Buffer.BlockCopy(m_ByteArray, srcOffset, dstArray, dstOffset, count);
		}

		/// <summary>
		/// Opens the gap first by copying everything from index to the end into a temporary array
		/// and writing it back count places higher, then fills the gap. For 01 02 03 with index 1,
		/// count 2 and value 0 the result is 01 00 00 02 03.
		/// </summary>
		public void InsertRange(int index, int count, byte value)
		{
			if (index < 0 || index > Count)
				throw new ArgumentOutOfRangeException("index");
			EnsureCapacity(Count + count);
			if (index < Count)
			{
				byte[] bytes = new byte[Count - index];
				Buffer.BlockCopy(m_ByteArray, index, bytes, 0, bytes.Length);
				Buffer.BlockCopy(bytes, 0, m_ByteArray, index+count, bytes.Length);
			}
			for (int i = index; i < index + count; i++)
			{
				m_ByteArray[i] = value;
			}
			m_Count += count;
		}

		/// <summary>
		/// Reads the first count bytes of values' backing array, so any count up to values.Count is
		/// allowed.
		/// </summary>
		public void InsertRange(int index, int count, IByteArray values)
		{
			if (index < 0 || index > Count)
				throw new ArgumentOutOfRangeException("index");
			if (count > values.Count)
				throw new ArgumentOutOfRangeException("count");
			EnsureCapacity(Count + count);
			if (index < Count)
			{
				byte[] bytes = new byte[Count - index];
				Buffer.BlockCopy(m_ByteArray, index, bytes, 0, bytes.Length);
				Buffer.BlockCopy(bytes, 0, m_ByteArray, index+count, bytes.Length);
			}
			Buffer.BlockCopy(values.InternalByteArray, 0, m_ByteArray, index, count);
			m_Count += count;
		}

		public void InsertRange(int dstOffset, int count, byte[] values)
		{
			if ((dstOffset < 0) || (dstOffset > Count))
				throw new ArgumentOutOfRangeException("dstOffset");
			if (count > values.Length)
				throw new ArgumentOutOfRangeException("count");
			EnsureCapacity(Count + count);
			if (dstOffset < Count)
			{
				byte[] bytes = new byte[Count - dstOffset];
				Buffer.BlockCopy(m_ByteArray, dstOffset, bytes, 0, bytes.Length);
				Buffer.BlockCopy(bytes, 0, m_ByteArray, dstOffset+count, bytes.Length);
			}
			Buffer.BlockCopy(values, 0, m_ByteArray, dstOffset, count);
			m_Count += count;
		}

		/// <summary>
		/// Copies count bytes from src starting at srcOffset into the gap opened at dstOffset.
		/// </summary>
		public void InsertRange(byte[] src, int srcOffset, int dstOffset, int count)
		{
			if ((dstOffset < 0) || (dstOffset > Count))
				throw new ArgumentOutOfRangeException("dstOffset");
			if ((srcOffset < 0)||(srcOffset + count > src.Length))
				throw new ArgumentOutOfRangeException("srcOffset");
			if(src == null)
				throw new ArgumentNullException("src");
			EnsureCapacity(Count + count);
			if (dstOffset < Count)
			{
				byte[] bytes = new byte[Count - dstOffset];
				Buffer.BlockCopy(m_ByteArray, dstOffset, bytes, 0, bytes.Length);
				Buffer.BlockCopy(bytes, 0, m_ByteArray, dstOffset+count, bytes.Length);
			}
			Buffer.BlockCopy(src, srcOffset, m_ByteArray, dstOffset, count);
			m_Count += count;
		}

		public void InsertRange(int index, byte[] values)
		{
			InsertRange(index, values.Length, values);
		}

		public void SetRange(int index, int count, byte value)
		{
			if ((index < 0) || (index + count > Count))
				throw new ArgumentOutOfRangeException("index");
			if (count > 0)
			{
				for (int i = index; i < index+count; i++)
					this[i] = value;
			}
		}

		/// <summary>
		/// Moves every byte up by shift places and keeps the length: the top shift bytes are
		/// dropped and zeros fill the bottom. For 01 02 03 04 and shift 1 the result is 00 01 02
		/// 03. A shift larger than Count zeroes everything, and a shift of zero or less does
		/// nothing.
		/// </summary>
		public IByteArray ByteShiftTowardMSB(int shift)
		{
			if (shift > Count)
			{
				int initialCount = Count;
				RemoveRange(0, initialCount);
				AddRange(initialCount, 0);
			}
			else if (shift > 0)
			{
				RemoveRange(Count-shift, shift);
				InsertRange(0, shift, 0);
			}
			return this;
		}

		/// <summary>
		/// The mirror of ByteShiftTowardMSB: the bottom shift bytes are dropped and zeros are
		/// appended, so 01 02 03 04 with shift 1 becomes 02 03 04 00.
		/// </summary>
		public IByteArray ByteShiftTowardLSB(int shift)
		{
			if (shift > Count)
			{
				int initialCount = Count;
				RemoveRange(0, initialCount);
				AddRange(initialCount, 0);
			}
			else if (shift > 0)
			{
				RemoveRange(0, shift);
				AddRange(shift, 0);
			}
			return this;
		}

		/// <summary>
		/// Replaces the contents with byteSize bytes of sourceMemory taken from sourceStartByte,
		/// ANDed with byteSize bytes of mask taken from maskStartByte. For a 6-byte source, start 2
		/// and size 3, the copy is shifted down by 2 and trimmed to source[2..4]. The mask is
		/// trimmed the same way so that And sees equal counts.
		/// </summary>
		public IByteArray AndWithMask(int byteSize, IByteArray sourceMemory, int sourceStartByte, IByteArray mask, int maskStartByte)
		{
			if (byteSize <= 0)
				throw new ArgumentOutOfRangeException("byteSize", string.Format("Byte size too small and out of range in AndWithMask() {0}.",byteSize.ToString()));
			if (byteSize > sourceMemory.Count - sourceStartByte)
				throw new ArgumentOutOfRangeException("byteSize", string.Format("Byte size too large for source and out of range in AndWithMask() with {0}.",byteSize.ToString()));
			if (byteSize > mask.Count - maskStartByte)
				throw new ArgumentOutOfRangeException("byteSize", string.Format("Byte size too large for mask and out of range in AndWithMask() with {0}.",byteSize.ToString()));
			if (sourceStartByte >= sourceMemory.Count)
				throw new ArgumentOutOfRangeException("sourceStartByte", string.Format("Source start byte too large and out of range in AndWithMask() with {0}.",sourceStartByte.ToString()));
			if (maskStartByte >= mask.Count)
				throw new ArgumentOutOfRangeException("maskStartByte", string.Format("Mask start byte too large and out of range in AndWithMask() with {0}.",maskStartByte.ToString()));
			Clear();
			AddRange(sourceMemory);
			ByteShiftTowardLSB(sourceStartByte); // Shift right
			if (Count != byteSize)
				RemoveRange(byteSize, Count - byteSize);
			// The mask is copied first, so shifting and trimming it never change the caller's
			// mask.
			IByteArray maskTmp = new CByteArray(mask);
			maskTmp.ByteShiftTowardLSB(maskStartByte); // Shift right
			if (maskTmp.Count > byteSize) // Make it the right size to And with
				maskTmp.RemoveRange(byteSize, maskTmp.Count - byteSize);
			And(maskTmp);
			return this;
		}

		/// <summary>
		/// Same steps as AndWithMask but ORs in the mask; when Count already equals byteSize, the
		/// trims remove zero bytes.
		/// </summary>
		public IByteArray OrWithMask(int byteSize, IByteArray sourceMemory, int sourceStartByte, IByteArray mask, int maskStartByte)
		{
			if (byteSize <= 0)
				throw new ArgumentOutOfRangeException("byteSize", string.Format("Byte size too small and out of range in AndWithMask() {0}.",byteSize.ToString()));
			if (byteSize > sourceMemory.Count - sourceStartByte)
				throw new ArgumentOutOfRangeException("byteSize", string.Format("Byte size too large for source and out of range in AndWithMask() with {0}.",byteSize.ToString()));
			if (byteSize > mask.Count - maskStartByte)
				throw new ArgumentOutOfRangeException("byteSize", string.Format("Byte size too large for mask and out of range in AndWithMask() with {0}.",byteSize.ToString()));
			if (sourceStartByte >= sourceMemory.Count)
				throw new ArgumentOutOfRangeException("sourceStartByte", string.Format("Source start byte too large and out of range in AndWithMask() with {0}.",sourceStartByte.ToString()));
			if (maskStartByte >= mask.Count)
				throw new ArgumentOutOfRangeException("maskStartByte", string.Format("Mask start byte too large and out of range in AndWithMask() with {0}.",maskStartByte.ToString()));
			Clear();
			AddRange(sourceMemory);
			ByteShiftTowardLSB(sourceStartByte); // Shift right
			RemoveRange(byteSize, Count-byteSize);
			IByteArray maskTmp = new CByteArray(mask);
			maskTmp.ByteShiftTowardLSB(maskStartByte);
			maskTmp.RemoveRange(byteSize, maskTmp.Count - byteSize);
			Or(maskTmp);
			return this;
		}

		public IByteArray SetAllBytes(byte value)
		{
			SetRange(0, Count, value);
			return this;
		}


		public IByteArray SubArray(int index, int count)
		{
			if ((index < 0)||(Count < index))
				throw new ArgumentOutOfRangeException("index");
			if ((index < 0)||(Count < index + count))
				throw new ArgumentOutOfRangeException("count");
			IByteArray arr = new CByteArray();
			if (count > 0)
			{
				arr.Capacity = count;
				for (int i = index; i < index + count; i++)
					arr.Add(this[i]);
			}
			return arr;
		}

		public byte[] ToArray()
		{
			byte[] result = new byte[Count];
			Buffer.BlockCopy(m_ByteArray, 0, result, 0, Count);
			return result;
		}

		public byte[] InternalByteArray
		{
			get
			{
				return m_ByteArray;
			}
		}

		/// <summary>
		/// Writes each byte as two uppercase hex digits in brackets, e.g. [0A][FF], which is the
		/// bracketed form that Parse reads back.
		/// </summary>
		public override string ToString()
		{
			StringBuilder sb = new StringBuilder();
			sb.EnsureCapacity(Count);
			sb.Append("");
			for (int i = 0; i < Count; i++) 
			{
				sb.Append(string.Format("[{0}]", this[i].ToString("X2")));
			}
			return sb.ToString();
		}

		/// <summary>
		/// Writes each byte with the given numeric format and no separators; the format "X2" gives
		/// 0AFF for 0A FF.
		/// </summary>
		public string ToString(string digitFormat)
		{
			StringBuilder sb = new StringBuilder();
			sb.EnsureCapacity(Count);
			sb.Append("");
			for (int i = 0; i < Count; i++) 
			{
				sb.Append(this[i].ToString(digitFormat));
			}
			return sb.ToString();
		}

		public string ToAsciiString()
		{
			return ToAsciiString(0, Count);
		}

		/// <summary>
		/// Index 0 is allowed on an empty array, so ToAsciiString() on empty contents returns an
		/// empty string instead of throwing.
		/// </summary>
		public string ToAsciiString(int index, int count)
		{
			if (index < 0 || ((index >= Count)&&(Count > 0)))
				throw new ArgumentOutOfRangeException("index");
			if (index + count > this.Count)
				throw new ArgumentOutOfRangeException("count");
			return System.Text.Encoding.ASCII.GetString(m_ByteArray, index, count);
		}

		/// <summary>
		/// Reads only into the spare capacity after Count and never grows the array; with no spare
		/// room it asks for zero bytes. Set Capacity first to receive more.
		/// </summary>
		public int ReadSerialPortData(System.IO.Ports.SerialPort serialPort, int count)
		{
			// Read data from serial port.
			int result = serialPort.Read(m_ByteArray, Count, Math.Min(count, Capacity - Count));
			m_Count += result;
			return result;
		}

		/// <summary>
		/// Same rule as ReadSerialPortData: at most Capacity - Count bytes are read, and Count
		/// grows by the number the stream actually returned.
		/// </summary>
		public int ReadStream(Stream stream, int count)
		{
			// Read data from stream.
			int result = stream.Read(m_ByteArray, Count, Math.Min(count, Capacity - Count));
			m_Count += result;
			return result;
		}

		public int ReadStream(Stream stream, long count)
		{
			return ReadStream(stream, (int)count);
		}

		/// <summary>
		/// Copies the low nybble into the high one, so 0x05 fills every byte with 0x55.
		/// </summary>
		public IByteArray SetAllNybbles(byte nybbleValue)
		{
			byte bValue = nybbleValue;
			bValue |= (byte)((nybbleValue<<4)&0xF0);
			return SetAllBytes(bValue);
		}

		public IByteArray SwapNybbles()
		{
			return SwapNybbles(0, Count);
		}

		/// <summary>
		/// Exchanges the two halves of each byte in the range, so 0x1F becomes 0xF1.
		/// </summary>
		public IByteArray SwapNybbles(int index, int count)
		{
			if ((index < 0)||(Count < index + count))
				throw new ArgumentOutOfRangeException();
			if (count > 0)
			{
				byte currentValue, resultValue;
				for (int i = index; i < index + count; i++)
				{
					currentValue = this[i];
					resultValue = (byte)(((currentValue>>4)&0xF) & 0xFF);
					resultValue |= (byte)((currentValue<<4)&0xF0);
					this[i] = resultValue;
				}
			}
			return this;
		}

		/// <summary>
		/// Whole bytes are shifted first, then the remaining 0 to 7 bits. Going upward, each byte's
		/// top bits carry into the next higher byte and the last byte's top bits are lost. For 81
		/// 00 shifted by 1 the result is 02 01.
		/// </summary>
		public IByteArray BitShiftTowardMSB(int shift)
		{
			int bitsizeOfByte = 8;
			int shiftCount = shift / bitsizeOfByte; 
			byte bitShift = (byte)(shift % bitsizeOfByte); 
			if (shiftCount > 0)
			{
				ByteShiftTowardMSB(shiftCount);
			}
			if (bitShift > 0)
			{
				byte shiftBits = 0;
				byte currentByte = 0;
				for (int i = 0; i < Count; i++)
				{
					currentByte = this[i];
					byte tempShiftBits = (byte)(currentByte >> (bitsizeOfByte - bitShift));
					// The compound shift assignment converts back to byte, which drops the bits
					// that were saved in tempShiftBits.
					currentByte <<= bitShift; 
					currentByte |= shiftBits;
					shiftBits = tempShiftBits;
					this[i] = currentByte;
				}
			}
			return this;
		}

		/// <summary>
		/// Walks from the top byte down so that each byte's low bits carry into the byte below. For
		/// 01 01 shifted by 1 the result is 80 00, and the lowest bit of byte 0 is lost.
		/// </summary>
		public IByteArray BitShiftTowardLSB(int shift)
		{
			int bitsizeOfByte = 8;
			int shiftCount = shift / bitsizeOfByte; 
			byte bitShift = (byte)(shift % bitsizeOfByte); // shift within byte
			if (shiftCount > 0)
			{
				ByteShiftTowardLSB(shiftCount);
			}
			if (bitShift > 0)
			{
				byte shiftBits = 0;
				byte currentByte = 0;
				for (int i = Count - 1; i >= 0; i--)
				{
					currentByte = this[i];
					byte tempShiftBits = (byte)(currentByte << (bitsizeOfByte - bitShift));
					currentByte >>= bitShift;
					currentByte |= shiftBits;
					shiftBits = tempShiftBits;
					this[i] = currentByte;
				}
			}
			return this;
		}

		/// <summary>
		/// Combines byte by byte in place and requires equal counts; Or and Xor follow the same
		/// rule.
		/// </summary>
		public IByteArray And(IByteArray sourceArray)
		{
			if (this.Count != sourceArray.Count)
				throw new ArgumentException();
			for (int i = 0; i < Count; i++)
			{
				this[i] &= sourceArray[i];
			}
			return this;
		}

		public IByteArray Or(IByteArray sourceArray)
		{
			if (this.Count != sourceArray.Count)
				throw new ArgumentException();
			for (int i = 0; i < Count; i++)
			{
				this[i] |= sourceArray[i];
			}
			return this;
		}

		public IByteArray Xor(IByteArray sourceArray)
		{
			if (this.Count != sourceArray.Count)
				throw new ArgumentException();
			for (int i = 0; i < Count; i++)
			{
				this[i] ^= sourceArray[i];
			}
			return this;
		}

		public IByteArray Not()
		{
			for (int i = 0; i < Count; i++)
			{
				this[i] = (byte)~this[i];
			}
			return this;
		}

		public int BitCount
		{
			get
			{
				return Count * 8;
			}
		}

		/// <summary>
		/// Bit n lives in byte n/8 at position n%8, so bit 10 is the 0x04 bit of byte 1.
		/// </summary>
		public bool GetBit(int index)
		{
			if (index < 0 || index >= BitCount)
				throw new ArgumentOutOfRangeException("index", string.Format("Index out of range in {0}.GetBit()", this.GetType().ToString()));
			return (this[index/8] & (1<<(index%8))) != 0;
		}

		public void SetBit(int index, bool value)
		{
			if (index < 0)
				throw new ArgumentOutOfRangeException("index", string.Format("Index out of range in {0}.SetBit()", this.GetType().ToString()));
			if (value)
				this[index/8] |= (byte)(1 << (index%8));
			else
				this[index/8] &= (byte)~(1 << (index%8));
		}

		/// <summary>
		/// Only the start bit is range-checked here; each later bit goes through SetBit and the
		/// byte indexer.
		/// </summary>
		public IByteArray SetBitRange(int startbit, int bitcount, bool value)
		{
			if (startbit < 0 || startbit >= BitCount)
				throw new ArgumentOutOfRangeException("startbit", string.Format("Starting bit out of range in {0}.SetBitRange()", this.GetType().ToString()));
			if ((bitcount < 0))
				throw new ArgumentOutOfRangeException("bitcount", string.Format("Bit count out of range in {0}.SetBitRange()", this.GetType().ToString()));
			for(int index = startbit; index < startbit + bitcount; index++)
			{
				SetBit(index, value);
			}
			return this;
		}

		/// <summary>
		/// Sets the bits of the range (the callers' form of SetBitRange(startbit, bitcount, true)).
		/// </summary>
		public IByteArray SetBitRange(int startbit, int bitcount)
		{
			return SetBitRange(startbit, bitcount, true);
		}

		public IByteArray SetAllBits(bool value)
		{
			byte bvalue = 0;
			bvalue = (value ? Byte.MaxValue : Byte.MinValue);
			for (int i = 0; i < Count; i++)
			{
				this[i] = bvalue;
			}
			return this;
		}

		/// <summary>
		/// An empty array reports true here, while AnyBitsSet reports false for it.
		/// </summary>
		public bool AllBitsSet
		{
			get
			{
				for (int i = 0; i < Count; i++)
				{
					if (this[i] != Byte.MaxValue)
						return false;
				}
				return true;
			}
		}

		public bool AnyBitsSet
		{
			get
			{
				for (int i = 0; i < Count; i++)
				{
					if (this[i] != Byte.MinValue)
						return true;
				}
				return false;
			}
		}

		/// <summary>
		/// Each parser clears the contents first, so a successful parse replaces what was there.
		/// True means at least one byte was read.
		/// </summary>
		public bool Parse(string s)
		{
			switch (GetStringFormat(s))
			{
				default:
				case BYTESTRINGS.BYTESTRING_INVALID:
					return false;
				case BYTESTRINGS.BYTESTRING_HEX_STRING:
					return ParseHexString(s) > 0;
				case BYTESTRINGS.BYTESTRING_BRACKETED_HEX_BYTES:
					return ParseBracketedHexBytes(s) > 0;
				case BYTESTRINGS.BYTESTRING_DASHED_HEX_BYTES:
					return ParseDashedHexString(s) > 0;
			}
		}

		protected enum BYTESTRINGS
		{
			BYTESTRING_INVALID,
			BYTESTRING_BRACKETED_HEX_BYTES,
			BYTESTRING_DASHED_HEX_BYTES,
			BYTESTRING_HEX_STRING
		}

		private const string PATTERN_BRACKETED_HEX_BYTES = @"^(\[[0-9a-fA-F]{2}\])+$";
		/// <summary>
		/// A pair such as AB-CD reaches this pattern, but a single pair such as AB matches the
		/// plain hex pattern first, because GetStringFormat tests that one first.
		/// </summary>
		private const string PATTERN_DASHED_HEX_BYTES = @"^([0-9a-fA-f]{2}[-])*([0-9a-fA-F]{2})$";
		private const string PATTERN_HEX_STRING = @"^(0x)?[0-9a-fA-F]+$";

		/// <summary>
		/// The order of the tests matters: plain hex is tried first, so text made only of hex
		/// digits is always read as one hex string, never as dashed pairs.
		/// </summary>
		protected virtual BYTESTRINGS GetStringFormat(string s)
		{
			if (Regex.IsMatch(s, PATTERN_HEX_STRING))
			{
				return BYTESTRINGS.BYTESTRING_HEX_STRING;
			}
			else if (Regex.IsMatch(s, PATTERN_BRACKETED_HEX_BYTES))
			{
				return BYTESTRINGS.BYTESTRING_BRACKETED_HEX_BYTES;
			}
			else if (Regex.IsMatch(s, PATTERN_DASHED_HEX_BYTES))
			{
				return BYTESTRINGS.BYTESTRING_DASHED_HEX_BYTES;
			}
			return BYTESTRINGS.BYTESTRING_INVALID;
		}

		
		/// <summary>
		/// Text is read from left to right into indices 0 upward, and an odd length gets a leading
		/// zero: 0xABC becomes 0ABC, which gives 0A then BC. Only a lowercase 0x prefix is
		/// stripped.
		/// </summary>
		protected int ParseHexString(string s)
		{
			Clear();
			if (s.StartsWith("0x"))
				s = s.Substring(2);
			if (s.Length%2 > 0)
				s = "0" + s; // Use leading 0's to make it divisible by 2
			for (int i = 0; i < s.Length; i += 2)
			{
				byte b = byte.Parse(s.Substring(i, 2), NumberStyles.HexNumber);
				Add(b);
			}
			return this.Count;
		}

		protected int ParseBracketedHexBytes(string s)
		{
			Clear();
			// Steps four characters at a time from the first digit pair, so [0A][FF] reads the
			// substrings at 1 and 5.
			for (int i = 1; i < s.Length; i += 4)
			{
				byte b = byte.Parse(s.Substring(i, 2), NumberStyles.HexNumber);
				Add(b);
			}
			return Count;
		}

		protected int ParseDashedHexString(string s)
		{
			Clear();
			// Steps three characters at a time over pairs and dashes, so 0A-FF reads the
			// substrings at 0 and 3.
			for (int i = 0; i < s.Length; i += 3)
			{
				byte b = byte.Parse(s.Substring(i, 2), NumberStyles.HexNumber);
				Add(b);
			}
			return Count;
		}

		public void Reverse()
		{
			// Works from a copy because writing in place would overwrite bytes that are still to
			// be read from the other end.
			byte[] tmpArray = new byte[Count]; // Create a temporary array
			Buffer.BlockCopy(m_ByteArray, 0, tmpArray, 0, Count); // Save a copy of the data
			for (int i=0; i<Count; i++) 
			{
				m_ByteArray[i] = tmpArray[tmpArray.Length-i-1]; // Reverse byte ordering
			}
		}

		/// <summary>
		/// Reverses the bit order of the whole array: the byte order is reversed first, then each
		/// byte's own bits. The multiply, mask and modulo 1023 step turns 0x01 into 0x80.
		/// </summary>
		public void ReverseBits()
		{
			this.Reverse();
			for (int i = 0; i < Count; i++)
			{
				m_ByteArray[i] = (byte)((((ulong)m_ByteArray[i] * 0x202020202UL) & 0x010884422010UL) % 1023);
			}
		}

		/// <summary>
		/// The backing store. Its length is the capacity, and the slots from Count onward are spare
		/// room that the Read methods fill directly.
		/// </summary>
		private byte[] m_ByteArray;
		private int m_Count;

		#region ICollection Members

		public bool IsSynchronized
		{
			get
			{
				return false;
			}
		}

		public int Count
		{
			get
			{
				return m_Count;
			}
		}

		/// <summary>
		/// Each byte is written through Array.SetValue, so the target can be any array that accepts
		/// a boxed byte.
		/// </summary>
		public void CopyTo(Array array, int index)
		{
			// Writes every byte into the target array, starting at the target slot given by index.
			for (int i = 0; i < Count; i++)
				array.SetValue(this[i], index + i);
		}

		public object SyncRoot
		{
			get
			{
				return this;
			}
		}

		#endregion

		#region IEnumerable Members

		public IEnumerator GetEnumerator()
		{
			return new ByteArrayEnumerator(this);
		}

		#endregion

		#region ICloneable Members

		/// <summary>
		/// Copies through the array-copy constructor, so the clone holds the same bytes but its
		/// capacity is a power of two from 4 rather than this array's capacity.
		/// </summary>
		public object Clone()
		{
			return new CByteArray(this);
		}

		#endregion
	}
}
