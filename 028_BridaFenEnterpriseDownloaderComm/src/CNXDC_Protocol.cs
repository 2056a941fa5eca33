/*
 * Implements a message protocol by routing raw byte messages through a collection of message
 * handler objects. The constructor fills that collection once through Init. CreateMessage looks up
 * a handler by the request's name to build outgoing bytes. CreateResponse, IsMsg and IsFirstMsg
 * offer incoming bytes to handlers and turn the handler's MSG_RESULT into a PROTOCOL_MATCH. The
 * handler collection is created lazily and shared by all of these methods.
 */
using System.Runtime.InteropServices;
using System.Collections.Generic;
using System;
using System.Diagnostics;

using CommonTools;
using CommonTools.Collections;
using BridaFen.Enterprise.Downloader.Procedures;
using BridaFen.Enterprise.Downloader.Procedures.NXDC_Procedures;

namespace BridaFen.Enterprise.Downloader.Communications.NXDC_Protocol
{
  [ClassInterface(ClassInterfaceType.None)]
  [ComVisible(true)]
  [Guid("D75AE883-7CB6-4CC0-A6DC-50B4BBD35D7A")]
  public class CNXDC_Protocol : CProtocol_XmitFirst, IProtocol  
  {
    /// <summary>
    /// Backing field for MessageHandlers; it stays null until the property is first read.
    /// </summary>
    CMsgHandlers m_MsgHandlers;

    public CNXDC_Protocol()
    {
      // Init must run before any other member is used, because every lookup and parse in this
      // class goes through the collection it fills.
      Init();      
    }

    protected void Init() 
    {
      // Registration order matters: CreateResponse and GetMsgHandler stop at the first handler
      // that claims the bytes, so an earlier entry wins over a later one that would also accept
      // the same message.
      MessageHandlers.Add(new CNXDCMsg_ConfigurationStringResponse());
      MessageHandlers.Add(new CNXDCMsg_InterfaceConfigurationRequest());
      MessageHandlers.Add(new CNXDCMsg_ProgramDataRequest());
      MessageHandlers.Add(new CNXDCMsg_ProgramDataReply());
      MessageHandlers.Add(new CNXDCMsg_ProgramDataCommand());
      MessageHandlers.Add(new CNXDCMsg_PartitionStatusRequest());
      MessageHandlers.Add(new CNXDCMsg_PartitionStatusResponse());
      MessageHandlers.Add(new CNXDCMsg_SystemStatusRequest());
      MessageHandlers.Add(new CNXDCMsg_SystemStatusResponse());
      MessageHandlers.Add(new CNXDCMsg_ZonesSnapshotRequest());
      MessageHandlers.Add(new CNXDCMsg_ZonesSnapshotResponse());
      MessageHandlers.Add(new CNXDCMsg_ZoneStatusRequest());
      MessageHandlers.Add(new CNXDCMsg_ZoneStatusResponse());
      MessageHandlers.Add(new CNXDCMsg_PositiveAcknowledge());
      MessageHandlers.Add(new CNXDCMsg_NegativeAcknowledge());
      MessageHandlers.Add(new CNXDCMsg_CommandOrRequestFailed());
      MessageHandlers.Add(new CNXDCMsg_MessageRejected());
      MessageHandlers.Add(new CNXDCMsg_PrimaryKeypadFunctionWithoutPINRequest());
      MessageHandlers.Add(new CNXDCMsg_SecondaryKeypadFunctionRequest());
      MessageHandlers.Add(new CNXDCMsg_StoreCommunicationEventCommandRequest());
      MessageHandlers.Add(new CNXDCMsg_ZoneBypassToggleRequest());
      MessageHandlers.Add(new CNXDCMsg_EnhancedInterfaceConfigurationRequest());
      MessageHandlers.Add(new CNXDCMsg_EnhancedInterfaceConfigurationResponse());
      MessageHandlers.Add(new CNXDCMsg_DownloadAccessValidation());
      MessageHandlers.Add(new CNXDCMsg_EnhancedProgramDataRequest());
      MessageHandlers.Add(new CNXDCMsg_EnhancedProgramDataCommand());
      MessageHandlers.Add(new CNXDCMsg_EnhancedProgramDataReply());
      MessageHandlers.Add(new CNXDCMsg_SendKey());
      MessageHandlers.Add(new CNXDCMsg_FlashTCP());
      MessageHandlers.Add(new CNXDCMsg_FlashTCPResponse());
    }
 
    /// <summary>
    /// Lazy creation lets Init call Add without allocating the collection first.
    /// </summary>
    protected CMsgHandlers MessageHandlers
    {
      get
      {
        if (m_MsgHandlers == null)
        {
          m_MsgHandlers = new CMsgHandlers();
        }
        return m_MsgHandlers;
      }
    }

    /// <summary>
    /// Static, so the identifier can be read without an instance; it is the same string as the
    /// class's Guid attribute.
    /// </summary>
    public static string sID
    {
      get
      {
        return "D75AE883-7CB6-4CC0-A6DC-50B4BBD35D7A";
      }
    }

    #region IProtocol Members

    public string ID
    {
      get 
      {
        return sID;
      }
    }

    public string Name
    {
      get 
      {
        return "NX Direct Connect Protocol";
      }
    }


    /// <summary>
    /// Handlers that cannot be received are skipped. Any result other than OK or invalid checksum
    /// moves on to the next handler. If none matches, procedureResponse keeps whatever the last
    /// consulted handler assigned to it.
    /// </summary>
    public PROTOCOL_MATCH CreateResponse(IByteArray msg, IProcedureRequest procedureRequest, out IProcedureResponse procedureResponse)
    {
      procedureResponse = null;

      foreach (IMsgHandler msgHandler in MessageHandlers)
      {
        if (msgHandler.CanBeReceived)
        {
          MSG_RESULT result = msgHandler.CreateResponse(msg, procedureRequest, out procedureResponse);
          switch (result)
          {
            case MSG_RESULT.RESULT_OK:
              return PROTOCOL_MATCH.MATCH_RESPONSE;
            case MSG_RESULT.RESULT_INVALID_CHECKSUM:
              return PROTOCOL_MATCH.MATCH_RESPONSE_INVALID_CHECKSUM;
          }
        }
      }

      return PROTOCOL_MATCH.MATCH_NONE;
    }

    public int CreateMessage(IProcedureRequest procedureRequest, IByteArray msg)
    {
      IMsgHandler msgHandler = null;        
      // A handler's CreateMsg failure gives -1. A name for which the lookup yields null throws
      // ArgumentException instead.
      msgHandler = MessageHandlers[procedureRequest.Name];
      if (msgHandler != null)
      {
        if (msgHandler.CreateMsg(procedureRequest, msg) == false) return -1;
      }
      else
      {
        throw new ArgumentException(String.Format("{0} invalid procedureRequest.Name : {1}", this.GetType().Name, procedureRequest.Name));
      }
      return 0;
    }

    /// <summary>
    /// The opening request of a session is always a configuration string request; true means
    /// CreateMessage returned 0.
    /// </summary>
    public bool CreateFirstMessage(IByteArray msg)
    {
      CNXDCProc_ConfigurationStringRequest request = new CNXDCProc_ConfigurationStringRequest();
      return (CreateMessage(request, msg) >= 0);
    }

    public PROTOCOL_MATCH IsFirstMsg(CommonTools.Collections.IByteArray msg)
    {
      PROTOCOL_MATCH result = PROTOCOL_MATCH.MATCH_NONE;
      Trace.WriteLine(String.Format("\n{0}.IsFirstMsg pMsg ({1} BYTES) : {2}", this.GetType().ToString(), msg.Count, msg.ToString()));

      // Three candidate opening messages are tried in this order, each looked up by its enum name.
      List<string> firstMsgIds = new List<string>();
      firstMsgIds.Add(CNXDCMsg.DirectConnectMessage.InterfaceConfiguration.ToString());
      firstMsgIds.Add(CNXDCMsg.DirectConnectMessage.PositiveAcknowledge.ToString());
      firstMsgIds.Add(CNXDCMsg.DirectConnectMessage.NegativeAcknowledge.ToString());

      for (int i = 0; i < firstMsgIds.Count; i++)
      {
        PROTOCOL_MATCH pmRslt = PROTOCOL_MATCH.MATCH_NONE;
        // An OK result stops the loop. An invalid checksum is recorded but the loop goes on, so a
        // later OK can replace it. A later non-match never resets it. Example: if the checksum is
        // bad for InterfaceConfiguration and the other two do not match, the result is
        // MATCH_FIRST_MESSAGE_INVALID_CHECKSUM.
        switch (MessageHandlers[firstMsgIds[i]].ParseMsg(msg))
        {
          case MSG_RESULT.RESULT_OK:
            result = PROTOCOL_MATCH.MATCH_FIRST_MESSAGE;
            pmRslt = PROTOCOL_MATCH.MATCH_FIRST_MESSAGE;
            break;
          case MSG_RESULT.RESULT_INVALID_CHECKSUM:
            pmRslt = PROTOCOL_MATCH.MATCH_FIRST_MESSAGE_INVALID_CHECKSUM;
            result = PROTOCOL_MATCH.MATCH_FIRST_MESSAGE_INVALID_CHECKSUM;
            break;
          default:
            pmRslt = PROTOCOL_MATCH.MATCH_NONE;
            break;
        }

        if (pmRslt == PROTOCOL_MATCH.MATCH_FIRST_MESSAGE) break;
      }

      Trace.WriteLine(String.Format("{0}.IsFirstMsg result ({1})\n", this.GetType().ToString(), result.ToString()));
      return result;
    }



    public PROTOCOL_MATCH IsMsg(CommonTools.Collections.IByteArray pbyMsg)
    {
      IMsgHandler handler = null;
      PROTOCOL_MATCH result = PROTOCOL_MATCH.MATCH_NONE;

      // Only handlers that can be received are considered. Handler stays null when none claims the
      // bytes.
      MSG_RESULT pmRslt = GetMsgHandler(pbyMsg, MSG_ACTION.RECEIVED, out handler);

      Trace.WriteLine(String.Format("\n{0}.IsMsg pMsg ({1} BYTES) : {2}", this.GetType().ToString(), pbyMsg.Count, pbyMsg.ToString()));

      // Results other than OK and invalid checksum collapse to MATCH_NONE, even if GetMsgHandler
      // picked a handler for them.
      switch (pmRslt)
      {
          case MSG_RESULT.RESULT_OK:
            result = PROTOCOL_MATCH.MATCH_RESPONSE;
            break;
          case MSG_RESULT.RESULT_INVALID_CHECKSUM:
            result = PROTOCOL_MATCH.MATCH_RESPONSE_INVALID_CHECKSUM;
            break;
          default:
            result = PROTOCOL_MATCH.MATCH_NONE;
            break;
      }

      String strDebugInfo = null;
      // The handler name is added to the trace only for a clean match.
      if ((handler != null) && (result == PROTOCOL_MATCH.MATCH_RESPONSE))
      {
        strDebugInfo = String.Format(", handler = CNXDCMsg_[{0}]", handler.Name);
      }
      
      Trace.WriteLine(String.Format("{0}.IsMsg result ({1}){2}\n", this.GetType().ToString(), result.ToString(), strDebugInfo));

      return result;
    }
    #endregion

    #region protected Methods
    /// <summary>
    /// Handlers are filtered by direction. RECEIVED needs CanBeReceived, and any other action needs
    /// CanBeTransmitted. The first handler whose ParseMsg returns anything but RESULT_NONE is
    /// chosen, even for a checksum error. With no claimant, the result is RESULT_NONE and handler
    /// is null.
    /// </summary>
    protected MSG_RESULT GetMsgHandler(IByteArray msg, MSG_ACTION action, out IMsgHandler handler)
    {
      MSG_RESULT result = MSG_RESULT.RESULT_NONE;
      handler = null;

      foreach (IMsgHandler msgHandler in MessageHandlers)
      {
        if ((action == MSG_ACTION.RECEIVED) && (!msgHandler.CanBeReceived)) continue;
        if ((action != MSG_ACTION.RECEIVED) && (!msgHandler.CanBeTransmitted)) continue;

        result = msgHandler.ParseMsg(msg);
        if (result != MSG_RESULT.RESULT_NONE)
        {
          handler = msgHandler;
          break;
        }
      }
      return result;
    }


    #endregion

    #region IProtocol Members
    /// <summary>
    /// Always false: a retry does not wait for a sync exchange.
    /// </summary>
    public bool WaitForSyncOnRetry
    {
      get { return false; }
    }

    #endregion

    #region IProtocol Members

    /// <summary>
    /// Always null: this protocol supplies no sync request.
    /// </summary>
    public IProcedureRequest SyncRequest
    {
      get { return null; }
    }

    #endregion
  }

}
