/*
 * Builds and parses the byte frames of an RPC-style panel protocol. Outgoing commands get a
 * two-byte CRC appended, and ExtractFrame checks and strips that CRC on incoming frames. Split
 * cuts aggregate packets into single messages, and the shell helpers decode answers into payload
 * bytes or faults into exceptions.
 */
using System;
using System.Collections.Generic;
using Ace.Utilities;

namespace Ace.Ats
{
	internal static class RpcUtilities
	{
		internal const int ProtocolTypeX000 = 0x41545335; // 'ATS5'
		internal const int ProtocolTypeX500 = 0x41545336; // 'ATS6'

		internal const byte FirstByteInFault   = 0xF0;
		internal const byte FirstByteInCall    = 0xC0;
		internal const byte FirstByteInAsyncData = 0xE0;
		internal const byte FirstByteInAnswer  = 0xA0;

		/// <summary>
		/// These frames are built once at type initialisation and already carry their CRC, so they
		/// need no further formatting.
		/// </summary>
		internal static readonly byte[] PingRequest = FormatCommand(new byte[] {0xC0,           0x06, 0x68, 0x00, 0x00});
		internal static readonly byte[] AckPositiveResponse = FormatCommand(new byte[] {0xA0, 0x00, 0x01, 0x01});
		internal static readonly byte[] AckNegativeResponse = FormatCommand(new byte[] {0xA0, 0x00, 0x01, 0x00});

		/// <summary>
		/// These prefixes mark aggregate packets for Split, and each stub's length (5, 5 or 3) sets
		/// where the first length field starts.
		/// </summary>
		internal static readonly byte[] CallAgregateStub   = { 0xC0, 0xEE, 0xE0, 0xEE, 0xEE };
		internal static readonly byte[] EventAgregateStub  = { 0xE0, 0x01, 0x01, 0x00, 0x00 };
		internal static readonly byte[] ReturnAgregateStub = { 0xA0, 0xEE, 0xEE            };

		internal static byte[] FormatCommand(byte[] data)
		{
			// Preparing data to send.
			byte[] returnValue = new byte[data.Length + 2];
			Buffer.BlockCopy(data, 0, returnValue, 0, data.Length);

			// Calculate CRC over whole frame but CRC.
			int crc = CalculateCrc(returnValue, 0, returnValue.Length - 2);

			// Append CRC for this frame.
			returnValue[returnValue.Length - 2] = (byte)((crc >> 8) & 0xFF);
			returnValue[returnValue.Length - 1] = (byte)((crc >> 0) & 0xFF);

			return returnValue;
		}

		internal static byte[] FormatShellCommand(AdvancedPanelParameters parameters
			, AtsLanDeviceType type, int address, byte[] messageData)
		{
			switch (type)
			{
				case AtsLanDeviceType.RAS:
					// Device addresses start at 1, and the upper bound comes from the panel
					// parameters for each device type; the two branches differ only in the shell
					// command word they pass on.
					if (address < 1 || address > parameters.MaximumRasAddress)
					{
						throw new ArgumentOutOfRangeException("address", address,
							Resources.TheValueIsOutOfRange);
					}
					return FormatShellCommand(0xE003, address, messageData);
				case AtsLanDeviceType.DGP:
					if (address < 1 || address > parameters.MaximumDgpAddress)
					{
						throw new ArgumentOutOfRangeException("address", address,
							Resources.TheValueIsOutOfRange);
					}
					return FormatShellCommand(0xE004, address, messageData);
				default:
					throw new ArgumentOutOfRangeException("type", type,
						Resources.TheValueIsNotSupported);
			}
		}

		/// <summary>
		/// Returns null if the frame is shorter than 3 bytes, if its CRC does not match, or if the
		/// padding leaves no payload. Otherwise it returns the payload without the CRC.
		/// </summary>
		internal static byte[] ExtractFrame(byte[] data)
		{
			// Checking data length.
			int length = data.Length;
			if (length < 3)
			{
				return null;
			}

			// Check CRC.
			length = length - 2;
			int calculated = CalculateCrc(data, 0, length);
			int expected = ((data[length]) << 8) + data[length + 1];
			if (calculated != expected)
			{
				return null;
			}

			// Checking if data has padding.
			if ((data[0] & 0x01) != 0)
			{
				// Checking if there is enough space.
				length -= data[length - 1];
				if (length <= 0)
				{
					return null;
				}
			}

			// Preparing data packet to return.
			byte[] returnValue = new byte[length];
			// Only the high nibble of the first byte is kept, which clears the padding flag from
			// the returned payload.
			returnValue[0] = (byte)(data[0] & 0xF0);
			Buffer.BlockCopy(data, 1, returnValue, 1, length - 1);

			// Returning frame.
			return returnValue;
		}

		internal static byte[] GetSendPackets(int protocolType, IMessage message)
		{
			byte[] returnValue = Utilities.GetPacket(message,
				protocol => protocol == protocolType);
			// Only call packets, whose first byte is 0xC0, may be sent; anything else is rejected
			// before logging.
			if (returnValue[0] != FirstByteInCall)
			{
				throw new ArgumentException(Resources.OutputMessageRequired);
			}

			Log.Trace("TraceLog.AsyncSendTask", writer =>
			{
				// Bytes 1 and 2 form the command word, big-endian; it only selects the label
				// written to the trace log.
				int command = (returnValue[1] << 8) + returnValue[2];
				switch (command)
				{
					case 0x0350:
						writer.Write("DISCOVERY");
						break;
					case 0x0606:
						writer.Write("LOGIN");
						break;
					case 0x0F06:
						writer.Write("LOGOUT");
						break;
					case 0x0668:
						writer.Write("PING");
						break;
					default:
						writer.Write("REQUEST");
						break;
				}
			});

			return returnValue;
		}

		internal static IMessage AnalyseResult(IMessageFactory messageFactory, byte[] response
			, bool throwFault)
		{
			IMessage returnValue = Utilities.AnalyseResult(messageFactory, response);

			if (returnValue == null)
			{
				return null;
			}

			if (returnValue.Info == null)
			{
				return returnValue;
			}

			// A fault is thrown only when throwFault is set; otherwise the fault message is
			// returned like any other message.
			if (throwFault && StringComparer.Ordinal.Equals("fault", returnValue.Info.Id))
			{
				int faultCode = (int)returnValue.GetProperty(
						"faultCode", 0, typeof(int));
				string faultString = (string)returnValue.GetProperty(
						"faultCode", 0, typeof(string));
				throw new AtsFaultException(faultCode, faultString);
			}

			return returnValue;
		}

		internal static bool IsProtocolValid(int protocol)
		{
			return protocol == ProtocolTypeX000 || protocol == ProtocolTypeX500;
		}

		/// <summary>
		/// Only the first length bytes are compared; data must hold at least length bytes, while a
		/// shorter packet simply returns false.
		/// </summary>
		internal static bool CheckIfPacketStartsWith(byte[] packet, byte[] data, int length)
		{
			if (packet.Length < length)
			{
				return false;
			}

			for (int i = 0; i < length; ++i)
			{
				if (packet[i] != data[i])
				{
					return false;
				}
			}

			return true;
		}

		internal static void Split(IMessageFactory factory, byte[] data, ICollection<IMessage> messages)
		{
			if (data.Length < 3)
			{
				messages.Add(Utilities.AnalyseResult(factory, data));
				return;
			}

			byte headByte;
			int index;
			if (CheckIfPacketStartsWith(data, CallAgregateStub, CallAgregateStub.Length))
			{
				headByte = FirstByteInCall;
				index = 5;
			}
			else if (CheckIfPacketStartsWith(data, EventAgregateStub, EventAgregateStub.Length))
			{
				headByte = FirstByteInAsyncData;
				index = 5;
			}
			else if (CheckIfPacketStartsWith(data, ReturnAgregateStub, ReturnAgregateStub.Length))
			{
				headByte = FirstByteInAnswer;
				index = 3;
			}
			else
			{
				messages.Add(Utilities.AnalyseResult(factory, data));
				return;
			}

			// Each sub-packet starts with a length made of a run of 0xFF bytes worth 255 each plus
			// one final byte, so FF 02 means 257; a length that runs past the end of the data
			// stops splitting and drops the rest.
			while (index < data.Length)
			{
				int length = 0;
				while (data[index] == 0xFF)
				{
					++index;
					length += 0xFF;

					if (index >= data.Length)
					{
						return;
					}
				}

				length += data[index];
				++index;
				byte[] packet;
				// A zero length marks a fault: the next 4 bytes become a 5-byte packet headed by
				// 0xF0.
				if (length == 0)
				{
					length = 4;
					packet = new byte[length + 1];
					packet[0] = FirstByteInFault;
				}
				else
				{
					// Other sub-packets get the head byte chosen from the stub, so each message
					// starts like a single call, event or answer.
					packet = new byte[length + 1];
					packet[0] = headByte;
				}

				if (data.Length - index < length)
				{
					return;
				}

				Buffer.BlockCopy(data, index, packet, 1, length);

				index += length;
				messages.Add(Utilities.AnalyseResult(factory, packet));
			}
		}

		/// <summary>
		/// Dispatches on the head byte: faults are turned into exceptions and thrown, answers yield
		/// their payload, and any other head byte is an internal error.
		/// </summary>
		internal static byte[] AnalyzeShellResponsePacket(int deviceId, byte[] packet)
		{
			switch (packet[0])
			{
				case FirstByteInFault:
					throw AnalyzeShellResponseFault(packet);
				case FirstByteInAnswer:
					return AnalyzeShellResponseAnswer(deviceId, packet);
				default:
					throw new InternalErrorException(0x08100900);
			}
		}

		private static int CalculateCrc(byte[] buffer, int offset, int count)
		{
			return CrcCalc.Calculate(0xA001, buffer, offset, count);
		}

		private static byte[] FormatShellCommand(int shellCommand, int deviceId, byte[] packet)
		{
			// Preparing data to send.
			byte[] returnValue = new byte[packet.Length + 9];
			returnValue[0] = FirstByteInCall;
			returnValue[1] = (byte)(shellCommand >> 8);
			returnValue[2] = (byte)(shellCommand >> 0);
			returnValue[3] = 0xE0;
			returnValue[4] = 0x00;
			returnValue[5] = (byte)(deviceId >> 8);
			returnValue[6] = (byte)(deviceId >> 0);
			Buffer.BlockCopy(packet, 0, returnValue, 7, packet.Length);

			// Calculate CRC over whole frame but CRC.
			int crc = CalculateCrc(returnValue, 0, returnValue.Length - 2);

			// Append CRC for this frame.
			returnValue[returnValue.Length - 2] = (byte)((crc >> 8) & 0xFF);
			returnValue[returnValue.Length - 1] = (byte)((crc >> 0) & 0xFF);

			return returnValue;
		}

		private static byte[] AnalyzeShellResponseAnswer(int deviceId, byte[] packet)
		{
			if (packet.Length < 5)
			{
				throw new InternalErrorException(0x08100901);
			}

			// An answer must carry command word 0xE000 and echo the requested device id in bytes 3
			// and 4; the payload is whatever follows byte 4.
			int command = (packet[1] << 8) + packet[2];
			if (command != 0xE000)
			{
				throw new InternalErrorException(0x08100902);
			}

			int receivedDeviceId = (packet[3] << 8) + packet[4];
			if (receivedDeviceId != deviceId)
			{
				throw new InternalErrorException(0x08100903);
			}

			byte[] returnValue= new byte[packet.Length - 5];
			Buffer.BlockCopy(packet, 5, returnValue, 0, returnValue.Length);
			return returnValue;
		}

		private static Exception AnalyzeShellResponseFault(byte[] packet)
		{
			// Preparing specific string packet.
			if (packet.Length < 5)
			{
				return new InternalErrorException(0x08101000);
			}
			
			// Bytes 1 to 4 hold the fault code, big-endian; codes 2, 3 and 21 get their own
			// resource messages, and any other code is passed on without text.
			int faultCode = (packet[1] << 24) + (packet[2] << 16) + (packet[3] << 8) + (packet[4] << 0);
			switch (faultCode)
			{
				case 2:
					return new AtsFaultException(Resources.RpcPanelAccessDenied, faultCode);
				case 3:
					return new AtsFaultException(Resources.RpcPanelNoSuchDevice, faultCode);
				case 21:
					return new AtsFaultException(Resources.RpcPanelDeviceOffline, faultCode);
				default:
					return new AtsFaultException(faultCode, null);
			}
		}
	}
}
