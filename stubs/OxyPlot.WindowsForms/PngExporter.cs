// Stand-in for OxyPlot.WindowsForms.PngExporter, which no registry serves here.
// No renderer is rebuilt: the bitmap has the asked size and background, the plot itself is not drawn on it.
using System.Drawing;

namespace OxyPlot.WindowsForms
{
    public class PngExporter
    {
        public int Width { get; set; } = 700;

        public int Height { get; set; } = 400;

        public OxyColor Background { get; set; } = OxyColors.Undefined;

        public Bitmap ExportToBitmap(IPlotModel model)
        {
            var bitmap = new Bitmap(System.Math.Max(1, this.Width), System.Math.Max(1, this.Height));
            if (this.Background.IsVisible())
            {
                using (var graphics = Graphics.FromImage(bitmap))
                {
                    graphics.Clear(Color.FromArgb(this.Background.A, this.Background.R, this.Background.G, this.Background.B));
                }
            }

            return bitmap;
        }
    }
}
