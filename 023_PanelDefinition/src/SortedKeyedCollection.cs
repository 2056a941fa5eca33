/*
 * Stores items under a key that each subclass derives through GetKeyForItem. Every item is kept in
 * a SortedDictionary and in a SortedList that share one comparer. Lookups by key go through the
 * dictionary, while positions come from the sorted list, so index i always means the i-th key in
 * comparer order, not the insertion order. Add, Insert, Remove, RemoveAt and the index setter all
 * pass through the protected virtual InsertItem, RemoveItem and SetItem, which keep the two stores
 * holding the same keys.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace PanelDefinition
{
   public abstract class SortedKeyedCollection<TKey, TItem> : IList<TItem>
   {
      protected SortedKeyedCollection() : this(null) { }
      /// <summary>
      /// A null comparer falls back to Comparer&lt;TKey&gt;.Default, and CreateDictionary then
      /// rebuilds both stores with that comparer so that key lookups and sorted positions agree.
      /// </summary>
      protected SortedKeyedCollection(IComparer<TKey> comparer)
      {
         if (comparer == null)
            comparer = Comparer<TKey>.Default;

         this.comparer = comparer;
         CreateDictionary();
      }
      /// <summary>
      /// Every add, remove, contains and index lookup calls this, so it must return the same key
      /// for an item for as long as the item is stored.
      /// </summary>
      protected abstract TKey GetKeyForItem(TItem item);
      private IComparer<TKey> comparer;
      /// <summary>
      /// Supplies positions: keys.Keys[i] is the i-th key in sort order, and GetKeyByIndex reads
      /// it.
      /// </summary>
      protected SortedList<TKey, TItem> keys = new SortedList<TKey, TItem>();
      /// <summary>
      /// Holds the items for lookup by key and supplies Count.
      /// </summary>
      protected SortedDictionary<TKey, TItem> dict;

      protected TKey GetKeyByIndex(int index)
      {
         return (keys.Keys[index]);
      }

      protected TItem GetItemByIndex(int index)
      {
         return (dict[GetKeyByIndex(index)]);
      }

      /// <summary>
      /// dict.Add runs first, so a duplicate or null key throws before the sorted list changes, and
      /// the two stores stay in step.
      /// </summary>
      private void AddKey(TKey key, TItem item)
      {
         if (dict == null) CreateDictionary();

         dict.Add(key, item);
         keys.Add(key, item);
      }

      /// <summary>
      /// Re-keys a stored item. GetKeyForItem must still return the old key when this is called,
      /// because the existence check and the comparison both use it. The new key is added before
      /// the old key is removed, so a clash with an existing key throws while the item is still
      /// stored under its old key.
      /// </summary>
      protected void ChangeItemKey(TItem item, TKey newKey)
      {
         //check if the item exists in the collection
         if (!ContainsItem(item))
            throw new ArgumentException("Item does not exist");

         TKey Key = GetKeyForItem(item);

         if (comparer.Compare(Key, newKey) != 0)
         {
            if (newKey != null) AddKey(newKey, item); //add the new key

            if (Key != null)
               Remove(Key);
         }
      }

      private bool ContainsItem(TItem item)
      {
         TKey key = GetKeyForItem(item);
         TItem storedItem;
         // Succeeds only when the key is present and the stored item equals the given one under
         // default equality, so a different item that shares the key does not count.
         return ((dict.TryGetValue(key, out storedItem) && EqualityComparer<TItem>.Default.Equals(storedItem, item)));
      }


      private void CreateDictionary()
      {
         dict = new SortedDictionary<TKey, TItem>(comparer);
         keys = new SortedList<TKey, TItem>(comparer);
      }

      protected virtual void ClearItems()
      {
         if (dict != null)
            dict.Clear();
         keys.Clear();
      }
      /// <summary>
      /// The index argument is not read: the item's position follows from its key. For example,
      /// adding keys 3, 1 and 2 puts key 1 at index 0.
      /// </summary>
      protected virtual void InsertItem(int index, TItem item)
      {
         TKey key = GetKeyForItem(item);
         AddKey(key, item);
      }
      protected virtual bool RemoveItem(TItem item)
      {
         TKey key = GetKeyForItem(item);
         return RemoveItem(key);
      }
      protected virtual bool RemoveItem(int index)
      {
         TKey key = GetKeyByIndex(index);
         return RemoveItem(key);
      }
      /// <summary>
      /// The key is removed from the sorted list only if it is there, and the result reports
      /// whether the dictionary held it, so an absent key returns false.
      /// </summary>
      protected virtual bool RemoveItem(TKey key)
      {
         if (key == null) throw new ArgumentNullException("key");

         if (keys.ContainsKey(key)) keys.Remove(key);
         return dict.Remove(key);
      }
      /// <summary>
      /// An equal key overwrites the item in both stores. A different key adds the item under the
      /// new key and then drops the old one, so the item can move to another index.
      /// </summary>
      protected virtual void SetItem(int index, TItem item)
      {
         TKey newKey = GetKeyForItem(item);
         TKey oldKey = GetKeyByIndex(index);

         if (comparer.Compare(oldKey, newKey) == 0)
         {
            if (newKey != null)
            {
               dict[newKey] = item;
               keys[newKey] = item;
            }
         }
         else
         {
            if (newKey != null) AddKey(newKey, item);
            if (oldKey != null) Remove(oldKey);
         }
      }

      public void Add(TItem item)
      {
         // Count is passed as the index, but the position still comes from the key.
         InsertItem(Count, item);
      }
      public void Clear()
      {
         ClearItems();
      }
      public bool Contains(TKey key)
      {
         if (key == null) throw new ArgumentNullException("key");
         return (dict.ContainsKey(key));
      }
      public bool Contains(TItem item)
      {
         return ContainsItem(item);
      }

      public void CopyTo(System.Array array, int index)
      {
         // Copies the dictionary values, which come out in key order.
         dict.Values.CopyTo(array as TItem[], index);
      }

      public void CopyTo(TItem[] array, int index)
      {
         dict.Values.CopyTo(array, index);
      }

      public int Count
      {
         get { return dict.Count; }
      }
      public int IndexOfKey(TKey key)
      {
         // Returns the sorted position of the key, or -1 if the key is absent. For keys "a", "b"
         // and "c", IndexOfKey("c") is 2.
         return keys.IndexOfKey(key); // index is Sorted
      }
      public int IndexOfValue(TItem item)
      {
         return IndexOfKey(GetKeyForItem(item));
      }

      /// <summary>
      /// Finds the position through the item's key, so any item with the same key reports that
      /// index.
      /// </summary>
      public int IndexOf(TItem item)
      {
         return IndexOfKey(GetKeyForItem(item));
      }
      public void Insert(int index, TItem item)
      {
         InsertItem(index, item);
      }
      public void RemoveAt(int index)
      {
         RemoveItem(index);
      }
      public bool Remove(TItem item)
      {
         return RemoveItem(item);
      }
      public bool Remove(TKey key)
      {
         return RemoveItem(key);
      }

      public IComparer<TKey> Comparer
      {
         get { return comparer; }
      }

      protected IDictionary<TKey, TItem> Dictionary
      {
         get { return dict; }
      }

      public TItem this[TKey key]
      {
         get
         {
            if (key == null) throw new ArgumentNullException("key");
            return dict[key];
         }
      }
      public TItem this[int index]
      {
         get
         {
            // The index is resolved to a key through the sorted list, so an index outside 0 to
            // Count-1 throws from that lookup.
            return dict[GetKeyByIndex(index)];
         }
         set
         {
            SetItem(index, value);
         }
      }

      /// <summary>
      /// The non-generic enumerator yields the items in key order, as the generic one does.
      /// </summary>
      System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
      {
         return GetEnumerator();
      }

      #region IList<TItem> Members

      public IEnumerator<TItem> GetEnumerator()
      {
         // Yields the items in key order from the sorted list.
         return keys.Values.GetEnumerator();
      }

      #endregion

      #region ICollection<TItem> Members

      bool ICollection<TItem>.IsReadOnly
      {
         get { return false; }
      }

      #endregion
   }
}
