/*
 * Runs the selected axis out and back through an ITestMovement strategy and tracks the cycle from
 * the strategy's SpeedChanged events. UpdateState turns each event's running flag and speed sign
 * into a direction. From the direction and the previous state it derives MovingOut, MovingBack,
 * TurningPoint or TurningPointHome, and raises DirectionChanged through SetDirection. When a
 * change reaches TurningPointHome in repeat mode, the next cycle is triggered. Revolutions and
 * speed are clamped to the strategy's borders before they are stored.
 */
using System;
using Lanrovel.Engineering.ManualDeviceControl.Functions.ReversingDrive.Gui.MovementExecution;
using Lanrovel.Engineering.ManualDeviceControl.Main.Services;
using Lanrovel.Engineering.ManualDeviceControl.Main.Services.Contracts;
using Lanrovel.Engineering.ManualDeviceControl.Main.Services.EventArguments;
using Lanrovel.Engineering.ManualDeviceControl.Main.Services.Movement;
using Lanrovel.Engineering.ManualDeviceControl.Strategies.Contracts;
using Lanrovel.Engineering.ManualDeviceControl.Strategies.Contracts.ReversingDrive;

namespace Lanrovel.Engineering.ManualDeviceControl.Functions.ReversingDrive.Process
{
	/// <summary>
	/// Reversing drive function: moves the selected axis the set revolutions out and back at the set
	/// speed through the device's test movement strategy, once or, in repeat mode, cycle after cycle.
	/// </summary>
	public class Controller : DeviceFunctionBase<ITestMovement>, IFunctionController
	{
		/// <summary>
		/// Shared by UpdateState, ResetState and StartAsync; it returns to Stopped before each
		/// start.
		/// </summary>
		private MovementState state = MovementState.Stopped;

		public Controller(IDeviceInformation deviceInfo, ITestMovement strategy, Action<RequestControlEventArguments> requestCallback)
			: base(strategy, deviceInfo, requestCallback)
		{
			Strategy.IsRunningChanged += OnIsRunningChanged;
			Strategy.SpeedChanged += OnSpeedChanged;
		}

		public event EventHandler<MovementDirectionEventArgs> DirectionChanged;

		/// <summary>
		/// Changed only in SetDirection, which raises DirectionChanged for every change.
		/// </summary>
		public MovementDirection CurrentDirection { get; private set; }

		public override string Description => DisplayName;

		public override string DisplayName => "Reversing drive";

		public bool IsRepeatMode { get; set; }

		public override bool GetIsAvailable()
		{
			return Strategy.IsSupported();
		}

		public override void Dispose()
		{
			Strategy.IsRunningChanged -= OnIsRunningChanged;
			Strategy.SpeedChanged -= OnSpeedChanged;
			// The strategy's own unsubscribe runs after both handlers are removed and before the
			// base dispose.
			Strategy.Unsubscribe();
			base.Dispose();
		}

		public float GetRevolutions()
		{
			return Strategy.GetRevolutions();
		}

		public int GetSpeed()
		{
			return Strategy.GetConfiguredSpeed();
		}

		public void ResetState()
		{
			state = MovementState.Stopped;
			// Raises DirectionChanged only if the direction was not already None.
			SetDirection(MovementDirection.None);
		}

		/// <summary>
		/// A value outside the strategy's borders is set to the nearest border, which is handed back.
		/// </summary>
		public bool SetRevolutions(ref float value)
		{
			Strategy.GetRevolutionBorders(out double min, out double max);
			// Example: with borders 1 to 10, a value of 12.5 becomes 10, the caller's variable is
			// set to 10, and the result is still true.
			value = (float)Math.Min(Math.Max(value, min), max);
			Strategy.SetRevolutions(value);
			return true;
		}

		/// <summary>
		/// A value outside the strategy's borders is set to the nearest border, which is handed back.
		/// </summary>
		public bool SetSpeed(ref int value)
		{
			Strategy.GetSpeedBorders(out int min, out int max);
			// Same clamping as for revolutions: with borders 100 to 3000, a value of 50 is stored
			// and handed back as 100.
			value = Math.Min(Math.Max(value, min), max);
			Strategy.SetConfiguredSpeed(value);
			return true;
		}

		public void StartAsync()
		{
			RunInThread(RunOption.SignalBusy, () =>
			{
				Validate(DeviceOperationMode.ReadyToRun);
				// Reset before Run, so a stop reported before the first movement cannot be read as
				// a turning point left over from the last run.
				state = MovementState.Stopped;
				Strategy.Run(SelectedAxisNumber, DisposeCancelToken);
			});
		}

		protected override IFunctionGuiProvider GetGuiProvider()
		{
			return new UiProvider<ReversingDriveControl>(this);
		}

		protected override void KeepAliveAction()
		{
			Strategy.KeepAlive(SelectedAxisNumber);
		}

		protected override void TakeControlAction()
		{
			Strategy.TakeControl(SelectedAxisNumber, DisposeCancelToken);
		}

		private void OnIsRunningChanged(object sender, IsRunningChangedEventArguments e)
		{
			int axis = e.Axis?.Number ?? SelectedAxisNumber;
			SetIsRunning(e.IsRunning, axis, Strategy.GetKeepAliveInterval(axis));
		}

		/// <summary>
		/// The sign of the speed gives the direction; in repeat mode the end of a cycle (back home)
		/// triggers the next one.
		/// </summary>
		private void OnSpeedChanged(object sender, SpeedChangedEventArgs e)
		{
			StateChangeFlags flags = UpdateState(e.IsRunning, e.Speed);
			// A cycle ends only on a real change into TurningPointHome; a repeated stop event
			// causes no state change and no new trigger.
			if (flags.HasFlag(StateChangeFlags.Movement) && state == MovementState.TurningPointHome && IsRepeatMode)
			{
				// Queued without SignalBusy, so triggering the next cycle does not signal busy.
				RunInThread(RunOption.None, Strategy.TriggerNextMovement);
			}
		}

		private StateChangeFlags UpdateState(bool isRunning, int speed)
		{
			// Example: running at -300 gives CounterClockwise, running at 300 gives Clockwise, and
			// a stop or a speed of 0 gives None.
			MovementDirection direction = !isRunning || speed == 0 ? MovementDirection.None : speed > 0 ? MovementDirection.Clockwise : MovementDirection.CounterClockwise;
			MovementState newState;
			if (direction == MovementDirection.Clockwise)
			{
				newState = MovementState.MovingOut;
			}
			else if (direction == MovementDirection.CounterClockwise)
			{
				newState = MovementState.MovingBack;
			}
			else if (state == MovementState.MovingOut)
			{
				newState = MovementState.TurningPoint;
			}
			else if (state == MovementState.MovingBack)
			{
				newState = MovementState.TurningPointHome;
			}
			else
			{
				// A stop in any other state keeps the state, so no Movement flag is set.
				newState = state;
			}

			// Movement and Direction are set independently; one event can set both, one of them,
			// or neither.
			StateChangeFlags flags = StateChangeFlags.None;
			if (newState != state)
			{
				state = newState;
				flags |= StateChangeFlags.Movement;
			}

			if (SetDirection(direction))
			{
				flags |= StateChangeFlags.Direction;
			}

			return flags;
		}

		private bool SetDirection(MovementDirection direction)
		{
			// An unchanged direction raises no event and returns false.
			if (direction == CurrentDirection)
			{
				return false;
			}

			CurrentDirection = direction;
			DirectionChanged?.Invoke(this, new MovementDirectionEventArgs(direction));
			return true;
		}
	}
}
