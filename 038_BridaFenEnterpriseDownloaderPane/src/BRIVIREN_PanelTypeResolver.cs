/*
 * Derives a panel type ID and a revision string from the PanelType and PanelVersion bytes in a
 * BRIVIREN_PanelTypeValues set. Every read of PanelTypeInfo recomputes both: the version byte is
 * split into two hex digits for the revision, and CalculateID picks the ID from the type byte and,
 * for some types, from version ranges. A successful result is always the CPanelTypeInfo created in
 * the constructor, updated in place. Null comes back when the values are empty or no ID applies.
 */
namespace BridaFen.Enterprise.Downloader.Panels.ElvaZa
{
    public class BRIVIREN_PanelTypeResolver : IPanelTypeResolver
    {
        #region Public
        public BRIVIREN_PanelTypeResolver()
        {
            m_PanelTypeInfo = new CPanelTypeInfo();
        }
        #endregion
        #region Public properties

        /// <summary>
        /// Recomputes PanelTypeInfo on every read, so the answer follows the current PanelType and
        /// PanelVersion values.
        /// </summary>
        public bool IsValid
        {
            get
            {
                return PanelTypeInfo != null;
            }
        }

        public IPanelTypeInfo PanelTypeInfo
        {
            get
            {
                return CalculatePanelType(PanelValues);
            } // of get
            set
            {
                CalculatePanelValues(value);
            } // of set
        } // of Implementation of IPanelTypeResolver.PanelTypeInfo
        #endregion
        #region Protected properties

        public IDeviceValues PanelValues
        {
            get
            {
                if (m_PanelValues == null)
                {
                    m_PanelValues = new BRIVIREN_PanelTypeValues();
                }
                return m_PanelValues;
            }
        } // of public property PanelValues

        protected ICultureCodeResolver CultureCodeResolver
        {
            get
            {
                if (m_CultureCodeResolver == null)
                {
                    m_CultureCodeResolver = new BRIVIREN_CultureCodeResolver();
                }
                return m_CultureCodeResolver;
            }
        } // of protected property CultureCodeResolver
        #endregion
        #region protected methods

        protected IPanelTypeInfo CalculatePanelType(IDeviceValues values)
        {
            IPanelTypeInfo f_PanelTypeInfo = null;
            if (!values.IsEmpty)
            {
                byte nBRIVIRENPanelVersion = (byte)values["PanelVersion"];
                byte nBRIVIRENProtocolType = (byte)values["PanelType"];

                string sPanelRevision;
                // The high nibble becomes the major digit and the low nibble the minor, each as
                // one lower-case hex digit. For example, 0x52 (82) gives "5.2" and 0x3A (58) gives
                // "3.a".
                byte nPanelRevisionMinor = (byte)(nBRIVIRENPanelVersion & 0x0F);
                
                sPanelRevision = ((byte)(nBRIVIRENPanelVersion >> 4)).ToString("x1");
                sPanelRevision += ".";
                sPanelRevision += nPanelRevisionMinor.ToString("x1");
                
                string s = CalculateID(values);
                if (s != null)
                {
                    // The shared instance changes only once an ID is found, so a failed
                    // calculation leaves the previous ID and revision on any object returned
                    // before.
                    m_PanelTypeInfo.ID = s;
                    if(m_PanelTypeInfo != null)
                    {
                        m_PanelTypeInfo.Revision = sPanelRevision;
                        f_PanelTypeInfo = m_PanelTypeInfo;
                    } // of if alloc was successfull
                } // of if ID could be calculated
            } // of if values are not empty
            return f_PanelTypeInfo;
        } // of protected methods CalculatePanelType

        protected IDeviceValues CalculatePanelValues(IPanelTypeInfo info)
        {
            // Clears the values through the inherited Reset() and hands back the same object.
            PanelValues.Reset();
            return PanelValues;
        }
        #endregion
        #region Public implementations
        public bool ValuesAreCompatible(IPanelTypeInfo panelType, IDeviceValues values)
        {
            byte nInitialVersion = (byte) values["InitialPanelVersion"];
            byte nLatestVersion = (byte) values["LatestPanelVersion"];
            byte nCurrentPanelRevision = (byte) values["PanelVersion"];

            // Inclusive range check on PanelVersion. With InitialPanelVersion 0x30 and
            // LatestPanelVersion 0x4F, both 0x30 and 0x4F pass and 0x50 fails; all three entries
            // must hold boxed bytes.
            if((nCurrentPanelRevision >= nInitialVersion) && (nCurrentPanelRevision  <= nLatestVersion))
            {
                return true;
            } // of if nCurrentPanelVersion is in between initial and latest values 
            return false;
        } // of Interface implementation of IPanelTypeResolver         
        #endregion
        #region Fields
        protected IDeviceValues m_PanelValues;
        protected BRIVIREN_CultureCodeResolver m_CultureCodeResolver;
        protected CPanelTypeInfo m_PanelTypeInfo;

        #endregion

        /// <summary>
        /// The two case labels in each pair differ by 128, so setting the top bit of PanelType
        /// leaves the ID unchanged. Types 11, 14, 26, 28 and 30 map straight to one ID, types 10,
        /// 20 and 31 also look at PanelVersion, and any other type returns null.
        /// </summary>
        protected string CalculateID(IDeviceValues values)
        {
            byte nPanelProtocol = (byte)values["PanelVersion"];
            switch ((byte)values["PanelType"])
            {
                case 10:
                case 138:
                {
                    // Versions below 48 (under 0x30) give "1", 48–79 (0x30–0x4F) give "90", and
                    // 80–95 (0x50–0x5F) give "91"; 96 or above leaves through the break. For
                    // example, PanelType 138 with PanelVersion 0x42 gives "90" and revision "4.2".
                    if (nPanelProtocol < 48)
                    {
                        return "1";
                    }
                    else if (nPanelProtocol >= 48 && nPanelProtocol <= 79)
                    {
                        return "90";
                    }
                    else if (nPanelProtocol >= 80 && nPanelProtocol <= 95)
                    {
                        return "91";
                    }
                    break;
                }
                case 11:
                case 139:
                { return "2"; }
                case 14:
                case 142:
                { return "83"; }
                case 26:
                case 154:
                { return "5"; }
                case 28:
                case 156:
                { return "65"; }
                case 20:
                case 148:
                {
                    // Only 48–63 (0x30–0x3F) and 64–79 (0x40–0x4F) give an ID; any other version
                    // leaves through the break.
                    if (nPanelProtocol >= 48 && nPanelProtocol <= 63)
                    {
                        return "6";
                    }
                    else if (nPanelProtocol >= 64 && nPanelProtocol <= 79)
                    {
                        return "70";
                    }
                    break;
                }
                case 30:
                case 158:
                { return "80"; }
                case 31:
                case 159:
                {
                    // 80 is 0x50, so revisions up to 4.f give "50" and 5.0 or higher give "51".
                    if (nPanelProtocol < 80)
                    {
                        return "50";
                    }
                    else
                    {
                        return "51";
                    }
                }
                default:
                {
                    return null;
                }
            } // of switch
            // Reached only through the breaks above, when PanelVersion fits none of the ranges for
            // type 10/138 or 20/148; CalculatePanelType then returns null.
            return null;
        } // of protected method CalculateID
    }
}
