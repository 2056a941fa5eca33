namespace Ace.HomeAutomation
{
	using System;

	internal sealed class Frame
	{
		// ===== Static Members =====
		private const byte StartAsciiFrame  = 0x0A;
		/// <summary>
		/// Ends a hex text frame; binary frames have no stop byte and end once the stated length
		/// has arrived.
		/// </summary>
		private const byte StopAsciiFrame   = 0x0D;
		private const byte StartBinaryFrame = 0x7E;
		/// <summary>
		/// A 0x7E or 0x7D inside a packet is sent as 0x7D followed by the byte XORed with 0x20, so
		/// 0x7E travels as 7D 5E.
		/// </summary>
		private const byte EscapeStuffing   = 0x7D;
		private const byte EscapeMangle     = 0x20;

		private static readonly byte[] HexDigits = { (byte)'0', (byte)'1', (byte)'2', (byte)'3', (byte)'4', (byte)'5', (byte)'6', (byte)'7',
			(byte)'8', (byte)'9', (byte)'A', (byte)'B', (byte)'C', (byte)'D', (byte)'E', (byte)'F' };

		// ===== Instance Members =====
		private byte   lastByte;
		private int    count;
		private byte[] data = new byte[32];

		internal Frame()
		{ }

		internal bool Completed
		{
			// A packet must be at least 5 bytes long in order to be complete.
			//  Size  Description
			//   1    Length
			//   0+   Packet
			//   2    Checksum
			get
			{
				if (count > 4)
					if (StartAsciiFrame == data[0])
						return data[1] + 5 == count && StopAsciiFrame == data[count - 1];
					else
						return data[1] + 4 == count;
				return false;
			}
		}

		internal bool Checksum
		{
			// Checksum only applies to the Packet which starts after the length byte.
			get
			{
				int    length     = data[1];
				// Sums the length byte and the packet, the same span Format covers, so both ends
				// agree.
				short  computed   = FletcherChecksum.Update((short)0, data, 1, length + 1);
				// The checksum is stored low byte first, matching Format.
				short  expected   = (short)(data[length + 2] + (data[length + 3] << 8));
				return computed == expected;
			}
		}

		internal static byte[] Format(byte[] command, bool ascii)
		{
			// Commands over 255 bytes wrap in this cast and produce a frame whose length byte does
			// not match its contents.
			byte  length  = (byte)command.Length;
			byte[] formatted = new byte[length + 3];
			formatted[0] = length;
			Array.Copy(command, 0, formatted, 1, length);
			// The checksum covers the length byte plus the command, but not the start byte or any
			// escape bytes.
			int  checksum = FletcherChecksum.Update((short)0, formatted, 0, length + 1);
			formatted[length + 1] = (byte)((checksum >> 0) & 0x00FF);
			formatted[length + 2] = (byte)((checksum >> 8) & 0x00FF);
			if (!ascii)
				return FormatBinary(formatted);
			return FormatAscii(formatted);
		}

		internal void Reset()
		{
			count     = 0;
			lastByte  = 0;
			// By nulling out the first byte we can indicate that the data is empty.
			data[0]   = 0;
			// Clearing the length byte keeps Completed from matching a stale length.
			data[1]   = 0;
		}

		internal byte[] ToArray()
		{
			// Skips the start and length bytes and drops the trailing checksum.
			byte[]  array = new byte[data[1]];
			Array.Copy(data, 2, array, 0, array.Length);
			return array;
		}

		internal bool PutByte(byte value)
		{
			if (0 == count)
			{
				if (StartBinaryFrame == value || StartAsciiFrame == value)
				{
					Append(value);
					return true;
				}
				return false;
			}

			// If we fail to correctly pair escape bytes we must drop the packet.
			if (StartBinaryFrame == value)
			{
				// A binary start byte can never appear unescaped inside a frame, so it always
				// begins a new frame.
				Reset();
				Append(value);
				return true;
			}

			if (value == StartAsciiFrame && data[0] == StartAsciiFrame)
			{
				Reset();
				Append(value);
				return true;
			}

			// The first stored byte records which format the frame is using.
			if (data[0] == StartAsciiFrame)
				return PutAsciiByte(value);

			return PutBinaryByte(value);
		}

		private static bool escapeRequired(byte value)
		{
			return value == StartBinaryFrame || value == EscapeStuffing;
		}

		private static byte[] FormatBinary(byte[] packet)
		{
			int escapes = 0;
			foreach (byte value in packet)
			{
				if (escapeRequired(value))
					escapes++;
			}

			byte[]  formatted = new byte[packet.Length + escapes + 1];
			formatted[0] = StartBinaryFrame;
			int  length = 1;
			for (int i = 0; i < packet.Length; i++)
			{
				byte  value = packet[i];
				if (escapeRequired(value))
				{
					formatted[length++] = EscapeStuffing;
					value ^= EscapeMangle;
				}
				formatted[length++] = value;
			}
			return formatted;
		}

		private static byte[] FormatAscii(byte[] packet)
		{
			// Two hex digits per byte plus the start and stop bytes, so a 5-byte packet becomes 12
			// bytes.
			byte[]  formatted = new byte[(packet.Length * 2) + 2];
			formatted[0] = StartAsciiFrame;
			formatted[formatted.Length - 1] = StopAsciiFrame;
			for (int i = 0; i < packet.Length; i++)
			{
				byte  value = packet[i];
				formatted[(i * 2) + 1] = HexDigits[(value >> 4) & 0xF];
				formatted[(i * 2) + 2] = HexDigits[(value >> 0) & 0xF];
			}
			return formatted;
		}

		private bool PutAsciiByte(byte value)
		{
			// Zero means no high nibble is pending; the hex digits are never zero, so no pending
			// digit is mistaken for none.
			if (0 == lastByte)
			{
				if (StopAsciiFrame == value)
				{
					// The frame may have already been terminated by reaching its stated
					// size in bytes.
					if (data[1] + 4 == count)
					{
						Append(value);
						return true;
					}

					Reset();
					return false;
				}

				if (-1 == Array.IndexOf<byte>(HexDigits, value))
				{
					Reset();
					return false;
				}

				lastByte = value;
				return true;
			}

			int  highDigit = Array.IndexOf<byte>(HexDigits, lastByte);
			int  lowDigit = Array.IndexOf<byte>(HexDigits, value);
			if (-1 == lowDigit)
			{
				Reset();
				return false;
			}
			lastByte = 0;
			// Pairs the pending high digit with this low digit into one decoded byte.
			Append((byte)((highDigit << 4) | lowDigit));
			return true;
		}

		private bool PutBinaryByte(byte value)
		{
			// The escape byte is either the final byte.  Or it is followed by the
			// marked position.  The `lastByte` is cleared because this byte is not
			// indended for the packet.
			if (EscapeStuffing == lastByte)
			{
				lastByte = 0;
				value ^= EscapeMangle;
			}
			// We don't append the final byte in the escape sequence to the packet
			// because it merely holds the escape flag for the `lastByte` intended
			// for the packet.  Instead we remember it till the next time we're
			// called.
			else if (EscapeStuffing == value)
			{
				lastByte = value;
				return true;
			}
			Append(value);
			return true;
		}

		private void Append(byte value)
		{
			if (data.Length == count)
			{
				// Grows by doubling, so long frames take few copies.
				byte[]  newData  = new byte[data.Length * 2];
				Array.Copy(data, 0, newData, 0, data.Length);
				data = newData;
			}
			data[count++] = value;
		}

	}
}
