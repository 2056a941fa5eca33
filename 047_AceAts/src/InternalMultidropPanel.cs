/*
 * Multidrop panel that sends through a MultidropChannel obtained from MultidropChannel.ValueOf
 * instead of the base class's channel. CheckForPoll and PollRequest expose this panel's polling
 * schedule. The first returns how long until a poll is due, and the second writes the poll and
 * returns the reply timeout. Commands take a send lock from the MultidropChannel in
 * BeforeSendingPackets and hand it to StartPollingProcess afterwards. The ackEvent and fastPoll
 * flags make the next poll go out at once and carry an acknowledgement. Reading through
 * ChannelRead and encryption keys are not supported.
 */
using System;
using System.IO;
using Ace.Utilities;
using ArrayType = System.Byte[];

namespace Ace.Ats
{
    internal class InternalMultidropPanel
        : InternalClassicPanel
    {
        /// <summary>
        /// Set by AckEvent and cleared by the next poll or command frame, so one frame carries the
        /// acknowledgement.
        /// </summary>
        private readonly AtomicBool ackEvent = new AtomicBool();
        private readonly AtomicInt pollingMode =
            new AtomicInt((Int32)ClassicPollingMode.None);
        /// <summary>
        /// Open and Close here manage this field and do not call the base versions, so the base
        /// Channel property stays null for this panel.
        /// </summary>
        private readonly Atomic<MultidropChannel> channel =
            new Atomic<MultidropChannel>();
        private IDisposable sendReleaser;
        private readonly Int32 address;
        private readonly AtomicBool pollRequest = new AtomicBool();
        /// <summary>
        /// TickCount when PollRequest last wrote a poll.
        /// </summary>
        private Int32 lastPollTime;
        /// <summary>
        /// Asks for a poll without waiting out the period; set after an open-connection reply or by
        /// AckEvent.
        /// </summary>
        private readonly AtomicBool fastPoll = new AtomicBool();

        internal const Int32 MinimumAddress = 1;
        internal const Int32 MaximumAddress = 1022;

        internal InternalMultidropPanel(Int32 protocolType, Int32 address)
            : base(protocolType)
        {
            this.address = address;
        }

        internal override ClassicPollingMode PollingMode
        {
            get
            {
                return (ClassicPollingMode)pollingMode.Value;
            }
            set
            {
                pollingMode.Value = (Int32)value;
                // Turning polling on asks the MultidropChannel, through TryInitiatePollingProcess,
                // to start polling.
                if (value != ClassicPollingMode.None)
                {
                    MultidropChannel ch = channel.Value;
                    if (ch != null)
                    {
                        ch.TryInitiatePollingProcess();
                    }
                }
            }
        }

        internal override Int32 GetAddress()
        {
            return address;
        }

        internal override void SetEncryptionKey(ArrayType key)
        {
            throw new NotSupportedException();
        }

        internal override ArrayType GetEncryptionKey()
        {
            throw new NotSupportedException();
        }

        internal override void BeforeSendingPackets(
            ArrayType packet,
            Ace.Utilities.AsyncReturn completed)
        {
            MultidropChannel theChannel = channel.Value;
            // Without an open channel, the command fails at once through completed rather than by
            // throwing.
            if (theChannel == null)
            {
                completed(new InvalidOperationException(Resources.NotConnectedException));
                return;
            }

            Action<IDisposable> acquired = delegate(IDisposable theLock)
            {
                sendReleaser = theLock;
                // An open-connection packet is preceded by the sync bytes, and completed then runs
                // after SendInitialSync's delay.
                if (InternalClassicPanel.IsOpenConnectionMessage(packet))
                {
                    SendInitialSync(completed);
                    return;
                }
                completed(null);
            };
            theChannel.AcquireSendCommand(acquired);
        }

        internal override void AfterSendingPackets(
            ArrayType packet,
            ArrayType result,
            Ace.Utilities.AsyncReturn completed)
        {
            // After a successful open-connection command, the next poll is made immediate.
            if (result != null && InternalClassicPanel.IsOpenConnectionMessage(packet))
            {
                fastPoll.Value = true;
            }

            MultidropChannel theChannel = channel.Value;
            IDisposable releaser = sendReleaser;
            sendReleaser = null;
            // The send lock goes to the channel, which resumes polling with it; a closed panel
            // releases it directly.
            if (theChannel != null)
            {
                theChannel.StartPollingProcess(releaser);
            }
            else if (releaser != null)
            {
                releaser.Dispose();
            }

            completed(null);
        }

        internal override void StartPostPackets(Action<IDisposable> acquiredLock)
        {
            MultidropChannel theChannel = channel.Value;
            theChannel.AcquireSendCommand(acquiredLock);
        }

        internal override void ChannelRead(ArrayType buffer, Int32 offset, Int32 count)
        {
            throw new NotSupportedException();
        }

        internal override ArrayType GetKeepAlivePacket()
        {
            ClassicPollingMode mode = (ClassicPollingMode)pollingMode.Value;
            // Alarm and Access each turn on one poll flag and Both turns on both; any other mode
            // turns on neither.
            Boolean alarms = mode == ClassicPollingMode.Alarm ||
                mode == ClassicPollingMode.Both;
            Boolean access = mode == ClassicPollingMode.Access ||
                mode == ClassicPollingMode.Both;
            // GetAndSet clears the acknowledgement flag as it reads it, so only one outgoing frame
            // carries it.
            return AtsUtilities.FormatStandardPoll(address, ackEvent.GetAndSet(false),
                alarms, access);
        }

        internal override ArrayType FormatCommandFrame(ArrayType packet)
        {
            return AtsUtilities.FormatStandardCommand(address,
                ackEvent.GetAndSet(false), packet);
        }

        internal override ArrayType PrepareOutputData(ArrayType data)
        {
            return data;
        }

        internal override void Open(ICommunicationChannel channel, Boolean owe)
        {
            // Only a non-owning open is accepted, and Close here hands the panel back through
            // RemovePanel without disposing anything.
            if (owe)
            {
                throw new ArgumentException(
                    Ace.Ats.Resources.TheValueIsNotSupported, "owe");
            }
            // The lock makes the check and the registration one step, so two concurrent opens
            // cannot both register.
            lock (this.channel)
            {
                if (this.channel.Value != null)
                {
                    throw new InvalidOperationException(
                        Resources.TheControlPanelIsAlreadyOpen);
                }
                this.channel.Value = MultidropChannel.ValueOf(channel, this);
            }
        }

        internal override void Close()
        {
            MultidropChannel ch = channel.GetAndSet(null);
            if (ch != null)
            {
                ch.RemovePanel(this);
            }
        }

        /// <summary>
        /// Returns -1 when the panel is closed or pinging is disabled, 0 when a poll is due now,
        /// and otherwise the milliseconds left; for example, a 1000 ms period with the last poll
        /// 300 ms ago returns 700.
        /// </summary>
        internal Int32 CheckForPoll()
        {
            if (channel.Value == null)
            {
                return -1;
            }

            PingSettings settings = PingSettings;
            if (settings.IsDisabled)
            {
                return -1;
            }

            if (fastPoll.Value || pollRequest.Value)
            {
                return 0;
            }

            Int32 timeSinceLast = Environment.TickCount - lastPollTime;
            Int32 panelTimeout = settings.PeriodMilliseconds;
            // A negative difference counts as overdue; an overdue poll also sets pollRequest so
            // that PollRequest will send it.
            if (timeSinceLast < 0 || timeSinceLast > panelTimeout)
            {
                pollRequest.Value = true;
                return 0;
            }
            return panelTimeout - timeSinceLast;
        }

        /// <summary>
        /// Returns the ping timeout after writing a poll, or -1 when nothing was sent.
        /// </summary>
        internal Int32 PollRequest()
        {
            MultidropChannel ch = channel.Value;
            if (ch == null)
            {
                return -1;
            }

            // Both flags are cleared before sending, so one poll serves a fast poll and a
            // scheduled poll together.
            Boolean fast = fastPoll.GetAndSet(false);
            Boolean poll = pollRequest.GetAndSet(false);
            if (!fast && !poll)
            {
                return -1;
            }

            PingSettings settings = PingSettings;
            if (settings.IsDisabled)
            {
                return -1;
            }

            Int32 timeout = settings.TimeoutMilliseconds;
            ArrayType packet = GetKeepAlivePacket();
            // lastPollTime is set before the write, so CheckForPoll restarts its period even if
            // the write throws.
            lastPollTime = Environment.TickCount;
            ChannelWrite(packet, 0, packet.Length);
            return timeout;
        }

        internal void AckEvent()
        {
            // The flag is set only if it is clear, and fastPoll sends the acknowledgement with the
            // next poll rather than after the period.
            ackEvent.CompareAndSet(false, true);
            fastPoll.Value = true;
        }

        protected internal override void KeepAlivePeriodChanged()
        {
            MultidropChannel ch = channel.Value;
            if (ch != null)
            {
                ch.TryInitiatePollingProcess();
            }
        }

        protected internal override void ProcessKeepAliveResponse(ArrayType result)
        {
        }

        /// <summary>
        /// Writes go through the MultidropChannel, and unlike the base method this does not update
        /// the last transmit time; scheduling here relies on lastPollTime instead.
        /// </summary>
        protected internal override void ChannelWrite(ArrayType buffer, Int32 offset, Int32 count)
        {
            MultidropChannel ch = channel.Value;
            if (ch == null)
            {
                throw new InvalidOperationException(Resources.NotConnectedException);
            }
            try
            {
                ch.ChannelWrite(buffer, offset, count);
            }
            catch (ObjectDisposedException e)
            {
                // ObjectDisposedException derived from InvalidOperationException,
                // that's why have to present the sent per a different exception.
                throw new IOException(Resources.SendOverClosedChannel, e);
            }
        }
    }
}
