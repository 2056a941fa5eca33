/*
 * Date picker hosted by the grid as the editor for calendar cells. The cell configures it and
 * loads a value through SetValue. User edits raise OnValueChanged, which marks the control
 * changed, keeps the check box and the date in step, and marks the grid's current cell dirty. On
 * commit the grid reads GetEditingControlFormattedValue, which returns a DateTime, and the cell's
 * ParseFormattedValue stores that DateTime as it is.
 */
using System;
using System.Windows.Forms;
using System.Globalization;

namespace MelraRio
{
    public class DataGridViewCalendarEditingControl : DateTimePicker, IDataGridViewEditingControl
    {

        private DataGridView dataGridViewControl;
        private bool valueIsChanged;
        private int rowIndex;
        /// <summary>
        /// True only while SetValue runs, so OnValueChanged does not rewrite values that code is
        /// setting.
        /// </summary>
        bool bChangingValueFromCode = false;

        public DataGridViewCalendarEditingControl()
        {
            this.Format = DateTimePickerFormat.Short;
            // 1 Jan 1753 serves as the "no date" placeholder, matching the cell's default for new
            // rows.
            this.Value = new DateTime(1753,1,1,0,0,0);
        }
        public void ApplyCellStyleToEditingControl(DataGridViewCellStyle dataGridViewCellStyle)
        {
            if (dataGridViewCellStyle != null)
            {
                this.Font = dataGridViewCellStyle.Font;
                this.CalendarForeColor = dataGridViewCellStyle.ForeColor;
                this.CalendarMonthBackground = dataGridViewCellStyle.BackColor;
            }
        }

        public DataGridView EditingControlDataGridView
        {
            get
            {
                return this.dataGridViewControl;
            }
            set
            {
                this.dataGridViewControl = value;
            }
        }

        public virtual object EditingControlFormattedValue
        {
            get
            {
                return this.GetEditingControlFormattedValue(DataGridViewDataErrorContexts.Formatting);
            }
            set
            {
                // Null, DBNull and empty text show today's date with the box cleared. Strings are
                // parsed with invariant culture. Other types are ignored.
                if (value == null || value is System.DBNull || (value is string && (value as string).Length == 0))
                {
                    this.Value = DateTime.Today ; 
                    this.Checked = false;
                }
                else if (value is string)
                {
                    this.Value = DateTime.Parse(value.ToString(), CultureInfo.InvariantCulture);
                }
                else if (value is DateTime)
                {
                    this.Value = (DateTime)value;
                }
            }
        }

        public virtual int EditingControlRowIndex 
        {
            get
            {
                return this.rowIndex;
            }
            set
            {
                this.rowIndex = value;
            }
        }

        public virtual bool EditingControlValueChanged
        {
            get
            {
                return this.valueIsChanged;
            }
            set
            {
                this.valueIsChanged = value;
            }
        }

        /// <summary>
        /// Navigation keys stay in the picker, so the arrows move between date parts instead of
        /// moving the grid's current cell.
        /// </summary>
        public virtual bool EditingControlWantsInputKey(Keys keyData, bool dataGridViewWantsInputKey)
        {
            switch ((keyData & Keys.KeyCode))
            {
                case Keys.Prior:
                case Keys.Next:
                case Keys.End:
                case Keys.Home:
                case Keys.Left:
                case Keys.Up:
                case Keys.Right:
                case Keys.Down:
                    return true;
                // With a check box, Delete writes DBNull straight to the grid's current cell and
                // unchecks the picker; without one, the grid handles the key.
                case Keys.Delete:
                    if (this.ShowCheckBox == true)
                    {
                        this.EditingControlDataGridView.CurrentCell.Value = System.Convert.DBNull;
                        this.Checked = false;
                        return true;
                    }
                    break;
            }
            return false;
        }
        public virtual Cursor EditingPanelCursor
        {
            get
            {
                return this.Cursor;
            }
        }


        public virtual object GetEditingControlFormattedValue(DataGridViewDataErrorContexts context)
        {
            // An unchecked box commits the 1 Jan 1753 placeholder; the context argument is not
            // used.
            if(this.ShowCheckBox == true && this.Checked==false)
                return new DateTime(1753,1,1,0,0,0);
            else
                return this.Value;
        }
        public void PrepareEditingControlForEdit(bool selectAll)
        {
        }

        public bool RepositionEditingControlOnValueChange
        {
            get
            {
                return false;
            }
        }

        /// <summary>
        /// Checked is flipped to the opposite state and back, with a refresh each time, so the
        /// final assignment is always a change even when the state already matched.
        /// </summary>
        internal void SetValue(DateTime val, bool IsChecked)
        {
            bChangingValueFromCode = true;

            this.Value = val;
            this.Checked = !IsChecked;
            this.Refresh();
            this.Checked = IsChecked;
            this.Refresh();

            bChangingValueFromCode = false;
        }
        protected override void OnValueChanged(EventArgs e)
        {
            this.valueIsChanged = true;

            base.OnValueChanged(e);
            // If ShowCheckBox is true then 
            //    full sync checkbox when value changed by user.
            if (this.bChangingValueFromCode == false && this.ShowCheckBox == true)
            {
                // A user edit with the box checked that leaves the placeholder date gets today
                // instead, and an unchecked box resets to the placeholder. SetValue re-enters this
                // method with the flag set, so the sync runs once.
                if (this.Checked == true)
                {
                    if (this.Value.Equals(new DateTime(1753, 1, 1)))
                        SetValue(DateTime.Today, true);
                }
                else
                    SetValue(new DateTime(1753, 1, 1), false);
            }
            if (this.EditingControlDataGridView != null)
            {
                this.EditingControlDataGridView.NotifyCurrentCellDirty(true);
            }
        }
    }
}
