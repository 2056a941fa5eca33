/*
 * A ListView subclass that hosts child controls inside report-view cells, pins native extended
 * styles, and sets subitem images and selection through native messages. AddEmbeddedControl
 * records each control with the item and column it belongs to, and adds it to the list's Controls.
 * Every WM_PAINT in Details view then moves each control onto its cell's current bounds. Those
 * bounds come from GetSubItemBounds, which sums column widths in display order. Clicks on a hosted
 * control select the item that owns it. Changing View shows or hides all hosted controls.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Drawing;
using System.Windows.Forms;
using Microsoft.Win32;
using System.ComponentModel;

namespace System.Windows.Forms
{
	public class ListViewEx : ListView
	{
		#region Win32 P/Invoke

		/// <summary>
		/// Notification, message and style bit values of the native list-view control, passed as-is
		/// to SendMessage.
		/// </summary>
		private const int LVN_GETDISPINFOA = -150;
		private const int LVN_GETDISPINFOW = -177;
		private const int LVN_ITEMACTIVATE = -114;
		private const int LVN_ITEMCHANGED = -101;

		private const int LVM_FIRST = 0x1000;      // ListView messages
		private const int LVM_GETBKCOLOR = LVM_FIRST + 0;
		private const int LVM_SETBKCOLOR = LVM_FIRST + 1;
		private const int LVM_GETIMAGELIST = LVM_FIRST + 2;
		private const int LVM_SETIMAGELIST = LVM_FIRST + 3;
		private const int LVM_GETITEMCOUNT = LVM_FIRST + 4;
		private const int LVM_GETITEM = LVM_FIRST + 5;
		private const int LVM_SETITEM = LVM_FIRST + 6;
		private const int LVM_GETCOLUMNORDERARRAY = LVM_FIRST + 59;
		private const int LVM_SETITEMCOUNT = LVM_FIRST + 47;
		private const int LVM_SETITEMSTATE = LVM_FIRST + 43;
		private const int LVM_INSERTCOLUMNA = LVM_FIRST + 27;
		private const int LVM_INSERTCOLUMNW = LVM_FIRST + 97;
		private const int LVM_REDRAWITEMS = LVM_FIRST + 21;
		private const int LVM_ENSUREVISIBLE = LVM_FIRST + 19;
		private const int LVM_SETEXTENDEDLISTVIEWSTYLE = LVM_FIRST + 54;
		private const int LVM_GETEXTENDEDLISTVIEWSTYLE = LVM_FIRST + 55;

		private const int LVSIL_NORMAL = 0;
		private const int LVSIL_SMALL = 1;
		private const int LVSIL_STATE = 2;

		private const int LVIF_TEXT = 0x00000001;
		private const int LVIF_IMAGE = 0x00000002;
		private const int LVIF_PARAM = 0x00000004;
		private const int LVIF_STATE = 0x00000008;
		private const int LVIF_INDENT = 0x00000010;
		private const int LVIF_NORECOMPUTE = 0x00000800;

		private const uint LVIS_FOCUSED = 0x0001;
		private const uint LVIS_SELECTED = 0x0002;
		private const uint LVIS_CUT = 0x0004;
		private const uint LVIS_DROPHILITED = 0x0008;
		private const uint LVIS_GLOW = 0x0010;
		private const uint LVIS_ACTIVATING = 0x0020;
		private const uint LVIS_OVERLAYMASK = 0x0F00;
		private const uint LVIS_STATEIMAGEMASK = 0xF000;

		private const int LVS_ICON = 0x0000;
		private const int LVS_REPORT = 0x0001;
		private const int LVS_SMALLICON = 0x0002;
		private const int LVS_LIST = 0x0003;
		private const int LVS_TYPEMASK = 0x0003;
		private const int LVS_SINGLESEL = 0x0004;
		private const int LVS_SHOWSELALWAYS = 0x0008;
		private const int LVS_SORTASCENDING = 0x0010;
		private const int LVS_SORTDESCENDING = 0x0020;
		private const int LVS_SHAREIMAGELISTS = 0x0040;
		private const int LVS_NOLABELWRAP = 0x0080;
		private const int LVS_AUTOARRANGE = 0x0100;
		private const int LVS_EDITLABELS = 0x0200;
		private const int LVS_OWNERDATA = 0x1000;
		private const int LVS_NOSCROLL = 0x2000;

		private const int LVS_TYPESTYLEMASK = unchecked((int)0xfc00);

		private const int LVS_ALIGNTOP = 0x0000;
		private const int LVS_ALIGNLEFT = 0x0800;
		private const int LVS_ALIGNMASK = 0x0c00;

		private const int LVS_OWNERDRAWFIXED = 0x0400;
		private const int LVS_NOCOLUMNHEADER = 0x4000;
		private const int LVS_NOSORTHEADER = 0x8000;

		private const int LVS_EX_GRIDLINES = 0x00000001;
		private const int LVS_EX_SUBITEMIMAGES = 0x00000002;
		private const int LVS_EX_CHECKBOXES = 0x00000004;
		private const int LVS_EX_TRACKSELECT = 0x00000008;
		private const int LVS_EX_HEADERDRAGDROP = 0x00000010;
		private const int LVS_EX_FULLROWSELECT = 0x00000020;      // applies to report mode only
		private const int LVS_EX_ONECLICKACTIVATE = 0x00000040;
		private const int LVS_EX_TWOCLICKACTIVATE = 0x00000080;
		private const int LVS_EX_FLATSB = 0x00000100;
		private const int LVS_EX_REGIONAL = 0x00000200;
		private const int LVS_EX_INFOTIP = 0x00000400;      // listview does InfoTips for you
		private const int LVS_EX_UNDERLINEHOT = 0x00000800;
		private const int LVS_EX_UNDERLINECOLD = 0x00001000;
		private const int LVS_EX_MULTIWORKAREAS = 0x00002000;
		private const int LVS_EX_LABELTIP = 0x00004000;      // listview unfolds partly hidden labels if it does not have infotip text
		private const int LVS_EX_BORDERSELECT = 0x00008000;   // border selection style instead of highlight
		private const int LVS_EX_DOUBLEBUFFER = 0x00010000;
		private const int LVS_EX_HIDELABELS = 0x00020000;
		private const int LVS_EX_SINGLEROW = 0x00040000;
		private const int LVS_EX_SNAPTOGRID = 0x00080000;   // Icons automatically snap to grid.
		private const int LVS_EX_SIMPLESELECT = 0x00100000;   // Also changes overlay rendering to top right for icon mode.

		private const int WS_BORDER = 0x00800000;
		private const int WS_EX_CLIENTEDGE = 0x00000200;

		private const int WM_PAINT = 0x000F;
		private const int WM_HSCROLL = 0x0114;
		private const int WM_VSCROLL = 0x0115;

		/// <summary>
		/// Fields follow the native LVITEM order so the struct can be marshalled by reference;
		/// CharSet.Auto picks the string encoding that matches the Auto SendMessage overload.
		/// </summary>
		[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Auto)]
		private struct LVITEM
		{
			public int mask;
			public int iItem;
			public int iSubItem;
			public int state;
			public int stateMask;
			public string pszText;
			public int cchTextMax;
			public int iImage;
			public IntPtr lParam;
			public int iIndent;
		}

		[DllImport("user32.dll", CharSet = CharSet.Auto)]
		private static extern IntPtr SendMessage(HandleRef hWnd, int msg, IntPtr wParam, [In, Out] ref LVITEM lParam);

		[DllImport("user32.dll")]
		private static extern IntPtr SendMessage(HandleRef hWnd, int Msg, IntPtr wParam, IntPtr lParam);

		#endregion

		/// <summary>
		/// One hosted control and its placement. The row is kept as a ListViewItem reference rather
		/// than an index, so the control follows the item if the rows are reordered. Because this
		/// is a struct, foreach yields copies, so only properties of the referenced Control can be
		/// changed through them.
		/// </summary>
		private struct EmbeddedControl
		{
			public Control Control;
			public int Column;
			public DockStyle Dock;
			public ListViewItem Item;
			public Size OriginalSize;
		}
		private List<EmbeddedControl> _embeddedControls = new List<EmbeddedControl>();

		/// <summary>
		/// Double buffering cuts flicker from repositioning controls on every paint. Extended
		/// styles can only be sent to a live window handle, so they are applied from HandleCreated,
		/// which also re-applies them after a handle is recreated.
		/// </summary>
		public ListViewEx()
		{
			this.DoubleBuffered = true;
			this.HandleCreated += new EventHandler(ListViewEx_HandleCreated);
		}

		/// <summary>
		/// Asks the native control for column indexes in on-screen order, through a temporary
		/// unmanaged int buffer sized to Columns.Count. Returns null if the message reports
		/// failure; the buffer is freed on both paths.
		/// </summary>
		protected int[] GetColumnOrder()
		{
			// Allocate the memory for the array of int that receives the data. 
			IntPtr lpint = Marshal.AllocHGlobal(Marshal.SizeOf(typeof(int)) * Columns.Count);

			// Send the LVM_GETCOLUMNORDERARRAY message to retrieve the new display order of the column indexes.
			IntPtr result = SendMessage(new HandleRef(this, this.Handle), LVM_GETCOLUMNORDERARRAY, new IntPtr(Columns.Count), lpint);

			if (result.ToInt32() == 0) // LVM_GETCOLUMNORDERARRAY failed.
			{
				Marshal.FreeHGlobal(lpint);
				return null;
			}

			// Copy the returned array of int to a C# array.
			int[] orderArray = new int[Columns.Count];
			Marshal.Copy(lpint, orderArray, 0, Columns.Count);

			// Release allocated memory.
			Marshal.FreeHGlobal(lpint);

			return orderArray;
		}

		/// <summary>
		/// Finds a cell's rectangle by starting at the item's left edge and adding the widths of
		/// the columns shown before the target column. For example, with widths 50, 80 and 60 and
		/// display order [2,0,1], SubItem 0 gives X = left + 60 and width 50. Top and height come
		/// from the item's full bounds.
		/// </summary>
		protected Rectangle GetSubItemBounds(ListViewItem Item, int SubItem)
		{
			Rectangle subItemRect = Rectangle.Empty;

			if (Item == null)
			{
				throw new ArgumentNullException("Item");
			}

			// A failed order query yields Rectangle.Empty rather than an exception.
			int[] order = GetColumnOrder();
			if (order == null)
			{
				return subItemRect;
			}

			if (SubItem >= order.Length)
			{
				throw new IndexOutOfRangeException("SubItem " + SubItem + " out of range");
			}

			Rectangle lviBounds = Item.GetBounds(ItemBoundsPortion.Entire);

			int subItemX = lviBounds.Left;

			ColumnHeader col;
			int i;
			// When the loop breaks, i is the display position of the requested column, which is
			// reused below for its width.
			for (i = 0; i < order.Length; i++)
			{
				col = this.Columns[order[i]];
				if (col.Index == SubItem)
				{
					break;
				}
				subItemX += col.Width;
			}

			subItemRect = new Rectangle(subItemX, lviBounds.Top, this.Columns[order[i]].Width, lviBounds.Height);

			return subItemRect;
		}

		public void AddEmbeddedControl(Control c, int col, int row)
		{
			AddEmbeddedControl(c, col, row, DockStyle.Fill);
		}

		/// <summary>
		/// The stored OriginalSize is used later to cap the width for Left and Right docking. The
		/// row is resolved to its item now, so Items[row] must exist at this point.
		/// </summary>
		public void AddEmbeddedControl(Control c, int col, int row, DockStyle dock)
		{
			if (c == null)
				throw new ArgumentNullException();

			if (col >= this.Columns.Count || row >= this.Items.Count)
				throw new ArgumentOutOfRangeException();

			EmbeddedControl control;
			control.Control = c;
			control.Column = col;
			control.Dock = dock;
			control.Item = this.Items[row];
			control.OriginalSize = c.Size;

			_embeddedControls.Add(control);

			// Click and DoubleClick are forwarded so that clicking a hosted control acts like
			// clicking its row.
			c.Click += _embeddedControl_Click;
			c.DoubleClick += _embeddedControl_DoubleClick;

			this.Controls.Add(c);
		}

		/// <summary>
		/// Unhooks and removes the first entry holding this control. Throws if the control was
		/// never added.
		/// </summary>
		public void RemoveEmbeddedControl(Control c)
		{
			if (c == null)
				throw new ArgumentNullException();

			for (int i = 0; i < _embeddedControls.Count; i++)
			{
				if (_embeddedControls[i].Control == c)
				{
					c.Click -= _embeddedControl_Click;
					c.DoubleClick -= _embeddedControl_DoubleClick;

					this.Controls.Remove(c);
					_embeddedControls.RemoveAt(i);

					return;
				}
			}

			throw new Exception("Control not found!");
		}

		/// <summary>
		/// Returns the first control registered for this cell, or null. Items[row] is evaluated for
		/// each entry, so the row must be valid whenever the list is not empty.
		/// </summary>
		public Control GetEmbeddedControl(int col, int row)
		{
			foreach (EmbeddedControl c in _embeddedControls)
			{
				if (c.Item == this.Items[row] && c.Column == col)
				{
					return c.Control;
				}
			}

			return null;
		}

		[Category("Appearance")]
		[DefaultValue(View.LargeIcon)]
		public new View View
		{
			get
			{
				return base.View;
			}
			// Hosted controls are only shown in Details view. Repositioning runs only in that
			// view, so without hiding them here they would stay stranded at their last positions.
			set
			{
				foreach (EmbeddedControl ecControl in _embeddedControls)
				{
					ecControl.Control.Visible = value == View.Details;
				}
				base.View = value;
			}
		}

		/// <summary>
		/// Changes only the image of one item or subitem, because the mask is LVIF_IMAGE. Subitem
		/// images appear because UpdateExtendedStyles always sets LVS_EX_SUBITEMIMAGES.
		/// </summary>
		public void SetItemImage(int itemIndex, int subItemIndex, int imageIndex)
		{
			LVITEM lvItem = new LVITEM();
			lvItem.mask = LVIF_IMAGE;
			lvItem.iItem = itemIndex;
			lvItem.iSubItem = subItemIndex;
			lvItem.iImage = imageIndex;

			SendMessage(new HandleRef(this, this.Handle), LVM_SETITEM, new IntPtr(itemIndex), ref lvItem);
		}

		private void ListViewEx_HandleCreated(object sender, EventArgs e)
		{
			UpdateExtendedStyles();
		}

		/// <summary>
		/// Rebuilds the whole extended style set from the current properties. A mask of 0 tells the
		/// native control to apply all bits, so any style not set below is cleared.
		/// </summary>
		protected void UpdateExtendedStyles()
		{
			if (this.IsHandleCreated)
			{
				int styles = 0;

				if(Activation == ItemActivation.OneClick) styles |= LVS_EX_ONECLICKACTIVATE;
				else if (Activation == ItemActivation.TwoClick) styles |= LVS_EX_TWOCLICKACTIVATE;

				if (AllowColumnReorder) styles |= LVS_EX_HEADERDRAGDROP;
				if (CheckBoxes) styles |= LVS_EX_CHECKBOXES;
				if (FullRowSelect) styles |= LVS_EX_FULLROWSELECT;
				if (GridLines) styles |= LVS_EX_GRIDLINES;
				if (HoverSelection) styles |= LVS_EX_TRACKSELECT;
				styles |= LVS_EX_SUBITEMIMAGES;

				int dwMask = 0;

				SendMessage(new HandleRef(this, this.Handle), LVM_SETEXTENDEDLISTVIEWSTYLE, new IntPtr(dwMask), new IntPtr(styles));

				this.Invalidate();
			}
		}

		/// <summary>
		/// Indexes past the end are clamped to the last item. On an empty list both become -1 and
		/// nothing is done. Any exception is swallowed.
		/// </summary>
		public void SafeSetSelected(int iSelected, int iTop)
		{
			try
			{
				if (iSelected >= this.Items.Count)
				{
					iSelected = this.Items.Count - 1;
				}
				if (iTop >= this.Items.Count)
				{
					iTop = this.Items.Count - 1;
				}
				if (iSelected >= 0)
				{
					this.Items[iSelected].Focused = true;
					this.Items[iSelected].Selected = true;
				}
				if (iTop >= 0)
				{
					// Scrolling to the last item first and then back to iTop leaves iTop at the
					// top of the view instead of just inside it.
					if (this.Items.Count > 0)
					{
						this.EnsureVisible(this.Items.Count - 1);
					}
					this.EnsureVisible(iTop);
				}
			}
			catch
			{
			}
		}

		#region Window hooks

		protected override void WndProc(ref Message m)
		{
			switch (m.Msg)
			{
				// Controls are moved before the base control paints, so they track scrolling and
				// column resizing.
				case WM_PAINT:
					if (this.View == View.Details)
					{
						RepositionEmbeddedControls();
					}
					break;

				// Only on that exact OS build with grid lines on, a vertical scroll is followed by
				// a full synchronous repaint.
				case WM_VSCROLL:
					// Patch for XP - force a full repaint while grid lines are shown
					if (Environment.OSVersion.Version.Major == 5 &&
					    Environment.OSVersion.Version.Minor == 1 &&
					    Environment.OSVersion.Version.Build == 2600 &&
					    this.GridLines)
					{
						this.Refresh();
					}
					break;
			}

			base.WndProc(ref m);
		}

		#endregion

		private void RepositionEmbeddedControls()
		{
			foreach (EmbeddedControl ecControl in _embeddedControls)
			{
				Rectangle subItemRect = GetSubItemBounds(ecControl.Item, ecControl.Column);

				// A cell whose top lies within one font height of the client top is treated as
				// covered by the column header, so its control is hidden instead of being drawn
				// over the header.
				if (this.HeaderStyle != ColumnHeaderStyle.None && subItemRect.Top < this.Font.Height)
				{
					ecControl.Control.Visible = false;
					continue;
				}

				ecControl.Control.Visible = true;

				// Adjusts the cell rectangle for docking. For example, with a 100x20 cell at
				// (10,40) and a 30x15 control, Bottom gives y = 45 and height 15. Right moves the
				// rectangle by the control's current width, then caps its width at the original
				// width. None keeps the control's size at the cell's top-left. Fill uses the whole
				// cell.
				switch (ecControl.Dock)
				{
					case DockStyle.Top:
						subItemRect.Height = ecControl.Control.Height;
						break;

					case DockStyle.Left:
						subItemRect.Width = Math.Min(ecControl.OriginalSize.Width, subItemRect.Width);
						break;

					case DockStyle.Bottom:
						subItemRect.Offset(0, subItemRect.Height - ecControl.Control.Height);
						subItemRect.Height = ecControl.Control.Height;
						break;

					case DockStyle.Right:
						subItemRect.Offset(subItemRect.Width - ecControl.Control.Width, 0);
						subItemRect.Width = Math.Min(ecControl.OriginalSize.Width, subItemRect.Width);
						break;

					case DockStyle.None:
						subItemRect.Size = ecControl.Control.Size;
						break;

					case DockStyle.Fill:
					default:
						break;
				}

				ecControl.Control.Bounds = subItemRect;
			}
		}

		/// <summary>
		/// Replaces the list's selection with the owning item and moves focus to the list.
		/// </summary>
		private void _embeddedControl_Click(object sender, EventArgs e)
		{
			foreach (EmbeddedControl ecControl in _embeddedControls)
			{
				if (ecControl.Control == (Control)sender)
				{
					this.SelectedItems.Clear();
					this.Focus();
					ecControl.Item.Selected = true;
				}
			}
		}

		/// <summary>
		/// Raises the list's own DoubleClick, passing on the control's event arguments, so handlers
		/// attached to the list also fire when a hosted control is double-clicked.
		/// </summary>
		private void _embeddedControl_DoubleClick(object sender, EventArgs e)
		{
			foreach (EmbeddedControl ecControl in _embeddedControls)
			{
				if (ecControl.Control == (Control)sender)
				{
					this.OnDoubleClick(e);
					return;
				}
			}
		}
	}
}
