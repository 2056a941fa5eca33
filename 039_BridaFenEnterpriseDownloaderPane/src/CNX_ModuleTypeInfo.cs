/*
 * Describes one hardware module type by its decimal ID string. Assigning ID looks the value up in
 * a fixed table of type constants and fills in the model name and family, and clears both for any
 * ID the table lacks. Revision, patch revision, culture code and default dealer code are plain
 * values that callers set and read back unchanged, and RawData rejects every access. Name and
 * Family stay null until ID has been assigned.
 */
using System;

namespace BridaFen.Enterprise.Downloader.Panels.NX_Panels
{
    #region Module
    public class CNX_ModuleTypeInfo : IDeviceTypeInfo
    {
        #region Module Types supported.
        /// <summary>
        /// IDs are decimal text, and the ID setter compares them by exact string equality, so "218"
        /// is recognised but "0218" or " 218" falls to the default branch.
        /// </summary>
        public const string MODULETYPEID_NX584 = "218";
        public const string MODULETYPEID_NX534E = "214";
        public const string MODULETYPEID_NX540E = "213";
        public const string MODULETYPEID_NX508E = "210";
        public const string MODULETYPEID_NX320E = "215";
        public const string MODULETYPEID_NX408E = "201";
        public const string MODULETYPEID_NX416E = "205";
        public const string MODULETYPEID_NX448E = "206";
        public const string MODULETYPEID_NX590 = "211";
        public const string MODULETYPEID_NX148E = "212";
        public const string MODULETYPEID_NX148ERF = "222";
        public const string MODULETYPEID_NX1048 = "219";
        public const string MODULETYPEID_NX1048_R_W = "220";
        public const string MODULETYPEID_NX7002 = "209";
        public const string MODULETYPEID_NX848 = "240"; // 0xF0
        public const string MODULETYPEID_NX1710E = "232"; // 0xE8

        #endregion

        #region Module Families supported
        /// <summary>
        /// The ID setter gives this family to every recognised module type; unrecognised IDs get a
        /// null family instead.
        /// </summary>
        public const string MODULEFAMILYTYPEID_NX = "NX";

        #endregion

        protected string m_DisplayName;
        /// <summary>
        /// Within this class, m_Name and m_Family are written only by the ID setter, so they
        /// describe the most recent ID assigned.
        /// </summary>
        protected string m_Name;
        protected string m_ID;
        protected string m_Family;
        protected string m_Revision;
        protected string m_PatchRevision;
        protected string m_CultureCode;
        protected string m_DefaultDealerCode;

        /// <summary>
        /// Every field starts null, so Name and Family read null until ID is set.
        /// </summary>
        public CNX_ModuleTypeInfo()
        {
        }

        /// <summary>
        /// Stored as given; nothing in this class reads it or derives it from ID.
        /// </summary>
        public string CultureCode
        {
            get { return m_CultureCode; }
            set { m_CultureCode = value; }
        }
        public string DisplayName
        {
            get { return m_DisplayName; }
        }

        public string Family
        {
            get { return m_Family; }
        }

        #region IDeviceInfo Members

        /// <summary>
        /// Both accessors throw NotSupportedException, so code that holds this object through the
        /// interface must not read or write RawData.
        /// </summary>
        public Array RawData
        {
            get { throw new NotSupportedException(); }
            set { throw new NotSupportedException(); }
        }

        public string ID
        {
            get { return m_ID; }
            set
            {
                // The raw value is stored before the lookup, so the ID getter returns exactly what
                // was assigned even when the switch finds no match.
                m_ID = value;

                switch (m_ID)
                {
                    // For example, assigning "212" sets Name to "NX-148E" and Family to "NX".
                    case MODULETYPEID_NX148E:
                        m_Name = "NX-148E";
                        m_Family = MODULEFAMILYTYPEID_NX;
                        break;

                    case MODULETYPEID_NX148ERF:
                        m_Name = "NX-148E-RF";
                        m_Family = MODULEFAMILYTYPEID_NX;
                        break;

                    case MODULETYPEID_NX320E:
                        m_Name = "NX-320E";
                        m_Family = MODULEFAMILYTYPEID_NX;
                        break;

                    case MODULETYPEID_NX408E:
                        m_Name = "NX-408E";
                        m_Family = MODULEFAMILYTYPEID_NX;
                        break;

                    case MODULETYPEID_NX416E:
                        m_Name = "NX-416E";
                        m_Family = MODULEFAMILYTYPEID_NX;
                        break;

                    case MODULETYPEID_NX448E:
                        m_Name = "NX-448E";
                        m_Family = MODULEFAMILYTYPEID_NX;
                        break;

                    case MODULETYPEID_NX508E:
                        m_Name = "NX-508E";
                        m_Family = MODULEFAMILYTYPEID_NX;
                        break;

                    case MODULETYPEID_NX534E:
                        m_Name = "NX-534E";
                        m_Family = MODULEFAMILYTYPEID_NX;
                        break;

                    case MODULETYPEID_NX540E:
                        m_Name = "NX-540E";
                        m_Family = MODULEFAMILYTYPEID_NX;
                        break;

                    case MODULETYPEID_NX584:
                        m_Name = "NX-584";
                        m_Family = MODULEFAMILYTYPEID_NX;
                        break;

                    case MODULETYPEID_NX590:
                        m_Name = "NX-590";
                        m_Family = MODULEFAMILYTYPEID_NX;
                        break;

                    case MODULETYPEID_NX7002:
                        m_Name = "NX-7002";
                        m_Family = MODULEFAMILYTYPEID_NX;
                        break;

                    case MODULETYPEID_NX1048:
                        m_Name = "NX-1048";
                        m_Family = MODULEFAMILYTYPEID_NX;
                        break;

                    case MODULETYPEID_NX1048_R_W:
                        m_Name = "NX-1048-R-W";
                        m_Family = MODULEFAMILYTYPEID_NX;
                        break;

                    case MODULETYPEID_NX848:
                        m_Name = "NX-848";
                        m_Family = MODULEFAMILYTYPEID_NX;
                        break;

                    case MODULETYPEID_NX1710E:
                        m_Name = "NX-1710E";
                        m_Family = MODULEFAMILYTYPEID_NX;
                        break;

                    // Unknown IDs and null both land here, since a switch on a null string takes
                    // the default branch. Clearing both fields means that assigning "218" and then
                    // "999" leaves Name and Family null rather than keeping "NX-584".
                    default:
                        m_Name = null;
                        m_Family = null;
                        break;
                }
            }
        }

        /// <summary>
        /// Read-only; the only way to change it is to assign ID.
        /// </summary>
        public string Name
        {
            get { return m_Name; }
        }

        /// <summary>
        /// Revision, PatchRevision and DefaultDealerCode are stored as given with no check, and
        /// assigning ID does not affect them.
        /// </summary>
        public string Revision
        {
            get { return m_Revision; }
            set { m_Revision = value; }
        }

        public string PatchRevision
        {
            get { return m_PatchRevision; }
            set { m_PatchRevision = value; }
        }

        public string DefaultDealerCode
        {
            get { return m_DefaultDealerCode; }
            set { m_DefaultDealerCode = value; }
        }
        #endregion
    }

    #endregion
}
