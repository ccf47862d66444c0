using System;

namespace Lanrovel.Services.Action
{
    /// <summary>
    /// Provides data for the <see cref="IActionManager.ExecutionLevelChanged"/> event.
    /// </summary>
    public class ActionManagerEventArgs : EventArgs
    {
        /// <summary>
        /// Initializes a new instance of this type.
        /// </summary>
        /// <param name="executionLevel">The execution level.</param>
        public ActionManagerEventArgs( ActionManagerExecutionLevel executionLevel )
        {
            // The level is captured once here and the setter is private, so every handler of one
            // ExecutionLevelChanged notification reads the same value, even if the level changes
            // again.
            this.ExecutionLevel = executionLevel;
        }
        
        /// <summary>
        /// Gets the execution level.
        /// </summary>
        public ActionManagerExecutionLevel ExecutionLevel { get; private set; }
    }
}
