/*
 * A scalable signal source with configurable scaling that also exposes a read-only ProjectId.
 */
using System.Runtime.CompilerServices;
using Lanrovel.Engineering.Oscilloscope.Contracts.Model.Data;

namespace Lanrovel.Engineering.Oscilloscope.Contracts.Model.Oscillogram
{
    public interface IIec1131VariableSignalSource : IScalableSignalSource, IConfigurableScaling
    {
        uint ProjectId { get; }
    }
}
