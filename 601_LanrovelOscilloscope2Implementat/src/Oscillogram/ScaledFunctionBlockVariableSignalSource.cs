using Lanrovel.Engineering.Oscilloscope.Contracts.Model.Oscillogram;

namespace Lanrovel.Oscilloscope2.Implementations.Model.Oscillogram
{
    /// <summary>
    /// A scaled function block variable signal source.
    /// </summary>
    internal class ScaledFunctionBlockVariableSignalSource : ScaledVariableSignalSource, IScaledFunctionBlockVariableSignalSource
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ScaledFunctionBlockVariableSignalSource"/> class.
        /// </summary>
        /// <param name="name">A human-readable description of the signal source.</param>
        /// <param name="numberSet">The signal's underlying number set.</param>
        /// <param name="address">The address (index and subindex) of the signal in the device.</param>
        public ScaledFunctionBlockVariableSignalSource(string name, Engineering.Oscilloscope.Contracts.Model.Data.INumberSet numberSet, IVariableAddress address)
            : base(name, numberSet, address)
        {
        }

        /// <summary>
        /// Clones the signal source object.
        /// </summary>
        /// <returns>The cloned signal source.</returns>
        public override ISignalSource Clone()
        {
            // Every settable property must be listed here; one left out falls back in the clone to
            // the base constructor's value, which is an empty Unit, true
            // ConfigureScalingAfterUpload, or the type's default. ConfigureScaling is copied as
            // the same delegate, so both objects call the same callback. The cast succeeds because
            // Address only comes from an IVariableAddress argument.
            return new ScaledFunctionBlockVariableSignalSource(Name, NumberSet, Address as IVariableAddress)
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
                FunctionBlockInstanceName = FunctionBlockInstanceName,
                FunctionBlockInstanceNumber = FunctionBlockInstanceNumber,
                FunctionBlockVariableName = FunctionBlockVariableName,
                ScalingParameterAddress = ScalingParameterAddress,
                ConfigureScaling = ConfigureScaling,
                IsConfigurationEnabled = IsConfigurationEnabled,
                ConfigureScalingAfterUpload = ConfigureScalingAfterUpload
            };
        }

        /// <summary>
        /// The function block instance name.
        /// </summary>
        public string FunctionBlockInstanceName { get; set; }

        /// <summary>
        /// The function block variable name.
        /// </summary>
        public string FunctionBlockVariableName { get; set; }

        /// <summary>
        /// The function block instance number.
        /// </summary>
        public int FunctionBlockInstanceNumber { get; set; }
    }
}
