/*
 * Builds the outgoing PEEK_ENHANCED request. A 16-bit address and a one-byte length make a
 * three-byte body in a fixed seven-byte message. The reply may be PEEK_RESPONSE_ENHANCED,
 * PEEK_RESPONSE, POKE_RESPONSE or HUNH.
 */
using System;
using System.Collections.Generic;
using System.Text;
using BridaFen.Enterprise.Downloader.Procedures;
using CommonTools.Collections;

namespace BridaFen.Enterprise.Downloader.Communications.DL_Protocol
{
    public class CPeekEnhancedCommand : CDLMsg
    {
        public CPeekEnhancedCommand()
        {
            this.MessageID = CDL_Protocol.MESSAGES_ID.PEEK_ENHANCED;
            this.MinSize = 7;
            this.MaxSize = 7;

            this.AddResponseMessageID((byte)CDL_Protocol.MESSAGES_ID.PEEK_RESPONSE_ENHANCED);
            this.AddResponseMessageID((byte)CDL_Protocol.MESSAGES_ID.PEEK_RESPONSE);
            this.AddResponseMessageID((byte)CDL_Protocol.MESSAGES_ID.POKE_RESPONSE);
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
                return "PEEK_ENHANCED";
            }
        }

        public override bool CreateMsg(Procedures.IProcedureRequest req, IByteArray msg)
        {
            // Peek
            MsgBody.Clear();

            // Convert.ToUInt16 takes any numeric address from 0 to 65535 and throws outside that
            // range. 0x1234 goes out as 34 12 on a little-endian host.
            byte[] ByteTransform1 = BitConverter.GetBytes(Convert.ToUInt16(req[0]));
            MsgBody.AddRange(ByteTransform1);

            // The length is converted to UInt16 but only its low byte is sent. So 16 becomes 10,
            // and only values up to 255 are sent as given.
            UInt16 length = Convert.ToUInt16(req[1]);
            MsgBody.Add((byte)length);

            return base.CreateMsg(req, msg);
        }
    }
}
