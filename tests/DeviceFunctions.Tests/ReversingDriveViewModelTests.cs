/*
 * Binds the reversing drive view model to a hand-written function controller. It checks that the
 * start button follows the controller's operation mode, that the start command starts the
 * controller, and that direction events drive the running flags. The controller records only
 * whether StartAsync was called; its other members return fixed values or do nothing.
 */
using System;
using Lanrovel.Engineering.ManualDeviceControl.Functions.ReversingDrive;
using Lanrovel.Engineering.ManualDeviceControl.Functions.ReversingDrive.Gui.MovementExecution;
using Lanrovel.Engineering.ManualDeviceControl.Main.Services.Contracts;
using Lanrovel.Engineering.ManualDeviceControl.Main.Services.EventArguments;
using Lanrovel.Engineering.ManualDeviceControl.Strategies.Contracts.ReversingDrive;
using Xunit;

namespace DeviceFunctions.Tests
{
    public class ReversingDriveViewModelTests
    {
        [Fact]
        public void ReadyModeEnablesStartAndTheCommandStartsTheController()
        {
            var controller = new Controller();
            var viewModel = new ReversingDriveViewModel();
            viewModel.SetMovementFunction(controller);
            // Right after binding, with no mode event raised yet, start is disabled.
            Assert.False(viewModel.ButtonStartEnable);

            // The property and the raised event both carry ReadyToRun, so the view model sees the
            // same mode whichever one it reads.
            controller.OperationMode = DeviceOperationMode.ReadyToRun;
            controller.RaiseMode(new OperationModeEventArgs(DeviceOperationMode.ReadyToRun, false, null));
            Assert.True(viewModel.ButtonStartEnable);
            viewModel.StartMovementCommand.Execute(null);
            Assert.True(controller.Started);

            // A counter-clockwise direction event sets only the counter-clockwise flag, although
            // the controller's CurrentDirection stays None.
            controller.RaiseDirection(MovementDirection.CounterClockwise);
            Assert.True(viewModel.IsRunningCounterClockWise);
            Assert.False(viewModel.IsRunningClockWise);
        }

        private sealed class Controller : IFunctionController
        {
            public event EventHandler<MovementDirectionEventArgs> DirectionChanged;

            public event EventHandler<OperationModeEventArgs> OperationModeChanged;

            public event EventHandler<PreconditionsChangedEventArguments> PreconditionsChanged;

            /// <summary>
            /// Set only by StartAsync, which is how the test sees that the start command reached
            /// the controller.
            /// </summary>
            public bool Started { get; private set; }

            public MovementDirection CurrentDirection => MovementDirection.None;

            public bool IsRepeatMode { get; set; }

            public string Description => "test";

            public IDeviceInformation DeviceInfo => null;

            public string DisplayName => "test";

            public DeviceOperationMode OperationMode { get; set; }

            public IFunctionGuiProvider UiProvider => null;

            public void RaiseMode(OperationModeEventArgs e) => this.OperationModeChanged?.Invoke(this, e);

            public void RaiseDirection(MovementDirection direction) => this.DirectionChanged?.Invoke(this, new MovementDirectionEventArgs(direction));

            public float GetRevolutions() => 1;

            public int GetSpeed() => 1;

            public void ResetState()
            {
            }

            /// <summary>
            /// Both setters accept any value, leave it unchanged and report success.
            /// </summary>
            public bool SetRevolutions(ref float value) => true;

            public bool SetSpeed(ref int value) => true;

            public void StartAsync() => this.Started = true;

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
