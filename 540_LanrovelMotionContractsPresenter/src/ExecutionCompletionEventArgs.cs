using System;

namespace Lanrovel.Motion.Contracts.Presenter
{
    /// <summary>
    /// Event args containing the execution completion data.
    /// </summary>
    public class ExecutionCompletionEventArgs : EventArgs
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

        /// <summary>
        /// Gets or sets the category.
        /// </summary>
        /// <value>
        /// The category.
        /// </value>
        public CommandCategory Category { get; set; }

        /// <summary>
        /// Gets or sets the result.
        /// </summary>
        /// <value>
        /// The result.
        /// </value>
        public ICommandResult CommandResult { get; set; }
    }
}
