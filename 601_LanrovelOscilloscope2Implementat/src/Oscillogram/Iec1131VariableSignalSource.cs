/*
 * A scalable signal source for a PLC variable that also carries a project id and an optional
 * scaling callback. UpdateScalingValues runs the callback only when configuration is enabled.
 * Clone rebuilds the source with all its scaling settings, the same callback and the same parent.
 */
using Lanrovel.Engineering.Oscilloscope.Contracts.Model.Data;
using Lanrovel.Engineering.Oscilloscope.Contracts.Model.Oscillogram;

namespace Lanrovel.Oscilloscope2.Implementations.Model.Oscillogram
{
    /// <summary>
    /// A scalable IEC 61131 variable of a PLC project.
    /// </summary>
    internal sealed class Iec1131VariableSignalSource : ScalableSignalSource, IIec1131VariableSignalSource
    {
        public Iec1131VariableSignalSource(uint projectId, string name, INumberSet numberSet, IVariableAddress address, INumber defaultLowerLimit, INumber defaultUpperLimit, string defaultUnit)
            : base(name, numberSet, address, defaultLowerLimit, defaultUpperLimit, defaultUnit)
        {
            ProjectId = projectId;
        }

        public uint ProjectId { get; }

        public ConfigureScaling ConfigureScaling { get; set; }

        public bool ConfigureScalingAfterUpload { get; set; }

        public bool IsConfigurationEnabled { get; set; }

        /// <summary>
        /// Runs the scaling callback, if there is one and configuration is enabled.
        /// </summary>
        public bool UpdateScalingValues()
        {
            // Short-circuits: with configuration disabled or no callback it returns false without
            // a call; otherwise it returns the callback's own result.
            return IsConfigurationEnabled && ConfigureScaling != null && ConfigureScaling(this);
        }

        public override ISignalSource Clone()
        {
            // Address is cast back to the variable address type the constructor takes; the clone
            // shares the parent collection and the callback with the original.
            return new Iec1131VariableSignalSource(ProjectId, Name, NumberSet, (IVariableAddress)Address, DefaultLowerLimit, DefaultUpperLimit, DefaultUnit)
            {
                Parent = Parent,
                LowerLimit = LowerLimit,
                UpperLimit = UpperLimit,
                Unit = Unit,
                OriginalLowerLimit = OriginalLowerLimit,
                OriginalUpperLimit = OriginalUpperLimit,
                ConfigureScaling = ConfigureScaling,
                ConfigureScalingAfterUpload = ConfigureScalingAfterUpload,
                IsConfigurationEnabled = IsConfigurationEnabled
            };
        }
    }
}
