/*
 * Extended-protocol panel that pings one fixed address and can wrap its traffic in Twofish CBC
 * encryption. When a key is set, received bytes are decrypted first; an AtsFrame then assembles
 * them into frames, which are checked for header, extended-mode bit, CRC and address. A frame is
 * then either raised as an event, which is acknowledged, or matched by message id to the pending
 * send. A one-shot keep-alive timer and a BoolSemaphore share the channel. A ping runs only while
 * it holds the semaphore, and a command stops the timer while it holds it. The ping's completion
 * and the end of a command each release the semaphore and start the timer again.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Threading;
using Ace.Utilities;
using ArrayType = System.Byte[];

namespace Ace.Ats
{
    internal class InternalExtendedPanel
        : InternalClassicPanel
    {
        private readonly AtsFrame inputFrame = new AtsFrame(4);
        /// <summary>
        /// Starts at 0xFF, so the first id handed out, cut to a byte, is 0; the value holds the
        /// most recently issued id.
        /// </summary>
        private readonly AtomicInt messageId = new AtomicInt(0xFF);
        /// <summary>
        /// Null means plain traffic; SetEncryptionKey replaces the cipher atomically, so a read or
        /// write already running keeps the cipher it loaded.
        /// </summary>
        private readonly Atomic<TwofishCipher> cipher = new Atomic<TwofishCipher>();
        private readonly Int32 address;

        private readonly Atomic<Timer> keepAliveTimer =
            new Atomic<Timer>();
        private readonly BoolSemaphore sendingCommand =
            new BoolSemaphore();
        /// <summary>
        /// Semaphore handle held by a running ping, taken in KeepAliveTrigger and released in
        /// ProcessKeepAliveResponse.
        /// </summary>
        private IDisposable sendingGuard;
        /// <summary>
        /// Semaphore handle held by a command between BeforeSendingPackets and AfterSendingPackets.
        /// </summary>
        private IDisposable commandGuard;

        internal const Int32 MinimumAddress = 0;
        internal const Int32 MaximumAddress = 131071; // This is taken out of the protocol.

        internal InternalExtendedPanel(Int32 protocolType, Int32 address)
            : base(protocolType)
        {
            this.address = address;
        }

        internal override ClassicPollingMode PollingMode
        {
            get
            {
                return ClassicPollingMode.Ping;
            }
            set
            {
                // Only Ping polling exists here: setting Ping changes nothing, and any other mode
                // throws.
                if (value != ClassicPollingMode.Ping)
                {
                    throw new ArgumentOutOfRangeException(
                        "value", value, Resources.TheValueIsNotSupported);
                }
            }
        }

        internal override void SetEncryptionKey(ArrayType key)
        {
            cipher.Value = key != null ? new TwofishCipher(key) : null;
        }

        internal override ArrayType GetEncryptionKey()
        {
            TwofishCipher cip = cipher.Value;
            return cip == null ? null : cip.GetKey();
        }

        internal override Int32 GetAddress()
        {
            return address;
        }

        internal override void BeforeSendingPackets(
            ArrayType packet,
            Ace.Utilities.AsyncReturn completed)
        {
            Action<IDisposable> acquired = delegate(IDisposable theLock)
            {
                // The timer is stopped after the lock is taken, so no ping can start during the
                // command; a timer that still fires finds its slot cleared and does nothing.
                commandGuard = theLock;
                StopKeepAlive();
                completed(null);
            };
            sendingCommand.AsyncAcquire(acquired);
        }

        internal override void AfterSendingPackets(
            ArrayType packet,
            ArrayType result,
            Ace.Utilities.AsyncReturn completed)
        {
            IDisposable releaser = commandGuard;
            commandGuard = null;
            if (releaser != null)
            {
                releaser.Dispose();
            }
            // The keep-alive restarts whether or not the command got a reply, once the lock is
            // free, so that a ping due at once is not skipped as if a command still held it.
            StartKeepAlive();
            completed(null);
        }

        internal override void StartPostPackets(Action<IDisposable> acquiredLock)
        {
            sendingCommand.AsyncAcquire(acquiredLock);
        }

        internal override void ChannelRead(ArrayType buffer, Int32 offset, Int32 count)
        {
            TwofishCipher cipher = this.cipher.Value;
            if (cipher != null)
            {
                // Encrypted input is a 16-byte IV, a 2-byte big-endian plain length and at least
                // one 16-byte cipher block, so shorter input, or a cipher part that is not whole
                // blocks, is dropped. For example, 50 bytes pass both checks and leave a 32-byte
                // cipher part.
                if (count < (0x10 + 0x10 + 2))
                {
                    return; // 34
                }
                if ((count - 2) % 0x10 != 0)
                {
                    return;
                }
                Int32 cipherLength = count - 0x10 - 2;
                ArrayType payload = new Byte[cipherLength];

                ArrayType iv = new Byte[0x10];
                Buffer.BlockCopy(buffer, offset, iv, 0, iv.Length);
                ((ICipher)new CbcCipher(cipher, iv)).Decrypt(cipherLength, buffer, offset + 0x10 + 2, payload, 0);

                // The declared length cuts the padding off the decrypted data; for example, 20
                // declared out of 32 feeds only 20 bytes to the assembler. A length beyond the
                // cipher part drops the buffer.
                Int32 plainLength = buffer[offset + 0x10] * 0x100 + buffer[offset + 0x11];
                if (plainLength > cipherLength)
                {
                    return;
                }
                count = plainLength;
                buffer = payload;
                offset = 0;
            }
            // inputFrame keeps its state between calls, so one read can complete several frames or
            // leave a partial frame for the next read.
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
            // Each ping takes a new message id, so a reply to an older ping or command no longer
            // matches in ProcessInputData.
            return AtsUtilities.FormatExtendedPing(address, NextMessageId());
        }

        internal override ArrayType FormatCommandFrame(ArrayType packet)
        {
            return AtsUtilities.FormatExtendedCommand(
                address, NextMessageId(), packet);
        }

        internal override ArrayType PrepareOutputData(ArrayType data)
        {
            TwofishCipher cipher = this.cipher.Value;
            if (cipher == null)
            {
                return data;
            }

            Int32 plainLength = data.Length;
            // Always pads, adding a whole block when already aligned: 20 bytes give padding 12 (32
            // total), 32 bytes give padding 16 (48 total).
            Int32 paddingLength = 0x10 - plainLength % 0x10;

            if (paddingLength > 0)
            {
                ArrayType unpadded = data;
                data = new Byte[plainLength + paddingLength];
                Buffer.BlockCopy(unpadded, 0, data, 0, plainLength);
            }

            // Output mirrors what ChannelRead expects: a random IV, the unpadded length in two
            // big-endian bytes, then the padded data enciphered in CBC mode. For example, 20 bytes
            // of data become 16 + 2 + 32 = 50 bytes.
            ArrayType output = new Byte[0x10 + 2 + plainLength + paddingLength];
            ArrayType iv = new Byte[0x10];
            // A new random IV is drawn on every call.
            SysTools.FillRandom(iv);

            Buffer.BlockCopy(iv, 0, output, 0, iv.Length);
            output[0x10] = (Byte)(plainLength >> 8);
            output[0x11] = (Byte)(plainLength >> 0);

            ((ICipher)new CbcCipher(cipher, iv)).Encrypt(plainLength + paddingLength, data, 0, output, 0x10 + 2);

            return output;
        }

        protected internal override void ProcessKeepAliveResponse(ArrayType result)
        {
            // Releases the handle taken by KeepAliveTrigger and schedules the next ping, whether
            // or not a reply came.
            IDisposable releaser = sendingGuard;
            sendingGuard = null;
            releaser.Dispose();
            StartKeepAlive();
        }

        protected internal override void KeepAlivePeriodChanged()
        {
            IDisposable releaser = null;
            try
            {
                // If a ping or command holds the semaphore, nothing restarts here; the holder
                // calls StartKeepAlive on release, and that call reads the new period.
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
            // Clearing the slot is enough to cancel, because KeepAliveTrigger acts only when the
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

            // The period counts from the last write of any kind, so recent command traffic delays
            // the ping. For example, a 5000 ms period with the last write 1200 ms ago gives a 3800
            // ms wait; with no write yet, or the period already past, the wait is 0.
            Int32 sleepTime = 0;
            if (lastTxTime.HasValue)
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
            // Does nothing if the timer was replaced or stopped, or if the panel is closed.
            if (keepAliveTimer.CompareAndSet((Timer)state, null) && Channel != null)
            {
                try
                {
                    // TryAcquire returns null while a command holds the semaphore; the ping is
                    // then skipped, and the command's AfterSendingPackets restarts the timer.
                    sendingGuard = sendingCommand.TryAcquire();
                    if (sendingGuard != null)
                    {
                        SendKeepAlive();
                    }
                }
                catch (Exception e)
                {
                    // If SendKeepAlive throws, the semaphore is released and the timer is
                    // rescheduled, so pinging goes on.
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
            // Six bytes is the smallest frame: four header bytes and two CRC bytes, with an empty
            // payload.
            if (data.Length < 6)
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
            // Frames without the extended-mode bit in the second byte are dropped.
            if ((data[1] & AtsUtilities.ExtendedModeBitMask) == 0x00)
            {
                return;
            }
            // The CRC covers every byte but the last two, which hold it low byte first.
            Int32 crc = Ace.Utilities.CrcCalc.Calculate(
                AtsUtilities.CrcPolynomian, data, 0, data.Length - 2);
            Int32 actualCrc = data[data.Length - 1] * 0x100 + data[data.Length - 2];
            if (crc != actualCrc)
            {
                return;
            }
            // Example: 0x40, 0x81, 0x01 decode to 1 + 4 + 512 = 517.
            Int32 deviceAddress = (data[0] >> 6) +
                ((data[1] & 0x7F) << 2) + (data[2] << 9);
            if (deviceAddress != address)
            {
                return;
            }
            // The fourth byte is the message id that ties a reply to the frame that was sent.
            Byte receivedId = data[3];

            ArrayType frame;
            // A nonzero low nibble in the first byte becomes a one-byte frame and the payload is
            // ignored; otherwise the frame is the bytes between the 4-byte header and the CRC.
            if ((data[0] & 0xF) != 0)
            {
                frame = new Byte[1];
                frame[0] = (Byte)(data[0] & 0xF);
            }
            else
            {
                frame = new Byte[data.Length - 6];
                Buffer.BlockCopy(data, 4, frame, 0, frame.Length);
            }

            if (InternalClassicPanel.IsEventFrame(frame))
            {
                if (ProcessEvent(frame))
                {
                    // The acknowledgement echoes the received id and is written only when
                    // ProcessEvent returned true.
                    ArrayType confirmation = AtsUtilities.FormatExtendedAck(address, receivedId);
                    ChannelWrite(confirmation, 0, confirmation.Length);
                }
            }
            else if (receivedId == (Byte)messageId.Value)
            {
                // A reply whose id differs from the latest id issued is dropped, so a late reply
                // cannot finish the current send.
                ProcessFrame(frame);
            }
        }

        private Byte NextMessageId()
        {
            // The byte cast wraps 255 back to 0.
            return (Byte)messageId.IncrementAndGet();
        }
    }
}
