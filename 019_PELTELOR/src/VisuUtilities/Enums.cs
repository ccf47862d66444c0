/*
 * Nested enum of time type names, numbered from DATE_AND_TIME as 0 up to DT as 7.
 */
namespace VisuUtilities {
    class Enums {
        internal enum AdditionalTimeTypes {
            DATE_AND_TIME = 0,
            TIME_OF_DAY,
            LTIME_OF_DAY,
            LDATE_AND_TIME,
            TOD,
            LDT,
            LTOD,
            DT,
        }
    }
}
