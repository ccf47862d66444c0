/*
 * Adds an LREAL counterpart of the REAL printf helper that takes a double, and a conversion from a
 * long UTC timestamp into a date structure.
 */
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.IECCodeConverter;
using System;

namespace PELTELOR.ElreVia.VisuGenerated
{    
    /// <summary>
    /// IRequiredExternalMethods extender.
    /// </summary>
	[RegisterIdentifiers(
	registerIdentifiersOrdinal: RegisterIdentifiersOrdinal.VisuGenerated_IRequiredExternalMethods7)]
	[ReleasedInterface]
	public interface IRequiredExternalMethods7 : IRequiredExternalMethods6
	{
		char[] Visu_FctBufferPrintf_LRealConverted(char[] pstFormat, Double lrVar);
        long VisuFctSysTimeRtcConvertUtcToDate(long dwTimestampUtc, ISysTimeDate pDate);
	}
}
