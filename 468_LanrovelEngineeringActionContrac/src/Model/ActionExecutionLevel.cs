namespace Lanrovel.Engineering.Action.Contracts.Model
{
    /// <summary>
    /// Level of execution of action which determine whether an action can be executed.
    /// </summary>
    public enum ActionExecutionLevel
    {
        /// <summary>
        /// Action can never be executed.
        /// </summary>
        NotExecutable = 0,
        /// <summary>
        /// Action can only be executable in view only mode.
        /// </summary>
        NotExecutableInViewOnlyMode = 100,
        /// <summary>
        /// Action can always be executed.
        /// </summary>
        AlwaysExecutable = 1000,

        // The name the datalogger add-in's trend actions use.
        Execute = AlwaysExecutable,

        // The trend add-in's name for the middle level.
        Medium = NotExecutableInViewOnlyMode
    }
}
