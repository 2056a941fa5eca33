using System;

namespace EDUIWorkflowInterfaces
{
    public interface IJob
    {
        bool AllowEarlyCallin { get; set; }
        int DoHangupRedial { get; set; }
        int HowToCallID { get; set; }
        int ID { get; set; }
        DateTime LastPanelContactDate { get; set; }
        string Owner { get; set; }
        string PanelPhone { get; set; }
        bool SetCurrentTime { get; set; }
        int DealerLockSetting { get; set; }
        DateTime StartTime { get; set; }
        ILookupString Status { get; set; }
        bool StayOnLine { get; set; }
        DateTime StopTime { get; set; }
        int TypeID { get; set; }
        bool UseUnassignedCommChannel { get; set; }
        IAccountFolder Folder { get; set; }
        IPanel Panel { get; set; }
        object PanelSecurity { get; set; }
        IJobDetails Details { get; set; }
        int OEMState { get; set; }
        int Progress { get; set; }
        string JOBServerName { get; set; }
        string CommServerName { get; set; }
        int TimeOffset { get; set; }
        bool EnableDiffTracking { get; set; }
        string ReturnedValue { get; set; }
        string FullAccountNumber { get; set; }
    }

    public interface IJobDetail
    {
        int JobID { get; set; }
        PROPERTYACTION PropertyAction { get; set; }
        string PropertyID { get; set; }
        bool IsSubModule { get; set; }
        string SubModDescendentID { get; set; }
    }

    public interface IJobTemplate
    {
        int ID { get; set; }
        string Description { get; set; }
        string Name { get; set; }
        int PanelTypeID { get; set; }
        IJobDetails Details { get; set; }
        bool IsCustom { get; set; }
        bool IsSystem { get; set; }
        int JobID { get; set; }
        int OEMState { get; set; }
        bool EnableDiffTracking { get; set; }
        bool SetPanelTime { get; set; }
    }

    public interface IJobHistory
    {
        string Account { get; set; }
        int AccountExtID { get; set; }
        string JobCommTime { get; set; }
        byte JobTypeID { get; set; }
        string Owner { get; set; }
        int PanelID { get; set; }
        int PanelTypeID { get; set; }
        int PKID { get; set; }
        int StatusID { get; set; }
    }

    public interface IJobHistoryData
    {
        object HistoryValue { get; set; }
        int JobTypeID { get; set; }
        int PKID { get; set; }
        string PropStringID { get; set; }
        string PropName { get; set; }
    }

    public interface IJobHistPropData
    {
        object HistoryValue { get; set; }
        string JobCommTime { get; set; }
        int JobTypeID { get; set; }
        int PKID { get; set; }
        string PropertyStringID { get; set; }
        string PropName { get; set; }
    }

    public interface IJobSecurityData
    {
        bool BoolValue { get; set; }
        int DataTypeID { get; set; }
        DateTime DateValue { get; set; }
        float FloatValue { get; set; }
        int IntValue { get; set; }
        string PropertyStringID { get; set; }
        string StringValue { get; set; }
        int TinyIntValue { get; set; }
    }

    /// <summary>
    /// An ID with a display name and a tooltip, such as a job status or a panel status.
    /// </summary>
    public interface ILookupString
    {
        int ID { get; set; }
        string Name { get; set; }
        string Tooltip { get; set; }
    }
}
