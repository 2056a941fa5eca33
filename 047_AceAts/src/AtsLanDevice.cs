/*
 * Shared core of the LAN device wrappers: it checks that the parent can find LAN senders, records
 * type and address, and builds sender chains on demand. Each send or post asks the parent for a
 * sender keyed by this device's own type and address. Nested devices therefore wrap a packet once
 * per level, innermost device first.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using Ace.Utilities;

namespace Ace.Ats
{
    internal sealed class AtsLanDevice
    {
        private readonly int protocolType;
        private readonly AtsLanDeviceType type;

        internal AtsLanDevice(ISender parent, AtsLanDeviceType type, int address)
        {
            // The parent must implement IAtsLanFinder; the protocol type is read from it once here
            // and kept.
            if (parent == null)
                throw new ArgumentNullException("parent", Resources.MissingParentDevice);

            IAtsLanFinder finder = parent as IAtsLanFinder;
            if (finder == null)
                throw new ArgumentException(Resources.TheValueIsNotSupported, "parent");

            protocolType = finder.GetProtocolType();
            Parent = parent;
            this.type = type;
            Address = address;
        }

        internal ISender Parent
        {
            get;
            private set;
        }

        internal int Address
        {
            get;
            private set;
        }

        internal int ProtocolType
        {
            get { return protocolType; }
        }

        internal static IMessage EndSend(IAsyncResult asyncResult)
        {
            // Throws InvalidCastException for any IAsyncResult that was not created as an
            // AsyncSend<IPacketsSender>.
            AsyncSend<IPacketsSender> async = (AsyncSend<IPacketsSender>)asyncResult;
            Exception exception = ((AsyncResult)async).End();

            if (exception != null)
                throw exception;

            byte[] data = async.Result;
            // A completed send with no reply bytes is reported as a timeout rather than as a null
            // message.
            if (data == null)
                throw new TimeoutException(Resources.NoResponse);

            return Utilities.AnalyseResult(async.Factory, data);
        }

        internal IPacketsSender GetAtsLanSend(AtsLanDeviceType type, int address)
        {
            // A fresh wrapper is built on every call, layered over the parent's sender for this
            // device.
            return new AtsShellClassicSend(GetParentSend(), type, address);
        }

        internal IPacketsSender GetAtsLanPost(AtsLanDeviceType type, int address)
        {
            return new AtsShellClassicPost(GetParentPost(), type, address);
        }

        internal IAsyncResult BeginSend(IMessage message, int timeout, int retries, AsyncCallback callback, object state)
        {
            return Utilities.StartAsyncSend<IPacketsSender>(ProtocolType, GetParentSend(), message, timeout, retries, callback, state);
        }

        internal IAsyncResult BeginPost(IMessage message, AsyncCallback callback, object state)
        {
            // Posts go out with timeout 0 and retries 0.
            return Utilities.StartAsyncSend<IPacketsSender>(ProtocolType, GetParentPost(), message, 0, 0, callback, state);
        }

        private IPacketsSender GetParentSend()
        {
            return (Parent as IAtsLanFinder).GetAtsLanSend(type, Address);
        }

        private IPacketsSender GetParentPost()
        {
            return (Parent as IAtsLanFinder).GetAtsLanPost(type, Address);
        }
    }
}
