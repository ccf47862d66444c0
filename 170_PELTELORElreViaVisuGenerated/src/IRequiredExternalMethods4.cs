using PELTELOR.ElreVia.Core.Components;
using System;
using PELTELOR.ElreVia.ConvertedIECCode;
using PELTELOR.ElreVia.IECCodeConverter;

namespace PELTELOR.ElreVia.VisuGenerated
{
    /// <summary>
    /// IRequiredExternalMethods extender with SysTime functionality.
    /// </summary>
    [RegisterIdentifiers(
    registerIdentifiersOrdinal: RegisterIdentifiersOrdinal.VisuGenerated_IRequiredExternalMethods4)]
    [ReleasedInterface]
    public interface IRequiredExternalMethods4 : IRequiredExternalMethods3
    {
        /// <summary>
        /// Convert high resolution time to date.
        /// </summary>
        /// <param name="pTimestamp">timestamp to convert</param>
        /// <param name="pDate">time</param>
        /// <returns><c>0</c> on success, otherwise <c>16#80000101</c>, if not supported in current time.</returns>
        long SysTimeRtcConvertHighResToDate(
            LongWrapper pTimestamp,
            ISysTimeDate pDate);
    }    
}
