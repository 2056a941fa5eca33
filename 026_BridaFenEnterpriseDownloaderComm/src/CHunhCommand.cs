/*
 * Parses an incoming HUNH message. After ResponseCommandVerified returns VERIFIED, CreateResponse
 * takes the reason byte at index 2 and stores it in a CITIProc_Hunh as a REASONCODES value. For
 * any other result the response stays null.
 */
using BridaFen.Enterprise.Downloader.Procedures;
using CommonTools.Collections;

namespace BridaFen.Enterprise.Downloader.Communications.DL_Protocol
{
    public class CHunhCommand : CDLMsg
    {
        public CHunhCommand()
            : base()
        {
            this.MessageID = CDL_Protocol.MESSAGES_ID.HUNH;
            this.MinSize = 5;
            this.MaxSize = 5;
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
            get { return "HUNH"; }
        }

        public override MSG_RESULT CreateResponse(IByteArray msg, Procedures.IProcedureRequest request,
                    out Procedures.IProcedureResponse response)
        {
            response = null;
            // The result is returned as is, so callers still see a failed check even though no
            // response object exists.
            MSG_RESULT result = ResponseCommandVerified(msg);

            if (result == MSG_RESULT.VERIFIED)
            {
                response = new CITIProc_Hunh();

                byte reasonByte = 0;
                reasonByte = msg[2];

                response.Add((CITIProc_Hunh.REASONCODES)reasonByte);
            }

            return result;
        }
    }
}
