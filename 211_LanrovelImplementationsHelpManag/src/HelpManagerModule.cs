/*
 * Plugs the help manager into the engineering host by registering HelpChmFiles as the
 * IHelpChmFiles service, while Initialize does no work.
 */
using Lanrovel.Engineering;
using Lanrovel.Engineering.HelpManager.Contracts.Services;

namespace Lanrovel.Implementations.HelpManager
{
	public class HelpManagerModule : IEngineeringModule
	{
		public void AddServices(Engineering.EngineeringServicesContainer services)
		{
			services.Add<IHelpChmFiles, HelpChmFiles>();
		}

		public void Initialize()
		{
		}
	}
}
