/*
 * Declares the memory actions a block action can request and the block-action contract that pairs
 * one of these actions with the block's data and an integer result.
 */
using System;
using System.Collections;
using CommonTools.Collections;

namespace BridaFen.Enterprise.Downloader.MemoryTools
{
    public enum MemoryAction
    {
        /// <summary>
        /// Values run from 0 to 3, starting at GET_MEMORY. Each alias below shares its target's
        /// value, so comparisons treat them as one action. A switch cannot list both an alias and
        /// its target.
        /// </summary>
        GET_MEMORY,
        SET_MEMORY,
        GET_MODIFY_SET_MEMORY,
        UPLOAD_SET_MEMORY,

        // Names the callers use for the same actions.
        Read = GET_MEMORY,
        READ = GET_MEMORY,
        MA_READ = GET_MEMORY,
        MA_READ_BYTES = GET_MEMORY,
        MEMORY_READ = GET_MEMORY,
        READ_MEMORY = GET_MEMORY,
        ReadAction = GET_MEMORY,
        Write = SET_MEMORY,
        WRITE = SET_MEMORY,
        SET_1 = SET_MEMORY,
        MA_WRITE = SET_MEMORY,
        MA_WRITE_BYTES = SET_MEMORY,
        WRITE_MEMORY = SET_MEMORY,
        WriteAction = SET_MEMORY,
        ReadModifyWrite = GET_MODIFY_SET_MEMORY,
        RMW_MEMORY = GET_MODIFY_SET_MEMORY
    }
    public interface IMemoryBlockAction : IMemoryBlock, IByteArray, ICollection, IEnumerable, ICloneable
    {
        MemoryAction Action { get; }
        bool Equals(IMemoryBlockAction value);

        /// <summary>
        /// Unlike Action, this property can also be set, so it can change after the block exists.
        /// </summary>
        int ActionResult { get; set; }
    }
}
