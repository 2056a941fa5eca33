/*
 * Defines the outgoing INVALID_LOAD message, a four-byte message with no body. The constructor
 * sets its ID and accepts POKE_RESPONSE, BAD_MSG_CRC, EXEC_COMPLETE or HUNH in reply, and
 * CreateMsg hands the request to the base class unchanged.
 */
using CommonTools.Collections;
using BridaFen.Enterprise.Downloader.Procedures;

namespace BridaFen.Enterprise.Downloader.Communications.DL_Protocol
{
    public class CInvalidLoadCommand : CDLMsg
    {
        public CInvalidLoadCommand()
        {
            this.MessageID = CDL_Protocol.MESSAGES_ID.INVALIDLOAD;
            this.MinSize = 4;
            this.MaxSize = 4;

            this.AddResponseMessageID((byte)CDL_Protocol.MESSAGES_ID.POKE_RESPONSE);
            this.AddResponseMessageID((byte)CDL_Protocol.MESSAGES_ID.BAD_MSG_CRC);
            this.AddResponseMessageID((byte)CDL_Protocol.MESSAGES_ID.EXEC_COMPLETE);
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
                return "INVALID_LOAD";
            }
        }

        /// <summary>
        /// Nothing is written to MsgBody, so the message is only what base.CreateMsg produces,
        /// which fits the size of four.
        /// </summary>
        public override bool CreateMsg(IProcedureRequest req, IByteArray msg)
        {
            return base.CreateMsg(req, msg);
        }
    }
}
