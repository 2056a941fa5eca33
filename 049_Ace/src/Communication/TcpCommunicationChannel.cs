using System;
using System.IO;
using System.Net.Sockets;
using System.Threading;

namespace Ace.Communication
{
    /// <summary>
    /// A communication channel over a connected TCP socket. Writes are sent on the socket; a reading
    /// thread forwards what arrives to the channel's listener, as the UDP channel does with its datagrams.
    /// Disposing the channel closes the socket.
    /// </summary>
    public class TcpCommunicationChannel : AbstractCommunicationChannel
    {
        private readonly Socket socket;
        private readonly object locker = new object();
        private readonly Thread reader;

        public TcpCommunicationChannel(Socket socket)
        {
            this.socket = socket;
            reader = new Thread(Read) { IsBackground = true, Name = "TcpCommunicationChannel" };
            reader.Start();
        }

        public override void Write(byte[] buffer, int offset, int count)
        {
            lock (locker)
            {
                if (!socket.Connected)
                {
                    throw new IOException(Resources.NotConnected);
                }
                socket.Send(buffer, offset, count, SocketFlags.None);
            }
        }

        private void Read()
        {
            byte[] buffer = new byte[4096];
            try
            {
                int count;
                while ((count = socket.Receive(buffer)) > 0)
                {
                    byte[] received = new byte[count];
                    Buffer.BlockCopy(buffer, 0, received, 0, count);
                    DataReceived(received, 0, count);
                }
            }
            catch (SocketException exception)
            {
                ForwardException(exception);
            }
            catch (ObjectDisposedException)
            {
            }
        }

        protected override void Dispose(bool explicitDispose)
        {
            if (explicitDispose)
            {
                socket.Close();
            }
            base.Dispose(explicitDispose);
        }
    }
}
