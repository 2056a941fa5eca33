/*
 * Keeps one framed, optionally AES-encrypted link to a control panel over a communication channel.
 * Incoming bytes go from OnData through ChannelRead, which collects SLIP frames. ProcessInputData
 * then decrypts each frame and picks a handler by its first byte: answers and faults finish the
 * pending AsyncSendTask, calls are acknowledged, and async data is only reported. Outgoing data
 * passes through PrepareOutputData and then ChannelWrite, which records the send time. A one-shot
 * keep-alive timer sends a ping only when no command holds the sending lock, so senders stop it
 * before a sequence and start it again afterwards. Open must come before any write, and only one
 * send task can be pending at a time.
 */
namespace Ace.Ats
{
	using System;
	using System.Diagnostics.CodeAnalysis;
	using System.IO;
	using System.Threading;
	using Ace.Utilities;

	internal sealed class InternalAdvancedPanel : ICommunicationChannelListener, IDisposable
	{
		private readonly AdvancedPanelParameters parameters;
		private readonly EventDispatcher eventDispatcher;
		/// <summary>
		/// Open sets this from null with compare-and-set, so a second Open fails; Close swaps it
		/// back to null.
		/// </summary>
		private readonly Atomic<ICommunicationChannel> channel = new Atomic<ICommunicationChannel>();
		private readonly Atomic<IBlockCipher> cipher = new Atomic<IBlockCipher>();
		private readonly SlipFrame slip = new SlipFrame();
		/// <summary>
		/// Holds the single armed keep-alive timer. Each swap frees the previous timer, and a timer
		/// that fires goes on only if it is still the stored one.
		/// </summary>
		private readonly Atomic<Timer> keepAliveTimer = new Atomic<Timer>();
		/// <summary>
		/// Held by a command sequence or a ping. The settings setter and the timer only try to
		/// acquire it, so they never wait behind a command.
		/// </summary>
		private readonly BoolSemaphore sendingCommand = new BoolSemaphore();
		/// <summary>
		/// The one send waiting for an answer. Incoming answers, channel errors and Close each take
		/// it out atomically, so only one of them finishes it.
		/// </summary>
		private readonly Atomic<AsyncSendTask> asyncSendTask = new Atomic<AsyncSendTask>();
		private readonly Atomic<IMessageFactory> messageFactory = new Atomic<IMessageFactory>();
		/// <summary>
		/// Ping settings are packed into one compressed long, so a reader always gets a consistent
		/// snapshot.
		/// </summary>
		private readonly AtomicLong pingSettings = new AtomicLong();

		/// <summary>
		/// Tick count of the last send. Zero means nothing has been sent yet, which is why
		/// GetNonZeroTickCount maps a real zero tick to 1.
		/// </summary>
		private int lastTxTime;
		private bool channelOwner;
		private byte[] serialNumber;
		private IDisposable sendingGuard;
		private AsyncSendTask keepAliveSendTask;

		internal InternalAdvancedPanel(AdvancedPanelParameters parameters, EventDispatcher eventDispatcher)
		{
			this.parameters = parameters;
			this.eventDispatcher = eventDispatcher;
		}

		~InternalAdvancedPanel()
		{
			this.Dispose(false);
		}

		internal AdvancedPanelParameters Parameters
		{
			get { return this.parameters; }
		}

		internal PingSettings PingSettings
		{
			get
			{
				return new PingSettings(this.pingSettings.Value);
			}

			set
			{
				PingSettings oldSettings;
				// Serializes setters, so a period change and its timer restart cannot interleave
				// with another change.
				lock (this.pingSettings)
				{
					oldSettings = new PingSettings(this.pingSettings.GetAndSet(value.GetCompressedValue()));
					// The timer is restarted here only when the period changed and no command or
					// ping holds the lock. Otherwise the running sequence restarts keep-alive when
					// it ends, and it then picks up the new settings.
					if (oldSettings.Period != value.Period)
					{
						using (IDisposable theLock = this.sendingCommand.TryAcquire())
						{
							if (theLock != null)
							{
								this.StopKeepAlive();
								this.StartKeepAlive();
							}
						}
					}
				}
			}
		}

		internal IMessageFactory EventMessageFactory
		{
			get { return this.messageFactory.Value; }
			set { this.messageFactory.Value = value; }
		}

		internal ICommunicationChannel Channel
		{
			get { return this.channel.Value; }
		}

		internal EventDispatcher EventDispatcher
		{
			get { return this.eventDispatcher; }
		}

		internal void SetSerialNumber(byte[] value)
		{
			this.serialNumber = value;
		}

		void ICommunicationChannelListener.OnData(object sender, CommunicationChannelDataReceivedEventArgs eventArgs)
		{
			this.ChannelRead(eventArgs.Buffer, eventArgs.Offset, eventArgs.Count);
		}

		void ICommunicationChannelListener.OnError(object sender, UnhandledExceptionEventArgs eventArgs)
		{
			// A channel error goes to the pending send if there is one, so its caller sees the
			// failure; otherwise it goes to the dispatcher.
			AsyncSendTask sendTask = this.asyncSendTask.GetAndSet(null);
			if (sendTask != null)
			{
				sendTask.Finish(eventArgs.ExceptionObject as Exception);
			}
			else
			{
				this.EventDispatcher.NotifyException(eventArgs.ExceptionObject as Exception);
			}
		}

		void IDisposable.Dispose()
		{
			this.Dispose(true);
			GC.SuppressFinalize(this);
		}

		internal void Open(ICommunicationChannel channel, bool owe)
		{
			bool opened = false;
			try
			{
				// If either check fails, the finally block removes the listener again, so a failed
				// Open leaves the channel without this listener.
				if (!channel.AddListener(this))
				{
					throw new ArgumentException(Resources.TheCommunicationChannelIsAlreadyInUse);
				}

				if (!this.channel.CompareAndSet(null, channel))
				{
					throw new InvalidOperationException(Resources.TheControlPanelIsAlreadyOpen);
				}

				// When owe is true, Close disposes the channel.
				this.channelOwner = owe;
				opened = true;
			}
			finally
			{
				if (!opened)
				{
					channel.RemoveListener(this);
				}
			}
		}

		internal void Close()
		{
			// Close can run more than once. Only the call that detaches a non-null channel removes
			// the listener and disposes an owned channel.
			bool owe = this.channelOwner;

			ICommunicationChannel detachedChannel = null;
			try
			{
				detachedChannel = this.channel.GetAndSet(null);
			}
			finally
			{
				if (detachedChannel != null)
				{
					detachedChannel.RemoveListener(this);
				}
			}

			if (owe)
			{
				IDisposable disposable = detachedChannel as IDisposable;
				if (disposable != null)
				{
					disposable.Dispose();
				}
			}

			// A pending send is finished with OperationCanceledException on a thread-pool thread
			// rather than inside Close.
			AsyncSendTask pendingTask = this.asyncSendTask.GetAndSet(null);
			if (pendingTask != null)
			{
				ThreadPool.QueueUserWorkItem(state => ((AsyncSendTask)state).Finish(new OperationCanceledException(Resources.NotConnectedException)), pendingTask);
			}
		}

		internal void SetAsyncSendTask(AsyncSendTask sendTask)
		{
			// Throws while another send is still pending, so callers must release or finish the
			// previous one first.
			if (!this.asyncSendTask.CompareAndSet(null, sendTask))
			{
				throw new InternalErrorException(InternalErrorCode.Unexpected);
			}
		}

		internal void ReleaseAsyncSendTask(AsyncSendTask sendTask)
		{
			// Clears the slot only if it still holds this task, and throws if an answer, an error
			// or Close already took it.
			if (!this.asyncSendTask.SetWhen(sendTask, null))
			{
				throw new InternalErrorException(InternalErrorCode.UnexpectedAsyncSendTask);
			}
		}

		internal void ChannelWrite(byte[] buffer, int offset, int count)
		{
			try
			{
				// The time is recorded before the write, so StartKeepAlive measures idle time from
				// the latest send attempt even if the write fails.
				this.lastTxTime = GetNonZeroTickCount();
				this.Channel.Write(buffer, offset, count);
			}
			catch (ObjectDisposedException x)
			{
				// A write on a disposed channel surfaces to callers as IOException.
				throw new IOException(Resources.SendOverClosedChannel, x);
			}
		}

		internal void SetEncryptionKey(byte[] key)
		{
			if (key != null)
			{
				// Only the AES key sizes of 16, 24 and 32 bytes are accepted; a null key turns
				// encryption off.
				switch (key.Length)
				{
					case 16:
					case 24:
					case 32:
						break;

					default:
						throw new ArgumentException(Resources.TheValueIsNotSupported);
				}

				this.cipher.Value = new AesCipher(key);
			}
			else
			{
				this.cipher.Value = null;
			}
		}

		internal bool IsEncrypted()
		{
			return this.cipher.Value != null;
		}

		internal void AcquireSendingLock(Action<IDisposable> completed)
		{
			this.sendingCommand.AsyncAcquire(completed);
		}

		internal byte[] PrepareOutputData(byte[] data)
		{
			// Encryption comes before SLIP framing here, and ProcessInputData undoes the two steps
			// in reverse order.
			data = RpcCryptUtilities.EncryptFrame(this.cipher.Value, this.serialNumber, data);
			return SlipFrame.Format(data, true);
		}

		internal void StopKeepAlive()
		{
			Utilities.Free(this.keepAliveTimer.GetAndSet(null));
		}

		internal void StartKeepAlive()
		{
			PingSettings settings = this.PingSettings;
			if (settings.IsDisabled)
			{
				return;
			}

			// The ping is due one period after the last send. For example, with a 30000 ms period
			// and a send 10000 ms ago, dueTime is 20000. If nothing was sent yet, or the period
			// has already passed, the ping fires at once.
			int period = settings.PeriodMilliseconds;
			int txTime = this.lastTxTime;
			int dueTime = 0;
			if (txTime != 0)
			{
				int now = GetNonZeroTickCount();
				int delta = now - txTime;
				dueTime = Math.Max(0, period - delta);
			}

			// The timer is created unarmed and stored before Change arms it. The timer passes
			// itself as state, so KeepAliveTrigger can check it against the stored one.
			Timer newTimer = new Timer(this.KeepAliveTrigger);
			Utilities.Free(this.keepAliveTimer.GetAndSet(newTimer));
			newTimer.Change(dueTime, Timeout.Infinite);
		}

		/// <summary>
		/// Incoming async data counts as activity. The ping moves back a full period and lastTxTime
		/// is reset, so a later StartKeepAlive measures from now.
		/// </summary>
		private void PostponeKeepAlive()
		{
			PingSettings settings = this.PingSettings;
			if (settings.IsDisabled)
			{
				return;
			}

			int period = settings.PeriodMilliseconds;
			Timer newTimer = new Timer(this.KeepAliveTrigger);
			Utilities.Free(this.keepAliveTimer.GetAndSet(newTimer));
			this.lastTxTime = GetNonZeroTickCount();
			newTimer.Change(period, Timeout.Infinite);
		}

		private void ChannelRead(byte[] buffer, int offset, int count)
		{
			// Bytes feed the SLIP decoder one at a time. A chunk may hold several frames or only
			// part of one, and the decoder's state carries over between calls.
			for (int i = offset; i < offset + count; i++)
			{
				this.slip.PutByte(buffer[i]);
				if (this.slip.Completed)
				{
					byte[] frame = this.slip.ToArray();
					this.slip.Reset();
					this.ProcessInputData(frame);
				}
			}
		}

		private static int GetNonZeroTickCount()
		{
			int now = Environment.TickCount;
			if (now == 0)
			{
				now = 1;
			}

			return now;
		}

		private void ProcessInputData(byte[] data)
		{
			// A frame that decrypts to null is dropped without any notice.
			data = RpcCryptUtilities.DecryptFrame(this.cipher.Value, this.serialNumber, data);
			if (data == null)
			{
				return;
			}

			// A frame type that is not recognized is reported to the dispatcher, and reading goes
			// on with the next frame.
			byte[] rpc = RpcUtilities.ExtractFrame(data);
			if (rpc != null)
			{
				switch (rpc[0])
				{
					case RpcUtilities.FirstByteInAnswer:
					case RpcUtilities.FirstByteInFault:
						this.ProcessFrame(rpc);
						break;

					case RpcUtilities.FirstByteInCall:
						this.ProcessEvent(rpc);
						break;

					case RpcUtilities.FirstByteInAsyncData:
						this.ProcessAsyncEvent(rpc);
						break;

					default:
						this.EventDispatcher.NotifyException(new NotSupportedException(Resources.UnrecognizedFrame));
						break;
				}
			}
		}

		private void ProcessFrame(byte[] frame)
		{
			// An answer that arrives when no send is pending is dropped.
			AsyncSendTask sendTask = this.asyncSendTask.GetAndSet(null);
			if (sendTask != null)
			{
				sendTask.Finish(frame);
			}
		}

		private void ProcessEvent(byte[] frame)
		{
			// A panel call gets a positive acknowledgement only when the dispatcher accepted the
			// event. A failed acknowledgement write goes to the dispatcher and does not stop the
			// read loop.
			byte[] result = this.NotifyEvent(frame) ? RpcUtilities.AckPositiveResponse : RpcUtilities.AckNegativeResponse;
			byte[] ackFrame = this.PrepareOutputData(result);
			try
			{
				this.ChannelWrite(ackFrame, 0, ackFrame.Length);
			}
			catch (Exception x)
			{
				this.EventDispatcher.NotifyException(x);
			}
		}

		private void ProcessAsyncEvent(byte[] frame)
		{
			this.PostponeKeepAlive();
			this.NotifyEvent(frame);
		}

		private bool NotifyEvent(byte[] frame)
		{
			IMessageFactory factory = this.EventMessageFactory;
			if (factory != null)
			{
				// With no factory, or no message parsed from the frame, the event counts as not
				// handled.
				IMessage message = RpcUtilities.AnalyseResult(factory, frame, false);
				if (message != null)
				{
					return this.EventDispatcher.NotifyEvent(message);
				}
			}

			return false;
		}

		[SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes", Justification = "The exception is passed to user handler.")]
		private void KeepAliveTrigger(object state)
		{
			// A timer that was replaced or stopped before it fired finds a different value and
			// exits. On success the slot is cleared, so this timer acts only once.
			if (!this.keepAliveTimer.CompareAndSet((Timer)state, null))
			{
				return;
			}

			if (this.Channel == null)
			{
				return;
			}

			try
			{
				// When a command holds the lock, no ping is sent and no timer is armed; the
				// command's AfterSendingPackets restarts keep-alive.
				this.sendingGuard = this.sendingCommand.TryAcquire();
				if (this.sendingGuard != null)
				{
					PingSettings settings = this.PingSettings;
					this.keepAliveSendTask = new AsyncSendTask(
						settings.TimeoutMilliseconds,
						settings.Retries,
						this.KeepAliveWriteCallback,
						this.KeepAliveResultCallback,
						null);

					this.SetAsyncSendTask(this.keepAliveSendTask);

					this.keepAliveSendTask.Begin();
				}
			}
			catch (Exception x)
			{
				// On failure the guard is released and a new timer is armed, so pinging goes on,
				// and the error goes to the dispatcher.
				Utilities.Free(ref this.sendingGuard);
				this.StartKeepAlive();
				this.EventDispatcher.NotifyException(x);
			}
		}

		private void KeepAliveWriteCallback(object notUsed, Action<object> writtenCallback, object stateCallback)
		{
			byte[] buffer = this.PrepareOutputData(RpcUtilities.PingRequest);
			this.ChannelWrite(buffer, 0, buffer.Length);
			writtenCallback(stateCallback);
		}

		private void KeepAliveResultCallback(object notUsed, byte[] receivedData, Exception error)
		{
			this.ReleaseAsyncSendTask(this.keepAliveSendTask);
			this.keepAliveSendTask = null;

			if (error != null)
			{
				this.EventDispatcher.NotifyException(error);
			}

			// The connection is reported as up only when the ping received data.
			this.EventDispatcher.NotifyConnectionState(receivedData != null);

			// The guard is released before StartKeepAlive so that the next ping can acquire it.
			Utilities.Free(ref this.sendingGuard);

			this.StartKeepAlive();
		}

		private void Dispose(bool explicitDispose)
		{
			// Only explicit disposal stops the timer and closes the channel; the finalizer does
			// not touch managed objects.
			if (explicitDispose)
			{
				this.StopKeepAlive();
				this.Close();
				Utilities.Free(ref this.sendingGuard);
			}
		}
	}
}
