/*
 * Holds the identity of one panel type and derives everything else about it from its ID. Setting
 * ID runs a lookup table that fills in the name, display name, family, OEM support, default dealer
 * code and the property ID strings for that type. Revision, patch revision and culture code are
 * stored separately, and the ID setter never touches them. The baud rate properties are computed
 * from the family and ID on each read, and GetPropID maps an alias to one of the property ID
 * fields. Because the ID setter overwrites DefaultDealerCode, a caller that wants its own dealer
 * code must set it after setting ID.
 */
namespace BridaFen.Enterprise.Downloader.Panels
{
    /// <summary>
    /// Provides information on a type of panel
    /// </summary>
    public class CPanelTypeInfo : IPanelTypeInfo
    {
        #region Member Variables

        /// <summary>
        /// Cleared to null on every ID assignment and only refilled by cases that define a display
        /// name, so DisplayName can fall back to m_Name.
        /// </summary>
        protected string m_DisplayName;
        /// <summary>
        /// Null when the ID does not match any case in the ID setter.
        /// </summary>
        protected string m_Name;
        /// <summary>
        /// Any string is accepted here; only exact matches of the PANELTYPEID constants produce a
        /// populated type.
        /// </summary>
        protected string m_ID;
        /// <summary>
        /// Holds one of the FAMILYTYPEID constants, or null for unknown IDs; the baud rate
        /// properties branch on it.
        /// </summary>
        protected string m_Family;
        /// <summary>
        /// Overwritten with the table default each time ID is set, so a value set earlier is lost.
        /// </summary>
        protected string m_DefaultDealerCode;
        /// <summary>
        /// Firmware version of the panel
        /// </summary>
        protected string m_Revision;
        /// <summary>
        /// MKE revision of the panel (NX)
        /// </summary>
        protected string m_PatchRevision;
        /// <summary>
        /// Only the constructors and the CultureCode setter change this; changing ID leaves it as
        /// it was.
        /// </summary>
        protected string m_CultureCode;

        // NCP specific
        protected bool m_SupportsOEM;
        // Property IDs
        protected string m_AccountPropID;
        /// <summary>
        /// These property ID strings are returned by GetPropID; for known types each one begins
        /// with the panel type ID, e.g. "50.113" for ID "50".
        /// </summary>
        protected string m_AccountExtPropID;
        protected string m_RevisionPropID;
        protected string m_CultureCodePropID;
        protected string m_DownloaderCodePropID;
        /// <summary>
        /// Null for the NX family types, so GetPropID(DealerCode) returns null for them.
        /// </summary>
        protected string m_DealerCodePropID;

        #endregion Member Variables

        #region Constants

        /// <summary>
        /// These strings are the exact values the ID setter switches on; a value with extra
        /// characters, such as "01", matches no case.
        /// </summary>
        public const string PANELTYPEID_SIMON2 = "1";
        public const string PANELTYPEID_CONCORDEXP = "2";
        public const string PANELTYPEID_ALLEGRO = "5";
        public const string PANELTYPEID_CONCORD3 = "6";
        public const string PANELTYPEID_EUROCONCORD = "83";
        public const string PANELTYPEID_SIMONXT = "50";
        public const string PANELTYPEID_SIMONXTEMEA = "51";
        public const string PANELTYPEID_CAREGARD = "65";
        public const string PANELTYPEID_CONCORD4 = "70";
        public const string PANELTYPEID_CONCORD4EXP = "80";
        public const string PANELTYPEID_SIMON3 = "90"; // Same as the old Simon.
        /// <summary>
        /// The ID setter has no case for this value, so assigning "91" takes the default branch and
        /// leaves Name and Family null.
        /// </summary>
        public const string PANELTYPEID_SIMON3V5 = "91";
        public const string PANELTYPEID_NX8E = "103";
        public const string PANELTYPEID_NX8_V2 = "110";
        public const string PANELTYPEID_NX6_V2 = "115";
        public const string PANELTYPEID_NX4_V2 = "120";
        public const string PANELTYPEID_NX8 = "125";
        public const string PANELTYPEID_NX6 = "130";
        public const string PANELTYPEID_NX4 = "135";
        public const string PANELTYPEID_NX10 = "140";
        public const string PANELTYPEID_ATS1000A = "200";
        public const string PANELTYPEID_ADVISORONE = "310";
        public const string PANELTYPEID_CONCORD5 = "320";

        /// <summary>
        /// Compared with == against m_Family, which is string value equality in C#.
        /// </summary>
        public const string FAMILYTYPEID_BRIVIREN = "BRIVIREN";
        public const string FAMILYTYPEID_NX = "NX";
        public const string FAMILYTYPEID_ATS = "ATS";

        #endregion Constants

        #region Constructor/Destructor

        /// <summary>
        /// Leaves every field null and SupportsOEM false; with a null family, DirectConnectBaudRate
        /// reads 4800 and ModemBaudRate reads 300.
        /// </summary>
        public CPanelTypeInfo()
        {
        }

        /// <summary>
        /// Copies a specific subset of a source panel type info into the new object.
        /// It does not copy: name, properties, etc.
        /// </summary>
        /// <param name="SourcePanelTypeInfo">The source to copy from</param>
        public CPanelTypeInfo(IPanelTypeInfo SourcePanelTypeInfo)
        {
            // A null source leaves the object in the same state as the parameterless constructor.
            if (SourcePanelTypeInfo != null)
            {
                // Assigning through the ID property rather than the field recomputes name, family,
                // property IDs and the default dealer code from the table, so the source's
                // DefaultDealerCode is not carried over.
                ID = SourcePanelTypeInfo.ID;
                // Set after ID, though the order does not matter here since the ID setter does not
                // touch the revision fields.
                m_Revision = SourcePanelTypeInfo.Revision;
                m_PatchRevision = SourcePanelTypeInfo.PatchRevision;
                m_CultureCode = SourcePanelTypeInfo.CultureCode;
            }
        }

        /// <summary>
        /// Constructor that takes the ID, Revision and CultureCode
        /// </summary>
        /// <param name="id">The type/model id</param>
        /// <param name="revision">The firmware revision</param>
        /// <param name="cultureCode">The culture=language code</param>
        public CPanelTypeInfo(string id, string revision, string cultureCode)
        {
            // Goes through the ID setter so the table fills in the type details; an unknown or
            // null id leaves them null.
            ID = id;
            m_Revision = revision;
            m_CultureCode = cultureCode;
        }
        #endregion Constructor/Destructor

        #region IPanelTypeInfo Members

        /// <summary>
        /// The more readable display name of the type
        /// </summary>
        public string DisplayName
        {
            // Example: with ID "5" the setter clears m_DisplayName and the Allegro case never sets
            // it, so this returns the name "Allegro".
            get
            {
                // Return the name if there isn't a better one
                if (string.IsNullOrEmpty(m_DisplayName))
                    return m_Name;

                // Only reached when a case in the ID setter assigned a non-empty display name.
                return m_DisplayName;
            }
        }


        /// <summary>
        /// name of the panel type
        /// </summary>
        public string Name
        {
            // Null when ID is unset or matches no case in the table.
            get { return this.m_Name; }
        }

        /// <summary>
        /// Panel family
        /// </summary>
        public string Family
        {
            get { return this.m_Family; }
        }
        /// <summary>
        /// Gets/sets the default dealer code
        /// </summary>
        public string DefaultDealerCode
        {
            // Returns the table default for the current ID unless the setter was used after ID was
            // last assigned.
            get { return m_DefaultDealerCode; }
            // Does not survive a later ID assignment, which resets it from the table.
            set { m_DefaultDealerCode = value; }
        }

        /// <summary>
        /// Gets/Sets the id.
        /// Also sets the name, properties, etc. for the type defined by the ID
        /// </summary>
        public string ID
        {
            // Returns the raw string as assigned, even when it matched no case.
            get { return m_ID; }
            set
            {
                // Stored before the switch, so the object keeps an unknown ID even though its
                // other details are cleared.
                m_ID = value;
                // Cleared first because several cases do not assign a display name, and without
                // this a previous type's display name would remain.
                m_DisplayName = null;

                // Each case, the default included, assigns the same set of fields, so no value
                // from a previous ID survives the switch except the revision, patch revision and
                // culture code.
                switch (m_ID)
                {
                    // Revision and culture code property IDs are null in this case and in every
                    // other case, so GetPropID returns null for those aliases on any type.
                    case PANELTYPEID_SIMON2:
                        m_Name = "Simon2x";
                        m_DisplayName = "Simon 2";
                        m_SupportsOEM = false;
                        m_CultureCodePropID = null;
                        m_RevisionPropID = null;
                        m_AccountPropID = "1.40";
                        m_AccountExtPropID = "1.105(0).Phone";
                        m_DownloaderCodePropID = "1.67";
                        m_DealerCodePropID = "1.68";
                        m_Family = FAMILYTYPEID_BRIVIREN;
                        m_DefaultDealerCode = "4321";
                        break;
                    // The Concord-style cases share the same property ID layout and differ only in
                    // the leading panel type ID.
                    case PANELTYPEID_CONCORDEXP:
                        m_Name = "ConcordExpress";
                        m_DisplayName = "Concord Express";
                        m_SupportsOEM = true;
                        m_CultureCodePropID = null;
                        m_RevisionPropID = null;
                        m_AccountPropID = "2.20039(0).20040";
                        m_AccountExtPropID = "2.20048(0).20049";
                        m_DealerCodePropID = "2.20200.20037";
                        m_DownloaderCodePropID = "2.20200.20035";
                        m_Family = FAMILYTYPEID_BRIVIREN;
                        m_DefaultDealerCode = "";
                        break;
                    case PANELTYPEID_SIMON3:
                        m_Name = "Simon3x";
                        m_DisplayName = "Simon 3";
                        m_SupportsOEM = true;
                        m_CultureCodePropID = null;
                        m_RevisionPropID = null;
                        m_AccountPropID = "90.66";
                        m_AccountExtPropID = "90.52(0).51";
                        m_DealerCodePropID = "90.111";
                        m_DownloaderCodePropID = "90.110";
                        m_Family = FAMILYTYPEID_BRIVIREN;
                        m_DefaultDealerCode = "4321";
                        break;
                    // No display name is set here, so DisplayName falls back to Name.
                    case PANELTYPEID_ALLEGRO:
                        m_Name = "Allegro";
                        m_SupportsOEM = true;
                        m_CultureCodePropID = null;
                        m_RevisionPropID = null;
                        m_AccountPropID = "5.101";
                        m_AccountExtPropID = "5.114(0).116";
                        m_DealerCodePropID = "5.1.6";
                        m_DownloaderCodePropID = "5.150";
                        m_Family = FAMILYTYPEID_BRIVIREN;
                        m_DefaultDealerCode = "";
                        break;
                    case PANELTYPEID_CONCORD3:
                        m_Name = "Concord3";
                        m_DisplayName = "Concord 3";
                        m_SupportsOEM = false;
                        m_CultureCodePropID = null;
                        m_RevisionPropID = null;
                        m_AccountPropID = "6.20039(0).20040";
                        m_AccountExtPropID = "6.20048(0).20049";
                        m_DealerCodePropID = "6.20200.20037";
                        m_DownloaderCodePropID = "6.20200.20035";
                        m_Family = FAMILYTYPEID_BRIVIREN;
                        m_DefaultDealerCode = "";
                        break;
                    case PANELTYPEID_EUROCONCORD:
                        m_Name = "EuroConcord";
                        m_SupportsOEM = false;
                        m_CultureCodePropID = null;
                        m_RevisionPropID = null;
                        m_AccountPropID = "83.20039(0).20040";
                        m_AccountExtPropID = "83.20048(0).20049";
                        m_DealerCodePropID = "83.20200.20037";
                        m_DownloaderCodePropID = "83.20200.20035";
                        m_Family = FAMILYTYPEID_BRIVIREN;
                        m_DefaultDealerCode = "";
                        break;
                    // Shares a BRIVIREN family with the other cases in this group but gets 0 from
                    // DirectConnectBaudRate.
                    case PANELTYPEID_SIMONXT:
                        m_Name = "SimonXT";
                        m_DisplayName = "SimonXT";
                        m_SupportsOEM = true;
                        m_CultureCodePropID = null;
                        m_RevisionPropID = null;
                        m_AccountPropID = "50.113";
                        m_AccountExtPropID = "50.52(0).51";
                        m_DealerCodePropID = "50.20049.111";
                        m_DownloaderCodePropID = "50.110";
                        m_Family = FAMILYTYPEID_BRIVIREN;
                        m_DefaultDealerCode = "4321";
                        break;
                    case PANELTYPEID_SIMONXTEMEA:
                        m_Name = "SimonXTEMEA";
                        m_DisplayName = "SimonXT EMEA";
                        m_SupportsOEM = true;
                        m_CultureCodePropID = null;
                        m_RevisionPropID = null;
                        m_AccountPropID = "51.113";
                        m_AccountExtPropID = "51.52(0).51";
                        m_DealerCodePropID = "51.20049.111";
                        m_DownloaderCodePropID = "51.110";
                        m_Family = FAMILYTYPEID_BRIVIREN;
                        m_DefaultDealerCode = "4321";
                        break;
                    case PANELTYPEID_CAREGARD:
                        m_Name = "CareGard";
                        m_SupportsOEM = true;
                        m_CultureCodePropID = null;
                        m_RevisionPropID = null;
                        m_AccountPropID = "65.2";
                        m_AccountExtPropID = "65.51";
                        m_DealerCodePropID = "65.71";
                        m_DownloaderCodePropID = "65.70";
                        m_Family = FAMILYTYPEID_BRIVIREN;
                        m_DefaultDealerCode = "4321";
                        break;
                    case PANELTYPEID_CONCORD4:
                        m_Name = "Concord4";
                        m_DisplayName = "Concord 4";
                        m_SupportsOEM = true;
                        m_CultureCodePropID = null;
                        m_RevisionPropID = null;
                        m_AccountPropID = "70.20039(0).20040";
                        m_AccountExtPropID = "70.20048(0).20049";
                        m_DealerCodePropID = "70.20200.20037";
                        m_DownloaderCodePropID = "70.20200.20035";
                        m_Family = FAMILYTYPEID_BRIVIREN;
                        m_DefaultDealerCode = "";
                        break;
                    case PANELTYPEID_CONCORD4EXP:
                        m_Name = "Concord4Express";
                        m_DisplayName = "Concord 4 Express";
                        m_SupportsOEM = true;
                        m_CultureCodePropID = null;
                        m_RevisionPropID = null;
                        m_AccountPropID = "80.20039(0).20040";
                        m_AccountExtPropID = "80.20048(0).20049";
                        m_DealerCodePropID = "80.20200.20037";
                        m_DownloaderCodePropID = "80.20200.20035";
                        m_Family = FAMILYTYPEID_BRIVIREN;
                        m_DefaultDealerCode = "";
                        break;
                    // The NX cases set no dealer code property and no display name; the family set
                    // here makes DirectConnectBaudRate return 9600.
                    case PANELTYPEID_NX8E:
                        m_Name = "NX-8E";
                        m_SupportsOEM = false;
                        m_CultureCodePropID = null;
                        m_RevisionPropID = null;
                        m_AccountPropID = "103.1000.1020";
                        m_AccountExtPropID = "103.1000.1010";
                        m_DownloaderCodePropID = "103.2120.2130";
                        m_DealerCodePropID = null;
                        m_Family = FAMILYTYPEID_NX;
                        m_DefaultDealerCode = "";
                        break;
                    case PANELTYPEID_NX8_V2:
                        m_Name = "NX-8V2";
                        m_SupportsOEM = false;
                        m_CultureCodePropID = null;
                        m_RevisionPropID = null;
                        m_AccountPropID = "110.1000.1020";
                        m_AccountExtPropID = "110.1000.1010";
                        m_DownloaderCodePropID = "110.2120.2130";
                        m_DealerCodePropID = null;
                        m_Family = FAMILYTYPEID_NX;
                        m_DefaultDealerCode = "";
                        break;
                    case PANELTYPEID_NX6_V2:
                        m_Name = "NX-6V2";
                        m_SupportsOEM = false;
                        m_CultureCodePropID = null;
                        m_RevisionPropID = null;
                        m_AccountPropID = "115.1000.1020";
                        m_AccountExtPropID = "115.1000.1010";
                        m_DownloaderCodePropID = "115.2120.2130";
                        m_DealerCodePropID = null;
                        m_Family = FAMILYTYPEID_NX;
                        m_DefaultDealerCode = "";
                        break;
                    case PANELTYPEID_NX4_V2:
                        m_Name = "NX-4V2";
                        m_SupportsOEM = false;
                        m_CultureCodePropID = null;
                        m_RevisionPropID = null;
                        m_AccountPropID = "120.1000.1020";
                        m_AccountExtPropID = "120.1000.1010";
                        m_DownloaderCodePropID = "120.2120.2130";
                        m_DealerCodePropID = null;
                        m_Family = FAMILYTYPEID_NX;
                        m_DefaultDealerCode = "";
                        break;
                    case PANELTYPEID_NX8:
                        m_Name = "NX-8";
                        m_SupportsOEM = false;
                        m_CultureCodePropID = null;
                        m_RevisionPropID = null;
                        m_AccountPropID = "125.1000.1020";
                        m_AccountExtPropID = "125.1000.1010";
                        m_DownloaderCodePropID = "125.2120.2130";
                        m_DealerCodePropID = null;
                        m_Family = FAMILYTYPEID_NX;
                        m_DefaultDealerCode = "";
                        break;
                    case PANELTYPEID_NX6:
                        m_Name = "NX-6";
                        m_SupportsOEM = false;
                        m_CultureCodePropID = null;
                        m_RevisionPropID = null;
                        m_AccountPropID = "130.1000.1020";
                        m_AccountExtPropID = "130.1000.1010";
                        m_DownloaderCodePropID = "130.2120.2130";
                        m_DealerCodePropID = null;
                        m_Family = FAMILYTYPEID_NX;
                        m_DefaultDealerCode = "";
                        break;
                    case PANELTYPEID_NX4:
                        m_Name = "NX-4";
                        m_SupportsOEM = false;
                        m_CultureCodePropID = null;
                        m_RevisionPropID = null;
                        m_AccountPropID = "135.1000.1020";
                        m_AccountExtPropID = "135.1000.1010";
                        m_DownloaderCodePropID = "135.2120.2130";
                        m_DealerCodePropID = null;
                        m_Family = FAMILYTYPEID_NX;
                        m_DefaultDealerCode = "";
                        break;
                    case PANELTYPEID_NX10:
                        m_Name = "NX-10";
                        m_SupportsOEM = false;
                        m_CultureCodePropID = null;
                        m_RevisionPropID = null;
                        m_AccountPropID = "140.1000.1020";
                        m_AccountExtPropID = "140.1000.1010";
                        m_DownloaderCodePropID = "140.2120.2130";
                        m_DealerCodePropID = null;
                        m_Family = FAMILYTYPEID_NX;
                        m_DefaultDealerCode = "";
                        break;
                    // The ATS family set here makes ModemBaudRate return 0, while
                    // DirectConnectBaudRate falls through to 4800.
                    case PANELTYPEID_ATS1000A:
                        m_Name = "ATS1000A";
                        m_SupportsOEM = false;
                        m_CultureCodePropID = null;
                        m_RevisionPropID = null;
                        m_AccountPropID = "???";
                        m_AccountExtPropID = "???";
                        m_DownloaderCodePropID = "???";
                        m_DealerCodePropID = null;
                        m_Family = FAMILYTYPEID_ATS;
                        m_DefaultDealerCode = "";
                        break;
                    // Unlike the other ATS family cases, this one sets a dealer code property ID.
                    case PANELTYPEID_ADVISORONE:
                        m_Name = "AdvisorOne";
                        m_SupportsOEM = false;
                        m_CultureCodePropID = null;
                        m_RevisionPropID = null;
                        m_AccountPropID = "310.10.6.6";
                        m_AccountExtPropID = "???";
                        m_DownloaderCodePropID = "310.2(1).2";
                        m_DealerCodePropID = "310.2(2).2";
                        m_Family = FAMILYTYPEID_ATS;
                        m_DefaultDealerCode = "4322";
                        break;
                    case PANELTYPEID_CONCORD5:
                        m_Name = "Concord 5";
                        m_SupportsOEM = false;
                        m_CultureCodePropID = null;
                        m_RevisionPropID = null;
                        m_AccountPropID = "???";
                        m_AccountExtPropID = "???";
                        m_DownloaderCodePropID = "???";
                        m_DealerCodePropID = null;
                        m_Family = FAMILYTYPEID_ATS;
                        m_DefaultDealerCode = "";
                        break;
                    // A null ID also lands here, since switching on a null string matches no case
                    // label.
                    default:
                        m_Name = null;
                        m_SupportsOEM = false;
                        m_CultureCodePropID = null;
                        m_RevisionPropID = null;
                        m_AccountPropID = null;
                        m_AccountExtPropID = null;
                        m_DownloaderCodePropID = null;
                        m_DealerCodePropID = null;
                        m_Family = null;
                        // Family becomes null, so both baud rate properties fall to their final
                        // else branches.
                        m_DefaultDealerCode = "";
                        break;

                }
            }
        }

        /// <summary>
        /// Revision of the panel's firmware
        /// </summary>
        public string Revision
        {
            // Independent of ID; the ID setter never changes it.
            get { return m_Revision; }
            set { m_Revision = value; }
        }
        /// <summary>
        /// Patch revision of panel
        /// </summary>
        public string PatchRevision
        {
            // Only set by the copy constructor or this setter; the three-argument constructor
            // leaves it null.
            get { return m_PatchRevision; }
            set { m_PatchRevision = value; }
        }
        /// <summary>
        /// Language or culture code of the panel, kept across changes of ID.
        /// </summary>
        public string CultureCode
        {
            get { return m_CultureCode; }
            set { m_CultureCode = value; }
        }


        /// <summary>
        /// Does the panel support OEM codes?
        /// </summary>
        public bool SupportsOEM
        {
            // Taken from the last ID assignment; false for unknown IDs and before any ID is set.
            get { return m_SupportsOEM; }
        }

        /// <summary>
        /// Baud rate for a direct connect session, derived from family and ID on every read rather
        /// than stored.
        /// </summary>
        public int DirectConnectBaudRate
        {
            get
            {
                // Example: ID "103" gives family NX and skips this branch, returning 9600; ID "1"
                // enters here and returns 4800.
                if (m_Family == FAMILYTYPEID_BRIVIREN)
                {
                    // The two SimonXT types return 0 here while other BRIVIREN panels return 4800.
                    if (m_ID == PANELTYPEID_SIMONXT)
                        return 0;
                    // The else pairs only with this if, but both SimonXT IDs already returned 0,
                    // so every other BRIVIREN ID gets 4800.
                    if (m_ID == PANELTYPEID_SIMONXTEMEA)
                        return 0;
                    else
                        return 4800;
                }
                else if (m_Family == FAMILYTYPEID_NX)
                    return 9600;
                else
                    return 4800;
            }
        }

        /// <summary>
        /// Baud rate for a modem session, derived from the family on every read.
        /// </summary>
        public int ModemBaudRate
        {
            get
            {
                // Only the ATS family returns 0; BRIVIREN, NX and a null or unrecognised family
                // all return 300.
                if (m_Family == FAMILYTYPEID_BRIVIREN)
                    return 300;
                else if (m_Family == FAMILYTYPEID_NX)
                    return 300;
                else if (m_Family == FAMILYTYPEID_ATS)
                    return 0;
                else
                    return 300;
            }
        }


        /// <summary>
        /// Gets the Property IDs for this panel type, based off an alias
        /// </summary>
        public string GetPropID(PanelPropertyAlias alias)
        {
            // Several PanelPropertyAlias names share a value with the base aliases, so MAIN_FW,
            // COMM_FW and XMT_FW all land in the Revision case.
            switch(alias)
            {
                // PANEL_ACCT and PANEL_LETTER also arrive here, since they equal AccountNumber.
                case PanelPropertyAlias.AccountNumber:
                    return m_AccountPropID;
                // ACCOUNT_EXT and ACCOUNT_EXTENSION equal AccountExtension and return this field.
                case PanelPropertyAlias.AccountExtension:
                    return m_AccountExtPropID;
                // Null for every ID in the table, so any of the firmware aliases returns null.
                case PanelPropertyAlias.Revision:
                    return m_RevisionPropID;
                // Null for every ID in the table.
                case PanelPropertyAlias.CultureCode:
                    return m_CultureCodePropID;
                // DOWNLOAD_CODE and DL_ENTRY equal DownloaderCode and return this field.
                case PanelPropertyAlias.DownloaderCode:
                    return m_DownloaderCodePropID;
                // DEALER_CODE equals DealerCode; the result is null for NX family types and
                // unknown IDs.
                case PanelPropertyAlias.DealerCode:
                    return m_DealerCodePropID;

            }

            // Reached for an integer cast to PanelPropertyAlias that matches none of the defined
            // values.
            return null;

        }

        #endregion IPanelTypeInfo Members
    }
}
