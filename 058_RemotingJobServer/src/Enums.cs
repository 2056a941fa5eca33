namespace RemotingJobServer
{
    /// <summary>
    /// Values are sent as plain ints, so existing numbers must not change. The gap before 31 is
    /// intentional numbering.
    /// </summary>
    public enum JOBSTATUS : int
    {
        icJOBSTATUS_PENDING = 1,
        icJOBSTATUS_QUEUING = 2,
        icJOBSTATUS_PROCESSING = 3,
        icJOBSTATUS_COMPLETED = 4,
        icJOBSTATUS_FAILED = 5,
        icJOBSTATUS_PARTIALFAILED = 6,
        icJOBSTATUS_PAUSE = 7,
        icJOBSTATUS_CANCEL = 8,
        icJOBSTATUS_EXPIRED = 9,
        icJOBSTATUS_NOTIFYING = 10,
        icJOBSTATUS_COMPLETED_LIMITED = 11,
        icJOBSTATUS_CALLBACK = 12,
        icJOBSTATUS_STAYONLINE = 13,
        icJOBSTATUS_CHANGE_ACCOUNTNUM = 31,
        icJOBSTATUS_CHANGE_ACCOUNTEXT = 32,
        icJOBSTATUS_CHANGE_ACCOUNTNUMANDEXT = 33
    }

    public enum JOBTYPE : int
    {
        JOBTYPE_DEFAULT = 0,
        JOBTYPE_FULLUPLOAD = 1,
        JOBTYPE_FULLDOWNLOAD = 2
    }

    /// <summary>
    /// JobDetail.action stores these as int. Values 3 to 5 are not defined here.
    /// </summary>
    public enum PROPERTYACTION : int
    {
        PROPERTYACTION_GET = 1,
        PROPERTYACTION_SET = 2,
        PROPERTYACTION_CHANGE_ACCOUNT = 6,
        PROPERTYACTION_CHANGE_ACCOUNTEXT = 7,
        PROPERTYACTION_CHANGE_DLCODE = 8,
        PROPERTYACTION_CHANGE_DEALERCODE = 9
    }
}
