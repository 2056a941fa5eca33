/*
 * Chooses how one object, or a group of simple objects, is laid out on a DataGridView sheet, then
 * sizes the columns. Arrays get the multi-column layout, and simple or complex objects get the
 * name/value layout, with the grid building delegated to PDOGridManager. For a group of simple
 * objects, each object is rendered with PDOGridManager.IndentLevel temporarily raised, so
 * duplicate names are told apart by an ancestor prefix. A single shared instance also relays
 * value-change and invalid-value notifications from grid objects through its own events.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using PanelDefinition2;

namespace PDOUI2
{
    public class PDOSpreadManager
    {
        private PDOSpreadManager() { }

        /// <summary>
        /// Created once by the static constructor; the private constructor stops any other instance
        /// being made.
        /// </summary>
        public static PDOSpreadManager Instance { get; private set; }

        static PDOSpreadManager()
        {
            PDOSpreadManager.Instance = new PDOSpreadManager();
        }

        //% Used by PDOObjectSheetController to set up the sheets
        public static void Spread_AddObject(ref DataGridView grid, CObjectInstance obj)
        {
            // An object that is not an array, simple or complex gets no layout, but column widths
            // are still applied.
            if (obj.IsArray)
            {
                PDOSpreadManager.Spread_CreateMCSheetWithArray(grid, obj);
            }
            else if (obj.IsSimple)
            {
                PDOGridManager.NVGrid_Initialize(grid);
                PDOGridManager.NVGrid_InitializeWithObject(grid, obj);
            }
            else if (obj.IsComplex)
            {
                PDOSpreadManager.Spread_CreateNVSheetWithObject(ref grid, obj);
            }
            PDOSpreadManager.SetColumnWidths(grid);
        }

        public static void Spread_AddObjects(ref DataGridView grid, CObjectInstances objs, CObjectInstance commonParent)
        {
            // A collection that is not simple is accepted only when it holds exactly one object;
            // anything else throws NotSupportedException.
            if (objs.IsSimple)
            {
                PDOGridManager.NVGrid_Initialize(grid);
                var names = (from item in objs select item.Name).ToArray();
                var parentNames = (from item in objs select item.Parent.Name).ToArray();

                var duplicateNames = new List<string>();
                var duplicateParentNames = new List<string>();
                // Collects each name that occurs more than once, along with the parent names of
                // those occurrences. For example, "Gain" under "Ch1" and "Gain" under "Ch2" give
                // the duplicate names [Gain] and the parent names [Ch1, Ch2].
                for (var i = 0; i < names.Length; ++i)
                {
                    if ((from item in names where item.Equals(names[i]) select item).Count() > 1)
                    {
                        if (!duplicateNames.Contains(names[i]))
                        {
                            duplicateNames.Add(names[i]);
                        }
                        if (!duplicateParentNames.Contains(parentNames[i]))
                        {
                            duplicateParentNames.Add(parentNames[i]);
                        }
                    }
                }

                foreach (var obj in objs)
                {
                    var hasDuplicatesPreFix = false;
                    var itemCount = (objs.Where(item => item.Name == obj.Name).Count());
                    if (itemCount > 1)
                    {
                        // duplicate item
                        hasDuplicatesPreFix = true;
                    }

                    // Counts the steps from the parent up towards commonParent and stops at the
                    // first ancestor whose name is in the duplicate-parent list. For "Gain" whose
                    // parent is "Ch1", count is 1, so the caption becomes "[Ch1] Gain".
                    var count = 0;
                    CObjectInstance ancestor = obj.Parent;
                    if (commonParent != null)
                    {
                        while (ancestor != commonParent)
                        {
                            ++count;
                            if (duplicateParentNames.Contains(ancestor.Name)) break;

                            ancestor = ancestor.Parent;
                        }
                    }
                    // The prefix is applied when this name is duplicated, or when more than one
                    // parent name was collected. In the second case it also applies to names that
                    // are not duplicated themselves.
                    if (hasDuplicatesPreFix || duplicateParentNames.Count > 1)
                    {
                        PDOGridManager.IndentLevel = (PDOGridManager.IndentLevel + count);
                    }

                    PDOGridManager.NVGrid_InitializeWithObject(grid, obj);
                    if (hasDuplicatesPreFix || duplicateParentNames.Count > 1)
                    {
                        // Undoing the increment lets the next object start from the original
                        // level.
                        PDOGridManager.IndentLevel = (PDOGridManager.IndentLevel - count);
                    }
                }
            }
            else if (objs.Count == 1)
            {
                PDOSpreadManager.Spread_AddObject(ref grid, objs[0]);
            }
            else
            {
                throw new NotSupportedException();
            }

            PDOSpreadManager.SetColumnWidths(grid);
        }

        /// <summary>
        /// Each column ends between its preferred width, floored at 50, and 10 pixels more than
        /// that. For example, preferred 80 with width 200 gives 90, and preferred 80 with width 60
        /// gives 80.
        /// </summary>
        public static void SetColumnWidths(DataGridView grid)
        {
            for (var c = 0; c < grid.ColumnCount; c++)
            {
                grid.Columns[c].Resizable = DataGridViewTriState.True;
                var result = (grid.Columns[c].GetPreferredWidth(DataGridViewAutoSizeColumnMode.AllCells, true));
                // A wide column whose content needs 40 or less is first cut to 50. For example,
                // width 120 with preferred 30 ends at 50.
                if(grid.Columns[c].Width > 50 && result <= 40)
                {
                    grid.Columns[c].Width = 50;
                }
                result = Math.Max(result, 50);

                if (grid.Columns[c].Width > result + 10)
                {
                    grid.Columns[c].Width = result + 10;
                }else if (grid.Columns[c].Width < result)
                {
                    grid.Columns[c].Width = result;
                }
            }
        }

        private static void Spread_CreateMCSheetWithArray(DataGridView grid, CObjectInstance obj)
        {
            PDOGridManager.MCGrid_Initialize(grid);
            PDOGridManager.MCGrid_InitializeWithArray(grid, obj);
        }

        private static void Spread_CreateNVSheetWithObject(ref DataGridView grid, CObjectInstance obj)
        {
            PDOGridManager.NVGrid_Initialize(grid);
            PDOGridManager.NVGrid_InitializeWithObject(grid, obj);
        }

        /// <summary>
        /// Unsubscribing before subscribing means repeated calls for the same cell's object leave a
        /// single subscription. The cell's Tag must be a CGridObject.
        /// </summary>
        public void AddValueChangedListener(DataGridViewCell cell)
        {
            var obj = cell.Tag as CGridObject;
            obj.ValueChanged -= this.gridObject_ValueChanged;
            obj.ValueChanged += this.gridObject_ValueChanged;
        }

        public void AddValueChangedListener(CGridObject go)
        {
            go.ValueChanged -= this.gridObject_ValueChanged;
            go.ValueChanged += this.gridObject_ValueChanged;
        }

        /// <summary>
        /// Re-raises the change with the grid object as the sender, copying the event's GridObject
        /// and NewValue into new arguments.
        /// </summary>
        private void gridObject_ValueChanged(object sender, ValueChangedEventArgs e)
        {
            var obj = sender as CGridObject;

            if (this.ValueChangedEvent != null)
            {
                this.ValueChangedEvent(obj, new ValueChangedEventArgs(e.GridObject, e.NewValue));
            }
        }

        /// <summary>
        /// Raised with the manager itself as the sender; nothing happens when no handler is
        /// attached.
        /// </summary>
        public void OnInvalidPDOValueEvent(CGridObject gridObject, object invalidValue)
        {
            var eventData = new InvalidPDOValueEventArgs(gridObject, invalidValue);
            if (this.InvalidValueEvent != null)
            {
                this.InvalidValueEvent(this, eventData);
            }

        }

        public event InvalidPDOValueEventHandler InvalidValueEvent;
        public event ValueChangedEventHandler ValueChangedEvent;
    }
}
