/*
 * A keyed collection base that ignores the requested index. It inserts each new item before the
 * first existing item whose key compares greater, using KeyComparer.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace PanelDefinition2
{
	/// <summary>
	/// Keyed collection that keeps its items ordered by key.
	/// </summary>
	public abstract class SortedKeyedCollection<TKey, TItem> : KeyedCollection<TKey, TItem>
	{
		protected SortedKeyedCollection()
		{
		}

		protected virtual IComparer<TKey> KeyComparer
		{
			get
			{
				return Comparer<TKey>.Default;
			}
		}

		protected override void InsertItem(int index, TItem item)
		{
			index = Count;
			for (int i = 0; i < Count; i++)
			{
				TItem existing = this[i];
				if (KeyComparer.Compare(GetKeyForItem(item), GetKeyForItem(existing)) < 0)
				{
					index = i;
					break;
				}
			}
			base.InsertItem(index, item);
		}

		/// <summary>
		/// Replacing an item removes it and reinserts it in sorted order, so it may end up at a
		/// different index.
		/// </summary>
		protected override void SetItem(int index, TItem item)
		{
			RemoveAt(index);
			InsertItem(index, item);
		}
	}
}
