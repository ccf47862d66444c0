/*
 * Maps a normalized straight-line motion function, held as a normed function object, onto a
 * concrete segment that runs from Position to EndPosition. Denormalize does the central
 * conversion. It scales a normed value by the rise between the two points and divides it by the
 * run once per derivative order. The velocity, acceleration and jerk conditions are therefore
 * denormalized views of the normed function's values, and their setters write back through
 * Normalize. Changing either endpoint calls Update while model updates are active and raises
 * change notifications. Both flip operations switch updates off while they rewrite the two
 * endpoints.
 */
using Lanrovel.Motion.Contracts.Math;
using Lanrovel.Motion.Contracts.Model;
using Lanrovel.Motion.Contracts.Model.Functions;
using Lanrovel.Motion.Contracts.Model.Functions.NormedFunctions;
using Lanrovel.Motion.Contracts.Model.Functions.ScaledFunctions;
using Lanrovel.Motion.Implementations.Model.Functions.Base;
using System;

namespace Lanrovel.Motion.Implementations.Model.Functions.ScaledFunctions
{
 using CommonResources = Lanrovel.Motion.Common.Resources;

    /// <summary>
    ///     A class for straight line functions
    /// </summary>
    [VersionStamp("1.0.0.0")]
    public class StraightLineFunction : NormalizedFunctionBase,
        IStraightLineFunction,
        IFunction,
        FunctionComponent,
        IModelFunction,
        ICloneable, System.ComponentModel.INotifyPropertyChanged,
        IExtremumFunction,
        IBoundedFunction,
        IAccelerationConditions,
        IEndCondition, IExtremumPointLister
        , AccelerationStartConditionFunction, IAccelerationConditions2, IJerkConditions, IDegreeBounds, IConditionAdjustability, IDerivativeBounds, IFlipFunction, IClassificationAware
    {
        #region << Overrides >>

        /// <summary>
        /// Backing fields for Position and EndPosition; both stay null until assigned, and
        /// Denormalize reads their X and Y, so both must be set before any conversion runs.
        /// </summary>
        private ExtremumPoint position;
        private ExtremumPoint endPosition;

        /// <summary>
        /// Only hands the normed function and classification to the base; the endpoints are not set
        /// here.
        /// </summary>
        public StraightLineFunction(INormedStraightLineFunction normedStraightLineFunction, FunctionClassification classification)
            : base(normedStraightLineFunction, classification)
        {
        }

        /// <summary>
        /// Gets or sets the start position of the function
        /// </summary>
        public override ExtremumPoint Position
        {
            get
            {
                return this.position;
            }

            set
            {
                // Assigning a value equal to the current one returns early, so no Update and no
                // notifications happen; a null current value is always replaced.
                if (this.position != null && this.position.Equals(value))
                {
                    return;
                }

                this.position = value;

                // Update runs only while model updates are active, which lets FlipVertically and
                // FlipHorizontally change both endpoints without an update after each single
                // assignment.
                if (this.IsModelUpdateActive)
                {
                    this.Update();
                }

                // Y and AreValuesPlausible are raised as well because they follow from the start
                // position.
                this.RaisePropertyChanged(CommonResources.Position);
                this.RaisePropertyChanged(CommonResources.Y);
                this.RaisePropertyChanged(CommonResources.AreValuesPlausible);
            }
        }

        /// <summary>
        /// Gets or sets the end position of the function
        /// </summary>
        public override ExtremumPoint EndPosition
        {
            get
            {
                return this.endPosition;
            }

            set
            {
                // Same early return as the Position setter: an equal value changes nothing and
                // raises nothing.
                if (this.endPosition != null && this.endPosition.Equals(value))
                {
                    return;
                }

                this.endPosition = value;

                if (this.IsModelUpdateActive)
                {
                    this.Update();
                }

                // EndX and EndY are raised together with EndPosition because both are read from
                // it.
                this.RaisePropertyChanged(CommonResources.EndPosition);
                this.RaisePropertyChanged(CommonResources.EndX);
                this.RaisePropertyChanged(CommonResources.EndY);
            }
        }

        /// <summary>
        /// Mirrors both endpoint Y values about the middle of the dimension-0 range, keeping X.
        /// Example: minimum 0 and maximum 10 give a middle of 5, so a start Y of 2 becomes 5 - (2 -
        /// 5) = 8 and an end Y of 10 becomes 0.
        /// </summary>
        public void FlipVertically()
        {
            // Updates are switched off before the minimum and maximum are read, so both endpoints
            // are mirrored about the same middle value.
            this.IsModelUpdateActive = false;

            try
            {
                var mineY = this.GetMinimum(0);
                var maxY = this.GetMaximum(0);
                var middleY = mineY.Add(Common.MathHelper.AsNumber(maxY).Sub(Common.MathHelper.AsNumber(mineY)).Div(2));
                var posY = middleY.Sub(this.Position.Y.Sub(middleY));
                var endPosY = middleY.Sub(this.EndPosition.Y.Sub(middleY));
                this.Position = new ExtremumPoint2(this.Position.X, posY);
                this.EndPosition = new ExtremumPoint2(this.EndPosition.X, endPosY);

                this.RaisePropertyChanged(CommonResources.AreValuesPlausible);
            }
            finally
            {
                // Runs in finally so that an exception during the flip still leaves model updates
                // switched on.
                this.IsModelUpdateActive = true;
            }
        }

        /// <summary>
        /// Swaps the Y values of the start and end while each point keeps its X. Example: (0, 2) to
        /// (4, 8) becomes (0, 8) to (4, 2).
        /// </summary>
        public void FlipHorizontally()
        {
            this.IsModelUpdateActive = false;

            try
            {
                // The start Y is saved first because the next line overwrites Position.
                var posY = this.Position.Y;
                this.Position = new ExtremumPoint2(this.Position.X, this.EndPosition.Y);
                this.EndPosition = new ExtremumPoint2(this.EndPosition.X, posY);

                this.RaisePropertyChanged(CommonResources.AreValuesPlausible);
            }
            finally
            {
                this.IsModelUpdateActive = true;
            }
        }

        /// <summary>
        /// Denormalize the value of a value beetween 0 and 1 into the value space of this scaled function
        /// </summary>
        public override INumber Denormalize(byte d, INumber value)
        {
            // A zero-width segment has no run to divide by, so every order returns 0 in that case.
            if (this.EndPosition.X.IsEqualTo(this.Position.X))
            {
                return NumberFactory.CreateNumber(0);
            }

            // The run (x) and the rise (y) of the segment; the normed value is multiplied once by
            // the rise.
            var xCompensation = this.EndPosition.X.Sub(this.Position.X);
            var yCompensation = this.EndPosition.Y.Sub(this.Position.Y);
            var result = value.Mul(yCompensation);
            // Dividing by the run once for each derivative order d turns normalized slopes into
            // per-unit-x slopes. A run of 1 skips the loop because it would not change the value.
            if (!xCompensation.IsEqualTo(1))
            {
                // Example: start (0, 10), end (2, 30), d = 1, value 1 gives 1 × 20 / 2 = 10 before
                // Scale.
                for (var i = 1; i <= d; i += 1)
                {
                    result = result.Div(xCompensation);
                }
            }

            result = this.Scale(d, result);
            // Only order 0, a position, gets the start Y offset; d is a byte, so this holds just
            // for d = 0. Derivatives are not shifted. Example: value 0.5 on the segment above
            // gives 10 + 10 = 20, leaving aside what Scale does.
            return d <= 0 ? result.Add(this.Position.Y) : result;
        }

        /// <summary>
        /// Initializes the specified number set.
        /// </summary>
        /// <param name="numberSet">The number set.</param>
        /// <param name="horizontalMeasureSystem">The horizontal measure system.</param>
        /// <param name="verticalMeasureSystem">The vertical measure system.</param>
        /// <param name="dimension">The dimension.</param>
        /// <param name="positionEquation">The position equation.</param>
        /// <param name="positionEndEquation">The position end equation.</param>
        internal override void Initialize(INumberSet numberSet, HorizontalMeasureSystem horizontalMeasureSystem, IVerticalMeasureSystem verticalMeasureSystem, int dimension, ExtremumPoint positionEquation, ExtremumPoint positionEndEquation)
        {
            // Adds nothing of its own and passes every argument to the base.
            base.Initialize(numberSet, horizontalMeasureSystem, verticalMeasureSystem, dimension, positionEquation, positionEndEquation);
        }

        /// <summary>
        /// Gets the local minimum.
        /// </summary>
        /// <param name="d">The dimension.</param>
        public override INumber GetLocalMinimum(byte d)
        {
            // Takes the normed minimum for order d, converts it into this segment's value space
            // and then passes it through AsPosition.
            var min = this.NormedFunction.Minimum(d);
            return Common.MathHelper.AsPosition(this.Denormalize(d, min));
        }

        /// <summary>
        /// Gets the local maximum.
        /// </summary>
        /// <param name="d">The dimension.</param>
        public override INumber GetLocalMaximum(byte d)
        {
            // Mirrors GetLocalMinimum, using the normed maximum.
            var max = this.NormedFunction.Maximum(d);
            return Common.MathHelper.AsPosition(this.Denormalize(d, max));
        }

        /// <summary>
        /// Clones this instance.
        /// </summary>
        public override object Clone()
        {
            // The normed function is cloned so the copy gets its own normalized state, while the
            // classification and the current endpoints are assigned to the copy.
            var masterFunction = new StraightLineFunction(((INormedFunction)this.NormedStraightLineFunction).Clone() as INormedStraightLineFunction, this.Classification)
            {
                Position = this.Position,
                EndPosition = this.EndPosition,
            };

            // Lets the base copy its own state into the new instance after the endpoints are set.
            this.BuildClonedObject(masterFunction);

            return masterFunction;
        }

        public override void ResetMarginValues()
        {
        }

        /// <summary>
        /// Builds the cloned object.
        /// </summary>
        /// <param name="clonedComponent">The cloned component.</param>
        protected override void BuildClonedObject(ModelFunctionBase clonedComponent)
        {
            // The as cast yields null for a component that is not a StraightLineFunction, and that
            // null is what the base receives.
            var cloned = clonedComponent as StraightLineFunction;
            base.BuildClonedObject(cloned);
        }
        #endregion

        /// <summary>
        /// Gets the normed straight line function.
        /// </summary>
        public INormedStraightLineFunction NormedStraightLineFunction => this.NormedFunction as INormedStraightLineFunction;

        /// <summary>
        /// Indicates if the VelocityStartCondition is Adjustable
        /// </summary>
        public bool IsVelocityStartConditionAdjustable => this.NormedStraightLineFunction.IsVelocityStartConditionAdjustable;

        /// <summary>
        /// Gets or sets the VelocityStartCondition
        /// </summary>
        public INumber VelocityStartCondition
        {
            get
            {
                // Velocity is the first derivative, so the normed value is denormalized with order
                // 1, which divides once by the run.
                return this.Denormalize(1, this.NormedStraightLineFunction.VelocityStartCondition);
            }

            set
            {
                // Converts the value back to normalized form with order 1 before storing it on the
                // normed function.
                this.NormedStraightLineFunction.VelocityStartCondition = this.Normalize(1, value);
            }
        }

        /// <summary>
        /// Indicates if the <see cref="VelocityEndCondition" /> is Adjustable
        /// </summary>
        public bool IsVelocityEndConditionAdjustable => this.NormedStraightLineFunction.IsVelocityEndConditionAdjustable;

        /// <summary>
        /// Gets or sets the <see cref="VelocityEndCondition" />
        /// </summary>
        public INumber VelocityEndCondition
        {
            get
            {
                // Same order-1 conversion as VelocityStartCondition, for the end of the segment.
                return this.Denormalize(1, this.NormedStraightLineFunction.VelocityEndCondition);
            }

            set
            {
                this.NormedStraightLineFunction.VelocityEndCondition = this.Normalize(1, value);
            }
        }

        /// <summary>
        /// Indicates if the <see cref="AccelerationStartCondition" /> is adjustable.
        /// </summary>
        public bool IsAccelerationStartConditionAdjustable => this.NormedStraightLineFunction.IsAccelerationStartConditionAdjustable;

        /// <summary>
        /// Gets or sets the <see cref="AccelerationStartCondition" />.
        /// </summary>
        ///
        /// <value>
        /// The <see cref="AccelerationStartCondition" />.
        /// </value>
        public INumber AccelerationStartCondition
        {
            get
            {
                // Acceleration is the second derivative, so order 2 divides by the run twice.
                return this.Denormalize(2, this.NormedStraightLineFunction.AccelerationStartCondition);
            }

            set
            {
                this.NormedStraightLineFunction.AccelerationStartCondition = this.Normalize(2, value);
            }
        }

        /// <summary>
        /// Indicates if the <see cref="AccelerationEndCondition" /> is adjustable.
        /// </summary>
        public bool IsAccelerationEndConditionAdjustable => this.NormedStraightLineFunction.IsAccelerationEndConditionAdjustable;

        /// <summary>
        /// Gets or sets the <see cref="AccelerationEndCondition" />.
        /// </summary>
        ///
        /// <value>
        /// The <see cref="AccelerationEndCondition" />.
        /// </value>
        public INumber AccelerationEndCondition
        {
            get
            {
                // Same order-2 conversion, for the end of the segment.
                return this.Denormalize(2, this.NormedStraightLineFunction.AccelerationEndCondition);
            }

            set
            {
                this.NormedStraightLineFunction.AccelerationEndCondition = this.Normalize(2, value);
            }
        }

        /// <summary>
        /// Read straight from the normed function, like the other adjustability flags.
        /// </summary>
        public bool IsJerkStartConditionAdjustable => this.NormedStraightLineFunction.IsJerkStartConditionAdjustable;

        /// <summary>
        /// Jerk uses order 3, which divides by the run three times. This property has no setter, so
        /// jerk values can only be changed on the normed function.
        /// </summary>
        public INumber JerkStartCondition
        {
            get
            {
                return this.Denormalize(3, this.NormedStraightLineFunction.JerkStartCondition);
            }
        }

        public bool IsJerkEndConditionAdjustable => this.NormedStraightLineFunction.IsJerkEndConditionAdjustable;

        /// <summary>
        /// End-of-segment counterpart of JerkStartCondition, also read-only.
        /// </summary>
        public INumber JerkEndCondition
        {
            get
            {
                return this.Denormalize(3, this.NormedStraightLineFunction.JerkEndCondition);
            }
        }

        public override string ToString()
        {
            // Returns a fixed localized display text, not a description of the segment's values.
            return Resources.LocalizedText18;
        }
    }
}
