/*
 * Checkbox column whose cells are DataGridViewCaptionCheckBoxCell, carrying a Caption that is
 * stored on the template and copied to every existing cell.
 */
using System;
using System.Windows.Forms;

namespace MelraRio
{
    public class DataGridViewCaptionCheckBoxColumn : DataGridViewCheckBoxColumn
    {
        public DataGridViewCaptionCheckBoxColumn()
            :base()
        {
            this.CellTemplate = new DataGridViewCaptionCheckBoxCell();
        }
        public DataGridViewCaptionCheckBoxColumn(bool threeState, string caption)
            : base(threeState)
        {
            this.CellTemplate = new DataGridViewCaptionCheckBoxCell();
            // ThreeState is set again after the template swap, so the new caption cell carries it
            // too.
            this.ThreeState = threeState;
            this.Caption = caption;
        }

        public override DataGridViewCell CellTemplate
        {
            get
            {
                // Reading always yields a caption cell: any other template is replaced on read
                // with a new, default one.
                if (!(base.CellTemplate is DataGridViewCaptionCheckBoxCell))
                {
                    base.CellTemplate = new DataGridViewCaptionCheckBoxCell();
                }
                return base.CellTemplate;
            }
            set
            {
                // Null is rejected too, since it is not a caption cell. Mono's base constructor
                // sets a plain checkbox template here (before any is set); the constructors above
                // replace it.
                if (!(value is DataGridViewCaptionCheckBoxCell) && base.CellTemplate != null)
                {
                    throw new ArgumentException();
                }
                base.CellTemplate = value;
            }
        }

        private DataGridViewCaptionCheckBoxCell CheckBoxCellTemplate
        {
            get
            {
                if (this.CellTemplate is DataGridViewCaptionCheckBoxCell)
                {
                    return (DataGridViewCaptionCheckBoxCell)this.CellTemplate;
                }
                else
                {
                    // Writes the base template directly, bypassing this class's setter check.
                    base.CellTemplate = new DataGridViewCaptionCheckBoxCell();
                    return (DataGridViewCaptionCheckBoxCell)this.CellTemplate;
                }
            }
        }

        public string Caption
        {
            get
            {
                return this.CheckBoxCellTemplate.Caption;
            }
            set
            {
                // The template's caption reaches rows added later. Existing rows are read through
                // SharedRow, updated in place, and the column is then repainted.
                this.CheckBoxCellTemplate.Caption = value;
                if (this.DataGridView != null)
                {
                    DataGridViewRowCollection rows = this.DataGridView.Rows;
                    int rowCount = rows.Count;
                    for (int rowIndex = 0; rowIndex < rowCount; rowIndex++)
                    {
                        DataGridViewCaptionCheckBoxCell cell = rows.SharedRow(rowIndex).Cells[this.Index] as DataGridViewCaptionCheckBoxCell;
                        if (cell != null)
                        {
                            cell.Caption = value;
                        }
                    }
                    this.DataGridView.InvalidateColumn(this.Index);
                }
            }
        }
    }
}
