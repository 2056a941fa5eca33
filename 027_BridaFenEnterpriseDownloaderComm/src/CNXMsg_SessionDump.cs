/*
 * Receive-only session dump message that carries no fields of its own. CreateResponse accepts it
 * whatever request is pending and relies on the inherited ParseMsg. It produces an empty
 * CNXProc_SessionDump only when that parse reports SUCCESS; otherwise it returns a null response
 * with the failing result.
 */
using CommonTools.Collections;

using BridaFen.Enterprise.Downloader.Procedures;
using BridaFen.Enterprise.Downloader.Procedures.NX_Procedures;


namespace BridaFen.Enterprise.Downloader.Communications.NX_Protocol
{
	/// <summary>
	/// Summary description for CNXMsg_SessionDump.
	/// </summary>
	public class CNXMsg_SessionDump: CNXMsg
	{
		public CNXMsg_SessionDump()
		{
		}

		#region PROPERTIES

		protected override PridanixFunction PridanixFunctionCode {get {return PridanixFunction.SessionDump;}}

		protected override bool HasPridanixFunction {get {return true;}}

		public override bool CanBeReceived {get {return true;}}

		public override bool CanBeTransmitted {get {return false;}}

		#endregion // PROPERTIES



		public override MSG_RESULT CreateResponse(IByteArray msg, IProcedureRequest request, out IProcedureResponse response)
		{
			response = null;
			MSG_RESULT result = ParseMsg(msg);

			if (result == MSG_RESULT.SUCCESS)
			{
				response = new CNXProc_SessionDump();
			}

			return result;
		}
	}
}
