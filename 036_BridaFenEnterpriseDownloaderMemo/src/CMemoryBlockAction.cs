/*
 * A memory block that also carries the action to perform on it and an integer result code. The
 * result starts at ACTIONRESULT_NONE (-1) and stays there until a caller sets ActionResult. The
 * byte-and-bit constructor wraps its arguments in a new CMemoryAddress and passes them to the
 * address constructor, whose base call sizes the data buffer.
 */
using System;

using CommonTools.Collections;

namespace BridaFen.Enterprise.Downloader.MemoryTools
{
    public class CMemoryBlockAction : CMemoryBlock, IMemoryBlockAction
    {
        public CMemoryBlockAction(byte addressing, int bitaddress, int bitsize, string memoryType, MemoryAction action)
            : this (new CMemoryAddress (addressing, bitaddress), bitsize, memoryType, action)
        {
        }

        public CMemoryBlockAction(IMemoryAddress address, int bitsize, string memoryType, MemoryAction action)
            : base (address, bitsize, memoryType)
        {
            this.SetAction (action);
            m_ActionResult = ACTIONRESULT_NONE;
        }
      
        public MemoryAction Action
        {
            get { return m_Action; }
        }

        public int ActionResult
        {
            get { return this.m_ActionResult; }
            set { this.m_ActionResult = value; }
        }

        /// <summary>
        /// Returns false at the first differing action, result, bit address, byte size, memory
        /// type, start bit or end bit, and only then defers to the base Equals.
        /// </summary>
        public bool Equals(IMemoryBlockAction value)
        {
            if (this.Action != value.Action)
                return false;
            if (this.ActionResult != value.ActionResult)
                return false;
            if (this.Address.BitAddress != value.Address.BitAddress)
                return false;
            if (this.ByteSize != value.ByteSize)
                return false;
            if (this.MemoryType != value.MemoryType)
                return false;
            if (this.StartBitAddress != value.StartBitAddress)
                return false;
            if (this.EndBitAddress != value.EndBitAddress)
                return false;

            return base.Equals(value);
        }

        /// <summary>
        /// Internal, so only this assembly can change the action after construction; the optimized
        /// block uses it to store its derived action and to relabel contained blocks.
        /// </summary>
        internal void SetAction(MemoryAction action)
        {
            m_Action = action;
        }


        protected MemoryAction m_Action;
        protected int m_ActionResult;
        public const int ACTIONRESULT_SUCCESS = 0;
        public const int ACTIONRESULT_NONE = -1;
    }
}
