using System;

namespace BridaFen.Enterprise.Downloader.Communications.NX_Protocol
{
	/// <summary>
	/// Summary description for CNXMsg_ConfigurationStringRequest.
	/// </summary>
	public class CNXMsg_ConfigurationStringRequest : CNXMsg
	{
		/// <summary>
		/// Default contructor
		/// </summary>
		public CNXMsg_ConfigurationStringRequest()
		{
		}

		#region overrides 
		/// <summary>
		/// Returns the NX pridanix function code
		/// </summary>
		protected override CNXMsg.PridanixFunction PridanixFunctionCode
		{
			get {return CNXMsg.PridanixFunction.ConfigurationStringRequest;}
		}

		/// <summary>
		/// Does this message have a pridanix function code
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
		/// Can this message be transmitted 
		/// </summary>
		public override bool CanBeTransmitted
		{
			get {return true;}
		}

		#endregion
	}
}
