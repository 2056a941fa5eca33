/*
 * Hosts either a DataGridView or a custom control in a panel, with a toolstrip that raises
 * read/write requests and shows job status and progress. Toolbar buttons and menu items raise
 * ReadWritePropertiesEvent with a job type and whatever grid is in the panel. Callers push
 * connection and job state back through SetConnectionState and UpdateStatus; both re-post
 * themselves to the UI thread, and UpdateStatus also forwards to owned frmFpSpread forms. The
 * grid's context menu sends update, paste and clear to TreeView_DeviceEditor helpers, passing
 * ValueChangedEvent so they can report edits. SetGrid or SetCustomControl should fill the panel
 * before anything relies on CurrentGrid.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Windows.Forms;
using System.Drawing;
using EDUIRes;

namespace PDOUI2
{
    public partial class frmFpSpread : System.Windows.Forms.Form
    {
        protected object m_StartEditValue;

        /// <summary>
        /// This event is never raised here; its delegate is handed to the TreeView_DeviceEditor
        /// helpers, which receive it as an argument.
        /// </summary>
        public event ValueChangedEventHandler ValueChangedEvent;
        public event ReadWritePropertiesEventHandler ReadWritePropertiesEvent;

        public frmFpSpread()
        {
            InitializeComponent();
            // Runs after InitializeComponent, so the system message-box font replaces the
            // designer's Segoe UI 9pt font.
            this.Font = System.Drawing.SystemFonts.MessageBoxFont;
            btnOK.Text = ResourceStrings.LoadString("FRMPDOUISPREAD_OK");
        }

        public void SetCaption(string text)
        {
            this.Text = text;
        }

        /// <summary>
        /// Only the panel's first control is checked. The result is null when the panel is empty or
        /// when a custom control was added first, because Controls.Add appends and a later grid
        /// would sit at a higher index.
        /// </summary>
        public DataGridView CurrentGrid
        {
            get
            {
                if (m_Panel.Controls.Count > 0 && m_Panel.Controls[0] is DataGridView)
                {
                    return m_Panel.Controls[0] as DataGridView;
                }
                else
                {
                    return null;
                }
            }
        }

        public void SetGrid(DataGridView grid)
        {
            // Each column gets its preferred all-cells width with a 50 px floor, e.g. a preferred
            // width of 32 becomes 50 and 120 stays 120.
            foreach (DataGridViewColumn column in grid.Columns)
            {
               column.Width = Math.Max(column.GetPreferredWidth(DataGridViewAutoSizeColumnMode.AllCells, false), 50);
            }
            grid.Top = 0;
            grid.Left = 0;
            grid.Width = m_Panel.Width;
            grid.Height = m_Panel.Height - 3;
            grid.Dock = DockStyle.Fill;
            // Attaching the menu here is what makes this grid the SourceControl seen by
            // contextMenuStrip1_Opening.
            grid.ContextMenuStrip = contextMenuStrip1;
            m_Panel.Controls.Add(grid);
            grid.Refresh();
        }

        /// <summary>
        /// A control named "ReportingOptions" hides the toolstrip and relabels OK as "Apply";
        /// btnOK_Click puts both back.
        /// </summary>
        public void SetCustomControl(Control ctrl) //This should be called before SetConnectionState
        {
            ctrl.Dock = DockStyle.Fill;
            m_Panel.Controls.Add(ctrl);
            ctrl.Refresh();

            if(ctrl.Name.ToString() == "ReportingOptions")
            { 
                ToolStrip1.Visible = false;
                btnOK.Text = "Apply";
            }
        }

        private void btnOK_Click(object sender, System.EventArgs e)
        {
            this.Visible = false; //to work around the spinner issue that caused by messagebox

            // Undoes the ReportingOptions layout from SetCustomControl before closing.
            if (!ToolStrip1.Visible)
            {
               ToolStrip1.Visible = true;
               btnOK.Text = "OK";
            }

            Close();
        }

        #region Read Write Properties

        private void tssbReadProp_ButtonClick(object sender, EventArgs e)
        {
            // The split button's face and its first dropdown item raise the same READ_PROPERTY
            // request. The args carry the job type as an int plus the grid, which is null when a
            // custom control is shown.
            if (ReadWritePropertiesEvent != null)
            {
                ReadWritePropertiesEvent(sender, new ReadWritePropertiesEventArgs(Convert.ToInt32(GETJOBTYPE.READ_PROPERTY), this.CurrentGrid));
            }
        }

        private void tssbWriteProp_ButtonClick(object sender, EventArgs e)
        {
            if (ReadWritePropertiesEvent != null)
            {
                ReadWritePropertiesEvent(sender, new ReadWritePropertiesEventArgs(Convert.ToInt32(GETJOBTYPE.WRITE_PROPERTY), this.CurrentGrid));
            }
        }

        private void tsmReadProp_Click(object sender, EventArgs e)
        {
            if (ReadWritePropertiesEvent != null)
            {
                ReadWritePropertiesEvent(sender, new ReadWritePropertiesEventArgs(Convert.ToInt32(GETJOBTYPE.READ_PROPERTY), this.CurrentGrid));
            }
        }

        private void tsmReadPage_Click(object sender, EventArgs e)
        {
            if (ReadWritePropertiesEvent != null)
            {
                ReadWritePropertiesEvent(sender, new ReadWritePropertiesEventArgs(Convert.ToInt32(GETJOBTYPE.READ_PAGE), this.CurrentGrid));
            }
        }

        private void tsmWriteProp_Click(object sender, EventArgs e)
        {
            if (ReadWritePropertiesEvent != null)
            {
                ReadWritePropertiesEvent(sender, new ReadWritePropertiesEventArgs(Convert.ToInt32(GETJOBTYPE.WRITE_PROPERTY), this.CurrentGrid));
            }
        }

        private void tsmWritePage_Click(object sender, EventArgs e)
        {
            if (ReadWritePropertiesEvent != null)
            {
                ReadWritePropertiesEvent(sender, new ReadWritePropertiesEventArgs(Convert.ToInt32(GETJOBTYPE.WRITE_PAGE), this.CurrentGrid));
            }
        }

        #endregion

        /// <summary>
        /// Called from another thread, this queues itself with BeginInvoke and returns at once, so
        /// the change lands later. Connecting enables only read and write; Abort is touched only on
        /// disconnect, where it is disabled.
        /// </summary>
        public void SetConnectionState(bool bConnected)
        {
            if (this.InvokeRequired)
            {
                this.BeginInvoke(new Action(() =>
                {
                    SetConnectionState(bConnected);
                }));

                return;
            }

            if (this.Disposing)
                return;

            if (bConnected)
            {
                tssbReadProp.Enabled = true;
                tssbWriteProp.Enabled = true;
            }
            else
            {
                tssbReadProp.Enabled = false;
                tssbWriteProp.Enabled = false;
                tsbAbort.Enabled = false;
            }
        }

        public void UpdateStatus(string status, int lJobProgress, Boolean enableReadWrite, Boolean isConnecting)
        {
           // The handle check must come before InvokeRequired, because BeginInvoke needs a created
           // handle.
           if (this.Disposing || this.IsDisposed || !this.IsHandleCreated)
                return;

            if (this.InvokeRequired)
            {
                this.BeginInvoke(new Action(()=>
                {
                    UpdateStatus(status, lJobProgress, enableReadWrite, isConnecting);
                }));

                return;
            }

            // A null status leaves the label text unchanged.
            if (status != null)
                tslStatus.Text = status;

            // A value outside 0..100, such as -1, leaves the bar as it is but still drives the
            // button state below.
            if ((lJobProgress >= 0) & (lJobProgress <= 100))
                tspProgressBar.Value = lJobProgress;

            // Connecting enables Abort. Progress strictly between 0 and 100 (e.g. 40) counts as a
            // running job: Abort on, read/write off. Progress of 0, 100 or out of range (e.g. -1)
            // turns Abort off and read/write back on. When enableReadWrite is false, the
            // read/write buttons are left untouched.
            if (isConnecting)
                tsbAbort.Enabled = true;
            else if (0 < lJobProgress & lJobProgress < 100)
            {
                tsbAbort.Enabled = true;
                if (enableReadWrite)
                {
                    tssbReadProp.Enabled = false;
                    tssbWriteProp.Enabled = false;
                }
            }
            else 
            {
                tsbAbort.Enabled = false;
                if (enableReadWrite)
                {
                    tssbReadProp.Enabled = true;
                    tssbWriteProp.Enabled = true;
                }
            }

            // Repaints the current cell so it shows values the job may have changed.
            if (CurrentGrid != null)
            {
                var table = CurrentGrid;
                if (table != null && table.CurrentCell != null)
                    table.InvalidateCell(table.CurrentCell);
            }

            //add updates to WANView for particular parameters
            if (status != null && status.Equals("Completed"))
                TreeView_DeviceEditor.UpdateWANView(CurrentGrid);

		    tslStatus.Invalidate();
            ToolStrip1.Refresh();
            // Each owned frmFpSpread repeats the same update, including forwarding to its own
            // owned forms.
            foreach (Form childForm in this.OwnedForms) //Added for passing the status when Custom Panels are Displayed
            {
                if(childForm is frmFpSpread)
                 (childForm as frmFpSpread).UpdateStatus(status, lJobProgress, enableReadWrite, isConnecting);                
            }
        }

        /// <summary>
        /// The menu items are never reset on the early returns below, so they keep whatever
        /// visibility and enabled state the previous opening left.
        /// </summary>
        private void contextMenuStrip1_Opening(object sender, System.ComponentModel.CancelEventArgs e)
        {
            var cb = sender as ContextMenuStrip;
            if (cb == null)
                return;

            var grid = cb.SourceControl as DataGridView;
            if (grid == null || grid.SelectedCells.Count == 0)
                return;

            //the focus not always move over cell when user call context menu, below function will support it.
            if (grid.IsCurrentCellInEditMode)
                grid.EndEdit();

            updateCellsToolStripMenuItem.Visible = true;
            pasteToolStripMenuItem.Enabled = true;
            pasteSheetToolStripMenuItem.Enabled = true;
            // Both paste items need text on the clipboard.
            if (!Clipboard.ContainsText())
            {
                pasteToolStripMenuItem.Enabled = false;
                pasteSheetToolStripMenuItem.Enabled = false;
            }
            // Remembers the first selected cell's column. Update Cells is hidden as soon as a
            // different column shows up, e.g. selected cells in columns 2, 2, 3 hide it at the
            // third.
            int _colIdx = -1;

            for (int i = 0; i < grid.SelectedCells.Count; i++)
            {
                int idx = grid.SelectedCells[i].ColumnIndex;
                //the selection is cross column. so "update cell" cannot be enabled.
                if (_colIdx != -1 && idx != _colIdx)
                {
                    updateCellsToolStripMenuItem.Visible = false;
                    break;
                }
                _colIdx = idx;
            }

            //only 1 cell or 1 column. "update cell" cannot be enabled.
            if (grid.SelectedCells.Count < 2)
                updateCellsToolStripMenuItem.Visible = false;

            //this type is not array type. so only 1 property will be updated. "updated cell" cannot be enabled.
            //double check
            DataGridViewCell cell = null;
            // Scans rows top-down for the first selected cell in the column of SelectedCells[0].
            // That cell's CGridObject tag decides the last check: a non-array instance hides
            // Update Cells unless the cell is a combo or check box, and a null instance always
            // hides it. A cell without a CGridObject tag leaves the earlier result in place.
            int col = grid.SelectedCells[0].ColumnIndex;
            for (int i = 0; i < grid.Rows.Count; i++)
            {
                if (grid.Rows[i].Cells[col].Selected)
                {
                    cell = grid.Rows[i].Cells[col];
                    break;
                }
            }

            if (cell != null && cell.Tag != null)
            {
                CGridObject cgo = cell.Tag as CGridObject;
                if (cgo != null)
                {
                    if (cgo.ObjectInstance != null)
                    {
                        if (!cgo.ObjectInstance.IsArray && !(cell is DataGridViewComboBoxCell) && !(cell is DataGridViewCheckBoxCell))
                        {
                            updateCellsToolStripMenuItem.Visible = false;                           
                        }
                    }
                    else
                        updateCellsToolStripMenuItem.Visible = false;
                }
            }

            // The separator is shown only when there is an item above it.
            tsSeparator1.Visible = updateCellsToolStripMenuItem.Visible;
        }

        private void updateCellsToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // The helper receives the grid and ValueChangedEvent and applies the change across the
            // selected cells.
            if (this.CurrentGrid != null)
                TreeView_DeviceEditor.UpdateCells(CurrentGrid, ValueChangedEvent);
        }

        private void copyToolStripMenuItem_Click(object sender, EventArgs e)
        {
            if (CurrentGrid == null)
                return;

            // Clearing first means the clipboard ends up empty, not holding stale data, when the
            // grid has nothing to copy.
            Clipboard.Clear();
            if (CurrentGrid.GetClipboardContent() != null)
                Clipboard.SetDataObject(CurrentGrid.GetClipboardContent(), true, 3, 100);
        }

        private void pasteToolStripMenuItem_Click(object sender, EventArgs e)
        {
            if (CurrentGrid == null)
                return;

            TreeView_DeviceEditor.PasteCellData(CurrentGrid, ValueChangedEvent);
        }

        private void clearToolStripMenuItem_Click(object sender, EventArgs e)
        {
            TreeView_DeviceEditor.DeleteCellData(CurrentGrid, ValueChangedEvent);
        }

        private void copySheetToolStripMenuItem_Click(object sender, EventArgs e)
        {
            if (CurrentGrid == null)
                return;

            Clipboard.Clear();

            // CellSelect is set for the duration so SelectAll selects every cell whatever the
            // grid's mode. The selection is cleared only if every cell is still selected, and the
            // saved mode is then restored.
            DataGridViewSelectionMode selectionMode = CurrentGrid.SelectionMode;
            CurrentGrid.SelectionMode = DataGridViewSelectionMode.CellSelect;
            CurrentGrid.SelectAll();
            if (CurrentGrid.GetClipboardContent() != null)
                Clipboard.SetDataObject(CurrentGrid.GetClipboardContent());

            if (CurrentGrid.AreAllCellsSelected(false))
                CurrentGrid.ClearSelection();

            CurrentGrid.SelectionMode = selectionMode;
        }

        private void pasteSheetToolStripMenuItem_Click(object sender, EventArgs e)
        {
            if (CurrentGrid == null)
                return;

            // Selects every cell so the shared paste helper covers the whole sheet, then restores
            // the selection and mode the same way Copy Sheet does.
            DataGridViewSelectionMode selectionMode = CurrentGrid.SelectionMode;
            CurrentGrid.SelectionMode = DataGridViewSelectionMode.CellSelect;
            CurrentGrid.SelectAll();
            TreeView_DeviceEditor.PasteCellData(CurrentGrid, ValueChangedEvent);

            if (CurrentGrid.AreAllCellsSelected(false))
                CurrentGrid.ClearSelection();

            CurrentGrid.SelectionMode = selectionMode;
        }
    }
}
