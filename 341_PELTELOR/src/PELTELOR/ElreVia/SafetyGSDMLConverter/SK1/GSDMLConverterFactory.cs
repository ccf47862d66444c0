/*
 * Returns a new GSDMLConverter on each call, built with true for the safe submodule converter and
 * false otherwise.
 */
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.ProfinetIO.ExternalConverter;

namespace PELTELOR.ElreVia.SafetyGSDMLConverter.SK1
{
	[TypeGuid("{FC467070-0B50-4296-B95D-FACFDF418762}")]
	[ConditionalActivateMessages("AP.Safety")]
	public class GSDMLConverterFactory : IConverterFactory
	{
		public ISubmoduleConverter GetSubmoduleConverter()
		{
			return new GSDMLConverter(false);
		}

		public ISafeSubmoduleConverter GetSafeSubmoduleConverter()
		{
			return new GSDMLConverter(true);
		}
	}
}
