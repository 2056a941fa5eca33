/*
 * Declares the delegate types behind the events raised by CommServer and JobServer. Each one
 * mirrors the parameters of its matching service operation, so a handler receives the call's
 * arguments and fills the ref and out values that WCF sends back to the caller.
 */
using System;

namespace RemotingJobServer
{
    public delegate void OnNewJobDelegate();

    public delegate void OnAbortJobDelegate(string sDBName, int lPanelTypeID, int lJobID);

    public delegate void OnActiveDelegate();

    /// <summary>
    /// The handler gets the caller's callback channel by ref and sets dwCookie, which identifies
    /// that client in later logoff, get-job and call-in calls.
    /// </summary>
    [CLSCompliant(false)] // as a result of uint params
    public delegate void OnCommLogonDelegate(ref ICommServer pCommSink, string scEDCommID, int lCommTypeID, ref string[] pvUserList, ref uint dwCookie);

    [CLSCompliant(false)] // as a result of uint params
    public delegate void OnCommLogoffDelegate(uint dwCookie);

    /// <summary>
    /// The handler must assign all three out values and may replace pvData with the job's settings
    /// and details.
    /// </summary>
    [CLSCompliant(false)] // as a result of uint params
    public delegate void OnGetJobDelegate(uint dwCookie, out string psDBName, out int plPanelTypeID, out int plJobID, ref JobData pvData);

    public delegate void OnCompletedJobDelegate(JobData pvData);

    public delegate void OnJobStatusReportDelegate(string sDBName, int lPanelTypeID, int lJobID, int lJobStatusID, int lJobProgress);

    [CLSCompliant(false)] // as a result of uint params
    public delegate void OnCallinJobDelegate(uint dwCookie, int lPanelTypeID, string sPanelAccount, string sExtFieldValue, string serialNumber, out string psDBName, out int plJobID, ref JobData pvData);

    public delegate void OnGetSecurityKeysDelegate(int lPanelTypeID, string sPanelAccount, string serialNumber, ref string[] pvKeys);

    public delegate void OnGetEncryptionKeyDelegate(int panelTypeID, string serialNumber, ref string encryptionKey);

    /// <summary>
    /// JobServer.GetDBOption passes an empty string in RetValue and returns whatever the handler
    /// leaves there.
    /// </summary>
    public delegate void OnGetDBOptionDelegate(string strKey, ref string RetValue);

    public delegate void OnSetPanelTime_FailedDelegate(ref string RetValue);
}
