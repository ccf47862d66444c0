using Lanrovel.Engineering;
using Lanrovel.Engineering.PackageManagement.Contracts.Services;

namespace Lanrovel.Implementations.DownloadManagement
{
	/// <summary>
	/// This class serves as an engineering module in which specific services are registered
	/// through the <see cref="AddServices"/> method.
	/// Registered services can be resolved in the application by using constructor injection.
	/// </summary>
	public class DownloadManagementModule : IEngineeringModule
	{
		/// <summary>
		/// Adds custom engineering services to the given container.
		/// </summary>
		/// <param name="services">Container, to which services should be added.</param>
		public void AddServices(EngineeringServicesContainer services)
		{
			// Both services are registered on the same container by chaining, so either can be
			// resolved by constructor injection.
			services.Add<IDownloadManager, DownloadManager>()
				.Add<IToolsHintManager, ToolsHintManager>();
		}

		/// <summary>
		/// When this module is initialized before the user interface is loaded, this method is called.
		/// </summary>
		public void Initialize()
		{
			// do nothing
		}
	}
}
