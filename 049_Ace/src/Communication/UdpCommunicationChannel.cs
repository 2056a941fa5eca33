using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;

namespace Ace.Communication
{
    /// <summary>
    /// This is an asynchronous version of the UDP communication channel.
    /// 
    /// It handles the redirection of the UDP traffic from the driver network to the IP addresses of
    /// client applications. The received data is forwarded to the consumer by using the methods
    /// that is defined in ICommunicationChannel interface.
    /// 
    /// The open, close and write commands are executed on the socket.
    /// </summary>
    public class UdpCommunicationChannel : AbstractCommunicationChannel
    {
        /// <summary>
        /// This is a redirector from the UDP Network to the communication channel in the
        /// application.
        /// </summary>
        private UdpIpSocket udpIpSocket;

        /// <summary>
        /// The destination for where the packages are shall be sent to.
        /// </summary>
        private IPEndPoint endPoint;

        /// <summary>
        /// This member is used to guarantee that all open, close and write operations are performed
        /// in a serial order.
        /// </summary>
        private object locker = new object();

        /// <summary>
        /// Initializes a new instance of the <see cref="UdpCommunicationChannel" /> class.
        /// </summary>
        public UdpCommunicationChannel()
        {
        }

        /// <summary>
        /// Gets the Internet address used by the socket.
        /// </summary>
        internal IPAddress Address
        {
            get
            {
                // This throws NullReferenceException if Open has not yet set the end point.
                // GetSocket and RemoveListener both read this value as the channel's key in the
                // listener map.
                return endPoint.Address;
            }
        }

        /// <summary>
        /// Writes the specified data to the communication channel.
        /// </summary>
        /// <param name="buffer">The data to be written.</param>
        /// <param name="offset">The index of the first byte of the buffer, which shall be sent.</param>
        /// <param name="count">The number of bytes to be sent.</param>
        public override void Write(byte[] buffer, int offset, int count)
        {
            lock (locker)
            {
                if (udpIpSocket == null)
                {
                    throw new IOException(Resources.NotConnected);
                }

                // The requested range is copied into an exact-size array because UdpIpSocket.Send
                // always sends the whole array it is given. A count of zero sends an empty
                // datagram, and an out-of-range offset or count throws in BlockCopy before
                // anything is sent.
                byte[] content = new byte[count];
                Buffer.BlockCopy(buffer, offset, content, 0, count);
                udpIpSocket.Send(content, endPoint);
            }
        }

        /// <summary>
        /// Opens the UDP connection. If a connection is already open, this method fails.
        /// </summary>
        /// <param name="hostName">
        /// A string that contains either the DNS name or an IP address for where the packages shall be sent to.
        /// </param>
        /// <param name="destinationPort">The port where the UDP packages shall be sent to.</param>
        /// <param name="receivePort">The port to be monitored for incoming UDP packages.</param>
        public void Open(string hostName, int destinationPort, int receivePort)
        {
            // Only the first address that DNS returns is used; an empty result throws
            // IndexOutOfRangeException and a lookup failure throws SocketException. The end point
            // is set only after the already-open check, so a second Open call that fails leaves
            // the destination used by Write and Close as it was.
            System.Net.IPAddress destination = Dns.GetHostAddresses(hostName)[0];

            lock (locker)
            {
                if (udpIpSocket != null)
                {
                    throw new InvalidOperationException(Resources.AlreadyOpen);
                }

                endPoint = new IPEndPoint(destination, destinationPort);

                // The socket is keyed by the receive port, so channels opened on the same
                // receivePort share one UdpClient. Within that socket each channel is keyed by its
                // destination address, because incoming datagrams are routed by their sender's
                // address.
                udpIpSocket = UdpIpSocket.GetSocket(receivePort, this);
            }
        }

        /// <summary>
        /// Closes the connection, if open. No exception is thrown if called multiple times.
        /// </summary>
        public void Close()
        {
            // This unlocked check is only a shortcut; the lock below reads the field again, so two
            // threads closing at once detach the listener only once.
            if (udpIpSocket != null)
            {
                UdpIpSocket localSocket;

                lock (locker)
                {
                    localSocket = udpIpSocket;

                    if (localSocket != null)
                    {
                        // The field is cleared before the listener is removed, so a concurrent
                        // Write now throws NotConnected instead of sending on a socket that may be
                        // about to close.
                        udpIpSocket = null;
                        localSocket.RemoveListener(this);
                    }
                }
            }
        }

        /// <summary>
        /// Called by a wrapping socket.
        /// </summary>
        /// <param name="receiveBytes">The byte array that has been received.</param>
        internal void OnRead(byte[] receiveBytes)
        {
            DataReceived(receiveBytes, 0, receiveBytes.Length);
        }

        /// <summary>
        /// Disposes the instance.
        /// </summary>
        /// <param name="explicitDispose">
        /// True if the instance is to be disposed explicitly, false if disposed by the finalizer. If
        /// this parameter is set to false then the instance is not accessible anymore.
        /// </param>
        protected override void Dispose(bool explicitDispose)
        {
            try
            {
                if (explicitDispose)
                {
                    // Close runs only on explicit disposal. The finalizer path relies on the
                    // socket's weak references to drop this channel instead.
                    Close();
                }
            }
            finally
            {
                base.Dispose(explicitDispose);
            }
        }

        /// <summary>
        /// This class represents an UDP socket listening for incoming data on a specific port.
        /// </summary>
        private class UdpIpSocket : IDisposable
        {
            /// <summary>
            /// The map holding all current sockets, keyed by their port.
            /// </summary>
            private static readonly IDictionary<int, UdpIpSocket> socketMap = new Dictionary<int, UdpIpSocket>();

            /// <summary>
            /// The port on which this socket are receiving data.
            /// </summary>
            private readonly int port;

            /// <summary>
            /// The weak (self) reference for this instance, stored in the container of active
            /// socketMap sockets. If this one is released we know it is time to release a potential
            /// hard reference used in the callback for the socket.
            /// </summary>
            private readonly WeakReference weakReference;

            /// <summary>
            /// This is the socket we are adding to the core Microsoft API UDP socket web base.
            /// </summary>
            private readonly UdpClient udpClient;

            /// <summary>
            /// We want a map to our own wrappers, so that we can redirect the incoming data
            /// correctly. This map refer to our wrappers with a weak reference and that is an
            /// important property to ensure that the application can be releasing data, even if the
            /// socket is open and waiting for data.
            /// </summary>
            private readonly IDictionary<IPAddress, WeakReference> listeners = new Dictionary<IPAddress, WeakReference>();

            /// <summary>
            /// Initializes a new instance of the <see cref="UdpIpSocket"/> class.
            /// </summary>
            /// <param name="port">The port to be used for incoming data.</param>
            public UdpIpSocket(int port)
            {
                this.port = port;

                // The weak reference are only used to access the socket in a static method for
                // invalidating the other method. The application holds a hard reference to this
                // instance but they want to reference it from the static callback they are preparing.
                this.weakReference = new WeakReference(this);

                // Binding happens in the constructor, so a port that is already in use throws
                // SocketException here. GetSocket then never adds the entry to socketMap.
                this.udpClient = new UdpClient(this.port);
                // The callback receives the weak reference rather than this object, so the pending
                // receive never holds the wrapper alive. Once Target becomes null, ReceiveCallback
                // stops rearming the receive.
                this.udpClient.BeginReceive(
                    new AsyncCallback(ReceiveCallback),
                    weakReference);
            }

            /// <summary>
            /// Disposes the instance.
            /// </summary>
            public void Dispose()
            {
                Dispose(true);

                // Notice that the 'explicitDispose' flag is always true in this design decision.
                // This is to ensure the socket is properly closed as no more references are held
                // by the objects waiting to destruct.
                //
                // Suppress finalization.
                GC.SuppressFinalize(this);
            }

            /// <summary>
            /// Gets the socket object for a given port. It asserts that the port selected has the
            /// needed configuration.
            /// </summary>
            /// <param name="port">The port to be used for incoming data.</param>
            /// <param name="udpListener">
            /// The UDP listener frame work instance that shall be used for forwarding incoming
            /// packages from the socket.
            /// </param>
            /// <returns>
            /// An instance of the 'UdpIpSocket' class, through it can be added and removed as
            /// package receiver.
            /// </returns>
            internal static UdpIpSocket GetSocket(int port, UdpCommunicationChannel udpListener)
            {
                // socketMap is always locked before listeners, both here and in Cleanup, which
                // keeps the two locks in the same order.
                lock (socketMap)
                {
                    UdpIpSocket udpIpSocket;
                    bool contained = socketMap.TryGetValue(port, out udpIpSocket);
                    if (!contained)
                    {
                        udpIpSocket = new UdpIpSocket(port);

                        socketMap.Add(port, udpIpSocket);
                    }

                    lock (udpIpSocket.listeners)
                    {
                        System.Net.IPAddress localAddress = udpListener.Address;
                        // A duplicate address is rejected only on a reused socket, because a fresh
                        // socket has an empty map. Add would throw ArgumentException for a
                        // duplicate anyway.
                        if (contained && udpIpSocket.listeners.ContainsKey(localAddress))
                        {
                            throw new ArgumentException("IPAddress already in use");
                        }

                        // The channel is held weakly, so a channel that is never closed can still
                        // be collected; GetListener later prunes its dead entry.
                        udpIpSocket.listeners.Add(localAddress, new WeakReference(udpListener));
                    }

                    return udpIpSocket;
                }
            }

            /// <summary>
            /// Removes the listener associated with a given UDP client from the socket.
            /// </summary>
            /// <param name="udpListener">The UDP listener to be removed.</param>
            internal void RemoveListener(UdpCommunicationChannel udpListener)
            {
                lock (listeners)
                {
                    System.Net.IPAddress address = udpListener.Address;
                    RemoveListener(address);
                }
            }

            /// <summary>
            /// Sends bytes from this UDP client to a given end point.
            /// 
            /// This is the actual implementation of the write operation when the setup has been made in the open.
            /// </summary>
            /// <param name="buffer">The array containing the data to be written.</param>
            /// <param name="endPoint">
            /// The end point, given as an implementation of the System.Net.EndPoint and System.Net.IPEndPoint classes.
            /// </param>
            internal void Send(byte[] buffer, IPEndPoint endPoint)
            {
                UdpClient localClient = this.udpClient;
                if (localClient == null)
                {
                    throw new IOException(Resources.NotConnected);
                }

                // The whole array is sent as one datagram, and the number of bytes sent is
                // ignored.
                localClient.Send(buffer, buffer.Length, endPoint);
            }

            /// <summary>
            /// Callback that is being invoked when new data has arrived to our receiver socket.
            /// </summary>
            /// <param name="ar">Asynchronous operation data.</param>
            private static void ReceiveCallback(IAsyncResult ar)
            {
                WeakReference weakReference = ar.AsyncState as WeakReference;
                // Target is null after Cleanup or Dispose, and in that case the receive loop ends
                // without calling EndReceive.
                UdpIpSocket wrapper = weakReference.Target as UdpIpSocket;

                if (wrapper != null)
                {
                    IPEndPoint remoteEndPoint = new IPEndPoint(IPAddress.Any, 0);
                    byte[] receivedBytes = null;

                    // For some reason data can arrive but the state of the client is not valid.
                    // The error is then forwarded to the listener of the remote end-point.
                    try
                    {
                        // If EndReceive throws, remoteEndPoint may still hold IPAddress.Any, so the error is
                        // only delivered if a listener is registered under that address.
                        receivedBytes = wrapper.udpClient.EndReceive(ar, ref remoteEndPoint);
                    }
                    catch (Exception exc)
                    {
                        wrapper.ProcessError(remoteEndPoint, exc);
                    }

                    // Look for incoming data again for infinity. This operation should be done first,
                    // as it would not leave any packages unread. If Cleanup closed the client while
                    // this callback ran, receiving ends here.
                    try
                    {
                        wrapper.udpClient.BeginReceive(
                            new AsyncCallback(ReceiveCallback),
                            weakReference);
                    }
                    catch (ObjectDisposedException)
                    {
                    }

                    if (receivedBytes != null)
                    {
                        wrapper.ProcessData(remoteEndPoint, receivedBytes);
                    }
                }
            }

            /// <summary>
            /// Final callback invoked when the ending of the asynchronous removal of the listener
            /// has been performed.
            /// </summary>
            /// <param name="ar">Asynchronous operation data.</param>
            private static void RemoveListenerAsyncCallback(IAsyncResult ar)
            {
                Action<UdpIpSocket> action = (Action<UdpIpSocket>)ar.AsyncState;
                // EndInvoke completes the asynchronous delegate call and rethrows any exception
                // raised by Cleanup on that pool thread.
                action.EndInvoke(ar);
            }

            /// <summary>
            /// Cleanup method that can be invoked from an context.
            /// </summary>
            /// <param name="socket">The socket to clean up.</param>
            private static void RemoveListenerAction(UdpIpSocket socket)
            {
                socket.Cleanup();
            }

            /// <summary>
            /// Removes a given connection's end-point from listeners and in case there are no
            /// remaining connections to listen to, the native socket is closed and resources are disposed.
            /// </summary>
            /// <param name="address">IP address of the connection to remove.</param>
            private void RemoveListener(IPAddress address)
            {
                listeners.Remove(address);

                if (listeners.Count == 0)
                {
                    // Cleanup the API instance in a thread utilizing a context different than the
                    // pertaining to function. This thread is not supposed to be monitored at
                    // any stage and should do its business entirely on its own. The intention with
                    // this operation is to ensure all IO operation initialized by the instance is
                    // finished, so that it can safely be disposed in the thread branched from the pool.
                    Action<UdpIpSocket> action = RemoveListenerAction;
                    // Cleanup takes the socketMap lock while the caller holds the listeners lock.
                    // Running it on a pool thread avoids taking the two locks in reverse order on
                    // this thread. Cleanup checks the count again because a new listener may be
                    // added in between.
                    action.BeginInvoke(this, new AsyncCallback(RemoveListenerAsyncCallback), action);
                }
            }

            /// <summary>
            /// Cleans up the native socket. This method is called from the RemoveListener method.
            /// </summary>
            private void Cleanup()
            {
                lock (socketMap)
                {
                    lock (listeners)
                    {
                        // Closing is skipped if GetSocket added a listener after the removal was
                        // scheduled, so the socket is then kept for that listener.
                        if (listeners.Count == 0)
                        {
                            socketMap.Remove(port);
                            // Clearing the target makes the pending ReceiveCallback stop rearming
                            // and makes Dispose skip the close that has already been done.
                            weakReference.Target = null;
                            udpClient.Close();
                        }
                    }
                }
            }

            /// <summary>
            /// Processes data received from a sender.
            /// </summary>
            /// <param name="remoteEndPoint">The remote end-point.</param>
            /// <param name="receivedBytes">The data received.</param>
            private void ProcessData(IPEndPoint remoteEndPoint, byte[] receivedBytes)
            {
                UdpCommunicationChannel listener = this.GetListener(remoteEndPoint);
                if (listener != null)
                {
                    listener.OnRead(receivedBytes);
                }

                // Note, if listener is not here we accept this state. This is either because the
                // listener has invalidated it's reference to the UDP wrapper or because there is no
                // established knowledge what-so-ever about this instance.
            }

            /// <summary>
            /// Processes an error received for a sender.
            /// </summary>
            /// <param name="remoteEndPoint">The remote end-point.</param>
            /// <param name="error">The error that has hit the socket.</param>
            private void ProcessError(IPEndPoint remoteEndPoint, Exception error)
            {
                UdpCommunicationChannel listener = this.GetListener(remoteEndPoint);
                if (listener != null)
                {
                    listener.ForwardException(error);
                }

                // Note, if listener is not here we accept this state. This is either because the
                // listener has invalidated it's reference to the UDP wrapper or because there is no
                // established knowledge what-so-ever about this instance.
            }

            /// <summary>
            /// Returns the listener the remote address. This is either the address to the remote
            /// socket and this is the normal case. It can also be the own one in the case of loop-
            /// back sockets.
            /// </summary>
            /// <param name="remoteEndPoint">
            /// The remote os loopback socket endpoint from where the message comes from. It can not
            /// be null.
            /// </param>
            /// <returns>An instance of the 'UdpCommunicationChannel' class or null.</returns>
            private UdpCommunicationChannel GetListener(IPEndPoint remoteEndPoint)
            {
                WeakReference weakReference;

                lock (listeners)
                {
                    if (listeners.TryGetValue(remoteEndPoint.Address, out weakReference))
                    {
                        UdpCommunicationChannel channel = weakReference.Target as UdpCommunicationChannel;
                        if (channel != null)
                        {
                            return channel;
                        }

                        // The entry's channel has been collected, so it is pruned here. If that
                        // was the last entry, this also schedules the socket's cleanup.
                        this.RemoveListener(remoteEndPoint.Address);
                    }
                }

                return null;
            }

            /// <summary>
            /// Disposes the resources.
            /// </summary>
            /// <param name="explicitDispose">
            /// True if the resources shall be disposed explicitly, false otherwise.
            /// </param>
            private void Dispose(bool explicitDispose)
            {
                if (explicitDispose)
                {
                    // If the weak reference is still alive the socket has not been cleaned up yet,
                    // so the operations have to be done here.
                    if (weakReference.Target != null)
                    {
                        // The socket must be removed from the list.
                        lock (socketMap)
                        {
                            socketMap.Remove(this.port);
                        }

                        weakReference.Target = null;
                        udpClient.Close();
                    }
                }
            }
        }
    }
}
