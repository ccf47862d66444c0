using System;
using Lanrovel.Engineering.MonitorWindowManager.Contracts.Model;
using Lanrovel.Engineering.Parameter.Contracts.Model;
using Lanrovel.Model.Device;

namespace Lanrovel.Engineering.MonitorWindowManager.Contracts.Services
{
    public interface IMonitorWindowManager
    {
        /// <summary>
        /// Raised to make subscribed monitor windows refresh with the parameters in the event data.
        /// </summary>
        event EventHandler<UpdateMonitorEventArgs> UpdateMonitorWindow;

        /// <summary>
        /// Gets the parameters shown in the device's monitor windows.
        /// </summary>
        ReadOnlyCollection<IParameter> GetMonitorParameters(IDevice device);

        /// <summary>
        /// Stores the parameters shown in the device's monitor windows.
        /// </summary>
        void SetMonitorParameters(IDevice device, ReadOnlyCollection<IParameter> parameters);

        /// <summary>
        /// Raised when a device's monitor parameters were stored.
        /// </summary>
        event EventHandler<DeviceEventArgs> MonitorParametersChanged;
    }
}
