/*
 * Drives the install button. Its command is enabled only when the controller reports it is ready
 * to install and the license either covers the content's packages or is bypassed by the SuppressUi
 * flag. Controller state events and license events both refresh the command and the
 * IsLicenseSufficient binding. Running the command marks every package and its features as
 * requested Present, starts installation and then switches the view to Progress. Any exception is
 * logged and shown in an error dialog.
 */
using System;
using System.Windows.Input;
using Lanrovel.Setup.Frame.Contracts;
using Lanrovel.Setup.Frame.Contracts.EventArguments;
using Lanrovel.Setup.Frame.Contracts.Gui;
using Lanrovel.Setup.Frame.Contracts.License;
using Lanrovel.Setup.Frame.Gui.Common;
using Lanrovel.Setup.Frame.Gui.Common.Events;
using Lanrovel.Setup.Frame.Gui.Contracts;
using Prism.Commands;
using Prism.Events;
using Prism.Mvvm;

namespace Lanrovel.Setup.Frame.Gui.Content.Install
{
    public class InstallViewModel : BindableBase
    {
        private readonly IViewComposition composition;

        private readonly ISetupController controller;

        private readonly IDialogService dialogService;

        private readonly DelegateCommand installCommand;

        public InstallViewModel(ISetupController controller,
                                IEventAggregator eventAggregator,
                                IViewComposition composition,
                                IDialogService dialogService)
        {
            this.dialogService = dialogService;
            this.composition = composition;
            this.controller = controller;
            this.installCommand = new DelegateCommand(this.OnInstall, this.CanExecuteInstall);

            // Without an aggregator no subscriptions are made, so nothing raises CanExecuteChanged
            // when the controller's state or license changes.
            if (eventAggregator == null)
            {
                return;
            }

            var validThread = eventAggregator.GetValidThreadOption();
            eventAggregator.GetEvent<SetupControllerStateEvent>().Subscribe(e => this.OnUpdate(), validThread);
            eventAggregator.GetEvent<SetupControllerLicenseEvent>().Subscribe(e => this.OnUpdate(), validThread);
        }

        public ICommand InstallCommand => this.installCommand;

        public virtual bool IsLicenseSufficient
        {
            get
            {
                if (this.controller == null)
                {
                    return false;
                }

                // With the SuppressUi flag set, the license counts as sufficient no matter what
                // license is loaded.
                if (this.controller.SuppressUiFlags.HasFlag(ViewCompositionOptions.SuppressUi))
                {
                    return true;
                }

                // The comparison with true turns a missing license manager, which yields null
                // through the ?. chain, into false.
                return this.controller.LicenseManager?.IsLicenseSufficientForPackages(this.controller.License, this.controller?.Content?.Packages) == true;
            }
        }

        private bool CanExecuteInstall() => (this.controller?.IsReadyToInstall ?? false) && this.IsLicenseSufficient;

        private async void OnInstall()
        {
            // This re-checks the exact controller state and guards against null content, because
            // CanExecute only looked at IsReadyToInstall.
            if (this.controller?.State != ControllerState.ReadyToInstall || this.controller?.Content == null)
            {
                return;
            }

            try
            {
                // Every package and feature is requested Present before InstallNow, so the install
                // covers all content, not a user selection.
                foreach (var p in this.controller.Content.Packages)
                {
                    this.SetToPresent(p);
                }

                this.controller.InstallNow();
                // The Progress view is composed only after InstallNow returns without throwing; on
                // failure the current view stays.
                this.composition.ComposeView(ViewCompositionType.Progress);
            }
            catch (Exception e)
            {
                this.controller.Log(e.ToString(), LogLevelType.Error);
                await this.dialogService.ShowErrorAsync(e);
            }
        }

        private void OnUpdate()
        {
            // Both the command state and the license binding depend on controller state, so both
            // are refreshed on each event.
            this.installCommand.RaiseCanExecuteChanged();
            this.RaisePropertyChanged(nameof(this.IsLicenseSufficient));
        }

        private void SetToPresent(IPackage p)
        {
            p.RequestedState = RequestStateType.Present;
            foreach (var f in p.Features)
            {
                f.RequestedState = FeatureStateType.Present;
            }
        }
    }
}
