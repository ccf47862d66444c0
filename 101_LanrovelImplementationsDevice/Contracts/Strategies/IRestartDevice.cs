using Lanrovel.Model.Device;

namespace Lanrovel.Engineering.Device.Contracts.Strategies
{
    /// <summary>
    /// Restarts the device it was handed out for.
    /// </summary>
    public interface IRestartDevice
    {
        IDevice Device { get; set; }

        bool CanRestartDevice();

        void RestartDevice();
    }
}
