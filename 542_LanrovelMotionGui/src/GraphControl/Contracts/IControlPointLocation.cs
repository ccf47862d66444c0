// Written from its callers in this part: the motion GUI's contract, declared by no part.
using System.Drawing;

namespace Lanrovel.Motion.Gui.GraphControl.Contracts
{
    /// <summary>
    /// A control point: its place in its element's list, its location and whether it is shown.
    /// </summary>
    public interface IControlPointLocation
    {
        int Index { get; set; }

        PointF Location { get; set; }

        bool Visible { get; set; }
    }
}
