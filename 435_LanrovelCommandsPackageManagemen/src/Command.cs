using Lanrovel.Engineering.PackageManagement.Contracts.Services;

namespace Lanrovel.Commands.PackageManagement {
    /// <summary>
    /// Abstract Base for console commands
    /// </summary>
    public abstract class Command {
        /// <summary>
        /// Gets the display name of the command.
        /// </summary>
        /// <value>
        /// The display name of the command.
        /// </value>
        public abstract string DisplayName { get; }

        /// <summary>
        /// Executes this command logic.
        /// </summary>
        public abstract ExecuteResult Execute();

        /// <summary>
        /// Gets or sets the command logger.
        /// </summary>
        /// <value>
        /// The command logger.
        /// </value>
        public ICommandLogger Logger { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether commands are allowed to use a GUI.
        /// </summary>
        /// <value>
        ///   <c>true</c> if commands are allowed to use a GUI; otherwise, <c>false</c>.
        /// </value>
        public bool UseGui { get; set; }

        private IPackageManager packageManager;

        /// <summary>
        /// Gets the package manager.
        /// </summary>
        protected IPackageManager PackageManager { 
            get { return packageManager ?? ( packageManager = Engineering.SystemManager.GetService<IPackageManager>() ); }
        }

        /// <summary>
        /// Writes the command details (of the current command logger).
        /// </summary>
        /// <param name="format">The format.</param>
        /// <param name="args">The arguments.</param>
        protected void WriteCommandDetail( string format, params object[] args )
        {
            if ( Logger != null ) {
                Logger.WriteCommandDetail( format, args );
            }
        }

        /// <summary>
        /// Writes the debug (of the current command logger).
        /// </summary>
        /// <param name="format">The format.</param>
        /// <param name="args">The arguments.</param>
        protected void WriteDebug( string format, params object[] args )
        {
            if ( Logger != null ) {
                Logger.WriteDebug( format, args );
            }
        }

        /// <summary>
        /// Writes the verbose (of the current command logger).
        /// </summary>
        /// <param name="format">The format.</param>
        /// <param name="args">The arguments.</param>
        protected void WriteVerbose( string format, params object[] args )
        {
            if ( Logger != null ) {
                Logger.WriteVerbose( format, args );
            }
        }

        /// <summary>
        /// Writes the warning (of the current command logger).
        /// </summary>
        /// <param name="format">The format.</param>
        /// <param name="args">The arguments.</param>
        protected void WriteWarning( string format, params object[] args )
        {
            if ( Logger != null ) {
                Logger.WriteWarning( format, args );
            }
        }
    }
}
