/*
 * Adds multi-column sorting to a BindingList. It builds a comparer from a set of sort
 * descriptions, sorts a copy of the items and writes them back slot by slot. When data binding
 * asks for a single-column sort through ApplySortCore, that request is wrapped in a one-entry
 * description collection and sent down the same ApplySort path. The stored comparer is the only
 * sort state: the sort properties and SortDescriptions all read it, and null means unsorted.
 * Filtering is reported as unsupported.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;


namespace CommonTools.Collections
{
    /// <summary>
    /// http://www.codeproject.com/KB/WPF/FilterableObservableColl.aspx
    /// </summary>
    /// <typeparam name="T"></typeparam>
    public class BindingListView<T> : BindingList<T>, IBindingListView
    {
        /// <summary>
        /// Assigned only after a sort completes, so if sorting throws, the previous sort state is
        /// kept.
        /// </summary>
        private PropertyComparerCollection<T> sorts;

        protected override bool IsSortedCore
        {
            get { return sorts != null; }
        }

        protected override void RemoveSortCore()
        {
            // Only the stored comparer is cleared; the items keep the order the last sort gave
            // them.
            sorts = null;
        }

        protected override bool SupportsSortingCore
        {
            get { return true; }
        }

        protected override ListSortDirection SortDirectionCore
        {
            get
            {
                // With no sort stored, Ascending is reported as a neutral default.
                return sorts == null ? ListSortDirection.Ascending : sorts.PrimaryDirection;
            }
        }

        protected override PropertyDescriptor SortPropertyCore
        {
            get
            {
                return sorts == null ? null : sorts.PrimaryProperty;
            }
        }

        protected override void ApplySortCore(PropertyDescriptor property, ListSortDirection direction)
        {
            // Example: a request to sort one column descending becomes a collection holding the
            // single description (property, Descending).
            var tmp = new[]
            {
                new ListSortDescription(property, direction)
            };
            var sortDescripts = new ListSortDescriptionCollection(tmp);
            ApplySort(sortDescripts);
        }

        public void ApplySort(ListSortDescriptionCollection sortCollection)
        {
            bool oldValue = this.RaiseListChangedEvents;
            // Events are switched off so each SetItem below does not raise its own ListChanged;
            // the finally block restores the caller's setting and sends one reset instead, even if
            // sorting throws.
            this.RaiseListChangedEvents = false;
            try
            {
                var newSort = new PropertyComparerCollection<T>(sortCollection);

                // avoid use of LINQ
                var temp = new List<T>(this);
                // The list itself is untouched until this sort finishes, and the item count is
                // unchanged when the sorted items are written back by index.
                temp.Sort(newSort);

                int i = 0;
                foreach (T o in temp)
                {
                    this.SetItem(i++, o);
                }

                this.sorts = newSort;
            }
            finally
            {
                this.RaiseListChangedEvents = oldValue;
                this.ResetBindings();
            }
        }

        #region IBindingListView Implementation

        public string Filter
        {
            get
            {
                // No filter is ever applied, so the getter reports none, while the setter and
                // RemoveFilter throw, consistent with SupportsFiltering being false.
                return null;
            }
            set
            {
                throw new NotSupportedException();
            }
        }

        public void RemoveFilter()
        {
            throw new NotSupportedException();
        }

        public ListSortDescriptionCollection SortDescriptions
        {
            get { return this.sorts == null ? null : this.sorts.Sorts; }
        }

        public bool SupportsAdvancedSorting
        {
            get { return true; }
        }

        public bool SupportsFiltering
        {
            get { return false; }
        }

        #endregion IBindingListView Implementation
    }
}
