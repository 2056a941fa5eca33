/*
 * Converts between one-byte language codes in a panel's values and two-letter ISO 639 strings
 * through two SortedList tables, each built on its first read and kept per instance. Unlike the
 * country tables, every byte here has exactly one string and every string one byte, so a round
 * trip returns the starting value. The byte 255 pairs with the empty string as the invariant
 * language, and 254 is the code handed out for any string not found.
 */
using System.Collections.Generic;
using System.Collections;
using CommonTools;
using CommonTools.Collections;

namespace BridaFen.Enterprise.Downloader.Panels.ElvaZa
{
    /// <summary>
    /// Same scheme as BRIVIREN_CountryCodeResolver, but for ISO 639 language codes; the enum member
    /// names are the returned strings.
    /// </summary>
    public class BRIVIREN_LanguageCodeResolver : CDictionaryList
    {
        /// <summary>
        /// Only lower-case strings such as "en" are accepted, so "EN" is not found. The values run
        /// 0 to 7, then 19, 28 and 204 to 206.
        /// </summary>
        protected enum LanguageCodes : byte
        {
            en = 0,
            es = 1,
            fr = 2,
            pt = 3,
            it = 4,
            zh = 5,
            nl = 6,
            da = 7,
            tr = 19,
            fi = 28,
            de = 204,
            no = 205,
            sv = 206,
        }; // of enum LanguageCodes
        #region Public
        public const string INVALID_ISO_LANGUAGECODE = null;
        public const string INVARIANT_ISO_LANGUAGECODE = "";
        /// <summary>
        /// Has no entry in either table, so GetISO639_LanguageCode(254) returns null and
        /// BRIVIREN_CultureCodeResolver reports the culture as invalid.
        /// </summary>
        public const byte INVALID_BRIVIREN_LANGUAGECODE = 254;
        /// <summary>
        /// Written by BRIVIREN_CultureCodeResolver.Clear and mapped to the empty string, which that
        /// class accepts only together with the neutral country.
        /// </summary>
        public const byte INVARIANT_BRIVIREN_LANGUAGECODE = 255;

        public BRIVIREN_LanguageCodeResolver()
        {
        }
        #endregion

        #region Data access properties
        /// <summary>
        /// All keys are boxed bytes, which the default comparer needs in order to sort them. Add
        /// throws on a repeated key, so a new member reusing an existing value would make every
        /// read of this property fail.
        /// </summary>
        protected SortedList ITItoISO
        {
            get
            {
                if (m_ITItoISO == null)
                {
                    m_ITItoISO = new SortedList();
                    m_ITItoISO.Add((byte)BRIVIREN_LanguageCodeResolver.LanguageCodes.en, BRIVIREN_LanguageCodeResolver.LanguageCodes.en.ToString());
                    m_ITItoISO.Add((byte)BRIVIREN_LanguageCodeResolver.LanguageCodes.es, BRIVIREN_LanguageCodeResolver.LanguageCodes.es.ToString());
                    m_ITItoISO.Add((byte)BRIVIREN_LanguageCodeResolver.LanguageCodes.fr, BRIVIREN_LanguageCodeResolver.LanguageCodes.fr.ToString());
                    m_ITItoISO.Add((byte)BRIVIREN_LanguageCodeResolver.LanguageCodes.pt, BRIVIREN_LanguageCodeResolver.LanguageCodes.pt.ToString());
                    m_ITItoISO.Add((byte)BRIVIREN_LanguageCodeResolver.LanguageCodes.it, BRIVIREN_LanguageCodeResolver.LanguageCodes.it.ToString());
                    m_ITItoISO.Add((byte)BRIVIREN_LanguageCodeResolver.LanguageCodes.zh, BRIVIREN_LanguageCodeResolver.LanguageCodes.zh.ToString()); 
                    m_ITItoISO.Add((byte)BRIVIREN_LanguageCodeResolver.LanguageCodes.nl, BRIVIREN_LanguageCodeResolver.LanguageCodes.nl.ToString());
                    m_ITItoISO.Add((byte)BRIVIREN_LanguageCodeResolver.LanguageCodes.da, BRIVIREN_LanguageCodeResolver.LanguageCodes.da.ToString());
                    m_ITItoISO.Add((byte)BRIVIREN_LanguageCodeResolver.LanguageCodes.tr, BRIVIREN_LanguageCodeResolver.LanguageCodes.tr.ToString());
                    m_ITItoISO.Add((byte)BRIVIREN_LanguageCodeResolver.LanguageCodes.fi, BRIVIREN_LanguageCodeResolver.LanguageCodes.fi.ToString());
                    m_ITItoISO.Add((byte)BRIVIREN_LanguageCodeResolver.LanguageCodes.de, BRIVIREN_LanguageCodeResolver.LanguageCodes.de.ToString());
                    m_ITItoISO.Add((byte)BRIVIREN_LanguageCodeResolver.LanguageCodes.no, BRIVIREN_LanguageCodeResolver.LanguageCodes.no.ToString());
                    m_ITItoISO.Add((byte)BRIVIREN_LanguageCodeResolver.LanguageCodes.sv, BRIVIREN_LanguageCodeResolver.LanguageCodes.sv.ToString());
                    // Maps 255 to the empty string so that the invariant language can be read
                    // back; the key is a const byte like all the others.
                    m_ITItoISO.Add(INVARIANT_BRIVIREN_LANGUAGECODE, INVARIANT_ISO_LANGUAGECODE);
                }
                return m_ITItoISO;
            }
        } // of protected property ITItoISO

        /// <summary>
        /// Reverse table with the same pairs as ITItoISO; the empty-string key lets a culture code
        /// of "" resolve to 255.
        /// </summary>
        protected SortedList ISOtoBRIVIREN
        {
            get
            {
                if (m_ISOtoBRIVIREN == null)
                {
                    m_ISOtoBRIVIREN = new SortedList();
                    m_ISOtoBRIVIREN.Add(BRIVIREN_LanguageCodeResolver.LanguageCodes.en.ToString(), (byte)BRIVIREN_LanguageCodeResolver.LanguageCodes.en);
                    m_ISOtoBRIVIREN.Add(BRIVIREN_LanguageCodeResolver.LanguageCodes.es.ToString(), (byte)BRIVIREN_LanguageCodeResolver.LanguageCodes.es);
                    m_ISOtoBRIVIREN.Add(BRIVIREN_LanguageCodeResolver.LanguageCodes.fr.ToString(), (byte)BRIVIREN_LanguageCodeResolver.LanguageCodes.fr);
                    m_ISOtoBRIVIREN.Add(BRIVIREN_LanguageCodeResolver.LanguageCodes.pt.ToString(), (byte)BRIVIREN_LanguageCodeResolver.LanguageCodes.pt);
                    m_ISOtoBRIVIREN.Add(BRIVIREN_LanguageCodeResolver.LanguageCodes.it.ToString(), (byte)BRIVIREN_LanguageCodeResolver.LanguageCodes.it);
                    m_ISOtoBRIVIREN.Add(BRIVIREN_LanguageCodeResolver.LanguageCodes.zh.ToString(), (byte)BRIVIREN_LanguageCodeResolver.LanguageCodes.zh);
                    m_ISOtoBRIVIREN.Add(BRIVIREN_LanguageCodeResolver.LanguageCodes.nl.ToString(), (byte)BRIVIREN_LanguageCodeResolver.LanguageCodes.nl);
                    m_ISOtoBRIVIREN.Add(BRIVIREN_LanguageCodeResolver.LanguageCodes.da.ToString(), (byte)BRIVIREN_LanguageCodeResolver.LanguageCodes.da);
                    m_ISOtoBRIVIREN.Add(BRIVIREN_LanguageCodeResolver.LanguageCodes.tr.ToString(), (byte)BRIVIREN_LanguageCodeResolver.LanguageCodes.tr);
                    m_ISOtoBRIVIREN.Add(BRIVIREN_LanguageCodeResolver.LanguageCodes.fi.ToString(), (byte)BRIVIREN_LanguageCodeResolver.LanguageCodes.fi);
                    m_ISOtoBRIVIREN.Add(BRIVIREN_LanguageCodeResolver.LanguageCodes.de.ToString(), (byte)BRIVIREN_LanguageCodeResolver.LanguageCodes.de);
                    m_ISOtoBRIVIREN.Add(BRIVIREN_LanguageCodeResolver.LanguageCodes.no.ToString(), (byte)BRIVIREN_LanguageCodeResolver.LanguageCodes.no);
                    m_ISOtoBRIVIREN.Add(BRIVIREN_LanguageCodeResolver.LanguageCodes.sv.ToString(), (byte)BRIVIREN_LanguageCodeResolver.LanguageCodes.sv);
                    m_ISOtoBRIVIREN.Add(INVARIANT_ISO_LANGUAGECODE, INVARIANT_BRIVIREN_LANGUAGECODE);
                }
                return m_ISOtoBRIVIREN;
            }
        } // of protected property ISOtoBRIVIREN
        #endregion

        #region Public methods
        /// <summary>
        /// The argument must not be null, since the SortedList indexer throws ArgumentNullException
        /// on a null key. BRIVIREN_CultureCodeResolver passes only pieces from String.Split, which
        /// are never null.
        /// </summary>
        public byte GetBRIVIRENLanguageCode(string sISO639_LanguageCode)
        {
            object oTmp = ISOtoBRIVIREN[sISO639_LanguageCode];
            // An absent key yields null from the indexer. For example, "de" gives 204, "" gives
            // 255 and "xx" gives 254.
            if(oTmp != null)
            {
                return (byte) oTmp;
            }
            else
            {
                return INVALID_BRIVIREN_LANGUAGECODE;
            }
        } // of public method GetBRIVIRENLanguageCode

        /// <summary>
        /// Returns null for any byte without an entry, such as 254 or 8, and the empty string for
        /// 255; 6 gives "nl".
        /// </summary>
        public string GetISO639_LanguageCode(byte nLanguageCode)
        {
            return(string) ITItoISO[nLanguageCode];
        } // of public method GetISO639_LanguageCode
        #endregion

        #region Fields
        /// <summary>
        /// Both caches stay null until their property is first read.
        /// </summary>
        protected SortedList m_ITItoISO;
        protected SortedList m_ISOtoBRIVIREN;
        #endregion 
    }
}
