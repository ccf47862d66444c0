/*
 * Holds two static readonly lookup arrays: type classes grouped as time and date types, with BIT
 * included, and the additional time types Double and INT. Readonly fixes only the array reference,
 * so the elements can still be changed.
 */
using PELTELOR.ElreVia.Core.LanguageModel;
using System;

namespace VisuUtilities
{
    public static class TypeArrays
    {
        internal static readonly TypeClass[] s_TimeDateTypes = {
            TypeClass.TIME,
            TypeClass.LTIME,
            TypeClass.DATE,
            TypeClass.DATE_AND_TIME,
            TypeClass.TIME_OF_DAY,
            TypeClass.BIT};

        internal static readonly Enums.AdditionalTimeTypes[] s_AdditionalTimeTypes = {
            Enums.AdditionalTimeTypes.Double,
            Enums.AdditionalTimeTypes.INT };
    }
}
