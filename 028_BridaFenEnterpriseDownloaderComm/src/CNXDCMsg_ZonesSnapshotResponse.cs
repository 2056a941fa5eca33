/*
 * Turns a received zones snapshot block into a procedure response; this handler only receives.
 * CreateResponse goes on only when the pending request is a zones snapshot request. ParseMsg then
 * un-stuffs the bytes, sets the block length, validates the block and copies the data part into
 * Data. That array is added to a new response only when parsing returns MSG_OK.
 */
using System;
using CommonTools;
using CommonTools.Collections;
using BridaFen.Enterprise.Downloader.Procedures;
using BridaFen.Enterprise.Downloader.Procedures.NXDC_Procedures;

namespace BridaFen.Enterprise.Downloader.Communications.NXDC_Protocol
{
    public class CNXDCMsg_ZonesSnapshotResponse : CNXDCMsg, IMsgHandler
    {
        protected const byte FIELD_OFFSET_DATA = 3;

        private const byte BLOCK_LENGTH_DEFAULT = 10;

        private IByteArray m_Data;

        public CNXDCMsg_ZonesSnapshotResponse()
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
            get { return DirectConnectMessage.ZonesSnapshotResponse; }
        }

        protected IByteArray Data
        {
            get
            {
                // Data is created lazily, so reading it never returns null.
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

            // If the request type does not match, the message is left unparsed, the result stays
            // MSG_ERR and response stays null.
            if (request as CNXDCProc_ZonesSnapshotRequest != null)
            {
                ret = ParseMsg(msg);

                if (ret == MSG_RESULT.MSG_OK)
                {
                    response = new CNXDCProc_ZonesSnapshotResponse();
                    response.Add(Data);
                }
            }
            return (ret);
        }

        public override MSG_RESULT ParseMsg(IByteArray msg)
        {
            // Remove PDG message byte stuffing, if there is any 0xFF within the response block.
            UnByteStuff(msg);

            // The order matters: stuffing is removed first, so the length and the validation that
            // follow see the real block bytes.
            SetVariableBlockLength(msg);

            MSG_RESULT ret = ValidateDefault(msg);

            if (ret == MSG_RESULT.MSG_OK)
            {
                // The data starts at offset 3; with the default BlockLength of 10, the second
                // argument here is 9.
                Data = msg.SubArray(FIELD_OFFSET_DATA, BlockLength - 1);
            }
            return (ret);
        }

        public override bool CreateMsg(IProcedureRequest request, IByteArray msg)
        {
            // Returns false every time, since this type is receive-only.
            return (false);
        }

        #endregion
    }
}
