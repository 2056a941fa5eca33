/*
 * Decodes a received physical read reply into a CNXProc_ReadResponse. CreateResponse requires a
 * pending CNXProc_Read; otherwise it returns ERR_INVALID_MSG_BODY with a null response. ParseMsg
 * validates the frame and keeps the payload in Data, which CreateResponse then adds to the new
 * response.
 */
using System;

using BridaFen.Enterprise.Downloader.Procedures;
using BridaFen.Enterprise.Downloader.Procedures.NX_Procedures;
using CommonTools.Collections;

namespace BridaFen.Enterprise.Downloader.Communications.NX_Protocol
{
	/// <summary>
	/// Summary description for CNXMsg_ReadResponse.
	/// </summary>
	public class CNXMsg_ReadResponse: CNXMsg
	{
		#region FIELDS

		// Access Members
		protected const byte FIELD_OFFSET_DATA = 3;

		#endregion // FIELDS

		/// <summary>
		/// Constructor.
		/// </summary>
		public CNXMsg_ReadResponse()
		{
		}

		#region PROPERTIES

		/// <summary>
		/// Lazily created empty, so callers never see null; each successful parse replaces it.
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

		protected override PridanixFunction PridanixFunctionCode {get {return PridanixFunction.PhysicalReadWrite;}}

		protected override bool HasPridanixFunction {get {return true;}}

		public override bool CanBeReceived {get {return true;}}

		public override bool CanBeTransmitted {get {return false;}}
		public override String Name {get {return "ReadResponse";}}

		#endregion // PROPERTIES

		#region METHODS


		public override MSG_RESULT CreateResponse(IByteArray msg, IProcedureRequest request, out IProcedureResponse response)
		{
			response = null;
			MSG_RESULT result = MSG_RESULT.ERR_INVALID_MSG_BODY;

			if (request is CNXProc_Read)
			{
				result = ParseMsg(msg);
				if (result == MSG_RESULT.SUCCESS)
				{
					response =  new CNXProc_ReadResponse();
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
				// ValidateDefault checks the original msg, but the payload is sliced from the
				// array PreParseMsg returned. For example, BlockLength 4 gives the three bytes at
				// offsets 3 to 5.
				result = ValidateDefault(msg);
				if (result == MSG_RESULT.SUCCESS)
				{
					// BlockLength - 1 because of function code which is already stripped off
					Data = data.SubArray(FIELD_OFFSET_DATA, BlockLength - 1);
				}
			}

			return result;
		}

		#endregion // METHODS

	}
}
