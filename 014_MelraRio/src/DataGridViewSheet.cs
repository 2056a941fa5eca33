/*
 * Provides a worksheet grid that owns the TabPage it can be shown on, so a containing control can
 * place it either directly or inside a tab. Ctrl+V is announced through PasteEvent before normal
 * key handling. A right click on a cell outside the selection selects that cell alone. Data errors
 * never bring up the built-in dialog.
 */
using System.Windows.Forms;

namespace MelraRio
{
    public class DataGridViewSheet : DataGridView
    {
        int lastErrorColumn;
        int lastErrorRow;
        public event KeyEventHandler PasteEvent;

        public DataGridViewSheet()
        {
            // The page field's initializer runs before this constructor body, so page already
            // exists here.
            this.page.Padding = new Padding(3);
            this.page.UseVisualStyleBackColor = true;
            this.MultiSelect = true;
            this.ShowCellToolTips = true;
        }

        protected override void OnDataError(bool displayErrorDialogIfNoHandler, DataGridViewDataErrorEventArgs e)
        {
            // Forcing false stops the base class from showing its default error dialog, while
            // DataError subscribers are still raised.
            displayErrorDialogIfNoHandler = false;
            base.OnDataError(displayErrorDialogIfNoHandler, e);
        }

        #region DataGridView Members
        TabPage page = new TabPage();

        public TabPage TabPage
        {
            get
            {
                return this.page;
            }
        }

        /// <summary>
        /// The grid's Text is the caption of its own TabPage, so setting it renames the tab.
        /// </summary>
        public override string Text
        {
            get
            {
                return this.page.Text;
            }
            set
            {
                this.page.Text = value;
            }
        }

        protected override void OnKeyDown(KeyEventArgs e)
        {
            // Any Ctrl combination with V counts, such as Ctrl+Shift+V. Base handling still
            // follows, so the grid's own key processing and KeyDown subscribers run after
            // PasteEvent.
            if (e.KeyCode == Keys.V && (e.KeyData & Keys.Control) == Keys.Control)
            {
                if (this.PasteEvent != null)
                    this.PasteEvent(this,e);
            }

            base.OnKeyDown(e);
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {

            if (e.Button == MouseButtons.Right)
            {

                DataGridView.HitTestInfo info = this.HitTest(e.X, e.Y);
                if (this.SelectedCells != null)
                {

                    //if the cell clicked is part of multiple selected cells don't change the selection,
                    //so that the user can right click on one of several selected cells

                    bool inSelectedRange = false;

                    for (int i = 0; i < this.SelectedCells.Count; i++)
                    {

                        if (this.SelectedCells[i].RowIndex == info.RowIndex &&
                            this.SelectedCells[i].ColumnIndex == info.ColumnIndex)
                        {

                            inSelectedRange = true;
                            break;

                        }

                    }

                    // Header and empty-area clicks give -1 indices and leave the selection
                    // unchanged. Base handling runs afterwards in every case.
                    if (!inSelectedRange && info.ColumnIndex >= 0 && info.RowIndex >= 0)
                    {
                        this.ClearSelection();
                        this.CurrentCell = this[info.ColumnIndex, info.RowIndex];
                        this[info.ColumnIndex, info.RowIndex].Selected = true;
                    }


                }

            }

            base.OnMouseDown(e);

        }

        #endregion
    }
}
