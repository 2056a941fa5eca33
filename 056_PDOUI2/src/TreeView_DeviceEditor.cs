using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using EDUIRes;
using PanelDefinition2;

namespace PDOUI2
{
    /// <summary>
    /// Device editor of the new panel model: a tree of the device's categories on the left and, on
    /// the right, the grid of the selected category or object (or one of the two host controls,
    /// which get the first tree nodes). An edited cell is written back to its object; changes and
    /// refused values come out through ValueChangedEvent and InvalidValueEvent. A button cell opens
    /// the grid of its array or complex object in a popup form.
    /// </summary>
    public class TreeView_DeviceEditor : UserControl
    {
        private SplitContainer m_Split;
        private TreeView m_Tree;
        private Panel m_ViewPanel;
        private FlowLayoutPanel m_ButtonPanel;
        private Button m_btnReadPage;
        private Button m_btnWritePage;

        private CDeviceInstance m_DeviceDetails;
        private DataGridView m_Grid;
        private Control m_SelectedControl;
        private Control m_Control1;
        private Control m_Control2;
        private string m_Control1Name;
        private string m_Control2Name;

        /// <summary>
        /// Set while values are written into cells by code, so those writes are not taken as edits.
        /// </summary>
        private static bool s_IsUpdating;

        /// <summary>
        /// Set by the cell manager when a device or interface grid was built with non-text cells;
        /// ReformatGrid clears them.
        /// </summary>
        public static bool RequestReformat { get; set; }
        public static bool ReformatInterfaces { get; set; }

        public event InvalidPDOValueEventHandler InvalidValueEvent;
        public event ValueChangedEventHandler ValueChangedEvent;
        public event PDOHelpRequestedOnSpread HelpRequestedEvent;
        public event ReadWritePropertiesEventHandler ReadWritePropertiesEvent;
        public event PopupSpreadOpenedEventHandler PopupSpreadOpenedEvent;
        public event PopupSpreadClosedEventHandler PopupSpreadClosedEvent;

        public TreeView_DeviceEditor()
        {
            m_Split = new SplitContainer();
            m_Tree = new TreeView();
            m_ViewPanel = new Panel();
            m_ButtonPanel = new FlowLayoutPanel();
            m_btnReadPage = new Button();
            m_btnWritePage = new Button();

            m_Split.Dock = DockStyle.Fill;
            m_Tree.Dock = DockStyle.Fill;
            m_Tree.HideSelection = false;
            m_Tree.AfterSelect += new TreeViewEventHandler(Tree_AfterSelect);
            m_Split.Panel1.Controls.Add(m_Tree);

            m_ViewPanel.Dock = DockStyle.Fill;
            m_btnReadPage.Text = ResourceStrings.LoadString("FRMPANEDITCTL_READPAGE");
            m_btnReadPage.AutoSize = true;
            m_btnReadPage.Click += new EventHandler(btnReadPage_Click);
            m_btnWritePage.Text = ResourceStrings.LoadString("FRMPANEDITCTL_WRITEPAGE");
            m_btnWritePage.AutoSize = true;
            m_btnWritePage.Click += new EventHandler(btnWritePage_Click);
            m_ButtonPanel.Dock = DockStyle.Bottom;
            m_ButtonPanel.AutoSize = true;
            m_ButtonPanel.Controls.Add(m_btnReadPage);
            m_ButtonPanel.Controls.Add(m_btnWritePage);
            m_Split.Panel2.Controls.Add(m_ViewPanel);
            m_Split.Panel2.Controls.Add(m_ButtonPanel);
            Controls.Add(m_Split);

            PDOSpreadManager.Instance.ValueChangedEvent += SpreadManager_ValueChangedEvent;
            PDOSpreadManager.Instance.InvalidValueEvent += SpreadManager_InvalidValueEvent;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                PDOSpreadManager.Instance.ValueChangedEvent -= SpreadManager_ValueChangedEvent;
                PDOSpreadManager.Instance.InvalidValueEvent -= SpreadManager_InvalidValueEvent;
            }
            base.Dispose(disposing);
        }

        #region Properties

        /// <summary>
        /// The device shown; setting it rebuilds the tree, null empties it.
        /// </summary>
        public CDeviceInstance DeviceDetails
        {
            get { return m_DeviceDetails; }
            set
            {
                m_DeviceDetails = value;
                LoadTree();
            }
        }

        public Control Control1
        {
            get { return m_Control1; }
            set { m_Control1 = value; LoadTree(); }
        }

        public string Control1Name
        {
            get { return m_Control1Name; }
            set { m_Control1Name = value; LoadTree(); }
        }

        public Control Control2
        {
            get { return m_Control2; }
            set { m_Control2 = value; LoadTree(); }
        }

        public string Control2Name
        {
            get { return m_Control2Name; }
            set { m_Control2Name = value; LoadTree(); }
        }

        /// <summary>
        /// The grid of the selected node; null while a host control is shown.
        /// </summary>
        public DataGridView Grid
        {
            get { return m_Grid; }
        }

        /// <summary>
        /// The control shown on the right: the grid or a host control.
        /// </summary>
        public Control SelectedControl
        {
            get { return m_SelectedControl; }
        }

        /// <summary>
        /// The control the host's page jobs act on: the shown grid or host control (the split
        /// container, always the active control of this editor itself, would hide it).
        /// </summary>
        public new Control ActiveControl
        {
            get { return m_SelectedControl; }
        }

        #endregion

        public void SelectFirstNode()
        {
            if (m_Tree.Nodes.Count > 0)
            {
                m_Tree.SelectedNode = null;
                m_Tree.SelectedNode = m_Tree.Nodes[0];
            }
        }

        #region Tree

        /// <summary>
        /// Host controls first, then each viewable category of the device with its array and
        /// complex members (and their array and complex children) below it.
        /// </summary>
        private void LoadTree()
        {
            m_Tree.BeginUpdate();
            // Mono selects a neighbour while clearing, which would show the old device's grid.
            m_Tree.SelectedNode = null;
            m_Tree.Nodes.Clear();
            ShowControl(null);
            if (m_Control1 != null)
                m_Tree.Nodes.Add(new TreeNode(m_Control1Name) { Tag = m_Control1 });
            if (m_Control2 != null)
                m_Tree.Nodes.Add(new TreeNode(m_Control2Name) { Tag = m_Control2 });
            if (m_DeviceDetails != null)
            {
                foreach (CObjectGroup group in m_DeviceDetails.ObjectGroups)
                {
                    if (group.GroupType == "category" && group.Members.Viewable != COMPONENT_SCOPE.NONE)
                    {
                        TreeNode groupNode = m_Tree.Nodes.Add(group.Name);
                        groupNode.Tag = group;
                        foreach (CObjectInstance obj in group.Members)
                            AddObjectNode(groupNode, obj);
                    }
                }
            }
            m_Tree.EndUpdate();
        }

        private void AddObjectNode(TreeNode parent, CObjectInstance obj)
        {
            if (obj.IsSimple || obj.Security.Viewable == COMPONENT_SCOPE.NONE)
                return;
            TreeNode node = parent.Nodes.Add(obj.Name);
            node.Tag = obj;
            if (obj.IsComplex)
            {
                foreach (CObjectInstance child in obj.Children)
                    AddObjectNode(node, child);
            }
        }

        private void Tree_AfterSelect(object sender, TreeViewEventArgs e)
        {
            if (e.Node == null || e.Node.Tag == null)
                return;
            if (e.Node.Tag is CObjectGroup)
                ShowControl(CreateGrid(((CObjectGroup)e.Node.Tag).Members));
            else if (e.Node.Tag is CObjectInstance)
                ShowControl(CreateGrid((CObjectInstance)e.Node.Tag));
            else if (e.Node.Tag is Control)
                ShowControl((Control)e.Node.Tag);
        }

        private void ShowControl(Control ctrl)
        {
            m_ViewPanel.Controls.Clear();
            if (m_Grid != null && m_Grid != ctrl)
            {
                m_Grid.Dispose();
                m_Grid = null;
            }
            m_SelectedControl = ctrl;
            m_ButtonPanel.Visible = ctrl is DataGridView;
            if (ctrl == null)
                return;
            // Host controls belong to the host: only grids made here are kept (and later disposed).
            if (ctrl is DataGridView && ctrl != m_Control1 && ctrl != m_Control2)
                m_Grid = (DataGridView)ctrl;
            ctrl.Dock = DockStyle.Fill;
            m_ViewPanel.Controls.Add(ctrl);
        }

        #endregion

        #region Grids

        /// <summary>
        /// A grid of the objects (one object as by PDOSpreadManager.Spread_AddObject), wired for
        /// editing.
        /// </summary>
        private DataGridView CreateGrid(CObjectInstances objs)
        {
            DataGridView grid = new DataGridView();
            s_IsUpdating = true;
            try
            {
                PDOSpreadManager.Spread_AddObjects(ref grid, objs, null);
            }
            finally
            {
                s_IsUpdating = false;
            }
            WireGrid(grid);
            return grid;
        }

        private DataGridView CreateGrid(CObjectInstance obj)
        {
            DataGridView grid = new DataGridView();
            s_IsUpdating = true;
            try
            {
                PDOSpreadManager.Spread_AddObject(ref grid, obj);
            }
            finally
            {
                s_IsUpdating = false;
            }
            WireGrid(grid);
            return grid;
        }

        private void WireGrid(DataGridView grid)
        {
            grid.CellValueChanged += new DataGridViewCellEventHandler(Grid_CellValueChanged);
            grid.CurrentCellDirtyStateChanged += new EventHandler(Grid_CurrentCellDirtyStateChanged);
            grid.CellContentClick += new DataGridViewCellEventHandler(Grid_CellContentClick);
            grid.HelpRequested += new HelpEventHandler(Grid_HelpRequested);
            grid.DataError += new DataGridViewDataErrorEventHandler(Grid_DataError);
        }

        private void Grid_CellValueChanged(object sender, DataGridViewCellEventArgs e)
        {
            DataGridView grid = sender as DataGridView;
            if (s_IsUpdating || grid == null || e.RowIndex < 0 || e.ColumnIndex < 0)
                return;
            DataGridViewCell cell = grid[e.ColumnIndex, e.RowIndex];
            WriteCell(cell, cell.Value, null);
        }

        /// <summary>
        /// Check box and combo box cells are committed at once, so their change is written back
        /// without leaving the cell.
        /// </summary>
        private void Grid_CurrentCellDirtyStateChanged(object sender, EventArgs e)
        {
            DataGridView grid = sender as DataGridView;
            if (grid != null && grid.IsCurrentCellDirty && (grid.CurrentCell is DataGridViewCheckBoxCell || grid.CurrentCell is DataGridViewComboBoxCell))
                grid.CommitEdit(DataGridViewDataErrorContexts.Commit);
        }

        private void Grid_DataError(object sender, DataGridViewDataErrorEventArgs e)
        {
            DataGridView grid = sender as DataGridView;
            CGridObject gridObject = grid[e.ColumnIndex, e.RowIndex].Tag as CGridObject;
            if (gridObject != null)
                PDOSpreadManager.Instance.OnInvalidPDOValueEvent(gridObject, grid[e.ColumnIndex, e.RowIndex].EditedFormattedValue);
            e.Cancel = false;
        }

        private void Grid_HelpRequested(object sender, HelpEventArgs hlpevent)
        {
            DataGridView grid = sender as DataGridView;
            CGridObject gridObject = (grid == null || grid.CurrentCell == null) ? null : grid.CurrentCell.Tag as CGridObject;
            if (gridObject != null && gridObject.ObjectInstance != null && HelpRequestedEvent != null)
            {
                HelpRequestedEvent(this, new HelpDataSend(gridObject.ObjectInstance, gridObject.ObjectInstance.FullObjectName));
                hlpevent.Handled = true;
            }
        }

        /// <summary>
        /// A button cell of an array or complex object opens that object's grid in a popup form.
        /// </summary>
        private void Grid_CellContentClick(object sender, DataGridViewCellEventArgs e)
        {
            DataGridView grid = sender as DataGridView;
            if (grid == null || e.RowIndex < 0 || e.ColumnIndex < 0)
                return;
            DataGridViewCell cell = grid[e.ColumnIndex, e.RowIndex];
            CGridObject gridObject = cell.Tag as CGridObject;
            if (!(cell is DataGridViewButtonCell) || cell.ReadOnly || gridObject == null || gridObject.ObjectInstance == null || gridObject.ObjectInstance.IsSimple)
                return;
            frmFpSpread form = new frmFpSpread();
            form.SetCaption(gridObject.ObjectInstance.Name);
            form.SetGrid(CreateGrid(gridObject.ObjectInstance));
            form.ReadWritePropertiesEvent += new ReadWritePropertiesEventHandler(Popup_ReadWritePropertiesEvent);
            if (PopupSpreadOpenedEvent != null)
                PopupSpreadOpenedEvent(this, new PopupSpreadEventArgs(form));
            try
            {
                form.ShowDialog(FindForm());
            }
            finally
            {
                if (PopupSpreadClosedEvent != null)
                    PopupSpreadClosedEvent(this, new PopupSpreadEventArgs(form));
                form.Dispose();
            }
        }

        #endregion

        #region Events

        private void SpreadManager_ValueChangedEvent(object sender, ValueChangedEventArgs e)
        {
            if (ValueChangedEvent != null)
                ValueChangedEvent(this, e);
        }

        private void SpreadManager_InvalidValueEvent(object sender, InvalidPDOValueEventArgs ive)
        {
            if (InvalidValueEvent != null)
                InvalidValueEvent(this, ive);
        }

        private void Popup_ReadWritePropertiesEvent(object sender, ReadWritePropertiesEventArgs e)
        {
            if (ReadWritePropertiesEvent != null)
                ReadWritePropertiesEvent(this, e);
        }

        private void btnReadPage_Click(object sender, EventArgs e)
        {
            if (ReadWritePropertiesEvent != null)
                ReadWritePropertiesEvent(this, new ReadWritePropertiesEventArgs((int)GETJOBTYPE.READ_PAGE, m_Grid));
        }

        private void btnWritePage_Click(object sender, EventArgs e)
        {
            if (ReadWritePropertiesEvent != null)
                ReadWritePropertiesEvent(this, new ReadWritePropertiesEventArgs((int)GETJOBTYPE.WRITE_PAGE, m_Grid));
        }

        #endregion

        #region Grid helpers

        /// <summary>
        /// Writes a cell value to the cell's object and shows the object's value in the cell again.
        /// A value the object refuses is reported through the spread manager's InvalidValueEvent.
        /// Read-only cells and cells without a simple object are left alone.
        /// </summary>
        private static void WriteCell(DataGridViewCell cell, object cellValue, ValueChangedEventHandler handler)
        {
            CGridObject gridObject = cell.Tag as CGridObject;
            if (cell.ReadOnly || gridObject == null || gridObject.ObjectInstance == null || !gridObject.ObjectInstance.IsSimple)
                return;
            CObjectInstance obj = gridObject.ObjectInstance;
            try
            {
                object value = CSimpleDataType.CastValue(obj.Restriction.BaseValue(cellValue), obj.DataType);
                if (!obj.Validate(value))
                    throw new ArgumentOutOfRangeException(obj.FullName);
                obj.Value = value;
            }
            catch (Exception)
            {
                PDOSpreadManager.Instance.OnInvalidPDOValueEvent(gridObject, cellValue);
            }
            SetCell(cell, obj.Value);
            if (handler != null)
                handler(cell.DataGridView, new ValueChangedEventArgs(gridObject, obj.Value));
        }

        private static void SetCell(DataGridViewCell cell, object value)
        {
            bool bWasUpdating = s_IsUpdating;
            s_IsUpdating = true;
            try
            {
                CPDOCell.SetValue(cell, value);
            }
            finally
            {
                s_IsUpdating = bWasUpdating;
            }
        }

        private static IEnumerable<DataGridViewCell> SelectedCells(DataGridView grid)
        {
            return grid.SelectedCells.Cast<DataGridViewCell>().OrderBy(c => c.RowIndex).ThenBy(c => c.ColumnIndex);
        }

        /// <summary>
        /// Shows the current values of the grid's objects again.
        /// </summary>
        private static void RefreshCells(DataGridView grid)
        {
            if (grid == null)
                return;
            foreach (DataGridViewRow row in grid.Rows)
            {
                foreach (DataGridViewCell cell in row.Cells)
                {
                    CGridObject gridObject = cell.Tag as CGridObject;
                    if (gridObject != null && gridObject.ObjectInstance != null && gridObject.ObjectInstance.IsSimple)
                        SetCell(cell, gridObject.ObjectInstance.Value);
                }
            }
        }

        /// <summary>
        /// Copies the value of the topmost selected cell to the other selected cells.
        /// </summary>
        public static void UpdateCells(DataGridView grid, ValueChangedEventHandler handler)
        {
            List<DataGridViewCell> cells = SelectedCells(grid).ToList();
            if (cells.Count < 2)
                return;
            object value = cells[0].Value;
            foreach (DataGridViewCell cell in cells.Skip(1))
                WriteCell(cell, value, handler);
        }

        /// <summary>
        /// Pastes the clipboard text (tab-separated columns, one line per row) from the first
        /// selected cell on; a single value goes into every selected cell.
        /// </summary>
        public static void PasteCellData(DataGridView grid, ValueChangedEventHandler handler)
        {
            if (grid == null || !Clipboard.ContainsText())
                return;
            List<DataGridViewCell> cells = SelectedCells(grid).ToList();
            if (cells.Count == 0)
                return;
            string[] lines = Clipboard.GetText().TrimEnd('\r', '\n').Split(new string[] { "\r\n", "\n" }, StringSplitOptions.None);
            if (lines.Length == 1 && !lines[0].Contains("\t"))
            {
                foreach (DataGridViewCell cell in cells)
                    WriteCell(cell, lines[0], handler);
                return;
            }
            for (int r = 0; r < lines.Length && cells[0].RowIndex + r < grid.RowCount; r++)
            {
                string[] values = lines[r].Split('\t');
                for (int c = 0; c < values.Length && cells[0].ColumnIndex + c < grid.ColumnCount; c++)
                    WriteCell(grid[cells[0].ColumnIndex + c, cells[0].RowIndex + r], values[c], handler);
            }
        }

        /// <summary>
        /// Sets the selected cells to their objects' default values.
        /// </summary>
        public static void DeleteCellData(DataGridView grid, ValueChangedEventHandler handler)
        {
            if (grid == null)
                return;
            foreach (DataGridViewCell cell in SelectedCells(grid).ToList())
            {
                CGridObject gridObject = cell.Tag as CGridObject;
                if (gridObject != null && gridObject.ObjectInstance != null && gridObject.ObjectInstance.IsSimple)
                    WriteCell(cell, gridObject.ObjectInstance.Restriction.CellValue(gridObject.ObjectInstance.Restriction.DefaultValue), handler);
            }
        }

        /// <summary>
        /// After a job has completed: shows the values the job read.
        /// </summary>
        public static void UpdateWANView(DataGridView grid)
        {
            RefreshCells(grid);
        }

        /// <summary>
        /// On connecting: shows the objects' current values.
        /// </summary>
        public static void GridSet(DataGridView grid)
        {
            RefreshCells(grid);
        }

        /// <summary>
        /// After a job has completed: shows the values the job read and clears the reformat
        /// requests.
        /// </summary>
        public static void ReformatGrid(DataGridView grid)
        {
            RefreshCells(grid);
            RequestReformat = false;
            ReformatInterfaces = false;
        }

        #endregion
    }
}
