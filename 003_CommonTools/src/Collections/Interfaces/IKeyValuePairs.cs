using System;
using System.Collections;

namespace CommonTools.Collections.Interfaces
{
    /// <summary>
    /// Keyed list of IKeyValuePair. Written from CKeyValuePairs; the indexers return the values.
    /// </summary>
    public interface IKeyValuePairs : ICollection
    {
        object this[ int index ] { get; }
        object this[ string key ] { get; }
        IKeyValuePair GetKeyValuePair( int index );
        IKeyValuePair GetKeyValuePair( string key );
        bool Contains( string key );
        bool Contains( IKeyValuePair pair );
        int IndexOf( IKeyValuePair pair );
        void Add( IKeyValuePair pair );
        void Remove( string key );
    }
}
