using BridaFen.Enterprise.Downloader.Procedures;
using CommonTools.Collections;

namespace BridaFen.Enterprise.Downloader.Communications.DL_Protocol
{
    /// <summary>
    /// Transmit-only NULL message with no body; it is also the protocol's sync request, so the
    /// panel's acknowledgements count as its replies.
    /// </summary>
    public class CNullCommand : CDLMsg
    {
        public CNullCommand()
        {
            this.MessageID = CDL_Protocol.MESSAGES_ID.MESSAGE_NULL;
            this.MinSize = 4;
            this.MaxSize = 4;

            this.AddResponseMessageID((byte)CDL_Protocol.MESSAGES_ID.ACK);
            this.AddResponseMessageID((byte)CDL_Protocol.MESSAGES_ID.NAK);
            this.AddResponseMessageID((byte)CDL_Protocol.MESSAGES_ID.HUNH);
        }

        public override bool CanBeReceived
        {
            get { return false; }
        }

        public override bool CanBeTransmitted
        {
            get { return true; }
        }

        public override string Name
        {
            get { return "NULL"; }
        }

        public override bool CreateMsg(IProcedureRequest req, IByteArray msg)
        {
            return base.CreateMsg(req, msg);
        }
    }
}
