/*
 * An oscillogram that passes its channels to the base class and also carries the name of its file
 * and the signal sources read with it, both settable after construction.
 */
using Lanrovel.Engineering.Oscilloscope.Contracts.Model.Oscillogram;

namespace Lanrovel.Oscilloscope2.Implementations.Model.Oscillogram
{
    /// <summary>
    /// An oscillogram read from a file.
    /// </summary>
    internal sealed class ArchivedOscillogram : Oscillogram, IArchivedOscillogram
    {
        public ArchivedOscillogram(IChannelCollection channels) : base(channels)
        {
        }

        public string FileName { get; set; }

        public ISignalSourceCollection SignalSources { get; set; }
    }
}
