/*
 * Extends the WinForms ListView with raw Win32 list-view messages and click-to-sort columns. Once
 * the native handle exists, UpdateExtendedStyles turns the control's managed properties into
 * extended-style bits and sends them in one message, always adding sub-item images so SetItemImage
 * can put icons in any column. Column clicks go through one ListViewColumnSorter instance, which
 * is installed as the item sorter on first use and flipped between ascending and descending.
 * SaveSelectedTopItems must run before a repopulation and RestoreSelectedTopItems after it, and
 * both delegate to ListViewUtilities.
 */
using System;
using System.Windows.Forms;
using System.Runtime.InteropServices;

namespace MelraRio
{
	public class ListViewEx : ListView
	{
		#region Windows API
		private const int LVN_GETDISPINFOA = (-150);
		private const int LVN_GETDISPINFOW = (-177);
		private const int LVN_ITEMACTIVATE = (-114);
		private const int LVN_ITEMCHANGED = (-101);
		// Messages
		private const int LVM_FIRST = 0x1000;
		private const int LVM_GETBKCOLOR = LVM_FIRST + 0;
		private const int LVM_SETBKCOLOR = LVM_FIRST + 1;
		private const int LVM_GETIMAGELIST = LVM_FIRST + 2;
		private const int LVM_SETIMAGELIST = LVM_FIRST + 3;
		private const int LVM_GETITEMCOUNT = LVM_FIRST + 4;
		private const int LVM_GETITEM = LVM_FIRST + 5;
		private const int LVM_SETITEM = LVM_FIRST + 6;
		private const int LVM_SETITEMCOUNT = (LVM_FIRST + 47);
		private const int LVM_SETITEMSTATE = LVM_FIRST + 43;

		private const int LVM_INSERTCOLUMNA = (LVM_FIRST + 27);
		private const int LVM_INSERTCOLUMNW = (LVM_FIRST + 97);
		private const int LVM_REDRAWITEMS = LVM_FIRST + 21;
		private const int LVM_ENSUREVISIBLE = LVM_FIRST + 19;
		private const int LVM_SETEXTENDEDLISTVIEWSTYLE = (LVM_FIRST + 54);
		private const int LVM_GETEXTENDEDLISTVIEWSTYLE = (LVM_FIRST + 55);

		private const int LVSIL_NORMAL = 0;
		private const int LVSIL_SMALL = 1;
		private const int LVSIL_STATE = 2;

		//LVITEM.mask
		private const int LVIF_TEXT = 0x0001;
		private const int LVIF_IMAGE = 0x0002;
		private const int LVIF_PARAM = 0x0004;
		private const int LVIF_STATE = 0x0008;
		private const int LVIF_INDENT = 0x0010;
		private const int LVIF_NORECOMPUTE = 0x0800;

		//LVITEM.state
		private const uint LVIS_FOCUSED = 0x0001;
		private const uint LVIS_SELECTED = 0x0002;
		private const uint LVIS_CUT = 0x0004;
		private const uint LVIS_DROPHILITED = 0x0008;
		private const uint LVIS_GLOW = 0x0010;
		private const uint LVIS_ACTIVATING = 0x0020;
		private const uint LVIS_OVERLAYMASK = 0x0F00;
		private const uint LVIS_STATEIMAGEMASK = 0xF000;

		//ListView style constants
		private const int LVS_ICON = 0x00000000;
		private const int LVS_REPORT = 0x00000001;
		private const int LVS_SMALLICON = 0x00000002;
		private const int LVS_LIST = 0x00000003;
		private const int LVS_TYPEMASK = 0x00000003;
		private const int LVS_SINGLESEL = 0x00000004;
		private const int LVS_SHOWSELALWAYS = 0x00000008;
		private const int LVS_SORTASCENDING = 0x00000010;
		private const int LVS_SORTDESCENDING = 0x00000020;
		private const int LVS_SHAREIMAGELISTS = 0x00000040;
		private const int LVS_NOLABELWRAP = 0x00000080;
		private const int LVS_AUTOARRANGE = 0x00000100;
		private const int LVS_EDITLABELS = 0x00000200;
		private const int LVS_OWNERDATA = 0x00001000;
		private const int LVS_NOSCROLL = 0x00002000;
		private const int LVS_TYPESTYLEMASK = 0x0000fc00;
		private const int LVS_ALIGNTOP = 0x00000000;
		private const int LVS_ALIGNLEFT = 0x00000800;
		private const int LVS_ALIGNMASK = 0x00000c00;
		private const int LVS_OWNERDRAWFIXED = 0x00000400;
		private const int LVS_NOCOLUMNHEADER = 0x00004000;
		private const int LVS_NOSORTHEADER = 0x00008000;

		//ListView extended style constants
		private const int LVS_EX_GRIDLINES = 0x00000001;
		private const int LVS_EX_SUBITEMIMAGES = 0x00000002;
		private const int LVS_EX_CHECKBOXES = 0x00000004;
		private const int LVS_EX_TRACKSELECT = 0x00000008;
		private const int LVS_EX_HEADERDRAGDROP = 0x00000010;
		private const int LVS_EX_FULLROWSELECT = 0x00000020; // applies to report mode only
		private const int LVS_EX_ONECLICKACTIVATE = 0x00000040;
		private const int LVS_EX_TWOCLICKACTIVATE = 0x00000080;
		private const int LVS_EX_FLATSB = 0x00000100;
		private const int LVS_EX_REGIONAL = 0x00000200;
		private const int LVS_EX_INFOTIP = 0x00000400; // listview does InfoTips for you
		private const int LVS_EX_UNDERLINEHOT = 0x00000800;
		private const int LVS_EX_UNDERLINECOLD = 0x00001000;
		private const int LVS_EX_MULTIWORKAREAS = 0x00002000;
		private const int LVS_EX_LABELTIP = 0x00004000; // listview unfolds partly hidden labels if it does not have infotip text
		private const int LVS_EX_BORDERSELECT = 0x00008000; // border selection style instead of highlight
		private const int LVS_EX_DOUBLEBUFFER = 0x00010000;
		private const int LVS_EX_HIDELABELS = 0x00020000;
		private const int LVS_EX_SINGLEROW = 0x00040000;
		private const int LVS_EX_SNAPTOGRID = 0x00080000;  // Icons automatically snap to grid.
		private const int LVS_EX_SIMPLESELECT = 0x00100000;  // Also changes overlay rendering to top right for icon mode.

		//window styles
		private const int WS_BORDER = 0x00800000;
		private const int WS_EX_CLIENTEDGE = 0x00000200;
		/// <summary>
		/// Mirrors the native LVITEM layout field by field, so the field order must not change; it
		/// is passed by pointer through SendMessage, and CharSet.Auto marshals pszText in the
		/// platform's native character width.
		/// </summary>
		[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Auto)]
			private struct LVITEM
		{
			public Int32 mask;
			public Int32 iItem;
			public Int32 iSubItem;
			public Int32 state;
			public Int32 stateMask;
			[MarshalAs(UnmanagedType.LPTStr)] public string pszText;
			public Int32 cchTextMax;
			public Int32 iImage;
			public IntPtr lParam;
			public Int32 iIndent;
		};

		[CLSCompliant(false)]
			public struct LVCOLUMN
		{
			public uint mask;
			public int fmt;
			public int cx;
			public IntPtr pszText;
			public int cchTextMax;
			public int iSubItem;
			// These are available in Common Controls >= 0x0300
			public int iImage;
			public int iOrder;

		};

		private struct HDITEM
		{
			public uint mask;
			public int cxy;
			public IntPtr pszText;
			public IntPtr hbm;
			public int cchTextMax;
			public int fmt;
			public IntPtr lParam;
			public int iImage;
			public int iOrder;
			// Available in IE 5.0
			public UInt32 type; // [in] filter type (defined what pvFilter is a pointer to)
			public IntPtr pvFilter; // [in] fillter data depends on the type 
		}

		private struct NMHDR
		{
			public UInt32 hwndFrom;
			public UInt32 idFrom;
			public UInt32 code;
		}
		#endregion
		/// <summary>
		/// This overload passes an LVITEM by reference so the control can read it in place; the
		/// IntPtr overload below carries plain integer payloads such as style bits.
		/// </summary>
		[DllImport ("user32.dll", CharSet=CharSet.Auto)]
			private static extern IntPtr SendMessage(HandleRef hWnd, int msg, Int32 wParam, [In] [Out]ref LVITEM lParam);

		[DllImport("user32.dll")]
			private static extern IntPtr SendMessage(HandleRef hWnd, int Msg, int wParam, IntPtr lParam); 

		/// <summary>
		/// Sends LVM_SETITEM with only LVIF_IMAGE in the mask, so the item's text, state and
		/// parameter are left alone. subItemIndex 0 targets the item itself; higher indexes show
		/// images because UpdateExtendedStyles always sets LVS_EX_SUBITEMIMAGES.
		/// </summary>
		public void SetItemImage(int itemIndex, int subItemIndex, int imageIndex)
		{
			LVITEM lvItem = new LVITEM();
			lvItem.mask = LVIF_IMAGE;
			lvItem.iItem = itemIndex;
			lvItem.iSubItem = subItemIndex;
			lvItem.iImage = imageIndex;
			// Issue the message
			SendMessage(
				new HandleRef(this, this.Handle),
				LVM_SETITEM,
				itemIndex, ref lvItem);
		}
		/// <summary>
		/// One sorter shared by every column; OnColumnClick changes it in place and the
		/// ListViewColumnSorter property exposes it.
		/// </summary>
		ListViewColumnSorter lvcs = new ListViewColumnSorter();
		/// <summary>
		/// Snapshot taken by SaveSelectedTopItems; -1 means there was no top item or no selection.
		/// </summary>
		int iTop = 0;
		int iSelected = 0;


		public ListViewEx()
		{
			// Extended styles can only be sent to an existing native window, so they are applied
			// each time HandleCreated fires.
			HandleCreated += new EventHandler(ListViewEx_HandleCreated);
		}

		private void ListViewEx_HandleCreated(object sender, EventArgs e)
		{
			UpdateExtendedStyles();
		}

		/// <summary>
		/// Updates the extended styles.
		/// </summary>
		protected void UpdateExtendedStyles()
		{
			// Before the handle exists this does nothing; the HandleCreated hook applies the
			// styles later.
			if ( IsHandleCreated )
			{
				// The set is built from scratch: e.g. OneClick activation with GridLines and
				// FullRowSelect gives 0x40 | 0x1 | 0x20 | 0x2 (sub-item images) = 0x63, and
				// Standard activation adds neither activation flag.
				int styles = 0;

				// activation
				if ( Activation == ItemActivation.OneClick )
				{
					styles |= LVS_EX_ONECLICKACTIVATE;
				}
				else
				{
					if ( Activation == ItemActivation.TwoClick )
						styles |= LVS_EX_TWOCLICKACTIVATE;
				}

				// header dragging
				if ( AllowColumnReorder )
				{
					styles |= LVS_EX_HEADERDRAGDROP;
				}

				// check boxes
				if ( CheckBoxes )
				{
					styles |= LVS_EX_CHECKBOXES;
				}

				// full row select
				if ( FullRowSelect )
				{
					styles |= LVS_EX_FULLROWSELECT;
				}

				// grid
				if ( GridLines )
				{
					styles |= LVS_EX_GRIDLINES;
				}

				// hover selection
				if ( HoverSelection )
				{
					styles |= LVS_EX_TRACKSELECT;
				}

				// subitem images
				styles |= LVS_EX_SUBITEMIMAGES;

				// A zero wParam mask makes the control take the whole lParam value, so any
				// extended style not in styles is cleared.
				int mask=0;
				SendMessage(new HandleRef(this, this.Handle), LVM_SETEXTENDEDLISTVIEWSTYLE, mask, new IntPtr(styles));
				Invalidate();
			}
		}

		//重写OnColumnClick时间函数
		protected override void OnColumnClick(ColumnClickEventArgs e)
		{
			//如为增序则变为降序,如已为降序则变为增序
			if (ListViewItemSorter == null)
				ListViewItemSorter = lvcs;
			// Flips to descending only when the same column is clicked again while ascending; a
			// different column, or a repeat click while descending, gives ascending. E.g. clicking
			// column 2 three times, starting from another column, gives Ascending, Descending,
			// Ascending.
			if (lvcs.Sorting == SortOrder.Ascending && lvcs.SortColumn == e.Column)
			{
				lvcs.Sorting = SortOrder.Descending;        }
			else
			{
				lvcs.Sorting = SortOrder.Ascending;
			}

			// SortColumn is set after the comparison so the check above still sees the previous
			// column.
			lvcs.SortColumn = e.Column;
			Sort();

			// The base call raises ColumnClick after sorting, so subscribers see the new order.
			base.OnColumnClick(e);
		}//OnColumnClick

		public ListViewColumnSorter ListViewColumnSorter
		{
			get
			{
				return lvcs;
			}
		}

		public void SaveSelectedTopItems()
		{
			// Both values are -1 when nothing is selected or visible; the restore step clamps them
			// to the new item count.
			iSelected = ListViewUtilities.GetSelectedIndex(this);
			iTop = ListViewUtilities.GetTopItemIndex(this);
		}

		public void RestoreSelectedTopItems()
			{
				// Selects and focuses the saved row without clearing other selections, then
				// scrolls the saved top row back to the top.
				ListViewUtilities.SetSelected(this,  iSelected, iTop);
			} //vRestoreSelectedTopItems

	}//class ListViewEx
}
