/*
 * Parses an incoming PEEK_RESPONSE of 5 to 100 bytes. On VERIFIED, CreateResponse copies the
 * frame, drops two bytes from each end and stores what is left in a CITIProc_PeekResponse. For any
 * other result the response stays null.
 */
using System.Collections.Generic;
using BridaFen.Enterprise.Downloader.Procedures;
using CommonTools.Collections;

namespace BridaFen.Enterprise.Downloader.Communications.DL_Protocol
{
    public class CPeekResponseCommand : CDLMsg
    {
        public CPeekResponseCommand()
        {
            this.MessageID = CDL_Protocol.MESSAGES_ID.PEEK_RESPONSE;
            this.MinSize = 5;
            this.MaxSize = 100;
        }

        public override bool CanBeReceived
        {
            get
            {
                return true;
            }
        }
        public override bool CanBeTransmitted
        {
            get
            {
                return false;
            }
        }
        public override string Name
        {
            get
            {
                return "PEEK_RESPONSE";
            }
        }

        public override MSG_RESULT CreateResponse(IByteArray msg, Procedures.IProcedureRequest request,
                    out Procedures.IProcedureResponse response)
        {
            response = null;
            MSG_RESULT result = ResponseCommandVerified(msg);

            if (result == MSG_RESULT.VERIFIED)
            {
                response = new CITIProc_PeekResponse();
                IByteArray responseCopy = new CByteArray();
                responseCopy.AddRange(msg);
                // The trailing bytes go first, while Count still covers the whole frame. A 7-byte
                // frame b0..b6 leaves b2 b3 b4, and the 5-byte minimum leaves one byte.
                responseCopy.RemoveRange(responseCopy.Count - 2, 2);

                responseCopy.RemoveRange(0, 2);
                response.Add(responseCopy);
            }

            return result;
        }
    }
}
