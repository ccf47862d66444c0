namespace VisuUtilities
{
    /// <summary>
    /// Constants for alarm code generation
    /// </summary>
    internal static class AlarmConstants
    {
        ///<summary> This is the number of default latch variables of an alarm group.  For each alarm, 2 latch varibles are needed for action handling, the alarm latch itself and the latch associated with the alarm acknowledgement. </summary> 
        public const int ALARM_GROUP_DEFAULT_LATCH_VARIABLES_COUNT = 2;
    }
}
