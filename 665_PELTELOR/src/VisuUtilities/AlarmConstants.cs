namespace VisuUtilities
{
    /// <summary>
    /// Constants for alarm code that is inside the visualization assembly (i.E. AlarmGroupFB)
    /// See feature FENVAVEL-44724 VisuXML - supporting multiple Online Changes.
    /// </summary>
    static class AlarmConstants
    {
        /// <summary>
        /// Default number of latch variables for an alarm group.
        /// </summary>
        public const int ALARM_GROUP_DEFAULT_LATCH_VARIABLES_COUNT = 2;
    }
}
