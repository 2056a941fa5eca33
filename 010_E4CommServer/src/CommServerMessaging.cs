using ProcessMessaging;
using System;
using System.Diagnostics;
using System.Threading;

namespace E4CommServer
{
    public class CommServerMessaging : IDisposable
    {
        #region Public Members

        public event OnMessageReceivedDelegate OnMessageReceived;

        public CommServerMessaging(String sendChannelName, String receiveChannelName)
        {
            if ((null != receiveChannelName) && (receiveChannelName.Length > 0))
            {
                bool bNewOne;
                // The named mutex makes the receive channel exclusive. If bNewOne is false,
                // another instance already holds the name and construction fails before any
                // channel is opened.
                m_MessageMutex = new Mutex(true, "CommServerMessaging_" + receiveChannelName, out bNewOne);
                if (!bNewOne)
                {
                    throw new System.ArgumentException("Receive Channel name already in use.", "receiveChannelName");
                }

                // A zero timeout tests ownership without blocking.
                if (!m_MessageMutex.WaitOne(0, false))
                {
                    throw new System.ArgumentException("Receive Channel mutex not available.", "receiveChannelName");
                }
            }

            // A null or empty name skips that channel, which allows send-only or receive-only
            // instances.
            if ((null != sendChannelName) && (sendChannelName.Length > 0))
            {
                msgSendChannel = new MemoryMappedFileChannel(sendChannelName);
            }
            if ((null != receiveChannelName) && (receiveChannelName.Length > 0))
            {
                msgRecvChannel = new MemoryMappedFileChannel(receiveChannelName);

                updateThread = new Thread(new ThreadStart(MessageThreadProc));
                // Background, so this thread never keeps the process alive.
                updateThread.IsBackground = true;
                updateThread.Start();
            }
        }

        public void SendMessage(object message)
        {
            if (null == msgSendChannel)
            {
                throw new InvalidOperationException("You cannot send a message without specifing a sending channel.");
            }

            try
            {
                // Empty channel of any messages that have not been received.
                msgSendChannel.Receive(new TimeSpan(1));
            }
            catch (Exception ePurge)
            {
                // A failed purge is only traced. The send still goes ahead.
                Trace.WriteLine("CommServerMessaging.SendMessage: " + ePurge.ToString());
            }

            msgSendChannel.Send(message);
        }

        public object ReceivedMessage { get { return receivedMessage; } }

        #region IDisposable Members

        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }

        #endregion
        #endregion

        #region Private Members

        private object receivedMessage;
        private Thread updateThread;
        private bool bAllowShutdown = false;
        private Mutex m_MessageMutex;

        private MemoryMappedFileChannel msgRecvChannel;
        private MemoryMappedFileChannel msgSendChannel;

        private void MessageThreadProc()
        {
            object newMessage = null;

            do
            {
                try
                {
                    // The one-second timeout bounds how long the loop takes to see bAllowShutdown
                    // after Dispose sets it.
                    newMessage = msgRecvChannel.Receive(TimeSpan.FromMilliseconds(1000));
                }
                catch (Exception)
                {
                    newMessage = null;
                }

                // If this was a timeout, newMessage will be NULL and no update will be processed.
                if (null != newMessage)
                {
                    if (null == receivedMessage)
                    {
                        receivedMessage = newMessage;
                    }
                    else
                    {
                        lock (receivedMessage) {receivedMessage = newMessage;}
                    }

                    // Only trigger the event AFTER we have gotten the update message.
                    if (null != OnMessageReceived)
                    {
                        // Handlers run on the background receive thread, not the caller's thread.
                        OnMessageReceived(receivedMessage);
                    }
                }
            } while (false == bAllowShutdown);
        }

        #endregion
        #region IDisposable Members

        // Track whether Dispose has been called.
        private bool disposed = false;

        // Implement IDisposable.
        // Do not make this method virtual.
        // A derived class should not be able to override this method.
        protected void Dispose(bool disposing)
        {
            // Check to see if Dispose has already been called.
            if (!this.disposed)
            {
                // If disposing equals true, dispose all managed 
                // and unmanaged resources.
                if (disposing)
                {
                    // The flag is set before the join so the loop can exit after its current
                    // receive returns.
                    bAllowShutdown = true;
                    // ReleaseMutex throws unless the calling thread owns the mutex, so Dispose
                    // must run on the thread that constructed this object. The constructor took it
                    // twice (owned at creation, then WaitOne); a mutex still owned keeps its name
                    // taken under Mono, so a later instance in this process could not start.
                    if (null != m_MessageMutex)
                    {
                        m_MessageMutex.ReleaseMutex();
                        m_MessageMutex.ReleaseMutex();
                        m_MessageMutex.Close();
                    }

                    if (null != updateThread)
                    {
                        // Ten seconds covers several one-second receive timeouts before the thread
                        // is aborted.
                        if (false == updateThread.Join(10000))
                        {
                            updateThread.Abort();
                        }

                        updateThread = null;
                    }
                }
            }

            this.disposed = true;
        }

        #endregion
    }
}
