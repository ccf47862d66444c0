using Lanrovel.Engineering;
using Lanrovel.Engineering.WriteAccessProtection.Contracts.Services;

namespace Lanrovel.Implementations.WriteAccessProtection
{
	/// <summary>
	/// Implementation of a <see cref="WriteAccessProtectionModule"/> .
	/// </summary>
	public class WriteAccessProtectionModule : IEngineeringModule
	{
		#region IEngineeringModule implementation

		/// <summary>
		/// Adds the services provided by the module.
		/// </summary>
		/// <param name="services">The services container.</param>
		public void AddServices(EngineeringServicesContainer services)
		{
			// Registers the manager as the implementation resolved for
			// IWriteAccessProtectionManager.
			services.Add<IWriteAccessProtectionManager, WriteAccessProtectionManager>();
		}

		/// <summary>
		/// Initializes the module.
		/// </summary>
		public void Initialize()
		{
		}

		#endregion
	}
}
