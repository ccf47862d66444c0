/*
 * Provides two fixed lookup arrays: the date and time type classes of the language model, and the
 * additional time kinds from Enums.
 */
namespace VisuUtilities
{
    using PELTELOR.ElreVia.Core.LanguageModel;
    using PELTELOR.ElreVia.Core.Objects;

    /// <summary>
    /// Class consisting the names of global arrays
    /// </summary>
    public static class TypeArrays
    {
        /// <summary>
        /// Ten type classes, where each short alias is listed beside its long form, for example TOD
        /// next to TIME_OF_DAY and LTOD next to LTIME_OF_DAY.
        /// </summary>
        internal static readonly TypeClass[] s_TimeDateTypes =
        {
            TypeClass.DATE_TIME,
            TypeClass.LDATE_TIME,
            TypeClass.TIME_OF_DAY,
            TypeClass.TOD,
            TypeClass.LTIME_OF_DAY,
            TypeClass.LTOD,
            TypeClass.DATE,
            TypeClass.LDATE,
            TypeClass.TIME,
            TypeClass.LTIME
        };

        /// <summary>
        /// Seven kinds: a modification variable, structured and raw-value modification, and date
        /// and time values, each with and without transformation.
        /// </summary>
        internal static readonly Enums.AdditionalTimeTypes[] s_AdditionalTimeTypes =
        {
            Enums.AdditionalTimeTypes.TimeModificationVariable,
            Enums.AdditionalTimeTypes.StructuredTimeModification,
            Enums.AdditionalTimeTypes.RawValueTimeModification,
            Enums.AdditionalTimeTypes.DateValue,
            Enums.AdditionalTimeTypes.DateWithoutTransformationValue,
            Enums.AdditionalTimeTypes.TimeValue,
            Enums.AdditionalTimeTypes.TimeWithoutTransformationValue
        };
    }
}
