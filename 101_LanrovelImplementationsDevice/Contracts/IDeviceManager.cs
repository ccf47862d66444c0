using Lanrovel.Model.Device;

namespace Lanrovel.Engineering.Device.Contracts.Services
{
    /// <summary>
    /// Device-wide actions.
    /// </summary>
    public interface IDeviceManager
    {
        void RestartDevice(IDevice device);
    }
}
