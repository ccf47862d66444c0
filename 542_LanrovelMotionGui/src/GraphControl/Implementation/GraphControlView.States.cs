/*
 * Holds small state classes inside GraphControlView. Each one stores a pointer position, graphics
 * and owning view, or a tappet id, or a reference element, and exposes methods that take one item
 * and return a bool. The hit tests pass the stored values straight to the item's Search along with
 * the owner's ScalingStrategy, so every field must be set before any test runs.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using Lanrovel.Motion.Gui.GraphControl.Contracts;

namespace Lanrovel.Motion.Gui.GraphControl.Implementation
{
    internal partial class GraphControlView : UserControl, IGraphControl, IControl, IGraphControlState, IGraphControlEvents, ITappetControl
    {
        private sealed partial class DropState
        {
            // Where a dragged item is dropped: the pointer in paper and screen coordinates, the
            // graphics to test on and the control it is dropped on.
            internal PointF PointerLocation;
            internal PointF ClientPoint;
            internal Graphics Canvas;
            internal GraphControlView OwnerControl;

            internal bool IsHitByObject(ITrack track)
            {
                // Tests only the object area of the track, and reads OwnerControl.ScalingStrategy
                // on each call.
                return track.Search(SearchAreas.ObjectArea, PointerLocation, ClientPoint, Canvas, OwnerControl.ScalingStrategy);
            }
        }

        private sealed class DragOverState
        {
            public PointF paperPoint;
            public Point screenPoint;
            public Graphics graphics;
            public GraphControlView owner;

            internal bool IsSegmentHit(ISegment segment)
            {
                // Segments are tested against the curve area, while tracks below are tested
                // against the object area.
                return segment.Search(SearchAreas.CurveArea, paperPoint, screenPoint, graphics, owner.ScalingStrategy);
            }

            internal bool IsObjectHit(ITrack track)
            {
                return track.Search(SearchAreas.ObjectArea, paperPoint, screenPoint, graphics, owner.ScalingStrategy);
            }

            internal bool IsObjectHitFromScreen(ITrack track)
            {
                // Passes the same arguments as IsObjectHit, so both always return the same result.
                return track.Search(SearchAreas.ObjectArea, paperPoint, screenPoint, graphics, owner.ScalingStrategy);
            }
        }

        private sealed class ContainsValueContext
        {
            public int TappetId;

            internal bool ContainsValue(KeyValuePair<int, IList<int>> entry)
            {
                // Ignores the key and matches when the list holds TappetId, so a tappet listed
                // under several keys matches each of them.
                return entry.Value.Contains(TappetId);
            }
        }

        private sealed class TrackVisibilityState
        {
            public CurveElement reference;

            internal bool IsAbove(CurveElement element)
            {
                // Uses a strict comparison, so an element at the same YPositionActual as the
                // reference, for example 5 against 5, is not above it.
                return element.YPositionActual > reference.YPositionActual;
            }
        }
    }
}
