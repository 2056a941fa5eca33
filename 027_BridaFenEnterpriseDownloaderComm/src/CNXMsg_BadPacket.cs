using System;
using BridaFen.Enterprise.Downloader.Communications;

namespace BridaFen.Enterprise.Downloader.Communications.NX_Protocol
{
	/// <summary>
	/// Summary description for CNXProc_BadPacket.
	/// </summary>
	public class CNXMsg_BadPacket : CNXMsg
	{
		public CNXMsg_BadPacket()
		{
		}

		#region Overrides

		/// <summary>
		/// Gets the Pridanix "function" code associated with the command.
		/// </summary>
		protected override CNXMsg.PridanixFunction PridanixFunctionCode
		{
			// Written into body byte 2 when BlockLength is set, and checked there by
			// ValidatePridanixFunction on receive.
			get {return CNXMsg.PridanixFunction.BadPacket;}
		}

		/// <summary>
		/// Gets a value indicating whether or not the message has a Pridanix "function" code.
		/// </summary>
		protected override Boolean HasPridanixFunction
		{
			get {return true;}
		}

		/// <summary>
		/// Gets a value indicating whether or not the message should be received by the CMsgHabdler.
		/// </summary>
		public override Boolean CanBeReceived
		{
			get {return true;}
		}

		/// <summary>
		/// Gets a value indicating whether or not the message should be
		/// transmitted by the CMsgHabdler.
		/// </summary>
		public override Boolean CanBeTransmitted
		{
			// This type is only parsed from panel traffic, never framed for sending.
			get {return false;}
		}

		/// <summary>
		/// Parses the received message, creates a response.
		/// </summary>
		/// <param name="msg">The received message.</param>
		/// <param name="request">The current request.</param>
		/// <param name="response">The response created based on the message.</param>
		/// <returns><see langword="MSG_RESULT.R_OK"/> if a "valid" message was received.
		/// <see langword="MSG_RESULT.R_ERR*"/> if no or an "invalid" 
		/// message was received.
		/// </returns>
		public override MSG_RESULT CreateResponse(CommonTools.Collections.IByteArray msg,
			Procedures.IProcedureRequest request, out Procedures.IProcedureResponse response)
		{
			response = null;

			// ParseMsg runs the default validation: sync search, header, SIA function, Pridanix
			// function BadPacket, byte count and checksum. Any failure leaves response null.
			MSG_RESULT res = ParseMsg(msg);
			if (res == MSG_RESULT.R_OK)
			{
				// The procedure response has no payload; its presence alone reports that the
				// panel's BadPacket frame was received and verified.
				response = new Procedures.NX_Procedures.CNXProc_BadPacket();
			}

			return res;
		}
		#endregion
	}
}
