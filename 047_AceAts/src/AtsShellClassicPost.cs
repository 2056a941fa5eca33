/*
 * Decorator over the parent sender that wraps each outgoing packet with Utilities.WrapLanPost for
 * its device type and address before passing it on. The before and after hooks are forwarded
 * unchanged, so they see the unwrapped packet. A failure while wrapping is reported through the
 * send callback with a null reply instead of being thrown, so callers such as AsyncSend run their
 * error path.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using Ace.Utilities;

namespace Ace.Ats
{
    internal class AtsShellClassicPost : IPacketsSender
    {
        private readonly IPacketsSender parent;
        private readonly AtsLanDeviceType deviceType;
        private readonly int address;

        internal AtsShellClassicPost(IPacketsSender parent, AtsLanDeviceType type, int address)
        {
            this.parent = parent;
            deviceType = type;
            this.address = address;
        }

        void IPacketsSender.BeforeSendingPackets(byte[] packet, AsyncReturn completed)
        {
            parent.BeforeSendingPackets(packet, completed);
        }

        [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes", Justification = "The exception is forwarded to callback method.")]
        void IPacketsSender.SendPacket(byte[] packet, int timeout, int retries, AsyncReturn<byte[]> completed)
        {
            try
            {
                packet = Utilities.WrapLanPost(deviceType, address, packet);
            }
            catch (Exception error)
            {
                completed(null, error);
                return;
            }

            parent.SendPacket(packet, timeout, retries, completed);
        }

        void IPacketsSender.AfterSendingPackets(byte[] packet, byte[] result, AsyncReturn completed)
        {
            parent.AfterSendingPackets(packet, result, completed);
        }
    }
}
