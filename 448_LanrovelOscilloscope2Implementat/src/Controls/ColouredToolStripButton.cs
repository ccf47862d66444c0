using System.Drawing;
using System.Windows.Forms;

namespace Lanrovel.Oscilloscope2.Implementations.View
{
    /// <summary>
    /// A tool strip button that shows its colour as background while it is enabled (the safety test passed/failed marks).
    /// </summary>
    internal class ColouredToolStripButton : ToolStripButton
    {
        public Color BackColorWhenEnabled { get; set; }

        protected override void OnPaint(PaintEventArgs e)
        {
            if (Enabled)
            {
                using (var brush = new SolidBrush(BackColorWhenEnabled))
                {
                    e.Graphics.FillRectangle(brush, new Rectangle(Point.Empty, Size));
                }
            }

            base.OnPaint(e);
        }
    }
}
