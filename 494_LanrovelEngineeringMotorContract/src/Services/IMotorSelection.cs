using Lanrovel.Engineering;
using Lanrovel.Model.Device;

namespace Lanrovel.Engineering.Motor.Contracts.Services
{
    /// <summary>
    /// Service which is responsible for showing motor selection dialog
    /// </summary>
    [Service]
    public interface IMotorSelection
    {
        /// <summary>
        /// Show motor selection dialog
        /// </summary>
        /// <param name="device">The device.</param>
        void ShowMotorSelection(IDevice device);
    }
}
