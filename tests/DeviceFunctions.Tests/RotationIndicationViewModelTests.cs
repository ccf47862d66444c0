/*
 * Checks that the rotation view model enables its start button only once the controller reports
 * ReadyToRun, and that starting runs the first positive preset speed with the current the
 * controller reports. The test wires a hand-written controller into the view model, calls
 * Initialize, raises the mode change by hand and then executes the start command. The controller
 * records what StartAsync receives so the asserts can read it back.
 */
using System;
using Lanrovel.Engineering.ManualDeviceControl.Functions.RotationIndication;
using Lanrovel.Engineering.ManualDeviceControl.Functions.RotationIndication.Gui.MovementExecution.ViewModel;
using Lanrovel.Engineering.ManualDeviceControl.Main.Services.Contracts;
using Lanrovel.Engineering.ManualDeviceControl.Main.Services.EventArguments;
using Xunit;

namespace DeviceFunctions.Tests
{
    public class RotationIndicationViewModelTests
    {
        [Fact]
        public void StartRunsTheFirstPositivePresetWithTheLoadedCurrent()
        {
            var controller = new Controller();
            var viewModel = new MovementStateViewModel();
            viewModel.SetMovementFunction(controller);
            viewModel.Initialize();
            Assert.False(viewModel.ButtonStartEnable);

            // The property is set before the event is raised so that the view model sees
            // ReadyToRun whether it reads the event arguments or the controller.
            controller.OperationMode = DeviceOperationMode.ReadyToRun;
            controller.OperationModeChangedBy(new OperationModeEventArgs(DeviceOperationMode.ReadyToRun, false, null));
            Assert.True(viewModel.ButtonStartEnable);
            // Of the presets -50, 0, 50 and 80 the first above zero is 50, which is the speed
            // asserted below.
            viewModel.StartMovementCommand.Execute(null);

            Assert.Equal(50d, controller.StartedSpeed);
            Assert.Equal(2.5d, controller.StartedCurrent);
            viewModel.Dispose();
        }

        private sealed class Controller : IFunctionController
        {
            public event EventHandler<OperationModeEventArgs> OperationModeChanged;

            public event EventHandler<PreconditionsChangedEventArguments> PreconditionsChanged;

            public double? StartedSpeed { get; private set; }

            public double? StartedCurrent { get; private set; }

            public double MaxSpeed => 100;

            public double MinSpeed => -100;

            public string Description => "test";

            public IDeviceInformation DeviceInfo => null;

            public string DisplayName => "test";

            public DeviceOperationMode OperationMode { get; set; }

            public IFunctionGuiProvider UiProvider => null;

            public void OperationModeChangedBy(OperationModeEventArgs e) => this.OperationModeChanged?.Invoke(this, e);

            /// <summary>
            /// Calls back at once on the caller's thread, so the view model has the value as soon
            /// as it asks for it; the last argument, 2.5, is the current asserted in the test.
            /// </summary>
            public void GetElectricalCurrentData(Action<ElectricalCurrentInfo> callback) => callback(new ElectricalCurrentInfo(true, 10, "A", 2.5));

            public string GetSpeedUnit() => "rpm";

            public double[] GetSpeedValues() => new[] { -50d, 0d, 50d, 80d };

            public void SetSpeed(double speedValue)
            {
            }

            /// <summary>
            /// Records the arguments and never invokes successCallback, so the view model stays in
            /// whatever state it is in before a start succeeds.
            /// </summary>
            public void StartAsync(double speedValue, double electricalCurrent, Action successCallback)
            {
                this.StartedSpeed = speedValue;
                this.StartedCurrent = electricalCurrent;
            }

            public bool GetIsAvailable() => true;

            public void ReleaseAsync(Action done)
            {
            }

            public void SelectAsync(IAxisInformation axis)
            {
            }

            public void StopAsync()
            {
            }

            public void Dispose()
            {
            }
        }
    }
}
