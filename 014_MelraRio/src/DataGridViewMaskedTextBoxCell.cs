namespace MelraRio
{
    using System.Windows.Forms;
    using System.ComponentModel;
    using System;

    /// <summary>
    /// A text box cell whose editing control is a masked text box. The mask, the cut/copy and text
    /// formats, and the prompt character are held per cell and pushed to the editing control when
    /// editing starts.
    /// </summary>
    public class DataGridViewMaskedTextBoxCell : DataGridViewTextBoxCell
    {
        private string mask;
        /// <summary>
        /// Both formats default to including literals, and the prompt defaults to '_'. The column
        /// and clones start from these values.
        /// </summary>
        private MaskFormat cutCopyMaskFormat = MaskFormat.IncludeLiterals;
        private MaskFormat textMaskFormat = MaskFormat.IncludeLiterals;
        private char promptChar = '_';

        public DataGridViewMaskedTextBoxCell()
        {
        }

        /// <summary>
        /// The method is called by DataGridView when it prepares an editing
        /// control.
        /// </summary>
        /// <param name="rowIndex">The index of the row.</param>
        /// <param name="initialFormattedValue">The unparsed string
        /// supplied by user. It determines which initial value the editing
        /// control will display.</param>
        /// <param name="dataGridViewCellStyle">The style to be
        /// applied to the editing control.</param>
        public override void InitializeEditingControl(int rowIndex, object
            initialFormattedValue, DataGridViewCellStyle
            dataGridViewCellStyle)
        {
            // Set the value of the editing control to the current cell value.
            base.InitializeEditingControl(rowIndex, initialFormattedValue,
                dataGridViewCellStyle);
            // The direct cast throws if the grid's editing control is of another type. The null
            // check below covers only a missing control.
            DataGridViewMaskedTextBoxControl ctl =
                (DataGridViewMaskedTextBoxControl)DataGridView.EditingControl;

            // The raw cell value, not the formatted one, decides whether the editor starts empty.
            var value = GetValue(rowIndex);

            if (ctl != null)
            {
                // The mask is set before Text, so the initial text is parsed against this cell's
                // mask and not against whatever mask the reused control held before.
                ctl.Mask = Mask;
                ctl.CutCopyMaskFormat = CutCopyMaskFormat;
                ctl.TextMaskFormat = TextMaskFormat;
                ctl.PromptChar = PromptChar;

                // A null value starts the editor empty instead of showing the formatted text for
                // null.
                if (value == null)
                {
                    ctl.Text = String.Empty;
                }
                else
                {
                    ctl.Text = Convert.ToString(initialFormattedValue);
                }
            }
        }

        /// <summary>
        /// Returns the type of the DataGridView editing control that is
        /// associated with this instance of the DataGridViewMaskedTextBoxCell
        /// </summary>
        public override Type EditType
        {
            // Return the type of the editing contol that
            // DataGridViewMaskedTextBoxControl uses.
            get
            {
                return typeof(DataGridViewMaskedTextBoxControl);
            }
        }

        /// <summary>
        /// DefaultNewRowValue must return empty string or cell will never appear to be Dirty.
        /// </summary>
        public override object DefaultNewRowValue
        {
            get
            {
                return String.Empty;
            }
        }

        /// <summary>Retrieves the formatted value of the cell.</summary>
        /// <param name="value">Value including <c>null</c>.</param>
        /// <param name="rowIndex">Index of row cell is being painted.</param>
        /// <param name="cellStyle">The DataGridViewCellStyle in use.</param>
        /// <param name="valueTypeConverter">The value type converter.</param>
        /// <param name="formattedValueTypeConverter">The formatted value type converter.</param>
        /// <param name="context">The data grid view data error contexts in use.</param>
        /// <returns>Formatted string value.</returns>
        protected override object GetFormattedValue(object value, int rowIndex, ref DataGridViewCellStyle cellStyle, TypeConverter valueTypeConverter, TypeConverter formattedValueTypeConverter, DataGridViewDataErrorContexts context)
        {
            return base.GetFormattedValue(value, rowIndex, ref cellStyle, valueTypeConverter, formattedValueTypeConverter, context);
        }

        /// <summary>
        /// The base clone does not know these fields. Copying them keeps rows created from the
        /// column template consistent with it. The setters run with the clone's RowIndex, and a
        /// detached clone has no grid, so it owns no editor.
        /// </summary>
        public override object Clone()
        {
            DataGridViewMaskedTextBoxCell dataGridViewCell = base.Clone() as DataGridViewMaskedTextBoxCell;

            if (dataGridViewCell != null)
            {
                dataGridViewCell.Mask = this.Mask;
                dataGridViewCell.CutCopyMaskFormat = this.CutCopyMaskFormat;
                dataGridViewCell.TextMaskFormat = this.TextMaskFormat;
                dataGridViewCell.PromptChar = this.PromptChar;
            }

            return dataGridViewCell;
        }

        /// <summary>
        /// Gets the DataGridViewMaskedTextBoxControl inside the DataGridView that is
        /// showing this cell, or null if this cell is not in edit mode.
        /// </summary>
        private DataGridViewMaskedTextBoxControl EditingMaskedTextBox
        {
            get
            {
                return DataGridView.EditingControl as DataGridViewMaskedTextBoxControl;
            }
        }

        /// <summary>
        /// Checks whether the given row is a shared row and has a
        /// DataGridViewMaskedTextBoxControl which holds the value displayed in
        /// this cell.
        /// </summary>
        /// <remarks>This is always true for the rows in edit mode since the
        /// editing control instance is changed in the edit mode.</remarks>
        /// <param name="rowIndex">
        /// The index of the row to ckeck, -1 for the shared row.
        /// </param>
        /// <returns>
        /// True if the row is the same or shares the same
        /// DataGridViewMaskedTextBoxControl instance as the editing control in
        /// this cell.
        /// </returns>
        private bool OwnsEditingMaskedTextBox(int rowIndex)
        {
            // Row -1 is the shared row and can never own the editing control. A cell not yet in a
            // grid cannot own it either.
            if ((rowIndex == -1) || (DataGridView == null))
            {
                return false;
            }

            DataGridViewMaskedTextBoxControl ctl = EditingMaskedTextBox;

            // Ownership is tested only by row index, because this grid has only one editing
            // control at a time.
            return ctl != null &&
                rowIndex == ((IDataGridViewEditingControl)ctl).EditingControlRowIndex;
        }

        #region Cell Properties
        /// <summary>
        /// Gets or sets the cell mask. The mask defines jhose characters and separators
        /// are required or optional. See MaskedTextBox class for the language
        /// definition.
        /// </summary>
        public string Mask
        {
            get
            {
                return mask;
            }
            // RowIndex is -1 for a shared cell, so through this setter a shared cell only stores
            // the value. The column passes real row indexes to SetMask directly.
            set
            {
                // Use the method SetMask(int, string) for shared rows, since
                // the current row index of this row is -1.
                SetMask(this.RowIndex, value);
            }
        }

        /// <summary>
        /// Sets the Mask property of the MaskedTextBox inside the
        /// DataGridViewMaskedTextBoxCell with the given row index, or only
        /// stores it in the cell if the cell is not in edit mode.
        /// </summary>
        /// <param name="rowIndex">
        /// The index of the parent row of this cell, or -1 if it is in the
        /// shared row.
        /// </param>
        /// <param name="value">The value to set for the Mask property.</param>
        internal void SetMask(int rowIndex, string value)
        {
            // Check if Mask didn't change to avoid unnecessary processing.
            if (mask != value)
            {
                mask = value;

                // Set the Mask property on the MaskedTextBox inside the
                // DataGridViewMaskedTextBoxCell with the row index rowIndex
                // if this cell owns the editing MaskedTextBox;
                // this can only be true for cells in edit mode.
                if (OwnsEditingMaskedTextBox(rowIndex))
                {
                    EditingMaskedTextBox.Mask = value;
                }
            }
        }

        /// <summary>
        /// Sets one of the four settings by name, and forwards it to the editing control only if
        /// the value changed and this cell owns the control. An unknown name does nothing. The
        /// value must be non-null and of the matching type, or the ToString call or the cast
        /// throws.
        /// </summary>
        internal void SetPropertyByName(int rowIndex, object value, string propertyName)
        {
            bool changed = false;

            // Set the properties on the MaskedTextBox inside the
            // DataGridViewMaskedTextBoxCell with the row index rowIndex
            // if this cell owns the MaskedTextBox.
            bool andSetOnEditingMaskedTextBox = OwnsEditingMaskedTextBox(rowIndex);

            switch (propertyName)
            {
                case "Mask":
                    if (mask != value.ToString())
                    {
                        changed = true;
                    }

                    mask = value.ToString();

                    if (changed && andSetOnEditingMaskedTextBox)
                    {
                        EditingMaskedTextBox.Mask = value.ToString();
                    }
                    break;

                case "CutCopyMaskFormat":
                    if (cutCopyMaskFormat != (MaskFormat)value)
                    {
                        changed = true;
                    }

                    cutCopyMaskFormat = (MaskFormat)value;

                    if (changed && andSetOnEditingMaskedTextBox)
                    {
                        EditingMaskedTextBox.CutCopyMaskFormat = (MaskFormat)value;
                    }
                    break;

                case "TextMaskFormat":
                    if (textMaskFormat != (MaskFormat)value)
                    {
                        changed = true;
                    }

                    textMaskFormat = (MaskFormat)value;

                    if (changed && andSetOnEditingMaskedTextBox)
                    {
                        EditingMaskedTextBox.TextMaskFormat = (MaskFormat)value;
                    }
                    break;

                case "PromptChar":
                    if (promptChar != (char)value)
                    {
                        changed = true;
                    }

                    promptChar = (char)value;

                    if (changed && andSetOnEditingMaskedTextBox)
                    {
                        EditingMaskedTextBox.PromptChar = (char)value;
                    }
                    break;
            }
        }

        /// <summary>
        /// Gets or sets the <see cref="MaskFormat"/> cut\copy behaviour when
        /// extracting the text from the control.
        /// </summary>
        public MaskFormat CutCopyMaskFormat
        {
            get { return cutCopyMaskFormat; }
            set { SetCutCopyMaskFormat(this.RowIndex, value); }
        }

        /// <summary>
        /// Sets the CutCopyMaskFormat property of the MaskedTextBox inside the
        /// DataGridViewMaskedTextBoxCell with the given row index, or only
        /// stores it in the cell if the cell is not in edit mode.
        /// </summary>
        /// <param name="rowIndex">
        /// The index of the parent row of this cell, or -1 if it is in the
        /// shared row.
        /// </param>
        /// <param name="value">
        /// The value to set for the CutCopyMaskFormat property.
        /// </param>
        internal void SetCutCopyMaskFormat(int rowIndex, MaskFormat value)
        {
            // Check if CutCopyMaskFormat didn't change to avoid unnecessary processing.
            if (cutCopyMaskFormat != value)
            {
                cutCopyMaskFormat = value;

                // Set the CutCopyMaskFormat property on the MaskedTextBox
                // inside the DataGridViewMaskedTextBoxCell with the row index
                // rowIndex if this cell owns the editing MaskedTextBox;
                // this can only be true for cells in edit mode.
                if (OwnsEditingMaskedTextBox(rowIndex))
                {
                    EditingMaskedTextBox.CutCopyMaskFormat = value;
                }
            }
        }

        /// <summary>
        /// Gets or sets the <see cref="MaskFormat"/> behaviour for text
        /// assigned to the control using the Text property.
        /// </summary>
        public MaskFormat TextMaskFormat
        {
            get { return textMaskFormat; }
            set { SetTextMaskFormat(this.RowIndex, value); }
        }

        /// <summary>
        /// Sets the TextMaskFormat property of the MaskedTextBox inside the
        /// DataGridViewMaskedTextBoxCell with the given row index, or only
        /// stores it in the cell if the cell is not in edit mode.
        /// </summary>
        /// <param name="rowIndex">
        /// The index of the parent row of this cell, or -1 if it is in the
        /// shared row.
        /// </param>
        /// <param name="value">
        /// The value to set for the TextMaskFormat property.
        /// </param>
        internal void SetTextMaskFormat(int rowIndex, MaskFormat value)
        {
            // Check if TextMaskFormat didn't change to avoid unnecessary processing.
            if (textMaskFormat != value)
            {
                textMaskFormat = value;

                // Set the TextMaskFormat property on the MaskedTextBox inside
                // the DataGridViewMaskedTextBoxCell with the row index rowIndex
                // if this cell owns the editing MaskedTextBox;
                // this can only be true for cells in edit mode.
                if (OwnsEditingMaskedTextBox(rowIndex))
                {
                    EditingMaskedTextBox.TextMaskFormat = value;
                }
            }
        }

        /// <summary>
        /// Gets or sets the character used to represent the absence of user
        /// input (the default is an underscore '_').
        /// </summary>
        public char PromptChar
        {
            get { return promptChar; }
            // This setter only stores the value. Unlike the other settings it does not call
            // SetPromptChar, so an open editor keeps its old prompt until editing starts again.
            set { promptChar = value; }
        }

        /// <summary>
        /// Sets the PromptChar property of the MaskedTextBox inside the
        /// DataGridViewMaskedTextBoxCell with the given row index, or only
        /// stores it in the cell if the cell is not in edit mode.
        /// </summary>
        /// <param name="rowIndex">
        /// The index of the parent row of this cell, or -1 if it is in the
        /// shared row.
        /// </param>
        /// <param name="value">The value to set for the PromptChar
        /// property.</param>
        internal void SetPromptChar(int rowIndex, char value)
        {
            // Check if PromptChar didn't change to avoid unnecessary processing.
            if (promptChar != value)
            {
                promptChar = value;

                // Set the PromptChar property on the MaskedTextBox inside the
                // DataGridViewMaskedTextBoxCell with the row index rowIndex
                // if this cell owns the editing MaskedTextBox;
                // this can only be true for cells in edit mode.
                if (OwnsEditingMaskedTextBox(rowIndex))
                {
                    EditingMaskedTextBox.PromptChar = value;
                }
            }
        }
        #endregion
    }
}
