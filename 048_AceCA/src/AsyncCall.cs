/*
 * Sends a caller's outgoing message to the panel inside a "call" envelope, using the sending lock,
 * retries and completion handling of AsyncSend. The constructor serializes the message and builds
 * the envelope packet once. Execute sends that packet after the lock is granted, and Completed
 * decodes the reply. A "return.shell" reply carries inner bytes that are parsed with the sent
 * message's own factory into the message that End returns.
 */
using System;

namespace Ace.CA
{
	/// <summary>Prepares and manages asynchronous calls.</summary>
	internal sealed class AsyncCall : AsyncSend
	{
		private readonly IMessageFactory factory;
		private readonly byte[] packet;

		private IMessage result;
		
		/// <summary>
		/// Rejects messages whose info marks their direction as "input", so only outgoing messages
		/// are wrapped.
		/// </summary>
		internal AsyncCall(InternalPanel panel, IMessage message, int timeout, int retries, AsyncCallback callback, object state)
			: base(panel, timeout, retries, callback, state)
		{
			// check input parameters
			if ("input".Equals(message.Info.Attributes["direction"]))
				throw new ArgumentException(Resources.OutputMessageRequired);

			// prepare process
			var factory = message.Factory;
			// The envelope carries the factory's "service" byte alongside the serialized message,
			// identifying which service the inner data belongs to.
			var service = (byte)factory.GetProperty("service", 0, typeof(byte));
			var data = Utilities.GetPacket(message);

			// store factory and packet
			this.factory = factory;
			packet = GetPacket(service, data);
		}

		internal IMessage End(InternalPanel panel)
		{
			// base.End rethrows any stored failure and checks the panel, so result is handed out
			// only after a successful reply.
			base.End(panel);
			return result;
		}

		protected internal override void Execute()
		{
			SendPacket(packet, Completed);
		}

		private static byte[] GetPacket(byte service, byte[] data)
		{
			var message = Utilities.CreateMessage("call");
			message.SetProperty("service", 0, service);
			message.SetProperty("data", 0, data);

			return Utilities.GetPacket(message);
		}

		private void Completed(byte[] response)
		{
			var message = Utilities.AnalyseResult(response, true);
			switch (message.Info.Id)
			{
			// A void reply leaves result null, so End returns null.
			case "return.void":
				SetAsCompleted(null);
				break;
			case "return.shell":
				var data = (byte[])message.GetProperty("data", 0, typeof(byte[]));
				// The inner bytes are decoded with the factory of the message that was sent, not a
				// general one.
				result = Utilities.AnalyseResult(factory, data);
				SetAsCompleted(null);
				break;
			default:
				// The exception is caught in SendPacketCompleted, which completes the operation
				// with it.
				throw new CAFaultException(Resources.UnexpectedResponse, CAError.InternalError);
			}
		}
	}
}
