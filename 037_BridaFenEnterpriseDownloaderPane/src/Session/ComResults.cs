namespace BridaFen.Enterprise.Downloader.Panels.Session
{
    #region Communication results

    /// <summary>
    /// Log codes for Startsession()
    /// </summary>
    public enum COMMRESULT:byte
    {
        /// <summary>
        /// The enum is a byte, so every value must stay within 0 to 255.
        /// </summary>
        COMMRESULT_SUCCESS=0,
        /// <summary>
        /// Unnumbered members take the previous value plus one, so inserting a member here shifts
        /// every code after it up to the next explicit number.
        /// </summary>
        COMMRESULT_UNEXPECTED_TERMINATION,
        COMMRESULT_NOT_ONLINE,
        COMMRESULT_INVALID_DATA_EXCHANGE_ACTION,
        COMMRESULT_NO_SESSION_INFO,
        COMMRESULT_SESSION_START_TIMEOUT,
        COMMRESULT_UNSUPPORTED_PANEL_TYPE,
        COMMRESULT_UNKNOWN_JOB_PROCESSOR,
        /// <summary>
        /// Explicit numbers leave gaps, for example 8 and 10 are unused, and the codes after each
        /// explicit number count on from it.
        /// </summary>
        COMMRESULT_UNREGISTERED_CALLIN_PANEL_TYPE=9,
        COMMRESULT_DONT_HAVE_PANEL_INFO_YET=11,
        COMMRESULT_DONT_HAVE_TYPE_HOLDER,
        COMMRESULT_UNEXPECTED_INCOMING_MESSAGE=15,
        COMMRESULT_UNEXPECTED_INCOMING_MESSAGE_OTHER_PROTOCOL,
        COMMRESULT_INCOMING_MESSAGE_TIMEOUT,
        COMMRESULT_SESSION_NOT_STARTED=19,
        COMMRESULT_SESSION_NO_PHONE_NUMBER_SPECIFIED,
        COMMRESULT_SESSION_NO_DL_CODE_SPECIFIED,
        COMMRESULT_DL_NO_SESSIONS_ALLOWED,
        COMMRESULT_SESSION_WRONG_DL_CODE,
        /// <summary>
        /// Set to 231 out of sequence, so the member after it does not continue from here; the next
        /// line resets to 24.
        /// </summary>
        COMMRESULT_SESSION_ACCESS_DENIED=231,           // For user attended commands
        /// <summary>
        /// Continues the run that stopped at 22 with wrong DL code, so the codes from 24 count
        /// upwards again from here.
        /// </summary>
        COMMRESULT_SESSION_WILL_CALLBACK=24,
        COMMRESULT_SESSION_UNEXPECTED,
        COMMRESULT_SESSION_WAIT_ON_LINE_TIMEOUT,
        COMMRESULT_SESSION_NO_MORE_START_ATTEMPTS,
        COMMRESULT_UNEXPECTED_SESSION_TERMINATION,
        COMMRESULT_HANG_UP,
        COMMRESULT_SESSION_INCOMPATIBLE_PANEL_TYPE,
        COMMRESULT_SESSION_SERIAL_NO_DOES_NOT_MATCH,
        COMMRESULT_SESSION_INVALID_ENCRYPTION_KEY,
        COMMRESULT_SESSION_ACCOUNT_DOES_NOT_MATCH,
        COMMRESULT_SESSION_VALUE_DOES_NOT_MATCH,
        COMMRESULT_SESSION_ABORTED,
        COMMRESULT_SESSION_DEALERCODE_DOES_NOT_MATCH,
        COMMRESULT_SESSION_ACCOUNT_EXTENSION_DOES_NOT_MATCH,
        COMMRESULT_SESSION_LIMITED_JOB_COMPLETED,
        COMMRESULT_PANEL_CANCELLED_SESSION,
        /// <summary>
        /// Modem results start at 40; the session codes before it end at 39.
        /// </summary>
        COMMRESULT_AT_NO_CARRIER=40,
        COMMRESULT_AT_NO_DIALTONE,
        COMMRESULT_AT_NO_RESPOND_TIMEOUT,
        COMMRESULT_AT_COMMAND_NOT_ALLOWED,
        COMMRESULT_PROTOCOL_NOT_INSTALLED,
        COMMRESULT_MSCOMM_NOT_INSTALLED,
        COMMRESULT_BUSY_SIGNAL_DETECTED,
        COMMRESULT_MODEM_ERROR,
        COMMRESULT_AT_NO_ANSWER,
        COMMRESULT_DL_BAD_MESSAGE=50,
        COMMRESULT_DL_BAD_MESSAGE_SIZE,
        COMMRESULT_DL_BAD_MESSAGE_ID,
        COMMRESULT_DL_UNSUPPORTED_COMMAND,
        COMMRESULT_DL_UNSUPPORTED_TOKENID,
        COMMRESULT_UNKNOWN_PROTOCOL_ERR,
        COMMRESULT_DL_UNSUPPORTED_PARAM,
        COMMRESULT_DL_BAD_CHECKSUM,
        COMMRESULT_DL_FLASH_PROG_ERR,
        COMMRESULT_DL_BLOCK_MODE_ERR,
        COMMRESULT_DL_VAL_OUT_OF_RANGE,
        COMMRESULT_INVALID_VALUE_WITH_WRONG_PANEL_VERSION,
        /// <summary>
        /// Parser, modem, type holder and NX extended codes each start at their own round number,
        /// so each group can grow without colliding with the one before.
        /// </summary>
        COMMRESULT_PARSER_ABORTED=100,
        COMMRESULT_PARSER_UNEXPECTED,
        COMMRESULT_MODEM_NOT_FOUND=150,
        COMMRESULT_PACKAGE_ABORTED,
        COMMRESULT_TH_UNRESOLVED_TYPEDEF=160,
        COMMRESULT_NO_PACKAGE,
        COMMRESULT_PRIVATE_TERMINATION=200,
        /// <summary>
        /// This run ends at 224, well inside the byte range.
        /// </summary>
        COMMRESULT_NXEXTENDED_MESSAGE_CORRUPT=220,
        COMMRESULT_NXEXTENDED_MESSAGE_REJECTED,
        COMMRESULT_BYPASS_SENSOR_UNBYPASSABLE,
        COMMRESULT_NXENTENDED_INCORRECT_PIN,
        COMMRESULT_BYPASS_SENSOR_NONEXISTANT
    }

    /// <summary>
    /// Subtypes for HOWTOCALL enum. Only used for the information of phone numbers in a modem session.
    /// The value parameter would have the phone number.
    /// Edit GPEnums.h of CallHostTool if you make changes.
    /// Edit RemoteContext.idl of remoting to delete, add or edit enums.
    /// </summary>
    public enum HOWTOCALL_SUBTYPE
    {
        /// <summary>
        /// The panel is to call in. Value parameter will be an empty string.
        /// </summary>
        WAIT_FOR_CALL=1,

        /// <summary>
        /// An official CareGard package will be used to establish contact with the server
        /// </summary>
        CALL_OUT,

        /// <summary>
        /// Connection is through N4SIM
        /// </summary>
        CLOUD,

    }
    #endregion // Communication results
}
