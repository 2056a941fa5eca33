/*
 * Groups a list of grid sheets into one control and picks how to show them. With no sheets it
 * shows nothing, with one sheet that sheet fills the control without tabs, and with two or more it
 * shows a bottom tab strip with one page per sheet. Sheets are created by InsertSheet or AddSheet
 * and removed by RemoveSheetAt or Clear. Each of these ends with ReinitializeTabPages, which
 * rebuilds the child controls from _sheets. Each sheet's cell, edit and paste events reach
 * same-named events here through private handlers. The active-sheet and index queries treat one
 * sheet specially, because then the tab control holds no pages.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace MelraRio
{
    public class DataGridViewSpread:UserControl
    {
        private System.ComponentModel.IContainer components;

        /// <summary>
        /// Sheets in display order. Tab pages are rebuilt from this list, so a list index equals a
        /// tab index whenever two or more sheets are shown.
        /// </summary>
        System.Collections.Generic.List<DataGridViewSheet> _sheets = new List<DataGridViewSheet>();
        /// <summary>
        /// This is placed in this control's Controls only while two or more sheets exist.
        /// </summary>
        TabControl tabCtrl = new TabControl();

        /// <summary>
        /// Each of these is re-raised by a Sheet_ handler with the originating sheet as sender, so
        /// a client subscribes once for all sheets.
        /// </summary>
        public event DataGridViewCellEventHandler CellClick;
        public event DataGridViewCellEventHandler CellDoubleClick;
        public event DataGridViewCellEventHandler CellEnter;
        public event DataGridViewCellValidatingEventHandler CellValidating;
        public event DataGridViewCellCancelEventHandler CellBeginEdit;
        public event DataGridViewCellEventHandler CellEndEdit;
        public event DataGridViewEditingControlShowingEventHandler EditingControlShowing;
        public event EventHandler CurrentCellDirtyStateChanged;
        public event DataGridViewCellEventHandler CellValueChanged;
        public event KeyEventHandler CellPasteEvent;
        public DataGridViewSpread()
        {
            // The tab control is configured here but is added only by ReinitializeTabPages.
            // TabStop false keeps keyboard focus from stopping on the tab strip.
            this.InitializeComponent();
            this.tabCtrl.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tabCtrl.Alignment = TabAlignment.Bottom;
            this.tabCtrl.TabStop = false;
            this.tabCtrl.SelectedIndexChanged += new EventHandler(tabCtrl_SelectedIndexChanged);
        }

        void tabCtrl_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Moves focus into the grid of the newly chosen tab. The range check skips -1, which
            // the tab control reports when it has no pages, and any index past the list's end.
            if (this.tabCtrl.SelectedIndex < 0 || this.tabCtrl.SelectedIndex >= this._sheets.Count)
            {
                return;
            }
            this._sheets[this.tabCtrl.SelectedIndex].Focus();
        }
        #region Properties

        public DataGridViewSheet this[int index]
        {
            get
            {
                return this._sheets[index];
            }
        }
        /// <summary>
        /// With one sheet the tab control holds no pages, so its SelectedIndex cannot be used and
        /// the lone sheet is returned. With three sheets and the second tab selected, SelectedIndex
        /// 1 yields _sheets[1].
        /// </summary>
        public DataGridViewSheet ActiveSheet
        {
            get
            {
                if (this._sheets.Count == 0)
                {
                    return null;
                }
                else if (this._sheets.Count == 1)
                {
                    return this._sheets[0];
                }
                else
                {
                    return this._sheets[this.tabCtrl.SelectedIndex];
                }
            }
        }

        /// <summary>
        /// Returns the backing list itself. The display and event forwarding are updated only by
        /// InsertSheet, RemoveSheetAt and Clear.
        /// </summary>
        public List<DataGridViewSheet> Sheets
        {
            get
            {
                return this._sheets;
            }
        }
        #endregion

        /// <summary>
        /// Rebuilds the control tree from _sheets in one of three layouts. Layout is suspended on
        /// both controls so the rebuild is laid out once, at the end.
        /// </summary>
        private void ReinitializeTabPages()
        {
            this.tabCtrl.SuspendLayout();
            this.SuspendLayout();

            if (this._sheets.Count == 0)
            {
                this.tabCtrl.Controls.Clear();
                if (this.Controls.Contains(this.tabCtrl))
                {
                    this.Controls.Remove(this.tabCtrl);
                }
                if (this.Controls.Count > 0)
                {
                    this.Controls.Clear();
                }
            }
            else if (this._sheets.Count == 1)
            {
                // The tab strip is dropped so that a single sheet shows without tabs.
                this.tabCtrl.Controls.Clear();
                if (this.Controls.Contains(this.tabCtrl))
                {
                    this.Controls.Remove(this.tabCtrl);
                }
                if (this.Controls.Count > 0)
                {
                    this.Controls.Clear();
                }
                // The sheet leaves its page and becomes a direct child of this control, docked to
                // fill it.
                this._sheets[0].TabPage.Controls.Clear();
                this.Controls.Add(this._sheets[0]);
                this._sheets[0].Dock = DockStyle.Fill;
            }
            else if (this._sheets.Count > 1)
            {
                // Going from one sheet to two starts with no pages, so every sheet gets one.
                // Otherwise the pages are rebuilt in _sheets order, keeping the selected page.
                if (this.tabCtrl.Controls.Count == 0)
                {
                    foreach (DataGridViewSheet s in this._sheets)
                    {
                        s.Dock = DockStyle.Fill;
                        s.TabPage.Controls.Add(s);
                        this.tabCtrl.Controls.Add(s.TabPage);
                    }
                }
                else
                {
                    // Clearing the pages resets the selection. The selected page is therefore
                    // remembered and restored if its sheet is still in the list, for example after
                    // a different sheet was removed.
                    TabPage selected = this.tabCtrl.SelectedTab;
                    this.tabCtrl.Controls.Clear();
                    foreach (DataGridViewSheet s in this._sheets)
                    {
                        s.Dock = DockStyle.Fill;
                        s.TabPage.Controls.Add(s);
                        this.tabCtrl.Controls.Add(s.TabPage);
                    }
                    if (selected != null && this.tabCtrl.TabPages.Contains(selected))
                    {
                        this.tabCtrl.SelectedTab = selected;
                    }
                }

                // This is reached when going from one sheet to two. The lone sheet has just moved
                // into its page, and any remaining children are cleared before the tab control is
                // added.
                if (!this.Controls.Contains(this.tabCtrl))
                {
                    this.Controls.Clear();
                    this.tabCtrl.Dock = DockStyle.Fill;
                    this.Controls.Add(this.tabCtrl);
                }
            }
            this.tabCtrl.ResumeLayout();
            this.ResumeLayout();
        }

        /// <summary>
        /// Alignment is visible only while the tab strip is displayed, that is with two or more
        /// sheets.
        /// </summary>
        public void TabAllignment(TabAlignment ta)
        {
            this.tabCtrl.Alignment = ta;
        }

        /// <summary>
        /// Appends at the end, so with two sheets this calls InsertSheet(2).
        /// </summary>
        public void AddSheet()
        {
            InsertSheet(this._sheets.Count);
        }

        public void Clear()
        {
            // Each sheet is taken out of its page and unhooked before the list is emptied. The
            // rebuild then removes all children, and the spread's events no longer fire for the
            // old sheets.
            foreach (DataGridViewSheet s in this._sheets)
            {
                s.TabPage.Controls.Clear();
                RemoveSheetEventHandlers(s);
            }
            this._sheets.Clear();
            this.ReinitializeTabPages();
        }

        /// <summary>
        /// insert a TaqblPage at a specified index of the TabCollection
        /// </summary>
        /// <param name="index"></param>
        public void InsertSheet(int index)
        {
            // index must lie from 0 to SheetCount, otherwise List.Insert throws before anything
            // else changes. The new sheet goes into its own page and gets the ten forwarding
            // handlers. The rebuild then decides whether it shows directly or as a tab.
            this._sheets.Insert(index, new DataGridViewSheet());
            this._sheets[index].TabPage.Controls.Add(this._sheets[index]);
            this._sheets[index].Dock = DockStyle.Fill;
            this._sheets[index].CellClick+=new DataGridViewCellEventHandler(Sheet_CellClick);
            this._sheets[index].CellDoubleClick +=new DataGridViewCellEventHandler(Sheet_CellDoubleClick);
            this._sheets[index].CellValidating +=new DataGridViewCellValidatingEventHandler(Sheet_CellValidating);
            this._sheets[index].CellEnter +=new DataGridViewCellEventHandler(Sheet_CellEnter);
            this._sheets[index].CellBeginEdit += new DataGridViewCellCancelEventHandler(Sheet_BeginEdit);
            this._sheets[index].CellEndEdit += new DataGridViewCellEventHandler(Sheet_EndEdit);
            this._sheets[index].EditingControlShowing += new DataGridViewEditingControlShowingEventHandler(Sheet_EditingControlShowing);
            this._sheets[index].CurrentCellDirtyStateChanged += new EventHandler(Sheet_CurrentCellDirtyStateChanged);
            this._sheets[index].CellValueChanged += new DataGridViewCellEventHandler(Sheet_CellValueChanged);
            this._sheets[index].PasteEvent += new KeyEventHandler(Sheet_CellPaste);
            this.ReinitializeTabPages();
        }

        /// <summary>
        /// Mirrors the ten subscriptions in InsertSheet. Removing a newly built delegate works
        /// because delegates compare equal by target and method.
        /// </summary>
        private void RemoveSheetEventHandlers(DataGridViewSheet sheet)
        {
            sheet.CellClick -= new DataGridViewCellEventHandler(Sheet_CellClick);
            sheet.CellDoubleClick -= new DataGridViewCellEventHandler(Sheet_CellDoubleClick);
            sheet.CellValidating -= new DataGridViewCellValidatingEventHandler(Sheet_CellValidating);
            sheet.CellEnter -= new DataGridViewCellEventHandler(Sheet_CellEnter);
            sheet.CellBeginEdit -= new DataGridViewCellCancelEventHandler(Sheet_BeginEdit);
            sheet.CellEndEdit -= new DataGridViewCellEventHandler(Sheet_EndEdit);
            sheet.EditingControlShowing -= new DataGridViewEditingControlShowingEventHandler(Sheet_EditingControlShowing);
            sheet.CurrentCellDirtyStateChanged -= new EventHandler(Sheet_CurrentCellDirtyStateChanged);
            sheet.CellValueChanged -= new DataGridViewCellEventHandler(Sheet_CellValueChanged);
            sheet.PasteEvent -= new KeyEventHandler(Sheet_CellPaste);
        }

        /// <summary>
        /// Every forwarding handler passes the sheet and the original event args unchanged. A
        /// client that sets Cancel in CellValidating or CellBeginEdit therefore cancels the sheet's
        /// own operation.
        /// </summary>
        private void Sheet_CellPaste(object sender, KeyEventArgs e)
        {
            if (this.CellPasteEvent != null)
                CellPasteEvent(sender, e);
        }

        private void Sheet_CellClick(object sender, DataGridViewCellEventArgs e)
        {
            if (this.CellClick != null)
                CellClick(sender, e);
        }

        private void Sheet_CellValidating(object sender, DataGridViewCellValidatingEventArgs e)
        {
            if (this.CellValidating != null)
                CellValidating(sender, e);
        }

        private void Sheet_CellDoubleClick(object sender, DataGridViewCellEventArgs e)
        {
            if (this.CellDoubleClick != null)
                this.CellDoubleClick(sender, e);
        }

        private void Sheet_CellEnter(object sender, DataGridViewCellEventArgs e)
        {
            if (this.CellEnter != null)
                CellEnter(sender, e);
        }

        private void Sheet_BeginEdit(object sender, DataGridViewCellCancelEventArgs e)
        {
            if (this.CellBeginEdit != null)
                CellBeginEdit(sender, e);
        }

        private void Sheet_EndEdit(object sender, DataGridViewCellEventArgs e)
        {
            if (this.CellEndEdit != null)
                CellEndEdit(sender, e);
        }

        private void Sheet_EditingControlShowing(object sender, DataGridViewEditingControlShowingEventArgs e)
        {
            if (this.EditingControlShowing != null)
                EditingControlShowing(sender, e);
        }

        private void Sheet_CurrentCellDirtyStateChanged(object sender, EventArgs e)
        {
            if (this.CurrentCellDirtyStateChanged != null)
                CurrentCellDirtyStateChanged(sender, e);
        }

        private void Sheet_CellValueChanged(object sender, DataGridViewCellEventArgs e)
        {
            if (this.CellValueChanged != null)
                CellValueChanged(sender, e);
        }
        /// <summary>
        /// Removes a TabPage at a specified index of the TabCollection
        /// </summary>
        /// <param name="index"></param>
        public void RemoveSheetAt(int index)
        {
            // index must name an existing sheet. The sheet is detached from its page, the page
            // leaves the tab control and its handlers are unhooked. Only then is it removed from
            // the list and the display rebuilt. Removing one of two sheets makes the other show
            // without tabs.
            if (this._sheets[index].TabPage.Controls.Count > 0)
            {
                this._sheets[index].TabPage.Controls.Clear();
            }
            this.tabCtrl.Controls.Remove(this._sheets[index].TabPage);
            RemoveSheetEventHandlers(this._sheets[index]);
            this._sheets.RemoveAt(index);
            this.ReinitializeTabPages();
        }

        public void SetText(int index,string text)
        {
            // Sets the tab caption through the sheet's Text override.
            this._sheets[index].Text = text;
        }

        /// <summary>
        /// Gives the same result as ActiveSheet, by the same rules.
        /// </summary>
        public DataGridViewSheet ActiveSheetView
        {
            get
            {
                if (this._sheets.Count == 0)
                {
                    return null;
                }
                else if (this._sheets.Count == 1)
                {
                    return this._sheets[0];
                }
                else
                {
                    return this._sheets[this.tabCtrl.SelectedIndex];
                }
            }
        }

        /// <summary>
        /// Gets or sets the index of the currently selected TabPage.
        /// </summary>
        public int ActiveSheetIndex
        {
            get {
                // Returns -1 with no sheets, 0 with one, and otherwise the selected tab, which
                // matches the list index.
                if (this._sheets.Count == 0)
                {
                    return -1;
                }
                else if (this._sheets.Count == 1)
                {
                    return 0;
                }
                else
                {
                    return this.tabCtrl.SelectedIndex;
                }
             }
            set 
            {
                // Negative values are ignored, and with one sheet any value sets index 0.
                if (value < 0)
                {
                    return;
                }
                if (this._sheets.Count == 1)
                {
                    this.tabCtrl.SelectedIndex = 0;
                }
                else
                {
                    this.tabCtrl.SelectedIndex = value;
                }
            }
        }

        public int SheetCount
        {
            get { return this._sheets.Count; }
        }

        public DataGridViewCell ActiveCell
        {
            get
            {
                // Null when there are no sheets. Otherwise it is the active sheet's CurrentCell,
                // which can itself be null.
                if (this.ActiveSheet == null)
                {
                    return null;
                }
                else
                {
                    return this.ActiveSheet.CurrentCell;
                }
            }
        }

        protected override void Dispose(bool disposing)
        {
            // The components container is disposed only when disposing is true and it has been
            // set.
            if ((disposing) && (this.components != null))
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Sets the control's default size and scaling mode. The constructor calls this before
        /// configuring the tab control.
        /// </summary>
        private void InitializeComponent()
        {
            this.SuspendLayout();
            // 
            // DataGridViewSpread
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
            this.Name = "";
            this.Size = new System.Drawing.Size(346, 241);
            this.ResumeLayout(false);
        }
    }
}
