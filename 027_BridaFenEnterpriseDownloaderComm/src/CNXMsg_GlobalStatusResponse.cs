/*
 * Decodes a received global status reply into a procedure response. CreateResponse accepts the
 * reply only while a CNXProc_GlobalStatusRequest is pending. It then runs ParseMsg and, on
 * success, adds the extracted payload to a new CNXProc_GlobalStatusResponse. Any other pending
 * request gives ERR_INVALID_MSG_BODY and a null response.
 */
using System;

using BridaFen.Enterprise.Downloader.Procedures;
using BridaFen.Enterprise.Downloader.Procedures.NX_Procedures;

using CommonTools.Collections;

namespace BridaFen.Enterprise.Downloader.Communications.NX_Protocol
{
	/// <summary>
	/// Summary description for CNXMsg_GlobalStatusResponse.
	/// </summary>
	public class CNXMsg_GlobalStatusResponse: CNXMsg
	{
		#region FIELDS

		// Access Members
		protected const byte FIELD_OFFSET_DATA = 4;

		#endregion // FIELDS

		/// <summary>
		/// Constructor.
		/// </summary>
		public CNXMsg_GlobalStatusResponse()
		{
		}

		#region PROPERTIES

		/// <summary>
		/// Created lazily as an empty array, so reading it before a successful parse never gives
		/// null. Each successful ParseMsg replaces it.
		/// </summary>
		protected IByteArray Data
		{
			get
			{
				if (m_Data == null)
				{
					m_Data = new CByteArray();
				}
				return m_Data;
			}
			set {m_Data = value;}
		}
		private IByteArray m_Data;

		protected override PridanixFunction PridanixFunctionCode {get {return PridanixFunction.GlobalStatusRequest;}}

		protected override bool HasPridanixFunction {get {return true;}}

		public override bool CanBeReceived {get {return true;}}

		public override bool CanBeTransmitted {get {return false;}}
		public override String Name {get {return "GlobalStatusResponse";}}

		#endregion // PROPERTIES

		#region METHODS


		public override MSG_RESULT CreateResponse(IByteArray msg, IProcedureRequest request, out IProcedureResponse response)
		{
			response = null;
			MSG_RESULT result = MSG_RESULT.ERR_INVALID_MSG_BODY;

			if (request is CNXProc_GlobalStatusRequest)
			{
				result = ParseMsg(msg);
				if (result == MSG_RESULT.SUCCESS)
				{
					response =  new CNXProc_GlobalStatusResponse();
					response.Add(Data);
				}
			}

			return result;

		}



		public override MSG_RESULT ParseMsg(IByteArray msg)
		{
			IByteArray data = msg;
			MSG_RESULT result = PreParseMsg(ref data);
			SetVariableBlockLength(data);

			if (result == MSG_RESULT.SUCCESS)
			{
				result = ValidateDefault(msg);
				if (result == MSG_RESULT.SUCCESS)
				{
					// The payload starts at offset 4 and is two bytes shorter than BlockLength.
					// For example, BlockLength 10 takes eight bytes, offsets 4 to 11. The slice
					// comes from the array PreParseMsg returned, while ValidateDefault checked the
					// original msg.
					int data_length = BlockLength - 2;
					this.Data = data.SubArray(FIELD_OFFSET_DATA, data_length);
				}
			}

			return result;
		}

		#endregion // METHODS

	}
}
