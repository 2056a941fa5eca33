/*
 * Parses an incoming NX_EXTENDED_PROTOCOL_RESPONSE the same way the NX 584 response is parsed. On
 * VERIFIED, the response gets the byte at index 2 first, then the bytes from index 3 up to the two
 * trailing ones.
 */
using System.Collections.Generic;
using BridaFen.Enterprise.Downloader.Procedures;
using CommonTools.Collections;

namespace BridaFen.Enterprise.Downloader.Communications.DL_Protocol
{
    /// <summary>
    /// Registers the NX extended response ID and builds
    /// CITIProc_NXExtendedProtocolResponse.
    /// </summary>
    public class CNXExtendedProtocolResponseCommand : CDLMsg
    {
        public CNXExtendedProtocolResponseCommand()
        {
            this.MessageID = CDL_Protocol.MESSAGES_ID.NX_EXTENDED_PROTOCOL_RESPONSE;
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
            get { return "NX_EXTENDED_PROTOCOL_RESPONSE"; }
        }
        public override MSG_RESULT CreateResponse(IByteArray msg, Procedures.IProcedureRequest request,
            out Procedures.IProcedureResponse response)
        {
            response = null;
            MSG_RESULT result = ResponseCommandVerified(msg);

            if (result == MSG_RESULT.VERIFIED)
            {
                response = new CITIProc_NXExtendedProtocolResponse();
                IByteArray responseCopy = new CByteArray();

                responseCopy.AddRange(msg);
                // The removals apply to responseCopy only, so msg[2] below is still the original
                // byte. An 8-byte frame b0..b7 leaves b3 b4 b5.
                responseCopy.RemoveRange(responseCopy.Count - 2, 2);
                responseCopy.RemoveRange(0, 3);

                response.Add(msg[2]);
                // At the 5-byte minimum the copy is empty, so consumers get one byte and a
                // zero-length array.
                response.Add(responseCopy);
            }

            return result;
        }
    }
}
