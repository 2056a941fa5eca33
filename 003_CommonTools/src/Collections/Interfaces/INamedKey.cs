using System;

namespace CommonTools.Collections.Interfaces
{
    /// <summary>
    /// Name and value of one key. Written from CNamedKey.
    /// </summary>
    public interface INamedKey
    {
        String KeyName { get; }
        String KeyValue { get; }
    }
}
