/*
 * Draws a small circled number. Setting ReferenceNumber stores it, mirrors it into Text and
 * repaints, and OnPaint draws the circle and centres that text inside it.
 */
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;

namespace Lanrovel.Gui.GraphicsToolbox
{
    /// <summary>
    /// A circled number that ties a place in a page's picture to the field it explains.
    /// </summary>
    public class ReferenceNumberControl : Control
    {
        private int referenceNumber;

        public ReferenceNumberControl()
        {
            this.Size = new Size(16, 16);
            this.SetStyle(ControlStyles.SupportsTransparentBackColor | ControlStyles.OptimizedDoubleBuffer, true);
        }

        public int ReferenceNumber
        {
            get { return this.referenceNumber; }
            set
            {
                this.referenceNumber = value;
                // The invariant culture keeps the digits the same whatever the user's locale.
                this.Text = value.ToString(CultureInfo.InvariantCulture);
                this.Invalidate();
            }
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            // One less than the shorter side keeps the circle's right and bottom edges inside the
            // control; at the default 16 by 16 the circle spans pixels 0 to 15.
            int size = System.Math.Min(this.Width, this.Height) - 1;
            e.Graphics.DrawEllipse(SystemPens.ControlText, 0, 0, size, size);
            TextRenderer.DrawText(e.Graphics, this.Text, this.Font, new Rectangle(0, 0, size, size), this.ForeColor,
                TextFormatFlags.HorizontalCenter | TextFormatFlags.VerticalCenter);
        }
    }
}
