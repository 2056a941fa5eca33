/*
 * Builds and fills DataGridViewSheet grids from IObjectInstance trees in two layouts. The MC path
 * (MCSheet_Initialize, then MCSheet_InitializeWithArray) lays an array out as a table: its element
 * description gives the columns, each element adds a row, and a second walk fills cells left to
 * right. That walk must make the same expansion choices as the column pass to stay aligned. The NV
 * path (NVSheet_Initialize, then NVSheet_InitializeWithObject) makes a one-column name/value list.
 * Both advance a shared CGridLocation cursor and share formatting, key-press filtering and a
 * context menu whose events pass to subscribers.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;//DataGridViewRow
using System.Diagnostics; //Trace class
using System.Drawing;
using System.ComponentModel;
using PanelDefinition;
using MelraRio;

namespace PDOUI
{
    public class PDOSheetManager
    {
        /// <summary>
        /// Maps an object's FullObjectID to its CGridObject; the NV row builders store the
        /// looked-up value in each row's Tag.
        /// </summary>
        protected CGridObjects m_GridObjects;
        /// <summary>
        /// Builds every individual cell: each MC and NV path ends in a Cell_CreateFromObject,
        /// Cell_CreateFromObjectGroup or Cell_CreateFromDevice call on this manager.
        /// </summary>
        protected PDOCellManager m_CellManager;
        /// <summary>
        /// Backing value for IndentLevel; Unindent and the IndentLevel setter keep it at zero or
        /// above.
        /// </summary>
        protected int m_ObjectIndent;
        protected Graphics m_Graphics;
        protected Font m_HeaderFont;
        /// <summary>
        /// Back color for row header cells, applied to every sheet's row header default style and
        /// to heading rows.
        /// </summary>
        protected Color m_HeaderColor;

        //if object does not have any view properties then hide the default column
        protected bool bHideColumn;
       
        //Arrays
        public const int MAX_ARRAY_ELEMENT_SHEETCOUNT = 1; //array with single complex element, create tabs
        /// <summary>
        /// ShouldExpandColumnComplex compares Children.Count against this when ExpandChildren is
        /// neither "force" nor "false": 16 children give 16 columns, 17 give one column for the
        /// whole object.
        /// </summary>
        public const int MAX_OBJECT_CHILD_COLUMNCOUNT =16; //Complex Object, all children must be factory
        /// <summary>
        /// MCSheet_AddColumnsFromObject and MCSheet_InitializeRowWithObject both test arr.Count
        /// &lt;= this value, so an array of 16 takes 16 columns and 16 cells per row, and one of 17
        /// takes a single column and cell.
        /// </summary>
        public const int MAX_ARRAY_ELEMENT_COLUMNCOUNT = 16;  //array of simple elements, all elements must be simple
        public const int MAX_ARRAY_ELEMENT_ROWCOUNT = 16;  //array of complex elements

        public delegate void ContextMenuOpeningEventEventHandler(object sender, System.ComponentModel.CancelEventArgs e);
        /// <summary>
        /// Raised from each sheet's context menu Opening event with the ContextMenuStrip as sender;
        /// a subscriber can set e.Cancel to keep the menu closed.
        /// </summary>
        public event ContextMenuOpeningEventEventHandler ContextMenuOpeningEvent;

        public delegate void ContextMenuItemClickedEventEventHandler(object sender, ToolStripItemClickedEventArgs e);
        /// <summary>
        /// Raised when any of the six menu items is clicked; subscribers can tell the items apart
        /// by e.ClickedItem.Name (mnuUpdate, mnuCopy, mnuPaste, mnuClear, mnuCopySheet,
        /// mnuPasteSheet).
        /// </summary>
        public event ContextMenuItemClickedEventEventHandler ContextMenuItemClickedEvent;

        /// <summary>
        /// HeaderFont is not set here, so it stays null until a caller assigns it; assign it before
        /// any initialize call, because CommonSheet_Initialize copies it into each sheet's header
        /// styles at that moment.
        /// </summary>
        public PDOSheetManager(PDOCellManager cellManager, CGridObjects gridObjects)
        {
            m_GridObjects = gridObjects;
            m_CellManager = cellManager;

            Control ctrl = null;
            ctrl = new Control();
            // The Graphics comes from a Control created only for this call and not otherwise kept.
            m_Graphics = ctrl.CreateGraphics();

            m_HeaderColor = Color.AntiqueWhite;
            
        }

        /// <summary>
        /// Read when header styles are applied, by CommonSheet_Initialize, NVSheet_AddRowFromObject
        /// and NVSheet_AddNameRowFromObject; a later change affects only sheets and rows styled
        /// after it.
        /// </summary>
        public Font HeaderFont
        {
            get { return m_HeaderFont; }
            set { m_HeaderFont = value; }
        }

        //Sheet Helpers---------------

        //!Adds a column based on the object containing or not containing child objects
        protected int MCSheet_AddColumnFromObject(DataGridViewSheet sheet, IObjectInstance iObj)
        {
            // The column caption is the object's Name, and the returned value is the new column's
            // index.
            return MCSheet_AddColumn(sheet, iObj.Name);
        }

        //! Adds a new column to a spreadsheet
        protected int MCSheet_AddColumn(DataGridViewSheet sheet, String headerCaption)
        {
            // Each new column gets a DataGridViewTextBoxCell template, a centred header and user
            // resizing.
            DataGridViewCell cell = null;
            DataGridViewColumn col = null;

            cell = new System.Windows.Forms.DataGridViewTextBoxCell();
            col = new DataGridViewColumn();
            col.HeaderText = headerCaption;
            col.HeaderCell.Style.Alignment = DataGridViewContentAlignment.MiddleCenter;
            col.Resizable = DataGridViewTriState.True;
            col.CellTemplate = cell;
            
            // bHideColumn is read at the moment of each add, so every column added while
            // MCSheet_InitializeWithArray has it set, including columns produced by recursion, is
            // created hidden.
            if (bHideColumn)
            {
                Trace.WriteLine("PDOSheetManager.MCSheet_AddColumn()  Hiding column because there are no viewable properties...");
                col.Visible = false;
            }

            sheet.Columns.Add(col);
            // Add appends at the end, so the new index is ColumnCount - 1; with 5 columns already
            // present the new one is index 5.
            return sheet.ColumnCount - 1;
        }

        /// <summary>
        /// Reapplies, to an existing column at columnIndex, the caption, centred header alignment
        /// and resizability that MCSheet_AddColumn gives new columns.
        /// </summary>
        protected void MCSheet_FormatColumn(DataGridViewSheet sheet, int columnIndex, String headerCaption)
        {
            sheet.Columns[columnIndex].HeaderText = headerCaption;
            sheet.Columns[columnIndex].HeaderCell.Style.Alignment = DataGridViewContentAlignment.MiddleCenter;
            sheet.Columns[columnIndex].Resizable = DataGridViewTriState.True;
        }

        /// <summary>
        /// Adds the columns for one object with the same branch order as
        /// MCSheet_InitializeRowWithObject (array, then complex, then simple), so each column gets
        /// exactly one cell in every row. An object that is none of these adds no column.
        /// </summary>
        protected void MCSheet_AddColumnsFromObject(DataGridViewSheet sheet, IObjectInstance iObj)
        {
            if (iObj.IsArray)
            {
                IObjectInstanceArray arr = (IObjectInstanceArray)iObj;
                // Arrays of up to MAX_ARRAY_ELEMENT_COLUMNCOUNT elements get one column per
                // element, each captioned with that element's name and not recursed into; longer
                // arrays collapse into one column captioned with the array's name.
                if (arr.Count <= MAX_ARRAY_ELEMENT_COLUMNCOUNT)
                {
                    foreach (IObjectInstance item in arr)
                    {
                        MCSheet_AddColumnFromObject(sheet, item);
                    }
                }
                else
                {
                    MCSheet_AddColumnFromObject(sheet, iObj);
                    return;
                }
            }
            else if (iObj.IsComplex)
            {
                // Expansion decides whether this object adds one column or one column per child
                // (children a dynamic generator created share one "Additional Settings" column
                // after the others). MCSheet_InitializeRowWithObject makes the same test so that
                // the cells line up with these columns.
                if(ShouldExpandColumnComplex(iObj))
                {
                    foreach (IObjectInstance child in iObj.Children)
                    {
                        if (iObj.DynamicChildGenerators == null || !iObj.DynamicChildGenerators.CreatedObject(child))
                        {
                            MCSheet_AddColumnFromObject(sheet, child);
                        }
                    }
                    if (iObj.DynamicChildGenerators != null)
                    {
                        MCSheet_AddColumn(sheet, "Additional Settings");
                    }
                }
                else
                {
                    MCSheet_AddColumnFromObject(sheet, iObj);
                    return;
                }
            }
            else if (iObj.IsSimple)
            {
                MCSheet_AddColumnFromObject(sheet, iObj);
            }
        }
        /// <summary>
        /// Appends one row per array element, non-resizable and headed with the element's name; it
        /// creates no cells, which MCSheet_InitializeWithArray fills afterward.
        /// </summary>
        public void MCSheet_AddRowsFromArray(DataGridViewSheet sheet, IObjectInstanceArray objArray)
        {
           
            // Rows are appended after the existing last row, so the first new row's index is the
            // current RowCount.
            int rowIndex = sheet.RowCount;
            // The header width mode is saved and set to EnableResizing while headers are written,
            // then restored, so a sheet using AutoSizeToAllHeaders (set by CommonSheet_Initialize)
            // gets its width from the finished headers.
            DataGridViewRowHeadersWidthSizeMode intWidthMode = sheet.RowHeadersWidthSizeMode;
            sheet.RowHeadersWidthSizeMode = DataGridViewRowHeadersWidthSizeMode.EnableResizing;

            // Growing RowCount in one step adds every row at once. The loop below then fills
            // headers by index. With 3 rows already and 4 elements, RowCount becomes 7 and headers
            // are written to rows 3 through 6.
            sheet.RowCount += objArray.Count;
            foreach (IObjectInstance element in objArray)
            {
                sheet.Rows[rowIndex].Resizable = DataGridViewTriState.False;
                sheet.Rows[rowIndex].HeaderCell.Value = element.Name;
                // Only COMPONENT_HIDDEN hides a row; any other scope leaves it visible, and hidden
                // rows still occupy their index.
                if (element.Security.Viewable == COMPONENT_SCOPE.COMPONENT_HIDDEN)
                {
                    sheet.Rows[rowIndex].Visible = false;
                }
                rowIndex++;
            }
            sheet.RowHeadersWidthSizeMode = intWidthMode;
        }
        /// <summary>
        /// Sets up a sheet for the MC layout: common formatting, handlers and context menu, with
        /// column headers shown because each column is captioned with an object name. Call it
        /// before MCSheet_InitializeWithArray.
        /// </summary>
        public void MCSheet_Initialize(DataGridViewSheet sheet)
        {
            this.CommonSheet_Initialize(sheet);
            sheet.ColumnHeadersVisible = true;
        }
        //! sets this sheet with a contextmenu
        private void Sheet_AttachContextMenu(DataGridViewSheet sheet)
        {
            // Each sheet gets its own strip, since GetContextMenuStrip builds a new one on every
            // call.
            sheet.ContextMenuStrip = GetContextMenuStrip();
            
        }
        //! builds the context menu used by the sheets
        private ContextMenuStrip GetContextMenuStrip()
        { 
            //
            // ContextMenuStrip
            // 
            ContextMenuStrip contextMenu = null;
            contextMenu = new System.Windows.Forms.ContextMenuStrip();
            ToolStripMenuItem mnuItem = null;
            contextMenu = new System.Windows.Forms.ContextMenuStrip();

            contextMenu.Name = "ContextMenuStripUpdateCell";
            contextMenu.Size = new System.Drawing.Size(129, 26);
            // Reading Handle forces the strip's window handle to be created here, before the strip
            // is first shown.
            IntPtr intHandle = contextMenu.Handle; //initialize context menu

            // Both strip events go to this class's forwarding handlers, which raise
            // ContextMenuOpeningEvent and ContextMenuItemClickedEvent.
            contextMenu.Opening += new CancelEventHandler(this.ContextMenu_OpeningEvent);
            contextMenu.ItemClicked += new ToolStripItemClickedEventHandler(this.ContextMenu_ItemClickEvent);

            // 
            // mnuUpdate
            // 
            mnuItem = new ToolStripMenuItem();
            mnuItem.Image = global::PDOUI.Properties.Resources.UpdateHS;
            mnuItem.Name = "mnuUpdate";
            mnuItem.Size = new System.Drawing.Size(128, 22);
            // Captions come from the resource string table by key, so the menu text follows the
            // loaded resources; the item Name is what identifies the command.
            mnuItem.Text = EDUIRes.ResourceStrings.LoadString("PANELEDIT_UPDATECELLS_CONTEXTMNU"); ;
            contextMenu.Items.AddRange(new ToolStripItem[] { mnuItem }); 
            


            // 
            // mnuCopy
            // 
           mnuItem = new ToolStripMenuItem();
            // From here each item is added to the strip first and configured afterward; the menu
            // order is Update, Copy, Paste, Clear, Copy Sheet, Paste Sheet.
            contextMenu.Items.AddRange(new ToolStripItem[] { mnuItem }); 
            mnuItem.Image = global::PDOUI.Properties.Resources.CopyHS;
            mnuItem.Name = "mnuCopy";
            mnuItem.Size = new System.Drawing.Size(128, 22);
            mnuItem.Text = EDUIRes.ResourceStrings.LoadString("RES_COPY");
            // 
            // mnuPaste
            // 
            mnuItem = new ToolStripMenuItem();
            contextMenu.Items.AddRange(new ToolStripItem[] { mnuItem }); 
            mnuItem.Image = global::PDOUI.Properties.Resources.PasteHS;
            mnuItem.Name = "mnuPaste";
            mnuItem.Size = new System.Drawing.Size(128, 22);
            mnuItem.Text = EDUIRes.ResourceStrings.LoadString("RES_PASTE");
            // 
            // mnuClear
            // 
            mnuItem = new ToolStripMenuItem();
            contextMenu.Items.AddRange(new ToolStripItem[] { mnuItem });
            mnuItem.Image = global::PDOUI.Properties.Resources.DeleteHS;
            mnuItem.Name = "mnuClear";
            mnuItem.Size = new System.Drawing.Size(128, 22);
            mnuItem.Text = EDUIRes.ResourceStrings.LoadString("RES_CLEAR");

            // 
            // mnuCopySheet
            // 
            mnuItem = new ToolStripMenuItem();
            contextMenu.Items.AddRange(new ToolStripItem[] { mnuItem });
            mnuItem.Image = global::PDOUI.Properties.Resources.CopySheetHS;
            mnuItem.Name = "mnuCopySheet";
            mnuItem.Size = new System.Drawing.Size(128, 22);
            mnuItem.Text = EDUIRes.ResourceStrings.LoadString("RES_COPYSHEET");
            // 
            // mnuPasteSheet
            // 
            mnuItem = new ToolStripMenuItem();
            contextMenu.Items.AddRange(new ToolStripItem[] { mnuItem });
            mnuItem.Image = global::PDOUI.Properties.Resources.PasteSheetHS;
            mnuItem.Name = "mnuPasteSheet";
            mnuItem.Size = new System.Drawing.Size(128, 22);
            mnuItem.Text = EDUIRes.ResourceStrings.LoadString("RES_PASTESHEET");
            // Sheet_AttachContextMenu assigns the returned strip to a single sheet.
            return contextMenu;
        }

        //!Event that notifies PDOEditor that context menu is about to be opened.
        protected void ContextMenu_OpeningEvent(Object sender, System.ComponentModel.CancelEventArgs e)
        {
            // With no subscriber the Opening event passes through untouched and the menu opens
            // normally.
            if (ContextMenuOpeningEvent != null)
            {
                ContextMenuOpeningEvent(sender, e);
            }
        }
        
        //!Event that notifies PDOEditor that context menu item has been clicked
        protected void ContextMenu_ItemClickEvent(Object sender, ToolStripItemClickedEventArgs e)
        {
            // With no subscriber a click causes nothing beyond the menu's own handling.
            if (ContextMenuItemClickedEvent != null)
            {
                ContextMenuItemClickedEvent(sender, e);
            }
        }

        //!Cell creation and initialization
        //! Initializes a row of a spreadsheet with cells derived from an iObjectInstance
        protected void MCSheet_InitializeRowWithObject(DataGridViewSheet sheet, CGridLocation location, IObjectInstance iObj)
        {
            // Writes cells for one object into the row at location.RowID starting at
            // location.ColID, and leaves ColID just past the last cell written; the caller's
            // location is changed in place, so a row is filled by calling this repeatedly with the
            // same location.
            DataGridViewCell cell = null;
            if (iObj.IsArray)
            {
                IObjectInstanceArray arr = (IObjectInstanceArray)iObj;
                // Same 16-element test as MCSheet_AddColumnsFromObject: an array of 3 fills 3
                // cells and moves ColID by 3, while one of 20 fills one cell for the whole array
                // and moves ColID by 1.
                if (arr.Count <= MAX_ARRAY_ELEMENT_COLUMNCOUNT)
                {
                    foreach (IObjectInstance element in arr)
                    {
                        // The existing cell is passed to the cell manager by reference, which may
                        // replace it, and the result is written back into the grid at the same
                        // position.
                        cell = sheet[location.ColID, location.RowID];
                        m_CellManager.Cell_CreateFromObject(ref cell, location, element);
                        sheet[location.ColID, location.RowID] = cell;

                        location.ColID = location.ColID + 1;
                    }
                }
                else
                {
                    cell = sheet[location.ColID, location.RowID];
                    m_CellManager.Cell_CreateFromObject(ref cell, location, iObj);
                    sheet[location.ColID, location.RowID] = cell;

                    location.ColID = location.ColID + 1;
                    return;
                }
            }
            else if (iObj.IsComplex)
            {
                // Uses ShouldExpandColumnComplex, the same test as the column pass, so an expanded
                // object fills one cell per column that was added for it.
                if (ShouldExpandColumnComplex(iObj))
                {
                    Boolean bCreateCell = true;
                    foreach (IObjectInstance child in iObj.Children)
                    {
                        bCreateCell = true;
                        // A child is skipped only when generators exist and report it as created
                        // by them; the Additional Settings cell below stands for all such
                        // children.
                        if (iObj.DynamicChildGenerators != null)
                        {
                            bCreateCell = !iObj.DynamicChildGenerators.CreatedObject(child); //dont create a cell if this object was created dynamically
                        }
                        if (bCreateCell)
                        {
                            cell = sheet[location.ColID, location.RowID];
                            m_CellManager.Cell_CreateFromObject(ref cell, location, child);
                            sheet[location.ColID, location.RowID] = cell;

                            location.ColID = location.ColID + 1;
                        }
                    }

                    // The "Additional Settings" cell, chosen as MCSheet_InitializeWithArray chooses
                    // it for an array element.
                    if (iObj.DynamicChildGenerators != null)
                    {
                        // The Additional Settings cell takes one of three forms: a group of the
                        // dynamic children when there are any, else a device cell when the device
                        // has sub-devices and a Device-type generator's FullObjectID finds one of
                        // them, else a group cell built from null.
                        bool isGroup = (iObj.DynamicChildren != null && iObj.DynamicChildren.Count > 0);
                        bool isDevice = false;
                        IDeviceInstance SDev = null;
                        if (!isGroup && (iObj.Device.SubDevices != null) && iObj.Device.SubDevices.Count > 0)
                        {
                            foreach (IDynamicObjectManager man in iObj.DynamicChildGenerators)
                            {
                                if (man.Type == DEFTYPE.Device && man.FullObjectID != null)
                                {
                                    SDev = iObj.Device.SubDevices[man.FullObjectID];
                                    if (SDev != null)
                                        isDevice = true;
                                }
                            }
                        }

                        if (isGroup)
                            MCSheet_InitializeCellWithObjectGroup(sheet, location, iObj.DynamicChildren.Group(iObj, "dynamic"));
                        else if (isDevice)
                            MCSheet_InitializeCellWithDevice(sheet, location, SDev);
                        else
                            MCSheet_InitializeCellWithObjectGroup(sheet, location, null);

                        // ColID is advanced past the Additional Settings cell so that any later
                        // object in the same row lands in the next column.
                        location.ColID = location.ColID + 1;
                    }
                }
                else
                {
                    // A complex object that is not expanded gets one cell for the whole object,
                    // matching the single column MCSheet_AddColumnsFromObject added for it.
                    cell = sheet[location.ColID, location.RowID];
                    m_CellManager.Cell_CreateFromObject(ref cell, location, iObj);
                    sheet[location.ColID, location.RowID] = cell;

                    location.ColID = location.ColID + 1;
                    return;
                }
            }
            else if (iObj.IsSimple)
            {
                // A simple object needs a cell inside the grid; when the column or row count is
                // too small, the indexes and object name go to debug output and an assertion fires
                // before the cell is read.
                if (location.ColID >= sheet.ColumnCount || location.RowID >= sheet.RowCount)
                {
                    Debug.WriteLine(string.Format("!!! Bad Column or Row index col:{0},row:{1},object:{2}", location.ColID, location.RowID, iObj.Name));
                    Debug.Assert(false);
                }
                cell = sheet[location.ColID, location.RowID];
                m_CellManager.Cell_CreateFromObject(ref cell, location, iObj);
                sheet[location.ColID, location.RowID] = cell;

                location.ColID = location.ColID + 1;
            }

        }


        /// <summary>
        /// The cell manager builds the group cell at location; the Additional Settings paths pass
        /// null here when there are neither dynamic children nor a matching sub-device.
        /// </summary>
        protected void MCSheet_InitializeCellWithObjectGroup(DataGridViewSheet sheet, CGridLocation location, IObjectGroup objGroup)
        {
            m_CellManager.Cell_CreateFromObjectGroup(sheet, location, objGroup);
        }

        /// <summary>
        /// Hands the sub-device to the cell manager to build the cell at location.
        /// </summary>
        protected void MCSheet_InitializeCellWithDevice(DataGridViewSheet sheet, CGridLocation location, IDeviceInstance device)
        {
            m_CellManager.Cell_CreateFromDevice(sheet, location, device);
        }

        /// <summary>
        /// Sizes each column to fit its header and all cell contents, then raises any column
        /// narrower than 150 pixels to 150: a preferred width of 90 becomes 150, one of 210 stays
        /// 210.
        /// </summary>
        public void Sheet_ReSizeColumns(DataGridViewSheet sheet)
        {
            int i = 0;
            for (i = 0; i <= sheet.Columns.Count - 1; i++)
            {
                sheet.Columns[i].Width = sheet.Columns[i].GetPreferredWidth(DataGridViewAutoSizeColumnMode.AllCells, false);
                if (sheet.Columns[i].Width < 150)
                {
                    sheet.Columns[i].Width = 150;
                }
            }
        }
        //! Creates a sheet and populates it with cells derived from an array object
        //! @param sheet GUI representation of a spreadsheet
        //! @param location 
        //! @obj arrayObj logical object
        public void MCSheet_InitializeWithArray(DataGridViewSheet sheet, CGridLocation location, IObjectInstanceArray objArray)
        {
            // The element description is the template for the columns; the actual elements drive
            // rows and cells. For a complex description, each element's kept children must match
            // the description's kept children in count and order, or cells drift away from their
            // columns.
            IObjectInstance pElement = null;
            pElement = objArray.ElementDescription;
            
            // Resetting the flag first means columns from array and simple descriptions are not
            // hidden, whatever an earlier call left in the field.
            bHideColumn = false;

            //BUILD COLUMNS
            if (pElement.IsArray) //recurse through and add columns from arrays with simple element types
            {
                // For an array description, each of its items contributes columns as
                // MCSheet_AddColumnsFromObject decides.
                foreach (IObjectInstance arrItem in (IObjectInstanceArray)pElement)
                {
                    MCSheet_AddColumnsFromObject(sheet, arrItem);
                }
            }
            else if (pElement.IsComplex) //add columns from complex objects
            {
                Boolean bCreateCell = true;
                Boolean bHasVisibleProps = false;

                // One pass per child of the description: first decide whether its column should be
                // hidden by looking across all array elements, then add its columns unless a
                // generator created the child.
                foreach (IObjectInstance iChildElement in pElement.Children)
                {
                    bCreateCell = true;
                    if (pElement.DynamicChildGenerators != null)
                    {
                        bCreateCell = !pElement.DynamicChildGenerators.CreatedObject(iChildElement); //dont create a cell if this object was created dynamically
                    }

                    //find out if we want to hide the default column if everything in it is not viewable
                    bHasVisibleProps = false;
                    // The hide decision restarts for each child. Since bHasVisibleProps is never
                    // cleared inside the element loop, the column ends up hidden only when at
                    // least one element has children and none shows a viewable match; if no
                    // element has children it stays visible.
                    bHideColumn = false;
                    foreach(IObjectInstance arrItem in objArray)
                    {
                        if (arrItem.Children != null)
                        {
                            //compare string id's
                            if (arrItem.BaseObjectID == iChildElement.BaseObjectID)
                            {
                                // The element itself has this child's BaseObjectID: its column is
                                // visible if any of the element's own children is
                                // COMPONENT_VIEWABLE.
                                foreach (IObjectInstance childObj in arrItem.Children)
                                {
                                    if (childObj.Security.Viewable == COMPONENT_SCOPE.COMPONENT_VIEWABLE)
                                    {
                                        bHasVisibleProps = true;
                                        break;
                                    }
                                }
                                bHideColumn = (bHasVisibleProps == false);
                            }
                            else if (arrItem.Children != null)
                            {
                                // Otherwise the element's children are searched for one with this
                                // child's BaseObjectID that is COMPONENT_VIEWABLE.
                                foreach (IObjectInstance childObj in arrItem.Children)
                                {
                                    if (childObj.BaseObjectID == iChildElement.BaseObjectID && childObj.Security.Viewable == COMPONENT_SCOPE.COMPONENT_VIEWABLE)
                                    {
                                        bHasVisibleProps = true;
                                        break;
                                    }
                                }
                                bHideColumn = (bHasVisibleProps == false);
                            }
                        }
                    }
                    
                    
                    // All three branches make the same call, so every kept child goes through
                    // MCSheet_AddColumnsFromObject with the hide flag just computed.
                    if (bCreateCell)
                    {
                        if (pElement.Children.Count <= 1)
                        {
                            MCSheet_AddColumnsFromObject(sheet, iChildElement);
                        }
                        else if (iChildElement.IsArray)
                        {
                            MCSheet_AddColumnsFromObject(sheet, iChildElement);
                        }
                        else
                        {
                            MCSheet_AddColumnsFromObject(sheet, iChildElement);//Analog/Relay etc
                        }
                    }
                }

                // One Additional Settings column follows the children whenever the description has
                // generators, matching the cell the cell pass writes last in each row.
                if (pElement.DynamicChildGenerators != null)
                {
                    // The returned index is used only in the trace output.
                    int col = MCSheet_AddColumn(sheet, "Additional Settings");
                    Trace.WriteLine(string.Format("add dynamic cell column:{0}, object:{1}", col, objArray.FullObjectName));
                }
            }
            else if (pElement.IsSimple) //add column from simple elements
            {
                // A simple description yields a single column.
                MCSheet_AddColumnsFromObject(sheet, pElement);
            }


            //BUILD ROWS
            MCSheet_AddRowsFromArray(sheet, objArray);

            //BUILD CELLS
            location.RowID = 0;
            // The cell pass starts at row 0 while MCSheet_AddRowsFromArray appended after any
            // existing rows, so cells land on the new rows only when the sheet had no rows before
            // this call. Each element fills one row and RowID moves by one per element.
            foreach (IObjectInstance arrObj in objArray)
            {
                // Every row starts at column 0, so the ColID the previous row ended at does not
                // carry over.
                location.ColID = 0;//reset column count
                
                // The branches mirror the column pass: array elements, the kept children of a
                // complex element, or a simple element itself, each written through
                // MCSheet_InitializeRowWithObject.
                if (arrObj.IsArray)
                {
                    foreach (IObjectInstance element in (IObjectInstanceArray)arrObj)
                    {
                        MCSheet_InitializeRowWithObject(sheet, location, element);
                    }

                }
                else if (arrObj.IsComplex)
                {
                    Boolean bCreateCell = true;

                    foreach (IObjectInstance iChild in arrObj.Children)
                    {
                        bCreateCell = true;
                        if (arrObj.DynamicChildGenerators != null)
                        {
                            bCreateCell = !arrObj.DynamicChildGenerators.CreatedObject(iChild); //dont create a cell if this object was created dynamically
                            
                        }

                        if (bCreateCell)
                        {
                            MCSheet_InitializeRowWithObject(sheet, location, iChild);//ie ai,re etc
                        }
                        
                    }

                    // The Additional Settings cell is chosen as in MCSheet_InitializeRowWithObject
                    // and written at the ColID left after the children, which is the last column
                    // of the row.
                    if (arrObj.DynamicChildGenerators != null)
                    {
                        bool isGroup = false;
                        bool isDevice = false;
                        IDeviceInstance SDev = null;
                        
                        // isGroup is decided first; the sub-device search runs only when there are
                        // no dynamic children.
                        if (arrObj.DynamicChildren != null && arrObj.DynamicChildren.Count > 0)
                            isGroup = true;
                        
                        // isDevice becomes true once a Device-type generator with a FullObjectID
                        // finds a sub-device under that ID; generators of other types are ignored.
                        if (!isGroup && (arrObj.Device.SubDevices != null) && arrObj.Device.SubDevices.Count > 0 )
                        {
                            foreach (IDynamicObjectManager man in arrObj.DynamicChildGenerators)
                            {
								if (man.Type == DEFTYPE.Device && man.FullObjectID != null)
                                {  
                                    SDev = arrObj.Device.SubDevices[man.FullObjectID];
                                     if ( SDev !=null)
                                        isDevice = true;
                                }
                            }
                          
                            
                        }

                        if (isGroup)
                        {
                            MCSheet_InitializeCellWithObjectGroup(sheet, location, arrObj.DynamicChildren.Group(arrObj, "dynamic"));
                        }
                        else if (isDevice)
                        {
                            MCSheet_InitializeCellWithDevice(sheet, location, SDev);

                        }
                        else
                        {
                            MCSheet_InitializeCellWithObjectGroup(sheet, location, null);
                        }

                    }
                }
                else if (arrObj.IsSimple)
                {
                    MCSheet_InitializeRowWithObject(sheet, location, arrObj);
                }

                location.RowID = location.RowID + 1;
            }

            // Widths are set after all cells exist, so GetPreferredWidth measures the final
            // contents.
            this.Sheet_ReSizeColumns(sheet);
        }




        //! Adds row runtime
        public void NVSheet_CreateRowsFromObject(DataGridViewSheet sheet, CGridLocation location, IObjectInstance iObj)
        {
            // New rows go after the existing ones in column 0; RowID must equal the index the next
            // Rows.Add will give, which is RowCount at this point.
            location.RowID = sheet.RowCount;
            location.ColID = 0;
            // Indentation restarts at zero for each top-level object, so CurrentIndentString and
            // the IndentLevel > 1 header format start from the top level.
            this.IndentLevel = 0;
            this.NVSheet_AddRowsFromObject(ref sheet, location, iObj);
        }

        // ! initializes the sheet
        public void NVSheet_Initialize(DataGridViewSheet sheet)
        {
            // Sets up a sheet for the NV layout: column headers are hidden and exactly one
            // text-box column is added, into which every NV row writes its value cell at ColID 0.
            this.CommonSheet_Initialize(sheet);
            sheet.ColumnHeadersVisible = false;

            DataGridViewColumn col = new DataGridViewColumn();
            col.CellTemplate = new System.Windows.Forms.DataGridViewTextBoxCell();
            col.Resizable = DataGridViewTriState.True;
            sheet.Columns.Add(col);
        }

        //! helper that applies formatting and delegates common to all grids
        protected void CommonSheet_Initialize(DataGridViewSheet sheet)
        {
            // Same color as m_HeaderColor from the constructor, set here directly.
            sheet.BackgroundColor = Color.AntiqueWhite;
            sheet.AllowUserToAddRows = false;
            sheet.AllowUserToDeleteRows = false;
            sheet.AllowUserToResizeColumns = true;
            sheet.AllowUserToResizeRows = false;
            sheet.ColumnHeadersBorderStyle = DataGridViewHeaderBorderStyle.Raised;
            sheet.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            sheet.RowHeadersWidthSizeMode = DataGridViewRowHeadersWidthSizeMode.AutoSizeToAllHeaders;

            // These two handlers attach and detach the key-press filter on the text box used while
            // a cell is edited, so typed characters are checked against the object's restrictions.
            sheet.EditingControlShowing += new DataGridViewEditingControlShowingEventHandler(this.dgvDelegate_EditingControlShowing);
            sheet.CellLeave += new DataGridViewCellEventHandler(this.dgvDelegate_CellLeave);

            sheet.ColumnHeadersDefaultCellStyle.Font = this.HeaderFont;
            sheet.ColumnHeadersDefaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleLeft;
            sheet.RowHeadersDefaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleLeft;
            sheet.RowHeadersDefaultCellStyle.BackColor = m_HeaderColor;
            sheet.RowHeadersDefaultCellStyle.Font = this.HeaderFont;

            // Each call builds a fresh strip and subscribes the two sheet handlers again, so this
            // runs once per sheet.
            Sheet_AttachContextMenu(sheet);
        }


        /// <summary>
        /// Appends one row for iObj and writes its value cell at location; location.RowID must
        /// already equal the new row's index (the old RowCount), and this method does not advance
        /// RowID, leaving that to its callers.
        /// </summary>
        protected virtual void NVSheet_AddRowFromObject(ref DataGridViewSheet sheet, CGridLocation location, IObjectInstance iObj)
        {
            DataGridViewCell cell = null;
            DataGridViewRow row = null;
            String objName = null;

            // The header is the indent prefix plus the name; below indent level 2 it is used as
            // is.
            objName = this.CurrentIndentString + iObj.Name;

            // From indent level 2 on the header shows the parent's name in brackets instead, e.g.
            // a child Gain under Input1 reads "     [Input1] Gain"; iObj.Parent must then be
            // non-null.
            if (IndentLevel > 1)
                objName = string.Format("     [{0}] {1}", iObj.Parent.Name ,iObj.Name);

            row = new DataGridViewRow();
            row.Resizable = DataGridViewTriState.False;
            row.HeaderCell.Value = objName;
            row.HeaderCell.Style.Font = this.HeaderFont;
            row.HeaderCell.Style.Alignment = DataGridViewContentAlignment.MiddleLeft;
            // Hidden rows are still added so row indexes stay continuous with location.RowID.
            row.Visible = (iObj.Security.Viewable != COMPONENT_SCOPE.COMPONENT_HIDDEN);
            sheet.Rows.Add(row);

            // The cell is read, built by the cell manager and put back as in the MC paths;
            // location.ColID is not changed.
            cell = sheet[location.ColID, location.RowID];
            m_CellManager.Cell_CreateFromObject(ref cell, location, iObj);
            sheet[location.ColID, location.RowID] = cell;
        }

        //! Creates a row with an objects name to indicate a row of headings with in a sheet 
        protected void NVSheet_AddNameRowFromObject(DataGridViewSheet sheet, CGridLocation location, IObjectInstance iObj)
        {
            // Turns the existing row at location.RowID into a read-only heading showing the
            // indented name in brackets, colored with m_HeaderColor, then advances RowID past it;
            // no row is added, so the row must exist first.
            sheet.Rows[location.RowID].HeaderCell.Value = this.CurrentIndentString + "[" + iObj.Name + "]";
            sheet.Rows[location.RowID].HeaderCell.Style.Font = this.HeaderFont;
            sheet.Rows[location.RowID].HeaderCell.Style.BackColor = m_HeaderColor;
            sheet.Rows[location.RowID].Visible = (iObj.Security.Viewable != COMPONENT_SCOPE.COMPONENT_HIDDEN);
            sheet.Rows[location.RowID].ReadOnly = true;

            location.RowID = location.RowID + 1;
        }

        /// <summary>
        /// Arrays become one row per element when ShouldExpandRowArray allows, else one row;
        /// complex objects are handed child by child to NVSheet_AddRowsFromObjects; simple objects
        /// get one row.
        /// </summary>
        protected virtual void NVSheet_AddRowsFromObject(ref DataGridViewSheet sheet, CGridLocation location, IObjectInstance iObj)
        {
            if (iObj.IsArray == true)
            {
                if (this.ShouldExpandRowArray((IObjectInstanceArray) iObj))
                {
                    //CHILDREN
                    foreach (IObjectInstance childObj in (IObjectInstanceArray)iObj)
                    {
                        NVSheet_AddRowFromObject(ref sheet, location, childObj);
                        // The row just written at RowID gets its grid object as Tag, and only then
                        // is RowID advanced for the next element.
                        sheet.Rows[location.RowID].Tag = m_GridObjects[childObj.FullObjectID]; //add tag for objects path
                        location.RowID = location.RowID + 1;
                    }
                }
                else
                {
                    NVSheet_AddRowFromObject(ref sheet, location, iObj);
                    sheet.Rows[location.RowID].Tag = m_GridObjects[iObj.FullObjectID]; //add tag for objects path
                    location.RowID = location.RowID + 1;
                    return;
                }
            }
            else if (iObj.IsComplex == true)
            {
                // A complex object adds no row of its own here; only its children appear.
                NVSheet_AddRowsFromObjects(sheet, location, iObj.Children);
            }
            else if (iObj.IsSimple == true)
            {
                // In this branch the row is tagged and location.RowID stays at this row's index.
                NVSheet_AddRowFromObject(ref sheet, location, iObj);
                sheet.Rows[location.RowID].Tag = m_GridObjects[iObj.FullObjectID]; //add tag for objects path
            }

        }

        /// <summary>
        /// Arrays and objects with ExpandChildren "force" recurse through
        /// NVSheet_AddRowsFromObject, so a forced complex object is replaced by its children; every
        /// other object, complex or simple, gets exactly one row, tagged and followed by a RowID
        /// advance.
        /// </summary>
        protected virtual void NVSheet_AddRowsFromObjects(DataGridViewSheet sheet, CGridLocation location, IObjectInstances objs)
        {
            foreach (IObjectInstance iObj in objs)
            {
                if (iObj.IsArray == true)
                {
                    this.NVSheet_AddRowsFromObject(ref sheet, location, iObj);
                }
                else if (iObj.ExpandChildren == "force")
                {
                    this.NVSheet_AddRowsFromObject(ref sheet, location, iObj);
                }
                else
                {
                    this.NVSheet_AddRowFromObject(ref sheet, location, iObj);
                    sheet.Rows[location.RowID].Tag = m_GridObjects[iObj.FullObjectID]; //add tag for objects path
                    location.RowID = location.RowID + 1;
                }
            }
        }

        public void NVSheet_InitializeWithObject(DataGridViewSheet sheet, CGridLocation location, IObjectInstance iObj)
        {
            // The sheet's Text becomes the object's name before any rows are added.
            sheet.Text = iObj.Name;
            this.NVSheet_CreateRowsFromObject(sheet, location, iObj);
        }

        //!Event that occurs when the delegate sheet is shown showing of a cell when the cell is edited
        protected void dgvDelegate_EditingControlShowing(Object sender, DataGridViewEditingControlShowingEventArgs e)
        {
            // Only text-box editors are filtered; other editing controls get no key-press handler
            // from here.
            DataGridViewTextBoxEditingControl txtBoxCntrl = e.Control as DataGridViewTextBoxEditingControl;
            if (txtBoxCntrl != null)
            {
                // The handler is removed before being added, so an editing control the grid reuses
                // keeps a single subscription however often editing starts.
                txtBoxCntrl.KeyPress -= new KeyPressEventHandler(this.dgvDelegate_KeyPress);
                txtBoxCntrl.KeyPress += new KeyPressEventHandler(this.dgvDelegate_KeyPress);
            }
        }

        //!Event that occurs when a keypress is registered in the sheet
        protected void dgvDelegate_KeyPress(Object sender, KeyPressEventArgs e)
        {
            // A key is rejected only when the current cell's Tag is set (and is expected to hold a
            // CGridObject), the key is not a control character such as backspace, and
            // ValidateObjectKeyChar returns false.
            if (sender is DataGridViewTextBoxEditingControl)
            {
                DataGridViewTextBoxEditingControl txtBoxCntrl = null;
                txtBoxCntrl = (DataGridViewTextBoxEditingControl)sender;

                if (txtBoxCntrl.EditingControlDataGridView.CurrentCell.Tag != null)
                {
                    CGridObject obj = (CGridObject)txtBoxCntrl.EditingControlDataGridView.CurrentCell.Tag;
                    if (Char.IsControl(e.KeyChar) == false)
                    {
                        if (this.ValidateObjectKeyChar(obj.ObjectInstance, e.KeyChar) == false)
                        {
                            e.Handled = true; //INVALID KEY CHAR! disallow it
                        }
                    }
                }
            }
        }

        //!Event that occurs when a delegate cell is exited
        protected void dgvDelegate_CellLeave(Object sender, DataGridViewCellEventArgs e)
        {
            if (!(sender is DataGridView)) return;

            // Leaving a cell detaches the filter from the current editing control, so the next
            // EditingControlShowing starts from a clean subscription.
            Control ctrl = (sender as DataGridView).EditingControl;
            if (ctrl != null)
            {
                ctrl.KeyPress -= new KeyPressEventHandler(this.dgvDelegate_KeyPress);
            }
        }

        //! False if the object has a string pattern restriction that rejects the character else true
        protected bool ValidateObjectKeyChar(IObjectInstance obj, char keyChar)
        {
            // Only a STRINGPATTERN restriction can reject a character; with no restrictions or any
            // other restriction type every character is accepted.
            IValueRestrictions restrictions = null;

            if (obj.Restrictions != null)
            {
                restrictions = obj.Restrictions;
                RESTRICTION_TYPE type = restrictions.Restriction.Type;
                if (type == RESTRICTION_TYPE.STRINGPATTERN)
                {
                    return ((IStringPattern)restrictions.Restriction).ValidateChar(keyChar);
                }

            }

            return true; //valid unless proven otherwise!
        }
        /// <summary>
        /// Raises the indent level by one with no upper bound.
        /// </summary>
        protected void Indent()
        {
            m_ObjectIndent = m_ObjectIndent + 1;
        }
        /// <summary>
        /// Lowers the indent level but not below zero; at level 0 it stays 0.
        /// </summary>
        protected void Unindent()
        {
            if (m_ObjectIndent > 0)
            {
                m_ObjectIndent = m_ObjectIndent - 1;
            }
        }
        /// <summary>
        /// Assigning a negative level stores 0, so the level read by NVSheet_AddRowFromObject is
        /// zero or more.
        /// </summary>
        protected Int32 IndentLevel
        {
            get
            {
                return m_ObjectIndent;
            }
            set
            {
                if (value < 0)
                {
                    m_ObjectIndent = 0;
                }
                else
                {
                    m_ObjectIndent = value;
                }

            }
        }
        /// <summary>
        /// The base class adds no prefix; a subclass can override this to show depth in row
        /// headers.
        /// </summary>
        protected virtual String CurrentIndentString
        {
            get
            {
                return "";
            }
        }
        /// <summary>
        /// Returns true for every ExpandChildren value except "false", so arrays expand into one
        /// row per element by default.
        /// </summary>
        protected virtual Boolean ShouldExpandRowArray(IObjectInstanceArray obj)
        {
            if (obj.ExpandChildren == "force")
                return true;
            else if (obj.ExpandChildren == "false")
                return false;

            return true;
        }
        /// <summary>
        /// ExpandChildren "force" or "false" decides outright; any other value expands only when
        /// the object has at most MAX_OBJECT_CHILD_COLUMNCOUNT children.
        /// </summary>
        protected virtual Boolean ShouldExpandColumnComplex(IObjectInstance obj)
        {
            if (obj.ExpandChildren == "force")
                return true;
            else if (obj.ExpandChildren == "false")
                return false;
                
            if (obj.Children.Count <= MAX_OBJECT_CHILD_COLUMNCOUNT)
            {
                return true;
            }
            else
            {
                return false;
            }
        }
    }
}
