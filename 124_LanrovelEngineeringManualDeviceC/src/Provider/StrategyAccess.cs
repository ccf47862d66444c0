/*
 * Looks up a device's strategies through the device strategy manager and turns them into what
 * manual control uses. GetAxes and GetControllerStateAccess answer directly. GetMovements is a
 * lazy iterator that builds one controller for each strategy the device supports, and each
 * controller gets the shared request callback. Without a strategy manager, the methods give empty
 * sequences or null.
 */
using System;
using System.Collections.Generic;
using JetBrains.Annotations;
using Lanrovel.Engineering.Device.Contracts.Services;
using Lanrovel.Engineering.Device.Contracts.Strategies;
using Lanrovel.Engineering.ManualDeviceControl.Functions.ConstantSetpoint.Process;
using Lanrovel.Engineering.ManualDeviceControl.Functions.OpenLoop.Process;
using Lanrovel.Engineering.ManualDeviceControl.Functions.ReversingDrive.Process;
using Lanrovel.Engineering.ManualDeviceControl.Functions.RotationIndication.Process;
using Lanrovel.Engineering.ManualDeviceControl.Main.Services;
using Lanrovel.Engineering.ManualDeviceControl.Main.Services.Contracts;
using Lanrovel.Engineering.ManualDeviceControl.Main.Services.EventArguments;
using Lanrovel.Engineering.ManualDeviceControl.Strategies.Contracts;
using Lanrovel.Engineering.ManualDeviceControl.Strategies.Contracts.OpenLoop;
using Lanrovel.Engineering.ManualDeviceControl.Strategies.Contracts.RotationIndication;
using Lanrovel.Engineering.ManualDeviceControl.Strategies.Contracts.Setpoint;
using Lanrovel.Engineering.ManualDeviceControl.Strategies.Contracts.ReversingDrive;
using Lanrovel.Model.Device;
using IControllerState = Lanrovel.Engineering.Device.Contracts.Strategies.IControllerState;

namespace Lanrovel.Engineering.ManualDeviceControl.Main.Implementations.Engine.Provider
{
    internal class StrategyAccess: IStrategyAccess
    {
        /// <summary>
        /// May be null, in which case every lookup below finds no strategy.
        /// </summary>
        private readonly IDeviceStrategyManager? deviceStrategyManager;
        /// <summary>
        /// Passed to every controller built in GetMovements; ManualRemoteControl supplies its
        /// FireRequest here.
        /// </summary>
        private readonly Action<RequestControlEventArguments>? requestCallback;

        public StrategyAccess(Action<RequestControlEventArguments> requestCallback, IDeviceStrategyManager? deviceStrategyManager)
        {
            this.deviceStrategyManager = deviceStrategyManager;
            this.requestCallback = requestCallback;
        }
        
        /// <inheritdoc />
        public IEnumerable<AxisInfo> GetAxes(IDevice? device)
        {
            if (device == null)
            {
                return [];
            }

            // IAxisDetector takes precedence. A detector with null Axes gives an empty list
            // instead of falling through to IManualControl.
            if (this.deviceStrategyManager?.GetStrategy<IAxisDetector>(device) is { } detector1)
            {
                return detector1.Axes ?? [];
            }


            // Falls back to a manual-control strategy's axis collection, when it has one.
            if (this.deviceStrategyManager?.GetStrategy<IManualControl>(device) is { } detector2)
            {
                return detector2.Axes?.Axes ?? [];
            }

            return [];
        }

        /// <inheritdoc />
        public IControllerState? GetControllerStateAccess(IDevice? device)
        {
            // A null device or a missing manager both give null.
            return device is not null ? this.deviceStrategyManager?.GetStrategy<IControllerState>(device) : null;
        }

        /// <inheritdoc />
        public IEnumerable<IDeviceFunction> GetMovements(IDeviceInformation device)
        {
            // Strategies are queried only as the sequence is enumerated. Each one found adds a
            // controller in this fixed order, so a device with all six strategies gets six
            // functions.
            if (this.deviceStrategyManager?.GetStrategy<IManualControl>(device.Device) is { } detector1)
            {
                yield return new Lanrovel.Engineering.ManualDeviceControl.Functions.RotationIndication.Process.Controller(device, detector1, this.requestCallback);
            }

            if (this.deviceStrategyManager?.GetStrategy<IManualSetFrequency>(device.Device) is { } detector2)
            {
                // The frequency, torque and PID setpoint strategies all use the ConstantSetpoint
                // controller.
                yield return new Lanrovel.Engineering.ManualDeviceControl.Functions.ConstantSetpoint.Process.Controller(device, detector2, this.requestCallback);
            }

            if (this.deviceStrategyManager?.GetStrategy<IManualSetTorque>(device.Device) is { } detector3)
            {
                yield return new Lanrovel.Engineering.ManualDeviceControl.Functions.ConstantSetpoint.Process.Controller(device, detector3, this.requestCallback);
            }

            if (this.deviceStrategyManager?.GetStrategy<IManualPIDSetpoint>(device.Device) is { } detector4)
            {
                yield return new Lanrovel.Engineering.ManualDeviceControl.Functions.ConstantSetpoint.Process.Controller(device, detector4, this.requestCallback);
            }

            if (this.deviceStrategyManager?.GetStrategy<IManualMOLProfile>(device.Device) is { } detector5)
            {
                // IManualMOLProfile maps to the OpenLoop controller.
                yield return new Lanrovel.Engineering.ManualDeviceControl.Functions.OpenLoop.Process.Controller(device, detector5, this.requestCallback);
            }

            if (this.deviceStrategyManager?.GetStrategy<ITestMovement>(device.Device) is { } detector6)
            {
                // ITestMovement is served by the ReversingDrive controller.
                yield return new Lanrovel.Engineering.ManualDeviceControl.Functions.ReversingDrive.Process.Controller(device, detector6, this.requestCallback);
            }
        }
    }
}
