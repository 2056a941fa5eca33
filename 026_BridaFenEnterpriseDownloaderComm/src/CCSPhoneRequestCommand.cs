/*
 * Defines the outgoing CSPHONE_REQUEST message, which carries no body of its own. The constructor
 * sets its ID, a fixed four-byte size and two accepted reply IDs, and CreateMsg passes the request
 * straight to the base class.
 */
using CommonTools.Collections;
using BridaFen.Enterprise.Downloader.Procedures;

namespace BridaFen.Enterprise.Downloader.Communications.DL_Protocol
{
    public class CCSPhoneRequestCommand : CDLMsg
    {
        public CCSPhoneRequestCommand()
        {
            this.MessageID = CDL_Protocol.MESSAGES_ID.CSPHONE_REQUEST;
            this.MinSize = 4;
            this.MaxSize = 4;

            this.AddResponseMessageID(55);
            this.AddResponseMessageID((byte)CDL_Protocol.MESSAGES_ID.HUNH);
        }

        public override bool CanBeReceived
        {
            get
            {
                return false;
            }
        }

        public override bool CanBeTransmitted
        {
            get
            {
                return true;
            }
        }

        public override string Name
        {
            get
            {
                return "CSPHONE_REQUEST";
            }
        }

        /// <summary>
        /// MsgBody is neither cleared nor filled here, so the sent message is whatever
        /// base.CreateMsg builds.
        /// </summary>
        public override bool CreateMsg(Procedures.IProcedureRequest req, IByteArray msg)
        {
            return base.CreateMsg(req, msg);
        }
    }
}
