#region Using Directives

using System.Collections.Generic;

#endregion

namespace Lanrovel.Motion.Gui.GraphControl.Contracts
{
    /// <summary>
    /// Interface for segment graphical object implementations.
    /// </summary>
    public interface ISegment : IGraphicalElement
    {
        /// <summary>
        /// True when the paper point lies within the segment.
        /// </summary>
        bool IsHit(float x, float y, System.Drawing.Graphics graphics, Implementation.NativeTransform transform);

        /// <summary>
        /// Position of a segment that to be dragged on the Y-Axis
        /// It is the Actual position value
        /// not GraphicalPosition value
        /// </summary>
        float StartPosition { get; }

        /// <summary>
        /// Width of a segment that to be dragged on the Y-Axis
        /// It is the Actual width value
        /// not GraphicalwidthPosition value
        /// </summary>
        float Width { get; }

        /// <summary>
        /// Stroke width used to draw the segment's boundary line.
        /// </summary>
        int SegmentLineWidth { get; }
        /// <summary>
        /// Capability modules of the segment, as with IGraphicalObject.Operations.
        /// </summary>
        ICollection<IOperatable> Operations { get; }

        /// <summary>
        /// Callback that tells the segment whether a given segment id is the last one. It can be
        /// reassigned, so it may be null until it is set.
        /// </summary>
        CheckSegment CheckLastSegment { get; set; }
        /// <summary>
        /// The start position and width are actual values, not graphical positions, matching
        /// StartPosition and Width.
        /// </summary>
        void SetSegmentBoundry(float startPosition, float width);
        /// <summary>
        /// Switches between the normal and the selected segment colour.
        /// </summary>
        void ChangeSegmentColor(bool isSelected);
    }
}
