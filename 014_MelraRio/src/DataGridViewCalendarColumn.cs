/*
 * Grid column whose cells are DataGridViewCalendarCell, exposing the cell's display settings at
 * column level. Each getter reads the template cell. Each setter writes the template, so rows
 * added later start with the value. It then walks every existing row, updates that row's cell, and
 * invalidates the column so it repaints. The loop index is passed to the cell's Set* methods, so a
 * picker currently editing that row is updated too.
 */
using System;
using System.Windows.Forms;
using System.ComponentModel;

namespace MelraRio
{
    public class DataGridViewCalendarColumn : DataGridViewColumn
    {
        /// <summary>
        /// The grid clones this cell for each new row of the column.
        /// </summary>
        public DataGridViewCalendarColumn() : base(new DataGridViewCalendarCell())
        {
        }

        /// <summary>
        /// Hidden from the property grid and from designer serialization; the column's own
        /// properties expose the template's settings instead.
        /// </summary>
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public override DataGridViewCell CellTemplate
        {
            get
            {
                return base.CellTemplate;
            }
            set
            {
                // Null passes. Any other cell is checked with IsAssignableFrom against
                // DataGridViewCalendarCell and refused with InvalidCastException when the check
                // fails.
                if ((value != null) && !value.GetType().IsAssignableFrom(typeof(DataGridViewCalendarCell)))
                {
                    throw new InvalidCastException("Must be a DataGridViewCalendarCell");
                }
                base.CellTemplate = value;
            }
        }

        /// <summary>
        /// Throws InvalidOperationException when the template is null or not a calendar cell; every
        /// column getter and setter goes through here.
        /// </summary>
        private DataGridViewCalendarCell CalendarCellTemplate
        {
            get
            {
                if (this.CellTemplate is DataGridViewCalendarCell)
                {
                    return (DataGridViewCalendarCell)this.CellTemplate;
                }
                throw new InvalidOperationException("Operation cannot be completed because this DataGridViewColumn does not have a CellTemplate.");
            }
        }
        /// <summary>
        /// NullString has no picker counterpart, so the loop sets it on each cell directly instead
        /// of through a Set* method.
        /// </summary>
        public string NullString
        {
            get
            {
                return this.CalendarCellTemplate.NullString;
            }
            set
            {
                this.CalendarCellTemplate.NullString = value;
                if (this.DataGridView != null)
                {
                    DataGridViewRowCollection rows = this.DataGridView.Rows;
                    int count = rows.Count;
                    for (int index = 0; index < count; index++)
                    {
                        // SharedRow reads the row without unsharing it, so walking a large grid
                        // does not create a row object per row.
                        DataGridViewCalendarCell cell = rows.SharedRow(index).Cells[this.Index] as DataGridViewCalendarCell;
                        if (cell != null)
                        {
                            cell.NullString = value;
                        }
                    }
                    this.DataGridView.InvalidateColumn(this.Index);
                }
            }
        }

        public DateTimePickerFormat Format
        {
            get
            {
                return this.CalendarCellTemplate.Format;
            }
            set
            {
                this.CalendarCellTemplate.Format = value;
                if (this.DataGridView != null)
                {
                    DataGridViewRowCollection rows = this.DataGridView.Rows;
                    int count = rows.Count;
                    for (int index = 0; index < count; index++)
                    {
                        DataGridViewCalendarCell cell = rows.SharedRow(index).Cells[this.Index] as DataGridViewCalendarCell;
                        if (cell != null)
                        {
                            // Passing index lets SetFormat find an open picker. For example, while
                            // row 3 is being edited, index 3 reaches its picker and the new format
                            // shows at once.
                            cell.SetFormat(index, value);
                        }
                    }
                    this.DataGridView.InvalidateColumn(this.Index);
                }
            }
        }

        public string CustomFormat
        {
            get
            {
                return this.CalendarCellTemplate.CustomFormat;
            }
            set
            {
                this.CalendarCellTemplate.CustomFormat = value;
                if (this.DataGridView != null)
                {
                    DataGridViewRowCollection rows = this.DataGridView.Rows;
                    int count = rows.Count;
                    for (int index = 0; index < count; index++)
                    {
                        DataGridViewCalendarCell cell = rows.SharedRow(index).Cells[this.Index] as DataGridViewCalendarCell;
                        if (cell != null)
                        {
                            // CustomFormat takes effect only when Format is Custom, both in the
                            // cells' text and in the picker.
                            cell.SetCustomFormat(index, value);
                        }
                    }
                    this.DataGridView.InvalidateColumn(this.Index);
                }
            }
        }

        public bool ShowCheckBox
        {
            get
            {
                return this.CalendarCellTemplate.ShowCheckBox;
            }
            set
            {
                // Also switches the check box on an open picker; it changes how
                // InitializeEditingControl loads empty values the next time editing starts.
                this.CalendarCellTemplate.ShowCheckBox = value;
                if (this.DataGridView != null)
                {
                    DataGridViewRowCollection rows = this.DataGridView.Rows;
                    int count = rows.Count;
                    for (int index = 0; index < count; index++)
                    {
                        DataGridViewCalendarCell cell = rows.SharedRow(index).Cells[this.Index] as DataGridViewCalendarCell;
                        if (cell != null)
                        {
                            cell.SetShowCheckBox(index, value);
                        }
                    }
                    this.DataGridView.InvalidateColumn(this.Index);
                }
            }
        }

        public bool ShowUpDown
        {
            get
            {
                return this.CalendarCellTemplate.ShowUpDown;
            }
            set
            {
                this.CalendarCellTemplate.ShowUpDown = value;
                if (this.DataGridView != null)
                {
                    DataGridViewRowCollection rows = this.DataGridView.Rows;
                    int count = rows.Count;
                    for (int index = 0; index < count; index++)
                    {
                        DataGridViewCalendarCell cell = rows.SharedRow(index).Cells[this.Index] as DataGridViewCalendarCell;
                        if (cell != null)
                        {
                            cell.SetShowUpDown(index, value);
                        }
                    }
                    this.DataGridView.InvalidateColumn(this.Index);
                }
            }
        }

        public bool Checked
        {
            get
            {
                return this.CalendarCellTemplate.Checked;
            }
            set
            {
                // Updates each cell's Checked field and the check box of a picker open on that
                // row, without touching stored cell values.
                this.CalendarCellTemplate.Checked = value;
                if (this.DataGridView != null)
                {
                    DataGridViewRowCollection rows = this.DataGridView.Rows;
                    int count = rows.Count;
                    for (int index = 0; index < count; index++)
                    {
                        DataGridViewCalendarCell cell = rows.SharedRow(index).Cells[this.Index] as DataGridViewCalendarCell;
                        if (cell != null)
                        {
                            cell.SetChecked(index, value);
                        }
                    }
                    this.DataGridView.InvalidateColumn(this.Index);
                }
            }
        }
    }  
}
