/*
 * A point with settable integer coordinates that converts to a System.Drawing Point and carries
 * PointFlags for its markings.
 */
using System.Drawing;

namespace PELTELOR.ElreVia.CFCObject
{
    [Core.Components.ReleasedInterface]
    public interface ICFCPoint
    {
        int X { get; set; }

        int Y { get; set; }

        bool IsJoint { get; set; }

        Point ToPoint();

        PointFlags Flags { get; set; }

        bool IsControlpoint { get; }
    }
}
