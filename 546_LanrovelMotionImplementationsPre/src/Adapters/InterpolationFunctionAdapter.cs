/*
 * Adapts an interpolation function model for the presenter layer. It exposes the model's boundary
 * conditions, point collections, bounds and sizing as read-only properties and keeps a four-point
 * control polygon in the inherited ControlPoints collection. Edits arrive through
 * UpdateControlPoints, RelocateControlPoint and SlideObject, which rewrite ControlPoints and raise
 * property-change notifications. The first two also recompute the extremes through
 * UpdateMinimumAndMaximum. RelocateControlPoint writes the last control point back into the
 * model's EndPosition, so the model and the polygon share the end of the curve.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Lanrovel.Motion.Contracts.Math;
using Lanrovel.Motion.Contracts.Model.Functions.ScaledFunctions;
using Lanrovel.Motion.Contracts.Presenter;
using Lanrovel.Motion.Contracts.Presenter.Adapters;
using Lanrovel.Motion.Common;
using Lanrovel.Motion.Contracts.Model;
using System.Globalization;

namespace Lanrovel.Motion.Implementations.Presenter.Adapters
{
    public class InterpolationFunctionAdapter : DiscreteObjectAdapter, GraphicalObjectAdapter, GraphicalObjectAdapter2,
        CurveAdapter, IComponentAdapter,
        IElementAdapter, System.ComponentModel.INotifyPropertyChanged, IAspectRatioAdapter, IPresenterElement, ICoefficientAdapter, IControlPointsAdapter, AccelerationStartAdapter, AccelerationEndAdapter, IAspectRatioAdapter2, IInterpolationFunctionAdapter
    {
        /// <summary>
        /// The same model instance is also handed to the base constructor, so the base adapter and
        /// these properties read and change one shared object.
        /// </summary>
        private readonly IInterpolationFunction InterpolationFunction;

        /// <summary>
        /// Holds the result of the last CheckAndSwapControlPoints call; rejected relocations return
        /// this stored value instead of false.
        /// </summary>
        private bool isCurveModified;
        /// <summary>
        /// Changed only through the internal setter below; this class reads it only in its property
        /// getter.
        /// </summary>
        private bool pointTableDirtyStatus;
        private DateTime lastModifiedPointTableTime;   

        public InterpolationFunctionAdapter(IInterpolationFunction interpolationFunction,
            MeasureSystemObjectAdapter hMeasureSystemAdapter,
            MeasureSystemObjectAdapter vMeasureSystemAdapter)
            : base(interpolationFunction, hMeasureSystemAdapter, vMeasureSystemAdapter)
        {
            InterpolationFunction = interpolationFunction;
        }

        #region Properties

        public INumber VelocityStartCondition
        {
            get { return InterpolationFunction.VelocityStartCondition; }
        }

        public bool IsVelocityStartConditionReadOnly
        {
            // Each ReadOnly flag is the inverse of the model's matching Adjustable flag, so the
            // presenter locks a condition exactly when the model forbids adjusting it.
            get { return InterpolationFunction.IsVelocityStartConditionAdjustable == false; }
        }

        public INumber VelocityEndCondition
        {
            get { return InterpolationFunction.VelocityEndCondition; }
        }

        public bool IsVelocityEndConditionReadOnly
        {
            get { return InterpolationFunction.IsVelocityEndConditionAdjustable == false; }
        }

        public INumber AccelerationStartCondition
        {
            get { return InterpolationFunction.AccelerationStartCondition; }
        }

        public bool IsAccelerationStartConditionReadOnly
        {
            get { return InterpolationFunction.IsAccelerationStartConditionAdjustable == false; }
        }

        public INumber AccelerationEndCondition
        {
            get { return InterpolationFunction.AccelerationEndCondition; }
        }

        public bool IsAccelerationEndConditionReadOnly
        {
            get { return InterpolationFunction.IsAccelerationEndConditionAdjustable == false; }
        }

        public INumber JerkStartCondition
        {
            get { return InterpolationFunction.JerkStartCondition; }
        }

        public bool IsJerkStartConditionReadOnly
        {
            get { return InterpolationFunction.IsJerkStartConditionAdjustable == false; }
        }

        public INumber JerkEndCondition
        {
            get { return InterpolationFunction.JerkEndCondition; }
        }

        public bool IsJerkEndConditionReadOnly
        {
            get { return InterpolationFunction.IsJerkEndConditionAdjustable == false; }
        }

        public ReadOnlyCollection<IPoint> Points
        {
            get { return InterpolationFunction.Points; }
        }

        public ReadOnlyCollection<IPoint> NormedPoints
        {
            // These come from the model's normed counterpart function, not from the function this
            // adapter wraps.
            get { return InterpolationFunction.NormedInterpolationFunction.Points; }
        }

        public ReadOnlyCollection<IPoint> OriginalPoints
        {
            get { return InterpolationFunction.OriginalPoints; }
        }

        public string PointTableFilePath
        {
            get { return InterpolationFunction.PointTableFilePath; }
        }

        public DateTime LastModifiedPointTableTime
        {
            get { return lastModifiedPointTableTime; }
            internal set { lastModifiedPointTableTime = value; }
        }

        public INumber UpperBound { get { return InterpolationFunction.UpperBound; } }
        public INumber LowerBound { get { return InterpolationFunction.LowerBound; } }

        public PResizeMode ResizeMode
        {
            get
            {
                // The mode is carried across by its text: the model value is turned into a string
                // and parsed back, so both enums must use matching names or Parse cannot map the
                // value.
                return PResizeModeConverter.Parse(ResizeModeExtensions.FlowControlToString(InterpolationFunction.ResizeMode));
            }
        }

        public INumber OriginalWidth
        {
            get { return InterpolationFunction.OriginalWidth; }
        }

        public INumber OriginalHeight
        {
            get { return InterpolationFunction.OriginalHeight; }
        }

        public bool PointTableDirtyStatus
        {
            get { return pointTableDirtyStatus; }
            internal set { pointTableDirtyStatus = value; }
        }

        public override int MinimumPoints
        {
            // Taken from a global environment setting, so every interpolation function adapter
            // reports the same minimum.
            get { return Lanrovel.Motion.Common.Environment.MinimumPointCount; }
        }

        #endregion

        public override ReadOnlyCollection<IPoint> GetControlPoints(byte degreeOfDerivation)
        {
            var points = new List<IPoint>();
            // Only the curve itself (degree zero) has control points; any higher derivation degree
            // gets an empty collection. The result is a new list, so callers cannot change
            // ControlPoints through it.
            if (degreeOfDerivation == 0)
                points.AddRange(ControlPoints);
            return points.AsReadOnly();
        }


        #region Update Methods

        /// <summary>
        /// Updates the control points by a given parameter.
        /// </summary>
        /// <param name="propertyName">The name of the property that was changed.</param>
        /// <param name="aspectRatio">The aspect ratio.</param>
        public override void UpdateControlPoints(string propertyName, INumber aspectRatio)
        {
            // While updates are suspended the call returns before even storing the aspect ratio.
            if (IsControlPointUpdateSuspended)
                return;

            // The aspect ratio is stored for every property name, even when the polygon is not
            // rebuilt below.
            AspectRatio = aspectRatio;

            // Only these five condition names rebuild the polygon; any other name leaves
            // ControlPoints as they are.
            if (propertyName == "AccelerationEndCondition"
                || propertyName == "AccelerationStartCondition"
                || propertyName == "VelocityEndCondition"
                || propertyName == "VelocityStartCondition"
                || propertyName == "JerkStartCondition")
            {
                ControlPoints.Clear();
                ControlPoints.Add(InterpolationFunction.Position);
                // The inner points sit at one third and two thirds of the span: with Position.X =
                // 0 and EndPosition.X = 6, dx = 6 and third = 2, so the first inner point lands at
                // x = 0 + 3 - 2 = 1 on UpperBound and the second at x = 6 - 3 + 2 = 5 on
                // LowerBound.
                var dx = InterpolationFunction.EndPosition.X.Sub(InterpolationFunction.Position.X);
                var third = dx.Mul(1.0 / 3);
                ControlPoints.Add(new Point2D(InterpolationFunction.Position.X.Add(dx.Div(2)).Sub(third), InterpolationFunction.UpperBound));
                ControlPoints.Add(new Point2D(InterpolationFunction.EndPosition.X.Sub(dx.Div(2)).Add(third), InterpolationFunction.LowerBound));
                ControlPoints.Add(InterpolationFunction.EndPosition);

                // Extremes are recomputed before the notification so listeners see bounds that
                // match the new polygon.
                UpdateMinimumAndMaximum();
                InvokePropertyChanged("ControlPoints");
            }
        }

        /// <summary>
        /// Gets the default control points.
        /// </summary>
        /// <param name="startPoint">The start point.</param>
        /// <param name="endPoint">The end point.</param>
        /// <param name="aspectRatio">The aspect ratio.</param>
        /// <returns>The collection of default control points for this point table.</returns>
        protected override Collection<IPoint> GetDefaultControlPoints(IPoint startPoint, IPoint endPoint, INumber aspectRatio)
        {
            AspectRatio = aspectRatio;

            var dx = endPoint.X.Sub(startPoint.X);

            // Unlike the rebuild in UpdateControlPoints, both inner points share the midpoint X:
            // for a start at 0 and an end at 6 both sit at x = 3, one on UpperBound and one on
            // LowerBound.
            Point2D p1 = new Point2D(startPoint.X.Add(dx.Div(2)), InterpolationFunction.UpperBound);
            Point2D p2 = new Point2D(startPoint.X.Add(dx.Div(2)), InterpolationFunction.LowerBound);

            return new Collection<IPoint>(new IPoint[] { startPoint, p1, p2, endPoint });
        }

        /// <summary>
        /// Updates the curve.
        /// </summary>
        /// <param name="controlPointIndex">The index of the moved point.</param>
        /// <param name="location">The new location of the point.</param>
        public override bool RelocateControlPoint(int controlPointIndex, IPoint location)
        {
            // An out-of-range index changes nothing and reports the previous modification result.
            if (controlPointIndex <= -1 || controlPointIndex >= ControlPoints.Count)
                return isCurveModified;

            var p = ControlPoints[controlPointIndex];
            if (p == null)
                return isCurveModified;

            // Moving a point to where it already is does nothing, so no notification is raised.
            if (p.Equals(location))
                return isCurveModified;

            ControlPoints[controlPointIndex] = location;
            // The model's end position is synced to the last control point after every accepted
            // move, even when an inner point was the one moved.
            InterpolationFunction.EndPosition = ControlPoints[ControlPoints.Count - 1];
            // The swap check runs after the write, so it sees the new location; its result becomes
            // the return value and the stored state for later rejected calls.
            isCurveModified = CheckAndSwapControlPoints();

            UpdateMinimumAndMaximum();
            // The notification names CoefficientCollection, not ControlPoints.
            InvokePropertyChanged("CoefficientCollection");

            return isCurveModified;
        }

        /// <summary>
        /// Slides the curve and its control points by the given amounts along X and Y axes.
        /// </summary>
        /// <param name="deltaX">The delta in horizontal direction.</param>
        /// <param name="deltaY">The delta in vertical direction.</param>
        /// <returns>False if an end point cannot be moved to its new location, True otherwise.</returns>
        public override bool SlideObject(INumber deltaX, INumber deltaY)
        {
            ComponentAdapter.Log.Trace(string.Format(CultureInfo.InvariantCulture, "Trace IElementAdapter.SlideObject. Id: " + ComponentId.ToString()));
            // A zero delta on both axes skips the move but still counts as success.
            if (!deltaX.IsEqualTo(0) || !deltaY.IsEqualTo(0))
            {
                // The shifted points are gathered in a separate list first, so if an end point is
                // rejected ControlPoints is left untouched and the method returns false.
                var newControlPoints = new List<IPoint>();

                for (int i = 0; i < ControlPoints.Count; i++)
                {
                    IPoint newControlPoint = ControlPoints[i];
                    newControlPoint = new Point2D(newControlPoint.X.Add(deltaX), newControlPoint.Y.Add(deltaY));
                    // Only the start and end points are checked with CanRelocateControlPointTo;
                    // inner points move freely.
                    if (IsStartOrEnd(i))
                    {
                        if (CanRelocateControlPointTo(i, newControlPoint) == false)
                            return false;
                    }
                    newControlPoints.Add(newControlPoint);
                }

                // The existing collection is emptied and refilled rather than replaced, so
                // anything holding a reference to ControlPoints sees the new points.
                ControlPoints.Clear();
                foreach (var controlPoint in newControlPoints)
                    ControlPoints.Add(controlPoint);

                InvokePropertyChanged("ControlPoints");
            }
            ComponentAdapter.Log.Trace(string.Format(CultureInfo.InvariantCulture, "Trace End IElementAdapter.SlideObject. Id: " + ComponentId.ToString()));
            return true;
        }

        #endregion

        #region Tools

        /// <summary>
        /// Determines is a point is start or end of the curve, false otherwise.
        /// </summary>
        /// <param name="controlPointIndex">The control point index.</param>
        /// <returns>True when the control point is start or end, false otherwise.</returns>
        public override bool IsStartOrEnd(int controlPointIndex)
        {
            // With two or fewer points every index counts as an end. With more points, only
            // indices strictly between the first and the last are inner; out-of-range indices also
            // return true.
            if (ControlPoints.Count == 2)
                return true;
            if (ControlPoints.Count > 2)
            {
                if (controlPointIndex > 0 && controlPointIndex < ControlPoints.Count - 1)
                    return false;
                return true;
            }
            return true;
        }

        /// <summary>
        /// Gets the opposite end of the given point, if the point is start point, it returns 3, and vice versa.
        /// </summary>
        /// <param name="controlPointIndex">The control point index.</param>
        /// <returns>The index of the opposite control point.</returns>
        public override int OppositeEnd(int controlPointIndex)
        {
            // Assumes a four-point polygon: 0 maps to 3, 1 to 2 and so on. The checked block
            // throws OverflowException if the subtraction overflows, for example when the index is
            // int.MinValue.
            return checked(3 - controlPointIndex); // 0 -> 3 && 3 -> 0
        }

        /// <summary>
        /// Gets the index of the corresponding end of the given point in a fast-track curve.
        /// </summary>
        /// <param name="controlPointIndex">Index of the control point.</param>
        /// <returns>Index of the counter-part end point.</returns>
        internal override int? FindCounterpartIndex(int controlPointIndex)
        {
            // Every index gets null, so callers find no counterpart for any point.
            return null; //not used for interpolation functions.
        }

        #endregion

        public override string ToString()
        {
            // The text is taken entirely from the wrapped model.
            return InterpolationFunction.ToString();
        }
    }
}
