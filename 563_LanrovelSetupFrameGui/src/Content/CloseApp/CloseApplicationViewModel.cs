/*
 * Exposes a close command that publishes GuiClosingEvent. It is enabled only after a
 * SetupControllerProgressEvent reports that all work is done.
 */
using System;
using System.Windows.Input;
using Lanrovel.Setup.Frame.Contracts.EventArguments;
using Lanrovel.Setup.Frame.Gui.Common.Events;
using Prism.Commands;
using Prism.Events;
using Prism.Mvvm;

namespace Lanrovel.Setup.Frame.Gui.Content.CloseApp;

/// <summary>
/// ViewModel for CloseApplication
/// </summary>
/// <seealso cref="Prism.Mvvm.BindableBase" />
public class CloseApplicationViewModel : BindableBase
{
    #region Private Fields

    private readonly DelegateCommand closeCommand;

    #endregion Private Fields

    #region Public Constructors

    public CloseApplicationViewModel(IEventAggregator eventAggregator)
    {
        // This local is captured by both lambdas and acts as their shared state. It starts false,
        // so closing stays disabled until the first progress event arrives.
        bool canClose = false;
        this.closeCommand = new DelegateCommand(
            () => eventAggregator.GetEvent<GuiClosingEvent>()?.Publish(),
            () => canClose);

        // Each progress event overwrites canClose with AllDone and refreshes the command. A later
        // event with AllDone false disables closing again.
        eventAggregator?.GetEvent<SetupControllerProgressEvent>()?.Subscribe(
            (e) => { canClose = e.AllDone; this.closeCommand.RaiseCanExecuteChanged(); },
            eventAggregator.GetValidThreadOption());
    }

    #endregion Public Constructors

    public ICommand CloseCommand => this.closeCommand;
}
