/*
 * Declares how device strategies are reached: a device's axes, its controller state and the
 * movement functions for a device information object, with null devices accepted by the first two.
 */
using System.Collections.Generic;
using JetBrains.Annotations;
using Lanrovel.Engineering.Device.Contracts.Strategies;
using Lanrovel.Engineering.ManualDeviceControl.Main.Services.Contracts;
using Lanrovel.Engineering.ManualDeviceControl.Strategies.Contracts;
using Lanrovel.Model.Device;

namespace Lanrovel.Engineering.ManualDeviceControl.Main.Implementations.Engine.Provider
{
    [PublicAPI]
    public interface IStrategyAccess
    {
        IEnumerable<AxisInfo>? GetAxes(IDevice? device);

        IControllerState? GetControllerStateAccess(IDevice? device);

        IEnumerable<IDeviceFunction> GetMovements(IDeviceInformation device);
    }
}
