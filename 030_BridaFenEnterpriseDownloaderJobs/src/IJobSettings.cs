/*
 * Declares job settings indexable by JOBSETTING_ID or int, with job status, raw object data, and
 * updates from a panel session or from verification values.
 */
namespace BridaFen.Enterprise.Downloader.Jobs
{
    public interface IJobSettings
    {
        IJobSetting this[JOBSETTING_ID settingID] { get; }
        IJobSetting this[int settingID] { get; }
        void SetJobStatus(RemotingJobServer.JOBSTATUS status, int resultCode);
        int JobStatus { get; }
        BridaFen.Enterprise.Downloader.Panels.IPanelTypeInfo PanelType { get; }
        void Clear();
        object[] RawData { get; set; }
        string FileName { get; }
        void UpdateResultJobSettings(BridaFen.Enterprise.Downloader.Panels.Session.IPanelSession jobSessionInfo);
        void UpdateReturnValForDisplay(string val);
        void UpdateVerificationJobSetting(JOBSETTING_ID settingID, object val);
        /// <summary>
        /// Both action and val are passed by ref, so implementations may change both for the
        /// caller.
        /// </summary>
        void ProcessVerificationJobSetting(string propID, ref RemotingJobServer.PROPERTYACTION action, ref object val);
    }
}
