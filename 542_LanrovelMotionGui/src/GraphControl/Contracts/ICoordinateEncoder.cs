// Written from its callers in this part: the motion GUI's contract, declared by no part.
using System.Drawing;
using System.Drawing.Drawing2D;

namespace Lanrovel.Motion.Gui.GraphControl.Contracts
{
    /// <summary>
    /// Takes points between real coordinates and the coordinates a search strategy works in.
    /// </summary>
    public interface ICoordinateEncoder
    {
        PointF EncodePoint(PointF point);

        PointF DecodePoint(PointF point);

        PointF[] EncodeControlPoints(PointF[] points);

        ManagedList<PointF> EncodeInternalPoints(PointF[] points);

        GraphicsPath GetSearchPath(PointF[] points);
    }
}
