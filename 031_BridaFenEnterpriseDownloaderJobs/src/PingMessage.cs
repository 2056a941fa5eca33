using System;
using System.Net.Sockets;
using DeviceLib;

namespace BridaFen.Enterprise.Downloader.Jobs.Ats_JobProcessor
{
    /// <summary>
    /// Reply of the cloud relay to a panel-locate (connect) frame. The relay's codes come first;
    /// NOT_ONLINE, INVALID_RESPONSE and ONLINE are what a caller makes of the reply.
    /// </summary>
    public enum PING_RESPONSE
    {
        NONE = 0,
        OK = 1,
        FAILED = 2,
        INVALID_CLOUD_AUTH = 3,
        NO_SUCH_CLOUD_TRANSACTION_REFERED = 4,
        COME_ONLINE_FOR_ADMIN = 5,
        COME_ONLINE_FOR_MOBILE = 6,
        COME_ONLINE_FOR_EDS = 7,
        AIO_ONLINE = 8,

        NOT_ONLINE = 100,
        INVALID_RESPONSE = 101,
        ONLINE = 102,
        PANEL_CONNECTED = ONLINE
    }

    /// <summary>
    /// A frame from the cloud relay, framed as the connect frame the processors send: AF AF, the
    /// frame's length (2 bytes, big-endian, the whole frame), the command (2 bytes), the payload
    /// and a 2-byte trailer. A ping is command 2 and its first payload byte is the response.
    /// </summary>
    public class PingMessage
    {
        private const int HeaderLength = 6;

        public int Command { get; private set; }
        public PING_RESPONSE Response { get; private set; }

        /// <summary>
        /// Reads one frame from the panel's session; null when none came within the timeout
        /// (split over the given number of reads).
        /// </summary>
        public static PingMessage WaitForMessage(IDevSession session, int timeoutMilliseconds, int attempts)
        {
            return WaitForMessage((buffer, offset, count, timeout) =>
            {
                int result = 0;
                return session.Read(timeout, buffer, offset, count, ref result);
            }, timeoutMilliseconds, attempts);
        }

        public static PingMessage WaitForMessage(Socket socket, int timeoutMilliseconds, int attempts)
        {
            return WaitForMessage((buffer, offset, count, timeout) =>
            {
                socket.ReceiveTimeout = timeout;
                try
                {
                    return socket.Receive(buffer, offset, count, SocketFlags.None);
                }
                catch (SocketException)
                {
                    return 0;
                }
            }, timeoutMilliseconds, attempts);
        }

        private static PingMessage WaitForMessage(Func<byte[], int, int, int, int> read, int timeoutMilliseconds, int attempts)
        {
            int timeout = Math.Max(1, timeoutMilliseconds / Math.Max(1, attempts));
            byte[] frame = new byte[256];
            int count = 0;
            int length = HeaderLength;
            for (int i = 0; i < attempts && count < length; i++)
            {
                int n = read(frame, count, length - count, timeout);
                if (n <= 0)
                    continue;
                count += n;
                // Drop bytes until the frame starts with AF AF.
                while (count >= 2 && !(frame[0] == 0xAF && frame[1] == 0xAF))
                {
                    Array.Copy(frame, 1, frame, 0, --count);
                }
                if (count >= 4)
                {
                    length = Math.Min(frame.Length, Math.Max(HeaderLength + 1, (frame[2] << 8) | frame[3]));
                }
            }
            if (count < length)
                return null;

            PingMessage message = new PingMessage();
            message.Command = (frame[4] << 8) | frame[5];
            message.Response = (PING_RESPONSE)frame[HeaderLength];
            return message;
        }
    }
}
