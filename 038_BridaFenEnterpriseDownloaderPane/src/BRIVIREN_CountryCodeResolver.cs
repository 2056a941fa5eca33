/*
 * Translates between one-byte country codes stored in a panel's values and two-letter ISO 3166
 * strings, using two SortedList tables that are built on first use and kept per instance. ITItoISO
 * maps byte to string and ISOtoBRIVIREN maps string back to byte. The private enum feeds both
 * tables, and its member names serve as the strings. The byte-to-string table also holds extra
 * codes (17, 32, 47, 60, 61) that share a string with another code, so several bytes can resolve
 * to one string while the reverse lookup yields a single byte. Both tables pair the byte 255 with
 * the empty string as the neutral country.
 */
using System.Collections.Generic;
using System.Collections;
using CommonTools;
using CommonTools.Collections;
using BridaFen.Enterprise.Downloader.Panels;

namespace BridaFen.Enterprise.Downloader.Panels.ElvaZa
{
    /// <summary>
    /// Used by BRIVIREN_CultureCodeResolver, which lazily creates one instance and calls its two
    /// public lookups when converting between panel values and culture strings.
    /// </summary>
    public class BRIVIREN_CountryCodeResolver
    {
        /// <summary>
        /// Each member's numeric value is its byte code, and its name, via ToString(), is the ISO
        /// string stored in both tables. Renaming a member therefore changes the string returned
        /// and accepted. The values are not contiguous, and bytes that are not members, such as 17
        /// or 60, appear only as extra table entries.
        /// </summary>
        private enum BRIVIRENCountryCodes : byte
        {
            US = 0, // UNITED STATES OF AMERICA   
            NL = 1, // NETHERLANDS                
            FR = 2, // FRANCE                     
            GB = 3, // UNITED KINGDOM             
            DE = 4, // GERMANY                    
            NO = 5, // NORWAY                     
            SE = 6, // SWEDEN                     
            DK = 7, // DENMARK                    
            AU = 8, // AUSTRALIA                  
            ES = 9, // SPAIN                      
            IT = 10, // ITALY                      
            BE = 11, // BELGIUM                    
            IE = 12, // IRELAND                    
            AT = 13, // AUSTRIA                    
            GR = 14, // GREECE                     
            PL = 18, // POLAND                     
            TR = 19, // TURKEY                     
            CZ = 20, // CZECH REPUBLIC             
            PT = 21, // PORTUGAL                   
            HU = 22, // HUNGARY                    
            IS = 23, // ICELAND                    
            SK = 24, // SLOVAKIA                   
            RU = 25, // RUSSIA                     
            ZA = 26, // SOUTH AFRICA               
            LT = 27, // LITHUANIA                  
            FI = 28, // FINLAND                    
            CH = 29, // SWITZERLAND                
            EE = 30, // ESTONIA                    
            BG = 40, // BULGARIA                   
            BY = 41, // BELORUSSIA                 
            MD = 42, // MOLDOVA                    
            UA = 43, // UKRAINE                    
            CS = 44, // CZECH                      
            RO = 45, // ROMANIA                    
            MX = 70, // MEXICO                     
            CN = 80, // CHINA (Peoples Republic)   
            IN = 81, // INDIA                      
        }; // of enum BRIVIRENCountryCodes
        #region Public
        /// <summary>
        /// Matches what GetISO3166_CountryCode returns for a byte missing from ITItoISO, because
        /// the SortedList indexer yields null for an absent key; BRIVIREN_CultureCodeResolver
        /// treats a null string as an invalid culture.
        /// </summary>
        public const string INVALID_ISO_COUNTRYCODE = null;
        /// <summary>
        /// Paired with NEUTRAL_BRIVIREN_COUNTRYCODE in both tables. BRIVIREN_CultureCodeResolver
        /// reads it as a culture with no country part, so language "en" with this country yields
        /// just "en".
        /// </summary>
        public const string NEUTRAL_ISO_COUNTRYCODE = "";
        /// <summary>
        /// Returned by GetBRIVIRENCountryCode for a null or unknown ISO code; it has no entry in
        /// ITItoISO, so a round trip gives null.
        /// </summary>
        public const byte INVALID_BRIVIREN_COUNTRYCODE = 254;
        /// <summary>
        /// Round-trips both ways: 255 gives the empty string and the empty string gives 255.
        /// BRIVIREN_CultureCodeResolver.Clear writes it as the starting country.
        /// </summary>
        public const byte NEUTRAL_BRIVIREN_COUNTRYCODE = 255;

        /// <summary>
        /// Builds nothing; each table is filled on its first read.
        /// </summary>
        public BRIVIREN_CountryCodeResolver()
        {
        }
        #endregion

        #region Data access properties
        /// <summary>
        /// Byte-keyed table, filled once on first access; later reads return the same list. All
        /// keys must be boxed byte values, because SortedList orders keys with the default comparer
        /// and comparing a byte key with, say, an int key throws, so new entries need the (byte)
        /// cast. Add throws on a duplicate key, so a repeated byte here makes every read of this
        /// property fail.
        /// </summary>
        protected SortedList ITItoISO
        {
            get
            {
                if (m_ITItoISO == null)
                {
                    m_ITItoISO = new SortedList();
                    m_ITItoISO.Add((byte)BRIVIRENCountryCodes.US, BRIVIRENCountryCodes.US.ToString()); 
                    m_ITItoISO.Add((byte)BRIVIRENCountryCodes.NL, BRIVIRENCountryCodes.NL.ToString());
                    m_ITItoISO.Add((byte)BRIVIRENCountryCodes.FR, BRIVIRENCountryCodes.FR.ToString());
                    m_ITItoISO.Add((byte)BRIVIRENCountryCodes.GB, BRIVIRENCountryCodes.GB.ToString());
                    m_ITItoISO.Add((byte)BRIVIRENCountryCodes.DE, BRIVIRENCountryCodes.DE.ToString());
                    m_ITItoISO.Add((byte)BRIVIRENCountryCodes.NO, BRIVIRENCountryCodes.NO.ToString());
                    m_ITItoISO.Add((byte)BRIVIRENCountryCodes.SE, BRIVIRENCountryCodes.SE.ToString());
                    m_ITItoISO.Add((byte)BRIVIRENCountryCodes.DK, BRIVIRENCountryCodes.DK.ToString());
                    m_ITItoISO.Add((byte)BRIVIRENCountryCodes.AU, BRIVIRENCountryCodes.AU.ToString());
                    m_ITItoISO.Add((byte)BRIVIRENCountryCodes.ES, BRIVIRENCountryCodes.ES.ToString());
                    m_ITItoISO.Add((byte)BRIVIRENCountryCodes.IT, BRIVIRENCountryCodes.IT.ToString());
                    m_ITItoISO.Add((byte)BRIVIRENCountryCodes.BE, BRIVIRENCountryCodes.BE.ToString());
                    m_ITItoISO.Add((byte)BRIVIRENCountryCodes.IE, BRIVIRENCountryCodes.IE.ToString());
                    m_ITItoISO.Add((byte)BRIVIRENCountryCodes.AT, BRIVIRENCountryCodes.AT.ToString());
                    m_ITItoISO.Add((byte)BRIVIRENCountryCodes.GR, BRIVIRENCountryCodes.GR.ToString());
                    // Byte 17 is an extra code that also resolves to "US". It has no reverse
                    // entry, so "US" still converts back to 0, and a value of 17 read and written
                    // back through BRIVIREN_CultureCodeResolver becomes 0.
                    m_ITItoISO.Add((byte)17, BRIVIRENCountryCodes.US.ToString());
                    m_ITItoISO.Add((byte)BRIVIRENCountryCodes.PL, BRIVIRENCountryCodes.PL.ToString());
                    m_ITItoISO.Add((byte)BRIVIRENCountryCodes.TR, BRIVIRENCountryCodes.TR.ToString());
                    m_ITItoISO.Add((byte)BRIVIRENCountryCodes.CZ, BRIVIRENCountryCodes.CZ.ToString());
                    m_ITItoISO.Add((byte)BRIVIRENCountryCodes.PT, BRIVIRENCountryCodes.PT.ToString());
                    m_ITItoISO.Add((byte)BRIVIRENCountryCodes.HU, BRIVIRENCountryCodes.HU.ToString());
                    m_ITItoISO.Add((byte)BRIVIRENCountryCodes.IS, BRIVIRENCountryCodes.IS.ToString());
                    m_ITItoISO.Add((byte)BRIVIRENCountryCodes.SK, BRIVIRENCountryCodes.SK.ToString());
                    m_ITItoISO.Add((byte)BRIVIRENCountryCodes.RU, BRIVIRENCountryCodes.RU.ToString());
                    m_ITItoISO.Add((byte)BRIVIRENCountryCodes.ZA, BRIVIRENCountryCodes.ZA.ToString());
                    m_ITItoISO.Add((byte)BRIVIRENCountryCodes.LT, BRIVIRENCountryCodes.LT.ToString());
                    m_ITItoISO.Add((byte)BRIVIRENCountryCodes.FI, BRIVIRENCountryCodes.FI.ToString());
                    m_ITItoISO.Add((byte)BRIVIRENCountryCodes.CH, BRIVIRENCountryCodes.CH.ToString());
                    m_ITItoISO.Add((byte)BRIVIRENCountryCodes.EE, BRIVIRENCountryCodes.EE.ToString());
                    m_ITItoISO.Add((byte)BRIVIRENCountryCodes.BG, BRIVIRENCountryCodes.BG.ToString());
                    m_ITItoISO.Add((byte)BRIVIRENCountryCodes.BY, BRIVIRENCountryCodes.BY.ToString());
                    m_ITItoISO.Add((byte)BRIVIRENCountryCodes.MD, BRIVIRENCountryCodes.MD.ToString());
                    m_ITItoISO.Add((byte)BRIVIRENCountryCodes.UA, BRIVIRENCountryCodes.UA.ToString());
                    m_ITItoISO.Add((byte)BRIVIRENCountryCodes.CS, BRIVIRENCountryCodes.CS.ToString());
                    m_ITItoISO.Add((byte)BRIVIRENCountryCodes.RO, BRIVIRENCountryCodes.RO.ToString());
                    m_ITItoISO.Add((byte)BRIVIRENCountryCodes.MX, BRIVIRENCountryCodes.MX.ToString());
                    m_ITItoISO.Add((byte)BRIVIRENCountryCodes.CN, BRIVIRENCountryCodes.CN.ToString());
                    m_ITItoISO.Add((byte)BRIVIRENCountryCodes.IN, BRIVIRENCountryCodes.IN.ToString());
                    // The four entries from here are further extra codes with shared strings: 32
                    // resolves like 11 to "BE", 47 like 7 to "DK", and both 60 and 61 to "CA",
                    // which has no enum member. Only 60 is the target of the reverse lookup for
                    // "CA".
                    m_ITItoISO.Add((byte)32, "BE");
                    m_ITItoISO.Add((byte)47, "DK");
                    m_ITItoISO.Add((byte)60, "CA");
                    m_ITItoISO.Add((byte)61, "CA");
                    // NEUTRAL_BRIVIREN_COUNTRYCODE is a const byte, so this key has the same type
                    // as all the others.
                    m_ITItoISO.Add(NEUTRAL_BRIVIREN_COUNTRYCODE, NEUTRAL_ISO_COUNTRYCODE);
                }
                return m_ITItoISO;
            }
        } // of protected property ITItoISO

        /// <summary>
        /// String-keyed reverse table, filled once on first access. It holds one entry per enum
        /// member plus "CA" and the empty string, so the extra bytes 17, 32, 47 and 61 can never be
        /// produced from a string.
        /// </summary>
        protected SortedList ISOtoBRIVIREN
        {
            get
            {
                if (m_ISOtoBRIVIREN == null)
                {
                    m_ISOtoBRIVIREN = new SortedList();
                    m_ISOtoBRIVIREN.Add(BRIVIRENCountryCodes.US.ToString(), (byte)BRIVIRENCountryCodes.US);
                    m_ISOtoBRIVIREN.Add(BRIVIRENCountryCodes.NL.ToString(), (byte)BRIVIRENCountryCodes.NL);
                    m_ISOtoBRIVIREN.Add(BRIVIRENCountryCodes.FR.ToString(), (byte)BRIVIRENCountryCodes.FR);
                    m_ISOtoBRIVIREN.Add(BRIVIRENCountryCodes.GB.ToString(), (byte)BRIVIRENCountryCodes.GB);
                    m_ISOtoBRIVIREN.Add(BRIVIRENCountryCodes.DE.ToString(), (byte)BRIVIRENCountryCodes.DE);
                    m_ISOtoBRIVIREN.Add(BRIVIRENCountryCodes.NO.ToString(), (byte)BRIVIRENCountryCodes.NO);
                    m_ISOtoBRIVIREN.Add(BRIVIRENCountryCodes.SE.ToString(), (byte)BRIVIRENCountryCodes.SE);
                    m_ISOtoBRIVIREN.Add(BRIVIRENCountryCodes.DK.ToString(), (byte)BRIVIRENCountryCodes.DK);
                    m_ISOtoBRIVIREN.Add(BRIVIRENCountryCodes.AU.ToString(), (byte)BRIVIRENCountryCodes.AU);
                    m_ISOtoBRIVIREN.Add(BRIVIRENCountryCodes.ES.ToString(), (byte)BRIVIRENCountryCodes.ES);
                    m_ISOtoBRIVIREN.Add(BRIVIRENCountryCodes.IT.ToString(), (byte)BRIVIRENCountryCodes.IT);
                    m_ISOtoBRIVIREN.Add(BRIVIRENCountryCodes.BE.ToString(), (byte)BRIVIRENCountryCodes.BE);
                    m_ISOtoBRIVIREN.Add(BRIVIRENCountryCodes.IE.ToString(), (byte)BRIVIRENCountryCodes.IE);
                    m_ISOtoBRIVIREN.Add(BRIVIRENCountryCodes.AT.ToString(), (byte)BRIVIRENCountryCodes.AT);
                    m_ISOtoBRIVIREN.Add(BRIVIRENCountryCodes.GR.ToString(), (byte)BRIVIRENCountryCodes.GR);
                    m_ISOtoBRIVIREN.Add(BRIVIRENCountryCodes.PL.ToString(), (byte)BRIVIRENCountryCodes.PL);
                    m_ISOtoBRIVIREN.Add(BRIVIRENCountryCodes.TR.ToString(), (byte)BRIVIRENCountryCodes.TR);
                    m_ISOtoBRIVIREN.Add(BRIVIRENCountryCodes.CZ.ToString(), (byte)BRIVIRENCountryCodes.CZ);
                    m_ISOtoBRIVIREN.Add(BRIVIRENCountryCodes.PT.ToString(), (byte)BRIVIRENCountryCodes.PT);
                    m_ISOtoBRIVIREN.Add(BRIVIRENCountryCodes.HU.ToString(), (byte)BRIVIRENCountryCodes.HU);
                    m_ISOtoBRIVIREN.Add(BRIVIRENCountryCodes.IS.ToString(), (byte)BRIVIRENCountryCodes.IS);
                    m_ISOtoBRIVIREN.Add(BRIVIRENCountryCodes.SK.ToString(), (byte)BRIVIRENCountryCodes.SK);
                    m_ISOtoBRIVIREN.Add(BRIVIRENCountryCodes.RU.ToString(), (byte)BRIVIRENCountryCodes.RU);
                    m_ISOtoBRIVIREN.Add(BRIVIRENCountryCodes.ZA.ToString(), (byte)BRIVIRENCountryCodes.ZA);
                    m_ISOtoBRIVIREN.Add(BRIVIRENCountryCodes.LT.ToString(), (byte)BRIVIRENCountryCodes.LT);
                    m_ISOtoBRIVIREN.Add(BRIVIRENCountryCodes.FI.ToString(), (byte)BRIVIRENCountryCodes.FI);
                    m_ISOtoBRIVIREN.Add(BRIVIRENCountryCodes.CH.ToString(), (byte)BRIVIRENCountryCodes.CH);
                    m_ISOtoBRIVIREN.Add(BRIVIRENCountryCodes.EE.ToString(), (byte)BRIVIRENCountryCodes.EE);
                    m_ISOtoBRIVIREN.Add(BRIVIRENCountryCodes.BG.ToString(), (byte)BRIVIRENCountryCodes.BG);
                    m_ISOtoBRIVIREN.Add(BRIVIRENCountryCodes.BY.ToString(), (byte)BRIVIRENCountryCodes.BY);
                    m_ISOtoBRIVIREN.Add(BRIVIRENCountryCodes.MD.ToString(), (byte)BRIVIRENCountryCodes.MD);
                    m_ISOtoBRIVIREN.Add(BRIVIRENCountryCodes.UA.ToString(), (byte)BRIVIRENCountryCodes.UA);
                    m_ISOtoBRIVIREN.Add(BRIVIRENCountryCodes.CS.ToString(), (byte)BRIVIRENCountryCodes.CS);
                    m_ISOtoBRIVIREN.Add(BRIVIRENCountryCodes.RO.ToString(), (byte)BRIVIRENCountryCodes.RO);
                    m_ISOtoBRIVIREN.Add(BRIVIRENCountryCodes.MX.ToString(), (byte)BRIVIRENCountryCodes.MX);
                    m_ISOtoBRIVIREN.Add(BRIVIRENCountryCodes.CN.ToString(), (byte)BRIVIRENCountryCodes.CN);
                    m_ISOtoBRIVIREN.Add(BRIVIRENCountryCodes.IN.ToString(), (byte)BRIVIRENCountryCodes.IN);        
                    // Exceptions
                    m_ISOtoBRIVIREN.Add("CA", (byte) 60);
                    // Lets GetBRIVIRENCountryCode("") return 255 rather than
                    // INVALID_BRIVIREN_COUNTRYCODE, which is how a culture code without a country
                    // part gets stored.
                    m_ISOtoBRIVIREN.Add(NEUTRAL_ISO_COUNTRYCODE, NEUTRAL_BRIVIREN_COUNTRYCODE);
                }
                return m_ISOtoBRIVIREN;
            }
        } // of protected property ISOtoBRIVIREN
        #endregion

        #region Public methods
        /// <summary>
        /// Looks the byte up in ITItoISO. For example, 3 gives "GB", 17 gives "US", 255 gives the
        /// empty string, and any byte with no entry, including 254, gives null.
        /// </summary>
        public string GetISO3166_CountryCode(byte brivirenCountryCode)
        {
            return (string) ITItoISO[brivirenCountryCode];
        }

        /// <summary>
        /// Returns INVALID_BRIVIREN_COUNTRYCODE for null or for an ISO code not in the table. The null
        /// check comes first because SortedList throws on a null key. The match is case-sensitive,
        /// so "us" is not found.
        /// </summary>
        public byte GetBRIVIRENCountryCode(string sISO3166Code)
        {
            if(sISO3166Code != null)
            {
                // An absent key makes the SortedList indexer return null rather than throw, and
                // the next check turns that into the invalid code; the empty string is a key and
                // returns 255.
                object oTmp = ISOtoBRIVIREN[sISO3166Code];
                if(oTmp != null)
                {
                    // Unboxing to byte works because every value in ISOtoBRIVIREN was stored as a
                    // byte, including the (byte)60 written for "CA"; a plain int value there would
                    // make this cast throw InvalidCastException.
                    return (byte) oTmp;
                }
            }
            return INVALID_BRIVIREN_COUNTRYCODE;
        } // of public method GetBRIVIRENCountryCode
        #endregion

        #region Fields
        /// <summary>
        /// Both caches stay null until their property is first read, so code in subclasses should
        /// go through the properties rather than these fields to get the tables built.
        /// </summary>
        protected SortedList m_ITItoISO;
        protected SortedList m_ISOtoBRIVIREN;
        #endregion
    }
}
