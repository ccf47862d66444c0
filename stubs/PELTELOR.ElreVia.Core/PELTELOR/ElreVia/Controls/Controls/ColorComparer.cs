// Stand-in for the IDE platform's colour comparer of its controls library (PELTELOR.ElreVia.Controls.Controls; the
// platform host is not rebuilt): the visual object's target colours (666) sort their palette with it. Called members only.
using System.Collections;
using System.Drawing;

namespace PELTELOR.ElreVia.Controls.Controls
{
    /// <summary>Orders colours as a palette shows them: by hue, then saturation, then brightness.</summary>
    public class ColorComparer : IComparer
    {
        public int Compare(object x, object y)
        {
            Color c1 = (Color)x;
            Color c2 = (Color)y;
            int result = c1.GetHue().CompareTo(c2.GetHue());
            if (result == 0)
                result = c1.GetSaturation().CompareTo(c2.GetSaturation());
            if (result == 0)
                result = c1.GetBrightness().CompareTo(c2.GetBrightness());
            return result;
        }
    }
}
