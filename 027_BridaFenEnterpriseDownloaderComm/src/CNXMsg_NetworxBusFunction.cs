/*
 * Builds an outgoing bus function message whose body is a length byte followed by a variable
 * number of caller-supplied function bytes. CreateMsg stores the bytes, sizes BlockLength from
 * them and writes the body before the base class assembles msg. ParseMsg only validates and
 * extracts nothing.
 */
using BridaFen.Enterprise.Downloader.Procedures;

using CommonTools.Collections;

namespace BridaFen.Enterprise.Downloader.Communications.NX_Protocol
{
	/// <summary>
	/// Description of the CNXMsg_NetworxBusFunction class.
	/// </summary>
	public class CNXMsg_NetworxBusFunction: CNXMsg
	{
		#region FIELDS

		// Field Offsets
		protected const byte FIELD_OFFSET_FUNCTION_SIZE = 3;
		protected const byte FIELD_OFFSET_FUNCTION = 4;

		private IByteArray m_Function;

		#endregion // FIELDS

		/// <summary>
		/// Empty Constructor.  This message can only be transmitted because of its variable length content.
        /// </summary>
		public CNXMsg_NetworxBusFunction()
        {
        }

		#region PROPERTIES

		/// <summary>
		/// Throws if read before CreateMsg has set Function, because m_Function starts null.
		/// </summary>
		protected byte FunctionSize {get {return (byte) Function.Count;}}

		protected IByteArray Function
		{
			get {return m_Function;}
			set {m_Function = value;}
		}

		protected override PridanixFunction PridanixFunctionCode {get {return PridanixFunction.NetworxBusFunction;}}

		protected override byte DefaultBlockLength {get {return 2;}}

		protected override bool HasPridanixFunction {get {return true;}}

		public override bool CanBeReceived {get {return false;}}

		public override bool CanBeTransmitted {get {return true;}}

		public override string Name {get {return "NetworxBusFunction";}}

		#endregion // PROPERTIES

		#region METHODS

		public override bool CreateMsg(IProcedureRequest req, IByteArray msg)
		{
			Function = (IByteArray) req[0];
			byte variable_length = (byte) Function.Count;

			// BlockLength grows by one per function byte; for example, three bytes give 2 + 3 = 5,
			// with the count at offset 3 and the bytes at offsets 4 to 6. The byte cast keeps only
			// the low eight bits of larger sums. req[0] must hold an IByteArray.
			BlockLength = (byte)(DefaultBlockLength + variable_length);
			MsgBody[FIELD_OFFSET_FUNCTION_SIZE] = FunctionSize;
			MsgBody.SetRange(FIELD_OFFSET_FUNCTION, Function);

			return base.CreateMsg(req, msg);
		}


		public override MSG_RESULT ParseMsg(IByteArray msg)
		{
			IByteArray data = msg;
			MSG_RESULT result = PreParseMsg(ref data);
			SetVariableBlockLength(data);

			if (result == MSG_RESULT.SUCCESS)
			{
				result = ValidateDefault(msg);
			}

			return result;
		}

		#endregion // METHODS
	}
}
