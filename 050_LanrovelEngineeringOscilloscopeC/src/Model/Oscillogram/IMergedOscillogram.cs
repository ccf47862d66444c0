/*
 * An oscillogram that combines several others, exposed read-only. Each member oscillogram has a
 * long position that callers can read and set, keyed by that member.
 */
using System.Collections.ObjectModel;
using Lanrovel.Engineering.Oscilloscope.Contracts.Model.Data;

namespace Lanrovel.Engineering.Oscilloscope.Contracts.Model.Oscillogram
{
    public interface IMergedOscillogram : IOscillogram
    {
        ReadOnlyCollection<IOscillogram> MergedOscillograms { get; }

        long GetPosition(IOscillogram oscillogram);
        void SetPosition(IOscillogram oscillogram, long position);
    }
}
