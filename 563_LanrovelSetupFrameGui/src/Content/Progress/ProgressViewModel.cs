/*
 * Drives the main progress display during a setup run. Progress and log events update the step
 * name and progress value, and each progress event recomputes the header from the requested and
 * current states of the main packages. A one-second timer starts the first time the controller
 * supplies an estimate and then keeps refreshing the remaining time. The view also refreshes that
 * estimate whenever it becomes visible.
 */
using Lanrovel.Setup.Frame.Contracts;
using Lanrovel.Setup.Frame.Contracts.EventArguments;
using Lanrovel.Setup.Frame.Gui.Common.Events;

using Prism.Events;
using Prism.Mvvm;

using System;
using System.Linq;
using System.Timers;

namespace Lanrovel.Setup.Frame.Gui.Content.Progress {
    /// <summary>
    /// Defines the view model for the main progress display.
    /// </summary>
    public class ProgressViewModel : BindableBase {
        private readonly ISetupController controller;
        /// <summary>
        /// Ticks every 1000 ms but stays off until UpdateRemainingTime gets an estimate; Elapsed is
        /// raised on a thread-pool thread, not the UI thread.
        /// </summary>
        private readonly Timer timer;

        private string header;
        private bool isVisible;
        private int progressTotal;
        private TimeSpan remainingTime;
        private string stepName;

        /// <summary>
        /// Initializes a new instance of the 
        /// <see cref="ProgressViewModel" />
        /// class.
        /// </summary>
        /// <param name="eventAggregator">
        /// The <see cref="IEventAggregator" />.
        /// </param>
        /// <param name="controller">
        /// The <see cref="ISetupController" />.
        /// </param>
        public ProgressViewModel(IEventAggregator eventAggregator, ISetupController controller) {
            this.controller = controller;

            var threadOption = eventAggregator.GetValidThreadOption();

            _ = eventAggregator?.GetEvent<SetupControllerProgressEvent>()?.Subscribe(this.OnControllerProgress, threadOption);
            _ = eventAggregator?.GetEvent<SetupControllerLogEvent>()?.Subscribe(this.OnLog, threadOption);

            this.header = TextData.HeaderMixed;
            this.stepName = TextData.LabelStepnameStart;

            this.timer = new Timer(1000) { Enabled = false };
            this.timer.Elapsed += this.OnTimerElapsed;
        }

        /// <summary>
        /// Gets the header.
        /// </summary>
        public string Header {
            get => this.header;
            protected set => this.SetProperty(ref this.header, value);
        }

        /// <summary>
        /// Gets a value indicating whether the remaining time is visible.
        /// </summary>
        public bool IsRemainingTimeVisible => this.RemainingTime > TimeSpan.Zero;

        /// <summary>
        /// Gets or sets a value indicating whether the control is currently visible.
        /// </summary>
        public bool IsVisible {
            // Set by the control's Loaded and Unloaded handlers; becoming visible pulls a fresh
            // estimate at once instead of waiting for a timer tick.
            set {
                this.isVisible = value;

                if (this.isVisible) {
                    this.UpdateRemainingTime();
                }
            }

            get => this.isVisible;
        }

        /// <summary>
        /// Gets the progress.
        /// </summary>
        public int ProgressTotal {
            get => this.progressTotal;
            protected set => this.SetProperty(ref this.progressTotal, value);
        }

        /// <summary>
        /// Gets the remaining value.
        /// </summary>
        public TimeSpan RemainingTime {
            get => this.remainingTime;
            protected set {
                // Skipping unchanged values avoids three redundant notifications, since
                // IsRemainingTimeVisible and RemainingTimeText are derived from this value.
                if (value == this.remainingTime) return;
                this.remainingTime = value;

                this.RaisePropertyChanged(nameof(this.RemainingTime));
                this.RaisePropertyChanged(nameof(this.IsRemainingTimeVisible));
                // RemainingTimeText picks the largest unit that reaches one: 234 seconds gives
                // TotalHours 0.065 and TotalMinutes 3.9, so the minutes format receives 3.9.
                this.RaisePropertyChanged(nameof(this.RemainingTimeText));
            }
        }

        /// <summary>
        /// Gets the remaining time text.
        /// </summary>
        /// <value>
        /// The remaining time text.
        /// </value>
        public string RemainingTimeText => this.RemainingTime.TotalHours >= 1 ? string.Format(TextData.RemainingTimeHours, this.RemainingTime.TotalHours) : 
                            this.RemainingTime.TotalMinutes >= 1 ? string.Format(TextData.RemainingTimeMinutes, this.RemainingTime.TotalMinutes) : string.Format(TextData.RemainingTimeSeconds, this.RemainingTime.TotalSeconds);

        /// <summary>
        /// Gets the name of the running step.
        /// </summary>
        public string StepName {
            get => this.stepName;
            private set => this.SetProperty(ref this.stepName, value);
        }

        private void OnControllerProgress(ProgressEventArgs e) {

            // A blank package name leaves the previous step name in place, while the total
            // progress is always taken over.
            if (!string.IsNullOrWhiteSpace(e.CurrentPackageName)) {
                this.StepName = e.CurrentPackageName;
            }

            this.ProgressTotal = e.TotalProgress;

            this.SetHeaderText();
        }

        private void OnLog(LogEventArgs e) {

            // Only log entries flagged as steps with a non-blank message replace the step name, so
            // whichever of the two events arrives last decides what is shown.
            if (!e.Entry.ShowAsStep || string.IsNullOrWhiteSpace(e.Entry.Message))
                return;

            StepName = e.Entry.Message;
        }

        private void OnTimerElapsed(object sender, ElapsedEventArgs e) {
            this.UpdateRemainingTime();
        }

        private void SetHeaderText() {

            // Only main packages with a requested change are considered, each reduced to its
            // requested and current state.
            var action = this.controller.Content.Packages
                            .Where(c => c.RequestedState != RequestStateType.DoNothing && c.IsMainPackage())
                            .Select(c => new { req = c.RequestedState, cur = c.CurrentState })
                            .ToArray();

            // Checks run in priority order: install, then repair, then uninstall. For example, one
            // main package requested Current but already Installed, plus one requested Absent and
            // Installed, fails the first two tests and gives the remove header. If nothing
            // matches, the mixed header is used.
            if (action.Any(c => c.req == RequestStateType.Current && c.cur != PackageStateType.Installed)) { // install
                this.Header = TextData.HeaderInstall;
            } else if (action.Any(c => c.req == RequestStateType.Repair)) { // repair
                this.Header = TextData.HeaderRepair;
            } else if (action.Any(c => c.req == RequestStateType.Absent && c.cur == PackageStateType.Installed)) { // uninstall
                this.Header = TextData.HeaderRemove;
            } else {
                this.Header = TextData.HeaderMixed;
            }
        }

        private void UpdateRemainingTime() {
            // When the controller has no estimate, the timer and the displayed remaining time stay
            // as they were.
            if (controller.EstimatedRemainingTime(out var est)) {

                this.timer.Enabled = true;

                this.RemainingTime = est;
            }
        }
    }
}
