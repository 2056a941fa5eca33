using System;
using System.Collections.Generic;
using Ace.Utilities;

namespace Ace.Ats
{
	internal static class AtsUtilities
	{
		internal const int CrcPolynomian     = 0xA001;

		internal const byte SyncByte         = 0x5E;
		internal const byte SyncFollower     = 0xFF;

		// First byte tags.
		private const byte PacketHeader     = 0x7F;
		private const byte RepeatedDataHeader = 0x7D;

		// "Packed Packet Parameters" constants.
		internal const byte PpppMask         = 0x0F;
		internal const byte PpppCommand      = 0x00;
		
		// Frame bytes.
		internal const byte DirectionBitMask = 0x20;
		internal const byte AckCosBitMask    = 0x10;

		// State byte.
		internal const byte EventHeader      = 0x0F;

		// Extended addressing.
		internal const byte ExtendedModeBitMask = 0x80;

		// Frame types.
		internal const byte FramePollAccess  = 0x01;
		internal const byte FramePollAlarm   = 0x02;
		internal const byte FramePollBoth    = 0x03;
		internal const byte FramePollNull    = 0x04;

		// Protocol versions.
		internal const int ProtocolTypeV8    = 0x43415638; // 'CAV8'

		/// <summary>
		/// The poll type goes in the low nibble of byte 0. With neither poll flag set, a null poll
		/// is sent.
		/// </summary>
		internal static byte[] FormatStandardPoll(int address, bool ack
			, bool pollAccess, bool pollAlarm)
		{
			var returnValue = new byte[4];

			// Clearing PPPP.
			if (!pollAccess && !pollAlarm)
			{
				returnValue[0] = FramePollNull;
			}
			else if (!pollAlarm)
			{
				returnValue[0] = FramePollAccess;
			}
			else if (!pollAccess)
			{
				returnValue[0] = FramePollAlarm;
			}
			else
			{
				returnValue[0] = FramePollBoth;
			}

			// Calculation address and crc.
			SetupStandardAddressAndCrc(returnValue, address, ack);

			// Formatting data.
			return Format(returnValue);
		}

		internal static byte[] FormatStandardCommand(int address, bool ack, byte[] data)
		{
			var returnValue = new byte[data.Length + 4];

			// Copy data section.
			Buffer.BlockCopy(data, 0, returnValue, 2, data.Length);

			// Calculation address and crc.
			SetupStandardAddressAndCrc(returnValue, address, ack);

			// Formatting data.
			return Format(returnValue);
		}

		internal static byte[] FormatExtendedPing(int address, byte sequence)
		{
			var returnValue = new byte[6];

			// Setting PPPP.
			returnValue[0] |= FramePollNull;

			// Calculation address and crc.
			SetupExtendedAddressAndCrc(returnValue, address, sequence);

			// Formatting data.
			return Format(returnValue);
		}

		internal static byte[] FormatExtendedAck(int address, byte sequence)
		{
			var returnValue = new byte[6];

			// Setting PPPP and command bit.
			returnValue[0] |= FramePollBoth;
			returnValue[0] |= AckCosBitMask;

			// Calculation address and crc.
			SetupExtendedAddressAndCrc(returnValue, address, sequence);

			// Formatting data.
			return Format(returnValue);
		}

		internal static byte[] FormatExtendedCommand(int address, byte sequence, byte[] data)
		{
			var returnValue = new byte[data.Length + 6];

			// Copy data section.
			Buffer.BlockCopy(data, 0, returnValue, 4, data.Length);

			// Calculation address and crc.
			SetupExtendedAddressAndCrc(returnValue, address, sequence);

			// Formatting data.
			return Format(returnValue);
		}

		/// <summary>
		/// 0x7F wraps a list of complete packets, each with a 2-byte header, and these are split
		/// recursively. 0x7D wraps fixed-size elements that share one code. Truncated input stops
		/// the loop without error.
		/// </summary>
		internal static void Split(IMessageFactory factory, byte[] data, ICollection<IMessage> messages)
		{
			// Checking if there is enough data to start splitting.
			if (data.Length < 2)
			{
				// Abandon the attempt to split packet. Try to analyze it.
				messages.Add(Utilities.AnalyseResult(factory, data));
				return;
			}

			// Checking type of message.
			byte firstByte = data[0];
			byte secondByte = data[1];
			switch (firstByte)
			{
				case PacketHeader:
					{
						// Process all packets in PacketHeader packet.
						int index = 2;
						// secondByte covers only the enclosed packets, so the end index is counted
						// from offset 2.
						int indexEnd = index + secondByte;
						while (index < indexEnd)
						{
							if (data.Length - index < 2)
							{
								break;
							}

							int packetLength = data[index + 1];
							var packetData = new byte[packetLength + 2];
							if (data.Length - index < packetData.Length)
							{
								break;
							}

							Buffer.BlockCopy(data, index, packetData, 0, packetData.Length);

							// Recursely add contained packets.
							Split(factory, packetData, messages);

							// Skip packet data bytes along with header bytes.
							index += packetData.Length;
						}
					}
					break;
				case RepeatedDataHeader:
					{
						if (data.Length < 4)
						{
							break;
						}

						byte repeatedDataCode = data[2];
						byte elementLength = data[3];
						if (elementLength == 0)
						{
							// No data in this response?
							break;
						}

						// Packet consists only of repeated data?
						int elementCount = (secondByte - 2) / elementLength;
						for (int i = 0; i < elementCount; ++i)
						{
							int elementIndex = 4 + i * elementLength;
							if (data.Length - elementIndex < elementLength)
							{
								break;
							}

							// Preparing repeated data fragment.
							var packetData = new byte[elementLength + 2];
							packetData[0] = repeatedDataCode;
							packetData[1] = elementLength;
							Buffer.BlockCopy(data, elementIndex, packetData, 2, elementLength);
							// Adding message.
							Split(factory, packetData, messages);
						}
					}
					break;
				default:
					// Finally packet can be analyzed.
					messages.Add(Utilities.AnalyseResult(factory, data));
					break;
			}
		}

		/// <summary>
		/// Prefixes the sync byte and escapes each 0x5E in the data as 0x5E 0xFF, so the receiver
		/// never sees a bare sync byte in the middle of a frame. Data of 5E 01 becomes 5E 5E FF 01.
		/// </summary>
		private static byte[] Format(byte[] data)
		{
			// Calculate frame length.
			int length = 0;
			foreach (byte element in data)
			{
				if (element == SyncByte)
				{
					++length;
				}
			}
			length += 1 + data.Length; // Sync + Real Data.

			// Composing format.
			var returnValue = new byte[length];
			returnValue[0] = SyncByte;
			int index = 1;
			foreach (byte element in data)
			{
				returnValue[index++] = element;

				if (element == SyncByte)
				{
					returnValue[index++] = SyncFollower;
				}
			}

			return returnValue;
		}

		/// <summary>
		/// The address is split across bytes: bits 0 and 1 go into bits 6 and 7 of byte 0, and the
		/// rest goes into byte 1. The CRC is stored low byte first, which is the reverse of the RPC
		/// frames.
		/// </summary>
		private static void SetupStandardAddressAndCrc(byte[] buffer, int address, bool ack)
		{
			if (ack)
			{
				buffer[0] |= AckCosBitMask;
			}

			buffer[0] |= DirectionBitMask;
			buffer[0] |= (byte)(address << 6);
			buffer[1] = (byte)(address >> 2);
			int crc = CrcCalc.Calculate(CrcPolynomian, buffer, 0, buffer.Length - 2);
			buffer[buffer.Length - 2] = (byte)(crc & 0xFF);
			buffer[buffer.Length - 1] = (byte)((crc >> 8) & 0xFF);
		}

		/// <summary>
		/// In extended mode the address also uses byte 2 from bit 9 upward, and byte 1 sets the
		/// extended flag. Bit 7 of byte 1 repeats address bit 9, so addresses with bit 9 set also
		/// overlap the flag.
		/// </summary>
		private static void SetupExtendedAddressAndCrc(byte[] buffer, int address, byte sequence)
		{
			buffer[0] |= DirectionBitMask;
			buffer[0] |= (byte)(address << 6);
			buffer[1] = (byte)((address >> 2) | ExtendedModeBitMask);
			buffer[2] = (byte)(address >> 9);
			buffer[3] = sequence;
			int crc = CrcCalc.Calculate(CrcPolynomian, buffer, 0, buffer.Length - 2);
			buffer[buffer.Length - 2] = (byte)(crc & 0xFF);
			buffer[buffer.Length - 1] = (byte)((crc >> 8) & 0xFF);
		}
	}
}
