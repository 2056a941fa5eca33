using System;

namespace EDUIWorkflowInterfaces
{
    /// <summary>
    /// How serious a reported error is. CError writes Informational as an information entry, the
    /// Warning group as a warning entry and everything else as an error entry. LogAndMessage also
    /// makes DisplayMessageOnly write the error to the log.
    /// </summary>
    public enum ErrorStatus : int
    {
        NOTDEFINED = 0,

        Informational = 1,
        MessageOnly = Informational,
        STANDARD = Informational,

        Warning = 2,
        WARNING = Warning,
        warning = Warning,
        MINOR_PROBLEM = Warning,
        NonFatal = Warning,
        Recoverable = Warning,
        Continue = Warning,
        CONTINUE = Warning,
        CONTINUE_PROGRAM = Warning,
        FORCE_CONTINUE_PROGRAM = Warning,
        ContinueOperation = Warning,
        DONT_PROPAGATE = Warning,
        REVALIDATE = Warning,
        Restart = Warning,
        UserOperationAborted = Warning,
        Data_Not_Found = Warning,

        Error = 3,
        ERROR = Error,
        Fail = Error,
        Failure = Error,
        EResult_Failed = Error,
        ERR_LOG = Error,
        STATUS_ERROR = Error,
        ERROR_PROCESS = Error,
        CoreError = Error,
        PROPAGATE = Error,
        ExceptionMessageBox = Error,
        ucLogError = Error,
        NoMessage = Error,
        edStatic = Error,

        Fatal = 4,
        fATAL = Fatal,
        SERIOUS = Fatal,
        Critical = Fatal,
        CRITICAL = Fatal,
        CriticalError = Fatal,
        STATUS_CRITICAL = Fatal,
        TERMINATE = Fatal,
        WITH_EXIT_APP = Fatal,
        CLOSEUIIMMEDIATELY = Fatal,
        Halt = Fatal,
        Stop = Fatal,
        Down = Fatal,

        LogAndMessage = 5,
        ERR_DISPLAY_AND_LOG = LogAndMessage
    }

    /// <summary>
    /// Which steps of the error report to leave out or add. Names of options that CError does not
    /// act on stand for None.
    /// </summary>
    [Flags]
    public enum ErrorSkip : int
    {
        None = 0,
        NONE = None,
        NoSkip = None,
        SKIP_NONE = None,
        SkipNone = None,
        NEVER = None,
        btnNone = None,
        Skip = None,
        SKIP = None,
        SkipTwo = None,
        SKIP_NEXT = None,
        SkipCommon = None,
        SkipCancel = None,
        Continue = None,
        ContinueOperation = None,
        Remaining = None,
        IGNORE_OTHERS = None,
        NextFunction = None,
        SkipFunctionCall = None,
        ExitSFunction = None,
        StayInSFunction = None,
        edSkipLine = None,
        edSkipCaller = None,
        RaiseOriginal = None,
        UI = None,
        Btn_OK_Or_YES = None,
        DataAndIdentity = None,
        format_only_1 = None,
        format_and_keystack_1_2 = None,
        SkipException = None,
        SKIP_LOAD = None,
        SKIP_LOAD_EVENT = None,
        KeyPressExceptFunctionKeys = None,
        Operational = None,
        ucUserSkip = None,
        SkipFileContributed = None,
        DisableTraceWriter = None,
        EXCEPTION_DETAILS = None,
        UNEXPECTEDERROR = None,
        ERROR_SKIP_SEVERE_MESSAGE = None,

        /// <summary>No message box; the error is only logged.</summary>
        NoMessageBox = 1,
        NOMESSAGEBOX = NoMessageBox,
        SHOW_NOTHING = NoMessageBox,
        SHOW_LOG_ONLY = NoMessageBox,
        DisableErrorMessage = NoMessageBox,
        SkipContinueFinalize = NoMessageBox,

        /// <summary>Nothing is written to the log.</summary>
        NoLog = 2,
        NOLOGERROR = NoLog,

        /// <summary>DisplayMessageOnly also writes the error to the log.</summary>
        LogError = 4,

        /// <summary>AddErrorToEventLog without box arguments also shows a message box.</summary>
        ShowMessage = 8,
        ShowMsgBox = ShowMessage,
        ShowError = ShowMessage,
        AskAndLog = ShowMessage | LogError,

        NOROLLBACKERRORHANDLING = None,
        SkipRollback = None
    }

    /// <summary>
    /// Buttons of the message box. Combined flags pick the MessageBoxButtons set that holds them;
    /// Help adds the help button and Details adds the exception details to the text.
    /// </summary>
    [Flags]
    public enum DisplayButtons : int
    {
        None = 0,
        NONE = None,
        DisplayNone = None,

        OK = 1,
        Ok = OK,
        ok = OK,
        OKOnly = OK,
        ucOkOnly = OK,
        DisplayOkOnly = OK,
        DisplayOk = OK,
        DISP_BTN_OKONLY = OK,
        DISP_BTN_OK_ONLY = OK,
        STD_OK = OK,
        MNU_OK = OK,
        btnOK = OK,
        EDButtonsOK = OK,
        BUTTONS_OK = OK,
        btnContinue = OK,

        Cancel = 2,
        CANCEL = Cancel,
        MNU_CANCEL = Cancel,
        RepeatCancel = Cancel,

        Yes = 4,
        No = 8,
        Retry = 16,
        Ignore = 32,

        Help = 128,
        btnHelp = Help,

        Details = 256,
        btnShowDetails = Details,
        DisplayErrorInDialog = Details,

        Email = 512,
        DisplayPrinter = 1024,
        DisplaySupportBullentBoard = 2048,
        btnShowInstructions = 4096,

        OKCancel = OK | Cancel,
        EDButtonsOKCancel = OKCancel,
        edOkCancel = OKCancel,
        BUTTONS_OKCANCEL = OKCancel,
        YesNo = Yes | No,
        YES_NO = YesNo,
        RetryCancel = Retry | Cancel,
        retryOcancel = RetryCancel,
        IgnoreRetry = Ignore | Retry
    }

    /// <summary>
    /// Icon of the message box; the values are those of System.Windows.Forms.MessageBoxIcon.
    /// </summary>
    public enum MessageBoxType : int
    {
        None = 0,
        Default = None,
        OK = None,
        msgOK = None,
        TaskModal = None,
        MBStation = None,
        ucOperational = None,

        Error = 16,
        Critical = Error,
        ERROR_MESSAGE = Error,
        ErrorMessage = Error,
        HAND = Error,
        Hand = Error,
        Stop = Error,
        EMsgBox_Critical = Error,
        UI_ERROR_STOP = Error,
        MsgBoxCritical = Error,
        ICON_ERROR = Error,
        CRITICALTASK = Error,
        MB_OKCANCEL_ICONERROR = Error,

        Question = 32,
        MSGBOX_QUESTION = Question,
        MB_OKCANCEL_ICONQUESTION = Question,
        YESNO = Question,

        Warning = 48,
        warning = Warning,
        EMsgBox_Warning = Warning,
        Exclamation = Warning,
        EXCLAMATION = Warning,
        edExclamation = Warning,
        MsgBoxExclamation = Warning,
        MSGBOX_EXCLAIMATION = Warning,

        Information = 64,
        INFORMATION = Information,
        info = Information,
        Informational = Information,
        UI_ERROR_INFORMATION = Information
    }

    /// <summary>
    /// Default button of the message box; the values are those of MessageBoxDefaultButton.
    /// </summary>
    public enum DefaultButton : int
    {
        Button1 = 0,
        BUTTON1 = Button1,
        Btn1 = Button1,
        btn1 = Button1,
        edButton1 = Button1,
        First = Button1,
        first = Button1,
        DEFBTN_FIRST = Button1,
        DefaultButton1 = Button1,
        DefButton1 = Button1,
        Default = Button1,
        OK = Button1,
        OKButtonDefault = Button1,
        btnDefaultOk = Button1,
        Accept = Button1,

        Button2 = 256,
        BUTTON2 = Button2,
        button2 = Button2,
        EDButtonDefaultTwo = Button2,
        ducSecond = Button2
    }

    /// <summary>
    /// Placement of the message box text; the values are those of MessageBoxOptions. Every name
    /// that asks for no particular option stands for Default.
    /// </summary>
    public enum MessageAlignment : int
    {
        Default = 0,
        DEFAULT = Default,
        None = Default,
        MSGDefault = Default,
        MBDefault = Default,
        EMessageAlign_Default = Default,
        DEFAULT_ALIGN = Default,
        ALIGN_DEFAULT = Default,
        ALIGN_NONE = Default,
        ALIGN_SSS = Default,
        DEFAULT_MESSAGE_BOX = Default,
        MESSAGE_DEFAULT_OPTION = Default,
        Left = Default,
        left = Default,
        LEFT = Default,
        ALIGN_LEFT = Default,
        LEFT_ALIGN = Default,
        Center = Default,
        AlignCenter = Default,
        ualignCentre = Default,
        CenterJustified = Default,
        CenterOnApplication = Default,
        AlignWindowCenter = Default,
        edCenterForm = Default,
        Middle = Default,
        MIDDLE = Default,
        MiddleCenter = Default,
        Vertical = Default,
        TOP = Default,

        DefaultDesktopOnly = 0x20000,
        Right = 0x80000,
        Server = 0x200000
    }

    /// <summary>
    /// Panel properties whose property ID depends on the panel type. The first four values are
    /// also used by number (account number 0, extension 1, downloader code 2, dealer code 3).
    /// </summary>
    public enum PROPERTY_ALIAS : int
    {
        AccountNumber = 0,
        PA_AccountNumber = AccountNumber,
        ACCT_NUM = AccountNumber,
        ACCOUNTNUMBER = AccountNumber,
        ACCOUNTNUM = AccountNumber,
        ACCOUNT_NUMBER = AccountNumber,
        ACCOUNT_NO = AccountNumber,
        ACCOUNT_ACCOUNT_NUMBER = AccountNumber,
        ACCTNUMBER = AccountNumber,
        PANELACCTNO = AccountNumber,
        PANEL_ACCOUNT = AccountNumber,
        PANEL_ACCOUNT_NUM = AccountNumber,
        PROP_ALIAS_ACCOUNT = AccountNumber,
        CS_ACCT_ = AccountNumber,
        ALIAS_NAME = AccountNumber,

        Extension = 1,
        PA_AccountExtension = Extension,
        AccountExtension = Extension,
        ACCOUNT_EXT = Extension,
        ACCOUNTEXT = Extension,
        ACCT_EXT = Extension,
        ACCTEXTENSION = Extension,
        ACCEXTENSION = Extension,
        PANELEXT = Extension,
        TELINE_STATES = Extension,
        CS_PHONE = Extension,
        ALIAS_FREE_UL = Extension,

        DownloaderCode = 2,
        PA_Downloader = DownloaderCode,
        DOWNLOADER_CODE = DownloaderCode,
        DOWNLOAD_CODE = DownloaderCode,
        DOWNLOADCODE = DownloaderCode,
        DWNLDR_CODE = DownloaderCode,
        DL_ACCESS_CODE = DownloaderCode,
        PROP_ALIAS_DOWNLOADER = DownloaderCode,
        PANELDLCODE_ACCESSCODE = DownloaderCode,
        PANEL_ACCESS_CODE = DownloaderCode,
        ALIAS_DW_PATH = DownloaderCode,
        ALIAS_LOCATION = DownloaderCode,

        DealerCode = 3,
        PA_Dealer = DealerCode,
        DEALER = DealerCode,
        DEALER_CODE = DealerCode,
        ALIAS_DEALER_CODE = DealerCode,
        PROP_ALIAS_DEALER = DealerCode,
        ALIAS_DLR_PATH = DealerCode,
        PANEL_PHONE_NUMBER = DealerCode,
        ACCOUNT_NAME = DealerCode,

        Revision = 4,
        REVISION = Revision,
        FIRMWARE = Revision,
        ALIAS_VERSION = Revision,
        PANEL_VERSION_NUMBER = Revision,
        ALIAS_TYPE = Revision,

        EncryptionKey = 5,
        ENCRYPTION_KEY = EncryptionKey,

        RingHangRing = 6,
        RINGHANGRING = RingHangRing,
        RHR = RingHangRing,

        MasterAccessCode = 7,
        MASTER_ACCESS_CODE = MasterAccessCode,

        DefaultPassword = 8,
        ALIAS_DEFAULT_PASSWORD = DefaultPassword,

        SystemType = 9,
        ALIAS_SYSTEM_TYPE = SystemType,

        RT_CRT1_BACK_ID = 10,

        PROPERTY_1 = 11,
        PROPERTY_3 = 13,
        PROPERTY_4 = 14
    }

    /// <summary>
    /// What a job detail does with its property. The numbers are those stored in the job detail
    /// rows and sent to the job server (RemotingJobServer.PROPERTYACTION).
    /// </summary>
    public enum PROPERTYACTION : int
    {
        NONE = 0,
        ActionNotSet = NONE,

        GET = 1,
        READ = GET,
        UPLOAD = GET,
        UPD_UPLOAD = GET,
        ActionClear = GET,
        PROPERTY_GET_VALUE = GET,

        SET = 2,
        WRITE = SET,
        DOWNLOAD = SET,
        UPD_DOWNLOAD = SET,
        ActionSet = SET,
        PROPERTY_SET_VALUE = SET,

        CHANGE_ACCOUNT = 6,
        UPD_ACCOUNT = CHANGE_ACCOUNT,
        PROPERTY_SET_ACCOUNT = CHANGE_ACCOUNT,

        CHANGE_ACCOUNTEXT = 7,
        UPD_EXTENSION = CHANGE_ACCOUNTEXT,

        CHANGE_DLCODE = 8,
        UPD_DOWNLOADER = CHANGE_DLCODE,

        CHANGE_DEALERCODE = 9,
        UPD_DEALER = CHANGE_DEALERCODE
    }

    /// <summary>
    /// Job status IDs, the keys of the JobStatuses lookup. The numbers follow the job server's
    /// (RemotingJobServer.JOBSTATUS); 2, 3 and 7 (queuing, processing, paused) are tested by number.
    /// </summary>
    public enum JOBSTATUS : int
    {
        CREATED = 1,
        STARTED = CREATED,
        INITIALIZED = CREATED,
        JS_JOB_CREATED = CREATED,
        C_JOBSTATUS_WAITING = CREATED,
        C_JOBSTATUS_DEFAULT = CREATED,

        COMPLETED = 4,
        C_JOBSTATUS_COMPLETED = COMPLETED,

        FAILEDPREREQUISITES = 5,
        C_JOBSTATUS_LAST_UNKNOWN_ERROR = FAILEDPREREQUISITES,

        COMPLETEDWITHERRORS = 6,
        C_JOBSTATUS_SCHEDULED = COMPLETEDWITHERRORS,

        REQUIRESASSIGNTONEWEXT = 8,
        C_JOBSTATUS_JOB_CANCELED = REQUIRESASSIGNTONEWEXT,

        PANELNETWORKERROR = 9,
        C_JOBSTATUS_CANT_COMM = PANELNETWORKERROR,

        PANELLOCKED = 14,
        C_JOBSTATUS_LAST_COMM_ERROR = PANELLOCKED,

        ACCT_NUM_CHG_STARTED = 31,
        C_JOBSTATUS_NEWACCT_NEW_ACCTNMBR = ACCT_NUM_CHG_STARTED,

        EXTENDED_CHG_STARTED = 32,
        C_JOBSTATUS_NEWACCT_NEW_EXT = EXTENDED_CHG_STARTED,

        ACCT_NUM_CHG_EXTENDED_STARTED = 33,
        C_JOBSTATUS_NEWACCT_NEW_ACCT_EXT = ACCT_NUM_CHG_EXTENDED_STARTED
    }

    /// <summary>
    /// Search field IDs of an account search (ISearchCriteria.SearchIDs).
    /// </summary>
    public enum ACCOUNT_FIELD : int
    {
        EXTENSION = 2,
        ACCOUNT_NUMBER = 3,
        PANEL_TYPE = 6
    }

    /// <summary>
    /// How the customer shown with an account differs from the one stored with it.
    /// </summary>
    public enum CUSTOMER_STATE : int
    {
        UNCHANGED = 0,
        ATTACH,
        DETACH,
        EDIT,
        EDIT_AND_ATTACH,
        ADD_AND_ATTACH
    }

    /// <summary>
    /// Values of IJob.HowToCallID.
    /// </summary>
    public static class HowToCall
    {
        public const int Download = 1;
        public const int Call = 2;
        public const int IpCall = 22;
    }

    /// <summary>
    /// Values of IPanelAccount.OemResult.
    /// </summary>
    /// <summary>
    /// The OEM results that each panel family's validation accepts, under that family's names: the first
    /// of each pair is 0 and the second 1 (the values other validators compare OemResult with).
    /// </summary>
    public static class EDUIProviderResult { public const int OK = 0; public const int OEM_RESULT_OFFLINE = 1; }
    public static class OEM_RESULT { public const int OemSupported = 0; public const int UnknownOem = 1; }
    public static class OemResult { public const int Allowed = 0; public const int Mixed = 1; }
    public static class OEMResultCode { public const int Match = 0; public const int PartitionMatch = 1; }
    public static class OEM_RESULT_CODES { public const int SUCCESS = 0; public const int CONNECTION_LOST = 1; }
    public static class OemValidationResult { public const int Ok = 0; public const int Warning = 1; }
    public static class OemAccountRegistration { public const int NewSession = 0; public const int ContinuedSession = 1; }
    public static class OemCallCenterResult { public const int BasicLevelAccess = 0; public const int Ok = 1; }

    public static class PANEL_OEM_RESULT
    {
        public const int _OEM_MISMATCH = 2;
    }

    /// <summary>
    /// Outcome of comparing a panel's OEM code with the database (IPanelAccount.OemResult).
    /// </summary>
    public static class OemComparisonResult { public const int Failed = PANEL_OEM_RESULT._OEM_MISMATCH; }

    /// <summary>
    /// Restore result kept in IArchivedPanelAccount.Status.
    /// </summary>
    public static class ArchiveStatus { public const int Success = 0; public const int Failed = 1; }

    public static class EDUIObjectStatus
    {
        public static class ArchivedPanelAccountStatus { public const int eStatePanelAccReStoredWithError = ArchiveStatus.Failed; }
    }

    /// <summary>
    /// Built-in user groups (tblUserGroups IDs), which cannot be deleted.
    /// </summary>
    public static class eUserGroup { public const int Administrators = 1; public const int Everyone = 2; public const int Users = 3; }

    /// <summary>
    /// User right IDs by role; Install is the limited system access right (11).
    /// </summary>
    public static class UserRole { public const int Install = 11; }

    public static class WF_CONSTANTS
    {
        /// <summary>Sent in place of an unset (-1) extension or folder ID.</summary>
        public const int INVALID_ID = 0;
    }
}
