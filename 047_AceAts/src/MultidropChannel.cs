/*
 * Keeps one shared object per communication channel for multidrop panels. It frames incoming
 * bytes, checks them and routes each frame to a registered panel by address. Panels poll one at a
 * time under the send-command lock: PollNextPanel picks a panel and records it in lastPollPanel,
 * and a one-shot Timer waits for that panel's reply. When the reply arrives, ProcessInputData
 * cancels the timer and the next panel is polled. When the timer fires first, BackgroundProcess
 * marks the panel disconnected and moves on. The lock stays in pollingLock until no panel asks for
 * a poll, and then it is disposed.
 */
namespace Ace.Ats
{
	using System;
	using System.Collections.Generic;
	using System.Diagnostics.CodeAnalysis;
	using System.Threading;

	using Ace.Utilities;

	internal class MultidropChannel: ICommunicationChannelListener
	{
		#region Constants

		private const int TxDelay = 50;					// delay in ms according to ATS Link Layer protocol for consecutive frames.

		/// <summary>
		/// Milliseconds slept before a write that comes too soon after the last frame.
		/// </summary>
		private const int TxSleep = 100;

		#endregion

		#region Fields

		private readonly ICommunicationChannel channel;	// Reference used to connect to peer

		/// <summary>
		/// Weak references to live channel objects, one per underlying channel, shared by every
		/// panel on it; guarded by locking the list itself.
		/// </summary>
		private static readonly List<WeakReference> cache = new List<WeakReference>(16);

		/// <summary>
		/// Panels keyed by address, held weakly; guarded by locking the dictionary.
		/// </summary>
		private readonly Dictionary<int, WeakReference> panels = new Dictionary<int, WeakReference>(16);

		/// <summary>
		/// The single pending one-shot timer, either a poll-reply timeout or a delayed start;
		/// CompareAndSet(null, ...) keeps at most one stored.
		/// </summary>
		private readonly Atomic<Timer> backgroundProcess = new Atomic<Timer>();

		private readonly AtsFrame inputFrame = new AtsFrame(2);

		/// <summary>
		/// Holds the send-command lock while a polling cycle is running; null means no cycle is
		/// active.
		/// </summary>
		private readonly Atomic<IDisposable> pollingLock = new Atomic<IDisposable>();

		/// <summary>
		/// The panel whose poll reply is still awaited, or null.
		/// </summary>
		private readonly Atomic<InternalMultidropPanel> lastPollPanel = new Atomic<InternalMultidropPanel>();

		private readonly BoolSemaphore sendingCommand = new BoolSemaphore();

		private readonly AtomicInt lastTxTime = new AtomicInt();	// times output on channel. Needed to provide delay between adjacent frame TX.

		#endregion

		#region Constructors

		private MultidropChannel(ICommunicationChannel channel)
		{
			this.channel = channel;

			channel.AddListener(this);
		}

		#endregion

		#region Methods

		void ICommunicationChannelListener.OnData(object sender, CommunicationChannelDataReceivedEventArgs eventArgs)
		{
			byte[] buffer = eventArgs.Buffer;
			int offset = eventArgs.Offset;
			int count = eventArgs.Count;
			for (int index = offset; index < offset + count; index++)
			{
				this.inputFrame.PutByte(buffer[index]);
				if (this.inputFrame.Completed)
				{
					// A received frame also restarts the TxDelay spacing, so the next write waits
					// after incoming traffic too.
					this.lastTxTime.Value = Environment.TickCount;

					byte[] packet = this.inputFrame.ToArray();
					// Reset before processing so the next byte starts a new frame.
					this.inputFrame.Reset();

					this.ProcessInputData(packet);
				}
			}
		}

		void ICommunicationChannelListener.OnError(object sender, System.UnhandledExceptionEventArgs eventArgs)
		{
			// Every live panel on the channel gets the channel error.
			foreach (WeakReference r in CopyPanelRefs())
			{
				InternalMultidropPanel panel = r.Target as InternalMultidropPanel;
				if (panel != null)
				{
					panel.EventDispatcher.NotifyException((Exception)eventArgs.ExceptionObject);
				}
			}
		}

		/// <summary>
		/// Returns the existing object for this channel if one is alive, otherwise creates one and
		/// reuses the first dead slot. Example: with capacity 16, more than 8 dead slots found
		/// triggers pruning. AddPanel runs under the cache lock, which RemovePanel relies on.
		/// </summary>
		internal static MultidropChannel ValueOf(ICommunicationChannel channel, InternalMultidropPanel panel)
		{
			int deadSlotsCount;
			WeakReference refToDead;
			lock (cache)
			{
				deadSlotsCount = 0;
				refToDead = null;
				foreach (WeakReference weakRefToChannel in cache)
				{
					// WeakReference does not have a way to check if it's alive without resurrecting the target
					object target = weakRefToChannel.Target;
					if (target != null)
					{
						MultidropChannel aliveChannel = (MultidropChannel)target;
						if (aliveChannel.channel != channel)
						{
							continue;
						}

						aliveChannel.AddPanel(panel);
						return aliveChannel;
					}

					if (refToDead == null)
					{
						refToDead = weakRefToChannel;
					}

					deadSlotsCount++;
				}

				MultidropChannel newChannel = new MultidropChannel(channel);
				newChannel.AddPanel(panel);
				if (refToDead == null)
				{
					cache.Add(new WeakReference(newChannel));
				}
				else
				{
					// Reference the new channel with one of the dead slots
					refToDead.Target = newChannel;
				}

				if (deadSlotsCount > cache.Capacity / 2)
				{
					cache.RemoveAll((WeakReference item) => item.Target == null);
				}

				return newChannel;
			}
		}

		internal void AcquireSendCommand(Action<IDisposable> sendCommandAcquired)
		{
			this.sendingCommand.AsyncAcquire(sendCommandAcquired);
		}

		internal IDisposable TryAcquireSendCommand()
		{
			return this.sendingCommand.TryAcquire();
		}

		internal void ChannelWrite(byte[] buffer, int offset, int count)
		{
			// The elapsed time since the last frame sent or received.
			int interval = Environment.TickCount - this.lastTxTime.Value;
			if (interval < TxDelay)
			{
				// Too soon after that frame, so the thread sleeps for the larger of the elapsed
				// time and TxSleep.
				Thread.Sleep(Math.Max(interval, TxSleep));
			}

			this.channel.Write(buffer, offset, count);
			this.lastTxTime.Value = Environment.TickCount;
		}

		internal void TryInitiatePollingProcess()
		{
			// A null lock means another command or poll holds the channel, so nothing starts.
			IDisposable theLock = this.TryAcquireSendCommand();
			if (theLock != null)
			{
				lock (theLock)
				{
					this.StartPollingProcess(theLock);
				}
			}
		}

		// Prepares the polling process in the multi-drop mode.
		internal void StartPollingProcess(IDisposable processLock)
		{
			while (!this.TryStartPollingProcess(processLock))
				;
		}

		/// <summary>
		/// Returns the smallest interval any live panel reports from CheckForPoll, or -1 if none
		/// wants a poll. Example: -1, 30 and 10 give 10.
		/// </summary>
		internal int PreparePollingProcess()
		{
			int minInterval = -1;
			foreach (WeakReference weakPanelRef in CopyPanelRefs())
			{
				object target = weakPanelRef.Target;
				if (target != null)
				{
					InternalMultidropPanel panel = (InternalMultidropPanel)target;
					int interval = panel.CheckForPoll();
					if (interval != -1)
					{
						if (minInterval == -1)
						{
							minInterval = interval;
						}
						else
						{
							minInterval = Math.Min(interval, minInterval);
						}
					}
				}
			}

			return minInterval;
		}

		internal void RemovePanel(InternalMultidropPanel panel)
		{
			bool mustRemove;
			lock (this.panels)
			{
				this.panels.Remove(panel.GetAddress());
				mustRemove = this.panels.Count == 0;
			}

			// Rechecked under both locks: ValueOf can add a panel between the two lock scopes, and
			// the channel must not be detached then.
			if (mustRemove)
			{
				lock (cache)
				{
					lock (this.panels)
					{
						if (this.panels.Count == 0)
						{
							cache.RemoveAll((WeakReference item) => item.Target == this);
							this.channel.RemoveListener(this);
						}
					}
				}
			}
		}

		private static void BackgroundProcess(object state)
		{
			// The timer holds only a weak reference, so a pending timer does not keep the channel
			// alive.
			MultidropChannel channel = (MultidropChannel)((WeakReference)state).Target;
			if (channel != null)
			{
				channel.BackgroundProcess();
			}
		}

		private void BackgroundProcess()
		{
			// This timer has fired, so its slot is freed for the next one.
			this.backgroundProcess.Value = null;

			IDisposable theLock = this.pollingLock.Value;
			if (theLock != null)
			{
				bool done = false;
				// A held pollingLock means the awaited reply did not arrive in time.
				lock (theLock)
				{
					done = this.PollingProcessTimeout();
				}

				if (done)
				{
					theLock.Dispose();

					// The polling cycle ended, so the lock is released and an immediate run goes
					// through the else branch below to check for new polls.
					Timer timer = new Timer(BackgroundProcess, new WeakReference(this), 0, Timeout.Infinite);
					this.backgroundProcess.CompareAndSet(null, timer);
				}
			}
			else
			{
				theLock = this.TryAcquireSendCommand();
				if (theLock != null)
				{
					lock (theLock)
					{
						this.StartPollingProcess(theLock);
					}
				}
			}
		}

		private bool PollingProcessTimeout()
		{
			InternalMultidropPanel panel = this.lastPollPanel.GetAndSet(null);
			int address = panel.GetAddress();
			WeakReference panelRef = null;
			// The timeout is reported only if this panel is still the one registered at its
			// address.
			if (this.panels.TryGetValue(address, out panelRef) && panelRef.Target == panel)
			{
				panel.EventDispatcher.NotifyConnectionState(false);
			}

			int nextPollingPeriod = this.PollNextPanel();
			if (nextPollingPeriod == -1)
			{
				// Returns true so the caller disposes the lock; the timer is not rearmed.
				this.pollingLock.GetAndSet(null);
				return true;
			}
			else
			{
				Timer timer = new Timer(BackgroundProcess, new WeakReference(this), nextPollingPeriod, Timeout.Infinite);
				this.backgroundProcess.CompareAndSet(null, timer);
			}

			return false;
		}

		/// <summary>
		/// Runs after the polled panel replied; the lock is released only when no other panel asks
		/// for a poll.
		/// </summary>
		private void NextPollingProcess()
		{
			int nextPollingPeriod = this.PollNextPanel();
			if (nextPollingPeriod == -1)
			{
				// No polling intervals, all polls are done.
				IDisposable theLock = this.pollingLock.GetAndSet(null);
				theLock.Dispose();
			}
		}

		/// <summary>
		/// Returns true once the lock is handed on or disposed. A positive interval defers the
		/// cycle to a timer and frees the lock; zero starts polling now. Returns false when no
		/// panel actually takes the poll, and StartPollingProcess then repeats the preparation.
		/// </summary>
		private bool TryStartPollingProcess(IDisposable processLock)
		{
			int nextPollingPeriod = this.PreparePollingProcess();
			if (nextPollingPeriod == -1)
			{
				// No polling intervals, no need in polling process.
				processLock.Dispose();
				return true;
			}

			if (nextPollingPeriod > 0)
			{
				// there is a interval where some of panels are more urgent to poll.
				Timer timer = new Timer(BackgroundProcess, new WeakReference(this), nextPollingPeriod, Timeout.Infinite);
				this.backgroundProcess.CompareAndSet(null, timer);
				processLock.Dispose();
				return true;
			}

			// we must initiate the polling process using the given lock
			try
			{
				this.pollingLock.CompareAndSet(null, processLock);

				nextPollingPeriod = this.PollNextPanel();
				if (nextPollingPeriod != -1)
				{
					// new polling period detected, starting background
					// process to collect responses and looking forward
					// to next polling process.
					Timer timer = new Timer(BackgroundProcess, new WeakReference(this), nextPollingPeriod, Timeout.Infinite);
					this.backgroundProcess.CompareAndSet(null, timer);
					return true;
				}

				// No polling interval detected.
				this.pollingLock.Value = null;
				processLock = null;
				return false;
			}
			finally
			{
				// The lock is disposed here unless it is now stored as pollingLock.
				if (this.pollingLock.Value != processLock)
				{
					processLock.Dispose();
				}
			}
		}

		/// <summary>
		/// Polls the first live panel whose PollRequest returns an interval, records it as the
		/// awaited panel, and returns that interval as the reply timeout; -1 if none.
		/// </summary>
		private int PollNextPanel()
		{
			foreach (WeakReference weakPanelRef in CopyPanelRefs())
			{
				object target = weakPanelRef.Target;
				if (target != null)
				{
					InternalMultidropPanel panel = (InternalMultidropPanel)target;
					int interval = panel.PollRequest();
					if (interval != -1)
					{
						this.lastPollPanel.CompareAndSet(null, panel);
						return interval;
					}
				}
			}

			return -1;
		}

		private void ProcessInputData(byte[] data)
		{
			// Frames need at least two header bytes and two CRC bytes.
			if (data.Length < 4)
			{
				return;
			}

			// Unspecified answer format, just ignore
			const int SenderIndicatorBit = 32;
			if ((data[0] & SenderIndicatorBit) != 0)
			{
				return;
			}

			// CRC checking
			int valueOfCrc = CrcCalc.Calculate(AtsUtilities.CrcPolynomian, data, 0, data.Length - 2);
			// The CRC is stored low byte first: bytes 0x34 then 0x12 give 0x1234.
			int actualCrc = data[data.Length - 1] * 256 + data[data.Length - 2];
			if (valueOfCrc != actualCrc)
			{
				return;
			}

			// Bits 6–7 of byte 0 are the low bits and byte 1 the high bits. Example: 0x80 and 3
			// give 2 + 12 = 14.
			int address = (data[0] >> 6) + (data[1] << 2);
			byte[] body;
			const int PollErrorData = 15;
			// A nonzero low nibble makes the body that single code; otherwise the body is the
			// bytes between the header and the CRC.
			if ((data[0] & PollErrorData) != 0)
			{
				body = new byte[]{ (byte)(data[0] & PollErrorData) };
			}
			else
			{
				// Data packet
				body = new byte[data.Length - 4];
				Buffer.BlockCopy(data, 2, body, 0, body.Length);
			}

			// Recognizing the target panel
			InternalMultidropPanel panel = this.GetPanel(address);
			if (panel != null)
			{
				// Taking the awaited panel clears it, so a matching reply is handled only once.
				InternalMultidropPanel panelToPoll = this.lastPollPanel.GetAndSet(null);
				if (panelToPoll == null)
				{
					// May be next frame of stream
					panel.ProcessFrame(body);
					return;
				}

				if (panelToPoll == panel)
				{
					// fast-path - stop watching
					// and send the next poll
					Timer timer = this.backgroundProcess.GetAndSet(null);
					if (timer != null)
					{
						timer.Dispose();
					}

					this.NextPollingProcess();

					// An event frame that the panel accepts is acknowledged after the next poll
					// has gone out.
					if (InternalClassicPanel.IsEventFrame(body) && panel.ProcessEvent(body))
					{
						panel.AckEvent();
					}
				}
				else
				{
					// The outstanding poll is kept; this frame is passed on as unsolicited data.
					this.lastPollPanel.CompareAndSet(null, panelToPoll);
					panel.ProcessFrame(body);
				}
			}
		}

		/// <summary>
		/// A copy of the panel list, taken under its lock, to enumerate while panels are added or
		/// removed on other threads.
		/// </summary>
		private List<WeakReference> CopyPanelRefs()
		{
			lock (this.panels)
			{
				return new List<WeakReference>(this.panels.Values);
			}
		}

		private InternalMultidropPanel GetPanel(int address)
		{
			WeakReference panelRef;
			lock (this.panels)
			{
				if (this.panels.TryGetValue(address, out panelRef))
				{
					return (InternalMultidropPanel)((WeakReference)panelRef).Target;
				}
			}

			return null;
		}
		
		private void AddPanel(InternalMultidropPanel panel)
		{
			WeakReference panelRef;
			lock (this.panels)
			{
				if (!this.panels.TryGetValue(panel.GetAddress(), out panelRef))
				{
					this.panels.Add(panel.GetAddress(), new WeakReference(panel));
				}
				else
				{
					object target = panelRef.Target;
					if (target == null)
					{
						panelRef.Target = panel;
					}
					else
					{
						// Only a live panel blocks the address; a dead reference is reused above.
						throw new ArgumentException(Resources.DuplicatePanelAddress, "panel");
					}
				}
			}
		}

		#endregion
	}
}
