/*
 * Offers a command that removes the installed product. The command is enabled only while the
 * controller is in the WaitToRelease state, and every controller state event re-evaluates that.
 * Running it asks for confirmation, marks each removable package as Absent, starts the controller
 * and switches to the progress view. Any exception along the way is logged and shown in an error
 * dialog.
 */
using System;
using System.Windows.Input;

using Lanrovel.Setup.Frame.Contracts;
using Lanrovel.Setup.Frame.Contracts.EventArguments;
using Lanrovel.Setup.Frame.Gui.Common.Events;
using Lanrovel.Setup.Frame.Gui.Contracts;

using Prism.Commands;
using Prism.Events;
using Prism.Mvvm;

namespace Lanrovel.Setup.Frame.Gui.Content.Remove {
    /// <summary>
    /// The view model for allow an uninstallation of the setup application.
    /// </summary>
    public class RemoveViewModel : BindableBase {
        private readonly IViewComposition composition;
        private readonly ISetupController controller;
        private readonly IDialogService dialogService;
        private readonly DelegateCommand removeInstallationCommand;

        /// <summary>
        /// Initializes a new instance of the <see cref="RemoveViewModel" /> class.
        /// </summary>
        /// <param name="controller"> The <see cref="ISetupController" /> to operate with. </param>
        /// <param name="eventAggregator"> The <see cref="IEventAggregator" /> for listening to events. </param>
        /// <param name="composition">The composition controller.</param>
        public RemoveViewModel(ISetupController controller, IEventAggregator eventAggregator, IViewComposition composition, IDialogService dialogService) {
            
            this.dialogService = dialogService;
            this.composition = composition;
            this.controller = controller;

            this.removeInstallationCommand = new DelegateCommand(
                this.OnStartRemove,
                this.CanExecuteRemove);

            var threadOption = eventAggregator.GetValidThreadOption();

            eventAggregator
                ?.GetEvent<SetupControllerStateEvent>()
                .Subscribe(this.OnStateChanged, threadOption);
        }

        /// <summary>
        /// Gets an <see cref="ICommand" /> which can be executed to start uninstallation.
        /// </summary>
        public ICommand StartRemovingCommand => this.removeInstallationCommand;

        private bool CanExecuteRemove() {
            return this.controller?.State == ControllerState.WaitToRelease;
        }

        private async void OnStartRemove() {

            // Rechecked here because the state may have moved on after the command was enabled.
            if (controller.State != ControllerState.WaitToRelease)
                return;

            // Only a Cancel result aborts; any other dialog result goes on to the removal.
            if (await this.dialogService.ShowConfirmationAsync(string.Format(TextData.PopupCaption, controller.Content.SetupApplicationTitle), string.Format(TextData.PopupQuestion, controller.Content.SetupShortTitle), DialogIcon.Question, (DialogButtons.Ok | DialogButtons.Cancel | DialogButtons.Close)) == DialogResult.Cancel)
                return;


            try {

                this.controller.SetLicenseTermsAccepted(true);

                foreach (var p in this.controller.Content.Packages) {

                    // Packages that are not removable keep whatever state was already requested;
                    // removable ones go Absent while their features are set to Unchanged.
                    if (p.IsRemovable()) {
                        p.RequestedState = RequestStateType.Absent;

                        foreach (var f in p.Features) {
                            f.RequestedState = FeatureStateType.Unchanged;
                        }
                    } 
                }

                // The progress view is composed only after InstallNow returns; if it throws, the
                // current view stays and the error is logged and shown instead.
                this.controller.InstallNow();

                this.composition.ComposeView(ViewCompositionType.Progress);
            } catch (Exception ex) {
                this.controller.Log(ex.ToString(), LogLevelType.Error);
                await this.dialogService.ShowErrorAsync(ex);
            }
        }

        private void OnStateChanged(StateChangedEventArgs e) {
            // Re-evaluates CanExecuteRemove so bound buttons follow the WaitToRelease state.
            this.removeInstallationCommand.RaiseCanExecuteChanged();
        }
    }
}
