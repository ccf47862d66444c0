using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using Lanrovel.Motion.Common;
using Lanrovel.Motion.Contracts.Math;
using Lanrovel.Motion.Contracts.Model.Functions;
using Lanrovel.Motion.Contracts.Model.Functions.ScaledFunctions;
using Lanrovel.Motion.Contracts.Presenter.Adapters;

namespace Lanrovel.Motion.Implementations.Presenter.Adapters
{
    /// <summary>
    /// Adapter for a simple sine segment. It keeps exactly two control points, start and end, and
    /// shows the segment's boundary conditions with a read-only flag for each.
    /// </summary>
    public class SimpleSineAdapter : AsymmetricObjectAdapter, IAdjustableConditionsAdapter
    {
        /// <summary>
        /// Holds the reference to the simple sine function object model instance this <see cref="SimpleSineAdapter"/> interface realizes.
        /// </summary>
        /// <remarks>Extended for convenience.</remarks>
        private readonly ISimpleSineFunction _simpleSineFunction;

        /// <summary>
        /// Field to find out if points have been swapped.
        /// </summary>
        private bool _pointsSwapped;

        /// <summary>
        /// Initializes a new instance of the <see cref="SimpleSineAdapter"/> class.
        /// </summary>
        public SimpleSineAdapter(ISimpleSineFunction simpleSineFunction, MeasureSystemObjectAdapter hMeasureSystemAdapter, MeasureSystemObjectAdapter vMeasureSystemAdapter)
            : base(simpleSineFunction, hMeasureSystemAdapter, vMeasureSystemAdapter)
        {
            // Type support for convenience.
            _simpleSineFunction = simpleSineFunction;
        }

        #region ISimpleSineFunctionAdapter Members

        /// <summary>
        /// This property gets the start velocity value as the absolute speed of the servo drive at the starting point.
        /// </summary>
        public INumber VelocityStartCondition
        {
            get { return _simpleSineFunction.VelocityStartCondition; }
        }

        /// <summary>
        /// This property gets the isReadOnly Property for the start velocity.
        /// </summary>
        public bool IsVelocityStartConditionReadOnly
        {
            // Read-only is the negation of the model's adjustable flag. Every condition flag below
            // follows the same rule.
            get { return !_simpleSineFunction.IsVelocityStartConditionAdjustable; }
        }

        /// <summary>
        /// This property gets the end velocity value as the absolute speed of the servo drive at the ending point.
        /// </summary>
        public INumber VelocityEndCondition
        {
            get { return _simpleSineFunction.VelocityEndCondition; }
        }

        /// <summary>
        /// This property gets the isReadOnly Property for the end velocity.
        /// </summary>
        public bool IsVelocityEndConditionReadOnly
        {
            get { return !_simpleSineFunction.IsVelocityEndConditionAdjustable; }
        }

        /// <summary>
        /// This property gets the start acceleration value as the absolute acceleration of the servo drive at the
        /// starting point.
        /// </summary>
        public INumber AccelerationStartCondition
        {
            get { return _simpleSineFunction.AccelerationStartCondition; }
        }

        /// <summary>
        /// This property gets the isReadOnly Property for the start acceleration.
        /// </summary>
        public bool IsAccelerationStartConditionReadOnly
        {
            get { return !_simpleSineFunction.IsAccelerationStartConditionAdjustable; }
        }

        /// <summary>
        /// This property gets the end acceleration value as the absolute acceleration of the servo drive at the
        /// ending point.
        /// </summary>
        public INumber AccelerationEndCondition
        {
            get { return _simpleSineFunction.AccelerationEndCondition; }
        }

        /// <summary>
        /// This property gets the isReadOnly Property for the end acceleration.
        /// </summary>
        public bool IsAccelerationEndConditionReadOnly
        {
            get { return !_simpleSineFunction.IsAccelerationEndConditionAdjustable; }
        }

        /// <summary>
        /// This property gets the start jerk value as the absolute jerk of the servo drive at the starting point.
        /// </summary>
        public INumber JerkStartCondition
        {
            get { return _simpleSineFunction.JerkStartCondition; }
        }

        /// <summary>
        /// This property gets the isReadOnly Property for the start jerk.
        /// </summary>
        public bool IsJerkStartConditionReadOnly
        {
            get { return !_simpleSineFunction.IsJerkStartConditionAdjustable; }
        }

        /// <summary>
        /// This property gets the end jerk value as the absolute jerk of the servo drive at the ending point.
        /// </summary>
        public INumber JerkEndCondition
        {
            get { return _simpleSineFunction.JerkEndCondition ; }
        }

        /// <summary>
        /// This property gets the isReadOnly Property for the end jerk.
        /// </summary>
        public bool IsJerkEndConditionReadOnly
        {
            get { return !_simpleSineFunction.IsJerkEndConditionAdjustable; }
        }

        #endregion

        #region IObjectAdapter Members

        public override int MinimumPoints
        {
            // The minimum comes from the shared environment setting, not from this segment's two
            // control points.
            get { return Lanrovel.Motion.Common.Environment.MinimumPointCount; }
        }

        public override INumber Lambda
        {
            get { return _simpleSineFunction.Lambda; }
        }

        /// <summary>
        /// Only degree 0 returns points. Any higher derivative degree returns an empty read-only
        /// list, not null.
        /// </summary>
        public override ReadOnlyCollection<IPoint> GetControlPoints(byte degreeOfDerivation)
        {
            var points = new List<IPoint>();

            if (degreeOfDerivation == 0)
            {
                points.AddRange(ControlPoints);
            }

            return points.AsReadOnly();
        }

        public override void UpdateControlPoints(string propertyName, INumber aspectRatio)
        {
            // While updates are suspended, the aspect ratio is not stored either, so the next
            // accepted call must pass the current one.
            if (IsControlPointUpdateSuspended)
            {
                return;
            }

            AspectRatio = aspectRatio;

            // Unlisted property names only update the aspect ratio. The control points stay as
            // they are.
            switch (propertyName)
            {
                case "Position":
                case "EndPosition":
                    // The points are rebuilt from the model in start, end order, so index 0 is
                    // always Position and index 1 is EndPosition.
                    ControlPoints.Clear();
                    ControlPoints.Add(_simpleSineFunction.Position);
                    ControlPoints.Add(_simpleSineFunction.EndPosition);
                    UpdateMinimumAndMaximum();
                    // "Position" is raised for both start and end changes, so listeners need to
                    // watch only one name.
                    InvokePropertyChanged("Position");
                    break;
                case "Cycles":
                  // A cycle change leaves the endpoints in place and only recalculates the
                  // extents.
                  UpdateMinimumAndMaximum();
                  InvokePropertyChanged("Cycles");
                  break;
            }
        }

        public override void Initialize()
        {
        }

        /// <summary>
        /// The start and end points are used as given. No points are derived from the aspect ratio,
        /// which is only stored.
        /// </summary>
        protected override Collection<IPoint> GetDefaultControlPoints(IPoint startPoint, IPoint endPoint, INumber aspectRatio)
        {
            AspectRatio = aspectRatio;

            var points = new IPoint[2];

            points[0] = startPoint;
            points[1] = endPoint;

            return new Collection<IPoint>(points);
        }

        public override bool RelocateControlPoint(int controlPointIndex, IPoint location)
        {
            // An out-of-range index or an unchanged location leaves the model untouched and
            // returns the result of the previous relocation.
            if ((controlPointIndex > -1) && (controlPointIndex < ControlPoints.Count))
            {
                IPoint controlPoint = ControlPoints[controlPointIndex];
                if ((controlPoint != null) && !controlPoint.Equals(location))
                {
                    ControlPoints[controlPointIndex] = location;
                    // Both positions are written back to the model. This has to happen before the
                    // swap check reorders the points.
                    _simpleSineFunction.Position = ControlPoints[0];
                    _simpleSineFunction.EndPosition = ControlPoints[1];
                    _pointsSwapped = CheckAndSwapControlPoints();
                    UpdateMinimumAndMaximum();
                    // An empty name tells listeners that any property may have changed.
                    InvokePropertyChanged("");
                }
            }

            return _pointsSwapped;
        }

        public override bool SlideObject(INumber deltaX, INumber deltaY)
        {
            ComponentAdapter.Log.Trace(string.Format(CultureInfo.InvariantCulture,
                string.Concat("SimpleSineAdapter.SlideObject started for Adapter ", ComponentId)));

            // A zero delta on both axes skips the move, raises no notification and still returns
            // true.
            if (!deltaX.IsEqualTo(0) || !deltaY.IsEqualTo(0))
            {
                var controlPointsTmp = new List<IPoint>();

                for (int i = 0; i < ControlPoints.Count; i += 1)
                {
                    IPoint controlPoint = ControlPoints[i];
                    controlPoint = new Point2D(
                        controlPoint.X.Add(deltaX),
                        controlPoint.Y.Add(deltaY));

                    // Each endpoint is checked before anything is changed. One rejected point
                    // returns false and leaves all control points unchanged.
                    if (IsStartOrEnd(i))
                    {
                        if (!CanRelocateControlPointTo(i, controlPoint))
                        {
                            return false;
                        }
                    }
                    controlPointsTmp.Add(controlPoint);
                }

                // If everything was checked with success,
                // it's ensured that the movement is allowed.
                ControlPoints.Clear();
                foreach (var id in controlPointsTmp)
                {
                    ControlPoints.Add(id);
                }

                InvokePropertyChanged("SlideObject");
            }

            ComponentAdapter.Log.Trace(string.Format(CultureInfo.InvariantCulture,
                string.Concat("SimpleSineAdapter.SlideObject finished (no exception) for Adapter ", ComponentId)));

            return true;
        }

        public override bool IsStartOrEnd(int controlPointIndex)
        {
            // Every index counts as start or end whenever exactly two points exist. The index
            // itself is ignored.
            return ControlPoints.Count == 2;
        }

        public override int OppositeEnd(int controlPointIndex)
        {
            // Maps 0 to 1 and 1 to 0. This holds only for the two-point layout.
            return 1 - controlPointIndex;
        }

        #endregion

        internal override int? FindCounterpartIndex(int controlPointIndex)
        {
            // The segment has no paired tangent points, so no index has a counterpart.
            return null;
        }

        public override string ToString()
        {
            return _simpleSineFunction.ToString();
        }
    }
}
