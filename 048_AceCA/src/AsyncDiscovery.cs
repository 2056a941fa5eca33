/*
 * Asks a device to identify itself with "device.discover" and wraps the "return.discovery" reply
 * in a DeviceDiscovery. It runs either on an existing panel or on a bare channel. With a bare
 * channel it opens its own panel, with a fake event dispatcher, a notification handler that
 * accepts nothing and pinging disabled, and disposes that panel in Cleanup. End checks that the
 * caller passes a panel consistent with the constructor that was used.
 */
using System;
using Ace.Utilities;

namespace Ace.CA
{
	/// <summary>Prepares and manages asynchronous calls to discover connected device.</summary>
	internal sealed class AsyncDiscovery : AsyncSend
	{
		private readonly InternalPanel panel;
		private readonly bool disposePanel;

		private DeviceDiscovery result;

		internal AsyncDiscovery(ICommunicationChannel channel, int timeout, int retries, AsyncCallback callback, object state)
			: this(CreatePanel(channel), timeout, retries, callback, state)
		{
			// This runs after the chained constructor has stored the panel, and marks the panel as
			// owned by this operation.
			disposePanel = true;
		}

		internal AsyncDiscovery(InternalPanel panel, int timeout, int retries, AsyncCallback callback, object state)
			: base(panel, timeout, retries, callback, state)
		{
			this.panel = panel;
		}

		internal DeviceDiscovery End(InternalPanel panel)
		{
			if (disposePanel)
			{
				// A caller of the channel constructor never saw the internal panel, so it must
				// pass null.
				if (panel!=null)
					throw new InternalErrorException(12984832);
			}
			else
				if (!ReferenceEquals(panel, this.panel))
						throw new InternalErrorException(12984833);

			// End() returns the stored failure instead of throwing it, so it is thrown here.
			var error = End();
			if (error != null)
				throw error;

			return result;
		}

		protected internal override void Cleanup(bool succeeded)
		{
			// Only a panel created by this operation is disposed.
			if (disposePanel)
				panel.Dispose();
		}

		protected internal override void Execute()
		{
			SendPacket(GetPacket(), Completed);
		}

		private static InternalPanel CreatePanel(ICommunicationChannel channel)
		{
			var panel = new InternalPanel(EventDispatcher.Fake, FakeNotifyEvent);
			panel.PingSettings = PingSettings.Disabled;
			panel.Open(channel, false);
			return panel;
		}

		private static byte[] GetPacket()
		{
			var message = Utilities.CreateMessage("device.discover");
			return Utilities.GetPacket(message);
		}

		private static bool FakeNotifyEvent(byte[] frame)
		{
			// Every incoming notification frame is reported as not handled.
			return false;
		}

		private void Completed(byte[] response)
		{
			var message = Utilities.AnalyseResult(response);
			switch (message.Info.Id)
			{
			case "return.discovery":
				// DeviceDiscovery keeps the reply message and reads its fields lazily.
				result = new DeviceDiscovery(message);
				SetAsCompleted(null);
				break;
			default:
				throw new CAFaultException(Resources.UnexpectedResponse, CAError.InternalError);
			}
		}
	}
}
