namespace Lanrovel.Setup.Frame.Gui.Content.Repair
{
    using System;
    using System.Windows.Input;

    using Lanrovel.Setup.Frame.Contracts;
    using Lanrovel.Setup.Frame.Contracts.EventArguments;
    using Lanrovel.Setup.Frame.Gui.Common.Events;
    using Lanrovel.Setup.Frame.Gui.Contracts;

    using Prism.Commands;
    using Prism.Events;
    using Prism.Mvvm;

    /// <summary>Viewmodel for view <see cref="RepairControl"/>.</summary>
    /// <seealso cref="Prism.Mvvm.BindableBase" />
    public class RepairViewModel : BindableBase
    {
        #region Fields

        /// <summary>The composition instance.</summary>
        private readonly IViewComposition composition;

        /// <summary>The controller instance.</summary>
        private readonly ISetupController controller;

        /// <summary>The dialogService instance.</summary>
        private readonly IDialogService dialogService;

        /// <summary>The repair installation command.</summary>
        private readonly DelegateCommand repairInstallationCommand;

        /// <summary>The install all selected.</summary>
        private bool isInstallAllSelected;
        #endregion Fields

        #region Constructors

        /// <summary>Initializes a new instance of the <see cref="RepairViewModel" /> class.</summary>
        /// <param name="controller">The controller instance.</param>
        /// <param name="eventAggregator">The event aggregator instance.</param>
        /// <param name="composition">The composition instance.</param>
        /// <param name="dialogService">The dialogService.</param>
        public RepairViewModel(
            ISetupController controller,
            IEventAggregator eventAggregator,
            IViewComposition composition,
            IDialogService dialogService)
        {
            this.dialogService = dialogService;
            this.composition = composition;
            this.controller = controller;
            this.repairInstallationCommand = new DelegateCommand(this.OnStartRepair, this.CanExecuteRepair);

            // GetValidThreadOption is called on the aggregator before the null check on the next
            // line, so a null aggregator fails here.
            var option = eventAggregator.GetValidThreadOption();
            // The subscription keeps the repair command's enabled state in step with controller
            // state changes.
            eventAggregator?.GetEvent<SetupControllerStateEvent>().Subscribe(this.OnStateChanged, option);
        }
        #endregion Constructors

        #region Properties

        /// <summary>Gets or sets a select all packages for reinstallation.</summary>
        public bool IsInstallAllSelected
        {
            get => this.isInstallAllSelected;

            set => this.SetProperty(ref this.isInstallAllSelected, value);
        }

        /// <summary>Gets the start repairing command.</summary>
        /// <value>The start repairing command.</value>
        public ICommand StartRepairingCommand => this.repairInstallationCommand;
        #endregion Properties

        #region Other methods

        /// <summary>Determines whether this instance can execute repair this instance.</summary>
        /// <returns><c>true</c> if this instance can execute repair; otherwise, <c>false</c>.</returns>
        private bool CanExecuteRepair()
        {
            // Repair is only possible once the controller has reached Started; a missing
            // controller disables it.
            return this.controller?.State == ControllerState.Started;
        }

        /// <summary>Called when start repair was selected.</summary>
        private async void OnStartRepair()
        {
            // Rechecked because the state may have changed since CanExecute was last evaluated.
            if (this.controller.State != ControllerState.Started)
            {
                return;
            }

            try
            {
                // The repair page has no terms step, so the terms are accepted implicitly.
                this.controller.SetLicenseTermsAccepted(true);

                foreach (var p in this.controller.Content.Packages)
                {
                    if (p.CurrentState == PackageStateType.Present)
                    {
                        p.RequestedState = RequestStateType.Repair;
                    }

                    // Only absent packages are added, and only when the user opted in; present
                    // ones are always repaired.
                    if (this.IsInstallAllSelected && p.CurrentState == PackageStateType.Absent)
                    {
                        p.RequestedState = RequestStateType.Install;
                    } 
                }

                // Requested states must all be set before InstallNow, and the progress view is
                // composed only after it started without throwing.
                this.controller.InstallNow();

                this.composition.ComposeView(ViewCompositionType.Progress);
            }
            catch (Exception ex)
            {
                // Failures are logged in full and then shown to the user; the view stays on the
                // repair page.
                this.controller.Log(ex.ToString(), LogLevelType.Error);
                await this.dialogService.ShowErrorAsync(ex);
            }
        }

        /// <summary>Called when setup controller state changed.</summary>
        /// <param name="e">The <see cref="StateChangedEventArgs"/> instance containing the event data.</param>
        private void OnStateChanged(StateChangedEventArgs e)
        {
            // Requery the command so the button enables or disables with the new controller state.
            this.repairInstallationCommand.RaiseCanExecuteChanged();
        }
        #endregion Other methods
    }
}
