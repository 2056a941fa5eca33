using System;
using System.Globalization;
using System.Windows.Forms;

namespace MelraRio
{
    /// <summary>
    /// Text box cell edited by a NumericUpDown. Range, step, decimal places and hexadecimal display
    /// are held per cell and pushed to the editing control when editing starts.
    /// </summary>
    public class DataGridViewNumericUpDownCell : DataGridViewTextBoxCell
    {
        private decimal minimum = 0m;
        private decimal maximum = 100m;
        private decimal increment = 1m;
        private int decimalPlaces = 0;
        private bool hexadecimal = false;

        public override void InitializeEditingControl(int rowIndex, object initialFormattedValue, DataGridViewCellStyle dataGridViewCellStyle)
        {
            base.InitializeEditingControl(rowIndex, initialFormattedValue, dataGridViewCellStyle);
            DataGridViewNumericUpDownEditingControl ctl = DataGridView.EditingControl as DataGridViewNumericUpDownEditingControl;
            if (ctl != null)
            {
                // The range is set before the value, so the value is clamped against this cell's
                // range and not against the one the reused control held before.
                ctl.Minimum = minimum;
                ctl.Maximum = maximum;
                ctl.Increment = increment;
                ctl.DecimalPlaces = decimalPlaces;
                ctl.Hexadecimal = hexadecimal;
                ctl.EditingControlFormattedValue = initialFormattedValue;
            }
        }

        public override Type EditType
        {
            get { return typeof(DataGridViewNumericUpDownEditingControl); }
        }

        public override object Clone()
        {
            DataGridViewNumericUpDownCell c = base.Clone() as DataGridViewNumericUpDownCell;
            if (c != null)
            {
                c.minimum = this.minimum;
                c.maximum = this.maximum;
                c.increment = this.increment;
                c.decimalPlaces = this.decimalPlaces;
                c.hexadecimal = this.hexadecimal;
            }
            return c;
        }

        public decimal Minimum
        {
            get { return minimum; }
            set { minimum = value; }
        }

        public decimal Maximum
        {
            get { return maximum; }
            set { maximum = value; }
        }

        public decimal Increment
        {
            get { return increment; }
            set { increment = value; }
        }

        public int DecimalPlaces
        {
            get { return decimalPlaces; }
            set { decimalPlaces = value; }
        }

        public bool Hexadecimal
        {
            get { return hexadecimal; }
            set { hexadecimal = value; }
        }
    }

    /// <summary>
    /// NumericUpDown hosted by the grid as the numeric cell's editor.
    /// </summary>
    public class DataGridViewNumericUpDownEditingControl : NumericUpDown, IDataGridViewEditingControl
    {
        private DataGridView dataGridViewControl;
        private bool valueIsChanged;
        private int rowIndex;

        public void ApplyCellStyleToEditingControl(DataGridViewCellStyle dataGridViewCellStyle)
        {
            this.Font = dataGridViewCellStyle.Font;
            this.ForeColor = dataGridViewCellStyle.ForeColor;
            this.BackColor = dataGridViewCellStyle.BackColor;
        }

        public DataGridView EditingControlDataGridView
        {
            get { return this.dataGridViewControl; }
            set { this.dataGridViewControl = value; }
        }

        public virtual object EditingControlFormattedValue
        {
            get { return this.GetEditingControlFormattedValue(DataGridViewDataErrorContexts.Formatting); }
            set
            {
                // Empty or unparseable text leaves the value as it is; parsed values are clamped
                // to the range.
                decimal number;
                long hexNumber;
                string text = Convert.ToString(value);
                if (text.Length == 0)
                    return;
                if (this.Hexadecimal)
                {
                    if (!long.TryParse(text, NumberStyles.HexNumber, CultureInfo.InvariantCulture, out hexNumber))
                        return;
                    number = hexNumber;
                }
                else if (!decimal.TryParse(text, NumberStyles.Number, CultureInfo.CurrentCulture, out number))
                    return;
                this.Value = Math.Max(this.Minimum, Math.Min(this.Maximum, number));
            }
        }

        public virtual int EditingControlRowIndex
        {
            get { return this.rowIndex; }
            set { this.rowIndex = value; }
        }

        public virtual bool EditingControlValueChanged
        {
            get { return this.valueIsChanged; }
            set { this.valueIsChanged = value; }
        }

        public virtual bool EditingControlWantsInputKey(Keys keyData, bool dataGridViewWantsInputKey)
        {
            // Up and down step the value; left and right move the caret in the text.
            switch (keyData & Keys.KeyCode)
            {
                case Keys.Up:
                case Keys.Down:
                case Keys.Left:
                case Keys.Right:
                case Keys.Home:
                case Keys.End:
                case Keys.Delete:
                    return true;
            }
            return !dataGridViewWantsInputKey;
        }

        public virtual Cursor EditingPanelCursor
        {
            get { return this.Cursor; }
        }

        public virtual object GetEditingControlFormattedValue(DataGridViewDataErrorContexts context)
        {
            if (this.Hexadecimal)
                return ((long)this.Value).ToString("X", CultureInfo.InvariantCulture);
            return this.Value.ToString("F" + this.DecimalPlaces.ToString(CultureInfo.InvariantCulture), CultureInfo.CurrentCulture);
        }

        public void PrepareEditingControlForEdit(bool selectAll)
        {
            if (selectAll)
                this.Select(0, this.Text.Length);
        }

        public bool RepositionEditingControlOnValueChange
        {
            get { return false; }
        }

        protected override void OnValueChanged(EventArgs e)
        {
            this.valueIsChanged = true;
            base.OnValueChanged(e);
            // Marks the current cell dirty so the grid commits the edit.
            if (this.EditingControlDataGridView != null)
                this.EditingControlDataGridView.NotifyCurrentCellDirty(true);
        }
    }
}
