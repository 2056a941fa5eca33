/*
 * Converts between a culture string such as "en-GB" and the pair of byte codes LanguageCode and
 * CountryCode kept in a panel value set. Reading CultureCode looks both bytes up through the
 * language and country resolvers and joins the ISO strings. Setting it first writes 255 to both
 * bytes, then splits the string at the first hyphen and looks each part up. The resolvers and the
 * value set are each created on first use and kept per instance, so the getter and setter work on
 * the same PanelValues object.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using CommonTools;
using CommonTools.Collections;
using CommonTools.Collections.Interfaces;

namespace BridaFen.Enterprise.Downloader.Panels.ElvaZa
{
    public class BRIVIREN_CultureCodeResolver : ICultureCodeResolver
    {
        #region Public
        public const string INVARIANT_CULTURECODE = "";
        public const string INVALID_CULTURECODE = null;

        public BRIVIREN_CultureCodeResolver()
        {
        }
        #endregion

        #region Public properties
        public string ISOLanguageCode
        {
            get
            {
                // The stored value must be a boxed byte for this unboxing cast to succeed; a code
                // with no table entry gives null.
                return LanguageCodes.GetISO639_LanguageCode((byte)PanelValues["LanguageCode"]);
            } // of get
        } // of public virtual property ISOLanguageCode

        public string ISOCountryCode
        {
            get
            {
                return CountryCodes.GetISO3166_CountryCode((byte)PanelValues["CountryCode"]);
            } // of get
        } // of public virtual property ISOCountryCode

        public string CultureCode
        {
            get
            {
                return GetCultureCode();
            } // of get
            set
            {
                SetCultureCode(value);
            } // of set
        } // of public virtual property CultureCode

        public bool IsValid
        {
            get
            {
                // True for every pair CalculateCultureCode can turn into a string, including the
                // invariant empty string. False when either byte is missing from its table, or
                // when the language is invariant but the country is not neutral.
                return CultureCode != INVALID_CULTURECODE;
            }
        }
        // of Interface ICultureCodeResolver
        #endregion

        #region Protected properties
        protected BRIVIREN_LanguageCodeResolver LanguageCodes
        {
            get
            {
                if (m_LanguageCodes == null)
                {
                    m_LanguageCodes = new BRIVIREN_LanguageCodeResolver();
                }
                return m_LanguageCodes;
            }
        } // of protected property LanguageCodes

        protected BRIVIREN_CountryCodeResolver CountryCodes
        {
            get
            {
                if (m_CountryCodes == null)
                {
                    m_CountryCodes = new BRIVIREN_CountryCodeResolver();
                }
                return m_CountryCodes;
            }
        } // of protected property CountryCodes

        /// <summary>
        /// Created as a BRIVIREN_PanelTypeValues, which carries the CountryCode and LanguageCode
        /// entries read and written here.
        /// </summary>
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
        #endregion

        #region Protected methods

        protected string GetCultureCode()
        {
            return CalculateCultureCode(PanelValues);
        } // of protected method GetCultureCode

        protected void SetCultureCode(string sCultureCode)
        {
            Clear();
            CalculatePanelValues(sCultureCode, PanelValues);
        } // of protected method SetCultureCode


        protected string CalculateCultureCode(IDeviceValues values)
        {
            string sLanguageCode = null, sCountryCode = null;

            byte nBRIVIRENCountryCode, nBRIVIRENLanguageCode;
            // Both entries must hold boxed bytes, or the unboxing cast throws.
            nBRIVIRENCountryCode = (byte) values["CountryCode"];
            nBRIVIRENLanguageCode = (byte) values["LanguageCode"];

            sCountryCode = CountryCodes.GetISO3166_CountryCode(nBRIVIRENCountryCode);
            sLanguageCode = LanguageCodes.GetISO639_LanguageCode(nBRIVIRENLanguageCode);

            if((sLanguageCode == null) || (sCountryCode == null))
            {
                return INVALID_CULTURECODE;
            }

            // The invariant language is accepted only together with the neutral country: 255/255
            // gives the empty string, while language 255 with country 3 gives null.
            if(sLanguageCode == BRIVIREN_LanguageCodeResolver.INVARIANT_ISO_LANGUAGECODE)
            {
                if(sCountryCode == BRIVIREN_CountryCodeResolver.NEUTRAL_ISO_COUNTRYCODE)
                {
                    return INVARIANT_CULTURECODE;
                }
                return INVALID_CULTURECODE;
            }
                
            if(sLanguageCode != null)
            {
                // Worked cases: language 0 with country 255 gives "en", and language 0 with
                // country 3 gives "en-GB". Country 17 gives "en-US", because 17 also resolves to
                // "US".
                if (sCountryCode == BRIVIREN_CountryCodeResolver.NEUTRAL_ISO_COUNTRYCODE)
                {
                    return sLanguageCode;
                }
                return sLanguageCode + "-" + sCountryCode;
            } // of if Language-Country code is available
            return INVALID_CULTURECODE;
        } // of protected method CalculateCultureCode

        protected void Clear()
        {
            // Leaves both bytes at 255, so SetCultureCode starts from the invariant culture
            // whatever was stored before.
            PanelValues["CountryCode"] = BRIVIREN_CountryCodeResolver.NEUTRAL_BRIVIREN_COUNTRYCODE;
            PanelValues["LanguageCode"] = BRIVIREN_LanguageCodeResolver.INVARIANT_BRIVIREN_LANGUAGECODE;
        } // of protected method Clear

        protected bool CalculatePanelValues(string sCultureCode, IDeviceValues values)
        {
            // A null culture code stores 254 in both entries, which CalculateCultureCode turns
            // back into null; this is the only path that returns false.
            if(sCultureCode == null)
            {
                values["CountryCode"] = BRIVIREN_CountryCodeResolver.INVALID_BRIVIREN_COUNTRYCODE;
                values["LanguageCode"] = BRIVIREN_LanguageCodeResolver.INVALID_BRIVIREN_LANGUAGECODE;
                return false;
            }
            StringCollection codes = new StringCollection();
            string sLanguageCode, sCountryCode;
            // String.Split with a count of 2 always yields one or two pieces, so nLength is 1 or 2
            // and the block below always runs. Examples: "de-AT" gives 204 and 13, "fr" gives 2
            // and 255, and "" gives 255 and 255. "en-GB-x" splits into "en" and "GB-x", so its
            // country becomes 254, and lower-case "en-gb" also gives 254.
            int nLength = SplitCultureCode(sCultureCode, codes);
            if(nLength > 0)
            {
                sLanguageCode = codes[0];
                values["LanguageCode"] = LanguageCodes.GetBRIVIRENLanguageCode(sLanguageCode);
                if(nLength == 1)
                {
                    values["CountryCode"] = CountryCodes.GetBRIVIRENCountryCode(BRIVIREN_CountryCodeResolver.NEUTRAL_ISO_COUNTRYCODE);
                } // of if culturecode is a neutral culturecode (i.e. doesn't have country-code part)
                if (nLength == 2)
                {
                    sCountryCode = codes[1];
                    values["CountryCode"] = CountryCodes.GetBRIVIRENCountryCode(sCountryCode);
                } // of if culture code is a specific culturecode
            }
            // Returns true even when a lookup failed and stored 254; callers see that only through
            // IsValid or CultureCode.
            return true;
        } // of protected method CalculatePanelValues

        protected int SplitCultureCode(string sCultureCode, StringCollection codes)
        {
            codes.Clear();
            char[] separators = new char[] { '-' };
            string[] splitString = new string[2];
            // Splits at the first hyphen only, so any later hyphens stay in the second piece. The
            // argument must not be null; CalculatePanelValues checks for null before calling.
            splitString = sCultureCode.Split(separators, 2);
            if(splitString.Length > 0)
            {
                codes.AddRange(splitString);
            }
            return codes.Count;
        } // of protected method SplitCultureCode
        #endregion
        #region Public implementations
        public bool ValuesAreCompatible(string sCultureCode, IDeviceValues values)
        {
            // Uses the string == operator, so the match is case-sensitive, and a null culture code
            // matches values that cannot be turned into a culture.
            return (CalculateCultureCode(values) == sCultureCode);
        } // of Interface ICultureCodeResolver
        #endregion
        #region Fields
        protected IDeviceValues m_PanelValues;
        protected BRIVIREN_LanguageCodeResolver m_LanguageCodes;
        protected BRIVIREN_CountryCodeResolver m_CountryCodes;
        #endregion
        
    }
}
