/*
 * Runs one request and reply exchange on an Engine asynchronously. Start holds the link with
 * BeforeSendingPackets, sends Packet with the stored Timeout and Retries, and keeps the reply in
 * Response. It then releases the link with AfterSendingPackets and completes with Response. Each
 * callback either moves to the next step or completes with an error, first releasing the link when
 * it may be held. Subclasses reuse the fields and Response and override Start to run their own
 * chain.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using Ace.Utilities;

namespace Ace.HomeAutomation
{
	internal class AsyncSend : AsyncResult<byte[]>
	{
		protected internal readonly int Timeout;
		protected internal readonly int Retries;
		protected internal readonly byte[] Packet;

		internal AsyncSend(Engine link, byte[] packet, int timeout, int retries, AsyncCallback callback, object state) : base(callback, state)
		{
			Link = link;
			Timeout = timeout;
			Retries = retries;
			Packet = packet;
		}

		internal Engine Link
		{
			get;
			private set;
		}

		internal IMessageFactory Factory
		{
			get;
			set;
		}

		protected internal byte[] Response
		{
			get;
			set;
		}

		protected override bool IsAcceptableException(Exception exception)
		{
			return false;
		}

		[SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes", Justification = "The exception is redirected to callback method.")]
		internal virtual void Start()
		{
			try
			{
				Link.BeforeSendingPackets(new AsyncReturn(BeforeSendingPacketsCompleted));
			}
			catch (Exception ex)
			{
				SetAsCompleted(ex);
			}
		}

		/// <summary>
		/// This is the completion target for releasing the link after a failure, so the release
		/// cannot complete the operation a second time.
		/// </summary>
		private static void DummyAfterSendingPackets(Exception error)
		{
			// No-op
		}

		[SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes", Justification = "The exception is redirected to callback method.")]
		private void BeforeSendingPacketsCompleted(Exception error)
		{
			if (error != null)
			{
				// Attempt to release the link
				try
				{
					Link.AfterSendingPackets(new AsyncReturn(DummyAfterSendingPackets));
				}
				catch (Exception)
				{
					// No-op
				}

				SetAsCompleted(error);
				return;
			}

			try
			{
				Link.SendPacket(Packet, Timeout, Retries, new AsyncReturn<byte[]>(SendingPacketCompleted));
			}
			catch (Exception ex)
			{
				// A send that throws at once takes the same path as an asynchronous send error, so
				// the link is released before completion.
				SendingPacketCompleted(null, ex);
			}
		}

		[SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes", Justification = "The exception is redirected to callback method.")]
		private void SendingPacketCompleted(byte[] response, Exception error)
		{
			if (error != null)
			{
				// Attempt to release the link
				try
				{
					Link.AfterSendingPackets(new AsyncReturn(DummyAfterSendingPackets));
				}
				catch (Exception)
				{
					// No-op
				}

				SetAsCompleted(error);
				return;
			}

			// A null reply is not an error here; it is stored and the operation completes with
			// null.
			Response = response;
			try
			{
				Link.AfterSendingPackets(new AsyncReturn(AfterSendingPacketsCompleted));
			}
			catch (Exception ex)
			{
				SetAsCompleted(ex);
			}
		}

		private void AfterSendingPacketsCompleted(Exception error)
		{
			if (error != null)
			{
				SetAsCompleted(error);
				return;
			}

			SetAsCompleted(Response);
		}
	}
}
