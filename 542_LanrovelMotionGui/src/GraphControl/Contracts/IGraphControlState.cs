// Written from its callers in this part: the motion GUI's contract, declared by no part.
using System.Collections.Generic;
using System.Drawing;

namespace Lanrovel.Motion.Gui.GraphControl.Contracts
{
    /// <summary>
    /// The graph control's state as its scales, panels and control point helpers read it.
    /// </summary>
    public interface IGraphControlState
    {
        int XPaddingPixels { get; set; }

        int YPaddingPixels { get; set; }

        bool IsUpdationSuspended { get; }

        Dictionary<UniqueId, List<PointF?>> LastControlPointLocations { get; }

        IControlPointLocation LastSelectedControlPointLocation { get; set; }

        bool SetCursor(PriorityCursor pCursor);

        void ApplyCursor();

        void CheckAndShowPositionControlPoints();
    }
}
