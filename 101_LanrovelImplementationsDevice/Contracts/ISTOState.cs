using System;
using Lanrovel.Model.Device;

namespace Lanrovel.Engineering.Device.Contracts.Services
{
    /// <summary>
    /// Keeps the safe torque off state of the devices; the observation strategies report it.
    /// </summary>
    public interface ISTOState
    {
        bool HasSTOState(IDevice device);

        ISTOStateResult GetSTOState(IDevice device, bool useCache);

        void NotifySTOStateChanged(IDevice device, AxisSTOState newSTOState);

        event EventHandler<STOStateEventArgs> STOStateChanged;
    }
}
