using Lanrovel.Model.Device;

namespace Lanrovel.Engineering.Device.Contracts.Services
{
    /// <summary>
    /// The application that runs on a device.
    /// </summary>
    public interface IApplicationManager
    {
        IApplication GetApplication(IDevice device);

        bool ApplicationSupportedBy(IDevice device);

        IApplication InsertApplication(IApplicationDescription description, IDevice device);
    }
}
