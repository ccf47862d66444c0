using System;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Windows.Input;
using Lanrovel.Engineering.ManualDeviceControl.Strategies.Contracts.ReversingDrive;
using Lanrovel.Engineering.ManualDeviceControl.Functions.ReversingDrive;
using Lanrovel.Engineering.ManualDeviceControl.Gui.Common;
using Lanrovel.Engineering.ManualDeviceControl.Main.Services;
using Lanrovel.Engineering.ManualDeviceControl.Main.Services.Contracts;
using Lanrovel.Engineering.ManualDeviceControl.Main.Services.EventArguments;
using Lanrovel.Engineering.ManualDeviceControl.Main.Services.Exceptions;

namespace Lanrovel.Engineering.ManualDeviceControl.Functions.ReversingDrive.Gui.MovementExecution
{
	/// <summary>
	/// Binding view model for reversing drive page/dialog.
	/// </summary>
	[SuppressMessage("Major Code Smell", "S2674:Return values from \"Read\" should be used", Justification = "False rule result - caused by OnPropertyChanged()-parameter populated by nameof(Control)")]
	internal class ReversingDriveViewModel : ViewModelBase, IDisposable
	{
		private const float RevolutionsDefault = 1.0f;
		private const int SpeedDefault = 60;
		private IFunctionController control;
		private IAxisInformation currentAxis;
		private bool isDisplayed = false;
		private bool isRunningClockWise;
		private bool isRunningCounterClockWise;
		private float revolutions;
		private IConditionResult[] runConditionResults;
		private bool showClockwiseHint;
		private bool showDirectionHint;
		private int speed;

		/// <summary>
		/// Constructor.
		/// </summary>
		public ReversingDriveViewModel()
		{
			// Create commands.
			StartMovementCommand = new RelayCommand(_ => StartMovement(), null);
			StopMovementCommand = new RelayCommand(_ => StopMovement(), null);
			ExitCommand = new RelayCommand(_ => Exit(), null);
		}

		/// <summary>
		/// Gets a value indicating whether button exit movement can be enabled (true) or not (false).
		/// </summary>
		public bool ButtonExitEnable => !IsBusy;

		/// <summary>
		/// Gets a value indicating whether start movement button can be enabled (true) or not (false).
		/// </summary>
		public bool ButtonStartEnable => !IsBusy && control?.OperationMode == DeviceOperationMode.ReadyToRun;

		/// <summary>
		/// Gets a value indicating whether stop movement button can be enabled (true) or not (false).
		/// </summary>
		public bool ButtonStopEnable => !IsBusy && control?.OperationMode == DeviceOperationMode.Running;

		/// <summary>
		/// Gets information about current axis.
		/// </summary>
		public IAxisInformation CurrentAxis
		{
			get => currentAxis;
			protected set
			{
				// ShowAxisName is derived from the axis, so it is raised only when the axis
				// reference actually changes.
				if (SetProperty(ref currentAxis, value))
				{
					OnPropertyChanged(nameof(ShowAxisName));
				}
			}
		}

		/// <summary>
		/// Gets the name of the currently used Device.
		/// </summary>
		public virtual string DeviceName => control?.DeviceInfo?.DeviceDisplayName;

		/// <summary>
		/// Gets or sets a value whether the device should run in a loop.
		/// If true, the start button will not be disabled after the movement is complete.
		/// </summary>
		public bool DoRepeat
		{
			get => control?.IsRepeatMode ?? false;
			set
			{
				// Skipping equal values avoids writing the controller and raising a notification
				// for a no-op; without a controller the setter does nothing and the getter reports
				// false.
				if (value == DoRepeat || control == null)
					return;

				control.IsRepeatMode = value;
				OnPropertyChanged(nameof(DoRepeat));
			}
		}

		/// <summary>
		/// Gets the command which goes back to referencing page.
		/// </summary>
		public ICommand ExitCommand { get; }

		/// <summary>
		/// Gets a value indicating whether the view should show that at least one precondition has an invalid status.
		/// </summary>
		/// <returns>True, if at least one precondition is invalid; otherwise, false.</returns>
		public virtual bool HasInvalidConditions => RunConditionResults?.Any(c => c.IsOk == false) == true;

		/// <summary>
		/// Gets a value indicating whether the view should show that all preconditions have a valid status.
		/// </summary>
		public virtual bool HasNoInvalidConditions => !HasInvalidConditions;

		/// <summary>
		/// Gets a value indicating whether the function is busy with a command which is currently executed. At that time, new commands can not be executed.
		/// </summary>
		public virtual bool IsBusy { get; private set; }

		/// <summary>
		/// Gets a value indicating whether the view should visualize positive directions from left to right.
		/// True: left-to-right; False: right-to-left
		/// </summary>
		public bool IsClockwiseHint
		{
			get => showClockwiseHint;
			protected set => SetProperty(ref showClockwiseHint, value);
		}

		/// <summary>
		/// Gets a value indicating whether movement is executed in clock wise direction.
		/// </summary>
		public bool IsRunningClockWise
		{
			get => isRunningClockWise;
			protected set => SetProperty(ref isRunningClockWise, value);
		}

		/// <summary>
		/// Gets a value indicating whether movement is executed in counter clock wise direction.
		/// </summary>
		public bool IsRunningCounterClockWise
		{
			get => isRunningCounterClockWise;
			protected set => SetProperty(ref isRunningCounterClockWise, value);
		}

		/// <summary>
		/// Gets the value of Revolutions.
		/// </summary>
		public float Revolutions
		{
			get => revolutions;
			set
			{
				var target = value;
				// The controller may adjust the requested value; the adjusted value is stored, and
				// a rejected request leaves the old value and raises no change notification.
				if (control?.SetRevolutions(ref target) ?? false)
				{
					SetProperty(ref revolutions, target);
				}
			}
		}

		/// <summary>
		/// Gets results of run condition evaluation.
		/// </summary>
		public IConditionResult[] RunConditionResults
		{
			get => runConditionResults;
			protected set
			{
				// Unchanged results skip the refresh; a new array refreshes HasInvalidConditions
				// and the button states via UpdateBinding.
				if (!SetProperty(ref runConditionResults, value))
					return;

				UpdateBinding();
			}
		}

		/// <summary>
		/// Gets a value indicating whether the current axis definition should be displayed on the UI.
		/// </summary>
		public bool ShowAxisName => !string.IsNullOrWhiteSpace(currentAxis?.DisplayName);

		/// <summary>
		/// Gets a value indicating whether the hint about movement direction should be visible.
		/// </summary>
		public bool ShowDirectionHint
		{
			get => showDirectionHint;
			protected set => SetProperty(ref showDirectionHint, value);
		}

		/// <summary>
		/// Gets or sets the value of movement speed in revolutions per second.
		/// </summary>
		public int Speed
		{
			get => speed;
			set
			{
				var target = value;
				// Without a controller the value cannot be validated, so Speed stays unchanged;
				// SetSpeed may replace the request with the value it accepts.
				if (control == null || !control.SetSpeed(ref target))
					return;

				SetProperty(ref speed, target);
				// The hints follow the sign of the accepted speed: 0 hides the hint, positive
				// shows left-to-right, negative right-to-left.
				ShowDirectionHint = speed != 0;
				IsClockwiseHint = speed > 0;
			}
		}

		/// <summary>
		/// Gets the command which starts the execution of start movement, connected with control@GuiMovementExecution.
		/// </summary>
		public ICommand StartMovementCommand { get; }

		/// <summary>
		/// Gets the command which stops the execution of start movement, connected with control@GuiMovementExecution.
		/// </summary>
		public ICommand StopMovementCommand { get; }

		/// <summary>
		/// Release all managed resources.
		/// </summary>
		public void Dispose()
		{
			// Handlers were attached only to a non-null controller, so there is nothing to detach
			// otherwise. The controller itself is not disposed here.
			if (control == null)
			{
				return;
			}

			control.PreconditionsChanged -= OnPreconditionsChanged;
			control.OperationModeChanged -= OnOperationModeChanged;
			control.DirectionChanged -= OnDirectionChanged;
		}

		/// <summary>
		/// Initialize view model together with view initialization.
		/// </summary>
		public void Initialize()
		{
			// Set before UpdateStatusText, which posts a status only while the view is displayed.
			isDisplayed = true;
			UpdateFromController();
			UpdateBinding();
			UpdateStatusText();
		}

		/// <summary>
		/// This gets called when the view leaves view area.
		/// </summary>
		public void OnLeaving()
		{
			// Cleared first so later mode changes no longer post "ready/running" texts for a view
			// that is gone.
			isDisplayed = false;
			control?.ResetState();
		}

		/// <summary>
		/// Sets the axis for which the Strategy is loaded.
		/// </summary>
		/// <param name="axis">Definition of the axis information.</param>
		public void SetAxis(IAxisInformation axis)
		{
			CurrentAxis = axis;
		}

		/// <summary>
		/// Sets the function implementation.
		/// </summary>
		/// <param name="c">The controller to use.</param>
		public void SetMovementFunction(IFunctionController c)
		{
			// Detach from the previous controller so its events no longer reach this view model
			// after replacement.
			if (control != null)
			{
				control.PreconditionsChanged -= OnPreconditionsChanged;
				control.OperationModeChanged -= OnOperationModeChanged;
				control.DirectionChanged -= OnDirectionChanged;
			}

			control = c;

			if (control != null)
			{
				control.PreconditionsChanged += OnPreconditionsChanged;
				control.OperationModeChanged += OnOperationModeChanged;
				control.DirectionChanged += OnDirectionChanged;

				// Pulls direction, speed and revolutions once; the events cover later changes
				// only.
				UpdateFromController();
			}

			// Runs even for a null controller so bindings reflect the cleared state.
			UpdateBinding();
		}

		/// <summary>
		/// Releases the OnlyOneAxisControl and terminates the RemoteControlSession.
		/// </summary>
		private void Exit()
		{
			control?.ReleaseAsync(null);
		}

		/// <summary>
		/// Event handler which is called when movement direction changes.
		/// </summary>
		/// <param name="sender">Event sender</param>
		/// <param name="e">Event argument (contains new value)</param>
		private void OnDirectionChanged(object sender, MovementDirectionEventArgs e)
		{
			// Any direction other than CW or CCW clears both flags.
			IsRunningClockWise = e.Direction == MovementDirection.Clockwise;
			IsRunningCounterClockWise = e.Direction == MovementDirection.CounterClockwise;
		}

		/// <summary>
		/// Event handler which is called when operation mode changes.
		/// </summary>
		/// <param name="sender">Event sender</param>
		/// <param name="e">Event parameters (contains new value)</param>
		private void OnOperationModeChanged(object sender, OperationModeEventArgs e)
		{
			// run the handler on the UI thread
			Synchronize(() =>
			{
				// IsBusy is set before UpdateBinding so the button enable states are computed from
				// the new value.
				IsBusy = e.IsBusy;
				UpdateBinding();
				UpdateStatusText();

				var messageType = StatusMessageType.Info;
				string text = null;
				// An InvalidOperationModeException is reported as an info message with no text,
				// not as an error.
				if (e.Error != null && e.Error is not InvalidOperationModeException)
				{
					messageType = StatusMessageType.DeviceError;
					text = e.Error.GetFullExceptionText();
				}

				// Sent after UpdateStatusText, so an error message follows the plain status text.
				control?.DeviceInfo?.Control?.FireStatus(new StatusMessageEventArguments(text, control?.OperationMode, messageType, e.Error));
			});
		}

		/// <summary>
		/// Called when preconditions have been checked by the strategy. Causes the view to show the checked preconditions.
		/// </summary>
		/// <param name="sender">Event sender</param>
		/// <param name="e">Event parameters (contains new value)</param>
		private void OnPreconditionsChanged(object sender, PreconditionsChangedEventArguments e)
		{
			// Only run-condition results are shown; other precondition checks are ignored here.
			if (e.IsRunCondition)
				RunConditionResults = e.Results;
		}
		/// <summary>
		/// Starts the strategy and therefore the movement.
		/// </summary>
		private void StartMovement()
		{
			control?.StartAsync();
		}

		/// <summary>
		/// Stops the strategy and therefore the movement.
		/// </summary>
		private void StopMovement()
		{
			try
			{
				control?.StopAsync();
			}
			catch (ObjectDisposedException)
			{
				// ignore - command sets / resets it.
			}
		}

		/// <summary>
		/// Updates property values respective to what properties are changed and need to be redisplayed.
		/// </summary>
		private void UpdateBinding()
		{
			OnPropertyChanged(nameof(HasInvalidConditions));
			OnPropertyChanged(nameof(HasNoInvalidConditions));
			OnPropertyChanged(nameof(DeviceName));
			OnPropertyChanged(nameof(ButtonStartEnable));
			OnPropertyChanged(nameof(ButtonStopEnable));
			OnPropertyChanged(nameof(ButtonExitEnable));
			OnPropertyChanged(nameof(ShowDirectionHint));
			OnPropertyChanged(nameof(IsClockwiseHint));
			OnPropertyChanged(nameof(IsRunningClockWise));
			OnPropertyChanged(nameof(IsRunningCounterClockWise));
			OnPropertyChanged(nameof(Speed));
			OnPropertyChanged(nameof(Revolutions));
			OnPropertyChanged(nameof(DoRepeat));
			OnPropertyChanged(nameof(IsBusy));
		}

		/// <summary>
		/// Updates the display with current values from controller.
		/// </summary>
		private void UpdateFromController()
		{
			if (control == null)
			{
				return;
			}

			var direction = control.CurrentDirection;

			IsRunningClockWise = direction == MovementDirection.Clockwise;
			IsRunningCounterClockWise = direction == MovementDirection.CounterClockwise;

			var s = control.GetSpeed();
			// A controller speed of 0 is replaced by 60 here, so the screen never opens with a
			// zero speed and hidden direction hint.
			if (s == 0)
			{
				s = SpeedDefault;
			}

			// Goes through the setter so the controller validates the default and the hints
			// update.
			Speed = s;

			var r = control.GetRevolutions();
			// Exact 0.0f comparison is intended: only an unset value falls back to 1.0 revolution.
			if (r == 0.0f)
			{
				r = RevolutionsDefault;
			}

			Revolutions = r;
		}

		/// <summary>
		/// Updates status message in the info area.
		/// </summary>
		private void UpdateStatusText()
		{
			if (!isDisplayed)
			{
				return;
			}

			string text;
			switch (control?.OperationMode)
			{
				case DeviceOperationMode.ReadyToRun:
					text = TextData.StatusReadyToRun;
					break;
				case DeviceOperationMode.Running:
					text = TextData.StatusRunning;
					break;
				case DeviceOperationMode.RunningConditionCheck:
					text = TextData.StatusNotReadyToRun;
					break;
				// Other modes or no controller leave the current status text unchanged.
				default:
					return;
			}

			control?.DeviceInfo?.Control?.FireStatus(new StatusMessageEventArguments(text, null, StatusMessageType.Info, null));
		}
	}
}
