namespace Lanrovel.Engineering.Action.Contracts.Services
{
    /// <summary>
    /// Level of execution of action manager which determine what actions can be executed.
    /// </summary>
    public enum ActionManagerExecutionLevel
    {
        /// <summary>
        /// No actions can be executed. Should be set in case there is no active document.
        /// </summary>
        AllActionsNotExecutable,
        /// <summary>
        /// Only view only actions can be executed.
        /// </summary>
        ViewOnlyActionsExecutable,
        /// <summary>
        /// All the actions can be executed. All other points of control let their state to the situation.
        /// </summary>
        AllActionsExecutable,
        /// <summary>
        /// The parameter list's name for <see cref="AllActionsExecutable"/>: values may be edited.
        /// </summary>
        Full = AllActionsExecutable,
        /// <summary>
        /// The SliceIO configuration and diagnosis pages' names for <see cref="AllActionsExecutable"/>:
        /// their values may be edited and their alarms reset.
        /// </summary>
        Online = AllActionsExecutable,
        OfflineOrBlocking = AllActionsExecutable,
        LocalParameterization = AllActionsExecutable,
        Config = AllActionsExecutable,
        OutputDelayTime = AllActionsExecutable,
        Extended = AllActionsExecutable,
        ExpertWithDebugCommands = AllActionsExecutable,
        Default = AllActionsExecutable,
        /// <summary>
        /// The EtherCAT logbook control's (380) name for <see cref="AllActionsExecutable"/>: the logbook may be deleted and errors reset.
        /// </summary>
        Editing = AllActionsExecutable,
        /// <summary>
        /// The 9400 logbook window's (006) name for <see cref="AllActionsExecutable"/>: the logbook may be deleted and errors reset.
        /// </summary>
        Engineer = AllActionsExecutable,
        /// <summary>
        /// The 8400 BaseLine logbook page's (005) name for <see cref="AllActionsExecutable"/>: errors may be reset.
        /// </summary>
        Powerflo = AllActionsExecutable,
        /// <summary>
        /// The c5xx EtherCAT master page's (174) names for <see cref="AllActionsExecutable"/>: its commands may be sent.
        /// </summary>
        Execute = AllActionsExecutable,
        Update = AllActionsExecutable,
        /// <summary>
        /// The i900 pages' (351) names for <see cref="AllActionsExecutable"/>: no action blocks them, so their commands may be sent.
        /// </summary>
        Idle = AllActionsExecutable,
        IdleOpen = AllActionsExecutable,
        Ready = AllActionsExecutable,
        EnabledByAllowedRoles = AllActionsExecutable,
        Normal = AllActionsExecutable,
        /// <summary>
        /// The i750 motor feedback page's (351) name for <see cref="AllActionsExecutable"/>: its commands may be sent.
        /// </summary>
        ClassBFull = AllActionsExecutable,
        /// <summary>The i900 grids' (351) names for <see cref="AllActionsExecutable"/>: their values may be edited.</summary>
        Simulation = AllActionsExecutable,
        Any = AllActionsExecutable,
        SimulationBlockCreation = AllActionsExecutable
    }
}
