/*
 * Parses an incoming PEEK_RESPONSE_CONSTANT_BLOCK of exactly nine bytes. On VERIFIED,
 * CreateResponse reads two 16-bit values and one byte from indexes 2 through 6. It adds them to a
 * CITIProc_PeekResponseConstantBlock in the order address, block, block index.
 */
using System;
using BridaFen.Enterprise.Downloader.Procedures;
using CommonTools.Collections;

namespace BridaFen.Enterprise.Downloader.Communications.DL_Protocol
{
    public class CPeekResponseConstantBlockCommand : CDLMsg
    {
        public CPeekResponseConstantBlockCommand()
        {
            this.MessageID = CDL_Protocol.MESSAGES_ID.PEEK_RESPONSE_CONSTANT_BLOCK;
            this.MinSize = 9;
            this.MaxSize = 9;
        }

        public override bool CanBeReceived
        {
            get
            {
                return true;
            }
        }
        public override bool CanBeTransmitted
        {
            get
            {
                return false;
            }
        }
        public override string Name
        {
            get
            {
                return "PEEK_RESPONSE_CONSTANT_BLOCK";
            }
        }

        public override MSG_RESULT CreateResponse(IByteArray msg, Procedures.IProcedureRequest request,
                    out Procedures.IProcedureResponse response)
        {
            response = null;
            MSG_RESULT result = ResponseCommandVerified(msg);

            if (result == MSG_RESULT.VERIFIED)
            {
                response = new CITIProc_PeekResponseConstantBlock();

                //get address
                UInt16 address1 = Convert.ToUInt16(msg[3]);
                // The address is assembled with msg[3] as the high byte and msg[2] as the low, so
                // bytes 34 12 at indexes 2 and 3 give 0x1234. Since each byte is at most 255, the
                // shifted value and the sum stay within 16 bits.
                address1 = Convert.ToUInt16(address1 << 8);
                address1 = Convert.ToUInt16(address1 + Convert.ToUInt16(msg[2]));
                response.Add(address1);
                //get block
                UInt16 block = Convert.ToUInt16(msg[5]);
                block = Convert.ToUInt16(block << 8);
                // The block uses the same order, with msg[4] as the low byte and msg[5] as the
                // high.
                block = Convert.ToUInt16(block + Convert.ToUInt16(msg[4]));
                response.Add(block);

                // The 255 is overwritten by msg[6] on the next line, so the added index is always
                // that byte.
                byte blockIndex = 255; // Invalid index to make a robust system
                blockIndex = msg[6];
                response.Add(blockIndex);
            }

            return result;
        }
    }
}
