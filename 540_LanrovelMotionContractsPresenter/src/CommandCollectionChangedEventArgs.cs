using System;

namespace Lanrovel.Motion.Contracts.Presenter
{
    /// <summary>
    /// Event args provides the changed command. 
    /// </summary>
    public class CommandCollectionChangedEventArgs : EventArgs
    {
        /// <summary>
        /// Gets or sets the command.
        /// </summary>
        /// <value>
        /// The command.
        /// </value>
        public IUndoableCommand Command
        {
            // The command is not set by a constructor, so it stays null until a caller assigns it.
            get { return command; }
            set { command = value; }
        }

        private IUndoableCommand command;
    }
}
