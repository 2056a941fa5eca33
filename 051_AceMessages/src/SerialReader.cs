/*
 * A cursor over a metadata byte array. Numbers are variable-length. In the first byte, 0x40 is a
 * sign bit and the low six bits hold the value; any byte with 0x80 set is followed by another byte
 * that adds seven more low-order bits. Offsets, counts and identifiers are all read through
 * ReadDecimal with different bounds. Strings are zero-terminated UTF-8. Read methods advance the
 * cursor; Clone makes independent cursors for table lookups.
 */
namespace Ace.Messages
{
  using System;
  using System.Diagnostics;
  using System.Text;
  using Ace.Utilities;

  // Reads the meta data to extract driver details
  [DebuggerDisplay("Offset = {offset}")]
  internal sealed class SerialReader
  {
    private readonly byte[] data;
    private int offset;

    internal SerialReader(byte[] data, int offset)
    {
      // Position 0 is never a valid start, so a zero offset cannot be followed.
      if (offset <= 0)
      {
        throw new InternalErrorException(12722688);
      }
      if (offset >= data.Length)
      {
        throw new InternalErrorException(12722689);
      }
      this.data = data;
      this.offset = offset;
    }

    internal int Offset
    {
      get { return this.offset; }
    }

    public SerialReader Clone()
    {
      return new SerialReader(this.data, this.offset);
    }

    /// <summary>
    /// With entrySize 3 and index 2, the clone starts 6 bytes further on. The constructor then
    /// checks the bounds.
    /// </summary>
    internal SerialReader Clone(int entrySize, int index)
    {
      return new SerialReader(this.data, this.offset + (entrySize * index));
    }

    internal bool IsNextValueZero()
    {
      if (this.offset >= this.data.Length)
      {
        throw new InternalErrorException(12723981);
      }
      return this.data[this.offset] == 0;
    }

    internal bool IsNextValueNegative()
    {
      if (this.offset >= this.data.Length)
      {
        throw new InternalErrorException(13043968);
      }
      // Tests the sign bit of the next number without consuming it.
      return (this.data[this.offset] & 0x40) != 0;
    }

    internal SerialReader Skip()
    {
      // Advances over bytes that have 0x80 set and stops just after the first byte without it.
      while ((this.data[this.offset++] & 0x80) != 0)
      {
      }
      return this;
    }

    internal int ReadOffset(bool nullable)
    {
      // The bounds 0..Length-1 guarantee that any offset returned lies inside the data.
      decimal number = this.ReadDecimal(0, this.data.Length - 1);
      int value = decimal.ToInt32(number);
      // A nullable read of 0 returns 0, a non-nullable read of 0 throws, and 1..15 always throws.
      if (value < 16) // Addresses a short header and the header end is valid only when value == 0
      {
        if ((nullable == false) || ((nullable == true) && (value != 0)))
        {
          throw new InternalErrorException(12845824);
        }
      }
      return value;
    }

    internal int ReadPositive()
    {
      // Negative values and values above int.MaxValue throw.
      return decimal.ToInt32(this.ReadDecimal(0, int.MaxValue));
    }

    internal SerialReader ReadReader()
    {
      // A zero offset is not allowed here, so the returned reader always starts at a real
      // position.
      int offset = this.ReadOffset(false);
      return new SerialReader(this.data, offset);
    }

    internal string ReadString()
    {
      int startOffset = this.offset;
      // The cursor stops on the zero terminator, not past it. Reaching the end of the data without
      // a terminator throws.
      while (this.data[this.offset] != 0)
      {
        if (++this.offset >= this.data.Length)
        {
          throw new InternalErrorException(12722704);
        }
      }
      return Encoding.UTF8.GetString(this.data, startOffset, this.offset - startOffset);
    }

    /// <summary>
    /// Compares the zero-terminated string at the cursor with the given bytes, without moving the
    /// cursor. Stored "ab" against "abc" gives -1; stored "abc" against "ab" gives 1.
    /// </summary>
    internal int CompareTo(byte[] text)
    {
      int textLengh = text.Length;
      for (var i = 0; i < textLengh; i++)
      {
        if ((this.offset + i) >= this.data.Length)
        {
          throw new InternalErrorException(12722944);
        }
        int oneByte = this.data[this.offset + i];
        if (oneByte == 0)
        {
          // The stored string ended first, so it sorts lower.
          return -1;
        }
        oneByte -= text[i];
        if (oneByte != 0)
        {
          // The result is the difference of the first unequal bytes, so only its sign matters.
          return oneByte;
        }
      } // compare as long as is equals text
      if ((this.offset + textLengh) >= this.data.Length)
      {
        throw new InternalErrorException(12722945);
      }
      if (this.data[this.offset + textLengh] == 0)
      {
        return 0; // equal
      }
      return 1; // it's greater because stored text has more text than queried
    }

    internal decimal ReadDecimal(decimal min, decimal max)
    {
      if (this.offset >= this.data.Length)
      {
        throw new InternalErrorException(12846338);
      }
      decimal value = 0;
      // Checked before each multiplication by 128, so the running value stays within decimal
      // range.
      Predicate<decimal> guard = number => number > 618970019642690137449562111m;
      if ((this.data[this.offset] & 0x40) != 0)
      {
        // A set sign bit starts the value at -64, and adding the low six bits gives a negative
        // number. Byte 0x7F gives -64 + 63 = -1.
        value = -64;
        guard = x => x < -618970019642690137449562111.99m;
      }
      value += this.data[this.offset] & 0x3F;
      // The bytes 0x81 0x05 give 1 × 128 + 5 = 133, and the cursor ends after the 0x05.
      while ((this.data[this.offset++] & 0x80) != 0)
      {
        if (this.offset >= this.data.Length)
        {
          throw new InternalErrorException(12846340);
        }
        if (guard(value))
        {
          throw new InternalErrorException(12846341);
        }
        value *= 128;
        value += this.data[this.offset] & 0x7F;
      }
      // The range is checked after decoding, so the cursor has already moved past the number when
      // this throws.
      if ((value < min) || (value > max))
      {
        throw new InternalErrorException(12846342);
      }
      return value;
    }
  }
}
