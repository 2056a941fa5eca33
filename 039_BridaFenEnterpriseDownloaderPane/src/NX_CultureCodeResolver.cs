/*
 * Converts between a culture string such as "fr-BE" and the two bytes stored under "LanguageCode"
 * and "CountryCode" in an IDeviceValues store, handing each half to the language and country
 * resolvers. Reading CultureCode recomputes the string from the stored bytes each time. Assigning
 * it first resets both bytes to their neutral values and then fills them from the parsed string.
 * The resolvers and the store are created on first use.
 */
using System;
using System.Collections.Specialized;

using CommonTools.Collections;


using BridaFen.Enterprise.Downloader.Panels.NX_Panels;


namespace BridaFen.Enterprise.Downloader.Panels.NX_Panels
{
	public class NX_CultureCodeResolver : ICultureCodeResolver
	{
		#region Protected Class Members
		protected IDeviceValues				m_PanelValues;
		protected NX_LanguageCodeResolver	m_LanguageCodes;
		protected NX_CountryCodeResolver	m_CountryCodes;
		#endregion Protected Class Members

		#region Public Class Members
		#endregion Public Class Members

		#region Public Constant Values
		public const string INVARIANT_CULTURECODE = "";
		public const string INVALID_CULTURECODE   = null;
		#endregion Public Constant Values

		#region Properties

		public string ISOLanguageCode
		{
			get
			{
				// The cast unboxes the stored object, so the value under "LanguageCode" must be a
				// boxed byte or the cast throws InvalidCastException.
				return LanguageCodes.GetISO639_LanguageCode( (byte)PanelValues[ "LanguageCode" ] );
			}
		}

		public string ISOCountryCode
		{
			get
			{
				return CountryCodes.GetISO3166_CountryCode( (byte)PanelValues[ "CountryCode" ] );
			}
		}

		public string CultureCode
		{
			get
			{
				return GetCultureCode();
			}

			set
			{
				SetCultureCode( value );
			}
		}

		public bool IsValid
		{
			// The invariant culture "" counts as valid; only a null result counts as invalid.
			get { return( CultureCode != INVALID_CULTURECODE ); }
		}

		protected NX_LanguageCodeResolver LanguageCodes
		{
			get
			{
				if( m_LanguageCodes == null )
				{
					m_LanguageCodes = new NX_LanguageCodeResolver();
				}
				return m_LanguageCodes;
			}
		}

		protected NX_CountryCodeResolver CountryCodes
		{
			get
			{
				if( m_CountryCodes == null )
				{
					m_CountryCodes = new NX_CountryCodeResolver();
				}
				return m_CountryCodes;
			}
		}

		public IDeviceValues PanelValues
		{
			get
			{
				if( m_PanelValues == null )
				{
					m_PanelValues = new NX_PanelTypeValues();
				}

				return m_PanelValues;
			}
		}
		#endregion Properties

		#region Public Class Methods
		public NX_CultureCodeResolver()
		{
		}
		
		/// <summary>
		/// Compares the culture computed from the given values with sCultureCode by string
		/// equality, so null matches values that cannot form a culture.
		/// </summary>
		public bool ValuesAreCompatible(string sCultureCode, IDeviceValues values)
		{
			return CalculateCultureCode( values ) == sCultureCode;
		}
		#endregion Public Class Methods

		#region Protected Class Methods
		protected string GetCultureCode()
		{
			return CalculateCultureCode( PanelValues );
		}

		protected void SetCultureCode(string sCultureCode)
		{
			Clear();
			CalculatePanelValues( sCultureCode, PanelValues );
		}

		protected string CalculateCultureCode(IDeviceValues values)
		{
			string sLanguageCode = INVALID_CULTURECODE;
			string sCountryCode  = INVALID_CULTURECODE;

			byte utiCountryCode	 = (byte)values[ "CountryCode" ];
			byte utiLanguageCode = (byte)values[ "LanguageCode" ];

			sCountryCode = CountryCodes.GetISO3166_CountryCode( utiCountryCode ); 
			sLanguageCode = LanguageCodes.GetISO639_LanguageCode( utiLanguageCode ); 

			// Traces: language "fr" with country "BE" gives "fr-BE"; "en" with neutral country ""
			// gives "en"; "" with "" gives ""; "" with "US" gives null; any byte missing from a
			// resolver's table gives null.
			if( sLanguageCode == INVALID_CULTURECODE || 
				sCountryCode == INVALID_CULTURECODE )
						return INVALID_CULTURECODE;
			
			if( sLanguageCode == INVARIANT_CULTURECODE )
			{
				if( sCountryCode == INVARIANT_CULTURECODE )
				   return INVARIANT_CULTURECODE;
				return INVALID_CULTURECODE;
			}

			if( sLanguageCode != INVALID_CULTURECODE )
			{
				if( sCountryCode == INVARIANT_CULTURECODE )
					return sLanguageCode;
				return sLanguageCode + "-" + sCountryCode;
			}
			return INVALID_CULTURECODE;
		}

		protected void Clear()
		{
			// The constants are byte-typed, so they are stored as boxed bytes, which the byte
			// unboxing in CalculateCultureCode needs.
			PanelValues[ "CountryCode" ]	= NX_CountryCodeResolver.NEUTRAL_NX_COUNTRYCODE;
			PanelValues[ "LanguageCode" ] = NX_LanguageCodeResolver.INVARIANT_NX_LANGUAGECODE;
		}

		protected bool CalculatePanelValues(string sCultureCode, IDeviceValues values)
		{
			// Null writes the invalid byte 0xFE over the neutral values set by Clear and returns
			// false.
			if( sCultureCode == INVALID_CULTURECODE )
			{
				values[ "CountryCode" ]  = NX_CountryCodeResolver.INVALID_NX_COUNTRYCODE;
				values[ "LanguageCode" ] = NX_LanguageCodeResolver.INVALID_NX_LANGUAGECODE;
				return false;
			}

			StringCollection codes = new StringCollection();
			int iCount = SplitCultureCode( sCultureCode, codes );
			
			// This still returns true when a part is unrecognised: "xx-US" stores 0xFE for the
			// language, and the culture then reads back as null.
			if( iCount > 0 )
			{
				string sLanguageCode = codes[ 0 ];
				values[ "LanguageCode" ] = LanguageCodes.GetNXLanguageCode( sLanguageCode );

				// A culture with no country, such as "de", gets the neutral country byte 0xFF. The
				// empty string splits into one empty part and stores 0xFF for both bytes.
				if( iCount == 1 )
					values[ "CountryCode" ] = CountryCodes.GetNXCountryCode( NX_CountryCodeResolver.NEUTRAL_ISO_COUNTRYCODE );

				if( iCount == 2 )
				{
					string sCountryCode = codes[ 1 ];	
					values[ "CountryCode" ]  = CountryCodes.GetNXCountryCode( sCountryCode );
				}
			}
			return true;
		}

		protected int SplitCultureCode(string sCultureCode, StringCollection codes)
		{
			codes.Clear();
			// At most two parts are kept, so "de-CH-x" splits into "de" and "CH-x"; the second
			// part then matches no country and stores 0xFE.
			string[] array = sCultureCode.Split( new char[] { '-' }, 2 );
			if( array.Length != 0 )
				codes.AddRange( array );
			return codes.Count;
		}
		#endregion Protected Class Methods
		}

}
