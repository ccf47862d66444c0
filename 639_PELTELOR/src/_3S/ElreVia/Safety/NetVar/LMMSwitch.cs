namespace _3S.ElreVia.Safety.NetVar
{
    /// <summary>
    /// Values that represent actions (across the different views).
    /// </summary>
    public enum LMMSwitch
    {
        /// <summary>
        /// External logical mapping, standard application
        /// </summary>
        ExtLMMStdApp = 0,

        /// <summary>
        /// External logical mapping, safety application
        /// </summary>
        ExtLMMSafetyApp = 1,

        /// <summary>
        /// Internal logical mapping, safety application
        /// </summary>
        IntLMMSafetyApp = 2
    }
}
