/*
 * Registers CustomSettings, which loads its XML settings file on first lookup, as the
 * ICustomSettings service.
 */
using Lanrovel.Engineering.Settings.Contracts.Service;

namespace Lanrovel.Engineering.Settings.Implementations
{
	public class CustomSettingsModule : IEngineeringModule
	{
		public void AddServices(EngineeringServicesContainer services)
		{
			services.Add<ICustomSettings, CustomSettings>(null);
		}

		public void Initialize()
		{
		}
	}
}
