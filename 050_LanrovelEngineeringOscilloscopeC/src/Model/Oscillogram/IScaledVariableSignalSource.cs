/*
 * A variable signal source scaled by numerator, denominator, offset and factor. It also has an
 * AfterComma count, a scaling parameter address and a ChannelType byte.
 */
using Lanrovel.Engineering.Oscilloscope.Contracts.Model.Data;

namespace Lanrovel.Engineering.Oscilloscope.Contracts.Model.Oscillogram
{
    public interface IScaledVariableSignalSource : IVariableSignalSource, IConfigurableScaling
    {
        int Numerator { get; set; }
        int Denominator { get; set; }
        int AfterComma { get; set; }

        INumber Offset { get; set; }
        INumber Factor { get; set; }
        IAddress ScalingParameterAddress { get; set; }

        byte ChannelType { get; set; }
    }
}
