using Lanrovel.Model.Device;

namespace Lanrovel.Engineering.Device.Contracts.Services
{
    /// <summary>
    /// Resets the pending error of an axis of a device, through the device family's reset error
    /// function strategy.
    /// </summary>
    public interface IResetError
    {
        bool CanResetError(IDevice device);

        /// <summary>The number of axes of the device whose errors can be reset.</summary>
        int GetAxis(IDevice device);

        bool ResetError(IDevice device, int axis);
    }
}
