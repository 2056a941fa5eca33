/*
 * Holds the state shared by every panel variant: the attached channel, at most one pending
 * AsyncSendTask, the event message factory, the compressed ping settings and the last transmit
 * time. Received bytes arrive through OnData and go to the subclass's ChannelRead. A decoded reply
 * reaches ProcessFrame, which finishes the pending task, while OnError and Close finish it with an
 * exception instead. Each of these takes the task with GetAndSet(null), so only one of them can
 * finish a task held in that slot. SendKeepAlive builds a ping through the subclass's packet hooks
 * and registers it as the pending task, and writes made through ChannelWrite record the transmit
 * time that keep-alive scheduling reads.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Threading;
using Ace.Utilities;
using ArrayType = System.Byte[];

namespace Ace.Ats
{
    internal abstract class InternalClassicPanel
        : ICommunicationChannelListener
    {
        /// <summary>
        /// Non-null only between a successful Open and Close; the compare-and-set in Open rejects a
        /// second open.
        /// </summary>
        private readonly Atomic<ICommunicationChannel> channel =
            new Atomic<ICommunicationChannel>();
        /// <summary>
        /// The send whose reply is awaited; ProcessFrame, OnError, Close and the keep-alive
        /// completion each clear it.
        /// </summary>
        private readonly Atomic<Ace.Utilities.AsyncSendTask> asyncSendTask =
            new Atomic<Ace.Utilities.AsyncSendTask>();
        private readonly Atomic<IMessageFactory> messageFactory =
            new Atomic<IMessageFactory>();
        /// <summary>
        /// PingSettings is stored in the long form produced by GetCompressedValue, so the whole
        /// setting is swapped in one atomic step.
        /// </summary>
        private readonly AtomicLong pingSettings = new AtomicLong();
        private Ace.Utilities.EventDispatcher eventDispatcher;
        /// <summary>
        /// TickCount of the last successful write through ChannelWrite; null until the first write.
        /// </summary>
        private Int32? lastTxTime;
        /// <summary>
        /// Set by Open; when true, Close disposes the channel.
        /// </summary>
        private Boolean channelOwner;

        internal InternalClassicPanel(Int32 protocolType)
        {
            ProtocolType = protocolType;
        }

        internal abstract ClassicPollingMode PollingMode { get; set; }

        internal PingSettings PingSettings
        {
            get
            {
                // Decodes a snapshot without taking the lock; the setter's lock only orders
                // concurrent setters and their period-change callbacks.
                return new PingSettings(pingSettings.Value);
            }
            set
            {
                PingSettings settings;
                lock (pingSettings)
                {
                    settings = new PingSettings(
                        pingSettings.GetAndSet(value.GetCompressedValue()));
                    // GetAndSet returns the previous setting, so KeepAlivePeriodChanged runs only
                    // when the period really differs; changing just the timeout or the retries
                    // restarts nothing.
                    if (settings.PeriodMilliseconds != value.PeriodMilliseconds)
                    {
                        KeepAlivePeriodChanged();
                    }
                }
            }
        }

        internal IMessageFactory EventMessageFactory
        {
            get
            {
                return messageFactory.Value;
            }
            set
            {
                // Rejects a factory whose driver reports a protocol type other than the one this
                // panel was built with.
                if (!AcceptEventMessageFactory(value))
                {
                    throw new ArgumentException(
                        Resources.TheValueIsNotSupported, "value");
                }
                messageFactory.Value = value;
            }
        }

        internal ICommunicationChannel Channel
        {
            get
            {
                return channel.Value;
            }
        }

        internal Ace.Utilities.EventDispatcher EventDispatcher
        {
            get
            {
                // Until SetupEventDispatcher is called, notifications go to EventDispatcher.Fake,
                // so callers need no null check.
                return eventDispatcher ?? Ace.Utilities.EventDispatcher.Fake;
            }
        }

        internal Int32 ProtocolType { get; private set; }

        void ICommunicationChannelListener.OnData(
            Object sender,
            CommunicationChannelDataReceivedEventArgs eventArgs)
        {
            // Forwards the received slice unchanged; framing, decryption and reply matching are
            // done by the subclass.
            ChannelRead(eventArgs.Buffer, eventArgs.Offset, eventArgs.Count);
        }

        void ICommunicationChannelListener.OnError(
            Object sender, UnhandledExceptionEventArgs eventArgs)
        {
            // A channel error while a send awaits its reply fails that send; with no pending send,
            // it is reported as a general exception instead.
            Ace.Utilities.AsyncSendTask task = asyncSendTask.GetAndSet(null);
            if (task != null)
            {
                task.Finish(eventArgs.ExceptionObject as Exception);
            }
            else
            {
                EventDispatcher.NotifyException(
                    eventArgs.ExceptionObject as Exception);
            }
        }

        internal static Boolean IsOpenConnectionMessage(ArrayType packet)
        {
            // Matches only an 8-byte packet beginning 1, 6, 1; the subclasses send the initial
            // sync before such a packet and poll early after it.
            return packet.Length == 8 && packet[0] == 1 &&
                packet[1] == 6 && packet[2] == 1;
        }

        internal static Boolean IsEventFrame(ArrayType frame)
        {
            // Because of the length check, a one-byte frame, such as the low-nibble frames the
            // subclasses build, is never an event frame.
            return frame.Length > 1 && frame[0] == 0xF;
        }

        internal void SetupEventDispatcher(Ace.Utilities.EventDispatcher eventDispatcher)
        {
            this.eventDispatcher = eventDispatcher;
        }

        internal virtual void Open(ICommunicationChannel channel, Boolean owe)
        {
            Boolean success = false;
            try
            {
                // Registration comes first; if storing the channel then fails because the panel is
                // already open, the finally block removes the listener again.
                if (!channel.AddListener(this))
                {
                    throw new ArgumentException(
                        Resources.TheCommunicationChannelIsAlreadyInUse);
                }
                if (!this.channel.CompareAndSet(null, channel))
                {
                    throw new InvalidOperationException(
                        Resources.TheControlPanelIsAlreadyOpen);
                }
                channelOwner = owe;
                success = true;
            }
            finally
            {
                // Cleanup if something horrible happened.
                if (!success)
                {
                    channel.RemoveListener(this);
                }
            }
        }

        internal virtual void Close()
        {
            // Clearing the field first means a second Close finds null and skips listener removal.
            Boolean owner = channelOwner;
            ICommunicationChannel channel = null;
            try
            {
                channel = this.channel.GetAndSet(null);
            }
            finally
            {
                if (channel != null)
                {
                    channel.RemoveListener(this);
                }
            }
            if (owner)
            {
                IDisposable disposable = channel as IDisposable;
                if (disposable != null)
                {
                    disposable.Dispose();
                }
            }

            // Any send still waiting is failed with OperationCanceledException on a thread-pool
            // thread, so its completion does not run on the thread calling Close.
            Ace.Utilities.AsyncSendTask task = asyncSendTask.GetAndSet(null);
            if (task != null)
            {
                WaitCallback cancelAsyncSendTask = delegate(Object state)
                {
                    ((Ace.Utilities.AsyncSendTask)state).Finish(
                        new OperationCanceledException(Resources.NotConnectedException));
                };
                ThreadPool.QueueUserWorkItem(cancelAsyncSendTask, task);
            }
        }

        internal void ProcessFrame(ArrayType frame)
        {
            // Only the first frame after a send is delivered; later frames find the slot empty and
            // are dropped here.
            Ace.Utilities.AsyncSendTask task = asyncSendTask.GetAndSet(null);
            if (task != null)
            {
                task.Finish(frame);
            }
        }

        internal void SetAsyncSendTask(Ace.Utilities.AsyncSendTask sendTask)
        {
            // Installs the task only when none is pending; a task already pending is kept.
            asyncSendTask.CompareAndSet(null, sendTask);
        }

        internal void ReleaseAsyncSendTask(Ace.Utilities.AsyncSendTask sendTask)
        {
            // Clears the slot only if it still holds this task, so a newer pending task is not
            // discarded.
            asyncSendTask.SetWhen(sendTask, null);
        }

        [SuppressMessage(
             "Microsoft.Design",
             "CA1031:DoNotCatchGeneralExceptionTypes",
             Justification = "Forwards any exception to external handler.")]
        internal void SendKeepAlive()
        {
            // A complete packet is formed and enciphered at this point so
            // that fast sends will see create new and reproducible packets.
            ArrayType packet = PrepareOutputData(GetKeepAlivePacket());
            // Each start writes the same pre-built bytes and then reports the write as done.
            Ace.Utilities.AsyncSendTaskWrite startTask = delegate(
                Object state,
                Action<Object> writtenCallback,
                Object stateCallback)
            {
                ((InternalClassicPanel)state).ChannelWrite(packet, 0, packet.Length);
                writtenCallback(stateCallback);
            };
            Ace.Utilities.AsyncSendTask sendTask = null; // Allow closure to access the var.
            Ace.Utilities.AsyncSendTaskResult finishTask = delegate(
                Object state, ArrayType result, Exception error)
            {
                InternalClassicPanel panel = (InternalClassicPanel)state;
                // Removes this ping from the slot if it is still there, since ProcessFrame,
                // OnError or Close may already have taken it.
                asyncSendTask.SetWhen(sendTask, null);
                if (error != null)
                {
                    panel.EventDispatcher.NotifyException(error);
                }
                // A null result reports the connection as lost and any reply as connected; the
                // subclass then receives the result, null included.
                EventDispatcher.NotifyConnectionState(result != null);
                panel.ProcessKeepAliveResponse(result);
            };

            // Timeout and retry count are read once here, so a later PingSettings change affects
            // only the next ping.
            PingSettings settings = PingSettings;
            sendTask = new Ace.Utilities.AsyncSendTask(
                settings.TimeoutMilliseconds, settings.Retries,
                startTask, finishTask, this);
            // If another send is pending, the ping still begins, but only a task held in the slot
            // is finished by ProcessFrame, OnError or Close.
            asyncSendTask.CompareAndSet(null, sendTask);
            sendTask.Begin();
        }

        internal Int32? GetLastTxTime()
        {
            return lastTxTime;
        }

        internal void SendInitialSync(Ace.Utilities.AsyncReturn completed)
        {
            // The three sync bytes are written directly, and completed runs through
            // AsyncDelay.Schedule(200) rather than at once, leaving a pause before the next write.
            ArrayType txMsg = new Byte[] { AtsUtilities.SyncByte, AtsUtilities.SyncByte, AtsUtilities.SyncByte };
            ChannelWrite(txMsg, 0, txMsg.Length);
            new Ace.Utilities.AsyncDelay(completed).Schedule(200);
        }

        internal Boolean ProcessEvent(ArrayType frame)
        {
            // Returns true only when a factory is set, the frame parses into a message and
            // NotifyEvent returns true; the extended panel acknowledges an event only in that
            // case.
            IMessageFactory factory = EventMessageFactory;
            if (factory != null)
            {
                IMessage evt = Utilities.AnalyseResult(factory, frame);
                if (evt != null)
                {
                    return EventDispatcher.NotifyEvent(evt);
                }
            }
            return false;
        }

        internal Boolean AcceptEventMessageFactory(IMessageFactory messageFactory)
        {
            return messageFactory.Driver.ProtocolType == ProtocolType;
        }

        internal abstract void SetEncryptionKey(ArrayType key);

        internal abstract ArrayType GetEncryptionKey();

        internal abstract void ChannelRead(ArrayType buffer, Int32 offset, Int32 count);

        internal abstract Int32 GetAddress();

        internal abstract ArrayType GetKeepAlivePacket();

        internal abstract ArrayType FormatCommandFrame(ArrayType packet);

        internal abstract ArrayType PrepareOutputData(ArrayType data);

        /// <summary>
        /// In the subclasses here, BeforeSendingPackets takes the send lock and calls completed
        /// when the command may be written, and AfterSendingPackets releases it and resumes
        /// polling; completed gets null or the exception that ended the step.
        /// </summary>
        internal abstract void BeforeSendingPackets(
            ArrayType packet,
            Ace.Utilities.AsyncReturn completed);

        internal abstract void AfterSendingPackets(
            ArrayType packet,
            ArrayType result,
            Ace.Utilities.AsyncReturn completed);

        internal abstract void StartPostPackets(
            Action<IDisposable> acquiredLock);

        protected internal abstract void ProcessKeepAliveResponse(ArrayType result);

        protected internal abstract void KeepAlivePeriodChanged();

        protected internal virtual void ChannelWrite(ArrayType buffer, Int32 offset, Int32 count)
        {
            try
            {
                // lastTxTime changes only after Write returns, so a failed write leaves keep-alive
                // timing based on the last successful one.
                Channel.Write(buffer, offset, count);
                UpdateLastTxTime();
            }
            catch (ObjectDisposedException e)
            {
                // ObjectDisposedException derived from InvalidOperationException,
                // that's why have to present the sent per a different exception.
                throw new IOException(Resources.SendOverClosedChannel, e);
            }
        }

        private void UpdateLastTxTime()
        {
            // Environment.TickCount is the millisecond count since system start; the subclasses
            // subtract it from the current count to get the time since the last write.
            lastTxTime = Environment.TickCount;
        }
    }
}
