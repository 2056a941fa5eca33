using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;

namespace CommonTools.Collections
{
    /// <summary>
    /// Compares two items by the properties of a sort set, in order; the first property that
    /// differs decides. Used by BindingListView.
    /// </summary>
    public class PropertyComparerCollection<T> : IComparer<T>
    {
        private readonly ListSortDescriptionCollection sorts;

        public PropertyComparerCollection(ListSortDescriptionCollection sorts)
        {
            if (sorts == null)
                throw new ArgumentNullException("sorts");
            this.sorts = sorts;
        }

        public ListSortDescriptionCollection Sorts
        {
            get { return sorts; }
        }

        public PropertyDescriptor PrimaryProperty
        {
            get { return sorts.Count == 0 ? null : sorts[0].PropertyDescriptor; }
        }

        public ListSortDirection PrimaryDirection
        {
            get { return sorts.Count == 0 ? ListSortDirection.Ascending : sorts[0].SortDirection; }
        }

        public int Compare(T x, T y)
        {
            foreach (ListSortDescription sort in sorts)
            {
                int result = Comparer.Default.Compare(sort.PropertyDescriptor.GetValue(x), sort.PropertyDescriptor.GetValue(y));
                if (result != 0)
                    return sort.SortDirection == ListSortDirection.Descending ? -result : result;
            }
            return 0;
        }
    }
}
