/*
 * Contract pairing a device with a remote control and a display name, and listing that device's
 * axes and functions. StopAllBlocking, unlike the functions' stop methods, carries no Async name.
 */
using System;
using System.Collections.Generic;
using Lanrovel.Model.Device;

namespace Lanrovel.Engineering.ManualDeviceControl.Main.Services.Contracts
{
    public interface IDeviceInformation : IDisposable
    {
        #region  Properties and Indexers

        IRemoteControl Control { get; }


        IDevice Device { get; }


        string DeviceDisplayName { get; }

        #endregion


        #region  Public Members (methods)

        IEnumerable<IAxisInformation> GetAxisData();

        IEnumerable<IDeviceFunction> GetFunctions();
        void StopAllBlocking();

        #endregion
    }
}
