/*
 * Defines the WCF contract that comm clients call to log on, fetch and complete jobs, report
 * progress, handle panel call-ins and look up keys and database options. It also defines a
 * single-instance service that passes each call to an event raised synchronously on the calling
 * thread. The service keeps no job state of its own, and the attached handlers fill the out and
 * ref values that WCF returns. At logon it captures the caller's ICommServer callback channel and
 * passes it to the logon handler. JobData and JobDetail carry a job's settings and per-property
 * details across the wire.
 */
using System;
using System.Reflection;
using System.ComponentModel;
using System.Runtime.Serialization;
using System.ServiceModel;
using System.ServiceModel.Description;
using System.Diagnostics;
using System.CodeDom.Compiler;

namespace RemotingJobServer
{
    [CLSCompliant(false)] // as a result of uint params
    [ServiceContract(CallbackContract=typeof(ICommServer))]
    public interface IJobServer
    {
        /// <summary>
        /// The Description text is attribute metadata only; WCF names each operation after its
        /// method.
        /// </summary>
        [OperationContract]
        [Description("E3CommLogon")]
        void EDCommLogon(string scEDCommID, int lCommTypeID, ref string[] pvUserList, ref uint dwCookie);
        
        [OperationContract]
        [Description("E3CommLogoff")]
        void EDCommLogoff(uint dwCookie);
        
        [OperationContract]
        [Description("E3GetJob")]
        void GetJob(uint dwCookie, out string psDBName, out int plPanelTypeID, out int plJobID, ref JobData pvData);

        [OperationContract]
        [Description("E3CompletedJob")]
        void CompletedJob(JobData pvData);

        [OperationContract]
        [Description("E3JobStatusReport")]
        void JobStatusReport(string sDBName, int lPanelTypeID, int lJobID, int lJobStatusID, int lJobProgress);

        [OperationContract]
        [Description("E3CallinJob")]
        void CallinJob(uint dwCookie, int lPanelTypeID, string sPanelAccount, string sExtFieldValue, string serialNumber, out string psDBName, out int plJobID, ref JobData pvData);

        [OperationContract]
        [Description("E3GetSecurityKeys")]
        void GetSecurityKeys(int lPanelTypeID, string sPanelAccount, string serialNumber, ref string[] pvKeys);

        [OperationContract]
        [Description("E3GetEncryptionKey")]
        void GetEncryptionKey(int panelTypeID, string serialNumber, ref string encryptionKey);

        [OperationContract]
        [Description("GetDBOption")]
        string GetDBOption(string strKey);

    }

    /// <summary>
    /// One JobServer instance serves every client, so the handlers attached once cover all calls.
    /// Reentrant lets a handler call back through a client's ICommServer channel during an
    /// operation, and MaxItemsInObjectGraph caps how many objects one message may serialize.
    /// </summary>
    [CLSCompliant(false)] // as a result of uint params
    [ServiceBehavior(InstanceContextMode=InstanceContextMode.Single, ConcurrencyMode=ConcurrencyMode.Reentrant, MaxItemsInObjectGraph=1048576)] 
    public class JobServer : MarshalByRefObject, IJobServer
    {
        public JobServer()
            : base()
        {
        }

        public override object InitializeLifetimeService()
        {
            return null;
            // Returning null designates an infinite non-expiring lease.
            // We must therefore ensure that RemotingServices.Disconnect() is called when
            // it's no longer needed otherwise there will be a memory leak.
        }

        #region events
        public event OnCommLogonDelegate OnCommLogon;
        public event OnCommLogoffDelegate OnCommLogoff;
        public event OnGetJobDelegate OnGetJob;
        public event OnCompletedJobDelegate OnCompletedJob;
        public event OnJobStatusReportDelegate OnJobStatusReport;
        public event OnCallinJobDelegate OnCallinJob;
        public event OnGetSecurityKeysDelegate OnGetSecurityKeys;
        public event OnGetEncryptionKeyDelegate OnGetEncryptionKey;
        public event OnGetDBOptionDelegate OnGetDBOption;
        #endregion

        #region methods

        
        /// <summary>
        /// Every event except OnCommLogon is invoked without a null check, so the host must attach
        /// a handler to each one before clients connect.
        /// </summary>
        public void EDCommLogon(string scEDCommID, int lCommTypeID, ref string[] pvUserList, ref uint dwCookie)
        {
            // The remote address is used only for the trace line.
            string proxyAddress = OperationContext.Current.Channel.RemoteAddress.ToString();
            Trace.WriteLine("EDCommLogon(): " + proxyAddress);
            // OperationContext.Current exists only during an operation, so the callback channel
            // has to be taken here rather than later.
            ICommServer pCommSink = OperationContext.Current.GetCallbackChannel<ICommServer>();

            // Without a handler the logon call fails with this message instead of returning an
            // unset cookie.
            if (OnCommLogon != null)  
                OnCommLogon(ref pCommSink, scEDCommID, lCommTypeID, ref pvUserList, ref dwCookie);
            else
                throw new Exception("OnCommLogon method not handled in server.");          
        }

        public void EDCommLogoff(uint dwCookie)
        {
            OnCommLogoff(dwCookie);
        }

        public void GetJob(uint dwCookie, out string psDBName, out int plPanelTypeID, out int plJobID, ref JobData pvData)
        {
            OnGetJob(dwCookie, out psDBName, out plPanelTypeID, out plJobID, ref pvData);
        }

        public void CompletedJob(JobData pvData)
        {
            OnCompletedJob(pvData);
        }

        /// <summary>
        /// Turns each SerializableErrorWrapper value in Details back into a COM ErrorWrapper
        /// carrying the same code; values of every other type are left as they are.
        /// </summary>
        private void FixCompletedJobData(ref JobData data)
        {
            if (data != null && data != null)
            {
                for (int i = 0; i < data.Details.Length; i++)
                {
                    object obj = data.Details[i].value;
                    if (obj is SerializableErrorWrapper)
                    {
                        data.Details[i].value = new System.Runtime.InteropServices.ErrorWrapper(((SerializableErrorWrapper)obj).ErrorCode);
                    }
                }
            }
        }

        public void JobStatusReport(string sDBName, int lPanelTypeID, int lJobID, int lJobStatusID, int lJobProgress)
        {
            OnJobStatusReport(sDBName, lPanelTypeID, lJobID, lJobStatusID, lJobProgress);
        }

        public void CallinJob(uint dwCookie, int lPanelTypeID, string sPanelAccount, string sExtFieldValue, string serialNumber, out string psDBName, out int plJobID, ref JobData pvData)
        {
            OnCallinJob(dwCookie, lPanelTypeID, sPanelAccount, sExtFieldValue, serialNumber, out psDBName, out plJobID, ref pvData);
        }

        public void GetSecurityKeys(int lPanelTypeID, string sPanelAccount, string serialNumber, ref string[] pvKeys)
        {
            OnGetSecurityKeys(lPanelTypeID, sPanelAccount, serialNumber, ref pvKeys);
        }

        /// <summary>
        /// The handler starts from an empty string, so if it does not change the value the client
        /// receives "".
        /// </summary>
        public string GetDBOption(string strKey)
        {
            string strRetValue = "";
            OnGetDBOption(strKey, ref strRetValue);
            return strRetValue;
        }

        public void GetEncryptionKey(int panelTypeId, string serialNumber, ref string encryptionKey)
        {
            OnGetEncryptionKey(panelTypeId, serialNumber, ref encryptionKey);
        }
        #endregion
    }

    /// <summary>
    /// Settings is indexed by JOBVALUES, so Settings[11] holds the job status. Details holds one
    /// entry per panel property.
    /// </summary>
    [DataContract]
    public class JobData
    {
        [DataMember]
        public object[] Settings;
        [DataMember]
        public JobDetail[] Details;

        public JobData()
        {
        }

        public JobData(object[] settings, JobDetail[] details)
        {
            this.Settings = settings;
            this.Details = details;
        }
    }

    /// <summary>
    /// Because value is typed object, DataContractSerializer can only send non-primitive values of
    /// the listed known types. Error codes therefore travel as SerializableErrorWrapper, and
    /// database nulls as DBNull.
    /// </summary>
    [DataContract]
    [KnownType(typeof(SerializableErrorWrapper))]
    [KnownType(typeof(DBNull))]
    public class JobDetail
    {
        [DataMember]
        public string id;
        [DataMember]
        public int action;
        [DataMember]
        public object value;

        public JobDetail()
        {
        }

        public JobDetail(string id, int action, object value)
        {
            this.id = id;
            this.action = action;
            this.value = value;
        }

        public JobDetail(string id, PROPERTYACTION action, object value)
        {
            this.id = id;
            this.action = (int)action;
            this.value = value;
        }

        /// <summary>
        /// Fills every slot with a new empty detail rather than null: Create(3) gives three
        /// objects, Create(0) gives an empty array, and a negative count throws OverflowException.
        /// </summary>
        public static JobDetail[] Create(int count)
        {
            JobDetail[] details = new JobDetail[count];
            for (int i = 0; i < count; i++)
            {
                details[i] = new JobDetail();
            }
            return details;
        }
    }

    /// <summary>
    /// The error code sits in a private field that is set only by the constructor. Because the type
    /// is [Serializable], the serializer writes its fields, so the code crosses the wire.
    /// </summary>
    [Serializable]
    [Obfuscation(Exclude = true)]
    public class SerializableErrorWrapper
    {
        private int m_errorCode;

        public SerializableErrorWrapper(int errorCode)
        {
            m_errorCode = errorCode;
        }

        public int ErrorCode
        {
            get { return m_errorCode; }
        }
    }
}
