using System;
using System.Collections;

namespace CommonTools.Collections.Interfaces
{
    /// <summary>
    /// Raised after a named value was changed.
    /// </summary>
    public delegate void NamedValueChangedEventHandler( string name, object oldValue, object newValue );

    /// <summary>
    /// Values by name, in the order the names were added. Written from CNamedValues.
    /// </summary>
    public interface INamedValues : ICollection
    {
        object this[ int index ] { get; set; }
        object this[ string name ] { get; set; }
        void Add( string name, object value );
        event NamedValueChangedEventHandler NamedValueChangedEvent;
    }
}
