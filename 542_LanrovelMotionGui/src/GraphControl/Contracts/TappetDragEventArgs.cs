/*
 * Extends a Windows Forms drag event with a track id, a segment id and a horizontal position,
 * copying the base event's data, key state, coordinates and effects.
 */
using System.Windows.Forms;

namespace Lanrovel.Motion.Gui.GraphControl.Contracts
{
    public class TappetDragEventArgs : DragEventArgs
    {
        /// <summary>
        /// baseObject is dereferenced in the base constructor call, so passing null throws before
        /// any property is set.
        /// </summary>
        public TappetDragEventArgs(int trackId, int segmentId, float xPosition, DragEventArgs baseObject)
            : base(baseObject.Data, baseObject.KeyState, baseObject.X, baseObject.Y, baseObject.AllowedEffect, baseObject.Effect)
        {
            XPosition = xPosition;
            SegmentId = segmentId;
            TrackId = trackId;
        }
        public float XPosition { get; private set; }
        public int SegmentId { get; private set; }
        public int TrackId { get; private set; }
    }
}
