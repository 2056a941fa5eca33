/*
 * Declares the COM-visible settings contract for a panel session, plus two small enums whose many
 * alias names share just three underlying values.
 */
using System;
using System.Runtime.InteropServices;

namespace BridaFen.Enterprise.Downloader.Panels.Session
{
    /// <summary>
    /// Only three distinct values exist, 0, 1 and 2; every later name is an alias, so NEITHER,
    /// NOTSET and OEMSETCLEAR_NONE compare equal, and ToString on such a value may return any one
    /// of its names.
    /// </summary>
    public enum OEMSETCLEAR
    {
        OEMSETCLEAR_NONE,
        OEMSETCLEAR_SET,
        OEMSETCLEAR_CLEAR,

        NEITHER = OEMSETCLEAR_NONE, SETOEMCODE = OEMSETCLEAR_SET, CLEAROEMCODE = OEMSETCLEAR_CLEAR,
        NOTSET = OEMSETCLEAR_NONE, SET_OEM = OEMSETCLEAR_SET, CLEAR_OEM = OEMSETCLEAR_CLEAR
    };

    /// <summary>
    /// Every name after the first three aliases 0, 1 or 2, so a switch can hold only one case label
    /// per underlying value.
    /// </summary>
    public enum OEMRESULT
    {
        OEMRESULT_NONE,
        OEMRESULT_MATCH,
        OEMRESULT_NONMATCH,

        // Names the callers use for the results above. No OEM code to check; an OEM code that
        // matched (an OEM account opened the panel, so its protected items are left out); an
        // OEM code that did not match.
        Success = OEMRESULT_NONE,
        OEMRESULT_NOTPROGRAMMED = OEMRESULT_NONE,
        SuccessMatch = OEMRESULT_MATCH,
        OEMRESULT_SET = OEMRESULT_MATCH,
        OEMRESULT_PROGRAMMED = OEMRESULT_MATCH,
        OEM_ACCOUNT = OEMRESULT_MATCH,
        OEMRESULT_OEM_CODE = OEMRESULT_MATCH,
        OEMProtected = OEMRESULT_MATCH,
        OEMCODE_SUCCESS_PROTECTED = OEMRESULT_MATCH,
        OEMVALID = OEMRESULT_MATCH,
        OEMRESULT_LEVEL1_PASSED = OEMRESULT_MATCH,
        OEMRESULT_UNLOCKED = OEMRESULT_MATCH,
        ANALYZE_EQUAL = OEMRESULT_MATCH,
        Failure = OEMRESULT_NONMATCH,
        FAIL = OEMRESULT_NONMATCH,
        NO = OEMRESULT_NONMATCH,
        OEKCODE_ERROR = OEMRESULT_NONMATCH
    };

    /// <summary>
    /// Dual interface with a fixed GUID: COM clients bind by this GUID and by vtable slot order, so
    /// reordering, inserting or changing members breaks existing clients.
    /// </summary>
    [Guid("DE927039-6E76-4560-98ED-32F60A6EA703")]
    [InterfaceType(ComInterfaceType.InterfaceIsDual)]
    public interface IPanelSessionSettings
    {
        IPanelID PanelID { get; }
        int TimeZone { get; set; }
        string PanelAccessCode { get; set; }
        string DealerCode { get; set; }
        bool VerifyDealerCode { get; set; }
        bool ReturnValidAccountNumber { get; set; }
        /// <summary>
        /// Untyped System.Array, so the interface fixes neither the element type nor the rank of
        /// the codes.
        /// </summary>
        Array SupportedOEMCodes { get; set; }
        int AutoReconnectAttempts { get; set; }
        bool StayOnline { get; set; }
        string PhoneNumber { get; set; }
        int HowToCallID { get; set; }
        int RingHangRing { get; set; }
        int ProgressReportInterval { get; set; }
        bool SetCurrentTime { get; set; }
        bool DealerLockSetting { get; set; }
        bool SetDealerLock { get; set; }
        OEMSETCLEAR SetClearOEMCode { get; set; }
        string NewPanelAccount { get; set; }
        string NewAccountExtension { get; set;}
        string NewPanelAccessCode { get; set; }
        string NewDealerCode { get; set; }
        int DownloadableOEMCode { get; set; }
    }
}
