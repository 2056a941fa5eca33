/*
 * Grid cell that stores DateTime values, shows them as text, and edits them in a
 * DataGridViewCalendarEditingControl date picker. The display settings (Format, CustomFormat,
 * ShowCheckBox, ShowUpDown, Checked) live in fields on the cell. Each public setter stores its
 * field and, through OwnsEditingCalendar, also updates the picker when that picker is editing this
 * cell's row. When editing starts, InitializeEditingControl copies the settings into the picker
 * and loads the cell's raw value, so empty values become an unchecked picker. GetFormattedValue
 * turns the stored value into text according to Format, or into NullString for empty values.
 */
using System;
using System.Windows.Forms;
using System.ComponentModel;
using System.Globalization;
using System.Threading;

namespace MelraRio
{
    public class DataGridViewCalendarCell : DataGridViewTextBoxCell
    {
        private bool showCheckBox;
        private bool showUpDown;
        private bool isChecked;
        /// <summary>
        /// Text shown in place of null, DBNull or empty values; the column can change it for every
        /// row.
        /// </summary>
        private string m_NullString = "[Null]";
        /// <summary>
        /// Starts as Long, so the constructor's assignment of Short is a real change and goes
        /// through the Format setter.
        /// </summary>
        private DateTimePickerFormat format = DateTimePickerFormat.Long;
        private string customFormat = "";
        public DataGridViewCalendarCell()
        {
            // The text this cell displays is built by GetFormattedValue, which picks its pattern
            // from Format rather than from this style pattern.
            this.Style.Format = Thread.CurrentThread.CurrentCulture.DateTimeFormat.ShortDatePattern;
            // A new cell has no row, so RowIndex is -1 and OwnsEditingCalendar returns false; only
            // the field changes.
            Format = DateTimePickerFormat.Short;
        }

        public override void InitializeEditingControl(int rowIndex, object initialFormattedValue, DataGridViewCellStyle dataGridViewCellStyle)
        {
            base.InitializeEditingControl(rowIndex, initialFormattedValue, dataGridViewCellStyle);
            DataGridViewCalendarEditingControl calendar = this.EditingCalendar;

            // Reads the row's stored value rather than initialFormattedValue, so the picker sees
            // the raw DateTime, DBNull or string and not the display text.
            object initValue =  this.DataGridView.Rows[rowIndex].Cells[this.ColumnIndex].Value;
            if (calendar != null)
            {
                // Reading Handle forces the picker's native window to exist before its properties
                // and value are set below.
                IntPtr handle = calendar.Handle;
                calendar.Format = this.Format;
                calendar.CustomFormat = this.CustomFormat;
                calendar.ShowCheckBox = this.ShowCheckBox;
                calendar.ShowUpDown = this.ShowUpDown;
                // With a check box, null, DBNull and empty or null-date values load as unchecked,
                // using 1 Jan 1753 as the placeholder date; real dates load as checked.
                if (calendar.ShowCheckBox)
                {
                    if (initValue == null || initValue is System.DBNull)
                        calendar.SetValue(DateTools.NULLDATE_1JAN1753, false);
                    else if (DateTools.IsNullDateTime(initValue) || initValue.ToString().Length == 0)
                        calendar.SetValue(DateTools.NULLDATE_1JAN1753, false);
                    else if (initValue is DateTime)
                        calendar.SetValue((DateTime)initValue, true);
                    else  // any other type
                    {
                        DateTime dt = new DateTime();
                        // Other types are tried as text: parsable text becomes a checked date,
                        // "Off" becomes unchecked, and anything else leaves the picker's previous
                        // date and check state.
                        bool bParsedOK = DateTime.TryParse(initValue.ToString(), out dt);
                        if (bParsedOK)
                            calendar.SetValue(dt, true);
                        else if (initValue.ToString() == "Off")
                            calendar.SetValue(DateTools.NULLDATE_1JAN1753, false);
                    }
                }
                else
                {
                    // Without a check box there is no empty state. DateTime values load directly,
                    // and non-empty strings go through DateTime.Parse, which throws on unreadable
                    // text. Null, DBNull, empty strings and other types leave the picker
                    // unchanged.
                    if (initValue is DateTime )
                        calendar.SetValue((DateTime)initValue, true);
					else if (initValue is string)
					{
						if ((initValue as string).Length > 0)
							calendar.SetValue(DateTime.Parse((string)initValue), true);
					}

                }
                calendar.Focus();
            }
        }

        public override Type EditType
        {
            get
            {
                return typeof(DataGridViewCalendarEditingControl);
            }
        }

        /// <summary>
        /// Values are stored as DateTime and shown as strings; GetFormattedValue converts between
        /// the two.
        /// </summary>
        public override Type ValueType
        {
            get
            {
                return typeof(DateTime);
            }
        }

        public override Type FormattedValueType
        {
            get
            {
                return typeof(string);
            }
        }

        public override object ParseFormattedValue(object formattedValue, DataGridViewCellStyle cellStyle, TypeConverter formattedValueTypeConverter, TypeConverter valueTypeConverter)
        {
            // The editor commits a DateTime, not the text shown in the cell.
            if (formattedValue is DateTime)
                return formattedValue;
            // Text and other types fall back to the base conversion, which uses the supplied type
            // converters.
            return base.ParseFormattedValue(formattedValue, cellStyle, formattedValueTypeConverter, valueTypeConverter);
        }

        /// <summary>
        /// New rows start at 1 Jan 1753 midnight, the same placeholder the editing control uses for
        /// an unchecked, empty value.
        /// </summary>
        public override object DefaultNewRowValue
        {
            get
            {
                return new DateTime(1753, 1, 1, 0, 0, 0);
            }
        }
        /// <summary>
        /// DateTime values are used as they are. Null, DBNull and empty strings give NullString.
        /// Other values are run through DateTime.TryParse on their ToString() text.
        /// </summary>
        protected override object GetFormattedValue(object value, int rowIndex, ref DataGridViewCellStyle cellStyle, System.ComponentModel.TypeConverter valueTypeConverter, System.ComponentModel.TypeConverter formattedValueTypeConverter, DataGridViewDataErrorContexts context)
        {
            DateTime	dateTime = new DateTime(1753, 1, 1, 0, 0, 0);
            if (value is DateTime)
            {
                dateTime = (DateTime)value;
            }
            else
            {
                if (value == null || value is System.DBNull || (value is string && (value as string).Length == 0))
                    return this.NullString;
                if (value is DateTime?)
                    if (((DateTime?)value).HasValue)
                        dateTime = ((DateTime?)value).Value;
                    else
                        return this.NullString;
                else
                {
                    DateTime dt;
                    bool isDate = DateTime.TryParse(value.ToString(), out dt);
                    // Values that do not parse are returned unchanged, skipping the Format switch
                    // below.
                    if (isDate)
                        dateTime = dt;
                    else
                        return value;
                }
            }
            
            // Long, Short and Time use the current culture's patterns. Only Custom uses
            // CustomFormat, and it formats with invariant culture, so month and day names do not
            // follow the user's culture.
            switch (this.Format)
			{
				case System.Windows.Forms.DateTimePickerFormat.Long:
					return dateTime.ToLongDateString();
				case System.Windows.Forms.DateTimePickerFormat.Short:
					return dateTime.ToShortDateString();
				case System.Windows.Forms.DateTimePickerFormat.Time:
					return dateTime.ToLongTimeString();
				case System.Windows.Forms.DateTimePickerFormat.Custom:
					return dateTime.ToString(this.CustomFormat, CultureInfo.InvariantCulture);
				default:
					return dateTime.ToShortDateString();
			}
        }
        
        /// <summary>
        /// The grid clones the template cell for new cells, so the calendar settings are copied
        /// onto the new instance here.
        /// </summary>
        public override object Clone()
        {
            DataGridViewCalendarCell result = base.Clone() as DataGridViewCalendarCell;
            if (result != null)
            {
                result.Format = this.Format;
                result.CustomFormat = this.CustomFormat;
                result.ShowCheckBox = this.ShowCheckBox;
                result.ShowUpDown = this.ShowUpDown;
                result.Checked = this.Checked;
            }
            return result;
        }

        public string NullString
        {
            get
            {
                return this.m_NullString;
            }
            set
            {
                this.m_NullString = value;
            }
        }

        private DataGridViewCalendarEditingControl EditingCalendar
        {
            get
            {
                return this.DataGridView.EditingControl as DataGridViewCalendarEditingControl;
            }
        }

        /// <summary>
        /// True only when the grid's calendar editor sits on the given row, so setting changes
        /// reach the live picker. Row -1, which shared or detached cells report, never matches.
        /// </summary>
        private bool OwnsEditingCalendar(int rowIndex)
        {
            if (rowIndex == -1 || this.DataGridView == null)
            {
                return false;
            }
            DataGridViewCalendarEditingControl calendar = this.EditingCalendar;
            return ((calendar != null) && (rowIndex == ((IDataGridViewEditingControl)calendar).EditingControlRowIndex));
        }
        public DateTimePickerFormat Format
        {
            get
            {
                return this.format;
            }
            set
            {
                if (this.format != value)
                {
                    this.format = value;
                    this.SetFormat(this.RowIndex, value);
                }
            }
        }

        /// <summary>
        /// Takes the row index as a parameter because the column calls this on cells of shared
        /// rows, whose own RowIndex is -1. The caller's loop index lets the live picker on that row
        /// be found.
        /// </summary>
        internal void SetFormat(int rowIndex, DateTimePickerFormat value)
        {
            this.format = value;
            if (this.OwnsEditingCalendar(rowIndex))
            {
                this.EditingCalendar.Format = value;
            }
        }

        public string CustomFormat
        {
            get
            {
                return this.customFormat;
            }
            set
            {
                if (this.CustomFormat != value)
                {
                    this.SetCustomFormat(this.RowIndex, value);
                }
            }
        }

        /// <summary>
        /// Same store-then-forward pattern as SetFormat, used by the CustomFormat setter and by the
        /// column.
        /// </summary>
        internal void SetCustomFormat(int rowIndex, string value)
        {
            this.customFormat = value;
            if (this.OwnsEditingCalendar(rowIndex))
            {
                this.EditingCalendar.CustomFormat = value;
            }
        }

        public bool ShowCheckBox
        {
            get
            {
                return this.showCheckBox;
            }
            set
            {
                if (this.showCheckBox != value)
                {
                    this.SetShowCheckBox(this.RowIndex, value);
                }
            }
        }

        internal void SetShowCheckBox(int rowIndex, bool value)
        {
            this.showCheckBox = value;
            if (this.OwnsEditingCalendar(rowIndex))
            {
                this.EditingCalendar.ShowCheckBox = value;
            }
        }

        public bool ShowUpDown
        {
            get
            {
                return this.showUpDown;
            }
            set
            {
                if (this.showUpDown != value)
                {
                    this.SetShowUpDown(this.RowIndex, value);
                }
            }
        }

        internal void SetShowUpDown(int rowIndex, bool value)
        {
            this.showUpDown = value;
            if (this.OwnsEditingCalendar(rowIndex))
            {
                this.EditingCalendar.ShowUpDown = value;
            }
        }

        /// <summary>
        /// InitializeEditingControl does not read this state; the picker's check state there comes
        /// from the stored value.
        /// </summary>
        public bool Checked
        {
            get
            {
                return this.isChecked;
            }
            set
            {
                if (this.isChecked != value)
                {
                    this.SetChecked(this.RowIndex, value);
                }
            }
        }

        internal void SetChecked(int rowIndex, bool value)
        {
            this.isChecked = value;
            if (this.OwnsEditingCalendar(rowIndex))
            {
                this.EditingCalendar.Checked = value;
            }
        }

    }
}
