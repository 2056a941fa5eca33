using System.Drawing;
using System.Windows.Forms;

namespace MelraRio
{
    /// <summary>
    /// Text box column whose cells draw an image to the left of their text. The column's Image is
    /// the default for cells that have none of their own.
    /// </summary>
    public class TextAndImageColumn : DataGridViewTextBoxColumn
    {
        private Image image;

        public TextAndImageColumn()
        {
            this.CellTemplate = new TextAndImageCell();
        }

        public override object Clone()
        {
            TextAndImageColumn c = base.Clone() as TextAndImageColumn;
            if (c != null)
                c.image = this.image;
            return c;
        }

        public Image Image
        {
            get { return this.image; }
            set { this.image = value; }
        }
    }

    /// <summary>
    /// Text box cell that draws Image (or, when it has none, its column's Image) at its left edge
    /// and moves the text to the right of it.
    /// </summary>
    public class TextAndImageCell : DataGridViewTextBoxCell
    {
        private Image image;
        private Padding defaultPadding;
        private bool hasPadding;

        public override object Clone()
        {
            TextAndImageCell c = base.Clone() as TextAndImageCell;
            if (c != null)
                c.image = this.image;
            return c;
        }

        public Image Image
        {
            get
            {
                if (this.image != null)
                    return this.image;
                TextAndImageColumn column = this.OwningColumn as TextAndImageColumn;
                return column != null ? column.Image : null;
            }
            set
            {
                // The text padding is widened by the image width when an image is set, and put
                // back when it is cleared.
                if (!hasPadding)
                {
                    defaultPadding = this.Style.Padding;
                    hasPadding = true;
                }
                this.image = value;
                Padding p = defaultPadding;
                if (value != null)
                    p = new Padding(defaultPadding.Left + value.Width, defaultPadding.Top, defaultPadding.Right, defaultPadding.Bottom);
                this.Style.Padding = p;
            }
        }

        protected override void Paint(Graphics graphics, Rectangle clipBounds, Rectangle cellBounds, int rowIndex,
            DataGridViewElementStates cellState, object value, object formattedValue, string errorText,
            DataGridViewCellStyle cellStyle, DataGridViewAdvancedBorderStyle advancedBorderStyle, DataGridViewPaintParts paintParts)
        {
            base.Paint(graphics, clipBounds, cellBounds, rowIndex, cellState, value, formattedValue, errorText,
                cellStyle, advancedBorderStyle, paintParts);

            Image img = this.Image;
            if (img != null)
            {
                // The image is drawn last, over the widened padding, vertically centred.
                System.Drawing.Drawing2D.GraphicsContainer container = graphics.BeginContainer();
                graphics.SetClip(cellBounds);
                graphics.DrawImageUnscaled(img, cellBounds.Left + 2, cellBounds.Top + (cellBounds.Height - img.Height) / 2);
                graphics.EndContainer(container);
            }
        }
    }
}
