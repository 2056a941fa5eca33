/*
 * Base for byte channels that report to at most one listener, held through a weak reference so the
 * channel never keeps that listener alive. A subclass implements Write and calls DataReceived when
 * bytes arrive. DataReceived passes them to the listener on the caller's thread. Anything the
 * listener throws goes to ForwardException, which reports it to OnError on a thread-pool thread.
 * AddListener and RemoveListener change the listener under a lock and throw once the channel is
 * disposed; an explicit Dispose also drops the listener, so later deliveries do nothing.
 */
#region Using Directives

using System;
using System.Diagnostics.CodeAnalysis;
using System.Threading;

#endregion

namespace Ace.Communication
{
    public abstract class AbstractCommunicationChannel : ICommunicationChannel, IDisposable
    {
        #region Write(byte[], int, int)

        /// <summary>
        /// Subclass contract: send count bytes of buffer starting at offset.
        /// </summary>
        public abstract void Write(Byte[] buffer, Int32 offset, Int32 count);

        #endregion

        #region Listeners

        /// <summary>
        /// Target is null when no listener is registered or the registered one has been collected;
        /// the WeakReference object itself is the lock for changing it.
        /// </summary>
        private readonly WeakReference communicationChannelListener = new WeakReference(null);

        #endregion

        #region Destructor

        ~AbstractCommunicationChannel()
        {
            // Finalizer path: passes false so the listener reference is left alone.
            Dispose(false);
        }

        #endregion

        #region AddListener(ICommunicationChannelListener)

        /// <summary>
        /// Keep a weak reference to the communication manager listener.
        /// The reason for the WeakReference is to avoid both a dependency and a memory leak.
        /// If the listener is deleted and not removed this reference is anyway removed by the GC.
        /// A strong reference would cause a dependency from the comunication manager to the
        /// listener and thus create a potential memory leak.
        /// </summary>
        public Boolean AddListener(ICommunicationChannelListener listener)
        {
            if (disposed)
            {
                throw new ObjectDisposedException("AbstractCommunicationChannel");
            }
            if (null == listener)
            {
                throw new ArgumentNullException("listener");
            }

            Boolean result;
            // A second listener is refused (false) rather than replacing the first; once the first
            // is removed or collected, Target reads null and a new one is accepted.
            lock (this.communicationChannelListener)
            {
                result = (null == this.communicationChannelListener.Target);
                if (result)
                {
                    this.communicationChannelListener.Target = listener;
                }
            }
            return result;
        }

        #endregion

        #region RemoveListener(ICommunicationChannelListener)

        public Boolean RemoveListener(ICommunicationChannelListener listener)
        {
            if (disposed)
            {
                throw new ObjectDisposedException("AbstractCommunicationChannel");
            }

            Boolean result;
            lock (this.communicationChannelListener)
            {
                // Reference comparison against the stored object, so only the registered instance
                // clears it; passing null when none is set also returns true.
                result = (listener == this.communicationChannelListener.Target);
                if (result)
                {
                    this.communicationChannelListener.Target = null;
                }
            }
            return result;
        }

        #endregion

        #region Dispose()

        public void Dispose()
        {
            Dispose(true);
            // After an explicit dispose the finalizer has nothing left to do, so it is skipped.
            GC.SuppressFinalize(this);
        }

        #endregion

        #region ForwardException(Exception)

        [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes", Justification = "The client code to handle exceptions shall not throw any exception but " +
            "if it ever happen they are silently dropped.")]
        protected void ForwardException(Exception exception)
        {
            // Target is read once into a local without the lock, which keeps the listener alive
            // and unchanged between the null check and the call.
            ICommunicationChannelListener listener = this.communicationChannelListener.Target as ICommunicationChannelListener;
            if (null != listener)
            {
                // OnError runs on a pool thread, so the thread that called DataReceived returns
                // without waiting for error handling.
                ThreadPool.QueueUserWorkItem(
                    state =>
                    {
                        // Critical: Dropped exceptions
                        try
                        {
                            // false marks the exception as not terminating the process.
                            listener.OnError(this, new UnhandledExceptionEventArgs(exception, false));
                        }
                        catch (Exception)
                        {
                        }
                    },
                    this
                );
            }
        }

        #endregion

        #region DataReceived(Byte[], Int32, Int32)

        /// <summary>
        /// Forward the data received from the communication channel to its consumer.
        /// </summary>
        [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes", Justification = "The client code shall not throw any exception but " +
            "if it ever happen they are forwarded to the handler.")]
        protected void DataReceived(Byte[] buffer, Int32 offset, Int32 count)
        {
            ICommunicationChannelListener listener = this.communicationChannelListener.Target as ICommunicationChannelListener;
            if (null != listener)
            {
                try
                {
                    // Runs synchronously on the subclass's thread; a throwing listener does not
                    // break the subclass's receive path, because the exception is rerouted to
                    // OnError.
                    listener.OnData(this, new CommunicationChannelDataReceivedEventArgs(buffer, offset, count));
                }
                catch (Exception exception)
                {
                    ForwardException(exception);
                }
            }
        }

        #endregion

        #region Dispose(Boolean)

        protected virtual void Dispose(Boolean explicitDispose)
        {
            // Makes repeated Dispose calls no-ops.
            if (disposed) return;

            if (explicitDispose)
            {
                // Cleared only on explicit dispose; afterwards DataReceived and ForwardException
                // find no listener and do nothing.
                this.communicationChannelListener.Target = null;
            }

            disposed = true;
        }

        /// <summary>
        /// Set once by Dispose(Boolean) and checked only by AddListener and RemoveListener.
        /// </summary>
        private Boolean disposed;

        #endregion
    }
}
