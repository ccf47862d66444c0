using Lanrovel.Setup.Frame.Contracts;
using Lanrovel.Setup.Frame.Gui.Common;
using Lanrovel.Setup.Frame.Gui.Common.Events;
using Lanrovel.Setup.Frame.Gui.Contracts;
using Prism.Commands;
using Prism.Events;
using Prism.Mvvm;
using System;
using System.Diagnostics;
using System.Linq;
using System.Windows.Input;

namespace Lanrovel.Setup.Frame.Gui.Content.Finish
{
    /// <summary>
    /// Class FinishViewModel.
    /// Implements the <see cref="BindableBase" />
    /// </summary>
    /// <seealso cref="BindableBase" />
    public class FinishViewModel : BindableBase
    {
        /// <summary>
        /// May be null in the mockup; members that read it either guard or are overridden there.
        /// </summary>
        private readonly ISetupController controller;
        private readonly IDialogService dialogService;
        private readonly IEventAggregator eventAggregator;
        private readonly DelegateCommand showLogFileCommand;

        /// <summary>
        /// Backing field for Health; it stays at its default until OnLoaded reads the controller's
        /// health.
        /// </summary>
        private ProgressHealth health;

        /// <summary>
        /// Initializes a new instance of the <see cref="FinishViewModel"/> class.
        /// </summary>
        /// <param name="eventAggregator">The event aggregator.</param>
        /// <param name="controller">The controller.</param>
        /// <param name="dialogService">The dialog service.</param>
        public FinishViewModel(IEventAggregator eventAggregator, ISetupController controller, IDialogService dialogService)
        {
            this.controller = controller;
            this.dialogService = dialogService;
            this.eventAggregator = eventAggregator;
            this.showLogFileCommand = new DelegateCommand(this.OnShowLogFile);
        }

        /// <summary>
        /// Gets the good bye message.
        /// </summary>
        /// <value>The good bye message.</value>
        public virtual string GoodByeMessage => ((ISetupConfig)this.controller).Messages.GoodByeMessage;

        /// <summary>
        /// Gets a value indicating whether this instance has errors.
        /// </summary>
        /// <value><c>true</c> if this instance has errors; otherwise, <c>false</c>.</value>
        public bool HasErrors => this.Health.HasFlag(ProgressHealth.Error);

        /// <summary>
        /// Gets a value indicating whether [shows both the error and warning dialogs].
        /// </summary>
        /// <value><c>true</c> if this instance has errors or warnings; otherwise, <c>false</c>.</value>
        public bool HasErrorsOrWarnings => this.HasErrors || this.HasWarnings;

        /// <summary>
        /// Gets a value indicating whether this instance has warnings.
        /// </summary>
        /// <value><c>true</c> if this instance has warnings; otherwise, <c>false</c>.</value>
        public bool HasWarnings => this.Health.HasFlag(ProgressHealth.Warning);

        /// <summary>
        /// Gets the health.
        /// </summary>
        /// <value>The health.</value>
        public ProgressHealth Health { get => this.health; protected set => this.SetProperty(ref this.health, value); }

        /// <summary>
        /// Gets the log entries.
        /// </summary>
        /// <value>The log entries.</value>
        public virtual LogEntry[] LogEntries
        {
            get
            {
                // Only error and warning entries are requested, so informational logs never reach
                // the list.
                var logs = this.controller?.GetLogs(ProgressHealth.Error | ProgressHealth.Warning);
                // Sorted oldest first; a null controller or a null log result gives a null array,
                // not an empty one.
                return logs?.OrderBy(c => c.Timestamp).ToArray();
            }
        }

        /// <summary>
        /// Gets a value indicating whether [show goodbye message].
        /// </summary>
        /// <value><c>true</c> if [show goodbye message]; otherwise, <c>false</c>.</value>
        public virtual bool ShowGoodBye => !this.Health.HasFlag(ProgressHealth.Critical)
            && !this.Health.HasFlag(ProgressHealth.Error)
            && ((ISetupConfig)this.controller).Content.Packages.Where(c => c.IsMainPackage()).Any(c => c.RequestedState == RequestStateType.Install);

        /// <summary>
        /// Gets the show log folder command.
        /// </summary>
        /// <value>The show log file command.</value>
        public ICommand ShowLogFileCommand => this.showLogFileCommand;

        /// <summary>
        /// Gets a value indicating whether [show log links].
        /// </summary>
        /// <value><c>true</c> if [show log links]; otherwise, <c>false</c>.</value>
        public virtual bool ShowLogLinks => !((ISetupConfig)this.controller).SuppressUiFlags.HasFlag(Lanrovel.Setup.Frame.Contracts.Gui.ViewCompositionOptions.HideLogFileLink);

        /// <summary>
        /// Raises the <see cref="E:Loaded" /> event.
        /// </summary>
        public void OnLoaded()
        {
            // Mockup path: without a controller nothing is refreshed and no reboot prompt is
            // shown.
            if (this.controller == null) { return; }
            this.Health = ((ISetupConfig)this.controller).GetHealth();
            // These properties are computed from Health and have no setters, so the view must be
            // told to re-read them.
            this.RaisePropertyChanged(nameof(this.HasErrors));
            this.RaisePropertyChanged(nameof(this.HasWarnings));
            this.RaisePropertyChanged(nameof(this.HasErrorsOrWarnings));
            // LogEntries is rebuilt on every read, so this notification makes the list refetch
            // from the controller.
            this.RaisePropertyChanged(nameof(this.LogEntries));
            this.RaisePropertyChanged(nameof(this.ShowGoodBye));

            // A reboot that is already approved closes the window at once; otherwise the user is
            // asked first.
            if (this.controller.IsRebootRequired)
            {
                if (this.controller.IsRebootApproved)
                {
                    // Publishing GuiClosingEvent hands over to whatever subscriber ends the
                    // window.
                    this.eventAggregator?.GetEvent<GuiClosingEvent>()?.Publish();
                }
                else
                {
                    this.ShowRebootPopup();
                }
            }
        }

        private void OnShowLogFile()
        {
            // Whitespace or missing paths are skipped so explorer is never started with an empty
            // argument.
            if (!string.IsNullOrWhiteSpace(this.controller?.TempFolder))
            {
                Process.Start("explorer.exe", this.controller.TempFolder);
            }
        }

        /// <summary>
        /// Async void, because it is started from OnLoaded without awaiting; an exception here
        /// cannot be caught by the caller.
        /// </summary>
        private async void ShowRebootPopup()
        {
            if (this.dialogService == null) { return; }
            var result = await this.dialogService.ShowConfirmationAsync(TextData.PopupTitleReboot, TextData.PopupQuestionReboot, DialogIcon.Question, DialogButtons.Ok | DialogButtons.Cancel | DialogButtons.Close);

            // Cancel, Close or any other result leaves the reboot unapproved and keeps the window
            // open.
            if (result != DialogResult.OK)
            {
                return;
            }

            // Approval is recorded before closing so the closing handler sees the approved state.
            this.controller?.ApproveReboot(true);
            this.eventAggregator?.GetEvent<GuiClosingEvent>()?.Publish();
        }
    }
}
