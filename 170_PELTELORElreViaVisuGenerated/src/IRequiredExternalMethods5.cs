/*
 * Extends IRequiredExternalMethods3 directly rather than IRequiredExternalMethods4. It redeclares
 * the SysTimeRtcConvertHighResToDate signature and adds two conversions between a long timestamp
 * and a date structure.
 */
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.ConvertedIECCode;
using System.Diagnostics.CodeAnalysis;
using PELTELOR.ElreVia.IECCodeConverter;

namespace PELTELOR.ElreVia.VisuGenerated
{
    /// <summary>
    /// IRequiredExternalMethods extender.
    /// </summary>
    [ReleasedInterface]
    [RegisterIdentifiers(
    registerIdentifiersOrdinal: RegisterIdentifiersOrdinal.VisuGenerated_IRequiredExternalMethods5)]
    public interface IRequiredExternalMethods5 : IRequiredExternalMethods3
    {
        long SysTimeRtcConvertHighResToDate(LongWrapper pTimestamp, ISysTimeDate pDate);
        long VisuFctConvertHighResToDate(long liTimestamp, ISysTimeDate pDate);
        /// <summary>
        /// Takes ISysTimeDate3, the date variant that also declares getters.
        /// </summary>
        long VisuFctConvertDateToHighRes(ISysTimeDate3 pDate);
    }
}
