/*
 * Helpers that turn messages into packets and back, pick the asynchronous send that matches a
 * packet, and wrap payloads in LAN shell frames. StartAsyncSend serializes the message, rejects
 * input-only messages, and chooses a sender class from the packet bytes. It then attaches the
 * message factory and starts the send. WrapLanPost puts one shell frame around a payload.
 * WrapLanSend nests an id frame inside a shell frame, each frame addressed by a RAS or DGP unit
 * number mapped into its own byte range.
 */
namespace Ace.Ats
{
	using System;
	using System.CodeDom.Compiler;
	using System.Diagnostics;
	using System.Diagnostics.CodeAnalysis;
	using System.IO;
	using System.Resources;
	using System.Threading;
	using Ace;
	using Ace.Utilities;
	using CallbackMethod = System.AsyncCallback;

	internal static class Utilities
	{
		#region Constants

		/// <summary>
		/// Packs the four characters into one int, 'A' in the top byte and '4' in the lowest.
		/// </summary>
		internal const int ProtocolTypeAts = 'A' << 24 | 'T' << 16 | 'S' << 8 | '4';

		private const int MinimumRasAddress = 1;
		private const int MaximumRasAddress = 16;
		/// <summary>
		/// RAS addresses 1..16 map to unit bytes 16..31.
		/// </summary>
		private const int UnitShellRasOffset = 15;

		private const int MinimumDgpAddress = 1;
		private const int MaximumDgpAddress = 15;
		/// <summary>
		/// DGP addresses 1..15 map to unit bytes 33..47, so they never overlap RAS units or the
		/// broadcast unit 0.
		/// </summary>
		private const int UnitShellDgpOffset = 1 << 5;

		private const byte UnitShellHeader = 0x7E;
		private const byte UnitIdHeader = 0x7C;
		/// <summary>
		/// This limit covers the whole frame, header included, so a single frame can carry at most
		/// 125 payload bytes.
		/// </summary>
		private const byte MaximumPacketSize = 0x80;
		#endregion

		#region General support

		internal static void Free<T>(ref T location) where T : class, IDisposable
		{
			// The exchange clears the field and hands back its old value in one step, so when
			// callers race only one of them gets the instance and disposes it.
			Free(Interlocked.Exchange(ref location, null));
		}

		internal static void Free(IDisposable instance)
		{
			if (instance != null)
			{
				instance.Dispose();
			}
		}

		internal static byte[] GetPacket(IMessage message, Predicate<int> isFactoryValid)
		{
			if (message == null)
			{
				throw new ArgumentNullException("message", Resources.MissingMessage);
			}
			IMessageFactory factory = message.Factory;
			// The protocol check runs before any serialization, so a message for another driver is
			// rejected without writing anything.
			if (!isFactoryValid(factory.Driver.ProtocolType))
			{
				throw new ArgumentOutOfRangeException("message", message, Resources.TheGivenMessageDoesNotImplementExpectedProtocol);
			}
			using (MemoryStream stream = new MemoryStream())
			{
				message.Factory.StoreMessage(stream, message);
				// The stream is rewound so that Load reads from the start of what StoreMessage
				// wrote.
				stream.Seek(0, SeekOrigin.Begin);
				return DataStreamer.Load(stream, message.Factory.Driver.ProtocolType);
			}
		}

		internal static IMessage AnalyseResult(IMessageFactory messageFactory, byte[] response)
		{
			using (MemoryStream stream = new MemoryStream())
			{
				// This is the reverse of GetPacket: the raw reply is written as a stream for the
				// driver's protocol, which the factory then parses into a message.
				DataStreamer.Store(stream, messageFactory.Driver.ProtocolType, response);
				stream.Seek(0, SeekOrigin.Begin);
				return messageFactory.LoadMessage(stream);
			}
		}

		internal static AsyncSend<S> StartAsyncSend<S>(int protocolType, S sender, IMessage message, int timeout, int retries, CallbackMethod callback, object state) where S: IPacketsSender
		{
			byte[] packet = GetPacket(message, type => type == protocolType);

			// Only messages explicitly marked as input are refused; a missing direction attribute
			// passes.
			if ("input".Equals(message.Info.Attributes["direction"]))
			{
				throw new ArgumentException(Resources.OutputMessageRequired);
			}

			AsyncSend<S> async = CreateAsyncSend(sender, packet, timeout, retries, callback, state);
			// The factory is assigned before Start, so it is already in place when the send
			// begins.
			async.Factory = message.Factory;
			async.Start();
			return async;
		}

		[Conditional("DEBUG")]
		internal static void AssertShellPacket(byte[] data)
		{
			
		}
		#endregion

		#region Shell support

		internal static byte[] WrapLanPost(AtsLanDeviceType type, int address, byte[] messageData)
		{
			switch (type)
			{
				case AtsLanDeviceType.Broadcast:
					return WrapUnit(messageData, UnitShellHeader, 0x00); // broadcast
				case AtsLanDeviceType.RAS:
					return WrapUnit(messageData, UnitShellHeader, RasUnitAddress(address));
				case AtsLanDeviceType.DGP:
					return WrapUnit(messageData, UnitShellHeader, DgpUnitAddress(address));
				default:
					throw new ArgumentOutOfRangeException("type", type, Resources.TheValueIsNotSupported);
			}
		}

		internal static byte[] WrapLanSend(AtsLanDeviceType type, int address, byte[] messageData)
		{
			switch (type)
			{
				case AtsLanDeviceType.RAS:
					// The payload gets two frames, an id frame with unit 32 wrapped in a shell
					// frame for the device. The 6 added bytes limit the payload to 122 bytes.
					return WrapUnit(WrapUnit(messageData, UnitIdHeader, UnitShellDgpOffset), UnitShellHeader, RasUnitAddress(address));
				case AtsLanDeviceType.DGP:
					return WrapUnit(WrapUnit(messageData, UnitIdHeader, UnitShellDgpOffset), UnitShellHeader, DgpUnitAddress(address));
				default:
					throw new ArgumentOutOfRangeException("type", type, Resources.TheValueIsNotSupported);
			}
		}

		private static AsyncSend<S> CreateAsyncSend<S>(S sender, byte[] packet, int timeout, int retries, CallbackMethod callback, object state) where S: IPacketsSender
		{
			// The checks run in a fixed order: the program sender first, then the block-request
			// sender, and otherwise a plain send.
			if (AsyncWirelessDataProgram<S>.IsPossible(packet))
			{
				return new AsyncWirelessDataProgram<S>(sender, packet, timeout, retries, callback, state);
			}
			if (AsyncWirelessDataRequest<S>.IsPossible(packet))
			{
				return new AsyncWirelessDataRequest<S>(sender, packet, timeout, retries, callback, state);
			}
			return new AsyncSend<S>(sender, packet, timeout, retries, callback, state);
		}

		private static byte RasUnitAddress(int address)
		{
			if (address < MinimumRasAddress || address > MaximumRasAddress)
			{
				throw new ArgumentOutOfRangeException("address", address, Resources.TheValueIsOutOfRange);
			}
			return (byte)(address + UnitShellRasOffset);
		}

		private static byte DgpUnitAddress(int address)
		{
			if (address < MinimumDgpAddress || address > MaximumDgpAddress)
			{
				throw new ArgumentOutOfRangeException("address", address, Resources.TheValueIsOutOfRange);
			}
			return (byte)(address + UnitShellDgpOffset);
		}

		private static byte[] WrapUnit(byte[] packet, byte type, byte id)
		{
			if (packet.Length + 3 > MaximumPacketSize)
			{
				throw new ArgumentOutOfRangeException(Resources.SendingPacketTooLarge, null as Exception);
			}
			byte[] output = new byte[packet.Length + 3];
			output[0] = type;
			// The length byte counts the id byte plus the payload; for example, a 5-byte payload
			// gives the frame [type, 6, id, payload...] of 8 bytes.
			output[1] = (byte)(packet.Length + 1);
			output[2] = id;
			Buffer.BlockCopy(packet, 0, output, 3, packet.Length);
			return output;
		}
		#endregion
	}
}
