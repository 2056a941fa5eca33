/*
 * Implements the NX downloader modem protocol on a receive-first base class. It registers a fixed
 * set of message handlers, then uses them to recognize incoming byte buffers, to build outgoing
 * messages from procedure requests, and to turn received messages into procedure responses.
 * Matching walks the handlers in registration order and stops at the first one that does not
 * report no-match. The exception is the AccountNumberResponse handler: its result is held back and
 * used only when no other handler matches. Every method shares one handler collection, which is
 * created lazily and filled by the constructor.
 */
using System;
using System.Linq;
using BridaFen.Enterprise.Downloader.Procedures;

using System.Runtime.InteropServices;
using CommonTools.Collections;
using BridaFen.Enterprise.Downloader.Procedures.NX_Procedures;

namespace BridaFen.Enterprise.Downloader.Communications.NX_Protocol
{
    [ClassInterface(ClassInterfaceType.None)]
    [ComVisible(true)]
    [GuidAttribute("03E6992A-2888-4115-A4F9-17B7A11CFC0E")]
    public class CNX_Protocol : CProtocol_RecvFirst, IProtocol
    {
        /// <summary>
        /// Backing field for MessageHandlers; it stays null until that property is first read.
        /// </summary>
        private CMsgHandlers m_MsgHandlers = null;
        public CNX_Protocol() : base()
        {
            // Handlers are registered here, so every later call can rely on a populated
            // collection.
            Init();
        }

        #region Implementation Specific
        /// <summary>
        /// Registration order matters because the matching loops return at the first matching
        /// handler. When two handlers could parse the same bytes, the one added earlier wins,
        /// except AccountNumberResponse, which is deferred. The name lookups in CreateMessage and
        /// IsFirstMsg can only find handlers added here.
        /// </summary>
        protected void Init()
        {
            MessageHandlers.Add(new CNXMsg_AccountNumberRequest());
            MessageHandlers.Add(new CNXMsg_AccountNumberResponse());
            MessageHandlers.Add(new CNXMsg_BadPacket());
            MessageHandlers.Add(new CNXMsg_ConfigurationString());
            MessageHandlers.Add(new CNXMsg_ConfigurationStringRequest());
            MessageHandlers.Add(new CNXMsg_GlobalStatusRequest());
            MessageHandlers.Add(new CNXMsg_GlobalStatusResponse());
            MessageHandlers.Add(new CNXMsg_NegativeAcknowledge());
            MessageHandlers.Add(new CNXMsg_NetworxBusFunction());
            MessageHandlers.Add(new CNXMsg_PhysicalOffsetRead());
            MessageHandlers.Add(new CNXMsg_PhysicalOffsetReadResponse());
            MessageHandlers.Add(new CNXMsg_PinID());
            MessageHandlers.Add(new CNXMsg_PositiveAcknowledge());
            MessageHandlers.Add(new CNXMsg_Quit());
            MessageHandlers.Add(new CNXMsg_SessionDump());
            MessageHandlers.Add(new CNXMsg_Read());
            MessageHandlers.Add(new CNXMsg_ReadResponse());
            MessageHandlers.Add(new CNXMsg_Write());
        }

        /// <summary>
        /// Creates the collection on first read, which lets Init add to it while the constructor
        /// runs.
        /// </summary>
        protected CMsgHandlers MessageHandlers
        {
            get 
            {
                if( m_MsgHandlers == null )
                {
                    m_MsgHandlers = new CMsgHandlers();
                }
                return m_MsgHandlers;
            }
        }
        #endregion Implementation Specific
        #region Interface IProtocol
        #region attributes
        /// <summary>
        /// Returns the same GUID as the class's COM Guid attribute, and the instance ID property
        /// returns this value too.
        /// </summary>
        public static string sID { get { return "03E6992A-2888-4115-A4F9-17B7A11CFC0E"; } }
        public static string sName { get { return "NX Downloader Modem Protocol"; } }
        #endregion attributes
        #region Property Accessors
        public string ID { get { return sID; } }
        public string Name { get { return sName; } }
        #endregion Property Accessors

        /// <summary>
        /// Asks each receivable handler to build a response for msg. A handler result of MR_MATCH
        /// becomes PM_MATCH, and any other result that is not a no-match becomes
        /// PM_NEED_MORE_BYTES.
        /// </summary>
        public PROTOCOL_MATCH CreateResponse(IByteArray msg, IProcedureRequest procedureRequest, out IProcedureResponse procedureResponse)
        {
            procedureResponse = null;
            MSG_RESULT msgResult;

            IMsgHandler WantResponse = null;
            MSG_RESULT WantResult = MSG_RESULT.MR_NOMATCH;
            IProcedureResponse WantProcedure = null;

            foreach (IMsgHandler handler in MessageHandlers)
            {
                if (handler.CanBeReceived)
                {
                    // Each call overwrites procedureResponse, so after the loop it is either
                    // replaced by the deferred response or reset to null.
                    msgResult = handler.CreateResponse(msg, procedureRequest, out procedureResponse);
                    if (msgResult != MSG_RESULT.MR_NOMATCH)
                    {
                        // An AccountNumberResponse match is only remembered and the loop
                        // continues. If a later handler also matches, that handler's result and
                        // response are returned instead.
                        if (handler.Name == "AccountNumberResponse")
                        {
                            WantResponse = handler;
                            WantResult = msgResult;
                            WantProcedure = procedureResponse;
                            continue;
                        }

                        if (msgResult == MSG_RESULT.MR_MATCH)
                        {
                            return PROTOCOL_MATCH.PM_MATCH;
                        }
                        return PROTOCOL_MATCH.PM_NEED_MORE_BYTES;
                    }
                }
            }
            // Used only when AccountNumberResponse was the sole handler that recognized msg; its
            // saved response is handed back.
            if (WantResponse != null)
            {
                procedureResponse = WantProcedure;
                if (WantResult == MSG_RESULT.MR_MATCH)
                {
                    return PROTOCOL_MATCH.PM_MATCH;
                }
                return PROTOCOL_MATCH.PM_NEED_MORE_BYTES;
            }
            procedureResponse = null;
            // Short buffers are treated as incomplete instead of unrecognized. For example, an
            // unmatched 3-byte buffer returns PM_NEED_MORE_BYTES, while an unmatched 4-byte buffer
            // returns PM_NOMATCH.
            if (msg.Count < 4)
            {
                return PROTOCOL_MATCH.PM_NEED_MORE_BYTES;
            }
            return PROTOCOL_MATCH.PM_NOMATCH;
        }

        /// <summary>
        /// Create Msg 
        /// </summary>
        /// <param name="procedureRequest"></param>
        /// <param name="msg"></param>
        public int CreateMessage(IProcedureRequest procedureRequest, IByteArray msg)
        {
            IMsgHandler handler = null;

            // The handler is found by the request's Name, and a null result is treated as an
            // unknown request.
            handler = MessageHandlers[procedureRequest.Name];

            if (handler != null)
            {
                if( handler.CreateMsg(procedureRequest, msg) == false )
                {
                    // Returns -1 when the handler fails to build the message and 0 on success. An
                    // unknown name throws instead of returning.
                    return (-1);
                }
            }
            else
            {
                throw new ArgumentException(string.Format("{0} invalid procedureRequest.Name : {1}",
                    this.GetType().Name, procedureRequest.Name));
            }
            return (0);
        }

        public bool CreateFirstMessage(IByteArray msg)
        {
            // The opening message is always an account number request, and this returns true when
            // CreateMessage returned 0.
            return( CreateMessage(new CNXProc_AccountNumberRequest(), msg) >= 0 );
        }


        public PROTOCOL_MATCH IsFirstMsg(IByteArray msg)
        {
            PROTOCOL_MATCH result = PROTOCOL_MATCH.PM_NOMATCH;
            System.Diagnostics.Trace.WriteLine(string.Format("\n{0}.IsFirstMsg pMsg ({1} BYTES) : {2}", 
                this.GetType().ToString(), msg.Count, msg.ToString()));
            // Only the configuration string handler is tried, looked up by the enum member's name.
            // A result of MR_PAST_EOM becomes PM_NEED_MORE_BYTES.
            switch (MessageHandlers[CNXMsg.SIAFunction.ConfigurationString.ToString()].ParseMsg(msg))
            {                    
                case MSG_RESULT.MR_MATCH:
                    result = PROTOCOL_MATCH.PM_MATCH;
                    break;

                case MSG_RESULT.MR_PAST_EOM:
                    result = PROTOCOL_MATCH.PM_NEED_MORE_BYTES;
                    break;

                case MSG_RESULT.MR_NOMATCH:
                default:
                    result = PROTOCOL_MATCH.PM_NOMATCH;
                    break;
            }
            System.Diagnostics.Trace.WriteLine(string.Format("{0}.IsFirstMsg result ({1})\n",
                this.GetType().ToString(), result.ToString()));
            return (result);
        }

        /// <summary>
        /// Process a msg received
        /// </summary>
        /// <param name="msg"></param>
        /// <returns></returns>
        public PROTOCOL_MATCH IsMsg(IByteArray msg)
        {
            IMsgHandler MsgHandler = null;
            PROTOCOL_MATCH result = PROTOCOL_MATCH.PM_NOMATCH;
            // ACT_READ restricts the search to handlers that can be received. The parse happens
            // before the trace below is written.
            MSG_RESULT msgResult = GetMsgHandler(msg, MSG_ACTION.ACT_READ, out MsgHandler);
            System.Diagnostics.Trace.WriteLine(string.Format("\n{0}.IsMsg pMsg ({1} BYTES) : {2}", 
                this.GetType().ToString(), msg.Count, msg.ToString()));
            switch (msgResult)
            {
                case MSG_RESULT.MR_MATCH:
                    result = PROTOCOL_MATCH.PM_MATCH;
                    break;

                case MSG_RESULT.MR_PAST_EOM:
                    result = PROTOCOL_MATCH.PM_NEED_MORE_BYTES;
                    break;

                // Unlike CreateResponse, this path has no under-4-bytes rule, so a short
                // unrecognized buffer is reported as PM_NOMATCH.
                default:
                    result = PROTOCOL_MATCH.PM_NOMATCH;
                    break;
            }
            string strHandler = null;
            // The handler name is added to the trace only for a full match, and strHandler stays
            // null otherwise.
            if (MsgHandler != null && result == PROTOCOL_MATCH.PM_MATCH)
            {
                strHandler = string.Format(", handler = CNXMsg_[{0}]",
                MsgHandler.Name);
            }
            System.Diagnostics.Trace.WriteLine(string.Format("{0}.IsMsg result ({1}){2}\n",
                this.GetType().ToString(), result.ToString(), strHandler));

            return (result);
        }

        /// <summary>
        /// Only classifies msg by calling ParseMsg; it builds no response. ACT_READ considers
        /// handlers with CanBeReceived, and any other action considers handlers with
        /// CanBeTransmitted.
        /// </summary>
        protected MSG_RESULT GetMsgHandler(IByteArray msg, MSG_ACTION action, out IMsgHandler handler)
        {
            MSG_RESULT msgResult;

            IMsgHandler WantResponse = null;
            MSG_RESULT WantResult = MSG_RESULT.MR_NOMATCH;

            foreach (IMsgHandler aHandler in MessageHandlers)
            {
                if (action == MSG_ACTION.ACT_READ)
                {
                    if (aHandler.CanBeReceived == false)
                    {
                        continue;
                    }
                }
                else
                {
                    if (aHandler.CanBeTransmitted == false)
                    {
                        continue;
                    }
                }

                msgResult = aHandler.ParseMsg(msg);
                if (msgResult != MSG_RESULT.MR_NOMATCH)
                {
                    // Uses the same deferral as CreateResponse, so AccountNumberResponse is
                    // returned only when no other eligible handler parses msg.
                    if (aHandler.Name == "AccountNumberResponse")
                    {
                        WantResponse = aHandler;
                        WantResult = msgResult;
                        continue;
                    }
                    handler = aHandler;
                    return (msgResult);
                }
            }
            if (WantResponse != null)
            {
                handler = WantResponse;
                return (WantResult);
            }
            // On no match the out handler is null, and IsMsg then skips the handler name when
            // tracing.
            handler = null;
            return (MSG_RESULT.MR_NOMATCH);
        }
        #endregion Interface IProtocol

        #region CProtocol_RecvFirst Implementation

        /// <summary>
        /// Together with the null SyncRequest, this tells the base class there is no
        /// synchronization step: no wait before a retry and no sync procedure to send.
        /// </summary>
        public bool WaitForSyncOnRetry
        {
            get { return ( false ); }
        }

        public IProcedureRequest SyncRequest
        {
            get { return (null); }
        }
        #endregion // CProtocol_RecvFirst Implementation
    }
}
