/*
 * Plugs the private module repository into the engineering services container, so callers asking
 * for IPrivateModuleRepository get PrivateModuleRepository.
 */
using Lanrovel.Engineering;
using Lanrovel.Engineering.PackageManagement.Contracts.Services;
using Lanrovel.Implementations.ModuleRepository;

namespace Lanrovel.Implementations.ModuleRepository
{
   public class ModuleRepositoryModule : IEngineeringModule
   {
      #region - IEngineeringModule members -

      public void AddServices(EngineeringServicesContainer services)
      {
         services.Add<IPrivateModuleRepository, PrivateModuleRepository>();
      }

      /// <summary>
      /// Nothing runs here; the repository chooses its storage directory only when it first
      /// extracts a package.
      /// </summary>
      public void Initialize()
      {
      }

      #endregion
   }
}
