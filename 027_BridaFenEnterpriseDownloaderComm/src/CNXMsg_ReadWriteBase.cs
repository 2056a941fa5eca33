/*
 * Holds the body layout and state shared by the read and write requests. The byte count sits at
 * offset 3, the device address at offset 4, and two packed control and address bytes at offsets 5
 * and 6. Subclasses fill ByteCount, DeviceAddress and MemoryAddress from the request, then copy
 * them into MsgBody at these offsets.
 */
using System;

using BridaFen.Enterprise.Downloader.Procedures;

using CommonTools.Collections;

namespace BridaFen.Enterprise.Downloader.Communications.NX_Protocol
{
	/// <summary>
	/// Summary description for CNXMsg_ReadWriteBase.
	/// </summary>
	public abstract class CNXMsg_ReadWriteBase: CNXMsg
	{
		#region FIELDS

		// Field Offsets
		protected const byte FIELD_OFFSET_BYTECOUNT = 3;
		protected const byte FIELD_OFFSET_DEVICEADDRESS = 4;
		protected const byte FIELD_OFFSET_DATA0 = 5;
		protected const byte FIELD_OFFSET_DATA1 = 6;

		// Backing Variables
		protected byte m_ByteCount;
		protected byte m_DeviceAddress;
		protected CNXReadWriteDataBytes m_MemoryAddress;

		#endregion // FIELDS

		/// <summary>
		/// Constructor.
        /// </summary>
        public CNXMsg_ReadWriteBase()
			: base()
		{
			ByteCount = 0;
			DeviceAddress = 0;
		}

		#region PROPERTIES

		// Mapped Access
		protected CNXReadWriteDataBytes MemoryAddress
		{
			// Created on first access and reused for the message's lifetime. Its constructor
			// defaults, 12-bit physical addressing and EEPROM, apply until a subclass overrides
			// them.
			get
			{
				if (m_MemoryAddress == null)
				{
					m_MemoryAddress = new CNXReadWriteDataBytes();
				}
				return this.m_MemoryAddress;
			}
		}


		protected byte ByteCount
		{
			get {return m_ByteCount;}
			set {m_ByteCount = value;}
		}

		protected byte DeviceAddress
		{
			get {return m_DeviceAddress;}
			set {m_DeviceAddress = value;}
		}

		/// <summary>
		/// Data0 and Data1 read straight through to MemoryAddress, so they reflect its latest
		/// encoding.
		/// </summary>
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

		protected override PridanixFunction PridanixFunctionCode {get {return PridanixFunction.PhysicalReadWrite;}}

		protected override byte DefaultBlockLength {get {return 0;}}

		protected override bool HasPridanixFunction {get {return true;}}
		public override String Name {get {return "abstract ReadWriteBase";}}

		#endregion // PROPERTIES


	}
}
