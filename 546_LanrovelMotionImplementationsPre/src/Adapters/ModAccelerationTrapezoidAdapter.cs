/*
 * Exposes a modified acceleration trapezoid function model to the presenter layer. It reads the
 * model's lambda and its velocity, acceleration and jerk boundary conditions, and turns each
 * "adjustable" flag into a read-only flag. It also builds the draggable control points: the start
 * and end positions, plus optional handles placed inward along the curve. UpdateControlPoints
 * rebuilds the ControlPoints collection when a position or condition property changes, then
 * refreshes the extremes and raises change notification. Points for the velocity and acceleration
 * levels are produced on demand by GetControlPoints.
 */
namespace Lanrovel.Motion.Implementations.Presenter.Adapters
{
    using System.Collections.ObjectModel;
    using Contracts.Math;
    using Contracts.Model.Functions.ScaledFunctions;
    using Contracts.Presenter;
    using Contracts.Presenter.Adapters;

    public class ModAccelerationTrapezoidAdapter : AsymmetricObjectAdapter, IAccelerationTrapezoidAdapter, ILambdaAdapter, GraphicalObjectAdapter2, CurveAdapter, IComponentAdapter, IElementAdapter, System.ComponentModel.INotifyPropertyChanged, IAspectRatioAdapter, IPresenterElement, ICoefficientAdapter, IControlPointsAdapter, AccelerationStartAdapter, AccelerationEndAdapter, IAspectRatioAdapter2, IJerkConditionAdapter
    {
        public ModAccelerationTrapezoidAdapter(IModifiedAccelerationTrapezoidFunction modAccelerationTrapezoidModel, MeasureSystemObjectAdapter hMeasureSystemObjectAdapter, MeasureSystemObjectAdapter vMeasureSystemObjectAdapter)
          : base(modAccelerationTrapezoidModel, hMeasureSystemObjectAdapter, vMeasureSystemObjectAdapter)
        {
        }

        /// <summary>
        /// Uses an `as` cast of the base MathematicalObject, so it yields null when the wrapped
        /// object is not an IModifiedAccelerationTrapezoidFunction; every member below dereferences
        /// it directly.
        /// </summary>
        protected IModifiedAccelerationTrapezoidFunction ModAccelerationTrapezoidModel
        {
            get
            {
                return this.MathematicalObject as IModifiedAccelerationTrapezoidFunction;
            }
        }

        public override INumber Lambda
        {
            get
            {
                return this.ModAccelerationTrapezoidModel.Lambda;
            }
        }

        public INumber VelocityStartCondition
        {
            get
            {
                return this.ModAccelerationTrapezoidModel.VelocityStartCondition;
            }
        }

        public INumber VelocityEndCondition
        {
            get
            {
                return this.ModAccelerationTrapezoidModel.VelocityEndCondition;
            }
        }

        public INumber AccelerationStartCondition
        {
            get
            {
                return this.ModAccelerationTrapezoidModel.AccelerationStartCondition;
            }
        }

        public INumber AccelerationEndCondition
        {
            get
            {
                return this.ModAccelerationTrapezoidModel.AccelerationEndCondition;
            }
        }

        /// <summary>
        /// Each read-only flag is the negation of the model's adjustable flag. The velocity flags
        /// decide which displacement handles appear in the degree-0 point lists, and the velocity
        /// and acceleration flags filter the derivative points.
        /// </summary>
        public bool IsVelocityStartConditionReadOnly
        {
            get
            {
                return !this.ModAccelerationTrapezoidModel.IsVelocityStartConditionAdjustable;
            }
        }

        public bool IsVelocityEndConditionReadOnly
        {
            get
            {
                return !this.ModAccelerationTrapezoidModel.IsVelocityEndConditionAdjustable;
            }
        }

        public bool IsAccelerationStartConditionReadOnly
        {
            get
            {
                return !this.ModAccelerationTrapezoidModel.IsAccelerationStartConditionAdjustable;
            }
        }

        public bool IsAccelerationEndConditionReadOnly
        {
            get
            {
                return !this.ModAccelerationTrapezoidModel.IsAccelerationEndConditionAdjustable;
            }
        }

        public override int MinimumPoints
        {
            get
            {
                return Common.Environment.MinimumPointCount;
            }
        }

        public INumber JerkStartCondition
        {
            get
            {
                return this.ModAccelerationTrapezoidModel.JerkStartCondition;
            }
        }

        public bool IsJerkStartConditionReadOnly
        {
            get
            {
                return !this.ModAccelerationTrapezoidModel.IsJerkStartConditionAdjustable;
            }
        }

        public INumber JerkEndCondition
        {
            get
            {
                return this.ModAccelerationTrapezoidModel.JerkEndCondition;
            }
        }

        public bool IsJerkEndConditionReadOnly
        {
            get
            {
                return !this.ModAccelerationTrapezoidModel.IsJerkEndConditionAdjustable;
            }
        }

        /// <summary>
        /// Degree 0 returns a fresh copy of the current ControlPoints. Degree 1 yields the velocity
        /// conditions and degree 2 the acceleration conditions, each placed at the start X and end
        /// X and included only where adjustable. Any other degree, including jerk level, returns an
        /// empty list.
        /// </summary>
        public override ReadOnlyCollection<IPoint> GetControlPoints(byte degreeOfDerivation)
        {
            var controlPointList = new System.Collections.Generic.List<IPoint>();
            switch (degreeOfDerivation)
            {
                case 0:
                    controlPointList.AddRange(this.ControlPoints);
                    break;
                case 1:
                    if (!this.IsVelocityStartConditionReadOnly)
                        controlPointList.Add(new Point2D(this.Position.X, this.VelocityStartCondition));
                    if (!this.IsVelocityEndConditionReadOnly)
                        controlPointList.Add(new Point2D(this.EndPosition.X, this.VelocityEndCondition));
                    break;
                case 2:
                    if (!this.IsAccelerationStartConditionReadOnly)
                        controlPointList.Add(new Point2D(this.Position.X, this.AccelerationStartCondition));
                    if (!this.IsAccelerationEndConditionReadOnly)
                        controlPointList.Add(new Point2D(this.EndPosition.X, this.AccelerationEndCondition));
                    break;
            }
            return controlPointList.AsReadOnly();
        }

        public override void UpdateControlPoints(string propertyName, INumber aspectRatio)
        {
            // Returning here also skips storing the new aspect ratio, so the stored value stays at
            // its old setting while updates are suspended.
            if (this.IsControlPointUpdateSuspended)
                return;
            this.AspectRatio = aspectRatio;
            // Set only by the position and condition cases; it decides whether ControlPoints is
            // replaced at the end.
            var condition = false;
            var controlPointList = new System.Collections.Generic.List<IPoint>();
            if (propertyName != null)
            {
                switch (propertyName)
                {
                    case "ControlPoints":
                    case "Position":
                    case "EndPosition":
                    case "VelocityStartCondition":
                    case "VelocityEndCondition":
                    case "AccelerationStartCondition":
                    case "AccelerationEndCondition":
                        // The horizontal span is clamped to the measure system's visible range.
                        // For example, Position.X = -5 with ActualRangeMin = 0 gives rangeStart 0.
                        INumber rangeStart = this.Position.X.IsLessThan(this.HorizontalMeasureSystem.ActualRangeMin) ? this.HorizontalMeasureSystem.ActualRangeMin : this.Position.X;
                        INumber rangeEnd = this.EndPosition.X.IsGreaterThan(this.HorizontalMeasureSystem.ActualRangeMax) ? this.HorizontalMeasureSystem.ActualRangeMax : this.EndPosition.X;
                        INumber toleranceOffsetValue = this.Position.X.Factory.ToleranceOffsetValue;
                        // A quarter of the clamped span, capped at 10000 and floored at the
                        // factory tolerance. Example: a span from 0 to 8 gives 2, which is used as
                        // is if the tolerance is smaller; a span of 100000 gives 25000, which is
                        // capped to 10000.
                        INumber displacementUnderRatio = rangeEnd.Sub(rangeStart).Div(4);
                        INumber cappedDisplacement = displacementUnderRatio.IsLessThan(10000) ? displacementUnderRatio : NumberFactory.CreateNumber(10000);
                        INumber displacementUnder = cappedDisplacement.IsLessThan(toleranceOffsetValue) ? toleranceOffsetValue : cappedDisplacement;
                        // A zero vertical offset makes each handle sit exactly on the curve.
                        INumber zeroOffset = displacementUnder.Factory.CreateNumber(0);
                        // The resulting order is start, optional start handle, optional end
                        // handle, end; with both handles there are four points.
                        controlPointList.Add(this.ModAccelerationTrapezoidModel.Position);
                        // While the user drags a handle, the selected slot takes the user's point
                        // verbatim instead of a recomputed curve position.
                        if (this.OverrideWithUserControlPoint != null)
                        {
                            if (!this.IsVelocityStartConditionReadOnly)
                            {
                                // Index 1 is the start handle's slot, because the start position
                                // occupies index 0.
                                if (this.SelectedControlPointIndex == 1)
                                    controlPointList.Add(this.OverrideWithUserControlPoint);
                                else
                                    controlPointList.Add(this.GetDisplacementControlPointLocation(this.ModAccelerationTrapezoidModel.Position, displacementUnder, zeroOffset));
                            }
                            if (!this.IsVelocityEndConditionReadOnly)
                            {
                                // At this moment Count is the index the end handle will take: 2 if
                                // a start handle was added, otherwise 1.
                                if (this.SelectedControlPointIndex == controlPointList.Count)
                                    controlPointList.Add(this.OverrideWithUserControlPoint);
                                else
                                    controlPointList.Add(this.GetDisplacementControlPointLocation(this.ModAccelerationTrapezoidModel.EndPosition, displacementUnder.Mul(-1), zeroOffset.Mul(-1)));
                            }
                        }
                        else
                        {
                            if (!this.IsVelocityStartConditionReadOnly)
                                controlPointList.Add(this.GetDisplacementControlPointLocation(this.ModAccelerationTrapezoidModel.Position, displacementUnder, zeroOffset));
                            if (!this.IsVelocityEndConditionReadOnly)
                                controlPointList.Add(this.GetDisplacementControlPointLocation(this.ModAccelerationTrapezoidModel.EndPosition, displacementUnder.Mul(-1), zeroOffset.Mul(-1)));
                        }
                        controlPointList.Add(this.ModAccelerationTrapezoidModel.EndPosition);
                        condition = true;
                        break;
                    // Refreshes the extremes and notifies, but leaves condition false, so
                    // ControlPoints itself is untouched.
                    case "AspectRatio":
                        this.UpdateMinimumAndMaximum();
                        this.InvokePropertyChanged("AspectRatio");
                        break;
                }
            }
            // A null or unrecognised property name ends here without changing ControlPoints.
            if (!condition)
                return;
            // The same collection instance is cleared and refilled rather than replaced, then the
            // extremes and notification follow.
            this.ControlPoints.Clear();
            foreach (IPoint controlPoint in controlPointList)
                this.ControlPoints.Add(controlPoint);
            this.UpdateMinimumAndMaximum();
            this.InvokePropertyChanged("ControlPoints");
        }

        public override void Initialize()
        {
        }

        /// <summary>
        /// Uses the same handle geometry as UpdateControlPoints, but places the handles relative to
        /// the given startPoint and endPoint. The range clamping still reads this.Position and
        /// this.EndPosition.
        /// </summary>
        protected override Collection<IPoint> GetDefaultControlPoints(IPoint startPoint, IPoint endPoint, INumber aspectRatio)
        {
            this.AspectRatio = aspectRatio;
            INumber rangeStart = this.Position.X.IsLessThan(this.HorizontalMeasureSystem.ActualRangeMin) ? this.HorizontalMeasureSystem.ActualRangeMin : this.Position.X;
            INumber rangeEnd = this.EndPosition.X.IsGreaterThan(this.HorizontalMeasureSystem.ActualRangeMax) ? this.HorizontalMeasureSystem.ActualRangeMax : this.EndPosition.X;
            INumber toleranceOffsetValue = this.Position.X.Factory.ToleranceOffsetValue;
            INumber displacementUnderRatio = rangeEnd.Sub(rangeStart).Div(4);
            INumber cappedDisplacement = displacementUnderRatio.IsLessThan(10000) ? displacementUnderRatio : NumberFactory.CreateNumber(10000);
            INumber displacementUnder = cappedDisplacement.IsLessThan(toleranceOffsetValue) ? toleranceOffsetValue : cappedDisplacement;
            INumber zeroOffset = displacementUnder.Factory.CreateNumber(0);
            var collection = new Collection<IPoint>() { startPoint };
            if (!this.IsVelocityStartConditionReadOnly)
                collection.Add(this.GetDisplacementControlPointLocation(startPoint, displacementUnder, zeroOffset));
            if (!this.IsVelocityEndConditionReadOnly)
                collection.Add(this.GetDisplacementControlPointLocation(endPoint, displacementUnder.Mul(-1), zeroOffset.Mul(-1)));
            collection.Add(endPoint);
            return collection;
        }

        /// <summary>
        /// With exactly four points every index counts as start or end. With more than four, only
        /// the first and last indexes count. With fewer than four, every index returns true.
        /// </summary>
        public override bool IsStartOrEnd(int controlPointIndex)
        {
            if (this.ControlPoints.Count == 4)
                return true;
            if (this.ControlPoints.Count > 4)
                return !(controlPointIndex > 0 && controlPointIndex < this.ControlPoints.Count - 1);
            return true;
        }

        /// <summary>
        /// Mirrors the index across the list. In a four-point list, 0 maps to 3 and 1 maps to 2.
        /// </summary>
        public override int OppositeEnd(int controlPointIndex)
        {
            return this.ControlPoints.Count - 1 - controlPointIndex;
        }

        /// <summary>
        /// Pairs index 0 with 1 and index 4 with 5, in both directions. Every other index returns
        /// an empty nullable.
        /// </summary>
        internal override int? GetPairedIndex(int controlPointIndex)
        {
            switch (controlPointIndex)
            {
                case 0:
                    return new int?(1);
                case 5:
                    return new int?(4);
                case 1:
                    return new int?(0);
                case 4:
                    return new int?(5);
                default:
                    return new int?();
            }
        }

        /// <summary>
        /// The x coordinate is the reference x plus xDistance, and the y coordinate is the model's
        /// degree-0 value at that x plus yDistance. Example: a reference at x 0 with distance 2 and
        /// zero offset gives the point (2, f(2)).
        /// </summary>
        public IPoint GetDisplacementControlPointLocation(IPoint referencePosition, INumber xDistance, INumber yDistance)
        {
            INumber xCoordinate = referencePosition.X.Add(xDistance);
            INumber curveValue = this.ModAccelerationTrapezoidModel.Evaluate(0, xCoordinate);
            INumber yCoordinate = curveValue.Add(yDistance);
            return new Point2D(xCoordinate, yCoordinate);
        }

        /// <summary>
        /// Delegates to the model, so the adapter's text matches the function it wraps.
        /// </summary>
        public override string ToString()
        {
            return this.ModAccelerationTrapezoidModel.ToString();
        }
    }
}
