using System;
using System.Collections.Generic;

namespace CommonTools.Collections
{
    /// <summary>
    /// List of items that can also be reached by key. DictionaryList implements it.
    /// </summary>
    public interface IDictionaryList<K, V> : IList<V>
    {
        V this[K key] { get; }
        bool Contains(K key);
        bool ContainsKey(K key);
        bool Remove(K key);
    }
}
