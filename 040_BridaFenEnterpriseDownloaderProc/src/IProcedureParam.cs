using System;

namespace BridaFen.Enterprise.Downloader.Procedures
{
    public interface IProcedureParam
    {
        /// <summary>
        /// In the shown procedures this holds the position as text, such as "0", and signatures
        /// show it as "arg0".
        /// </summary>
        string ID { get; }

        /// <summary>
        /// Zero-based index of the parameters received.
        /// This property is of value to the consumer of the information
        /// as the indexes give size information about the underlying structures
        /// that were represented.  Once composed into a single type the 
        /// size information is not available, so a consumer should use the
        /// index of the parameter to determine the actual size of the
        /// underlying types.
        /// </summary>
        int Index { get; }

        Type ParamType { get; }

        /// <summary>
        /// When false, a null value should fail the type check for this position.
        /// </summary>
        bool CanBeNull { get; }

        object Value { get; }
    }
}
