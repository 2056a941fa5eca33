using System;

namespace BridaFen.Enterprise.Downloader.Panels.Session
{
    /// <summary>
    /// Starts as a session not yet started, with OEM code zero, no OEM result and a null wrong
    /// verification value.
    /// </summary>
    public class CPanelSessionResults : IPanelSessionResults
    {
        public CPanelSessionResults()
        {
            Init();
        }

        protected void
        Init()
        {
            PanelID = new CPanelID();
            OEMCode = 0;
            OEMResult = OEMRESULT.OEMRESULT_NONE;
            SessionResult = COMMRESULT.COMMRESULT_SESSION_NOT_STARTED;
            WrongVerificationVal = null;
        }

        /// <summary>
        /// The setter is private and Init always assigns a new CPanelID, so this is never null;
        /// callers fill it through its own properties.
        /// </summary>
        public IPanelID PanelID
        {
            get;
            private set;
        }

        public int OEMCode
        {
            get;
            set;
        }

        public OEMRESULT OEMResult
        {
            get;
            set;
        }

        public COMMRESULT SessionResult
        {
            get;
            set;
        }

        public string WrongVerificationVal
        {
            get;
            set;
        }
    }

    /// <summary>
    /// Implementation of IPanelSessionSettings that initializes default values.
    /// </summary>
    public class CPanelSessionSettings : IPanelSessionSettings
    {
        public CPanelSessionSettings()
        {
            Init();
        }

        /// <summary>
        /// Defaults are dealer code verification on, three reconnect attempts, one ring-hang-ring
        /// attempt and a 20-second progress interval. TimeZone, the codes, PhoneNumber and the New
        /// values keep their type defaults of zero or null.
        /// </summary>
        protected void
        Init()
        {
            PanelID = new CPanelID();
            VerifyDealerCode = true;
            AutoReconnectAttempts = 3;
            RingHangRing = 1;
            ProgressReportInterval = 20;
            SetClearOEMCode = OEMSETCLEAR.OEMSETCLEAR_NONE;
        }

        /// <summary>
        /// This holds only the stored value. ReturnValidAccountNumber ignores it while
        /// VerifyDealerCode is false.
        /// </summary>
        protected bool m_ReturnValidAcctNum;

        /// <summary>
        /// Panel ID used during communications session. Must be set to an inheritant of IPanelID
        /// specific to the panel being communicated with before communicating.
        /// </summary>
        public IPanelID PanelID
        {
            // Only Init assigns this, so the instance is always a CPanelID.
            get;
            private set;
        }

        /// <summary>
        /// TimeZone in hours from UTC.
        /// </summary>
        public int TimeZone
        {
            get;
            set;
        }

        /// <summary>
        /// 8-character in-panel password.
        /// </summary>
        public string PanelAccessCode
        {
            get;
            set;
        }

        /// <summary>
        /// 8-character DLK code
        /// </summary>
        public string DealerCode
        {
            get;
            set;
        }

        /// <summary>
        /// true to verify dealer code, false to skip verification.
        /// </summary>
        public bool VerifyDealerCode
        {
            get;
            set;
        }

        /// <summary>
        /// true to attempt to retrieve a valid accunt number from the panel when reconnecting
        /// If false, all commands from the host must be sent with the account set in PanelID
        /// regardless of the users authorization level.
        /// </summary>
        public bool ReturnValidAccountNumber
        {
            // This is forced true whenever dealer code verification is skipped. For example, with
            // VerifyDealerCode false, setting it false still reads back true. With the defaults it
            // reads false until set.
            get { return !VerifyDealerCode || m_ReturnValidAcctNum; }
            set { m_ReturnValidAcctNum = value; }
        }

        /// <summary>
        /// Array of OEM Codes the host supports. 
        /// </summary>
        public Array SupportedOEMCodes
        {
            // An untyped Array that stays null until the host assigns it.
            get;
            set;
        }

        /// <summary>
        /// Automatically reconnect to panel if communications are interrupted before completion.
        /// </summary>
        public int AutoReconnectAttempts
        {
            get;
            set;
        }

        /// <summary>
        /// Remain in communicatins session until DoDisconnect is called.
        /// </summary>
        public bool StayOnline
        {
            get;
            set;
        }

        /// <summary>
        /// Phone number in User format. Decoded into dial modifiers by host based on panel setting.
        /// </summary>
        public string PhoneNumber
        {
            get;
            set;
        }

        /// <summary>
        /// Connect method ID copied from panel settings.
        /// </summary>
        public int HowToCallID
        {
            get;
            set;
        }

        /// <summary>
        /// Ring->Hang->Ring attempt count
        /// </summary>
        public int RingHangRing
        {
            get;
            set;
        }

        /// <summary>
        /// Max time in seconds between progress reports during long operations
        /// </summary>
        public int ProgressReportInterval
        {
            get;
            set;
        }

        /// <summary>
        /// After control panel is pregrammed, this flag is checked before sending the result to the
        /// host application. If true, the host will program the DLK lockout code from the toolkit
        /// into the control panel, enabling the dealers code to be changed by the subscriber.
        /// </summary>
        public bool DealerLockSetting
        {
            get;
            set;
        }

        /// <summary>
        /// Allow host applicaiton to set the DLK code in the panel.
        /// </summary>
        public bool SetDealerLock
        {
            get;
            set;
        }

        /// <summary>
        /// Utilize communications to set the panel's internal clock to the toolkit's internal clock upon connect.
        /// </summary>
        public bool SetCurrentTime
        {
            get;
            set;
        }

        /// <summary>
        /// Direction the the comm host should attempt to perform a set and clear OEM Code
        /// </summary>
        public OEMSETCLEAR SetClearOEMCode
        {
            get;
            set;
        }

        /// <summary>
        /// New account number of the panel.
        /// WARNING: Could result in loss of communications if set incorrectly.
        /// </summary>
        public string NewPanelAccount
        {
            get;
            set;
        }

        /// <summary>
        /// New account extension of the panel.
        /// WARNING: Could result in loss of communications if set incorrectly.
        /// </summary>
        public string NewAccountExtension
        {
            get;
            set;
        }

        /// <summary>
        /// New 8-diget in-panel password.
        /// </summary>
        public string NewPanelAccessCode
        {
            get;
            set;
        }

        /// <summary>
        /// New 8 character DLK code.
        /// </summary>
        public string NewDealerCode
        {
            get;
            set;
        }

        /// <summary>
        /// OEM Code to download from the panel.
        /// </summary>
        public int DownloadableOEMCode
        {
            get;
            set;
        }
    }
}
