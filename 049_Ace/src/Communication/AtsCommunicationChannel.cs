using System;
using System.Collections;
using System.Diagnostics.CodeAnalysis;
using System.Threading;

namespace Ace.Communication
{
    /// <summary>
    /// Handles communication with the Ibis EBS system.
    /// </summary>
    public sealed class AtsCommunicationChannel : AbstractCommunicationChannel
    {
        /// <summary>
        /// This member is used to guarantee that all forward operations run in the serial order.
        /// </summary>
        private readonly object criticalSection = new object();

        /// <summary>
        /// Holds inbound data postponed for later forwarding to the application.
        /// </summary>
        private readonly Queue queue = Queue.Synchronized(new Queue());

        /// <summary>
        /// Prefix/suffix generator.
        /// </summary>
        private static readonly NameGenerator nameGenerator = new NameGenerator("Ats500Wrapper");

        /// <summary>
        /// The shared service object.
        /// </summary>
        private static readonly WrapperService service = new WrapperService();

        /// <summary>
        /// The name of the event requested from the wrapper.
        /// </summary>
        private readonly string eventName;

        /// <summary>
        /// The event has been set when data is awaiting read.
        /// </summary>
        private readonly EventWaitHandle channelEvent;

        /// <summary>
        /// The wrapped communication channel.
        /// </summary>
        private readonly IAtsCommunicationChannel communicationChannel;

        /// <summary>
        /// Initializes a new instance of the <see cref="AtsCommunicationChannel"/> class.
        /// </summary>
        /// <param name="communicationChannel">The communication channel to be wrapped.</param>
        private AtsCommunicationChannel(IAtsCommunicationChannel communicationChannel)
        {
            // The name is unique per process through the GUID and per channel through the counter,
            // so each channel gets its own kernel event. Setup then passes that name to the native
            // side.
            this.eventName = nameGenerator.GenerateName();

            // The event is manual-reset and starts unsignalled. Resetting it is left to
            // WrapperService or the native side.
            this.channelEvent = new EventWaitHandle(false, EventResetMode.ManualReset, eventName);
            this.communicationChannel = communicationChannel;
            communicationChannel.Setup(eventName);

            // Register the reader.
            service.RegisterSignal(channelEvent, ForwardIncomingData);
        }

        /// <summary>
        /// Attempts to wrap a ICommunicationChannel object that has been entered as a 'IUnknown'
        /// pointer. This is supposed to be the CommunicationChannel class located in the EBS (C++) executable.
        /// </summary>
        /// <param name="channel">A COM instance supposed to represent the Common Channel.</param>
        /// <returns>A wrapped communication channel or null if it failed.</returns>
        public static AtsCommunicationChannel TryWrapChannel(object channel)
        {
            AtsCommunicationChannel result = null;

            // The COM object is cast and set up inside service.Process, the same context that is
            // used for every later COM call. A failed cast leaves the result null, but any other
            // exception from Setup or registration propagates.
            service.Process(delegate
            {
                try
                {
                    result = new AtsCommunicationChannel((IAtsCommunicationChannel)channel);
                }
                catch (InvalidCastException)
                {
                    // Invalid COM object, just ignore.
                }
            });

            return result;
        }

        /// <summary>
        /// Writes the given data to the channel.
        /// </summary>
        /// <param name="buffer">The data to write.</param>
        /// <param name="offset">The index of the first byte in the buffer to write.</param>
        /// <param name="count">The number of bytes in the buffer to write.</param>
        [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes", Justification = "Any exception is thrown again at the end of the method.")]
        public override void Write(byte[] buffer, int offset, int count)
        {
            // The slice is copied so the marshaller sends exactly count bytes starting at index
            // zero.
            byte[] data = new byte[count];
            Buffer.BlockCopy(buffer, offset, data, 0, count);

            // All calls must be run within the service transaction or from its thread as long as it is holding the transaction.
            // Additionally all exceptions need to be handled on our terms and forwarded to the calling thread.
            Exception exception = null;
            service.Process(delegate
            {
                try
                {
                    int written;
                    communicationChannel.Send(count, data, out written);
                }
                catch (Exception exc)
                {
                    // The exception is captured rather than thrown here, so it reaches the
                    // caller's thread instead of being raised in the service's context.
                    exception = exc;
                }
            });

            if (exception != null)
            {
                // Use internal method to preserve stack trace.
                Delegate preserveStackTrace = Delegate.CreateDelegate(typeof(ThreadStart), exception, "InternalPreserveStackTrace", false, false);
                if (preserveStackTrace != null)
                {
                    preserveStackTrace.DynamicInvoke();
                }

                throw exception;
            }
        }

        /// <summary>
        /// Releases the used resources in this communication channel.
        /// </summary>
        /// <param name="explicitDisposing">True if this channel shall be disposed.</param>
        protected override void Dispose(bool explicitDisposing)
        {
            WrapperService.Action cleanup = null;
            try
            {
                if (explicitDisposing)
                {
                    // All calls must be run within the service transaction or from its thread as
                    // long as it is holding the transaction. Additionally all exceptions need to be
                    // handled on our terms and forwarded to the calling thread.
                    service.UnregisterSignal(channelEvent);

                    service.Process(cleanup ?? (cleanup = delegate
                    {
                        communicationChannel.Cleanup();
                    }));

                    // The event is closed only after the native side has finished its cleanup,
                    // since the native side may still signal it until then.
                    this.channelEvent.Close();
                }
            }
            finally
            {
                base.Dispose(explicitDisposing);
            }
        }

        /// <summary>
        /// Forwards the next queued data to the application.
        /// </summary>
        /// <param name="state">The channel holding the queued data.</param>
        [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes", Justification = "The client code shall not throw any exception but if it ever happen they are forwarded to the handler.")]
        private static void ForwardData(object state)
        {
            AtsCommunicationChannel channel = state as AtsCommunicationChannel;
            if (channel == null)
            {
                return;
            }

            try
            {
                byte[] data;
                // Each work item takes one buffer. The lock makes dequeueing and delivery one
                // step, so buffers reach DataReceived one at a time and in the order they were
                // queued.
                lock (channel.criticalSection)
                {
                    data = (byte[])channel.queue.Dequeue();
                    channel.DataReceived(data, 0, data.Length);
                }
            }
            catch (Exception exc)
            {
                // As there is no way to forward an exception back to the native communication channel
                // we invoke the exception handler here.
                channel.ForwardException(exc);
            }
        }

        /// <summary>
        /// Receives a buffer of outstanding incoming data from the communication channel.
        /// </summary>
        [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes", Justification = "There is no method available to forward exception from the underlaying communication channel to the application.")]
        private void ForwardIncomingData()
        {
            // Each signal reads at most 1024 bytes. Anything beyond that is left to a later
            // signal.
            byte[] buffer = new byte[1024];
            int length = 0;
            try
            {
                communicationChannel.Receive(buffer.Length, buffer, out length);
            }
            catch (ThreadAbortException)
            {
                // The worker thread has been stopped, just continue.
            }
            catch (Exception exc)
            {
                this.ForwardException(exc);
            }

            // A read of zero bytes, or a failed read, queues nothing, because length stays 0.
            if (length == 0)
            {
                return;
            }

            // The array is trimmed so that DataReceived's length equals the number of bytes
            // actually read, for example 1024 down to 37.
            Array.Resize(ref buffer, length);

            // Schedule forwarding data outside of the COM transaction context.
            this.queue.Enqueue(buffer);

            // Delivery runs on the thread pool, so the application's handler never runs inside the
            // COM call context of the signal callback.
            ThreadPool.QueueUserWorkItem(ForwardData, this);
        }
    }
}
