/*
 * Logs in to the panel with a "device.login" message. The constructor builds a packet holding the
 * PIN and one boolean per login purpose. Execute sends it once the sending lock is held, and only
 * a void reply counts as success.
 */
using System;

namespace Ace.CA
{
	/// <summary>Prepares and manages asynchronous calls to log in to panel.</summary>
	internal sealed class AsyncLogin : AsyncSend
	{
		private readonly byte[] packet;

		internal AsyncLogin(InternalPanel panel, string pin, CALoginPurpose loginPurpose, int timeout, int retries, AsyncCallback callback, object state)
			: base(panel, timeout, retries, callback, state)
		{
			packet = GetPacket(pin, loginPurpose);
		}

		protected internal override void Execute()
		{
			SendPacket(packet, Completed);
		}

		private static byte[] GetPacket(string pin, CALoginPurpose loginPurpose)
		{
			var message = Utilities.CreateMessage("device.login");
			// Each purpose flag is sent as its own boolean. For example, Upload|Monitor sets
			// "upload" and "monitor" true and the other four false.
			message.SetProperty("upload", 0, Test(loginPurpose, CALoginPurpose.Upload));
			message.SetProperty("download", 0, Test(loginPurpose, CALoginPurpose.Download));
			message.SetProperty("control", 0, Test(loginPurpose, CALoginPurpose.Control));
			message.SetProperty("monitor", 0, Test(loginPurpose, CALoginPurpose.Monitor));
			message.SetProperty("diagnostics", 0, Test(loginPurpose, CALoginPurpose.Diagnostics));
			message.SetProperty("logview", 0, Test(loginPurpose, CALoginPurpose.LogView));
			message.SetProperty("pin", 0, pin);
			return Utilities.GetPacket(message);
		}

		private static bool Test (CALoginPurpose loginPurpose, CALoginPurpose testFlag)
		{
			// This is true only when every bit of testFlag is present. For a single-bit flag, it
			// is a plain bit test.
			return (loginPurpose & testFlag) == testFlag;
		}

		private void Completed(byte[] response)
		{
			var message = Utilities.AnalyseResult(response, true);
			switch (message.Info.Id)
			{
			case "return.void":
				SetAsCompleted(null);
				break;
			default:
				// Any other reply fails the login through SendPacketCompleted.
				throw new CAFaultException(Resources.UnexpectedResponse, CAError.InternalError);
			}
		}
	}
}
