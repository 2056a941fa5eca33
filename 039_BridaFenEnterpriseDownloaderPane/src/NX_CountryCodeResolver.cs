/*
 * Translates between the panel's one-byte country codes and two-letter country strings. It uses
 * two SortedList tables, built on first use from a private enum whose member names double as the
 * strings. The byte-to-string table also holds alias bytes (17 to US, 32 to BE, 47 to DK, 60 and
 * 61 to CA), while the string-to-byte table keeps one byte per string. A round trip therefore
 * turns an alias into the enum value, or into 60 for CA. Byte 0xFF and the empty string stand for
 * a neutral country in both directions.
 */
using System.Collections;

namespace BridaFen.Enterprise.Downloader.Panels.NX_Panels
{
	public class NX_CountryCodeResolver
	{
		#region Protected Class Members
		/// <summary>
		/// Each table stays null until its property is first read, and is then kept for the life of
		/// the resolver; nothing here rebuilds or edits it afterwards.
		/// </summary>
		protected SortedList m_NXtoISO;
		protected SortedList m_ISOtoNX;

		#endregion Protected Class Members


		#region Public Class Members


		#endregion Public Class Members

		#region Public Constant Values
		/// <summary>
		/// GetNXCountryCode returns this for a null or unlisted string. The byte-to-string table
		/// has no entry for 0xFE, so passing it back yields null.
		/// </summary>
		public const byte INVALID_NX_COUNTRYCODE  = 0xFE; // 254
		public const string INVALID_ISO_COUNTRYCODE = null;

		/// <summary>
		/// The neutral pair is the only entry keyed by 0xFF and by the empty string, which lets a
		/// culture with no country part map to a byte and back.
		/// </summary>
		public const byte NEUTRAL_NX_COUNTRYCODE = 0xFF; // 255
		public const string NEUTRAL_ISO_COUNTRYCODE = "";

		#endregion Public Constant Values

		#region Properties
		protected SortedList NXtoISO
		{
			get
			{
				// SortedList.Add throws ArgumentException on a repeated key. Any new alias byte
				// must therefore differ from every enum value and every other alias, or the first
				// read of this property fails.
				if(m_NXtoISO == null)
				{
					m_NXtoISO = new SortedList();
					m_NXtoISO.Add( (byte)NXCountryCodes.US, NXCountryCodes.US.ToString() );
					m_NXtoISO.Add( (byte)NXCountryCodes.NL, NXCountryCodes.NL.ToString() ); 
					m_NXtoISO.Add( (byte)NXCountryCodes.FR, NXCountryCodes.FR.ToString() ); 
					m_NXtoISO.Add( (byte)NXCountryCodes.GB, NXCountryCodes.GB.ToString() ); 
					m_NXtoISO.Add( (byte)NXCountryCodes.DE, NXCountryCodes.DE.ToString() ); 
					m_NXtoISO.Add( (byte)NXCountryCodes.NO, NXCountryCodes.NO.ToString() ); 
					m_NXtoISO.Add( (byte)NXCountryCodes.SE, NXCountryCodes.SE.ToString() ); 
					m_NXtoISO.Add( (byte)NXCountryCodes.DK, NXCountryCodes.DK.ToString() ); 
					m_NXtoISO.Add( (byte)NXCountryCodes.AU, NXCountryCodes.AU.ToString() ); // AUSTRALIA
					m_NXtoISO.Add( (byte)NXCountryCodes.ES, NXCountryCodes.ES.ToString() ); 
					m_NXtoISO.Add( (byte)NXCountryCodes.IT, NXCountryCodes.IT.ToString() ); 
					m_NXtoISO.Add( (byte)NXCountryCodes.BE, NXCountryCodes.BE.ToString() ); 
					// Alias bytes map to the same string as an enum value:
					// GetISO3166_CountryCode(32) and GetISO3166_CountryCode(11) both return "BE".
					m_NXtoISO.Add( (byte)32, "BE" ); // BELGIUM
					m_NXtoISO.Add( (byte)NXCountryCodes.IE, NXCountryCodes.IE.ToString() ); 
					m_NXtoISO.Add( (byte)NXCountryCodes.AT, NXCountryCodes.AT.ToString() ); 
					m_NXtoISO.Add( (byte)NXCountryCodes.GR, NXCountryCodes.GR.ToString() ); 
					m_NXtoISO.Add( (byte)47, "DK" ); // DENMARK
					m_NXtoISO.Add( (byte)17, NXCountryCodes.US.ToString() ); // UNITED STATES 
					m_NXtoISO.Add( (byte)NXCountryCodes.PL, NXCountryCodes.PL.ToString() ); 
					m_NXtoISO.Add( (byte)NXCountryCodes.TR, NXCountryCodes.TR.ToString() ); 
					m_NXtoISO.Add( (byte)NXCountryCodes.CZ, NXCountryCodes.CZ.ToString() ); 
					m_NXtoISO.Add( (byte)NXCountryCodes.PT, NXCountryCodes.PT.ToString() ); 
					m_NXtoISO.Add( (byte)NXCountryCodes.HU, NXCountryCodes.HU.ToString() ); 
					m_NXtoISO.Add( (byte)NXCountryCodes.IS, NXCountryCodes.IS.ToString() ); 
					m_NXtoISO.Add( (byte)NXCountryCodes.SK, NXCountryCodes.SK.ToString() ); 
					m_NXtoISO.Add( (byte)NXCountryCodes.RU, NXCountryCodes.RU.ToString() ); 
					m_NXtoISO.Add( (byte)NXCountryCodes.ZA, NXCountryCodes.ZA.ToString() ); 
					m_NXtoISO.Add( (byte)NXCountryCodes.LT, NXCountryCodes.LT.ToString() ); 
					m_NXtoISO.Add( (byte)NXCountryCodes.FI, NXCountryCodes.FI.ToString() ); 
					m_NXtoISO.Add( (byte)NXCountryCodes.CH, NXCountryCodes.CH.ToString() ); 
					m_NXtoISO.Add( (byte)NXCountryCodes.EE, NXCountryCodes.EE.ToString() ); 
					m_NXtoISO.Add( (byte)NXCountryCodes.BG, NXCountryCodes.BG.ToString() ); 
					m_NXtoISO.Add( (byte)NXCountryCodes.BY, NXCountryCodes.BY.ToString() ); 
					m_NXtoISO.Add( (byte)NXCountryCodes.MD, NXCountryCodes.MD.ToString() ); 
					m_NXtoISO.Add( (byte)NXCountryCodes.UA, NXCountryCodes.UA.ToString() ); 
					m_NXtoISO.Add( (byte)NXCountryCodes.CS, NXCountryCodes.CS.ToString() ); 
					m_NXtoISO.Add( (byte)NXCountryCodes.RO, NXCountryCodes.RO.ToString() ); 
					// Both 60 and 61 read as "CA", but the reverse table maps "CA" only to 60, so
					// a culture written back from byte 61 is stored as 60.
					m_NXtoISO.Add( (byte)60, "CA" ); // CANADA
					m_NXtoISO.Add( (byte)61, "CA" ); // CANADA
					m_NXtoISO.Add( (byte)NXCountryCodes.MX, NXCountryCodes.MX.ToString() ); 
					m_NXtoISO.Add( (byte)NXCountryCodes.CN, NXCountryCodes.CN.ToString() ); 
					m_NXtoISO.Add( (byte)NXCountryCodes.IN, NXCountryCodes.IN.ToString() ); 
					m_NXtoISO.Add( NEUTRAL_NX_COUNTRYCODE, NEUTRAL_ISO_COUNTRYCODE );
				}
				return m_NXtoISO; 
			}
		}

		/// <summary>
		/// Keys are strings compared by the default comparer, so lookups are case-sensitive: "US"
		/// finds 0 but "us" finds nothing.
		/// </summary>
		protected SortedList ISOtoNX
		{
			get
			{
				if(m_ISOtoNX == null)
				{
					m_ISOtoNX = new SortedList();
					m_ISOtoNX.Add( NXCountryCodes.US.ToString(), (byte)NXCountryCodes.US);
					m_ISOtoNX.Add( NXCountryCodes.NL.ToString(), (byte)NXCountryCodes.NL); 
					m_ISOtoNX.Add( NXCountryCodes.FR.ToString(), (byte)NXCountryCodes.FR); 
					m_ISOtoNX.Add( NXCountryCodes.GB.ToString(), (byte)NXCountryCodes.GB); 
					m_ISOtoNX.Add( NXCountryCodes.DE.ToString(), (byte)NXCountryCodes.DE); 
					m_ISOtoNX.Add( NXCountryCodes.NO.ToString(), (byte)NXCountryCodes.NO); 
					m_ISOtoNX.Add( NXCountryCodes.SE.ToString(), (byte)NXCountryCodes.SE); 
					m_ISOtoNX.Add( NXCountryCodes.DK.ToString(), (byte)NXCountryCodes.DK); 
					m_ISOtoNX.Add( NXCountryCodes.AU.ToString(), (byte)NXCountryCodes.AU); // AUSTRALIA
					m_ISOtoNX.Add( NXCountryCodes.ES.ToString(), (byte)NXCountryCodes.ES); 
					m_ISOtoNX.Add( NXCountryCodes.IT.ToString(), (byte)NXCountryCodes.IT); 
					m_ISOtoNX.Add( NXCountryCodes.BE.ToString(), (byte)NXCountryCodes.BE); 
					m_ISOtoNX.Add( NXCountryCodes.IE.ToString(), (byte)NXCountryCodes.IE); 
					m_ISOtoNX.Add( NXCountryCodes.AT.ToString(), (byte)NXCountryCodes.AT); 
					m_ISOtoNX.Add( NXCountryCodes.GR.ToString(), (byte)NXCountryCodes.GR); 
					// US is already defined.
					m_ISOtoNX.Add( NXCountryCodes.PL.ToString(), (byte)NXCountryCodes.PL); 
					m_ISOtoNX.Add( NXCountryCodes.TR.ToString(), (byte)NXCountryCodes.TR); 
					m_ISOtoNX.Add( NXCountryCodes.CZ.ToString(), (byte)NXCountryCodes.CZ); 
					m_ISOtoNX.Add( NXCountryCodes.PT.ToString(), (byte)NXCountryCodes.PT); 
					m_ISOtoNX.Add( NXCountryCodes.HU.ToString(), (byte)NXCountryCodes.HU); 
					m_ISOtoNX.Add( NXCountryCodes.IS.ToString(), (byte)NXCountryCodes.IS); 
					m_ISOtoNX.Add( NXCountryCodes.SK.ToString(), (byte)NXCountryCodes.SK); 
					m_ISOtoNX.Add( NXCountryCodes.RU.ToString(), (byte)NXCountryCodes.RU); 
					m_ISOtoNX.Add( NXCountryCodes.ZA.ToString(), (byte)NXCountryCodes.ZA); 
					m_ISOtoNX.Add( NXCountryCodes.LT.ToString(), (byte)NXCountryCodes.LT); 
					m_ISOtoNX.Add( NXCountryCodes.FI.ToString(), (byte)NXCountryCodes.FI); 
					m_ISOtoNX.Add( NXCountryCodes.CH.ToString(), (byte)NXCountryCodes.CH); 
					m_ISOtoNX.Add( NXCountryCodes.EE.ToString(), (byte)NXCountryCodes.EE); 
					m_ISOtoNX.Add( NXCountryCodes.BG.ToString(), (byte)NXCountryCodes.BG); 
					m_ISOtoNX.Add( NXCountryCodes.BY.ToString(), (byte)NXCountryCodes.BY); 
					m_ISOtoNX.Add( NXCountryCodes.MD.ToString(), (byte)NXCountryCodes.MD); 
					m_ISOtoNX.Add( NXCountryCodes.UA.ToString(), (byte)NXCountryCodes.UA); 
					m_ISOtoNX.Add( NXCountryCodes.CS.ToString(), (byte)NXCountryCodes.CS); 
					m_ISOtoNX.Add( NXCountryCodes.RO.ToString(), (byte)NXCountryCodes.RO); 
					// CA is the one string here without an enum member, so its byte is written
					// directly.
					m_ISOtoNX.Add( "CA", (byte)60); // CANADA
					// SECOND CANADA ENTRY IS NOT INCLUDED IN RESET LIST
					m_ISOtoNX.Add( NXCountryCodes.MX.ToString(), (byte)NXCountryCodes.MX); 
					m_ISOtoNX.Add( NXCountryCodes.CN.ToString(), (byte)NXCountryCodes.CN); 
					m_ISOtoNX.Add( NXCountryCodes.IN.ToString(), (byte)NXCountryCodes.IN); 
					m_ISOtoNX.Add( NEUTRAL_ISO_COUNTRYCODE, NEUTRAL_NX_COUNTRYCODE );
				}
				return m_ISOtoNX; 
			}
		}

		#endregion Properties

		#region NX Constants
		/// <summary>
		/// Member names are the two-letter strings that ToString produces, so renaming a member
		/// changes the string both tables use.
		/// </summary>
		private enum NXCountryCodes : byte
		{
			US = 0x00,
			NL = 0x01,
			FR = 0x02,
			GB = 0x03,
			DE = 0x04,
			NO = 0x05,
			SE = 0x06,
			DK = 0x07,
			AU = 0x08,
			ES = 0x09,
			IT = 0x0A,
			BE = 0x0B,
			IE = 0x0C,
			AT = 0x0D,
			GR = 0x0E,
			PL = 0x12,
			TR = 0x13,
			CZ = 0x14,
			PT = 0x15,
			HU = 0x16,
			IS = 0x17,
			SK = 0x18,
			RU = 0x19,
			ZA = 0x1A,
			LT = 0x1B,
			FI = 0x1C,
			CH = 0x1D,
			EE = 0x1E,
			BG = 0x28,
			BY = 0x29,
			MD = 0x2A,
			UA = 0x2B,
			CS = 0x2C,
			RO = 0x2D,
			MX = 0x46,
			CN = 0x50,
			IN = 0x51,
		}
		#endregion NX Constants

		#region Public Functions
		public NX_CountryCodeResolver()
		{
		}

		public string GetISO3166_CountryCode(byte brivirenCountryCode)
		{
			// The SortedList indexer returns null for a missing key, so any byte not in the table,
			// including 0xFE, yields null (INVALID_ISO_COUNTRYCODE).
			return (string)NXtoISO[ brivirenCountryCode ];
		}

		public byte GetNXCountryCode(string sISO3166Code)
		{
			// The SortedList indexer throws ArgumentNullException on a null key, so this check
			// sends null to the invalid code instead.
			if( sISO3166Code != null )
			{
				object obj = ISOtoNX[ sISO3166Code ];
				// Example: "GB" finds 3, "" finds 0xFF, and "XX" finds nothing and drops to 0xFE.
				if( obj != null )
					return (byte)obj;
			}

			return INVALID_NX_COUNTRYCODE;
		}
		#endregion Public Functions
	}
}
