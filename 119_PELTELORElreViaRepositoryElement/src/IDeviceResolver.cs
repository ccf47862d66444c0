/*
 * Declares a released contract mapping a string key to a device identification.
 */
namespace PELTELOR.ElreVia.RepositoryElementsResolver
{
	[PELTELOR.ElreVia.Core.Components.ReleasedInterface]
    public interface IDeviceResolver
    {
        PELTELOR.ElreVia.Core.Device.IDeviceIdentification GetDeviceIdentification(string stKey);
    }
}
