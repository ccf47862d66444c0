/*
 * Carries an action manager execution level with an event, fixed when the arguments are
 * constructed.
 */
using System;

namespace Lanrovel.Engineering.Action.Contracts.Services
{
    public class ActionManagerEventArgs : EventArgs
    {
        public ActionManagerEventArgs(ActionManagerExecutionLevel executionLevel)
        {
            ExecutionLevel = executionLevel;
        }
        /// <summary>
        /// The private setter means only the constructor assigns this value.
        /// </summary>
        public ActionManagerExecutionLevel ExecutionLevel { get; private set; }
    }
}
