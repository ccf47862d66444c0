/*
 * Adds one method that takes a long high-resolution timestamp and a date structure and returns a
 * long.
 */
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.IECCodeConverter;

namespace PELTELOR.ElreVia.VisuGenerated
{
    [RegisterIdentifiers(
    registerIdentifiersOrdinal: RegisterIdentifiersOrdinal.VisuGenerated_IRequiredExternalMethods8)]
    [ReleasedInterface]
	public interface IRequiredExternalMethods8 : IRequiredExternalMethods7
	{
		long VisuFctConvertHighResToUtc(long liTimestamp, ISysTimeDate pDate);
	}
}
