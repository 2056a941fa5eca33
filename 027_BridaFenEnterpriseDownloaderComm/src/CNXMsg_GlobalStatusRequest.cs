using System;

namespace BridaFen.Enterprise.Downloader.Communications.NX_Protocol
{
	/// <summary>
	/// Summary description for  CNXMsg_GlobalStatusRequest.
	/// </summary>
	public class CNXMsg_GlobalStatusRequest : CNXMsg
	{
		/// <summary>
		/// protected Index of the FPartition field
		/// </summary>
		protected const byte FIELD_OFFSET_PARTITION = 3;	// Partition
		/// <summary>
		/// protected Index of the FBroadcastNumber field
		/// </summary>
		protected const byte FIELD_OFFSET_BROADCAST_NUMBER = 4;	// BroadcastNumber

		/// <summary>
		/// Index of SYSTEM_SCAN_1 in broadcast buffer
		/// </summary>
		public const Byte SYSTEM_SCAN_1		= 	0x00;
		/// <summary>
		/// Index of SYSTEM_SCAN_0 in broadcast buffer
		/// </summary>
		public const Byte SYSTEM_SCAN_0		= 	0x01;
		/// <summary>
		/// Index of FAULTED_SCAN in broadcast buffer
		/// </summary>
		public const Byte FAULTED_SCAN		=	0x02;
		/// <summary>
		/// Index of SHUNTED_SCAN in broadcast buffer
		/// </summary>
		public const Byte SHUNTED_SCAN		= 	0x03;
		/// <summary>
		/// Index of INHIBITED_SCAN in broadcast buffer
		/// </summary>
		public const Byte INHIBITED_SCAN	=	0x04;
		/// <summary>
		/// Index of TAMPER_SCAN in broadcast buffer
		/// </summary>
		public const Byte TAMPER_SCAN		=	0x05;
		/// <summary>
		/// Index of ALARM_MEM_BYPASSED in broadcast buffer
		/// </summary>
		public const Byte ALARM_MEM_BYPASSED =	0x06;
		/// <summary>
		/// Index of ALARM_MEM_ALARM in broadcast buffer
		/// </summary>
		public const Byte ALARM_MEM_ALARM	=	0x07;
		/// <summary>
		/// Index of TRANSMITTER_LO_BATTERY in broadcast buffer
		/// </summary>
		public const Byte TRANSMITTER_LO_BATTERY =	0x08;
		/// <summary>
		/// Index of TRANSMITTER_LOST in broadcast buffer
		/// </summary>
		public const Byte TRANSMITTER_LOST	=	0x09;
		/// <summary>
		/// Index of ZONE_TROUBLE in broadcast buffer
		/// </summary>
		public const Byte ZONE_TROUBLE		=	0x0A;
		/// <summary>
		/// Index of SYSTEM_SCAN_2 in broadcast buffer
		/// </summary>
		public const Byte SYSTEM_SCAN_2		=	0x0B;
		/// <summary>
		/// Index of EXTENDED_LOG_PTR in broadcast buffer
		/// </summary>
		public const Byte EXTENDED_LOG_PTR	=	0x0C;
		/// <summary>
		/// Index of SYSTEM_SCAN_3 in broadcast buffer
		/// </summary>
		public const Byte SYSTEM_SCAN_3		=	0x0D;
		/// <summary>
		/// Index of PARTITION_SCAN_13 in broadcast buffer
		/// </summary>
		public const Byte PARTITION_SCAN_13	=	0x0D;
		/// <summary>
		/// Index of PARTITION_SCAN in broadcast buffer
		/// </summary>
		public const Byte PARTITION_SCAN	=	0x0E;
		/// <summary>
		/// Index of PARTITION_SCAN_CS575S88 in broadcast buffer
		/// </summary>
		public const Byte PARTITION_SCAN_CS575S88	=	0x10;
		/// <summary>
		/// Holds the partition that the panel shoud monitor/broadcast
		/// </summary>
		protected Byte	m_Partition;
		/// <summary>
		/// Holds the broadcast number that the panel should monitor/broadcast
		/// </summary>
		protected Byte	m_BroadcastNumber;

		/// <summary>
		/// Default constructor
		/// </summary>
		public CNXMsg_GlobalStatusRequest() : base()
		{
			m_Partition = 0;
			m_BroadcastNumber = 0;
		}
		#region Properties

		/// <summary>
		/// Holds the message partition/byte that is set to the panel and to be monitored
		/// </summary>
		protected Byte	Partition
		{
			set{m_Partition = value;}
			get{return m_Partition;}
		}
		/// <summary>
		/// Holds the message prefix byte that is set to the panel and to be monitored
		/// </summary>
		protected Byte	BroadcastNumber
		{
			set{m_BroadcastNumber = value;}
			get{return m_BroadcastNumber;}
		}
		#endregion

		#region NXMsg Overrides

		/// <summary>
		/// protected Cadx Function code
		/// </summary>
		protected override CNXMsg.PridanixFunction PridanixFunctionCode
		{
			get {return CNXMsg.PridanixFunction.GlobalStatusRequest;}
		}

		/// <summary>
		/// Default body length
		/// </summary>
		protected override byte DefaultBlockLength
		{
			get {return 3;}
		}

		/// <summary>
		/// Does this msg have a pridanix function code
		/// </summary>
		protected override Boolean HasPridanixFunction
		{
			get {return true;}
		}

		/// <summary>
		/// Can the message be received
		/// </summary>
		public override Boolean CanBeReceived
		{
			get {return false;}
		}

		/// <summary>
		/// Can the message be transmitted
		/// </summary>
		public override bool CanBeTransmitted
		{
			get {return true;}
		}

		/// <summary>
		/// Returns the message name
		/// </summary>
		public override String Name
		{
			get{return "GlobalStatusRequest";}
		}

		/// <summary>
		/// Creates the message to send to the panel
		/// </summary>
		/// <param name="req"></param>
		/// <param name="msg"></param>
		/// <returns></returns>
		public override bool  CreateMsg(Procedures.IProcedureRequest req, CommonTools.Collections.IByteArray msg)
		{
			// The request must hold two entries convertible to byte: index 0 is the partition and
			// index 1 is the broadcast number.
			Partition = (Byte) req[0];
			BroadcastNumber = (Byte) req[1];
			// These writes must follow the constructor's BlockLength set; with a default block
			// length of 3, indices 3 and 4 are the last two body bytes.
			this.MsgBody[CNXMsg_GlobalStatusRequest.FIELD_OFFSET_PARTITION] = Partition;
			this.MsgBody[CNXMsg_GlobalStatusRequest.FIELD_OFFSET_BROADCAST_NUMBER] = BroadcastNumber;
			// Base CreateMsg copies MsgBody and adds the checksum, so the fields must be in place
			// before this call.
			return base.CreateMsg(req, msg);
		}
		#endregion
	}
}
