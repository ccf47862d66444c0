/*
 * Drives the shell window's title, its close requests and its error handling against the setup
 * controller. The Shell window cancels its own closing and publishes GuiClosingEvent, which lands
 * here. Controller errors and unhandled dispatcher exceptions both go through HandleException: an
 * EndOfSetupException becomes the same close flow with its caption and reason, and any other
 * exception opens the error dialog. The title starts at a fallback and is replaced once the GUI
 * reports that loading is complete.
 */
using System;

using Lanrovel.Setup.Frame.Contracts;
using Lanrovel.Setup.Frame.Contracts.EventArguments;
using Lanrovel.Setup.Frame.Contracts.Exceptions;
using Lanrovel.Setup.Frame.Gui.Common.Events;
using Lanrovel.Setup.Frame.Gui.Main.Resources;
using Lanrovel.Setup.Frame.Gui.Contracts;

using Prism.Events;
using Prism.Mvvm;

using System.Threading.Tasks;
using System.Windows;
using System.Windows.Threading;

namespace Lanrovel.Setup.Frame.Gui.Main.ViewModels
{
    /// <summary>
    ///     This is the model for the WPF Shell
    /// </summary>
    /// <seealso cref="Prism.Mvvm.BindableBase" />
    public class ShellModel : BindableBase
    {
        private readonly IDialogService dialogService;

        private readonly ISetupController setupController;

        private string applicationTitle;

        /// <summary>
        /// Initializes a new instance of the <see cref="ShellModel"/> class.
        /// </summary>
        /// <param name="controller">Reference <see cref="ISetupController"/></param>
        /// <param name="eventAggregator">Reference <see cref="IEventAggregator"/></param>
        /// <param name="dialogService">Reference <see cref="IDialogService"/></param>
        public ShellModel(ISetupController controller, IEventAggregator eventAggregator, IDialogService dialogService)
        {
            setupController = controller;
            this.dialogService = dialogService;
            var option = eventAggregator.GetValidThreadOption();
            // The true arguments keep strong references to this model in Prism's event aggregator,
            // so the handlers stay subscribed even if nothing else holds the model.
            eventAggregator?.GetEvent<GuiClosingEvent>().Subscribe(OnCloseApplicationRequest, true);
            eventAggregator?.GetEvent<GuiLoadCompleteEvent>()?.Subscribe(OnGuiLoadComplete, option);
            eventAggregator?.GetEvent<SetupControllerErrorEvent>().Subscribe(OnError, option, true);

            // Without a running WPF application there is no dispatcher to hook, so the
            // unhandled-exception handler is not attached.
            var dispatcher = Application.Current?.Dispatcher;
            if (dispatcher == null)
            {
                return;
            }

            dispatcher.UnhandledException += OnUnhandledException;

            applicationTitle = TextData.TitleFallback;
        }

        /// <summary>
        /// Gets or sets the application title.
        /// </summary>
        public string ApplicationTitle { get => applicationTitle; private set => SetProperty(ref applicationTitle, value); }

        private async Task HandleException(Exception error)
        {
            if (error is EndOfSetupException endOfSetupException)
            {
                await OnCloseApplicationRequest(endOfSetupException.Caption, endOfSetupException.Reason);
                return;
            }

            await dialogService.ShowErrorAsync(error);
        }

        private async void OnCloseApplicationRequest()
        {
            await OnCloseApplicationRequest("", "");
        }

        private async Task OnCloseApplicationRequest(string title, string closingReason)
        {
            if (setupController == null)
            {
                return;
            }

            // During Apply no dialog is shown, and quitting with Rollback is requested at once.
            if (setupController.State == ControllerState.Apply)
            {
                setupController.QuitApplication(ActionResultType.Rollback);
                return;
            }

            // Both values empty, as passed by the parameterless overload, means a user close: the
            // user is asked first, and only a Cancel result aborts. Any caption or reason instead
            // shows an error message with a single Ok button and then always goes on to quit.
            if (string.IsNullOrWhiteSpace(closingReason) && string.IsNullOrEmpty(title))
            {
                var result = await dialogService.ShowConfirmationAsync(
                    TextData.MsbCaptionCloseRequest,
                    TextData.MsbBodyCloseRequest,
                    DialogIcon.Question,
                    DialogButtons.Close | DialogButtons.YesNo);

                if (result == DialogResult.Cancel)
                {
                    return;
                }
            }
            else
            {
                await dialogService.ShowConfirmationAsync(
                    title,
                    closingReason,
                    DialogIcon.Error,
                    DialogButtons.Ok);
            }

            var resultType = ActionResultType.Cancel;
            // Quitting in the early states Boot, AppStart or Engine is reported as Error, and in
            // any other state as Cancel.
            if (setupController.State == ControllerState.Boot || setupController.State == ControllerState.AppStart ||
                setupController.State == ControllerState.Engine)
            {
                resultType = ActionResultType.Error;
            }

            setupController.QuitApplication(resultType);
        }

        // ReSharper disable once AsyncVoidMethod
        private async void OnError(ControllerErrorEventArgs e)
        {
            await HandleException(e.Error);
        }

        private void OnGuiLoadComplete()
        {
            // A null controller, content or title falls back to the default title.
            ApplicationTitle = setupController?.Content?.SetupApplicationTitle ?? TextData.TitleFallback;
        }

        // ReSharper disable once AsyncVoidMethod
        private async void OnUnhandledException(object sender, DispatcherUnhandledExceptionEventArgs e)
        {
            // The exception is marked handled before the first await, because the dispatcher reads
            // the flag when this handler returns at that await; without it, WPF's default handling
            // of an unhandled exception would apply.
            e.Handled = true;
            await HandleException(e.Exception);
        }
    }
}
