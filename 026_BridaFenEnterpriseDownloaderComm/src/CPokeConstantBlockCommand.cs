/*
 * Builds the outgoing POKE_CONSTANT_BLOCK message, answered by POKE_RESPONSE or HUNH. The
 * five-byte body is a 16-bit address, a 16-bit block value and a one-byte mask, in that order,
 * inside a fixed nine-byte message.
 */
using System;
using System.Collections.Generic;
using System.Text;
using CommonTools.Collections;
using BridaFen.Enterprise.Downloader.Procedures;

namespace BridaFen.Enterprise.Downloader.Communications.DL_Protocol
{
    public class CPokeConstantBlockCommand : CDLMsg
    {
        public CPokeConstantBlockCommand()
        {
            this.MessageID = CDL_Protocol.MESSAGES_ID.POKE_CONSTANT_BLOCK;
            this.MinSize = 9;
            this.MaxSize = 9;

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
                return "POKE_CONSTANT_BLOCK";
            }
        }

        public override bool CreateMsg(IProcedureRequest req, IByteArray msg)
        {
            // Poke
            MsgBody.Clear();

            //add address
            byte[] Address = BitConverter.GetBytes(Convert.ToUInt16(req[0]));
            // Both 16-bit values go out in host byte order, the same layout
            // CPeekResponseConstantBlockCommand reads back low byte first. Address 0x1234 and
            // block 0x0005 give 34 12 05 00.
            MsgBody.AddRange(Address);
            //add block
            byte[] Block = BitConverter.GetBytes(Convert.ToUInt16(req[1]));
            MsgBody.AddRange(Block);
            //add mask
            byte Mask = Convert.ToByte(req[2]);
            // Convert.ToByte throws for a mask outside 0 to 255 instead of truncating it.
            MsgBody.Add(Mask);

            return base.CreateMsg(req, msg);
        }
    }
}
