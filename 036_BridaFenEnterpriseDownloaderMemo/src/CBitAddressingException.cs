/*
 * Exception type whose default message says bit addressing must match to compare two addresses;
 * each constructor calls the inherited TraceException once the base is built.
 */
using System;

using CommonTools.Exceptions;

namespace BridaFen.Enterprise.Downloader.MemoryTools
{
    public class CBitAddressingException : CTraceException
    {
        public CBitAddressingException()
            : base("BitAddressing must be the same to compare two addresses.")
        {
            TraceException();
        }

        public CBitAddressingException(string message, Exception inner)
            : base(message, inner)
        {
            TraceException();
        }
    }
}
