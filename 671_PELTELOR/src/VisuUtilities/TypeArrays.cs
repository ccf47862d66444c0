namespace VisuUtilities
{
    using PELTELOR.ElreVia.Core.LanguageModel;

    /// <summary>
    /// This static class makes static type arrays with the different Type categories accessible for other classes
    /// </summary>
    public static class TypeArrays
    {
        /// <summary>
        /// Array with all information about the date and time types like DATE and LTIME
        /// </summary>
        internal static readonly TypeClass[] s_TimeDateTypes = {
            TypeClass.Time, TypeClass.LTime,TypeClass.TimeOfDay,
            TypeClass.Date, TypeClass.DateAndTime, TypeClass.LDateAndTime,
            TypeClass.LDate, TypeClass.LTimeOfDay
        };

        /// <summary>
        /// Array with all possible alias types for the different time/ date types
        /// </summary>
        internal static readonly Enums.AdditionalTimeTypes[] s_AdditionalTimeTypes = new Enums.AdditionalTimeTypes[]
        {
            Enums.AdditionalTimeTypes.DATE_AND_TIME, Enums.AdditionalTimeTypes.TIME_OF_DAY, Enums.AdditionalTimeTypes.LDATE_AND_TIME,
            Enums.AdditionalTimeTypes.LTIME_OF_DAY, Enums.AdditionalTimeTypes.TOD, Enums.AdditionalTimeTypes.LDT, Enums.AdditionalTimeTypes.LTOD, Enums.AdditionalTimeTypes.DT
        };
    }
}
