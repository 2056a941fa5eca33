/*
 * Builds WinForms DataGridView layouts for trees of object instances in two modes. The name/value
 * mode has one value column and one row per object. The multi-column mode makes one row per array
 * child and columns from the array's element description. In name/value mode,
 * NVGrid_AddRowsFromObject and NVGrid_AddRowsFromObjects recurse through arrays and complex
 * objects, and each object that becomes a row goes to NVGrid_AddRowFromObject. That method labels
 * the row and hands the cell to PDOCellManager. The static IndentLevel is shared state: it is
 * raised while sibling names collide, restored afterward, and read when row captions are built.
 * Each mode's Initialize method must run before its fill method.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using PanelDefinition2;

namespace PDOUI2
{
    /// <summary>
    /// All members are static, so header styling and IndentLevel are shared by every grid built in
    /// the process.
    /// </summary>
    public class PDOGridManager
    {
        //% Maximum number of sheets to use for a complex element where the
        //% each element is an array
        //% This is different from PDOGridManager.MAX_ARRAY_ELEMENT_COLUMNCOUNT
        public const int MAX_ARRAY_ELEMENT_SHEETCOUNT = 1;
        //% Max columns to show when object has multiple children
        public const int MAX_OBJECT_CHILD_COLUMNCOUNT = 16;
        //% Max columns to show when object has an array as one of its children
        public const int MAX_ARRAY_ELEMENT_COLUMNCOUNT = 16;

        /// <summary>
        /// Read by CommonGrid_Initialize and again for each name/value row header, so a change
        /// affects only grids and rows built after it.
        /// </summary>
        public static System.Drawing.Font HeaderFont { get; set; }
        /// <summary>
        /// Read only in CommonGrid_Initialize as the row header background; the grid background
        /// colour is set separately.
        /// </summary>
        public static System.Drawing.Color HeaderColor { get; set; }
        /// <summary>
        /// How many ancestor levels above an object's parent to look when prefixing a row caption;
        /// 0 means no prefix. It is global, so every caller that raises it must restore it.
        /// </summary>
        public static int IndentLevel { get; set; }

        /// <summary>
        /// Sets the header defaults before any grid is built, because both properties are read
        /// during initialization.
        /// </summary>
        static PDOGridManager()
        {
            PDOGridManager.HeaderFont = System.Drawing.SystemFonts.MessageBoxFont;
            PDOGridManager.HeaderColor = System.Drawing.Color.AntiqueWhite;
        }

        //% Used by PDOSpreadManager to set up the grid
        public static void NVGrid_InitializeWithObject(DataGridView grid, CObjectInstance obj)
        {
            // Relies on NVGrid_Initialize having added the value column, because rows are added at
            // column 0 and are appended after any rows already present.
            PDOGridManager.NVGrid_CreateRowsFromObject(grid, obj);
        }

        public static void NVGrid_Initialize(DataGridView grid)
        {
            PDOGridManager.CommonGrid_Initialize(grid);
            // Captions go in the row headers, so column headers are hidden and the single text
            // column at index 0 holds every value cell.
            grid.ColumnHeadersVisible = false;
            DataGridViewColumn column = new DataGridViewColumn();
            column.CellTemplate = new DataGridViewTextBoxCell();
            column.Resizable = DataGridViewTriState.True;
            grid.Columns.Add(column);
        }

        private static void NVGrid_CreateRowsFromObject(DataGridView grid, CObjectInstance obj)
        {
            PDOGridManager.NVGrid_AddRowsFromObject(grid, obj);
        }

        /// <summary>
        /// Dispatches on the object's kind. An array becomes one row per child unless its expansion
        /// is turned off, in which case the whole array becomes one row. A complex object recurses
        /// through its children, and a simple object becomes one row. An object that is none of
        /// these adds nothing.
        /// </summary>
        private static void NVGrid_AddRowsFromObject(DataGridView grid, CObjectInstance obj)
        {
            if (obj.IsArray)
            {
                if (ShouldExpandRowArray(obj))
                {
                    // Each child becomes exactly one row here, even if it is itself complex or an
                    // array; there is no deeper recursion on this path.
                    foreach (var child in obj.Children)
                    {
                        PDOGridManager.NVGrid_AddRowFromObject(grid, child);
                    }
                }
                else
                {
                    PDOGridManager.NVGrid_AddRowFromObject(grid, obj);
                    return;
                }

            }
            else
            {
                if (obj.IsComplex)
                {
                    PDOGridManager.NVGrid_AddRowsFromObjects(grid, obj.Children);
                    return;
                }
                else
                {
                    if (obj.IsSimple)
                    {
                        PDOGridManager.NVGrid_AddRowFromObject(grid, obj);
                    }
                }
            }

        }

        /// <summary>
        /// Arrays go back through NVGrid_AddRowsFromObject without touching IndentLevel. Every
        /// other sibling is rendered under a possibly raised IndentLevel that is restored
        /// afterward.
        /// </summary>
        private static void NVGrid_AddRowsFromObjects(DataGridView grid, CObjectInstances objs)
        {
            foreach (var obj in objs)
            {
                if (obj.IsArray)
                {
                    PDOGridManager.NVGrid_AddRowsFromObject(grid, obj);
                }
                else
                {
                    // Saving the level and restoring it below stops the bump from accumulating.
                    // Without this, three siblings with colliding names would get levels 1, 2 and
                    // 3 instead of 1 each.
                    var currentIndentLevel = PDOGridManager.IndentLevel;
                    // The outcome depends only on the sibling set, so every non-array sibling in
                    // the same set gets the same increment.
                    CheckIndentLevel(objs);
                    // Only a non-simple object whose ExpandChildren is "force" is split into its
                    // own rows; any other complex sibling collapses to a single row.
                    if (ShouldExpandRowComplex(obj))
                    {
                        PDOGridManager.NVGrid_AddRowsFromObject(grid, obj);
                    }
                    else
                    {
                        PDOGridManager.NVGrid_AddRowFromObject(grid, obj);
                    }
                    PDOGridManager.IndentLevel = currentIndentLevel;
                }
            }
        }

        /// <summary>
        /// Adds one row for the object with a caption built from its name, optionally prefixed with
        /// an ancestor's name, and optionally suffixed with a time format. It then creates the
        /// value cell in column 0 of that new row.
        /// </summary>
        private static void NVGrid_AddRowFromObject(DataGridView grid, CObjectInstance iObj)
        {
            DataGridViewRow row = null;
            string caption = null;
            // Modifier to account for objects with indentation levels
            {
                caption = iObj.Name;
                // Walks up IndentLevel - 1 parents from the object's parent, so the object needs
                // at least IndentLevel ancestors. For example, at IndentLevel 2, "Rate" under
                // "Ch1" under "Board" gets the caption "[Board] Rate".
                var lastIndex = PDOGridManager.IndentLevel;
                CObjectInstance ancestor = iObj.Parent;
                while (lastIndex > 1)
                {
                    ancestor = ancestor.Parent;
                    lastIndex = lastIndex - 1;
                }
                if (PDOGridManager.IndentLevel > 0)
                {
                    caption = "[" + ancestor.Name + "] " + iObj.Name;
                }
            }
            // For numeric ranges, the object's own Format overrides the restriction's format. A
            // time format the provider recognises is appended in upper case in parentheses.
            if ((iObj.Restriction != null) && (iObj.Restriction.Type == RESTRICTION_TYPE.eRESTRICTION_NUM_RANGE))
            {
                var numRange = iObj.Restriction as CRestrictionNumRange;
                var format = numRange.format;
                if (!string.IsNullOrEmpty(iObj.Format))
                {
                    format = iObj.Format;
                }
                if (TimeSpanFormatProvider.IsFormatSupported(format))
                {
                    // A minutes-seconds format is widened to include hours when the range's upper
                    // bound is 3600 or more. For example, Last = 5400 with "MMSS" becomes
                    // "HHMMSS".
                    if (format == "MMSS" && numRange.Last >= 3600)
                    {
                        format = "HHMMSS";
                    }
                    caption = caption + ' ' + '(' + TimeSpanFormatProvider.GetCustomFormat(format).ToUpper() + ')';
                }
            }
            row = new DataGridViewRow();
            row.Resizable = DataGridViewTriState.False;
            row.HeaderCell.Value = caption;
            row.HeaderCell.Style.Font = PDOGridManager.HeaderFont;
            row.HeaderCell.Style.Alignment = DataGridViewContentAlignment.MiddleLeft;
            // A row whose Viewable is zero is still added and gets its cell, but it is hidden.
            row.Visible = (iObj.Security.Viewable != 0);
            // Rows.Add returns the new row's index, so the location points at the row just
            // created.
            var loc = new CGridLocation
            {
                ColID = 0,
                RowID = grid.Rows.Add(row),
            };
            {
                PDOCellManager.Cell_CreateFromObject(grid, loc, iObj);
            }
        }

        /// <summary>
        /// Shared by both modes. The event handlers are static, so one set of handlers serves every
        /// grid; they filter key presses in text cells against pattern restrictions.
        /// </summary>
        private static void CommonGrid_Initialize(DataGridView grid)
        {
            grid.BackgroundColor = System.Drawing.Color.AntiqueWhite;
            grid.AllowUserToAddRows = false;
            grid.AllowUserToDeleteRows = false;
            grid.AllowUserToResizeColumns = true;
            grid.AllowUserToResizeRows = false;
            grid.ColumnHeadersBorderStyle = DataGridViewHeaderBorderStyle.Raised;
            grid.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            grid.RowHeadersWidthSizeMode = DataGridViewRowHeadersWidthSizeMode.AutoSizeToAllHeaders;
            grid.EditingControlShowing += dgvDelegate_EditingControlShowing;
            grid.CellLeave += dgvDelegate_CellLeave;
            grid.ColumnHeadersDefaultCellStyle.Font = PDOGridManager.HeaderFont;
            grid.ColumnHeadersDefaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleLeft;
            grid.RowHeadersDefaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleLeft;
            grid.RowHeadersDefaultCellStyle.BackColor = PDOGridManager.HeaderColor;
            grid.RowHeadersDefaultCellStyle.Font = PDOGridManager.HeaderFont;
        }

        /// <summary>
        /// The editing control can be reused across cells, so unsubscribing before subscribing
        /// keeps at most one KeyPress handler attached.
        /// </summary>
        private static void dgvDelegate_EditingControlShowing(object sender, DataGridViewEditingControlShowingEventArgs e)
        {
            var txtBox = e.Control as DataGridViewTextBoxEditingControl;
            if (txtBox != null)
            {
                txtBox.KeyPress -= dgvDelegate_KeyPress;
                txtBox.KeyPress += dgvDelegate_KeyPress;
            }
        }

        /// <summary>
        /// Detaching on cell leave means key filtering applies only while the current cell is being
        /// edited; EditingControlShowing reattaches it for the next cell.
        /// </summary>
        private static void dgvDelegate_CellLeave(object sender, DataGridViewCellEventArgs e)
        {
            if (!(sender is DataGridView)) return;

            var editingControl = (sender as DataGridView).EditingControl;
            if (editingControl != null)
            {
                editingControl.KeyPress -= dgvDelegate_KeyPress;
            }
        }

        /// <summary>
        /// Cancels a typed character by setting Handled when it is not a control character and the
        /// current cell's object rejects it. Backspace and other control keys always pass.
        /// </summary>
        private static void dgvDelegate_KeyPress(object sender, KeyPressEventArgs e)
        {
            //Restriction type may be ptrn or numrng; but we currently only care about ptrn restriction \
            //text boxes are accepted. Numeric up/down takes care of validation.
            if (sender is DataGridViewTextBoxEditingControl)
            {
                DataGridViewTextBoxEditingControl cellTextBox = null;
                cellTextBox = (DataGridViewTextBoxEditingControl)sender;
                if (cellTextBox.EditingControlDataGridView.CurrentCell.Tag != null)
                {
                    // Expects the current cell's Tag to be a CGridObject that carries the object
                    // instance.
                    var dgvObj = cellTextBox.EditingControlDataGridView.CurrentCell.Tag as CGridObject;
                    var objInstance = dgvObj.ObjectInstance;
                    if (!(char.IsControl(e.KeyChar) || ValidateObjectKeyChar(objInstance, e.KeyChar)))
                    {
                        e.Handled = true;
                    }
                }
            }
        }

        /// <summary>
        /// Returns false only when the object has a pattern restriction that rejects the character.
        /// No restriction, or any other restriction type, accepts every character.
        /// </summary>
        private static bool ValidateObjectKeyChar(CObjectInstance obj, char keyChar)
        {
            if (obj.Restriction != null)
            {
                var retValid = true;
                var type = obj.Restriction.Type;
                if (type == RESTRICTION_TYPE.eRESTRICTION_PATTERN)
                {
                    var pattern = obj.Restriction as CRestrictionPattern;
                    retValid = pattern.ValidateChar(keyChar);
                }
                return retValid;
            }
            return true;
        }

        //% Determines whether an object should be expanded into multiple
        //% rows/columns.  In addition to 'true', 'false' designators, we
        //% also use a 'force' designator because in some cases, even when
        //% a complex object has a custom editor, we still wish to expand it.
        //% For example, the SlewRateTiming PDO. It has one child, which is an
        //% array of complex objects that has a custom editor. It is impossible
        //% to determine a row without displaying the other columns.  Hence we
        //% use 'force' to expand this array and its children.  See SR#EA-1647
        private static bool ShouldExpandRowArray(CObjectInstance obj)
        {
            // Only the exact string "false" stops expansion. The comparison is case-sensitive, so
            // "False", null or any other value falls through to the default of expanding.
            if (obj.ExpandChildren == "force")
            {
                // Expand regardless
                return true;
            }
            else if (obj.ExpandChildren == "false")
            {
                // Do not expand
                return false;
            }

            // Default to expand
            return true;
        }

        //% Determines whether a column should be expanded into its children
        private static bool ShouldExpandColumnComplex(CObjectInstance obj)
        {
            // Checks in a fixed order: "force" and "false" override everything, then a custom
            // editor keeps the object as one column, then the child count decides.
            if (obj.ExpandChildren == "force")
            {
                return true;
            }
            else if (obj.ExpandChildren == "false")
            {
                return false;
            }

            // Complex objects with a custom editor are not expanded
            var customEditor = obj.CustomEditorID;
            if (!string.IsNullOrEmpty(customEditor))
            {
                return false;
            }

            // Complex objects with fewer children than a certain limit
            // is expanded.  Complex objects with >= children MAX_OBJECT_CHILD_COLUMNCOUNT
            // is not expanded.
            // NOTE: objects with restrictions (according to SR#EA-8832), it will now
            // be expanded as usual.
            if (obj.Children.Count <= PDOGridManager.MAX_OBJECT_CHILD_COLUMNCOUNT)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Used by the name/value path. It returns true only for a non-simple object explicitly
        /// marked "force", so expansion into rows is opt-in.
        /// </summary>
        private static bool ShouldExpandRowComplex(CObjectInstance obj)
        {
            if (obj.IsSimple)
            {
                return false;
            }

            if (obj.ExpandChildren == "force")
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Gathers the names that would appear as row captions among these siblings.
        /// Forced-expanded entries contribute their descendants' names, and all others contribute
        /// their own name. Any repeat raises IndentLevel by exactly one. For example, a simple
        /// "Gain" beside a forced object that has a descendant "Gain" gives two "Gain" entries, so
        /// the level goes up by one.
        /// </summary>
        private static void CheckIndentLevel(CObjectInstances objs)
        {
            var list = new List<string>();

            foreach (CObjectInstance obj in objs)
            {
                if (obj.IsSimple)
                {
                    list.Add(obj.Name);
                }
                else if (ShouldExpandRowComplex(obj))
                {
                    list.AddRange(from item in obj.Descendents select item.Name);
                }
                else
                {
                    list.Add(obj.Name);
                }
            }

            if (list.Count != list.Distinct().Count())
            {
                PDOGridManager.IndentLevel++;
            }
        }

        //% Set up a grid in MCButton mode to provide the column headers
        public static void MCGrid_Initialize(DataGridView grid)
        {
            // Column headers stay visible because in this mode they carry the element field names,
            // while row headers carry the array children's names.
            PDOGridManager.CommonGrid_Initialize(grid);
            grid.ColumnHeadersVisible = true;
        }

        /// <summary>
        /// Runs in three steps: columns from the element description, then one row per array child,
        /// then cells filled row by row through one shared location. Column and cell creation use
        /// the same expansion rules so that cells line up with headers.
        /// </summary>
        public static void MCGrid_InitializeWithArray(DataGridView grid, CObjectInstance obj)
        {
            var refObj = obj.ElementDescription;

            //% Set up the column headers
            if (refObj.IsArray)
            {
                foreach (var child in refObj.Children)
                {
                    PDOGridManager.MCGrid_AddColumnsFromObject(grid, child);
                }
            }
            else if (refObj.IsComplex)
            {
                foreach (var child in refObj.Children)
                {
                    PDOGridManager.MCGrid_AddColumnsFromObject(grid, child);
                }
            }
            else if (refObj.IsSimple)
            {
                PDOGridManager.MCGrid_AddColumnsFromObject(grid, refObj);
            }

            PDOGridManager.MCGrid_AddRowsFromArray(grid, obj);

            // Set up the grid with the values from the array
            {
                // RowID starts at 0 and advances by one per array child, matching the order in
                // which MCGrid_AddRowsFromArray labels rows.
                var loc = new CGridLocation() {
                    Grid = grid,
                    RowID = 0,
                };
                foreach (var child in obj.Children)
                {
                    // Reset at the start of each row so that every row's cells begin in the first
                    // column.
                    loc.ColID = 0;
                    if (child.IsArray)
                    {
                        foreach (var item in child.Children)
                        {
                            PDOGridManager.MCGrid_InitializeRowWithObject(grid, loc, item);
                        }
                    }
                    else if (child.IsComplex)
                    {
                        foreach (var item in child.Children)
                        {
                            PDOGridManager.MCGrid_InitializeRowWithObject(grid, loc, item);
                        }
                    }
                    else if (child.IsSimple)
                    {
                        PDOGridManager.MCGrid_InitializeRowWithObject(grid, loc, child);
                    }
                    loc.RowID = loc.RowID + 1;
                }
            }
            PDOGridManager.Grid_ResizeColumns(grid);
        }

        private static void Grid_ResizeColumns(DataGridView grid)
        {
        }

        /// <summary>
        /// Mirrors MCGrid_AddColumnsFromObject so that the cells line up with the columns built
        /// earlier. An array with up to 16 children, or an expandable complex object, gives one
        /// cell per child; otherwise the object gets a single cell.
        /// </summary>
        private static void MCGrid_InitializeRowWithObject(DataGridView grid, CGridLocation location, CObjectInstance obj)
        {
            if (obj.IsArray)
            {
                if (obj.Children.Count <= PDOGridManager.MAX_ARRAY_ELEMENT_COLUMNCOUNT)
                {
                    foreach (var child in obj.Children)
                    {
                        //% Create the cell using the loc and child object
                        PDOCellManager.Cell_CreateFromObject(grid, location, child);
                    }
                }
                else
                {
                    PDOCellManager.Cell_CreateFromObject(grid, location, obj);
                    return;
                }


            }
            else if (obj.IsComplex)
            {
                if (ShouldExpandColumnComplex(obj))
                {
                    foreach (var child in obj.Children)
                    {
                        PDOCellManager.Cell_CreateFromObject(grid, location, child);
                    }
                }
                else
                {
                    PDOCellManager.Cell_CreateFromObject(grid, location, obj);
                    return;
                }


            }
            else if (obj.IsSimple)
            {
                PDOCellManager.Cell_CreateFromObject(grid, location, obj);
            }
        }

        //% Creates the rows as specified by the number of children
        //% in the object
        private static void MCGrid_AddRowsFromArray(DataGridView grid, CObjectInstance obj)
        {
            // The starting index is RowCount - 1, floored at 0, so an empty grid starts labelling
            // at row 0. For example, an empty grid and 3 children give rows 0 to 2 labelled with
            // the children's names.
            var rowIndex = Math.Max(grid.RowCount - 1, 0);
            // The row header width mode is saved, switched while rows are bulk-created and
            // labelled, then restored at the end.
            var savedRowHeaderSizeMode = grid.RowHeadersWidthSizeMode;
            grid.RowHeadersWidthSizeMode = DataGridViewRowHeadersWidthSizeMode.EnableResizing;
            grid.RowCount = grid.RowCount + obj.Children.Count;
            foreach (var child in obj.Children)
            {
                {
                    grid.Rows[rowIndex].Resizable = DataGridViewTriState.False;
                    grid.Rows[rowIndex].HeaderCell.Value = child.Name;
                    // A child with no viewing scope keeps its row so row indices still match the
                    // array children, but the row is hidden.
                    if (child.Security.Viewable == COMPONENT_SCOPE.eSCOPE_NONE)
                    {
                        grid.Rows[rowIndex].Visible = false;
                    }
                    rowIndex = rowIndex + 1;
                }
            }
            grid.RowHeadersWidthSizeMode = savedRowHeaderSizeMode;
        }

        /// <summary>
        /// An array with at most 16 children gets one column per child, and one with more gets a
        /// single column. For example, 20 children collapse into one column. Complex objects follow
        /// ShouldExpandColumnComplex, and simple objects always get one column.
        /// </summary>
        private static void MCGrid_AddColumnsFromObject(DataGridView grid, CObjectInstance obj)
        {
            if (obj.IsArray)
            {
                //% Special case: If it is a simple, do not use the children.
                //% Create the one column based on the object itself
                if (obj.Children.Count <= PDOGridManager.MAX_ARRAY_ELEMENT_COLUMNCOUNT)
                {
                    foreach (var child in obj.Children)
                    {
                        PDOGridManager.MCGrid_AddColumnFromObject(grid, child);
                    }
                }
                else
                {
                    PDOGridManager.MCGrid_AddColumnFromObject(grid, obj);
                    return;
                }


            }
            else if (obj.IsComplex)
            {
                if (ShouldExpandColumnComplex(obj))
                {
                    foreach (var child in obj.Children)
                    {
                        PDOGridManager.MCGrid_AddColumnFromObject(grid, child);
                    }
                }
                else
                {
                    PDOGridManager.MCGrid_AddColumnFromObject(grid, obj);
                    return;
                }


            }
            else if (obj.IsSimple)
            {
                PDOGridManager.MCGrid_AddColumnFromObject(grid, obj);
            }
        }

        /// <summary>
        /// Returns the new column's index, or -1 with no column added when the object has no
        /// viewing scope or its CustomEditorID is "--SKIP--". The header caption gets the same
        /// time-format suffix as name/value row captions.
        /// </summary>
        private static int MCGrid_AddColumnFromObject(DataGridView grid, CObjectInstance obj)
        {
            if (obj.Security.Viewable == COMPONENT_SCOPE.eSCOPE_NONE)
            {
                return -1;
            }

            if (obj.CustomEditorID == "--SKIP--")
            {
                return -1;
            }

            var caption = obj.Name;
            if ((obj.Restriction != null) && (obj.Restriction.Type == RESTRICTION_TYPE.eRESTRICTION_NUM_RANGE))
            {
                var numRange = obj.Restriction as CRestrictionNumRange;
                var format = numRange.format;
                if (!string.IsNullOrEmpty(obj.Format))
                {
                    format = obj.Format;
                }

                if (TimeSpanFormatProvider.IsFormatSupported(format))
                {
                    if (format == "MMSS" && numRange.Last >= 3600)
                    {
                        format = "HHMMSS";
                    }
                    caption = caption + ' ' + '(' + TimeSpanFormatProvider.GetCustomFormat(format).ToUpper() + ')';
                }
            }

            return PDOGridManager.MCGrid_AddColumn(grid, caption);
        }

        private static int MCGrid_AddColumn(DataGridView grid, string headerCaption)
        {
            var cell = new DataGridViewTextBoxCell() as DataGridViewCell;
            var column = new DataGridViewColumn();
            column.HeaderText = headerCaption;
            column.HeaderCell.Style.Alignment = DataGridViewContentAlignment.MiddleCenter;
            column.Resizable = DataGridViewTriState.True;
            column.CellTemplate = cell;
            grid.Columns.Add(column);
            // Columns.Add appends the column, so ColumnCount - 1 is the index of the column just
            // added.
            var index = grid.ColumnCount - 1;
            return index;
        }
    }
}
