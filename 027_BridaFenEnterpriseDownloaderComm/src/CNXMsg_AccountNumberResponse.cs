using System;
using NX_Procedures = BridaFen.Enterprise.Downloader.Procedures.NX_Procedures;
using BridaFen.Enterprise.Downloader.Communications;

namespace BridaFen.Enterprise.Downloader.Communications.NX_Protocol
{
	/// <summary>
	/// Summary description for AccountNumberResponse.
	/// </summary>
	public class CNXMsg_AccountNumberResponse : CNXMsg
	{
		/// <summary>
		/// DATA_FIELD_LEN
		/// </summary>
		private enum DATA_FIELD_LEN : byte {
			/// <summary>
			/// Length is 3bytes
			/// </summary>
			ACCOUNT_NUMBER			= 3
		}
		/// <summary>
		/// Index of the account number field
		/// </summary>
		private const byte FIELD_OFFSET_ACCOUNT_NUMBER = 2;		// FIELD_OFFSET_ACCOUNT_NUMBER
		/// <summary>
		/// Length of body
		/// </summary>
		private const byte BLOCK_LENGTH_DEFAULT = 3;

		/// <summary>
		/// Holds the Account number from the panel after a AccountNumberResponse
		/// </summary>
		protected String m_AccountNumber;

		/// <summary>
		/// Default constructor
		/// </summary>
		public CNXMsg_AccountNumberResponse()
		{
		}

		#region Overrides
				
		/// <summary>
		/// Default block length
		/// </summary>
		protected override byte DefaultBlockLength
		{
			get {return 3;}
		}

		/// <summary>
		/// Do I have a Pridanix function code
		/// </summary>
		protected override Boolean HasPridanixFunction
		{
			get {return false;}
		}

		/// <summary>
		/// Can this message be received
		/// </summary>
		public override Boolean CanBeReceived
		{
			get {return true;}
		}

		/// <summary>
		/// Can this message be Transmitted
		/// </summary>
		public override Boolean CanBeTransmitted
		{
			get {return false;}
		}
		/// <summary>
		/// Returns the name of the Message
		/// </summary>
		public override String Name
		{
			get{return "AccountNumberResponse";}
		}

		/// <summary>
		/// Create the Response to send to the server from the message received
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
			if(request is NX_Procedures.CNXProc_AccountNumberRequest)
			{
				// A reply is parsed only while an account-number request is pending; otherwise
				// R_ERR comes back with no parse.
				ret = ParseMsg(msg);
				if(ret == MSG_RESULT.R_OK)
				{
					response = new NX_Procedures.CNXProc_AccountNumberResponse();
					response.Add(m_AccountNumber);
				}
			}
			return ret;
		}

		/// <summary>
		/// Parse a message sent from the panel
		/// </summary>
		/// <param name="msg"></param>
		/// <returns></returns>
		public override MSG_RESULT ParseMsg(CommonTools.Collections.IByteArray msg)
		{
			MSG_RESULT ret = MSG_RESULT.R_OK;

			// set default msg stuff
			CommonTools.Collections.IByteArray parsMsg = msg;
			ret = this.PreParseMsg(ref parsMsg);
			if(ret == MSG_RESULT.R_OK)
			{
				// The header must equal 0xC3, matching a block length of 3.
				ret = this.ValidateByteCount(parsMsg);
				if(ret == MSG_RESULT.R_OK)
				{
					ret = this.ValidateSIAFunction(parsMsg);
				}
				if(ret == MSG_RESULT.R_OK)
				{
					// is the datafield at least the size I asked for, this is imp if
					//	there is variable cases
					if( parsMsg.Count >= 
						CNXMsg_AccountNumberResponse.FIELD_OFFSET_ACCOUNT_NUMBER 
						+ (int) DATA_FIELD_LEN.ACCOUNT_NUMBER)
					{
						// get the account number
						// Swap the nybles, wow they really did this
						// Parse it off into string
						m_AccountNumber = "";
						CommonTools.Collections.IByteArray acctNum = 
								parsMsg.SubArray(
									CNXMsg_AccountNumberResponse.FIELD_OFFSET_ACCOUNT_NUMBER, 
									(int) DATA_FIELD_LEN.ACCOUNT_NUMBER);
						// Each byte's nybbles are swapped before hex formatting. For example, 0x21
						// 0x43 0xA5 becomes "12345A", which is cut to "12345" at the first 'A'.
						acctNum.SwapNybbles();
						m_AccountNumber = acctNum.ToString("X2");
						int loc = m_AccountNumber.IndexOf("A");
						if(loc != -1)
						{
							m_AccountNumber = m_AccountNumber.Substring(0,loc);
						}
					}
					else
					{
						ret = MSG_RESULT.R_ERR_EMSG;
					}
				}

				// last check checksum validity
				if(ret == MSG_RESULT.R_OK)
				{
					// The checksum is checked last, so the account number field is already set
					// even when the result is R_ERR.
					ret = this.ValidateChecksum(parsMsg);
				}
			}
			return ret;
		} // message parse

		#endregion
	} // CNXMsg_AccountNumberResponse
} // BridaFen.Enterprise.Downloader.Communications.NX_Protocol
