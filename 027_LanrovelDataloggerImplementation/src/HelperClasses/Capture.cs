using System.Drawing;
using System.Windows.Forms;

namespace Lanrovel.Datalogger.Implementations.Adapters.HelperClasses
{
    /// <summary>
    /// Takes a picture of a control, for printing and copying the graph.
    /// </summary>
    internal static class Capture
    {
        /// <summary>
        /// Captures the control: only its client area when <paramref name="client"/> is set, else the
        /// whole control; with <paramref name="under"/> set, the pixels on the screen at its place
        /// (what lies over it included), else the control drawn by itself.
        /// </summary>
        internal static Bitmap Control(Control control, bool client, bool under)
        {
            Rectangle area = client ? control.ClientRectangle : new Rectangle(Point.Empty, control.Size);
            Bitmap bitmap = new Bitmap(System.Math.Max(1, area.Width), System.Math.Max(1, area.Height));
            if (under)
            {
                Point screenOrigin = client ? control.PointToScreen(Point.Empty) : control.Parent != null ? control.Parent.PointToScreen(control.Location) : control.Location;
                using (Graphics graphics = Graphics.FromImage(bitmap))
                {
                    graphics.CopyFromScreen(screenOrigin, Point.Empty, area.Size);
                }

                return bitmap;
            }

            using (Bitmap whole = new Bitmap(System.Math.Max(1, control.Width), System.Math.Max(1, control.Height)))
            {
                control.DrawToBitmap(whole, new Rectangle(Point.Empty, control.Size));
                Point offset = client ? control.PointToScreen(Point.Empty) - (Size)(control.Parent != null ? control.Parent.PointToScreen(control.Location) : control.Location) : Point.Empty;
                using (Graphics graphics = Graphics.FromImage(bitmap))
                {
                    graphics.DrawImage(whole, new Rectangle(Point.Empty, area.Size), new Rectangle(offset, area.Size), GraphicsUnit.Pixel);
                }
            }

            return bitmap;
        }
    }
}
