#region Using Directives

using System;
using System.Collections.Generic;
using System.Drawing;

#endregion

namespace Lanrovel.Motion.Gui.GraphControl.Contracts
{
    /// <summary>
    /// Declares methods signatures, properties and events of graphical objects
    /// to be managed by GraphControl.
    /// </summary>
    public interface IGraphicalObject : IDisposable, IGraphicalElement
    {
        /// <summary>
        /// If true, this graphical object should be repainted when
        /// <see cref="IGraphicalElement.Paint"/> method is called.
        /// </summary>
        bool IsClipPart { get; }

        /// <summary>
        /// Rectangular region that encloses graphical object.
        /// Cordinates are in screen point system.
        /// </summary>
        RectangleF Bound { get; }

        /// <summary>
        /// ExactBound for Lines and Bound for all others
        /// </summary>
        RectangleF ExactBound { get; }

        /// <summary>
        /// Region that encloses graphical object.
        /// Cordinates are in screen point system.
        /// </summary>
        Region Region { get; }

        /// <summary>
        /// Defines how much the bounds should be inflated in the
        /// current coordinate system. Can be 0f.
        /// </summary>
        float BoundaryInflationFactor { get; set; }

        /// <summary>
        /// Color of shape returned by this element's CapabilityContext object.
        /// </summary>
        Color ForeColor { get; set; }

        /// <summary>
        /// Color of a start control point.
        /// </summary>
        Color StartControlPointColor { get; set; }

        /// <summary>
        /// Color of an end control point.
        /// </summary>
        Color EndControlPointColor { get; set; }

        /// <summary>
        /// Color of an intermediate control point.
        /// </summary>
        Color DisplacementCurveIntermediateControlPointsColor { get; set; }

        /// <summary>
        /// Specifies the painting area.
        /// </summary>
        ClipAreaType ClipAreaType { get; set; }

        /// <summary>
        /// Capability modules of this object.
        /// </summary>
        ICollection<IOperatable> Operations { get; }

        /// <summary>
        /// Color of a clock
        /// </summary>
        Color ClockColor { get; set; }

        /// <summary>
        /// Called after this graphical object is added to GraphControl.
        /// You can perform (GUI-related) operations in this method.
        /// </summary>
        void Initialize();

        /// <summary>
        /// Sets the internal points array. Note that points will show control point sequence,
        /// not drawiing sequence.
        /// </summary>
        /// <param name="points">An array of PointF structures that represent the points to place on the graphical object control area.</param>
        void SetInternalPoints(PointF[] points);

        /// <summary>
        /// Show/hide function points
        /// </summary>
        bool ShowFunctionPoints { get; set; }

        /// <summary>
        /// Return graphical element bounds
        /// on the screen point system
        /// </summary>
        /// <param name="graphics">Graphics to introduce transformation.</param>
        /// <param name="scalingStrategy">object of this element</param>
        RectangleF GetScaleBound(Graphics graphics, ICoordinateEncoder scalingStrategy);

        /// <summary>
        /// Property for holding comment.
        /// </summary>
        string Comment { get; set; }

        /// <summary>
        /// Property for holding curve type.
        /// </summary>
        string CurveType { get; set; }
    }
}
