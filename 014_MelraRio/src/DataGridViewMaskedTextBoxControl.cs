using System;
using System.Windows.Forms;

namespace MelraRio
{
    /// <summary>
    /// MaskedTextBox hosted by the grid as the masked text box cell's editor. The cell sets the
    /// mask, formats and prompt before editing starts.
    /// </summary>
    public class DataGridViewMaskedTextBoxControl : MaskedTextBox, IDataGridViewEditingControl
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
            set { this.Text = Convert.ToString(value); }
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
            // Keys that move the caret stay in the text box; the others go to the grid.
            switch (keyData & Keys.KeyCode)
            {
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
            // Text follows TextMaskFormat, as set from the cell.
            return this.Text;
        }

        public void PrepareEditingControlForEdit(bool selectAll)
        {
            if (selectAll)
                this.SelectAll();
        }

        public bool RepositionEditingControlOnValueChange
        {
            get { return false; }
        }

        protected override void OnTextChanged(EventArgs e)
        {
            this.valueIsChanged = true;
            base.OnTextChanged(e);
            // Marks the current cell dirty so the grid commits the edit.
            if (this.EditingControlDataGridView != null)
                this.EditingControlDataGridView.NotifyCurrentCellDirty(true);
        }
    }
}
