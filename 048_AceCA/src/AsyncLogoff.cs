/*
 * Sends a parameterless "device.logoff" and succeeds on a void reply. Any other reply completes
 * the operation with an unexpected-response fault.
 */
using System;

namespace Ace.CA
{
	/// <summary>Prepares and manages asynchronous calls to log off from panel.</summary>
	internal sealed class AsyncLogoff : AsyncSend
	{
		internal AsyncLogoff(InternalPanel panel, int timeout, int retries, AsyncCallback callback, object state)
			: base(panel, timeout, retries, callback, state)
		{
		}

		protected internal override void Execute()
		{
			// The packet carries no parameters, so it is built when the operation executes rather
			// than in the constructor.
			SendPacket(GetPacket(), Completed);
		}

		private static byte[] GetPacket()
		{
			var message = Utilities.CreateMessage("device.logoff");
			return Utilities.GetPacket(message);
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
				throw new CAFaultException(Resources.UnexpectedResponse, CAError.InternalError);
			}
		}
	}
}
