/*
 * Validates and unpacks a receive-only reply that has no direct-connect message number and whose
 * first byte picks its form. ParseMsg empties MsgBody and then judges the bytes. A lone 253 or 254
 * is accepted. A 146 frame is accepted only when byte 1 is 86 and the count covers the three
 * header bytes plus the length given in byte 2. Anything else is reported as wrong direction.
 * CreateResponse does not call ParseMsg; it builds a CNXDCProc_FlashTCPResponse straight from the
 * raw bytes, and only for a CNXDCProc_FlashTCP request.
 */
using CommonTools.Collections;
using CommonTools.DataTypes;
using BridaFen.Enterprise.Downloader.Procedures;
using BridaFen.Enterprise.Downloader.Procedures.NXDC_Procedures;

namespace BridaFen.Enterprise.Downloader.Communications.NXDC_Protocol
{
    /// <summary>
    /// Summary description for CNXDCMsg_FlashTCPResponse.
    /// </summary>
    public class CNXDCMsg_FlashTCPResponse : CNXDCMsg
    {
        #region Construction/Destruction
        public CNXDCMsg_FlashTCPResponse()
            : base()
        {
        }
        #endregion


        #region Override Properties
        public override string Name
        {
            get { return "FlashTCPResponse"; }
        }

        public override bool CanBeTransmitted
        {
            get { return false; }
        }

        public override bool CanBeReceived
        {
            get { return true; }
        }

        protected override bool HasDCMessageNumber
        {
            get { return false; }
        }
        #endregion


        #region Override Methods
        public override MSG_RESULT ParseMsg(IByteArray msg)
        {
            // Cleared first so that no body from an earlier message survives, even when this parse
            // fails below.
            MsgBody.Clear();
            
            // A null or empty array is a length fault, which also keeps msg[0] below in range.
            if (msg == null || msg.Count == 0)
            {
                return MSG_RESULT.MSG_BAD_LENGTH;
            }

            byte bCommand = msg[0];

            switch (bCommand)
            {
                // Either status byte is accepted without checking any further bytes.
                case 253:    // FALL THROUGH
                case 254:    // FALL THROUGH
                    return MSG_RESULT.MSG_OK;
                
                case 146:
                    // Bytes 0 to 2 must exist before byte 1 and the length in byte 2 can be read.
                    if (msg.Count < 3)
                    {
                        return MSG_RESULT.MSG_BAD_LENGTH;
                    }
                    
                    // After 146, any byte other than 86 is reported as wrong direction, not as a
                    // bad length.
                    if (msg[1] != 86)  // WRONG DIRECTION
                    {
                        return MSG_RESULT.MSG_WRONG_DIRECTION;
                    }
                    
                    byte bLength = msg[2];
                    
                    // Example: 146, 86, 2, a, b has a count of 5 and needs 2 + 3 = 5, so it
                    // passes; without b it is a length fault. Extra trailing bytes are allowed.
                    if (msg.Count < bLength + 3) // We need the other stuff: CMD, Type, and Length
                    {
                        return MSG_RESULT.MSG_BAD_LENGTH;
                    }
                    else
                    {
                        return MSG_RESULT.MSG_OK;
                    }

                default:
                    return MSG_RESULT.MSG_WRONG_DIRECTION;
            }
        }

        public override MSG_RESULT CreateResponse(IByteArray msg, IProcedureRequest request, out IProcedureResponse response)
        {
            response = null;

            // For any other request type the response stays null and the result is wrong
            // direction.
            if (request is CNXDCProc_FlashTCP)
            {
                byte bInfoCommand = (byte) request[0];

                response = new CNXDCProc_FlashTCPResponse();

                // For a 146/86 frame the first element is byte 1 (86); for a 253 or 254 reply it
                // is that first byte.
                if (msg.Count > 1 && msg[0] == 146 && msg[1] == 86)
                {
                    response.Add(msg[1]);
                }
                else
                {
                    response.Add(msg[0]);
                }

                // The payload element is added only for a 146/86 frame that has a length byte, so
                // a 253 or 254 reply gives a one-element response.
                if (msg.Count > 2 && msg[0] == 146 && msg[1] == 86)
                {
                    byte bLength = msg[2];
                    
                    // Example: length 2 takes SubArray(3, 2), the two bytes after the header;
                    // length 0 still adds an empty array so the payload slot exists.
                    if (bLength > 0)
                    {
                        response.Add(msg.SubArray(3, bLength));
                    }
                    else
                    {
                        response.Add(new CByteArray());
                    }
                }

                return MSG_RESULT.MSG_OK;
            }
            else
            {
                return MSG_RESULT.MSG_WRONG_DIRECTION;
            }
        }
        #endregion
    }
}
