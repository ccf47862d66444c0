/*
 * A signal source for a single member of a bit field, adding a text for its bit.
 */
using Lanrovel.Engineering.Oscilloscope.Contracts.Model.Data;

namespace Lanrovel.Engineering.Oscilloscope.Contracts.Model.Oscillogram
{
    public interface IBitFieldMemberSignalSource : ISignalSource
    {
        string BitText { get; }
    }
}
