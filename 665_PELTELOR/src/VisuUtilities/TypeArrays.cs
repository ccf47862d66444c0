/*
 * Two shared lookup arrays of time and date type kinds, one from the language model's TypeClass
 * and one from Enums.AdditionalTimeTypes.
 */
using PELTELOR.ElreVia.Core.LanguageModel;


namespace VisuUtilities
{
    public static class TypeArrays
    {
        /// <summary>
        /// Nine TypeClass values, covering both the plain and the L-prefixed time and date types.
        /// The readonly modifier fixes only the reference, so every caller shares the same
        /// elements.
        /// </summary>
        internal static readonly TypeClass[] s_TimeDateTypes = new TypeClass[] {TypeClass.T_LTOD, TypeClass.T_LDT,
                                                                                TypeClass.T_DT, TypeClass.T_TOD, TypeClass.T_TIME,
                                                                                TypeClass.T_DATE, TypeClass.T_DATE_AND_TIME, TypeClass.T_LTIME, TypeClass.T_LDATE};

        /// <summary>
        /// Four entries, each one an L-prefixed kind that also appears among the nine TypeClass
        /// values above.
        /// </summary>
        internal static readonly Enums.AdditionalTimeTypes[] s_AdditionalTimeTypes = new Enums.AdditionalTimeTypes[] { Enums.AdditionalTimeTypes.LTOD,
                                                                                                                        Enums.AdditionalTimeTypes.LTIME,
                                                                                                                        Enums.AdditionalTimeTypes.LDT,
                                                                                                                        Enums.AdditionalTimeTypes.LDATE};
    }
}
