/*
 * Turns a received zone status block into a procedure response; this handler only receives.
 * CreateResponse accepts only a pending zone status request. ParseMsg then un-stuffs the bytes,
 * sets the block length, validates the block and copies the data bytes into Data. Only on MSG_OK
 * is Data added to a new response.
 */
using System;
using CommonTools;
using CommonTools.Collections;
using BridaFen.Enterprise.Downloader.Procedures;
using BridaFen.Enterprise.Downloader.Procedures.NXDC_Procedures;

namespace BridaFen.Enterprise.Downloader.Communications.NXDC_Protocol
{
    public class CNXDCMsg_ZoneStatusResponse : CNXDCMsg, IMsgHandler
    {
        protected const byte FIELD_OFFSET_DATA = 3;

        private const byte BLOCK_LENGTH_DEFAULT = 8;

        private IByteArray m_Data;

        public CNXDCMsg_ZoneStatusResponse()
        {
        }

        protected override byte DefaultBlockLength
        {
            get { return BLOCK_LENGTH_DEFAULT; }
        }

        protected override Boolean HasDCMessageNumber
        {
            get { return true; }
        }

        protected override DirectConnectMessage DCMessageNumber
        {
            get { return DirectConnectMessage.ZoneStatus; }
        }

        protected IByteArray Data
        {
            get
            {
                // Created on first read, so callers always get a byte array and never null.
                if (m_Data == null)
                {
                    m_Data = new CByteArray();
                }
                return m_Data;
            }
            set { m_Data = value; }
        }


        #region IMsgHandler Members

        public override bool CanBeReceived
        {
            get { return true; }
        }

        public override bool CanBeTransmitted
        {
            get { return false; }
        }

        public override MSG_RESULT CreateResponse(IByteArray msg, IProcedureRequest request, out IProcedureResponse response)
        {
            response = null;

            MSG_RESULT ret = MSG_RESULT.MSG_ERR;

            // Any other request type skips parsing and returns MSG_ERR, with response left null.
            if (request as CNXDCProc_ZoneStatusRequest != null)
            {
                ret = ParseMsg(msg);

                if (ret == MSG_RESULT.MSG_OK)
                {
                    response = new CNXDCProc_ZoneStatusResponse();
                    response.Add(Data);
                }
            }
            return (ret);
        }

        public override MSG_RESULT ParseMsg(IByteArray msg)
        {
            // Remove PDG message byte stuffing, if there is any 0xFF within the response block.
            UnByteStuff(msg);

            // This is called on the un-stuffed message, so any 0xFF stuffing bytes are gone before
            // the length is set and the block is validated.
            SetVariableBlockLength(msg);

            MSG_RESULT ret = ValidateDefault(msg);

            if (ret == MSG_RESULT.MSG_OK)
            {
                // The copy starts at offset 3 with BlockLength - 1 as its second argument, which
                // is 7 if BlockLength keeps its default of 8.
                Data = msg.SubArray(FIELD_OFFSET_DATA, BlockLength - 1);
            }
            return (ret);
        }

        public override bool CreateMsg(IProcedureRequest request, IByteArray msg)
        {
            // Outgoing messages are never built here, so this always returns false.
            return (false);
        }

        #endregion
    }
}
