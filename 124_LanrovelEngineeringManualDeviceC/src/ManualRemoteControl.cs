/*
 * Acts as a singleton remote control that hands out one DeviceInformation per device id and keeps
 * it until disposal. The strategy access, tracing and display provider are fetched from
 * SystemManager only on first use. Functions built through the strategy access report control
 * requests through FireRequest, which raises ControlRequest. Status messages are traced and then
 * raised through Status. One lock on the device cache guards both lookup and disposal.
 */
using System;
using System.Collections.Generic;
using JetBrains.Annotations;
using Lanrovel.Engineering.ApplicationLogic.Contracts.Services;
using Lanrovel.Engineering.Device.Contracts.Services;
using Lanrovel.Engineering.ManualDeviceControl.Functions.ConstantSetpoint.Process;
using Lanrovel.Engineering.ManualDeviceControl.Functions.ReversingDrive.Process;
using Lanrovel.Engineering.ManualDeviceControl.Main.Implementations.Engine.Provider;
using Lanrovel.Engineering.ManualDeviceControl.Main.Services;
using Lanrovel.Engineering.ManualDeviceControl.Main.Services.Contracts;
using Lanrovel.Engineering.ManualDeviceControl.Main.Services.EventArguments;
using Lanrovel.Engineering.ManualDeviceControl.Strategies.Contracts.OpenLoop;
using Lanrovel.Engineering.ManualDeviceControl.Strategies.Contracts.RotationIndication;
using Lanrovel.Engineering.ManualDeviceControl.Strategies.Contracts.Setpoint;
using Lanrovel.Engineering.ManualDeviceControl.Strategies.Contracts.ReversingDrive;
using Lanrovel.Model.Device;
using Lanrovel.Engineering.ManualDeviceControl.Functions.OpenLoop.Process;
using ComponentNature = Lanrovel.Engineering;

namespace Lanrovel.Engineering.ManualDeviceControl.Main.Implementations.Engine
{
    [PublicAPI]
    [Component(ComponentNature.LifetimeType.Singleton)]
    public class ManualRemoteControl : IRemoteControl
    {
        /// <summary>
        /// Keyed by device id, with the empty string standing for a null id.
        /// </summary>
        private readonly Dictionary<string, DeviceInformation> devices;
        private readonly Lazy<IDeviceDisplayInfoProvider> displayProvider;
        private readonly Lazy<StrategyAccess> strategyAccess;
        private readonly Lazy<ITracing> tracing;

        public ManualRemoteControl()
        {
            this.devices = new();
            // FireRequest is handed to StrategyAccess as its callback, so every function it builds
            // raises ControlRequest on this instance.
            this.strategyAccess = new(() => new StrategyAccess(this.FireRequest, SystemManager.GetService<IDeviceStrategyManager>()));
            this.tracing = new(() => SystemManager.GetTracing(this));
            this.displayProvider = new(SystemManager.GetService<IDeviceDisplayInfoProvider>);
        }

        /// <inheritdoc />
        public event EventHandler<RequestControlEventArguments> ControlRequest;

        /// <inheritdoc />
        public event EventHandler<StatusMessageEventArguments> Status;

        public bool IsDisposed { get; private set; }

        /// <inheritdoc />
        public void Dispose()
        {
            // This is the same lock GetDeviceInformation takes, and the IsDisposed check makes a
            // second Dispose return at once.
            lock (this.devices)
            {
                if (IsDisposed)
                {
                    return;
                }

                IsDisposed = true;

                foreach (DeviceInformation device in this.devices.Values)
                {
                    device.Dispose();
                }

                this.devices.Clear();
            }
        }

        /// <inheritdoc />
        public void FireStatus(StatusMessageEventArguments e)
        {
            // Error, Fatal and Reason are traced as errors and Warning as a warning; Info and any
            // other type are traced as info.
            switch (e.MessageType)
            {
                case StatusMessageType.Error:
                case StatusMessageType.Fatal:
                case StatusMessageType.Reason:
                    this.tracing.Value?.Error(e.Message);
                    break;
                case StatusMessageType.Info:
                    this.tracing.Value?.Info(e.Message);
                    break;
                case StatusMessageType.Warning:
                    this.tracing.Value?.Warn(e.Message);
                    break;
                default:
                    this.tracing.Value?.Info(e.Message);
                    break;
            }

            // Subscribers are notified only after the message has been traced.
            this.Status?.Invoke(this, e);
        }

        /// <inheritdoc />
        public IDeviceInformation GetDeviceInformation(IDevice device)
        {
            if (device is null)
            {
                return null;
            }

            // All devices whose Id is null share the single entry stored under the empty string.
            string id = device.Id ?? "";
            lock (this.devices)
            {
                // Only the first call for an id builds a DeviceInformation. Later calls with that
                // id get the same instance back, even when they pass a different IDevice object.
                if (!this.devices.ContainsKey(id))
                {
                    this.devices.Add(id, new DeviceInformation(this, device, this.strategyAccess.Value, this.displayProvider.Value));
                }

                return this.devices[id];
            }
        }

        private void FireRequest(RequestControlEventArguments e)
        {
            this.ControlRequest?.Invoke(this, e);
        }
    }
}
