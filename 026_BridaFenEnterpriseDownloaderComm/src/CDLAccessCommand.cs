using System.Text;
using BridaFen.Enterprise.Downloader.Procedures;
using CommonTools.Collections;

namespace BridaFen.Enterprise.Downloader.Communications.DL_Protocol
{
    /// <summary>
    /// Transmit-only download access request; the body is the download code in ASCII.
    /// </summary>
    public class CDLAccessCommand : CDLMsg
    {
        public CDLAccessCommand()
        {
            this.MessageID = CDL_Protocol.MESSAGES_ID.DL_ACCESS;
            this.MinSize = 5;
            this.MaxSize = 100;

            this.AddResponseMessageID((byte)CDL_Protocol.MESSAGES_ID.DL_ACCESS_RESULT);
            this.AddResponseMessageID((byte)CDL_Protocol.MESSAGES_ID.GOODBYE_FROM_PANEL);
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
            get { return "DL_ACCESS"; }
        }

        public override bool CreateMsg(IProcedureRequest req, IByteArray msg)
        {
            MsgBody.Clear();
            MsgBody.AddRange(Encoding.ASCII.GetBytes((string)req[0]));

            return base.CreateMsg(req, msg);
        }
    }
}
