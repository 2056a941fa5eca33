/*
 * Builds the outgoing LOAD_FIRMWARE message from a three-part request: a low address word, a high
 * address byte and the data. It accepts POKE_RESPONSE, BAD_MSG_CRC, EXEC_COMPLETE or HUNH in
 * reply.
 */
using System;
using System.Collections.Generic;
using System.Text;
using CommonTools.Collections;
using BridaFen.Enterprise.Downloader.Procedures;

namespace BridaFen.Enterprise.Downloader.Communications.DL_Protocol
{
    public class CLoadFirmwareCommand : CDLMsg
    {
        public CLoadFirmwareCommand()
        {
            this.MessageID = CDL_Protocol.MESSAGES_ID.LOAD_FIRMWARE;
            this.MinSize = 8;
            this.MaxSize = 100;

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
                return "LOAD_FIRMWARE";
            }
        }

        public override bool CreateMsg(IProcedureRequest req, IByteArray msg)
        {
            // Poke
            MsgBody.Clear();

            // This is a direct cast, whereas the peek commands use Convert. The word goes out in
            // host byte order.
            byte[] ByteTransform1 = BitConverter.GetBytes((UInt16)req[0]);  // UInt16 addressLowWord;
            MsgBody.AddRange(ByteTransform1);

            // Together with the low word this makes a 24-bit address. A high byte of 0x01 and a
            // low word of 0x2345 give 45 23 01 on a little-endian host, and the data follows from
            // index 3.
            byte addressHighWord = (byte)req[1];                            // Byte addressHighWord
            MsgBody.Add(addressHighWord);

            MsgBody.AddRange((IByteArray)req[2]);

            return base.CreateMsg(req, msg);
        }
    }
}
