/*
 * Extends the scalable signal source with a list of bit-field member sources, and inherits its
 * scaling limits, unit and scaling math unchanged.
 */
using System.Collections.ObjectModel;
using Lanrovel.Engineering.Oscilloscope.Contracts.Model.Data;
using Lanrovel.Engineering.Oscilloscope.Contracts.Model.Oscillogram;

namespace Lanrovel.Oscilloscope2.Implementations.Model.Oscillogram
{
    internal class BitFieldSignalSource : ScalableSignalSource, IBitFieldSignalSource
    {
        public BitFieldSignalSource(string name, INumberSet numberSet, IAddress address, INumber defaultLowerLimit, INumber defaultUpperLimit, string defaultUnit)
            : base(name, numberSet, address, defaultLowerLimit, defaultUpperLimit, defaultUnit)
        {
            // Starts empty, and the property has no setter, so callers fill or edit this one
            // collection instance rather than replacing it.
            BitFieldMembers = new Collection<IBitFieldMemberSignalSource>();
        }

        public Collection<IBitFieldMemberSignalSource> BitFieldMembers { get; }
    }
}
