/*
 * Wraps a Windows Forms drag event and adds a segment id and floating-point mouse coordinates,
 * both fixed at construction.
 */
using System.Drawing;
using System.Windows.Forms;

namespace Lanrovel.Motion.Gui.GraphControl.Contracts
{
    public class GraphDragEventArgs : DragEventArgs
    {
        /// <summary>
        /// Copies the data, key state, X and Y, allowed effect and current effect from baseObject,
        /// so baseObject must not be null. Setting Effect on this new object does not change
        /// baseObject.
        /// </summary>
        public GraphDragEventArgs(int segmentId, PointF mouseCoordinates, DragEventArgs baseObject)
            : base(baseObject.Data, baseObject.KeyState, baseObject.X, baseObject.Y, baseObject.AllowedEffect, baseObject.Effect)
        {
            SegmentId = segmentId;
            MouseCoordinates = mouseCoordinates;
        }
        public PointF MouseCoordinates { get; private set; }
        public int SegmentId { get; private set; }
    }
}
