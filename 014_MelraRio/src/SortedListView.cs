/*
 * A WinForms ListView in Details view that sorts its rows when a column header is clicked and
 * draws a small arrow in the sorted column's header. One ListViewColumnSorter is kept for the
 * control's lifetime and installed as the item sorter on the first click. The click handler first
 * rewrites the previous sort column's header image, then sets the arrow on the new column through
 * SetColumnInfo, which sends LVM_SETCOLUMN to the native control and repaints the header. It also
 * saves and restores the selected and top visible item through ListViewUtilities.
 */
using System;
using System.Runtime.InteropServices;
using System.Drawing;
using System.Windows.Forms;
namespace MelraRio
{
  public class SortedListView :ListView
  {  
    private int iTop;
    private int iSelected;
     
    ImageList arrowImages = new System.Windows.Forms.ImageList();
    private ListViewColumnSorter lvcs = new ListViewColumnSorter();
    private bool m_bImageOnRight = true;
        
    public SortedListView(){
      View = View.Details;
      FullRowSelect = true;
      GridLines = true;
      HideSelection=false;
      // Two 16x16 arrows are drawn on a magenta background that is then made transparent. The
      // first has its widest line at y=9, narrowing up to the point at y=6 (image 0). The second
      // is mirrored, widest at y=6 and pointing down (image 1).
      Image arrow = new Bitmap(16,16);
      ((Bitmap)arrow).MakeTransparent(Color.Magenta);
      Graphics g = Graphics.FromImage(arrow);
      Pen p = new Pen(SystemBrushes.ControlDarkDark);
      g.FillRectangle(Brushes.Magenta,0,0,15,15);
	  g.DrawLine(p,4,9,10,9);
	  g.DrawLine(p,5,8,9,8);
	  g.DrawLine(p,6,7,8,7);
	  g.DrawLine(p,7,6,7,7);
      ((Bitmap)arrow).MakeTransparent(Color.Magenta);
      arrowImages.Images.Add(arrow);

      arrow = new Bitmap(16,16);
      ((Bitmap)arrow).MakeTransparent(Color.Magenta);
      g = Graphics.FromImage(arrow);
      g.FillRectangle(Brushes.Magenta,0,0,15,15);
	  g.DrawLine(p,4,6,10,6);
	  g.DrawLine(p,5,7,9,7);
	  g.DrawLine(p,6,8,8,8);
	  g.DrawLine(p,7,9,7,8);
      ((Bitmap)arrow).MakeTransparent(Color.Magenta);
      arrowImages.Images.Add(arrow);

      SmallImageList = arrowImages;
    }
    
    #region Columns...

    protected override void OnColumnClick(ColumnClickEventArgs e)
    {
      // The sorter is installed on the first click, so rows keep their insertion order until a
      // header is clicked.
      if (ListViewItemSorter == null)
        ListViewItemSorter = lvcs;

      // Only a repeat click on the current ascending column flips the order. Clicking column 2
      // three times gives Ascending, Descending, Ascending. Clicking a different column always
      // starts Ascending.
      if (lvcs.Sorting == SortOrder.Ascending && lvcs.SortColumn == e.Column)
        // Determine what the last sort order was and change it.
        lvcs.Sorting = SortOrder.Descending;
      else
        lvcs.Sorting = SortOrder.Ascending;
      // reset old sorted column image
      SortedColumnHeader ch = new SortedColumnHeader(Columns[lvcs.SortColumn], -1); //-1 as we don't want the index to be changed
      // This must run before SortColumn is updated, because it targets the column that was sorted
      // before this click.
      SetColumnInfo(LVCF_IMAGE, ch);
      lvcs.SortColumn = e.Column;
      ch = new SortedColumnHeader(Columns[lvcs.SortColumn], -1); //-1 as we don't want the index to be changed
      // Image 0, the upward arrow, marks ascending and image 1 marks descending.
      ch.ImageIndex = lvcs.Sorting == SortOrder.Ascending? 0: 1;
      SetColumnInfo(LVCF_IMAGE, ch);
      Sort();
      base.OnColumnClick(e);
    }

    #endregion

    public ListViewColumnSorter ListViewColumnSorter
    {
      get { return lvcs; }
    }

    #region Select...
    public void SaveSelectedTopItems(){
      // The indexes are kept in fields until RestoreSelectedTopItems reads them. Restoring without
      // a prior save passes the default zeros.
      iSelected = ListViewUtilities.GetSelectedIndex(this); 
      iTop = ListViewUtilities.GetTopItemIndex(this);
    }
    

    public void RestoreSelectedTopItems(){
      ListViewUtilities.SetSelected(this,iSelected,iTop);
    }

    #endregion

    #region ColumnHeaderImageOnRight...
    /// <summary>
    /// Read only when SetColumnInfo builds the header format, so a change shows on the next header
    /// update.
    /// </summary>
    public bool ColumnHeaderImageOnRight
    {
      get {return m_bImageOnRight;}
      set {m_bImageOnRight = value;}
    }
    #endregion

    #region Marshalling between C# managed and Unmanaged code  
    [DllImport("user32.dll", CharSet=CharSet.Auto)]
    internal static extern IntPtr SendMessage(HandleRef hWnd, int msg, IntPtr wParam, LVCOLUMN lParam);

      [DllImport("user32.dll", CharSet=CharSet.Auto)]
      public static extern IntPtr SendMessage(HandleRef hWnd, int msg, IntPtr wParam, IntPtr lParam);
      
      //
      // This is the version of InvalidateRect that takes a COMRECT.
      //
      [DllImport("user32.dll", ExactSpelling=true, CharSet=CharSet.Auto)]
      public static extern bool InvalidateRect(HandleRef hWnd, COMRECT rect, bool erase);

        /// <summary>
        /// Sequential layout of four ints, matching the Win32 RECT passed to InvalidateRect.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
      public class COMRECT {
       
        public int left;
        public int top;
        public int right;
        public int bottom;
       
        public COMRECT() {
        }

        public static COMRECT FromXYWH(int x, int y, int width, int height) {
            // Width and height become right and bottom edges: (10, 20, 30, 40) gives right 40 and
            // bottom 60.
            return new COMRECT(x, y, x+width, y+height);
        }

        public COMRECT(Rectangle r) {
            this.left = r.X;
            this.top = r.Y;
            this.right = r.Right;
            this.bottom = r.Bottom;
        }
      
        public COMRECT(int left, int top, int right, int bottom) {
            this.left = left;
            this.top = top;
            this.right = right;
            this.bottom = bottom;
        }

        public override string ToString() {
            return "Left = " + this.left + " " +
	               "Top " + this.top + " " +
                   "Right = " + this.right + " " +
                   "Bottom = " + this.bottom;
        }
    }

    [StructLayout(LayoutKind.Sequential, CharSet=CharSet.Auto)]
    internal class LVCOLUMN_T {
      public  int mask;
      public  int fmt;
      public  int cx;
      public  string pszText = null;
      public  int cchTextMax;
      public  int iSubItem;
      public  int iImage;
      public  int iOrder;
    }

    [StructLayout(LayoutKind.Sequential, CharSet=CharSet.Auto)]
    internal class LVCOLUMN {
      public  int mask;
      public  int fmt;
      public  int cx;
      /// <summary>
      /// Kept as a raw pointer so SetColumnInfo can allocate the text itself and free it after the
      /// call.
      /// </summary>
      public  IntPtr pszText = IntPtr.Zero;
      public  int cchTextMax;
      public  int iSubItem;
      public  int iImage;
      public  int iOrder;
    }

    internal const int LVCF_FMT     = 0x0001;
    internal const int LVCF_WIDTH   = 0x0002;
    internal const int LVCF_TEXT    = 0x0004;
    internal const int LVCF_SUBITEM = 0x0008;
    internal const int LVCF_IMAGE   = 0x0010;
    internal const int LVCF_ORDER   = 0x0020;
    internal const int LVCFMT_IMAGE             = 0x0800;
    internal const int LVCFMT_BITMAP_ON_RIGHT   = 0x1000;

    internal readonly  static int LVM_SETCOLUMN;
    /// <summary>
    /// Chooses the ANSI message (0x1000+26) when the default char size is 1, otherwise the Unicode
    /// one (0x1000+96). This matches how CharSet.Auto marshals strings.
    /// </summary>
    static SortedListView() {
      if ( Marshal.SystemDefaultCharSize ==  1) {
        LVM_SETCOLUMN = 0x1000 + 26;
      }
      else {
        LVM_SETCOLUMN = 0x1000 + 96;
      }
    }

    /// <summary>
    /// Returns silently before the handle exists. An image index above -1 sets LVCFMT_IMAGE, and
    /// otherwise LVCF_IMAGE is stripped so only the format is sent. Example: mask 0x10 with
    /// ImageIndex 1 and the image on the right sends mask 0x11 and fmt 0x1800 plus the text
    /// alignment.
    /// </summary>
    internal void SetColumnInfo(int mask, SortedColumnHeader ch) {
      if (!IsHandleCreated)
                return;
      LVCOLUMN lvcolumn = new LVCOLUMN();
      lvcolumn.mask = mask;
      if ( (mask & (LVCF_FMT | LVCF_IMAGE)) != 0) {
                lvcolumn.mask |= LVCF_FMT;
        if ((ch.ImageIndex > -1)) {
          lvcolumn.iImage = ch.ImageIndex;
          lvcolumn.fmt |= LVCFMT_IMAGE;
          lvcolumn.mask |= LVCF_IMAGE;
          if (ColumnHeaderImageOnRight){
            lvcolumn.fmt |= LVCFMT_BITMAP_ON_RIGHT;
          }
         } else {
          lvcolumn.mask &= ~(LVCF_IMAGE);    // set mask to remove any earlier mask flags
        }

        lvcolumn.fmt |= (int)ch.TextAlign;
      }
      if ( (mask & LVCF_TEXT) != 0) {
        // This unmanaged copy is freed right after the message returns.
        lvcolumn.pszText = Marshal.StringToHGlobalAuto(ch.Text);
      }
      
      // ch.Index goes in wParam as the column number.
      int retval = (int)SendMessage(new HandleRef(this, Handle), LVM_SETCOLUMN, (IntPtr)ch.Index, lvcolumn);
      if ( (mask & LVCF_TEXT) != 0) {
        Marshal.FreeHGlobal(lvcolumn.pszText);
      }
      // A zero return from LVM_SETCOLUMN is reported as an exception, after the text buffer has
      // been freed.
      if (retval == 0)
        throw new InvalidOperationException("ListViewColumnInfoSet");
      InvalidateColumnHeaders();
    }

    private void InvalidateColumnHeaders() {
      if( View == View.Details && IsHandleCreated) {
        // Fetches the header child window so that only the header is repainted. A null rectangle
        // invalidates all of it.
        IntPtr hwnd = SendMessage(new HandleRef(this, Handle),
                                  0x1000 + 31, // LVM_GETHEADER
								  IntPtr.Zero, IntPtr.Zero);
        if (hwnd!=IntPtr.Zero) InvalidateRect(new HandleRef(this, hwnd), null, true);
      }
	}
    #endregion
  }
}
