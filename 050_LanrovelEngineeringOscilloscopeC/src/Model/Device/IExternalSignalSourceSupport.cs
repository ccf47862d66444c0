/*
 * Lets a device open an external signal source collection by name, which also carries a file name.
 */
using Lanrovel.Engineering.Oscilloscope.Contracts.Model.Oscillogram;

namespace Lanrovel.Engineering.Oscilloscope.Contracts.Model.Device
{
    public interface IExternalSignalSourceSupport
    {
        IExternalSignalSourceCollection OpenExternalSignalSourceCollection(string name);
    }
}
