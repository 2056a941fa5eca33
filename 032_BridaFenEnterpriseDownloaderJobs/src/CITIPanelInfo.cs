using System.Diagnostics;

namespace BridaFen.Enterprise.Downloader.Jobs.TaltaTec
{
    // A panels physical characteristics that defines the panel of interest in
    // our BRIVIRENPanel job processor 
    public class CITIPanelInfo
    {
        #region Class Data

        // default account numbers for various panels
        protected const string DEFAULTACCTNUM_ALLEGRO = "00000";
        protected const string DEFAULTACCTNUM_CONCORD3 = "00000";
        protected const string DEFAULTACCTNUM_CONCORD4 = "00000";
        protected const string DEFAULTACCTNUM_CONCORDEXP = "00000";
        protected const string DEFAULTACCTNUM_SIMON3 = "00000";
        protected const string DEFAULTACCTNUM_SIMONXT = "00000";
        protected const string DEFAULTACCTNUM_SIMONXTEMEA = "00000";
        protected const string DEFAULTACCTNUM_ITIPANEL = "00000";


        // EnhancedPanel
        // whether or not the panel is a basic panel or an enhanced panel which is characterized
        // by script functionality for arming/disarming
        // normally true - we start out as an "enhanced panel" and check for those
        //   panels that are not specifically
        protected bool m_EnhancedPanel;

        // the number of zones the panel physically supports
        protected int m_ZoneCount;

        // panel type as defined by PanelType class
        protected BridaFen.Enterprise.Downloader.Panels.IPanelTypeInfo m_PanelType;
        protected bool m_SupportsConstantByteCommands;
        #endregion

        #region Constant Data

        // key press to Disarm using a key fob
        protected const byte ARMDISARMCMD_SIMONXT_DISARMFOBKEYPRESS = 33;

        // key press to Arm in Stay mode using a key fob
        protected const byte ARMDISARMCMD_SIMONXT_ARMSTAYFOBKEYPRESS = 38;

        protected const byte ARMDISARMCMD_SIMONXT_ARMSTAYKEYPRESS = 17;

        // key press to Arm in Away mode
        protected const byte ARMDISARMCMD_SIMONXT_ARMAWAYKEYPRESS = 18;

        // key press to Disarm using the panel
        protected const byte ARMDISARMCMD_SIMONXT_DISARMKEYPRESS = 19;

        // key press to control an alarm call without actually pressing a key
        protected const byte ARMDISARMCMD_SIMONXT_NOKEYPRESS = 201;

        protected const byte ARMDISARMCMD_SIMON3_ARMSTAYKEYPRESS = 6;

        protected const byte ARMDISARMCMD_SIMON3_ARMAWAYKEYPRESS = 15;

        protected const byte ARMDISARMCMD_SIMON3_DISARMKEYPRESS = 0;

        // used when we don't have a key press
        protected const byte ARMDISARMCMD_UNKNOWNKEYPRESS = 255;

        protected const byte ARMDISARMCMD_CONCORD4_ARMSTAYKEYPRESS = 2;

        protected const byte ARMDISARMCMD_CONCORD4_ARMAWAYKEYPRESS = 3;

        protected const byte ARMDISARMCMD_CONCORD4_DISARMKEYPRESS = 1;

        /// <summary>
        /// The phone test and sensor test codes are not returned by any property in this class.
        /// </summary>
        protected const byte ARMDISARMCMD_CONCORD4_PHONETEST = 8;

        protected const byte ARMDISARMCMD_CONCORD4_SENSORTEST = 9;


        #endregion

        #region Constructor

        // normal constructor
        public CITIPanelInfo()
        {
            // Writes to every attached trace listener each time an instance is created.
            System.Diagnostics.Trace.WriteLine("CITIPanelInfo Class Constructor");
            // panels start out as enhanced panels
            m_EnhancedPanel = true;

            // The constructor values are placeholders only; EnhancedPanel, ZoneCount and
            // SupportsConstantByteCommands overwrite their fields from PanelType.ID on every read.
            m_ZoneCount = 0;
            m_SupportsConstantByteCommands = false;
        }

        #endregion

        #region Public Section

        // The EnhancedPanel property returns
        // whether or not the panel is a basic panel or an enhanced panel which is characterized
        // by script functionality for arming/disarming. We then set the m_EnhancedPanel field that that we can
        // return if EnhancedPanel's get{} is referenced.
        public bool EnhancedPanel
        {
            get
            {
                // Recomputed from PanelType.ID on every read, so m_EnhancedPanel holds only the
                // last value read; the constructor's true is never returned on its own. IDs "2",
                // "83" and "1" are basic panels; every other ID, listed or not, is enhanced.
                switch(PanelType.ID)
                {
                    case "2":
                    case "83":
                    case "1":
                        m_EnhancedPanel = false;
                        break;
                    case "50":
                    case "51":
                    case "65":
                    case "5":
                    case "6":
                    case "70":
                    case "80":
                    case "90":
                    case "91":
                    default:
                        m_EnhancedPanel = true;
                        break;
                }

                return m_EnhancedPanel;
            }
        }

        // The SupportsConstantByteCommands property returns
        // whether or not the panel uses constant byte commands.  Returning a true value means the panel 
        // uses constant byte commands.
        public bool SupportsConstantByteCommands
        {
            get
            {
                // Every branch, including default, yields false, so this property currently
                // returns false for all panel types; the listed IDs only record which panels were
                // considered.
                switch(PanelType.ID)
                {
                    case "80":
                    case "70":
                        m_SupportsConstantByteCommands = false;
                        break;
                    case "90":
                    case "83":
                    case "50":
                    case "51":
                    case "65":
                    case "2":
                    case "1":
                    case "91":
                    case "5":
                    case "6":
                    default:
                        m_SupportsConstantByteCommands = false;
                        break;
                }

                return m_SupportsConstantByteCommands;
            }
        }

        // ZoneCount
        // the number of allowable zones for the panel.  Returns 0 if the panel is not supported.
        public int ZoneCount
        {
            get
            {
                // Recomputed on each read from PanelType.ID. Example: ID "83" gives 96 zones, ID
                // "5" gives 20, and any unlisted ID, including a generic panel type, gives 0,
                // which callers treat as unsupported.
                if((PanelType.ID == "50")||(PanelType.ID == "51"))
                    m_ZoneCount = 40;
                else if(PanelType.ID == "2"|| PanelType.ID == "65"|| PanelType.ID == "1" || PanelType.ID == "90" || PanelType.ID == "91" )
                    m_ZoneCount = 24;
                else if(PanelType.ID == "5")
                    m_ZoneCount = 20;
                else if((PanelType.ID == "6")||(PanelType.ID == "70")||(PanelType.ID == "83"))
                    m_ZoneCount = 96;
                else if(PanelType.ID == "80")
                    m_ZoneCount = 32;
                else
                    m_ZoneCount = 0;

                return m_ZoneCount;
            }
        }

        /// <summary>
        /// Drops the leading digit of a six digit dealer code for panels that need it.
        /// </summary>
        public void GetDealerCode(ref string rawDealerCode)
        {
            // Only ID "83" is adjusted, and only when the code is exactly six characters: "123456"
            // becomes "23456". Shorter or longer codes and all other panels pass through
            // unchanged. A null string on ID "83" throws on the Length check.
            switch (PanelType.ID)
            {
                case "83":
                    if (rawDealerCode.Length == 6)
                        rawDealerCode = rawDealerCode.Substring(1);
                    break;
                default:
                    break;
            }
        }

        // DisarmByKeyFobKeyPress
        // provides common interface to ARMDISARMCMD_XXXX_DISARMFOBKEYPRESS
        // returning a constant FF for panels that do not apply here
        // see the ARM DISARM CMD class constants for more details
        public byte DisarmByKeyFobKeyPress
        {
            get
            {
                switch(PanelType.ID)
                {
                    case "50":
                    case "90":
                    case "91":
                        // IDs "50", "90" and "91" all disarm by fob with 33; ID "70" reuses the
                        // CONCORD4 panel disarm code 1 because no CONCORD4 fob code exists.
                        return ARMDISARMCMD_SIMONXT_DISARMFOBKEYPRESS;
                    case "70":
                        return ARMDISARMCMD_CONCORD4_DISARMKEYPRESS;
                    case "2":
                    case "83":
                    case "1":
                    case "5":
                    case "6":
                    case "80":
                        // The explicit cases return the same 255 as default; they only mark panels
                        // known to have no fob disarm.
                        return ARMDISARMCMD_UNKNOWNKEYPRESS;

                    default:
                        return ARMDISARMCMD_UNKNOWNKEYPRESS;
                }
            }
        }

        // DisArmKeyPress
        public byte DisArmKeyPress
        {
            get
            {
                switch(PanelType.ID)
                {
                    case "50":
                        return ARMDISARMCMD_SIMONXT_DISARMKEYPRESS;
                    case "90":
                    case "91":
                        // Here IDs "90" and "91" take the SIMON3 disarm code 0, so 0 is a valid
                        // key press and is not the same as "no key press", which is 255.
                        return ARMDISARMCMD_SIMON3_DISARMKEYPRESS;
                    case "70":
                        return ARMDISARMCMD_CONCORD4_DISARMKEYPRESS;
                    case "2":
                    case "83":
                    case "1":
                    case "5":
                    case "6":
                    case "80":
                        return ARMDISARMCMD_UNKNOWNKEYPRESS;

                    default:
                        return ARMDISARMCMD_UNKNOWNKEYPRESS;
                }
            }
        }

        // ArmStayByKeyFobKeyPress
        // provides common interface to ARMDISARMCMD_XXXX_ARMSTAYFOBKEYPRESS
        // returning a constant FF for panels that do not apply here
        public byte ArmStayByKeyFobKeyPress
        {
            get
            {
                switch(PanelType.ID)
                {
                    case "50":
                        return ARMDISARMCMD_SIMONXT_ARMSTAYFOBKEYPRESS;
                    case "90":
                    case "91":
                        // IDs "90" and "91" share the SIMONXT fob code (38) rather than a SIMON3
                        // one, since no SIMON3 fob constant is defined.
                        return ARMDISARMCMD_SIMONXT_ARMSTAYFOBKEYPRESS;
                    case "70":
                        // ID "70" returns the CONCORD4 panel stay code 2, the same value
                        // ArmStayKeyPress gives for that panel.
                        return ARMDISARMCMD_CONCORD4_ARMSTAYKEYPRESS;
                    case "2":
                    case "83":
                    case "1":
                    case "5":
                    case "6":
                    case "80":
                        return ARMDISARMCMD_UNKNOWNKEYPRESS;

                    default:
                        return ARMDISARMCMD_UNKNOWNKEYPRESS;
                }
            }
        }

        // ArmStayKeyPress
        // provides common interface to ARMDISARMCMD_XXXX_ARMSTAYKEYPRESS
        // returning a constant FF for panels that do not apply here
        public byte ArmStayKeyPress
        {
            get
            {
                switch(PanelType.ID)
                {
                    // ID "50" uses SIMONXT code 17, "90"/"91" use SIMON3 code 6 and "70" uses
                    // CONCORD4 code 2; every other ID returns 255.
                    case "50":
                        return ARMDISARMCMD_SIMONXT_ARMSTAYKEYPRESS;
                    case "90":
                    case "91":
                        return ARMDISARMCMD_SIMON3_ARMSTAYKEYPRESS;
                    case "70":
                        return ARMDISARMCMD_CONCORD4_ARMSTAYKEYPRESS;
                    case "2":
                    case "83":
                    case "1":
                    case "5":
                    case "6":
                    case "80":
                        return ARMDISARMCMD_UNKNOWNKEYPRESS;

                    default:
                        return ARMDISARMCMD_UNKNOWNKEYPRESS;
                }
            }
        }

        // ArmAwayKeyPress
        // provides common interface to ARMDISARMCMD_XXXX_ARMAWAYKEYPRESS
        // returning a constant FF for panels that do not apply here
        public byte ArmAwayKeyPress
        {
            get
            {
                switch(PanelType.ID)
                {
                    // Away codes follow the same panel grouping as the stay codes: 18 for "50", 15
                    // for "90"/"91", 3 for "70", and 255 otherwise.
                    case "50":
                        return ARMDISARMCMD_SIMONXT_ARMAWAYKEYPRESS;
                    case "90":
                    case "91":
                        return ARMDISARMCMD_SIMON3_ARMAWAYKEYPRESS;
                    case "70":
                        return ARMDISARMCMD_CONCORD4_ARMAWAYKEYPRESS;
                    case "2":
                    case "83":
                    case "1":
                    case "5":
                    case "6":
                    case "80":
                        return ARMDISARMCMD_UNKNOWNKEYPRESS;

                    default:
                        return ARMDISARMCMD_UNKNOWNKEYPRESS;
                }
            }
        }

        // NoKeyPress
        // provides common interface to ARMDISARMCMD_XXXX_NOKEYPRESS
        // returning a constant FF for panels that do not apply here
        // see the ARM DISARM CMD class constants for more details
        public byte NoKeyPress
        {
            get
            {
                switch(PanelType.ID)
                {
                    case "50":
                        // Only ID "50" has a no-key-press code (201); all other panels return 255.
                        return ARMDISARMCMD_SIMONXT_NOKEYPRESS;
                    case "2":
                    case "83":
                    case "1":
                    case "5":
                    case "6":
                    case "70":
                    case "80":
                    case "90":
                    case "91":
                        return ARMDISARMCMD_UNKNOWNKEYPRESS;

                    default:
                        return ARMDISARMCMD_UNKNOWNKEYPRESS;
                }
            }
        }

        // PanelType
        // creates a generic panel type if none has been set
        public BridaFen.Enterprise.Downloader.Panels.IPanelTypeInfo PanelType
        {
            get
            {
                // Lazily creates a generic panel type so every ID switch in this class has a
                // non-null PanelType to read; setting null here brings back a fresh generic
                // instance on the next read.
                if( m_PanelType == null )
                {
                    // If we don't know the panel use a generic panel type
                    m_PanelType = new BridaFen.Enterprise.Downloader.Panels.CPanelTypeInfo();
                }
                return m_PanelType;
            }
            set
            {
                m_PanelType = value;
            }
        }

        // DefaultAccountNumber
        // the default account number for the panel
        public string DefaultAccountNumber
        {
            get
            {
                // Every default account number constant is currently "00000", so the choice of
                // constant matters only if one of them changes. ID "51" uses the CONCORD3 value
                // and unlisted IDs use the ITIPANEL value.
                switch(PanelType.ID)
                {
                    case "6":
                        return DEFAULTACCTNUM_SIMONXTEMEA;
                    case "70":
                        return DEFAULTACCTNUM_CONCORD4;
                    case "2":
                        return DEFAULTACCTNUM_CONCORD3;
                    case "91":
                    case "90":
                        return DEFAULTACCTNUM_SIMON3;
                    case "50":
                        return DEFAULTACCTNUM_ITIPANEL;
                    case "51":
                        return DEFAULTACCTNUM_CONCORD3;
                    case "5":
                        return DEFAULTACCTNUM_ALLEGRO;
                    default:
                        return DEFAULTACCTNUM_ITIPANEL;
                }
            }
        }


        #endregion
    }
}
