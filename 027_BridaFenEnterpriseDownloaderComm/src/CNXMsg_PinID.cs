/*
 * Builds an outgoing PIN identification message carrying an access code. CreateMsg takes the code
 * as a string from req[0], pads it to eight characters, places it at body offset 3 and swaps
 * nybbles there before the base class assembles msg. A null or empty code makes it return false
 * without touching msg.
 */
using System;

using BridaFen.Enterprise.Downloader.Procedures;

using CommonTools.Collections;

namespace BridaFen.Enterprise.Downloader.Communications.NX_Protocol
{
	/// <summary>
	/// Description of the CNXMsg_PinID class.
	/// </summary>
	public class CNXMsg_PinID: CNXMsg
	{
		#region FIELDS

		// Default Access Code Injection Offset
		// Injection Offset
		// 1st Nybble = Access Code 1st digit
		// 2nd Nybble = not used
		// 3rd-6th Nybble = Access Code 2nd to 5th digits
		protected const byte FIELD_OFFSET_ACCESSCODE  = 0x3;
		protected const byte DATA_FIELD_LEN_ACCESSCODE = 4;

		string m_AccessCode;

		#endregion // FIELDS


		public  CNXMsg_PinID()
    		:base()
		{
			m_AccessCode = null;
		}

		#region PROPERTIES

		protected override byte DefaultBlockLength {get {return 5;}}

		protected override bool HasPridanixFunction {get {return true;}}

		protected override PridanixFunction PridanixFunctionCode {get {return PridanixFunction.PinID;}}

		public override bool CanBeReceived {get {return false;}}

		public override bool CanBeTransmitted {get {return true;}}

		#endregion // PROPERTIES

		#region METHODS


		public override bool CreateMsg(IProcedureRequest req, IByteArray msg)
		{
			// req[0] must be a string or null; any other type throws InvalidCastException here.
			m_AccessCode = (string)req[0];

			// accesscode should be 5-8 characters;
			// pad with zero's if less than 8
			if ((m_AccessCode == null)  || (m_AccessCode.Length == 0))
			{
				return false;
			}
			// Short codes are padded on the right with '0' characters, so "12345" becomes
			// "12345000"; codes of eight or more characters are kept as given.
			if (m_AccessCode.Length < 8)
			{
				m_AccessCode += new String('0', 8-m_AccessCode.Length);
			}

			IByteArray accesscode = new CByteArray();
			accesscode.AddRange(m_AccessCode);
			MsgBody.SetRange(FIELD_OFFSET_ACCESSCODE, accesscode);
			MsgBody.SwapNybbles(3, 4);

			return base.CreateMsg(req, msg);
		}

		#endregion // METHODS
	}
}
