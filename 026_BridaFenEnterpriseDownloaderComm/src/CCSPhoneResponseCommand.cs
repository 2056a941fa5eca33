/*
 * Parses an incoming CSPHONE_RESPONSE. CreateResponse checks the frame through
 * ResponseCommandVerified. Only when the result is VERIFIED does it wrap the bytes between the two
 * leading and two trailing ones in a CITIProc_CSPhoneResponse; otherwise the response stays null.
 */
using System.Collections.Generic;
using BridaFen.Enterprise.Downloader.Procedures;
using CommonTools.Collections;

namespace BridaFen.Enterprise.Downloader.Communications.DL_Protocol
{
    public class CCSPhoneResponseCommand : CDLMsg
    {
         public CCSPhoneResponseCommand()
        {
            this.MessageID = CDL_Protocol.MESSAGES_ID.CSPHONE_RESPONSE;
            this.MinSize = 4;
            // Two bytes are stripped from each end below, so a frame of 4 to 36 bytes leaves a
            // payload of 0 to 32 bytes.
            this.MaxSize = 36;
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
            get { return "CSPHONE_RESPONSE"; }
        }
        public override MSG_RESULT CreateResponse(IByteArray msg, Procedures.IProcedureRequest request,
            out Procedures.IProcedureResponse response)
        {
            response = null;
            MSG_RESULT result = ResponseCommandVerified(msg);

            if (result == MSG_RESULT.VERIFIED)
            {
                response = new CITIProc_CSPhoneResponse();
                // A 10-byte frame yields bytes 2 through 7, which is six bytes. A 4-byte frame
                // yields an empty array.
                IByteArray responseCopy = new CByteArray();
                responseCopy.AddRange(msg);
                responseCopy.RemoveRange(0, 2);
                responseCopy.RemoveRange(responseCopy.Count - 2, 2);
                response.Add(responseCopy);
            }

            return result;
        }
    }
}
