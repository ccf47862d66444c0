using Lanrovel.Model.Device;

namespace Lanrovel.Engineering.Device.Contracts.Services
{
    /// <summary>
    /// Keeps the safe torque off state of the devices; the observation strategies report it.
    /// </summary>
    public interface ISTOState
    {
        void NotifySTOStateChanged(IDevice device, AxisSTOState newSTOState);
    }
}
