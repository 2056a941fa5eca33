using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace MelraRio
{
    /// <summary>
    /// Label that draws its text followed by a 3D line across the rest of its width, as a heading
    /// over a group of settings. Spacing is the gap in pixels between the text and the line.
    /// </summary>
    public class DividerLabel : Label
    {
        private Border3DStyle lineStyle = Border3DStyle.Etched;
        private int spacing = 0;

        [DefaultValue(Border3DStyle.Etched)]
        public Border3DStyle LineStyle
        {
            get { return lineStyle; }
            set { lineStyle = value; Invalidate(); }
        }

        [DefaultValue(0)]
        public int Spacing
        {
            get { return spacing; }
            set { spacing = value; Invalidate(); }
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);

            int textWidth = 0;
            if (Text.Length > 0)
                textWidth = TextRenderer.MeasureText(e.Graphics, Text, Font).Width + spacing;

            // The line is two pixels high, centred on the label's height.
            Rectangle line = new Rectangle(textWidth, Height / 2 - 1, Width - textWidth, 2);
            if (line.Width > 0)
                ControlPaint.DrawBorder3D(e.Graphics, line, lineStyle, Border3DSide.Top);
        }
    }
}
