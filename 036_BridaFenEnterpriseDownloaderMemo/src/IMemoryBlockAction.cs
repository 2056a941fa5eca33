using System;
using System.Collections;
using CommonTools.Collections;

namespace BridaFen.Enterprise.Downloader.MemoryTools
{
    /// <summary>
    /// Each value names one planned device memory operation; GET_MODIFY_SET_MEMORY reads a block
    /// before writing it back.
    /// </summary>
    public enum MemoryAction
    {
        GET_MEMORY,
        SET_MEMORY,
        GET_MODIFY_SET_MEMORY,
        UPLOAD_SET_MEMORY
    }
    public interface IMemoryBlockAction : IMemoryBlock, IByteArray, ICollection, IEnumerable, ICloneable
    {
        MemoryAction Action { get; }
        bool Equals(IMemoryBlockAction value);

        /// <summary>
        /// Result count for this action, settable so it can be filled in after the action runs.
        /// </summary>
        int ActionResult { get; set; }
    }
}
