using System.ComponentModel;
using System.Runtime.CompilerServices;
using Lanrovel.Engineering.Oscilloscope.Contracts.Model.Data;
using Lanrovel.Engineering.Oscilloscope.Contracts.Model.Oscillogram;
using Lanrovel.Oscilloscope2.Implementations.Model.Data;

namespace Lanrovel.Oscilloscope2.Implementations.Model.Oscillogram
{
    /// <summary>
    /// A scalable variable signal source.
    /// </summary>
    internal class ScalableVariableSignalSource : IScalableVariableSignalSource
    {
        /// <summary>
        /// The doubleNumberSet.
        /// </summary>
        private static INumberSet _doubleNumberSet;

        #region private properties

        /// <summary>
        /// Gets or initializes the internal number set for double values.
        /// </summary>
        private static INumberSet DoubleNumberSet
        {
            get
            {
                // Created on first use and shared by every instance; a separate cache from the one
                // in ScalableSignalSource.
                return _doubleNumberSet ?? (_doubleNumberSet = new DoubleNumberSet());
            }
        }

        /// <summary>
        /// Notifies about a changed property.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        #endregion

        /// <summary>
        /// Initializes a new instance of the <see cref="ScalableVariableSignalSource"/> class.
        /// </summary>
        /// <param name="name">A human-readable description of the signal source.</param>
        /// <param name="numberSet">The signal's underlying number set.</param>
        /// <param name="address">The address (index and subindex) of the signal in the device.</param>
        public ScalableVariableSignalSource(string name, INumberSet numberSet, IVariableAddress address)
        {
            Name = name;
            NumberSet = numberSet;
            Address = address;

            // Unit starts as an empty string rather than null, unlike ScalableSignalSource, which
            // takes the unit as given.
            Unit = string.Empty;
            // NumberSet must not be null, since its MinValue and MaxValue are read here. With
            // every limit at the full range, both spans are equal and Scale returns the raw value
            // unchanged, as a double.
            DefaultLowerLimit = NumberSet.MinValue;
            DefaultUpperLimit = NumberSet.MaxValue;
            DefaultUnit = string.Empty;
            OriginalLowerLimit = NumberSet.MinValue;
            OriginalUpperLimit = NumberSet.MaxValue;
            LowerLimit = NumberSet.MinValue;
            UpperLimit = NumberSet.MaxValue;
        }

        #region public methods

        /// <summary>
        /// Clones the signal source object.
        /// </summary>
        /// <returns>The cloned signal source.</returns>
        public virtual ISignalSource Clone()
        {
            // The cast always succeeds, because Address is only set from the IVariableAddress
            // constructor argument. The initializer overwrites every full-range default the
            // constructor sets.
            return new ScalableVariableSignalSource(Name, NumberSet, Address as IVariableAddress)
            {
                Parent = Parent,
                LowerLimit = LowerLimit,
                UpperLimit = UpperLimit,
                DefaultLowerLimit = DefaultLowerLimit,
                DefaultUpperLimit = DefaultUpperLimit,
                DefaultUnit = DefaultUnit,
                Unit = Unit,
                OriginalLowerLimit = OriginalLowerLimit,
                OriginalUpperLimit = OriginalUpperLimit
            };
        }

        #endregion


        /// <summary>
        /// The name of the signal source.
        /// </summary>
        public string Name
        {
            get;
            private set;
        }

        /// <summary>
        /// The number set used by the signal source.
        /// </summary>
        public INumberSet NumberSet
        {
            get;
            private set;
        }

        /// <summary>
        /// The address of the signal source.
        /// </summary>
        public IAddress Address
        {
            get; 
            private set;
        }

        /// <summary>
        /// The parent signal source collection.
        /// </summary>
        public ISignalSourceCollection Parent
        {
            get; 
            set;
        }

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
            get; 
            set;
        }

        /// <summary>
        /// Gets or sets the current upper scaling limit.
        /// </summary>
        public INumber OriginalUpperLimit
        {
            get; 
            set;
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

            // Same span ratio as ScalableSignalSource. Example: original 0..1000, LowerLimit 0 and
            // UpperLimit 100, raw 250 gives 100 × 250 / 1000 = 25.
            double originalRange = OriginalUpperLimit.ToDouble() - OriginalLowerLimit.ToDouble();
            double scaledRange = UpperLimit.ToDouble() - LowerLimit.ToDouble();
            double valueRatio = scaledRange * unscaledNumber.ToDouble() / originalRange;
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

            // Here the original limits have no fallback; the constructor and ResetScaling both set
            // them. Equal scaled limits divide by zero, giving Infinity or NaN.
            double originalRange = OriginalUpperLimit.ToDouble() - OriginalLowerLimit.ToDouble();
            double scaledRange = UpperLimit.ToDouble() - LowerLimit.ToDouble();
            double valueRatio = originalRange * scaledNumber.ToDouble() / scaledRange;
            return OriginalLowerLimit.NumberSet.CreateNumber(valueRatio);
        }

        /// <summary>
        /// Resets the source's scaling (lower and upper limit and unit) to the
        /// respective default values.
        /// </summary>
        public void ResetScaling()
        {
            // Unlike ScalableSignalSource, the original limits are reset to the full number set
            // range too, so with full-range defaults Scale again returns the raw value.
            OriginalLowerLimit = NumberSet.MinValue;
            OriginalUpperLimit = NumberSet.MaxValue;
            LowerLimit = DefaultLowerLimit;
            UpperLimit = DefaultUpperLimit;
            Unit = DefaultUnit;
        }
    }
}
