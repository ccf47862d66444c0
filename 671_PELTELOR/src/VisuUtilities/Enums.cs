/*
 * Groups the names of extra date and time types, in long and short spellings.
 */
namespace VisuUtilities
{
    internal class Enums
    {
        internal enum AdditionalTimeTypes
        {
            DATE_AND_TIME,

            TIME_OF_DAY,

            LTIME_OF_DAY,

            LDATE_AND_TIME,

            TOD,

            LDT,

            LTOD,

            DT
        };
    }
}
