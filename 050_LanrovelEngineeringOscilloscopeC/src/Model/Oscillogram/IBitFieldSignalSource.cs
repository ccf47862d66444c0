/*
 * A scalable signal source made of bit field members, held in a mutable collection that callers
 * can add to or remove from.
 */
using System.Collections.ObjectModel;

namespace Lanrovel.Engineering.Oscilloscope.Contracts.Model.Oscillogram
{
    public interface IBitFieldSignalSource : IScalableSignalSource
    {
        Collection<IBitFieldMemberSignalSource> BitFieldMembers { get; }
    }
}
