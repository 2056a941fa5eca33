using System;
using BridaFen.Enterprise.Downloader.Communications;

namespace BridaFen.Enterprise.Downloader.Communications.NX_Protocol
{
	/// <summary>
	/// Summary description for CNXMsg_AccountNumberRequest.
	/// </summary>
	public class CNXMsg_AccountNumberRequest: CNXMsg
	{
		/// <summary>
		/// Default constructor
		/// </summary>
		public CNXMsg_AccountNumberRequest()
		{
		}

		#region overrides
		/// <summary>
		/// Returns the NX pridanix function code
		/// </summary>
		protected override CNXMsg.PridanixFunction PridanixFunctionCode
		{
			get {return CNXMsg.PridanixFunction.AccountNumberRequest;}
		}

		/// <summary>
		/// Returns true, I really have a Pridanix function
		/// </summary>
		protected override Boolean HasPridanixFunction
		{
			get {return true;}
		}

		/// <summary>
		/// Can this message be received
		/// </summary>
		public override bool CanBeReceived
		{
			get {return false;}
		}

		/// <summary>
		/// Can this message be Transmitted
		/// </summary>
		public override bool CanBeTransmitted
		{
			get {return true;}
		}

		/// <summary>
		/// Create the message to send to the panel
		/// </summary>
		/// <param name="req"></param>
		/// <param name="msg"></param>
		/// <returns></returns>
		public override bool  CreateMsg(Procedures.IProcedureRequest req, CommonTools.Collections.IByteArray msg)
		{
			// Only the header, the ExtendedBlock SIA code and the AccountNumberRequest code are
			// sent, with a one-byte block.
			return base.CreateMsg(req, msg);
		}
		#endregion
	}
}
