using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Globalization;
using Lanrovel.Motion.Common;
using Lanrovel.Motion.Contracts.Math;
using Lanrovel.Motion.Contracts.Model.Functions;
using Lanrovel.Motion.Contracts.Model.Functions.ScaledFunctions;
using Lanrovel.Motion.Contracts.Presenter.Adapters;

namespace Lanrovel.Motion.Implementations.Presenter.Adapters
{
    /// <summary>
    /// Adapter for a straight-line segment. It keeps two control points and caches the slope and
    /// Y-intercept of the line through them.
    /// </summary>
    public class StraightLineAdapter : DiscreteObjectAdapter, IStraightLineAdapterContract
    {
        /// <summary>
        /// Holds the reference to the line object model instance this <see cref="StraightLineAdapter"/> interface realizes.
        /// </summary>
        /// <remarks>Extended for convenience.</remarks>
        private readonly IStraightLineFunction _straightLineFunction;

        /// <summary>
        /// Holds the value of Position slope property.
        /// </summary>
        private INumber _slope;

        /// <summary>
        /// Field to find out if points have been swapped.
        /// </summary>
        private bool _pointsSwapped;

        /// <summary>
        /// Holds the value of the Y-intercept property.
        /// </summary>
        private INumber _intercept;

        public StraightLineAdapter(IStraightLineFunction lineObjectModel, MeasureSystemObjectAdapter hMeasureSystemAdapter, MeasureSystemObjectAdapter vMeasureSystemAdapter)
            : base(lineObjectModel, hMeasureSystemAdapter, vMeasureSystemAdapter)
        {
            // Type support for convenience.
            _straightLineFunction = lineObjectModel;
            CalculateLineParameters();
            // The cached slope and intercept are recalculated on any model property change,
            // because the getters only return cached values.
            lineObjectModel.PropertyChanged += CalculateLineParameters;
        }

        private void CalculateLineParameters()
        {
            // The difference runs start minus end. Using the same order in both numerators keeps
            // the sign right.
            var deltaX = _straightLineFunction.Position.X.Sub(_straightLineFunction.EndPosition.X);
            if (deltaX.IsEqualTo(0.0))
            {
                // X Start and End position are the same.
                _slope = _straightLineFunction.NumberFactory.CreateNumber(NumberKind.Infinity);
                _intercept = _straightLineFunction.NumberFactory.CreateNumber(NumberKind.Zero);
            }
            else
            {
                // Example: start (1, 2) and end (3, 6) give (2 - 6) / (1 - 3) = 2.
                _slope = _straightLineFunction.Position.Y.Sub(_straightLineFunction.EndPosition.Y).Div(deltaX);
                // Example: the same points give (1*6 - 3*2) / (1 - 3) = 0, so y = 2x.
                _intercept = _straightLineFunction.Position.X.Mul(_straightLineFunction.EndPosition.Y)
                                                     .Sub(
                                                         _straightLineFunction.EndPosition.X.Mul(
                                                                                                 _straightLineFunction.Position
                                                                                                                      .Y))
                                                     .Div(deltaX);
            }
        }

        private void CalculateLineParameters(object sender, PropertyChangedEventArgs e)
        {
            CalculateLineParameters();
        }

        #region ILineObjectAdapter Members

        /// <summary>
        /// This property gets the slope.
        /// </summary>
        /// <remarks>
        /// m = (y1 - y2) / (x1 - x2)
        /// </remarks>
        public INumber Slope
        {
            get { return _slope; }
            private set { _slope = value; }
        }

        /// <summary>
        /// This property gets the Y-Intercept.
        /// </summary>
        /// <remarks>
        /// c = (x1*y2 - x2*y1) / (x1 - x2)
        /// </remarks>
        public INumber Intercept
        {
            get { return _intercept; }
            private set { _intercept = value; }
        }

        /// <summary>
        /// This property gets the start velocity value as the absolute speed of the servo drive at the starting point.
        /// </summary>
        public INumber VelocityStartCondition
        {
            get { return _straightLineFunction.VelocityStartCondition; }
        }

        /// <summary>
        /// This property gets the isReadOnly Property for the start velocity.
        /// </summary>
        public bool IsVelocityStartConditionReadOnly
        {
            // Read-only is true when the model reports the condition as not adjustable. Every flag
            // below follows the same rule.
            get { return _straightLineFunction.IsVelocityStartConditionAdjustable ? false : true; }
        }

        /// <summary>
        /// End velocity of the segment, read straight from the model.
        /// </summary>
        public INumber VelocityEndCondition
        {
            get { return _straightLineFunction.VelocityEndCondition; }
        }

        /// <summary>
        /// This property gets the isReadOnly Property for the end velocity.
        /// </summary>
        public bool IsVelocityEndConditionReadOnly
        {
            get { return _straightLineFunction.IsVelocityEndConditionAdjustable ? false : true; }
        }

        /// <summary>
        /// This property gets the start acceleration value as the absolute acceleration of the servo drive at the
        /// starting point.
        /// </summary>
        public INumber AccelerationStartCondition
        {
            get { return _straightLineFunction.AccelerationStartCondition; }
        }

        /// <summary>
        /// This property gets the isReadOnly Property for the start acceleration.
        /// </summary>
        public bool IsAccelerationStartConditionReadOnly
        {
            get { return _straightLineFunction.IsAccelerationStartConditionAdjustable ? false : true; }
        }

        /// <summary>
        /// This property gets the end acceleration value as the absolute acceleration of the servo drive at the
        /// ending point.
        /// </summary>
        public INumber AccelerationEndCondition
        {
            get { return _straightLineFunction.AccelerationEndCondition; }
        }

        /// <summary>
        /// This property gets the isReadOnly Property for the end acceleration.
        /// </summary>
        public bool IsAccelerationEndConditionReadOnly
        {
            get { return _straightLineFunction.IsAccelerationEndConditionAdjustable ? false : true; }
        }

        /// <summary>
        /// This property gets the start jerk value as the absolute jerk of the servo drive at the starting point.
        /// </summary>
        public INumber JerkStartCondition
        {
            get { return _straightLineFunction.JerkStartCondition; }
        }

        /// <summary>
        /// This property gets the isReadOnly Property for the start jerk.
        /// </summary>
        public bool IsJerkStartConditionReadOnly
        {
            get { return _straightLineFunction.IsJerkStartConditionAdjustable ? false : true; }
        }

        /// <summary>
        /// This property gets the end jerk value as the absolute jerk of the servo drive at the ending point.
        /// </summary>
        public INumber JerkEndCondition
        {
            get { return _straightLineFunction.JerkEndCondition; }
        }

        /// <summary>
        /// This property gets the isReadOnly Property for the end jerk.
        /// </summary>
        public bool IsJerkEndConditionReadOnly
        {
            get { return _straightLineFunction.IsJerkEndConditionAdjustable ? false : true; }
        }

        #endregion

        #region IObjectAdapter Members

        public override ReadOnlyCollection<IPoint> GetControlPoints(byte degreeOfDerivation)
        {
            var points = new List<IPoint>();

            // Only degree 0 returns points. Higher derivative degrees return an empty read-only
            // list.
            if (degreeOfDerivation == 0)
            {
                points.AddRange(ControlPoints);
            }

            return points.AsReadOnly();
        }

        public override void UpdateControlPoints(string propertyName, INumber aspectRatio)
        {
            // While suspended, the aspect ratio is not stored either.
            if (IsControlPointUpdateSuspended)
            {
                return;
            }

            AspectRatio = aspectRatio;

            switch (propertyName)
            {
                // Slope and blending-preset changes also rebuild the points. Index 0 is always
                // Position and index 1 is EndPosition.
                case "Position":
                case "EndPosition":
                case "PositionSlope":
                case "EndPositionSlope":
                case "BlendingLengthPreset":
                    ControlPoints.Clear();
                    ControlPoints.Add(_straightLineFunction.Position);
                    ControlPoints.Add(_straightLineFunction.EndPosition);
                    UpdateMinimumAndMaximum();
                    // "Position" is raised for every listed change, so listeners need to watch
                    // only one name.
                    InvokePropertyChanged("Position");
                    break;
            }
        }

        public override void Initialize()
        {
            // Not used.
        }

        /// <summary>
        /// The endpoints are used as given. The aspect ratio is only stored.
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
            // An out-of-range index or an unchanged location returns the swap result of the
            // previous relocation.
            if ((controlPointIndex > -1) && (controlPointIndex < ControlPoints.Count))
            {
                IPoint controlPoint = ControlPoints[controlPointIndex];
                if ((controlPoint != null) && !controlPoint.Equals(location))
                {
                    ControlPoints[controlPointIndex] = location;
                    // Both positions are written to the model, and this happens before the swap
                    // check may reorder the points. The resulting property change also refreshes
                    // the slope and intercept.
                    _straightLineFunction.Position = ControlPoints[0];
                    _straightLineFunction.EndPosition = ControlPoints[1];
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
                string.Concat("QuinticHermiteSplineFunctionAdapter.SlideObject started for Adapter ", ComponentId)));

            // A zero delta on both axes returns true without moving anything or notifying.
            if (!deltaX.IsEqualTo(0) || !deltaY.IsEqualTo(0))
            {
                var controlPointsTmp = new List<IPoint>();

                for (int i = 0; i < ControlPoints.Count; i += 1)
                {
                    IPoint controlPoint = ControlPoints[i];
                    controlPoint = new Point2D(
                        controlPoint.X.Add(deltaX),
                        controlPoint.Y.Add(deltaY));

                    // Each endpoint is validated first. A single failure returns false with the
                    // control points unchanged.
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

                // Moving the points here does not write them to the model, so the slope and
                // intercept stay as they were until the model changes.
                InvokePropertyChanged("SlideObject");
            }

            ComponentAdapter.Log.Trace(string.Format(CultureInfo.InvariantCulture,
                string.Concat("QuinticHermiteSplineFunctionAdapter.SlideObject finished (no exception) for Adapter ", ComponentId)));

            return true;
        }

        public override bool IsStartOrEnd(int controlPointIndex)
        {
            // Every index counts as an endpoint whenever exactly two points exist. The index is
            // ignored.
            return ControlPoints.Count == 2;
        }

        public override int OppositeEnd(int controlPointIndex)
        {
            // Swaps indices 0 and 1. This is meaningful only for the two-point layout.
            return 1 - controlPointIndex;
        }

        #endregion

        internal override int? FindCounterpartIndex(int controlPointIndex)
        {
            // A straight line has no paired points, so no index has a counterpart.
            return null;
        }

        public override string ToString()
        {
            return _straightLineFunction.ToString();
        }
    }
}
