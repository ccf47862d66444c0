using Lanrovel.Engineering.Oscilloscope.Contracts.Model.Data;
using Lanrovel.Engineering.Oscilloscope.Contracts.Model.Oscillogram;
using Lanrovel.Oscilloscope2.Implementations.Model.Data;

namespace Lanrovel.Oscilloscope2.Implementations.Model.Oscillogram
{
    /// <summary>
    /// A scalable signal source.
    /// </summary>
    internal class ScalableSignalSource : SignalSource, IScalableSignalSource
    {
        #region fields

        /// <summary>
        /// The doubleNumberSet.
        /// </summary>
        private static INumberSet _doubleNumberSet;

        /// <summary>
        /// The current lower scaling limit.
        /// </summary>
        private INumber _originalLowerLimit;

        /// <summary>
        /// The current upper scaling limit.
        /// </summary>
        private INumber _originalUpperLimit;

        #endregion

        #region private properties

        /// <summary>
        /// Gets or initializes the internal number set for double values.
        /// </summary>
        private static INumberSet DoubleNumberSet
        {
            get
            {
                // Created on first use and shared by every instance of this class; Scale returns
                // numbers from it.
                return _doubleNumberSet ?? (_doubleNumberSet = new DoubleNumberSet());
            }
        }

        #endregion

        #region c'tor

        /// <summary>
        /// Initializes a new instance of the <see cref="ScalableSignalSource"/> class.
        /// </summary>
        /// <param name="name">A human-readable description of the signal source.</param>
        /// <param name="numberSet">The signal's underlying number set.</param>
        /// <param name="address">The address (index and subindex) of the signal in the device.</param>
        /// <param name="defaultLowerLimit">A scaling limit lower bound value.</param>
        /// <param name="defaultUpperLimit">A scaling limit upper bound value.</param>
        /// <param name="defaultUnit">A scaling unit.</param>
        public ScalableSignalSource(string name, INumberSet numberSet, IAddress address, INumber defaultLowerLimit, INumber defaultUpperLimit, string defaultUnit)
            : base(name, numberSet, address)
        {
            this.DefaultLowerLimit = defaultLowerLimit;
            this.DefaultUpperLimit = defaultUpperLimit;
            this.DefaultUnit = defaultUnit;

            // The current scaling starts equal to the defaults, the same state ResetScaling
            // restores.
            this.LowerLimit = defaultLowerLimit;
            this.UpperLimit = defaultUpperLimit;
            this.Unit = defaultUnit;
        }

        #endregion

        #region public methods

        /// <summary>
        /// Clones the signal source object.
        /// </summary>
        /// <returns>The cloned signal source.</returns>
        public override ISignalSource Clone()
        {
            // The constructor copies the defaults into the current values and the initializer then
            // overwrites them. Null units become empty strings here. The original limits are read
            // through their getters, so an unset limit reaches the clone as the number set's
            // minimum or maximum and stops following the fallback.
            return new ScalableSignalSource(this.Name, this.NumberSet, this.Address, this.DefaultLowerLimit, this.DefaultUpperLimit, this.DefaultUnit)
            {
                Parent = this.Parent, 
                LowerLimit = this.LowerLimit, 
                UpperLimit = this.UpperLimit, 
                DefaultUnit = this.DefaultUnit ?? string.Empty, 
                Unit = this.Unit ?? string.Empty,
                OriginalLowerLimit = this.OriginalLowerLimit, 
                OriginalUpperLimit = this.OriginalUpperLimit
            };
        }

        #endregion

        #region IScalableSignalSource implementation

        /// <summary>
        /// Gets or sets the lower scaling limit value.
        /// </summary>
        public INumber LowerLimit
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the upper scaling limit value.
        /// </summary>
        public INumber UpperLimit
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the scaling unit.
        /// </summary>
        public string Unit
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the default lower scaling limit value.
        /// </summary>
        public INumber DefaultLowerLimit
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the default upper scaling limit value.
        /// </summary>
        public INumber DefaultUpperLimit
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the default scaling unit.
        /// </summary>
        public string DefaultUnit
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the current lower scaling limit.
        /// </summary>
        public INumber OriginalLowerLimit
        {
            get
            {
                // Falls back to the number set's minimum while unset; assigning null restores the
                // fallback.
                return this._originalLowerLimit ?? NumberSet.MinValue;
            }

            set
            {
                this._originalLowerLimit = value;
            }
        }

        /// <summary>
        /// Gets or sets the current upper scaling limit.
        /// </summary>
        public INumber OriginalUpperLimit
        {
            get
            {
                return this._originalUpperLimit ?? NumberSet.MaxValue;

            }

            set
            {
                this._originalUpperLimit = value;
            }
        }

        /// <summary>
        /// Scales a numeric value.
        /// </summary>
        /// <param name="unscaledNumber">The unscaled value.</param>
        /// <returns>The scaled value.</returns>
        public INumber Scale(INumber unscaledNumber)
        {
            if (unscaledNumber == null)
            {
                return null;
            }

            // scaled = (UpperLimit − LowerLimit) × raw / (OriginalUpperLimit −
            // OriginalLowerLimit); only the spans count, no limit is subtracted. Example: original
            // 0..1000, scaled 0..10, raw 500 gives 10 × 500 / 1000 = 5. Equal original limits
            // divide by zero in double, giving Infinity or NaN.
            double originalRange = this.OriginalUpperLimit.ToDouble() - this.OriginalLowerLimit.ToDouble();
            double scaledRange = this.UpperLimit.ToDouble() - this.LowerLimit.ToDouble();
            double valueRatio = scaledRange * unscaledNumber.ToDouble() / originalRange;
            // The result is always a double number, whatever NumberSet the signal uses.
            return DoubleNumberSet.CreateNumber(valueRatio);
        }

        /// <summary>
        /// Un-scales a report value.
        /// </summary>
        /// <param name="scaledNumber">The scaled value.</param>
        /// <returns>The unscaled value (raw value).</returns>
        public INumber UnScale(INumber scaledNumber)
        {
            if (scaledNumber == null)
            {
                return null;
            }

            // Inverse of Scale: raw = originalRange × scaled / scaledRange; with the ranges above,
            // 5 gives 1000 × 5 / 10 = 500.
            double originalRange = this.OriginalUpperLimit.ToDouble() - this.OriginalLowerLimit.ToDouble();
            double scaledRange = this.UpperLimit.ToDouble() - this.LowerLimit.ToDouble();
            double valueRatio = originalRange * scaledNumber.ToDouble() / scaledRange;
            // The result takes the number set of OriginalLowerLimit, which is that of
            // NumberSet.MinValue while the limit is unset.
            return this.OriginalLowerLimit.NumberSet.CreateNumber(valueRatio);
        }

        /// <summary>
        /// Resets the source's scaling (lower and upper limit and unit) to the
        /// respective default values.
        /// </summary>
        public void ResetScaling()
        {
            // Only the current limits and unit are reset; the original limits stay as they are.
            this.LowerLimit = this.DefaultLowerLimit;
            this.UpperLimit = this.DefaultUpperLimit;
            this.Unit = this.DefaultUnit;
        }

        #endregion
    }
}
