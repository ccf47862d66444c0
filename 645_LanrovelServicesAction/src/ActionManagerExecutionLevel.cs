namespace Lanrovel.Services.Action
{
    /// <summary>
    /// Provides the <see cref="IActionManager"/> action execution levels. 
    /// </summary>
    /// <remarks>
    /// Execution levels are comparable to user groups with rights, but the levels are not a fixed set like user groups. They
    /// can be set by the application frontend program.
    /// </remarks>
    public enum ActionManagerExecutionLevel
    {
        /// <summary>
        /// All actions are not executable with the mouse or keyboard.
        /// </summary>
        AllActionsNotExecutable = 0,
        
        /// <summary>
        /// Only view change actions are executable with the mouse or keyboard.
        /// </summary>
        ViewOnlyActionsExecutable = 1,
        
        /// <summary>
        /// All actions are executable with the mouse or keyboard.
        /// </summary>
        AllActionsExecutable = 2,
    }
}
