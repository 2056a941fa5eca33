using System.Runtime.InteropServices;
using CommonTools.Collections;
using BridaFen.Enterprise.Downloader.Procedures;

namespace BridaFen.Enterprise.Downloader.Communications.DL_Protocol
{

	[ClassInterface(ClassInterfaceType.None)]
	[ComVisible(true)]
	[Guid("A842BE4B-520E-43f1-85D4-C9956C0EAF3E")]
	public class CDL_Protocol : CProtocol_RecvFirst, IProtocol
	{

		const int SUCCESS = 0;
        const int RESENDMESSAGE = 1000;
		const int MSGCREATIONFAILED = 50;
		const int MSGINVALIDDATA = 51;

		public const int MAXMESSAGESIZE = 100;

		// These MUST match the message ID's in the Downloader specification document
		public enum MESSAGES_ID : byte
		{
			MESSAGE_NULL = 0,
			ACCT_REQUEST = 1,
			ACCT_RESPONSE = 2,
			DL_ACCESS = 3,
			DL_ACCESS_RESULT = 4,
			ACK = 7,
			NAK = 8,
			HUNH = 9,
			POKE_16 = 10,
			PEEK_16 = 11,
			PEEK_RESPONSE = 12,
			GOODBYE_TO_PANEL = 13,
			EXTENDED_PANEL_VERSION_REQUEST = 14,
			EXTENDED_PANEL_VERSION_RESPONSE = 15,
			GOODBYE_FROM_PANEL = 18,
			INVALIDLOAD = 19,
			PEEK_ENHANCED = 27,
			PEEK_RESPONSE_CONSTANT_BLOCK = 28,
			POKE_CONSTANT_BLOCK = 29,
			POKE_24 = 34,
			PEEK_24 = 35,
			ADJUST_PREAMBLE = 42,
			CSPHONE_REQUEST = 54,
			CSPHONE_RESPONSE = 55,
			RUN_FUNCTION = 61,
			NX_584_PROTOCOL = 64,
			NX_EXTENDED_PROTOCOL = 65,
			NX_584_PROTOCOL_RESPONSE = 66,
			NX_EXTENDED_PROTOCOL_RESPONSE = 67,
			LOAD_PATCH = 91,
			LOAD_FIRMWARE = 92,

			// Names the commands use for the replies above.
			POKE_RESPONSE = ACK,
			EXEC_COMPLETE = ACK,
			BAD_MSG_CRC = NAK,
			PEEK_RESPONSE_ENHANCED = PEEK_RESPONSE
		}

		public CDL_Protocol()
		{
			Init();
		}

		protected void Init()
		{

			MessageHandlers.Add(new CNullCommand());
			MessageHandlers.Add(new CAcctRequestCommand());
			MessageHandlers.Add(new CAcctResponseCommand());
			MessageHandlers.Add(new CDLAccessCommand());
			MessageHandlers.Add(new CDLAccessResultCommand());
			MessageHandlers.Add(new CAckCommand());
			MessageHandlers.Add(new CNakCommand());
			MessageHandlers.Add(new CHunhCommand());
			MessageHandlers.Add(new CPoke_16Command());
			MessageHandlers.Add(new CPeek_16Command());
			MessageHandlers.Add(new CPeek_24Command());
			MessageHandlers.Add(new CPeekResponseCommand());
			MessageHandlers.Add(new CGoodbyeToPanelCommand());
			MessageHandlers.Add(new CGoodbyeFromPanelCommand());
			MessageHandlers.Add(new CExtendedPanelVersionRequestCommand());
			MessageHandlers.Add(new CExtendedPanelVersionResponseCommand());
			MessageHandlers.Add(new CAdjustedPreambleCommand());
			MessageHandlers.Add(new CPokeConstantBlockCommand());
			MessageHandlers.Add(new CPeekResponseConstantBlockCommand());
			MessageHandlers.Add(new CPeekEnhancedCommand());
			MessageHandlers.Add(new CInvalidLoadCommand());
			MessageHandlers.Add(new CCSPhoneRequestCommand());
			MessageHandlers.Add(new CCSPhoneResponseCommand());
			MessageHandlers.Add(new CLoadPatchCommand());
			MessageHandlers.Add(new CLoadFirmwareCommand());
			MessageHandlers.Add(new CNX584ProtocolCommand());
			MessageHandlers.Add(new CNXExtendedProtocolCommand());
			MessageHandlers.Add(new CNX584ProtocolResponseCommand());
			MessageHandlers.Add(new CNXExtendedProtocolResponseCommand());
			MessageHandlers.Add(new CRunFunctionCommand());

		}

		/// <summary>
		/// Created on first use because Init fills it while the constructor runs.
		/// </summary>
		protected CDLMsgHandlers MessageHandlers
		{
			get
			{
				if ( m_MsgHandlers == null )
				{
					m_MsgHandlers = new CDLMsgHandlers();
				}
				return m_MsgHandlers;
			}
		}
		private CDLMsgHandlers m_MsgHandlers;

		#region protected method(s)

		/// <summary>
		/// Screens a buffer that must start at a packet: byte 0 is the length not counting itself
		/// (3 to MAXMESSAGESIZE) and byte 1 is the message ID (1 to 223). For example, a first byte
		/// of 5 means a 6-byte packet, and anything beyond that is cut off before the handlers see
		/// it.
		/// </summary>
		private PROTOCOL_MATCH CheckDLMessage( IByteArray pData )
		{
			PROTOCOL_MATCH status = PROTOCOL_MATCH.PROTOCOL_POSSIBLE;
			int nDataSize = 0;
			nDataSize = pData.Count;

			//See if we have enough data to do something with.
			if (nDataSize <= 3)
			{
				// Four bytes are the least this check accepts, so three or fewer always wait for
				// more data.
				status = PROTOCOL_MATCH.PROTOCOL_NOT_ENOUGH_DATA;
			}
			else if ((pData[0] < 3) || (pData[0] > MAXMESSAGESIZE))
			{
				// no need to compare the data because it is either too small or too large
				status = PROTOCOL_MATCH.PROTOCOL_NOT_CONSISTENT;
			}
			else if ((pData[1] == 0) || (pData[1] >= 224))
			{
				// NO message requires a 0 or above 223 for the message ID
				status = PROTOCOL_MATCH.PROTOCOL_NOT_CONSISTENT;
			}
			else //if we've made it this far we have received some data
			{
				int nPacketSize = nDataSize;

				//Take the data from pData and put it into a byte vector
				CommonTools.Collections.IByteArray vPacket = new CommonTools.Collections.CByteArray();
				// Work on a copy so pData stays untouched unless a handler accepts the packet.
				vPacket.AddRange(pData);

				//The first byte holds the packet length without itself, so add 1
				int nActualPacketSize = vPacket[0];
				nActualPacketSize +=1;


				//FB 33198 Chop the packet off if we receive too much data because
				//a message may have been corrupted earlier.  Is not an error, just reducing the packet
				//to the data up to the end of the packet.
				if (nDataSize > nActualPacketSize )
				{
					nPacketSize = nActualPacketSize;
					while(vPacket.Count > nPacketSize)
					{ 
						vPacket.RemoveAt(nPacketSize);
					}
					nPacketSize = vPacket.Count;
				}


				//Now lets make sure we at least have the minimum size of the packet
				//otherwise we need to wait for more data.
				if (nPacketSize < nActualPacketSize)
				{
					status = PROTOCOL_MATCH.PROTOCOL_NOT_ENOUGH_DATA;
				}
				else
				{
					//Call our message handlers to help determine what kind of message this is.
					//FB 33198 Pass the vPacket instead of pData into each handler.  This way pData
					// is only modified once.
					MSG_RESULT nReturn = MSG_RESULT.COMERR_NONE_FOUND;
					// Registration order decides which handler wins, since the first one returning
					// COMERR_NONE stops the loop; otherwise nReturn keeps the last receivable
					// handler's result.
					foreach (CDLMsg pDLMsg in MessageHandlers)
					{
						if (pDLMsg.CanBeReceived == true)
						{
							nReturn = pDLMsg.ParseMsg(vPacket);
							if (nReturn == MSG_RESULT.COMERR_NONE)
							{
								break;
							}
						}
					}

					switch (nReturn)
					{
						case MSG_RESULT.COMERR_NONE:
						{
							//Only once the message is found to be valid should we
							//replace the buffer with the packet.
							pData.Clear();
							pData.AddRange( vPacket);
							status = PROTOCOL_MATCH.PROTOCOL_POSSIBLE;
						}
						break;

						// A handler rejecting the packet is reported as incomplete rather than
						// inconsistent, so the caller keeps waiting for data.
						case MSG_RESULT.COMERR_MSG_INVALID:
						{
							status = PROTOCOL_MATCH.PROTOCOL_NOT_ENOUGH_DATA;
						}
						break;

						default:
						{
							//The message is unknown
							status = PROTOCOL_MATCH.PROTOCOL_NOT_CONSISTENT;
						}
					break;

					}
				}
			}
			return status;
		}

		/// <summary>
		/// Slides the start one byte at a time over the buffer. On success pData is replaced by
		/// just the found packet, dropping the bytes before and after it.
		/// </summary>
		private PROTOCOL_MATCH OnNewData( IByteArray pData )
		{

			//Check the data buffer from each start byte in turn until a valid message is found.
			//If no valid message is found but some start byte looked like the beginning of
			//an incomplete packet, report that more data is needed.
			
			PROTOCOL_MATCH status = PROTOCOL_MATCH.PROTOCOL_NOT_CONSISTENT;
			//Take the data from pData and put it into a byte vector
			CommonTools.Collections.IByteArray vPacket = new CommonTools.Collections.CByteArray();
			CommonTools.Collections.IByteArray vStartPacket = new CommonTools.Collections.CByteArray();
			vPacket.Clear();
			vPacket.AddRange(pData);
			int nDataSize = vPacket.Count;

			while (nDataSize > 0)
			{
				status = CheckDLMessage(vPacket);

				if (status == PROTOCOL_MATCH.PROTOCOL_POSSIBLE)
				{
					pData.Clear();
					pData.AddRange(vPacket);
					return status;
				}
				else if ((status == PROTOCOL_MATCH.PROTOCOL_NOT_ENOUGH_DATA) && (vStartPacket.Count < 1))
				{
					//Remember the first start that needs more data, we can't tell whether the
					//data is shifted off or simply not complete yet
					vStartPacket.Clear();
					// Only the fact that some start needed more data is used later; the saved
					// bytes themselves are not.
					vStartPacket.AddRange(vPacket);
				}

				// The last byte alone is checked but never removed, so the loop always ends with
				// at least one byte in vPacket.
				if (nDataSize == 1)
				{
					break;
				}

				vPacket.RemoveAt(0);
				nDataSize = vPacket.Count;
			}

			// Needing more data at any start outranks finding nothing consistent at the others.
			if (vStartPacket.Count > 0)
			{
				return PROTOCOL_MATCH.PROTOCOL_NOT_ENOUGH_DATA;
			}
			return status;
		}

        protected MSG_RESULT CheckValidResponseForRequest(CDLMsg cmdResponse, IProcedureRequest procRequest)
        {
            CDLMsg cmdRequest = null;
            // The request's handler is found by procedure name, and it alone decides which message
            // IDs may answer it.
            cmdRequest = (CDLMsg)MessageHandlers[procRequest.Name];

            if (cmdRequest != null)
            {
                if (cmdRequest.IsValidResponseMessageID((byte)cmdResponse.MessageID) == true)
                {
                    return MSG_RESULT.COMERR_NONE;
                }
                else
                {
                    return MSG_RESULT.COMERR_MSG_INVALID;
                }
            }
            else
            {
                return MSG_RESULT.COMERR_NONE_FOUND;
            }
        }


		#endregion

		#region IProtocol Members

		/// <summary>
		/// Must stay equal to the Guid attribute on this class.
		/// </summary>
		public static string sID
		{
            get { return "A842BE4B-520E-43f1-85D4-C9956C0EAF3E"; }
		}

		public static string sName
		{
			get
			{
				return "BRIVIREN Downloader Protocol";
			}
		}

		public string ID
		{
			get { return sID; }
		}

		public string Name
		{
			get { return sName; }
		}

		public PROTOCOL_MATCH IsFirstMsg( IByteArray pbyMsg )
		{
			return OnNewData(pbyMsg);
		}

		public PROTOCOL_MATCH IsMsg( IByteArray pbyMsg )
		{
			return OnNewData(pbyMsg);
		}

		public bool CreateFirstMessage( IByteArray msg )
		{
			return (CreateMessage(new CITIProc_AccountRequest() , msg) >= 0);
		}

		public PROTOCOL_MATCH CreateResponse( IByteArray pbyRespMsg, IProcedureRequest procedureRequest, out IProcedureResponse procedureResponse )
		{
			procedureResponse = null;
			PROTOCOL_MATCH status = OnNewData(pbyRespMsg);
			

			if (status == PROTOCOL_MATCH.PROTOCOL_POSSIBLE)
			{
				// which command is this?
				CDLMsg cmd = MessageHandlers.GetMsgByID((MESSAGES_ID)pbyRespMsg[1]);

                // A message the panel can only receive cannot be a reply.
                if (cmd.CanBeReceived == false)
                {
                    return PROTOCOL_MATCH.PROTOCOL_NOT_CONSISTENT;
                }

				MSG_RESULT nReturn = cmd.CreateResponse(pbyRespMsg, procedureRequest, out procedureResponse);
				if ( nReturn == MSG_RESULT.COMERR_NONE)
				{
					status = PROTOCOL_MATCH.PROTOCOL_POSSIBLE;
				}
				else if (nReturn == MSG_RESULT.COMERR_MSG_INVALID)
				{
					// Same mapping as in CheckDLMessage: an invalid message means wait for more
					// data.
					status = PROTOCOL_MATCH.PROTOCOL_NOT_ENOUGH_DATA;
				}
				else
				{
					status = PROTOCOL_MATCH.PROTOCOL_NOT_CONSISTENT;
				}
                // The response must be one this request is awaiting
                if (status == PROTOCOL_MATCH.PROTOCOL_POSSIBLE)
                {
                    // COMERR_NONE_FOUND here, meaning no handler matches the request name, also
                    // makes the reply inconsistent.
                    if (CheckValidResponseForRequest(cmd, procedureRequest) != MSG_RESULT.COMERR_NONE)
                    {
                        // cmd is not a valid response for this request, so bad data
                        status = PROTOCOL_MATCH.PROTOCOL_NOT_CONSISTENT;
                    }
                }


			}
			return status;
		}


		public int CreateMessage( IProcedureRequest procedureRequest, IByteArray msg )
		{
			// The buffer passed in may already hold at most MAXMESSAGESIZE bytes before the
			// message is built.
			if ( (msg.Count < 0) || (msg.Count > MAXMESSAGESIZE) )
				return MSGINVALIDDATA;

			CDLMsg cmd = null;

			cmd = (CDLMsg)MessageHandlers[procedureRequest.Name];

			if (cmd != null) 
			{
				if (!cmd.CreateMsg(procedureRequest, msg))
				{
					return MSGCREATIONFAILED;
				}
			}
			else
			{
				// An unknown request name throws rather than returning an error code.
				throw new System.ArgumentException(System.String.Format("{0} invalid procedureRequest.Name : {1}", this.GetType().Name, procedureRequest.Name));
			}
			
			return SUCCESS;
		}

		#endregion

        #region IProtocol Members

        public bool WaitForSyncOnRetry
        {
            get
            {
                return true;
            }
        }

        public IProcedureRequest SyncRequest
        {
            get
            {
                // A new null request is built on every read.
                return new CITIProc_Null();
            }
        }

        #endregion


    }
}
