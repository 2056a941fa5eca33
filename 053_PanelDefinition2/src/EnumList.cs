/*
 * An ordered collection of EnumPair items keyed by each pair's name. Items can be looked up by
 * name or by position, and adding a second pair with the same name throws. Searches by value scan
 * in order with object.Equals and return the first match.
 */
using System.Collections.ObjectModel;
using System.Collections.Generic;

namespace PanelDefinition2
{
	/// <summary>
	/// Summary description for CEnumMap.
	/// </summary>
	public class EnumList : KeyedCollection<string, EnumPair>
	{
		protected string m_dataType;

		/// <summary>
		/// Default constructor
		/// </summary>
		public EnumList(string dataType)
		{
			m_dataType = dataType;
		}

		#region IDictionary interface
		
		protected override string GetKeyForItem(EnumPair item)
		{
			return item.name;
		}

		public bool ContainsKey(string key)
		{
			return Contains(key);
		}


		public bool ContainsValue(object value)
		{
			foreach(EnumPair p in this)
			{
				if(object.Equals((object)p.value, value))
					return true;
			}
			return false;
		}

		public int IndexOfKey(string key)
		{
			for(int i=0; i<Count; i++)
			{
				if(this[i].name == key)
					return i;
			}
			return -1;
		}

		public int IndexOfValue(object value)
		{
			for(int i=0; i<Count; i++)
			{
				if(object.Equals((object)this[i].value, value))
					return i;
			}
			return -1;
		}

		#endregion

		/// <summary>
		/// Reorders the underlying list by name using culture-sensitive string comparison. The key
		/// lookup maps names to items, not positions, so it stays valid.
		/// </summary>
		public void Sort()
		{
			List<EnumPair> items = this.Items as List<EnumPair>;
			if (items != null)
			{
				items.Sort(delegate(EnumPair a, EnumPair b) { return a.name.CompareTo(b.name); });
			}
		}
	}
}
