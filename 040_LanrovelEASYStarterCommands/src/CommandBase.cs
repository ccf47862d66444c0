namespace Lanrovel.EASYStarter.Commands
{
    using System;
    using System.ComponentModel;
    using System.Linq;
    using System.Windows.Forms;
    using System.Windows.Input;

    using Lanrovel.Engineering;
    using Lanrovel.Engineering.ApplicationController.Contracts.Services;
    using Lanrovel.Engineering.ApplicationLogic.Contracts.Services;
    using Lanrovel.Engineering.ConnectionManager.Contracts.Model;
    using Lanrovel.Engineering.ConnectionManager.Contracts.Services;
    using Lanrovel.Engineering.Navigator.Contracts.Services;
    using Lanrovel.Engineering.ProjectManager.Contracts.Services;

    using Microsoft.Practices.Unity;

    /// <summary>
    /// Base of the EASY Starter commands: a WPF <see cref="ICommand"/> with display text, tooltip and
    /// shortcut. The constructor fills the [Dependency] members from the system manager, so derived
    /// constructors can already use them, and follows the navigator's selection.
    /// </summary>
    public abstract class CommandBase : ICommand, INotifyPropertyChanged, IDisposable
    {
        /// <summary>Initializes a new instance of the <see cref="CommandBase"/> class.</summary>
        protected CommandBase()
        {
            this.Tracing = SystemManager.GetTracing(this);
            SystemManager.InjectServices(this);
            if (this.Navigator != null)
            {
                this.Navigator.SelectionChanged += this.NavigatorOnSelectionChanged;
            }
        }

        /// <summary>Occurs when the executability of the command changed.</summary>
        public event EventHandler CanExecuteChanged;

        /// <summary>Occurs when a property value changed.</summary>
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>Occurs when the tooltip changed.</summary>
        public event EventHandler TooltipChanged;

        /// <summary>Gets or sets the navigator, whose selection the commands act on.</summary>
        [Dependency]
        public INavigator Navigator { get; set; }

        /// <summary>Gets or sets the project manager.</summary>
        [Dependency]
        public IProjectManager ProjectManager { get; set; }

        /// <summary>Gets or sets the application controller.</summary>
        [Dependency]
        public IApplicationController ApplicationController { get; set; }

        /// <summary>Gets the display text.</summary>
        public abstract string Text { get; }

        /// <summary>Gets the tool tip.</summary>
        public abstract string Tooltip { get; }

        /// <summary>Gets the shortcut; none by default.</summary>
        public virtual Shortcut Shortcut
        {
            get { return Shortcut.None; }
        }

        /// <summary>Gets the alternate shortcut; none by default.</summary>
        public virtual Shortcut AlternateShortcut
        {
            get { return Shortcut.None; }
        }

        /// <summary>Gets a value indicating whether the command is shown.</summary>
        public virtual bool IsVisible
        {
            get { return true; }
        }

        /// <summary>Gets a value indicating whether the application runs in view-only mode.</summary>
        protected bool IsViewOnly
        {
            get
            {
                var applicationLogic = SystemManager.GetService<IApplicationLogic>();
                return applicationLogic != null && applicationLogic.IsViewOnlyModeActive;
            }
        }

        /// <summary>Gets the main window, the owner of the command's dialogs.</summary>
        protected static Form MainForm
        {
            get { return SystemManager.Main as Form ?? Lanrovel.Engineering.WpfInfrastructure.WindowInteropProvider.MainForm; }
        }

        /// <summary>Gets the tracing component.</summary>
        protected ITracing Tracing { get; }

        /// <summary>Determines if the command can execute.</summary>
        public virtual bool CanExecute(object parameter)
        {
            return !this.IsViewOnly;
        }

        /// <summary>Executes the command.</summary>
        public abstract void Execute(object parameter);

        /// <summary>Raises <see cref="CanExecuteChanged"/>.</summary>
        public void OnCanExecuteChanged()
        {
            this.CanExecuteChanged?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>Releases the command.</summary>
        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Determines whether a selected online device has no working connection.
        /// </summary>
        protected bool IsOneOrMoreOnlineDeviceSelectedAndConnectionBroken(IConnectionManager connectionManager)
        {
            return connectionManager != null
                && this.Navigator.SelectedOnlineDevices.Any(device => connectionManager.GetConnectionState(device) != ConnectionState.Ok);
        }

        /// <summary>Called when the navigator's selection changed; re-evaluates the command.</summary>
        protected virtual void NavigatorOnSelectionChanged(object sender, EventArgs eventArgs)
        {
            this.OnCanExecuteChanged();
        }

        /// <summary>Raises <see cref="PropertyChanged"/>.</summary>
        protected void OnPropertyChanged(string propertyName)
        {
            this.PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        /// <summary>Raises <see cref="TooltipChanged"/>.</summary>
        protected void OnTooltipChanged()
        {
            this.TooltipChanged?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>Detaches the command from the navigator.</summary>
        protected virtual void Dispose(bool disposing)
        {
            if (disposing && this.Navigator != null)
            {
                this.Navigator.SelectionChanged -= this.NavigatorOnSelectionChanged;
            }
        }
    }
}
