using System;
using System.Windows.Forms;

namespace MelraRio
{
    /// <summary>
    /// Extension methods that save and restore a grid's selected row and scroll position around a refill, and select
    /// the row under a right click before its context menu opens.
    /// </summary>
    public static class DataGridViewUtilities
    {
        /// <summary>
        /// Returns the index of the current row when it is selected, else of the first selected
        /// row, or -1 for a null grid or no selection.
        /// </summary>
        public static int GetSelectedRowIndex(this DataGridView dataGridView)
        {
            if (dataGridView == null || dataGridView.SelectedRows.Count == 0)
                return (-1);
            if (dataGridView.CurrentRow != null && dataGridView.CurrentRow.Selected)
                return dataGridView.CurrentRow.Index;
            return dataGridView.SelectedRows[0].Index;
        }

        /// <summary>
        /// Returns the lowest selected row index, or -1 for a null grid or no selection.
        /// </summary>
        public static int GetTopSelectedRowIndex(this DataGridView dataGridView)
        {
            if (dataGridView == null || dataGridView.SelectedRows.Count == 0)
                return (-1);
            int top = int.MaxValue;
            foreach (DataGridViewRow row in dataGridView.SelectedRows)
                top = Math.Min(top, row.Index);
            return top;
        }

        public static int GetFirstDisplayedRowIndex(this DataGridView dataGridView)
        {
            if (dataGridView == null)
                return (-1);
            return dataGridView.FirstDisplayedScrollingRowIndex;
        }

        /// <summary>
        /// Indexes past the end are clamped to the last row, as in ListViewUtilities.SetSelected.
        /// With no rows both become -1, and nothing is selected or scrolled.
        /// </summary>
        public static void SetSelected(this DataGridView dataGridView, int selectedIndex, int firstDisplayedIndex)
        {
            if (selectedIndex >= dataGridView.Rows.Count)
                selectedIndex = dataGridView.Rows.Count - 1;

            if (firstDisplayedIndex >= dataGridView.Rows.Count)
                firstDisplayedIndex = dataGridView.Rows.Count - 1;

            if (selectedIndex >= 0)
            {
                DataGridViewRow row = dataGridView.Rows[selectedIndex];
                DataGridViewCell cell = FirstVisibleCell(row);
                if (cell != null)
                    dataGridView.CurrentCell = cell;
                row.Selected = true;
            }

            if (firstDisplayedIndex >= 0 && dataGridView.Rows[firstDisplayedIndex].Visible)
                dataGridView.FirstDisplayedScrollingRowIndex = firstDisplayedIndex;
        }

        /// <summary>
        /// On a right click over a row that is not selected, that row becomes the only selection and
        /// the current row; a right click on a selected row keeps the selection as it is.
        /// </summary>
        public static void HandleMouseDownRightClick(this DataGridView dataGridView, MouseEventArgs e)
        {
            if (e.Button != MouseButtons.Right)
                return;

            DataGridView.HitTestInfo hit = dataGridView.HitTest(e.X, e.Y);
            if (hit.RowIndex < 0)
                return;

            DataGridViewRow row = dataGridView.Rows[hit.RowIndex];
            if (row.Selected)
                return;

            dataGridView.ClearSelection();
            DataGridViewCell cell = (hit.ColumnIndex >= 0 && row.Cells[hit.ColumnIndex].Visible) ? row.Cells[hit.ColumnIndex] : FirstVisibleCell(row);
            if (cell != null)
                dataGridView.CurrentCell = cell;
            row.Selected = true;
        }

        private static DataGridViewCell FirstVisibleCell(DataGridViewRow row)
        {
            foreach (DataGridViewCell cell in row.Cells)
            {
                if (cell.Visible)
                    return cell;
            }
            return null;
        }
    }
}
