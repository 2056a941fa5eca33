/*
 * Base for single panel operations built on AsyncResult. Begin asks the panel for its sending
 * lock. When the lock is granted, AcquiredLock stores it, stops keep-alive and calls the derived
 * Execute, which calls SendPacket one or more times. Each SendPacket creates a Callbacks object
 * that formats the packet, registers an AsyncSendTask with the panel and writes encrypted data.
 * The result reaches SendPacketCompleted, which passes the response to the current step's handler
 * or completes with an error. Completion frees the callbacks, runs Cleanup and finally releases
 * the lock.
 */
using System;
using System.Threading;
using Ace.Utilities;

namespace Ace.CA
{
	/// <summary>Prepares and manages asynchronous calls.</summary>
	internal abstract class AsyncSend : AsyncResult
	{
		#region private fields

		private readonly InternalPanel panel;
		private readonly int timeout;
		private readonly int retries;

		/// <summary>
		/// This is the lock granted by AcquireSendingLock, held from AcquiredLock until Completed
		/// frees it.
		/// </summary>
		private IDisposable commandGuard;
		private Callbacks callbacks;
		/// <summary>
		/// This is the handler for the step in progress. It is swapped out atomically so each
		/// response is delivered to it at most once.
		/// </summary>
		private Action<byte[]> received;

		#endregion

		#region protected and internal methods

		protected internal abstract void Execute();

		#endregion

		#region internal constructors and methods

		/// <summary>Initializes a new instance of the <see cref="AsyncSend"/>.</summary>
		internal AsyncSend(InternalPanel panel, int timeout, int retries, AsyncCallback callback, object state)
			: base(callback, state)
		{
			this.panel = panel;
			this.timeout = timeout;
			this.retries = retries;
		}

		internal IAsyncResult Begin()
		{
			try
			{
				// If queuing for the lock fails, the operation completes at once and the returned
				// IAsyncResult is already completed.
				panel.AcquireSendingLock(AcquiredLock);
			}
			catch (Exception exception)
			{
				SetAsCompleted(exception);
			}

			return this;
		}

		internal void End(InternalPanel panel)
		{
			if (!ReferenceEquals(panel, this.panel))
				throw new ArgumentException(Resources.InvalidParentRequest, "panel");

			var exception = End();
			if (exception != null)
				throw exception;
			// The failure is rethrown first, and only then is a panel that was disposed during the
			// call reported.
			if (panel.IsDisposed)
				throw new ObjectDisposedException("panel");
		}

		#endregion

		#region protected and internal methods

		protected override bool IsAcceptableException(Exception exception)
		{
			return exception is CAFaultException;
		}

		protected internal void SendPacket(byte[] packet, Action<byte[]> completed)
		{
			// Any earlier Callbacks was already freed in SendPacketCompleted before the handler
			// that calls this ran.
			received = completed;
			callbacks = new Callbacks(this, packet);
			callbacks.Start(timeout, retries);
		}

		protected internal virtual void Cleanup(bool succeeded)
		{
			if (succeeded)
				panel.StartKeepAlive();
		}

		protected sealed override void Completed(bool succeeded)
		{
			try
			{
				base.Completed(succeeded);
				// Callbacks are freed before Cleanup, so no send task is still registered while
				// derived cleanup runs.
				SysTools.Free(ref callbacks);
				Cleanup(succeeded);
			}
			finally
			{
				// The lock is released in finally, so a throwing Cleanup cannot keep the panel's
				// sending lock held.
				SysTools.Free(ref commandGuard);
			}
		}

		#endregion

		#region private methods

		private void SendPacketCompleted(byte[] response, Exception error)
		{
			SysTools.Free(ref callbacks);
			// The handler is taken before any outcome, so a second result for the same step finds
			// null.
			var completed = Interlocked.Exchange(ref received, null);
			if (error != null)
			{
				SetAsCompleted(error);
			}
			else if (response == null)
			{
				// A null response with no error means no data arrived after all retries, which is
				// reported as a timeout.
				SetAsCompleted(new TimeoutException(Resources.NoResponse));
			}
			else
			{
				try
				{
					// The handler may call SendPacket again for a follow-up step. Anything it
					// throws, including unexpected-response faults, completes the operation.
					completed(response);
				}
				catch (Exception exception)
				{
					SetAsCompleted(exception);
				}
			}
		}

		private void AcquiredLock(IDisposable theLock)
		{
			commandGuard = theLock;

			// Keep-alive stays stopped until Cleanup restarts it on success, so its traffic does
			// not mix with this exchange.
			panel.StopKeepAlive();

			try
			{
				Execute();
			}
			catch (Exception exception)
			{
				SetAsCompleted(exception);
			}
		}

		#endregion

		#region private class Callbacks

		private class Callbacks : IDisposable
		{
			#region private fields

			private readonly AsyncSend parent;
			private readonly byte[] data;

			private AsyncSendTask sendTask;

			#endregion

			#region internal constructors

			internal Callbacks(AsyncSend parent, byte[] packet)
			{
				this.parent = parent;
				// The command is formatted once here and reused for every retry.
				data = Utilities.FormatCommand(packet);
			}

			#endregion

			#region destructor

			~Callbacks()
			{
				Dispose(false);
			}

			#endregion

			#region IDisposable Member

			void IDisposable.Dispose()
			{
				Dispose(true);
				GC.SuppressFinalize(this);
			}

			#endregion

			#region internal methods

			internal void Start(int timeout, int retries)
			{
				sendTask = new AsyncSendTask(timeout, retries, WriteCallback, ResultCallback, null);
				// The task is registered with the panel before Begin, so the panel knows the
				// pending task when data arrives.
				parent.panel.SetAsyncSendTask(sendTask);
				sendTask.Begin();
			}

			#endregion

			#region private methods

			private void WriteCallback(object notUsed, Action<object> writtenCallback, object stateCallback)
			{
				// Output preparation is repeated on every write attempt, including retries.
				var encryptData = parent.panel.PrepareOutputData(data);
				parent.panel.ChannelWrite(encryptData, 0, encryptData.Length);
				writtenCallback(stateCallback);
			}

			private void ResultCallback(object notUsed, byte[] receivedData, Exception error)
			{
				// The panel releases the task here only when no data was received.
				if (receivedData == null)
					parent.panel.ReleaseAsyncSendTask(sendTask);
				// Clearing the field keeps a later Dispose of this Callbacks from freeing a task
				// the step no longer uses.
				sendTask = null; // do not call Free(sendTask) as SendPacketCompleted() can start new SendPacket()

				// The connection state is reported as up exactly when data was received.
				parent.panel.EventDispatcher.NotifyConnectionState(receivedData != null);
				parent.SendPacketCompleted(receivedData, error);
			}

			#endregion

			#region private methods

			private void Dispose(bool explicitDispose)
			{
				// The finalizer path leaves the send task alone; only an explicit Dispose frees
				// it.
				if (explicitDispose)
					SysTools.Free(ref sendTask);
			}

			#endregion
		}

		#endregion
	}
}
