/*
 * Draws the label text into an off-screen bitmap laid out in the unrotated frame, then turns the
 * bitmap with RotateFlip and paints it at the control's corner. TextAlignment is translated into
 * StringFormat alignments within that unrotated frame.
 */
using System.Drawing;
using System.Windows.Forms;

namespace Lanrovel.GuiToolbox
{
    /// <summary>
    /// Written for the build: a label whose text is drawn turned as <see cref="RotateFlipType"/> says
    /// (e.g. upright along a panel's side), placed by <see cref="TextAlignment"/>.
    /// </summary>
    public class RotatableLabel : Control
    {
        public RotateFlipType RotateFlipType { get; set; }

        public ContentAlignment TextAlignment { get; set; }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            bool turned = this.RotateFlipType == RotateFlipType.Rotate90FlipNone || this.RotateFlipType == RotateFlipType.Rotate270FlipNone;
            // For a quarter turn the bitmap swaps width and height so that it matches the control
            // once rotated; for example, a 20 by 100 control gets a 100 by 20 bitmap.
            Size size = turned ? new Size(this.Height, this.Width) : this.Size;
            // A Bitmap cannot be created with a zero side, so a collapsed control draws nothing.
            if (size.Width <= 0 || size.Height <= 0)
            {
                return;
            }

            using (Bitmap text = new Bitmap(size.Width, size.Height))
            {
                using (Graphics g = Graphics.FromImage(text))
                {
                    StringFormat format = new StringFormat();
                    const ContentAlignment Left = ContentAlignment.TopLeft | ContentAlignment.MiddleLeft | ContentAlignment.BottomLeft;
                    const ContentAlignment Right = ContentAlignment.TopRight | ContentAlignment.MiddleRight | ContentAlignment.BottomRight;
                    const ContentAlignment Top = ContentAlignment.TopLeft | ContentAlignment.TopCenter | ContentAlignment.TopRight;
                    const ContentAlignment Bottom = ContentAlignment.BottomLeft | ContentAlignment.BottomCenter | ContentAlignment.BottomRight;
                    // Each mask joins the three alignments on one side, so any left value gives
                    // Near and any right value gives Far; centre values and an unset TextAlignment
                    // fall through to Center.
                    format.Alignment = (this.TextAlignment & Left) != 0 ? StringAlignment.Near : (this.TextAlignment & Right) != 0 ? StringAlignment.Far : StringAlignment.Center;
                    format.LineAlignment = (this.TextAlignment & Top) != 0 ? StringAlignment.Near : (this.TextAlignment & Bottom) != 0 ? StringAlignment.Far : StringAlignment.Center;
                    using (Brush brush = new SolidBrush(this.ForeColor))
                    {
                        g.DrawString(this.Text, this.Font, brush, new RectangleF(0, 0, size.Width, size.Height), format);
                    }
                }

                text.RotateFlip(this.RotateFlipType);
                e.Graphics.DrawImage(text, 0, 0);
            }
        }
    }
}
