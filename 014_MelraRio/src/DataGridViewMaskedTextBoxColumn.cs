namespace MelraRio
{
    using System.Windows.Forms;
    using System.ComponentModel;

    /// <summary>
    /// A column whose template is a masked text box cell. Setting one of its properties updates the
    /// template and every cell in the column, then repaints the column.
    /// </summary>
    public class DataGridViewMaskedTextBoxColumn : DataGridViewColumn
    {
        public DataGridViewMaskedTextBoxColumn()
            : base(new DataGridViewMaskedTextBoxCell())
        {

        }

        #region Column Properties

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public override DataGridViewCell CellTemplate
        {
            get
            {
                return base.CellTemplate;
            }
            set
            {
                // Ensure that the cell used for the template is a
                // DataGridViewMaskedTextBoxCell.
                if (value != null &&
                    !value.GetType().IsAssignableFrom(
                    typeof(DataGridViewMaskedTextBoxCell)))
                {
                    throw new System.InvalidCastException("Must be a " +
                        "DataGridViewMaskedTextBoxCell");
                }
                base.CellTemplate = value;
            }
        }

        /// <summary>
        /// The CellTemplate as a DataGridViewMaskedTextBoxCell, or null if none.
        /// </summary>
        private DataGridViewMaskedTextBoxCell MaskedTxtCellTemplate
        {
            get
            {
                // This is reached both when there is no template and when the template is some
                // other cell type, and both cases throw.
                if (this.CellTemplate is DataGridViewMaskedTextBoxCell)
                {
                    return (DataGridViewMaskedTextBoxCell)this.CellTemplate;
                }
                else
                {
                    throw new System.InvalidOperationException("Operation " +
                        "cannot be completed because this " +
                        "DataGridViewColumn does not have a CellTemplate.");
                }
            }
        }

        /// <summary>
        /// Gets or sets the cell mask. The mask defines jhose characters and separators
        /// are required or optional. See MaskedTextBox class for the language
        /// definition.
        /// </summary>
        public string Mask
        {
            get
            {
                return MaskedTxtCellTemplate.Mask;
            }
            set
            {
                // The template is updated first so that new rows copy the new mask. The existing
                // rows are then updated one by one.
                MaskedTxtCellTemplate.Mask = value;

                if (this.DataGridView != null)
                {
                    DataGridViewRowCollection dataGridViewRows =
                        this.DataGridView.Rows;
                    int rowCount = dataGridViewRows.Count;
                    for (int rowIndex = 0; rowIndex < rowCount; rowIndex++)
                    {
                        // SharedRow is used so that rows are not unshared. A cell in a shared row
                        // may serve many rows, and passing rowIndex lets only the row being edited
                        // reach the editing control.
                        DataGridViewMaskedTextBoxCell cell =
                            dataGridViewRows.SharedRow(rowIndex).Cells[
                            this.Index] as DataGridViewMaskedTextBoxCell;
                        if (cell != null)
                        {
                            cell.SetMask(rowIndex, value);
                        }
                    }

                    // The cells update only their stored values, so without this the column would
                    // keep showing the old formatting until it is repainted.
                    this.DataGridView.InvalidateColumn(this.Index);
                }
            }
        }

        /// <summary>
        /// Represents behaviour of the control when transferring text
        /// from the control for copy/cut\paste operations.
        /// </summary>
        public MaskFormat CutCopyMaskFormat
        {
            get
            {
                return MaskedTxtCellTemplate.CutCopyMaskFormat;
            }
            set
            {
                MaskedTxtCellTemplate.CutCopyMaskFormat = value;

                if (this.DataGridView != null)
                {
                    DataGridViewRowCollection dataGridViewRows =
                        this.DataGridView.Rows;
                    int rowCount = dataGridViewRows.Count;
                    for (int rowIndex = 0; rowIndex < rowCount; rowIndex++)
                    {
                        DataGridViewMaskedTextBoxCell cell =
                            dataGridViewRows.SharedRow(rowIndex).Cells[
                            this.Index] as DataGridViewMaskedTextBoxCell;
                        if (cell != null)
                        {
                            cell.SetCutCopyMaskFormat(rowIndex, value);
                        }
                    }

                    this.DataGridView.InvalidateColumn(this.Index);
                }
            }
        }

        /// <summary>
        /// Represents the behaviour of the control for assigning the Text property
        /// </summary>
        public MaskFormat TextMaskFormat
        {
            get
            {
                return MaskedTxtCellTemplate.TextMaskFormat;
            }
            set
            {
                MaskedTxtCellTemplate.TextMaskFormat = value;

                if (this.DataGridView != null)
                {
                    DataGridViewRowCollection dataGridViewRows =
                        this.DataGridView.Rows;
                    int rowCount = dataGridViewRows.Count;
                    for (int rowIndex = 0; rowIndex < rowCount; rowIndex++)
                    {
                        DataGridViewMaskedTextBoxCell cell =
                            dataGridViewRows.SharedRow(rowIndex).Cells[
                            this.Index] as DataGridViewMaskedTextBoxCell;
                        if (cell != null)
                        {
                            cell.SetTextMaskFormat(rowIndex, value);
                        }
                    }

                    this.DataGridView.InvalidateColumn(this.Index);
                }
            }
        }

        /// <summary>
        /// Represents the prompt character used to denote empty position in
        /// the mask. For any character in the mask that is either a digit (0-9), letter (L or l),
        /// WCharacter, or alphanumeric (A or a), the prompt character will be visible to the end user in
        /// else these will appear as literal characters. If the prompt character is changed on an already displayed
        /// MaskedTextBox, then HidePromptOnLeave is considered.
        /// </summary>
        public char PromptChar
        {
            get
            {
                return MaskedTxtCellTemplate.PromptChar;
            }
            set
            {
                // The template setter only stores the value. The loop below goes through
                // SetPromptChar so that an editing control open on a row is updated as well.
                MaskedTxtCellTemplate.PromptChar = value;

                if (this.DataGridView != null)
                {
                    DataGridViewRowCollection dataGridViewRows =
                        this.DataGridView.Rows;
                    int rowCount = dataGridViewRows.Count;
                    for (int rowIndex = 0; rowIndex < rowCount; rowIndex++)
                    {
                        DataGridViewMaskedTextBoxCell cell =
                            dataGridViewRows.SharedRow(rowIndex).Cells[
                            this.Index] as DataGridViewMaskedTextBoxCell;
                        if (cell != null)
                        {
                            cell.SetPromptChar(rowIndex, value);
                        }
                    }

                    this.DataGridView.InvalidateColumn(this.Index);
                }
            }
        }
        #endregion
    }

}
