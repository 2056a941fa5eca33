/*
 * Sends one command packet to a classic panel as an asynchronous exchange with a timeout and retry
 * count, and hands the reply to a callback. SendPacket wraps the packet in a nested Callbacks
 * object that frames it through the panel and starts an AsyncSendTask whose write and result
 * callbacks call back into the panel. The sender holds one Callbacks at a time: a new SendPacket
 * frees the previous one, and AfterSendingPackets frees it before delegating to the panel.
 */
using System;
using Ace.Utilities;


namespace Ace.Ats
{
    internal class PacketSenderClassic : IPacketsSender, IDisposable
    {
        private readonly InternalClassicPanel panel;
        private Callbacks callbacks;

        internal PacketSenderClassic(InternalClassicPanel panel)
        {
            this.panel = panel;
        }

        ~PacketSenderClassic()
        {
            Dispose(false);
        }

        void IPacketsSender.BeforeSendingPackets(byte[] packet, AsyncReturn completed)
        {
            panel.BeforeSendingPackets(packet, completed);
        }

        void IPacketsSender.SendPacket(byte[] packet, int timeout, int retries, AsyncReturn<byte[]> completed)
        {
            // Frees the previous exchange's Callbacks; it is passed by value, so the field itself
            // is only overwritten on the next line.
            Utilities.Free(callbacks);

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

        /// <summary>
        /// The finalizer path passes false and releases nothing; only an explicit Dispose frees the
        /// current Callbacks.
        /// </summary>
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
                // The frame is built once, here, and reused by every write of this exchange.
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
                // The task is registered with the panel before Begin, so the panel already holds
                // it when writing starts.
                panel.SetAsyncSendTask(sendTask);
                sendTask.Begin();
            }

            private void WriteCallback(object state, Action<object> writtenCallback, object stateCallback)
            {
                // PrepareOutputData is applied to the stored frame on each call, and its result is
                // written in full from offset zero.
                byte[] bytes = panel.PrepareOutputData(data);
                panel.ChannelWrite(bytes, 0, bytes.Length);

                // Note: keep asynchrony
                writtenCallback(stateCallback);
            }

            private void ResultCallback(object state, byte[] receivedData, Exception error)
            {
                // A null reply makes the panel release this task; when data arrived, the task
                // stays set on the panel.
                if (receivedData == null)
                {
                    panel.ReleaseAsyncSendTask(sendTask);
                }
                // Every result reports the connection state, as connected when data arrived and
                // disconnected when it is null, whatever the error.
                panel.EventDispatcher.NotifyConnectionState(receivedData != null);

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
