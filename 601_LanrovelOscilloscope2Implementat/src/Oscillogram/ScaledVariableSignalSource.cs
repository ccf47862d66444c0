using System.ComponentModel;
using System.Runtime.CompilerServices;
using Lanrovel.Engineering.Oscilloscope.Contracts.Model.Data;
using Lanrovel.Engineering.Oscilloscope.Contracts.Model.Oscillogram;
using Lanrovel.Oscilloscope2.Implementations.Model.Data;
using Math = Lanrovel.Oscilloscope2.Common.Math;

namespace Lanrovel.Oscilloscope2.Implementations.Model.Oscillogram
{
    internal class ScaledVariableSignalSource : IConfigurableScaling, IScaledVariableSignalSource
    {
        /// <summary>
        /// The doubleNumberSet.
        /// </summary>
        private static INumberSet _doubleNumberSet;

        #region private properties

        /// <summary>
        /// Limits, Offset and Factor start null and Numerator, Denominator and AfterComma start 0;
        /// the limits must be assigned, directly or through ResetScaling, before Scale or UnScale.
        /// </summary>
        public ScaledVariableSignalSource(string name, INumberSet numberSet, IVariableAddress address)
        {
            Name = name;
            NumberSet = numberSet;
            Address = address;
            Unit = string.Empty;
            // Defaults to true; Clone carries the current value over.
            ConfigureScalingAfterUpload = true;
        }

        /// <summary>
        /// Clones the signal source object.
        /// </summary>
        /// <returns>The cloned signal source.</returns>
        public virtual ISignalSource Clone()
        {
            return new ScaledVariableSignalSource(Name, NumberSet, Address as IVariableAddress)
            {
                Parent = Parent,
                LowerLimit = LowerLimit,
                UpperLimit = UpperLimit,
                DefaultLowerLimit = DefaultLowerLimit,
                DefaultUpperLimit = DefaultUpperLimit,
                DefaultUnit = DefaultUnit,
                OriginalLowerLimit = OriginalLowerLimit,
                OriginalUpperLimit = OriginalUpperLimit,
                Numerator = Numerator,
                Denominator = Denominator,
                AfterComma = AfterComma,
                Unit = Unit,
                Offset = Offset,
                Factor = Factor,
                ChannelType = ChannelType,
                ScalingParameterAddress = ScalingParameterAddress,
                ConfigureScaling = ConfigureScaling,
                IsConfigurationEnabled = IsConfigurationEnabled,
                ConfigureScalingAfterUpload = ConfigureScalingAfterUpload
            };
        }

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
        /// Numerator, Denominator, Offset and Factor only feed InternalScale, which ResetScaling
        /// uses to derive the default limits.
        /// </summary>
        public int Numerator
        {
            get;
            set;
        }

        public int Denominator
        {
            get;
            set;
        }

        /// <summary>
        /// Passed with every scaled result to Math.Round; UnScale does not use it.
        /// </summary>
        public int AfterComma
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

            double originalRange = OriginalUpperLimit.ToDouble() - OriginalLowerLimit.ToDouble();
            double scaledRange = UpperLimit.ToDouble() - LowerLimit.ToDouble();
            double valueRatio = scaledRange * unscaledNumber.ToDouble() / originalRange;
            // Same span ratio as the other sources, then passed to Math.Round with AfterComma.
            // Example: spans 200 and 1000, raw 500 gives 200 × 500 / 1000 = 100 before rounding.
            return Math.Round(DoubleNumberSet.CreateNumber(valueRatio), AfterComma);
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

            double originalRange = OriginalUpperLimit.ToDouble() - OriginalLowerLimit.ToDouble();
            double scaledRange = UpperLimit.ToDouble() - LowerLimit.ToDouble();
            double valueRatio = originalRange * scaledNumber.ToDouble() / scaledRange;
            // Only the span ratio is inverted; there is no rounding, and Offset and Factor are not
            // used. Equal LowerLimit and UpperLimit give Infinity or NaN.
            return OriginalLowerLimit.NumberSet.CreateNumber(valueRatio);
        }

        /// <summary>
        /// Notifies about a changed property.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        #endregion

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
        /// Resets the source's scaling (lower and upper limit and unit) to the
        /// respective default values.
        /// </summary>
        public void ResetScaling()
        {
            // Order matters: the defaults must be computed before LowerLimit and UpperLimit copy
            // them. Unit is reset to DefaultUnit, like the other sources.
            OriginalLowerLimit = NumberSet.MinValue;
            OriginalUpperLimit = NumberSet.MaxValue;

            DefaultLowerLimit = InternalScale(NumberSet.MinValue);
            DefaultUpperLimit = InternalScale(NumberSet.MaxValue);

            LowerLimit = DefaultLowerLimit;
            UpperLimit = DefaultUpperLimit;
            Unit = DefaultUnit;
        }

        private INumber InternalScale(INumber unscaledNumber)
        {
            // default = ((raw × Numerator / Denominator) + Offset) × Factor, then Math.Round with
            // AfterComma; Offset is added before Factor applies. Example: raw 1000, Numerator 1,
            // Denominator 10, Offset 5, Factor 2 gives (100 + 5) × 2 = 210.
            return Math.Round(DoubleNumberSet.CreateNumber(unscaledNumber).Mul(Numerator).Div(Denominator).Add(Offset).Mul(Factor), AfterComma);
        }

        public ConfigureScaling ConfigureScaling { get; set; }
        public bool ConfigureScalingAfterUpload { get; set; }
        public bool IsConfigurationEnabled { get; set; }

        private static INumberSet DoubleNumberSet
        {
            get
            {
                // Created on first use and shared by every instance of this class.
                return _doubleNumberSet ?? (_doubleNumberSet = new DoubleNumberSet());
            }
        }

        public INumber Offset { get; set; }
        public INumber Factor { get; set; }
        public IAddress ScalingParameterAddress { get; set; }
        public byte ChannelType { get; set; }

        public bool UpdateScalingValues()
        {
            // Returns false when no ConfigureScaling callback is set; otherwise the callback's
            // result, with this source passed in.
            return ConfigureScaling != null && ConfigureScaling(this);
        }
    }
}
