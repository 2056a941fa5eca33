/*
 * Static helpers that read a ListView's first selected index and top visible index, each -1 when
 * absent, and later reapply them.
 */
using System.Linq;
using System;
using System.Windows.Forms;


namespace MelraRio 
{
    public static class ListViewUtilities
    {
        public static void SetSelected(ListView listView, int selectedIndex, int topIndex)
        {
            // Indexes past the end are clamped to the last item; on an empty list both become -1
            // and nothing changes.
            if (selectedIndex >= listView.Items.Count)
                selectedIndex = listView.Items.Count - 1;

            if (topIndex >= listView.Items.Count)
                topIndex = listView.Items.Count - 1;

            if (selectedIndex >= 0)
            {
                listView.Items[selectedIndex].Selected = true;
                listView.Items[selectedIndex].Focused = true;
            }

            if (topIndex >= 0)
            {
                // Scrolling to the last item first makes EnsureVisible(topIndex) scroll upward, so
                // that item ends as the first visible row: with 100 items and topIndex 40, the
                // view goes to 99 and then back until 40 is at the top.
                listView.EnsureVisible(listView.Items.Count - 1);
                listView.EnsureVisible(topIndex);
            }
        }//vSetSelected

        public static int GetSelectedIndex(ListView listView)
        {
            if (listView != null && listView.SelectedIndices.Count > 0)
                return listView.SelectedIndices[0];
            return (-1);
        }//iGetSelectedIndex

        public static int GetTopItemIndex(ListView listView)
        {
            if ((listView != null) && listView.TopItem != null)
                return listView.TopItem.Index;
            return (-1);
        }//iGetTopItemIndex
    }//class ListViewUtilities
}
