using System;

namespace CommonTools.Collections.Interfaces
{
    /// <summary>
    /// Key and value of one entry. Written from CKeyValuePair.
    /// </summary>
    public interface IKeyValuePair
    {
        string Key { get; }
        Object Value { get; set; }
    }
}
