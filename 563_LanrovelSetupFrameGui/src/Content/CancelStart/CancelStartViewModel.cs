/*
 * Exposes a cancel command for the start page. Running it publishes GuiClosingEvent through the
 * event aggregator.
 */
using System.Windows.Input;
using Lanrovel.Setup.Frame.Gui.Common.Events;
using Prism.Commands;
using Prism.Events;
using Prism.Mvvm;

namespace Lanrovel.Setup.Frame.Gui.Content.CancelStart;

/// <summary>
/// ViewModel for CancelStart
/// </summary>
/// <seealso cref="Prism.Mvvm.BindableBase" />
public class CancelStartViewModel : BindableBase
{
    #region Private Fields

    private readonly DelegateCommand cancelCommand;
    private readonly IEventAggregator eventAggregator;

    #endregion Private Fields

    #region Public Constructors

    public CancelStartViewModel(IEventAggregator eventAggregator)
    {
        this.eventAggregator = eventAggregator;
        // No can-execute delegate is given, so the command is always enabled.
        cancelCommand = new DelegateCommand(OnCancel);
    }

    #endregion Public Constructors

    public ICommand CancelCommand => cancelCommand;

    #region Private Methods

    /// <summary>
    /// If the aggregator is null, nothing is published and the command does nothing.
    /// </summary>
    private void OnCancel() => eventAggregator?.GetEvent<GuiClosingEvent>()?.Publish();

    #endregion Private Methods
}
