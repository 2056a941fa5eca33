/*
 * Builds and checks the quit message, whose body holds a single marker byte QUIT_ACK at offset 3.
 * CreateMsg writes the marker before the base class assembles msg. ParseMsg accepts a frame only
 * when it passes ValidateDefault and the marker sits at offset 3 of the data PreParseMsg returns.
 */
using BridaFen.Enterprise.Downloader.Procedures;

using CommonTools.Collections;
using CommonTools.DataTypes;

namespace BridaFen.Enterprise.Downloader.Communications.NX_Protocol
{
	/// <summary>
	/// Summary description for CNXMsg_Quit.
	/// </summary>
	public class CNXMsg_Quit: CNXMsg
	{
		#region FIELDS

		private const byte FIELD_OFFSET_QUIT	   = 0x3;
		private const byte QUIT_ACK	   = 0x51;

		#endregion // FIELDS

		/// <summary>
		/// Constructor.
		/// </summary>
        public CNXMsg_Quit()
			: base()
		{
		}

		#region PROPERTIES

		protected override byte DefaultBlockLength
		{
			get {return (byte) 0x2;}
		}

		protected override PridanixFunction PridanixFunctionCode
		{
			get {return PridanixFunction.Quit;}
		}

		protected override bool HasPridanixFunction
		{
			get {return true;}
		}

		public override bool CanBeReceived
		{
			get {return false;}
		}

		public override bool CanBeTransmitted
		{
			get {return true;}
		}

		#endregion // PROPERTIES

		#region METHODS


		public override  bool CreateMsg (IProcedureRequest request, IByteArray msg)
        {
            MsgBody[FIELD_OFFSET_QUIT] = QUIT_ACK;

            return base.CreateMsg(request, msg);
		}


		public override MSG_RESULT ParseMsg(IByteArray msg)
		{
			IByteArray data = msg;
			MSG_RESULT result = ValidateDefault(msg);

			if(result == MSG_RESULT.SUCCESS)
			{

				result = PreParseMsg(ref data);

				// Any other byte at offset 3 yields ERR_INVALID_MSG_BODY. This index is read only
				// after ValidateDefault has already passed the frame.
				result = (data[FIELD_OFFSET_QUIT] == QUIT_ACK) ? MSG_RESULT.SUCCESS : MSG_RESULT.ERR_INVALID_MSG_BODY;
			}

			return result;
		}

		#endregion // METHODS
	}
}
