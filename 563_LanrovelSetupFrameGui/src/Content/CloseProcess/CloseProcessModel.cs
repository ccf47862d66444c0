using System;
using System.Diagnostics;
using Lanrovel.Setup.Frame.Contracts;
using Lanrovel.Setup.Frame.Gui.Common.Events;
using Prism.Commands;
using Prism.Events;
using Prism.Mvvm;
using System.Windows.Threading;
using System.Windows.Input;

namespace Lanrovel.Setup.Frame.Gui.Content.CloseProcess;

/// <summary>
/// ViewModel for CloseProcess
/// </summary>
/// <seealso cref="Prism.Mvvm.BindableBase" />
public class CloseProcessModel : BindableBase
{
    #region Private Fields

    private readonly IEventAggregator eventAggregator;
    private readonly ISetupController setupController;
    private readonly DispatcherTimer timer;

    private bool processNameDetectionError;
    private string processNameDetectionErrorMessage;

    #endregion Private Fields

    #region Public Constructors

    /// <summary>
    /// Initializes a new instance of the <see cref="CloseProcessModel"/> class.
    /// </summary>
    /// <param name="setupController">The setup controller.</param>
    /// <param name="eventAggregator">The event aggregator.</param>
    public CloseProcessModel(ISetupController setupController, IEventAggregator eventAggregator)
    {
        this.eventAggregator = eventAggregator;
        this.setupController = setupController;
        KillCommand = new DelegateCommand<string>(OnEndProcess);
        // The DispatcherTimer ticks on the UI thread, once per second, for as long as the control
        // is loaded.
        timer = new DispatcherTimer() { Interval = TimeSpan.FromSeconds(1) };
        timer.Tick += OnTimerTick;
    }

    #endregion Public Constructors

    #region Public Properties

    /// <summary>
    /// Gets the forbidden process names.
    /// </summary>
    public virtual string[] ForbiddenProcessNames
    {
        get
        {
            try
            {
                // This getter calls the controller on every read, and each property-changed
                // notification from the timer makes the binding read it again.
                var items = setupController?.GetForbiddenProcessNames();
                ProcessNameDetectionError = false;
                return items;
            }
            catch (Exception e)
            {
                ProcessNameDetectionErrorMessage = e.GetFullErrorMessage();
                ProcessNameDetectionError = true;
                // On failure the list is empty and the error flag and message are set instead of
                // letting the exception reach the binding.
                return Array.Empty<string>();
            }
        }
    }

    /// <summary>
    /// Gets the kill command.
    /// </summary>
    /// <value>
    /// The kill command.
    /// </value>
    public ICommand KillCommand { get; }

    /// <summary>
    /// Gets the message.
    /// </summary>
    public virtual string Message => setupController?.Messages?.ForbiddenProcessMessage;

    /// <summary>
    /// Gets a value indicating whether [process name detection error].
    /// </summary>
    /// <value>
    /// <c>true</c> if [process name detection error]; otherwise, <c>false</c>.
    /// </value>
    public virtual bool ProcessNameDetectionError
    {
        get => processNameDetectionError;
        protected set
        {
            // ProcessNameDetectionOk is derived from this value, so it is raised only when the
            // value actually changes.
            if (SetProperty(ref processNameDetectionError, value))
            {
                RaisePropertyChanged(nameof(ProcessNameDetectionOk));
            }
        }
    }

    /// <summary>
    /// Gets the process name detection error message.
    /// </summary>
    /// <value>
    /// The error message.
    /// </value>
    public string ProcessNameDetectionErrorMessage
    {
        get => processNameDetectionErrorMessage;
        protected set => SetProperty(ref processNameDetectionErrorMessage, value);
    }

    /// <summary>
    /// Gets a value indicating whether [process name detection ok].
    /// </summary>
    /// <value>
    /// <c>true</c> if [process name detection ok]; otherwise, <c>false</c>.
    /// </value>
    public virtual bool ProcessNameDetectionOk => !ProcessNameDetectionError;

    #endregion Public Properties

    /// <summary>
    /// Called at startup 
    /// </summary>
    public void OnLoaded() => timer.Start();

    /// <summary>
    /// Called when unloaded
    /// </summary>
    public void OnUnloaded() => timer.Stop();

    #region Private Methods

    private void OnEndProcess(string name)
    {
        // Every process with that name is handled, so several instances of the same program are
        // all ended.
        foreach (var p in Process.GetProcessesByName(name))
        {
            try
            {
                // A graceful close is tried first; Kill is used only when no close message could
                // be sent, for example when there is no main window.
                if (!p.CloseMainWindow())
                {
                    p.Kill();
                }
                // Releases the Process handle whether the process was closed or killed.
                p.Close();
            }
            catch
            {
                // Process may have ended without user´s interaction.
            }
        }
    }

    private void OnTimerTick(object sender, EventArgs e)
    {
        Redirect();
    }

    private void Redirect()
    {
        // Re-reading the list every tick is what makes the view notice programs the user has
        // closed meanwhile.
        RaisePropertyChanged(nameof(ForbiddenProcessNames));
        // A start-view request is published on every tick, so navigation can move on once nothing
        // blocks the setup.
        eventAggregator.GetEvent<GuiStartViewRequestEvent>().Publish();
    }

    #endregion Private Methods
}
