using System;
using System.Collections.ObjectModel;

namespace CommonTools.Collections
{
    /// <summary>
    /// List of items kept in insertion order and indexed by the key each item gives through
    /// GetKeyForItem.
    /// </summary>
    [Serializable]
    public abstract class DictionaryList<K, V> : KeyedCollection<K, V>, IDictionaryList<K, V>
    {
        public bool ContainsKey(K key)
        {
            return Contains(key);
        }
    }
}
