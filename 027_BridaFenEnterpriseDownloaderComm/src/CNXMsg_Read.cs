/*
 * Builds an outgoing physical read request on the shared read/write layout. CreateMsg unpacks bit
 * addressing, byte count, device address, address and memory type name from req[0] to req[4].
 * CNXReadWriteDataBytes packs action, mode, address and memory type into two bytes, and the four
 * body fields go to offsets 3 to 6.
 */
using System;

using BridaFen.Enterprise.Downloader.Procedures;


namespace BridaFen.Enterprise.Downloader.Communications.NX_Protocol
{
	/// <summary>
	/// Summary description for CNXMsg_Read.
	/// </summary>
	public class CNXMsg_Read: CNXMsg_ReadWriteBase
	{

		public CNXMsg_Read()
		{
		}

		#region PROPERTIES

		protected override PridanixFunction PridanixFunctionCode {get {return PridanixFunction.PhysicalReadWrite;}}

		protected override byte DefaultBlockLength {get {return 5;}}

		protected override bool HasPridanixFunction {get {return true;}}

		public override bool CanBeReceived {get {return false;}}

		public override bool CanBeTransmitted {get {return true;}}

		public override String Name {get {return "Read";}}

		#endregion // PROPERTIES

		#region METHODS


		public override bool CreateMsg(IProcedureRequest req, CommonTools.Collections.IByteArray msg)
		{
			ByteCount = (byte) req[1];
			DeviceAddress = (byte) req[2];
			MemoryAddress.Action = CNXReadWriteDataBytes.ACTION.Read;
			// Must be set before Address, because the Address setter takes its range and bit
			// layout from BitAddressing; req[0] must be a boxed byte of 12 or 14.
			MemoryAddress.BitAddressing = (byte)req[0];
			MemoryAddress.Address = (int)req[3];
			MemoryAddress.MemoryType = (CNXReadWriteDataBytes.MEMORY_TYPE) Enum.Parse(typeof(CNXReadWriteDataBytes.MEMORY_TYPE), (String)req[4]);

			MsgBody[FIELD_OFFSET_BYTECOUNT] = ByteCount;
			MsgBody[FIELD_OFFSET_DEVICEADDRESS] = DeviceAddress;
			MsgBody[FIELD_OFFSET_DATA0] = Data0;
			MsgBody[FIELD_OFFSET_DATA1] = Data1;

			return base.CreateMsg(req, msg);
		}

		#endregion // METHODS
	}
}
