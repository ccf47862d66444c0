/*
 * Pairs a process-data signal description with the bit offset and bit length where it sits. All
 * three values are set once in the constructor and exposed as read-only properties.
 */
using Iodd.Abstractions;
using Lanrovel.Engineering.IoLink.Contracts.Services;
using Lanrovel.Engineering.Parameter.Contracts.Model;
using Lanrovel.Engineering.Parameter.Contracts.Services;
namespace Engineering.Implementations.IoLink
{
    internal class SignalDescriptionWrapper
    {
        internal SignalDescriptionWrapper(int bitOffset, int bitLength, PdiSignalDescription signalDescription)
        {
            BitOffset = bitOffset;
            BitLength = bitLength;
            SignalDescription = signalDescription;
        }

        internal int BitOffset
        { get; }

        internal int BitLength
        { get; }

        internal PdiSignalDescription SignalDescription
        { get; }
    }
}
