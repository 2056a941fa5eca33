using System.Drawing;
using System.Windows.Forms;

namespace MelraRio
{
    /// <summary>
    /// Toolbar label that fills the space left over by the other visible items. When there are
    /// several, they share it equally.
    /// </summary>
    public class ToolStripSpringLabel : ToolStripLabel
    {
        /// <summary>
        /// Always false, since an auto-sized label would ignore the width worked out below.
        /// </summary>
        public new bool AutoSize { get { return false; } set { base.AutoSize = false; } }
        public override Size GetPreferredSize(Size constrainingSize)
        {
            // On the overflow menu or in a vertical strip there is no row width to fill, so the
            // default size is used.
            if (this.IsOnOverflow || this.Owner.Orientation == Orientation.Vertical)
                return this.DefaultSize;

            int width = this.Owner.DisplayRectangle.Width;
            if (this.Owner.OverflowButton.Visible)
                width -= (this.Owner.OverflowButton.Width + this.Owner.OverflowButton.Margin.Horizontal);

            int springCount = 0;
            // The other items as the strip lays them out (Mono: each at its preferred width, also before
            // the window shows), so that the label fits beside them and is not moved to the overflow.
            foreach (ToolStripItem item in this.Owner.Items)
            {
                if (!item.IsOnOverflow && item.Available)
                {
                    if (item is ToolStripSpringLabel)
                    {
                        springCount++;
                        // Only the margins of spring labels are taken off. Their widths are the
                        // part being worked out.
                        width -= item.Margin.Horizontal;
                    }
                    else
                        width -= (item.GetPreferredSize(constrainingSize).Width + item.Margin.Horizontal);
                }
            }
            // Example: 300 pixels left and 2 spring labels give each label 150.
            if (springCount > 1)
                width /= springCount;

            // Never smaller than the default width, even when the other items already fill the
            // strip.
            if (width < this.DefaultSize.Width)
                width = this.DefaultSize.Width;

            Size retval = base.GetPreferredSize(constrainingSize);
            retval.Width = width;
            return retval;
        }

    }
}
