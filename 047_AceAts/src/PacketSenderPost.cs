/*
 * Sends command packets to a classic panel as one-way posts, without reading replies.
 * BeforeSendingPackets waits for the panel's send lock and stores it. SendPacket wraps, frames and
 * writes each packet, then reports an empty result. AfterSendingPackets releases the lock, so the
 * calls must run in that order.
 */
namespace Ace.Ats
{
	using System;
	using System.Diagnostics.CodeAnalysis;
	using Ace.Utilities;

	/// <summary>
	/// Represents the class that provides interface for sending commands and getting command exchange statistics.
	/// </summary>
	internal class PacketSenderPost : IPacketsSender
	{
		#region Fields

		private readonly InternalClassicPanel panel;

		private readonly AtsLanDeviceType deviceType;

		private readonly int address;

		private IDisposable theLock;

		#endregion

		#region Constructors

		internal PacketSenderPost(InternalClassicPanel panel, AtsLanDeviceType type, int address)
		{
			this.panel = panel;
			this.deviceType = type;
			this.address = address;
		}

		#endregion

		#region Methods

		void IPacketsSender.BeforeSendingPackets(byte[] packet, AsyncReturn completed)
		{
			Action<IDisposable> callback = (IDisposable theLock) =>
			{
				this.theLock = theLock;
				completed(null);
			};

			this.panel.StartPostPackets(callback);
		}

		[SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes", Justification = "The exception is forwarded to callback method.")]
		void IPacketsSender.SendPacket(byte[] packet, int timeout, int retries, AsyncReturn<byte[]> completed)
		{
			try
			{
				// The packet is wrapped for the device type and address before the panel's own
				// framing is applied.
				packet = Utilities.WrapLanPost(deviceType, address, packet);
				byte[] data = this.panel.PrepareOutputData(this.panel.FormatCommandFrame(packet));
				this.panel.ChannelWrite(data, 0, data.Length);
				// An empty array tells the caller the post was written; no reply is expected.
				completed(new byte[0], null);
			}
			catch (Exception ex)
			{
				completed(null, ex);
			}
		}

		void IPacketsSender.AfterSendingPackets(byte[] packet, byte[] result, AsyncReturn completed)
		{
			Utilities.Free(ref this.theLock);
			completed(null);
		}

		#endregion
	}
}
