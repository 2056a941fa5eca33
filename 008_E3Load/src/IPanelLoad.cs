/*
 * Declares the panel operations a job server calls: initialisation, job formatting, call-in jobs,
 * security keys and saving panel data. NXLoad overrides several of these same signatures.
 */
namespace E3Load {
    using System;
    using System.Collections.Generic;
    
    
    /// <summary>
    /// Used by the Job Server to get panel data and send panel data.
    /// </summary>
    public interface IPanelLoad {
        
        void ChangeJobStatus(string scConnect, ref object varJob);
        
        void PanelInit(string scConnect, out object varPropertyGroup, out object varPropertyList);
        
        void FormatJob(string scConnect, int lPanelPKID, int lJobPKID, object[] pvPanelType, int newPanelTemplateID, ref global::RemotingJobServer.JobData pvData);
        
        void SavePanelData(ref global::RemotingJobServer.JobData varJobData);
        
        /// <summary>
        /// plJobID is out, so every implementation must assign it; pvData is ref and carries the
        /// job back.
        /// </summary>
        void GetCallinJob(string scConnect, string scPanelAccount, string scExtFieldValue, int lFolderID, int lJobTypeID, int lExistingAcctJobTypeID, int lNewPanelTemplateID, string scPanelVersion, string serialNumber, out int plJobID, object[] pvPanelType, ref global::RemotingJobServer.JobData pvData);
        
        void GetSecurityKeys(string scConnect, string scPanelAccount, string serialNumber, object[] pvData, ref string[] pvKeys);

        void CreateSubModuleJob(string scConnect);
        
        void SavePanelBlobData(ref global::RemotingJobServer.JobData varJobData);
        
        /// <summary>
        /// Exceptions are exposed as a list rather than thrown; NXLoad's SavePanelData adds
        /// per-detail failures to m_Errors and carries on.
        /// </summary>
        List<System.Exception> Errors {
            get;
        }
    }
}
