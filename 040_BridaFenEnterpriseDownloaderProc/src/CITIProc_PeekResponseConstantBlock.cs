using System;

namespace BridaFen.Enterprise.Downloader.Procedures
{
    /// <summary>
    /// PEEK_RESPONSE_CONSTANT_BLOCK 
    ///<parameter>IByteArray startAddress  Address in NX584E memory of the block of constants.  All bytes have their accumulated XOR check computed and returned in the response at the end and then if this block completed the entire image the value is returned in the Panel information block which is read at Upload 3 time as DownloadCheckSum.  The host application which had previously successfully peek-ed the 24KB block of RAM used for downloadCheckSum accumulation (Actually the first 40 bytes of the block is all that is being used.) has the opportunity of comparing the running totals that are returned in the responses to the commands that have been canned to perform the work of the download instead of having a string of peek requests sent from the host directly.</parameter>
    ///<parameter>uint16 lengthOfBlock  (0.27 and later) How long is the repeating block of this startAddress.  If the lower left hand corner of the 8x5 section had address X then the next block in memory (if the block is coded one dimensionally) would start at address X+50.</parameter>
    ///<parameter>byte valueOfConstantBlock  The value to be replicated lengthOfBlock times.  The next host request's responseCode byte gets the XOR delivered by this scan effort.</parameter>
    /// </summary>
    public class CITIProc_PeekResponseConstantBlock : CProcedureResponse
    {
        /// <summary>
        /// The base constructor calls the overridden Init, so the three counts are in place before
        /// any insert.
        /// </summary>
        public CITIProc_PeekResponseConstantBlock()
        { 
        }

        protected override void Init()
        {
            base.Init();

            Name = "PEEK_RESPONSE_CONSTANT_BLOCK";
            // Exactly three parameters, in this order: start address, block length and the
            // constant byte value.
            MaxParams = 3;
            MinParams = 3;
        }

        /// <summary>
        /// Every insert or replace is checked here against the type fixed for its position; a
        /// mismatch throws and the value is not stored.
        /// </summary>
        protected override void OnSet(int index, object oldValue, object newValue)
        {
            base.OnSet(index, oldValue, newValue);

            CProcedureParam param = new CProcedureParam();

            Type newType = null;
            if (newValue != null)
                newType = newValue.GetType();

            switch (index)
            {
                // Index 0 is checked as UInt16, whatever the summary and SignatureParams call it.
                case 0:
                    param.ID = index.ToString();
                    param.Index = index;
                    param.ParamType = typeof(UInt16);
                    param.CanBeNull = false;
                    break;
                case 1:
                    param.ID = index.ToString();
                    param.Index = index;
                    param.ParamType = typeof(UInt16);
                    param.CanBeNull = false;
                    break;
                case 2:
                    param.ID = index.ToString();
                    param.Index = index;
                    // The single byte that is repeated lengthOfBlock times.
                    param.ParamType = typeof(byte);
                    param.CanBeNull = false;
                    break;
                default:
                    break;
            }

            if (!param.ValidateType(newValue))
            {
                throw new CProcedureParamTypeException(this, param, newType);
            }
        }
        /// <summary>
        /// Fixed text written to match the summary's parameter list; it is not generated from the
        /// type checks in OnSet.
        /// </summary>
        protected override string SignatureParams
        {
            get
            {
                return "IByteArray startAddress, uint16 lengthOfBlock, byte valueOfConstantBlock";
            }
        }
    }
}
