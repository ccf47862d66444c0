using System;
using Lanrovel.Model.Device;

namespace Lanrovel.Engineering.Device.Contracts.Services
{
    /// <summary>
    /// Keeps the drive fault state of the devices; the observation strategies report it.
    /// </summary>
    public interface IDriveFaultState
    {
        bool HasDriveFaultState(IDevice device);

        IDriveFaultResult GetDriveFaultState(IDevice device, bool useCache);

        void NotifyDriveFaultStateChanged(IDevice device, AxisDriveFaultState newDriveFaultState);

        event EventHandler<DriveFaultEventArgs> DriveFaultStateChanged;
    }
}
