/*
 * Captures an element's bounding rectangle and angle once at construction and exposes them as
 * read-only integers to COM and script callers; these values fill the X, Y, W, H and angle fields
 * of the paint data.
 */
using System.Drawing;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.InteropServices;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.VisualElem;

namespace PELTELOR.ElreVia.VisualEditor.WebBased
{
    [ComVisible(true), ClassInterface(ClassInterfaceType.AutoDual)]
    public class LocationInfo
    {
        private Rectangle _location;
        private readonly int _angle;

        public LocationInfo(IVisualElem elem)
        {
            Guard.NotNull(elem, nameof(elem));
            elem.GetRect(ref _location, true, true);
            _angle = Utilities.GetElemAngle(elem);
        }

        public int X => _location.X;
        public int Y => _location.Y;
        public int W => _location.Width;
        public int H => _location.Height;
        public int Angle => _angle;
    }
}
