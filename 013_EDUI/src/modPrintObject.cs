/*
 * Collections of name/value items and headed groups used to build printed output.
 */
namespace EDUI
{
    using System.Collections;

    public class PrintObject : PrintItemGroup
    {
        public PrintObject()
        {
        }
    }
    public class PrintItems : SortedList
    {
        /// <summary>
        /// NoCompare never reports two names as equal, so Add accepts repeated names without
        /// throwing, and items stay in the order they were added.
        /// </summary>
        public PrintItems() : base(new NoCompare())
        {
        }

        public void Add(PrintItem value)
        {
            // Keys items by Name; a null Name is rejected by SortedList with an exception.
            base.Add(value.Name, value);
        }

        public PrintItem this[int index]
        {
            get
            {
                // Looks up by position, which follows the order of addition.
                return (PrintItem)this.GetByIndex(index);
            }
        }

        /// <summary>
        /// NoCompare never reports a match, so the name is sought among the keys in order: the
        /// first item of that name is read or replaced, and a name not there is appended.
        /// </summary>
        public PrintItem this[object key]
        {
            get
            {
                int index = IndexOfName(key);
                return (index < 0) ? null : (PrintItem)this.GetByIndex(index);
            }
            set
            {
                int index = IndexOfName(key);
                if (index < 0)
                    base[key] = value;
                else
                    this.SetByIndex(index, value);
            }
        }

        /// <summary>
        /// Linear search using object.Equals, needed because a keyed lookup through NoCompare would
        /// never find a match.
        /// </summary>
        private int IndexOfName(object key)
        {
            for (int i = 0; i < this.Count; i++)
            {
                if (object.Equals(this.GetKey(i), key))
                    return i;
            }
            return -1;
        }
    }

    /// <summary>
    /// Groups are kept sorted by header with StringNumberCompare, so "Zone 9" comes before "Zone
    /// 10".
    /// </summary>
    public class PrintItemGroups : SortedList
    {
        public PrintItemGroups() : base(new StringNumberCompare())
        {
        }

        /// <summary>
        /// Lets a caller supply another ordering for the keys.
        /// </summary>
        public PrintItemGroups(IComparer comparer) : base(comparer)
        {
        }

        public void Add(PrintItemGroup value)
        {
            string key = value.Header;
            // Appends spaces until the key is unique, so adding a second group headed "Zone 2"
            // stores it as "Zone 2 " instead of throwing.
            while (this.ContainsKey(key))
            {
                key = key + " ";
            }
            base.Add(key, value);
        }

        public PrintItemGroup this[int index]
        {
            get
            {
                return (PrintItemGroup)this.GetByIndex(index);
            }
        }

        public PrintItemGroup this[object key]
        {
            get
            {
                // Returns null when no group has this key.
                return (PrintItemGroup)base[key];
            }
            set
            {
                // Adds the group or replaces an existing one, without the space suffixing that Add
                // applies.
                base[key] = value;
            }
        }
    }

    /// <summary>
    /// Simple name/value text pair stored in PrintItems.
    /// </summary>
    public class PrintItem
    {
        private string _name;
        private string _value;

        public PrintItem()
        {
        }

        public PrintItem(string Name, string Value)
        {
            this.Name = Name;
            this.Value = Value;
        }

        public string Name
        {
            get
            {
                return this._name;
            }
            set
            {
                this._name = value;
            }
        }

        public string Value
        {
            get
            {
                return this._value;
            }
            set
            {
                this._value = value;
            }
        }
    }
}
