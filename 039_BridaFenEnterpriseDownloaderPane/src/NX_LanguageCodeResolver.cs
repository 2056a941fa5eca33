/*
 * Translates between the panel's one-byte language codes and two-letter language strings. It uses
 * two SortedList tables, built on first use from a protected enum whose member names are the
 * strings. Each table holds the same thirteen languages plus the invariant pair of 0xFF and the
 * empty string, so a listed code round-trips unchanged. Unlisted bytes give null and unlisted
 * strings give 0xFE.
 */
using System.Collections;
using System.IO.Ports;

using CommonTools.Collections;

namespace BridaFen.Enterprise.Downloader.Panels.NX_Panels
{
	public class NX_LanguageCodeResolver : CDictionaryList
	{
		#region Protected Class Members
		protected SortedList m_NXtoISO;
		protected SortedList m_ISOtoNX;
		#endregion Protected Class Members

		#region Public Class Members
		#endregion Public Class Members

		#region Public Constant Values
		public const byte INVALID_NX_LANGUAGECODE  = 0xFE; // 254
		public const string INVALID_ISO_LANGUAGECODE = null;

		/// <summary>
		/// Clear in the culture resolver writes this byte, which reads back as the empty string.
		/// </summary>
		public const byte INVARIANT_NX_LANGUAGECODE = 0xFF; // 255
		public const string INVARIANT_ISO_LANGUAGECODE = "";
		#endregion Public Constant Values

		#region Properties
		protected SortedList NXtoISO
		{
			get
			{
				// SortedList.Add rejects repeated keys, so a new enum member needs a byte that no
				// other member uses, or the first read of this property throws.
				if(m_NXtoISO == null)
				{
					m_NXtoISO = new SortedList();
					m_NXtoISO.Add( (byte)LanguageCodes.en, LanguageCodes.en.ToString() );
					m_NXtoISO.Add( (byte)LanguageCodes.es, LanguageCodes.es.ToString() ); 
					m_NXtoISO.Add( (byte)LanguageCodes.fr, LanguageCodes.fr.ToString() ); 
					m_NXtoISO.Add( (byte)LanguageCodes.pt, LanguageCodes.pt.ToString() ); 
					m_NXtoISO.Add( (byte)LanguageCodes.it, LanguageCodes.it.ToString() ); 
					m_NXtoISO.Add( (byte)LanguageCodes.zh, LanguageCodes.zh.ToString() ); 
					m_NXtoISO.Add( (byte)LanguageCodes.nl, LanguageCodes.nl.ToString() ); 
					m_NXtoISO.Add( (byte)LanguageCodes.da, LanguageCodes.da.ToString() ); 
					m_NXtoISO.Add( (byte)LanguageCodes.tr, LanguageCodes.tr.ToString() ); 
					m_NXtoISO.Add( (byte)LanguageCodes.fi, LanguageCodes.fi.ToString() ); 
					m_NXtoISO.Add( (byte)LanguageCodes.de, LanguageCodes.de.ToString() ); 
					m_NXtoISO.Add( (byte)LanguageCodes.no, LanguageCodes.no.ToString() ); 
					m_NXtoISO.Add( (byte)LanguageCodes.sv, LanguageCodes.sv.ToString() ); 
					m_NXtoISO.Add( INVARIANT_NX_LANGUAGECODE, INVARIANT_ISO_LANGUAGECODE );
				}
				return m_NXtoISO; 
			}
		}

		protected SortedList ISOtoNX
		{
			get
			{
				if(m_ISOtoNX == null)
				{
					m_ISOtoNX = new SortedList();
					m_ISOtoNX.Add( LanguageCodes.en.ToString(), (byte)LanguageCodes.en);
					m_ISOtoNX.Add( LanguageCodes.es.ToString(), (byte)LanguageCodes.es); 
					m_ISOtoNX.Add( LanguageCodes.fr.ToString(), (byte)LanguageCodes.fr); 
					m_ISOtoNX.Add( LanguageCodes.pt.ToString(), (byte)LanguageCodes.pt); 
					m_ISOtoNX.Add( LanguageCodes.it.ToString(), (byte)LanguageCodes.it); 
					m_ISOtoNX.Add( LanguageCodes.zh.ToString(), (byte)LanguageCodes.zh); 
					m_ISOtoNX.Add( LanguageCodes.nl.ToString(), (byte)LanguageCodes.nl); 
					m_ISOtoNX.Add( LanguageCodes.da.ToString(), (byte)LanguageCodes.da); 
					m_ISOtoNX.Add( LanguageCodes.tr.ToString(), (byte)LanguageCodes.tr); 
					m_ISOtoNX.Add( LanguageCodes.fi.ToString(), (byte)LanguageCodes.fi); 
					m_ISOtoNX.Add( LanguageCodes.de.ToString(), (byte)LanguageCodes.de); 
					m_ISOtoNX.Add( LanguageCodes.no.ToString(), (byte)LanguageCodes.no); 
					m_ISOtoNX.Add( LanguageCodes.sv.ToString(), (byte)LanguageCodes.sv); 
					m_ISOtoNX.Add( INVARIANT_ISO_LANGUAGECODE, INVARIANT_NX_LANGUAGECODE );
				}
				return m_ISOtoNX; 
			}
		}
		#endregion Properties

		#region NX Constants
		/// <summary>
		/// Members without an explicit value take the previous value plus one, so es through da are
		/// 1 to 7. tr, fi, de, no and sv use the explicit values 0x13, 0x1C, 0xCC, 0xCD and 0xCE.
		/// </summary>
		protected enum LanguageCodes : byte
		{
			en = 0x00,
			es,
			fr,
			pt,
			it,
			zh,
			nl,
			da,
			tr = 0x13,
			fi = 0x1C,
			de = 0xCC,
			no = 0xCD,
			sv = 0XCE,
		}
		#endregion NX Constants

		#region Public Class Methods
		public NX_LanguageCodeResolver()
		{
		}

		public byte GetNXLanguageCode(string sISO639_LanguageCode)
		{
			// There is no null check here, and the SortedList indexer throws on a null key, so
			// callers must pass a string. The culture resolver passes only parts produced by its
			// split.
			object obj = ISOtoNX[ sISO639_LanguageCode ];
			if( obj != null )
				 return (byte)obj;
			return INVALID_NX_LANGUAGECODE;
		}

		public string GetISO639_LanguageCode(byte nLanguageCode)
		{
			// Example: 7 gives "da" and 0xFF gives "". 0xFE or any unlisted byte gives null,
			// because the indexer returns null for a missing key.
			return (string)NXtoISO[ nLanguageCode ];
		}
		#endregion Public Class Methods 
	}
}
