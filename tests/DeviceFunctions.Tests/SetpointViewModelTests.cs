/*
 * Follows the status messages the setpoint view model sends through the device's remote control.
 * Each Fake routes calls by member name, with get_ and add_ naming property getters and event
 * subscriptions, so the test captures the mode and setpoint handlers and lists every FireStatus
 * message. Nothing is sent for a mode change before Initialize; after it the three messages arrive
 * in order.
 */
using System;
using System.Collections.Generic;
using Lanrovel.Engineering.ManualDeviceControl.Functions.ConstantSetpoint;
using Lanrovel.Engineering.ManualDeviceControl.Functions.ConstantSetpoint.Gui.MovementExecution.ViewModel;
using Lanrovel.Engineering.ManualDeviceControl.Main.Services.Contracts;
using Lanrovel.Engineering.ManualDeviceControl.Main.Services.EventArguments;
using Lanrovel.Engineering.ManualDeviceControl.Strategies.Contracts;
using Lanrovel.Engineering.ManualDeviceControl.Strategies.Contracts.Setpoint;
using Xunit;

namespace DeviceFunctions.Tests
{
    public class SetpointViewModelTests
    {
        [Fact]
        public void ShownViewReportsTheModeAndTheRunningSetpoint()
        {
            var messages = new List<string>();
            var remoteControl = Fake<IRemoteControl>.Create((m, a) => { if (m == "FireStatus") messages.Add(((StatusMessageEventArguments)a[0]).Message); return null; });
            var deviceInfo = Fake<IDeviceInformation>.Create((m, a) => m == "get_Control" ? remoteControl : null);
            EventHandler<SetpointValueChangedEventArgs> setpointChanged = null;
            var strategyInfo = Fake<ISetpointInfo>.Create((m, a) =>
            {
                if (m == "add_SetpointValueChanged") setpointChanged += (EventHandler<SetpointValueChangedEventArgs>)a[0];
                return m == "get_SetpointUnit" ? "Hz" : m == "get_SetpointFormat" ? "0.0" : null;
            });
            EventHandler<OperationModeEventArgs> modeChanged = null;
            var mode = DeviceOperationMode.Off;
            var controller = Fake<IFunctionController>.Create((m, a) =>
            {
                if (m == "add_OperationModeChanged") modeChanged += (EventHandler<OperationModeEventArgs>)a[0];
                // The mode is boxed on each call, so the getter always returns the latest value of
                // the local variable.
                return m == "get_StrategyInfo" ? strategyInfo : m == "get_DeviceInfo" ? deviceInfo : m == "get_OperationMode" ? (object)mode : null;
            });
            var viewModel = new SetpointViewModel();
            viewModel.SetMovementFunction(controller);

            mode = DeviceOperationMode.ReadyToRun;
            // Throws if SetMovementFunction did not subscribe, since the captured handler would
            // still be null.
            modeChanged(controller, new OperationModeEventArgs(mode, false, null));
            Assert.Empty(messages);
            viewModel.Initialize();
            mode = DeviceOperationMode.Running;
            modeChanged(controller, new OperationModeEventArgs(mode, false, null));
            // With format 0.0 and unit Hz the setpoint 50 is shown as 50.0 Hz.
            setpointChanged(strategyInfo, new SetpointValueChangedEventArgs(50, SetpointMode.Velocity));

            Assert.Equal(new[] { "READY TO RUN", "RUNNING", "Setpoint frequency is 50.0 Hz" }, messages);
        }
    }
}
