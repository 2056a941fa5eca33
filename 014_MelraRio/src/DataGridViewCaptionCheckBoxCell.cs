/*
 * Draws a DataGridView check box cell with a text caption beside the glyph. Clone copies the
 * caption onto the new cell. Sizing, content bounds and painting each measure the caption with the
 * cell style font and widen the check box area by that width plus the grid's left padding. Paint
 * centres the glyph and caption together as one group, and it draws the background and border only
 * when the requested paint parts include them. PaintPrivate is a fuller layout routine that
 * handles borders, cell padding, alignment, right-to-left, flat style and visual styles, using the
 * brush cache and alignment masks declared beside it.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Windows.Forms.VisualStyles;

namespace MelraRio
{
    public class DataGridViewCaptionCheckBoxCell : DataGridViewCheckBoxCell
    {
        /// <summary>
        /// Text drawn to the right of the glyph; it belongs to each cell, so Clone must carry it
        /// over.
        /// </summary>
        private string m_Caption;

        public string Caption
        {
            get
            {
                return m_Caption;
            }
            set
            {
                m_Caption = value;
            }
        }

        /// <summary>
        /// base.Clone creates a cell of the same runtime type, and the caption is copied onto it so
        /// cloned cells keep their text; if the cast fails, null is returned.
        /// </summary>
        public override Object Clone()
        {
            DataGridViewCaptionCheckBoxCell dataGridViewCell = base.Clone() as DataGridViewCaptionCheckBoxCell;

            if (dataGridViewCell != null)
            {
                dataGridViewCell.Caption = this.Caption;
            }

            return dataGridViewCell;
        }

        protected override Size GetPreferredSize(Graphics graphics,
            DataGridViewCellStyle cellStyle, int rowIndex, Size constraintSize)
        {
            // Starts from the base check box size and grows it to make room for the caption.
            // Example: base 20x20, caption measuring 40.6x15 and grid Padding.Left 0 give 60x20,
            // since the width is truncated and the height takes the larger of the two.
            Size checkBoxSize = base.GetPreferredSize(graphics,
                cellStyle, rowIndex, constraintSize);

            SizeF captionSize = graphics.MeasureString(this.Caption, cellStyle.Font);

            checkBoxSize.Width += (int)captionSize.Width + DataGridView.Padding.Left;
            checkBoxSize.Height = Math.Max(checkBoxSize.Height, (int)captionSize.Height);

            return checkBoxSize;
        }

        protected override Rectangle GetContentBounds(Graphics graphics,
            DataGridViewCellStyle cellStyle, int rowIndex)
        {
            // Widens the glyph bounds by the caption and the grid's left padding, then centres the
            // wider box on the glyph, matching where Paint places the group. Example: glyph X 43
            // and width 13 with a caption of 40 give width 53 and X = 43 + (13 - 53) / 2 = 23.
            Rectangle checkBoxBounds = base.GetContentBounds(graphics, cellStyle, rowIndex);

            SizeF captionSize = graphics.MeasureString(this.Caption, cellStyle.Font);

            Size cellSize = new Size(
                checkBoxBounds.Width + (int)captionSize.Width + DataGridView.Padding.Left,
                Math.Max(checkBoxBounds.Height, (int)captionSize.Height)
                );

            return RectangleCenteredOn(checkBoxBounds, cellSize);
        }

        protected override void Paint(
            Graphics graphics,
            Rectangle clipBounds, Rectangle cellBounds,
            int rowIndex,
            DataGridViewElementStates elementState,
            object value, object formattedValue,
            string errorText,
            DataGridViewCellStyle cellStyle,
            DataGridViewAdvancedBorderStyle
            advancedBorderStyle, DataGridViewPaintParts paintParts)
        {
            // Chooses selection colours for both the background fill and the caption text.
            bool isSelected = (elementState & DataGridViewElementStates.Selected) != 0;

            if ((paintParts & DataGridViewPaintParts.Background) == DataGridViewPaintParts.Background)
            {
                using (SolidBrush cellBackground = new SolidBrush(isSelected ? cellStyle.SelectionBackColor : cellStyle.BackColor))
                {
                    graphics.FillRectangle(cellBackground, cellBounds);
                }
            }

            if ((paintParts & DataGridViewPaintParts.Border) == DataGridViewPaintParts.Border)
            {
                PaintBorder(graphics, clipBounds, cellBounds, cellStyle, advancedBorderStyle);
            }

            // Checked only when formattedValue is non-null and true; any other value leaves the
            // glyph unchecked.
            CheckBoxState checkBoxState = (CheckBoxState)((formattedValue != null && (bool)formattedValue) ? CheckBoxState.CheckedNormal : CheckBoxState.UncheckedNormal);

            // A read-only cell decides its checked state from the raw value instead of the
            // formatted one. A value that is not a bool, such as a database null, shows as unchecked.
            if (this.ReadOnly)
            {
                checkBoxState = (CheckBoxState)((value is bool && (bool)value) ? CheckBoxState.CheckedDisabled : CheckBoxState.UncheckedDisabled);
            }

            // The glyph size depends on the chosen state and the current rendering theme.
            Size glyphSize = CheckBoxRenderer.GetGlyphSize(graphics, checkBoxState);

            Point cellLocation = new Point(cellBounds.X, cellBounds.Y);
            // Centres the glyph alone first; the next step shifts it left by half the caption
            // width so glyph and caption sit centred together. Example: cell X 0, width 100, glyph
            // 13 and caption 40 give 43, then 43 - 20 = 23.
            cellLocation.X += (cellBounds.Width - glyphSize.Width) / 2;
            cellLocation.Y += (cellBounds.Height - glyphSize.Height) / 2;
            SizeF captionSize = graphics.MeasureString(this.Caption, cellStyle.Font);

            // The clamp keeps the glyph at least one pixel inside the left edge when the caption
            // is wider than the free space.
            cellLocation.X = Math.Max((int)(cellLocation.X - captionSize.Width / 2), cellBounds.X + 1);

            // The caption takes all the width right of the glyph; in the example above it starts
            // at 36 and is 64 wide.
            Rectangle captionBounds = new Rectangle(
                cellLocation.X + glyphSize.Width,
                cellBounds.Y,
                cellBounds.Width - (cellLocation.X - cellBounds.X) - glyphSize.Width,
                cellBounds.Height);

            if (captionBounds.Right > cellBounds.Right)
            {
                captionBounds.Width = Math.Max(0, cellBounds.Right - captionBounds.Right);
            }

            Rectangle checkBoxBounds = new Rectangle(cellLocation, glyphSize);

            TextFormatFlags flags =
              TextFormatFlags.VerticalCenter | TextFormatFlags.LeftAndRightPadding;

            // Each piece is drawn only if it fits entirely inside the cell, so a narrow column can
            // show the glyph without its caption, or show neither.
            if (cellBounds.Contains(checkBoxBounds))
            {
                CheckBoxRenderer.DrawCheckBox(graphics, cellLocation, checkBoxState);
            }

            if (cellBounds.Contains(captionBounds))
            {
                TextRenderer.DrawText(graphics,
                    this.Caption, cellStyle.Font, captionBounds,
                    isSelected ? cellStyle.SelectionForeColor : cellStyle.ForeColor,
                    flags);
            }
        }

        /// <summary>
        /// Brush cache keyed by Color, filled lazily by GetCachedBrush and kept for the life of the
        /// cell.
        /// </summary>
        Hashtable brushes = new Hashtable();

        internal SolidBrush GetCachedBrush(Color color)
        {
            SolidBrush result;

            // The Hashtable indexer returns null for a missing key, which triggers creation; each
            // colour gets one brush that later calls reuse.
            result = (SolidBrush)brushes[color];

            if (result == null)
            {
                result = new SolidBrush(color);

                brushes.Add(color, result);
            }

            return result;
        }

        /// <summary>
        /// Masks that group the nine content alignments by column or by row, so one bitwise test
        /// covers three values; top rows have no mask and fall to the default branch in
        /// PaintPrivate.
        /// </summary>
        static readonly DataGridViewContentAlignment anyLeft = DataGridViewContentAlignment.TopLeft | DataGridViewContentAlignment.MiddleLeft | DataGridViewContentAlignment.BottomLeft;
        static readonly DataGridViewContentAlignment anyRight = DataGridViewContentAlignment.TopRight | DataGridViewContentAlignment.MiddleRight | DataGridViewContentAlignment.BottomRight;
        static readonly DataGridViewContentAlignment anyCenter = DataGridViewContentAlignment.TopCenter | DataGridViewContentAlignment.MiddleCenter | DataGridViewContentAlignment.BottomCenter;
        static readonly DataGridViewContentAlignment anyBottom = DataGridViewContentAlignment.BottomLeft | DataGridViewContentAlignment.BottomCenter | DataGridViewContentAlignment.BottomRight;
        static readonly DataGridViewContentAlignment anyMiddle = DataGridViewContentAlignment.MiddleLeft | DataGridViewContentAlignment.MiddleCenter | DataGridViewContentAlignment.MiddleRight;

        /// <summary>
        /// Lays out the cell and can paint it in the same pass. paint controls drawing, and
        /// computeContentBounds asks for the glyph rectangle, or the glyph and caption rectangle.
        /// computeErrorIconBounds asks for the error icon area, but only when no glyph layout is
        /// done. The result is Empty when none of these applies.
        /// </summary>
        Rectangle PaintPrivate(Graphics g, Rectangle clipBounds, Rectangle cellBounds, int rowIndex,
                               DataGridViewElementStates elementState, object formattedValue, string errorText,
                               DataGridViewCellStyle cellStyle, DataGridViewAdvancedBorderStyle advancedBorderStyle,
                               DataGridViewPaintParts paintParts, bool computeContentBounds, bool computeErrorIconBounds, bool paint)
        {
            // Paint the borders first.

            Rectangle resultBounds = Rectangle.Empty;
            if (paint)
            {
                if ((paintParts & DataGridViewPaintParts.Border) != 0)
                {
                    PaintBorder(g, clipBounds, cellBounds, cellStyle, advancedBorderStyle);
                }
            }

            Rectangle bounds = cellBounds;
            Rectangle borderWidths = this.BorderWidths(advancedBorderStyle);
            bounds.Offset(borderWidths.X, borderWidths.Y); // Deflate top and left borders

            // Right and bottom borders come off the size only, after the offset above has removed
            // the left and top.
            bounds.Width -= borderWidths.Right;
            bounds.Height -= borderWidths.Bottom;

            bool cellSelected = ((elementState & DataGridViewElementStates.Selected) != 0);
            bool indeterminateState = false;

            // The error icon is suppressed only for the current cell while it is in edit mode.
            bool hasErrors = true;
            Point curCell = DataGridView.CurrentCellAddress;

            if ((curCell.X == this.ColumnIndex) && (curCell.Y == rowIndex) && DataGridView.IsCurrentCellInEditMode)
            {
                hasErrors = false;
            }

            // Indeterminate only when the formatted value is a CheckState; a bool value never
            // produces a mixed glyph.
            if (formattedValue != null && formattedValue is CheckState)
            {
                indeterminateState = ((CheckState)formattedValue == CheckState.Indeterminate);
            }

            // Selection colour is used only when the selection background part is requested and
            // the cell is selected.
            SolidBrush cachedBrush =
                GetCachedBrush((PaintPart(paintParts, DataGridViewPaintParts.SelectionBackground) && cellSelected) ? cellStyle.SelectionBackColor : cellStyle.BackColor);

            if (paint)
            {
                if ((paintParts & DataGridViewPaintParts.Background) != 0)
                {
                    // Only fully opaque colours are filled, so a translucent back colour leaves
                    // the background unpainted here.
                    if (cachedBrush.Color.A == 255)
                    {
                        g.FillRectangle(cachedBrush, bounds);
                    }
                }
            }

            // Deal with the padding
            if (cellStyle.Padding != Padding.Empty)
            {
                // In right-to-left layout the right padding becomes the leading offset; the total
                // horizontal and vertical padding come off the size either way.
                if (DataGridView.RightToLeft == RightToLeft.Yes)
                {
                    bounds.Offset(cellStyle.Padding.Right, cellStyle.Padding.Top);
                }
                else
                {
                    bounds.Offset(cellStyle.Padding.Left, cellStyle.Padding.Top);
                }
                bounds.Width -= cellStyle.Padding.Horizontal;
                bounds.Height -= cellStyle.Padding.Vertical;
            }

            if (paint)
            {
                if ((paintParts & DataGridViewPaintParts.Focus) != 0)
                {
                    if (DataGridView.Focused)
                    {
                        if (curCell.X == this.ColumnIndex && curCell.Y == rowIndex)
                        {
                            ControlPaint.DrawFocusRectangle(g, bounds, Color.Empty, cachedBrush.Color);
                        }
                    }
                }
            }

            // Kept before the 2-pixel inset below, so the error icon is placed against the padded
            // area rather than the glyph area.
            Rectangle resizeBounds = bounds;

            bounds.Inflate(-2, -2);

            CheckBoxState checkBoxState = CheckBoxState.UncheckedNormal;

            Size glyphSize;

            if (Application.RenderWithVisualStyles)
            {
                if (indeterminateState)
                    checkBoxState = CheckBoxState.MixedNormal;
                else
                    checkBoxState = CheckBoxState.UncheckedNormal;

                // Flat and Popup shrink the themed glyph by 3 and 2 pixels respectively.
                glyphSize = CheckBoxRenderer.GetGlyphSize(g, checkBoxState);
                switch (this.FlatStyle)
                {
                    case FlatStyle.Flat:
                        glyphSize.Width -= 3;
                        glyphSize.Height -= 3;
                        break;
                    case FlatStyle.Popup:
                        glyphSize.Width -= 2;
                        glyphSize.Height -= 2;
                        break;
                }
            }
            else
            {
                switch (this.FlatStyle)
                {
                    case FlatStyle.Flat:
                        glyphSize = CheckBoxRenderer.GetGlyphSize(g, CheckBoxState.UncheckedNormal);
                        glyphSize.Width -= 3;
                        glyphSize.Height -= 3;
                        break;
                    case FlatStyle.Popup:
                        glyphSize = CheckBoxRenderer.GetGlyphSize(g, CheckBoxState.UncheckedNormal);
                        glyphSize.Width -= 2;
                        glyphSize.Height -= 2;
                        break;
                    default:
                        // Classic rendering without a flat style derives a square glyph from the
                        // 3D border width; a width of 2 gives 13x13.
                        glyphSize = new Size(SystemInformation.Border3DSize.Width * 2 + 9, SystemInformation.Border3DSize.Width * 2 + 9);
                        break;
                }
            }

            // Layout runs only when the glyph fits inside the inset bounds and a result or
            // painting is wanted; otherwise only the error icon bounds may be returned.
            if (bounds.Width >= glyphSize.Width && bounds.Height >= glyphSize.Height && (paint || computeContentBounds))
            {
                int x;

                // Right alignment in left-to-right and left alignment in right-to-left both push
                // the glyph to the trailing edge; centre alignment splits the spare width, and
                // anything else keeps the glyph at the left.
                if ((DataGridView.RightToLeft != RightToLeft.Yes && (cellStyle.Alignment & anyRight) != 0) ||
                    (DataGridView.RightToLeft == RightToLeft.Yes && (cellStyle.Alignment & anyLeft) != 0))
                {
                    x = bounds.Right - glyphSize.Width;
                }
                else if ((cellStyle.Alignment & anyCenter) != 0)
                {
                    x = bounds.Left + ((bounds.Width - glyphSize.Width) / 2);
                }
                else
                {
                    x = bounds.Left;
                }

                int y;

                // Top alignments match no mask and keep y at bounds.Top.
                if ((cellStyle.Alignment & anyBottom) != 0)
                {
                    y = bounds.Bottom - glyphSize.Height;
                }
                else if ((cellStyle.Alignment & anyMiddle) != 0)
                {
                    y = bounds.Top + ((bounds.Height - glyphSize.Height) / 2);
                }
                else
                {
                    y = bounds.Top;
                }

                Point glyphLocation = new Point(x, y);
                Rectangle rectText = new Rectangle(x + glyphSize.Width, y, bounds.Width - x - glyphSize.Width, bounds.Height - y);
                // The caption rectangle is capped at the measured caption width, so the returned
                // bounds leave out unused space.
                rectText.Width = Math.Min((int)g.MeasureString(this.Caption, cellStyle.Font).Width, rectText.Width);

                // Themed, non-flat cells return only the glyph rectangle as content bounds, while
                // System and Standard without visual styles include the caption width. Flat and
                // Popup match neither branch, so their result stays Empty.
                if (Application.RenderWithVisualStyles && (this.FlatStyle!=FlatStyle.Flat) && (this.FlatStyle !=FlatStyle.Popup))
                {
                    if (paint)
                    {
                        if ((paintParts & DataGridViewPaintParts.ContentForeground) != 0)
                        {
                            CheckBoxRenderer.DrawCheckBox(g, glyphLocation, rectText, this.Caption, cellStyle.Font, TextFormatFlags.Default, false, checkBoxState);
                        }
                    }

                    resultBounds = new Rectangle(x, y, glyphSize.Width, glyphSize.Height);
                }
                else if (this.FlatStyle == FlatStyle.System || this.FlatStyle == FlatStyle.Standard)
                {
                    if (paint)
                    {
                        if ((paintParts & DataGridViewPaintParts.ContentForeground) != 0)
                        {
                            if (indeterminateState)
                            {
                                CheckBoxRenderer.DrawCheckBox(g, glyphLocation, rectText, this.Caption, cellStyle.Font, TextFormatFlags.Default, false, checkBoxState);
                            }
                            else
                            {
                                CheckBoxRenderer.DrawCheckBox(g, glyphLocation, rectText, this.Caption, cellStyle.Font, TextFormatFlags.Default, false, checkBoxState);
                            }
                        }
                    }

                    resultBounds = new Rectangle(x, y, glyphSize.Width + rectText.Width, glyphSize.Height);
                }

            }
            else if (computeErrorIconBounds)
            {
                if (!String.IsNullOrEmpty(errorText))
                {
                    resultBounds = this.ErrorIconBounds;
                }
                else
                {
                    resultBounds = Rectangle.Empty;
                }
            }
            else
            {
                resultBounds = Rectangle.Empty;
            }

            if (paint)
            {
                if ((paintParts & DataGridViewPaintParts.ErrorIcon) != 0)
                {
                    // Needs hasErrors, which is false only while this cell is being edited, and
                    // the grid's ShowCellErrors setting.
                    if (hasErrors && this.DataGridView.ShowCellErrors)
                    {
                        this.PaintErrorIcon(g, clipBounds, resizeBounds, errorText);
                    }
                }
            }

            return resultBounds;
        }

        private bool MouseIsInCell(int columnIndex, int rowIndex)
        {
            if (
                this.DataGridView[columnIndex, rowIndex]
                    .ContentBounds
                    .Contains(Control.MousePosition))
            {
                return true;
            }

            return false;
        }

        private int Adjust255(float percentage, int value)
        {
            // Scales value by percentage and caps the result at 255, with no lower bound. Example:
            // 1.5 and 200 give 300, returned as 255; 0.5 and 200 give 100.
            int result = (int)(percentage * value);

            if (result > 255)
            {
                return 255;
            }
            else
            {
                return result;
            }
        }

        /// <summary>
        /// Fills bounds with the checkerboard brush and disposes the brush straight away.
        /// </summary>
        internal void DrawDitheredFill(Graphics g, Color color1, Color color2, Rectangle bounds)
        {
            Brush brush;

            using (brush = CreateDitherBrush(color1, color2))
            {
                g.FillRectangle(brush, bounds);
            }
        }

        internal Brush CreateDitherBrush(Color color1, Color color2)
        {
            Bitmap image;
            Brush brush;

            // A 2x2 bitmap with color1 on one diagonal and color2 on the other tiles into a
            // checkerboard pattern.
            using (image = new Bitmap(2, 2))
            {
                image.SetPixel(0, 0, color1);
                image.SetPixel(0, 1, color2);
                image.SetPixel(1, 1, color1);
                image.SetPixel(1, 0, color2);
                brush = new TextureBrush(image);
            }

            return brush;
        }

        private static bool PaintPart(DataGridViewPaintParts paintParts,
          DataGridViewPaintParts paintPart)
        {
            return ((paintParts & paintPart) != 0);
        }

        private static Point CenterOfRectangle(Rectangle rect)
        {
            // Integer division rounds odd sizes down: a rectangle at X 10 with width 5 has its
            // centre at x 12.
            return new Point(
                rect.X + rect.Width / 2,
               rect.Y + rect.Height / 2
            );
        }

        private static Rectangle RectangleCenteredOn(Rectangle rect, Size size)
        {
            // Centres size on rect; a larger size gives a negative offset, which moves the result
            // left and up. Example: rect X 43 and width 13 with size width 53 give X 23.
            return new Rectangle(
                rect.X + (rect.Width - size.Width) / 2,
                rect.Top + (rect.Height - size.Height) / 2,
                size.Width,
                size.Height);
        }


    }


}
