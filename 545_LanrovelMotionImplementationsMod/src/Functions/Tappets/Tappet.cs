namespace Lanrovel.Motion.Implementations.Model.Functions.Tappets
{
    using Lanrovel.Motion.Common;
    using Lanrovel.Motion.Contracts.Math;
    using Lanrovel.Motion.Contracts.Model;
    using Lanrovel.Motion.Contracts.Model.Functions;
    using Lanrovel.Motion.Contracts.Model.Functions.Tappets;
    using Lanrovel.Motion.Implementations.Model.Functions.Base;
    using System;
    using System.ComponentModel;

    /// <summary>
    /// A tappet between two joints.
    /// </summary>
    [ModelName("1.0.0.0")]
    internal class Tappet : ModelFunctionBase, ITappet, IModelFunction, ICloneable, INotifyPropertyChanged
    {
        #region Fields...

        private ITappet leftTappet;

        private ITappet rightTappet;

        private ExtremumPoint position;

        private ExtremumPoint endPosition;

        private Boolean isVelocityScaled = false;

        private INumberSet numberFactory = null;

        private ExtremumPoint mergeLocation;

        private ExtremumPoint previousPosition;

        #endregion

        #region Construct...

        /// <summary>
        /// Initializes a new instance of the <see cref="Tappet"/> class.
        /// </summary>
        /// <param name="right">The right tappet.</param>
        /// <param name="left">The left tappet.</param>
        public Tappet(ITappet right, ITappet left)
            : base()
        {
            // Note that the constructor takes the right tappet first and the left tappet second.
            this.LeftTappet = left;
            this.RightTappet = right;
            this.Classification = FunctionClassification.Tappet;
        }

        #endregion

        #region Metaclass

        /// <summary>
        /// Initializes the specified factory.
        /// </summary>
        /// <param name="factory">The factory.</param>
        /// <param name="horizontalDisplacementMeasureSystem"></param>
        /// <param name="abstractVerticalDisplacementMeasureSystem"></param>
        /// <param name="tappetID"></param>
        /// <param name="position"></param>
        /// <param name="endPosition"></param>
        internal void InitializeTappet(INumberSet factory, HorizontalMeasureSystem horizontalDisplacementMeasureSystem,
            IVerticalMeasureSystem abstractVerticalDisplacementMeasureSystem, Int32 tappetID, ExtremumPoint position, ExtremumPoint endPosition)
        {
            // Position is set by the base class before EndPosition, and NumberFactory after it.
            base.Initialize(tappetID, position);
            this.EndPosition = endPosition;
            this.NumberFactory = factory;
            this.HorizontalDisplacementMeasureSystem = horizontalDisplacementMeasureSystem;
            this.VerticalDisplacementMeasureSystem = abstractVerticalDisplacementMeasureSystem;
        }

        #endregion

        #region Properties...

        /// <summary>
        /// Gets or sets a value indicating whether the length is scaled by the reference velocity
        /// of the horizontal measure system.
        /// </summary>
        internal Boolean IsVelocityScaled
        {
            get
            {
                return isVelocityScaled;
            }
            set
            {
                if (isVelocityScaled == value)
                {
                    return;
                }
                isVelocityScaled = value;
                // The change notification uses the name "TimeBased", not the property name.
                this.RaisePropertyChanged("TimeBased");
            }
        }

        /// <summary>
        /// Get the parent left tappet or null if this is a free shaft axis.
        /// </summary>
        public ITappet LeftTappet
        {
            get
            {
                return leftTappet;
            }
            internal set
            {
                leftTappet = value;
                this.RaisePropertyChanged("LeftTappet");
            }
        }

        /// <summary>
        /// Get the parent right tappet or null if this is a free shaft axis.
        /// </summary>
        public ITappet RightTappet
        {
            get
            {
                return rightTappet;
            }
            internal set
            {
                rightTappet = value;
                this.RaisePropertyChanged("RightTappet");
            }
        }

        /// <summary>
        /// Gets the real number factory.
        /// </summary>
        /// <value>
        /// The real number factory.
        /// </value>
        public INumberSet NumberFactory
        {
            get
            {
                return this.numberFactory;
            }
            private set
            {
                this.numberFactory = value;
            }
        }

        /// <summary>
        /// Gets or sets the position.
        /// </summary>
        /// <value>
        /// The position.
        /// </value>
        public override ExtremumPoint Position
        {
            get
            {
                return this.position;
            }
            set
            {
                // Assigning an equal value returns early without raising PropertyChanged.
                if (position != null)
                    if (position.Equals(value)) return;
                this.position = value;
                // Y must be a whole number; otherwise an exception is thrown after the field has
                // already been assigned. For example, 2.0 passes and 2.5 throws. A null value
                // throws as well.
                if (value.Y.ToInt32() - value.Y.ToSingle() != 0)
                    throw new System.Exception();
                this.RaisePropertyChanged("Position");
            }
        }

        /// <summary>
        /// Gets or sets the end position.
        /// </summary>
        /// <value>
        /// The end position.
        /// </value>
        public ExtremumPoint EndPosition
        {
            get
            {
                return endPosition;
            }
            set
            {
                if (endPosition != null)
                    if (endPosition.Equals(value)) return;
                this.endPosition = value;
                // The same whole-number rule as Position applies: the field keeps the invalid
                // value when the exception is thrown.
                if (value.Y.ToInt32() - value.Y.ToSingle() != 0)
                    throw new System.Exception();
                this.RaisePropertyChanged("EndPosition");
            }
        }

        /// <summary>
        /// Gets or sets the merge location.
        /// </summary>
        /// <value>
        /// The merge location.
        /// </value>
        public ExtremumPoint MergeLocation
        {
            get
            {
                return mergeLocation;
            }
            set
            {
                this.mergeLocation = value;
            }
        }

        /// <summary>
        /// Gets or sets the previous location.
        /// </summary>
        /// <value>
        /// The previous (entering) location.
        /// </value>
        public ExtremumPoint PreviousPosition
        {
            get
            {
                return previousPosition;
            }
            set
            {
                this.previousPosition = value;
            }
        }

        #endregion

        #region Getter...

        /// <summary>
        /// Gets the length of the measure system.
        /// </summary>
        /// <value>The length.</value>
        public INumber Length
        {
            get
            {
                // The length is the absolute X distance, so it is the same whichever end lies
                // further to the left. Throws if Position or EndPosition is null.
                var rightSource = MathHelper.Abs(endPosition.X.Sub(this.Position.X));
                // When scaling is on, the distance is divided by the reference velocity and
                // multiplied by 13. For example, a distance of 26 with a velocity of 2 gives 169.
                // The cast throws if the measure system is not a MeasureSystem.
                if (isVelocityScaled)
                    rightSource =
                        rightSource.Div(((MeasureSystem)this.HorizontalDisplacementMeasureSystem).ReferenceVelocity).Mul(
                        13);// Zeit ist es zwingend.
                return rightSource;
            }
        }

        #endregion

        #region Overrides

        /// <summary>
        /// Resets the internal points.
        /// </summary>
        protected override void ResetInternalPoints()
        {
        }

        /// <summary>
        /// Clones this instance.
        /// </summary>
        /// <returns>
        /// A new instance.
        /// </returns>
        public override object Clone()
        {
            throw new System.NotImplementedException();
        }

        #endregion
    }
}
