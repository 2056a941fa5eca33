/*
 * Sends one command packet to a networked unit, chosen by a device type and an address, as an
 * asynchronous exchange with a timeout and retry count through a classic panel. SendPacket first
 * wraps the packet for that device with WrapLanSend. It then hands the packet to a nested
 * Callbacks object that frames it through the panel and starts an AsyncSendTask whose write and
 * result callbacks call back into the panel. The sender holds one Callbacks at a time, freed when
 * the next packet is sent and before AfterSendingPackets delegates to the panel.
 */
using System;

using Ace.Utilities;


namespace Ace.Ats
{
    internal class PacketSenderUnit : IPacketsSender, IDisposable
    {
        private readonly InternalClassicPanel panel;
        /// <summary>
        /// Device type and address are fixed for the life of this sender and are used to wrap every
        /// outgoing packet.
        /// </summary>
        private readonly AtsLanDeviceType deviceType;
        private readonly int address;
        private Callbacks callbacks;


        internal PacketSenderUnit(InternalClassicPanel panel, AtsLanDeviceType type, int address)
        {
            this.panel = panel;
            deviceType = type;
            this.address = address;
        }

        ~PacketSenderUnit()
        {
            Dispose(false);
        }

        void IPacketsSender.BeforeSendingPackets(byte[] packet, AsyncReturn completed)
        {
            panel.BeforeSendingPackets(packet, completed);
        }

        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes", Justification = "The exception is forwarded to callback method.")]
        void IPacketsSender.SendPacket(byte[] packet, int timeout, int retries, AsyncReturn<byte[]> completed)
        {
            Utilities.Free(callbacks);

            try
            {
                // If wrapping throws, the exception goes to the caller's callback with a null
                // result and no send task is created; the previous Callbacks has already been
                // freed above.
                packet = Utilities.WrapLanSend(deviceType, address, packet);
            }
            catch (Exception ex)
            {
                completed(null, ex);
                return;
            }

            callbacks = new Callbacks(panel, packet, completed);
            callbacks.Start(timeout, retries);
        }

        void IPacketsSender.AfterSendingPackets(byte[] packet, byte[] result, AsyncReturn completed)
        {
            Utilities.Free(callbacks);

            panel.AfterSendingPackets(packet, result, completed);
        }

        void IDisposable.Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        private void Dispose(bool explicitDispose)
        {
            if (explicitDispose)
            {
                Utilities.Free(ref callbacks);
            }
        }


        private class Callbacks : IDisposable
        {
            private readonly InternalClassicPanel panel;
            private readonly byte[] data;
            private readonly AsyncReturn<byte[]> completed;
            private AsyncSendTask sendTask;


            internal Callbacks(InternalClassicPanel panel, byte[] packet, AsyncReturn<byte[]> completed)
            {
                this.panel = panel;
                // Framing is applied to the already wrapped packet, so the frame carries the
                // device wrapper inside it.
                data = this.panel.FormatCommandFrame(packet);
                this.completed = completed;
            }

            ~Callbacks()
            {
                Dispose(false);
            }

            void IDisposable.Dispose()
            {
                Dispose(true);
                GC.SuppressFinalize(this);
            }

            internal void Start(int timeout, int retries)
            {
                sendTask = new AsyncSendTask(timeout, retries, WriteCallback, ResultCallback, null);
                // Registered before Begin, so the panel already holds this task when the first
                // write runs.
                panel.SetAsyncSendTask(sendTask);
                sendTask.Begin();
            }

            private void WriteCallback(object state, Action<object> writtenCallback, object stateCallback)
            {
                byte[] bytes = panel.PrepareOutputData(data);
                panel.ChannelWrite(bytes, 0, bytes.Length);

                // Note: keep asynchrony
                writtenCallback(stateCallback);
            }

            private void ResultCallback(object state, byte[] receivedData, Exception error)
            {
                if (receivedData == null)
                {
                    // Only a null reply releases the task from the panel.
                    panel.ReleaseAsyncSendTask(sendTask);
                }
                // Unlike the classic sender, connection state is reported only when an error is
                // present, and then as connected only if data also came back.
                if (error != null)
                {
                    panel.EventDispatcher.NotifyConnectionState(receivedData != null);
                }

                completed(receivedData, error);
            }

            private void Dispose(bool explicitDispose)
            {
                if (explicitDispose)
                {
                    Utilities.Free(ref sendTask);
                }
            }
        }
    }
}
