/*
 * Runs one request through an IPacketsSender as a chain of callbacks and completes this async
 * result with the reply bytes or an error. Start calls the sender's before hook. Its completion
 * sends the packet, and the send completion stores the reply in ResultBuffer and calls the after
 * hook, whose completion finishes with that buffer. When a step fails, the after hook is still
 * called with a null result and a no-op callback, its own exceptions are swallowed, and the
 * earlier error is what completes the operation.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using Ace.Utilities;

namespace Ace.Ats
{
    /// <summary>
    /// Class used to send sync messages and wait for the return packet or any
    /// type code.
    /// </summary>
    /// <typeparam name="S">A type that only can be implemented with IPacketsSender interface.</typeparam>
    internal class AsyncSend<S> : AsyncResult<byte[]>
        where S : IPacketsSender
    {
        /// <summary>
        /// The sender all three stages go through, and the request each stage receives; Timeout and
        /// Retries are passed only to SendPacket.
        /// </summary>
        protected internal readonly S Panel;
        protected internal readonly byte[] Packet;
        protected internal readonly int Timeout;
        protected internal readonly int Retries;

        internal AsyncSend(S panel, byte[] packet, int timeout, int retries, AsyncCallback callback, object state)
            : base(callback, state)
        {
            Panel = panel;
            Packet = packet;
            Timeout = timeout;
            Retries = retries;
        }

        /// <summary>
        /// Not set by the constructor; AtsLanDevice.EndSend passes it with the reply bytes to
        /// Utilities.AnalyseResult to build the message.
        /// </summary>
        internal IMessageFactory Factory
        {
            get;
            set;
        }

        /// <summary>
        /// Holds the reply between the send completion and the after-hook completion, which
        /// receives only an error.
        /// </summary>
        protected internal byte[] ResultBuffer
        {
            get;
            set;
        }

        [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes", Justification = "The exception is redirected to callback method.")]
        internal virtual void Start()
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

        /// <summary>
        /// Returns true only for AtsFaultException; every other exception type gives false.
        /// </summary>
        protected override bool IsAcceptableException(Exception exception)
        {
            return exception is AtsFaultException;
        }

        /// <summary>
        /// Callback for after hooks run on error paths; the operation is already being completed
        /// with the earlier error, so any cleanup error is dropped.
        /// </summary>
        private static void DummyAfterSendingPackets(Exception error)
        {
            // To clean up after any possible error. This function should be called as AsyncReturn.
        }

        [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes", Justification = "The exception is redirected to callback method.")]
        private void BeforeSendingPacketsCompleted(Exception error)
        {
            if (error != null)
            {
                try
                {
                    // Cleanup runs before SetAsCompleted so the sender can undo what its before
                    // hook set up; a throw here must not replace the original error.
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
                Panel.SendPacket(Packet, Timeout, Retries, SendingPacketCompleted);
            }
            catch (Exception exception)
            {
                // A synchronous throw from SendPacket takes the same path as a reported send
                // error, so the after hook still runs.
                SendingPacketCompleted(null, exception);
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

            try
            {
                // Stored before the call because AfterSendingPacketsCompleted receives only an
                // error and reads the reply from here.
                ResultBuffer = response;
                Panel.AfterSendingPackets(Packet, response, AfterSendingPacketsCompleted);
            }
            catch (Exception exception)
            {
                SetAsCompleted(exception);
            }
        }

        private void AfterSendingPacketsCompleted(Exception error)
        {
            // A null reply with no error still completes successfully; AtsLanDevice.EndSend turns
            // that null into a TimeoutException.
            if (error == null)
            {
                SetAsCompleted(ResultBuffer);
                return;
            }

            SetAsCompleted(error);
        }
    }
}
