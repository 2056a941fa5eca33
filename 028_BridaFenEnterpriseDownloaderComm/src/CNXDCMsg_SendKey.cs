/*
 * Builds the transmit-only send-key frame, which has no direct-connect number and does not use
 * MsgBody or base.CreateMsg. CreateMsg clears the output array and fills it with 25 zero bytes. It
 * puts 0x7E in byte 0, copies the key sequence from request item 0 starting at byte 1, and returns
 * true.
 */
using CommonTools.Collections;
using BridaFen.Enterprise.Downloader.Procedures;
using BridaFen.Enterprise.Downloader.Procedures.NXDC_Procedures;

namespace BridaFen.Enterprise.Downloader.Communications.NXDC_Protocol
{
	/// <summary>
	/// Summary description for CNXDCMsg_SendKey.
	/// </summary>
    public class CNXDCMsg_SendKey : CNXDCMsg
    {
        #region Member Variables
        /// <summary>
        /// 0x19 is 25 bytes: the 0x7E in byte 0 plus 24 bytes after it; any bytes not covered by
        /// the key sequence stay zero.
        /// </summary>
        private const byte BLOCK_LENGTH_DEFAULT = 0x19;
        #endregion


        #region Construction/Destruction
        /// <summary>
        /// Constructor.
        /// </summary>
        public CNXDCMsg_SendKey()
            : base()
        {
        }
        #endregion


        #region Override Properties
        protected override bool HasDCMessageNumber
        {
            get { return false; }
        }

        public override string Name
        {
            get { return "SendKey"; }
        }

        protected override byte DefaultBlockLength
        {
            get { return BLOCK_LENGTH_DEFAULT; }
        }

        public override bool CanBeReceived
        {
            get { return false; }
        }

        public override bool CanBeTransmitted
        {
            get { return true; }
        }
        #endregion


        #region Override Methods
        public override bool CreateMsg(IProcedureRequest req, IByteArray msg)
        {
			// BUILD THE FIRST PART (KEY SEQUENCE)
			msg.Clear();
			msg.Capacity = BLOCK_LENGTH_DEFAULT;		// RESERVE THE FULL CAPACITY UP FRONT
			msg.AddRange(BLOCK_LENGTH_DEFAULT, 0);	// THEN ACTUALLY ADD THE SPACE TO THE ACTIVE CAPACITY

			msg[0] = 0x7E;

			// Item 0 must be an IByteArray; a shorter sequence leaves the tail of the frame
			// zero-filled.
			IByteArray	data = (IByteArray) req[0];
			msg.SetRange(1, data);
			return true;
        }
        #endregion
    }
}
