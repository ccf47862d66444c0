/*
 * A signal source collection that also records a settable file name.
 */
namespace Lanrovel.Engineering.Oscilloscope.Contracts.Model.Oscillogram
{
    public interface IExternalSignalSourceCollection : ISignalSourceCollection
    {
        string FileName { get; set; }
    }
}
