/*
 * Places a normed quadratic parabola between a start and an end point in real units. The velocity,
 * acceleration and jerk boundary conditions are stored in the normed function; on the way in and
 * out they pass through Normalize or Denormalize, using the derivative degree (1, 2 or 3).
 * GetInternalPoints samples the curve for one derivative degree, caches the result per degree and
 * applies an optional Y converter on each read. The Position and EndPosition setters run Update
 * only while IsModelUpdateActive is set, so the flip methods switch it off while they swap the end
 * values.
 */
namespace Lanrovel.Motion.Implementations.Model.Functions.ScaledFunctions
{
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Globalization;
    using System.Linq;
    using Common;
    using Contracts.Math;
    using Contracts.Model;
    using Contracts.Model.Functions;
    using Contracts.Model.Functions.NormedFunctions;
    using Contracts.Model.Functions.ScaledFunctions;
    using Implementations.Model.Functions.Base;

    [VersionStamp("1.0.0.0")]
    public class QuadraticParabolaFunction : NormalizedFunctionBase, IQuadraticParabolaFunction
    {
        #region Fields

        /// <summary>
        /// Backing fields stay null until first assigned, and each setter's equality check treats
        /// null as "changed", so the first assignment always goes through.
        /// </summary>
        private ExtremumPoint position;
        private ExtremumPoint endPosition;

        #endregion

        #region Constructors

        public QuadraticParabolaFunction(
            INormedQuadraticParabolaFunction normedFunction,
            FunctionClassification classification)
            : base(normedFunction, classification)
        {
        }

        #endregion

        #region Methods

        /// <summary>
        /// Adds nothing beyond the base initialization; it only forwards every argument unchanged.
        /// </summary>
        internal override void Initialize(
            INumberSet decimalNumberSet,
            HorizontalMeasureSystem horizontalMeasureSystem,
            IVerticalMeasureSystem verticalMeasureSystem,
            int componentId,
            ExtremumPoint startPoint,
            ExtremumPoint endPoint)
        {
            base.Initialize(
                decimalNumberSet,
                horizontalMeasureSystem,
                verticalMeasureSystem,
                componentId,
                startPoint,
                endPoint);
        }

        /// <summary>
        /// Results are cached in curvePoints per derivative degree only, so the noOfCurvePoints
        /// given on the first call for a degree fixes the list returned by later calls for that
        /// degree.
        /// </summary>
        public override ReadOnlyCollection<ExtremumPoint> GetInternalPoints(
            byte degreeOfDerivation,
            int noOfCurvePoints,
            Func<INumber, INumber> converter)
        {
            if (this.curvePoints[degreeOfDerivation] == null)
            {
                ModelFunctionBase.Log.Trace(CultureInfo.InvariantCulture, "Calc curve start: " + this.ComponentId.ToString());

                var internalPoints = new List<ExtremumPoint>();
                // Marks the one-third point of the X span and the spacing of the samples; for X
                // from 0 to 6 with 5 points, minimumValue is 2 and step is 1.5.
                INumber deltaX = this.EndPosition.X.Sub(this.Position.X);
                INumber minimumValue = this.Position.X.Add(deltaX.Div(3));
                INumber step = deltaX.Div(noOfCurvePoints - 1);

                for (int i = 0; i < noOfCurvePoints; i++)
                {
                    INumber x = this.Position.X.Add(step.Mul(i));

                    // For the first derivative, the sample just below the one-third point is moved
                    // onto it; with step 1.5 and minimumValue 2, the sample at 1.5 becomes 2,
                    // while the next stays at 3.
                    if (degreeOfDerivation == 1)
                    {
                        if (x.IsLessThan(minimumValue) && x.Add(step).IsGreaterThan(minimumValue))
                        {
                            x = minimumValue;
                        }
                    }
                    else if (degreeOfDerivation == 3)
                    {
                        if (x.IsLessThan(minimumValue) && x.Add(step).IsGreaterThan(minimumValue))
                        {
                            x = minimumValue.Sub(step.Div(13));
                        }
                        else if (x.IsGreaterThan(minimumValue) && x.Sub(step).IsLessThan(minimumValue))
                        {
                            x = minimumValue.Add(step.Div(13));
                        }
                    }

                    // If stepping overshoots EndPosition.X, the last point is clamped onto the end
                    // X and sampling stops, so no point lies beyond the segment.
                    if (x.IsLessOrEqualThan(this.EndPosition.X))
                    {
                        internalPoints.Add(new ExtremumPoint2(x, this.Evaluate(degreeOfDerivation, x)));
                    }
                    else
                    {
                        internalPoints.Add(new ExtremumPoint2(this.EndPosition.X, this.Evaluate(degreeOfDerivation, this.EndPosition.X)));
                        break;
                    }

                    // Stops once a sample lands exactly on the end X, so the end point is not
                    // added again.
                    if (x.IsEqualTo(this.EndPosition.X))
                    {
                        break;
                    }
                }

                ModelFunctionBase.Log.Trace(CultureInfo.InvariantCulture, "Calc curve end: " + this.ComponentId.ToString());
                // Only unconverted values are cached; the converter below is applied afresh on
                // each call.
                this.curvePoints[degreeOfDerivation] = internalPoints.AsReadOnly();
            }

            if (converter != null)
            {
                // The converter maps only Y and builds a new read-only list each time, leaving the
                // cached list untouched.
                return this.curvePoints[degreeOfDerivation].Select(v => new ExtremumPoint2(v.X, converter(v.Y))).Cast<ExtremumPoint>().ToList().AsReadOnly();
            }

            return this.curvePoints[degreeOfDerivation];
        }

        /// <summary>
        /// Returns copy of the function.
        /// </summary>
        public override object Clone()
        {
            // The normed function is cloned and cast with "as", so a clone of another type passes
            // null to the constructor. Position and EndPosition are assigned through their
            // setters, which share the same point objects.
            var clonedFunction = new QuadraticParabolaFunction(((INormedFunction)this.NormedQuadraticParabolaFunction).Clone() as INormedQuadraticParabolaFunction, this.Classification)
                                     {
                                         Position = this.Position,
                                         EndPosition = this.EndPosition
                                     };

            // Copies the state held by the base class onto the new instance.
            this.BuildClonedObject(clonedFunction);

            return clonedFunction;
        }

        #endregion

        #region Properties

        /// <summary>
        /// Yields null if the normed function held by the base is not a quadratic parabola.
        /// </summary>
        public INormedQuadraticParabolaFunction NormedQuadraticParabolaFunction
        {
            get => this.NormedFunction as INormedQuadraticParabolaFunction;
        }

        /// <summary>
        /// Indicates whether velocity start condition is adjustable.
        /// </summary>
        public bool IsVelocityStartConditionAdjustable => this.NormedQuadraticParabolaFunction.IsVelocityStartConditionAdjustable;

        /// <summary>
        /// Gets or sets velocity start condition.
        /// </summary>
        public INumber VelocityStartCondition
        {
            // The normed function holds unitless values: the getter denormalizes and the setter
            // normalizes at degree 1. Acceleration and jerk below use degrees 2 and 3 in the same
            // way.
            get => this.Denormalize(1, this.NormedQuadraticParabolaFunction.VelocityStartCondition);
            set => this.NormedQuadraticParabolaFunction.VelocityStartCondition = this.Normalize(1, value);
        }

        /// <summary>
        /// Indicates whether velocity end condition is adjustable.
        /// </summary>
        public bool IsVelocityEndConditionAdjustable => this.NormedQuadraticParabolaFunction.IsVelocityEndConditionAdjustable;

        /// <summary>
        /// Gets or sets velocity end condition.
        /// </summary>
        public INumber VelocityEndCondition
        {
            get => this.Denormalize(1, this.NormedQuadraticParabolaFunction.VelocityEndCondition);
            set => this.NormedQuadraticParabolaFunction.VelocityEndCondition = this.Normalize(1, value);
        }

        /// <summary>
        /// Indicates whether acceleration start condition is adjustable.
        /// </summary>
        public bool IsAccelerationStartConditionAdjustable => this.NormedQuadraticParabolaFunction.IsAccelerationStartConditionAdjustable;

        /// <summary>
        /// Gets or sets acceleration start condition.
        /// </summary>
        public INumber AccelerationStartCondition
        {
            get => this.Denormalize(2, this.NormedQuadraticParabolaFunction.AccelerationStartCondition);
            set => this.NormedQuadraticParabolaFunction.AccelerationStartCondition = this.Normalize(2, value);
        }

        /// <summary>
        /// Indicates whether acceleration end condition is adjustable.
        /// </summary>
        public bool IsAccelerationEndConditionAdjustable => this.NormedQuadraticParabolaFunction.IsAccelerationEndConditionAdjustable;

        /// <summary>
        /// Gets or sets acceleration end condition.
        /// </summary>
        public INumber AccelerationEndCondition
        {
            get => this.Denormalize(2, this.NormedQuadraticParabolaFunction.AccelerationEndCondition);
            set => this.NormedQuadraticParabolaFunction.AccelerationEndCondition = this.Normalize(2, value);
        }

        /// <summary>
        /// Indicates whether jerk start condition is adjustable.
        /// </summary>
        public bool IsJerkStartConditionAdjustable => this.NormedQuadraticParabolaFunction.IsJerkStartConditionAdjustable;

        /// <summary>
        /// Gets or sets jerk start condition.
        /// </summary>
        public INumber JerkStartCondition
        {
            get => this.Denormalize(3, this.NormedQuadraticParabolaFunction.JerkStartCondition);
            set => this.NormedQuadraticParabolaFunction.JerkStartCondition = this.Normalize(3, value);
        }

        /// <summary>
        /// Indicates whether jerk end condition is adjustable.
        /// </summary>
        public bool IsJerkEndConditionAdjustable => this.NormedQuadraticParabolaFunction.IsJerkEndConditionAdjustable;

        /// <summary>
        /// Gets or sets jerk end condition.
        /// </summary>
        public INumber JerkEndCondition
        {
            get => this.Denormalize(3, this.NormedQuadraticParabolaFunction.JerkEndCondition);
            set => this.NormedQuadraticParabolaFunction.JerkEndCondition = this.Normalize(3, value);
        }

        public override ExtremumPoint Position
        {
            get => this.position;
            set
            {
                // An equal point makes the setter return early, so no Update and no change
                // notifications happen.
                if (this.position != null && this.position.Equals(value))
                {
                    return;
                }

                this.position = value;

                // Skipped while model updates are suspended, as the flip methods do between their
                // two assignments.
                if (this.IsModelUpdateActive)
                {
                    this.Update();
                }

                this.RaisePropertyChanged(nameof(this.Position));
                // The X and Y ranges are also reported as changed because they depend on the end
                // points.
                this.RaisePropertyChanged(nameof(this.DoubleRangeX));
                this.RaisePropertyChanged(nameof(this.DoubleRangeY));
            }
        }

        public override ExtremumPoint EndPosition
        {
            get => this.endPosition;
            set
            {
                if (this.endPosition != null && this.endPosition.Equals(value))
                {
                    return;
                }

                this.endPosition = value;

                if (this.IsModelUpdateActive)
                {
                    this.Update();
                }

                this.RaisePropertyChanged(nameof(this.EndPosition));
                this.RaisePropertyChanged(nameof(this.DoubleRangeX));
                this.RaisePropertyChanged(nameof(this.DoubleRangeY));
            }
        }

        /// <summary>
        /// This function keeps no margin values, so there is nothing to reset.
        /// </summary>
        public override void ResetMarginValues()
        {
        }

        #region Margin methods

        /// <summary>
        /// Gets local minimum of the function for the given degree.
        /// </summary>
        public override INumber GetLocalMinimum(byte degree)
        {
            // With a positive slope the normed minimum is used. Otherwise, including a slope of
            // zero, the normed maximum is passed through GetBigValue. Either value is denormalized
            // at the given degree, multiplied by its GetDenominator result and passed to
            // GetSmallValue.
            INumber value = this.Slope.IsGreaterThan(0)
                             ? this.NormedFunction.Minimum(degree)
                             : MathHelper.GetBigValue(this.NormedFunction.Maximum(degree));

            return MathHelper.GetSmallValue(this.Denormalize(degree, value).Mul(MathHelper.GetDenominator(value)));
        }

        /// <summary>
        /// Gets local maximum of the function for the given degree.
        /// </summary>
        public override INumber GetLocalMaximum(byte degree)
        {
            // Mirrors GetLocalMinimum: the normed maximum is used for a positive slope, otherwise
            // the normed minimum passed through GetBigValue.
            INumber value = this.Slope.IsGreaterThan(0)
                             ? this.NormedFunction.Maximum(degree)
                             : MathHelper.GetBigValue(this.NormedFunction.Minimum(degree));

            return MathHelper.GetSmallValue(this.Denormalize(degree, value).Mul(MathHelper.GetDenominator(value)));
        }

        #endregion

        #region Flip methods

        /// <summary>
        /// Flips the function horizontally.
        /// </summary>
        public void FlipHorizontally()
        {
            // Swaps the Y values of the start and end points and keeps their X values. Updates are
            // suspended so the two setters do not each run Update on the half-swapped state. The
            // finally block sets the flag back to true even if it was false before, and no Update
            // is run after re-enabling.
            this.IsModelUpdateActive = false;
            try
            {
                var start = this.Position.Y;
                this.Position = new ExtremumPoint2(this.Position.X, this.EndPosition.Y);
                this.EndPosition = new ExtremumPoint2(this.EndPosition.X, start);
                // Raises Position a second time after both ends have their swapped values.
                this.RaisePropertyChanged(nameof(this.Position));
            }
            finally
            {
                this.IsModelUpdateActive = true;
            }
        }

        /// <summary>
        /// Flips the function vertically.
        /// </summary>
        public void FlipVertically()
        {
            // Its body is identical to FlipHorizontally: the end Y values are swapped under
            // suspended updates.
            this.IsModelUpdateActive = false;
            try
            {
                var start = this.Position.Y;
                this.Position = new ExtremumPoint2(this.Position.X, this.EndPosition.Y);
                this.EndPosition = new ExtremumPoint2(this.EndPosition.X, start);
                this.RaisePropertyChanged(nameof(this.Position));
            }
            finally
            {
                this.IsModelUpdateActive = true;
            }
        }

        #endregion

        /// <summary>
        /// Gets a string that represents the current object.
        /// </summary>
        /// <returns>A string that represents the current object.</returns>
        public override string ToString()
        {
            // The display text comes from the localized resources rather than from the function's
            // values.
            return Resources.LocalizedText14;
        }

        #endregion
    }
}
