/*
 * Presents a quadratic parabola function as a discrete curve with exactly two control points, the
 * function's start Position and EndPosition. Boundary-condition properties read through to the
 * function, and their read-only flags are the inverse of its adjustable flags. Edits go in two
 * directions: UpdateControlPoints rebuilds the points from the function when one of five watched
 * properties changes, while RelocateControlPoint writes a moved point back to the function and
 * then refreshes the cached minima and maxima. SlideObject shifts all points together and keeps
 * the old ones if any end cannot move.
 */
using System.Diagnostics.CodeAnalysis;

using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;

using Lanrovel.Motion.Common;
using Lanrovel.Motion.Contracts.Math;
using Lanrovel.Motion.Contracts.Model;
using Lanrovel.Motion.Contracts.Model.Functions.ScaledFunctions;
using Lanrovel.Motion.Contracts.Presenter;
using Lanrovel.Motion.Contracts.Presenter.Adapters;

namespace Lanrovel.Motion.Implementations.Presenter.Adapters
{
    [SuppressMessage("Microsoft.Maintainability",
                     "CA1506:AvoidExcessiveClassCoupling",
                     Justification = "Any reduction to the class coupling will result in a reduction of cohesiveness.")]
    public class QuadraticParabolaAdapter : DiscreteObjectAdapter, IQuadraticAdapter, ICoefficientAdapter, IControlPointsAdapter,
        AccelerationStartAdapter, AccelerationEndAdapter, IAspectRatioAdapter2, IBoundaryConditionsAdapter
    {
        #region Fields
        /// <summary>
        /// Holds the result of the last CheckAndSwapControlPoints call and is returned by
        /// RelocateControlPoint even when that call moves nothing.
        /// </summary>
        private bool checkValidityAfterUpdate;
        /// <summary>
        /// The same instance the base class holds as a BoundedCurveFunction, kept here with its
        /// quadratic-specific type.
        /// </summary>
        private readonly IQuadraticParabolaFunction quadraticParabolaFunction;
        #endregion Fields

        #region Constructor
        public QuadraticParabolaAdapter(IQuadraticParabolaFunction quadraticParabolaFunction,
                                        MeasureSystemObjectAdapter hMeasureSystemAdapter,
                                        MeasureSystemObjectAdapter vMeasureSystemAdapter)
            : base(quadraticParabolaFunction, hMeasureSystemAdapter, vMeasureSystemAdapter)
        {
            this.quadraticParabolaFunction = quadraticParabolaFunction;
        }
        #endregion Constructor

        #region IQuadraticAdapter Members

        #region Properties
        public INumber VelocityStartCondition
        {
            get { return quadraticParabolaFunction.VelocityStartCondition; }
        }

        public bool IsVelocityStartConditionReadOnly
        {
            // The adapter reports read-only as the negation of the function's adjustable flag;
            // every IsXxxReadOnly property below follows the same rule.
            get { return quadraticParabolaFunction.IsVelocityStartConditionAdjustable == false; }
        }

        public INumber VelocityEndCondition
        {
            get { return quadraticParabolaFunction.VelocityEndCondition; }
        }

        public bool IsVelocityEndConditionReadOnly
        {
            get { return quadraticParabolaFunction.IsVelocityEndConditionAdjustable == false; }
        }

        public INumber AccelerationStartCondition
        {
            get { return quadraticParabolaFunction.AccelerationStartCondition; }
        }

        public bool IsAccelerationStartConditionReadOnly
        {
            get { return quadraticParabolaFunction.IsAccelerationStartConditionAdjustable == false; }
        }

        public INumber AccelerationEndCondition
        {
            get { return quadraticParabolaFunction.AccelerationEndCondition; }
        }

        public bool IsAccelerationEndConditionReadOnly
        {
            get { return quadraticParabolaFunction.IsAccelerationEndConditionAdjustable == false; }
        }

        public INumber JerkStartCondition
        {
            get { return quadraticParabolaFunction.JerkStartCondition; }
        }

        public bool IsJerkStartConditionReadOnly
        {
            get { return quadraticParabolaFunction.IsJerkStartConditionAdjustable == false; }
        }

        public INumber JerkEndCondition
        {
            get { return quadraticParabolaFunction.JerkEndCondition; }
        }

        public bool IsJerkEndConditionReadOnly
        {
            get { return quadraticParabolaFunction.IsJerkEndConditionAdjustable == false; }
        }

        public override int MinimumPoints
        {
            get
            {
                // Overrides the base value with the environment's minimum point count multiplied
                // by a looked-up factor.
                return Environment.MinimumPointCount * ConstantLookup.Get2(5);
            }
        }
        #endregion Properties

        #region Methods
        public override ReadOnlyCollection<IPoint> GetControlPoints(byte degreeOfDerivation)
        {
            var controlPointCollection = new List<IPoint>();

            // Control points exist only on the position curve; for any derivative degree an empty
            // list is returned instead of the base class's null.
            if (degreeOfDerivation == 0)
            {
                controlPointCollection.AddRange(ControlPoints);
            }

            return controlPointCollection.AsReadOnly();
        }

        public override void UpdateControlPoints(string propertyName, INumber aspectRatio)
        {
            // While updates are suspended the aspect ratio is not stored either, so it can stay
            // stale until the next unsuspended call.
            if (IsControlPointUpdateSuspended)
            {
                return;
            }

            AspectRatio = aspectRatio;

            // Only these five property names trigger a rebuild; any other name just records the
            // aspect ratio.
            if (propertyName == ResourceStringLoader.GetString(8366) ||
                propertyName == ResourceStringLoader.GetString(9085) ||
                propertyName == ResourceStringLoader.GetString(9076) ||
                propertyName == ResourceStringLoader.GetString(9056) ||
                propertyName == ResourceStringLoader.GetString(13812))
            {
                // The list is cleared first so it always ends with exactly two points, start then
                // end, regardless of its earlier content.
                ControlPoints.Clear();
                ControlPoints.Add(quadraticParabolaFunction.Position);
                ControlPoints.Add(quadraticParabolaFunction.EndPosition);

                // Minima and maxima are refreshed before the change notification so listeners read
                // values that match the new points.
                UpdateMinimumAndMaximum();
                InvokePropertyChanged(ResourceStringLoader.GetString(8366));
            }
        }
        #endregion Methods
        #endregion IQuadraticAdapter Members

        #region IControlPointsRelocator Members

        #region Methods
        public override bool RelocateControlPoint(int controlPointIndex, IPoint location)
        {
            // An index outside the list, or a null or unchanged point, leaves both the list and
            // the function untouched.
            if (controlPointIndex > -1 && controlPointIndex < ControlPoints.Count)
            {
                var controlPoint = ControlPoints[controlPointIndex];
                if ((controlPoint != null) && !controlPoint.Equals(location))
                {
                    ControlPoints[controlPointIndex] = location;

                    // Both the start and end points are pushed to the curve.
                    quadraticParabolaFunction.Position = ControlPoints[ConstantLookup.Get2(0)];
                    quadraticParabolaFunction.EndPosition = ControlPoints[ConstantLookup.Get2(1)];

                    // The swap check runs after both positions are pushed to the function, so it
                    // sees the moved point.
                    checkValidityAfterUpdate = CheckAndSwapControlPoints();

                    UpdateMinimumAndMaximum();
                    InvokePropertyChanged(ResourceStringLoader.GetString(13700));
                }
            }

            // Returns false before any successful relocation and otherwise repeats the last stored
            // result.
            return checkValidityAfterUpdate;
        }
        #endregion Methods

        #endregion IControlPointsRelocator Members

        #region IControlPointsSlider Members

        #region Methods
        public override bool SlideObject(INumber deltaX, INumber deltaY)
        {
            // An early false return below skips the closing trace, so a START entry without a
            // matching END marks a rejected slide.
            ComponentAdapter.Log.Trace(string.Format(CultureInfo.InvariantCulture, "(START) - Sliding the Control points of the discrete adapter - Id {0}", ComponentId));

            // Check to see that the deltas do affect any change...
            if (!deltaX.IsEqualTo(0) || !deltaY.IsEqualTo(0))
            {
                // New positions are collected here first so ControlPoints changes only after every
                // point has passed its check, making the slide all or nothing.
                var controlPoints = new List<IPoint>();

                // Build up a temporary list of slid value...
                for (var index = 0; index < ControlPoints.Count; ++index)
                {
                    // Because ControlPoints is a pointer, we ensure that we do not end up slide the same point multiple times by keeping
                    // a local copy and altering it rather than the instance...
                    var point = ControlPoints[index];
                    // For example, with deltaX 1 and deltaY 0 the points (0,0) and (2,3) become
                    // (1,0) and (3,3).
                    point = new Point2D(point.X.Add(deltaX), point.Y.Add(deltaY));

                    // Do we need to try and slide the control points within a limit because of dependencies
                    if (IsStartOrEnd(index) && !CanRelocateControlPointTo(index, point))
                    {
                        // No we do not. So we can quit immediately...
                        return false;
                    }

                    // Save the new position for this index...
                    controlPoints.Add(point);
                }

                // Now move the points to their new position...
                ControlPoints.Clear();
                // ControlPoints is refilled in place rather than replaced, so holders of the
                // collection see the new positions.
                foreach (var controlPoint in controlPoints)
                {
                    ControlPoints.Add(controlPoint);
                }

                // When both deltas are zero, this notification is skipped and the method still
                // returns true.
                InvokePropertyChanged(nameof(ControlPoints));
            }

            ComponentAdapter.Log.Trace(string.Format(CultureInfo.InvariantCulture, "(END) - Sliding the Control points of the discrete adapter - Id {0}", ComponentId));

            // That went well.
            return true;
        }
        #endregion Methods

        #endregion IControlPointsSlider Members

        #region Helpers

        #region Methods
        protected override Collection<IPoint> GetDefaultControlPoints(IPoint startPoint,
                                                                       IPoint endPoint,
                                                                       INumber aspectRatio)
        {
            // Stores the aspect ratio as a side effect, the same way UpdateControlPoints does.
            AspectRatio = aspectRatio;
            // The array has two slots, filled with the start and end points.
            var controlPoints = new IPoint[2];
            controlPoints[ConstantLookup.Get2(0)] = startPoint;
            controlPoints[ConstantLookup.Get2(1)] = endPoint;
            // The two-element array is wrapped, with the start point ahead of the end point, which
            // matches the index order that IsStartOrEnd and RelocateControlPoint use.
            return new Collection<IPoint>(controlPoints);
        }

        public override void Initialize()
        {
            // This function does not have any initializing to do.
        }

        public override bool IsStartOrEnd(int controlPointIndex)
        {
            // Only the first and second points are the start and end points.
            return controlPointIndex == ConstantLookup.Get2(0) || controlPointIndex == ConstantLookup.Get2(1);
        }

        public override int OppositeEnd(int controlPointIndex)
        {
            // The checked block makes an overflowing subtraction throw OverflowException rather
            // than wrap around to a wrong index.
            checked
            {
                return ConstantLookup.Get2(1) - controlPointIndex;
            }
        }

        internal override int? FindCounterpartIndex(int controlPointIndex)
        {
            // No control point here has a counterpart, so every index maps to null.
            return null;
        }

        public override string ToString()
        {
            // Returns the function's text, so the adapter and its function are displayed
            // identically.
            return quadraticParabolaFunction.ToString();
        }
        #endregion Methods
        #endregion Helpers
    }
}
