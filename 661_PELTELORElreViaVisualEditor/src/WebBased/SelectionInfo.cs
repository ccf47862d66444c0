/*
 * Collects the handle data the browser needs to draw an element's selection: point coordinates for
 * polygons, pies and lines, and the center point when the element has one.
 */
using System.Drawing;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.InteropServices;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.VisualElem;

namespace PELTELOR.ElreVia.VisualEditor.WebBased
{
    [ComVisible(true), ClassInterface(ClassInterfaceType.AutoDual)]
    public class SelectionInfo
    {
        private readonly int _pointCount;
        private readonly int[] _pointData;
        private readonly bool _bCenter;
        private readonly int[] _centerData;

        public SelectionInfo(IVisualElem25 elem)
        {
            _pointCount = 0;
            // Other element kinds keep PointCount 0 and PointData null, which PaintCommandsResult
            // and BrowserContentCreator check before iterating.
            if(elem.ElementName.Equals("Polygon") ||
               elem.ElementName.Equals("Pie") ||
               elem.ElementName.Equals("Line"))
            {
                _pointCount = elem.PointCount;
                // Points are interleaved as x, y pairs, so three points give [x0, y0, x1, y1, x2,
                // y2].
                _pointData = new int[_pointCount * 2];
                int i = 0;
                foreach(Point p in elem.Points)
                {
                    _pointData[i++] = p.X;
                    _pointData[i++] = p.Y;
                }
            }
            _bCenter = elem.HasCenter;
            // Without a center, CenterData stays null, and callers read it only when HasCenter is
            // true.
            if(_bCenter)
            {
                _centerData = new int[2];
                Point p = elem.Center;
                _centerData[0] = p.X;
                _centerData[1] = p.Y;
            }
        }
        public int PointCount { get => _pointCount; }

        public int[] PointData { get => _pointData; }

        public bool HasCenter { get => _bCenter; }

        public int[] CenterData { get => _centerData; }
    }
}
