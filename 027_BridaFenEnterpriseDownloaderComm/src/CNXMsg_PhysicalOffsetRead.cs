/*
 * Builds an outgoing physical offset read request. CreateMsg unpacks five request values and
 * encodes the address and memory type into two bytes through a CNXOffsetReadDataBytes. It then
 * writes byte count, the two address bytes, sequence byte count and sequence offset at body
 * offsets 3 to 7 before the base class assembles msg. The message is transmit-only.
 */
using System;

using BridaFen.Enterprise.Downloader.Procedures;

using CommonTools.Collections;
using CommonTools.DataTypes;

namespace BridaFen.Enterprise.Downloader.Communications.NX_Protocol
{

	/// <summary>
	/// Summary description for CNXMsg_PhysicalOffsetRead.
	/// </summary>
	public class CNXMsg_PhysicalOffsetRead: CNXMsg
	{
		#region FIELDS

		// Field Offsets
		protected const byte FIELD_OFFSET_BYTECOUNT = 3;
		protected const byte FIELD_OFFSET_DATA0 = 4;
		protected const byte FIELD_OFFSET_DATA1 = 5;
		protected const byte FIELD_OFFSET_SEQUENCE_BYTECOUNT = 6;
		protected const byte FIELD_OFFSET_SEQUENCE_OFFSET = 7;

		// Backing Variables
		protected byte m_ByteCount;
		protected byte m_SequenceByteCount;
		protected byte m_SequenceOffset;
		/// <summary>
		/// Created on first use and kept for the life of the message, so Data0 and Data1 read
		/// whatever CreateMsg last encoded into it.
		/// </summary>
		protected CNXOffsetReadDataBytes m_MemoryAddress;

		#endregion // FIELDS

		/// <summary>
		/// Constructor.  There will always be a defined instance of data.
        /// </summary>
        public CNXMsg_PhysicalOffsetRead()
			: base()
		{
			ByteCount = 0;
			SequenceByteCount = 0;
			SequenceOffset = 0;
		}

		#region PROPERTIES

		// Mapped Access
		protected CNXOffsetReadDataBytes MemoryAddress
		{
			get
			{
				if (m_MemoryAddress == null)
				{
					m_MemoryAddress = new CNXOffsetReadDataBytes();
				}
				return this.m_MemoryAddress;
			}
		}

		protected byte ByteCount
		{
			get {return m_ByteCount;}
			set {m_ByteCount = value;}
		}

		protected byte Data0
		{
			get {return MemoryAddress.Data0;}
			set {MemoryAddress.Data0 = value;}
		}

		protected byte Data1
		{
			get {return MemoryAddress.Data1;}
			set {MemoryAddress.Data1 = value;}
		}

		protected byte SequenceByteCount
		{
			get {return m_SequenceByteCount;}
			set {m_SequenceByteCount = value;}
		}

		protected byte SequenceOffset
		{
			get {return m_SequenceOffset;}
			set {m_SequenceOffset = value;}
		}


		protected override PridanixFunction PridanixFunctionCode {get {return PridanixFunction.PhysicalOffsetRead;}}

		protected override byte DefaultBlockLength {get {return 6;}}

		protected override bool HasPridanixFunction {get {return true;}}

		public override bool CanBeReceived {get {return false;}}

		public override bool CanBeTransmitted {get {return true;}}

		public override String Name {get {return "PhysicalOffsetRead";}}

		#endregion // PROPERTIES

		#region METHODS


		public override bool CreateMsg(IProcedureRequest req, IByteArray msg)
		{
			// These unboxing casts require req[0], req[3] and req[4] to hold boxed bytes and
			// req[1] a boxed int; any other boxed type throws InvalidCastException.
			ByteCount = (byte)req[0];
			// Values above 16383 throw. The setter keeps the memory type bit of Data0, so
			// assigning Address before MemoryType loses nothing.
			MemoryAddress.Address = (int) req[1];
			// req[2] must name a MEMORY_TYPE member such as "EEPROM" or "RAM"; Enum.Parse throws
			// on unknown text.
			MemoryAddress.MemoryType = (CNXOffsetReadDataBytes.MEMORY_TYPE) Enum.Parse(typeof(CNXOffsetReadDataBytes.MEMORY_TYPE), (String)req[2]);
			SequenceByteCount = (byte)req[3];
			SequenceOffset = (byte)req[4];

			MsgBody[FIELD_OFFSET_BYTECOUNT] = ByteCount;
			MsgBody[FIELD_OFFSET_DATA0] = Data0;
			MsgBody[FIELD_OFFSET_DATA1] = Data1;
			MsgBody[FIELD_OFFSET_SEQUENCE_BYTECOUNT] = SequenceByteCount;
			MsgBody[FIELD_OFFSET_SEQUENCE_OFFSET] = SequenceOffset;

			return base.CreateMsg(req, msg);
        }

		#endregion // METHODS

    }
}
