using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace Lanrovel.GuiToolbox
{
    /// <summary>
    /// A button with a split part at its right edge. While <see cref="ShowSplit"/> is set, the
    /// split part shows an arrow, and pressing it opens the button's context menu below the button
    /// instead of clicking it; the rest of the button clicks as usual.
    /// </summary>
    public class SplitButton : Button
    {
        private const int SplitWidth = 16;

        private bool showSplit;
        private bool splitPressed;

        [DefaultValue(false)]
        public bool ShowSplit
        {
            get => showSplit;
            set
            {
                showSplit = value;
                Invalidate();
            }
        }

        protected override void OnMouseDown(MouseEventArgs mevent)
        {
            splitPressed = mevent.Button == MouseButtons.Left && IsInSplit(mevent.Location);
            if (splitPressed)
            {
                ContextMenuStrip?.Show(this, new Point(0, Height));
                return;
            }

            base.OnMouseDown(mevent);
        }

        protected override void OnMouseUp(MouseEventArgs mevent)
        {
            if (splitPressed)
            {
                splitPressed = false;
                return;
            }

            base.OnMouseUp(mevent);
        }

        protected override void OnPaint(PaintEventArgs pevent)
        {
            base.OnPaint(pevent);
            if (ShowSplit)
            {
                int left = Width - SplitWidth;
                int middle = Height / 2;
                pevent.Graphics.DrawLine(SystemPens.ButtonShadow, left, 4, left, Height - 4);
                pevent.Graphics.FillPolygon(
                    Enabled ? SystemBrushes.ControlText : SystemBrushes.GrayText,
                    new[] { new Point(left + 4, middle - 2), new Point(left + 12, middle - 2), new Point(left + 8, middle + 2) });
            }
        }

        private bool IsInSplit(Point location)
        {
            return ShowSplit && location.X >= Width - SplitWidth;
        }
    }
}
