/*
 * Lets a device load application signal sources from raw byte content.
 */
namespace Lanrovel.Engineering.Oscilloscope.Contracts.Model.Device
{
    public interface IExternalApplicationSignalSourceSupport
    {
        void LoadApplicationSignalSources(byte[] content);
    }
}
