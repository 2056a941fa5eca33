/*
 * Requests the panel's identifier with "device.panelId", either on an existing panel or on its own
 * temporary panel opened from a channel and disposed in Cleanup. End returns null when the device
 * answers void. Otherwise it returns the reported id string.
 */
using System;
using Ace.Utilities;

namespace Ace.CA
{
	/// <summary>Prepares and manages asynchronous calls to get panel id.</summary>
	internal sealed class AsyncPanelId : AsyncSend
	{
		private readonly InternalPanel panel;
	    private readonly bool disposePanel;

		private string result;

		internal AsyncPanelId(ICommunicationChannel channel, int timeout, int retries, AsyncCallback callback, object state)
			: this(CreatePanel(channel), timeout, retries, callback, state)
		{
			// This marks the panel created by the chained constructor as owned, so Cleanup
			// disposes it.
			disposePanel = true;
		}

		internal AsyncPanelId(InternalPanel panel, int timeout, int retries, AsyncCallback callback, object state)
			: base(panel, timeout, retries, callback, state)
		{
			this.panel = panel;
		}

		internal string End(InternalPanel panel)
		{
			if (disposePanel)
			{
				// A caller using the channel constructor must pass null, because the internal
				// panel is never exposed.
				if (panel!=null)
					throw new InternalErrorException(13312256);
			}
			else
				if (!ReferenceEquals(panel, this.panel))
						throw new InternalErrorException(13312257);

			// Unlike the base End, this throws the stored error and does not check whether the
			// panel is disposed.
			var error = End();
			if (error != null)
				throw error;

			return result;
		}

		protected internal override void Cleanup(bool succeeded)
		{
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
			var message = Utilities.CreateMessage("device.panelId");
			return Utilities.GetPacket(message);
		}

		private static bool FakeNotifyEvent(byte[] frame)
		{
			return false;
		}

		private void Completed(byte[] response)
		{
			var message = Utilities.AnalyseResult(response);
			switch (message.Info.Id)
			{
			case "return.void":
				// A void reply is reported as null, as distinct from an empty id.
				result = null;
				SetAsCompleted(null);
				break;
			case "return.panelId":
				// A null id property is turned into an empty string, so null always means a void
				// reply.
				result = (string)message.GetProperty("id", 0, typeof(string)) ?? string.Empty;
				SetAsCompleted(null);
				break;
			default:
				throw new CAFaultException(Resources.UnexpectedResponse, CAError.InternalError);
			}
		}
	}
}
