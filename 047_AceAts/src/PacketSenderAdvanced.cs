/*
 * Sends plain command packets through InternalAdvancedPanel, with one AsyncSendTask for each
 * packet. Each packet is wrapped by RpcUtilities.FormatCommand. The panel's single send slot
 * routes the answer back to the nested Callbacks object that sent it.
 */
namespace Ace.Ats
{
	using System;
	using Ace.Utilities;

	/// <summary>
	/// Runs one command sequence. Before takes the sending lock and stops pings, SendPacket sends
	/// each packet, and After releases the lock and restarts pings.
	/// </summary>
	internal class PacketSenderAdvanced : IPacketsSender, IDisposable
	{
		private readonly InternalAdvancedPanel panel;

		private IDisposable commandGuard;
		private Callbacks callbacks;

		internal PacketSenderAdvanced(InternalAdvancedPanel panel)
		{
			this.panel = panel;
		}

		~PacketSenderAdvanced()
		{
			this.Dispose(false);
		}

		void IPacketsSender.BeforeSendingPackets(byte[] packet, AsyncReturn completed)
		{
			Action<IDisposable> lockCompleted = delegate(IDisposable theLock)
			{
				// The guard is kept until AfterSendingPackets. Stopping the timer only after the
				// lock is held means no ping can be in progress when the first packet goes out.
				this.commandGuard = theLock;
				this.panel.StopKeepAlive();
				completed(null);
			};

			this.panel.AcquireSendingLock(lockCompleted);
		}

		void IPacketsSender.SendPacket(byte[] packet, int timeout, int retries, AsyncReturn<byte[]> completed)
		{
			// Frees the previous packet's callbacks, so each sender keeps at most one Callbacks
			// object.
			Utilities.Free(ref this.callbacks);
			this.callbacks = new Callbacks(this.panel, packet, completed);
			this.callbacks.Start(timeout, retries);
		}

		void IPacketsSender.AfterSendingPackets(byte[] packet, byte[] result, AsyncReturn completed)
		{
			Utilities.Free(ref this.callbacks);
			Utilities.Free(ref this.commandGuard);

			// Keep-alive restarts whether or not the sequence got a response, once the lock is
			// free, so that a ping due at once is not skipped as if a command still held it.
			this.panel.StartKeepAlive();
			completed(null);
		}

		void IDisposable.Dispose()
		{
			this.Dispose(true);
			GC.SuppressFinalize(this);
		}

		private void Dispose(bool explicitDispose)
		{
			if (explicitDispose)
			{
				Utilities.Free(ref this.callbacks);
				Utilities.Free(ref this.commandGuard);
			}
		}

		private class Callbacks : IDisposable
		{
			private readonly InternalAdvancedPanel panel;
			private readonly byte[] data;
			private readonly AsyncReturn<byte[]> completed;

			private AsyncSendTask sendTask;

			internal Callbacks(InternalAdvancedPanel panel, byte[] packet, AsyncReturn<byte[]> completed)
			{
				this.panel = panel;
				// The command is formatted once. Each write call encrypts and frames it again
				// through PrepareOutputData.
				this.data = RpcUtilities.FormatCommand(packet);
				this.completed = completed;
			}

			~Callbacks()
			{
				this.Dispose(false);
			}

			void IDisposable.Dispose()
			{
				this.Dispose(true);
				GC.SuppressFinalize(this);
			}

			internal void Start(int timeout, int retries)
			{
				this.sendTask = new AsyncSendTask(timeout, retries, this.WriteCallback, this.ResultCallback, null);

				this.panel.SetAsyncSendTask(this.sendTask);

				this.sendTask.Begin();
			}

			private void WriteCallback(object notUsed, Action<object> writtenCallback, object stateCallback)
			{
				byte[] buffer = this.panel.PrepareOutputData(this.data);
				this.panel.ChannelWrite(buffer, 0, buffer.Length);
				writtenCallback(stateCallback);
			}

			private void ResultCallback(object notUsed, byte[] receivedData, Exception error)
			{
				// When data arrived, ProcessFrame has already emptied the slot, so the release
				// runs only when no data came back.
				if (receivedData == null)
				{
					this.panel.ReleaseAsyncSendTask(this.sendTask);
				}

				this.sendTask = null;

				// Connection state is reported on every result: up when data arrived, down
				// otherwise.
				this.panel.EventDispatcher.NotifyConnectionState(receivedData != null);
				this.completed(receivedData, error);
			}

			private void Dispose(bool explicitDispose)
			{
				if (explicitDispose)
				{
					Utilities.Free(ref this.sendTask);
				}
			}
		}
	}
}
