/*
 * Adapts a device session to the communication-channel base class. The constructor starts a
 * background read loop that keeps one read outstanding at a time. Each read copies its bytes out
 * of a shared 4096-byte buffer and passes them to DataReceived, then starts the next read. Writes
 * go straight to the session. Disposing destroys the session, and once the read in progress
 * completes the loop does not start another.
 */
namespace BridaFen.Enterprise.Downloader.Jobs.Ats_JobProcessor
{
    using System;
    using System.Diagnostics;
    using Ace.Communication;
    using CommonTools.Collections;
    using DeviceLib;

    public class DevSessionCommunicationChannel : AbstractCommunicationChannel
    {
        public delegate int ReceiveDelegate();

        protected IDevSession devSession;
        
        protected byte[] receiveBuffer;

        private bool disposed;

        public DevSessionCommunicationChannel(IDevSession ds)
            : base()
        {
            devSession = ds;
            receiveBuffer = new byte[4096];
            // The read loop starts last, so the session and the buffer are already assigned when
            // the first read uses them.
            BeginReceive();
        }

        ~DevSessionCommunicationChannel()
        {
            Dispose(false);
        }

        public new void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected override void Dispose(bool disposing)
        {
            if (!disposed)
            {
                if (disposing)
                {
                    devSession.Destroy();
                }
            }

            disposed = true;
            base.Dispose(disposing);
        }

        void BeginReceive()
        {
            // BeginInvoke runs Receive asynchronously, and only ReceiveCallback starts the next
            // read, so only one read fills receiveBuffer at a time.
            new ReceiveDelegate(Receive).BeginInvoke(new AsyncCallback(ReceiveCallback), null);
        }

        int Receive()
        {
            int bytesRead = 0;
            // ReceiveCallback treats the value Read returns as the number of bytes received.
            return devSession.Read(5000, receiveBuffer, 0, receiveBuffer.Length, ref bytesRead);
        }

        void ReceiveCallback(IAsyncResult ar)
        {
            int bytesRead = ((ReceiveDelegate)((System.Runtime.Remoting.Messaging.AsyncResult)ar)
                .AsyncDelegate).EndInvoke(ar);

            if (bytesRead > 0)
            {
                // Copying the bytes out lets the next read reuse receiveBuffer without overwriting
                // data that a DataReceived handler still holds.
                byte[] data = new byte[bytesRead];
                Buffer.BlockCopy(receiveBuffer, 0, data, 0, bytesRead);
                Trace.WriteLine("DevSessionCommunicationChannel.Receive(): " + new CByteArray(data).ToString());
                DataReceived(data, 0, bytesRead);
            }

            // A zero or negative count still starts another read; only disposal ends the loop.
            if (disposed)
                return;

            BeginReceive();
        }

        public override void Write(byte[] buffer, int offset, int count)
        {
            int bytesWritten = 0;
            Trace.WriteLine("DevSessionCommunicationChannel.Write(): " + new CByteArray(buffer).ToString());
            devSession.Write(5000, buffer, offset, count, ref bytesWritten);
        }
    }
}
