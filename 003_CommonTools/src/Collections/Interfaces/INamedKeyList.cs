using System;
using System.Collections;

namespace CommonTools.Collections.Interfaces
{
    /// <summary>
    /// String-keyed set of INamedKey items. Written from CNamedKeys.
    /// </summary>
    public interface INamedKeyList : ICollection
    {
        String this[ int index ] { get; }
        String this[ string keyName ] { get; }
        String[] KeyNames { get; }
        String PrimaryKeyName { get; set; }
        String PrimaryKey { get; }
        INamedKey GetNamedKey( int index );
        INamedKey GetNamedKey( string keyName );
        void Add( INamedKey nkey );
    }
}
