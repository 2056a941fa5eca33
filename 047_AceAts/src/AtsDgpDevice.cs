using System;
using System.Diagnostics.CodeAnalysis;
using Ace.Utilities;

namespace Ace.Ats
{
    /// <summary>
    /// Represents a DGP device.
    /// </summary>
    /// <remarks>
    /// <para>The parent device can be only an <see cref="AtsShellClassicMachine"/>. All kinds of LANs
    /// (<see cref="AtsDefaultMachine"/>, <see cref="V8ControlPanel"/>) can, as well, have some
    /// <see cref="AtsDgpDevice"/> as children.</para>
    /// </remarks>
    public class AtsDgpDevice : ISender, IAtsLanFinder
    {
        /// <summary>
        /// Every call is forwarded to this shared helper, so this class and AtsRasDevice differ
        /// only in the device type they pass in.
        /// </summary>
        private readonly AtsLanDevice lan;

        /// <summary>
        /// Initializes a new instance of the <see cref="AtsDgpDevice"/> class.
        /// </summary>
        /// <param name="parent">The parent device (it should be an <see cref="AtsShellClassicMachine"/> device).</param>
        /// <param name="address">Device's address (<see cref="AtsDgpDevice.Address"/>).</param>
        public AtsDgpDevice(ISender parent, int address)
        {
            // Throws if parent is null or does not implement IAtsLanFinder. The parent's protocol
            // type is read once here and kept for the object's lifetime.
            lan = new AtsLanDevice(parent, AtsLanDeviceType.DGP, address);
        }

        /// <summary>Gets the device's address.</summary>
        /// <value>The device's address.</value>
        public int Address { get { return lan.Address; } }

        /// <summary>Gets the ISender device immediately beyond this one.</summary>
        /// <value>The parent device.</value>
        public ISender Parent { get { return lan.Parent; } }

        /// <summary>Starts sending a message to the ATS system (asynchronous version).</summary>
        /// <param name="message">The message to send to the ATS system.</param>
        /// <param name="timeout">Time to wait for response (milliseconds)</param>
        /// <param name="retries">Re-send attempts before returning an error</param>
        /// <param name="callback">
        /// An optional asynchronous callback, to be called when send has completed
        /// </param>
        /// <param name="state">A user-provided object that distinguishes this particular asynchronous send request from other requests</param>
        public IAsyncResult BeginSend(IMessage message, int timeout, int retries, AsyncCallback callback, object state)
        {
            // The send goes through the chain of parent senders, so this device's type and address
            // are added by a wrapper the parent supplies.
            return lan.BeginSend(message, timeout, retries, callback, state);
        }

        /// <summary>Ends a pending asynchronous send.</summary>
        /// <param name="asyncResult">
        /// The reference to the pending asynchronous send.
        /// </param>
        /// <returns>
        /// An object containing the data received from the unit,
        /// if the send operation has a response; otherwise it returns null.
        /// If the data received is a message, its type is ok or ack in the better
        /// logical case. If the message is ok its data is already parsed.
        /// </returns>
        public IMessage EndSend(IAsyncResult asyncResult)
        {
            // Throws the stored exception when the send failed, and TimeoutException when no
            // response bytes arrived, so callers never get a null from a failed send.
            return AtsLanDevice.EndSend(asyncResult);
        }

        /// <summary>
        /// Lets child devices built on this one chain a send wrapper through this device's own
        /// wrapper, one layer for each hop.
        /// </summary>
        IPacketsSender IAtsLanFinder.GetAtsLanSend(AtsLanDeviceType type, int address)
        {
            return lan.GetAtsLanSend(type, address);
        }

        /// <summary>
        /// Same chaining as the send path, but uses post wrappers, which are used for sends that
        /// expect no reply.
        /// </summary>
        IPacketsSender IAtsLanFinder.GetAtsLanPost(AtsLanDeviceType type, int address)
        {
            return lan.GetAtsLanPost(type, address);
        }

        /// <summary>
        /// Children copy this value in their constructor, so the protocol type set at the root
        /// carries down the whole chain.
        /// </summary>
        int IAtsLanFinder.GetProtocolType()
        {
            return lan.ProtocolType;
        }
    }
}
