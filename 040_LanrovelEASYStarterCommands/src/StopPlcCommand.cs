namespace Lanrovel.EASYStarter.Commands
{
    using System.Windows.Forms;

    using Lanrovel.Engineering.ConnectionManager.Contracts.Services;
    using Lanrovel.EASYStarter.Commands.Properties;
    using Lanrovel.Model.Device;

    using Microsoft.Practices.Unity;

    /// <summary>Command for stopping the application on a device (the PLC).</summary>
    public class StopPlcCommand : OnlineCommandBase
    {
        #region Constructors

        /// <summary>Initializes a new instance of the <see cref="StopPlcCommand"/> class.</summary>
        public StopPlcCommand()
        {
            // The constructor reads ConnectionManager, so the property must be populated before it
            // runs; Dispose removes the handler.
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
                return Resources.Stop;
            }
        }

        /// <summary>
        /// Gets the tool tip.
        /// </summary>
        public override string Tooltip
        {
            get
            {
                return Resources.StopTooltip;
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
            // Stopping uses the same state path as RunPlcCommand, only with the stop state.
            this.SetApplicationState(Model.Device.ApplicationState.Stopped);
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
            // shared state rules are checked.
            if (this.IsOneOrMoreOnlineDeviceSelectedAndConnectionBroken(this.ConnectionManager))
            {
                return false;
            }

            // When every connection is intact, enablement follows the same rules as the run
            // command.
            return this.CanExecuteApplicationStateCommands();
        }

        /// <summary>
        /// Gets the shortcut.
        /// </summary>
        public override Shortcut Shortcut
        {
            get
            {
                return Shortcut.F3;
            }
        }

        #endregion Methods
    }
}
