/*
 * Runs a timed manual movement for one device function: the user picks a speed, an electrical
 * current and an execution time, StartMovement asks the controller to start, and on success two
 * timers begin, one refreshing the elapsed time display and a one-shot that calls StopMovement
 * when the chosen time runs out. The controller's OperationModeChanged and PreconditionsChanged
 * events feed busy state, run-condition results and status messages back in, and UpdateBinding
 * re-raises the computed properties the buttons depend on. SetMovementFunction has to come before
 * Initialize, because Initialize reads speed values and current data from the controller. Most
 * timer and controller callbacks pass through Synchronize before setting bound properties.
 */
namespace Lanrovel.Engineering.ManualDeviceControl.Functions.RotationIndication.Gui.MovementExecution.ViewModel
{

    using System;
    using System.Linq;
    using System.Timers;
    using System.Windows.Controls;
    using System.Windows.Input;

    using Lanrovel.Engineering.ManualDeviceControl.Functions.RotationIndication.Gui.MovementExecution.Resources;
    using Lanrovel.Engineering.ManualDeviceControl.Gui.Common;
    using Lanrovel.Engineering.ManualDeviceControl.Main.Services;
    using Lanrovel.Engineering.ManualDeviceControl.Main.Services.Contracts;
    using Lanrovel.Engineering.ManualDeviceControl.Main.Services.EventArguments;
    using Lanrovel.Engineering.ManualDeviceControl.Main.Services.Exceptions;

    internal class MovementStateViewModel
        : ViewModelBase, IDisposable
    {

        /// <summary>
        /// Fallback clamp limits for SelectedSpeed, used only when no controller is set.
        /// </summary>
        private const double MaxSpeed = 10000d;

        private const double MinSpeed = -10000d;

        /// <summary>
        /// Repeating timer on the default System.Timers interval (100 ms); each tick recomputes
        /// CurrentExecutionSpan from startedTimestamp.
        /// </summary>
        private readonly Timer animationTimer;

        /// <summary>
        /// Its Interval is the only store for SelectedExecutionTime, so the chosen time and the
        /// stop timer cannot disagree.
        /// </summary>
        private readonly Timer stopMovementTimer;

        private IFunctionController control;

        private IAxisInformation currentAxis;

        private TimeSpan currentExecutionSpan;

        private string displayText;

        private string electricalCurrentUnit;

        private double electricalMaxCurrent;

        private bool isBusy;

        /// <summary>
        /// Set by Initialize and cleared by OnLeaving; it only gates UpdateStatusText.
        /// </summary>
        private bool isDisplayed;

        private IConditionResult[] runConditionResults;

        private double selectedElectricalCurrent;

        private double selectedSpeed;

        private bool showElectricalCurrent;

        private bool showLoadElectricalCurrentProgress;

        private DateTime startedTimestamp;

        /// <summary>
        /// Net count of view validation errors; Start is enabled only while it is zero.
        /// </summary>
        private int validationErrorCount;

        public MovementStateViewModel()
        {
            this.startedTimestamp = DateTime.UtcNow;

            this.StartMovementCommand = new RelayCommand(this.StartMovement);
            this.StopMovementCommand = new RelayCommand(this.StopMovement);
            this.ExitCommand = new RelayCommand(this.ExecuteExit);

            // AutoReset false makes it fire once per Start, so a movement is stopped once after
            // the chosen time.
            this.stopMovementTimer = new Timer { AutoReset = false, Enabled = false };
            this.stopMovementTimer.Elapsed += this.OnStopTimerElapsed;

            this.animationTimer = new Timer();
            this.animationTimer.Elapsed += this.OnAnimationTimerElapsed;

            // The timer starts at 100 ms, so selecting the first entry (1 s) differs and writes
            // Interval = 1000.
            this.SelectedExecutionTime = this.ExecutionTimes.First();
        }

        /// <summary>
        /// Empty without a controller, so Initialize's FirstOrDefault then yields 0.
        /// </summary>
        public double[] AvailableSpeedValues => this.control?.GetSpeedValues() ?? System.Array.Empty<double>();

        public bool ButtonExitEnable => !this.IsBusy && !this.ShowLoadElectricalCurrentProgress;

        /// <summary>
        /// The nullable comparison is false when no controller is set, so Start stays disabled
        /// until one is attached and reports ReadyToRun.
        /// </summary>
        public bool ButtonStartEnable
            => this.IsValidControlContent
                && !this.IsBusy
                && this.control?.OperationMode == DeviceOperationMode.ReadyToRun
                && !this.ShowLoadElectricalCurrentProgress;

        public bool ButtonStopEnable
            => !this.IsBusy && this.control?.OperationMode == DeviceOperationMode.Running
                                       && !this.ShowLoadElectricalCurrentProgress;

        public IAxisInformation CurrentAxis
        {
            get => this.currentAxis;
            protected set
            {
                // ShowAxisName is derived from the axis, so it is re-raised only when the axis
                // actually changes.
                if (this.SetProperty(ref this.currentAxis, value))
                {
                    this.OnPropertyChanged(nameof(this.ShowAxisName));
                }
            }
        }

        public TimeSpan CurrentExecutionSpan
        {
            get => this.currentExecutionSpan;
            protected set => this.SetProperty(ref this.currentExecutionSpan, value);
        }

        public virtual string DeviceName => this.control?.DeviceInfo?.DeviceDisplayName;

        public string DisplayText
        {
            get => this.displayText;
            set => this.SetProperty(ref this.displayText, value);
        }

        public string ElectricalCurrentUnit
        {
            get => this.electricalCurrentUnit;
            protected set => this.SetProperty(ref this.electricalCurrentUnit, value);
        }

        public double ElectricalMaxCurrent
        {
            get => this.electricalMaxCurrent;
            protected set => this.SetProperty(ref this.electricalMaxCurrent, value);
        }

        /// <summary>
        /// False while running, yet SelectedSpeed still forwards changes to the controller in that
        /// state.
        /// </summary>
        public virtual bool EnableChangeSpeed => !this.ShowProgress;

        /// <summary>
        /// A new array on every read; the first entry, 1 second, is the default selection.
        /// </summary>
        public TimeSpan[] ExecutionTimes =>
            new TimeSpan[]
                {
                    TimeSpan.FromSeconds(1),
                    TimeSpan.FromSeconds(2),
                    TimeSpan.FromSeconds(5),
                    TimeSpan.FromSeconds(10),
                    TimeSpan.FromSeconds(30)
                };

        public ICommand ExitCommand { get; }

        /// <summary>
        /// Null results count as no invalid conditions.
        /// </summary>
        public virtual bool HasInvalidConditions => this.RunConditionResults?.Any(c => !c.IsOk) ?? false;

        public virtual bool HasNoInvalidConditions => !this.HasInvalidConditions;

        public virtual bool IsBusy
        {
            get => this.isBusy;
            private set
            {
                // Only a real change raises IsIdle and refreshes the dependent bindings.
                if (!this.SetProperty(ref this.isBusy, value))
                {
                    return;
                }

                this.OnPropertyChanged(nameof(this.IsIdle));
                this.UpdateBinding();
            }
        }

        public virtual bool IsIdle => !this.IsBusy;

        public IConditionResult[] RunConditionResults
        {
            get => this.runConditionResults;
            protected set
            {
                if (!this.SetProperty(ref this.runConditionResults, value))
                {
                    return;
                }

                this.UpdateBinding();
            }
        }

        public double SelectedElectricalCurrent
        {
            get => this.selectedElectricalCurrent;
            // Clamped to [0, ElectricalMaxCurrent]: with max 5, 7 stores 5 and -1 stores 0; before
            // current data arrives the max is 0, so any value stores 0.
            set => this.SetProperty(
                ref this.selectedElectricalCurrent,
                Math.Max(0, Math.Min(value, this.ElectricalMaxCurrent)));
        }

        public TimeSpan SelectedExecutionTime
        {
            // Reads the stop timer's interval back instead of a field.
            get => TimeSpan.FromMilliseconds(this.stopMovementTimer.Interval);
            set
            {
                if (value == this.SelectedExecutionTime)
                {
                    return;
                }

                this.stopMovementTimer.Interval = value.TotalMilliseconds;
                this.OnPropertyChanged(nameof(this.SelectedExecutionTime));
            }
        }

        public double SelectedSpeed
        {
            get => this.selectedSpeed;
            set
            {
                // Clamp to the controller's range, e.g. min -3000 and max 3000 turn 5000 into
                // 3000; only a changed value while running is sent to the device.
                double minSpeed = this.control?.MinSpeed ?? MinSpeed;
                double determinedValue = Math.Min(
                    this.control?.MaxSpeed ?? MaxSpeed,
                    Math.Max(minSpeed, value));

                if (this.SetProperty(ref this.selectedSpeed, determinedValue) && this.ShowProgress)
                {
                    this.control?.SetSpeed(this.selectedSpeed);
                }
            }
        }

        public bool ShowAxisName => !string.IsNullOrWhiteSpace(this.currentAxis?.DisplayName);

        public virtual bool ShowElectricalCurrent
        {
            get => this.showElectricalCurrent;
            private set => this.SetProperty(ref this.showElectricalCurrent, value);
        }

        public virtual bool ShowLoadElectricalCurrentProgress
        {
            get => this.showLoadElectricalCurrentProgress;
            private set
            {
                if (this.SetProperty(ref this.showLoadElectricalCurrentProgress, value))
                {
                    this.UpdateBinding();
                }
            }
        }

        /// <summary>
        /// True only while the controller reports Running; drives the Stop button, speed editing
        /// and live speed updates.
        /// </summary>
        public virtual bool ShowProgress => this.control?.OperationMode == DeviceOperationMode.Running;

        public virtual string SpeedUnit => this.control?.GetSpeedUnit();

        public ICommand StartMovementCommand { get; }

        public ICommand StopMovementCommand { get; }

        private bool IsValidControlContent => this.validationErrorCount == 0;

        /// <summary>
        /// Stops, detaches and disposes both timers before detaching controller events; the
        /// controller itself is not disposed here.
        /// </summary>
        public void Dispose()
        {
            this.stopMovementTimer.Stop();
            this.stopMovementTimer.Elapsed -= this.OnStopTimerElapsed;
            this.stopMovementTimer.Dispose();

            this.animationTimer.Stop();
            this.animationTimer.Elapsed -= this.OnAnimationTimerElapsed;
            this.animationTimer.Dispose();

            if (this.control == null)
            {
                return;
            }

            this.control.PreconditionsChanged -= this.OnPreconditionsChanged;
            this.control.OperationModeChanged -= this.OnOperationModeChanged;
        }

        public void HandleValidationError(ValidationErrorEventArgs e)
        {
            // Added increments; any other action decrements, so the count follows the view's
            // add/remove pairs.
            if (e.Action == ValidationErrorEventAction.Added)
            {
                this.validationErrorCount++;
            }
            else
            {
                this.validationErrorCount--;
            }

            this.OnPropertyChanged(nameof(this.ButtonStartEnable));

            // A validation error while running stops the movement at once.
            if (!this.IsValidControlContent && this.ShowProgress)
            {
                this.StopMovement(null);
            }
        }

        public void Initialize()
        {
            this.isDisplayed = true;
            this.UpdateBinding();
            this.UpdateStatusText();
            // First positive speed offered, or 0 when none is.
            this.SelectedSpeed = this.AvailableSpeedValues.FirstOrDefault(c => c > 0);
            this.SelectedExecutionTime = this.ExecutionTimes.First();
            this.ShowElectricalCurrent = false;
            // Set before the request so all three buttons stay disabled until the current data
            // arrives; with no controller the callback never runs and they stay disabled.
            this.ShowLoadElectricalCurrentProgress = true;

            this.control?.GetElectricalCurrentData(
                e =>
                    this.Synchronize(
                        () =>
                        {
                            this.ShowLoadElectricalCurrentProgress = false;
                            this.ShowElectricalCurrent = e.IsSupported;
                            // The max is set before SelectedElectricalCurrent so LastCurrent is
                            // clamped against the new limit; in the other order it would be
                            // clamped against the old one, 0 on first load.
                            this.ElectricalMaxCurrent = e.MaxCurrent;
                            this.ElectricalCurrentUnit = e.Unit;
                            this.SelectedElectricalCurrent = e.LastCurrent;
                        }));
        }

        public void OnLeaving()
        {
            this.isDisplayed = false;
        }

        public void SetAxis(IAxisInformation axis)
        {
            this.CurrentAxis = axis;
        }

        public void SetMovementFunction(IFunctionController c)
        {
            // Detach from the previous controller first so its events no longer reach this view
            // model; null is accepted.
            if (this.control != null)
            {
                this.control.PreconditionsChanged -= this.OnPreconditionsChanged;
                this.control.OperationModeChanged -= this.OnOperationModeChanged;
            }

            this.control = c;

            if (this.control != null)
            {
                this.control.PreconditionsChanged += this.OnPreconditionsChanged;
                this.control.OperationModeChanged += this.OnOperationModeChanged;
            }
        }

        private void ExecuteExit(object p)
        {
            this.control?.ReleaseAsync(null);
        }

        private void OnAnimationTimerElapsed(object sender, ElapsedEventArgs e)
        {
            this.Synchronize(
                () =>
                {
                    // Elapsed time since the successful start, e.g. started 2.5 s ago gives
                    // 00:00:02.5.
                    this.CurrentExecutionSpan = DateTime.UtcNow.Subtract(this.startedTimestamp);
                });
        }

        private void OnOperationModeChanged(object sender, OperationModeEventArgs e)
        {
            this.Synchronize(
                () =>
                {
                    this.IsBusy = e.IsBusy;
                    // IsBusy only refreshes bindings when it changes; this call covers a mode
                    // change with unchanged busy state.
                    this.UpdateBinding();
                    this.UpdateStatusText();

                    // Once the controller leaves Running, for example after a device error, both
                    // timers are stopped so the stop timer does not fire later.
                    if (this.animationTimer.Enabled && this.control?.OperationMode != DeviceOperationMode.Running)
                    {
                        this.animationTimer.Stop();
                        this.stopMovementTimer.Stop();
                    }

                    StatusMessageType type = StatusMessageType.Info;
                    string message = null;
                    // A null error or an InvalidOperationModeException is reported as Info with no
                    // message; any other error becomes DeviceError with its full exception text.
                    if (e.Error != null && !(e.Error is InvalidOperationModeException))
                    {
                        type = StatusMessageType.DeviceError;
                        message = e.Error.GetFullExceptionText();
                    }

                    this.control?.DeviceInfo?.Control
                        ?.FireStatus(new StatusMessageEventArguments(message, this.control?.OperationMode, type, e.Error));
                });
        }

        private void OnPreconditionsChanged(object sender, PreconditionsChangedEventArguments e)
        {
            // Only run-condition results are kept; other precondition updates are ignored.
            if (!e.IsRunCondition)
            {
                return;
            }

            this.RunConditionResults = e.Results;
        }

        private void OnStopTimerElapsed(object sender, ElapsedEventArgs e)
        {
            this.StopMovement(null);
        }

        private void StartMovement(object p)
        {
            // Timers start only in the success callback, so a failed start leaves them stopped
            // with the display at zero.
            this.CurrentExecutionSpan = TimeSpan.Zero;

            this.control?.StartAsync(this.SelectedSpeed, this.SelectedElectricalCurrent, () =>
                {
                    try
                    {
                        this.startedTimestamp = DateTime.UtcNow;
                        this.animationTimer.Start();
                        this.stopMovementTimer.Start();
                    }

                    // ReSharper disable EmptyGeneralCatchClause
                    catch (ObjectDisposedException)
                    {
                    }

                    // ReSharper restore EmptyGeneralCatchClause
                });
        }

        private void StopMovement(object p)
        {
            // Used by the Stop button, the stop timer and validation errors; timers stop before
            // the controller is asked to stop.
            try
            {
                this.CurrentExecutionSpan = TimeSpan.Zero;
                this.animationTimer.Stop();
                this.stopMovementTimer.Stop();
                this.control?.StopAsync();
            }

            // ReSharper disable EmptyGeneralCatchClause
            catch (ObjectDisposedException)
            {
            }

            // ReSharper restore EmptyGeneralCatchClause
        }

        /// <summary>
        /// Re-raises every computed property that depends on controller mode, busy state, run
        /// conditions or the loading flag, since none of them notify on their own.
        /// </summary>
        private void UpdateBinding()
        {
            this.OnPropertyChanged(nameof(this.SelectedSpeed));
            this.OnPropertyChanged(nameof(this.SpeedUnit));
            this.OnPropertyChanged(nameof(this.AvailableSpeedValues));
            this.OnPropertyChanged(nameof(this.DeviceName));
            this.OnPropertyChanged(nameof(this.HasInvalidConditions));
            this.OnPropertyChanged(nameof(this.HasNoInvalidConditions));
            this.OnPropertyChanged(nameof(this.ButtonStartEnable));
            this.OnPropertyChanged(nameof(this.ButtonStopEnable));
            this.OnPropertyChanged(nameof(this.ButtonExitEnable));
            this.OnPropertyChanged(nameof(this.ShowProgress));
            this.OnPropertyChanged(nameof(this.EnableChangeSpeed));
        }

        private void UpdateStatusText()
        {
            // While hidden, no status messages are sent.
            if (!this.isDisplayed)
            {
                return;
            }

            string statusText = null;
            // Other modes, or no controller, leave the text null and nothing is sent.
            switch (this.control?.OperationMode)
            {
                case DeviceOperationMode.RunningConditionCheck:
                    statusText = TextData.StatusNotReadyToRun;
                    break;

                case DeviceOperationMode.ReadyToRun:
                    statusText = TextData.StatusReadyToRun;
                    break;

                case DeviceOperationMode.Running:
                    statusText = TextData.StatusRunning;
                    break;
            }

            if (statusText == null)
            {
                return;
            }

            this.control?.DeviceInfo?.Control?.FireStatus(new StatusMessageEventArguments(statusText, null));
        }
    }

}
