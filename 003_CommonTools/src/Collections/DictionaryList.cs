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

        /// <summary>
        /// The item with this key; default (null) when there is none.
        /// </summary>
        public new V this[K key]
        {
            get { return Contains(key) ? base[key] : default(V); }
        }
    }
}
