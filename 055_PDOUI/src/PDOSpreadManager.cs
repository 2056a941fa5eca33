using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Drawing;
using System.Windows.Forms;
using MelraRio;
using PanelDefinition;
using PDOUI.Controls;

namespace PDOUI
{
    /// <summary>
    /// Builds the spreads of a device editor and keeps them and the panel objects in step. Each
    /// spread it adds is filled through the sheet manager; an edited cell is written back to its
    /// object and reported through ValueChangedEvent, a button cell opens the spread (or the
    /// sub-device editor) it stands for in a popup form. A popup manager shares the spreads and
    /// the cell manager of the manager that created it, and its events are passed on by that
    /// manager (AddChildManager).
    /// </summary>
    public class PDOSpreadManager
    {
        protected CDGVSpreads m_Spreads;
        protected CGridObjects m_GridObjects;
        protected PDOCellManager m_CellManager;
        protected PDOSheetManager m_SheetManager;
        protected Font m_LabelFont = new Font("Tahoma", 8);
        protected PDOSpreadManagers m_ChildManagers = new PDOSpreadManagers();
        protected PDOSpreadManager m_ParentManager;
        protected bool m_bIsPopulating;

        public event InvalidPDOValueEventHandler InvalidValueEvent;
        public event ValueChangedEventHandler ValueChangedEvent;
        public event PDOHelpRequestedOnSpread HelpRequestedEvent;
        public event ReadWritePropertiesEventHandler ReadWritePropertiesEvent;
        public event PopupSpreadOpenedEventHandler PopupSpreadOpenedEvent;
        public event PopupSpreadClosedEventHandler PopupSpreadClosedEvent;

        /// <summary>
        /// The manager of a device editor: its own spreads and cell manager, name/value sheets.
        /// </summary>
        public PDOSpreadManager(CGridObjects gridObjects)
        {
            m_Spreads = new CDGVSpreads();
            m_GridObjects = gridObjects;
            m_CellManager = new PDOCellManager(this, m_LabelFont, gridObjects);
            m_SheetManager = new PDOSheetManager(m_CellManager, gridObjects);
            m_SheetManager.HeaderFont = m_LabelFont;
            m_GridObjects.GridObjectChangedEvent += GridObjects_GridObjectChangedEvent;
        }

        /// <summary>
        /// The manager of the popup spreads that a cell manager creates for its button cells.
        /// </summary>
        public PDOSpreadManager(CDGVSpreads spreads, PDOCellManager cellManager, CGridObjects gridObjects)
        {
            m_Spreads = spreads;
            m_GridObjects = gridObjects;
            m_CellManager = cellManager;
            m_SheetManager = new PDOPopupSheetManager(cellManager, m_LabelFont, gridObjects);
            m_SheetManager.HeaderFont = m_LabelFont;
        }

        public CDGVSpreads Spreads
        {
            get { return m_Spreads; }
        }

        public IPDOCell PDOCell
        {
            get { return m_CellManager; }
        }

        /// <summary>
        /// True while this manager or the one above it writes object values into cells.
        /// </summary>
        protected bool IsPopulating
        {
            get { return m_bIsPopulating || (m_ParentManager != null && m_ParentManager.IsPopulating); }
        }

        public void AddChildManager(PDOSpreadManager child)
        {
            child.m_ParentManager = this;
            m_ChildManagers.Add(child);
            child.InvalidValueEvent += Child_InvalidValueEvent;
            child.ValueChangedEvent += Child_ValueChangedEvent;
            child.HelpRequestedEvent += Child_HelpRequestedEvent;
            child.ReadWritePropertiesEvent += Child_ReadWritePropertiesEvent;
            child.PopupSpreadOpenedEvent += Child_PopupSpreadOpenedEvent;
            child.PopupSpreadClosedEvent += Child_PopupSpreadClosedEvent;
        }

        /// <summary>
        /// Adds an empty spread to the collection and returns its ID (its name).
        /// </summary>
        public string AddNewSpread()
        {
            DataGridViewSpread spread = new DataGridViewSpread();
            string sSpreadID = m_Spreads.Add(spread);
            spread.CellClick += new DataGridViewCellEventHandler(Spread_CellClick);
            spread.CellValueChanged += new DataGridViewCellEventHandler(Spread_CellValueChanged);
            spread.CurrentCellDirtyStateChanged += new EventHandler(Spread_CurrentCellDirtyStateChanged);
            return sSpreadID;
        }

        /// <summary>
        /// Fills a spread with a group's members: a single member as by Spread_AddObject, else the
        /// non-array members as rows of one name/value sheet and each array on a sheet of its own.
        /// </summary>
        public void Spread_InitializeWithObjects(ref DataGridViewSpread spread, CGridLocation location, IObjectInstances objs)
        {
            int iCount = -1;
            if (objs.Count == 1)
            {
                Spread_AddObject(ref spread, ref iCount, location, objs[0]);
                return;
            }
            DataGridViewSheet sheet = null;
            foreach (IObjectInstance iObj in objs)
            {
                if (iObj.IsArray)
                    continue;
                if (sheet == null)
                {
                    sheet = Spread_AddSheet(spread, location);
                    m_SheetManager.NVSheet_Initialize(sheet);
                }
                m_SheetManager.NVSheet_CreateRowsFromObject(sheet, location, iObj);
            }
            if (sheet != null)
                m_SheetManager.Sheet_ReSizeColumns(sheet);
            foreach (IObjectInstance iObj in objs)
            {
                if (iObj.IsArray)
                    Spread_AddObject(ref spread, ref iCount, location, iObj);
            }
        }

        /// <summary>
        /// Adds a sheet for one object: an array as a multi-column sheet (a row per element), any
        /// other object as a name/value sheet. iCount is set to the spread's sheet count.
        /// </summary>
        public void Spread_AddObject(ref DataGridViewSpread spread, ref int iCount, CGridLocation location, IObjectInstance iObj)
        {
            DataGridViewSheet sheet = Spread_AddSheet(spread, location);
            if (iObj.IsArray)
            {
                m_SheetManager.MCSheet_Initialize(sheet);
                sheet.Text = iObj.Name;
                m_SheetManager.MCSheet_InitializeWithArray(sheet, location, (IObjectInstanceArray)iObj);
            }
            else
            {
                m_SheetManager.NVSheet_Initialize(sheet);
                m_SheetManager.NVSheet_InitializeWithObject(sheet, location, iObj);
                m_SheetManager.Sheet_ReSizeColumns(sheet);
            }
            iCount = spread.SheetCount;
        }

        protected DataGridViewSheet Spread_AddSheet(DataGridViewSpread spread, CGridLocation location)
        {
            spread.AddSheet();
            DataGridViewSheet sheet = spread.Sheets[spread.SheetCount - 1];
            sheet.HelpRequested += new HelpEventHandler(Sheet_HelpRequested);
            location.GridID = spread.Name;
            location.SheetID = spread.SheetCount - 1;
            location.RowID = 0;
            location.ColID = 0;
            return sheet;
        }

        public void SetColumnWidths(DataGridViewSpread spread)
        {
            foreach (DataGridViewSheet sheet in spread.Sheets)
                m_SheetManager.Sheet_ReSizeColumns(sheet);
        }

        /// <summary>
        /// Shows the current values of the device's objects in every spread.
        /// </summary>
        public void PopulateSpreads(IDeviceInstance device)
        {
            StringCollection ids = new StringCollection();
            foreach (DataGridViewSpread spread in m_Spreads)
                ids.Add(spread.Name);
            PopulateSpreads(device, ids);
        }

        /// <summary>
        /// Shows the current values of the device's objects in the spreads with the given IDs.
        /// </summary>
        public void PopulateSpreads(IDeviceInstance device, StringCollection spreadIDs)
        {
            if (device == null)
                return;
            m_bIsPopulating = true;
            try
            {
                foreach (string sSpreadID in spreadIDs)
                {
                    if (!m_Spreads.Contains(sSpreadID))
                        continue;
                    foreach (DataGridViewSheet sheet in m_Spreads[sSpreadID].Sheets)
                    {
                        foreach (DataGridViewRow row in sheet.Rows)
                        {
                            foreach (DataGridViewCell cell in row.Cells)
                            {
                                CGridObject gridObject = cell.Tag as CGridObject;
                                if (gridObject != null && !gridObject.IsGroup && gridObject.ObjectInstance != null && gridObject.ObjectInstance.IsSimple)
                                    PDOCell.SetValue(cell, gridObject.ObjectInstance.Value);
                            }
                        }
                    }
                }
            }
            finally
            {
                m_bIsPopulating = false;
            }
        }

        /// <summary>
        /// Disposes every spread and lets go of the popup managers.
        /// </summary>
        public void Clear()
        {
            foreach (PDOSpreadManager child in m_ChildManagers)
            {
                child.InvalidValueEvent -= Child_InvalidValueEvent;
                child.ValueChangedEvent -= Child_ValueChangedEvent;
                child.HelpRequestedEvent -= Child_HelpRequestedEvent;
                child.ReadWritePropertiesEvent -= Child_ReadWritePropertiesEvent;
                child.PopupSpreadOpenedEvent -= Child_PopupSpreadOpenedEvent;
                child.PopupSpreadClosedEvent -= Child_PopupSpreadClosedEvent;
            }
            m_ChildManagers.Clear();
            List<DataGridViewSpread> spreads = new List<DataGridViewSpread>(m_Spreads);
            m_Spreads.Clear();
            foreach (DataGridViewSpread spread in spreads)
                spread.Dispose();
        }

        public void OnInvalidPDOValueEvent(CGridObject gridObject, object invalidValue)
        {
            if (InvalidValueEvent != null)
                InvalidValueEvent(this, new InvalidPDOValueEventArgs(gridObject, invalidValue));
        }

        /// <summary>
        /// Shows an object's new value (one a panel read set, for instance) in the cell bound to
        /// it, on the spread's own thread; a spread without a window (a closed popup) takes it
        /// directly.
        /// </summary>
        private void GridObjects_GridObjectChangedEvent(object sender, GridObjectEventArgs e)
        {
            CGridLocation location = e.ChangedObject.EditorLocation;
            if (IsPopulating || !m_Spreads.Contains(location.GridID))
                return;
            DataGridViewSpread spread = m_Spreads[location.GridID];
            if (spread.IsHandleCreated && spread.InvokeRequired)
            {
                spread.BeginInvoke(new Action(() => GridObjects_GridObjectChangedEvent(sender, e)));
                return;
            }
            m_bIsPopulating = true;
            try { PDOCell.SetValue(spread.Sheets[location.SheetID][location.ColID, location.RowID], e.ChangedObject.ObjectInstance.Value); }
            finally { m_bIsPopulating = false; }
        }

        protected void OnValueChangedEvent(CGridObject gridObject, object newValue)
        {
            if (ValueChangedEvent != null)
                ValueChangedEvent(this, new ValueChangedEventArgs(gridObject, newValue));
        }

        /// <summary>
        /// Writes an edited simple value back to its object. A value the object refuses is
        /// reported through InvalidValueEvent and the cell shows the object's value again.
        /// </summary>
        protected void Spread_CellValueChanged(object sender, DataGridViewCellEventArgs e)
        {
            DataGridView sheet = sender as DataGridView;
            if (IsPopulating || sheet == null || e.RowIndex < 0 || e.ColumnIndex < 0)
                return;
            DataGridViewCell cell = sheet[e.ColumnIndex, e.RowIndex];
            CGridObject gridObject = cell.Tag as CGridObject;
            if (gridObject == null || gridObject.IsGroup || gridObject.ObjectInstance == null || !gridObject.ObjectInstance.IsSimple)
                return;
            IObjectInstance iObj = gridObject.ObjectInstance;
            object val = PDOCell.GetValue(cell);
            try
            {
                if (val == null && cell.Value != null)
                    val = iObj.Restrictions.Restriction.BaseValue(cell.Value);
                iObj.Value = CSimpleDataType.CastValue(val, iObj);
            }
            catch (Exception)
            {
                OnInvalidPDOValueEvent(gridObject, val);
                m_bIsPopulating = true;
                try { PDOCell.SetValue(cell, iObj.Value); }
                finally { m_bIsPopulating = false; }
                return;
            }
            OnValueChangedEvent(gridObject, val);
        }

        /// <summary>
        /// Check box and combo box cells are committed at once, so their change is written back
        /// without leaving the cell.
        /// </summary>
        protected void Spread_CurrentCellDirtyStateChanged(object sender, EventArgs e)
        {
            DataGridView sheet = sender as DataGridView;
            if (sheet != null && sheet.IsCurrentCellDirty && (sheet.CurrentCell is DataGridViewCheckBoxCell || sheet.CurrentCell is DataGridViewComboBoxCell))
                sheet.CommitEdit(DataGridViewDataErrorContexts.Commit);
        }

        protected void Spread_CellClick(object sender, DataGridViewCellEventArgs e)
        {
            DataGridView sheet = sender as DataGridView;
            if (sheet == null || e.RowIndex < 0 || e.ColumnIndex < 0)
                return;
            DataGridViewCell cell = sheet[e.ColumnIndex, e.RowIndex];
            CGridObject gridObject = cell.Tag as CGridObject;
            if (cell is DataGridViewButtonCell && !cell.ReadOnly && gridObject != null)
                ShowPopup(sheet.FindForm(), gridObject);
        }

        /// <summary>
        /// Shows the spread of an array, complex object or group, or the editor of a sub-device, in
        /// a modal popup form. The spread is taken off the form again when it closes, so it can be
        /// shown once more.
        /// </summary>
        protected void ShowPopup(IWin32Window owner, CGridObject gridObject)
        {
            frmFpSpread form = null;
            DataGridViewSpread spread = null;
            if (!gridObject.IsGroup && gridObject.ObjectInstance is IDeviceInstance)
            {
                TabControl_PDODeviceEditor editor = new TabControl_PDODeviceEditor();
                form = new frmFpSpread(gridObject.Name, editor);
                editor.DeviceDetails = (IDeviceInstance)gridObject.ObjectInstance;
            }
            else if (m_Spreads.Contains(gridObject.EditorLocation.GridID))
            {
                spread = m_Spreads[gridObject.EditorLocation.GridID];
                form = new frmFpSpread(gridObject.Name, spread);
            }
            if (form == null)
                return;
            form.ReadWritePropertiesEvent += new ReadWritePropertiesEventHandler(Child_ReadWritePropertiesEvent);
            form.ValueChangedEvent += new ValueChangedEventHandler(Child_ValueChangedEvent);
            if (PopupSpreadOpenedEvent != null)
                PopupSpreadOpenedEvent(this, new PopupSpreadEventArgs(form));
            try
            {
                form.ShowDialog(owner);
            }
            finally
            {
                if (PopupSpreadClosedEvent != null)
                    PopupSpreadClosedEvent(this, new PopupSpreadEventArgs(form));
                if (spread != null && spread.Parent != null)
                    spread.Parent.Controls.Remove(spread);
                form.Dispose();
            }
        }

        protected void Sheet_HelpRequested(object sender, HelpEventArgs hlpevent)
        {
            DataGridView sheet = sender as DataGridView;
            CGridObject gridObject = (sheet == null || sheet.CurrentCell == null) ? null : sheet.CurrentCell.Tag as CGridObject;
            if (gridObject != null && !gridObject.IsGroup && HelpRequestedEvent != null)
            {
                HelpRequestedEvent(this, new HelpDataSend(gridObject, gridObject.ObjectInstance.HelpID));
                hlpevent.Handled = true;
            }
        }

        private void Child_InvalidValueEvent(object sender, InvalidPDOValueEventArgs e)
        {
            if (InvalidValueEvent != null)
                InvalidValueEvent(this, e);
        }

        private void Child_ValueChangedEvent(object sender, ValueChangedEventArgs e)
        {
            if (ValueChangedEvent != null)
                ValueChangedEvent(this, e);
        }

        private void Child_HelpRequestedEvent(object sender, HelpDataSend e)
        {
            if (HelpRequestedEvent != null)
                HelpRequestedEvent(this, e);
        }

        private void Child_ReadWritePropertiesEvent(object sender, ReadWritePropertiesEventArgs e)
        {
            if (ReadWritePropertiesEvent != null)
                ReadWritePropertiesEvent(this, e);
        }

        private void Child_PopupSpreadOpenedEvent(object sender, PopupSpreadEventArgs e)
        {
            if (PopupSpreadOpenedEvent != null)
                PopupSpreadOpenedEvent(this, e);
        }

        private void Child_PopupSpreadClosedEvent(object sender, PopupSpreadEventArgs e)
        {
            if (PopupSpreadClosedEvent != null)
                PopupSpreadClosedEvent(this, e);
        }
    }
}
