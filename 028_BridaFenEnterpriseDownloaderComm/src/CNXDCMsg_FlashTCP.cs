/*
 * Transmit-only handler named "FlashTCP" that builds a raw packet rather than a framed NXDC
 * message. CreateMsg replaces msg with the byte 0x92 and the byte in req[0]. When req has a second
 * entry, it appends that byte array's count followed by its bytes. No start character, checksum or
 * stuffing is added. With no message number, the inherited BlockLength setter never reads the
 * throwing DCMessageNumber, and the overridden Name avoids it too.
 */
using System;
using System.Collections.Generic;
using CommonTools.Collections;
using BridaFen.Enterprise.Downloader.Procedures;

namespace BridaFen.Enterprise.Downloader.Communications.NXDC_Protocol
{
    /// <summary>
    /// Note: Custom Field Names Used to transmit a packet to flash 
    /// </summary>
    public class CNXDCMsg_FlashTCP : CNXDCMsg
    {
        public override string Name { get { return "FlashTCP"; } }
        public override bool CanBeTransmitted { get { return true; } }
        public override bool CanBeReceived{ get { return false;} }
        protected override DirectConnectMessage DCMessageNumber
        {
            get
            {
                return base.DCMessageNumber;
            }
        }

        protected override bool HasDCMessageNumber
        {
            get
            {
                return false;
            }
        }

        #region MsgHandler implementations

        public override bool CreateMsg(IProcedureRequest req, IByteArray msg)
        {
            msg.Clear();
            const byte FlashWrite = 0x92;
            msg.Add(FlashWrite);
            msg.Add((byte)req[0]);
            if (req.Count > 1)
            {
                IByteArray fileType = (IByteArray)req[1];
                // The count is cast to byte, so only its low 8 bits are kept; for example, 300 is
                // sent as 44.
                msg.Add((byte)fileType.Count);
                msg.AddRange(fileType);
            }
            return true;
        }
         
        #endregion
        #region Instance Methods
        /// <summary>
        /// Splits the length into four bytes, most significant first. Multiplication binds tighter
        /// than the shift, so 3 * 8 means a shift of 24. For example, 70000 (0x00011170) gives
        /// 0x00, 0x01, 0x11, 0x70.
        /// </summary>
        public static IByteArray GetBytesFromFileLength(UInt32 fileLength)
        {
            CByteArray byteArray = new CByteArray();
            byteArray.Add((byte)((fileLength & 0xFF000000) >> 3 * 8));
            byteArray.Add((byte)((fileLength & 0x00FF0000) >> 2 * 8));
            byteArray.Add((byte)((fileLength & 0x0000FF00) >> 1 * 8));
            byteArray.Add((byte)(fileLength & 0x000000FF));
            return byteArray;
        }
        #endregion
    }
}
