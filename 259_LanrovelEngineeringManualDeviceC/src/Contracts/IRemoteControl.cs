/*
 * Disposable service contract that builds device information for a device, reports whether it has
 * been disposed, and publishes control-request and status events. FireStatus takes the same
 * argument type that the Status event carries.
 */
using System;
using Lanrovel.Engineering.ManualDeviceControl.Main.Services.EventArguments;
using Lanrovel.Model.Device;

namespace Lanrovel.Engineering.ManualDeviceControl.Main.Services.Contracts
{
    [Service]
    public interface IRemoteControl : IDisposable
    {
        #region  Properties and Indexers

        bool IsDisposed { get; }

        #endregion


        #region  Public Members (methods)

        void FireStatus(StatusMessageEventArguments e);

        IDeviceInformation GetDeviceInformation(IDevice device);

        #endregion


        #region  Public Members (Events)

        event EventHandler<RequestControlEventArguments> ControlRequest;


        event EventHandler<StatusMessageEventArguments> Status;

        #endregion
    }
}
