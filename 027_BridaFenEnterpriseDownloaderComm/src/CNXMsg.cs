#region 

using System;
using System.Text;
using System.Diagnostics;

namespace BridaFen.Enterprise.Downloader.Communications.NX_Protocol {
	using CommonTools.Collections;
	using CommonTools.Exceptions;
	using Procedures;
	#endregion
	// Central MSG class for the NX_Protocol
	//
	// This base class was designed to be a utility for its derived classes,
	// and not to stand alone as a IMsgHandler.  Thus, CanBeReceived and 
	// CanBeTransmitted throw unless overridden.
	public class CNXMsg : CMsgHandler, IMsgHandler {
		/// <summary>
		/// Enumeration of available PridanixFunction codes
		/// </summary>
		public enum PridanixFunction : byte {
			/// <summary>
			/// Pin ID function code.
			/// </summary>
				PinID               = 0x3F,
			/// <summary>
			/// Tells the panel to send the version of Pridanix that it supports using the ConfigurationString command.
			/// </summary>
				ConfigurationStringRequest  = 0x40,
			/// <summary>
			/// Tells the panel to send the account number to which it is programmed.
			/// </summary>
				AccountNumberRequest       = 0x41,
			/// <summary>
			/// Tells the panel that the downloader couldn't read and verify a packet from the panel.
			/// </summary>
				BadPacket          = 0x42,
			/// <summary>
			/// Tells the panel to send the entire contents of program memory.
			/// </summary>
				SessionDump   = 0x44,
			/// <summary>
			/// Tells the panel that the downloader received and verified a packet from the panel.
			/// </summary>
				PositiveAcknowledge          = 0x47,
			/// <summary>
			/// Tells the panel to virtually poll an LED/Keypad module.
			/// </summary>
				NetworxBusFunction         = 0x4B,
			/// <summary>
			/// Tells the panel that the downloader expected to receive more data than it was expecting to receive according to the previous block.
			/// </summary>
				NegativeAcknowledge          = 0x4E,
			/// <summary>
			/// Tells the panel to send a block of memory from the Offset it has currently set. 
			/// </summary>
				PhysicalOffsetRead          = 0x4F,
			/// <summary>
			/// Tells the panel to end the interactive communication session.
			/// </summary>
				Quit   = 0x51,
			/// <summary>
			/// Tells the panel to set the offset it will read or write data to.
			/// </summary>
				PhysicalReadWrite          = 0x52,
			/// <summary>
			/// Tells the panel to send the current global status.
			/// </summary>
				GlobalStatusRequest         = 0x53,
			/// <summary>
			/// Tells the panel to send the evo192 version number.
			/// </summary>
				Get590VersionRequest          = 0x56
   }

		/// <summary>
		/// Enumeration of available SIA Function codes
		/// </summary>
		public enum SIAFunction : byte {
			/// <summary>
			/// Used to request and transmit configuration information about the panel being communicated with.
			/// </summary>
			ConfigurationString = 0x40,
			/// <summary>
			/// The transmission media for Pridanix data transfer commands and responses.
			/// </summary>
			ExtendedBlock       = 0x58,
			/// <summary>
			/// Used to transfer data from the host to the panel when performing flash reprogramming..
			/// </summary>
			FlashVersionRequest = 0x92,
			/// <summary>
			/// Used to tell the host that the panel has ACK'ed a flash packet.
			/// </summary>
			FlashACK            = 0xfD,
			/// <summary>
			/// Used to tell the host that the panel has NAK'ed a flash packet. 
			/// </summary>
			FlashNAK            = 0xfE
		}	
		/// <summary>
		/// The stating byte value for all messages.
		/// </summary>
		public const byte SyncByte = 0x55;

		////////////////////////////////////
		// Body Message
		////////////////////////////////////
		/// <summary>
		/// protected Index of the FHeader field
		/// </summary>
		protected const byte FIELD_OFFSET_HEADER			= 0;
		/// <summary>
		/// protected Index of the FSIA Function Code field
		/// </summary>
		protected const byte FIELD_OFFSET_SIA_FUNC		= 1;
		/// <summary>
		/// protected Index of the Pridanix Function Code field
		/// </summary>
		protected const byte FIELD_OFFSET_PRIDANIX_FUNC		= 2;
		/// <summary>
		/// Hold the body message, everything except the Sync (* 8) and the CRC
		/// </summary>
		protected CommonTools.Collections.IByteArray m_MsgBody;
		/// <summary>
		/// The block length stored as a property
		/// </summary>
		protected byte	m_nBlockLength;

		/// <summary>
		/// The value set to bits 6 and 7  denotes the start of a message.
		/// </summary>
		private const byte HEADER_MIN_VAL                 = 0xC0;
		/// <summary>
		/// We will never transmit a message of 251 byte (Block length is 0 based)
		/// </summary>
		private const byte MAX_BLOCKLEN = 251;
		/// <summary>
		/// Field lengths defined in the standard
		/// </summary>
		protected enum FIELD_LEN : byte
		{
			/// <summary>
			/// Length is 8bytes
			/// </summary>
			SYNC			= 8,
			/// <summary>
			/// Length is 1byte
			/// </summary>
			HEADER			= 1,
			/// <summary>
			/// Length is 1byte
			/// </summary>
			SIA_FUNC		= 1,
			/// <summary>
			/// Length is 1byte
			/// </summary>
			PRIDANIX_FUNC		= 1,
			/// <summary>
			/// Length is 2bytes
			/// </summary>
			CHECKSUM		= 2
		}

		#region Construction/Destruction

		/// <summary>
		/// Default  Constructor
		/// </summary>
		public CNXMsg() : base()
		{
			// Setting BlockLength rebuilds MsgBody, so the virtual overrides (DefaultBlockLength,
			// SIAFunctionCode, HasPridanixFunction, PridanixFunctionCode) are called from the base
			// constructor before any derived constructor body runs. They must not depend on
			// derived fields.
			BlockLength = this.DefaultBlockLength;
		}

		/// <summary>
		/// Default destructor
		/// </summary>
		~CNXMsg()
		{
			// Runs on the finalizer thread. It only empties and drops the body array that this
			// object created.
			if(m_MsgBody != null)
			{
				m_MsgBody.Clear();
				m_MsgBody = null;
			}
		}
		#endregion

		#region Properties
			
		/// <summary>
		/// Instance of the ASCII System.Text encoding object
		/// for taking care of ASCII Stuff
		/// </summary>
		protected ASCIIEncoding ASCII
		{
			get
			{
				if(m_ASCII == null)
				{
					m_ASCII = new ASCIIEncoding();
				}
				return m_ASCII;
			}
		}

		/// <summary>
		/// This function sets the block length of the msg to accommodate the msg passed in.
		/// This is useful for variable length msg (ConfigurationString).
		/// </summary>
		/// <param name="msg">The Msg to setup size with </param>
		protected void SetVariableBlockLength(IByteArray msg)
		{
			byte blocklen = this.DefaultBlockLength;
			// Block length is the received count minus the 4 overhead bytes. For example, 22 bytes
			// gives a block length of 18. Messages no longer than the overhead keep the default.
			if(msg.Count > (int) OverheadLength)
			{
				blocklen = (byte) (msg.Count - (int) OverheadLength);
			}
			// This tests the whole count, not the derived block length, so counts from 252 to 255
			// are capped at 251 even though their difference alone would be smaller.
			if(msg.Count > MAX_BLOCKLEN)
			{
				blocklen = MAX_BLOCKLEN;
			}
			BlockLength = blocklen;
		} // SetVariableBlockLength()

		/// <summary>
		/// How long the block is ( Assumes Pridanix Function Code 0-251bytes )
		/// </summary>
		protected byte BlockLength
		{
			set
			{
				// set and clamp the block length
				if(value > CNXMsg.MAX_BLOCKLEN)
				{
					value = CNXMsg.MAX_BLOCKLEN;
				}
				m_nBlockLength = value;

				// resize and zero the msg array
				this.MsgBody.Clear();
				this.MsgBody.Capacity = (int) this.BodyLength;
				this.MsgBody.AddRange((int) this.BodyLength, 0);

				// setup the first 3 msg elements
				this.MsgBody[CNXMsg.FIELD_OFFSET_HEADER] = this.HeaderValue;
				// The header value is recomputed from the new length. For example, a block length
				// of 3 gives 0xC3.
				this.MsgBody[CNXMsg.FIELD_OFFSET_SIA_FUNC] = (byte) this.SIAFunctionCode;
				if(this.HasPridanixFunction == true)
				{
					this.MsgBody[CNXMsg.FIELD_OFFSET_PRIDANIX_FUNC] = (byte) this.PridanixFunctionCode;
				}
			}
			get
			{
				return this.m_nBlockLength;
			}
		}

		/// <summary>
		/// How big is the body of the Msg (Header, SIA Function and block)
		/// </summary>
		protected byte BodyLength
		{
			get
			{
				// Body length is the header byte, the SIA byte and the block. For example, a block
				// length of 3 gives 5 bytes, with the Pridanix code counted inside the block.
				return (byte) (0x02/*Fun bytes*/ + this.BlockLength);
			}
		}

		/// <summary>
		/// What is the checksum index: directly after the body
		/// </summary>
		protected byte CheckSumIndex
		{
			get
			{
				// The two checksum bytes follow the body directly. With a body length of 5 they
				// sit at indices 5 and 6, counted after any sync bytes have been stripped.
				return this.BodyLength;
			}
		}

		/// <summary>
		/// Default blocklength, used in constructors, defined by message
		/// </summary>
		protected virtual byte DefaultBlockLength
		{
			get {return 1;}
		}

		/// <summary>
		/// How big is the whole msg
		/// </summary>
		protected byte FullLength
		{
			get
			{
				// The frame without sync is block length plus 4. For example, a block length of 3
				// gives 7 bytes, and CreateMsg then prefixes 8 sync bytes.
				return (byte) (this.BlockLength + (int) this.OverheadLength);
			}
		}

		/// <summary>
		/// Variable cached pointer for all our ASCII encoding needs
		/// </summary>
		private System.Text.ASCIIEncoding m_ASCII = null;

		/// <summary>
		/// How big is the overhead of each msg (TotalLength - BlockLength)
		/// </summary>
		protected virtual byte OverheadLength
		{
			get {return (byte) ((byte) CNXMsg.FIELD_LEN.HEADER
						+ (byte) CNXMsg.FIELD_LEN.SIA_FUNC + (byte) CNXMsg.FIELD_LEN.CHECKSUM);}
		}

		/// <summary>
		/// Does this particular SIA Func have the pridanix function field?
		/// </summary>
		protected virtual Boolean HasPridanixFunction
		{
			get {throw new CMustOverrideException(String.Format("{0}.HasPridanixFunction",
				this.GetType().ToString()));}
		}

		/// <summary>
		/// Returns the header value (BlockLength | HeaderMinVal)
		/// </summary>
		protected byte HeaderValue
		{
			get {return (CNXMsg.MakeHeaderValue(this.BlockLength));}
		}

		/// <summary>
		/// This contains the actual body of the msg (brains) for ease of access
		/// </summary>
		protected IByteArray MsgBody
		{
			get
			{
				if(m_MsgBody == null)
				{
					m_MsgBody = new CByteArray();
				}

				return m_MsgBody;
			}
		}

		/// <summary>
		/// Gets the name of the IMsgHandler.
		/// Used for error reporting and logging purposes.
		/// </summary>
		public override String Name
		{
			get { 
				if(this.HasPridanixFunction == true)
				{
					return this.PridanixFunctionCode.ToString();
				}
				return this.SIAFunctionCode.ToString();
			}
		}

		/// <summary>
		/// 	Gets a value indicating whether or not the message should be transmitted by the IMsgHandler. 
		/// </summary>
		public override Boolean CanBeTransmitted
		{
			get { throw new CMustOverrideException(this.GetType().ToString() + ".CanBeTransmitted");}
		}

		/// <summary>
		/// 	Gets a value indicating whether or not the message should be received by the IMsgHandler. 
		/// </summary>
		public override Boolean CanBeReceived
		{
			get { throw new CMustOverrideException(this.GetType().ToString() + ".CanBeReceived");}
		}

		/// <summary>
		/// Gets the contration function code
		/// </summary>
		protected virtual CNXMsg.SIAFunction SIAFunctionCode
		{
			get {return CNXMsg.SIAFunction.ExtendedBlock;}
		}

		/// <summary>
		/// Gets the (optional) Pridanix "function" code associated with the command.
		/// </summary>
		protected virtual CNXMsg.PridanixFunction PridanixFunctionCode
		{
			get {throw new CMustOverrideException(String.Format("{0}.PridanixFunctionCode",
				this.GetType().ToString()));}
		}
		#endregion

		#region Protected Methods

		/// <summary>
		/// Calculate Checksum
		/// </summary>
		/// <returns>2 element byte array</returns>
		protected byte[] CalcMsg8BitFletcher()
		{
			// BitConverter follows machine byte order. On little-endian hosts the first sum comes
			// first, matching the order Calc8BitFletcher packs it in.
			return BitConverter.GetBytes(this.CalcMsg8BitFletcher(this.MsgBody));
		}

		/// <summary>
		/// Calculate Checksum
		/// </summary>
		/// <param name="msg">The Message to Calc CRC on</param>
		/// <returns></returns>
		protected UInt16 CalcMsg8BitFletcher(IByteArray msg)
		{
			// Only BodyLength bytes from index 0 are summed, so msg must already start at the
			// header and hold at least BodyLength bytes.
			return Calc8BitFletcher(msg, 0, this.BodyLength);
		} // CalcMsg8BitFletcher

		/// <summary>
		/// Calculates the 8bit fletcher checksum and returns it as a a
		/// byte array.
		/// </summary>
		/// <param name="buffer">A collection of bytes to calculate the checksum over.</param>
		/// <returns>The calculated 8bit fletcher checksum</returns>
		public static byte[] Calc8BitFletcherBytes(IByteArray buffer) 
		{
			return BitConverter.GetBytes(Calc8BitFletcher(buffer));		
		}

		/// <summary>
		/// Calculates the 8bit fletcher checksum.
		/// </summary>
		/// <param name="buffer">A collection of bytes to calculate the checksum over.</param>
		/// <returns>The calculated 8bit fletcher checksum</returns>
		public static UInt16 Calc8BitFletcher(IByteArray buffer) 
		{
			return CNXMsg.Calc8BitFletcher(buffer, 0, buffer.Count);		
		}

		/// <summary>
		/// Calculates the 8bit fletcher used by NX.
		/// </summary>
		/// <param name="buffer">A collection of bytes to calculate the checksum over.</param>
		/// <param name="index">The offset within buffer where the calculation should begin.</param>
		/// <param name="count">The number of bytes to calculate over.</param>
		/// <returns>The calculated checksum</returns>
		public static UInt16 Calc8BitFletcher(IByteArray buffer, int index, int count) 
		{
			byte[] checksum = new Byte[2] {0,0};

			// Both running sums are reduced modulo 255, so each stays in 0..254. An empty range
			// yields 0.
			for (int i = index; i < index + count; i++)
			{ 
				checksum[0] = (byte) ((checksum[0] + buffer[i]) % 255);
				// The second sum adds the already updated first sum, so byte order affects the
				// result. For example, bytes 1 and 2 give sums 3 and 4, while bytes 2 and 1 give 3
				// and 5.
				checksum[1] = (byte) ((checksum[0] + checksum[1]) % 255);
			}
			// Packs the two sums with the same host byte order that ValidateChecksum uses to read
			// the received pair, so the comparison stays consistent.
			return BitConverter.ToUInt16(checksum, 0);
		}

		/// <summary>
		///  Validate the CHECKSUM of the msg passed in
		/// </summary>
		/// <param name="msg"></param>
		/// <returns>MSG_RESULT.XX</returns>
		protected MSG_RESULT ValidateChecksum( IByteArray msg)
		{
			MSG_RESULT ret = MSG_RESULT.R_OK;
			byte[] checksum = new byte[2];
			byte checkindex = this.CheckSumIndex;

			// Uses this instance's expected length, not the received header's length. Call it
			// after ValidateByteCount, or after SetVariableBlockLength for variable messages.
			if(msg.Count >= this.FullLength)
			{
				UInt16 calccheck = this.CalcMsg8BitFletcher(msg);
				checksum[0] = msg[checkindex];
				checksum[1] = msg[checkindex + 1];
				if(BitConverter.ToUInt16(checksum, 0) != calccheck)
				{
					ret = MSG_RESULT.R_ERR;
				}
			}
			else
			{
				ret = MSG_RESULT.R_ERR_EMSG;
			}
			return ret;
		}  // ValidateChecksum


		/// <summary>
		/// Checks to see if the passed in byte is the sync byte.
		/// </summary>
		/// <param name="b">A byte.</param>
		/// <returns>True if the passed byte is the sync byte, otherwise false.</returns>
		protected static Boolean IsSyncByte(byte b) 
		{
			return (b == CNXMsg.SyncByte);
		}

		/// <summary>
		/// checks to see if the byte passed in is a header reference 1100,1010,1011 is the standard header
		/// byte to have 3 zeros in there...  so if we or the MSG_HEADER_MIN_VAL with the bytes if the
		/// results in a 0 value then we have a match
		/// </summary>
		/// <param name="b"></param>
		/// <returns>true if match in HeaderMinVal</returns>
		protected static Boolean IsHeaderByte(byte b)
		{
			// Both top bits must be set and the length bits must be 32 or less. PreParseMsg relies
			// on this to reject 0xFF and other out-of-range values as headers.
			return ( ((b & CNXMsg.HEADER_MIN_VAL) == CNXMsg.HEADER_MIN_VAL ) 
					&& ( CNXMsg.GetMsgBlockLength(b) <= 32 ));
		}

		/// <summary>
		/// Masks the header value with a blocklen "adds" them together.
		/// </summary>
		/// <param name="blockLen"></param>
		/// <returns>The bit or of the length and the constant</returns>
		public static byte MakeHeaderValue(byte blockLen) 
		{
			// An OR, so it is only reversible for lengths below 64. For example, a length of 14
			// gives 0xCE.
			return ((byte) (blockLen | CNXMsg.HEADER_MIN_VAL));
		}

		/// <summary>
		/// Get the block length for a Header byte.
		/// </summary>
		/// <param name="headerValue"></param>
		/// <returns></returns>
		protected static byte GetMsgBlockLength(byte headerValue) 
		{
			if ( (headerValue & CNXMsg.HEADER_MIN_VAL) != CNXMsg.HEADER_MIN_VAL)
			{
				return 0;
			}
			// Clears the two top bits. For example, header 0xC3 gives a block length of 3.
			return ((byte) (headerValue & ~CNXMsg.HEADER_MIN_VAL));
		}

		/// <summary>
		/// Validate the SIA FUnction In the message
		/// </summary>
		/// <param name="msg"></param>
		/// <returns>MSG_RESULT.XX</returns>
		protected MSG_RESULT ValidateSIAFunction( IByteArray msg)
		{
			MSG_RESULT ret = MSG_RESULT.R_OK;

			if(msg.Count >= 2)
			{
				if(msg[CNXMsg.FIELD_OFFSET_SIA_FUNC] != 
					(byte) this.SIAFunctionCode)
				{
					ret = MSG_RESULT.R_ERR;
				}
			}
			else
			{
				ret = MSG_RESULT.R_ERR_EMSG;
			}

			return ret;
		}

		/// <summary>
		///  Validate the Pridanix Function code in the message
		/// </summary>
		/// <param name="msg"></param>
		/// <returns>MSG_RESULT.XX</returns>
		protected MSG_RESULT ValidatePridanixFunction(IByteArray msg)
		{
			MSG_RESULT ret = MSG_RESULT.R_OK;
			// does this SIA Function Code have Pridanix Function code
			if(this.HasPridanixFunction == true)
			{
				// if yes validate it
				// did we get enough data
				if( msg.Count >= 3)
				{
					if(msg[CNXMsg.FIELD_OFFSET_PRIDANIX_FUNC] != 
						(byte) this.PridanixFunctionCode)
					{
						ret = MSG_RESULT.R_ERR;
					}
				}
				else
				{
					ret = MSG_RESULT.R_ERR_EMSG;
				}
			}
			return ret;
		}

		/// <summary>
		/// Validate the header byte	
		/// </summary>
		/// <param name="msg"></param>
		/// <returns>MSG_RESULT.XX</returns>
		protected MSG_RESULT ValidateHeader( IByteArray msg)
		{
			MSG_RESULT ret = MSG_RESULT.R_OK;

			if(msg.Count >= 1)
			{
				if((msg[CNXMsg.FIELD_OFFSET_HEADER] & CNXMsg.HEADER_MIN_VAL) !=
					CNXMsg.HEADER_MIN_VAL)
				{
					System.Diagnostics.Trace.WriteLine("!!!!!!!!!!!!!!! INVALID HEADER VALUE !!!!!!!!!!!!!!!!!!!!!!");
					ret = MSG_RESULT.R_ERR;
				}
			}
			else
			{
				ret = MSG_RESULT.R_ERR_EMSG;
			}
			return ret;
		}

		/// <summary>
		/// Validate the header bytes value, SIA Function and
		/// validate byte count is the same as what was sent.
		/// </summary>
		/// <param name="msg"></param>
		/// <returns></returns>
		protected MSG_RESULT ValidateByteCount(IByteArray msg)
		{
			MSG_RESULT ret = ValidateHeader(msg);
			if(ret == MSG_RESULT.R_OK)
			{
				// The length comes from the received header, so a short buffer is reported as
				// R_ERR_EMSG before the header is compared with the expected one.
				if(msg.Count < CNXMsg.GetMsgBlockLength(msg[CNXMsg.FIELD_OFFSET_HEADER])
						+ (int) this.OverheadLength)
				{
					ret = MSG_RESULT.R_ERR_EMSG;
				}
				else 
				{
					// An exact match on the header means the received block length must equal this
					// instance's BlockLength.
					if(msg[CNXMsg.FIELD_OFFSET_HEADER] == this.HeaderValue)
					{
						ret = MSG_RESULT.R_OK;
					}
					else
					{
						ret = MSG_RESULT.R_ERR;
					}
				}
			}
			return ret;
		}

		/// <summary>
		/// Test that message is proper length.
		/// </summary>
		/// <param name="msg"></param>
		/// <returns></returns>
		protected int TestByteCount(IByteArray msg)
		{
			// Assumes msg has at least one byte; an empty array fails on the index.
			int correctLength = CNXMsg.GetMsgBlockLength(msg[CNXMsg.FIELD_OFFSET_HEADER])
									+ (int) this.OverheadLength;

			if (msg.Count < correctLength)
			{
				return -1;
			}
			else if (msg.Count > correctLength)
			{
				return 1;
			}
			return 0;
		}

		/// <summary>
		/// Remove garbage bytes
		/// </summary>
		/// <param name="msg"></param>
		/// <returns></returns>
		protected void RemoveGarbageBytes(ref IByteArray msg)
		{
			if (this.ValidateHeader(msg) == MSG_RESULT.R_OK)
			{
				int correctLength = CNXMsg.GetMsgBlockLength(msg[CNXMsg.FIELD_OFFSET_HEADER])
										+ (int) this.OverheadLength;

				if (msg.Count > correctLength)
				{
					// Trailing bytes beyond the length stated by the header are dropped, so later
					// checks that compare the count with FullLength see the exact frame.
					msg.RemoveRange(correctLength, msg.Count - correctLength);
				}
			}
		}

	    /// <summary>
		/// Validate the header bytes value, SIA Function and
		/// byte count of the message
		/// </summary>
		/// <param name="msg"></param>
		/// <returns></returns>
		protected MSG_RESULT ValidateDefault( IByteArray msg)
		{
			// PreParseMsg may swap in a stripped copy; the caller's array is left untouched except
			// for trailing-garbage removal when no leading bytes are stripped.
			IByteArray tmpMsg = msg;
			MSG_RESULT ret = this.PreParseMsg(ref tmpMsg);

			if (ret == MSG_RESULT.R_OK)
			{
				ret = this.ValidateHeader(tmpMsg);
				if(ret == MSG_RESULT.R_OK)
				{
					ret = this.ValidateSIAFunction(tmpMsg);
				}
				if(ret == MSG_RESULT.R_OK)
				{
					ret = this.ValidatePridanixFunction(tmpMsg);
				}
				if(ret == MSG_RESULT.R_OK)
				{
					ret = this.ValidateByteCount(tmpMsg);
				}
				if(ret == MSG_RESULT.R_OK)
				{
					ret = this.ValidateChecksum(tmpMsg);
				}
			}
			return ret;
		}  // ValidateDefault()
		#endregion

		#region IMsgHandler Members

		/// <summary>
		/// Default CreateResponse implementation.   This implementation always
		/// returns R_ERR.  Message types should override this method instead of
		/// CreateResponse.
		/// </summary>
		public override MSG_RESULT CreateResponse(IByteArray msg, IProcedureRequest request, out IProcedureResponse response)
		{
			response = null;
			return MSG_RESULT.R_ERR;
		}

		/// <summary>
		/// Creates a message from the given request.
		/// </summary>
		/// <param name="request">The request.</param>
		/// <param name="msg">The message created from the given request.</param>
		/// <returns><see langword="true"/> if a message was created, 
		/// otherwise <see langword="false">.</see></returns>
		public override Boolean CreateMsg(IProcedureRequest request, IByteArray msg)
		{
			if (msg == null)
			{
				throw new ArgumentNullException("msg");
			}
			if (request == null)
			{
				throw new ArgumentNullException("request");
			}

			msg.Clear();
			// The 8 extra capacity bytes leave room for the sync prefix that is inserted last.
			msg.Capacity = this.FullLength + 8;
			msg.AddRange(this.FullLength, 0);
			msg.SetRange(0, this.MsgBody);
			// The checksum covers MsgBody only, so it is computed before the sync bytes shift the
			// indices.
			msg.SetRange(this.CheckSumIndex, CalcMsg8BitFletcher());
			// The sync prefix is inserted last so that it stays out of the checksum and out of the
			// body offsets.
			msg.InsertRange(0, 8, CNXMsg.SyncByte);

			return true;
		}

		/// <summary>
		/// Default ParseMsg implementation. This implementation calls ValidateDefault.
		/// </summary>
        public override MSG_RESULT ParseMsg(IByteArray msg)
        {
			return ValidateDefault(msg);
		}

		/// <summary>
		/// Common start to our parsing. Updates msg to point skip any leading garbage bytes.
		/// </summary>
		protected MSG_RESULT PreParseMsg(ref IByteArray msg)
		{
			if (msg == null)
			{
				throw new ArgumentNullException("msg");
			}
			if (msg.Count == 0)
			{
				throw new ArgumentException("Message must have at least one byte.", "msg");
			}

			MSG_RESULT ret = MSG_RESULT.R_OK;

			int headerIndex = 0;
			bool syncFound = false;

			// Skips everything before the first sync byte. If none is found, syncFound stays false
			// and the result is R_ERR.
			for (headerIndex = 0; headerIndex < msg.Count && !IsSyncByte(msg[headerIndex]); headerIndex++);

			for ( ; headerIndex < msg.Count; headerIndex++)
			{
				// A header is the first non-sync byte that passes IsHeaderByte and is not directly
				// followed by another sync byte. This keeps garbage between sync runs from being
				// taken as a header.
				if ((IsSyncByte(msg[headerIndex]) == false) && IsHeaderByte(msg[headerIndex]) &&
					((headerIndex + 1 >= msg.Count) || (IsSyncByte(msg[headerIndex + 1]) == false)))
				{
					break;
				}
				// Set on every byte stepped over, including non-sync bytes that fail the header
				// test, so a single leading sync is enough.
				syncFound = true;
			}

			if (syncFound)
			{
				if (headerIndex < msg.Count)
				{
					// There is trash before the header, strip it off.
					msg = new CByteArray(msg);
					msg.RemoveRange(0, headerIndex);
				}
				else
				{
					// We hit the condition where we don't have enough bytes to validate the msg header.

					ret = MSG_RESULT.R_ERR_EMSG;
				}

				if (ret == MSG_RESULT.R_OK)
				{
					RemoveGarbageBytes(ref msg);
				}
			}
			else
			{
				// Couldn't find the sync bytes of a message.

				ret = MSG_RESULT.R_ERR;
			}

			return ret;
		}
	#endregion

	} // CNXMsg
} // BridaFen.Enterprise.Downloader.Communications.NX_Protocol
