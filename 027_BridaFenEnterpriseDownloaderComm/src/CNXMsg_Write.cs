/*
 * Builds an outgoing physical write request: the shared read/write fields at offsets 3 to 6,
 * followed by the data bytes from offset 7. CreateMsg sizes BlockLength and ByteCount from the
 * data, packs write action, mode, address and memory type into two bytes, and lays everything into
 * MsgBody. ParseMsg only validates.
 */
using System;

using CommonTools.Collections;

using BridaFen.Enterprise.Downloader.Procedures;


namespace BridaFen.Enterprise.Downloader.Communications.NX_Protocol
{
	/// <summary>
	/// Summary description for CNXMsg_Write.
	/// </summary>
	public class CNXMsg_Write: CNXMsg_ReadWriteBase
	{
		protected const byte FIELD_OFFSET_WRITEDATA = 7;

		private IByteArray m_Data;


		public CNXMsg_Write()
		{
		}

		#region PROPERTIES

		protected IByteArray Data
		{
			get {return m_Data;}
			set {m_Data = value;}
		}


		protected override PridanixFunction PridanixFunctionCode {get {return PridanixFunction.PhysicalReadWrite;}}

		protected override byte DefaultBlockLength {get {return 5;}}

		protected override bool HasPridanixFunction {get {return true;}}

		public override bool CanBeReceived {get {return false;}}

		public override bool CanBeTransmitted {get {return true;}}

		public override String Name {get {return "Write";}}

		#endregion // PROPERTIES

		#region METHODS


		public override bool CreateMsg(IProcedureRequest req, IByteArray msg)
		{
			Data = (IByteArray) req[4];
			byte variable_length = (byte) Data.Count;

			// Each data byte adds one to the fixed length of 5. For example, three bytes give
			// BlockLength 8, ByteCount 3 and data at offsets 7 to 9. The byte casts keep only the
			// low eight bits of larger counts.
			BlockLength = (byte)(DefaultBlockLength + variable_length);
			ByteCount = (variable_length);
			DeviceAddress = (byte) req[1];

			MemoryAddress.Action = CNXReadWriteDataBytes.ACTION.Write;
			// Set before Address so the address is checked and laid out for the requested 12-bit
			// or 14-bit mode.
			MemoryAddress.BitAddressing = (byte)req[0];
			MemoryAddress.Address = (int)req[2];
			MemoryAddress.MemoryType = (CNXReadWriteDataBytes.MEMORY_TYPE) Enum.Parse(typeof(CNXReadWriteDataBytes.MEMORY_TYPE), (String)req[3]);

			MsgBody[FIELD_OFFSET_BYTECOUNT] = ByteCount;
			MsgBody[FIELD_OFFSET_DEVICEADDRESS] = DeviceAddress;
			MsgBody[FIELD_OFFSET_DATA0] = Data0;
			MsgBody[FIELD_OFFSET_DATA1] = Data1;
			MsgBody.SetRange(FIELD_OFFSET_WRITEDATA, Data);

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
