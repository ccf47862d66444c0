/*
 * An oscillogram that keeps a file name and its own signal source collection, both settable.
 */
namespace Lanrovel.Engineering.Oscilloscope.Contracts.Model.Oscillogram
{
    public interface IArchivedOscillogram : IOscillogram
    {
        string FileName { get; set; }
        ISignalSourceCollection SignalSources { get; set; }
    }
}
