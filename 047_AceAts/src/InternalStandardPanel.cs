/*
 * Standard-protocol panel that polls one address, or any address when none was requested, and
 * reads its channel byte by byte. A one-shot timer and a BoolSemaphore order pings and commands. A
 * command stops the timer while it holds the semaphore. When the command ends, it either passes
 * the semaphore straight to a poll that is due, or releases it and restarts the timer. Replies
 * carry no message id, so every valid frame goes to the pending send. Events are read from poll
 * results in ProcessKeepAliveResponse, which flags an acknowledgement for the next frame; the
 * ackEvent and pollEvent flags also cut the timer's wait to zero.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Threading;
using Ace.Utilities;
using ArrayType = System.Byte[];

namespace Ace.Ats
{
    internal class InternalStandardPanel
        : InternalClassicPanel
    {
        private readonly Atomic<Timer> keepAliveTimer = new Atomic<Timer>();
        private readonly BoolSemaphore sendingCommand = new BoolSemaphore();
        /// <summary>
        /// Starts at -1; GetAddress falls back to it when no address was requested.
        /// </summary>
        private readonly AtomicInt lastResponseAddress = new AtomicInt(-1);
        private readonly AtsFrame inputFrame = new AtsFrame(2);
        private readonly AtomicBool ackEvent = new AtomicBool();
        /// <summary>
        /// Forces the next poll to go out at once; set on polling-mode changes and open-connection
        /// commands, and cleared once a poll has been sent.
        /// </summary>
        private readonly AtomicBool pollEvent = new AtomicBool();
        private readonly AtomicInt pollingMode =
            new AtomicInt((Int32)ClassicPollingMode.None);
        /// <summary>
        /// Null means frames from any address are accepted and outgoing frames use address 0.
        /// </summary>
        private readonly Int32? requestAddress;
        private IDisposable sendingGuard;
        private IDisposable commandGuard;

        internal const Int32 MinimumAddress = 0;
        internal const Int32 MaximumAddress = 1022;

        internal InternalStandardPanel(Int32 protocolType, Int32? address)
            : base(protocolType)
        {
            requestAddress = address;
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
                if (value != ClassicPollingMode.None)
                {
                    // We don't use CompareAndSet here since a device may actually have
                    // events squeezed silently.
                    pollEvent.Value = true;
                    // Restarts only if the semaphore is free; otherwise pollEvent takes effect
                    // when the holder reaches IsPollRequiredNow or StartKeepAlive.
                    RestartKeepAliveTimer();
                }
            }
        }

        internal override void SetEncryptionKey(ArrayType key)
        {
            throw new NotSupportedException();
        }

        internal override ArrayType GetEncryptionKey()
        {
            throw new NotSupportedException();
        }

        internal override Int32 GetAddress()
        {
            return requestAddress ?? lastResponseAddress.Value;
        }

        internal override void BeforeSendingPackets(
            ArrayType packet,
            Ace.Utilities.AsyncReturn completed)
        {
            Action<IDisposable> acquired = delegate(IDisposable theLock)
            {
                commandGuard = theLock;
                StopKeepAlive();
                // An open-connection packet also sets pollEvent, so a poll follows the command at
                // once.
                if (InternalClassicPanel.IsOpenConnectionMessage(packet))
                {
                    pollEvent.Value = true;
                    SendInitialSync(completed);
                    return;
                }
                completed(null);
            };
            sendingCommand.AsyncAcquire(acquired);
        }

        internal override void AfterSendingPackets(
            ArrayType packet,
            ArrayType result,
            Ace.Utilities.AsyncReturn completed)
        {
            // When a poll is due, the command's handle passes straight to the poll, so no other
            // command can slip in between; ProcessKeepAliveResponse releases it later.
            if (IsPollRequiredNow())
            {
                SendRequiredPollNow();
            }
            else
            {
                IDisposable releaser = commandGuard;
                commandGuard = null;
                if (releaser != null)
                {
                    releaser.Dispose();
                }
                StartKeepAlive();
            }

            completed(null);
        }

        internal override void StartPostPackets(Action<IDisposable> acquiredLock)
        {
            sendingCommand.AsyncAcquire(acquiredLock);
        }

        internal override void ChannelRead(ArrayType buffer, Int32 offset, Int32 count)
        {
            // inputFrame keeps its state between calls, so a frame may span several reads.
            for (Int32 i = offset; i < offset + count; ++i)
            {
                inputFrame.PutByte(buffer[i]);
                if (inputFrame.Completed)
                {
                    ArrayType data = inputFrame.ToArray();
                    inputFrame.Reset();
                    ProcessInputData(data);
                }
            }
        }

        internal override ArrayType GetKeepAlivePacket()
        {
            ClassicPollingMode mode = (ClassicPollingMode)pollingMode.Value;
            Boolean alarms = mode == ClassicPollingMode.Alarm ||
                mode == ClassicPollingMode.Both;
            Boolean access = mode == ClassicPollingMode.Access ||
                mode == ClassicPollingMode.Both;
            // Without a requested address, polls and commands go to address 0.
            return AtsUtilities.FormatStandardPoll(requestAddress ?? 0,
                ackEvent.GetAndSet(false), alarms, access);
        }

        internal override ArrayType FormatCommandFrame(ArrayType packet)
        {
            return AtsUtilities.FormatStandardCommand(requestAddress ?? 0,
                ackEvent.GetAndSet(false), packet);
        }

        internal override ArrayType PrepareOutputData(ArrayType data)
        {
            return data;
        }

        protected internal override void KeepAlivePeriodChanged()
        {
            RestartKeepAliveTimer();
        }

        protected internal override void ProcessKeepAliveResponse(ArrayType result)
        {
            IDisposable releaser = sendingGuard;
            sendingGuard = null;
            // Releases the handle the poll held, whether KeepAliveTrigger acquired it or
            // SendRequiredPollNow passed it on from a command.
            releaser.Dispose();

            // When NotifyEvent returns true, ackEvent is set, so the next poll or command
            // acknowledges the event and StartKeepAlive schedules that poll with no wait.
            if (result != null && InternalClassicPanel.IsEventFrame(result))
            {
                IMessageFactory factory = EventMessageFactory;
                if (factory != null)
                {
                    IMessage evt = Utilities.AnalyseResult(factory, result);
                    if (evt != null)
                    {
                        if (EventDispatcher.NotifyEvent(evt))
                        {
                            ackEvent.Value = true;
                        }
                    }
                }
            }

            StartKeepAlive();
        }

        /// <summary>
        /// A poll is due at once with no write yet, a pending acknowledgement or pollEvent.
        /// Otherwise it is due when the period has run out: a 2000 ms period with the last write
        /// 2500 ms ago gives 2000 - 2500 = -500, which is due.
        /// </summary>
        private Boolean IsPollRequiredNow()
        {
            PingSettings settings = PingSettings;
            if (settings.IsDisabled)
            {
                return false;
            }

            Int32? lastTxTime = GetLastTxTime();
            if (!lastTxTime.HasValue || ackEvent.Value || pollEvent.Value)
            {
                return true;
            }

            Int32 panelTimeout = settings.PeriodMilliseconds;
            return (panelTimeout - (Environment.TickCount - lastTxTime.Value)) <= 0;
        }

        [SuppressMessage(
             "Microsoft.Design",
             "CA1031:DoNotCatchGeneralExceptionTypes",
             Justification = "The exception is forwarded to callback method.")]
        private void SendRequiredPollNow()
        {
            try
            {
                // Takes over the command's handle rather than acquiring a new one, so the
                // semaphore stays held from the command through the poll.
                sendingGuard = commandGuard;
                commandGuard = null;
                if (sendingGuard != null)
                {
                    SendKeepAlive();
                    // pollEvent is cleared only after SendKeepAlive returns, so a throw leaves it
                    // set and the restarted timer fires at once.
                    pollEvent.Value = false;
                }
            }
            catch (Exception e)
            {
                if (sendingGuard != null)
                {
                    sendingGuard.Dispose();
                    sendingGuard = null;
                }
                StartKeepAlive();
                EventDispatcher.NotifyException(e);
            }
        }

        private void RestartKeepAliveTimer()
        {
            IDisposable releaser = null;
            try
            {
                // If a ping or command holds the semaphore, nothing restarts here; the holder
                // calls StartKeepAlive on release, and that call reads the current settings.
                releaser = sendingCommand.TryAcquire();
                if (releaser != null)
                {
                    StopKeepAlive();
                    StartKeepAlive();
                }
            }
            finally
            {
                if (releaser != null)
                {
                    releaser.Dispose();
                }
            }
        }

        private void StopKeepAlive()
        {
            // Clearing the slot cancels the timer, because KeepAliveTrigger acts only when the
            // slot still holds the timer that fired.
            keepAliveTimer.GetAndSet(null);
        }

        private void StartKeepAlive()
        {
            PingSettings settings = PingSettings;
            if (settings.IsDisabled)
            {
                return;
            }

            Int32 panelTimeout = settings.PeriodMilliseconds;
            Int32? lastTxTime = GetLastTxTime();

            Int32 sleepTime = 0;
            // A pending acknowledgement or pollEvent forces a zero wait; otherwise the wait is
            // what remains of the period since the last write. For example, a 3000 ms period with
            // 1000 ms since the last write waits 2000 ms.
            if (lastTxTime.HasValue && !ackEvent.Value && !pollEvent.Value)
            {
                Int32 timeRemaining = Environment.TickCount - lastTxTime.Value;
                sleepTime = Math.Max(0, panelTimeout - timeRemaining);
            }

            // The single-argument Timer constructor passes the timer itself as state, which
            // KeepAliveTrigger compares with the slot; a period of -1 makes it fire once.
            Timer timer = new Timer(KeepAliveTrigger);
            keepAliveTimer.Value = timer;
            timer.Change(sleepTime, -1);
        }

        [SuppressMessage(
             "Microsoft.Design",
             "CA1031:DoNotCatchGeneralExceptionTypes",
             Justification = "The exception is passed to user handler.")]
        private void KeepAliveTrigger(Object state)
        {
            if (keepAliveTimer.CompareAndSet((Timer)state, null) && Channel != null)
            {
                try
                {
                    // TryAcquire returns null while a command holds the semaphore; the poll is
                    // then skipped, and AfterSendingPackets decides whether to poll.
                    sendingGuard = sendingCommand.TryAcquire();
                    if (sendingGuard != null)
                    {
                        SendKeepAlive();
                        pollEvent.Value = false;
                    }
                }
                catch (Exception e)
                {
                    // If SendKeepAlive throws, the semaphore is released and the timer is
                    // rescheduled, so polling goes on.
                    if (sendingGuard != null)
                    {
                        sendingGuard.Dispose();
                        sendingGuard = null;
                    }
                    StartKeepAlive();
                    EventDispatcher.NotifyException(e);
                }
            }
        }

        private void ProcessInputData(ArrayType data)
        {
            // Four bytes is the smallest frame: two header bytes and two CRC bytes.
            if (data.Length < 4)
            {
                return;
            }
            // We don't receive any subsequent frame in this implementation,
            // always 'clipped', so that's why we exclude the frame if it's
            // not a header.
            if ((data[0] & 0x20) != 0)
            {
                return;
            }
            Int32 crc = Ace.Utilities.CrcCalc.Calculate(
                AtsUtilities.CrcPolynomian, data, 0, data.Length - 2);
            Int32 actualCrc = data[data.Length - 1] * 0x100 + data[data.Length - 2];
            if (crc != actualCrc)
            {
                return;
            }
            // The address comes from the top two bits of the first byte plus the second byte
            // shifted left by 2; for example, 0x80, 0x05 give 2 + 20 = 22.
            Int32 deviceAddress = (data[0] >> 6) + (data[1] << 2);
            if (requestAddress != null && deviceAddress != requestAddress)
            {
                return;
            }

            ArrayType frame;
            // A nonzero low nibble in the first byte becomes a one-byte frame; otherwise the frame
            // is the bytes between the 2-byte header and the CRC.
            if ((data[0] & 0xF) != 0)
            {
                frame = new Byte[1];
                frame[0] = (Byte)(data[0] & 0xF);
            }
            else
            {
                frame = new Byte[data.Length - 4];
                Buffer.BlockCopy(data, 2, frame, 0, frame.Length);
            }
            // Every valid frame, event or not, goes to the pending send, and a poll's result then
            // reaches ProcessKeepAliveResponse, which checks it for an event.
            ProcessFrame(frame);
        }
    }
}
