/*
 * Implements the callback contract through which the job server notifies a connected comm client,
 * together with the client-side object that receives those notifications. Each one-way operation
 * raises its matching event with BeginInvoke, so the handler runs on a thread-pool thread and the
 * WCF call returns without waiting for it.
 */
using System;
using System.CodeDom.Compiler;
using System.ServiceModel;
using System.ServiceModel.Description;

namespace RemotingJobServer
{
    [ServiceContract]
    public interface ICommServer
    {
        event OnNewJobDelegate OnNewJob;
        event OnAbortJobDelegate OnAbortJob;
        event OnActiveDelegate OnActive;

        [OperationContract(IsOneWay = true)]
        void NewJob();

        [OperationContract(IsOneWay = true)]
        void AbortJob(string sDBName, int lPanelTypeID, int lJobID);

        [OperationContract(IsOneWay = true)]
        void Active();
    }

    /// <summary>
    /// Reentrant lets this object accept these callbacks while its channel is busy with an outgoing
    /// call to the job server.
    /// </summary>
    [ServiceBehavior(ConcurrencyMode = ConcurrencyMode.Reentrant)]
    public class CommServer : MarshalByRefObject, ICommServer
    {       
        public override object InitializeLifetimeService()
        {
            return null;
            // Returning null designates an infinite non-expiring lease.
            // We must therefore ensure that RemotingServices.Disconnect() is called when
            // it's no longer needed otherwise there will be a memory leak.
        }

        #region events
        public event OnNewJobDelegate OnNewJob;
        public event OnAbortJobDelegate OnAbortJob;
        public event OnActiveDelegate OnActive;
        #endregion

        #region methods
        /// <summary>
        /// Each event needs exactly one handler before its operation arrives: BeginInvoke on a null
        /// event throws, and BeginInvoke on a delegate with several targets throws
        /// ArgumentException.
        /// </summary>
        public void NewJob()
        {
            OnNewJob.BeginInvoke(null, null);
        }

        public void AbortJob(string sDBName, int lPanelTypeID, int lJobID)
        {
            OnAbortJob.BeginInvoke(sDBName, lPanelTypeID, lJobID, null, null);
        }

        public void Active()
        {
            OnActive.BeginInvoke(null, null);
        }
        
        #endregion
    }
}
