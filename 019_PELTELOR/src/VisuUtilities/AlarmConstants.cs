/*
 * Holds the default number of latch variables, two, that an alarm group gets.
 */
namespace VisuUtilities
{
    using PELTELOR.ElreVia.Core.Objects;

    internal static class AlarmConstants
    {
        #region Constants and defaults : Alarmgroup

        public const int ALARM_GROUP_DEFAULT_LATCH_VARIABLES_COUNT = 2;

        #endregion // Constants and defaults : Alarmgroup
    }
}
