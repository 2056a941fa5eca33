/*
 * Sends a 255-byte program packet as six 45-byte chunks, one at a time, each through the same
 * sender's SendPacket. The before hook runs once at the start and the after hook once at the end,
 * both with the original packet. Each chunk keeps a fixed 3-byte header with the chunk index in
 * byte 2 and carries 42 payload bytes. A null reply, a reply that fails the shape check, or the
 * reply to chunk 5 ends the run, and that reply becomes the result.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using Ace.Utilities;

namespace Ace.Ats
{
    internal sealed class AsyncWirelessDataProgram<S> : AsyncSend<S>
        where S : IPacketsSender
    {
        private readonly byte[] chunkPacket;

        internal AsyncWirelessDataProgram(S panel, byte[] packet, int timeout, int retries, AsyncCallback callback, object state)
            : base(panel, packet, timeout, retries, callback, state)
        {
            // Byte 2 is the chunk counter, starting at 0 and incremented after each accepted
            // reply; this one buffer is reused for every chunk.
            chunkPacket = new byte[45];
            chunkPacket[0] = 142;
            chunkPacket[1] = 43;
            chunkPacket[2] = 0;
        }

        /// <summary>
        /// Length is checked first so the header reads cannot run past the end; 255 = 3 header
        /// bytes + 6 × 42 payload bytes.
        /// </summary>
        internal static bool IsPossible(byte[] packet)
        {
            if (packet.Length != 255)
                return false;

            return (packet[0] == 142
                && packet[1] == 253
                && packet[2] == 0);
        }

        [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes", Justification = "The exception is redirected to callback method.")]
        internal override void Start()
        {
            try
            {
                Panel.BeforeSendingPackets(Packet, BeforeSendingPacketsCompleted);
            }
            catch (Exception exception)
            {
                SetAsCompleted(exception);
            }
        }

        private static void DummyAfterSendingPackets(Exception error)
        {
            // To clean up after any possible error. This function should be called as AsyncReturn.
        }

        private static bool IsValidProgramDataReply(byte[] request, byte[] reply)
        {
            // A reply passes only when it is exactly 5 bytes long and bytes 0, 1, 3 and 4 match;
            // byte 2 is not examined.
            if (reply.Length != 5)
                return false;

            if (reply[0] != 111
                || reply[1] != 3
                || reply[3] != 142
                || reply[4] != 1)
                return false;

            return true;
        }

        [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes", Justification = "The exception is redirected to callback method.")]
        private void BeforeSendingPacketsCompleted(Exception error)
        {
            if (error != null)
            {
                try
                {
                    // The after hook gets the original Packet, not chunkPacket, so cleanup sees the
                    // request the caller passed in.
                    Panel.AfterSendingPackets(Packet, null, DummyAfterSendingPackets);
                }
                catch (Exception)
                {
                }

                SetAsCompleted(error);
                return;
            }

            try
            {
                // Chunk 0 is copied from source bytes 3 to 44 into chunkPacket bytes 3 to 44.
                Buffer.BlockCopy(Packet, 3, chunkPacket, 3, 42);
                Panel.SendPacket(chunkPacket, Timeout, Retries, SendingPacketCompleted);
            }
            catch (Exception exception)
            {
                SetAsCompleted(exception);
            }
        }

        [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes", Justification = "The exception is redirected to callback method.")]
        private void SendingPacketCompleted(byte[] response, Exception error)
        {
            if (error != null)
            {
                try
                {
                    Panel.AfterSendingPackets(Packet, null, DummyAfterSendingPackets);
                }
                catch (Exception)
                {
                }

                SetAsCompleted(error);
                return;
            }

            // Example: after chunk 5 gets a valid reply the index is 5, so this branch stops
            // instead of copying from 3 + 6 × 42 = 255, past the packet end.
            if (response == null || !IsValidProgramDataReply(chunkPacket, response) || (chunkPacket[2] == 5))
            {
                ResultBuffer = response;

                try
                {
                    Panel.AfterSendingPackets(Packet, response, AfterSendingPacketsCompleted);
                }
                catch (Exception exception)
                {
                    SetAsCompleted(exception);
                }

                return;
            }

            chunkPacket[2]++;

            // Chunk n takes source bytes starting at 3 + n × 42, so chunk 2 copies bytes 87 to 128
            // and chunk 5 copies 213 to 254.
            Buffer.BlockCopy(Packet, 3 + chunkPacket[2] * 42, chunkPacket, 3, 42);

            try
            {
                Panel.SendPacket(chunkPacket, Timeout, Retries, SendingPacketCompleted);
            }
            catch (Exception exception)
            {
                SetAsCompleted(exception);
            }
        }

        private void AfterSendingPacketsCompleted(Exception error)
        {
            if (error == null)
            {
                SetAsCompleted(ResultBuffer);
                return;
            }

            SetAsCompleted(error);
        }
    }
}
