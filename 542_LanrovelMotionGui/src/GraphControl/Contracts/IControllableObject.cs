#region Using Directives

using System.Drawing;

#endregion

namespace Lanrovel.Motion.Gui.GraphControl.Contracts
{
    /// <summary>
    /// Represents a graphical object that can be controlled by some user interface and
    /// possibly can be slided.
    /// </summary>
    public interface IControllableObject : IOperatable
    {
        /// <summary>
        /// Flip state of the controllable object.
        /// </summary>
        FlipStates FlipState { get; }

        /// <summary>
        /// Sets the controllable object's indexed control point to the specified location.
        /// </summary>
        /// <param name="graphicalElement">Corresponding graphical element of the controllable object.</param>
        /// <param name="selected">Current selection.</param>
        /// <param name="controlPointIndex">Index of the control point's location to be set</param>
        /// <param name="currentPaperMouseDownPoint">X and Y coordinates of the current mouse location in Y-Up coordinate system while Mouse Down</param>
        /// <param name="currentPaperMouseMovedPoint">X and Y coordinates of the current mouse location in Y-Up coordinate system while Mouse Move</param>
        void SetControlPointLocation(IGraphicalElement graphicalElement, Selection selected, int controlPointIndex, PointF? currentPaperMouseDownPoint = null, PointF? currentPaperMouseMovedPoint = null);

        /// <summary>
        /// Sets the controllable object's all the control point's location.
        /// </summary>
        /// <param name="graphicalElement">Corresponding graphical element of the controllable object.</param>
        /// <param name="controlPoints">New control point locations.</param>
        /// <param name="reuseVisibility">Passing null will use the existing control points visibility.</param>
        void SetControlPoints(IGraphicalElement graphicalElement, PointF[] controlPoints, bool reuseVisibility);

        /// <summary>
        /// Sets the controllable object's all the control point's location.
        /// </summary>
        /// <param name="graphicalElement">Corresponding graphical element of the controllable object.</param>
        /// <param name="controlPoints">New control point locations.</param>
        void SetControlPoints(IGraphicalElement graphicalElement, PointF[] controlPoints);

        /// <summary>
        /// Shows or hides a single control point by its index. The index uses the same numbering as
        /// the control points passed to SetControlPoints.
        /// </summary>
        void SetControlPointVisibility(int index, bool visibility);

        /// <summary>
        /// Toggles the flipping state of the controllable object.
        /// </summary>
        /// <param name="flipState">new flip state</param>
        void ToggleFlipState(FlipStates flipState);
    }
}
