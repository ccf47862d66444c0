/*
 * Offers a cancel command for a setup that is in progress. The command is enabled only while the
 * controller reports the Running state, and is re-checked whenever a SetupControllerStateEvent
 * arrives. When run, it asks the user to confirm before calling Cancel on the controller.
 */
using System.Windows.Input;
using Lanrovel.Setup.Frame.Contracts;
using Lanrovel.Setup.Frame.Contracts.EventArguments;
using Lanrovel.Setup.Frame.Gui.Common.Events;
using Lanrovel.Setup.Frame.Gui.Contracts;
using Prism.Commands;
using Prism.Events;
using Prism.Mvvm;

namespace Lanrovel.Setup.Frame.Gui.Content.CancelProgress;

/// <summary>
/// ViewModel for CancelProgress
/// </summary>
/// <seealso cref="Prism.Mvvm.BindableBase" />
public class CancelProgressViewModel : BindableBase
{
    #region Private Fields

    private readonly DelegateCommand cancelCommand;
    private readonly ISetupController controller;
    private readonly IDialogService dialogService;

    #endregion Private Fields

    #region Public Constructors

    public CancelProgressViewModel(ISetupController controller, IDialogService dialogService, IEventAggregator eventAggregator)
    {
        this.controller = controller;
        this.dialogService = dialogService;

        // OnCanExecuteCancel decides whether the command is enabled, so a button bound to
        // CancelCommand follows the controller state.
        cancelCommand = new DelegateCommand(OnCancel, OnCanExecuteCancel);
        var validThreadOption = eventAggregator.GetValidThreadOption();
        eventAggregator?.GetEvent<SetupControllerStateEvent>().Subscribe(OnStateChanged, validThreadOption);
    }

    #endregion Public Constructors

    #region Public Properties

    public ICommand CancelCommand => cancelCommand;

    #endregion Public Properties

    #region Private Methods

    private async void OnCancel()
    {
        // Only a DialogResult.Cancel answer returns early. Every other answer from the Close plus
        // Yes/No dialog falls through to controller.Cancel.
        if (await dialogService.ShowConfirmationAsync(TextData.PopupCaption, TextData.PopupQuestion, DialogIcon.Question, DialogButtons.Close | DialogButtons.YesNo) == DialogResult.Cancel)
        {
            return;
        }

        controller?.Cancel();
    }

    /// <summary>
    /// A null controller gives null, which is not equal to Running, so the command is disabled.
    /// </summary>
    private bool OnCanExecuteCancel() => controller?.State == ControllerState.Running;

    /// <summary>
    /// The event arguments are ignored. The handler only makes the command re-query
    /// OnCanExecuteCancel against the controller's current state.
    /// </summary>
    private void OnStateChanged(StateChangedEventArgs e) => cancelCommand.RaiseCanExecuteChanged();

    #endregion Private Methods
}
