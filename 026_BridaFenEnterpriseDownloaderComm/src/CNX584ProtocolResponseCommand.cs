/*
 * Parses an incoming NX_584_PROTOCOL_RESPONSE. After ResponseCommandVerified reports VERIFIED,
 * CreateResponse puts the byte at index 2 into a CITIProc_NX584ProtocolResponse, followed by the
 * bytes after it up to the two trailing ones.
 */
using System.Collections.Generic;
using BridaFen.Enterprise.Downloader.Procedures;
using CommonTools.Collections;

namespace BridaFen.Enterprise.Downloader.Communications.DL_Protocol
{
    /// <summary>
    /// This class registers the NX 584 protocol response ID and builds the
    /// 584 response type.
    /// </summary>
    public class CNX584ProtocolResponseCommand : CDLMsg
    {
        public CNX584ProtocolResponseCommand()
        {
            this.MessageID = CDL_Protocol.MESSAGES_ID.NX_584_PROTOCOL_RESPONSE;
            this.MinSize = 5;
            this.MaxSize = 100;
        }
        public override bool CanBeReceived
        {
            get { return true; }
        }
        public override bool CanBeTransmitted
        {
            get { return false; }
        }
        public override string Name
        {
            get { return "NX_584_PROTOCOL_RESPONSE"; }
        }
        public override MSG_RESULT CreateResponse(IByteArray msg, Procedures.IProcedureRequest request,
            out Procedures.IProcedureResponse response)
        {
            response = null;
            MSG_RESULT result = ResponseCommandVerified(msg);

            if (result == MSG_RESULT.VERIFIED)
            {
                response = new CITIProc_NX584ProtocolResponse();
                IByteArray responseCopy = new CByteArray();

                responseCopy.AddRange(msg);
                // The trailing two bytes are cut before the leading three, and RemoveRange uses
                // the count at that moment. A 7-byte frame b0..b6 therefore leaves b3 b4.
                responseCopy.RemoveRange(responseCopy.Count - 2, 2);
                responseCopy.RemoveRange(0, 3);

                // msg[2] is added separately and ahead of the payload. A 5-byte frame gives that
                // one byte plus an empty array.
                response.Add(msg[2]);
                response.Add(responseCopy);
            }

            return result;
        }
    }
}
