using System;
using Ace.Utilities;

namespace Ace.Ats
{
    /// <summary>
    /// Class for sending broadcast messages to all units in an ATS system.
    /// </summary>
    public class AtsUnitBroadcast : ISender
    {
        /// <summary>
        /// Address zero is used with the Broadcast device type to reach all units.
        /// </summary>
        private const byte BroadcastAddress = 0x00;
        private readonly AtsLanDevice lan;

        /// <summary>Initializes a new instance of the <see cref="AtsUnitBroadcast"/> class.</summary>
        /// <param name="parent">The parent device. Only <see cref="AtsShellClassicMachine"/> devices are acceptable.</param>
        public AtsUnitBroadcast(ISender parent)
        {
            lan = new AtsLanDevice(parent, AtsLanDeviceType.Broadcast, BroadcastAddress);
        }

        /// <summary>
        /// Gets the ISender device immediately beyond this one.
        /// </summary>
        /// <returns>The parent device.</returns>
        public ISender Parent { get { return lan.Parent; } }

        /// <summary>Starts sending a tone message (asynchronous version).</summary>
        /// <param name="message">The tone message.</param>
        /// <param name="timeout">no matter.</param>
        /// <param name="retries">no matter.</param>
        /// <param name="callback">An optional asynchronous callback, to be called when send has completed</param>
        /// <param name="state">A user-provided object that distinguishes this particular asynchronous send request from other requests</param>
        public IAsyncResult BeginSend(IMessage message, int timeout, int retries, AsyncCallback callback, object state)
        {
            // A broadcast is posted and gets no reply, so a non-zero timeout or retry count is
            // rejected rather than ignored.
            if (timeout != 0)
                throw new System.ArgumentOutOfRangeException("timeout");

            if (retries != 0)
                throw new System.ArgumentOutOfRangeException("retries");

            // The post path passes timeout and retries as zero.
            return lan.BeginPost(message, callback, state);
        }

        /// <summary>Ends a pending asynchronous send.</summary>
        /// <param name="asyncResult">
        /// The reference to the pending asynchronous send.
        /// </param>
        /// <returns>- returns always null (no expect a response).</returns>
        public IMessage EndSend(IAsyncResult asyncResult)
        {
            // A failed post is rethrown here. A successful one always returns null, because there
            // is no reply to parse.
            Exception exception = ((AsyncResult)asyncResult).End();
            if (exception != null)
                throw exception;

            return null;
        }
    }
}
