/*
 * Handles a NAK received from the panel, a four-byte frame with no payload. Once
 * ResponseCommandVerified returns VERIFIED, it becomes an empty CITIProc_Nak and may log a warning
 * through LogManager.
 */
using BridaFen.Enterprise.Downloader.Procedures;
using CommonTools.Collections;
using CommonObjects;

namespace BridaFen.Enterprise.Downloader.Communications.DL_Protocol
{
    public class CNakCommand : CDLMsg
    {
        public CNakCommand()
            : base()
        {
            this.MessageID = CDL_Protocol.MESSAGES_ID.NAK;
            this.MinSize = 4;
            this.MaxSize = 4;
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
            get { return "NAK"; }
        }

        public override MSG_RESULT CreateResponse(IByteArray msg, Procedures.IProcedureRequest request,
            out Procedures.IProcedureResponse response)
        {
            response = null;

            MSG_RESULT result = ResponseCommandVerified(msg);

            if (result == MSG_RESULT.VERIFIED)
            {
                // Don't drop a log message if this NAK is an echo of the NAK sent by the downloader during a GOODBYE 
                if (request == null || (request != null && request.Name != "NULL"))
                    LogManager.Write(LogLevel.WARNING, "DL_Protocol.CNakCommand(): Received a NAK from BRIVIREN panel");

                // No data is added, so the response only says that a NAK arrived. A null request
                // still logs, while a non-VERIFIED result leaves the response null and skips
                // logging.
                response = new CITIProc_Nak();
            }

            return result;
        }
    }
}
