using System;
using System.Collections;
using System.Windows.Forms;

namespace MelraRio
{
	/// <summary>
	/// Compares two list view items by the text of the sub-item in SortColumn, case-insensitively,
	/// in the order given by Sorting. SortOrder.None leaves the items as they are.
	/// </summary>
	public class ListViewColumnSorter : IComparer
	{
		private int sortColumn = 0;
		private SortOrder sorting = SortOrder.None;
		private CaseInsensitiveComparer comparer = new CaseInsensitiveComparer();

		public int Compare(object x, object y)
		{
			ListViewItem itemX = (ListViewItem)x;
			ListViewItem itemY = (ListViewItem)y;
			// An item with fewer sub-items than SortColumn sorts as empty text.
			string textX = sortColumn < itemX.SubItems.Count ? itemX.SubItems[sortColumn].Text : String.Empty;
			string textY = sortColumn < itemY.SubItems.Count ? itemY.SubItems[sortColumn].Text : String.Empty;

			int result = comparer.Compare(textX, textY);
			if (sorting == SortOrder.Ascending)
				return result;
			if (sorting == SortOrder.Descending)
				return -result;
			return 0;
		}

		public int SortColumn
		{
			get { return sortColumn; }
			set { sortColumn = value; }
		}

		public SortOrder Sorting
		{
			get { return sorting; }
			set { sorting = value; }
		}
	}
}
