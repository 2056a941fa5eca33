using System;
using NX_Procedures = BridaFen.Enterprise.Downloader.Procedures.NX_Procedures;
using System.Globalization;
using System.Diagnostics;

namespace BridaFen.Enterprise.Downloader.Communications.NX_Protocol
{
	/// <summary>
	/// Parses a ConfigurationStringResponse msg 
	/// </summary>
	public class CNXMsg_ConfigurationString : CNXMsg, IMsgHandler
	{
		/// <summary>
		/// Index of the Manufactures Code field
		/// </summary>
		private const byte FIELD_OFFSET_MANUFACTURES_CODE = 2;	// Manufactures Code		
		/// <summary>
		/// Index of the FProductCode field
		/// </summary>
		private const byte FIELD_OFFSET_PRODUCT_CODE = 7;	// Product Code
		/// <summary>
		/// Index of the Country Code field
		/// </summary>
		private const byte FIELD_OFFSET_COUNTRY_CODE = 11;	// Country Code
		/// <summary>
		/// Index of the FRevision field
		/// </summary>
		private const byte FIELD_OFFSET_REVISION = 14;	// Revision
		/// <summary>
		/// Index of the FBufferSize field
		/// </summary>
		private const byte FIELD_OFFSET_BUFFER_SIZE = 16;	// Buffer Size
		/// <summary>
		/// The message normally will be COM0COM_0RV0102No NAME 1234567890 servicelvl-AUR3=4096-;
		/// the servicelvl can be variable, so this part should be ignored
		/// </summary>
		private enum DATA_FIELD_LEN : byte {
			/// <summary>
			/// Length of the manufacturer code field
			/// </summary>
			MANUFACTURERS_CODE	= 5,
			/// <summary>
			/// Length of the product code field
			/// </summary>
			PRODUCT_CODE			= 4,
			/// <summary>
			/// Length of the country code field
			/// </summary>
			COUNTRY_CODE					= 3,
			/// <summary>
			/// Length of the revision field
			/// </summary>
			REVISION				= 2,
			/// <summary>
			/// Length of the buffer size field
			/// </summary>
			BUFF_SIZE			 = 3
		}
		/// <summary>
		/// Length of body
		/// </summary>
		private const byte BLOCK_LENGTH_DEFAULT = 14;
		/// <summary>
		/// Lowest character of a revision digit
		/// </summary>
		private const byte MIN_REVISION_BYTE = (byte) '0';

		/// <summary>
		/// Holds manufacturer code in ascii format
		/// </summary>
		protected String m_ManufacturerCode;
		/// <summary>
		/// Holds product code in ascii format
		/// </summary>
		protected String m_ProductCode;
		/// <summary>
		/// Holds revision in ascii like "10" for 1.0
		/// </summary>
		protected String m_RevisionLevel;
		/// <summary>
		/// Holds OEM Code in hex format
		/// </summary>
		protected Byte m_OEMCode;
		/// <summary>
		/// Holds country code in ascii format
		/// </summary>
		protected String m_CountryCode;
		/// <summary>
		/// Holds buffer size in integer format
		/// </summary>
		protected int m_BufferSize;
		/// <summary>
		/// Default constructor
		/// </summary>
		public CNXMsg_ConfigurationString() : base()
		{}

		#region Overrides and IMsgHandler Implementation
		/// <summary>
		/// default blocklength
		/// </summary>
		protected override byte DefaultBlockLength
		{
			get {return CNXMsg_ConfigurationString.BLOCK_LENGTH_DEFAULT;}
		}
		/// <summary>
		/// Does this messagehave a pridanix function code
		/// </summary>
		protected override Boolean HasPridanixFunction
		{
			get {return false;}
		}

		/// <summary>
		/// get the SIA Function code
		/// </summary>
		protected override CNXMsg.SIAFunction SIAFunctionCode
		{
			get {return CNXMsg.SIAFunction.ConfigurationString;}
		}

		/// <summary>
		/// 	Gets a value indicating whether or not the message should be received by the IMsgHandler. 
		/// </summary>
		public override bool CanBeReceived
		{
			get {return true;}
		}

		/// <summary>
		/// 	Gets a value indicating whether or not the message should be
		/// transmitted by the IMsgHandler.
		/// </summary>
		public override Boolean CanBeTransmitted
		{
			get {return false;}
		}
		/// <summary>
		/// Creates the Response to this particular Message
		/// </summary>
		/// <param name="msg"></param>
		/// <param name="request"></param>
		/// <param name="response"></param>
		/// <returns></returns>
        public override MSG_RESULT CreateResponse(CommonTools.Collections.IByteArray msg, 
			Procedures.IProcedureRequest request, out Procedures.IProcedureResponse response)
		{
			response = null;
			MSG_RESULT ret = MSG_RESULT.R_ERR;
			if(request == null || request is NX_Procedures.CNXProc_ConfigurationStringRequest)
			{
				ret = ParseMsg(msg);
				if(ret == MSG_RESULT.R_OK)
				{
					response = new NX_Procedures.CNXProc_ConfigurationString();
					response.Add(m_ManufacturerCode);
					response.Add(m_ProductCode);
					response.Add(m_RevisionLevel);
					response.Add(m_BufferSize);
					response.Add(m_OEMCode);
					response.Add(m_CountryCode);
				}
			}
			return ret;
		}

		/// <summary>
		/// We are not required to create ConfigurationString messages with an outbound caller.
		/// </summary>
		/// <param name="request"></param>
		/// <param name="msg"></param>
		/// <returns></returns>
		public override Boolean CreateMsg(Procedures.IProcedureRequest request, CommonTools.Collections.IByteArray msg)
		{
			return false;			
		} // CreateMsg()

		/// <summary>
		/// Parse the bytes into data I'm interested in
		/// </summary>
		/// <param name="msg"></param>
		/// <returns></returns>
        public override MSG_RESULT ParseMsg(CommonTools.Collections.IByteArray msg)
        {
			// local vars to keep track of where things are
            MSG_RESULT ret = MSG_RESULT.R_OK;
			String mfrCode = null;
			int mfrCodeLoc = -1;
			String pCode = null;
			int pCodeLoc = -1;
			String oemCode = null;
			int oemCodeLoc = -1;
			String countryCode = null;
			int countryCodeLoc = -1;
			String revision = null;
			int revisionLoc = -1;
			String buffSize = null;
			int buffSizeLoc = -1;

			// try saving this byte off incase it's a big string it needs to be adjusted
			CommonTools.Collections.IByteArray parsMsg = msg;
			ret = this.PreParseMsg(ref parsMsg);
			// The expected length is taken from the received size before validation, so a longer
			// configuration string still gives a matching header and checksum index.
			SetVariableBlockLength(parsMsg);

			if(ret == MSG_RESULT.R_OK)
			{
				// Validates the caller's original array, which PreParseMsg strips again here,
				// rather than parsMsg.
				ret = this.ValidateDefault(msg);
				if(ret == MSG_RESULT.R_OK)
				{
					System.Diagnostics.Trace.WriteLine("NXMsg ConfigurationString received: " + parsMsg.ToString());
					System.Diagnostics.Trace.WriteLine("NXMsg ConfigurationString received: " + parsMsg.ToAsciiString().Replace('\0',' '));
					System.Diagnostics.Trace.WriteLine("");
					// 'P', 'R' and 'B' must each appear somewhere in the frame, or the reply is
					// rejected before any field is sliced.
					if(parsMsg.Contains(System.Convert.ToByte('P')))
					{
						if( !parsMsg.Contains(System.Convert.ToByte('R')) ||
							!parsMsg.Contains(System.Convert.ToByte('B')) )
						{
							ret = MSG_RESULT.R_ERR;
						}
					}
					else
					{
						ret = MSG_RESULT.R_ERR;
					}

					if(ret == MSG_RESULT.R_OK)
					{
						// remove any extra data especially since now this can be a
						//	variable size
						if(parsMsg.Count > CheckSumIndex)
						{
							// Drops the checksum bytes so that neither they nor anything after
							// them can be read as the last field.
							parsMsg.RemoveRange(CheckSumIndex, (parsMsg.Count - CheckSumIndex));
						}

						//
						//	start parsing, first do raw pointers
						//
						mfrCodeLoc = 0 + CNXMsg_ConfigurationString.FIELD_OFFSET_MANUFACTURES_CODE;
						pCodeLoc = parsMsg.IndexOf(Convert.ToByte('P'));
						oemCodeLoc = parsMsg.IndexOf((byte)'o');
						countryCodeLoc = parsMsg.IndexOf((byte)'-');
						revisionLoc = parsMsg.IndexOf((byte)'R');
						buffSizeLoc = parsMsg.LastIndexOf((byte)'B');

						//
						// do a quick sort by location
						//
						System.Collections.Generic.SortedList<int, string> keys = new System.Collections.Generic.SortedList<int, string>();
						keys.Add(mfrCodeLoc, "ManufacturersCode");
						keys.Add(pCodeLoc, "ProductCode");
						if(oemCodeLoc >= 0){
						keys.Add(oemCodeLoc, "OemCode");
						}
						if(countryCodeLoc >= 0){
						keys.Add(countryCodeLoc, "CountryCode");
						}
						if(revisionLoc >= 0){
						keys.Add(revisionLoc, "Revision");
						}
						if(buffSizeLoc >= 0){
						keys.Add(buffSizeLoc, "Buffer");
						}
						keys.Add(parsMsg.Count, "END");

						//
						// Now pars the messge into substrings
						//
						int valLoc = keys.Keys[keys.IndexOfValue("ManufacturersCode")];
						int endLoc = keys.Keys[keys.IndexOfValue("ManufacturersCode") + 1];
						mfrCode = parsMsg.ToAsciiString(valLoc, (endLoc - valLoc));

						valLoc = keys.Keys[keys.IndexOfValue("ProductCode")];
						endLoc = keys.Keys[keys.IndexOfValue("ProductCode") + 1];
						pCode = parsMsg.ToAsciiString(valLoc, (endLoc - valLoc));

						if(keys.ContainsValue("OemCode")){
							valLoc = keys.Keys[keys.IndexOfValue("OemCode")];
							endLoc = keys.Keys[keys.IndexOfValue("OemCode") + 1];
							oemCode = parsMsg.ToAsciiString(valLoc, (endLoc - valLoc));
						}
						if(keys.ContainsValue("CountryCode")){
							valLoc = keys.Keys[keys.IndexOfValue("CountryCode")];
							endLoc = keys.Keys[keys.IndexOfValue("CountryCode") + 1];
							countryCode = parsMsg.ToAsciiString(valLoc, (endLoc - valLoc));
						}
						if(keys.ContainsValue("Revision")){
							valLoc = keys.Keys[keys.IndexOfValue("Revision")];
							endLoc = keys.Keys[keys.IndexOfValue("Revision") + 1];
							revision = parsMsg.ToAsciiString(valLoc, (endLoc - valLoc));
						}
						if(keys.ContainsValue("Buffer")){
							valLoc = keys.Keys[keys.IndexOfValue("Buffer")];
							endLoc = keys.Keys[keys.IndexOfValue("Buffer") + 1];
							// Keeps at most 3 characters, 'B' and two digits, because the
							// service-level text can follow.
							buffSize = parsMsg.ToAsciiString(valLoc, 
								Math.Min(3, (endLoc - valLoc)));
						}
					}
				}
				// parse and validate the info
				if (ret == MSG_RESULT.R_OK)
				{
					ret = ParseManufacturerCode(mfrCode);
				}
				if(ret == MSG_RESULT.R_OK)
				{
					ret = ParseProductCode(pCode);
				}
				if(ret == MSG_RESULT.R_OK)
				{
					// The OEM and country fields are optional: a null or different-length string
					// leaves the value at 0 or null and still returns R_OK.
					ret = ParseOEMCode(oemCode);
				}
				if(ret == MSG_RESULT.R_OK)
				{
					ret = ParseCountryCode(countryCode);
				}
				if(ret == MSG_RESULT.R_OK)
				{
					ret = ParseRevision(revision);
				}
				if(ret == MSG_RESULT.R_OK)
				{
					ret = ParseBufferSize(buffSize);
				}
		  }
			return ret;
   } // ParseMsg

		#endregion
		/// <summary>
		/// Parse the manufacturer code
		/// </summary>
		/// <param name="s"></param>
		/// <returns>MSG_RESULRT.XX</returns>
		protected MSG_RESULT ParseManufacturerCode(String s)
		{
			// Throws when s is null; ParseMsg always supplies the manufacturer slice.
			if(s.Length > 0)
			{
				m_ManufacturerCode = s;
				return MSG_RESULT.R_OK;
			}
			return MSG_RESULT.R_ERR;
		}

		/// <summary>
		/// Parse the product code
		/// </summary>
		/// <param name="s"></param>
		/// <returns></returns>
		protected MSG_RESULT ParseProductCode(String s)
		{
			m_ProductCode = null;

			if(s != null && s.Length>0 && s[0] == 'P')
			{
				// Get rid of P
				for( int i=1; i < s.Length; i++)
				{
					m_ProductCode = m_ProductCode + s[i];
				}
				return MSG_RESULT.R_OK;
			}
			return MSG_RESULT.R_ERR;
		}
		
		/// <summary>
		/// Parse the OEM Code
		/// </summary>
		/// <param name="s"></param>
		/// <returns></returns>
		protected MSG_RESULT ParseOEMCode(String s)
		{
			m_OEMCode = 0;
			if(s != null && s.Length == 2)
			{
				if(s[0] == 'o' && Char.IsDigit(s[1]))
				{
					// Only decimal digits get past the check, so the hex parse gives the same
					// value as the digit.
					m_OEMCode = Byte.Parse(s[1].ToString(), System.Globalization.NumberStyles.HexNumber);
				}
				else
				{
					return MSG_RESULT.R_ERR;
				}
				
			}
			return MSG_RESULT.R_OK;
		}

		/// <summary>
		/// Parse the country code
		/// </summary>
		/// <param name="s"></param>
		/// <returns></returns>
		protected MSG_RESULT ParseCountryCode(String s)
		{
			m_CountryCode = null;
			if(s != null && s.Length == 3)
			{
				if(s[0] == '-')
				{
					// Get rid of -
					for( int i=1; i < s.Length; i++)
					{
						m_CountryCode = m_CountryCode + s[i];
					}
				}
				else
				{
					return MSG_RESULT.R_ERR;
				}
			}
			return MSG_RESULT.R_OK;
		}

		/// <summary>
		/// Parse the revision
		/// </summary>
		/// <param name="s"></param>
		/// <returns></returns>
		protected MSG_RESULT ParseRevision(String s)
		{
			m_RevisionLevel = null;
			if(s != null && s.Length > 0 && s[0] == 'R')
			{
				// Get rid of R
				for( int i=1; i < s.Length; i++)
				{
					m_RevisionLevel = m_RevisionLevel + s[i];
				}

				// make it 2the digits
				if( m_RevisionLevel.Length == 1 && m_RevisionLevel[0] >= CNXMsg_ConfigurationString.MIN_REVISION_BYTE)
				{
					// A single revision digit is widened to two digits. For example, "7" becomes
					// "07".
					int revisionDigit = m_RevisionLevel[0] - CNXMsg_ConfigurationString.MIN_REVISION_BYTE;
					m_RevisionLevel = revisionDigit.ToString("D2");
				}

				return MSG_RESULT.R_OK;
			}
            return MSG_RESULT.R_ERR;
		}

		/// <summary>
		/// Parse the buffersize
		/// </summary>
		/// <param name="s"></param>
		/// <returns></returns>
		protected MSG_RESULT ParseBufferSize(String s)
		{
			m_BufferSize = 0;
			if(s != null && s.Length >= 3 && s[0] == 'B')	// make sure nothing is missing
			{
				char[] arr = new char[2];

				// Reads s[1] and s[2], so the slice must hold 'B' plus two characters.
				arr[0] = s[1];
				arr[1] = s[2];
				if((Char.IsDigit(arr[0]) || Char.IsDigit(arr[1])) && Int32.TryParse(new String(arr), out m_BufferSize))
				{
					// Int32.TryParse rejects a pair that is not a number even though the check accepts
					// either one. For example, "B40" gives 40.
					
					return MSG_RESULT.R_OK;
				}
			}
			return MSG_RESULT.R_ERR;
		}

	} // CNXMsg_ConfigurationString	
} // BridaFen.Enterprise.Downloader.Communications.NX_Protocol
