namespace Lanrovel.EASYStarter.Commands
{
    using System.Windows.Forms;

    using Lanrovel.Engineering.ConnectionManager.Contracts.Services;
    using Lanrovel.EASYStarter.Commands.Properties;
    using Lanrovel.Model.Device;

    using Microsoft.Practices.Unity;

    /// <summary>Command for running the application on a device (the PLC).</summary>
    public class RunPlcCommand : OnlineCommandBase
    {
        #region Constructors

        /// <summary>Initializes a new instance of the <see cref="RunPlcCommand"/> class.</summary>
        public RunPlcCommand()
        {
            // Subscribing in the constructor requires ConnectionManager to be populated already;
            // Dispose removes the handler.
            this.ConnectionManager.ConnectionStateChanged += this.ConnectionManager_ConnectionStateChanged;
        }

        #endregion Constructors

        #region Properties

        /// <summary>Gets or sets the connection manager.</summary>
        [Dependency]
        public IConnectionManager ConnectionManager { get; set; }

        /// <summary>
        /// Gets the display text.
        /// </summary>
        public override string Text
        {
            get
            {
                return Resources.Run;
            }
        }

        /// <summary>
        /// Gets the tool tip.
        /// </summary>
        public override string Tooltip
        {
            get
            {
                return Resources.RunTooltip;
            }
        }

        #endregion Properties

        #region Methods

        /// <summary>
        /// Executes the command.
        /// </summary>
        /// <param name="parameter">The parameter.</param>
        public override void Execute(object parameter)
        {
            // Switching the application state is left to the online base class, which also
            // evaluates CanExecuteApplicationStateCommands.
            this.SetApplicationState(Model.Device.ApplicationState.Running);
        }

        private void ConnectionManager_ConnectionStateChanged(object sender, DeviceEventArgs e)
        {
            this.OnCanExecuteChanged();
        }

        /// <summary>
        /// Disposes resources held by the command.
        /// </summary>
        /// <param name="disposing"><c>true</c> if called from <see cref="IDisposable.Dispose"/>, <c>false</c> if called from the destructor.</param>
        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);
            if (disposing)
            {
                this.ConnectionManager.ConnectionStateChanged -= this.ConnectionManager_ConnectionStateChanged;
            }
        }

        /// <summary>
        /// Determines if the command can execute.
        /// </summary>
        /// <param name="parameter">The command parameter.</param>
        /// <returns>
        /// <c>true</c> if the command can execute, otherwise <c>false</c>.
        /// </returns>
        public override bool CanExecute(object parameter)
        {
            // A broken connection to any selected online device disables the command before the
            // base rules are checked.
            if (this.IsOneOrMoreOnlineDeviceSelectedAndConnectionBroken(this.ConnectionManager))
            {
                return false;
            }

            // When every connection is intact, enablement follows the shared rules for application
            // state commands.
            return this.CanExecuteApplicationStateCommands();
        }

        /// <summary>
        /// Gets the shortcut.
        /// </summary>
        public override Shortcut Shortcut
        {
            get
            {
                return Shortcut.F2;
            }
        }

        #endregion Methods
    }
}
