using System;

namespace Lanrovel.Motion.Contracts.Presenter
{
    /// <summary>
    /// Event args containing the execution commencement data.
    /// </summary>
    public class ExecutionCommencementEventArgs : EventArgs
    {
        /// <summary>
        /// Gets or sets underlying command.
        /// </summary>
        /// <value>
        /// The command.
        /// </value>
        public IPresenterCommand Command { get; set; }

        /// <summary>
        /// Gets or sets the type of the handler.
        /// </summary>
        /// <value>
        /// The type of the handler.
        /// </value>
        public CommandHandlerType HandlerType { get; set; }
    }
}
