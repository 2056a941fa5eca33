using System;
using System.IO;
using System.Collections;

namespace CommonTools.Collections
{
	/// <summary>
	/// Byte buffer with range, shift and bit operations. Written from CByteArray, which implements it.
	/// </summary>
	public interface IByteArray : ICollection, IEnumerable, ICloneable
	{
		byte this[int index] { get; set; }
		int Capacity { get; set; }
		int RemainingCapacity { get; }
		byte[] InternalByteArray { get; }
		int BitCount { get; }
		bool AllBitsSet { get; }
		bool AnyBitsSet { get; }

		int Add(byte value);
		int Add(object value);
		void AddRange(int count, byte value);
		void AddRange(int count, IByteArray values);
		void AddRange(IByteArray src);
		void AddRange(int count, byte[] values);
		void AddRange(byte[] values);
		void AddRange(byte[] src, int srcOffset, int count);
		void AddRange(string hexValues);
		void Clear();
		bool Contains(byte item);
		bool Contains(byte[] array);
		bool EndsWith(byte[] array);
		int IndexOf(byte value);
		int IndexOf(byte[] buffer);
		int IndexOf(IByteArray buffer);
		int LastIndexOf(byte value);
		int LastIndexOf(byte[] buffer);
		int LastIndexOf(IByteArray buffer);
		void Insert(int index, byte value);
		void Remove(byte value);
		void RemoveAt(int index);
		void RemoveRange(int index, int count);
		void InsertRange(int index, IByteArray src);
		void InsertRange(int index, string hexValues);
		void InsertRange(int index, int count, byte value);
		void InsertRange(int index, int count, IByteArray values);
		void InsertRange(int dstOffset, int count, byte[] values);
		void InsertRange(byte[] src, int srcOffset, int dstOffset, int count);
		void InsertRange(int index, byte[] values);
		void SetRange(int index, IByteArray c);
		void SetRange(int index, byte[] values);
		void SetRange(byte[] src, int srcOffset, int dstOffset, int count);
		void SetRange(int index, int count, byte value);
		int Compare(IByteArray arr);
		bool Equals(IByteArray array);
		int CompareRange(IByteArray arr, int count);
		int CompareRange(IByteArray arr, int index, int count);
		int CompareRange(byte[] buffer, int index);
		int CompareRange(byte[] buffer, int index, int count);
		IByteArray GetRange(int index, int count);
		void BlockCopy(int srcOffset, byte[] dstArray, int dstOffset, int count);
		IByteArray ByteShiftTowardMSB(int shift);
		IByteArray ByteShiftTowardLSB(int shift);
		IByteArray AndWithMask(int byteSize, IByteArray sourceMemory, int sourceStartByte, IByteArray mask, int maskStartByte);
		IByteArray OrWithMask(int byteSize, IByteArray sourceMemory, int sourceStartByte, IByteArray mask, int maskStartByte);
		IByteArray SetAllBytes(byte value);
		IByteArray SubArray(int index, int count);
		byte[] ToArray();
		string ToString(string digitFormat);
		string ToAsciiString();
		string ToAsciiString(int index, int count);
		int ReadSerialPortData(System.IO.Ports.SerialPort serialPort, int count);
		int ReadStream(Stream stream, int count);
		int ReadStream(Stream stream, long count);
		IByteArray SetAllNybbles(byte nybbleValue);
		IByteArray SwapNybbles();
		IByteArray SwapNybbles(int index, int count);
		IByteArray BitShiftTowardMSB(int shift);
		IByteArray BitShiftTowardLSB(int shift);
		IByteArray And(IByteArray sourceArray);
		IByteArray Or(IByteArray sourceArray);
		IByteArray Xor(IByteArray sourceArray);
		IByteArray Not();
		bool GetBit(int index);
		void SetBit(int index, bool value);
		IByteArray SetBitRange(int startbit, int bitcount, bool value);
		IByteArray SetBitRange(int startbit, int bitcount);
		IByteArray SetAllBits(bool value);
		bool Parse(string s);
		void Reverse();
		void ReverseBits();
	}
}
