namespace Lanrovel.Motion.Contracts.Presenter.Adapters
{
    using System;
    using System.Collections.ObjectModel;
    using System.ComponentModel;
    using Lanrovel.Motion.Contracts.EditorFacade;
    using Lanrovel.Motion.Contracts.Presenter.Commands;
    using Lanrovel.Motion.Contracts.Math;
    using MotionNumber = Lanrovel.Motion.Contracts.Math.INumber;

    /// <summary>
    /// Represents an adapter of a graphical component of the camming graph.
    /// </summary>
    public interface IComponentAdapter : IElementAdapter, INotifyPropertyChanged
    {
        /// <summary>
        /// Gets the component id.
        /// </summary>
        int ComponentId { get; }

        /// <summary>
        /// Gets the classification of the component.
        /// </summary>
        ComponentClassification Classification { get; }

        /// <summary>
        /// Gets an identifier that represents the type of the camming model.
        /// </summary>
        int ModelTypeKey { get; }

        /// <summary>
        /// Gets the target type key.
        /// </summary>
        int TargetTypeKey { get; }

        /// <summary>
        /// Gets the target type key mode.
        /// </summary>
        int TargetTypeKeyMode { get; }

        /// <summary>
        /// Gets the position of the component.
        /// </summary>
        IPoint Position { get; }

        /// <summary>
        /// Gets the control points of the component.
        /// </summary>
        Collection<IPoint> ControlPoints { get; }

        /// <summary>
        /// Gets the index of the selected control point.
        /// </summary>
        int SelectedControlPointIndex { get; }

        /// <summary>
        /// Gets a value indicating whether the component can be slid.
        /// </summary>
        bool IsSlidable { get; }

        /// <summary>
        /// Gets a value indicating whether the component has control points.
        /// </summary>
        bool IsControllable { get; }

        /// <summary>
        /// Gets the visibility layer of the component.
        /// </summary>
        byte VisibilityLayer { get; }

        /// <summary>
        /// Gets a value indicating whether the component is enabled.
        /// </summary>
        bool Enable { get; }

        /// <summary>
        /// Gets the selection state of the component.
        /// </summary>
        SelectionState IsSelected { get; }

        /// <summary>
        /// Updates the control points.
        /// </summary>
        /// <param name="propertyName">The name of the changed property.</param>
        void UpdateControlPoints(string propertyName);

        /// <summary>
        /// Updates the control points using a value.
        /// </summary>
        /// <param name="propertyName">The name of the changed property.</param>
        /// <param name="value">The new value.</param>
        void UpdateControlPoints(string propertyName, MotionNumber value);

        /// <summary>
        /// Gets a value indicating whether a control point is the start or the end point.
        /// </summary>
        /// <param name="controlPointIndex">The index of the control point.</param>
        /// <returns>True if the control point is the start or the end point, false otherwise.</returns>
        bool IsStartOrEnd(int controlPointIndex);

        /// <summary>
        /// Gets a value indicating whether the component can be flipped.
        /// </summary>
        bool IsFlippable { get; }
    }

    /// <summary>
    /// Represents a provider of control points.
    /// </summary>
    public interface IControlPointsProvider : INumberProvider
    {
        /// <summary>
        /// Gets the control points for a derivative degree.
        /// </summary>
        /// <param name="degree">The derivative degree.</param>
        /// <returns>The control points.</returns>
        ReadOnlyCollection<IPoint> GetControlPoints(byte degree);
    }

    /// <summary>
    /// Represents a component adapter having an end position.
    /// </summary>
    public interface IEndPositionAdapter : IComponentAdapter, INumberProvider
    {
        /// <summary>
        /// Gets the end position.
        /// </summary>
        IPoint EndPosition { get; }

        /// <summary>
        /// Gets the index of the end position.
        /// </summary>
        int EndPositionIndex { get; }
    }

    /// <summary>
    /// Represents a curve adapter whose values can be scaled.
    /// </summary>
    public interface IScalableCurveAdapter : IEndPositionAdapter, IControlPointsProvider
    {
        /// <summary>
        /// Gets the minimum y values.
        /// </summary>
        ReadOnlyCollection<MotionNumber> MinimumYValues { get; }

        /// <summary>
        /// Gets the maximum y values.
        /// </summary>
        ReadOnlyCollection<MotionNumber> MaximumYValues { get; }

        /// <summary>
        /// Gets the comment.
        /// </summary>
        string Comment { get; }

        /// <summary>
        /// Gets the minimum number of points.
        /// </summary>
        int MinimumPoints { get; }

        /// <summary>
        /// Gets the internal points for a derivative degree.
        /// </summary>
        /// <param name="degree">The derivative degree.</param>
        /// <param name="pointCount">The number of points.</param>
        /// <param name="transform">The transformation applied to the values.</param>
        /// <returns>The internal points.</returns>
        ReadOnlyCollection<IPoint> GetInternalPoints(byte degree, int pointCount, Func<MotionNumber, MotionNumber> transform);

        /// <summary>
        /// Gets the internal points to be exported.
        /// </summary>
        /// <param name="degree">The derivative degree.</param>
        /// <param name="pointCount">The number of points.</param>
        /// <returns>The internal points.</returns>
        ReadOnlyCollection<IPoint> GetInternalPointsForExport(byte degree, int pointCount);

        /// <summary>
        /// Scales a value.
        /// </summary>
        /// <param name="degree">The derivative degree.</param>
        /// <param name="value">The value.</param>
        /// <returns>The scaled value.</returns>
        MotionNumber Scale(byte degree, MotionNumber value);

        /// <summary>
        /// Unscales a value.
        /// </summary>
        /// <param name="degree">The derivative degree.</param>
        /// <param name="value">The value.</param>
        /// <returns>The unscaled value.</returns>
        MotionNumber Unscale(byte degree, MotionNumber value);

        /// <summary>
        /// Gets the vertical scaling.
        /// </summary>
        ScalingType VerticalScaling { get; }

        /// <summary>
        /// Gets the vertical scale factor.
        /// </summary>
        MotionNumber VerticalScaleFactor { get; }

        /// <summary>
        /// Gets the vertical scale unit.
        /// </summary>
        /// <param name="degree">The derivative degree.</param>
        /// <returns>The unit.</returns>
        string GetVerticalScaleUnit(byte degree);

        /// <summary>
        /// Gets the horizontal scale unit.
        /// </summary>
        string HorizontalScaleUnit { get; }
    }

    /// <summary>
    /// Represents an adapter providing the number of curve points.
    /// </summary>
    public interface ICurvePointCountAdapter : IElementAdapter, INotifyPropertyChanged
    {
        /// <summary>
        /// Gets the number of curve points.
        /// </summary>
        int NoOfCurvePoints { get; }
    }
}
