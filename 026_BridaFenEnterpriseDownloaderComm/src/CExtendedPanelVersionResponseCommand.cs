using System.Collections.Generic;
using CommonTools.Collections;
using BridaFen.Enterprise.Downloader.Procedures;

namespace BridaFen.Enterprise.Downloader.Communications.DL_Protocol
{
    /// <summary>
    /// Received version reply of 11 to 16 bytes; the optional string tail makes the length vary.
    /// </summary>
    public class CExtendedPanelVersionResponseCommand : CDLMsg
    {
         public CExtendedPanelVersionResponseCommand()
        {
            this.MessageID = CDL_Protocol.MESSAGES_ID.EXTENDED_PANEL_VERSION_RESPONSE;
            this.MinSize = 11; // 5 byte header + 4 byte version number + 2 bytes of 0 + chk + 2 byte SimpleChecksum_16 
            this.MaxSize = 16; // 5 byte header + 4 byte version number + 2 bytes of 0 + chk + 5 byte string + 2 byte SimpleChecksum_16 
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
            get { return "EXTENDED_PANEL_VERSION_RESPONSE"; }
        }
        public override MSG_RESULT CreateResponse(IByteArray msg, Procedures.IProcedureRequest request,
            out Procedures.IProcedureResponse response)
        {
            response = null;
            MSG_RESULT result = ResponseCommandVerified(msg);

            if (result == MSG_RESULT.VERIFIED)
            {
                response = new CITIProc_ExtendedPanelVersionResponse();

                byte flashLen = 0;

                // Need to check size at this point since the string can be 0 size
                if (msg.Count >= 14)
                {
                    flashLen = msg[11];
                }

                // flashLen always goes first so the procedure sees the same order whether or not a
                // string is present.
                response.Add(flashLen);

                IByteArray byteArray = new CByteArray();
                byteArray.AddRange(msg);
                byteArray.RemoveRange(0, 2); // kill the cmd, react cmd bytes
                byteArray.RemoveRange(byteArray.Count - 2, 2); // Get rid of trailer CRC bytes

                // The payload is everything between the header and the checksum, including the
                // length byte and any string.
                response.Add(byteArray);
            }

            return result;
        }
    }
    
}
