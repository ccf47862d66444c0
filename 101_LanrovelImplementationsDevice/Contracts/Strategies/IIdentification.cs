using System;
using Lanrovel.Engineering.Communication.Contracts.Model;
using Lanrovel.Model.Device;

namespace Lanrovel.Engineering.Device.Contracts.Strategies
{
    /// <summary>
    /// Tells whether the device behind the connection fits a device description (the identification
    /// service asks it for every candidate description) and reads the device's software version.
    /// </summary>
    public interface IIdentification : IConnectionStrategy
    {
        bool IsCompatible(IDeviceDescription deviceDescription);

        IResult<IConnection, Version> ReadSoftwareVersion();
    }
}
