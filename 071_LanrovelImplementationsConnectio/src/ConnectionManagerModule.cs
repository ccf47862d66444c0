/*
 * Registers ConnectionManagerComponent as the IConnectionManager service in the engineering
 * services container; Initialize does nothing.
 */
using Lanrovel.Engineering;

namespace Lanrovel.Implementations.ConnectionManager
{
	public class ConnectionManagerModule:IEngineeringModule
	{
		public void AddServices (EngineeringServicesContainer services)
		{
			services.Add<Engineering.ConnectionManager.Contracts.Services.IConnectionManager, 
				ConnectionManagerComponent> (null);
		}

		public void Initialize ()
		{
		}

		
	}
}
