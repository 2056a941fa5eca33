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
        icJOBSTATUS_CHANGE_ACCOUNTNUMANDEXT = 33,

        // Names the callers use for the statuses above.
        // Running: the comm server reports it while a job is being processed.
        INPROCESS = icJOBSTATUS_PROCESSING,
        // Finished: set after all panel items transferred with a success session result.
        SUCCESS = icJOBSTATUS_COMPLETED,
        COMPLETED = icJOBSTATUS_COMPLETED,
        JOBSTATUS_COMPLETED = icJOBSTATUS_COMPLETED,
        // Some panel items transferred and some failed.
        SUCCESS_WITH_WARNINGS = icJOBSTATUS_PARTIALFAILED,
        // The parsers' sensor and property checks run after the transfer and test for the two
        // statuses a transfer that got through ends with (completed, partly failed); each pair
        // below is always tested together.
        PROCESSED_OK = icJOBSTATUS_COMPLETED,
        PENDING_PROPINSERT = icJOBSTATUS_PARTIALFAILED,
        JS_A_ACTIVE = icJOBSTATUS_COMPLETED,
        JS_B_PENDING = icJOBSTATUS_PARTIALFAILED,
        Canceled = icJOBSTATUS_COMPLETED,
        PendingComLoss = icJOBSTATUS_PARTIALFAILED,
        JOBSTATUS_FINISHINGUP = icJOBSTATUS_PARTIALFAILED,
        // Failure: no items transferred, session errors, bad verification data.
        FAILED = icJOBSTATUS_FAILED,
        Failed = icJOBSTATUS_FAILED,
        Error = icJOBSTATUS_FAILED,
        JOB_ERROR = icJOBSTATUS_FAILED,
        FAIL_NO_REDIAL = icJOBSTATUS_FAILED,
        FAILED_VERIFICATION_MISMATCH = icJOBSTATUS_FAILED,
        CONFIG_IOEXPANDER_MISMATCH = icJOBSTATUS_FAILED,
        PROCESSED_CMPL = icJOBSTATUS_FAILED,
        JS_F_ERRORRESPONSE = icJOBSTATUS_FAILED,
        JOBSTATUS_INVALIDDATA = icJOBSTATUS_FAILED,
        // JobSettings.SetJobStatus always packs the result code with these two, and never with
        // HANDLE_REQUEST.
        HANDLED_CANCELED = icJOBSTATUS_CANCEL,
        REMOVED_COMPLETE = icJOBSTATUS_EXPIRED,
        HANDLE_REQUEST = icJOBSTATUS_CALLBACK
    }

    public enum JOBTYPE : int
    {
        JOBTYPE_DEFAULT = 0,
        JOBTYPE_FULLUPLOAD = 1,
        JOBTYPE_FULLDOWNLOAD = 2,

        // Names the job processors pass with a panel call-in.
        NONE = JOBTYPE_DEFAULT,
        Login = JOBTYPE_DEFAULT,
        JOB_GETPANELSNAPSHOT = JOBTYPE_FULLUPLOAD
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
        PROPERTYACTION_CHANGE_DEALERCODE = 9,

        // Names the callers use for the actions above. A get reads the value from the panel
        // (its value is null until the read returns); a set writes the value it carries.
        GET = PROPERTYACTION_GET,
        Get = PROPERTYACTION_GET,
        get = PROPERTYACTION_GET,
        READ = PROPERTYACTION_GET,
        GETPROP = PROPERTYACTION_GET,
        PA_GET = PROPERTYACTION_GET,
        PA_READ = PROPERTYACTION_GET,
        PROP_ACTION_READ = PROPERTYACTION_GET,
        PROPERTYACTION_READ = PROPERTYACTION_GET,
        PROPERTYACTION_RETRIEVE = PROPERTYACTION_GET,
        PROPERTYACTION_UPLOAD = PROPERTYACTION_GET,
        PROPACTION_UPLOADPANELVALUETOCLIENT = PROPERTYACTION_GET,
        PROPERTY_ACTION_REMOVE = PROPERTYACTION_GET,
        REMOVE = PROPERTYACTION_GET,
        Remove = PROPERTYACTION_GET,
        Retrieve = PROPERTYACTION_GET,
        READ_FROM_DEVICE = PROPERTYACTION_GET,
        READ_WRITE = PROPERTYACTION_GET,
        READONLY = PROPERTYACTION_GET,
        ACTION_GET = PROPERTYACTION_GET,
        ACTION_SEND = PROPERTYACTION_GET,
        JOB_PARSER_UNDO = PROPERTYACTION_GET,
        NO_ACTION = PROPERTYACTION_GET,
        PROPERTY_GET_VALUE = PROPERTYACTION_GET,
        DownloadBlindRestore = PROPERTYACTION_GET,

        SET = PROPERTYACTION_SET,
        Set = PROPERTYACTION_SET,
        set = PROPERTYACTION_SET,
        WRITE = PROPERTYACTION_SET,
        SETPROP = PROPERTYACTION_SET,
        PA_SET = PROPERTYACTION_SET,
        PA_CREATE = PROPERTYACTION_SET,
        PROP_ACTION_WRITE = PROPERTYACTION_SET,
        PROPERTYACTION_PUT = PROPERTYACTION_SET,
        PROPERTYACTION_ASSIGN = PROPERTYACTION_SET,
        PROPERTYACTION_DOWNLOAD = PROPERTYACTION_SET,
        PROPACTION_DOWNLOADPANELVALUETOCLIENT = PROPERTYACTION_SET,
        PROPERTY_ACTION_INC = PROPERTYACTION_SET,
        ADD = PROPERTYACTION_SET,
        ADD_UPDATE = PROPERTYACTION_SET,
        UPDATE = PROPERTYACTION_SET,
        Upload = PROPERTYACTION_SET,
        Transfer = PROPERTYACTION_SET,
        WriteToPanel = PROPERTYACTION_SET,
        ACTION_PROGRAM = PROPERTYACTION_SET,
        DIRECT = PROPERTYACTION_SET,
        DOWNLOAD_THIS_DB = PROPERTYACTION_SET,
        PROPERTY_SET_VALUE = PROPERTYACTION_SET,
        DownloadRestore = PROPERTYACTION_SET,

        // The new account, extension and codes come from the job settings.
        ACCOUNT_NUMBER = PROPERTYACTION_CHANGE_ACCOUNT,
        DATABASE_ONLY = PROPERTYACTION_CHANGE_ACCOUNT,
        PROPERTY_SET_ACCOUNT = PROPERTYACTION_CHANGE_ACCOUNT,
        UploadRestore = PROPERTYACTION_CHANGE_ACCOUNT,
        ACCOUNT_EXTENSION = PROPERTYACTION_CHANGE_ACCOUNTEXT,
        DOWNLOAD_CODE = PROPERTYACTION_CHANGE_DLCODE,
        DEALER_CODE = PROPERTYACTION_CHANGE_DEALERCODE
    }

    /// <summary>
    /// Indexes into JobData.Settings; the same slots as the job settings' JOBSETTING_ID.
    /// </summary>
    public enum JOBVALUES : int
    {
        STATUS = 11
    }

    /// <summary>
    /// Job status IDs as plain ints, for code that keeps them in int fields.
    /// </summary>
    public static class JobStatus
    {
        public const int Waiting = (int)JOBSTATUS.icJOBSTATUS_PENDING;
        public const int SchedComplete = (int)JOBSTATUS.icJOBSTATUS_COMPLETED;
        public const int SchedFailed = (int)JOBSTATUS.icJOBSTATUS_FAILED;
    }
}
