using Lanrovel.Model.Device;

namespace Lanrovel.Engineering.Device.Contracts.Services
{
    /// <summary>
    /// Starts and stops the optical tracking (blinking LED) of a device, through its optical tracking strategy.
    /// </summary>
    public interface IOpticalTracking
    {
        bool HasOpticalTracking(IDevice device);

        /// <summary>Starts the tracking for the time in seconds.</summary>
        object StartOpticalTracking(IDevice device, ushort trackTime);

        object StopOpticalTracking(IDevice device);
    }
}
