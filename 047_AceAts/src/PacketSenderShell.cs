/*
 * Sends shell commands to one device, named by device type and address, through
 * InternalAdvancedPanel. Like the plain sender, BeforeSendingPackets takes the sending lock and
 * stops pings. SendPacket runs one AsyncSendTask for each packet through the nested Callbacks, and
 * AfterSendingPackets frees them and restarts pings. Packets are wrapped by FormatShellCommand
 * with the panel parameters, and each answer is unwrapped by AnalyzeShellResponsePacket for the
 * same device id before it reaches the caller.
 */
namespace Ace.Ats
{
	using System;
	using System.Diagnostics.CodeAnalysis;
	using Ace.Utilities;

	internal class PacketSenderShell : IPacketsSender, IDisposable
	{
		private readonly InternalAdvancedPanel panel;
		private readonly AtsLanDeviceType deviceType;
		private readonly int address;

		private IDisposable commandGuard;
		private Callbacks callbacks;

		internal PacketSenderShell(InternalAdvancedPanel panel, AtsLanDeviceType type, int address)
		{
			this.panel = panel;
			this.deviceType = type;
			this.address = address;
		}

		~PacketSenderShell()
		{
			this.Dispose(false);
		}

		void IPacketsSender.BeforeSendingPackets(byte[] packet, AsyncReturn completed)
		{
			Action<IDisposable> lockCompleted = delegate(IDisposable theLock)
			{
				this.commandGuard = theLock;
				this.panel.StopKeepAlive();
				completed(null);
			};

			this.panel.AcquireSendingLock(lockCompleted);
		}

		[SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes", Justification = "The exception is redirected to callback method.")]
		void IPacketsSender.SendPacket(byte[] packet, int timeout, int retries, AsyncReturn<byte[]> completed)
		{
			// A failure while building or starting the send is passed to completed instead of
			// being thrown to the caller.
			try
			{
				Utilities.Free(this.callbacks);
				this.callbacks = new Callbacks(this.panel, this.deviceType, this.address, packet, completed);
				this.callbacks.Start(timeout, retries);
			}
			catch (Exception x)
			{
				Utilities.Free(this.callbacks);
				completed(null, x);
			}
		}

		void IPacketsSender.AfterSendingPackets(byte[] packet, byte[] result, AsyncReturn completed)
		{
			Utilities.Free(ref this.callbacks);

			// Keep-alive restarts whether or not the sequence got a response, once the lock is
			// free, so that a ping due at once is not skipped as if a command still held it.
			Utilities.Free(ref this.commandGuard);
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
			private readonly int deviceId;
			private readonly AsyncReturn<byte[]> completed;

			private AsyncSendTask sendTask;

			internal Callbacks(InternalAdvancedPanel panel, AtsLanDeviceType deviceType, int deviceId, byte[] packet, AsyncReturn<byte[]> completed)
			{
				this.panel = panel;
				// The shell wrapping depends on the panel parameters, the device type and the id,
				// and it is built once for each packet.
				this.data = RpcUtilities.FormatShellCommand(panel.Parameters, deviceType, deviceId, packet);
				this.completed = completed;
				// The id is kept so that the response can be checked against the same device.
				this.deviceId = deviceId;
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

			private void WriteCallback(object state, Action<object> writtenCallback, object stateCallback)
			{
				byte[] buffer = this.panel.PrepareOutputData(this.data);
				this.panel.ChannelWrite(buffer, 0, buffer.Length);
				writtenCallback(stateCallback);
			}

			[SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes", Justification = "The exception is redirected to callback method.")]
			private void ResultCallback(object state, byte[] receivedData, Exception error)
			{
				// When data arrived, ProcessFrame has already emptied the slot, so only a result
				// with no data releases the task here.
				if (receivedData == null)
				{
					this.panel.ReleaseAsyncSendTask(this.sendTask);
				}

				this.sendTask = null;

				// Unlike the plain sender, connection state is reported only when the send ended
				// with an error; a successful answer leaves it unchanged.
				if (error != null)
				{
					this.panel.EventDispatcher.NotifyConnectionState(receivedData != null);
				}
				else if (receivedData != null)
				{
					try
					{
						// A response that fails shell analysis is reported as an error with no
						// data, and the raw response is not passed on.
						receivedData = RpcUtilities.AnalyzeShellResponsePacket(this.deviceId, receivedData);
					}
					catch (Exception x)
					{
						this.completed(null, x);
						return;
					}
				}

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
