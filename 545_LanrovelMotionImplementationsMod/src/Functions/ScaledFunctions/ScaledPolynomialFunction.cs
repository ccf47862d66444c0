/*
 * Models a polynomial motion segment between a start point and an end point. Its boundary
 * velocity, acceleration and jerk are stored here in unscaled form and copied, normalized, into an
 * inner normed function that computes the curve. Each condition setter unscales the new value and
 * pushes it into the normed function on trial. When bounds checking is on, it then tests the
 * minimum and maximum of the position curve against the vertical range and rejects or adjusts
 * values that leave it. The Position and EndPosition setters follow the same try, check and
 * roll-back pattern around Update. IsModelUpdateActive and IsBoundsCheckingActive are shared
 * switches that resets and flips turn off while they set several properties in a row.
 */
using System;
using Lanrovel.Motion.Common;
using Lanrovel.Motion.Contracts.Math;
using Lanrovel.Motion.Contracts.Model;
using Lanrovel.Motion.Contracts.Model.Functions;
using Lanrovel.Motion.Contracts.Model.Functions.NormedFunctions;
using Lanrovel.Motion.Contracts.Model.Functions.ScaledFunctions;
using Lanrovel.Motion.Implementations.Model.Functions.Base;

namespace Lanrovel.Motion.Implementations.Model.Functions.ScaledFunctions
{
    /// <summary>
    /// Base class for all polynomial functions
    /// </summary>
    [VersionStamp("1.0.0.0")]
    public abstract class ScaledPolynomialFunction : NormalizedFunctionBase, IPolynomialFunction
    {
        #region Fields

        /// <summary>
        /// Boundary conditions in unscaled form, indexed by derivative degree as the accessors use
        /// it: 1 for velocity, 2 for acceleration and 3 for jerk. Getters apply Scale(degree) to
        /// them and setters apply Unscale(degree) before storing. They stay null until Initialize
        /// runs, which is why UpdateCoefficientsScaled checks for null.
        /// </summary>
        private INumber velocityStartCondition, velocityEndCondition, accelerationStartCondition, accelerationEndCondition, jerkStartCondition, jerkEndCondition;

        /// <summary>
        /// Start point of the segment. Its X and Y, together with endPosition, define the spans
        /// that Denormalize uses.
        /// </summary>
        private ExtremumPoint position;
        /// <summary>
        /// End point of the segment. Its Y is kept apart from the start Y by the tolerance nudge in
        /// the setters.
        /// </summary>
        private ExtremumPoint endPosition;

        #endregion

        #region Construction

        /// <summary>
        /// Creates a new instance of type <see cref="ScaledPolynomialFunction"/>
        /// </summary>
        /// <param name="validator">the normed function used for validation</param>
        /// <param name="classification">the <see cref="FunctionClassification"/> of this function</param>
        protected ScaledPolynomialFunction(IAdjustableConditionsFunction validator, FunctionClassification classification)
            : base(validator, classification)
        {
        }

        /// <summary>
        /// Helping method to clone the items of this instance in your derived implementation
        /// </summary>
        /// <param name="cloned">the cloned instance</param>
        protected override void BuildClonedObject(ModelFunctionBase cloned)
        {
            // Fields are copied from this instance into the clone. If the clone is not a
            // ScaledPolynomialFunction, nothing is copied, and that includes the base class state.
            var source = cloned as ScaledPolynomialFunction;
            if (source == null)
            {
                return;
            }
            // The base part is built first, and then the boundary conditions and both end points
            // are assigned onto the clone.
            base.BuildClonedObject(source);
            source.position = this.position;
            source.velocityStartCondition = this.velocityStartCondition;
            source.velocityEndCondition = this.velocityEndCondition;
            source.accelerationStartCondition = this.accelerationStartCondition;
            source.accelerationEndCondition = this.accelerationEndCondition;
            source.endPosition = this.endPosition;
            source.jerkStartCondition = this.jerkStartCondition;
            source.jerkEndCondition = this.jerkEndCondition;
        }

        /// <inheritdoc />
        public override void ResetMarginValues()
        {
            // Model updates are suspended so that the velocity and acceleration setters below skip
            // their ResetInternalPoints calls while several conditions change together. The
            // finally block turns updates back on even if a setter throws.
            IsModelUpdateActive = false;
            try
            {
                // A single zero instance is shared by every adjustable condition. A setter can
                // still drop it if bounds checking finds the resulting curve out of range.
                var zero = NumberFactory.CreateNumber(NumberKind.Zero);
                if (this.IsVelocityStartConditionAdjustable)
                {
                    this.VelocityStartCondition = zero;
                }

                if (this.IsVelocityEndConditionAdjustable)
                {
                    this.VelocityEndCondition = zero;
                }

                if (this.IsAccelerationStartConditionAdjustable)
                {
                    this.AccelerationStartCondition = zero;
                }

                if (this.IsAccelerationEndConditionAdjustable)
                {
                    this.AccelerationEndCondition = zero;
                }

                if (this.IsJerkStartConditionAdjustable)
                {
                    this.JerkStartCondition = zero;
                }

                if (this.IsJerkEndConditionAdjustable)
                {
                    this.JerkEndCondition = zero;
                }
            }
            finally
            {
                IsModelUpdateActive = true;
            }
        }

        #endregion

        #region Functions.IPolynomialFunction members

        /// <inheritdoc />
        public bool IsVelocityStartConditionAdjustable => NormedFunction2.IsVelocityStartConditionAdjustable;

        /// <inheritdoc />
        public virtual INumber VelocityStartCondition
        {
            // Returns the stored unscaled start velocity scaled for derivative degree 1.
            get => Scale(1, this.velocityStartCondition);
            set
            {
                // Order of checks: a non-adjustable condition throws, a magnitude above
                // MaxVelocityLimit is silently ignored, and a value equal to the stored one is a
                // no-op with no change notification.
                if (!IsVelocityStartConditionAdjustable)
                {
                    throw new NotSupportedException();
                }

                if (MathHelper.Abs(value).IsGreaterThan(MaxVelocityLimit))
                {
                    return;
                }

                // The comparison is made in unscaled space because the field is stored that way.
                var unscaled = Unscale(1, value);

                if (this.velocityStartCondition.IsEqualTo(unscaled))
                {
                    return;
                }

                // The new value is written into the normed function before it is accepted, so that
                // GetMinimum and GetMaximum below evaluate the curve as it would be with that
                // value.
                NormedFunction2.VelocityStartCondition = Normalize(1, value);

                if (IsBoundsCheckingActive)
                {
                    var minVS = GetMinimum(0);
                    var maxVS = GetMaximum(0);

                    // Only the curve minimum is compared with RangeMin and only the maximum with
                    // RangeMax. Degree 0 means the position curve itself.
                    if (minVS.IsLessThan(VerticalDisplacementMeasureSystem.RangeMin) || maxVS.IsGreaterThan(VerticalDisplacementMeasureSystem.RangeMax))
                    {
                        var currentDenormVS = Scale(1, this.velocityStartCondition);
                        // OptimizeVS is given the current and the requested scaled start velocity
                        // and returns a replacement. If the replacement differs from the current
                        // value, it is stored and the cached points are reset.
                        var suggestedDenormVE = this.OptimizeVS(NormedFunction2, currentDenormVS, value);

                        if (!currentDenormVS.IsEqualTo(suggestedDenormVE))
                        {
                            this.velocityStartCondition = Unscale(1, suggestedDenormVE);
                            ResetInternalPoints();
                        }

                        // The normed function is resynchronized to whatever is stored now, either
                        // the optimized value or the old one, so that the trial value is not left
                        // behind. A change is raised in both cases.
                        NormedFunction2.VelocityStartCondition = Normalize(1, Scale(1, this.velocityStartCondition));

                        RaisePropertyChanged(nameof(VelocityStartCondition));
                        return;
                    }
                }

                // This is the accepted path: the value is stored, cached points are reset only
                // while model updates are active, and listeners are notified.
                this.velocityStartCondition = unscaled;

                if (IsModelUpdateActive)
                {
                    ResetInternalPoints();
                }

                RaisePropertyChanged(nameof(VelocityStartCondition));
            }
        }

        /// <inheritdoc />
        public bool IsVelocityEndConditionAdjustable => NormedFunction2.IsVelocityEndConditionAdjustable;

        /// <inheritdoc />
        public virtual INumber VelocityEndCondition
        {
            // Mirrors VelocityStartCondition for the end boundary. OptimizeVE supplies the
            // replacement when the curve leaves the vertical range.
            get => Scale(1, this.velocityEndCondition);
            set
            {
                if (!IsVelocityEndConditionAdjustable)
                {
                    throw new NotSupportedException();
                }

                if (MathHelper.Abs(value).IsGreaterThan(MaxVelocityLimit))
                {
                    return;
                }

                var unscaled = Unscale(1, value);

                if (this.velocityEndCondition.IsEqualTo(unscaled))
                {
                    return;
                }

                // The trial write to the normed function comes before the bounds test, as in the
                // start velocity setter.
                NormedFunction2.VelocityEndCondition = Normalize(1, value);

                if (IsBoundsCheckingActive)
                {
                    var minVS = GetMinimum(0);
                    var maxVS = GetMaximum(0);

                    if (minVS.IsLessThan(VerticalDisplacementMeasureSystem.RangeMin) || maxVS.IsGreaterThan(VerticalDisplacementMeasureSystem.RangeMax))
                    {
                        var currentDenormVE = Scale(1, this.velocityEndCondition);
                        var suggestedDenormVE = this.OptimizeVE(NormedFunction2, currentDenormVE, value);

                        if (!currentDenormVE.IsEqualTo(suggestedDenormVE))
                        {
                            this.velocityEndCondition = Unscale(1, suggestedDenormVE);
                            ResetInternalPoints();
                        }

                        // Restores the normed function to the stored end velocity after an
                        // out-of-range trial, whether or not OptimizeVE changed it.
                        NormedFunction2.VelocityEndCondition = Normalize(1, Scale(1, this.velocityEndCondition));

                        RaisePropertyChanged(nameof(VelocityEndCondition));
                        return;
                    }
                }

                this.velocityEndCondition = unscaled;

                if (IsModelUpdateActive)
                {
                    ResetInternalPoints();
                }

                RaisePropertyChanged(nameof(VelocityEndCondition));
            }
        }

        /// <inheritdoc />
        public bool IsAccelerationStartConditionAdjustable => NormedFunction2.IsAccelerationStartConditionAdjustable;

        /// <inheritdoc />
        public virtual INumber AccelerationStartCondition
        {
            // Acceleration uses derivative degree 2 for scaling.
            get => Scale(2, this.accelerationStartCondition);
            set
            {
                if (!IsAccelerationStartConditionAdjustable)
                {
                    throw new NotSupportedException();
                }

                // Unlike velocity and jerk, this setter applies no magnitude limit before the
                // equality check.
                var unscaled = Unscale(2, value);

                if (this.accelerationStartCondition.IsEqualTo(unscaled))
                {
                    return;
                }

                NormedFunction2.AccelerationStartCondition = Normalize(2, value);

                if (IsBoundsCheckingActive)
                {
                    var minVS = GetMinimum(0);
                    var maxVS = GetMaximum(0);

                    // Both extremes are checked against both range ends. On failure the normed
                    // function is reset to the stored acceleration, and the setter returns without
                    // storing the value and without raising a change.
                    if (minVS.IsLessThan(VerticalDisplacementMeasureSystem.RangeMin) || minVS.IsGreaterThan(VerticalDisplacementMeasureSystem.RangeMax) ||
                        maxVS.IsLessThan(VerticalDisplacementMeasureSystem.RangeMin) || maxVS.IsGreaterThan(VerticalDisplacementMeasureSystem.RangeMax))
                    {
                        NormedFunction2.AccelerationStartCondition = Normalize(2, Scale(2, this.accelerationStartCondition));
                        return;
                    }
                }

                // Cached points are reset only when model updates are active, so batch operations
                // such as ResetMarginValues defer the recalculation.
                this.accelerationStartCondition = unscaled;

                if (IsModelUpdateActive)
                {
                    ResetInternalPoints();
                }

                RaisePropertyChanged(nameof(AccelerationStartCondition));
            }
        }

        /// <inheritdoc />
        public bool IsAccelerationEndConditionAdjustable => NormedFunction2.IsAccelerationEndConditionAdjustable;

        /// <inheritdoc />
        public virtual INumber AccelerationEndCondition
        {
            // Mirrors AccelerationStartCondition for the end boundary, with the same silent
            // rejection when the curve leaves the vertical range.
            get => Scale(2, this.accelerationEndCondition);
            set
            {
                if (!IsAccelerationEndConditionAdjustable)
                {
                    throw new NotSupportedException();
                }

                var unscaled = Unscale(2, value);

                if (this.accelerationEndCondition.IsEqualTo(unscaled))
                {
                    return;
                }

                NormedFunction2.AccelerationEndCondition = Normalize(2, value);

                if (IsBoundsCheckingActive)
                {
                    var minVS = GetMinimum(0);
                    var maxVS = GetMaximum(0);

                    if (minVS.IsLessThan(VerticalDisplacementMeasureSystem.RangeMin) || minVS.IsGreaterThan(VerticalDisplacementMeasureSystem.RangeMax) ||
                        maxVS.IsLessThan(VerticalDisplacementMeasureSystem.RangeMin) || maxVS.IsGreaterThan(VerticalDisplacementMeasureSystem.RangeMax))
                    {
                        // Rolls the normed function back to the stored end acceleration and leaves
                        // the field unchanged.
                        NormedFunction2.AccelerationEndCondition = Normalize(2, Scale(2, this.accelerationEndCondition));
                        return;
                    }
                }

                this.accelerationEndCondition = unscaled;

                if (IsModelUpdateActive)
                {
                    ResetInternalPoints();
                }

                RaisePropertyChanged(nameof(AccelerationEndCondition));
            }
        }

        /// <inheritdoc />
        public bool IsJerkStartConditionAdjustable => NormedFunction2.IsJerkStartConditionAdjustable;

        /// <inheritdoc />
        public virtual INumber JerkStartCondition
        {
            // Jerk uses derivative degree 3 for scaling and is limited by MaxJerkLimit rather than
            // MaxVelocityLimit.
            get => Scale(3, this.jerkStartCondition);
            set
            {
                if (!IsJerkStartConditionAdjustable)
                {
                    throw new NotSupportedException();
                }

                if (MathHelper.Abs(value).IsGreaterThan(MaxJerkLimit))
                {
                    return;
                }

                var unscaled = Unscale(3, value);

                if (this.jerkStartCondition.IsEqualTo(unscaled))
                {
                    return;
                }

                NormedFunction2.JerkStartCondition = Normalize(3, value);

                if (IsBoundsCheckingActive)
                {
                    var minVS = GetMinimum(0);
                    var maxVS = GetMaximum(0);

                    if (minVS.IsLessThan(VerticalDisplacementMeasureSystem.RangeMin) || minVS.IsGreaterThan(VerticalDisplacementMeasureSystem.RangeMax) ||
                        maxVS.IsLessThan(VerticalDisplacementMeasureSystem.RangeMin) || maxVS.IsGreaterThan(VerticalDisplacementMeasureSystem.RangeMax))
                    {
                        // On rejection the normed function is restored to the stored jerk. Unlike
                        // the acceleration setters, cached points are reset and a change is raised
                        // anyway.
                        NormedFunction2.JerkStartCondition = Normalize(3, Scale(3, this.jerkStartCondition));
                        ResetInternalPoints();
                        RaisePropertyChanged(nameof(JerkStartCondition));
                        return;
                    }
                }

                this.jerkStartCondition = unscaled;

                // Internal points are reset here whether or not IsModelUpdateActive is set.
                ResetInternalPoints();

                RaisePropertyChanged(nameof(JerkStartCondition));
            }
        }

        /// <inheritdoc />
        public bool IsJerkEndConditionAdjustable => NormedFunction2.IsJerkEndConditionAdjustable;

        /// <inheritdoc />
        public virtual INumber JerkEndCondition
        {
            // Mirrors JerkStartCondition for the end boundary, including the unconditional
            // ResetInternalPoints.
            get => Scale(3, this.jerkEndCondition);
            set
            {
                if (!IsJerkEndConditionAdjustable)
                {
                    throw new NotSupportedException();
                }

                if (MathHelper.Abs(value).IsGreaterThan(MaxJerkLimit))
                {
                    return;
                }

                var unscaled = Unscale(3, value);

                if (this.jerkEndCondition.IsEqualTo(unscaled))
                {
                    return;
                }

                NormedFunction2.JerkEndCondition = Normalize(3, value);

                if (IsBoundsCheckingActive)
                {
                    var minVS = GetMinimum(0);
                    var maxVS = GetMaximum(0);

                    if (minVS.IsLessThan(VerticalDisplacementMeasureSystem.RangeMin) || minVS.IsGreaterThan(VerticalDisplacementMeasureSystem.RangeMax) ||
                        maxVS.IsLessThan(VerticalDisplacementMeasureSystem.RangeMin) || maxVS.IsGreaterThan(VerticalDisplacementMeasureSystem.RangeMax))
                    {
                        // Restores the stored end jerk in the normed function, then resets points
                        // and notifies, as the start jerk setter does.
                        NormedFunction2.JerkEndCondition = Normalize(3, Scale(3, this.jerkEndCondition));
                        ResetInternalPoints();
                        RaisePropertyChanged(nameof(JerkEndCondition));
                        return;
                    }
                }

                this.jerkEndCondition = unscaled;

                ResetInternalPoints();

                RaisePropertyChanged(nameof(JerkEndCondition));
            }
        }

        #endregion

        /// <summary>
        /// Denormalizes a derivative of this polynomial function
        /// </summary>
        /// <param name="diffDegree">the differential degree of the derivative to scale</param>
        /// <param name="value">the value to scale</param>
        /// <returns>returns the value scaled by this instance</returns>
        public override INumber Denormalize(byte diffDegree, INumber value)
        {
            // With zero horizontal span every derivative degree returns zero, which also avoids
            // dividing by zero in the loop below.
            if (EndPosition.X.IsEqualTo(Position.X))
            {
                return NumberFactory.CreateNumber(NumberKind.Zero);
            }

            var xRange = EndPosition.X.Sub(Position.X);

            var yRange = EndPosition.Y.Sub(Position.Y);

            // A normed value is stretched vertically by the Y span and divided by the X span once
            // per derivative degree. Example: start (0,100), end (2,300), degree 1, value 0.5
            // gives 0.5*200 = 100, then 100/2 = 50, before Scale(1, ...).
            value = value.Mul(yRange);

            // When the X span is exactly 1, the divisions would leave the value unchanged, so they
            // are skipped.
            if (!xRange.IsEqualTo(1))
            {
                // it is no mistake to loop it up to differential degree here loop counter initialized with 1!!!
                for (var i = 1; i <= diffDegree; i += 1)
                {
                    value = value.Div(xRange);
                }
            }

            value = Scale(diffDegree, value);

            // Only degree 0 is a position, so only it is shifted by the start Y. Example: degree
            // 0, value 0.5, Y span 200 and start Y 100 give Scale(0, 100) + 100.
            return diffDegree > 0 ? value : value.Add(Position.Y);
        }

        /// <inheritdoc />
        public override ExtremumPoint Position
        {
            get => this.position;
            set
            {
                // Assigning an equal point returns early with no update or notification.
                if (this.position != null && this.position.Equals(value))
                {
                    return;
                }

                var oldValue = this.position;

                // A start Y equal to the end Y is moved away by PositionTolerance, which keeps the
                // Y span that Denormalize multiplies by from being zero. Example: end Y 100 and
                // tolerance 0.1 give 100.1. If RangeMax is 100, it gives 99.9 instead. If that
                // falls below RangeMin, the equal value is kept.
                if (EndPosition != null && EndPosition.Y != null &&
                    value.Y.IsEqualTo(EndPosition.Y))
                {
                    var newValue = value.Y.Add(PositionTolerance);
                    if (VerticalDisplacementMeasureSystem.RangeMax.IsLessThan(newValue))
                    {
                        newValue = value.Y.Sub(PositionTolerance);
                    }
                    if (VerticalDisplacementMeasureSystem.RangeMin.IsGreaterThan(newValue))
                    {
                        newValue = value.Y;
                    }
                    this.position = new ExtremumPoint2(value.X, newValue);
                }
                else
                {
                    this.position = value;
                }

                // The bounds test is skipped while isInitializing is set. Otherwise Update
                // recomputes the curve with the new point, so that its extremes can be measured.
                if(IsBoundsCheckingActive && !this.isInitializing)
                {
                    this.Update();
                    var denormMin = GetMinimum(0);
                    var denormMax = GetMaximum(0);

                    if(denormMin.IsLessThan(VerticalDisplacementMeasureSystem.RangeMin) ||
                       denormMin.IsGreaterThan(VerticalDisplacementMeasureSystem.RangeMax) ||
                       denormMax.IsLessThan(VerticalDisplacementMeasureSystem.RangeMin) ||
                       denormMax.IsGreaterThan(VerticalDisplacementMeasureSystem.RangeMax))
                    {
                        // An out-of-range curve restores the previous point and recomputes from
                        // it. No change is raised.
                        this.position = oldValue;
                        this.Update();
                        return;
                    }
                }

                // When bounds checking already ran Update, this calls it a second time. With model
                // updates off, the point is stored without a recalculation.
                if (IsModelUpdateActive)
                {
                    this.Update();
                }
                
                this.RaisePropertyChanged(nameof(Position));
            }
        }

        /// <inheritdoc />
        public override ExtremumPoint EndPosition
        {
            get => this.endPosition; 
            set
            {
                // Same structure as the Position setter, applied to the end point.
                if (this.endPosition != null && this.endPosition.Equals(value))
                {
                    return;
                }

                var oldValue = this.endPosition;

                // This reads Position.Y directly, so Position must be set before EndPosition is
                // assigned. A collision with the start height is resolved by the same tolerance
                // nudge.
                if (Position.Y != null && value.Y.IsEqualTo(Position.Y))
                {
                    var newValue = value.Y.Add(PositionTolerance);
                    if (VerticalDisplacementMeasureSystem.RangeMax.IsLessThan(newValue))
                    {
                        newValue = value.Y.Sub(PositionTolerance);
                    }
                    if (VerticalDisplacementMeasureSystem.RangeMin.IsGreaterThan(newValue))
                    {
                        newValue = value.Y;
                    }
                    this.endPosition = new ExtremumPoint2(value.X, newValue);
                }
                else
                {
                    this.endPosition = value;
                }

                // The rollback path mirrors Position: recompute with the new end, and restore the
                // old end if an extreme leaves the vertical range.
                if (IsBoundsCheckingActive && !this.isInitializing)
                {
                    this.Update();
                    var denormMin = GetMinimum(0);
                    var denormMax = GetMaximum(0);

                    if (denormMin.IsLessThan(VerticalDisplacementMeasureSystem.RangeMin) ||
                       denormMin.IsGreaterThan(VerticalDisplacementMeasureSystem.RangeMax) ||
                       denormMax.IsLessThan(VerticalDisplacementMeasureSystem.RangeMin) ||
                       denormMax.IsGreaterThan(VerticalDisplacementMeasureSystem.RangeMax))
                    {
                        this.endPosition = oldValue;
                        this.Update();
                        return;
                    }
                }


                if (IsModelUpdateActive)
                {
                    this.Update();
                }
                 
                this.RaisePropertyChanged(nameof(EndPosition));
            }
        }

        internal override void Initialize(INumberSet numbers, HorizontalMeasureSystem horizontalMeasureSystem, IVerticalMeasureSystem verticalMeasureSystem, int maximumRampTimeFactor, ExtremumPoint maximumVelocity, ExtremumPoint maximumAcceleration)
        {
            // The base initialization runs first, so the scaling and Denormalize used below
            // already have their measure systems and limits.
            base.Initialize(numbers, horizontalMeasureSystem, verticalMeasureSystem, maximumRampTimeFactor, maximumVelocity, maximumAcceleration);
            // This flag makes the Position and EndPosition setters skip bounds checks until the
            // conditions are loaded.
            this.isInitializing = true;
            if (NormedFunction2 != null)
            {
                // Each normed condition is converted to scaled units by Denormalize and then to
                // the unscaled form kept in the fields, using the matching derivative degree.
                this.velocityStartCondition = Unscale(1, Denormalize(1, NormedFunction2.VelocityStartCondition));
                this.velocityEndCondition = Unscale(1, Denormalize(1, NormedFunction2.VelocityEndCondition));
                this.accelerationStartCondition = Unscale(2, Denormalize(2, NormedFunction2.AccelerationStartCondition));
                this.accelerationEndCondition = Unscale(2, Denormalize(2, NormedFunction2.AccelerationEndCondition));
                this.jerkStartCondition = Unscale(3, Denormalize(3, NormedFunction2.JerkStartCondition));
                this.jerkEndCondition = Unscale(3, Denormalize(3, NormedFunction2.JerkEndCondition));
            }
            else
            {
                // Without an adjustable normed function, every condition starts at zero.
                this.velocityStartCondition = numbers.CreateNumber(NumberKind.Zero);
                this.velocityEndCondition = numbers.CreateNumber(NumberKind.Zero);
                this.accelerationStartCondition = numbers.CreateNumber(NumberKind.Zero);
                this.accelerationEndCondition = numbers.CreateNumber(NumberKind.Zero);
                this.jerkStartCondition = numbers.CreateNumber(NumberKind.Zero);
                this.jerkEndCondition = numbers.CreateNumber(NumberKind.Zero);
            }

            this.isInitializing = false;
        }

        /// <summary>
        /// Returns the inner normed function in cast for <see cref="IAdjustableConditionsFunction"/>
        /// </summary>
        protected IAdjustableConditionsFunction NormedFunction2 => NormedFunction as IAdjustableConditionsFunction;

        /// <summary>
        /// Recalculates the curve formed by value data
        /// </summary>
        public override void Update()
        {
            // Cached points are cleared first, then each stored condition is pushed back into the
            // normed function under the current scaling.
            ResetInternalPoints();
            UpdateCoefficientsScaled();
        }

        private void UpdateCoefficientsScaled()
        {
            // Conditions that are still null or not adjustable are skipped, so Update is harmless
            // before Initialize.
            if (this.velocityStartCondition != null && IsVelocityStartConditionAdjustable)
            {
                NormedFunction2.VelocityStartCondition = Normalize(1, Scale(1, this.velocityStartCondition));
            }
            if (this.velocityEndCondition != null && IsVelocityEndConditionAdjustable)
            {
                NormedFunction2.VelocityEndCondition = Normalize(1, Scale(1, this.velocityEndCondition));
            }
            if (this.accelerationStartCondition != null && IsAccelerationStartConditionAdjustable)
            {
                NormedFunction2.AccelerationStartCondition = Normalize(2, Scale(2, this.accelerationStartCondition));
            }
            if (this.accelerationEndCondition != null && IsAccelerationEndConditionAdjustable)
            {
                NormedFunction2.AccelerationEndCondition = Normalize(2, Scale(2, this.accelerationEndCondition));
            }
            if (this.jerkStartCondition != null && IsJerkStartConditionAdjustable)
            {
                NormedFunction2.JerkStartCondition = Normalize(3, Scale(3, this.jerkStartCondition));
            }
            if (this.jerkEndCondition != null && IsJerkEndConditionAdjustable)
            {
                NormedFunction2.JerkEndCondition = Normalize(3, Scale(3, this.jerkEndCondition));
            }
        }

        /// <summary>
        /// String representation of this object
        /// </summary>
        public override string ToString()
        {
            // The display text comes from a localized resource and is the same for every instance.
            return Resources.LocalizedText09;
        }

        /// <summary>
        /// Flips the polynomial in vertical direction without changing the horizontal distance (position remains same)
        /// </summary>
        public virtual void FlipVertically()
        {
            // Both switches are turned off so that the intermediate end point heights are neither
            // rejected nor recomputed. The previous bounds-checking state is saved and restored in
            // the finally block.
            IsModelUpdateActive = false;
            var isBoundsCheckingActive = IsBoundsCheckingActive;
            IsBoundsCheckingActive = false;
            try
            {
                var minVS = GetMinimum(0);
                var maxVS = GetMaximum(0);

                // The expression reduces to min + max, and each height y is mapped to axis - y.
                // Example: min 10 and max 30 give an axis of 40. Start Y 10 and end Y 30 become 30
                // and 10. The start first moves to 40, then the end is set to 10, then the start
                // is set to 30.
                var axis = minVS.Add(maxVS.Sub(minVS).Div(2)).Mul(2);
                var oldPositionY = Position.Y;

                // shift up/down and do it twice to avoid exceeding the model range
                Position = new ExtremumPoint2(Position.X, axis);
                EndPosition = new ExtremumPoint2(EndPosition.X, axis.Sub(EndPosition.Y));
                Position = new ExtremumPoint2(Position.X, axis.Sub(oldPositionY));

                if (IsVelocityStartConditionAdjustable)
                {
                    // Mirroring vertically negates every adjustable derivative at both ends.
                    VelocityStartCondition = MathHelper.Negate(VelocityStartCondition);
                }

                if (IsVelocityEndConditionAdjustable)
                {
                    VelocityEndCondition = MathHelper.Negate(VelocityEndCondition);
                }

                if (IsAccelerationStartConditionAdjustable)
                {
                    AccelerationStartCondition = MathHelper.Negate(AccelerationStartCondition);
                }

                if (IsAccelerationEndConditionAdjustable)
                {
                    AccelerationEndCondition = MathHelper.Negate(AccelerationEndCondition);
                }

                if (IsJerkStartConditionAdjustable)
                {
                    JerkStartCondition = MathHelper.Negate(JerkStartCondition);
                }

                if (IsJerkEndConditionAdjustable)
                {
                    JerkEndCondition = MathHelper.Negate(JerkEndCondition);
                }
                // Only one notification is raised, under the VelocityStartCondition name, for the
                // whole flip.
                RaisePropertyChanged(nameof(VelocityStartCondition));
            }
            finally
            {
                IsBoundsCheckingActive = isBoundsCheckingActive;
                IsModelUpdateActive = true;
            }
        }

        /// <summary>
        /// Flips the polynomial in horizontal direction without changing the vertical 
        /// displacement (e.g. start position property stays the same)
        /// </summary>
        public virtual void FlipHorizontally()
        {
            // Model updates and bounds checking are suspended during the swap, and the previous
            // bounds state is restored in the finally block.
            IsModelUpdateActive = false;
            var boundCheckState = IsBoundsCheckingActive;
            try
            {
                IsBoundsCheckingActive = false;
                var startY = Position.Y;
                var endY = EndPosition.Y;
                var axis = startY.Add(endY.Sub(startY).Div(2));
                // The start is first parked at the midpoint so that setting the end to the old
                // start Y does not match Position.Y and trigger the tolerance nudge. Example:
                // start 10 and end 30 become midpoint 20, then end 10, then start 30.
                Position = new ExtremumPoint2(Position.X, axis);
                EndPosition = new ExtremumPoint2(EndPosition.X, startY);
                Position = new ExtremumPoint2(Position.X, endY);

                // Start and end swap only if both are adjustable. Odd derivatives flip sign because
                // the segment is traversed in reverse, while acceleration keeps its sign. Example:
                // velocity start 1 and end 3 become start -3 and end -1.
                if (IsVelocityStartConditionAdjustable && IsVelocityEndConditionAdjustable)
                {
                    var tmp = VelocityStartCondition;
                    VelocityStartCondition = MathHelper.Negate(VelocityEndCondition);
                    VelocityEndCondition = MathHelper.Negate(tmp);
                }

                if (IsAccelerationStartConditionAdjustable && IsAccelerationEndConditionAdjustable)
                {
                    var tmp = AccelerationStartCondition;
                    AccelerationStartCondition = AccelerationEndCondition;
                    AccelerationEndCondition = tmp;
                }

                if (IsJerkStartConditionAdjustable && IsJerkEndConditionAdjustable)
                {
                    var tmp = JerkStartCondition;
                    JerkStartCondition = MathHelper.Negate(JerkEndCondition);
                    JerkEndCondition = MathHelper.Negate(tmp);
                }

                // As in FlipVertically, a single notification under the VelocityStartCondition
                // name stands for all the changed values.
                RaisePropertyChanged(nameof(VelocityStartCondition));
            }
            finally
            {
                IsBoundsCheckingActive = boundCheckState;
                IsModelUpdateActive = true;
            }
        }

        #region Implementation of IPolynomialFunction

        /// <summary>
        /// Coefficients getter
        /// </summary>
        public abstract System.Collections.ObjectModel.ReadOnlyCollection<INumber> Coefficients { get; }

        #endregion
    }
}
